/*
 * Groups items of one kind. Equipment is kept one entry per object, while an item of any other
 * type is merged into the first entry's count. Num is a cached total, recounted only after
 * something marks the collection changed, and Type and Cfg are read from the first item.
 */
using System.Collections.Generic;
using System;
using CyvoTra;

namespace IxneNo.Core
{
    public class ItemCollection
    {
        public List<BaseItem> Items { get; private set; }

        bool mChanged = false;
        long mCounter = 0;
        /// <summary>
        /// When marked changed, this sums every item's Num and clears the flag. Otherwise it
        /// returns the cached total, which Add keeps current for stacked items by copying the first
        /// item's count.
        /// </summary>
        public long Num
        {
            get
            {
                if (mChanged)
                {
                    mChanged = false;
                    mCounter = 0;
                    if(Items.Count > 0)
                    {
                        foreach(var item in Items)
                        {
                            mCounter += item.Num;
                        }
                    }
                }
                return mCounter;
            }
        }
        public eItemType Type
        {
            get
            {
                return First == null ? eItemType.None : First.Type;
            }
        }

        public Item Cfg
        {
            get
            {
                return First == null ? null : First.Cfg;
            }
        }

        public ItemCollection()
        {
            Items = new List<BaseItem>();
        }

        public BaseItem First
        {
            get
            {
                if (Items.Count > 0)
                {
                    return Items[0];
                }
                return null;
            }
        }

        public void Add(BaseItem item)
        {
            // An item whose Gid is already present is not added again; it only marks the total for
            // a recount. A null or empty Gid never matches, so such items are always added or
            // merged.
            if (null == FindItem(item.Gid))
            {
                if (item.Type == eItemType.Equipment)
                {
                    item.SetActive();
                    Items.Add(item);
                    mChanged = true;
                }
                else
                {
                    if (Items.Count == 0)
                    {
                        item.SetActive();
                        Items.Add(item);
                        mCounter = item.Num;
                    }
                    else
                    {
                        // The new item's count is merged into First and the item object itself is
                        // not stored.
                        First.Add(item.Num);
                        mCounter = First.Num;
                    }
                }
            }
            else
            {
                mChanged = true;
            }
        }

        /// <summary>
        /// Call this after changing an item's Num from outside, so the next Num read recounts.
        /// </summary>
        public void Update()
        {
            mChanged = true;
        }

        public bool Remove(BaseItem item)
        {
            mChanged = true;
            // Matches by reference through List.Remove and returns false when the object is not in
            // the list.
            return Items.Remove(item);
        }

        public BaseItem FindItem(string gid)
        {
            if (string.IsNullOrEmpty(gid))
            {
                return null;
            }
            foreach (var item in Items)
            {
                if (item.Gid == gid)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
