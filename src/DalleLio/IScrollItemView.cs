/*
 * Lets a scroll list push item data into a view and toggle its selection.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public interface IScrollItemView
    {
        void SetScrollItem(ScrollItem Item);

        void SetSelected(bool selected);
    }
}
