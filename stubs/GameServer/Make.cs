// A game server's plain stand-in: forge, alchemy, enhance and infuse. Fixed rules: making an item
// always succeeds, spends the drawing's Materials and gives the first "id:num" of
// Product<drawing level + 1>; each make gives the drawing 1 exp (it levels up at
// DrawingLv.Times[level + 1]) and the make skill DrawingLv.Exp[drawing level] exp (it levels up at
// CalcLianqiExp / CalcLiandanExp of its level); every enhance and infuse step succeeds and costs
// CalcQianghuaCost stones / CalcZhulingCost 灵气 of the chosen element, up to the table's caps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using IxneNo.Core;
using PelbeRa;
using BagItem = PelbeRa.BagItem;

namespace GameServer
{
    public partial class Role
    {
        /// <summary>Make levels by make type (1 forge, 2 alchemy, 3 puppet) and drawing id; id 0 is the skill itself.</summary>
        public readonly Dictionary<long, Dictionary<long, MakeLevel>> MakeLevels = new Dictionary<long, Dictionary<long, MakeLevel>>
        {
            [1] = new Dictionary<long, MakeLevel> { [0] = new MakeLevel { Id = 0, Level = 1 } },
            [2] = new Dictionary<long, MakeLevel> { [0] = new MakeLevel { Id = 0, Level = 1 } },
            [3] = new Dictionary<long, MakeLevel> { [0] = new MakeLevel { Id = 0, Level = 1 } },
        };

        /// <summary>The worn or bag piece with this Gid.</summary>
        public BagItem FindEquipment(string gid) => Equipments.FirstOrDefault(e => e?.Gid == gid) ?? Find(gid);
    }

    partial class Session
    {
        static long Get(JsonElement row, string name) => row.GetProperty(name).GetInt64();

        static List<long> List(JsonElement row, string name) => row.GetProperty(name).EnumerateArray().Select(v => v.GetInt64()).ToList();

        void MakeItem(C2SMakeItem req)
        {
            var tables = mServer.Tables;
            if (!tables.Drawings.TryGetValue(req.ConfigId, out var drawing)) return;
            long type = Get(drawing, "Type");
            var levels = mRole.MakeLevels[type];
            var skill = levels[0];
            var materials = drawing.GetProperty("Materials").EnumerateArray().Select(m => Tables.ItemCount(m.GetString())).ToList();
            if (skill.Level < Get(drawing, "Level") || materials.Any(m => mRole.Count(m[0]) < m[1])) return;
            if (!levels.TryGetValue(req.ConfigId, out var level)) levels[req.ConfigId] = level = new MakeLevel { Id = req.ConfigId };
            var product = Tables.ItemCount(drawing.GetProperty("Product" + (level.Level + 1))[0].GetString());
            var changed = materials.Select(m => mRole.Take(m[0], m[1])).ToList();
            changed.AddRange(mRole.Add(tables, product[0], product[1]));
            SendBag(changed);
            Send(eEvent.S2CMakeItem, new S2CMakeItem { ConfigId = req.ConfigId, Product = product[0], Num = (int)product[1] });

            tables.DrawingLvs.TryGetValue(type * 1000 + Get(drawing, "Rank"), out var lv);
            var times = lv.ValueKind == JsonValueKind.Object ? List(lv, "Times") : new List<long>();
            if (++level.Exp >= times.ElementAtOrDefault(level.Level + 1) && level.Level + 1 < times.Count)
            {
                level.Level++;
                level.Exp = 0;
            }
            Send(eEvent.S2CUpdateMakeLevel, new S2CUpdateMakeLevel { Type = (int)type, Level = level });
            skill.Exp += lv.ValueKind == JsonValueKind.Object ? List(lv, "Exp").ElementAtOrDefault(level.Level) : 1;
            string param = type == 1 ? "LianqiExperience" : "LiandanExperience";
            long l = skill.Level;
            var p = mServer.Tables.Numbers(param);
            double next = type == 1 ? l * l * l * p[0] + l * p[1] : l * l * l * p[0] + p[1];
            if (skill.Exp >= next)
            {
                skill.Level++;
                skill.Exp -= next;
            }
            Send(eEvent.S2CUpdateMakeLevel, new S2CUpdateMakeLevel { Type = (int)type, Level = skill });
        }

        /// <summary>The piece's equipment row and its ExtraData to change.</summary>
        (BagItem item, JsonElement cfg, JsonNode data) Piece(string gid)
        {
            var item = mRole.FindEquipment(gid);
            return item == null ? default : (item, mServer.Tables.EquipmentOf(item.Id), JsonNode.Parse(item.ExtraData));
        }

        void Qianghua(C2SEquipmentQianghua req)
        {
            var (item, cfg, data) = Piece(req.Gid);
            if (item == null) return;
            long level = (long)data["Level"], rank = Get(cfg, "Rank"), stones = mRole.Count((long)eItem.Qianghua), spent = 0;
            int done = 0;
            for (int i = 0; i < Math.Max(req.Count, 1) && level < Get(cfg, "MaxLevelQH"); i++, done++, level++)
            {
                long cost = rank * (level + 1) * mServer.Tables.Globals.GetProperty("EquipmentUpgradeCost").GetInt64();
                if (stones - spent < cost) break;
                spent += cost;
            }
            if (done == 0) return;
            data["Level"] = level;
            item.ExtraData = data.ToJsonString();
            SendBag(new[] { mRole.Take((long)eItem.Qianghua, spent) });
            Send(eEvent.S2CEquipmentQianghua, new S2CEquipmentQianghua { Gid = item.Gid, Level = level, NumSucceed = done });
        }

        void Zhuling(C2SEquipmentZhuling req)
        {
            var (item, cfg, data) = Piece(req.Gid);
            int type = req.Type, old = (int)data["ZhulingType"];
            if (item == null || type < 1 || type > 5 || old != 0 && old != type) return;
            long level = (long)data["ZhulingLevel"], rank = Get(cfg, "Rank");
            var p = mServer.Tables.Numbers("ZhuLingCost");
            double spent = 0;
            int done = 0;
            for (int i = 0; i < Math.Max(req.Count, 1) && level < Get(cfg, "MaxLevelZL"); i++, done++, level++)
            {
                double cost = (level + 1) * (level + 1) * (level + 1) * rank * p[0] + (level + 1) * rank * p[1];
                if (mRole.Exp[type] - spent < cost) break;
                spent += cost;
            }
            if (done == 0) return;
            data["ZhulingType"] = type;
            data["ZhulingLevel"] = level;
            item.ExtraData = data.ToJsonString();
            SendExp(type, -spent);
            Send(eEvent.S2CEquipmentZhuling, new S2CEquipmentZhuling { Gid = item.Gid, Level = level, Type = (byte)type });
        }
    }
}
