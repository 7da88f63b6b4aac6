/*
 * Privacy consent window. Reading opens the policy page in the system browser. Confirming stores a
 * PrivacyAgreement flag of 1 in PlayerPrefs, opens the login window and closes itself. Cancelling
 * only shows a notice. RequestPermissions reaches login through the platform plugin's permission
 * request, or directly when no plugin is present.
 */
using IxneNo.Core;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UIPrivacyAgreement : UIWindow
    {
        protected override void OnShow()
        {
            base.OnShow();
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "ClickReadPrivacy")
            {
                Application.OpenURL("http://www.studio.example:8990/privacypolicy.html");
            }
            else if (sender.ClickEvent == "Confirm")
            {
                PlayerPrefs.SetInt("PrivacyAgreement", 1);
                Login();
                Close();
            }
            else if (sender.ClickEvent == "Cancel")
            {
                GNotice.Show("需要同意才能进入游戏");
            }
        }

        protected void RequestPermissions()
        {
            if (Main.Instance.Plugin == null)
            {
                Gui.OpenWindow(eUIWindow.Login, null);
            }
            else
            {
                // The listener is set before the request is sent. Login opens only when the reply
                // carries request code 1000, the same code passed in the request below.
                Main.Instance.Plugin.RequestPermissionListener = (data) =>
                {
                    RequestPermissionResult res = JsonMapper.ToObject<RequestPermissionResult>(data);
                    if (res.RequestCode == 1000)
                    {
                        Gui.OpenWindow(eUIWindow.Login, null);
                    }
                };
                Main.Instance.Plugin.RequestPermissions(new string[] { AndroidPermission.READ_PHONE_STATE }, 1000);
            }
        }

        protected void Login()
        {
            Gui.OpenWindow(eUIWindow.Login, null);
        }
    }
}
