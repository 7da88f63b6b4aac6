/*
 * Runtime entry for one of a role's skills. OnCreate resolves the skill config by id and reads its
 * usage and cooldown. SetLevel later binds a level and sets Active.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class RoleSkill : DBObjectRuntime
    {
        public bool Active { get; private set; }
        public DBObject Skill { get; private set; }
        public DBObject Action { get; private set; }
        public SkillLevel Level { get; private set; }
        public float CoolDownTime { get; private set; }
        public eSkillUsage Usage { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();
            Skill = Singleton<DBManager>.Instance.Skills.FindItem(this.GetVariable<string>("Skill", null));
            Action = this.GetVariable<DBObject>("Action", null);
            Level = null;
            // Starts active with no level until SetLevel is called. If the skill id is not found,
            // Usage and CoolDownTime are not read.
            Active = true;
            if (Skill != null)
            {
                Usage = this.Skill.GetVariable<eSkillUsage>("Usage", eSkillUsage.SuddenRelease);
                CoolDownTime = this.Skill.GetVariable<float>("CoolDownTime", 0);
            }
        }

        public void SetLevel(SkillLevel level)
        {
            Level = level;
            // Level 0 deactivates the skill; a null level throws because its Level is read.
            Active = level.Level > 0;
        }
    }
}
