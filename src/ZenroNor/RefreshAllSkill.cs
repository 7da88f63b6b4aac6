using IxneNo.Core;

namespace ZenroNor
{
    /// <summary>
    /// Resets cooldown only on the owner's skills whose level is marked IsZhanji, including the
    /// triggering skill if it qualifies.
    /// </summary>
    public class RefreshAllSkill : TriggerHandler
    {
        public override void Run()
        {
            var skill = TriggerSource as Skill;
            if (skill != null)
            {
                if (skill.Owner.FightComponent != null)
                {
                    RefreshAllSkillCd(skill.Owner.FightComponent.Skills);
                }
            }
        }

        /// <summary>
        /// 刷新当前玩家 cd时间
        /// </summary>
        private void RefreshAllSkillCd(FastArray<Skill> skills)
        {
            int count = skills.Count;
            if (count > 0)
            {
                Skill temp;
                for (int i = 0; i < count; i++)
                {
                    temp = skills[i];
                    if (temp != null)
                    {
                        if (temp.Level != null && temp.Level.IsZhanji)
                            temp.ResetCoolDownTime();
                    }
                }
            }
        }
    }
}
