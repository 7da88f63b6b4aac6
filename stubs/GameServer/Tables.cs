// A game server's plain stand-in: reads the ids it needs from the same
// Assets/RawResources/Database tables as the client.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public class Tables
    {
        public string HomeScene { get; }
        public List<long> Exchanges { get; } = new List<long>();
        public List<long> Ciyuans { get; } = new List<long>();
        public SortedDictionary<long, JsonElement> Items { get; } = new SortedDictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> Equipments { get; } = new Dictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> EquipmentRanks { get; } = new Dictionary<long, JsonElement>();
        public SortedDictionary<long, JsonElement> Skills { get; } = new SortedDictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> States { get; } = new Dictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> Drawings { get; } = new Dictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> DrawingLvs { get; } = new Dictionary<long, JsonElement>();
        public JsonElement Globals { get; }
        // 每日次数上限(*Setting[0])：时空塔、妖兽山脉、幻境、次元秘境
        public Dictionary<string, int> MaxCounts { get; } = new Dictionary<string, int>();

        public Tables(string root)
        {
            var dir = Path.Combine(root, "Assets", "RawResources", "Database");
            using (var unity = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "UnityDB.json"))))
            {
                var scenes = unity.RootElement.GetProperty("Variables").EnumerateArray()
                    .First(v => v.GetProperty("Name").GetString() == "SceneDB").GetProperty("Value").GetString();
                using var sceneDb = JsonDocument.Parse(scenes);
                HomeScene = sceneDb.RootElement.EnumerateArray()
                    .First(s => s.GetProperty("Type").GetString() == "ZenroNor.HomeScene").GetProperty("ConfigName").GetString();
            }
            using var table = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "TableDB.json")));
            Ids(table.RootElement, "Exchanges", Exchanges);
            Ids(table.RootElement, "Ciyuans", Ciyuans);
            foreach (var s in Rows(table.RootElement, "States")) States[s.GetProperty("Level").GetInt64()] = s.Clone();
            Rows(table.RootElement, "Skills", Skills);
            Rows(table.RootElement, "Drawings", Drawings);
            Rows(table.RootElement, "DrawingLvs", DrawingLvs);
            Rows(table.RootElement, "Items", Items);
            Rows(table.RootElement, "Equipments", Equipments);
            Rows(table.RootElement, "EquipmentRanks", EquipmentRanks);
            var globals = Globals = table.RootElement.GetProperty("GlobalValues").Clone();
            foreach (var name in new[] { "TiemTowerSetting", "MonsterForestSetting", "HuangJingSetting", "CiYuanSetting" })
                MaxCounts[name] = globals.TryGetProperty(name, out var v) ? v[0].GetInt32() : 0;
        }

        static IEnumerable<JsonElement> Rows(JsonElement root, string name) =>
            root.TryGetProperty(name, out var rows) ? rows.EnumerateArray() : Enumerable.Empty<JsonElement>();

        static void Rows(JsonElement root, string name, IDictionary<long, JsonElement> rows)
        {
            foreach (var row in Rows(root, name)) rows[row.GetProperty("Id").GetInt64()] = row.Clone();
        }

        public JsonElement State(long level) => States.GetValueOrDefault(level);

        public long ItemType(long id) => Items.TryGetValue(id, out var item) ? item.GetProperty("Type").GetInt64() : 0;

        public JsonElement EquipmentOf(long itemId) => Equipments[Items[itemId].GetProperty("LinkId").GetInt64()];

        static void Ids(JsonElement root, string name, List<long> ids)
        {
            foreach (var row in Rows(root, name)) ids.Add(row.GetProperty("Id").GetInt64());
        }
    }
}
