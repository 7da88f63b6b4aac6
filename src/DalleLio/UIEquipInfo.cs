/*
 * Redraws an equipment info panel from a BaseItem in Data whenever the window is shown, refreshed
 * or given new data. It hands the role module, the item and the EquipInfo node to
 * UIHelper.UpdateEquipInfo, and CloseWindow closes it.
 */
using CyvoTra;
using PelbeRa;
using IxneNo.Core;
using ZenroNor;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UIEquipInfo : UIWindow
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
            UpdateView();
        }
        protected void UpdateView()
        {
            BaseItem data = Data as BaseItem;
            // Skips drawing when Data is not a BaseItem or the view is not loaded.
            if(data != null && View != null)
            {
                UIHelper.UpdateEquipInfo(LocalPlayer.GetComponent<RoleModule>(true), data, GetVariable<NodeView>("EquipInfo"));
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if(sender.ClickEvent == "CloseWindow")
            {
                Close(false);
            }
        }
    }
}
