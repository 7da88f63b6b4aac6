/*
 * Account login window. On show it fills the account and password fields from the cached login
 * response. Its Login button passes the field texts to LoginModule.ReqLoginAccount, which
 * validates them and closes this window after a successful login.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;

namespace DalleLio
{
    public class UIAccount : UIWindow
    {
        protected override void OnShow()
        {
            base.OnShow();

            var lbAccount = GetVariable<InputField>("InputAccount");
            var lbPassword = GetVariable<InputField>("InputPassword");
            // Prefilling happens only when both input fields are found and a cached login exists.
            if (lbAccount && lbPassword)
            {
                var data = LocalPlayer.GetComponent<LoginModule>(true).GetCacheAccount();
                if (data != null)
                {
                    lbAccount.text = (string)data["Account"];
                    lbPassword.text = (string)data["Password"];
                }
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Login")
            {
                var lbAccount = GetVariable<InputField>("InputAccount");
                var lbPassword = GetVariable<InputField>("InputPassword");
                if (lbAccount && lbPassword)
                {
                    // Nothing is validated here, because ReqLoginAccount checks lengths and
                    // rejects repeated taps.
                    LocalPlayer.GetComponent<LoginModule>(true).ReqLoginAccount(lbAccount.text, lbPassword.text);
                }
            }
        }
    }
}
