/*
 * Trigger handler that applies the buff in BuffData. On OtherSkillActionStart and SkillActive it
 * builds the buff itself and adds it to the skill owner's fight component, but only when ActTarget
 * is Attakcer. On any other event it hands itself to the SkillHitEvent carried in TriggerArgs.
 */
namespace ZenroNor
{
    public class BuffSpawner : TriggerHandler
    {
        public eSkillActTarget ActTarget { get; private set; }
        public DBObject BuffData { get; private set; }

        protected override void OnCreate()
        {
            ActTarget = GetVariable<eSkillActTarget>("ActTarget");
            BuffData = GetVariable<DBObject>("BuffData");
        }

        public override void Run()
        {
            if (TriggerEvent == eTriggerEventName.OtherSkillActionStart || TriggerEvent == eTriggerEventName.SkillActive)
            {
                ////技能激活添加BUFF  点位释放开始type2添加
                if (ActTarget == eSkillActTarget.Attakcer)
                {
                    var skill = TriggerSource as Skill;
                    if (skill != null)
                    {
                        if (skill.Owner.FightComponent != null)
                        {
                            // A new runtime buff is popped on every run and given this handler's
                            // trigger source, event and arguments before AddBuff.
                            var buff = BuffData.PopRuntime<BuffBase>();
                            if (buff != null)
                            {
                                buff.TriggerArgs = TriggerArgs;
                                buff.TriggerEvent = TriggerEvent;
                                buff.TriggerSource = TriggerSource;
                                skill.Owner.FightComponent.AddBuff(buff);
                            }
                        }
                    }
                }
            }
            else
            {
                // Events whose arguments are not a SkillHitEvent are ignored.
                var evt = TriggerArgs as IxneNo.Core.SkillHitEvent;
                if (evt != null)
                {
                    evt.AddBuff(this);
                }
            }
        }
    }
}
