// A game server's plain stand-in: the three Lilian modes, fought as in Fight.cs. Fixed rules:
// YaoShouSenLin stage N is a wave of two monsters that hit back for 300 × N, clearing it gives the
// Drop3 of the Map row of the role's level and opens stage N + 1; a sweep spends a ticket and gives
// the same drop. Huanjing spends a ticket for a boss (RoleDB "102", 200 health) of the selected
// state and difficulty; the player always did all its damage, and claims the Huanjing row's Drop,
// doubled for its DoublePrice in lingshi. A Ciyuan realm opens at the start of each day (UTC+8) for
// its StayTime minutes and admits the realm tiers in its States; entering spends a ticket for a
// boss of 300 health that hits back for 400; a dead player relives after 30 seconds, or at once
// for ReviveCost lingshi; killing the boss gives Drop1 and Drop3. Each player fights alone in their
// own scene, so C2SAttackPlayer finds nobody else and is ignored.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using IxneNo.Core;
using PelbeRa;

namespace GameServer
{
    public partial class Role
    {
        public int ForestCur = 1;
        public int HuanjingState = 1;
        public int HuanjingDifficulty;
        public readonly int[] HuanjingCleared = new int[3];
    }

    partial class Session
    {
        S2CHuanjingResult mHuanjingResult;
        Timer mReliveTimer;

        S2CYaoShouSenLinInfo ForestInfo() => new S2CYaoShouSenLinInfo { CurLevel = mRole.ForestCur, RecordLevel = mRole.ForestLevel, Ticket = Ticket("MonsterForestSetting") };

        S2CHuanjingInfo HuanjingInfo() => new S2CHuanjingInfo
        {
            SelectedState = mRole.HuanjingState, SelectedDifficulty = mRole.HuanjingDifficulty, States = mRole.HuanjingCleared, Ticket = Ticket("HuangJingSetting"),
        };

        List<string> ForestDrop() => mServer.Tables.Maps.TryGetValue(1000 + mRole.Level, out var map)
            ? map.GetProperty("Drop3").EnumerateArray().Select(d => d.GetString()).ToList() : new List<string>();

        List<string> Drops(JsonElement row, params string[] names) => names.SelectMany(n => row.GetProperty(n).EnumerateArray().Select(d => d.GetString())).ToList();

        void Give(IEnumerable<string> rewards, int times = 1) => SendBag(rewards.SelectMany(r => Enumerable.Repeat(r, times)).SelectMany(Reward).ToList());

        void EnterForest()
        {
            StartFight("forest", "ZenroNor.YaoShouSenLinScene", 0, 2, ForestCleared);
            mFight.HitBack = 300 * mRole.ForestCur;
        }

        void ForestCleared()
        {
            var rewards = ForestDrop();
            Give(rewards);
            mRole.ForestLevel = System.Math.Max(mRole.ForestLevel, mRole.ForestCur);
            mRole.ForestCur++;
            Send(eEvent.S2CYaoShouChallengeResult, new S2CYaoShouChallengeResult { Level = mRole.ForestCur, Rewards = rewards });
        }

        /// <summary>The next stage's wave enters the scene the player is in.</summary>
        void NextForestLevel()
        {
            if (mFight == null || mFight.Kind != "forest" || mFight.Hero.Health <= 0) return;
            Send(eEvent.S2CYaoShouSenLinInfo, ForestInfo());
            mFight.Over = false;
            mFight.HitBack = 300 * mRole.ForestCur;
            mFight.Foes = Wave(mFight.SceneId, 2, "101", 1, 100, mRole.ForestCur);
            foreach (var foe in mFight.Foes) Send(eEvent.S2CRoleEnterScene, foe);
            mFightTimer = new Timer(_ => { lock (this) FightTick(); }, null, 1000, 1000);
        }

        void Saodang()
        {
            var ticket = Ticket("MonsterForestSetting");
            var rewards = ForestDrop();
            if (ticket.Remain < 1 || rewards.Count == 0) return;
            ticket.Remain--;
            Give(rewards);
            Send(eEvent.S2CSaodangYaoShouSenLin, new S2CSaodangYaoShouSenLin { Rewards = rewards });
            Send(eEvent.S2CYaoShouSenLinInfo, ForestInfo());
        }

        void EnterHuanjing()
        {
            var ticket = Ticket("HuangJingSetting");
            long id = (mRole.HuanjingDifficulty + 1) * 1000 + mRole.HuanjingState;
            if (ticket.Remain < 1 || !mServer.Tables.Huanjings.TryGetValue(id, out var row)) return;
            ticket.Remain--;
            Send(eEvent.S2CHuanjingInfo, HuanjingInfo());
            int difficulty = mRole.HuanjingDifficulty, state = mRole.HuanjingState;
            StartFight("huanjing", "ZenroNor.HuanJingScene", id, 0, () =>
            {
                mRole.HuanjingCleared[difficulty] |= 1 << state;
                mHuanjingResult = new S2CHuanjingResult { DoubleCost = row.GetProperty("DoublePrice").GetInt32(), Percent = 1, Rewards = Drops(row, "Drop") };
                Send(eEvent.S2CHuanjingResult, mHuanjingResult);
            });
            mFight.Foes = Wave(mFight.SceneId, 1, "102", 2, 200, 0);
        }

        void GainHuanjingRewards(C2SGainHuanjingRewards req)
        {
            var result = mHuanjingResult;
            if (result == null || req.Type == 2 && mRole.Count((long)eItem.Lingshi) < result.DoubleCost) return;
            mHuanjingResult = null;
            if (req.Type == 2) SendBag(new[] { mRole.Take((long)eItem.Lingshi, result.DoubleCost) });
            Give(result.Rewards, req.Type == 2 ? 2 : 1);
            Send(eEvent.S2CGainHuanjingRewards, new S2CGainHuanjingRewards { Type = req.Type });
        }

        /// <summary>The open and close times of a realm today, from its StayTime.</summary>
        S2CCiyuanInfo CiyuanInfo(long configId)
        {
            const long day = 86400000, zone = 8 * 3600000;
            long open = (Server.NowMs + zone) / day * day - zone;
            long stay = mServer.Tables.Ciyuans.TryGetValue(configId, out var row) ? (long)(row.GetProperty("StayTime").GetDouble() * 60000) : 0;
            return new S2CCiyuanInfo
            {
                ConfigId = configId, OpenTime = open, CloseTime = open + stay, Ticket = Ticket("CiYuanSetting"),
                PlayerCount = mServer.InCiyuan(configId),
            };
        }

        void EnterCiyuan(C2SEnterCiyuan req)
        {
            var info = CiyuanInfo(req.ConfigId);
            var ticket = info.Ticket;
            var row = mServer.Tables.Ciyuans.GetValueOrDefault(req.ConfigId);
            long tier = mServer.Tables.State(mRole.Level).GetProperty("Level1").GetInt64();
            if (ticket.Remain < 1 || Server.NowMs >= info.CloseTime || row.ValueKind != JsonValueKind.Object
                || !row.GetProperty("States").EnumerateArray().Any(s => s.GetInt64() == tier)) return;
            ticket.Remain--;
            StartFight("ciyuan", "ZenroNor.CiyuanScene", req.ConfigId, 0, () => Send(eEvent.S2CCiyuanResult, new S2CCiyuanResult
            {
                Level = (int)(req.ConfigId - 1000), Killer = mRole.Name, Rewards = Drops(row, "Drop1", "Drop3"),
            }));
            mServer.SetCiyuan(this, req.ConfigId);
            mFight.HitBack = 400;
            mFight.Foes = Wave(mFight.SceneId, 1, "102", 2, 300, 0);
            mFight.HeroDied = () => mReliveTimer = new Timer(_ => { lock (this) Relive(); }, null, 30000, Timeout.Infinite);
        }

        void ReliveNow()
        {
            long cost = mServer.Tables.Globals.GetProperty("ReviveCost").GetInt64();
            if (mFight == null || mFight.Hero.Health > 0 || mRole.Count((long)eItem.Lingshi) < cost) return;
            SendBag(new[] { mRole.Take((long)eItem.Lingshi, cost) });
            Relive();
        }

        void Relive()
        {
            mReliveTimer?.Dispose();
            if (mFight == null || mFight.Hero.Health > 0) return;
            mFight.Hero.Health = mFight.Hero.MaxHealth;
            Send(eEvent.S2CRoleRelive, new S2CRoleRelive { RoleId = mFight.Hero.RoleId, Health = mFight.Hero.Health, MaxHealth = mFight.Hero.MaxHealth });
        }
    }

    public partial class Server
    {
        readonly Dictionary<Session, long> mCiyuanPlayers = new Dictionary<Session, long>();

        internal void SetCiyuan(Session session, long configId)
        {
            lock (mCiyuanPlayers)
                if (configId > 0) mCiyuanPlayers[session] = configId;
                else mCiyuanPlayers.Remove(session);
        }

        internal int InCiyuan(long configId)
        {
            lock (mCiyuanPlayers) return mCiyuanPlayers.Values.Count(c => c == configId);
        }
    }
}
