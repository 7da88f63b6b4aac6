/*
 * Lists the role's learned gongfa skills in a scroll view, each row showing level, experience
 * progress, upgrade cost and description, with an upgrade button. On show, every skill above level
 * zero is added to a data source, which is then bound to the scroll view. Server upgrade replies
 * update the matching row in place. The nested row class redraws itself from its SkillLevel data
 * on refresh, data change or show, and sends the upgrade request when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class UIGongfa : UITabView
    {
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CUpgradeSkill, S2CUpgradeSkill);
        }

        protected override void OnShow()
        {
            base.OnShow();

            RoleModule roleModule = LocalPlayer.GetComponent<RoleModule>();            
            // Created lazily on the first show and then kept; the scroll view empties it on hide.
            // Skills are keyed by config id, so updates replace rows instead of adding
            // copies.
            if (mDataSource == null)
            {
                mDataSource = new ScrollDataSource();
                mDataSource.InitScrollItem(typeof(UIGongfaItem), "GongfaItem", "UI/Skill/GongfaItem");
            }
            // Null entries and skills at level 0 are left out of the list.
            foreach (var item in roleModule.Gongfa)
            {
                if (item != null && item.Level > 0)
                {
                    mDataSource.AddOrUpdateItem(item.ConfigId.ToString(), item);
                }
            }

            mScrollView = GetVariable<UIScrollView>("ScrollView");
            if (mScrollView)
            {
                mScrollView.UpdateDataSource(mDataSource);
            }
        }

        protected void S2CUpgradeSkill(object args)
        {
            SkillLevel skillLevel = args as SkillLevel;
            // Replies for non-gongfa skills are ignored, and so is any reply that arrives before
            // the first show has created the data source. An upgraded skill that is not yet listed
            // is added under its config id.
            if (skillLevel != null && skillLevel.IsGongfa)
            {
                if (mDataSource != null)
                {
                    mDataSource.AddOrUpdateItem(skillLevel.ConfigId.ToString(), skillLevel, true);
                }
            }
        }

        protected override void OnHide()
        {
            if (mScrollView)
            {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }

            base.OnHide();
        }

        private class UIGongfaItem : UIBase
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

            /// <summary>
            /// Every label and the progress bar are optional; each one is filled only if the row's
            /// view has it.
            /// </summary>
            private void UpdateView()
            {
                if (View != null)
                {
                    SkillLevel skillLevel = Data as SkillLevel;
                    if (skillLevel != null)
                    {
                        RoleModule roleModule = LocalPlayer.GetComponent<RoleModule>();
                        // Progress is the role's experience in the skill's element divided by the
                        // skill's Capacity. With exp 250 and Capacity 1000, the bar is set to 0.25
                        // and the label is given 25 before the percent sign.
                        double exp = roleModule.Exp.Attributes[(int)skillLevel.Cfg.Element];
                        Text lbName = GetVariable<Text>("lbName");
                        Text lbExp = GetVariable<Text>("lbExp");
                        Text lbExpName = GetVariable<Text>("lbExpName");
                        Text lbDesc = GetVariable<Text>("lbDesc");
                        Text lbNeedExp = GetVariable<Text>("lbNeedExp");
                        UIFluid percent = GetVariable<UIFluid>("Progress");
                        if (lbName)
                        {
                            // The name line joins the localized skill name with its level, so a
                            // level 3 skill reads Name(Lv.3).
                            lbName.text = string.Format("{0}(Lv.{1})",
                                Multilingual.GetText(skillLevel.Cfg.Name), skillLevel.Level);
                        }
                        if (lbExp)
                        {
                            lbExp.text = TextHelper.GetIntValueText(exp / skillLevel.Capacity * 100.0, 2) + "%";
                        }
                        if (percent)
                        {
                            percent.SetPosition((float)(exp / skillLevel.Capacity));
                        }
                        if (lbExpName)
                        {
                            lbExpName.text = TextHelper.GetExpName(skillLevel.Cfg.Element);
                        }
                        if (lbNeedExp)
                        {
                            // Text id 6009 is used as a format string, filled with the element's
                            // experience name and the upgrade cost.
                            lbNeedExp.text = string.Format(Multilingual.GetText(6009), TextHelper.GetExpName(skillLevel.Cfg.Element), TextHelper.GetIntValueText(skillLevel.UpgradeCost, 2));
                        }
                        if (lbDesc)
                        {
                            lbDesc.text = TextHelper.GetSkillDesc(skillLevel);
                        }
                    }
                }
            }

            protected override void OnClick(UIEventHandler sender)
            {
                if (sender.ClickEvent == "Upgrade")
                {
                    LocalPlayer.GetComponent<RoleModule>().ReqUpgradeSkill(Data as SkillLevel);
                }
            }
        }
    }
}
