/*
 * Role-creation window. The Male and Female buttons set mSex and switch the two check marks, and
 * EnterGame sends the typed name, the sex and the soul-root choice to LoginModule.ReqCreateRole.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;

namespace DalleLio
{
    public class UICreateRole : UIWindow
    {
        /// <summary>
        /// Check marks for the two sex choices, looked up on each show. The Male and Female clicks
        /// use them, so OnShow must have run first.
        /// </summary>
        GameObject mCheck1;
        GameObject mCheck2;
        protected override void OnShow()
        {
            mCheck1 = GetVariable<RectTransform>("Check1").gameObject;
            mCheck2 = GetVariable<RectTransform>("Check2").gameObject;
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if(sender.ClickEvent == "EnterGame")
            {
                var soulRoot = 0;
                var toggleGroup = GetVariable<ToggleGroup>("SoulRoots");
                if (toggleGroup)
                {
                    // soulRoot is the sibling index of the first active toggle under SoulRoots, so
                    // the third toggle sends 2. It stays 0 when there is no group or no active
                    // toggle.
                    var activeToggle = toggleGroup.GetFirstActiveToggle();
                    if (activeToggle)
                    {
                        soulRoot = activeToggle.transform.GetSiblingIndex();
                    }
                }

                var lbName = GetVariable<InputField>("InputName");
                if (lbName)
                {
                    LocalPlayer.GetComponent<LoginModule>(true).ReqCreateRole(lbName.text, mSex, soulRoot);
                }
            }
            else if(sender.ClickEvent == "Male")
            {
                mSex = 1;
                mCheck1.SetActive(true);
                mCheck2.SetActive(false);
            }
            else if(sender.ClickEvent == "Female")
            {
                mSex = 2;
                mCheck1.SetActive(false);
                mCheck2.SetActive(true);
            }
        }

        /// <summary>
        /// Starts at 1, the value the Male button sets, and keeps the last choice for as long as
        /// this window instance lives.
        /// </summary>
        private int mSex = 1;
    }
}
