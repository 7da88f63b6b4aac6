// A game server's plain stand-in: mail, tasks, shop and ranking. Fixed rules: a new role gets a
// welcome mail with an attachment and a notice mail; reading a mail marks it 1 (read), or 2 (attachment
// unclaimed) when it has an attachment; claiming an attachment marks its mail 3 (claimed),
// claiming all takes every unclaimed attachment and deleting all removes every read mail with nothing
// left to claim. A task's progress is the
// role's level (the tables' tasks are REACH_LEVEL ones); it can be claimed once the level reaches
// its Num. A shop item's stock starts at its Exchange.Stock and is priced in lingshi (type 1) or
// prestige (type 2). The ranking lists the roles of the player's server whose level is in the
// bracket, by forest level (1), forge level (2), alchemy level (3), prestige (4) or, as the stand-in
// computes no fight power, realm level (5).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using IxneNo.Core;
using PelbeRa;
using MailItem = PelbeRa.MailItem;
using TaskItem = PelbeRa.TaskItem;
using ShopItem = PelbeRa.ShopItem;
using RankingItem = PelbeRa.RankingItem;

namespace GameServer
{
    public partial class Role
    {
        static readonly (int Low, int High)[] Brackets = { (10, 36), (37, 63), (64, 90), (91, 99) };

        public readonly List<MailItem> Mails = new List<MailItem>();
        public readonly HashSet<long> ClaimedTasks = new HashSet<long>();
        public readonly Dictionary<long, int> ShopRemain = new Dictionary<long, int>();
        public int ForestLevel;

        public void StartMails()
        {
            Mails.Add(new MailItem { Gid = "welcome", Sender = "系统", SendTime = Server.NowMs, Title = "欢迎来到修仙世界", Content = "道友初入仙途,略备薄礼,望早日得道。", Attachments = "300001:10,201:500" });
            Mails.Add(new MailItem { Gid = "notice", Sender = "系统", SendTime = Server.NowMs, Title = "开服公告", Content = "青云一区、青云二区已开放。" });
        }

        public bool InBracket(int bracket) => bracket >= 1 && bracket <= 4 && Level >= Brackets[bracket - 1].Low && Level <= Brackets[bracket - 1].High;

        public double RankValue(int type) => type switch
        {
            1 => ForestLevel, 2 => MakeLevels[1][0].Level, 3 => MakeLevels[2][0].Level, 4 => Count((long)eItem.ShengWang), _ => Level,
        };

        public RankingItem RankingItem(int type) => new RankingItem { Name = Name, Sex = (byte)Sex, Value1 = RankValue(type) };
    }

    public partial class Server
    {
        internal List<Role> RolesOn(int serverId)
        {
            lock (mLock) return mRoles.Values.Where(r => r.ServerId == serverId).ToList();
        }
    }

    partial class Session
    {
        void SendTasks()
        {
            var items = mServer.Tables.Tasks.Select(kv =>
            {
                long num = kv.Value.GetProperty("Num").GetInt64();
                int status = mRole.ClaimedTasks.Contains(kv.Key) ? 2 : mRole.Level >= num ? 1 : 0;
                return new TaskItem { ConfigId = kv.Key, Progress = mRole.Level, Status = status };
            }).ToList();
            Send(eEvent.S2CUpdateTasks, new S2CUpdateTasks { Items = items });
        }

        void GainTaskReward(C2SGainTaskReward req)
        {
            if (!mServer.Tables.Tasks.TryGetValue(req.ConfigId, out var task) || mRole.ClaimedTasks.Contains(req.ConfigId)
                || mRole.Level < task.GetProperty("Num").GetInt64()) return;
            mRole.ClaimedTasks.Add(req.ConfigId);
            SendBag(task.GetProperty("Rewards").EnumerateArray().SelectMany(r => Reward(r.GetString())).ToList());
            SendTasks();
        }

        /// <summary>Adds an "id:num" reward to the bag and returns the changed entries.</summary>
        List<BagItem> Reward(string reward)
        {
            var parts = Tables.ItemCount(reward);
            return mRole.Add(mServer.Tables, parts[0], parts[1]);
        }

        void SendShop(IEnumerable<long> ids)
        {
            var items = ids.Select(id => new ShopItem { ConfigId = id, Remain = mRole.ShopRemain.GetValueOrDefault(id, mServer.Tables.Exchanges[id].GetProperty("Stock").GetInt32()) }).ToList();
            // The client needs at least one entry; an id it does not know is skipped.
            if (items.Count == 0) items.Add(new ShopItem());
            Send(eEvent.S2CUpdateShopItems, new S2CUpdateShopItems { Items = items });
        }

        void BuyShopItem(C2SBuyShopItem req)
        {
            if (req.Num < 1 || !mServer.Tables.Exchanges.TryGetValue(req.ConfigId, out var row)) return;
            int remain = mRole.ShopRemain.GetValueOrDefault(req.ConfigId, row.GetProperty("Stock").GetInt32());
            long currency = row.GetProperty("Type").GetInt64() == 2 ? (long)eItem.ShengWang : (long)eItem.Lingshi;
            long price = row.GetProperty("Price").GetInt64() * req.Num;
            if (remain < req.Num || mRole.Count(currency) < price) return;
            mRole.ShopRemain[req.ConfigId] = remain - req.Num;
            var changed = new List<BagItem> { mRole.Take(currency, price) };
            changed.AddRange(mRole.Add(mServer.Tables, row.GetProperty("ItemID").GetInt64(), req.Num));
            SendBag(changed);
            Send(eEvent.S2CBuyShopItem, new S2CBuyShopItem());
            SendShop(new[] { req.ConfigId });
        }

        void Ranking(C2SRanking req)
        {
            var items = mServer.RolesOn(mRole.ServerId).Where(r => r.InBracket(req.Level)).OrderByDescending(r => r.RankValue(req.Type))
                .Take(10).Select(r => r.RankingItem(req.Type)).ToList();
            Send(eEvent.S2CRanking, new S2CRanking { Time = Server.NowMs, Level = req.Level, Type = req.Type, Items = items, MyRanking = mRole.RankingItem(req.Type) });
        }

        void OperateMail(C2SOperateMail req)
        {
            var mails = mRole.Mails.Where(m => req.Gid == null || m.Gid == req.Gid).ToList();
            if (req.Type == 3)
            {
                foreach (var mail in mails)
                    if (req.Gid != null || mail.Status == 3 || mail.Status == 1 && string.IsNullOrEmpty(mail.Attachments)) mRole.Mails.Remove(mail);
                Send(eEvent.S2CMailList, new S2CMailList { Type = 0, Items = mRole.Mails });
                return;
            }
            var changed = new List<MailItem>();
            var bag = new List<BagItem>();
            foreach (var mail in mails)
            {
                if (req.Type == 1 && mail.Status == 0) mail.Status = string.IsNullOrEmpty(mail.Attachments) ? 1 : 2;
                else if (req.Type == 2 && mail.Status != 3 && !string.IsNullOrEmpty(mail.Attachments))
                {
                    mail.Status = 3;
                    foreach (var reward in mail.Attachments.Split(',')) bag.AddRange(Reward(reward));
                }
                else continue;
                changed.Add(mail);
            }
            SendBag(bag);
            if (changed.Count > 0) Send(eEvent.S2CMailList, new S2CMailList { Type = 1, Items = changed });
        }
    }
}
