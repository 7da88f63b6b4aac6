/*
 * Holds the rows of a scroll list as ScrollItem entries keyed by string and raises Changed when
 * rows are added, removed, reordered or cleared; UIScrollView listens to Changed and rebuilds its
 * row nodes. A data change on an existing row skips Changed and goes straight into that row's view
 * if one exists. Selection lives in one field and is mirrored into each item's Selected flag and
 * its view. Sorting is stable and swaps in a sorted copy of the list.
 */
using System;
using System.Collections.Generic;

namespace DalleLio
{
    /// <summary>
    /// 滚动列表的一行数据
    /// </summary>
    public class ScrollItem
    {
        public string Key { get; internal set; }
        public object Data { get; internal set; }
        public bool Selected { get; internal set; }
        /// <summary>
        /// Back reference set when the row is added, used by row views to select themselves.
        /// </summary>
        internal ScrollDataSource Source;
        /// <summary>
        /// Set by UIScrollView when it builds a node for the row and cleared when that node is
        /// released; null while the row has no node.
        /// </summary>
        internal BaseView View;
    }

    /// <summary>
    /// 滚动列表的数据源：按 key 增删改行，可排序和选中，由 UIScrollView 显示
    /// </summary>
    public class ScrollDataSource
    {
        /// <summary>
        /// Replaced by a new list on every sort, so Items must be read again after TriggerUpdate
        /// rather than held.
        /// </summary>
        private List<ScrollItem> mItems = new List<ScrollItem>();
        private ScrollItem mSelected;

        public Type ViewType { get; private set; }
        public string ResName { get; private set; }
        public string ResBundle { get; private set; }
        public Comparison<ScrollItem> SortFunc;
        // 排序一次后清除 SortFunc
        public bool RemoveSortFuncAfterSorted;
        public Action<ScrollItem> OnSelectItem;
        public int ItemCount => mItems.Count;
        public IReadOnlyList<ScrollItem> Items => mItems;
        // 行的增删和顺序变化
        internal event Action Changed;

        public void InitScrollItem(Type viewType, string resName, string resBundle)
        {
            ViewType = viewType;
            ResName = resName;
            ResBundle = resBundle;
        }

        /// <summary>
        /// Linear scan per lookup; AddOrUpdateItem never adds a second row with an existing key, so
        /// the first match is the only one.
        /// </summary>
        private ScrollItem Find(string key)
        {
            foreach (var item in mItems)
            {
                if (item.Key == key) return item;
            }
            return null;
        }

        /// <summary>
        /// 没有就添加，有就替换数据并刷新这一行(同一对象也刷新)
        /// </summary>
        public void AddOrUpdateItem(string key, object data, bool isUpdate = false)
        {
            // An existing key only gets its data replaced: no sort and no Changed, so the row
            // keeps its position.
            var item = Find(key);
            if (item == null)
            {
                mItems.Add(new ScrollItem() { Key = key, Data = data, Source = this });
                // A new row is appended, then sorted into place if SortFunc is set, then Changed
                // fires.
                TriggerUpdate();
            }
            else
            {
                SetData(item, data);
            }
        }

        public void UpdateItem(string key, object data)
        {
            var item = Find(key);
            if (item != null) SetData(item, data);
        }

        private void SetData(ScrollItem item, object data)
        {
            item.Data = data;
            // Pushed to the view directly, so the list does not rebuild for a data change.
            if (item.View != null) item.View.Data = data;
        }

        public void RemoveItem(string key)
        {
            var item = Find(key);
            if (item != null)
            {
                // Clearing the selection keeps mSelected from pointing at a removed row;
                // OnSelectItem is not called for this.
                if (item == mSelected) mSelected = null;
                mItems.Remove(item);
                Changed?.Invoke();
            }
        }

        public void Clear()
        {
            // The dropped items keep whatever Selected flag they had.
            mItems.Clear();
            mSelected = null;
            Changed?.Invoke();
        }

        /// <summary>
        /// 按 SortFunc 排序(稳定排序)并通知列表刷新
        /// </summary>
        public void TriggerUpdate()
        {
            if (SortFunc != null)
            {
                // Example: rows A(2), B(1), C(2) sorted by that number give B, A, C; the
                // original-index tiebreak keeps A before C, which List.Sort alone does not
                // guarantee.
                var sorted = new List<ScrollItem>(mItems);
                var order = new Dictionary<ScrollItem, int>();
                for (int i = 0; i < sorted.Count; i++) order[sorted[i]] = i;
                var func = SortFunc;
                sorted.Sort((a, b) => { int c = func(a, b); return c != 0 ? c : order[a] - order[b]; });
                mItems = sorted;
                // Cleared after one sort, so rows added later are appended in arrival order.
                if (RemoveSortFuncAfterSorted) SortFunc = null;
            }
            Changed?.Invoke();
        }

        public void SelectIndex(int index)
        {
            // Out-of-range indexes, including -1, clear the selection.
            SelectItem(index >= 0 && index < mItems.Count ? mItems[index] : null);
        }

        /// <summary>
        /// 选中一行(null 为取消选中)，选中时回调 OnSelectItem
        /// </summary>
        public void SelectItem(ScrollItem item)
        {
            var last = mSelected;
            mSelected = item;
            // Selecting the already selected item leaves its flag set and still calls OnSelectItem
            // again.
            if (last != null && last != item)
            {
                last.Selected = false;
                (last.View as IScrollItemView)?.SetSelected(false);
            }
            if (item != null)
            {
                item.Selected = true;
                (item.View as IScrollItemView)?.SetSelected(true);
                // Only fires for a non-null selection; clearing the selection raises nothing.
                OnSelectItem?.Invoke(item);
            }
        }
    }
}
