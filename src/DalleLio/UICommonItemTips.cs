/*
 * Shows a tips panel for either a SkillLevel or a BaseItem placed in Data, filling the same name,
 * description, quality and icon slots from whichever one it receives. Any other data leaves the
 * slots untouched, and only CloseWindow is handled on click.
 */
using CyvoTra;
using IxneNo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UICommonItemTips : UIWindow
    {

        protected override void OnShow()
        {
            base.OnShow();
            if (Data is SkillLevel)
            {
                ShowSkillTips(Data as SkillLevel);
            }
            else if (Data is BaseItem)
            {
                ShowItemTips(Data as BaseItem);
            }
        }
        protected void ShowSkillTips(SkillLevel skill)
        {
            Text lbName = GetVariable<Text>("lbName");
            Text lbDesc = GetVariable<Text>("lbDesc");
            Image quality = GetVariable<Image>("itemQuality");
            Image icon = GetVariable<Image>("itemIcon");
            if (lbName)
            {
                lbName.text = Multilingual.GetText(skill.Cfg.Name);
            }
            if (lbDesc)
            {
                lbDesc.text = TextHelper.GetSkillDesc(skill);
            }
            // Skills have no quality value here, so the frame is always drawn at quality 1, and
            // the icon comes from the skill icon set.
            UIHelper.SetItemQualityBg(quality, 1);
            UIHelper.SetSkillIcon(icon, skill.Cfg.Icon);
        }
        protected void ShowItemTips(BaseItem item)
        {
            Text lbName = GetVariable<Text>("lbName");
            Text lbDesc = GetVariable<Text>("lbDesc");
            Image quality = GetVariable<Image>("itemQuality");
            Image icon = GetVariable<Image>("itemIcon");
            UIHelper.SetItemNameAndQuality(lbName, item);
            if (lbDesc)
            {
                // The item's description, quality and icon all come from its config.
                lbDesc.text = TextHelper.GetItemDesc(item.Cfg);
            }
            UIHelper.SetItemQualityBg(quality, item.Cfg.Quality);
            UIHelper.SetItemIcon(icon, item.Cfg.Icon);
        }
        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "CloseWindow")
            {
                Close(false);
            }
        }
    }
}
