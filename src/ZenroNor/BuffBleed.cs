/*
 * Buff that removes a fraction of the owner's maximum health about once per second and attributes
 * the damage to the owner of the triggering skill.
 */
using IxneNo.Core;

namespace ZenroNor
{
    //流血操作
    public class BuffBleed:BuffBase
    {
        private CtxReference<RoleContext> mAttacker = new CtxReference<RoleContext>(null);
        private double mBleedValue;
        private double mLastTime;

        protected override void OnStart()
        {
            Skill bleedSkill = TriggerSource as Skill;
            if (bleedSkill != null)
            {
                mAttacker.Reset(bleedSkill.Owner);
                // Id is treated as one-based: Id n reads skill attribute n − 1, and Id 0 or less
                // means no bleed.
                var bleedValue = this.GetVariable<Numberial>("BleedValue", default(Numberial));
                if (bleedValue.Id > 0)
                {
                    mBleedValue = bleedSkill.GetAttribute(bleedValue.Id - 1, bleedValue.Value);
                }
                else
                {
                    mBleedValue = 0;
                }
            }           
            mLastTime = 0;
        }

        protected override void OnUpdate(float deltaTime)
        {
            // The gap must exceed one second and mLastTime starts at 0, so the first tick comes
            // once Timer passes 1.
            if (Timer - mLastTime > 1)
            {
                mLastTime = Timer;
                ReduceHealth();
            }
        }

        protected void ReduceHealth()
        {
            if (Owner != null)
            {
                // For example, a 0.02 bleed on 1000 max health removes 20 per tick; values that
                // are not positive are skipped.
                double value = Owner.MaxHealth * mBleedValue;
                if (value>0)
                {
                    Owner.ReduceHealthByBuff(mAttacker.Reference, value);
                }
            }
        }
    }
}
