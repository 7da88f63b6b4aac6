/*
 * Scenes built from config. BaseScene fills its player and NPC group lists on creation and derives
 * the asset path from the nested Asset record. Each subclass overrides the display name and, where
 * needed, multiplayer, revive rules or table lookup. SetTable binds table-driven scenes to their
 * config row, and TableId reads that row's id.
 */
using System;

using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public abstract class BaseScene : DBObjectRuntime
    {
        public virtual string SceneName { get => ""; }
        public virtual bool SinglePlayer { get => true; }
        public virtual int ReliveTime { get => 0; }
        public virtual int ReliveCost { get => 0; }
        public virtual long TableId { get => 0; }

        public FastArray<EntityGroup> PlayerGroups { get; private set; }
        public FastArray<EntityGroup> NpcGroups { get; private set; }
        public virtual string AssetPath
        {
            get
            {
                var asset = GetVariable<DBObject>("Asset");
                if(asset != null)
                {
                    var path = asset.GetVariable<string>("Path");
                    if (!string.IsNullOrEmpty(path))
                    {
                        // Only one leading backslash is stripped, so "\Scene\A" becomes "Scene\A";
                        // a missing or empty path gives null.
                        if (path.IndexOf("\\") == 0)
                        {
                            return path.Substring(1);
                        }
                        return path;
                    }
                }
                return null;
            }
        }

        public BaseScene() : base()
        {
            PlayerGroups = new FastArray<EntityGroup>(1);
            NpcGroups = new FastArray<EntityGroup>(1);
        }
        public virtual void SetTable(long id)
        {
        }
        protected override void SuperCreate()
        {
            // Groups are filled at creation only, so a pooled scene keeps them.
            FillFastDBArray("PlayerGroups", PlayerGroups);
            FillFastDBArray("NpcGroups", NpcGroups);
        }
    }
    /// <summary>
    /// 洞府场景
    /// </summary>
    public class HomeScene : BaseScene
    {
        public override string SceneName { get => "洞府"; }
    }
    /// <summary>
    /// 助战场景
    /// </summary>
    public class CombatScene : BaseScene
    {
        public override string SceneName { get => "助战"; }
    }
    /// <summary>
    /// 时空塔
    /// </summary>
    public class TowerScene : BaseScene
    {
        public override string SceneName { get => "时空塔"; }
    }
    /// <summary>
    /// 妖兽山脉
    /// </summary>
    public class YaoShouSenLinScene : BaseScene
    {
        public override string SceneName { get => "妖兽山脉"; }
        /// <summary>
        /// Builds a fresh random path on every read, so two reads may return different scenes.
        /// </summary>
        public override string AssetPath { get => $"Scene/Scene-{GRandom.Range(2001, 2009)}"; }
    }
    /// <summary>
    /// 幻境
    /// </summary>
    public class HuanJingScene : BaseScene
    {
        /// <summary>
        /// This is 0 while Cfg is null, as it is before SetTable.
        /// </summary>
        public override long TableId { get => Cfg == null ? 0 : Cfg.Id; }
        public override string SceneName { get => "迷雾幻境"; }
        public CyvoTra.Huanjing Cfg { get; private set; }

        public override void SetTable(long id)
        {
            Cfg = Singleton<DBManager>.Instance.Tables.FindHuanjing(id);
        }
    }
    /// <summary>
    /// 次元
    /// </summary>
    public class CiyuanScene : BaseScene
    {
        public long OpenTime;
        public long CloseTime;
        public override long TableId { get => Cfg == null ? 0 : Cfg.Id; }
        public override string SceneName { get => "次元秘境"; }
        public override bool SinglePlayer { get => false; }
        /// <summary>
        /// Read from the shared globals table on each access and truncated to int.
        /// </summary>
        public override int ReliveCost { get => (int)(Singleton<DBManager>.Instance.Globals.ReviveCost); }
        public override int ReliveTime { get => 30; }
        /// <summary>
        /// Derived from the table id: TableId 1005 gives level 5, and with no Cfg TableId is 0,
        /// giving -1000.
        /// </summary>
        public int Level { get => (int)TableId - 1000; }
        public CyvoTra.Ciyuan Cfg { get; private set; }

        public override void SetTable(long id)
        {
            Cfg = Singleton<DBManager>.Instance.Tables.FindCiyuan(id);
        }
    }
}
