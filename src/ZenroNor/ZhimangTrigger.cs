/*
 * Computes a Zhimang trigger's extra chance: for a SkillHitEvent it adds the attacker's ZhimangPro
 * and subtracts the defender's ZhimangDef, each only when that side exists; other events give 0.
 */
using System;
using IxneNo.Core;

namespace ZenroNor
{
    public class ZhimangTrigger : SkillTrigger
    {
        protected override double GetExtraProbability(Skill skill)
        {
            // The result can be negative, e.g. ZhimangPro 0.1 against ZhimangDef 0.3 gives -0.2.
            double val = 0;
            if (EventArgs is SkillHitEvent)
            {
                var evt = EventArgs as SkillHitEvent;
                if (evt.Attacker != null)
                {
                    val += evt.AtkAttributes.ZhimangPro;
                }

                if (evt.Defender != null)
                {
                    val -= evt.DefAttributes.ZhimangDef;
                }
            }

            return val;
        }
    }
}
