/*
 * Runtime buffs and the attribute modifiers they carry. A buff reads its modifier list and state
 * bits when created. When its TriggerSource is a Skill, Start resolves the duration and modifier
 * values from the skill's level and applies each modifier to Owner, so SetOwner must come first.
 * Update advances Timer, and CheckComplete compares it with Duration. Each modifier removes itself
 * from the attributes it was applied to when recycled.
 */
using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public class RoleAttrModifier : DBObjectRuntime
    {
        public AttrModifier Modifier { get; private set; }
        public Numberial Value;

        RoleFightAttribute mAttributes;

        public void Apply(RoleContext role)
        {
            mAttributes = role.Data.Attr;
            mAttributes.AddModifier(Modifier);
        }

        protected override void OnCreate()
        {
            Value = GetVariable<Numberial>("Value");
            // The modifier targets ModifyAttr, falling back to Health, with the configured Value
            // as its starting amount.
            Modifier = AttrModifier.Create((int)GetVariable<eRoleAttribute>("ModifyAttr", eRoleAttribute.Health), Value.Value,
                GetVariable<eAttrModifyMode>("ModifyMode", eAttrModifyMode.None));
        }
        protected override void OnRecycle()
        {
            if (mAttributes != null)
            {
                mAttributes.RemoveModifier(Modifier);
                mAttributes = null;
            }
        }
    }

    public class BuffBase : DBObjectRuntime
    {
        public bool Actived { get; protected set; }

        public RoleContext Owner { get; private set; }

        public double Duration { get; private set; }
        public double Timer { get; private set; }

        public ITriggerSource TriggerSource;
        public eTriggerEventName TriggerEvent;
        public object TriggerArgs;

        public BitMask States { get; private set; }

        public FastArray<RoleAttrModifier> RoleAttrModifiers { get; private set; }

        public BuffBase()
        {
            States = new BitMask(0);
            RoleAttrModifiers = new FastArray<RoleAttrModifier>(1);
        }
        protected override void OnCreate()
        {
            base.OnCreate();

            FillFastDBArray("RoleAttrModifiers", RoleAttrModifiers);
            States.Reset(GetVariable<int>("States"));
        }

        protected virtual void OnStart() { }
        protected virtual void OnUpdate(float deltaTime) { }

        public void SetOwner(RoleContext owner) { Owner = owner; }
        public void Start()
        {
            var skill = TriggerSource as Skill;
            if (skill != null)
            {
                var duration = GetVariable<Numberial>("Duration", default);
                // An Id above zero reads the skill level's attribute at index Id - 1, with Value
                // as the fallback; for example, Id 3 reads index 2. Id 0 uses Value directly.
                if (duration.Id > 0) { Duration = skill.GetAttribute(duration.Id - 1, duration.Value); }
                else { Duration = duration.Value; }

                var items = RoleAttrModifiers;
                int count = items.Count;
                if (count > 0)
                {
                    for (int i = 0; i < count; ++i)
                    {
                        var modifier = items[i];
                        // Same lookup rule as Duration; it overrides the modifier's configured
                        // amount before the modifier is applied.
                        if (modifier.Value.Id > 0) { modifier.Modifier.SetValue(skill.GetAttribute(modifier.Value.Id - 1, modifier.Value.Value)); }
                        modifier.Apply(Owner);
                    }
                }
            }

            OnStart();
        }
        public void Stop() { }
        public void Update(float deltaTime)
        {
            Timer += deltaTime;

            OnUpdate(deltaTime);
        }

        public virtual bool CheckComplete()
        {
            // A zero Duration never completes by time; otherwise completion needs Timer strictly
            // past Duration.
            if (Duration == 0) return false;
            return Timer > Duration;
        }
    }
}
