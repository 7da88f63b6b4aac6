/*
 * Tab page that lists shop items whose Cfg.Type equals the number in the tab button's ExtraData.
 * The scroll data source is made on the first show and reused afterwards. Each show binds it to
 * the scroll view, and OnHide unbinds it. Shop stock updates run UpdateView again.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class UIShopTabView : UITabView
    {
        UIScrollView mScrollView;
        ScrollDataSource mDataSource;
        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CUpdateShopItems, S2CUpdateShopItems);
        }
        protected override void OnShow()
        {
            base.OnShow();

            if (mDataSource == null)
            {
                mDataSource = new ScrollDataSource();
                mDataSource.InitScrollItem(typeof(UIShopItem), "ShopItem", "UI/Wanbaolou/ShopItem");
            }

            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);

            UpdateView();
        }
        protected void S2CUpdateShopItems(object args)
        {
            UpdateView();
        }
        protected void UpdateView()
        {
            ShopModule shopModule = LocalPlayer.AddComponent<ShopModule>();
            // ExtraData must parse as an integer, because int.Parse throws otherwise.
            int type = int.Parse(TabButton.ExtraData);

            foreach (var kv in shopModule.Items)
            {
                if(kv.Value.Cfg.Type == type)
                {
                    // Keyed by the config id string, so repeated calls reuse the same keys instead
                    // of adding new ones.
                    mDataSource.AddOrUpdateItem(kv.Key.ToString(), kv.Value);
                }
            }
        }
        protected override void OnHide()
        {
            if (mScrollView)
            {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }
            base.OnHide();
        }
    }
}
