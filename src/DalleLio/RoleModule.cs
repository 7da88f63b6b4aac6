/*
 * Keeps the local player's role state: level and state rows, soul roots, per-root exp, equipment
 * slots, panaceas and skills. OnPlayerLogin fills this state from the login snapshot, and the S2C
 * handlers keep it in step with server messages. Changes only raise AttrChanged or
 * NeedCountReddot, and OnUpdate consumes those flags every frame through ReCalcAttributes and
 * TryCountReddot, so several changes in one frame cost a single recalculation. The Req methods
 * check costs locally before sending, and each reply handler applies the server's values and
 * re-broadcasts the message on Context for the UI.
 */
using ZenroNor;
using System;
using System.Collections.Generic;
using IxneNo.Core;
using CyvoTra;
using PelbeRa;
using Panacea = IxneNo.Core.Panacea;
using Skill = CyvoTra.Skill; using Equipment = IxneNo.Core.Equipment;

namespace DalleLio
{
    /// <summary>
    /// 角色模块
    /// </summary>
    public class RoleModule : BaseModule
    {
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; private set; }

        /// <summary>
        /// 角色创建时间
        /// </summary>
        public double CreateTime { get; private set; }

        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 修行等级
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// 默认灵根
        /// </summary>
        public eSoulRoot DefaultSoulRoot { get; private set; }

        /// <summary>
        /// 角色战斗力
        /// </summary>
        public long FightPower { get; private set; }

        /// <summary>
        /// 修行等级数据
        /// </summary>
        public State StateLevel { get; private set; }

        /// <summary>
        /// 下一个修行等级数据
        /// </summary>
        public State NextStateLevel { get; private set; }

        /// <summary>
        /// 灵根数据
        /// </summary>
        public BitMask SoulRoots { get; private set; }

        /// <summary>
        /// 修行等级设定
        /// </summary>
        public BitMask UpgradeSettings { get; private set; }

        /// <summary>
        /// 灵气集合
        /// </summary>
        public ExpCollection Exp { get; private set; }
        /// <summary>
        /// 装备集合
        /// </summary>
        public BaseItem[] Equipments { get; private set; }

        /// <summary>
        /// 角色属性集合
        /// </summary>
        public RoleFightAttribute RoleAttr { get; private set; }

        /// <summary>
        /// 灵药使用数据
        /// </summary>
        public Dictionary<long, Panacea> Panaceas { get; private set; }

        /// <summary>
        /// 技能数据
        /// </summary>
        public Dictionary<long, SkillLevel> Skills { get; private set; }

        /// <summary>
        /// 功法数据
        /// </summary>
        public SkillLevel[] Gongfa { get; private set; }

        /// <summary>
        /// 属性已经更改
        /// </summary>
        public bool AttrChanged { get; private set; }

        /// <summary>
        /// Builds empty containers and registers the server handlers before any login data arrives.
        /// </summary>
        protected override void OnCreate()
        {
            // Starting at 0 makes the login UpdateLevel see a change and load the state rows for
            // any level above 0.
            Level = 0;
            Exp = new ExpCollection();
            SoulRoots = new BitMask(0);
            UpgradeSettings = new BitMask(0);
            // One slot per eEquipment value, indexed by equipment config Type; RestoreEquipments
            // writes into them without a range check.
            Equipments = new BaseItem[(int)eEquipment.Count];
            Panaceas = new Dictionary<long, Panacea>();
            RoleAttr = new RoleFightAttribute();
            InitSkills();
            AddNetEventHandler(eEvent.S2CXisui, S2CXisui);
            AddNetEventHandler(eEvent.S2CUpgradeLevel, S2CUpgradeLevel);
            AddNetEventHandler(eEvent.S2CUpgradeLvSettings, S2CUpgradeLvSettings);
            AddNetEventHandler(eEvent.S2CUpdateExp, S2CUpdateExp);
            AddNetEventHandler(eEvent.S2CUpdatePanacea, S2CUpdatePanacea);
            AddNetEventHandler(eEvent.S2CUpdateEquipment, S2CUpdateEquipment);
            AddNetEventHandler(eEvent.S2CUpgradeSkill, S2CUpgradeSkill);
        }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            AddEventHandler(eEvent.Player_OnUpdateBagItem, OnUpdateBagItem);
        }

        /// <summary>
        /// Only Xisuidan changes matter here, because CountReddot's first dot compares the bag's
        /// XisuiNum with the xisui cost.
        /// </summary>
        private void OnUpdateBagItem(object args)
        {
            BagItem data = args as BagItem;
            if (data.Id == eItem.Xisuidan)
            {
                NeedCountReddot = true;
            }
        }

        /// <summary>
        /// 初始化技能
        /// </summary>
        private void InitSkills()
        {
            // Creates a level-0 SkillLevel for every skill row with Type above 0 and skips the
            // rest. A KongfuDeep skill is the same object in both Skills and Gongfa, so restoring
            // or upgrading it through either one updates both.
            Skills = new Dictionary<long, SkillLevel>();
            // One slot per eSoulRoot value, indexed by Element; CountReddot reads slots 1 to 5, so
            // each must hold a gongfa skill.
            Gongfa = new SkillLevel[(int)eSoulRoot.Count];
            List<Skill> allTable = DBManager.Instance.Tables.Skills;
            foreach (Skill table in allTable)
            {
                if (table.Type > 0)
                {
                    SkillLevel skill = new SkillLevel();
                    skill.Init(table, 0);
                    Skills[table.Id] = skill;
                    if (table.Type == (int)eSkillType.KongfuDeep)
                    {
                        Gongfa[table.Element] = skill;
                    }
                }
            }
        }

        /// <summary>
        /// Equipment, panaceas and skills are restored before UpdateLevel. Each of these steps
        /// raises AttrChanged, so the next OnUpdate recalculates attributes and combat power once
        /// for the whole snapshot.
        /// </summary>
        protected override void OnPlayerLogin(object args)
        {
            Player data = args as Player;
            CreateTime = data.CreateTime;
            Name = data.Name;
            Sex = data.Sex;
            Exp.Copy(data.Exp);
            SoulRoots.Reset(data.SoulRoots);
            UpgradeSettings.Reset(data.UpgradeSettings);

            RestoreEquipments(data.Equipments);
            RestorePanaceas(data.Panaceas);
            RestoreSkills(data.Skills);

            UpdateLevel(data.Level);
            // DefaultSoulRoot becomes the lowest-numbered owned root from 1 upward, with 0
            // skipped. For example, owning roots 2 and 4 gives root 2. If no root is owned, the
            // previous value stays.
            for (int i = 1; i < (int)eSoulRoot.Count; ++i)
            {
                if (SoulRoots.ContainsValue(i))
                {
                    DefaultSoulRoot = (eSoulRoot)i;
                    break;
                }
            }
        }

        /// <summary>
        /// 恢复装备
        /// </summary>
        /// <param name="items"></param>
        private void RestoreEquipments(List<BagItem> items)
        {
            // A null list changes nothing, and slots absent from the list keep whatever they held.
            if (items != null)
            {
                foreach (BagItem item in items)
                {
                    BaseItem baseItem = BaseItem.Restore(item);
                    // Items that BaseItem.Restore cannot rebuild are skipped.
                    if (baseItem != null)
                    {
                        Equipment equipment = baseItem.AsEquipment;
                        // Slots are chosen by the config Type, so a later item of the same type
                        // overwrites an earlier one.
                        Equipments[equipment.Cfg.Type] = baseItem;
                    }
                }
            }
        }

        /// <summary>
        /// Each panacea is taken out of RoleAttr before the dictionary is cleared, so restoring a
        /// new set does not stack on the old one.
        /// </summary>
        private void RemovePanaceas()
        {
            foreach (KeyValuePair<long, Panacea> pair in Panaceas)
            {
                RoleAttr.RemovePanacea(pair.Value);
            }
            Panaceas.Clear();
        }

        /// <summary>
        /// Replaces the whole set: the old panaceas are removed from RoleAttr first, then each
        /// received one is created, keyed by ConfigId and added.
        /// </summary>
        private void RestorePanaceas(List<PelbeRa.Panacea> items)
        {
            RemovePanaceas();
            if (items != null)
            {
                foreach (PelbeRa.Panacea item in items)
                {
                    Panacea panacea = Panacea.Create(item.ConfigId, item.Num);
                    Panaceas[item.ConfigId] = panacea;
                    RoleAttr.AddPanacea(panacea);
                    AttrChanged = true;
                }
            }
        }

        /// <summary>
        /// Only skills known from the table are restored; unknown ConfigIds are ignored, and skills
        /// missing from the list keep their current level.
        /// </summary>
        private void RestoreSkills(List<PelbeRa.Skill> items)
        {
            if (items != null)
            {
                foreach (PelbeRa.Skill item in items)
                {
                    SkillLevel skillLevel;
                    if (Skills.TryGetValue(item.ConfigId, out skillLevel))
                    {
                        skillLevel.Restore(item.Level, item.Exp);
                        AttrChanged = true;
                        NeedCountReddot = true;
                    }
                }
            }

        }

        /// <summary>
        /// Loads the state rows for this level and the next. NextStateLevel being null is what
        /// ReqUpgradeLevel treats as having no further state. forceUpdate reloads the rows even
        /// when the level has not changed.
        /// </summary>
        private void UpdateLevel(int level, bool forceUpdate = false)
        {
            if (level != Level || forceUpdate)
            {
                Level = level;
                StateLevel = DBManager.Instance.FindStateByLevel(level);
                NextStateLevel = DBManager.Instance.FindStateByLevel(level + 1);
                AttrChanged = true;
                NeedCountReddot = true;
            }
        }
     

        /// <summary>
        /// 触发更新属性
        /// </summary>
        public void TriggerReCalcAttributes()
        {
            // Only raises the flag; the work happens in the next ReCalcAttributes call, normally
            // from OnUpdate.
            AttrChanged = true;
        }

        /// <summary>
        /// 计算属性
        /// </summary>
        /// <param name="force"></param>
        public void ReCalcAttributes(bool force)
        {
            // The flag is cleared before recalculating, so a change flagged during the work is
            // picked up on a later frame. ResetPlayer receives the state row, the gongfa skills
            // and the equipment slots, while panaceas reach RoleAttr separately through AddPanacea
            // and RemovePanacea.
            if (AttrChanged || force)
            {
                AttrChanged = false;
                RoleAttr.ResetPlayer(StateLevel, Gongfa, Equipments);
                UpdateFightPower(RoleAttr.Final);
            }
        }

        private void UpdateFightPower(RoleAttrCollection attributes)
        {
            // Combat power is the attribute power plus the power of every active skill and of the
            // divine stone in the weapon slot.
            long fightPower = (long)NumericalFormula.CalcAttrFightPower(attributes, SoulRoots);
            foreach (KeyValuePair<long, SkillLevel> item in Skills)
            {
                // Level 0 means the skill is not yet activated, so it adds nothing.
                if (item.Value.Level > 0)
                {
                    fightPower += item.Value.CalcFightPower();
                }
            }
            // Only the weapon slot's divine stone is counted.
            BaseItem baseItem = Equipments[(int)eEquipment.Weapon];
            if (baseItem != null)
            {
                SkillLevel skill = baseItem.AsEquipment.DivineStone;
                if (skill != null)
                {
                    fightPower += skill.CalcFightPower();
                }
            }

            // The notice and event fire only on a change. For example, going from 1000 to 1200
            // gives a delta of 200, shown with an explicit plus sign. Going from 1200 to 1100
            // gives -100, and the number already carries its minus sign.
            if (fightPower != FightPower)
            {
                long delta = fightPower - FightPower;
                if (delta > 0)
                    GNotice.Show("战力+" + delta);
                else
                    GNotice.Show("战力" + delta);
                FightPower = fightPower;
                Context.SendEvent(eEvent.Player_OnUpdateFightPower, FightPower);

            }
        }

        /// <summary>
        /// Refuses locally when every soul root is already owned or when the bag holds fewer xisui
        /// pills than the configured cost. Otherwise it sends an empty request and leaves the
        /// outcome to the server.
        /// </summary>
        public void ReqXisui()
        {
            if (SoulRoots.States == GameConstant.FullSoulRoots)
            {
                GNotice.Show("您已拥有所有灵根,无需再洗髓");
                return;
            }
            BagModule bag = Context.GetComponent<BagModule>();
            if (bag.XisuiNum >= DBManager.Instance.Globals.XiSuiCost)
            {
                C2SXisui req = new C2SXisui();
                SendNetEvent(eEvent.C2SXisui, req);
            }
            else
            {
                GNotice.Show("需要洗髓丹");
            }


        }



        private void S2CXisui(ProtoMessage args)
        {
            S2CXisui data = args as S2CXisui;
            // A positive NewSoulRoot is shown by name through text 5009; zero or less shows text
            // 5010. The mask itself always comes from data.SoulRoots.
            if (data.NewSoulRoot > 0)
            {
                GNotice.Show(string.Format(Multilingual.GetText(5009), TextHelper.GetSoulRootName(data.NewSoulRoot)));
            }
            else
            {
                GNotice.Show(Multilingual.GetText(5010));
            }
            SoulRoots.Reset(data.SoulRoots);
            Context.SendEvent(eEvent.S2CXisui, data);
            NeedCountReddot = true;
        }

        private void S2CUpdateExp(ProtoMessage args)
        {
            // data.Type is used both as the soul root for Exp.Update and as the index into
            // Exp.Attributes and Gongfa below.
            S2CUpdateExp data = args as S2CUpdateExp;
            eSoulRoot soulRoot = (eSoulRoot)data.Type;
            Exp.Update(soulRoot, data.Value);
            Context.SendEvent(eEvent.S2CUpdateExp, data);
            // Only a positive Delta produces the gain popup; the stored value is updated in every
            // case.
            if (data.Delta > 0)
            {
                GNotice.ShowExp(data.Type, data.Delta);
            }
            NeedCountReddot = true;

            // The full-exp alert fires when that root's exp reaches the capacity of the gongfa
            // skill with the same element.
            if (Exp.Attributes[(int)data.Type] >= Gongfa[(int)data.Type].Capacity)
            {
                AlertUtil.AlertExpFull();
            }

        }

        private void S2CUpgradeLevel(ProtoMessage args)
        {
            S2CUpgradeLevel data = args as S2CUpgradeLevel;
            // The old state row is captured before UpdateLevel replaces it, so the per-stat gains
            // can be computed afterwards.
            State lastStateLevel = StateLevel;

            // Exp is overwritten with the server's values, which replaces the local deduction made
            // in ReqUpgradeLevel.
            Exp.Copy(data.Exp);
            UpdateLevel(data.Level);
            Context.SendEvent(eEvent.S2CUpgradeLevel, data);
            // Result 1 is handled as success. Each stat whose state value rose shows its own line;
            // for example, Attack going from 120 to 150 shows the attack name with "+30". Any
            // other result shows the failure notice.
            if (data.Result == 1)
            {
                GNotice.Show("突破成功");
                double attack = StateLevel.Attack - lastStateLevel.Attack;
                double defense = StateLevel.Defense - lastStateLevel.Defense;
                double health = StateLevel.Health - lastStateLevel.Health;
                double hitRate = StateLevel.HitRate - lastStateLevel.HitRate;
                double dodgeRate = StateLevel.DodgeRate - lastStateLevel.DodgeRate;
                double soulPower = StateLevel.SoulPower - lastStateLevel.SoulPower;

                if(attack > 0) GNotice.Show(TextHelper.GetRoleAttrName((int)eRoleAttribute.Attack) + "+" +attack);
                if (defense > 0) GNotice.Show(TextHelper.GetRoleAttrName((int)eRoleAttribute.Defense) + "+" + defense);
                if (health > 0) GNotice.Show(TextHelper.GetRoleAttrName((int)eRoleAttribute.Health) + "+" + health);
                if (hitRate > 0) GNotice.Show(TextHelper.GetRoleAttrName((int)eRoleAttribute.HitRate) + "+" + hitRate);
                if (dodgeRate > 0) GNotice.Show(TextHelper.GetRoleAttrName((int)eRoleAttribute.DodgeRate) + "+" + dodgeRate);
                if (soulPower > 0) GNotice.Show(TextHelper.GetRoleAttrName((int)eRoleAttribute.SoulPower) + "+" + soulPower);
                
            }
            else
            {
                GNotice.Show("突破失败");
            }
            NeedCountReddot = true;
        }

        private void S2CUpgradeLvSettings(ProtoMessage args)
        {
            S2CUpgradeLvSettings data = args as S2CUpgradeLvSettings;
            // The server's mask replaces the local one, including bits set early by
            // ReqToggleUpgradeLvSettings.
            UpgradeSettings.Reset(data.Settings);
            Context.SendEvent(eEvent.S2CUpgradeLvSettings, data);
        }

        private void C2SUpgradeLvSettings()
        {
            // Sends the whole mask, not just the bit that changed.
            C2SUpgradeLvSettings req = new C2SUpgradeLvSettings();
            req.Settings = UpgradeSettings.States;
            SendNetEvent(eEvent.C2SUpgradeLvSettings, req);
        }

        /// <summary>
        /// value is a bit position; for example, 3 gives bitValue 8. A request is sent only when
        /// the bit actually changes, and the local mask is updated before the server answers.
        /// </summary>
        public void ReqToggleUpgradeLvSettings(int value, bool isOn)
        {
            int bitValue = 1 << value;
            if (UpgradeSettings.Contains(bitValue) != isOn)
            {
                if (isOn)
                {
                    UpgradeSettings.AddStates(bitValue);
                }
                else
                {
                    UpgradeSettings.RemoveStates(bitValue);
                }
                C2SUpgradeLvSettings();
            }
        }

        /// <summary>
        /// For each selected root from 1 upward, a root whose exp covers the current state's
        /// ReikiCost pays that cost locally and is counted. For example, with a cost of 500 and
        /// selected roots holding 600 and 400, only the first pays and drops to 100, so the request
        /// is sent. When no selected root can pay, a notice is shown and nothing is sent. When
        /// NextStateLevel is null the check is skipped and the request goes out directly.
        /// </summary>
        public void ReqUpgradeLevel()
        {
            if (NextStateLevel != null)
            {
                int index = 0;
                long cost = StateLevel.ReikiCost;
                for (int i = 1; i < (int)eSoulRoot.Count; ++i)
                {
                    if (UpgradeSettings.ContainsValue(i))
                    {
                        if (Exp.Attributes[i] >= cost)
                        {
                            Exp.Attributes[i] -= cost;
                            ++index;
                        }
                    }
                }
                if (index == 0)
                {
                    GNotice.Show("灵气不足");
                    return;
                }

            }

            C2SUpgradeLevel req = new C2SUpgradeLevel();
            req.Settings = UpgradeSettings.States;
            SendNetEvent(eEvent.C2SUpgradeLevel, req);
        }

        private void S2CUpdatePanacea(ProtoMessage args)
        {
            S2CUpdatePanacea data = args as S2CUpdatePanacea;
            Panacea item;
            // A known panacea only takes the new count and is not passed to RoleAttr.AddPanacea
            // again; an unknown one is created, stored and added.
            if (Panaceas.TryGetValue(data.Data.ConfigId, out item))
            {
                item.Restore(data.Data.Num);
                AttrChanged = true;
            }
            else
            {
                item = Panacea.Create(data.Data.ConfigId, data.Data.Num);
                Panaceas[data.Data.ConfigId] = item;
                RoleAttr.AddPanacea(item);
                AttrChanged = true;
            }
            Context.SendEvent(eEvent.S2CUpdatePanacea, data);
        }

        private void S2CUpdateEquipment(ProtoMessage args)
        {
            S2CUpdateEquipment data = args as S2CUpdateEquipment;
            BaseItem item = BaseItem.Restore(data.Item);
            // When the item cannot be restored, nothing changes and no event is sent.
            if (item != null)
            {
                Equipment equipment = item.AsEquipment;
                Equipments[equipment.Cfg.Type] = item;
                AttrChanged = true;
                NeedCountReddot = true;
                Context.SendEvent(eEvent.S2CUpdateEquipment, data);
            }
            
        }

        /// <summary>
        /// A null skill is ignored. Level 0 shows a not-activated notice, and a skill at MaxLevel
        /// does nothing. Otherwise the exp of the skill's element must cover UpgradeCost before a
        /// request carrying only the ConfigId is sent.
        /// </summary>
        public void ReqUpgradeSkill(SkillLevel skill)
        {
            if (skill != null)
            {
                if (skill.Level == 0)
                {
                    GNotice.Show("尚未激活技能");
                }
                else if (skill.Level < skill.Cfg.MaxLevel)
                {
                    double current = Exp.Attributes[skill.Cfg.Element];
                    if (current < skill.UpgradeCost)
                    {
                        GNotice.Show("灵气不足");
                        return;
                    }
                    C2SUpgradeSkill req = new C2SUpgradeSkill();
                    req.ConfigId = skill.ConfigId;
                    SendNetEvent(eEvent.C2SUpgradeSkill, req);
                }
            }
        }

        private void S2CUpgradeSkill(ProtoMessage args)
        {
            S2CUpgradeSkill data = args as S2CUpgradeSkill;
            SkillLevel skill;
            if (Skills.TryGetValue(data.ConfigId, out skill))
            {
                // The activation notice is checked before Restore, while the old level is still 0;
                // after Restore the level would already be raised.
                if (skill.Level == 0)
                {
                    GNotice.Show("激活技能:" + Multilingual.GetText(skill.Cfg.Name));
                }
                skill.Restore(data.Level, data.Exp);
                AttrChanged = true;
                NeedCountReddot = true;
                Context.SendEvent(eEvent.S2CUpgradeSkill, skill);
            }
        }

        /// <summary>
        /// Each dot is 0 or 1 because both loops stop at the first match. reddot1 means enough
        /// xisui pills. reddot2 means some gongfa skill can upgrade with its own root's exp.
        /// reddot3 means some selected root covers the breakthrough cost. reddot1 drives two keys.
        /// </summary>
        protected override void CountReddot()
        {
            BagModule bag = Context.GetComponent<BagModule>();
            int reddot1 = bag.XisuiNum >= DBManager.Instance.Globals.XiSuiCost ? 1 : 0;
            int reddot2 = 0;
            int reddot3 = 0;
            // Starts at 1, so slot 0 of Gongfa is never checked.
            for (int i = 1; i < Gongfa.Length; ++i)
            {
                if (Gongfa[i].CanUpdate(Exp.Attributes[i]))
                {
                    reddot2 += 1;
                    break;
                }
            }

            long cost = StateLevel.ReikiCost;
            for (int i = 1; i < (int)eSoulRoot.Count; ++i)
            {
                if (UpgradeSettings.ContainsValue(i))
                {
                    if (Exp.Attributes[i] >= cost)
                    {
                        reddot3 += 1;
                        break;
                    }
                }
            }

            ReddotManager.UpdateReddot(eReddot.MainMenu_Role.ToString(), reddot1);
            ReddotManager.UpdateReddot(eReddot.MainMenu_Skill.ToString(), reddot2);
            ReddotManager.UpdateReddot(eReddot.MainMenu_Xiuwei.ToString(), reddot3);
            ReddotManager.UpdateReddot(eReddot.Role_Xisui.ToString(), reddot1);


        }

        /// <summary>
        /// Runs every frame, but both calls do work only when their flags have been raised since
        /// the last pass.
        /// </summary>
        protected override void OnUpdate(float deltaTime)
        {
            ReCalcAttributes(false);
            TryCountReddot();
        }

        /// <summary>
        /// Linear scan over the slots that skips empty ones; returns null when no equipped item has
        /// this gid.
        /// </summary>
        public BaseItem FindEquipment(string gid)
        {
            foreach (BaseItem equipment in Equipments)
            {
                if (equipment == null) continue;
                if (equipment.Gid == gid) return equipment;
            }
            return null;
        }

    }
}
