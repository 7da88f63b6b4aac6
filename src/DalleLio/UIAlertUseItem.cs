/*
 * Shows a BaseItem passed as window data with its name, quality frame, icon and description. It
 * offers two use buttons, each of which sends a use request through the bag module and then closes
 * the window.
 */
using IxneNo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UIAlertUseItem : UIWindow
    {
        protected override void OnShow()
        {
            base.OnShow();
            BaseItem data = Data as BaseItem;
            if (data != null)
            {
                Text lbName = GetVariable<Text>("lbName");
                Text lbDesc = GetVariable<Text>("lbDesc");
                Image quality = GetVariable<Image>("itemQuality");
                Image icon = GetVariable<Image>("itemIcon");

                UIHelper.SetItemNameAndQuality(lbName, data);
                if (lbDesc)
                {
                    // The description is built from the item's config rather than from the bag
                    // item itself.
                    lbDesc.text = TextHelper.GetItemDesc(data.Cfg);
                }
                UIHelper.SetItemQualityBg(quality, data.Cfg.Quality);
                UIHelper.SetItemIcon(icon, data.Cfg.Icon);
            }
        }
        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "CloseWindow")
            {
                Close(false);
            }
            else
            {
                BaseItem data = Data as BaseItem;
                if (data != null)
                {
                    // Btn1 uses the whole stack, the item's Num, while Btn2 uses one; with
                    // non-BaseItem data, either button does nothing.
                    if (sender.ClickEvent == "Btn1")
                    {
                        LocalPlayer.AddComponent<BagModule>().ReqUseItem(data, data.Num);
                        Close(false);
                    }
                    else if (sender.ClickEvent == "Btn2")
                    {
                        LocalPlayer.AddComponent<BagModule>().ReqUseItem(data, 1);
                        Close(false);
                    }
                }
            }
        }
    }
}
