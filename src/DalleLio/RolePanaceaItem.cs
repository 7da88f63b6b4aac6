/*
 * Draws one panacea row in a scroll list with the item's quality background, icon and count, and
 * opens the item tips window for that item when clicked. Data refresh, data replacement and
 * showing all go through the same UpdateView, so the row is redrawn from its current Data each
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;

namespace DalleLio
{
    public class RolePanaceaItem : UIBase
    {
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
            base.OnShow();

            UpdateView();
        }

        protected void UpdateView()
        {
            // Nothing is drawn unless the view exists and Data is a Panacea holding an item. The
            // count label is optional and is skipped when the row has none.
            Panacea panacea = Data as Panacea;
            if (View != null && panacea != null)
            {
                BaseItem item = panacea.Item;
                if (item != null)
                {
                    Image quality = GetVariable<Image>("bg");
                    Image icon = GetVariable<Image>("icon");
                    Text num = GetVariable<Text>("lbNum");

                    UIHelper.SetItemQualityBg(quality, item.Cfg.Quality);
                    UIHelper.SetItemIcon(icon, item.Cfg.Icon);
                    if (num)
                    {
                        num.text = panacea.Num.ToString();
                    }
                }
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Click")
            {
                Panacea panacea = Data as Panacea;
                if (panacea != null)
                {
                    Gui.OpenWindow(eUIWindow.CommonItemTips, panacea.Item);
                }
            }
        }
    }
}
