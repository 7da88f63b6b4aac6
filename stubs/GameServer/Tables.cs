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
        public string HomeScene => SceneOf("ZenroNor.HomeScene");
        /// <summary>SceneDB ConfigName of the first scene of each Type.</summary>
        public Dictionary<string, string> Scenes { get; } = new Dictionary<string, string>();
        public SortedDictionary<long, JsonElement> Exchanges { get; } = new SortedDictionary<long, JsonElement>();
        public SortedDictionary<long, JsonElement> Tasks { get; } = new SortedDictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> Ciyuans { get; } = new Dictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> Maps { get; } = new Dictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> Huanjings { get; } = new Dictionary<long, JsonElement>();
        public SortedDictionary<long, JsonElement> Items { get; } = new SortedDictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> Equipments { get; } = new Dictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> EquipmentRanks { get; } = new Dictionary<long, JsonElement>();
        public SortedDictionary<long, JsonElement> Skills { get; } = new SortedDictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> States { get; } = new Dictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> Drawings { get; } = new Dictionary<long, JsonElement>();
        public Dictionary<long, JsonElement> DrawingLvs { get; } = new Dictionary<long, JsonElement>();
        public JsonElement Globals { get; }

        public Tables(string root)
        {
            var dir = Path.Combine(root, "Assets", "RawResources", "Database");
            using (var unity = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "UnityDB.json"))))
            {
                var scenes = unity.RootElement.GetProperty("Variables").EnumerateArray()
                    .First(v => v.GetProperty("Name").GetString() == "SceneDB").GetProperty("Value").GetString();
                using var sceneDb = JsonDocument.Parse(scenes);
                foreach (var s in sceneDb.RootElement.EnumerateArray())
                    Scenes.TryAdd(s.GetProperty("Type").GetString(), s.GetProperty("ConfigName").GetString());
            }
            using var table = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "TableDB.json")));
            Rows(table.RootElement, "Exchanges", Exchanges);
            Rows(table.RootElement, "Tasks", Tasks);
            Rows(table.RootElement, "Ciyuans", Ciyuans);
            Rows(table.RootElement, "Maps", Maps);
            Rows(table.RootElement, "Huanjings", Huanjings);
            foreach (var s in Rows(table.RootElement, "States")) States[s.GetProperty("Level").GetInt64()] = s.Clone();
            Rows(table.RootElement, "Skills", Skills);
            Rows(table.RootElement, "Drawings", Drawings);
            Rows(table.RootElement, "DrawingLvs", DrawingLvs);
            Rows(table.RootElement, "Items", Items);
            Rows(table.RootElement, "Equipments", Equipments);
            Rows(table.RootElement, "EquipmentRanks", EquipmentRanks);
            Globals = table.RootElement.GetProperty("GlobalValues").Clone();
        }

        static IEnumerable<JsonElement> Rows(JsonElement root, string name) =>
            root.TryGetProperty(name, out var rows) ? rows.EnumerateArray() : Enumerable.Empty<JsonElement>();

        static void Rows(JsonElement root, string name, IDictionary<long, JsonElement> rows)
        {
            foreach (var row in Rows(root, name)) rows[row.GetProperty("Id").GetInt64()] = row.Clone();
        }

        public string SceneOf(string type) => Scenes[type];

        /// <summary>A list of numbers in GlobalValues.</summary>
        public double[] Numbers(string name) => Globals.GetProperty(name).EnumerateArray().Select(v => v.GetDouble()).ToArray();

        /// <summary>An "id:num" entry of a reward, material or attachment list.</summary>
        public static long[] ItemCount(string entry) => entry.Split(':').Select(long.Parse).ToArray();

        public JsonElement State(long level) => States.GetValueOrDefault(level);

        public long ItemType(long id) => Items.TryGetValue(id, out var item) ? item.GetProperty("Type").GetInt64() : 0;

        public JsonElement EquipmentOf(long itemId) => Equipments[Items[itemId].GetProperty("LinkId").GetInt64()];

    }
}
