/*
 * One row in the shop list. It draws a ShopItem's name, stock, unit price, quality background and
 * icon, and redraws on show and on data refresh or change. Clicking Buy opens the purchase dialog
 * with the same ShopItem. Clicking the icon opens the item tips window with its BaseItem.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ZenroNor;
using IxneNo.Core;

namespace DalleLio
{
    public class UIShopItem : UIBase
    {
        protected override void OnRefreshData()
        {
            UpdateView();
        }
        protected override void OnUpdateData(object newData, object oldData)
        {
            UpdateView();
        }
        protected override void OnShow()
        {
            UpdateView();
        }
        protected virtual void UpdateView()
        {
            ShopItem item = Data as ShopItem;
            // Draws nothing until Data is a ShopItem and the view exists, so calls made before the
            // view is built do nothing.
            if (item != null && View != null)
            {
                Text lbName = GetVariable<Text>("lbName");
                Text lbNum = GetVariable<Text>("lbNum");
                Text lbPrice = GetVariable<Text>("lbPrice");
                Image icon = GetVariable<Image>("icon");
                Image bg = GetVariable<Image>("bg");
                lbName.text = TextHelper.GetItemName(item.Item.Cfg);
                lbNum.text = "库存:" + item.Remain.ToString();
                lbPrice.text = "单价:" + item.Cfg.Price.ToString();
                UIHelper.SetItemQualityBg(bg, item.Item.Cfg.Quality);
                UIHelper.SetItemIcon(icon, item.Item.Cfg.Icon);
            }
        }
        /// <summary>
        /// Clicks are ignored when Data is not a ShopItem.
        /// </summary>
        protected override void OnClick(UIEventHandler sender)
        {
            ShopItem item = Data as ShopItem;
            if (item != null)
            {
                if(sender.ClickEvent == "Buy")
                {
                    Gui.OpenWindow(eUIWindow.BuyShopItem, item);
                }
                else if (sender.ClickEvent == "ClickIcon")
                {
                    Gui.OpenWindow(eUIWindow.CommonItemTips, item.Item);
                }
            }
        }
    }
}
