/*
 * Mail detail window. It shows the title, content and attachment items of the IxneNo.Core.MailItem
 * given as Data, and its buttons send an operation on that mail through MailModule before closing.
 * The data source is built once in the constructor, bound to the scroll view on show and released
 * on hide.
 */
using IxneNo.Core;
using PelbeRa;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio {
    public class UIMailInfo : UIWindow {
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        public UIMailInfo() {
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(UIBaseItem), "Item128", "UI/Common/Item128");
        }

        protected override void OnRefreshData() {
            UpdateView();
        }

        protected override void OnUpdateData(object newData, object oldData) {
            UpdateView();
        }

        protected override void OnShow() {
            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);
            UpdateView();
        }

        protected override void OnHide() {
            if (mScrollView) {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }
        }

        /// <summary>
        /// Runs on show and on every data refresh or change. The list is cleared each time, so rows
        /// from a previous mail or an earlier update do not remain.
        /// </summary>
        private void UpdateView() {
            if (View != null) {
                var data = Data as IxneNo.Core.MailItem;
                if (data != null) {
                    var lbTitle = GetVariable<Text>("lbTitle");
                    var lbContent = GetVariable<Text>("lbContent");

                    lbTitle.text = data.Title;
                    lbContent.text = data.Content;
                    mDataSource.Clear();

                    // Attachment items are listed only when the Attachments string is non-empty,
                    // and each is keyed by its Gid.
                    if (!string.IsNullOrEmpty(data.Attachments)) {
                        var items = data.Items;
                        foreach (var item in items) {
                            mDataSource.AddOrUpdateItem(item.Gid, item, false);
                        }
                    }
                }
            }
        }

        protected override void OnClick(UIEventHandler sender) {
            // Each button sends ReqOperateMail with its own operation code (CloseWindow 1, Btn1 3,
            // Btn2 2) and then closes the window.
            if (sender.ClickEvent == "CloseWindow") {
                LocalPlayer.AddComponent<MailModule>().ReqOperateMail(Data as IxneNo.Core.MailItem, 1);
                Close(false);
            } else if (sender.ClickEvent == "Btn1") {
                LocalPlayer.AddComponent<MailModule>().ReqOperateMail(Data as IxneNo.Core.MailItem, 3);
                Close(false);
            } else if (sender.ClickEvent == "Btn2") {
                LocalPlayer.AddComponent<MailModule>().ReqOperateMail(Data as IxneNo.Core.MailItem, 2);
                Close(false);
            }
        }
    }
}
