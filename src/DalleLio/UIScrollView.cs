/*
 * Keeps one UINodeContext per ScrollItem of the bound data source, placed under Content or under
 * this object when Content is unset. Each Changed event runs Refresh, which builds nodes for new
 * rows, pushes new data into existing ones, orders siblings to match the list and recycles nodes
 * whose rows are gone. Unbinding unsubscribes, clears the source and recycles every node.
 */
using System.Collections.Generic;
using IxneNo.Core;
using UnityEngine;

namespace DalleLio
{
    /// <summary>
    /// 滚动列表：为数据源的每一行在 Content 下创建一个视图节点，数据源变化时增删并排列
    /// </summary>
    public class UIScrollView : MonoBehaviour
    {
        public Transform Content;
        private ScrollDataSource mSource;
        private Dictionary<ScrollItem, UINodeContext> mNodes = new Dictionary<ScrollItem, UINodeContext>();

        public void UpdateDataSource(ScrollDataSource source)
        {
            // Binding the same source again only refreshes, so Changed is never subscribed twice.
            if (mSource != source)
            {
                RemoveDataSource();
                mSource = source;
                mSource.Changed += Refresh;
            }
            Refresh();
        }

        public void RemoveDataSource()
        {
            if (mSource != null)
            {
                // Unsubscribed before the Clear below, so clearing the source does not run Refresh
                // on this view.
                mSource.Changed -= Refresh;
                // 解绑时清空数据源：视图每次显示时重新填入自己的行
                mSource.Clear();
                mSource = null;
            }
            // Release leaves mNodes alone, so the dictionary is not changed while it is
            // enumerated; it is cleared afterwards.
            foreach (var kv in mNodes) Release(kv.Key, kv.Value);
            mNodes.Clear();
        }

        private void Release(ScrollItem item, UINodeContext node)
        {
            item.View = null;
            node.Recycle();
        }

        private void Refresh()
        {
            var items = mSource.Items;
            // Every existing row starts out stale and is taken off this list when found in the
            // source; whatever remains is recycled.
            var stale = new List<ScrollItem>(mNodes.Keys);
            var content = Content != null ? Content : transform;
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                UINodeContext node;
                // Nodes are keyed by item object, so a row removed and added again under the same
                // key gets a new node.
                if (!mNodes.TryGetValue(item, out node))
                {
                    node = BaseContext.Create<UINodeContext>();
                    // 行节点以 key 命名，便于按名字找到某一行
                    node.Transform.name = item.Key;
                    var view = node.CreateView(mSource.ViewType);
                    // Stored on the item so data updates and selection changes from the data
                    // source reach this view.
                    item.View = view;
                    (view as IScrollItemView)?.SetScrollItem(item);
                    // Resource and data are set before the node is parented and activated.
                    view.SetResource(mSource.ResName, mSource.ResBundle);
                    view.Data = item.Data;
                    node.SetParent(content);
                    node.SetActive(true);
                    mNodes[item] = node;
                }
                else
                {
                    stale.Remove(item);
                    // Reference comparison: only a different data object is assigned again.
                    if (node.View.Data != item.Data) node.View.Data = item.Data;
                }
                // Places nodes in list order; e.g. after a sort to B, A, C, B's node gets sibling
                // index 0.
                node.Transform.SetSiblingIndex(i);
            }
            foreach (var item in stale)
            {
                Release(item, mNodes[item]);
                mNodes.Remove(item);
            }
        }
    }
}
