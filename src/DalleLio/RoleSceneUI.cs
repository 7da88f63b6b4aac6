/*
 * Base overhead UI for a role. On show, it takes the role from Data and writes the player name
 * into lbName, or an empty string when there is none. Each update then sets the Health image's
 * fill from the role's Hp.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;

namespace DalleLio
{
    public class RoleSceneUI : BaseView
    {
        protected Image mHealth;
        protected RoleContext mRole;
        protected override void OnShow()
        {
            mHealth = this.GetVariable<Image>("Health");
            mRole = Data as RoleContext;
            if (mRole != null)
            {
                var lbName = this.GetVariable<Text>("lbName");
                if (lbName)
                {
                    lbName.text = string.IsNullOrEmpty(mRole.PlayerName) ? "" : mRole.PlayerName;
                }
            }

            
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (mHealth != null && mRole != null)
            {
                // fillAmount works on a 0 to 1 range, so Hp acts here as a fraction of full
                // health.
                mHealth.fillAmount = mRole.Hp;
            }
        }
    }
}
