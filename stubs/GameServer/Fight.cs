// A game server's plain stand-in: the tower and the fights the client replays. Fixed rules: a
// ticket holds *Setting[0] entries a day, recovers one every *Setting[1] minutes and can be bought
// *Setting[3] times a day for *Setting[2] lingshi; a tower buff costs its TimeTowerBuff<n>Cost
// lingshi and is only shown as active. A fight puts the player's hero (1000 health) against a wave
// of monsters (100 health, RoleDB "101"); once a second the hero hits the first living monster
// for 50 and that monster hits back for 10; each monster killed gives 50 灵气 of the lowest soul
// root, and when the wave is gone the fight's end is played (the tower sends the player home).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IxneNo.Core;
using PelbeRa;
using Vector3 = PelbeRa.Vector3;

namespace GameServer
{
    public partial class Role
    {
        public readonly Dictionary<string, Ticket> Tickets = new Dictionary<string, Ticket>();
        public int TowerSettings;
        public int TowerBuffs;
        public int Fights;
    }

    /// <summary>One fight: the scene it runs in, the roles in it and what its end does.</summary>
    class Fight
    {
        public string SceneId;
        public string Kind;
        public S2CRoleEnterScene Hero;
        public List<S2CRoleEnterScene> Foes = new List<S2CRoleEnterScene>();
        public Action End;
        public Action HeroDied;
        public double HitBack = Session.HitBack;
        public bool Over;
    }

    partial class Session
    {
        internal const int HitDamage = 50, HitBack = 10, KillExp = 50;

        Fight mFight;
        Timer mFightTimer;

        int[] Setting(string name) => mServer.Tables.Numbers(name).Select(v => (int)v).ToArray();

        /// <summary>The role's ticket of a mode, reset each day and recovered over time.</summary>
        Ticket Ticket(string setting)
        {
            var s = Setting(setting);
            long now = Server.NowMs, day = 86400000, zone = 8 * 3600000, interval = s[1] * 60000L;
            if (!mRole.Tickets.TryGetValue(setting, out var t) || (t.LastResetTime + zone) / day != (now + zone) / day)
                mRole.Tickets[setting] = t = new Ticket { Remain = s[0], LastResetTime = now, LastRecoverTime = now };
            while (t.Remain < s[0] && interval > 0 && now - t.LastRecoverTime >= interval)
            {
                t.Remain++;
                t.LastRecoverTime += interval;
            }
            if (t.Remain >= s[0]) t.LastRecoverTime = now;
            return t;
        }

        /// <summary>Buys one entry of a mode's ticket; false when the daily purchases or the lingshi run out.</summary>
        bool BuyTicket(string setting)
        {
            var s = Setting(setting);
            var t = Ticket(setting);
            if (t.BuyCount >= s[3] || mRole.Count((long)eItem.Lingshi) < s[2]) return false;
            t.BuyCount++;
            t.Remain++;
            SendBag(new[] { mRole.Take((long)eItem.Lingshi, s[2]) });
            return true;
        }

        double SceneTime => (Server.NowMs - mSceneStart) / 1000.0;

        S2CTowerInfo TowerInfo() => new S2CTowerInfo { Ticket = Ticket("TiemTowerSetting"), Settings = mRole.TowerSettings };

        void EnterTower()
        {
            var ticket = Ticket("TiemTowerSetting");
            if (ticket.Remain < 1) return;
            ticket.Remain--;
            Send(eEvent.S2CTowerInfo, TowerInfo());
            mRole.TowerBuffs = 0;
            StartFight("tower", "ZenroNor.TowerScene", 0, 3, () => ChangeToHome());
        }

        void ActiveTowerBuff(C2SActiveTowerBuff req)
        {
            if (req.Index < 1 || req.Index > 3 || (mRole.TowerBuffs & (1 << req.Index)) != 0) return;
            long cost = mServer.Tables.Globals.GetProperty("TimeTowerBuff" + req.Index + "Cost").GetInt64();
            if (mRole.Count((long)eItem.Lingshi) < cost) return;
            mRole.TowerBuffs |= 1 << req.Index;
            SendBag(new[] { mRole.Take((long)eItem.Lingshi, cost) });
            Send(eEvent.S2CTowerBuffs, new S2CTowerBuffs { States = mRole.TowerBuffs });
        }

        /// <summary>Sends the player to a new scene of that type where a wave of monsters waits.</summary>
        void StartFight(string kind, string sceneType, long tableId, int monsters, Action end)
        {
            StopFight();
            var sceneId = kind + "-" + mRole.Gid + "-" + ++mRole.Fights;
            mFight = new Fight { SceneId = sceneId, Kind = kind, End = end };
            mFight.Hero = new S2CRoleEnterScene
            {
                Player = new PlayerInfo { Gid = mRole.Gid, Name = mRole.Name, Sex = mRole.Sex }, SceneId = sceneId, RoleId = mRole.Gid, ConfigId = "1",
                Position = new Vector3(), Health = 1000, MaxHealth = 1000, MoveSpeed = 3, SoulRoots = mRole.SoulRoots,
            };
            mFight.Foes = Wave(sceneId, monsters, "101", 1, 100, 0);
            mSceneStart = Server.NowMs;
            Send(eEvent.S2CChangeScene, new S2CChangeScene { SceneId = sceneId, ConfigId = mServer.Tables.SceneOf(sceneType), TableId = tableId });
        }

        /// <summary>A wave of monsters of one RoleDB config; wave numbers keep their RoleIds apart.</summary>
        static List<S2CRoleEnterScene> Wave(string sceneId, int count, string configId, int monsterType, double health, int wave) =>
            Enumerable.Range(0, count).Select(i => new S2CRoleEnterScene
            {
                SceneId = sceneId, RoleId = sceneId + "-w" + wave + "-m" + i, ConfigId = configId, Position = new Vector3 { x = 3 + 1.5f * i, z = 2 },
                Rotation = 180, Health = health, MaxHealth = health, MoveSpeed = 2, SoulRoots = 1 << (i % 5 + 1), MonsterType = monsterType,
            }).ToList();

        /// <summary>The client has loaded the fight's scene: the roles enter and the fight starts.</summary>
        void FightReady()
        {
            var roles = new List<S2CRoleEnterScene> { mFight.Hero };
            roles.AddRange(mFight.Foes);
            Send(eEvent.S2CSceneReady, new S2CSceneReady { SceneId = mFight.SceneId, SceneTime = SceneTime, StartCombatTime = SceneTime, Roles = roles });
            mFightTimer = new Timer(_ => { lock (this) FightTick(); }, null, 1000, 1000);
        }

        void Hit(S2CRoleEnterScene attacker, S2CRoleEnterScene defender, double damage)
        {
            Send(eEvent.S2CRoleUseSkill, new S2CRoleUseSkill { RoleId = attacker.RoleId, TargetId = defender.RoleId, UseTime = SceneTime, SkillId = 1001, Position = attacker.Position });
            defender.Health = Math.Max(0, defender.Health - damage);
            Send(eEvent.S2CSkillHitResult, new S2CSkillHitResult { Hit = true, Attacker = attacker.RoleId, Defender = defender.RoleId, ResultValue = damage, HitTime = SceneTime, Formula = 1 });
            Send(eEvent.S2CUpdateRoleHealth, new S2CUpdateRoleHealth { RoleId = defender.RoleId, Health = defender.Health, MaxHealth = defender.MaxHealth });
            if (defender.Health > 0) return;
            Send(eEvent.S2CRoleDie, new S2CRoleDie { RoleId = defender.RoleId, Killer = attacker.RoleId, DeadTime = SceneTime });
            if (defender != mFight.Hero) return;
            if (mFight.HeroDied != null) mFight.HeroDied();
            else
            {
                mFight.Over = true;
                mFightTimer?.Dispose();
            }
        }

        void FightTick()
        {
            if (mFight == null || mFight.Over || mFight.Hero.Health <= 0) return;
            var foe = mFight.Foes.FirstOrDefault(f => f.Health > 0);
            if (foe == null)
            {
                mFight.Over = true;
                mFightTimer?.Dispose();
                mFight.End();
                return;
            }
            Hit(mFight.Hero, foe, HitDamage);
            if (foe.Health > 0) Hit(foe, mFight.Hero, mFight.HitBack);
            else SendExp(mRole.LowestSoulRoot, KillExp);
        }

        void StopFight()
        {
            mServer.SetCiyuan(this, 0);
            mReliveTimer?.Dispose();
            mFightTimer?.Dispose();
            mFightTimer = null;
            mFight = null;
        }
    }
}
