/*
 * Drives the cave window: on show it collects the setting rows, hooks their toggles to OnToggle
 * and draws both the settings and the level section. Each server event refreshes only the part it
 * concerns, and bag updates for Lingshi rewrite the upgrade material line. Toggling a row asks the
 * cave module to change that eSoulRoot setting, which is blocked locally when the role lacks that
 * root. The Upgrade button sends an upgrade request.
 */
using System;
using PelbeRa;
using IxneNo.Core;
using ZenroNor;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UICave : UIWindow
    {
        /// <summary>
        /// Setting rows in child order; row i-1 belongs to soul root i, which both UpdateSettings
        /// and OnToggle rely on.
        /// </summary>
        private NodeView[] mSettings;

        protected override void OnCreate()
        {
            Node.AddComponent<UIWindowBg>().SetOwner(this);
        }
        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CCaveInfo, S2CCaveInfo);
            AddPlayerEventHandler(eEvent.S2CCaveSettings, S2CCaveSettings);
            AddPlayerEventHandler(eEvent.S2CUpgradeCave, S2CUpgradeCave);
            AddPlayerEventHandler(eEvent.Player_OnUpdateBagItem, OnUpdateBagItem);
        }

        protected override void OnShow()
        {
            base.OnShow();
            NodeView[] array = GetVariable<RectTransform>("Settings").GetComponentsInChildren<NodeView>();
            foreach (var item in array)
            {
                var toggle = item.GetVariableAs<UIToggleHandler>("Toggle");
                if (toggle != null)
                {
                    toggle.ClickHandler = OnToggle;
                }
            }
            // mSettings must be set before UpdateView, because UpdateSettings loops over it.
            mSettings = array;
            UpdateView();
        }
        protected void UpdateView()
        {
            UpdateSettings();
            UpdateLevel();
        }
        protected void S2CCaveSettings(object args)
        {
            UpdateSettings();
        }
        protected void S2CCaveInfo(object args)
        {
            UpdateView();
        }
        protected void S2CUpgradeCave(object args)
        {
            UpdateLevel();
        }
        protected void OnUpdateBagItem(object args)
        {
            if (View == null) return;
            BagItem item = args as BagItem;
            // Uses the updated bag item's own Num for the current Lingshi count, next to the
            // cave's upgrade cost.
            if (item.Id == eItem.Lingshi)
            {
                CaveModule cave = LocalPlayer.GetComponent<CaveModule>(true);
                Text lbNeedItem = GetVariable<Text>("lbNeedItem");
                if (lbNeedItem)
                {
                    lbNeedItem.text = string.Format("需要材料:灵石{0}/{1}", TextHelper.GetIntValueText(item.Num), TextHelper.GetIntValueText(cave.UpgradeCost));
                }
            }
        }
        protected void UpdateLevel()
        {
            RoleModule role = LocalPlayer.GetComponent<RoleModule>(true);
            CaveModule cave = LocalPlayer.GetComponent<CaveModule>(true);
            Text lbExp = GetVariable<Text>("lbExp");
            Text lbLevel = GetVariable<Text>("lbLevel");
            Text lbNeedItem = GetVariable<Text>("lbNeedItem");
            if (lbExp)
            {
                // The rate shown is ten times the sum of the cave's absorb speed and the final
                // SoulPower, so 3 and 2 give 50, matching the per-10-seconds wording.
                double value = 10 * (cave.AbsorbSpeed + role.RoleAttr.Final.SoulPower);
                lbExp.text = "灵力吸收效率:每隔10秒钟吸收灵力" + TextHelper.GetIntValueText(value);
            }
            if (lbLevel)
            {
                lbLevel.text = cave.Level.ToString() + "级洞府";
            }
            if (lbNeedItem)
            {
                long lingshiNum = LocalPlayer.GetComponent<BagModule>(true).LinShiNum;
                lbNeedItem.text = string.Format("需要材料:灵石{0}/{1}", TextHelper.GetIntValueText(lingshiNum), TextHelper.GetIntValueText(cave.UpgradeCost));
            }
        }
        protected void UpdateSettings()
        {
            CaveModule cave = LocalPlayer.GetComponent<CaveModule>(true);
            RoleModule role = LocalPlayer.GetComponent<RoleModule>(true);
            for (int i = 0; i < mSettings.Length; i++)
            {
                // Row i checks bit 1 << (i + 1): row 0 checks 2 and row 1 checks 4, so row i-1 for
                // root i uses 1 << i. The row's tip is shown when the role lacks that root.
                int value = 1 << (i + 1);
                var toggle = mSettings[i].GetVariableAs<UIToggleHandler>("Toggle");
                var tips = mSettings[i].GetVariableAs<Text>("lbTips");
                if (toggle != null)
                {
                    toggle.Target.isOn = cave.Settings.Contains(value);
                }
                if (tips != null)
                {
                    tips.gameObject.SetActive(!role.SoulRoots.Contains(value));
                }
            }
        }
        protected void OnToggle(UIToggleHandler sender)
        {
            CaveModule cave = LocalPlayer.GetComponent<CaveModule>(true);
            RoleModule role = LocalPlayer.GetComponent<RoleModule>(true);
            // Starts at 1 because row i-1 pairs with root i; the toggle is matched by comparing
            // its ClickEvent with the enum name.
            for (int i = 1; i < (int)eSoulRoot.Count; i++)
            {
                eSoulRoot soulRoot = (eSoulRoot)i;
                if (sender.ClickEvent == soulRoot.ToString())
                {
                    if (sender.Target.isOn)
                    {
                        // Turning on a root the role lacks shows that row's tip text, switches the
                        // toggle back off and sends nothing; turning a root off is always sent.
                        if (!role.SoulRoots.ContainsValue(i))
                        {
                            GNotice.Show(mSettings[i - 1].GetVariableAs<Text>("lbTips").text);
                            sender.Target.isOn = false;
                            return;
                        }
                    }
                    cave.ReqToggleState(i, sender.Target.isOn);
                    break;
                }
            }
        }
        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Upgrade")
            {
                LocalPlayer.GetComponent<CaveModule>(true).ReqUpgrade();
            }
        }
    }
}
