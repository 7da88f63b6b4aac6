/*
 * Tower entry window that shows the ticket counter and one setting toggle per child view under
 * "Settings". Each toggle's ClickEvent is its 1-based position as text. That number is both the
 * bit index into TowerModule.Settings and the soul-root value the setting needs. UpdateSettings
 * redraws the toggles from the module's mask whenever tower info or settings arrive. OnToggle
 * refuses to turn on a setting whose soul root the role lacks, and the Start button closes the
 * window only when a ticket remains.
 */
using PelbeRa;
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class UITower : UIWindow
    {
        private UITicketItem mTicket;
        NodeView[] mSettings;
        protected override void OnCreate()
        {
            Node.AddComponent<UIWindowBg>().SetOwner(this);
            mTicket = Node.AddComponent<UITicketItem>();
            mTicket.SetOwner(this);
            mTicket.SetTicket(LocalPlayer.GetComponent<TowerModule>().Ticket);
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CTowerInfo, S2CTowerInfo);
            AddPlayerEventHandler(eEvent.S2CTowerSettings, S2CTowerSettings);
        }

        protected override void OnShow()
        {
            base.OnShow();
            RectTransform settings = GetVariable<RectTransform>("Settings");
            NodeView[] views = settings.GetComponentsInChildren<NodeView>();

            // Numbering starts at 1, so the first view maps to bit 1 << 1 = 2 and bit 0 is never
            // used.
            int index = 1;
            foreach (var item in views)
            {
                UIToggleHandler toggle = item.GetVariableAs<UIToggleHandler>("Toggle");
                if (toggle != null)
                {
                    toggle.ClickHandler = OnToggle;
                    toggle.ClickEvent = index.ToString();
                }

                index++;
            }
            // Kept for UpdateSettings and OnToggle, which index it in the same 1-based order.
            mSettings = views;
            // The description formats text id 4001 with the constant 3 and the global tower times
            // value.
            GetVariable<Text>("lbDesc").text = string.Format(Multilingual.GetText(4001), 3, DBManager.Instance.Globals.TimeTowerTimes);
            UpdateView();
        }

        protected void S2CTowerInfo(object args)
        {
            UpdateView();
        }

        protected void UpdateView()
        {
            UpdateSettings();
        }

        protected void S2CTowerSettings(object args)
        {
            UpdateSettings();
        }

        protected void UpdateSettings()
        {
            TowerModule towerModule = LocalPlayer.GetComponent<TowerModule>();
            RoleModule role = LocalPlayer.GetComponent<RoleModule>();
            int index = 1;
            foreach (var item in mSettings)
            {
                // Uses the same 1-based bit as OnShow, e.g. the third view checks 1 << 3 = 8.
                int bit = 1 << index;
                UIToggleHandler toggle = item.GetVariableAs<UIToggleHandler>("Toggle");
                Text lbTips = item.GetVariableAs<Text>("lbTips");
                if (toggle != null)
                {
                    toggle.Target.isOn = towerModule.Settings.Contains(bit);
                }
                if (lbTips != null)
                {
                    // The tip stays visible while the role's SoulRoots mask lacks that bit.
                    lbTips.gameObject.SetActive(!role.SoulRoots.Contains(bit));
                }

                index++;
            }
        }

        protected void OnToggle(UIToggleHandler sender)
        {
            TowerModule towerModule = LocalPlayer.GetComponent<TowerModule>();
            RoleModule role = LocalPlayer.GetComponent<RoleModule>();
            
            // Scans values 1 to eSoulRoot.Count - 1 for the one matching the sender's ClickEvent,
            // so a toggle outside that range is never forwarded.
            for (int i = 1; i < (int)eSoulRoot.Count; i++)
            {
                if (sender.ClickEvent == i.ToString())
                {
                    if (sender.Target.isOn)
                    {
                        // Turning a setting on is refused if the role lacks that soul root: the
                        // toggle is reset and that row's tip is shown, with mSettings[i - 1]
                        // matching the 1-based number.
                        if (!role.SoulRoots.ContainsValue(i))
                        {
                            GNotice.Show(mSettings[i - 1].GetVariableAs<Text>("lbTips").text);
                            sender.Target.isOn = false;
                            return;
                        }
                    }
                    // Turning off is always forwarded; ReqToggleState ignores a state that already
                    // matches.
                    towerModule.ReqToggleState(i, sender.Target.isOn);
                    break;
                }
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Start")
            {
                TowerModule towerModule = LocalPlayer.GetComponent<TowerModule>();
                // The ticket is checked here as well as in ReqStart, so the window closes only
                // when the request is actually sent.
                if (towerModule.Ticket != null && towerModule.Ticket.Remain > 0)
                {
                    towerModule.ReqStart();
                    Close();
                }
                else
                {
                    GNotice.Show("进入次数不足");
                }
            }
        }
    }
}
