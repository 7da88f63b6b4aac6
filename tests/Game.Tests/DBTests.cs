/*
 * Tests of DBManager loading. Each test builds a small UnityDB tree and table JSON in memory, then
 * calls Init on the shared DBManager.Instance before it reads scenes, equipment and skill levels
 * back. Init runs again at the start of every test, so no test depends on what another one loaded.
 */
using System.Text.Json;
using IxneNo.Core;
using ZenroNor;
using Xunit;

namespace Game.Tests
{
    public class DBTests
    {
        // Each nesting level is its own JSON text inside a string, as the UnityDB format has it.
        static string Obj(int id, string name, string type, params string[] vars) =>
            $"{{\"ConfigId\":{id},\"ConfigName\":\"{name}\",\"Type\":\"{type}\",\"Comments\":\"\",\"Variables\":[{string.Join(",", vars)}]}}";

        /// <summary>
        /// JsonSerializer.Serialize quotes and escapes the value, so a nested object ends up as one
        /// JSON string inside its parent's Value.
        /// </summary>
        static string Var(string name, string type, string value) =>
            $"{{\"Name\":\"{name}\",\"Type\":\"{type}\",\"Value\":{JsonSerializer.Serialize(value)}}}";

        /// <summary>
        /// The items are joined into a JSON array text, which is then stored as a string value like
        /// any other variable.
        /// </summary>
        static string Array(string name, params string[] items) => Var(name, "ZenroNor.DBArrayVariable", "[" + string.Join(",", items) + "]");

        /// <summary>
        /// Each formula is itself a JSON string holding F and a C list; the test at the end gives
        /// the values these rows must produce.
        /// </summary>
        const string Table = @"{""Languages"":[{""Id"":1,""Chs"":""炼气""}],
            ""Skills"":[{""Id"":11,""Type"":1,""Element"":2,""UpgradeCost"":""{\""F\"":2,\""C\"":[100.0]}"",""CombatPowerGrowFormula"":""{\""F\"":1,\""C\"":[0.0]}"",
                ""GrowFormula"":[""{\""F\"":3,\""C\"":[10.0]}"",""{\""F\"":1,\""C\"":[7.0]}"",""{\""F\"":5,\""C\"":[2.0,1.0]}""]},
                {""Id"":12,""Type"":2,""Element"":0,""UpgradeCost"":""{\""F\"":1,\""C\"":[1.0]}"",""CombatPowerGrowFormula"":""{\""F\"":1,\""C\"":[0.0]}"",""GrowFormula"":[""{\""F\"":1,\""C\"":[9.0]}""]}],
            ""Equipments"":[{""Id"":400101,""Type"":1,""Quality"":1,""Rank"":9,""ForgeAttribute"":8.0,""DropAttribute"":5.0,""MaxLevelQH"":3,""MaxLevelZL"":3}]}";

        static void Init()
        {
            // The path is stored with a leading backslash; InitLoadsTablesAndPopsSceneByName
            // expects AssetPath without it.
            var asset = Obj(0, "Asset", "", Var("Path", "ZenroNor.StringVariable", "\\Scene/Scene-1001"));
            var scene = Obj(1, "1", "ZenroNor.HomeScene",
                Var("Asset", "ZenroNor.DBVariable", asset),
                Var("MainUI", "ZenroNor.EnumVariable`1[[ZenroNor.eSceneMainUI, Assembly-CSharp]]", "Home"),
                Var("Pivot", "ZenroNor.Vector3Variable", "{\"x\": 1, \"y\": 0, \"z\": 2.5}"),
                Var("Size", "ZenroNor.Vector2Variable", "{\"x\": 0, \"y\": 3}"));
            // Every top-level array is present even when empty; only SceneDB holds an entry, the
            // scene named "1".
            var root = Obj(0, "UnityDB", "", Array("Parameters"), Array("Conditions"), Array("BehaviorDB"),
                Array("StateMachineDB"), Array("RoleDB"), Array("SkillDB"), Array("SceneDB", scene), Array("EffectDB"));
            DBManager.Instance.Init(root, Table);
        }

        [Fact]
        public void InitLoadsTablesAndPopsSceneByName()
        {
            Init();
            Assert.Equal("炼气", DBManager.Instance.Tables.Languages[0].Chs);

            var scene = DBManager.Instance.Scenes.PopRuntime<BaseScene>("1");
            Assert.IsType<HomeScene>(scene);
            Assert.Equal(1, scene.ConfigId);
            Assert.Equal("Scene/Scene-1001", scene.AssetPath);
            Assert.Equal(eSceneMainUI.Home, scene.GetVariable<eSceneMainUI>("MainUI"));
            Assert.Equal(new UnityEngine.Vector3(1, 0, 2.5f), scene.GetVariable<UnityEngine.Vector3>("Pivot"));   // whole numbers too
            Assert.Equal(new UnityEngine.Vector2(0, 3), scene.GetVariable<UnityEngine.Vector2>("Size"));
            // A name with no scene gives null, not an exception.
            Assert.Null(DBManager.Instance.Scenes.PopRuntime<BaseScene>("2"));
        }

        [Fact]
        public void EquipmentRestoredFromItsJsonKeepsWhatGenerationGaveIt()
        {
            Init();
            var dropped = new Equipment();
            dropped.Generate(400101, eObtainWay.Drop);     // rank 109 has no row: no random attributes
            var restored = new Equipment();
            restored.Restore(400101, dropped.ToJson(), eObtainWay.Drop);
            // A dropped piece takes the table's DropAttribute of 5, not the ForgeAttribute of 8,
            // and the restored copy keeps that same 5.
            Assert.Equal(5, dropped.Data.BaseAttribute.Value);
            Assert.Equal(5, restored.Data.BaseAttribute.Value);
            Assert.Null(restored.Data.RandomAttributes);
        }

        [Fact]
        public void SkillLevelReadsGongfaAttributesFromGrowFormulas()
        {
            Init();
            var gongfa = new SkillLevel();
            // At level 3: Capacity 3² × 10 = 90, EleAtk 7, EleDef 3 × 2 + 1 = 7; the upgrade cost
            // of 300 equals 3 × the row's C of 100.
            gongfa.Init(11, 3);
            Assert.True(gongfa.IsGongfa);
            Assert.Equal(90, gongfa.Capacity);   // F3: level² × C0
            Assert.Equal(7, gongfa.EleAtk);      // F1: C0
            Assert.Equal(7, gongfa.EleDef);      // F5: level × C0 + C1
            Assert.Equal(300, gongfa.UpgradeCost);

            var other = new SkillLevel();
            other.Init(12, 3);
            // Skill 12 has Type 2, so it is not a gongfa and its Capacity stays 0 even though it
            // has a grow formula.
            Assert.False(other.IsGongfa);
            Assert.Equal(0, other.Capacity);
        }
    }
}
