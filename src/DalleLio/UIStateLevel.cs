/*
 * Tab for advancing the player's state level. Each soul-root row shows its name and probability,
 * the player's exp of that kind against the level's cost, and a toggle. A separate toggle chooses
 * whether pills are used, and labels show the current level, the next level and the resulting
 * success rate. Toggle clicks send setting requests through RoleModule, and the server events for
 * level, settings and exp all rebuild the view. The rebuild sets toggles without notifying, so
 * redraws send no requests.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class UIStateLevel : UITabView
    {
        protected override void OnCreate()
        {
            Node.AddComponent<UIWindowBg>().SetOwner(this);
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CUpgradeLevel, S2CUpgradeLevel);
            AddPlayerEventHandler(eEvent.S2CUpgradeLvSettings, S2CUpgradeLvSettings);
            AddPlayerEventHandler(eEvent.S2CUpdateExp, S2CUpdateExp);
        }

        protected override void OnShow()
        {
            base.OnShow();

			var objSettings = this.GetVariable<RectTransform>("Settings");
			var settings = objSettings.GetComponentsInChildren<NodeView>();
			// Rows must be in soul-root order: root value i uses row i − 1. Each toggle's
			// ClickEvent is the enum name, which OnToggle maps back to the root.
			for (var i = eSoulRoot.Metal.ToInt(); i <= eSoulRoot.Earth.ToInt(); i++)
			{
				var toggle = settings[i - 1].GetVariableAs<UIToggleHandler>("Toggle");
				if (toggle != null)
				{
					toggle.ClickEvent = ((eSoulRoot)i).ToString();
					toggle.ClickHandler = OnToggle;
				}
			}
            mSettings = settings;
            // The pill toggle is kept so UpdateView can set it from the UseItem setting.
            mToggleUseItem = this.GetVariable<UIToggleHandler>("ToggleUseItem");
            mToggleUseItem.ClickHandler = OnToggleUseItem;
            UpdateView();
            
        }

        protected void S2CUpgradeLvSettings(object args)
        {
            UpdateView();
        }

        protected void S2CUpgradeLevel(object args)
        {
            UpdateView();
        }

        protected void S2CUpdateExp(object args)
        {
            UpdateView();
        }
        
        protected void UpdateView()
        {
            var role = LocalPlayer.GetComponent<RoleModule>();
            var bagModule = LocalPlayer.GetComponent<BagModule>();

            // index starts at 1 so each row matches the soul-root number used for its name, its
            // exp attribute and its bit: row 1 checks mask 2, row 2 checks mask 4.
            var index = 1;
            var state = role.StateLevel;
            var settings = role.UpgradeSettings;
			var exp = role.Exp;
			var cost = state.ReikiCost;
            // The probability is shown as a percentage; for example, 0.15 becomes 15.
            var prob = state.LingenProbability * 100.0;
            var envCount = 0;
            var useItem = settings.ContainsValue((int) eUpgradeSettings.UseItem);
            var pillCount = bagModule.PojingdanNum;
            foreach (var row in mSettings)
            {
                var bitMask = 1 << index;
                var nodeToggle = row.GetVariableAs<UIToggleHandler>("Toggle");
                var lbName = row.GetVariableAs<Text>("lbName");
				var lbAttr = row.GetVariableAs<Text>("lbCost");
                lbName.text = string.Format(Multilingual.GetText(1007),
                    TextHelper.GetSoulRootName(index), prob);

				if (state != null)
				{
					var use = settings.Contains(bitMask);
					var attr = exp.Attributes[index];
					var enough = attr >= cost;
					lbAttr.text = string.Format(Multilingual.GetText(1008),
						TextHelper.GetExpName(index),
						TextHelper.GetIntValueText(attr),
						TextHelper.GetIntValueText(cost));
					lbAttr.color = enough ? Color.black : Color.red;
      
                    nodeToggle.Target.SetIsOnWithoutNotify(use);
                    // envCount counts the rows that are both switched on and affordable, and only
                    // those feed the success rate below.
                    if (use && enough)
				    {
						envCount++;
				    }
				}

                index++;
            }

            var lbCostItem = this.GetVariable<Text>("lbCostItem");
            if (lbCostItem)
            {
                lbCostItem.text = string.Format(Multilingual.GetText(1005),
                    pillCount, state.PillNumber);
            }

            mToggleUseItem.Target.SetIsOnWithoutNotify(useItem);

            var lbCurLevel = this.GetVariable<Text>("lbCurLevel");
            if (lbCurLevel)
            {
                lbCurLevel.text = string.Format(Multilingual.GetText(1001), TextHelper.GetStateLevelName(state));
            }

            // When there is no next level, the next-level label is not touched and keeps its
            // earlier text.
            var nextState = Singleton<DBManager>.Instance.FindStateByLevel(state.Level + 1);
            if (nextState != null)
            {
                var lbNextLevel = this.GetVariable<Text>("lbNextLevel");
                if (lbNextLevel)
                {
                    lbNextLevel.text = string.Format(Multilingual.GetText(1002), TextHelper.GetStateLevelName(nextState));
                }
            }

            var lbUpgradeRate = this.GetVariable<Text>("lbUpgradeRate");
            if (lbUpgradeRate)
            {
                // Pills count toward the rate only when the use-item setting is on, and then at
                // the level's PillNumber. The result is a fraction, shown multiplied by 100.
                var rate = NumericalFormula.CalcRoleUpgradeProbability(state, envCount, 
					useItem ? (int)state.PillNumber : 0);
                lbUpgradeRate.text = string.Format(Multilingual.GetText(1003), rate * 100.0);
            }
        }

        protected void OnToggleUseItem(UIToggleHandler sender)
        {
            var module = LocalPlayer.GetComponent<RoleModule>();
            if (sender.Target.isOn)
            {
                var bagModule = LocalPlayer.GetComponent<BagModule>();
                // Switching pills on needs at least PillNumber in the bag and a level that uses
                // pills. Needing 3 with 2 owned reverts the toggle, sends "off" and shows a
                // notice; a level that needs 0 pills reverts without a notice.
                if (bagModule.PojingdanNum >= module.StateLevel.PillNumber && module.StateLevel.PillNumber > 0)
                {
                    module.ReqToggleUpgradeLvSettings((int) eUpgradeSettings.UseItem, true);
                }
                else
                {
                    sender.Target.SetIsOnWithoutNotify(false);
                    module.ReqToggleUpgradeLvSettings((int) eUpgradeSettings.UseItem, false);
                    if (module.StateLevel.PillNumber > 0)
                        GNotice.Show("破镜丹不足");
                }
            }
            else
            {
                module.ReqToggleUpgradeLvSettings((int) eUpgradeSettings.UseItem, false);
            }
        }
        
        protected void OnToggle(UIToggleHandler sender)
        {
            var module = LocalPlayer.GetComponent<RoleModule>();
            for (int i = eSoulRoot.Metal.ToInt(); i <= eSoulRoot.Earth.ToInt(); i++)
            {
                var root = (eSoulRoot) i;
                if (sender.ClickEvent == root.ToString())
                {
                    // Turning on a root the player has not opened shows notice 1009 and reverts
                    // the toggle without any request. Turning a root off is always sent.
                    if (sender.Target.isOn)
                    {
                        //判断是否开启灵根
                        if (!module.SoulRoots.ContainsValue(i))
                        {
                            //提醒
                            GNotice.Show(Multilingual.GetText(1009));
                            sender.Target.SetIsOnWithoutNotify(false);
                            return;
                        }
                    }
                    // The request carries the soul-root number and the toggle's new state; the
                    // view redraws when the settings event comes back.
                    module.ReqToggleUpgradeLvSettings(i, sender.Target.isOn);
                    break;
                }
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Upgrade")
            {
                var module = LocalPlayer.GetComponent<RoleModule>();
                // No local cost or probability check is made before requesting the upgrade.
                module.ReqUpgradeLevel();
            }
        }

        /// <summary>
        /// Row views in child order under Settings, read by UpdateView.
        /// </summary>
        private NodeView[] mSettings;
        private UIToggleHandler mToggleUseItem;
    }
}
