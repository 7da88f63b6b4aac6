/*
 * Client state and requests for the tower feature: two bit masks, settings and buffs, mirrored
 * from the server, plus an entry ticket counter. On login it asks for tower info. Each server
 * reply replaces the matching mask wholesale and sends an event on the player context for UI
 * listeners. Local toggles change the settings mask first and then send the whole mask back. Buff
 * activation and entry are checked against the bag's LinShiNum and the remaining tickets before a
 * request goes out, and the main-menu reddot follows the remaining ticket count.
 */
using ZenroNor;
using IxneNo.Core;
using PelbeRa;

namespace DalleLio
{
    public class TowerModule : BaseModule
    {
        public BitMask Settings { get; private set; }
        public BitMask Buffs { get; private set; }

        public TicketItem Ticket { get; private set; }
        protected override void OnCreate()
        {
            Settings = new BitMask();
            Buffs = new BitMask();
            // The ticket is built from a global config value, with ReqAddCount as its add-count
            // callback.
            Ticket = new TicketItem("Ticket").Build(DBManager.Instance.Globals.TiemTowerSetting, ReqAddCount);
            AddNetEventHandler(eEvent.S2CTowerInfo, S2CTowerInfo);
            AddNetEventHandler(eEvent.S2CTowerSettings, S2CTowerSettings);
            AddNetEventHandler(eEvent.S2CTowerBuffs, S2CTowerBuffs);
        }

        protected override void OnPlayerLogin(object args)
        {
            C2STowerInfo();
        }

        public void C2STowerInfo()
        {
            var message = new C2STowerInfo();
            SendNetEvent(eEvent.C2STowerInfo, message);
        }

        public void C2STowerBuffs()
        {
            var message = new C2STowerBuffs();
            SendNetEvent(eEvent.C2STowerBuffs, message);
        }

        void S2CTowerInfo(ProtoMessage args)
        {
            var message = args as S2CTowerInfo;
            if (message != null)
            {
                // Ticket and settings are replaced from the message, listeners are notified, and
                // then the reddot is flagged for a recount.
                Ticket.Restore(message.Ticket);
                Settings.Reset(message.Settings);

                Context.SendEvent(eEvent.S2CTowerInfo, message);
                NeedCountReddot = true;
            }
        }
        void S2CTowerSettings(ProtoMessage args)
        {
            var message = args as S2CTowerSettings;
            if (message != null)
            {
                Settings.Reset(message.Settings);

                Context.SendEvent(eEvent.S2CTowerSettings, message);
            }
        }

        void S2CTowerBuffs(ProtoMessage args)
        {
            var message = args as S2CTowerBuffs;
            // Buffs are replaced wholesale, and the mask itself, not the message, is sent to
            // listeners.
            Buffs.Reset(message.States);
            Context.SendEvent(eEvent.S2CTowerBuffs, Buffs);
        }

        void C2STowerSettings()
        {
            var message = new C2STowerSettings();
            // The full current mask is sent, not only the changed bit.
            message.Settings = Settings.States;
            SendNetEvent(eEvent.C2STowerSettings, message);
        }


        public void ReqToggleState(int value, bool isOn)
        {
            // Each setting number maps to a single bit, e.g. value 3 gives 8. If that bit already
            // has the requested state, nothing changes and nothing is sent.
            int bit = 1 << value;
            if (Settings.Contains(bit) == isOn)
                return;
            if (isOn)
            {
                Settings.AddStates(bit);
            }
            else
            {
                Settings.RemoveStates(bit);
            }

            C2STowerSettings();
        }

        public void ReqActiveBuff(int index)
        {
            // Cost defaults to the first buff's cost. Index 2 and index 3 pick their own costs,
            // and any other index uses the first.
            long cost = DBManager.Instance.Globals.TimeTowerBuff1Cost;
            if (index == 2)
                cost = DBManager.Instance.Globals.TimeTowerBuff2Cost;
            else if (index == 3)
                cost = DBManager.Instance.Globals.TimeTowerBuff3Cost;
            var bagModule = Context.GetComponent<BagModule>();
            // The request is sent only if the bag's LinShiNum covers the cost; otherwise an alert
            // is shown instead.
            if (bagModule.LinShiNum >= cost)
            {
                var message = new C2SActiveTowerBuff();
                message.Index = index;
                SendNetEvent(eEvent.C2SActiveTowerBuff, message);
            }
            else
            {
                AlertUtil.AlertNotEnoughLingshi();
            }
        }

        public void ReqStart()
        {
            // Entry is requested only while a ticket remains; otherwise a notice is shown.
            if (Ticket.Remain > 0)
            {
                var req = new C2SEnterTower();
                SendNetEvent(eEvent.C2SEnterTower, req);
            }
            else
            {
                GNotice.Show("次数不足");
            }
        }

        public void ReqAddCount()
        {
            var req = new C2SAddTowerCount();
            SendNetEvent(eEvent.C2SAddTowerCount, req);
        }
        protected override void CountReddot()
        {
            // The reddot value is the remaining ticket count.
            ReddotManager.UpdateReddot(eReddot.MainMenu_Shikongta.ToString(), Ticket.Remain);
        }
        protected override void OnUpdate(float deltaTime)
        {
            TryCountReddot();
        }
    }
}
