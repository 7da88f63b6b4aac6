/*
 * Runtime role built from a config entry: SuperCreate reads the skills, Rsm value and skin, orders
 * the skills, and takes its condition parameters from the shared DBManager. Skills and parameters
 * are found later by linear scans. RandomElements and SetElements rebuild the elements list and
 * the SoulRoots mask together, using element values from 1 up to below eSoulRoot.Count. Hero adds
 * equipment lookup by slot.
 */
using IxneNo.Core;
using System.Collections.Generic;

namespace ZenroNor
{
    public abstract class BaseRole : DBObjectRuntime
    {
        public int Rsm { get; private set; } 
        public int NumSoulRoot { get => Elements.Count; }
        public List<int> Elements { get; private set; }
        public BitMask SoulRoots { get; private set; }
        public RoleFightAttribute Attr { get; private set; }
        public RoleSkin Skin { get; private set; }
        public List<RoleSkill> Skills { get; private set; }
        public FastArray<ConditionParameter> Parameters { get; private set; }

        public BaseRole()
        {
            Attr = new RoleFightAttribute();
            Skills = new List<RoleSkill>();
            Parameters = new FastArray<ConditionParameter>(1);

            SoulRoots = new BitMask(0);
            Elements = new List<int>();
        }
        protected override void SuperCreate()
        {
            base.SuperCreate();
            FillDBArray<RoleSkill>("Skills", Skills);
            Rsm = GetVariable("Rsm", 0);
            Skin = GetDBObjectRuntimeVariable<RoleSkin>("Skin");
            // Active skills come first and, within each group, longer cooldowns come first: active
            // 5s, passive 10s and active 8s become active 8s, active 5s, passive 10s.
            Skills.Sort((a, b) => //psv攻击技能排在最后
            {
                // false sorts before true, so passive skills go last.
                int passive = (a.Usage == eSkillUsage.Passive).CompareTo(b.Usage == eSkillUsage.Passive);
                return passive != 0 ? passive : b.CoolDownTime.CompareTo(a.CoolDownTime);
            });
            // Parameters is passed to ToFastArray of DBManager's Parameters database, so
            // DBManager.Init must run before any role is created.
            Singleton<DBManager>.Instance.Parameters.ToFastArray(Parameters);
        }
        protected override void OnRecycle()
        {
            // Only the fight attributes are reset. A pooled role comes back through Enable without
            // SuperCreate, so skills, skin and parameters stay as they were first filled.
            Attr.Reset();
        }
        /// <summary>
        /// 寻找角色技能配置
        /// </summary>
        /// <param name="cfgName"></param>
        /// <returns></returns>
        public RoleSkill FindRoleSkill(string cfgName)
        {
            // Returns the first skill whose ConfigName matches, or null.
            foreach (var skill in Skills)
            {
                if (skill.ConfigName == cfgName)
                {
                    return skill;
                }
            }
            return null;
        }
        /// <summary>
        /// 重置条件参数
        /// </summary>
        public void ResetConditionParameters()
        {
            var parameters = Parameters;
            var count = parameters.Count;
            if (count > 0)
            {
                ConditionParameter item;
                for (int i = 0; i < count; ++i)
                {
                    item = parameters[i];
                    // Null slots are skipped.
                    if (item != null)
                    {
                        item.SetDefaultValue();
                    }
                }
            }
        }
        public virtual Equipment GetEquipment(eEquipment type)
        {
            return null;
        }
        /// <summary>
        /// 获取技能参数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ConditionParameter GetParameter(int id)
        {
            var parameters = Parameters;
            var count = parameters.Count;
            if (count > 0)
            {
                ConditionParameter item;
                for (int i = 0; i < count; ++i)
                {
                    item = parameters[i];
                    // Returns the first non-null parameter with this ConfigId, or null.
                    if (item != null && item.ConfigId == id)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 随机本命属性
        /// </summary>
        /// <param name="num"></param>
        public void RandomElements(int num)
        {
            // Mask and list are both cleared first, so the result never mixes with earlier
            // elements.
            SoulRoots.Reset(0);
            Elements.Clear();

            // Any num below 2, zero or negative included, yields exactly one random element.
            if (num < 2)
            {
                var index = GRandom.Range(1, (int)eSoulRoot.Count);
                Elements.Add(index);
                SoulRoots.AddValue(index);
            }
            else
            {
                // Starts from every value and drops random entries until num remain. The list
                // therefore stays ascending, and a num at or above the number of values keeps them
                // all.
                for (int i = 1; i < (int)eSoulRoot.Count; ++i)
                {
                    Elements.Add(i);
                }
                while (Elements.Count > num)
                {
                    Elements.RemoveAt(GRandom.Range(0, Elements.Count));
                }
                foreach (var e in Elements)
                {
                    SoulRoots.AddValue(e);
                }
            }
        }
        /// <summary>
        /// 设置本命属性
        /// </summary>
        /// <param name="elements"></param>
        public void SetElements(int elements)
        {
            // The mask keeps the raw value. Only values from 1 up to below eSoulRoot.Count that it
            // reports as set reach Elements, in ascending order.
            SoulRoots.Reset(elements);
            Elements.Clear();
            for (int i = 1; i < (int)eSoulRoot.Count; ++i)
            {
                if (SoulRoots.ContainsValue(i))
                {
                    Elements.Add(i);
                }
            }
        }
    }
    /// <summary>
    /// 主角
    /// </summary>
    public class Hero : BaseRole
    {
        public BaseItem[] Equipments;
        public override Equipment GetEquipment(eEquipment type)
        {
            if (Equipments != null)
            {
                // The enum value is the slot index; a null array or an empty slot yields null.
                var item = Equipments[(int)type];
                if (item != null)
                {
                    return item.AsEquipment;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// 怪物
    /// </summary>
    public class Monster : BaseRole
    {
    }
}
