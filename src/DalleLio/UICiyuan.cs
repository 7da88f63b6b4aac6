/*
 * Tab page listing Ciyuan entries as UICiyuanItem rows built from a prefab. The ticket widget is
 * attached once in OnCreate; each OnShow binds the scroll view to the shared data source and has
 * CiyuanModule fill it, and OnHide unbinds it.
 */
using ZenroNor;
using IxneNo.Core;
using PelbeRa;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UICiyuan : UITabView
    {
        private UITicketItem mTicket;
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        public UICiyuan()
        {
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(UICiyuanItem), "CiyuanItem", "UI/Lilian/CiyuanItem");
        }

        protected override void OnCreate()
        {
            mTicket = Node.AddComponent<UITicketItem>();
            mTicket.SetOwner(this);
            mTicket.SetTicket(LocalPlayer.GetComponent<CiyuanModule>(true).Ticket);
        }

        protected override void OnShow()
        {
            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);
            LocalPlayer.AddComponent<CiyuanModule>().GetCiyuanItems(mDataSource);
        }

        protected override void OnHide()
        {
            mScrollView.RemoveDataSource();
            base.OnHide();
        }
    }
}
