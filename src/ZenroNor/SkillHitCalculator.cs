/*
 * Trigger handler that writes its formula and value into a SkillHitEvent. When the configured
 * Numberial has an Id above zero, the value is first replaced by the skill's attribute at Id minus
 * one.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class SkillHitCalculator : TriggerHandler
    {
        public eSkillActTarget ActTarget { get; private set; }
        public eSkillHitFormula Formula { get; private set; }
        private Numberial mValue = default(Numberial);

        protected override void OnCreate()
        {
            ActTarget = GetVariable<eSkillActTarget>("ActTarget");
            Formula = GetVariable<eSkillHitFormula>("Formula");
            mValue = GetVariable<Numberial>("Value");
        }

        public override void Run()
        {
            var evt = TriggerArgs as SkillHitEvent;
            if (evt != null)
            {
                // An Id of 0 or less keeps the configured value unchanged.
                if (mValue.Id > 0)
                {
                    var skill = TriggerSource as Skill;
                    if (skill != null)
                    {
                        // Id is 1-based here, so Id 1 reads attribute 0. The current value is
                        // passed as the second argument, and the result overwrites mValue, so
                        // later runs start from the last fetched value.
                        mValue.Value = skill.GetAttribute(mValue.Id - 1, mValue.Value);
                    }
                }
                evt.Formula = Formula;
                evt.FormulaValue = mValue.Value;
            }
        }
    }
}
