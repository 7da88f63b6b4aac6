/*
 * Trigger handler that changes one attribute of the attacker's or defender's attribute set in a
 * SkillHitEvent. The modifier is built once at creation from ModifyAttr, the value and ModifyMode.
 * When the value has an Id above zero, it is refreshed from the skill's attribute on each run.
 * Only the event's attribute arrays are written; the role's base attributes are only read and
 * passed to the modifier.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class SkillHitModifier : TriggerHandler
    {
        public eSkillActTarget ActTarget { get; private set; }
        private Numberial mValue = default(Numberial);
        private AttrModifier mModifier = null;

        protected override void OnCreate()
        {
            ActTarget = GetVariable<eSkillActTarget>("ActTarget");
            mValue = GetVariable<Numberial>("Value");
            mModifier = AttrModifier.Create((int)GetVariable<eRoleAttribute>("ModifyAttr"), mValue.Value, GetVariable<eAttrModifyMode>("ModifyMode"));
        }

        public override void Run()
        {
            var evt = TriggerArgs as SkillHitEvent;
            if (evt != null)
            {
                if (mValue.Id > 0)
                {
                    var skill = TriggerSource as Skill;
                    if (skill != null)
                    {
                        mValue.Value = skill.GetAttribute(mValue.Id - 1, mValue.Value);
                        // The modifier's value changes only when this lookup runs; otherwise it
                        // keeps the value set at creation.
                        mModifier.SetValue(mValue.Value);
                    }
                }

                // ActTarget values other than Attakcer and Defender change nothing, and a missing
                // side is skipped.
                if (ActTarget == eSkillActTarget.Attakcer)
                {
                    if (evt.Attacker != null)
                    {
                        var index = mModifier.AttrName;
                        var bases = evt.Attacker.Data.Attr.Base.Attributes;
                        var datas = evt.AtkAttributes.Attributes;
                        // The base value is the role's base attribute at that index, or 0 when the
                        // base array is too short, e.g. index 7 with 5 base entries uses 0.
                        datas[index] = mModifier.Modify(datas[index], bases.Length > index ? bases[index] : 0);
                    }
                }
                else if (ActTarget == eSkillActTarget.Defender)
                {
                    if (evt.Defender != null)
                    {
                        var index = mModifier.AttrName;
                        var bases = evt.Defender.Data.Attr.Base.Attributes;
                        var datas = evt.DefAttributes.Attributes;
                        // Same rule as the attacker branch, applied to the defender's base and
                        // event attributes.
                        datas[index] = mModifier.Modify(datas[index], bases.Length > index ? bases[index] : 0);
                    }
                }
            }
        }
    }
}
