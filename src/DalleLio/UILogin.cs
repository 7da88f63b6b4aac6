/*
 * Main login screen. Showing it destroys the startup object, adds AdModule and LoginModule to the
 * local player and starts the account login. Each Login_OnSelectServer event updates the shown
 * server name, and the buttons route to the server list, game entry and announcements.
 */
using UnityEngine.UI;
using IxneNo.Core;

namespace DalleLio
{
    public class UILogin : UIWindow
    {
        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.Login_OnSelectServer, OnSelectServer);
        }

        protected override void OnShow()
        {
            base.OnShow();

            if (Main.Instance.Startup)
            {
                UnityEngine.Object.Destroy(Main.Instance.Startup);
            }

            LocalPlayer.AddComponent<AdModule>();

            // LoginModule is added here; the other login windows reach it through GetComponent.
            // ShowLoginAccount either opens the account window or waits for SDK init.
            var loginModule = LocalPlayer.AddComponent<LoginModule>();
            loginModule.ShowLoginAccount();
        }

        protected void OnSelectServer(object args)
        {
            var server = args as UserGameServer;
            if(server != null)
            {
                // A selection event can arrive while the view is not built, and the label is then
                // left alone.
                if (View != null)
                {
                    GetVariable<Text>("lbSelectedServer").text = server.Name;
                }
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if(sender.ClickEvent == "SelectServer")
            {
                Gui.OpenWindow(eUIWindow.GameServerList);
            }
            else if(sender.ClickEvent == "EnterGame")
            {
                LocalPlayer.GetComponent<LoginModule>(true).ReqEnterGame();
            }
            else if(sender.ClickEvent == "Announcement")
            {
                Gui.OpenWindow(eUIWindow.Announcement);
            }
        }
    }
}
