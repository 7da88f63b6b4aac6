/*
 * Shows the rewards of a YaoShouSenLin challenge from the S2CYaoShouChallengeResult given as
 * window data, under a five second countdown. Each reward string becomes an item row. The
 * NextLevel button and the end of the countdown both close the window and send
 * C2SNextYaoShouLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using PelbeRa;
using IxneNo.Core;

namespace DalleLio
{
    public class UIYaoShouShenLinResult : UIWindow
    {
        private float mTime;
        private Text mTimer;
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        public UIYaoShouShenLinResult()
        {
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(UIBaseItem), "Item128", "UI/Common/Item128");
        }

        protected override void OnUpdateData(object newData, object oldData)
        {
            UpdateView();
        }

        protected override void OnRefreshData()
        {
            UpdateView();
        }

        protected override void OnShow()
        {
            // Reset on every show, so each result starts a fresh five seconds.
            mTime = 5;
            mTimer = GetVariable<Text>("lbTimer");
            mScrollView = GetVariable<UIScrollView>("Rewards");
            mScrollView.UpdateDataSource(mDataSource);
            UpdateView();
        }

        protected override void OnHide()
        {
            if (mScrollView) {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }
        }

        protected void UpdateView()
        {
            S2CYaoShouChallengeResult response = Data as S2CYaoShouChallengeResult;
            if (View != null && response != null && response.Rewards != null) {
                // Rebuilt from scratch each time; a missing response or reward list leaves the
                // previous rows in place.
                mDataSource.Clear();
                foreach (string reward in response.Rewards) {
                    BaseItem item = BaseItem.Create(reward, eObtainWay.Drop);
                    mDataSource.AddOrUpdateItem(item.Gid, item);
                }
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "NextLevel") {
                Close();
                LocalPlayer.SendNetEvent(eEvent.C2SNextYaoShouLevel, new C2SNextYaoShouLevel());
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            mTime -= deltaTime;

            if (mTime > 0) {
                if (mTimer) {
                    // Rounded to the nearest second: 4.6 shows as 5.
                    mTimer.text = string.Format("{0}秒后自动进入下一关", Mathf.RoundToInt(mTime));
                }
            } else {
                // When the countdown ends, the window closes and asks for the next stage, as
                // NextLevel does.
                Close();
                LocalPlayer.SendNetEvent(eEvent.C2SNextYaoShouLevel, new C2SNextYaoShouLevel());
            }
        }
    }
}
