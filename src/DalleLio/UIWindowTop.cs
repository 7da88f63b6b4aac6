/*
 * Top bar that OnShow fills with the scene name, role name, state level, a bag amount and fight
 * power. Player events later update the state level, that amount and the fight power. Clicks open
 * the role attributes window or the collect window, or go through the overridable OnClickExit to
 * request a return home.
 */
using IxneNo.Core;
using CyvoTra;
using Pb = PelbeRa;
using UnityEngine.UI;
using UnityEngine;

namespace DalleLio
{
    public class UIWindowTop : BaseViewComponent
    {
        public override string ViewName { get { return "WindowTop"; } }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CUpgradeLevel, S2CUpgradeLevel);
            AddPlayerEventHandler(eEvent.Player_OnUpdateBagItem, OnUpdateBagItem);
            AddPlayerEventHandler(eEvent.Player_OnUpdateFightPower, OnUpdateFightPower);
        }

        protected override void OnShow()
        {
            base.OnShow();

            var role = LocalPlayer.GetComponent<RoleModule>();
            Text sceneName = GetVariable<Text>("lbSceneName");
            Text roleName = GetVariable<Text>("lbRoleName");
            Text stateName = GetVariable<Text>("lbStateName");
            Text lingshi = GetVariable<Text>("lbLingShi");
            Text fightPower = GetVariable<Text>("lbFightPower");

            var headIcon = GetVariable<UIEventHandler>("HeadIcon");
            // Skin 0 is used when Sex is 1, and skin 1 otherwise. Unlike the labels, HeadIcon is
            // not checked for presence.
            headIcon.GetComponent<UISpriteSwapper>().SetSkin(role.Sex == 1 ? 0 : 1);

            // Each label is optional; a label missing from the view is simply skipped.
            if (sceneName)
            {
                var scene = LocalPlayer.GetComponent<SceneModule>();
                // Shows empty text when there is no current scene.
                sceneName.text = scene.CurScene == null ? "" : scene.CurScene.Data.SceneName;
            }

            if (lingshi)
            {
                var bag = LocalPlayer.GetComponent<BagModule>();
                lingshi.text = TextHelper.GetIntValueText(bag.LinShiNum);
            }

            if (roleName)
            {
                roleName.text = role.Name;
            }

            if (stateName)
            {
                stateName.text = TextHelper.GetStateLevelName(role.StateLevel);
            }

            if (fightPower)
            {
                fightPower.text = "战力:" + role.FightPower;
            }
        }

        protected void OnUpdateFightPower(object args)
        {
            Text fightPower = GetVariable<Text>("lbFightPower");
            if (fightPower)
            {
                // The event argument is the new fight power and is appended to the prefix as is.
                fightPower.text = "战力:" + args;
            }

        }

        protected void S2CUpgradeLevel(object args)
        {
            // The level is read from RoleModule rather than from the event argument.
            var role = LocalPlayer.GetComponent<RoleModule>();
            Text stateName = GetVariable<Text>("lbStateName");
            if (stateName)
            {
                stateName.text = TextHelper.GetStateLevelName(role.StateLevel);
            }
        }

        /// <summary>
        /// Derived bars can override this to change what the Exit click does.
        /// </summary>
        protected virtual void OnClickExit()
        {
            LocalPlayer.AddComponent<SceneModule>().ReqBackHome();
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "ClickHead")
            {
                Gui.OpenWindow(eUIWindow.RoleAttributes);
            }
            else if (sender.ClickEvent == "Lingshi")
            {
                Gui.OpenWindow(eUIWindow.CollectLS);
            }
            else if (sender.ClickEvent == "Exit")
            {
                OnClickExit();
            }
        }

        protected void OnUpdateBagItem(object args)
        {
            // Bag events that arrive before the view exists are ignored, and OnShow fills the
            // amount later.
            if (View == null)
                return;

            Pb.BagItem item = args as Pb.BagItem;
            if (item.Id == eItem.Lingshi)
            {
                GetVariable<Text>("lbLingShi").text = TextHelper.GetIntValueText(item.Num);
            }
        }
    }
}
