/*
 * Shows one bag category as a scrolling list of item rows, filled from the bag module on show and
 * kept current by server bag updates. The tab button's ExtraData is parsed as an integer category
 * and used both to fetch the first rows and to filter incoming updates. While shown, the view
 * listens for window-hide events so that closing an item tips, use-item or equipment comparison
 * window clears the list's selection. OnHide drops that listener and detaches the data source from
 * the scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using PelbeRa;

namespace DalleLio
{
    public class UIBagTabView : UITabView
    {
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        public UIBagTabView()
            : base()
        {
            // The data source is built once per view instance and reused across show and hide; the
            // scroll view empties it on hide, so each showing lists its own rows.
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(UIBagItem), "BagItem", "UI/Common/BagItem");
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CUpdateBagItems, S2CUpdateBagItems);
        }

        protected override void OnShow()
        {
            GContext.I.AddListener(eEvent.View_OnWindowHide, OnCloseWindow);

            // Order matters here: the data source is filled before it is handed to the scroll
            // view, and sorting runs last, so the first showing is already ordered.
            LocalPlayer.GetComponent<BagModule>().GetScrollDataSource(mDataSource, int.Parse(TabButton.ExtraData));
            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);

            SortBagItems();
        }

        protected override void OnHide()
        {
            GContext.I.RemoveListener(eEvent.View_OnWindowHide, OnCloseWindow);

            if (mScrollView)
            {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }

            base.OnHide();
        }

        protected void S2CUpdateBagItems(object args)
        {
            S2CUpdateBagItems data = args as S2CUpdateBagItems;
            BagModule module = LocalPlayer.GetComponent<BagModule>();
            // Categories 1, 2 and 3 mean equipment only, panacea only and everything else; any
            // other value lets every item through. An entry with Num 0 or below is removed
            // whatever the category, and a Gid the bag module cannot find is skipped.
            int category = int.Parse(TabButton.ExtraData);            
            foreach (var item in data.Items)
            {
                if (item.Num > 0)
                {
                    BaseItem baseItem = module.FindItem(item.Gid);
                    if (baseItem != null)
                    {
                        if (category == 1 && baseItem.Type != eItemType.Equipment)
                        {
                            continue;
                        }
                        if (category == 2 && baseItem.Type != eItemType.Panacea)
                        {
                            continue;
                        }
                        if (category == 3 && (
                            baseItem.Type == eItemType.Equipment || 
                            baseItem.Type == eItemType.Panacea))
                        {
                            continue;
                        }
                        mDataSource.AddOrUpdateItem(baseItem.Gid, baseItem, true);
                    }
                }
                else
                {
                    mDataSource.RemoveItem(item.Gid);
                }
            }
        }

        public void SortBagItems()
        {
            // Null rows and rows without a BaseItem sink to the end; otherwise the lower Cfg.Sort
            // comes first, so an item with Sort 3 is placed before one with Sort 7.
            mDataSource.RemoveSortFuncAfterSorted = true;
            mDataSource.SortFunc = delegate (ScrollItem a, ScrollItem b)
            {
                if (a == null) return 1;
                if (b == null) return -1;
                var itemA = a.Data as BaseItem;
                var itemB = b.Data as BaseItem;
                if (itemA == null) return 1;
                if (itemB == null) return -1;                
                return itemA.Cfg.Sort < itemB.Cfg.Sort ? -1 : 1;
            };
            mDataSource.TriggerUpdate();
        }

        protected void OnCloseWindow(object args)
        {
            var window = args as WindowInstance;
            if (window != null)
            {
                // Only these three windows clear the selection with SelectItem(null); hiding any
                // other window leaves the selection as it is.
                if (window.Name == eUIWindow.CommonItemTips ||
                    window.Name == eUIWindow.AlertUseItem ||
                    window.Name == eUIWindow.EquipComparison)
                {
                    if (mDataSource != null)
                    {
                        mDataSource.SelectItem(null);
                    }
                }
            }
        }
    }
}
