/*
 * Purchase dialog for the ShopItem passed as Data. It shows the name, stock, unit price and the
 * total cost of the typed quantity. Max fills in the largest quantity the stock and currency
 * allow, and Buy hands the quantity to ShopModule.ReqBuyShopItem. The cost label is redrawn on
 * every input change, on data refresh and on each shop stock update. The input listener is added
 * in OnShow and removed in OnHide, so it exists only while the dialog is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;
using System;

namespace DalleLio
{
    public class UIBuyShopItem : UIWindow
    {
        InputField mInputField;
        protected override void OnRefreshData()
        {
            UpdateView();
        }
        protected override void OnUpdateData(object newData, object oldData)
        {
            UpdateView();
        }
        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CUpdateShopItems, S2CUpdateShopItems);
        }
        protected override void OnShow()
        {
            // Looked up on each show. Without an input field the cost stays 0, and Max and Buy do
            // nothing.
            mInputField = GetVariable<InputField>("InputField");
            if (mInputField)
            {
                mInputField.onValueChanged.AddListener(OnInputValueChange);
            }
            UpdateView();
        }
        protected override void OnHide()
        {
            if (mInputField)
            {
                mInputField.onValueChanged.RemoveListener(OnInputValueChange);
            }
            base.OnHide();
        }
        protected void OnInputValueChange(string text)
        {
            ShopItem item = Data as ShopItem;
            if (item != null)
            {
                Text lbCost = GetVariable<Text>("lbCost");
                string costType = "";
                int num = 0;
                if (item.Cfg.Type == 1)
                {
                    costType = "灵石";
                }
                else
                {
                    costType = "声望";
                }
                // Reads the field itself rather than the text argument. Unparsable text leaves num
                // at 0, so the cost shows 0. For example, "4" at Price 25 shows 100.
                int.TryParse(mInputField.text, out num);
                lbCost.text = string.Format("需要{0}:{1}", costType, num * item.Cfg.Price);
            }
        }
        /// <summary>
        /// Keeps the stock label current while the dialog is open.
        /// </summary>
        protected void S2CUpdateShopItems(object args)
        {
            UpdateView();
        }
        protected virtual void UpdateView()
        {
            ShopItem item = Data as ShopItem;
            if (item != null && View != null)
            {
                Text lbName = GetVariable<Text>("lbName");
                Text lbNum = GetVariable<Text>("lbNum");
                Text lbPrice = GetVariable<Text>("lbPrice");
                Image icon = GetVariable<Image>("itemIcon");
                Image bg = GetVariable<Image>("itemQuality");
                Text lbCost = GetVariable<Text>("lbCost");
                // The default is replaced below: type 1 shows the first currency name and any
                // other type the second, matching the currency ReqBuyShopItem checks.
                string costType = "灵石";
                int num = 0;
                lbName.text = TextHelper.GetItemName(item.Item.Cfg);
                lbNum.text = "库存:" + item.Remain.ToString();
                lbPrice.text = "单价:" + item.Cfg.Price.ToString();
                UIHelper.SetItemQualityBg(bg, item.Item.Cfg.Quality);
                UIHelper.SetItemIcon(icon, item.Item.Cfg.Icon);
                if(item.Cfg.Type == 1)
                {
                    costType = "灵石";
                }
                else
                {
                    costType = "声望";
                }
                if (mInputField)
                {
                    int.TryParse(mInputField.text, out num);
                }
                lbCost.text = string.Format("需要{0}:{1}", costType, num * item.Cfg.Price);
            }
        }
        protected override void OnClick(UIEventHandler sender)
        {
            if(sender.ClickEvent == "CloseWindow")
            {
                Close();
            }
            else if(sender.ClickEvent == "Max")
            {
                ShopItem item = Data as ShopItem;
                if (item != null && View != null)
                {
                    if (mInputField)
                    {
                        BagModule bagModule = LocalPlayer.GetComponent<BagModule>(true);
                        // Max is the smaller of the stock and the number of units the matching
                        // currency buys, using integer division. For example, stock 10 with 230
                        // currency at Price 50 gives 4.
                        int max = item.Remain;
                        if (item.Cfg.Type == 1)
                        {
                            max = (int)Mathf.Min(max, bagModule.LinShiNum / item.Cfg.Price);
                        }
                        else
                        {
                            max = (int)Mathf.Min(max, bagModule.ShengWangNum / item.Cfg.Price);
                        }
                        mInputField.text = max.ToString();
                    }
                }
            }
            else if(sender.ClickEvent == "Buy")
            {
                if (mInputField)
                {
                    int num;
                    if(int.TryParse(mInputField.text, out num))
                    {
                        // Zero, negative and non-numeric input all get the same notice. Stock and
                        // currency are checked later, in ReqBuyShopItem.
                        if(num > 0)
                        {
                            LocalPlayer.GetComponent<ShopModule>(true).ReqBuyShopItem(Data as ShopItem, num);
                        }
                        else
                        {
                            GNotice.Show("请输入正确的数量");
                        }
                    }
                    else
                    {
                        GNotice.Show("请输入正确的数量");
                    }
                }
            }
        }
    }
}
