/*
 * Row view that keeps its ScrollItem, shows a child named Selected only while the item is
 * selected, and on click asks the item's data source to select it, which in turn calls back
 * SetSelected.
 */
using UnityEngine;

namespace DalleLio
{
    /// <summary>
    /// 滚动列表行视图：知道自己的 ScrollItem，显示选中状态(名为 Selected 的节点)，点击时选中本行
    /// </summary>
    public class ScrollItemView : UIBase, IScrollItemView
    {
        public ScrollItem Item { get; private set; }

        public void SetScrollItem(ScrollItem item)
        {
            Item = item;
        }

        public void SetSelected(bool selected)
        {
            // The argument is not needed: the state is read back from Item.Selected, which
            // SelectItem sets before calling this.
            UpdateSelectedState();
        }

        protected void UpdateSelectedState()
        {
            var selected = GetVariable<Transform>("Selected");
            if (selected != null) selected.gameObject.SetActive(Item != null && Item.Selected);
        }

        protected void NotifyClickScrollItem()
        {
            if (Item != null && Item.Source != null) Item.Source.SelectItem(Item);
        }
    }
}
