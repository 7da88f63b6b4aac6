/*
 * Hosts the skill screen's tab views. On create it attaches a window background owned by this
 * view; on show it sets up a tab controller over the TabButtons children and TabViewRoot; on hide
 * it disposes the controller and removes its listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;

namespace DalleLio
{
    public class UISkill : UITabView
    {
        private UITabController mTabController = new UITabController();

        protected override void OnCreate()
        {
            this.Node.AddComponent<UIWindowBg>().SetOwner(this);
        }

        protected override void OnShow()
        {
            base.OnShow();

            RectTransform tabButtons = GetVariable<RectTransform>("TabButtons");
            if (tabButtons != null)
            {
                mTabController.Init(GetVariable<RectTransform>("TabViewRoot"), tabButtons.GetComponentsInChildren<UITabButton>());
            }
        }

        protected override void OnHide()
        {
            mTabController.Dispose();
            mTabController.RemoveListeners();

            base.OnHide();
        }
    }
}
