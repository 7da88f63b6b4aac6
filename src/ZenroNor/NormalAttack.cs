/*
 * Basic attack skill that uses a strict cooldown check and NumericalFormula.CalcNormalDamage, so
 * only attack and defense affect its damage.
 */
using IxneNo.Core;

namespace ZenroNor
{
    // 普通攻击

    public class NormalAttack : Skill
    {
        public override bool CheckCoolDown()
        {
            return CurTime - StartCoolDownTime > CoolDownTime;
        }

        public override double CalcDamage(SkillHitEvent hitEvent)
        {
            return NumericalFormula.CalcNormalDamage(hitEvent.AtkAttributes.Attack, hitEvent.DefAttributes.Defense);
        }
    }
}
