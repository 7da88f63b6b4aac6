/*
 * Fills a role's base attributes from configuration data and equipment, and manages elixir
 * modifiers. ResetPlayer and ResetYaoShouSenlinMonster each clear Base, write fresh values, and
 * force UpdateAttributes so Final is recomputed at once. Modifiers already added are kept and
 * applied again. AddPanacea and RemovePanacea only change the modifier list, so the caller must
 * call UpdateAttributes to see their effect.
 */
using CyvoTra;
using UnityEngine;

namespace IxneNo.Core
{
    public class RoleFightAttribute : FightAttribute<RoleAttrCollection>
    {
        /// <summary>
        /// 重置角色基础属性
        /// </summary>
        /// <param name="stateLevel">属性成长表</param>
        /// <param name="skills">技能列表</param>
        /// <param name="equipments">装备属性表</param>
        public void ResetPlayer(CyvoTra.State stateLevel, SkillLevel[] skills, BaseItem[] equipments)
        {
            // Base is cleared first so that values from an earlier reset do not add up with the
            // skill and equipment sums that follow.
            Base.Reset();
            Base.Update(ZenroNor.eRoleAttribute.Health, stateLevel.Health);
            Base.Update(ZenroNor.eRoleAttribute.Attack, stateLevel.Attack);
            Base.Update(ZenroNor.eRoleAttribute.Defense, stateLevel.Defense);
            Base.Update(ZenroNor.eRoleAttribute.HitRate, stateLevel.HitRate);
            Base.Update(ZenroNor.eRoleAttribute.DodgeRate, stateLevel.DodgeRate);
            Base.Update(ZenroNor.eRoleAttribute.SoulPower, stateLevel.SoulPower);
            Base.Update(ZenroNor.eRoleAttribute.MoveSpeed, 5);
            // Skills and equipment come after the table values because both add onto what Base
            // already holds.
            AddSkills(skills);
            AddEquipments(equipments);
            // Forced, because Base was written directly and that does not set Changed.
            UpdateAttributes(true);
        }

        /// <summary>
        /// 重置阡陌小怪属性
        /// </summary>
        /// <param name="level">小怪等级</param>
        /// <param name="attrTemplate">小怪属性模板ID</param>
        /// <param name="elements">怪物五行属性</param>
        public void ResetYaoShouSenlinMonster(int level, long attrTemplate, BitMask elements)
        {
            // When the template id is not in the monster table, nothing changes, not even Base.
            CyvoTra.Monster monsters = Singleton<ZenroNor.DBManager>.Instance.Tables.FindMonster(attrTemplate);
            if (monsters != null)
            {
                Base.Reset();
                // Each stat follows level² × k[0] + level × k[1]. For level 10 with Health [2,
                // 50], that is 100 × 2 + 10 × 50 = 700.
                Base.Update(ZenroNor.eRoleAttribute.Health, level * level * monsters.Health[0] + level * monsters.Health[1]);
                Base.Update(ZenroNor.eRoleAttribute.Attack, level * level * monsters.Attack[0] + level * monsters.Attack[1]);
                Base.Update(ZenroNor.eRoleAttribute.Defense, level * level * monsters.Defense[0] + level * monsters.Defense[1]);
                Base.Update(ZenroNor.eRoleAttribute.DodgeRate, level * level * monsters.DodgeRate[0] + level * monsters.DodgeRate[1]);
                Base.Update(ZenroNor.eRoleAttribute.HitRate, level * level * monsters.HitRate[0] + level * monsters.HitRate[1]);
                Base.Update(ZenroNor.eRoleAttribute.MoveSpeed, 3);
                // Each matching element gets the same EleAtk and EleDef curve.
                if (elements.ContainsValue((int)ZenroNor.eSoulRoot.Metal))
                {
                    Base.Update(ZenroNor.eRoleAttribute.MetalAtk, level * level * monsters.EleAtk[0] + level * monsters.EleAtk[1]);
                    Base.Update(ZenroNor.eRoleAttribute.MetalDef, level * level * monsters.EleDef[0] + level * monsters.EleDef[1]);
                }
                if (elements.ContainsValue((int)ZenroNor.eSoulRoot.Wood))
                {
                    Base.Update(ZenroNor.eRoleAttribute.WoodAtk, level * level * monsters.EleAtk[0] + level * monsters.EleAtk[1]);
                    Base.Update(ZenroNor.eRoleAttribute.WoodDef, level * level * monsters.EleDef[0] + level * monsters.EleDef[1]);
                }
                if (elements.ContainsValue((int)ZenroNor.eSoulRoot.Water))
                {
                    Base.Update(ZenroNor.eRoleAttribute.WaterAtk, level * level * monsters.EleAtk[0] + level * monsters.EleAtk[1]);
                    Base.Update(ZenroNor.eRoleAttribute.WaterDef, level * level * monsters.EleDef[0] + level * monsters.EleDef[1]);
                }
                if (elements.ContainsValue((int)ZenroNor.eSoulRoot.Fire))
                {
                    Base.Update(ZenroNor.eRoleAttribute.FireAtk, level * level * monsters.EleAtk[0] + level * monsters.EleAtk[1]);
                    Base.Update(ZenroNor.eRoleAttribute.FireDef, level * level * monsters.EleDef[0] + level * monsters.EleDef[1]);
                }
                if (elements.ContainsValue((int)ZenroNor.eSoulRoot.Earth))
                {
                    Base.Update(ZenroNor.eRoleAttribute.EarthAtk, level * level * monsters.EleAtk[0] + level * monsters.EleAtk[1]);
                    Base.Update(ZenroNor.eRoleAttribute.EarthDef, level * level * monsters.EleDef[0] + level * monsters.EleDef[1]);
                }
                UpdateAttributes(true);
            }
        }

        private void AddEquipment(Equipment equipment)
        {
            if (equipment == null) return;
            // Equipment without Data contributes nothing, not even its final attribute.
            JsonEquipment item = equipment.Data;
            if (item != null)
            {
                // The final attribute, both zhuling values and any random attributes are all added
                // into Base.
                Base.AddAttribute(equipment.FinalAttribute);
                Base.AddAttribute(equipment.ZhulingAtk);
                Base.AddAttribute(equipment.ZhulingDef);
                if (item.RandomAttributes != null && item.RandomAttributes.Count > 0)
                {
                    foreach (var attr in item.RandomAttributes)
                    {
                        Base.AddAttribute(attr);
                    }
                }
            }
        }

        private void AddEquipments(BaseItem[] equipments)
        {
            if (equipments != null)
            {
                // Every slot up to eEquipment.Count is read, so the array must be at least that
                // long or an index error is thrown.
                for (int i = 0; i < (int)eEquipment.Count; i++)
                {
                    BaseItem equipment = equipments[i];
                    if (equipment != null)
                    {
                        AddEquipment(equipment.AsEquipment);
                    }
                }
            }
        }

        private void AddSkills(SkillLevel[] skills)
        {
            if (skills != null)
            {
                // Slot 0 is skipped. Skills 1 to 5 feed MetalAtk to EarthAtk and MetalDef to
                // EarthDef. Every entry must be non-null, and only gongfa skills return non-zero
                // values here.
                for (int i = 1; i < skills.Length; i++)
                {
                    SkillLevel skill = skills[i];
                    if (skill.Level > 0)
                    {
                        Base.Attributes[(int)ZenroNor.eRoleAttribute.MetalAtk + i - 1] += skill.EleAtk;
                        Base.Attributes[(int)ZenroNor.eRoleAttribute.MetalDef + i - 1] += skill.EleDef;
                    }
                }
            }
        }

        /// <summary>
        /// 增加一个仙药
        /// </summary>
        /// <param name="panacea"></param>
        public void AddPanacea(Panacea panacea)
        {
            if (panacea != null)
            {
                // AddModifier skips a modifier already present, so adding the same elixir object
                // twice does not double its effect.
                foreach (var modifier in panacea.Modifiers)
                {
                    // Only modifiers of role attributes are applied to roles.
                    if (modifier.AttrName < (int)ZenroNor.eRoleAttribute.Count)
                    {
                        AddModifier(modifier);
                    }
                }
            }
        }

        /// <summary>
        /// 移除一个仙药
        /// </summary>
        /// <param name="panacea"></param>
        public void RemovePanacea(Panacea panacea)
        {
            if (panacea != null)
            {
                foreach (var modifier in panacea.Modifiers)
                {
                    if (modifier.AttrName < (int)ZenroNor.eRoleAttribute.Count)
                    {
                        // Each removed modifier leaves a null slot, which is compacted on the next
                        // UpdateAttributes.
                        RemoveModifier(modifier);
                    }
                }
            }
        }

    }
}
