/*
 * Client state for YaoShouSenLin: the current and record stage, plus a Ticket built from the
 * MonsterForestSetting global with ReqAddCount as its callback. On player login it requests the
 * info. Info replies update the state, restore the ticket, re-broadcast for the UI and flag a
 * red-dot recount. Challenge results update only CurLevel, and Saodang replies open a reward
 * window. Lingshi bag updates also flag a recount, and OnUpdate runs the recount through
 * TryCountReddot.
 */
using UnityEngine;
using IxneNo.Core;
using PelbeRa;
using ZenroNor;

namespace DalleLio
{
    public class YaoShouSenLinModule : BaseModule
    {
        public long CurLevel { get; private set; }
        public long RecordLevel { get; private set; }
        public TicketItem Ticket { get; private set; }
        protected override void OnCreate()
        {
            Ticket = new TicketItem("Ticket").Build(DBManager.Instance.Globals.MonsterForestSetting, this.ReqAddCount);

            AddNetEventHandler(eEvent.S2CYaoShouSenLinInfo, S2CYaoShouSenLinInfo);
            AddNetEventHandler(eEvent.S2CSaodangYaoShouSenLin, S2CSaodangYaoShouSenLin);
            AddNetEventHandler(eEvent.S2CYaoShouChallengeResult, S2CYaoShouChallengeResult);
        }

        protected override void OnPlayerLogin(object args)
        {
            C2SYaoShouSenLinInfo();
        }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            AddEventHandler(eEvent.Player_OnUpdateBagItem, OnUpdateBagItem);
        } 

        private void OnUpdateBagItem(object args)
        {
            // args is expected to be a BagItem, and only a Lingshi change flags a recount.
            var item = args as PelbeRa.BagItem;
            // 消耗需要刷新红点
            if (item.Id == eItem.Lingshi)
            {
                NeedCountReddot = true;
            }
        }

        private void C2SYaoShouSenLinInfo()
        {
            var message = new C2SYaoShouSenLinInfo();
            SendNetEvent(eEvent.C2SYaoShouSenLinInfo, message);
        }

        public void ReqEnterYaoShouSenLin()
        {
            var message = new C2SEnterYaoShouSenLin { };
            SendNetEvent(eEvent.C2SEnterYaoShouSenLin, message);
        }

        public void ReqAddCount()
        {
            var message = new C2SAddYaoShouSenLinCount { };
            SendNetEvent(eEvent.C2SAddYaoShouSenLinCount, message);
        }

        public void ReqSaodang()
        {
            // Ticket.Remain is checked on the client first; with none left, a notice is shown and
            // no request is sent.
            if(Ticket.Remain > 0)
            {
                var message = new C2SSaodangYaoShouSenLin { };
                SendNetEvent(eEvent.C2SSaodangYaoShouSenLin, message);
            }
            else
            {
                GNotice.Show("扫荡次数不足");
            }
        }

        private void S2CYaoShouSenLinInfo(ProtoMessage args)
        {
            var message = args as S2CYaoShouSenLinInfo;
            // The ticket is restored before the event goes out, so listeners such as the tab page
            // read current counts.
            CurLevel = message.CurLevel;
            RecordLevel = message.RecordLevel;

            Ticket.Restore(message.Ticket);

            Context.SendEvent(eEvent.S2CYaoShouSenLinInfo, message);

            NeedCountReddot = true;
        }

        private void S2CSaodangYaoShouSenLin(ProtoMessage args)
        {
            // The reward window is display-only and has one confirm button that closes it. Rewards
            // are built as Drop items.
            var message = args as S2CSaodangYaoShouSenLin;
            var data = new RewardData();
            data.OnlyShow = true;
            data.Title = "奖励";
            data.Content = string.Format("扫荡成功,获得以下奖励");
            data.Rewards = BaseItem.CreateItems(message.Rewards, eObtainWay.Drop);
            data.Btn2Label = "确认";
            data.Btn2Handler = () =>
            {
                Gui.CloseWindow(eUIWindow.RewardShow);
            };
            Gui.OpenWindow(eUIWindow.RewardShow, data);
        }

        private void S2CYaoShouChallengeResult(ProtoMessage args)
        {
            var message = args as S2CYaoShouChallengeResult;
            // Only CurLevel changes here, and RecordLevel waits for the next info message. The
            // original message is forwarded unchanged.
            CurLevel = message.Level;

            Context.SendEvent(eEvent.S2CYaoShouChallengeResult, args);
        }

        protected override void CountReddot()
        {
            // count1, the remaining tickets, drives the Lilian tab 1 and Saodang dots. The
            // main-menu dot adds the tab 2 and tab 3 counts ReddotManager holds at this moment, so
            // 2 tickets plus 1 and 0 gives 3.
            var count1 = Ticket.Remain;
            var count2 = ReddotManager.GetReddot(eReddot.Lilian_Tab2.ToString());
            var count3 = ReddotManager.GetReddot(eReddot.Lilian_Tab3.ToString());

            ReddotManager.UpdateReddot(eReddot.Lilian_Tab1.ToString(), count1);
            ReddotManager.UpdateReddot(eReddot.Yaoshou_Saodang.ToString(), count1);

            // 其他入口的红点合入了主菜单
            ReddotManager.UpdateReddot(eReddot.MainMenu_Lilian.ToString(), count1 + count2 + count3);
        }

        protected override void OnUpdate(float deltaTime)
        {
            TryCountReddot();
        }
    }
}
