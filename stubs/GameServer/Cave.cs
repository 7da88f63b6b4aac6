// A game server's plain stand-in: the cave and collecting lingshi. Fixed rules: upgrading the cave
// always succeeds and costs CalcCaveUpgradeCost(level) lingshi; a collect gives 100 lingshi, at
// most CollectionTimes a day and one a minute; the ad collect (type 2) first hands out an order and
// pays when the client returns it after the video; at login the cave's 灵气 for the whole 10-second
// periods the player was away is paid as the offline reward, and the login reply carries it.
using System;
using System.Linq;
using IxneNo.Core;
using PelbeRa;

namespace GameServer
{
    public partial class Role
    {
        public const long CollectGain = 100;

        public int CollectCount;
        public long CollectDay;
        public double LastCollectTime;
        public string AdOrder;
        public long LastSeen;
    }

    partial class Session
    {
        double CaveGain()
        {
            var produced = mServer.Tables.Numbers("HomeProduced");
            return 10 * (mRole.CaveLevel * produced[0] + produced[1]);
        }

        void CaveTick()
        {
            double gain = CaveGain();
            for (int root = 1; root <= 5; root++)
                if ((mRole.CaveSettings & (1 << root)) != 0) SendExp(root, gain);
        }

        /// <summary>Adds the offline reward to the role's 灵气 and returns its message, or null when there is none.</summary>
        S2COfflineReward OfflineReward()
        {
            long periods = mRole.LastSeen > 0 ? (Server.NowMs - mRole.LastSeen) / 10000 : 0;
            int roots = Enumerable.Range(1, 5).Count(r => (mRole.CaveSettings & (1 << r)) != 0);
            if (periods < 1 || roots == 0) return null;
            double gain = periods * CaveGain();
            for (int root = 1; root <= 5; root++)
                if ((mRole.CaveSettings & (1 << root)) != 0) mRole.Exp[root] += gain;
            return new S2COfflineReward { Time = (Server.NowMs - mRole.LastSeen) / 1000.0, Exp = gain * roots };
        }

        void UpgradeCave()
        {
            var cost = mServer.Tables.Numbers("HomeUpgradeCost");
            long price = (long)Math.Min(cost[0] * Math.Ceiling(mRole.CaveLevel / cost[1]), cost[2]);
            if (mRole.Count((long)eItem.Lingshi) < price) return;
            SendBag(new[] { mRole.Take((long)eItem.Lingshi, price) });
            mRole.CaveLevel++;
            Send(eEvent.S2CUpgradeCave, new S2CUpgradeCave { Level = mRole.CaveLevel, Result = 1 });
        }

        S2CCollectLSInfo CollectInfo()
        {
            long day = (Server.NowMs + 8 * 3600000) / 86400000;
            if (mRole.CollectDay != day)
            {
                mRole.CollectDay = day;
                mRole.CollectCount = 0;
            }
            return new S2CCollectLSInfo { CollectCount = mRole.CollectCount, LastCollectTime = mRole.LastCollectTime, LastRecoverTime = Server.NowMs };
        }

        void CollectLS(C2SCollectLS req)
        {
            int limit = mServer.Tables.Globals.GetProperty("CollectionTimes").GetInt32();
            bool paid = req.Type == 2 && req.Status == 2;
            if (paid && (req.Order == null || req.Order != mRole.AdOrder)) return;
            if (!paid && (CollectInfo().CollectCount >= limit || Server.NowMs - mRole.LastCollectTime < 60000)) return;
            if (req.Type == 2 && !paid)
            {
                mRole.AdOrder = Guid.NewGuid().ToString("N");
                Send(eEvent.S2CCollectLS, new S2CCollectLS { Type = 2, Status = 1, Order = mRole.AdOrder });
                return;
            }
            mRole.AdOrder = null;
            mRole.CollectCount++;
            mRole.LastCollectTime = Server.NowMs;
            SendBag(mRole.Add(mServer.Tables, (long)eItem.Lingshi, Role.CollectGain));
            Send(eEvent.S2CCollectLS, new S2CCollectLS { Type = req.Type, Status = 2, Order = req.Order });
            Send(eEvent.S2CCollectLSInfo, CollectInfo());
        }
    }
}
