/*
 * Tab listing the player's skills of one type, where the type is the tab button's ExtraData read
 * as an integer. A scroll data source, created once, is filled with the matching skills on each
 * show and detached on hide. A skill-upgrade event updates the matching entry when its type fits
 * this tab. Each row redraws whenever it is shown or its data changes, displaying name, level,
 * fight power, proficiency or activation requirement, description, icon and a soul-root tip.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class UIZhanji : UITabView
    {
        /// <summary>
        /// Row view for one SkillLevel. All three hooks run the same redraw, which does nothing
        /// until the view exists and Data is a SkillLevel.
        /// </summary>
        class UISkillItem : UIBase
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

            void UpdateView()
            {
                if (View != null)
                {
                    var skill = Data as SkillLevel;
                    if (skill != null)
                    {
                        var lbTips = this.GetVariable<Text>("lbTips");
                        var lbName = this.GetVariable<Text>("lbName");
                        var lbExp = this.GetVariable<Text>("lbExp");
                        var lbDesc = this.GetVariable<Text>("lbDesc");
                        var icon = this.GetVariable<Image>("Icon");

                        var module = LocalPlayer.GetComponent<RoleModule>();
                        // Element 0 needs no soul root. Otherwise the tip appears when the player
                        // lacks that root, using text 3011 plus the element.
                        if (skill.Cfg.Element == 0 ||
                            module.SoulRoots.ContainsValue(skill.Cfg.Element.ToInt()))
                        {
                            lbTips.gameObject.SetActive(false);
                        }
                        else
                        {
                            lbTips.gameObject.SetActive(true);
                            lbTips.text = Multilingual.GetText(3011 + skill.Cfg.Element);
                        }

                        if (lbName)
                        {
                            // Fight power is shown only for learned skills, meaning level above 0.
                            if (skill.Level > 0)
                            {
                                var fightPower = skill.CalcFightPower();
                                lbName.text = $"{Multilingual.GetText(skill.Cfg.Name)}(Lv.{skill.Level})(战力{fightPower})";
                            }
                            else
                            {
                                lbName.text = $"{Multilingual.GetText(skill.Cfg.Name)}(Lv.{skill.Level})";
                            }
                        }

                        if (lbExp)
                        {
                            if (skill.Level > 0)
                            {
                                lbExp.text = $"熟练度:{TextHelper.GetIntValueText(skill.Exp)}/{TextHelper.GetIntValueText(skill.UpgradeCost)}";
                            }
                            else
                            {
                                // An unlearned skill shows the state level its config requires, in
                                // place of proficiency.
                                var state = Singleton<DBManager>.Instance.FindStateByLevel(skill.Cfg.NeedLevel);
                                lbExp.text = "激活条件:" + TextHelper.GetStateLevelName(state);
                            }
                        }

                        if (lbDesc)
                        {
                            lbDesc.text = TextHelper.GetSkillDesc(skill);
                        }

                        UIHelper.SetSkillIcon(icon, skill.Cfg.Icon);
                    }
                }
            }
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CUpgradeSkill, S2CUpgradeSkill);
        }

        protected override void OnShow()
        {
            base.OnShow();
            var module = LocalPlayer.GetComponent<RoleModule>();
            // ExtraData must parse as an integer, because int.Parse throws otherwise.
            var type = int.Parse(TabButton.ExtraData);
            // The data source is kept across hides; the scroll view empties it on hide, so each
            // show lists this type's skills again.
            if (mDataSource == null)
            {
                mDataSource = new ScrollDataSource();
                mDataSource.InitScrollItem(typeof(UISkillItem), "SkillItem", "UI/Skill/SkillItem");
            }

            foreach (var skill in module.Skills)
            {
                if (skill.Value.Cfg.Type == type)
                {
                    // Items are keyed by the skills dictionary key as text; the last argument is
                    // false here and true for upgrades.
                    mDataSource.AddOrUpdateItem(skill.Key.ToString(), skill.Value, false);
                }
            }

            mScrollView = this.GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);
        }

        protected void S2CUpgradeSkill(object args)
        {
            var skill = args as SkillLevel;
            if (skill != null && mDataSource != null &&
                TabButton != null)
            {
                // The match is on text, so ExtraData must read exactly as the type prints, such as
                // "2". The entry key is ConfigId, which must equal the dictionary key used in
                // OnShow for the existing entry to be replaced.
                if (skill.Cfg.Type.ToString() == TabButton.ExtraData)
                {
                    mDataSource.AddOrUpdateItem(skill.ConfigId.ToString(), skill, true);
                }
            }
        }

        protected override void OnHide()
        {
            if (mScrollView)
            {
                // The scroll view is looked up again on every show, so the reference is dropped
                // here.
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }

            base.OnHide();
        }

        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;
    }
}
