/*
 * Base data for spawning an entity: at creation it looks up the role and behaviour records by
 * their stored ids in the DBManager singleton, and reads the monster type.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public abstract class EntityCreator : DBObjectRuntime
    {
        public DBObject Role { get; private set; }
        public DBObject Behaviors { get; private set; }
        public eMonsterType MonsterType { get; private set; }

        protected override void SuperCreate()
        {
            base.SuperCreate();
            Role = Singleton<DBManager>.Instance.Roles.FindItem(GetVariable<int>("RoleId"));
            Behaviors = Singleton<DBManager>.Instance.Behaviors.FindItem(GetVariable<int>("Behaviors"));
            MonsterType = GetVariable<eMonsterType>("MonsterType");
        }
    }
}
