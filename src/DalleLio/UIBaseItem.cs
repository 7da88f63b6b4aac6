/*
 * Draws one item slot from a BaseItem in Data and redraws it on show, on refresh and on data
 * change; a click opens the common tips window for the same item. An effect child view is created
 * once and attached under the slot only when the item's config names a UI effect.
 */
using IxneNo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UIBaseItem : UIBase
    {
        protected ChildView mEffect;
        protected override void OnCreate()
        {
            mEffect = Node.AddComponent<ChildView>();
        }
        protected override void OnRefreshData()
        {
           UpdateView();
        }
        protected override void OnUpdateData(object newData, object oldData)
        {
            UpdateView();
        }
        protected override void OnShow()
        {
            UpdateView();
        }
       
        protected virtual void UpdateView()
        {
            BaseItem data = Data as BaseItem;

            if (data != null && View != null)
            {
                UIHelper.UpdateCommonItem(View, data);
                UpdateEffect(data.Cfg.UiEffect);
            }
        }
        protected void UpdateEffect(string effectName)
        {
            // An empty effect name detaches the child view by clearing its parent; otherwise the
            // view loads UI/SpriteAnimation/ plus the name and is reattached under View.
            if(string.IsNullOrEmpty(effectName))
            {
                mEffect.SetParent(null);
            }
            else
            {
                mEffect.SetResource(effectName, "UI/SpriteAnimation/" + effectName);
                mEffect.SetParent(View.transform);
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Click")
            {
                BaseItem data = Data as BaseItem;
                if (data != null)
                {
                   Gui.OpenWindow(eUIWindow.CommonItemTips, data, false);
                }
            }
               
        }
    }
}
