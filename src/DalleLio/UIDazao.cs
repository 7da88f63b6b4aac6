
/*
 * Tab host window: each show builds the tab controller from the UITabButton children under
 * TabButtons, starting at tab 0, and each hide disposes it and removes its listeners before the
 * base hide.
 */
namespace DalleLio {
    public class UIDazao : UITabView {
        private UITabController mTabController = new UITabController();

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
