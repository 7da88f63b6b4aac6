using System;
using System.Collections.Generic;
using ProtoBuf;

namespace PelbeRa
{
	/// <summary>
	/// Sent by the server for each resolved skill hit; Hit false means ResultValue should not be
	/// applied, and ResultValue covers both damage and healing.
	/// </summary>
	[ProtoContract]
	public class S2CSkillHitResult: ProtoMessage
	{
		/// <summary>
		/// 命中or未命中
		/// </summary>
		[ProtoMember(1)]
		public Boolean Hit;

		/// <summary>
		/// 攻击者
		/// </summary>
		[ProtoMember(2)]
		public string Attacker;

		/// <summary>
		/// 防御者
		/// </summary>
		[ProtoMember(3)]
		public string Defender;

		/// <summary>
		/// 伤害值or治疗值
		/// </summary>
		[ProtoMember(4)]
		public double ResultValue;

		/// <summary>
		///  命中时间
		/// </summary>
		[ProtoMember(5)]
		public double HitTime;

		/// <summary>
		/// 公式
		/// </summary>
		[ProtoMember(6)]
		public Int32 Formula;
	}

	/// <summary>
	/// Empty request; the server answers with S2CMakeInfo carrying the three crafting level lists.
	/// </summary>
	[ProtoContract]
	public class C2SMakeInfo: ProtoMessage 
	{
		
	}

	/// <summary>
	/// Each list is independent, so a missing list arrives as null rather than empty under
	/// protobuf-net.
	/// </summary>
	[ProtoContract]
	public class S2CMakeInfo: ProtoMessage
	{
		/// <summary>
		/// 锻造
		/// </summary>
		[ProtoMember(1)]
		public List<MakeLevel> ForgeLevels;

		/// <summary>
		/// 符印
		/// </summary>
		[ProtoMember(2)]
		public List<MakeLevel> PuppetLevels;

		/// <summary>
		/// 炼丹
		/// </summary>
		[ProtoMember(3)]
		public List<MakeLevel> AlchemyLevels;
	}

	/// <summary>
	/// Pushes one changed crafting level; Type selects which of the three lists in S2CMakeInfo the
	/// Level replaces.
	/// </summary>
	[ProtoContract]
	public class S2CUpdateMakeLevel: ProtoMessage
	{
		/// <summary>
		/// 合成类型
		/// </summary>
		[ProtoMember(1)]
		public Int32 Type;

		/// <summary>
		/// 制造等级
		/// </summary>
		[ProtoMember(2)]
		public MakeLevel Level;
	}

	/// <summary>
	/// Gid names a specific owned item instance while Id names its table row; Num is 64-bit, so
	/// counts above Int32 are allowed on the wire.
	/// </summary>
	[ProtoContract]
	public class C2SUseItem: ProtoMessage
	{
		/// <summary>
		/// Instance identifier of the item being used.
		/// </summary>
		[ProtoMember(1)]
		public string Gid;
		/// <summary>
		/// Table id of the item, matching Item.Id.
		/// </summary>
		[ProtoMember(2)]
		public Int64 Id;
		/// <summary>
		/// Quantity to consume in one request.
		/// </summary>
		[ProtoMember(3)]
		public Int64 Num;
	}

	/// <summary>
	/// Type uses the same 1/2 codes as S2CRemovePanacea, so both sides must keep them aligned.
	/// </summary>
	[ProtoContract]
	public class C2SRemovePanacea: ProtoMessage
	{
		/// <summary>
		/// 1精力 2饥饿
		/// </summary>
		[ProtoMember(1)]
		public Int32 Type;
	}

	/// <summary>
	/// Echoes the removed slot type back to the client.
	/// </summary>
	[ProtoContract]
	public class S2CRemovePanacea: ProtoMessage
	{
		/// <summary>
		/// 1精力 2饥饿
		/// </summary>
		[ProtoMember(1)]
		public Int32 Type;
	}

	/// <summary>
	/// Full replacement of one elixir entry, using the Panacea table row type.
	/// </summary>
	[ProtoContract]
	public class S2CUpdatePanacea: ProtoMessage
	{
		/// <summary>
		/// 灵药数据
		/// </summary>
		[ProtoMember(1)]
		public Panacea Data;
	}

	/// <summary>
	/// Both values are sent together so the client can redraw a bar without a separate max lookup.
	/// </summary>
	[ProtoContract]
	public class S2CUpdateRoleHealth: ProtoMessage 
	{
		/// <summary>
		/// 角色
		/// </summary>
		[ProtoMember(1)]
		public string RoleId;
		/// <summary>
		/// 当前生命
		/// </summary>
		[ProtoMember(2)]
		public double Health;
		/// <summary>
		/// 最大生命
		/// </summary>
		[ProtoMember(3)]
		public double MaxHealth;
	}

	/// <summary>
	/// 设置设备回收
	/// </summary>
	[ProtoContract]
	public class C2SRecycleEquipSettings: ProtoMessage
	{
		/// <summary>
		/// 位标记
		/// </summary>
		[ProtoMember(1)]
		public Int32 Settings;
	}

	/// <summary>
	/// 设置设备回收
	/// </summary>
	[ProtoContract]
	public class S2CRecycleEquipSettings: ProtoMessage
	{
		/// <summary>
		/// 位标记
		/// </summary>
		[ProtoMember(1)]
		public Int32 Settings;
	}

	/// <summary>
	/// 回收设备
	/// </summary>
	[ProtoContract]
	public class C2SRecycleEquipment: ProtoMessage
	{
		/// <summary>
		/// 设备标识
		/// </summary>
		[ProtoMember(1)]
		public string Gid;
	}

	/// <summary>
	/// 请求妖兽深林信息
	/// </summary>
	[ProtoContract]
	public class C2SYaoShouSenLinInfo: ProtoMessage 
	{
		
	}

	/// <summary>
	/// 返回妖兽深林信息
	/// </summary>
	[ProtoContract]
	public class S2CYaoShouSenLinInfo: ProtoMessage
	{
		/// <summary>
		/// 当前关卡
		/// </summary>
		[ProtoMember(1)]
		public Int64 CurLevel;
		/// <summary>
		/// 记录关卡
		/// </summary>
		[ProtoMember(2)]
		public Int64 RecordLevel;
		/// <summary>
		/// 门票
		/// </summary>
		[ProtoMember(3)]
		public Ticket Ticket;
	}

	/// <summary>
	/// 妖兽深林挑战结果
	/// </summary>
	[ProtoContract]
	public class S2CYaoShouChallengeResult: ProtoMessage
	{
		/// <summary>
		/// 关卡
		/// </summary>
		[ProtoMember(1)]
		public Int64 Level;
		/// <summary>
		/// 双倍时>需要消耗的元宝
		/// </summary>
		[ProtoMember(2)]
		public Int32 DoubleCost;
		/// <summary>
		/// 奖励
		/// </summary>
		[ProtoMember(3)]
		public List<String> Rewards;
	}

	/// <summary>
	/// 请求进入妖兽深林
	/// </summary>
	[ProtoContract]
	public class C2SEnterYaoShouSenLin: ProtoMessage 
	{
		
	}

	/// <summary>
	/// 返回进入妖兽深林
	/// </summary>
	[ProtoContract]
	public class S2CEnterYaoShouSenLin: ProtoMessage 
	{

	}

	/// <summary>
	/// 请求幻境信息
	/// </summary>
	[ProtoContract]
	public class C2SHuanjingInfo: ProtoMessage
	{
		
	}

	/// <summary>
	/// 响应幻境信息
	/// </summary>
	[ProtoContract]
	public class S2CHuanjingInfo: ProtoMessage
	{
		/// <summary>
		/// 选择的状态
		/// </summary>
		[ProtoMember(1)]
		public Int32 SelectedState;
		/// <summary>
		/// 选择的难度
		/// </summary>
		[ProtoMember(2)]
		public Int32 SelectedDifficulty;
		/// <summary>
		/// 幻境状态
		/// </summary>
		[ProtoMember(3)]
		public Int32[] States;
		/// <summary>
		/// Entry ticket state for the illusion; when the ticket is absent on the wire, protobuf-net
		/// leaves this null, so readers must check before use.
		/// </summary>
		[ProtoMember(4)]
		public Ticket Ticket;
	}

	/// <summary>
	/// 请求选定幻境
	/// </summary>
	[ProtoContract]
	public class C2SSelectHuanjingDifficulty: ProtoMessage
	{
		/// <summary>
		/// 状态
		/// </summary>
		[ProtoMember(1)]
		public Int32 State;
		/// <summary>
		/// 区间
		/// </summary>
		[ProtoMember(2)]
		public Int32 Difficulty;
	}

	/// <summary>
	/// 响应选定幻境
	/// </summary>
	[ProtoContract]
	public class S2CSelectHuanjingDifficulty: ProtoMessage
	{
		/// <summary>
		/// 状态
		/// </summary>
		[ProtoMember(1)]
		public Int32 State;
		/// <summary>
		/// 区间
		/// </summary>
		[ProtoMember(2)]
		public Int32 Difficulty;
	}

	/// <summary>
	/// 请求进入幻境
	/// </summary>
	[ProtoContract]
	public class C2SEnterHuanjing: ProtoMessage 
	{
		
	}

	/// <summary>
	/// Empty request; the server answers with S2CTowerBuffs holding the current buff states.
	/// </summary>
	[ProtoContract]
	public class C2STowerBuffs: ProtoMessage
	{

	}

	/// <summary>
	/// 响应进入幻境
	/// </summary>
	[ProtoContract]
	public class S2CEnterHuanjing: ProtoMessage 
	{
		
	}

	/// <summary>
	/// 返回幻境结果
	/// </summary>
	[ProtoContract]
	public class S2CHuanjingResult: ProtoMessage
	{
		/// <summary>
		/// 翻倍需要消耗的元宝
		/// </summary>
		[ProtoMember(1)]
		public Int32 DoubleCost;

		/// <summary>
		/// 百分比
		/// </summary>
		[ProtoMember(2)]
		public Single Percent;
		/// <summary>
		/// 奖励
		/// </summary>
		[ProtoMember(3)]
		public List<String> Rewards;
	}

	/// <summary>
	/// 请求魔渊圣域信息
	/// </summary>
	[ProtoContract]
	public class C2SCiyuanInfo: ProtoMessage
	{
		/// <summary>
		/// 配置ID
		/// </summary>
		[ProtoMember(1)]
		public Int64 ConfigId;
	}

	/// <summary>
	/// 响应魔渊圣域信息
	/// </summary>
	[ProtoContract]
	public class S2CCiyuanInfo: ProtoMessage
	{
		/// <summary>
		/// 配置ID
		/// </summary>
		[ProtoMember(1)]
		public Int64 ConfigId;
		/// <summary>
		/// 开启时间
		/// </summary>
		[ProtoMember(2)]
		public Int64 OpenTime;
		/// <summary>
		/// 关闭时间
		/// </summary>
		[ProtoMember(3)]
		public Int64 CloseTime;
		/// <summary>
		/// 玩家个数
		/// </summary>
		[ProtoMember(4)]
		public Int32 PlayerCount;
		/// <summary>
		/// Same Ticket type as the forest and illusion info replies, so all three dungeons report
		/// entry allowance in one shape.
		/// </summary>
		[ProtoMember(5)]
		public Ticket Ticket;
	}

	/// <summary>
	/// 请求进入魔渊渊圣域
	/// </summary>
	[ProtoContract]
	public class C2SEnterCiyuan: ProtoMessage 
	{
		/// <summary>
		/// 配置ID
		/// </summary>
		[ProtoMember(1)]
		public Int64 ConfigId;
	}

	/// <summary>
	/// 响应进入魔渊渊圣域
	/// </summary>
	[ProtoContract]
	public class S2CEnterCiyuan: ProtoMessage 
	{
		/// <summary>
		/// 配置ID
		/// </summary>
		[ProtoMember(1)]
		public Int64 ConfigId;
		/// <summary>
		/// 关闭时间
		/// </summary>
		[ProtoMember(2)]
		public Int64 CloseTime;
	}

	/// <summary>
	/// 角色死亡
	/// </summary>
	[ProtoContract]
	public class S2CRoleDie: ProtoMessage 
	{
		/// <summary>
		/// 角色
		/// </summary>
		[ProtoMember(1)]
		public string RoleId;
		/// <summary>
		/// 击杀者
		/// </summary>
		[ProtoMember(2)]
		public string Killer;
		/// <summary>
		/// 死亡时间
		/// </summary>
		[ProtoMember(3)]
		public double DeadTime;
	}

	/// <summary>
	/// 角色复活
	/// </summary>
	[ProtoContract]
	public class S2CRoleRelive: ProtoMessage 
	{
		/// <summary>
		/// 角色
		/// </summary>
		[ProtoMember(1)]
		public string RoleId;
		/// <summary>
		/// 当前生命
		/// </summary>
		[ProtoMember(2)]
		public double Health;
		/// <summary>
		/// 最大生命
		/// </summary>
		[ProtoMember(3)]
		public double MaxHealth;
	}

	/// <summary>
	/// Asks for immediate revival of RoleId, which costs TGlobal.ReviveCost.
	/// </summary>
	[ProtoContract]
	public class C2SReliveNow: ProtoMessage 
	{
		/// <summary>
		/// Role to revive.
		/// </summary>
		[ProtoMember(1)]
		public string RoleId;
	}

   	/// <summary>
   	/// Level is 32-bit here while the forest info carries 64-bit levels, so very large values do
   	/// not survive the round trip.
   	/// </summary>
   	[ProtoContract]
	public class C2SResetYaoShouSenLin: ProtoMessage 
	{
		/// <summary>
		/// 当前重置到第几关
		/// </summary>
		[ProtoMember(1)]
		public Int32 Level;
	}

    /// <summary>
	/// 请求妖兽深林扫荡
	/// </summary>
	[ProtoContract]
	public class C2SSaodangYaoShouSenLin: ProtoMessage 
	{
		/// <summary>
		/// 场次总数量
		/// </summary>
		[ProtoMember(1)]
		public Int32 Num;
	}

    /// <summary>
	/// 响应妖兽深林扫荡
	/// </summary>
	[ProtoContract]
	public class S2CSaodangYaoShouSenLin: ProtoMessage 
	{
		/// <summary>
		/// 奖励
		/// </summary>
		[ProtoMember(1)]
		public List<String> Rewards;
	}

	/// <summary>
	/// 请求添加妖兽深林次数
	/// </summary>
	[ProtoContract]
	public class C2SAddYaoShouSenLinCount: ProtoMessage 
	{
		/// <summary>
		/// 消耗元宝添加次数
		/// </summary>
		[ProtoMember(1)]
		public Int32 Num;
	}

	/// <summary>
	/// 请求添加幻境次数
	/// </summary>
	[ProtoContract]
	public class C2SAddHuanjingCount: ProtoMessage 
	{
		/// <summary>
		/// 消耗元宝添加次数
		/// </summary>
		[ProtoMember(1)]
		public Int32 Num;
	}

	/// <summary>
	/// 请求添加魔渊端圣域挑战次数
	/// </summary>
	[ProtoContract]
	public class C2SAddCiyuanCount: ProtoMessage 
	{
		/// <summary>
		/// 消耗元宝添加次数
		/// </summary>
		[ProtoMember(1)]
		public Int32 Num;
	}

	/// <summary>
	/// 请求添加试炼塔次数
	/// </summary>
	[ProtoContract]
	public class C2SAddTowerCount: ProtoMessage 
	{
		/// <summary>
		/// 消耗元宝添加次数
		/// </summary>
		[ProtoMember(1)]
		public Int32 Num;
	}

	/// <summary>
	/// Sent after a Ciyuan run ends; DoubleCost is what the client shows before choosing to claim
	/// rewards doubled with C2SGainCiyuanRewards.
	/// </summary>
	[ProtoContract]
	public class S2CCiyuanResult: ProtoMessage
	{
		/// <summary>
		/// 双倍消耗的元宝数量
		/// </summary>
		[ProtoMember(1)]
		public Int32 DoubleCost;
		/// <summary>
		/// 等级
		/// </summary>
		[ProtoMember(2)]
		public Int32 Level;
		/// <summary>
		/// 击杀者
		/// </summary>
		[ProtoMember(3)]
		public string Killer;
		/// <summary>
		/// 奖励
		/// </summary>
		[ProtoMember(4)]
		public List<String> Rewards;
	}

	/// <summary>
	/// 请求进入试炼塔
	/// </summary>
	[ProtoContract]
	public class C2SEnterTower: ProtoMessage
	{
		
	}

	/// <summary>
	/// 响应进入试炼塔
	/// </summary>
	[ProtoContract]
	public class S2CEnterTower: ProtoMessage
	{
		
	}

	/// <summary>
	/// 领取幻境奖励
	/// </summary>
	[ProtoContract]
	public class C2SGainHuanjingRewards: ProtoMessage
	{
		/// <summary>
		/// 是否翻倍
		/// </summary>
		[ProtoMember(1)]
		public Byte Type;
	}

	/// <summary>
	/// 领取魔渊圣域奖励
	/// </summary>
	[ProtoContract]
	public class C2SGainCiyuanRewards: ProtoMessage
	{
		/// <summary>
		/// 是否翻倍
		/// </summary>
		[ProtoMember(1)]
		public Byte Type;
	}

	/// <summary>
	/// 响应幻境奖励
	/// </summary>
	[ProtoContract]
	public class S2CGainHuanjingRewards: ProtoMessage
	{
		/// <summary>
		/// Echoes the doubling choice sent in C2SGainHuanjingRewards.
		/// </summary>
		[ProtoMember(1)]
		public Byte Type;
	}

	/// <summary>
	/// 响应魔渊圣域奖励
	/// </summary>
	[ProtoContract]
	public class S2CGainCiyuanRewards: ProtoMessage
	{
		/// <summary>
		/// Echoes the doubling choice sent in C2SGainCiyuanRewards.
		/// </summary>
		[ProtoMember(1)]
		public Byte Type;
	}

	/// <summary>
	/// 请求强化设备
	/// </summary>
	[ProtoContract]
	public class C2SEquipmentQianghua: ProtoMessage
	{
		/// <summary>
		/// 设备标识
		/// </summary>
		[ProtoMember(1)]
		public string Gid;
		/// <summary>
		/// 强化次数
		/// </summary>
		[ProtoMember(2)]
		public Int32 Count;
	}

	/// <summary>
	/// 响应强化设备
	/// </summary>
	[ProtoContract]
	public class S2CEquipmentQianghua: ProtoMessage
	{
		/// <summary>
		/// 设备标识
		/// </summary>
		[ProtoMember(1)]
		public string Gid;
		/// <summary>
		/// 强化等级
		/// </summary>
		[ProtoMember(2)]
		public Int64 Level;
		/// <summary>
		/// 成功次数
		/// </summary>
		[ProtoMember(3)]
		public Int32 NumSucceed;
		/// <summary>
		/// 失败次数
		/// </summary>
		[ProtoMember(4)]
		public Int32 NumFailed;
	}

	/// <summary>
	/// 请求铸灵
	/// </summary>
	[ProtoContract]
	public class C2SEquipmentZhuling: ProtoMessage
	{
		/// <summary>
		/// 设备标识
		/// </summary>
		[ProtoMember(1)]
		public string Gid;
		/// <summary>
		/// 铸灵类型
		/// </summary>
		[ProtoMember(2)]
		public Byte Type;
		/// <summary>
		/// 次数
		/// </summary>
		[ProtoMember(3)]
		public Int32 Count;
	}

	/// <summary>
	/// 响应铸灵
	/// </summary>
	[ProtoContract]
	public class S2CEquipmentZhuling: ProtoMessage
	{
		/// <summary>
		/// 设备标识
		/// </summary>
		[ProtoMember(1)]
		public string Gid;
		/// <summary>
		/// 铸灵结果
		/// </summary>
		[ProtoMember(2)]
		public Byte Code;
		/// <summary>
		/// 铸灵等级
		/// </summary>
		[ProtoMember(3)]
		public Int64 Level;
		/// <summary>
		/// 铸灵类型
		/// </summary>
		[ProtoMember(4)]
		public Byte Type;
	}

	/// <summary>
	/// 请求任务奖励
	/// </summary>
	[ProtoContract]
	public class C2SGainTaskReward: ProtoMessage
	{
		/// <summary>
		/// 任务ID
		/// </summary>
		[ProtoMember(1)]
		public Int64 ConfigId;
    }

	/// <summary>
	/// 响应任务奖励
	/// </summary>
	[ProtoContract]
	public class S2CGainTaskReward: ProtoMessage
	{
		/// <summary>
		/// 任务ID
		/// </summary>
		[ProtoMember(1)]
		public Int64 ConfigId;
	}

	/// <summary>
	/// Num is multiplied against the shop price, so zero or negative values must be rejected by the
	/// handler.
	/// </summary>
	[ProtoContract]
	public class C2SBuyShopItem: ProtoMessage
	{
		/// <summary>
		/// 商品ID
		/// </summary>
		[ProtoMember(1)]
		public Int64 ConfigId;
		/// <summary>
		/// 数量
		/// </summary>
		[ProtoMember(2)]
		public Int32 Num;
	}

	/// <summary>
	/// Echoes the purchased item and count.
	/// </summary>
	[ProtoContract]
	public class S2CBuyShopItem: ProtoMessage
	{
		/// <summary>
		/// 商品ID
		/// </summary>
		[ProtoMember(1)]
		public Int64 ConfigId;
		/// <summary>
		/// 数量
		/// </summary>
		[ProtoMember(2)]
		public Int32 Num;
	}

	/// <summary>
	/// Starts combat against another player's role.
	/// </summary>
	[ProtoContract]
    public class C2SAttackPlayer: ProtoMessage
    {
		/// <summary>
		/// 目标角色ID
		/// </summary>
		[ProtoMember(1)]
		public string Target;
    }

	/// <summary>
	/// 请求排行榜
	/// </summary>
	[ProtoContract]
	public class C2SRanking: ProtoMessage
	{
		/// <summary>
		/// 排行榜类型
		/// </summary>
		[ProtoMember(1)]
		public Int32 Type;
		/// <summary>
		/// 副本层级
		/// </summary>
		[ProtoMember(2)]
		public Int32 Level;
	}

	/// <summary>
	/// 响应排行榜
	/// </summary>
	[ProtoContract]
	public class S2CRanking: ProtoMessage
	{
		/// <summary>
		/// 数据更新时间
		/// </summary>
		[ProtoMember(1)]
		public double Time;
		/// <summary>
		/// 排行榜类型
		/// </summary>
		[ProtoMember(2)]
		public Int32 Type;
		/// <summary>
		/// 副本层级
		/// </summary>
		[ProtoMember(3)]
		public Int32 Level;
		/// <summary>
		/// 排行榜
		/// </summary>
		[ProtoMember(4)]
		public List<RankingItem> Items;
		/// <summary>
		/// 我的排名
		/// </summary>
		[ProtoMember(5)]
		public RankingItem MyRanking;
	}

	/// <summary>
	/// 请求排行榜奖励
	/// </summary>
	[ProtoContract]
	public class C2SRankingReward: ProtoMessage
	{
		/// <summary>
		/// 排行榜类型
		/// </summary>
		[ProtoMember(1)]
		public Int32 Type;
		/// <summary>
		/// 副本层级
		/// </summary>
		[ProtoMember(2)]
		public Int32 Level;
	}

	/// <summary>
	/// 响应排行榜奖励
	/// </summary>
	[ProtoContract]
	public class S2CRankingReward: ProtoMessage
	{
		/// <summary>
		/// 排行榜类型
		/// </summary>
		[ProtoMember(1)]
		public Int32 Type;
		/// <summary>
		/// 副本层级
		/// </summary>
		[ProtoMember(2)]
		public Int32 Level;
		/// <summary>
		/// 奖励ID
		/// </summary>
		[ProtoMember(3)]
		public Int64 ConfigId;
	}

	/// <summary>
	/// 收集灵石信息
	/// </summary>
	[ProtoContract]
	public class C2SCollectLSInfo: ProtoMessage
	{
		
	}

	/// <summary>
	/// 收集灵石信息
	/// </summary>
	[ProtoContract]
	public class S2CCollectLSInfo: ProtoMessage
	{
		/// <summary>
		/// 采集次数
		/// </summary>
		[ProtoMember(1)]
		public Int32 CollectCount;
		/// <summary>
		/// 上次采集时间
		/// </summary>
		[ProtoMember(2)]
		public Double LastCollectTime;
		/// <summary>
		/// 上次回复时间
		/// </summary>
		[ProtoMember(3)]
		public double LastRecoverTime;
	}

	/// <summary>
	/// 收集灵石
	/// </summary>
	[ProtoContract]
	public class C2SCollectLS: ProtoMessage
	{
		/// <summary>
		/// 灵石类型
		/// </summary>
		[ProtoMember(1)]
		public Int32 Type;
		/// <summary>
		/// 灵石采集状态
		/// </summary>
		[ProtoMember(2)]
		public Int32 Status;
		/// <summary>
		/// 订单
		/// </summary>
		[ProtoMember(3)]
		public string Order;
	}

	/// <summary>
	/// 收集灵石
	/// </summary>
	[ProtoContract]
	public class S2CCollectLS: ProtoMessage
	{
		/// <summary>
		/// 灵石类型
		/// </summary>
		[ProtoMember(1)]
		public Int32 Type;
		/// <summary>
		/// 灵石采集状态
		/// </summary>
		[ProtoMember(2)]
		public Int32 Status;
		/// <summary>
		/// 订单
		/// </summary>
		[ProtoMember(3)]
		public string Order;
	}

	/// <summary>
	/// 邮件列表
	/// </summary>
	[ProtoContract]
	public class C2SMailList: ProtoMessage
	{
		
	}

	/// <summary>
	/// 操作邮件
	/// </summary>
	[ProtoContract]
	public class C2SOperateMail: ProtoMessage
	{
		/// <summary>
		/// Identifier of the mail being operated on.
		/// </summary>
		[ProtoMember(1)]
		public string Gid;
		/// <summary>
		/// Operation code; its values are agreed between client and server.
		/// </summary>
		[ProtoMember(2)]
		public Int32 Type;
	}

	/// <summary>
	/// 邮件列表
	/// </summary>
	[ProtoContract]
	public class S2CMailList: ProtoMessage
	{
		/// <summary>
		/// Tells the receiver what kind of list update this is.
		/// </summary>
		[ProtoMember(1)]
		public Int32 Type;
		/// <summary>
		/// Mail entries; null when the list is empty.
		/// </summary>
		[ProtoMember(2)]
		public List<MailItem> Items;
	}

	/// <summary>
	/// 请求Buff
	/// </summary>
	[ProtoContract]
	public class C2SActiveTowerBuff: ProtoMessage
	{
		/// <summary>
		/// 索引
		/// </summary>
		[ProtoMember(1)]
		public Int32 Index;
	}

	/// <summary>
	/// 试炼塔Buff
	/// </summary>
	[ProtoContract]
	public class S2CTowerBuffs: ProtoMessage
	{
		/// <summary>
		/// 状态
		/// </summary>
		[ProtoMember(1)]
		public Int32 States;
	}

	/// <summary>
	/// 离线奖励
	/// </summary>
	[ProtoContract]
	public class S2COfflineReward: ProtoMessage
	{
		/// <summary>
		/// 挂机时长
		/// </summary>
		[ProtoMember(1)]
		public double Time;
		/// <summary>
		/// 获得经验
		/// </summary>
		[ProtoMember(2)]
		public double Exp;
	}

	/// <summary>
	/// Broadcast text, such as an admin M2SNotice relayed to clients.
	/// </summary>
	[ProtoContract]
	public class S2CNotice: ProtoMessage
	{
		/// <summary>
		/// Selects how the client presents the notice.
		/// </summary>
		[ProtoMember(1)]
		public Int32 Type;
		/// <summary>
		/// Text shown as is.
		/// </summary>
		[ProtoMember(2)]
		public string Content;
	}

	/// <summary>
	/// Empty request to move on to the next forest stage.
	/// </summary>
	[ProtoContract]
	public class C2SNextYaoShouLevel: ProtoMessage
	{
		
	}

	/// <summary>
	/// Returns the stage now entered.
	/// </summary>
	[ProtoContract]
	public class S2CNextYaoShouLevel: ProtoMessage
	{
		/// <summary>
		/// Same 64-bit level type as S2CYaoShouSenLinInfo.CurLevel.
		/// </summary>
		[ProtoMember(1)]
		public Int64 Level;
	}
}
