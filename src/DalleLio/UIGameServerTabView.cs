/*
 * Tab page that lists game servers in a scroll view. Each show rebinds the data source and has
 * LoginModule fill it, using the tab button's ExtraData parsed as an int as the list type.
 */
using IxneNo.Core;

namespace DalleLio
{
    public class UIGameServerTabView : UITabView
    {
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        public UIGameServerTabView()
        {
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(UIGameServerItem), "GameServerItem", "UI/Login/GameServerItem");
        }

        protected override void OnShow()
        {
            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);
            // ExtraData must parse as an int. GetServerList treats 1 as servers with a role and 2
            // as all servers.
            LocalPlayer.GetComponent<LoginModule>(true).GetServerList(mDataSource, int.Parse(TabButton.ExtraData));
        }

        protected override void OnHide()
        {
            // Unbinds the data source that OnShow bound.
            mScrollView.RemoveDataSource();
            base.OnHide();
        }
    }
}
