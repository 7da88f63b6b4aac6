/*
 * Renders one Ciyuan entry: level name, player count against the global cap, the two states
 * allowed in, a reward preview list and a countdown. UpdateView rebuilds rewards only without the
 * refresh flag (on show and on new row data); S2CCiyuanInfo and data refresh only relabel.
 * OnUpdate runs the open or close countdown each frame, and Start asks CiyuanModule to enter,
 * closing the Lilian window when the request returns true.
 */
using ZenroNor;
using IxneNo.Core;
using CyvoTra;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UICiyuanItem : UIBase
    {
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        public UICiyuanItem()
        {
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(UIBaseItem), "Item128", "UI/Common/Item128");
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CCiyuanInfo, S2CCiyuanInfo);
        }

        protected void S2CCiyuanInfo(object args)
        {
            UpdateView(true);
        }

        protected override void OnRefreshData()
        {
            UpdateView(true);
        }

        protected override void OnUpdateData(object newData, object oldData)
        {
            UpdateView(false);
        }

        protected override void OnShow()
        {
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

        protected override void OnUpdate(float deltaTime)
        {
            if (View != null) {
                CiyuanItem item = Data as CiyuanItem;
                if (item != null) {
                    Text lbTips = GetVariable<Text>("lbTips");
                    if (lbTips) {
                        long now = TimeHelper.Now;
                        // Before OpenTime it counts down to opening, until CloseTime to closing,
                        // and afterwards the tip is blank.
                        if (now < item.OpenTime) {
                            float time = (item.OpenTime - now) / 1000f;
                            lbTips.text = string.Format("下次出现时间: {0}", TimeHelper.GetTimeText(time));
                        } else if (now < item.CloseTime) {
                            float time = (item.CloseTime - now) / 1000f;
                            lbTips.text = string.Format("剩余停留时间:{0}", TimeHelper.GetTimeText(time));

                            // While open, and only for players whose state Level1 is among the
                            // config's States, CheckUpdatePlayer(5) is called every frame.
                            if (item.Cfg.States.Contains(LocalPlayer.GetComponent<RoleModule>(true).StateLevel.Level1)) {
                                item.CheckUpdatePlayer(5);
                            }
                        } else {
                            lbTips.text = "";
                        }
                    }
                }
            }
        }

        protected void UpdateView(bool bRefresh = false)
        {
            if (View != null) {
                CiyuanItem item = Data as CiyuanItem;
                if (item != null) {
                    CyvoTra.Ciyuan cfg = item.Cfg;

                    if (!bRefresh) {
                        BaseItem[] items = item.RewardPreview;
                        if (items != null) {
                            // Cleared first so only this item's preview remains; a null preview
                            // leaves the old list in place.
                            mDataSource.Clear();
                            for (int i = 0; i < items.Length; i++) {
                                BaseItem data = items[i];
                                mDataSource.AddOrUpdateItem(data.Gid, data);
                            }
                        }
                    }

                    Text lbName = GetVariable<Text>("lbName");
                    Text lbRemain = GetVariable<Text>("lbRemain");
                    Text lbTips_2 = GetVariable<Text>("lbTips_2");
                    if (lbName) {
                        // ConfigId 1005 shows as 5.
                        lbName.text = (item.ConfigId - 1000).ToString() + "级秘境";
                    }
                    if (lbRemain) {
                        lbRemain.text = string.Format("可进入人数{0}/{1}", item.PlayerCount, DBManager.Instance.Globals.CiYuanNum);
                    }
                    if (lbTips_2) {
                        // Reads States[0] and States[1], so the config needs at least two states;
                        // each is offset by 11000 into the text table.
                        lbTips_2.text = string.Format("{0},{1}可进入", Multilingual.GetText(11000 + cfg.States[0]), Multilingual.GetText(11000 + cfg.States[1]));
                    }
                }
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Start") {
                if (LocalPlayer.AddComponent<CiyuanModule>().ReqEnterCiyuan(Data as CiyuanItem)) {
                    Gui.CloseWindow(eUIWindow.Lilian);
                }
            }
        }
    }
}
