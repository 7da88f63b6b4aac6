/*
 * Popup for choosing a soul-root element. Element numbers 1 up to Count - 1 map to the children of
 * "Elements" in order. Elements listed in RoleModule.SoulRoots appear normal; the rest are grayed,
 * show a tip and have their name raised. A Select click on an owned element sends
 * Dazao_OnSelectElement with that number and closes the popup.
 */
using IxneNo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UISelectZhulingType:UIWindow
    {
        protected override void OnShow()
        {
            var roots = LocalPlayer.GetComponent<RoleModule>().SoulRoots;
            RectTransform root = GetVariable<RectTransform>("Elements");

            if (root != null)
            {
                for (int i = 1; i < (int)ZenroNor.eSoulRoot.Count; i++)
                {
                    // Child index is the element number minus one; for example, element 1 uses
                    // child 0.
                    Transform child = root.GetChild(i - 1);

                    if (child != null)
                    {
                        UINodeView node = child.GetComponent<UINodeView>();

                        if (node)
                        {
                            node.RegisterClickHandler(ClickHandler);
                            // Ownership is tested against the dictionary's values, not its keys.
                            bool isFound = roots.ContainsValue(i);
                            var lbName = node.GetVariableAs<Text>("lbName");
                            var lbTips = node.GetVariableAs<Text>("lbTips");
                            var gray = node.GetVariableAs<UIEventHandler>("Button").GetComponent<UIGray>();
                            var pos = ((RectTransform)lbName.transform).anchoredPosition;
                            // An owned element's name sits at y 0, and an unowned one is raised to
                            // y 10 to make room for the tip.
                            pos.y = isFound ? 0 : 10;
                            gray.enabled = !isFound;
                            lbTips.gameObject.SetActive(!isFound);
                            ((RectTransform)lbName.transform).anchoredPosition = pos;
                        }
                    }
                }
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "CloseWindow")
            {
                Close();
            }
            else if(sender.ClickEvent == "Select")
            {
                var type = int.Parse(sender.ExtraData);
                var roots = LocalPlayer.GetComponent<RoleModule>().SoulRoots;

                // A click on an unowned element does nothing and leaves the popup open.
                if(roots.ContainsValue(type))
                {
                    LocalPlayer.SendEvent(eEvent.Dazao_OnSelectElement, type);
                    Close();
                }
            }
        }
    }
}
