/*
 * Mail row view that redraws from its Data on show and whenever the data is refreshed or replaced;
 * a click opens the mail detail window.
 */
using PelbeRa;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio {
    /// <summary>
    /// List row for one mail; expects Data to be a IxneNo.Core.MailItem and does nothing for any
    /// other type.
    /// </summary>
    public class UIMailItem : UIBase {
        protected override void OnRefreshData() {
            UpdateView();
        }

        protected override void OnUpdateData(object newData, object oldData) {
            UpdateView();
        }

        protected override void OnShow() {
            UpdateView();
        }

        private void UpdateView() {
            if (View != null) {
                var data = Data as IxneNo.Core.MailItem;
                if (data != null) {
                    var lbTitle = GetVariable<Text>("lbTitle");
                    var uiIcon1 = GetVariable<UISpriteSwapper>("Icon1");
                    var uiIcon2 = GetVariable<RectTransform>("Icon2");
                    var uiIcon3 = GetVariable<RectTransform>("Icon3");

                    if (lbTitle) {
                        lbTitle.text = data.Title;
                    }

                    // Status 0 selects skin 0 for Icon1 and shows Icon3, and any other status
                    // selects skin 1 and hides Icon3. Icon2 marks mail that has a non-empty
                    // Attachments string.
                    uiIcon1.SetSkin(data.Status == 0 ? 0 : 1);
                    uiIcon2.gameObject.SetActive(!string.IsNullOrEmpty(data.Attachments));
                    uiIcon3.gameObject.SetActive(data.Status == 0);
                }
            }
        }

        protected override void OnClick(UIEventHandler sender) {
            if (sender.ClickEvent == "Click") {
                // Passes this row's mail to the MailInfo window, and UIMailInfo reads it as its
                // Data.
                Gui.OpenWindow(eUIWindow.MailInfo, Data, false);
            }
        }
    }
}
