/*
 * Asks the configured SkillSelector to choose among the role's fight-component skills, using this
 * node as searcher, and selects the result on the fight component. It succeeds when a skill is
 * chosen and fails when the role, selector, fight component or result is missing.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class BtSelectSkill : BtRoleAction, ISearcher<Skill>
    {
        protected SkillSelector mSearchAgent;
        protected override void OnCreate()
        {
            mSearchAgent = GetDBObjectRuntimeVariable<SkillSelector>("SearchAgent");
        }
        protected override void OnUpdate(float deltaTime)
        {
            if(Role != null && mSearchAgent != null)
            {
                if (Role.FightComponent != null)
                {
                    mSearchAgent.Searcher = this;
                    mSearchAgent.Search(Role.FightComponent.Skills);
                    if (mSearchAgent.Result != null)
                    {
                        Role.FightComponent.SelectSkill(mSearchAgent.Result);
                        Status = eBtNodeStatus.Successed;
                        return;
                    }
                }
            }
            Status = eBtNodeStatus.Failed;
        }

        public bool CheckValid(Skill item)
        {
            // Skills with a running action and passive skills are never offered; the rest must
            // have finished their cooldown.
            if (item.Action != null || item.Usage == eSkillUsage.Passive)
            { return false; }

            return item.CheckCoolDown();
        }

        public float GetSearchOption(ISearchOption option, Skill item)
        {
            return 0;
        }
        public ConditionParameter GetSearchParameter(int id, Skill skill)
        {
            return null;
        }
    }
}
