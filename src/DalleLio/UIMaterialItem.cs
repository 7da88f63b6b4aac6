/*
 * Material requirement cell that draws an item's background, icon and owned-versus-required count,
 * and redraws on each bag update event. Data's Num is the required amount and the bag module
 * supplies the owned count. E.g. 3 owned of 5 shows 3/5 in red, while 5 or more owned uses the
 * normal count colour. The item's configured UI effect is refreshed with each redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenroNor;
using CyvoTra;
using IxneNo.Core;

namespace DalleLio
{
    public class UIMaterialItem : UIBaseItem
    {
        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CUpdateBagItems, S2CUpdateBagItems);
        }

        protected void S2CUpdateBagItems(object args)
        {
            UpdateView();
        }

        protected override void UpdateView()
        {
            BaseItem item = Data as BaseItem;
            NodeView view = View;
            if (item != null && view != null)
            {
                Image quality = view.GetVariableAs<Image>("bg");
                Image icon = view.GetVariableAs<Image>("icon");
                Text lbNum = view.GetVariableAs<Text>("lbNum");

                UIHelper.SetItemQualityBg(quality, item.Cfg.Quality);
                UIHelper.SetItemIcon(icon, item.Cfg.Icon);
                if (lbNum)
                {
                    BagModule bagModule = LocalPlayer.GetComponent<BagModule>();
                    long count = bagModule.GetItemCount(item.Id);
                    lbNum.text = $"{TextHelper.GetIntValueText(count)}/{TextHelper.GetIntValueText(item.Num)}";
                    lbNum.color = count < item.Num ? Color.red : UIHelper.ItemNumTextColor;
                }
                UpdateEffect(item.Cfg.UiEffect);
            }
        }
    }
}
