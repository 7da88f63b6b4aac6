/*
 * Window holding tab pages. On show it builds the tab controller from the TabButtons children,
 * starting on a TabWindowRequest's Tab1 or else tab 0; on hide it disposes the controller and
 * removes its listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UILilian : UIWindow
    {
        private UITabController mTabController = new UITabController();

        protected override void OnCreate()
        {
            Node.AddComponent<UIWindowBg>().SetOwner(this);
        }

        protected override void OnShow()
        {
            base.OnShow();
            RectTransform tabButtonsRoot = GetVariable<RectTransform>("TabButtons");
            if (tabButtonsRoot != null) {
                int initIndex = 0;
                if (Data is TabWindowRequest) {
                    initIndex = (Data as TabWindowRequest).Tab1;
                }
                mTabController.Init(GetVariable<RectTransform>("TabViewRoot"), tabButtonsRoot.GetComponentsInChildren<UITabButton>(), initIndex);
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
