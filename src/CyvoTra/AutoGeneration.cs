/*
 * Row types for the configuration tables, plus a TableDB container that holds one list per table
 * and a global-values object. The row classes are Serializable and expose public fields so a
 * serializer can fill them. Rows are found by their Id through TableDB's Find methods. SkillLevel
 * keeps a Skill row and parses its formula strings as JSON, and RoleFightAttribute.ResetPlayer
 * takes a character's base stats from a State row. Name and Desc hold numbers, not text.
 */
using System;
using System.Collections.Generic;

namespace CyvoTra
{
	/// <summary>
	/// One row of the skill table, kept by SkillLevel as its Cfg. Type decides how the skill is
	/// classified, MaxLevel limits experience gain, and the three formula fields are text that
	/// SkillLevel.Init turns into GrowFormula objects with LitJson.
	/// </summary>
	[Serializable]
	public class Skill
	{
		/// <summary>
		/// Key matched by TableDB.FindSkill and returned by SkillLevel.ConfigId.
		/// </summary>
		public long Id;			//	技能ID						
		public long Name;		//	技能中文名
		public long Desc;		//	技能描述					
		/// <summary>
		/// Compared with the numeric values of ZenroNor.eSkillType by SkillLevel's IsWeapon,
		/// IsGongfa, IsZhanji, IsFaze and IsLingyu.
		/// </summary>
		public long Type;		//	类型							
		public long Element;	//	属性
		public long NeedLevel;	//	需求等级				
		public string Icon;		//	图标							
		public double SkillCD;	//	CD
		/// <summary>
		/// SkillLevel.AddExp only accepts experience while the level is above 0 and below this
		/// value, and CanUpdate returns false once the level reaches it.
		/// </summary>
		public long MaxLevel;	//	最大等级						
		/// <summary>
		/// JSON text for a GrowFormula. SkillLevel evaluates it at the current level to get the
		/// experience needed for the next level.
		/// </summary>
		public string UpgradeCost;
        /// <summary>
        /// Each entry is a separate JSON GrowFormula, and its position in the list becomes the
        /// index read by SkillLevel.GetAttribute. Reordering entries therefore changes which values
        /// Capacity, EleAtk and EleDef return.
        /// </summary>
        public List<string> GrowFormula;	//	属性成长公式
        public string CombatPowerGrowFormula;	//	战力成长公式
    }

	/// <summary>
	/// One row of the character growth table. ResetPlayer copies Health, Attack, Defense, HitRate,
	/// DodgeRate and SoulPower from it into a role's base attributes.
	/// </summary>
	[Serializable]
	public class State
	{
		/// <summary>
		/// Key for TableDB.FindState. The Level, Level1 and Level2 fields beside it are never
		/// searched.
		/// </summary>
		public long Id;					//	角色ID								
		public long Level;				//	等级								
		public long Level1;				//	等级								
		public long Level2;				//	等级								
		public long Name;				//	场景                                
		public double Attack;			//	攻击
		public double Defense;			//	防御								
		public double Health;			//	血量								
		public double HitRate;			//	命中								
		public double DodgeRate;		//	闪避
		public double SoulPower;		//	全抗性
		public double InitialProbability;	//	五行灵脉初始概率（总和应该等于1）
		public long PillNumber;			//	丹药，可烧制丹药个数
		public double LingenProbability;	//	灵根对灵气消耗增幅（负数为减免）
		public long ReikiCost;			//	靠近道具灵气需求
	}

	/// <summary>
	/// One row of the event table, looked up by its Id through TableDB.FindTask.
	/// </summary>
	[Serializable]
	public class Task
	{
		public long Id;			//	事件ID						
		public long Desc;		//	描述					
		public long Type;		//	类型					
		public long ConditionParameter;		//	事件条件参数						
		public long Condition;		//	事件条件						
		public long Num;		//	个数					
		public List<string> Rewards;		//	事件奖励						
	}

	/// <summary>
	/// One row of the exchange table. FindExchange matches the row's own Id, not ItemID.
	/// </summary>
	[Serializable]
	public class Exchange
    {
		public long Id;			//	物品ID
		public long Type;		//	类型
		public long ItemID;     //  物品ID
		public long Stock;		//	购买库存
		public long Price;		//	灵石价格
    }

    /// <summary>
    /// Holds every loaded table as a public list, together with the global values. Each Find method
    /// scans its list from index 0 and returns the first row whose Id equals the argument, or null
    /// if none does. A lookup therefore takes time in proportion to the list's length, and when two
    /// rows share an Id only the earlier one is ever returned.
    /// </summary>
    [Serializable]
    public class TableDB
    {
        /// <summary>
        /// Created with the object, so a freshly constructed TableDB already has an instance before
        /// any data is loaded.
        /// </summary>
        public TGlobal GlobalValues = new TGlobal();

        /// <summary>
        /// 词缀表
        /// </summary>
        public List<Ciyuan> Ciyuans = new List<Ciyuan>();
        public Ciyuan FindCiyuan(long id)
        {
            Ciyuan ciyuan = null;
            for (int i = 0; i < this.Ciyuans.Count; i++)
            {
                ciyuan = this.Ciyuans[i];
                // Id is read from each entry without a null check, so the list must not contain
                // null rows; the same holds for every Find method below.
                if (id == ciyuan.Id) return ciyuan;
            }
            return null;
        }
        public List<Drawing> Drawings = new List<Drawing>();///图纸表
        /// <summary>
        /// The list starts empty, so this returns null until rows have been added or deserialized.
        /// </summary>
        public Drawing FindDrawing(long id)
        {
            Drawing drawing = null;
            for (int i = 0; i < this.Drawings.Count; i++)
            {
                drawing = this.Drawings[i];
                if (id == drawing.Id) return drawing;
            }
            return null;
        }
        public List<DrawingLv> DrawingLvs = new List<DrawingLv>();//图纸品质表
        public DrawingLv FindDrawingLv(long id)
        {
            DrawingLv drawingLv = null;
            for (int i = 0; i < this.DrawingLvs.Count; i++)
            {
                drawingLv = this.DrawingLvs[i];
                if (id == drawingLv.Id) return drawingLv;
            }
            return null;
        }
        public List<Equipment> Equipments = new List<Equipment>();//装备表
        public Equipment FindEquipment(long id)
        {
            Equipment equipment = null;
            for (int i = 0; i < this.Equipments.Count; i++)
            {
                equipment = this.Equipments[i];
                if (id == equipment.Id) return equipment;
            }
            return null;
        }
        public List<EquipmentRank> EquipmentRanks = new List<EquipmentRank>();	//装备品质表
        public EquipmentRank FindEquipmentRank(long id)
        {
            EquipmentRank ranks = null;
            for (int i = 0; i < this.EquipmentRanks.Count; i++)
            {
                ranks = this.EquipmentRanks[i];
                if (id == ranks.Id) return ranks;
            }
            return null;
        }
        public List<Huanjing> Huanjings = new List<Huanjing>();//环境表
        public Huanjing FindHuanjing(long id)
        {
            Huanjing huanjing = null;
            for (int i = 0; i < this.Huanjings.Count; i++)
            {
                huanjing = this.Huanjings[i];
                if (id == huanjing.Id) return huanjing;
            }
            return null;
        }
        public List<Item> Items = new List<Item>();//物品表
        public Item FindItem(long id)
        {
            Item item = null;
            for (int i = 0; i < this.Items.Count; i++)
            {
                item = this.Items[i];
                if (id == item.Id) return item;
            }
            return null;
        }
        public List<Language> Languages = new List<Language>();//语言表
        public Language FindLanguage(long id)
        {
            Language language = null;
            for (int i = 0; i < this.Languages.Count; i++)
            {
                language = this.Languages[i];
                if (id == language.Id) return language;
            }
            return null;
        }
        public List<Map> Maps = new List<Map>();//地图表
        public Map FindMap(long id)
        {
            Map map = null;
            for (int i = 0; i < this.Maps.Count; i++)
            {
                map = this.Maps[i];
                if (id == map.Id) return map;
            }
            return null;
        }
        public List<Monster> Monsters = new List<Monster>();      //怪物表
        /// <summary>
        /// ResetYaoShouSenlinMonster calls this with an attribute-template id and leaves the role
        /// unchanged when it returns null.
        /// </summary>
        public Monster FindMonster(long id)
        {
            Monster monster = null;
            for (int i = 0; i < this.Monsters.Count; i++)
            {
                monster = this.Monsters[i];
                if (id == monster.Id) return monster;
            }
            return null;
        }
        public List<Panacea> Panaceas = new List<Panacea>();		//仙藥表
        public Panacea FindPanacea(long id)
        {
            Panacea panacea = null;
            for (int i = 0; i < this.Panaceas.Count; i++)
            {
                panacea = this.Panaceas[i];
                if (id == panacea.Id) return panacea;
            }
            return null;
        }
        public List<Puppet> Puppets = new List<Puppet>();		//傀儡表
        public Puppet FindPuppet(long id)
        {
            Puppet puppet = null;
            for (int i = 0; i < this.Puppets.Count; i++)
            {
                puppet = this.Puppets[i];
                if (id == puppet.Id) return puppet;
            }
            return null;
        }
        public List<RankingReward> RankingRewards = new List<RankingReward>();//排行榜奖励表
        public RankingReward FindRankingReward(long id)
        {
            RankingReward ranking = null;
            for (int i = 0; i < this.RankingRewards.Count; i++)
            {
                ranking = this.RankingRewards[i];
                if (id == ranking.Id) return ranking;
            }
            return null;
        }
        public List<Skill> Skills = new List<Skill>();//技能表
        /// <summary>
        /// SkillLevel.Init(long, int) uses the result without checking it, so any id passed there
        /// must exist in this list.
        /// </summary>
        public Skill FindSkill(long id)
        {
            Skill skill = null;
            for (int i = 0; i < this.Skills.Count; i++)
            {
                skill = this.Skills[i];
                if (id == skill.Id) return skill;
            }
            return null;
        }
        public List<State> States = new List<State>();//角色属性成长表
        /// <summary>
        /// Returns a whole growth row, whose fields ResetPlayer copies into a role's base
        /// attributes.
        /// </summary>
        public State FindState(long id)
        {
            State state = null;
            for (int i = 0; i < this.States.Count; i++)
            {
                state = this.States[i];
                if (id == state.Id) return state;
            }
            return null;
        }
        public List<Task> Tasks = new List<Task>();//事件表
        public Task FindTask(long id)
        {
            Task task = null;
            for (int i = 0; i < this.Tasks.Count; i++)
            {
                task = this.Tasks[i];
                if (id == task.Id) return task;
            }
            return null;
        }
        public List<Exchange> Exchanges = new List<Exchange>();//社交仓库表
        public Exchange FindExchange(long id)
        {
            Exchange exchange = null;
            for (int i = 0; i < this.Exchanges.Count; i++)
            {
                exchange = this.Exchanges[i];
                if (id == exchange.Id) return exchange;
            }
            return null;
        }
	}
}
