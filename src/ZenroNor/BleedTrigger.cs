/*
 * Computes a bleed trigger's extra chance: for a SkillHitEvent it adds the attacker's BleedPro and
 * subtracts the defender's BleedDef, each only when that side exists; other events give 0.
 */
using System;
using IxneNo.Core;

namespace ZenroNor
{
    public class BleedTrigger : SkillTrigger
    {
        protected override double GetExtraProbability(Skill skill)
        {
            // The result can be negative, e.g. BleedPro 0.1 against BleedDef 0.3 gives -0.2.
            double val = 0;
            if (EventArgs is SkillHitEvent)
            {
                var evt = EventArgs as SkillHitEvent;
                if (evt.Attacker != null)
                {
                    val += evt.AtkAttributes.BleedPro;
                }

                if (evt.Defender != null)
                {
                    val -= evt.DefAttributes.BleedDef;
                }
            }

            return val;
        }
    }
}
