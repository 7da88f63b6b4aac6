/*
 * Queues notice strings and turns them into notice views on a tick. Each controller registers its
 * Update with GContext.I.AddTick on the first Add and never unregisters it. Each Update call
 * creates at most one view, so a burst of notices appears one per tick. NoticeController drops a
 * repeat of the last accepted text within 0.5 s, and ScrollNoticeController waits until no scroll
 * view is tracked. GNotice holds one static controller per notice kind and formats item and
 * attribute messages for them.
 */
using IxneNo.Core;
using CyvoTra;
using System.Collections.Generic;
using UnityEngine;

namespace DalleLio
{
    public class NoticeController<T> where T : UINotice, new()
    {
        private bool mEnabled;

        /// <summary>
        /// Time and text of the last accepted notice, read only by the duplicate filter in Add.
        /// </summary>
        private double mLastShowTime;
        private string mLastShowTips;

        private string mResName;
        private string mResBundle;
        private eUILayer mLayer;

        private Queue<string> mShowQueue = new Queue<string>();

        public NoticeController(eUILayer layer, string resName, string resBundle)
        {
            mLayer = layer;
            mResName = resName;
            mResBundle = resBundle;
        }

        /// <summary>
        /// A repeat is accepted only after more than 0.5 s. E.g. "A" at 10.0 is queued, "A" at 10.3
        /// is dropped, "A" at 10.6 is queued, and "B" at 10.3 is queued because it differs. Dropped
        /// calls do not move the timestamp.
        /// </summary>
        public void Add(string content)
        {
            // 避免短时间内相同的提示同时弹出
            if (mLastShowTips != content || GContext.I.Time - mLastShowTime > 0.5f)
            {
                mLastShowTips = content;
                mLastShowTime = GContext.I.Time;
                mShowQueue.Enqueue(content);
                // mEnabled is never cleared, so the tick is registered once per controller, even
                // after the queue empties.
                if (!mEnabled)
                {
                    mEnabled = true;
                    GContext.I.AddTick(Update, 0.3f);
                }
            }

        }

        /// <summary>
        /// Builds a fresh node context with a view of type T, points it at the prefab, and hands it
        /// the text as Data. It then parents the node under the layer node before activating it, so
        /// the view's OnShow can read the string.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (mShowQueue.Count > 0)
            {
                UINodeContext ctx = BaseContext.Create<UINodeContext>();
                var view = ctx.CreateView<T>();
                view.SetResource(mResName, mResBundle);
                view.Data = mShowQueue.Dequeue();
                UINodeContext node = Gui.GetLayer(mLayer).Node;
                ctx.SetParent(node);
                ctx.SetActive(true);
            }
        }
    }

    public class ScrollNoticeController<T> where T : UINotice, new()
    {
        private bool mEnabled;
        private string mResName;
        private string mResBundle;
        private eUILayer mLayer;
        private Queue<string> mShowQueue = new Queue<string>();

        /// <summary>
        /// Tracks the scroll notice on screen; Update creates another only when this holds no
        /// reference.
        /// </summary>
        private CtxReference<UINodeContext> mCurrent = new CtxReference<UINodeContext>();

        public ScrollNoticeController(eUILayer layer, string resName, string resBundle)
        {
            mLayer = layer;
            mResName = resName;
            mResBundle = resBundle;
        }

        public void Add(string content)
        {
            mShowQueue.Enqueue(content);
            if (!mEnabled)
            {
                mEnabled = true;
                GContext.I.AddTick(Update, 0.3f);
            }
        }

        public void Update(float deltaTime)
        {
            if (mCurrent.Reference == null)
            {
                if (mShowQueue.Count > 0)
                {
                    UINodeContext ctx = BaseContext.Create<UINodeContext>();
                    var view = ctx.CreateView<T>();
                    view.SetResource(mResName, mResBundle);
                    view.Data = mShowQueue.Dequeue();
                    UINodeContext node = Gui.GetLayer(mLayer).Node;
                    ctx.SetParent(node);
                    ctx.SetActive(true);
                    // Tracking the new context is what keeps the remaining queued texts waiting.
                    mCurrent.Reset(ctx);
                }
            }
        }
    }

    public class GNotice
    {
        /// <summary>
        /// All three controllers target the Notice layer and differ only in view type and prefab.
        /// </summary>
        static readonly NoticeController<UINotice> mNormal = new NoticeController<UINotice>(eUILayer.Notice, "Notice", "UI/Common/Notice");
        static readonly NoticeController<UISmallNotice> mSmall = new NoticeController<UISmallNotice>(eUILayer.Notice, "SmallNotice", "UI/Common/SmallNotice");
        static readonly ScrollNoticeController<UIHScrollNotice> mHScroll = new ScrollNoticeController<UIHScrollNotice>(eUILayer.Notice, "HScrollNotice", "UI/Common/HScrollNotice");

        /// <summary>
        /// Wraps the item name in its quality colour markup and adds the count only when num is
        /// above 1. Quality indexes QualityHexColors, so it must be 0 to 5.
        /// </summary>
        public static void ShowGainItem(BaseItem item, long num)
        {
            if (num > 1)
            {
                ShowSmall($"获得<color={UIHelper.QualityHexColors[item.Cfg.Quality]}>{TextHelper.GetItemName(item.Cfg)}</color>X{num}");
            }
            else
            {
                ShowSmall($"获得<color={UIHelper.QualityHexColors[item.Cfg.Quality]}>{TextHelper.GetItemName(item.Cfg)}</color>");
            }
        }

        /// <summary>
        /// Same message built from an Item record, shown as a normal rather than small notice.
        /// </summary>
        public static void S2CShowGainItem(Item item, long num, int obtainWay)
        {
            if (num > 1)
            {
                Show($"获得<color={UIHelper.QualityHexColors[item.Quality]}>{TextHelper.GetItemName(item)}</color>X{num}");
            }
            else
            {
                Show($"获得<color={UIHelper.QualityHexColors[item.Quality]}>{TextHelper.GetItemName(item)}</color>");
            }
        }

        /// <summary>
        /// 属性类型，获取的属性值
        /// </summary>
        public static void ShowExp(int type, double num)
        {
            ShowSmall($"{TextHelper.GetExpName(type)}+{TextHelper.GetIntValueText(num)}");
        }

        public static void Show(string content)
        {
            mNormal.Add(content);
        }

        public static void ShowSmall(string content)
        {
            mSmall.Add(content);
        }

        public static void ShowScrollNotice(string content)
        {
            mHScroll.Add(content);
        }
    }
}
