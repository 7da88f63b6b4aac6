/*
 * Declares plain data records: each class is a set of public fields with no constructors or
 * methods, marked [Serializable] so serializers that honor that attribute can write and read every
 * field. Most records carry an Int64 Id, and several fields that look like names or descriptions,
 * such as Drawing.Name and Item.Name, are Int64 rather than text. Nothing is initialized, so
 * numeric fields start at zero and every List or String field stays null until a serializer or
 * caller fills it.
 */
using System;
using System.Collections.Generic;

namespace CyvoTra
{
	/// <summary>
	/// Combat stats here are single Double values, while Monster keeps stats as lists; Drop1, Drop2
	/// and Drop3 are lists of strings that this class never parses.
	/// </summary>
	[Serializable]
	public class Ciyuan
	{
        public Int64 Id;
		public List<Int64> States;
		public List<String> Drop1;
		public List<String> Drop2;
		public Double Exp;
		/// <summary>
		/// Drop2Coefficient is a separate list from Drop2, and nothing here keeps their lengths
		/// equal, so code pairing them by index must check both counts.
		/// </summary>
		public List<Double> Drop2Coefficient;
        public Double Health;
        public Double Attack;
        public Double Defense;
        public Double HitRate;
        public Double DodgeRate;
		public Double ElmAtk;
		public Double ElmDef;
		public Double RefreshRate;
		public Double StayTime;
		public Int64 LineNum;
		public Double Probability;
		public List<String> Drop3;
	}

	/// <summary>
	/// Outputs are spread over exactly five fixed fields, Product1 to Product5, rather than one
	/// list, so adding another output means adding a field.
	/// </summary>
	[Serializable]
	public class Drawing
	{
        public Int64 Id;
        public Int64 Name;
        public Int64 Type;
        public Int64 Page;
        public Int64 Rank;
		public List<String> Materials;
		public List<String> Product1;
		public List<String> Product2;
		public List<String> Product3;
		public List<String> Product4;
		public List<String> Product5;
        public Int64 Level;
	}

	[Serializable]
	public class DrawingLv
	{
        public Int64 Id;
        public Int64 Type;
        public Int64 Rank;
		/// <summary>
		/// Exp, Times and PofProficiency are independent lists; nothing ties their lengths
		/// together.
		/// </summary>
		public List<Int64> Exp;
		public List<Int64> Times;
		public List<Double> PofProficiency;
	}

	[Serializable]
	public class Equipment
	{
        public Int64 Id;
        public Int64 Type;
        public Int64 Quality;
        public Int64 Rank;
        /// <summary>
        /// Equipment holds one Double per attribute kind, while EquipmentRank keeps ForgeAttributes
        /// and DropAttributes as lists beside Weights.
        /// </summary>
        public Double ForgeAttribute;
        public Double DropAttribute;
        public Int64 MaxLevelQH;
        public Int64 MaxLevelZL;
	}

	[Serializable]
	public class EquipmentRank
	{
        public Int64 Id;
        public Int64 Quality;
        public List<Double> ForgeAttributes;
		public List<Double> DropAttributes;
		public List<Int64> Weights;
        public Int64 SlotNum;
	}

	[Serializable]
	public class TGlobal
	{
		public List<Double> MapMonsterExperience;
		public List<Double> MapBossExperience;	//title：击败Boss
		public List<Double> HitRate;
		public List<Double> HomeProduced;
        public List<Int64> HomeUpgradeCost;
		public List<Double> EquipmentUpgrade;
        public Int64 EquipmentUpgradeCost;
        public List<Int64> LianqiExperience;
        public List<Int64> LiandanExperience;
		public List<Double> XiSui;
        public Int64 XiSuiCost;
        public Int64 TimeTowerTimes;
        public List<Double> ZhuLingAddition;
		public List<Double> ZhuLingCost;
		public Int64 CiYuanNum;
        public Int64 ReviveCost;
        public List<Double> TimeTowerBuff1;
        public Int64 TimeTowerBuff1Cost;
        public Double TimeTowerBuff2;
        public Int64 TimeTowerBuff2Cost;
        public Int64 SkillProficiency;
        public Double TimeTowerBuff3;
		public Int64 TimeTowerBuff3Cost;
        public Double MonsterForestBuff1;
        public Double MonsterForestBuff2;
        public Int64 Collection;
        public Int64 AdvancedCollection;
        public Int64 CollectionTimes;
        public Int64 Prestige;
        public Int64 LeaderboardNum;
        public Int64 MonsterForestLeaderboard1;
		public Int64 LianqiLeaderboard1;
		public Int64 LiandanLeaderboard1;
		public Int64 PrestigeLeaderboard1;
        public List<Double> SaodangExperience;
        public List<Int64> SaodangEquipmentNum;
        public Int64 HomeProducedGap;
        public List<Int64> SaodangsStuffNum;
        public List<Double> EquipmentUpgradeProbability;
        public Double PenalizeProbability;
        public List<Double> EquipmentRecycling;
        public List<Double> CombatPower1;
		public List<String> TechnicalSkill;
		public List<Double> EquipmentScore;
		public Int64 KillLimit;
		public Double BossSkill;
		public Double CombatPowerLeaderboard1;
        public List<Int64> MapPassStuffNum;
        public List<Int64> MapPassEquipmentNum;
        public List<Int64> MapPassStoneNum;
        public List<Int64> SaodangsStoneNum;
        public List<Int64> MonsterForestSetting;
        public List<Int64> HuangJingSetting;
        public List<Int64> CiYuanSetting;
        public List<Int64> TiemTowerSetting;
        public List<Double> TimeTowerProduced;
        public Int64 TimeTowerProducedGap;
	}

	[Serializable]
	public class Huanjing
	{
        public Int64 Id;
		public List<String> Drop;
        public Double Health;
        public Double Attack;
        public Double Defense;
        public Double HitRate;
        public Double DodgeRate;
		public Double ElmAtk;
		public Double ElmDef;
        public Int64 ElmNum;
        public Int64 DoublePrice;
        public Double Exp;
	}

	[Serializable]
	public class Item
	{
        public Int64 Id;
        public Int64 Sort;
        public Int64 NameLv;
        public String DescribeLv;
        public Int64 Quality;
        public Int64 Name;
        public Int64 Type;
        /// <summary>
        /// Icon and UiEffect are strings, while Name and Describe are Int64, and DescribeLv is a
        /// string beside the Int64 NameLv.
        /// </summary>
        public String Icon;
        public Int64 LinkId;
        public Int64 Describe;
        public String UiEffect;
	}

	[Serializable]
	public class Language
	{
        public Int64 Id;
        public String Chs;
	}

	[Serializable]
	public class Map
	{
        public Int64 Id;
        public Int64 StateLevel;
        public String SceneId;
		public List<String> Drop3;
		public List<Int64> MonsterEleNum1;
		public List<Int64> MonsterEleNum2;
		/// <summary>
		/// Drop2 here is a list of Int64, whereas Ciyuan.Drop2 is a list of strings, so code
		/// written for one will not accept the other unchanged.
		/// </summary>
		public List<Int64> Drop2;
	}

	[Serializable]
	public class Monster
	{
        public Int64 Id;
		/// <summary>
		/// Every stat is a list of Double rather than a single value as in Ciyuan and Huanjing;
		/// nothing in this class selects which entry applies.
		/// </summary>
		public List<Double> Attack;
		public List<Double> Defense;
		public List<Double> HitRate;
		public List<Double> DodgeRate;
		public List<Double> Health;
        public List<Double> EleAtk;
        public List<Double> EleDef;
	}

	[Serializable]
	public class Panacea
	{
        public Int64 Id;
        public Int64 Type;
        public Int64 Rank;
        public Int64 Duration;
		/// <summary>
		/// Attributes is a list of strings left unparsed here.
		/// </summary>
		public List<String> Attributes;
	}

	[Serializable]
	public class Puppet
	{
        public Int64 Id;
        public Int64 Type;
		public List<Int64> Skills;
	}

	[Serializable]
	public class RankingReward
	{
        public Int64 Id;
        public Int64 Type;
        public Int64 Level;
		/// <summary>
		/// Rank is a list of Int64, unlike the single-valued Type and Level.
		/// </summary>
		public List<Int64> Rank;
	}
}
