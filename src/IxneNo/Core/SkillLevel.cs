/*
 * Runtime state of one learned skill: its configuration row, level, experience and the values
 * derived from them. Init parses the row's JSON formulas into GrowFormula objects, and SetLevel
 * evaluates them through NumericalFormula to get the upgrade cost and each attribute at the
 * current level. AddExp and CanUpdate compare experience with that cost, and RoleFightAttribute
 * reads EleAtk and EleDef from gongfa skills. Init must run before any other member, since nearly
 * all of them read Cfg.
 */
using LitJson;
using System;
using UnityEngine;

namespace IxneNo.Core
{
    /// <summary>
    /// 技能级属性
    /// </summary>
    public class SkillLevel
    {
        /// <summary>
        /// 战力公式
        /// </summary>
        private GrowFormula mFightPower;

        /// <summary>
        /// 升级经验
        /// </summary>
        private GrowFormula mUpgradeCost;

        /// <summary>
        /// 其他属性
        /// </summary>
        private GrowFormula[] mAttributes;

        public long ConfigId
        {
            get { return Cfg.Id; }
        }

        /// <summary>
        /// 当前经验
        /// </summary>
        public double Exp { get; private set; }

        /// <summary>
        /// 等级
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// 当前升级需求
        /// </summary>
        public double UpgradeCost { get; private set; }

        /// <summary>
        /// 属性
        /// </summary>
        public double[] Attributes { get; private set; }

        public CyvoTra.Skill Cfg { get; private set; }

        public bool IsWeapon { get { return Cfg.Type == (int)ZenroNor.eSkillType.Weapon; } }

        public bool IsGongfa { get { return Cfg.Type == (int)ZenroNor.eSkillType.KongfuDeep; } }

        public bool IsZhanji { get { return Cfg.Type == (int)ZenroNor.eSkillType.Attack; } }

        public bool IsFaze { get { return Cfg.Type == (int)ZenroNor.eSkillType.Rune; } }

        /// <summary>
        /// 是否是灵器
        /// </summary>
        public bool IsLingyu { get { return Cfg.Type == (int)ZenroNor.eSkillType.SpiritItem; } }

        /// <summary>
        /// 容量，只有功法有的属性
        /// </summary>
        public double Capacity
        {
            get
            {
                // A skill that is not gongfa reports 0 even if its formula list has an entry at
                // this index.
                if (IsGongfa)
                {
                    return GetAttribute((int)ZenroNor.eLingyuAttr.Capacity);
                }
                return 0;
            }
        }

        /// <summary>
        /// 元素攻击属性，只有功法拥有的属性
        /// </summary>
        public double EleAtk
        {
            get
            {
                if (IsGongfa)
                {
                    return GetAttribute((int)ZenroNor.eLingyuAttr.Attack);
                }
                return 0;
            }
        }

        /// <summary>
        /// 元素防御属性，只有功法拥有的属性
        /// </summary>
        public double EleDef
        {
            get
            {
                if (IsGongfa)
                {
                    return GetAttribute((int)ZenroNor.eLingyuAttr.Defense);
                }
                return 0;
            }
        }

        public void Init(long configId, int level)
        {
            // FindSkill returns null for an unknown id, and Init then fails on Cfg, so the id must
            // be in the skill table.
            Init(Singleton<ZenroNor.DBManager>.Instance.Tables.FindSkill(configId), level);
        }

        public void Init(CyvoTra.Skill data, int level)
        {
            Cfg = data;
            mUpgradeCost = JsonMapper.ToObject<GrowFormula>(Cfg.UpgradeCost);
            mFightPower = JsonMapper.ToObject<GrowFormula>(Cfg.CombatPowerGrowFormula);
            if (Cfg.GrowFormula != null && Cfg.GrowFormula.Count>0)
            {
                int count = Cfg.GrowFormula.Count;
                // A new array is made on every Init, so its length always matches the current
                // skill's formula count.
                Attributes = new double[count];
                mAttributes = new GrowFormula[count];
                for(int i = 0; i < count; i++)
                {
                    mAttributes[i] = JsonMapper.ToObject<GrowFormula>(Cfg.GrowFormula[i]);
                }
            }
            else
            {
                // Nothing is kept from a skill this instance held before.
                Attributes = null;
                mAttributes = null;
            }
            SetLevel(level);
        }

        public void Restore(int level, double exp)
        {
            // Exp is set as given and not compared with the cost, so a restored value above
            // UpgradeCost stays until the next AddExp.
            Exp = exp;
            SetLevel(level);
        }

        public void SetLevel(int level)
        {
            this.Level = level;
            // Without a parsed cost formula, UpgradeCost keeps its earlier value, which is 0 on a
            // fresh instance.
            if (mUpgradeCost != null)
            {
                UpgradeCost = NumericalFormula.CalcSkillGrowValue(level, mUpgradeCost);
            }
            if (mAttributes != null)
            {
                for (int i = 0; i < mAttributes.Length; i++)
                {
                    // Attributes use a level of at least 1, so a level-0 skill still reports its
                    // level-1 values, while UpgradeCost above uses the level as given.
                    Attributes[i] = NumericalFormula.CalcSkillGrowValue(Math.Max(1, level), mAttributes[i]);
                }
            }
        }

        public long CalcFightPower()
        {
            // The cast to long truncates the result toward zero.
            return (long)NumericalFormula.CalcSkillFightPower(this, mFightPower);
        }

        /// <summary>
        /// 增加经验
        /// </summary>
        /// <param name="exp"></param>
        public bool AddExp(double exp)
        {
            // Both level 0 and the maximum level reject experience and return false. A true result
            // means the experience was accepted, not that a level was gained.
            if (Level > 0 && Level < Cfg.MaxLevel)
            {
                Exp += exp;
                // At most one level is gained per call, and an exact match levels up, as CanUpdate
                // allows. Example: cost 100 with Exp reaching 250 gives one level and leaves 150
                // carried over.
                if (Exp >= UpgradeCost)
                {
                    Exp -= UpgradeCost;
                    SetLevel(Level + 1);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取额外属性值
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public double GetAttribute(int id, double defaultValue = 0)
        {
            // Out-of-range ids, negative ids and skills without formulas all return defaultValue
            // instead of throwing.
            if (Attributes != null && Attributes.Length > id && id > -1)
            {
                return Attributes[id];
            }
            return defaultValue;
        }

        /// <summary>
        /// 提交时候用于判断是否还可以提升等级
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public bool CanUpdate(double exp)
        {
            // Unlike AddExp, level 0 is not excluded here, and the exp argument is compared on its
            // own, without the current Exp added.
            if (Level < Cfg.MaxLevel)
            {
                return exp >= UpgradeCost;
            }
            return false;
        }
    }
}
