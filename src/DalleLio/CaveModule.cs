/*
 * Tracks the cave's level and settings from server replies and sends the matching requests. Each
 * level update recalculates absorb speed and upgrade cost with NumericalFormula and flags the red
 * dot for recounting, as does any change to Lingshi in the bag, because the dot shows whether an
 * upgrade is affordable. Settings are a bit mask that is edited locally and then sent to the
 * server in full.
 */
#region

using IxneNo.Core;
using PelbeRa;
using UnityEngine;

#endregion

namespace DalleLio
{
    public class CaveModule : BaseModule
    {
        public int Level { get; private set; }
        public double AbsorbSpeed { get; private set; }
        public double UpgradeCost { get; private set; }
        public BitMask Settings { get; private set; }

        protected override void OnCreate()
        {
            Settings = new BitMask();
            AddNetEventHandler(eEvent.S2CCaveInfo, S2CCaveInfo);
            AddNetEventHandler(eEvent.S2CUpgradeCave, S2CUpgradeCave);
            AddNetEventHandler(eEvent.S2CCaveSettings, S2CCaveSettings);
            AddNetEventHandler(eEvent.S2COfflineReward, S2COfflineReward);
        }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            AddEventHandler(eEvent.Player_OnUpdateBagItem, OnUpdateBagItem);
        }

        /// <summary>
        /// The red dot depends on the Lingshi count, so a Lingshi change flags it for recounting.
        /// </summary>
        private void OnUpdateBagItem(object args)
        {
            var item = args as BagItem;
            if (item.Id == eItem.Lingshi) NeedCountReddot = true;
        }

        protected override void OnPlayerLogin(object args)
        {
            C2SCaveInfo();
        }

        /// <summary>
        /// Derived values are always recalculated together with the level, so they never refer to
        /// an older level.
        /// </summary>
        private void UpdateLevel(int level)
        {
            Level = level;
            AbsorbSpeed = NumericalFormula.CalcCaveAbsorbSpeed(level);
            UpgradeCost = NumericalFormula.CalcCaveUpgradeCost(level);
            NeedCountReddot = true;
        }

        private void S2COfflineReward(ProtoMessage args)
        {
            var msg = (S2COfflineReward)args;
            // The alert appears only when some Exp was gained; Exp is cut to a whole number for
            // display.
            if (msg.Exp > 0)
            {
                var data = new AlertData();
                data.Title = "离线奖励";
                data.Content = string.Format("离线时间:{0}\n获得灵气:{1}", TimeHelper.GetTimeText(msg.Time), (long)msg.Exp);
                data.ConfirmLabel = "确认";
                Gui.OpenWindow(eUIWindow.Alert, data);
            }
        }

        private void S2CCaveInfo(ProtoMessage args)
        {
            var msg = (S2CCaveInfo)args;
            if (msg != null)
            {
                UpdateLevel(msg.Level);

                Settings.Reset(msg.Settings);
                Context.SendEvent(eEvent.S2CCaveInfo, msg);
            }
        }

        private void S2CUpgradeCave(ProtoMessage args)
        {
            var msg = (S2CUpgradeCave)args;
            // The level is applied whatever the result; the success notice is shown only when
            // Result is 1.
            UpdateLevel(msg.Level);

            Context.SendEvent(eEvent.S2CUpgradeCave, msg);
            if (msg.Result == 1)
            {
                GNotice.Show(Multilingual.GetText(3017));
            }
        }

        private void S2CCaveSettings(ProtoMessage args)
        {
            var msg = (S2CCaveSettings)args;
            if (msg != null)
            {
                Settings.Reset(msg.Settings);
                Context.SendEvent(eEvent.S2CCaveSettings, msg);
            }
        }

        public void C2SCaveInfo()
        {
            SendNetEvent(eEvent.C2SCaveInfo, new C2SCaveInfo());
        }

        private void C2SCaveSettings()
        {
            var msg = new C2SCaveSettings();
            msg.Settings = Settings.States;
            SendNetEvent(eEvent.C2SCaveSettings, msg);
        }

        private void C2SUpgradeCave()
        {
            SendNetEvent(eEvent.C2SUpgradeCave, new C2SUpgradeCave());
        }

        /// <summary>
        /// value is a bit index, so value 3 gives mask 8; the request is sent only when the bit
        /// actually changes, after the local mask is updated.
        /// </summary>
        public void ReqToggleState(int value, bool isOn)
        {
            var mask = 1 << value;
            if (Settings.Contains(mask) != isOn)
            {
                if (isOn)
                    Settings.AddStates(mask);
                else
                    Settings.RemoveStates(mask);

                C2SCaveSettings();
            }
        }

        public void ReqUpgrade()
        {
            var bag = Context.GetComponent<BagModule>();

            // Affordability is checked on the client, so a request is sent only when Lingshi
            // covers the cost.
            if (bag.LinShiNum < UpgradeCost)
                AlertUtil.AlertNotEnoughLingshi();
            else
                C2SUpgradeCave();
        }

        protected override void CountReddot()
        {
            // The dot count is 1 when Lingshi is at least UpgradeCost, otherwise 0.
            var num = Context.GetComponent<BagModule>().LinShiNum < UpgradeCost ? 0 : 1;
            ReddotManager.UpdateReddot(eReddot.MainMenu_Cave.ToString(), num);
        }

        /// <summary>
        /// TryCountReddot is polled on every update.
        /// </summary>
        protected override void OnUpdate(float deltaTime)
        {
            TryCountReddot();
        }
    }
}
