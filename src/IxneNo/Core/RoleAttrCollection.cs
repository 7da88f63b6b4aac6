/*
 * Stores a role's attributes in a double array sized by eRoleAttribute.Count and exposes each one
 * as a property that reads a fixed array index, so the property indices must match the enum order.
 * Update overwrites one value by its enum, while AddAttribute adds an item's value onto it, so
 * several items stack. TotalEleAttack sums the five element attack values only for the soul roots
 * set in a BitMask, while TotalEleDefense sums all five element defense values.
 */
using ZenroNor;

namespace IxneNo.Core
{
    /// <summary>
    /// 属性查询集
    /// 
    /// 为了性能考虑对Attributes数组直接索引，
    /// 如果配置表属性枚举修改了，
    /// 需要修改这个查询集相应的索引
    /// </summary>
    public class RoleAttrCollection : AttrCollection
    {
        #region //属性枚举(索引)
        /// <summary>
        /// 生命上限
        /// </summary>
        public double Health { get { return Attributes[0]; } }

        /// <summary>
        /// 攻击力
        /// </summary>
        public double Attack { get { return Attributes[1]; } }

        /// <summary>
        /// 防御力
        /// </summary>
        public double Defense { get { return Attributes[2]; } }

        /// <summary>
        /// 攻速
        /// </summary>
        public double AtkSpeed { get { return Attributes[3]; } }

        /// <summary>
        /// 移动速度
        /// </summary>
        public double MoveSpeed { get { return Attributes[4]; } }

        /// <summary>
        /// 命中率
        /// </summary>
        public double HitRate { get { return Attributes[5]; } }

        /// <summary>
        /// 闪避率
        /// </summary>
        public double DodgeRate { get { return Attributes[6]; } }

        /// <summary>
        /// 咒力值
        /// </summary>
        public double SoulPower { get { return Attributes[7]; } }

        /// <summary>
        /// 对金系灵魂根（物理）值的攻击力
        /// </summary>
        public double MetalAtk { get { return Attributes[8]; } }

        /// <summary>
        /// 对木系灵魂根（冰）值的攻击力
        /// </summary>
        public double WoodAtk { get { return Attributes[9]; } }

        /// <summary>
        /// 对水系灵魂根（毒）值的攻击力
        /// </summary>
        public double WaterAtk { get { return Attributes[10]; } }

        /// <summary>
        /// 对火系灵魂根（火）值的攻击力
        /// </summary>
        public double FireAtk { get { return Attributes[11]; } }

        /// <summary>
        /// 对土系灵魂根（雷）值的攻击力
        /// </summary>
        public double EarthAtk { get { return Attributes[12]; } }
        /// <summary>
        /// 对金系灵魂根（物理）值的防御力
        /// </summary>
        public double MetalDef { get { return Attributes[13]; } }

        /// <summary>
        /// 对木系灵魂根（冰）值的防御力
        /// </summary>
        public double WoodDef { get { return Attributes[14]; } }

        /// <summary>
        /// 对水系灵魂根（毒）值的防御力
        /// </summary>
        public double WaterDef { get { return Attributes[15]; } }

        /// <summary>
        /// 对火系灵魂根（火）值的防御力
        /// </summary>
        public double FireDef { get { return Attributes[16]; } }

        /// <summary>
        /// 对土系灵魂根（雷）值的防御力
        /// </summary>
        public double EarthDef { get { return Attributes[17]; } }

        /// <summary>
        /// 最终伤害
        /// </summary>
        public double ExtraHurt { get { return Attributes[18]; } }

        /// <summary>
        /// 对金系灵魂根（物理）值加成伤害
        /// </summary>
        public double ExtraMetalHurt { get { return Attributes[19]; } }

        /// <summary>
        /// 对木系灵魂根（冰）值加成伤害
        /// </summary>
        public double ExtraWoodHurt { get { return Attributes[20]; } }

        /// <summary>
        /// 对水系灵魂根（毒）值加成伤害
        /// </summary>
        public double ExtraWaterHurt { get { return Attributes[21]; } }

        /// <summary>
        /// 对火系灵魂根（火）值加成伤害
        /// </summary>
        public double ExtraFireHurt { get { return Attributes[22]; } }

        /// <summary>
        /// 对土系灵魂根（雷）值加成伤害
        /// </summary>
        public double ExtraEarthHurt { get { return Attributes[23]; } }
        

        /// <summary>
        /// 麻痹
        /// </summary>
        public double PalsyPro { get { return Attributes[24]; } }

        /// <summary>
        /// 麻痹防御
        /// </summary>
        public double PalsyDef { get { return Attributes[25]; } }

        /// <summary>
        /// 冰冻
        /// </summary>
        public double FrozenPro { get { return Attributes[26]; } }

        /// <summary>
        /// 冰冻防御
        /// </summary>
        public double FrozenDef { get { return Attributes[27]; } }

        /// <summary>
        /// 流血
        /// </summary>
        public double BleedPro { get { return Attributes[28]; } }

        /// <summary>
        /// 流血防御
        /// </summary>
        public double BleedDef { get { return Attributes[29]; } }

        /// <summary>
        /// 致盲
        /// </summary>
        public double ZhimangPro { get { return Attributes[30]; } }

        /// <summary>
        /// 致盲防御
        /// </summary>
        public double ZhimangDef { get { return Attributes[31]; } }

        /// <summary>
        /// 每次攻击回复咒力值
        /// </summary>
        public double AtkRecover { get { return Attributes[32]; } }

        #endregion

        /// <summary>
        /// 构造
        /// </summary>
        public RoleAttrCollection()
        {
            // Every value starts at 0, and because the highest property index is 32,
            // eRoleAttribute.Count must be at least 33.
            Attributes = new double[(int)eRoleAttribute.Count];
        }

        /// <summary>
        /// 更新属性值
        /// </summary>
        public void Update(eRoleAttribute attrName, double value)
        {
            // Replaces the value, unlike AddAttribute, which adds to it.
            Attributes[(int)attrName] = value;
        }

        /// <summary>
        /// 增加属性条目
        /// </summary>
        public void AddAttribute(AttrItem item)
        {
            if (item != null)
            {
                // Values add up: two items of 10 and 5 on the same attribute raise it by 15.
                Attributes[(int)item.Name] += item.Value;
            }
        }

        /// <summary>
        /// 计算角色的灵魂根值
        /// </summary>
        public double TotalEleAttack(BitMask soulRoots)
        {
            // Each eSoulRoot value is a bit position in soulRoots. Example: with Metal and Fire
            // set, MetalAtk 10 and FireAtk 5 give 15, and the other three element attacks are left
            // out.
            double attr = 0;
            if (soulRoots.ContainsValue((int)eSoulRoot.Metal))
            {
                attr += MetalAtk;
            }
            if (soulRoots.ContainsValue((int)eSoulRoot.Wood))
            {
                attr += WoodAtk;
            }
            if (soulRoots.ContainsValue((int)eSoulRoot.Water))
            {
                attr += WaterAtk;
            }
            if (soulRoots.ContainsValue((int)eSoulRoot.Fire))
            {
                attr += FireAtk;
            }
            if (soulRoots.ContainsValue((int)eSoulRoot.Earth))
            {
                attr += EarthAtk;
            }
            return attr;
        }


        /// <summary>
        /// 计算角色的灵魂根值
        /// </summary>
        public double TotalEleDefense()
        {
            // Unlike TotalEleAttack this takes no mask, so all five defense values count.
            return MetalDef +
                WoodDef + WaterDef + FireDef + EarthDef;
        }
    }
}
