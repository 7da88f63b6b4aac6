/*
 * One row of the server list, showing a UserGameServer's name. Clicking the row selects that
 * server through LoginModule.SelectServer and closes the list window.
 */
using UnityEngine.UI;
using IxneNo.Core;

namespace DalleLio
{
    public class UIGameServerItem : UIBase
    {
        protected override void OnRefreshData()
        {
            UpdateView();
        }

        protected override void OnUpdateData(object newData, object oldData)
        {
            UpdateView();
        }

        protected override void OnShow()
        {
            UpdateView();
        }

        /// <summary>
        /// Does nothing before the view exists or when Data is not a UserGameServer, so data
        /// changes that arrive before show are simply redrawn on show.
        /// </summary>
        void UpdateView()
        {
            var data = Data as UserGameServer;
            if (View != null && data != null)
            {
                GetVariable<Text>("lbName").text = data.Name;
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Click")
            {
                LocalPlayer.GetComponent<LoginModule>(true).SelectServer(Data as UserGameServer);
                Gui.CloseWindow(eUIWindow.GameServerList);
            }
        }
    }
}
