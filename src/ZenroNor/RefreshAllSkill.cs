/*
 * Trigger handler that, when run from a skill, resets the cooldown of each skill in the owner's
 * fight component whose level has IsZhanji set.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class RefreshAllSkill : TriggerHandler
    {
        public override void Run()
        {
            // Does nothing unless TriggerSource is a Skill whose owner has a fight component.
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
                Skill skill;
                for (int i = 0; i < count; i++)
                {
                    skill = skills[i];
                    if (skill != null)
                    {
                        // Null skills, skills without a level, and levels with IsZhanji false keep
                        // their cooldown.
                        if (skill.Level != null && skill.Level.IsZhanji)
                            skill.ResetCoolDownTime();
                    }
                }
            }
        }
    }
}
