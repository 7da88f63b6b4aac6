/*
 * A growable array of references that removes an item by nulling its slot instead of shifting the
 * rest, so the other items keep their indices until RemoveNullItems compacts the array. Count
 * includes these null holes. mEmpty counts removals since the last compaction, so compaction is
 * skipped when nothing was removed. FightAttribute relies on this: it removes modifiers at any
 * time and compacts once per update.
 */
using UnityEngine;

namespace IxneNo.Core
{
    public class FastArray<T> where T : class
    {
        protected T[] mItems;

        /// <summary>
        /// 空元素的数量
        /// </summary>
        protected int mEmpty;

        /// <summary>
        /// Only the underlying array's bounds are checked, not Count, and a removed slot reads as
        /// null.
        /// </summary>
        public T this[int index]
        {
            get
            {
                return mItems[index];
            }
            set
            {
                mItems[index] = value;
            }
        }

        public int Capacity { get; private set; }

        public int Count { get; private set; }

        /// <summary>
        /// 初始化数组，初始化列数不要小于1，小于1则等于1
        /// </summary>
        /// <param name="capacity"></param>
        public FastArray(int capacity = 1)
        {
            Count = 0;
            // Capacity is kept at 1 or more because Add grows by doubling, and doubling 0 would
            // never make room.
            Capacity = System.Math.Max(1, capacity);
            mEmpty = 0;
            mItems = new T[Capacity];
        }

        /// <summary>
        /// 清除内存，实际值需要遍历之后才能内存回收
        /// </summary>
        public void Clear()
        {
            // Only the counters are reset. The old references stay in the array until later Adds
            // overwrite them.
            Count = 0;
            mEmpty = 0;
        }

        /// <summary>
        /// 移除空条目，挤掉所有的空条目
        /// </summary>
        public void RemoveNullItems()
        {
            if (mEmpty > 0)
            {
                int count = Count;
                T[] items = mItems;
                int removed = 0;
                for (int i = 0; i < count; i++)
                {
                    T item = items[i];
                    if (item == null)
                    {
                        removed++;
                    }
                    else
                    {
                        if (removed > 0)
                        {
                            // For example, [A, null, B, null, C] with Count 5 moves B to slot 1
                            // and C to slot 2 and leaves Count at 3. Slots from index 3 on keep
                            // their old references.
                            items[i - removed] = item;
                        }
                    }
                }
                Count -= removed;
                mEmpty = 0;
            }
        }

        /// <summary>
        /// 移除元素，只将这个条目设置为null，不会挤压数组，需要手动调用清理方法
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            mItems[index] = default;
            mEmpty++;
        }

        /// <summary>
        /// 和RemoveAt一样，这里会删除掉第一个匹配项目,若果这个类型重写了Equals 方法，那么会判断是否相等，否则只有地址相等才能判断相等
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(T item)
        {
            if (item != null)
            {
                T[] items = mItems;
                for (int i = 0; i < Count; i++)
                {
                    // The argument's Equals is called with each slot, including null holes, so a
                    // type that overrides Equals matches equal values and not only the same
                    // instance.
                    if (item.Equals(items[i]))
                    {
                        items[i] = default;
                        mEmpty++;
                        return true;
                    }
                }
            }
            return false;
        }

        public int IndexOf(T item)
        {
            if (item == null)
                return -1;
            T[] items = mItems;
            for (int i = 0; i < Count; i++)
            {
                if (item.Equals(items[i]))
                    return i;
            }
            return -1;
        }

        public bool Contains(T item)
        {
            return IndexOf(item) > -1;
        }

        /// <summary>
        /// 添加元素
        /// </summary>
        /// <param name="item"></param>
        public void Add(T item)
        {
            if (item == null)
                return;
            if (Count < Capacity)
            {
                mItems[Count] = item;
            }
            else
            {
                // Capacity doubles when full (1, 2, 4, 8 …), and existing entries, null holes
                // included, are copied in order.
                Capacity *= 2;
                T[] items = mItems;
                T[] temp = new T[Capacity];
                for (int i = 0; i < Count; i++)
                {
                    temp[i] = items[i];
                }
                mItems = temp;
                mItems[Count] = item;
            }
            Count++;
        }
    }
}
