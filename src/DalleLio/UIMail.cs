/*
 * Mail list window backed by MailModule. Each show fills a scroll list from the module's mail
 * list, and each S2CMailList message refreshes that list. The two buttons ask the module to delete
 * all mail or to receive all mail.
 */
using IxneNo.Core;
using PelbeRa;
using UnityEngine.UI;

namespace DalleLio {
    public class UIMail : UIWindow {
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        protected override void OnCreate() {
            Node.AddComponent<UIWindowBg>().SetOwner(this);
        }

        protected override void AddPlayerEventHandlers() {
            AddPlayerEventHandler(eEvent.S2CMailList, S2CMailList);
        }

        protected override void OnShow() {
            base.OnShow();

            // The data source is built once and kept across hides; the scroll view empties it on
            // hide, so each open starts from the module's current list.
            if (mDataSource == null) {
                mDataSource = new ScrollDataSource();
                mDataSource.InitScrollItem(typeof(UIMailItem), "MailItem", "UI/Mail/MailItem");
            }

            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);
            LocalPlayer.AddComponent<MailModule>().GetMailList(mDataSource, false);
        }

        protected void S2CMailList(object args) {
            var response = args as S2CMailList;
            // Type 0 clears the list before refilling it and passes false to GetMailList, as on
            // open. Any other type keeps the existing rows and passes true.
            if (response.Type == 0) {
                //首次清空所有的数据
                mDataSource.Clear();
            }

            LocalPlayer.AddComponent<MailModule>().GetMailList(mDataSource, response.Type != 0);
        }

        protected override void OnHide() {
            // Unbinding on hide is what empties the data source, so the next open starts from
            // fresh data.
            if (mScrollView) {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }
            base.OnHide();
        }

        protected override void OnClick(UIEventHandler sender) {
            if (sender.ClickEvent == "Btn1") {
                // Btn1 calls ReqDeleteAll and Btn2 calls ReqReceiveAll.
                LocalPlayer.AddComponent<MailModule>().ReqDeleteAll(); //删除所有
            } else if (sender.ClickEvent == "Btn2") {
                LocalPlayer.AddComponent<MailModule>().ReqReceiveAll();
            }
        }
    }
}
