/*
 * Holds the game's config databases. Init parses the unitydata JSON into a root DBObject and the
 * table JSON into TableDB, then wraps each named array of the root in a UnityDB. Init has to run
 * before any other member, because every property stays null until then. The remaining methods
 * look up rows or pop runtime objects from those databases.
 */
using IxneNo.Core;
using CyvoTra;
using LitJson;

namespace ZenroNor
{
    public class DBManager : Singleton<DBManager>
    {
        /// <summary>
        /// Read through Tables on each access, so it is valid only after Init.
        /// </summary>
        public TGlobal Globals { get => Tables.GlobalValues; }
        public TableDB Tables { get; private set; }
        public UnityDB Parameters { get; private set; }
        public UnityDB Conditions { get; private set; }
        public UnityDB Behaviors { get; private set; }
        public UnityDB StateMachines { get; private set; }
        public UnityDB Roles { get; private set; }
        public UnityDB Skills { get; private set; }
        public UnityDB Scenes { get; private set; }
        public UnityDB Effects { get; private set; }

        public void Init(string unitydata, string tabledata)
        {
            var db = DBObject.Create(unitydata);
            Tables = JsonMapper.ToObject<TableDB>(tabledata);
            Parameters = new UnityDB(db.GetVariable<FastArray<DBObject>>("Parameters"));
            Conditions = new UnityDB(db.GetVariable<FastArray<DBObject>>("Conditions"));
            Behaviors = new UnityDB(db.GetVariable<FastArray<DBObject>>("BehaviorDB"));
            StateMachines = new UnityDB(db.GetVariable<FastArray<DBObject>>("StateMachineDB"));
            Roles = new UnityDB(db.GetVariable<FastArray<DBObject>>("RoleDB"));
            Skills = new UnityDB(db.GetVariable<FastArray<DBObject>>("SkillDB"));
            Scenes = new UnityDB(db.GetVariable<FastArray<DBObject>>("SceneDB"));
            Effects = new UnityDB(db.GetVariable<FastArray<DBObject>>("EffectDB"));
        }

        public void GetConditions(FastArray<DBObject> items, FastArray<Condition> conditions)
        {
            conditions.Clear();
            if (items != null)
            {
                Condition condition;
                var count = items.Count;
                for (int i = 0; i < count; ++i)
                {
                    // Each item names its condition through its "Condition" variable, -1 when
                    // absent. Entries that yield no runtime condition are dropped, so the output
                    // can be shorter than items.
                    condition = Conditions.PopRuntime<Condition>(items[i].GetVariable("Condition", -1));
                    if (condition != null)
                    {
                        conditions.Add(condition);
                    }
                }
            }
        }
        public Skill GetSkill(string name)
        {
            return Skills.PopRuntime<Skill>(name);
        }
        public State FindStateByLevel(long level)
        {
            // Returns the first state whose Level matches, or null.
            foreach (var state in Tables.States)
            {
                if (state.Level == level)
                    return state;
            }
            return null;
        }
    }
}
