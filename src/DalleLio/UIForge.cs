
/*
 * Forge window that hosts tab pages. On create it attaches a window background it owns. Each show
 * builds the tab controller from the UITabButton children under TabButtons, starting at tab 0, and
 * each hide disposes the controller and removes its listeners.
 */
namespace DalleLio {
    public class UIForge : UITabView {
        private UITabController mTabController = new UITabController();

        protected override void OnCreate() {
            Node.AddComponent<UIWindowBg>().SetOwner(this);
        }

        protected override void OnShow() {
            base.OnShow();
            var buttonRoot = GetVariable<UnityEngine.RectTransform>("TabButtons");
            if (buttonRoot != null) {
                mTabController.EnableToggle = false;
                mTabController.Init(GetVariable<UnityEngine.RectTransform>("TabViewRoot"), buttonRoot.GetComponentsInChildren<UITabButton>(), 0);
            }
        }

        protected override void OnHide() {
            mTabController.Dispose();
            mTabController.RemoveListeners();
            base.OnHide();
        }
    }
}
