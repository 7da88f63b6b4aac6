/*
 * Keeps the client state for Huanjing: the Ticket count, the selected state and difficulty, and
 * three BitMask values, all restored from the info reply requested at login. A selection changes
 * locally only when the server confirms it. A battle result opens a reward window whose two
 * buttons claim either normal or double rewards. The claim reply closes that window and returns
 * home. The tab 2 red dot equals the remaining ticket count, and it is summed with the other two
 * tabs for the main menu.
 */
using System;
using IxneNo.Core;
using PelbeRa;
using ZenroNor;
using CyvoTra;

namespace DalleLio
{
    public class HuanjingModule : BaseModule
    {
        public int SelectedState { get; private set; }
        public int SelectedDifficulty { get; private set; }
        public TicketItem Ticket { get; private set; }

        public BitMask[] States { get; private set; }

        public HuanjingModule()
        {
            // The three masks exist before any info arrives. Later replies Reset these same
            // objects rather than replacing the array.
            States = new BitMask[3];
            States[0] = new BitMask(0);
            States[1] = new BitMask(0);
            States[2] = new BitMask(0);
        }

        protected override void OnCreate()
        {
            Ticket = new TicketItem("Ticket").Build(DBManager.Instance.Globals.HuangJingSetting, ReqAddCount);
            AddNetEventHandler(eEvent.S2CHuanjingInfo, S2CHuanjingInfo);
            AddNetEventHandler(eEvent.S2CSelectHuanjingDifficulty, S2CSelectHuanjingDifficulty);
            AddNetEventHandler(eEvent.S2CHuanjingResult, S2CHuanjingResult);
            AddNetEventHandler(eEvent.S2CGainHuanjingRewards, S2CGainHuanjingRewards);
        }

        protected override void OnPlayerLogin(object args)
        {
            C2SHuanjingInfo();
        }

        private void C2SHuanjingInfo()
        {
            SendNetEvent(eEvent.C2SHuanjingInfo, new PelbeRa.C2SHuanjingInfo());
        }

        public void ReqEnterHuanjing()
        {
            SendNetEvent(eEvent.C2SEnterHuanjing, new C2SEnterHuanjing());
        }

        public void ReqSelectDifficulty(int state, int difficulty)
        {
            C2SSelectHuanjingDifficulty msg = new C2SSelectHuanjingDifficulty();
            msg.State = state;
            msg.Difficulty = difficulty;
            SendNetEvent(eEvent.C2SSelectHuanjingDifficulty, msg);
        }

        public void ReqAddCount()
        {
            SendNetEvent(eEvent.C2SAddHuanjingCount, new C2SAddHuanjingCount());
        }

        private void S2CHuanjingInfo(ProtoMessage args)
        {
            var msg = args as PelbeRa.S2CHuanjingInfo;
            if(msg != null)
            {
                Ticket.Restore(msg.Ticket);
                // The server's values replace any local selection.
                SelectedState = msg.SelectedState;
                SelectedDifficulty = msg.SelectedDifficulty;
                // Expects msg.States to hold at least three entries, one for each mask.
                States[0].Reset(msg.States[0]);
                States[1].Reset(msg.States[1]);
                States[2].Reset(msg.States[2]);
                Context.SendEvent(eEvent.S2CHuanjingInfo, msg);
                NeedCountReddot = true;
            }
        }

        private void S2CSelectHuanjingDifficulty(ProtoMessage args)
        {
            var msg = args as PelbeRa.S2CSelectHuanjingDifficulty;
            if(msg != null)
            {
                // The selection changes only on this confirmation; ReqSelectDifficulty itself
                // leaves the properties unchanged.
                SelectedState = msg.State;
                SelectedDifficulty = msg.Difficulty;
                Context.SendEvent(eEvent.S2CSelectHuanjingDifficulty, msg);
            }
        }

        private void S2CHuanjingResult(ProtoMessage args)
        {
            var msg = args as PelbeRa.S2CHuanjingResult;
            if(msg != null)
            {
                var data = new RewardData();
                data.Cost = msg.DoubleCost;
                data.Title = "奖励";
                // Percent is a fraction shown as a percentage, so 0.37 is shown as 37.
                data.Content = string.Format("您在本次挑战中对Boss造成{0}%伤害,获得以下奖励", msg.Percent * 100);
                data.Btn1Label ="普通领取";
                data.Btn2Label ="双倍领取";
                data.Rewards = BaseItem.CreateItems(msg.Rewards, eObtainWay.Drop);
                data.Btn1Handler = delegate ()
                 {
                     // Type 1 claims the normal reward.
                     C2SGainHuanjingRewards(1);
                 };
                data.Btn2Handler = delegate ()
                {
                    var bag = Context.GetComponent<BagModule>();
                    // A double claim is stopped locally with an alert when LinShiNum is below
                    // DoubleCost; otherwise type 2 is sent.
                    if (bag.LinShiNum < msg.DoubleCost)
                    {
                        AlertUtil.AlertNotEnoughLingshi();
                    }
                    else
                    {
                        C2SGainHuanjingRewards(2);
                    }
                };
                if (data.Rewards != null)
                {
                    // Reward amounts scale with damage: Percent 1 or more gives 1.0, 0.5 up to 1
                    // gives 0.5, and anything lower gives 0.25. For example, 0.6 gives 0.5.
                    float scale = 0.25f;
                    if (msg.Percent >= 1)
                    {
                        scale = 1.0f;
                    }
                    else if (msg.Percent >= 0.5f)
                    {
                        scale = 0.5f;
                    }
                    foreach (var item in data.Rewards)
                    {
                        item.Scale(scale);
                    }
                }
                Gui.OpenWindow(eUIWindow.RewardShow, data);
            }
        }

        private void C2SGainHuanjingRewards(byte type)
        {
            PelbeRa.C2SGainHuanjingRewards msg = new PelbeRa.C2SGainHuanjingRewards();
            msg.Type = type;
            SendNetEvent(eEvent.C2SGainHuanjingRewards, msg);
        }

        private void S2CGainHuanjingRewards(ProtoMessage args)
        {
            // The reply's content is not read; any claim reply closes the window and returns home.
            Gui.CloseWindow(eUIWindow.RewardShow);
            Context.GetComponent<SceneModule>().ReqBackHome();
        }

        protected override void CountReddot()
        {
            int count1 = ReddotManager.GetReddot(eReddot.Lilian_Tab1.ToString());
            // The remaining count is used directly as the tab 2 dot, so it can exceed 1.
            int count2 = Ticket.Remain;
            int count3 = ReddotManager.GetReddot(eReddot.Lilian_Tab3.ToString());
            ReddotManager.UpdateReddot(eReddot.Lilian_Tab2.ToString(), count2);
            ReddotManager.UpdateReddot(eReddot.MainMenu_Lilian.ToString(), count1 + count2 + count3);
        }

        protected override void OnUpdate(float deltaTime)
        {
            TryCountReddot();
        }
    }
}
