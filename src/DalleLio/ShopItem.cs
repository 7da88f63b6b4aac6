/*
 * Wraps one exchange-table entry together with the item it shows and the remaining stock reported
 * by the server; Restore keeps Remain and the item's number in step.
 */
using ZenroNor;
using IxneNo.Core;
using PelbeRa;
using CyvoTra;
using UnityEngine;

namespace DalleLio
{
    public class ShopItem
    { 
        public long ConfigId
        {
            get
            {
                return Cfg.Id;
            }
        }
        public Exchange Cfg { get; private set; }
        /// <summary>
        /// Stays 0 until Restore runs, so a new entry reads as out of stock.
        /// </summary>
        public int Remain { get; private set; } = 0;
        public BaseItem Item { get; private set; } = null;

        /// <summary>
        /// Returns null when no BaseItem can be built for cfg.ItemID, and the caller skips that
        /// entry.
        /// </summary>
        public static ShopItem Create(Exchange cfg)
        {
            BaseItem baseItem = BaseItem.Create(cfg.ItemID, cfg.Stock, eObtainWay.Shop);
            if (baseItem == null) return null;
            ShopItem shopItem = new ShopItem();
            shopItem.Cfg = cfg;
            shopItem.Item = baseItem;
            return shopItem;
        }
        public void Restore(int remain)
        {
            Remain = remain;
            Item.SetNum(remain);
        }
    }
}
