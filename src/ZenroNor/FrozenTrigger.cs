/*
 * Computes a frozen trigger's extra chance: for a SkillHitEvent it adds the attacker's FrozenPro
 * and subtracts the defender's FrozenDef, each only when that side exists; other events give 0.
 */
using System;
using IxneNo.Core;

namespace ZenroNor
{
    public class FrozenTrigger : SkillTrigger
    {
        protected override double GetExtraProbability(Skill skill)
        {
            // The result can be negative, e.g. FrozenPro 0.1 against FrozenDef 0.3 gives -0.2.
            double val = 0;
            if (EventArgs is SkillHitEvent)
            {
                var evt = EventArgs as SkillHitEvent;
                if (evt.Attacker != null)
                {
                    val += evt.AtkAttributes.FrozenPro;
                }

                if (evt.Defender != null)
                {
                    val -= evt.DefAttributes.FrozenDef;
                }
            }

            return val;
        }
    }
}
