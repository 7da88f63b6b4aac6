/*
 * Buff that heals a fraction of the owner's missing health about once per second, with the
 * fraction read from the triggering skill.
 */
using IxneNo.Core;
using System;

namespace ZenroNor
{
    //回復操作
    public class BuffRecover : BuffBase
    {
        private double mRecoverValue;
        private double mLastTime;

        protected override void OnStart()
        {
	        Skill recoverSkill = TriggerSource as Skill;
            if (recoverSkill != null)
            {
                var recoverValue = this.GetVariable<Numberial>("RecoverValue", default(Numberial));
                // Uses the same one-based attribute index as the bleed buff; Id 0 or less disables
                // healing.
                if ( recoverValue.Id > 0)
                {
                    mRecoverValue = recoverSkill.GetAttribute(recoverValue.Id - 1, recoverValue.Value);
                }
                else
                {
                    mRecoverValue = 0;
                }
            }

            mLastTime = 0;
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (Timer - mLastTime > 1)
            {
                mLastTime = Timer;
                RecoverHealth();
            }
        }

        protected void RecoverHealth()
        {
            if (Owner!=null)
            {
                // Healing scales with missing health, not max health: max 1000, health 600 and
                // fraction 0.1 heal 40. Math.Max keeps the amount from going negative when health
                // is above max.
                double value = Math.Max(0, (Owner.MaxHealth - Owner.Health) * mRecoverValue);
                if ( value >0)
                {
                    Owner.RecoverHealthByBuff(value);
                }
            }
        }
    }
}
