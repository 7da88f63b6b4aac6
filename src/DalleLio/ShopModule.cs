/*
 * Keeps the shop's stock state and gates purchases. OnCreate builds Items from the exchange table
 * and registers the two server handlers. At login it requests shop types 1 and 2. Stock replies
 * update each ShopItem by config id and are then raised again as a context event. ReqBuyShopItem
 * checks stock and currency locally before it sends a request. Changes to stock or to the two
 * currencies set NeedCountReddot, and CountReddot writes the shop tab badges and the shared
 * main-menu total.
 */
using System;
using System.Collections.Generic;
using IxneNo.Core;
using UnityEngine;
using UnityEngine.UI;
using ZenroNor;
using PelbeRa;

namespace DalleLio
{
    public class ShopModule : BaseModule
    {
        /// <summary>
        /// Keyed by exchange config Id. Only entries whose item could be created are present, so
        /// server updates for any other id are ignored.
        /// </summary>
        public Dictionary<long, ShopItem> Items { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();
            InitItems();
            AddNetEventHandler(eEvent.S2CUpdateShopItems, S2CUpdateShopItems);
            AddNetEventHandler(eEvent.S2CBuyShopItem, S2CBuyShopItem);
        }
        protected void InitItems()
        {
            List<CyvoTra.Exchange> shopItems = Singleton<DBManager>.Instance.Tables.Exchanges;

            Items = new Dictionary<long, ShopItem>();
            foreach (var item in shopItems)
            {
                ShopItem shopItem = ShopItem.Create(item);
                if (shopItem != null)
                {
                    // Dictionary.Add throws on a repeated key, so Ids in the table must be unique.
                    Items.Add(item.Id, shopItem);
                }
            }
        }
        protected override void OnPlayerLogin(object args)
        {
            ReqShopInfo(1);
            ReqShopInfo(2);
        }
        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            AddEventHandler(eEvent.Player_OnUpdateBagItem, OnUpdateBagItem);
        }
        private void OnUpdateBagItem(object args)
        {
            BagItem update = args as BagItem;
            // Only the two cost currencies change which items are affordable, so other bag updates
            // leave the badge alone.
            if (update.Id == eItem.Lingshi || update.Id == eItem.ShengWang)
            {
                NeedCountReddot = true;
            }
        }
        public void ReqShopInfo(int type)
        {
            C2SShopInfo req = new C2SShopInfo();
            req.Type = type;
            SendNetEvent(eEvent.C2SShopInfo, req);
        }
        public void ReqBuyShopItem(ShopItem item, int num)
        {
            if(item == null)
            {
                return;
            }
            // Remain is 0 until stock arrives from the server, so any purchase made before then is
            // refused here.
            if(item.Remain < num)
            {
                GNotice.Show("库存不足");
                return;
            }
            BagModule bagModule = Context.GetComponent<BagModule>(true);
            // Type 1 costs Lingshi and every other type costs ShengWang. For example, Price 50 and
            // num 3 need 150 of that currency.
            long costItem = item.Cfg.Type == 1 ? eItem.Lingshi : eItem.ShengWang;
            long needNum = item.Cfg.Price * num;
            if (bagModule.GetItemCount(costItem) < needNum)
            {
                if(costItem == eItem.Lingshi)
                {
                    AlertUtil.AlertNotEnoughLingshi();
                }
                else
                {
                    GNotice.Show("声望不足");
                }
                return;
            }
            C2SBuyShopItem req = new C2SBuyShopItem();
            req.ConfigId = item.Cfg.Id;
            req.Num = num;
            SendNetEvent(eEvent.C2SBuyShopItem, req);
        }
        protected void S2CUpdateShopItems(ProtoMessage args)
        {
            S2CUpdateShopItems rsp = args as S2CUpdateShopItems;
            if (rsp != null)
            {
                foreach(var item in rsp.Items)
                {
                    ShopItem shopItem;
                    if (Items.TryGetValue(item.ConfigId, out shopItem))
                    {
                        shopItem.Restore(item.Remain);
                    }
                }
                // Stock changes what counts toward the badge.
                NeedCountReddot = true;

                // Sent after every known entry has been restored, so listeners read the new Remain
                // values.
                Context.SendEvent(eEvent.S2CUpdateShopItems, rsp);
            }
        }
        protected void S2CBuyShopItem(ProtoMessage args)
        {
            // Only confirms the purchase. Stock counts change through S2CUpdateShopItems.
            GNotice.Show("兑换成功");
        }
        /// <summary>
        /// Counts in-stock items the player can afford at least one of, split by currency type:
        /// type 1 goes to Tab3 and type 2 to Tab4. For example, with 100 Lingshi and type 1 items
        /// priced 80 and 120, linShi is 1. The main-menu value adds Tab1 and Tab2 as last written
        /// by the task module, so whichever module counts last sets the total.
        /// </summary>
        protected override void CountReddot()
        {
            BagModule bagModule = Context.GetComponent<BagModule>(true);
            int linShi = 0, shengWang = 0;
            long lingshiNum = bagModule.LinShiNum;
            long shengWangNum = bagModule.ShengWangNum;
            foreach (var kv in Items)
            {
                if (kv.Value.Remain > 0)
                {
                    if (kv.Value.Cfg.Type == 1 && lingshiNum >= kv.Value.Cfg.Price)
                        linShi++;
                    else if (kv.Value.Cfg.Type == 2 && shengWangNum >= kv.Value.Cfg.Price)
                        shengWang++;
                }
            }

            int taskDaily = ReddotManager.GetReddot(eReddot.Wanbaolou_Tab1.ToString());
            int taskWeekly = ReddotManager.GetReddot(eReddot.Wanbaolou_Tab2.ToString());
            ReddotManager.UpdateReddot(eReddot.Wanbaolou_Tab3.ToString(), linShi);
            ReddotManager.UpdateReddot(eReddot.Wanbaolou_Tab4.ToString(), shengWang);
            ReddotManager.UpdateReddot(eReddot.MainMenu_Wanbaolou.ToString(), taskDaily + taskWeekly + linShi + shengWang);
        }
        protected override void OnUpdate(float deltaTime)
        {
            TryCountReddot();
        }
    }
}
