/*
 * Trigger behaviour tied to a Skill source. Delayed handlers run through the skill owner's delay
 * calls, and cooldown starts only for weapon-level skills. The firing probability comes from the
 * skill level plus a bonus that subclasses can add.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class SkillTrigger : BaseTrigger
    {
        protected override void DelayRunHandlers()
        {
            var skill = Source as Skill;
            if (skill != null && skill.Owner != null)
            {
                // Without a skill or an owner, the handlers are never scheduled.
                skill.Owner.AddDelayCall(RunHandlers, EventTime);
            }
        }

        protected override void StartCoolDown()
        {
            var skill = Source as Skill;
            if (skill != null && skill.Level != null && skill.Level.IsWeapon)
            {
                skill.StartCoolDown();
            }
        }

        protected virtual double GetExtraProbability(Skill skill)
        {
            return 0;
        }

        protected virtual float GetProbability(Skill skill)
        {
            double extra = GetExtraProbability(skill);
            // An Id above zero reads level attribute Id - 1, with Value as the fallback; a base of
            // 0.3 with 0.1 extra gives 0.4.
            if (mProbability.Id > 0)
            {
                if (skill != null)
                {
                    return (float)(skill.GetAttribute(mProbability.Id - 1, mProbability.Value) + extra);
                }
            }

            return (float)(mProbability.Value + extra);
        }

        protected override bool CheckProbability()
        {
            return GRandom.Next < GetProbability(Source as Skill);
        }
    }

    public class PalsyTrigger : SkillTrigger
    {
        protected override double GetExtraProbability(Skill skill)
        {
            // Adds the attacker's PalsyPro and subtracts the defender's PalsyDef, only for hit
            // events; for example, 0.2 and 0.05 give 0.15.
            double extra = 0;

            if(EventArgs is SkillHitEvent)
            {
                SkillHitEvent skillHitEvent = EventArgs as SkillHitEvent;

                if (skillHitEvent.Attacker != null)
                {
                    extra += skillHitEvent.AtkAttributes.PalsyPro;
                }

                if (skillHitEvent.Defender != null)
                {
                    extra -= skillHitEvent.DefAttributes.PalsyDef;
                }
            }

            return extra;
        }
    }
}
