/*
 * Sends name-value commands to the server as C2SGm messages. Each UIGMItem under Content gets
 * OnClickGMItem as its click handler when the panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;

using IxneNo.Core;

namespace DalleLio
{
    public class UIGMPanel : UIWindow
    {
        protected override void OnShow()
        {
            base.OnShow();
            UIGMItem[] items = GetVariable<RectTransform>("Content").GetComponentsInChildren<UIGMItem>();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].ClickHandler = OnClickGMItem;
            }
        }
        private void OnClickGMItem(UIGMItem item)
        {
            // A command is sent only when both input fields exist and both texts are non-empty;
            // otherwise the click does nothing.
            if (item.Name && item.Value)
            {
                if (!string.IsNullOrEmpty(item.Name.text) && !string.IsNullOrEmpty(item.Value.text))
                {
                    PelbeRa.C2SGm msg = new PelbeRa.C2SGm();
                    msg.Name = item.Name.text;
                    msg.Value = item.Value.text;
                    LocalPlayer.SendNetEvent(eEvent.C2SGm, msg);
                }
            }
        }
        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "CloseWindow")
            {
                Close(false);
            }
        }
    }
}
