// A game server's plain stand-in: realm breakthrough, skills and the cave's 灵气. Fixed rules: every
// 10 seconds the cave gives each soul root selected in its settings 10 × CalcCaveAbsorbSpeed(level)
// 灵气 (Cave.cs; a new role's cave absorbs for its first root); a breakthrough with at least one selected
// root that has the State's ReikiCost always succeeds and spends that cost from each such root (and
// the State's PillNumber of 破境丹 when that setting is on); a skill is active at level 1 once its
// root is owned (gongfa) or the role's level reaches its NeedLevel (others); a skill upgrade spends
// its UpgradeCost of its element's 灵气.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using IxneNo.Core;
using PelbeRa;
using Skill = PelbeRa.Skill;

namespace GameServer
{
    public partial class Role
    {
        public const int UseItemSetting = 1 << 6;

        public int UpgradeSettings;
        public readonly Dictionary<long, Skill> Skills = new Dictionary<long, Skill>();

        public bool Owns(long element) => (SoulRoots & (1 << (int)element)) != 0;

        /// <summary>Activates the skills the role now qualifies for and returns them.</summary>
        public List<Skill> ActivateSkills(Tables tables)
        {
            var added = new List<Skill>();
            foreach (var kv in tables.Skills)
            {
                long type = kv.Value.GetProperty("Type").GetInt64();
                bool active = type == 1 ? Owns(kv.Value.GetProperty("Element").GetInt64()) : type > 1 && Level >= kv.Value.GetProperty("NeedLevel").GetInt64();
                if (active && !Skills.ContainsKey(kv.Key)) added.Add(Skills[kv.Key] = new Skill { ConfigId = kv.Key, Level = 1 });
            }
            return added;
        }

        public static SkillLevel SkillLevel(Tables tables, Skill skill)
        {
            var level = new SkillLevel();
            level.Init(LitJson.JsonMapper.ToObject<CyvoTra.Skill>(tables.Skills[skill.ConfigId].GetRawText()), skill.Level);
            return level;
        }
    }

    partial class Session
    {
        Timer mCaveTimer;

        void StartCave()
        {
            mCaveTimer?.Dispose();
            mCaveTimer = new Timer(_ => { lock (this) if (mRole != null) CaveTick(); }, null, 10000, 10000);
        }

        void SendSkills(IEnumerable<Skill> skills)
        {
            foreach (var skill in skills)
                Send(eEvent.S2CUpgradeSkill, new S2CUpgradeSkill { ConfigId = skill.ConfigId, Level = skill.Level, Exp = skill.Exp });
        }

        void UpgradeLevel(C2SUpgradeLevel req)
        {
            var tables = mServer.Tables;
            var state = tables.State(mRole.Level);
            if (tables.State(mRole.Level + 1).ValueKind == JsonValueKind.Undefined) return;
            long cost = state.GetProperty("ReikiCost").GetInt64();
            var roots = Enumerable.Range(1, 5).Where(r => (req.Settings & (1 << r)) != 0 && mRole.Exp[r] >= cost).ToList();
            if (roots.Count == 0) return;
            foreach (int r in roots) mRole.Exp[r] -= cost;
            long pills = state.GetProperty("PillNumber").GetInt64();
            if ((req.Settings & Role.UseItemSetting) != 0 && pills > 0 && mRole.Count((long)eItem.Pojingdan) >= pills)
                SendBag(new[] { mRole.Take((long)eItem.Pojingdan, pills) });
            mRole.Level++;
            Send(eEvent.S2CUpgradeLevel, new S2CUpgradeLevel { Result = 1, Level = mRole.Level, Exp = mRole.Exp });
            SendSkills(mRole.ActivateSkills(tables));
            SendTasks();
        }

        void UpgradeSkill(C2SUpgradeSkill req)
        {
            if (!mRole.Skills.TryGetValue(req.ConfigId, out var skill)) return;
            var level = Role.SkillLevel(mServer.Tables, skill);
            int element = (int)level.Cfg.Element;
            if (skill.Level >= level.Cfg.MaxLevel || mRole.Exp[element] < level.UpgradeCost) return;
            SendExp(element, -level.UpgradeCost);
            skill.Level++;
            SendSkills(new[] { skill });
        }
    }
}
