/*
 * Keeps the client's copy of the bag, grouping items into one ItemCollection per config id, with
 * single items found by gid. A login sends a full-bag request; the full reply rebuilds everything,
 * while update replies add, change or remove single items, show gain notices and pass events on to
 * other modules. The public methods answer counts and list queries and send use, recycle and
 * recycle-settings requests.
 */
#region

using System.Collections.Generic;
using IxneNo.Core;
using PelbeRa;

#endregion

namespace DalleLio
{
    public class BagModule : BaseModule
    {
        /// <summary>
        /// Config id to the collection of all bag items with that id; counts such as LinShiNum are
        /// read from here.
        /// </summary>
        private readonly Dictionary<long, ItemCollection> mCollections = new Dictionary<long, ItemCollection>();
        public BitMask RecycleSettings { get; private set; }
        public long LinShiNum => GetItemCount(eItem.Lingshi);
        public long XisuiNum => GetItemCount(eItem.Xisuidan);
        public long PojingdanNum => GetItemCount(eItem.Pojingdan);
        public long ShengWangNum => GetItemCount(eItem.ShengWang);
        public long QianghuaNum => GetItemCount(eItem.Qianghua);

        protected override void OnCreate()
        {
            RecycleSettings = new BitMask();
            AddNetEventHandler(eEvent.S2CUpdateBagItems, S2CUpdateBagItems);
            AddNetEventHandler(eEvent.S2CBagInfo, S2CBagInfo);
        }
        protected override void OnPlayerLogin(object args)
        {
            var msg = new C2SBagInfo();
            SendNetEvent(eEvent.C2SBagInfo, msg);
        }

        protected void S2CUpdateBagItems(ProtoMessage args)
        {
            var msg = (S2CUpdateBagItems)args;
            foreach (var item in msg.Items)
            {
                // A count above zero adds or updates the item; zero or less removes it by gid.
                if (item.Num > 0)
                {
                    var add = 0L;
                    var bagItem = FindItem(item.Gid);
                    if (bagItem == null)
                    {
                        bagItem = BaseItem.Restore(item);
                        // Items that cannot be restored are skipped, and this also skips the
                        // notify event further down.
                        if (bagItem == null)
                            continue;

                        add = item.Num;
                        AddItem(bagItem);
                    }
                    else
                    {
                        bagItem.Update(item);
                        if (mCollections.TryGetValue(bagItem.Id, out var collection))
                        {
                            // The gain is the reported count minus the collection's Num read
                            // before collection.Update(); for example Num 5 and a reported 8 give
                            // a gain of 3.
                            add = item.Num - collection.Num;
                            collection.Update();
                        }
                    }

                    // A gain notice appears only for a positive gain, and only if the item was
                    // obtained in the last 60 seconds or carries no obtain time (below 1).
                    if (add > 0)
                        if (TimeHelper.SecondsSince(bagItem.ObtainTime) < 60 || item.ObtainTime < 1)
                            GNotice.ShowGainItem(bagItem, add);
                }
                else
                {
                    RemoveItem(item.Gid);
                }

                if (eItem.NeedNotify(item.Id))
                    Context.SendEvent(eEvent.Player_OnUpdateBagItem, item);
            }

            // The whole update message is sent on after all items are applied, so listeners see
            // the finished bag.
            Context.SendEvent(eEvent.S2CUpdateBagItems, msg);
        }

        protected void S2CBagInfo(ProtoMessage args)
        {
            // A full bag reply replaces all collections; a missing Items list yields an empty bag.
            mCollections.Clear();
            var msg = (S2CBagInfo)args;
            RecycleSettings.Reset(msg.RecycleSettings);
            var len = msg.Items?.Count ?? 0;
            for (var i = 0; i < len; ++i)
            {
                var item = BaseItem.Restore(msg.Items[i]);
                if (item != null)
                    AddItem(item);
            }
        }

        /// <summary>
        /// Every collection is searched because only the gid is known; emptied collections stay in
        /// the dictionary.
        /// </summary>
        protected void RemoveItem(string gid)
        {
            foreach (var kv in mCollections)
            {
                var item = kv.Value.FindItem(gid);
                if (item != null)
                    kv.Value.Remove(item);
            }
        }

        protected void AddItem(BaseItem item)
        {
            if (!mCollections.TryGetValue(item.Id, out var collection))
            {
                collection = new ItemCollection();
                mCollections[item.Id] = collection;
            }

            collection.Add(item);
        }

        public BaseItem FindItem(string gid)
        {
            foreach (var kv in mCollections)
            {
                var item = kv.Value.FindItem(gid);
                if (item != null)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Unknown config ids count as 0.
        /// </summary>
        public long GetItemCount(long configId)
        {
            if (mCollections.TryGetValue(configId, out var collection))
                return collection.Num;
            return 0;
        }

        /// <summary>
        /// Tab 1 keeps equipment, tab 2 keeps panacea and tab 3 keeps every other type; any other
        /// index lets all items through. Entries are keyed by gid, so calling again updates rows in
        /// place.
        /// </summary>
        public void GetScrollDataSource(ScrollDataSource dataSource, int tabIndex)
        {
            foreach (var kv in mCollections)
            {
                foreach (var item in kv.Value.Items)
                {
                    // 1装备 // 2丹药 // 3材料
                    if (tabIndex == 1 && item.Type != eItemType.Equipment)
                        continue;

                    if (tabIndex == 2 && item.Type != eItemType.Panacea)
                        continue;

                    if (tabIndex == 3 && (item.Type == eItemType.Equipment || item.Type == eItemType.Panacea))
                        continue;

                    dataSource.AddOrUpdateItem(item.Gid, item);
                }
            }
        }

        public void ReqUseItem(BaseItem item, long num = 1)
        {
            if (item != null)
            {
                // Pojingdan and Xisuidan are never sent as use requests; the bag item view opens a
                // tips window for them instead.
                if (item.Cfg.Id == eItem.Pojingdan)
                    return;

                if (item.Cfg.Id == eItem.Xisuidan)
                    return;

                var msg = new C2SUseItem();
                msg.Gid = item.Gid;
                msg.Id = item.Id;
                msg.Num = num;
                SendNetEvent(eEvent.C2SUseItem, msg);
            }
        }

        public void ReqRecycleEquipment(BaseItem item)
        {
            if (item != null)
            {
                var msg = new C2SRecycleEquipment();
                msg.Gid = item.Gid;
                SendNetEvent(eEvent.C2SRecycleEquipment, msg);
            }
        }

        public void ReqRecycleEquipments()
        {
            var msg = new C2SRecycleEquipment();
            msg.Gid = "";
            SendNetEvent(eEvent.C2SRecycleEquipment, msg);
        }

        public void ReqUpdateRecycleSettings(BitMask settings)
        {
            // A request is sent only when the bits change, and the local copy is updated first so
            // later comparisons see the new value.
            if (settings.States != RecycleSettings.States)
            {
                RecycleSettings.Reset(settings.States);
                var msg = new C2SRecycleEquipSettings();
                msg.Settings = settings.States;
                SendNetEvent(eEvent.C2SRecycleEquipSettings, msg);
            }
        }

        /// <summary>
        /// Each required item's Num is compared with the bag total for its config id; a null array
        /// counts as enough, and one shortfall returns false.
        /// </summary>
        public bool CheckEnough(BaseItem[] items)
        {
            if (items != null)
                foreach (var item in items)
                    if (GetItemCount(item.Id) < item.Num)
                        return false;
            return true;
        }
    }
}
