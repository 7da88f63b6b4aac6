// A game server's plain stand-in: the player's bag, worn equipment, elixirs and soul roots, and the
// role and bag requests. Fixed rules: a stackable item keeps one Gid (its item id); a piece of
// equipment gets the Gid "<item id>-<n>" and the random attributes of the first Quality entries
// with a weight in its EquipmentRank row; using equipment wears it, using an elixir consumes it;
// recycling gives 灵气 of the lowest soul root by NumericalFormula.CalcEquipmentRecycleNum;
// xisui gains the lowest missing soul root.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using IxneNo.Core;
using PelbeRa;
using BagItem = PelbeRa.BagItem;
using Panacea = PelbeRa.Panacea;

namespace GameServer
{
    public partial class Role
    {
        static readonly int[] SlotAttributes = { 1, 2, 0, 6, 5, 7 };

        public readonly List<BagItem> Bag = new List<BagItem>();
        public readonly BagItem[] Equipments = new BagItem[7];
        public readonly Dictionary<long, long> Panaceas = new Dictionary<long, long>();
        public readonly double[] Exp = new double[6];
        public int RecycleSettings;
        int mSerial;

        public BagItem Find(string gid) => Bag.FirstOrDefault(i => i.Gid == gid);

        public long Count(long id) => Find(id.ToString())?.Num ?? 0;

        public int LowestSoulRoot => Enumerable.Range(1, 5).First(e => (SoulRoots & (1 << e)) != 0);

        /// <summary>Adds items to the bag and returns the changed entries.</summary>
        public List<BagItem> Add(Tables tables, long id, long num)
        {
            if (tables.ItemType(id) == 4)
                return Enumerable.Range(0, (int)num).Select(_ => Put(new BagItem
                {
                    Gid = id + "-" + ++mSerial, Id = id, Num = 1, ObtainTime = Server.NowMs, ExtraData = NewEquipment(tables, id),
                })).ToList();
            var item = Find(id.ToString()) ?? Put(new BagItem { Gid = id.ToString(), Id = id, ObtainTime = Server.NowMs });
            item.Num += num;
            return new List<BagItem> { item };
        }

        BagItem Put(BagItem item)
        {
            Bag.Add(item);
            return item;
        }

        /// <summary>Takes num of a stackable item; an emptied entry leaves the bag with Num 0.</summary>
        public BagItem Take(long id, long num)
        {
            var item = Find(id.ToString());
            item.Num -= num;
            if (item.Num <= 0) Bag.Remove(item);
            return item;
        }

        static string NewEquipment(Tables tables, long id)
        {
            var cfg = tables.EquipmentOf(id);
            long quality = cfg.GetProperty("Quality").GetInt64();
            var weights = tables.EquipmentRanks.TryGetValue(quality * 100 + cfg.GetProperty("Rank").GetInt64(), out var rank)
                ? rank.GetProperty("Weights").EnumerateArray().Select(w => w.GetInt64()).ToList() : new List<long>();
            var random = Enumerable.Range(0, weights.Count).Where(i => weights[i] > 0).Take((int)quality)
                .Select(i => new { Type = 2, Name = i, Value = 0.0 });
            return JsonSerializer.Serialize(new
            {
                ZhulingType = 0, Level = 0, ZhulingLevel = 0, DivineStone = 0,
                BaseAttribute = new { Type = 1, Name = SlotAttributes[cfg.GetProperty("Type").GetInt32() - 1], Value = 0.0 },
                RandomAttributes = random, GemStones = new object[0],
            });
        }

        /// <summary>A new role: 1000 lingshi, 5 of every other stackable item, one of every equipment; it wears the first weapon.</summary>
        public void Start(Tables tables)
        {
            foreach (var kv in tables.Items)
            {
                long type = kv.Value.GetProperty("Type").GetInt64();
                if (type > 1) Add(tables, kv.Key, kv.Key == (long)eItem.Lingshi ? 1000 : type == 4 ? 1 : 5);
            }
            var weapon = Bag.FirstOrDefault(i => tables.ItemType(i.Id) == 4 && tables.EquipmentOf(i.Id).GetProperty("Type").GetInt32() == 1);
            if (weapon != null) Wear(tables, weapon);
            CaveSettings = SoulRoots;
            ActivateSkills(tables);
        }

        /// <summary>Wears a piece from the bag; the piece worn before goes back to the bag and is returned.</summary>
        public BagItem Wear(Tables tables, BagItem item)
        {
            int slot = tables.EquipmentOf(item.Id).GetProperty("Type").GetInt32();
            var old = Equipments[slot];
            Equipments[slot] = item;
            Bag.Remove(item);
            if (old != null) Bag.Add(old);
            return old;
        }
    }

    partial class Session
    {
        static BagItem Removed(BagItem item) => new BagItem { Gid = item.Gid, Id = item.Id, Num = 0 };

        void SendBag(IEnumerable<BagItem> items)
        {
            var list = items.ToList();
            if (list.Count > 0) Send(eEvent.S2CUpdateBagItems, new S2CUpdateBagItems { Items = list });
        }

        void SendExp(int type, double delta)
        {
            mRole.Exp[type] += delta;
            Send(eEvent.S2CUpdateExp, new S2CUpdateExp { Type = (byte)type, Value = mRole.Exp[type], Delta = delta });
        }

        void UseItem(C2SUseItem req)
        {
            var tables = mServer.Tables;
            var item = mRole.Find(req.Gid);
            if (item == null || req.Num < 1) return;
            long type = tables.ItemType(item.Id);
            if (type == 4)
            {
                var old = mRole.Wear(tables, item);
                Send(eEvent.S2CUpdateEquipment, new S2CUpdateEquipment { Item = item });
                SendBag(old == null ? new[] { Removed(item) } : new[] { Removed(item), old });
            }
            else if (type == 5)
            {
                long link = tables.Items[item.Id].GetProperty("LinkId").GetInt64();
                if (link == 0) return;
                long num = Math.Min(req.Num, item.Num);
                mRole.Panaceas[link] = mRole.Panaceas.GetValueOrDefault(link) + num;
                SendBag(new[] { mRole.Take(item.Id, num) });
                Send(eEvent.S2CUpdatePanacea, new S2CUpdatePanacea { Data = new Panacea { ConfigId = link, Num = mRole.Panaceas[link] } });
            }
        }

        void RecycleEquipment(C2SRecycleEquipment req)
        {
            var tables = mServer.Tables;
            var pieces = mRole.Bag.Where(i => tables.ItemType(i.Id) == 4).Where(i =>
            {
                if (!string.IsNullOrEmpty(req.Gid)) return i.Gid == req.Gid;
                var cfg = tables.EquipmentOf(i.Id);
                return (mRole.RecycleSettings & (1 << cfg.GetProperty("Quality").GetInt32() | 1 << 5 + cfg.GetProperty("Rank").GetInt32())) != 0;
            }).ToList();
            if (pieces.Count == 0) return;
            var param = tables.Numbers("EquipmentRecycling");
            double gain = 0;
            foreach (var piece in pieces)
            {
                var cfg = tables.EquipmentOf(piece.Id);
                long rank = cfg.GetProperty("Rank").GetInt64();
                long level = JsonDocument.Parse(piece.ExtraData).RootElement.GetProperty("Level").GetInt64();
                gain += rank * level * param[0] + rank * cfg.GetProperty("Quality").GetInt64() * param[1];
                mRole.Bag.Remove(piece);
            }
            SendBag(pieces.Select(Removed));
            SendExp(mRole.LowestSoulRoot, gain);
        }

        void Xisui()
        {
            const int all = 62;
            long cost = mServer.Tables.Globals.GetProperty("XiSuiCost").GetInt64();
            if (mRole.SoulRoots == all || mRole.Count((long)eItem.Xisuidan) < cost)
            {
                Send(eEvent.S2CXisui, new S2CXisui { SoulRoots = mRole.SoulRoots });
                return;
            }
            int root = Enumerable.Range(1, 5).First(e => (mRole.SoulRoots & (1 << e)) == 0);
            mRole.SoulRoots |= 1 << root;
            SendBag(new[] { mRole.Take((long)eItem.Xisuidan, cost) });
            Send(eEvent.S2CXisui, new S2CXisui { SoulRoots = mRole.SoulRoots, NewSoulRoot = (byte)root });
            SendSkills(mRole.ActivateSkills(mServer.Tables));
        }
    }
}
