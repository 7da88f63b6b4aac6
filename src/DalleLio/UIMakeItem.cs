/*
 * Shows one craftable DrawingItem: its name, icon, level requirement, crafting-level progress bar,
 * auto-make toggle and materials list. A Make click asks MakeModule to craft it. If that succeeds
 * with auto-make on, OnUpdate repeats the request about once a second until a request fails or the
 * toggle is switched off. The view is redrawn on show and whenever its data is set or refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;

namespace DalleLio
{
    public class UIMakeItem:UIBase
    {
        private UIReddot mReddot;
        private UIToggle mToggle;
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;
        private bool mAuto;
        /// <summary>
        /// Node.Time of the last auto request, used to space auto requests more than one second
        /// apart.
        /// </summary>
        private double mLastAutoMakeTime;

        public UIMakeItem()
        {
            // The data source is built once and reused. It is bound to the scroll view on show and
            // detached on hide.
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(UIMaterialItem), "Item128", "UI/Common/Item128");
        }

        protected override void OnRefreshData()
        {
            UpdateView();
        }

        protected override void OnUpdateData(object newData, object oldData)
        {
            UpdateView();
        }

        protected override void OnShow()
        {
            // Showing the view again always stops a running auto-make loop.
            mAuto = false;
            mReddot = GetVariable<UIReddot>("Reddot");
            mToggle = GetVariable<UIToggle>("Toggle");
            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);
            UpdateView();
        }

        protected override void OnHide()
        {
            if (mScrollView)
            {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }
        }

        private void UpdateView()
        {
            // Data callbacks can arrive before the view exists; in that case nothing is drawn.
            if (View != null)
            {
                DrawingItem item = Data as DrawingItem;

                if (item != null)
                {
                    var cfg = item.Cfg;
                    Text lbName = GetVariable<Text>("lbName");
                    Text lbNeedLevel = GetVariable<Text>("lbNeedLevel");
                    Text lbMakeLevel = GetVariable<Text>("lbMakeLevel");
                    Image expBg = GetVariable<Image>("Exp");
                    Image icon = GetVariable<Image>("Icon");
                    Image iconBg = GetVariable<Image>("IconBg");

                    if (lbNeedLevel)
                    {
                        lbNeedLevel.text = "需要等级:" + cfg.Level;
                    }

                    if (item.PreViewItem != null)
                    {
                        if (lbName)
                        {
                            lbName.text = TextHelper.GetItemName(item.PreViewItem.Cfg);
                        }

                        UIHelper.SetItemQualityBg(iconBg, item.PreViewItem.Cfg.Quality);
                        UIHelper.SetItemIcon(icon, item.PreViewItem.Cfg.Icon);
                    }

                    if (lbMakeLevel)
                    {
                        // The level table key packs type and rank as Type * 1000 + Rank; for
                        // example, Type 2 and Rank 5 give key 2005.
                        var lvCfg = Singleton<ZenroNor.DBManager>.Instance.Tables.FindDrawingLv(cfg.Type * 1000L + cfg.Rank);

                        if (lvCfg != null)
                        {
                            // Times[Level + 1] is treated as the exp needed for the next level.
                            // When that index is past the end, the level text is shown without
                            // progress and the bar is full.
                            int index = item.Level + 1;

                            if (index < lvCfg.Times.Count)
                            {
                                long nextLevelValue = lvCfg.Times[index];
                                lbMakeLevel.text = string.Format("{0}({1}/{2})", Multilingual.GetText(7018 + item.Level), item.Exp, nextLevelValue);
                                // For example, Exp 30 with a next value of 120 shows "(30/120)"
                                // and fills the bar to 0.25.
                                expBg.fillAmount = (float)item.Exp / nextLevelValue;
                            }
                            else
                            {
                                lbMakeLevel.text = Multilingual.GetText(7018 + item.Level);
                                expBg.fillAmount = 1;
                            }
                        }
                    }

                    if (mToggle)
                    {
                        mToggle.Toggle(item.AutoMake);
                    }

                    // Clearing before re-adding, keyed by index, makes the list match exactly this
                    // item's materials, with no leftovers from a previous item.
                    mDataSource.Clear();

                    for (int i = 0; i < item.Materials.Length; i++)
                    {
                        mDataSource.AddOrUpdateItem(i.ToString(), item.Materials[i]);
                    }
                }
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if(sender.ClickEvent == "Make")
            {
                DrawingItem item = Data as DrawingItem;

                // Auto mode starts only if the first manual request is accepted. The timestamp
                // makes the first automatic repeat wait more than one second.
                if (LocalPlayer.GetComponent<MakeModule>().ReqMakeItem(item))
                {
                    if(item.AutoMake)
                    {
                        mLastAutoMakeTime = Node.Time;
                        mAuto = true;
                    }
                }
            }
            else if(sender.ClickEvent == "Toogle")
            {
                DrawingItem item = Data as DrawingItem;

                if (item != null)
                {
                    UIToggle toggle = sender as UIToggle;

                    if(toggle)
                    {
                        item.AutoMake = toggle.isOn;

                        // Switching the toggle off also stops a running loop; switching it on does
                        // not start one until the next Make click.
                        if(!item.AutoMake)
                        {
                            mAuto = false;
                        }
                    }
                }
            }
            else if(sender.ClickEvent == "ClickIcon")
            {
                DrawingItem item = Data as DrawingItem;

                if (item != null)
                {
                    Gui.OpenWindow(eUIWindow.CommonItemTips, item.PreViewItem);
                }
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            DrawingItem item = Data as DrawingItem;

            if(mAuto)
            {
                if(Node.Time - mLastAutoMakeTime > 1)
                {
                    mLastAutoMakeTime = Node.Time;

                    // The first refused request ends the loop.
                    if (!LocalPlayer.GetComponent<MakeModule>().ReqMakeItem(Data as DrawingItem))
                    {
                        mAuto = false;
                    }
                }
            }

            if(item != null)
            {
                // The red dot shows a count of 1 when the item's Reddot flag is set, and 0
                // otherwise.
                if (mReddot) mReddot.UpdateReddot(item.Reddot ? 1 : 0);
            }
        }
    }
}
