/*
 * Main menu window that hands its tab buttons to a toggle-enabled tab controller on show and
 * disposes it on hide. Whenever a tab view is shown, every window on the MainTab layer is closed.
 * The controller is set up only when the TabButtons variable exists.
 */
using IxneNo.Core;
using UnityEngine;

namespace DalleLio
{
    public class UIMainMenu : UIWindow
    {
        private UITabController mTabController = new UITabController();

        protected override void OnShow()
        {
            base.OnShow();
            RectTransform tabItems = GetVariable<RectTransform>("TabButtons");
            if (tabItems != null)
            {
                mTabController.EnableToggle = true;
                mTabController.Init(View.transform, tabItems.GetComponentsInChildren<UITabButton>());
                mTabController.AddListener(eEvent.View_OnTabViewShow, OnTabViewShow);
            }
        }

        protected void OnTabViewShow(object view)
        {
            Gui.CloseWindows(eUILayer.MainTab);
        }

        protected override void OnHide()
        {
            mTabController.Dispose();
            mTabController.RemoveListeners();
            base.OnHide();
        }
    }
}
