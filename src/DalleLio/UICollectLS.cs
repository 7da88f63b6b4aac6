/*
 * Window for collecting. It caches the remaining count and last collect time from CollectLSModule
 * on show and on each info event. The two collect buttons are forwarded as types 1 and 2. Every
 * frame it writes a tips line with the remaining count, plus a countdown while the 60-second
 * cooldown runs.
 */
using IxneNo.Core;
using Pb = PelbeRa;
using ZenroNor;
using CyvoTra;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UICollectLS : UIWindow
    {
        protected double mLastCollectTime;
        protected int mRemain;
        protected Text mTips;

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CCollectLSInfo, S2CCollectLSInfo);
        }

        protected override void OnShow()
        {
            mTips = GetVariable<Text>("lbTips");
            UpdateView();
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if(sender.ClickEvent == "CloseWindow")
            {
                Close();
            }
            else if(sender.ClickEvent == "Collect1")
            {
                var collectModule = LocalPlayer.AddComponent<CollectLSModule>();
                collectModule.ReqCollect(1);
            }
            else if (sender.ClickEvent == "Collect2")
            {
                var collectModule = LocalPlayer.AddComponent<CollectLSModule>();
                collectModule.ReqCollect(2);
            }
        }

        protected void S2CCollectLSInfo(object args)
        {
            UpdateView();
        }

        protected void UpdateView()
        {
            var data = LocalPlayer.AddComponent<CollectLSModule>();
            // For example, a CollectionTimes of 5 with CollectCount 2 gives 3. These cached values
            // change only here, so the countdown ignores the local LastCollectTime update in
            // ReqCollect until the next info event.
            mRemain = (int)(DBManager.Instance.Globals.CollectionTimes-data.CollectCount);
            mLastCollectTime = data.LastCollectTime;
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            // Unity's object truth test is false when lbTips was not found, so the text is then
            // skipped.
            if (mTips)
            {
                var diff = TimeHelper.SecondsSince(mLastCollectTime);
                if (diff > 60)
                {
                    mTips.text = string.Format("剩余次数:{0}",mRemain);
                }
                else
                {
                    // Shows the time left as 60 minus the elapsed seconds. For example, 45 seconds
                    // elapsed shows 15 seconds through GetTimeText.
                    mTips.text = string.Format("剩余次数:{0}<color=#9FD2E3>({1})</color>", mRemain, TimeHelper.GetTimeText(60-diff));
                }
            }
        }
    }
}
