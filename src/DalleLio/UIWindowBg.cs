/*
 * Background frame for windows that shows two bag amounts. They are filled from BagModule on show
 * and updated when a bag item event for either item arrives. Its close button closes whichever
 * owner holds it, either a tab view or a window.
 */
using IxneNo.Core;
using CyvoTra;
using Pb = PelbeRa;
using UnityEngine.UI;
using UnityEngine;

namespace DalleLio
{
    public class UIWindowBg : BaseViewComponent
    {
        public override string ViewName
        {
            get { return "WindowBg"; }
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.Player_OnUpdateBagItem, OnUpdateBagItem);
        }

        protected void OnUpdateBagItem(object args)
        {
            // Events can arrive before the view exists; skipping them is harmless because OnShow
            // refills both labels from BagModule.
            if (View == null)
                return;

            // Expects the event argument to be a BagItem; items other than the two shown are
            // ignored.
            Pb.BagItem item = args as Pb.BagItem;
            if (item.Id == eItem.Lingshi)
            {
                GetVariable<Text>("lbLingShi").text = TextHelper.GetIntValueText(item.Num);
            }
            else if (item.Id == eItem.ShengWang)
            {
                GetVariable<Text>("lbShengwang").text = TextHelper.GetIntValueText(item.Num);
            }
        }

        protected override void OnShow()
        {
            var bag = LocalPlayer.GetComponent<BagModule>();
            Text lbLingShi = GetVariable<Text>("lbLingShi");
            Text lbShengwang = GetVariable<Text>("lbShengwang");
            lbLingShi.text = TextHelper.GetIntValueText(bag.LinShiNum);
            lbShengwang.text = TextHelper.GetIntValueText(bag.ShengWangNum);
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "CloseWindow")
            {
                var owner = Owner;
                // The tab view is checked first. An owner of neither type is left open.
                if (owner is UITabView)
                {
                    (owner as UITabView).Close();
                }
                else if (owner is UIWindow)
                {
                    (owner as UIWindow).Close();
                }
            }
        }
    }
}
