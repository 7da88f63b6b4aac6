/*
 * Tabbed server-list window. The tab views fill themselves from LoginModule, and which tab opens
 * first depends on the currently selected server.
 */
using UnityEngine;
using IxneNo.Core;

namespace DalleLio
{
    public class UIGameServerList : UIWindow
    {
        private UITabController mTabController = new UITabController();

        protected override void OnShow()
        {
            base.OnShow();

            var tabButtons = GetVariable<RectTransform>("TabButtons");
            if (tabButtons != null)
            {
                // With no selected server, or a selected server without a role, the controller
                // starts on tab index 1; otherwise it starts on index 0.
                var server = LocalPlayer.GetComponent<LoginModule>(true).SelectedServer;
                if (server == null || string.IsNullOrEmpty(server.RoleId))
                {
                    mTabController.Init(GetVariable<RectTransform>("TabViewRoot"), tabButtons.GetComponentsInChildren<UITabButton>(), 1);
                }
                else
                {
                    mTabController.Init(GetVariable<RectTransform>("TabViewRoot"), tabButtons.GetComponentsInChildren<UITabButton>(), 0);
                }
            }
        }

        /// <summary>
        /// The controller is disposed and its listeners removed before the base hide, and the next
        /// OnShow initialises it again.
        /// </summary>
        protected override void OnHide()
        {
            mTabController.Dispose();
            mTabController.RemoveListeners();
            base.OnHide();
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "CloseWindow")
            {
                Close();
            }
        }
    }
}
