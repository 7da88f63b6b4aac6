/*
 * Window that holds a tabbed set of pages. On show, it passes the tab buttons under TabButtons and
 * the TabViewRoot container to a tab controller, starting at index 0 with toggling turned off. On
 * hide, it disposes the controller and removes its listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UIWanbaolou : UIWindow
    {
        UITabController mTabController = new UITabController();

        protected override void OnCreate()
        {
            Node.AddComponent<UIWindowBg>().SetOwner(this);
        }
        protected override void OnShow()
        {
            base.OnShow();
            RectTransform tabButtonRoot = GetVariable<RectTransform>("TabButtons");
            // Without a TabButtons node, the controller is never initialised on show.
            if (tabButtonRoot != null)
            {
                mTabController.EnableToggle = false;
                mTabController.Init(
                GetVariable<RectTransform>("TabViewRoot"),
                tabButtonRoot.GetComponentsInChildren<UITabButton>(),
                0);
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
