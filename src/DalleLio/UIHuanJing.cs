/*
 * Tab page for Huanjing showing the selected state and difficulty, the drop rewards for that pair
 * and an entry ticket. Label and rewards come from HuanjingModule on show and on S2CHuanjingInfo,
 * and from the response itself on S2CSelectHuanjingDifficulty. Start checks level and remaining
 * tickets before asking to enter, and the difficulty button opens the selection window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelbeRa;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class UIHuanJing : UITabView
    {
        /// <summary>
        /// Indexed by difficulty 0 to 2, the values the difficulty window sends.
        /// </summary>
        public readonly static string[] DifficultyText = new string[] { "普通", "中等", "困难" };


        UITicketItem mTicket;
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        public UIHuanJing()
        {
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(UIBaseItem), "Item128", "UI/Common/Item128");
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CHuanjingInfo, S2CHuanjingInfo);
            AddPlayerEventHandler(eEvent.S2CSelectHuanjingDifficulty, S2CSelectHuanjingDifficulty);
        }

        protected override void OnCreate()
        {
            mTicket = Node.AddComponent<UITicketItem>();
            mTicket.SetOwner(this);
            mTicket.SetTicket(LocalPlayer.AddComponent<HuanjingModule>().Ticket);
        }
        protected override void OnShow()
        {
            base.OnShow();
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

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Start") {
                RoleModule role = LocalPlayer.GetComponent<RoleModule>(true);
                // Below level 5 a notice names the state for level 5; otherwise entry needs a
                // ticket with Remain above 0, and a sent request closes the Lilian window.
                if (role.Level < 5) {
                    GNotice.Show("达到" + TextHelper.GetStateLevelName(DBManager.Instance.FindStateByLevel(5)) + "开启功能");
                } else {
                    HuanjingModule huanjing = LocalPlayer.GetComponent<HuanjingModule>(true);
                    TicketItem ticket = huanjing.Ticket;
                    if (ticket != null && ticket.Remain > 0) {
                        huanjing.ReqEnterHuanjing();
                        Gui.CloseWindow(eUIWindow.Lilian);
                    } else {
                        GNotice.Show("进入次数不足");
                    }
                }
            } else if (sender.ClickEvent == "ClickDifficulty") {
                Gui.OpenWindow(eUIWindow.HuanjingDifficulty);
            }
        }

        protected void S2CHuanjingInfo(object args)
        {
            UpdateView();
        }

        protected void UpdateView()
        {
            HuanjingModule huanjing = LocalPlayer.AddComponent<HuanjingModule>();
            Text lbDifficulty = GetVariable<Text>("lbDifficulty");
            if (lbDifficulty) {
                lbDifficulty.text = Multilingual.GetText(11000 + huanjing.SelectedState) + DifficultyText[huanjing.SelectedDifficulty];
            }

            UpdateRewards(huanjing.SelectedState, huanjing.SelectedDifficulty);
        }

        protected void S2CSelectHuanjingDifficulty(object args)
        {
            // Uses the response's State and Difficulty directly instead of reading them back from
            // HuanjingModule.
            S2CSelectHuanjingDifficulty response = args as S2CSelectHuanjingDifficulty;

            Text lbDifficulty = GetVariable<Text>("lbDifficulty");
            if (lbDifficulty) {
                lbDifficulty.text = Multilingual.GetText(11000 + response.State) + DifficultyText[response.Difficulty];
            }

            UpdateRewards(response.State, response.Difficulty);
        }

        protected void UpdateRewards(int state, int difficulty)
        {
            // Config id is (difficulty + 1) × 1000 + state: difficulty 1 at state 7 gives 2007.
            // With no matching config the previous rewards stay.
            CyvoTra.Huanjing cfg = DBManager.Instance.Tables.FindHuanjing((difficulty + 1) * 1000 + state);
            if (cfg != null) {
                mDataSource.Clear();

                List<BaseItem> items = BaseItem.CreateItems(cfg.Drop, eObtainWay.Drop);
                foreach (var item in items) {
                    mDataSource.AddOrUpdateItem(item.Id.ToString(), item);
                }
            }
        }
    }
}
