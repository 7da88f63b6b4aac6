/*
 * Converts game protocol messages to and from framed byte buffers. It also translates between the
 * protocol Vector3 and UnityEngine.Vector3, and registers every contract class by full name.
 * ToNetMessage serializes a ProtoMessage with protobuf-net, copies the body behind the NetMessage
 * header, and fills the first six header bytes with the body length and the event code.
 * ToProtoMessage goes the other way: it turns the NetMessage code into an eEvent and resolves a
 * class from that name. It then deserializes the buffer into that class and reports the outcome as
 * 0, 1 or 2. The classes below the helper are protobuf-net contracts whose ProtoMember numbers are
 * the field tags on the wire, so changing a number breaks decoding against any peer still using
 * the old one.
 */
using IxneNo.Core;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;

namespace PelbeRa
{
	/// <summary>
	/// Stateless helpers, so every method can be called from any place without setup apart from
	/// Init for the PBType registry.
	/// </summary>
	public static class PBClass
	{
		/// <summary>
		/// Registers the type under its full name, for example "PelbeRa.Player". There is no
		/// constraint on T, so types outside the ProtoType hierarchy such as Ticket can be
		/// registered as well.
		/// </summary>
		public static void Register<T>()
		{
			// typeof(T) is resolved per generic instantiation, so FullName carries the namespace
			// and nested-type path of exactly the class named in each Init line.
			Type type = typeof(T);
			PBType.RegisterType(type.FullName, type);
		}

		/// <summary>
		/// Allocates a new protocol Vector3 on each call because that type is a class. Unlike
		/// ToUnityVector3 it is not an extension method, so it must be called as
		/// PBClass.ToVector3(value).
		/// </summary>
		public static Vector3 ToVector3(UnityEngine.Vector3 src)
		{
			var result = new Vector3();
			result.x = src.x;
			result.y = src.y;
			result.z = src.z;
			return result;
		}

		/// <summary>
		/// Extension method on the protocol Vector3. A null src throws NullReferenceException at
		/// the first field read, since the protocol type is a reference type.
		/// </summary>
		public static UnityEngine.Vector3 ToUnityVector3(this Vector3 src)
		{
			return new UnityEngine.Vector3()
			{
				x = src.x,
				y = src.y,
				z = src.z
			};
		}

		/// <summary>
		/// Result layout: bytes 0 to 3 hold the body length, bytes 4 and 5 hold the event code, and
		/// the serialized body starts at HEADER_SIZE. A message with no set fields, such as
		/// C2SBackHome, produces a zero-length body and a buffer of just the header.
		/// </summary>
		public static NetMessage ToNetMessage(eEvent code, ProtoMessage data)
		{
			// protobuf-net writes the bare message body here with no length prefix; the length is
			// added to the header further down instead.
			var ms = new MemoryStream();
			Serializer.Serialize(ms, data);
			// Serialize leaves the position at the end of the stream, so it must be rewound before
			// Read or no bytes would be copied.
			ms.Position = 0;
			int length = (int)ms.Length;
			// Sized for header plus body, for example a 10-byte body gives HEADER_SIZE + 10 bytes
			// in Data.
			NetMessage netMessage = NetMessage.Create(NetMessage.HEADER_SIZE + length);
			netMessage.Code = (ushort)code;
			// A single Read is enough because MemoryStream returns all remaining bytes up to the
			// requested count in one call.
			ms.Read(netMessage.Data, NetMessage.HEADER_SIZE, length);
			ms.Dispose();
			// BitConverter uses the machine byte order. On a little-endian machine a length of 300
			// becomes 0x2C, 0x01, 0x00, 0x00, so the receiver must read it with the same order.
			var lengthBytes = BitConverter.GetBytes(length);
			var codeBytes = BitConverter.GetBytes(netMessage.Code);
			// The length stored here counts only the serialized body, not the header bytes.
			netMessage.Data[0] = lengthBytes[0];
			netMessage.Data[1] = lengthBytes[1];
			netMessage.Data[2] = lengthBytes[2];
			netMessage.Data[3] = lengthBytes[3];
			// Only two bytes are needed because Code is a ushort, so BitConverter returns a
			// two-byte array here.
			netMessage.Data[4] = codeBytes[0];
			netMessage.Data[5] = codeBytes[1];
			return netMessage;
		}

		/// <summary>
		/// Returns 0 on success, 1 when no class matches the event code, and 2 when deserialization
		/// yields nothing usable or throws. msg is non-null only when the result is 0.
		/// </summary>
		public static int ToProtoMessage(NetMessage data, out ProtoMessage msg)
		{
			// An out parameter must be assigned on every path, and this also guarantees callers
			// see null after any failure, including the exception path.
			msg = null;
			try
			{
                // The cast does not check the value against the enum's members; an unknown code is
                // handled by the lookup below.
                eEvent code = (eEvent)data.Code;
				// The class is found by name, not through the PBType registry. Each eEvent member
				// name must therefore equal a class name in the PelbeRa namespace. A code with no
				// matching enum member turns into a number string, so no type is found and the
				// method returns 1.
				Type type = Type.GetType("PelbeRa." + code.ToString());
				if (type == null)
				{
					GDebug.LogError("没有注册协议类型:" + code.ToString());
					return 1;
				}
				// Copies data.Size bytes starting at offset 0 of data.Data into a fresh stream, so
				// whatever data.Data holds from offset 0 onward is what protobuf-net parses.
				var ms = new MemoryStream();
				ms.Write(data.Data, 0, data.Size);
				ms.Position = 0;
				// The as cast yields null when the resolved class does not derive from
				// ProtoMessage, for example Player or Ticket, and that case returns 2 below.
				msg = Serializer.Deserialize(type, ms) as ProtoMessage;
				if (msg == null)
				{
					ms.Dispose();
					GDebug.LogError("解析协议失败:" + code.ToString());
					return 2;
				}
				ms.Dispose();
				return 0;
			}
			catch (Exception exc)
			{
				// The numeric code is logged here rather than the enum name, followed by the stack
				// trace of the caught exception.
				GDebug.LogError($"解析协议失败:{data.Code}");
				GDebug.LogError($"解析协议失败:{exc.StackTrace}");
			}
			// Reached only when an exception was caught, since every path inside the try returns.
			return 2;
		}

		/// <summary>
		/// Fills the PBType registry with every contract class in this namespace. ToProtoMessage
		/// resolves classes by name and does not consult this registry, so a class listed here and
		/// a class that can be decoded are separate matters.
		/// </summary>
		public static void Init()
		{
			// Plain data classes come first; they appear inside messages rather than being sent on
			// their own.
			Register<Player>();
			Register<PlayerInfo>();
			Register<Vector3>();
			Register<BagItem>();
			Register<Skill>();
			Register<MakeLevel>();
			Register<Panacea>();
			Register<TaskItem>();
			Register<ShopItem>();
			Register<RankingItem>();
			Register<MailItem>();
			// Ticket is registered even though it does not derive from ProtoType, which is
			// possible because Register has no constraint on T.
			Register<Ticket>();
			// From here on every entry is a ProtoMessage subclass, the only kind that ToNetMessage
			// accepts and ToProtoMessage returns.
			Register<C2SGm>();
			Register<C2SLoginAccount>();
			Register<S2CLoginAccount>();
			Register<C2SCreateRole>();
			Register<S2CCreateRole>();
			Register<M2SResponse>();
			Register<M2SMail>();
			Register<M2SNotice>();
			Register<M2SStopServer>();
			Register<M2SRestartServer>();
			Register<M2SSetWhitelist>();
			Register<M2SSetFullLevel>();
			Register<C2SBackHome>();
			Register<C2SHeartBeat>();
			Register<C2SLogin>();
			Register<C2SRoleStartMove>();
			Register<C2SRoleStopMove>();
			Register<C2SRoleUseSkill>();
			Register<C2SCaveInfo>();
			Register<C2SCaveSettings>();
			Register<C2SXisui>();
			Register<C2SUpgradeCave>();
			Register<C2SUpgradeLevel>();
			Register<C2SUpgradeLvSettings>();
			Register<C2SMakeItem>();
			Register<C2SBagInfo>();
			Register<C2SUseItem>();
			Register<C2STowerInfo>();
			Register<C2STowerSettings>();
			Register<C2SUpgradeSkill>();
			Register<C2SMakeInfo>();
			Register<C2SRemovePanacea>();
			Register<C2SRecycleEquipSettings>();
			Register<C2SRecycleEquipment>();
			Register<C2SYaoShouSenLinInfo>();
			Register<C2SEnterYaoShouSenLin>();
			Register<C2SHuanjingInfo>();
			Register<C2SEnterHuanjing>();
			Register<C2SSelectHuanjingDifficulty>();
			Register<C2SCiyuanInfo>();
			Register<C2SEnterCiyuan>();
			Register<C2SSceneReady>();
			Register<C2SReliveNow>();
			Register<C2SResetYaoShouSenLin>();
			Register<C2SSaodangYaoShouSenLin>();
			Register<C2SAddHuanjingCount>();
			Register<C2SEnterTower>();
			Register<C2SAddTowerCount>();
			Register<C2SGainHuanjingRewards>();
			Register<C2SGainCiyuanRewards>();
			Register<C2STowerBuffs>();
			Register<C2SEquipmentQianghua>();
			Register<C2SEquipmentZhuling>();
			Register<C2STaskInfo>();
			Register<C2SGainTaskReward>();
			Register<C2SShopInfo>();
			Register<C2SBuyShopItem>();
			Register<C2SRanking>();
			Register<C2SRankingReward>();
			Register<C2SAttackPlayer>();
			Register<C2SCollectLS>();
			Register<C2SCollectLSInfo>();
			Register<C2SMailList>();
			Register<C2SOperateMail>();
			Register<C2SActiveTowerBuff>();
			Register<C2SAddYaoShouSenLinCount>();
			Register<C2SAddCiyuanCount>();
			Register<C2SNextYaoShouLevel>();
			// Responses and pushes follow the request types. A newly added message class needs its
			// own line here to be in the registry.
			Register<S2CChangeScene>();
			Register<S2CHeartBeat>();
			Register<S2CLogin>();
			Register<S2CRoleEnterScene>();
			Register<S2CRoleExitScene>();
			Register<S2CRoleStartMove>();
			Register<S2CRoleStopMove>();
			Register<S2CRoleUseSkill>();
			Register<S2CCaveInfo>();
			Register<S2CCaveSettings>();
			Register<S2CXisui>();
			Register<S2CUpgradeCave>();
			Register<S2CUpgradeLevel>();
			Register<S2CUpgradeLvSettings>();
			Register<S2CUpdateExp>();
			Register<S2CMakeItem>();
			Register<S2CBagInfo>();
			Register<S2CUpdateBagItems>();
			Register<S2CUpdateEquipment>();
			Register<S2CTowerInfo>();
			Register<S2CTowerSettings>();
			Register<S2CUpgradeSkill>();
			Register<S2CSkillHitResult>();
			Register<S2CMakeInfo>();
			Register<S2CUpdateMakeLevel>();
			Register<S2CRemovePanacea>();
			Register<S2CUpdatePanacea>();
			Register<S2CUpdateRoleHealth>();
			Register<S2CRecycleEquipSettings>();
			Register<S2CYaoShouSenLinInfo>();
			Register<S2CEnterYaoShouSenLin>();
			Register<S2CHuanjingInfo>();
			Register<S2CEnterHuanjing>();
			Register<S2CSelectHuanjingDifficulty>();
			Register<S2CCiyuanInfo>();
			Register<S2CEnterCiyuan>();
			Register<S2CHuanjingResult>();
			Register<S2CSceneReady>();
			Register<S2CRoleDie>();
			Register<S2CRoleRelive>();
			Register<S2CCiyuanResult>();
			Register<S2CEnterTower>();
			Register<S2CGainHuanjingRewards>();
			Register<S2CGainCiyuanRewards>();
			Register<S2CEquipmentQianghua>();
			Register<S2CEquipmentZhuling>();
			Register<S2CSaodangYaoShouSenLin>();
			Register<S2CTaskInfo>();
			Register<S2CUpdateTasks>();
			Register<S2CGainTaskReward>();
			Register<S2CShopInfo>();
			Register<S2CUpdateShopItems>();
			Register<S2CBuyShopItem>();
			Register<S2CRanking>();
			Register<S2CRankingReward>();
			Register<S2CCollectLS>();
			Register<S2CCollectLSInfo>();
			Register<S2CMailList>();
			Register<S2CTowerBuffs>();
			Register<S2COfflineReward>();
			Register<S2CYaoShouChallengeResult>();
			Register<S2CNextYaoShouLevel>();
			Register<S2CNotice>();
		}
	}

	/// <summary>
	/// Full character state nested in S2CLogin.Data. The ProtoMember numbers must stay unique
	/// within the class.
	/// </summary>
	[ProtoContract]
	public class Player : ProtoType
	{
		[ProtoMember(1)]
		public string Gid;

		[ProtoMember(2)]
		public string Name;

		[ProtoMember(3)]
		public int Sex;

		[ProtoMember(4)]
		public double CreateTime;

		/// <summary>
		/// A repeated double field. S2CUpgradeLevel carries an array of the same shape under tag 3.
		/// </summary>
		[ProtoMember(5)]
		public double[] Exp;

		[ProtoMember(6)]
		public int Level;

		[ProtoMember(7)]
		public int SoulRoots;

		[ProtoMember(8)]
		public int UpgradeSettings;

		/// <summary>
		/// Equipment reuses BagItem, so any change to BagItem tags affects both bag and equipment
		/// data.
		/// </summary>
		[ProtoMember(9)]
		public List<BagItem> Equipments;

		[ProtoMember(10)]
		public List<Skill> Skills;

		[ProtoMember(11)]
		public List<Panacea> Panaceas;
	}

	/// <summary>
	/// Empty base with no ProtoContract attribute, so protobuf-net serializes each subclass using
	/// only its own members.
	/// </summary>
	public abstract class ProtoType
	{
	}

	/// <summary>
	/// Base for top-level messages; the as cast in ToProtoMessage and the parameter type of
	/// ToNetMessage both rely on it.
	/// </summary>
	public abstract class ProtoMessage : ProtoType
	{
	}

	/// <summary>
	/// Reduced player data sent inside S2CRoleEnterScene instead of the full Player contract.
	/// </summary>
	[ProtoContract]
	public class PlayerInfo : ProtoType
	{
		[ProtoMember(1)]
		public string Gid;

		[ProtoMember(2)]
		public string Name;

		[ProtoMember(3)]
		public int Sex;
	}

	[ProtoContract]
	public class RankingItem : ProtoType
	{
		[ProtoMember(1)]
		public string Name;

		/// <summary>
		/// Sex is a byte here but an int in Player and PlayerInfo, so the two fields are not
		/// interchangeable without a conversion.
		/// </summary>
		[ProtoMember(2)]
		public byte Sex;

		[ProtoMember(3)]
		public double Value1;

		[ProtoMember(4)]
		public double Value2;
	}

	/// <summary>
	/// Inside namespace PelbeRa this class shadows Unity's Vector3, which is why the conversion
	/// methods spell out UnityEngine.Vector3 in full.
	/// </summary>
	[ProtoContract]
	public class Vector3 : ProtoType
	{
		[ProtoMember(1)]
		public float x;

		[ProtoMember(2)]
		public float y;

		[ProtoMember(3)]
		public float z;
	}

	/// <summary>
	/// Used both as a bag entry and as equipment. ExtraData is an opaque string on the wire.
	/// </summary>
	[ProtoContract]
	public class BagItem : ProtoType
	{
		[ProtoMember(1)]
		public int ObtainWay;

		[ProtoMember(2)]
		public long ObtainTime;

		[ProtoMember(3)]
		public string Gid;

		[ProtoMember(4)]
		public long Id;

		[ProtoMember(5)]
		public long Num;

		[ProtoMember(6)]
		public string ExtraData;
	}

	/// <summary>
	/// Attachments travels as a single string rather than a list of BagItem.
	/// </summary>
	[ProtoContract]
	public class MailItem : ProtoType
	{
		[ProtoMember(1)]
		public string Gid;

		[ProtoMember(2)]
		public string Sender;

		[ProtoMember(3)]
		public long SendTime;

		[ProtoMember(4)]
		public int Status;

		[ProtoMember(5)]
		public string Title;

		[ProtoMember(6)]
		public string Content;

		[ProtoMember(7)]
		public string Attachments;
	}

	[ProtoContract]
	public class TaskItem : ProtoType
	{
		[ProtoMember(1)]
		public long ConfigId;

		[ProtoMember(2)]
		public int Progress;

		[ProtoMember(3)]
		public int Status;
	}

	[ProtoContract]
	public class ShopItem : ProtoType
	{
		[ProtoMember(1)]
		public long ConfigId;

		[ProtoMember(2)]
		public int Remain;
	}

	[ProtoContract]
	public class Skill : ProtoType
	{
		[ProtoMember(1)]
		public long ConfigId;

		[ProtoMember(2)]
		public int Level;

		[ProtoMember(3)]
		public double Exp;
	}

	[ProtoContract]
	public class Panacea : ProtoType
	{
		[ProtoMember(1)]
		public long ConfigId;

		[ProtoMember(2)]
		public long Num;
	}

	[ProtoContract]
	public class MakeLevel : ProtoType
	{
		[ProtoMember(1)]
		public long Id;

		[ProtoMember(2)]
		public int Level;

		[ProtoMember(3)]
		public double Exp;
	}

	/// <summary>
	/// Not a ProtoType subclass; it is carried inside S2CTowerInfo.Ticket.
	/// </summary>
	[ProtoContract]
	public class Ticket
	{
		[ProtoMember(1)]
		public int Remain;

		[ProtoMember(2)]
		public int BuyCount;

		[ProtoMember(3)]
		public long LastResetTime;

		[ProtoMember(4)]
		public long LastRecoverTime;
	}

	[ProtoContract]
	public class C2SLoginAccount : ProtoMessage
	{
		[ProtoMember(1)]
		public int Version;

		[ProtoMember(2)]
		public int Channel;

		[ProtoMember(3)]
		public string Sign;

		[ProtoMember(4)]
		public string Account;

		[ProtoMember(5)]
		public string Password;
	}

	/// <summary>
	/// Code and Data form a status-and-payload pair, with Data left as a string.
	/// </summary>
	[ProtoContract]
	public class S2CLoginAccount : ProtoMessage
	{
		[ProtoMember(1)]
		public int Code;

		[ProtoMember(2)]
		public string Data;
	}

	[ProtoContract]
	public class C2SCreateRole : ProtoMessage
	{
		[ProtoMember(1)]
		public string Account;

		[ProtoMember(2)]
		public string Name;

		[ProtoMember(3)]
		public int Channel;

		[ProtoMember(4)]
		public int Server;

		[ProtoMember(5)]
		public int Sex;

		[ProtoMember(6)]
		public int SoulRoot;
	}

	[ProtoContract]
	public class S2CCreateRole : ProtoMessage
	{
		[ProtoMember(1)]
		public int Code;

		[ProtoMember(2)]
		public string Message;

		[ProtoMember(3)]
		public string RoleId;

		[ProtoMember(4)]
		public string RoleName;
	}

	[ProtoContract]
	public class C2SHeartBeat : ProtoMessage
	{
		[ProtoMember(1)]
		public long Time;
	}

	[ProtoContract]
	public class S2CHeartBeat : ProtoMessage
	{
		[ProtoMember(1)]
		public long Time;
	}

	[ProtoContract]
	public class C2SLogin : ProtoMessage
	{
		[ProtoMember(1)]
		public string Account;

		[ProtoMember(2)]
		public string RoleId;

		[ProtoMember(3)]
		public string ExtraData;
	}

	/// <summary>
	/// Embeds the whole Player contract as tag 3, so login decoding depends on every nested
	/// contract being compatible.
	/// </summary>
	[ProtoContract]
	public class S2CLogin : ProtoMessage
	{
		[ProtoMember(1)]
		public int Code;

		[ProtoMember(2)]
		public double Time;

		[ProtoMember(3)]
		public Player Data;
	}

	/// <summary>
	/// Has no members, so it serializes to zero bytes and the event code alone carries its meaning.
	/// </summary>
	[ProtoContract]
	public class C2SBackHome : ProtoMessage
	{
	}

	[ProtoContract]
	public class S2CChangeScene : ProtoMessage
	{
		[ProtoMember(1)]
		public string SceneId;

		[ProtoMember(2)]
		public string ConfigId;

		[ProtoMember(3)]
		public long TableId;
	}

	[ProtoContract]
	public class C2SSceneReady : ProtoMessage
	{
		[ProtoMember(1)]
		public string SceneId;
	}

	/// <summary>
	/// Roles reuses the S2CRoleEnterScene message as a nested list element, so that class serves
	/// both as a standalone message and as a field type.
	/// </summary>
	[ProtoContract]
	public class S2CSceneReady : ProtoMessage
	{
		[ProtoMember(1)]
		public string SceneId;

		[ProtoMember(2)]
		public string ExtraData;

		[ProtoMember(3)]
		public double SceneTime;

		[ProtoMember(4)]
		public double StartCombatTime;

		[ProtoMember(5)]
		public List<S2CRoleEnterScene> Roles;
	}

	/// <summary>
	/// Position is the protocol Vector3; callers convert it with ToUnityVector3 before use in
	/// Unity.
	/// </summary>
	[ProtoContract]
	public class S2CRoleEnterScene : ProtoMessage
	{
		[ProtoMember(1)]
		public PlayerInfo Player;

		[ProtoMember(2)]
		public string SceneId;

		[ProtoMember(3)]
		public string RoleId;

		[ProtoMember(4)]
		public string ConfigId;

		[ProtoMember(5)]
		public Vector3 Position;

		[ProtoMember(6)]
		public float Rotation;

		[ProtoMember(7)]
		public double Health;

		[ProtoMember(8)]
		public double MaxHealth;

		[ProtoMember(9)]
		public double MoveSpeed;

		[ProtoMember(10)]
		public int SoulRoots;

		[ProtoMember(11)]
		public int MonsterType;
	}

	[ProtoContract]
	public class S2CRoleExitScene : ProtoMessage
	{
		[ProtoMember(1)]
		public string SceneId;

		[ProtoMember(2)]
		public string RoleId;
	}

	[ProtoContract]
	public class C2SRoleStartMove : ProtoMessage
	{
		[ProtoMember(1)]
		public string RoleId;

		[ProtoMember(2)]
		public Vector3 Position;

		/// <summary>
		/// Corners is a repeated nested Vector3 list alongside the single Position.
		/// </summary>
		[ProtoMember(3)]
		public List<Vector3> Corners;
	}

	[ProtoContract]
	public class C2SRoleStopMove : ProtoMessage
	{
		[ProtoMember(1)]
		public string RoleId;

		[ProtoMember(2)]
		public Vector3 Position;
	}

	[ProtoContract]
	public class S2CRoleStartMove : ProtoMessage
	{
		[ProtoMember(1)]
		public string RoleId;

		[ProtoMember(2)]
		public Vector3 Position;

		[ProtoMember(3)]
		public List<Vector3> Corners;
	}

	[ProtoContract]
	public class S2CRoleStopMove : ProtoMessage
	{
		[ProtoMember(1)]
		public string RoleId;

		[ProtoMember(2)]
		public Vector3 Position;
	}

	/// <summary>
	/// SkillId is a string in this request, while S2CRoleUseSkill sends it as an int under a
	/// different tag number.
	/// </summary>
	[ProtoContract]
	public class C2SRoleUseSkill : ProtoMessage
	{
		[ProtoMember(1)]
		public string RoleId;

		[ProtoMember(2)]
		public Vector3 Position;

		[ProtoMember(3)]
		public string TargetId;

		[ProtoMember(4)]
		public string SkillId;
	}

	[ProtoContract]
	public class S2CRoleUseSkill : ProtoMessage
	{
		[ProtoMember(1)]
		public string RoleId;

		[ProtoMember(2)]
		public string TargetId;

		[ProtoMember(3)]
		public double UseTime;

		/// <summary>
		/// Tag 4 here is an int, unlike tag 4 in C2SRoleUseSkill, which is a string.
		/// </summary>
		[ProtoMember(4)]
		public int SkillId;

		[ProtoMember(5)]
		public Vector3 Position;
	}

	[ProtoContract]
	public class C2SCaveInfo : ProtoMessage
	{
	}

	[ProtoContract]
	public class S2CCaveInfo : ProtoMessage
	{
		[ProtoMember(1)]
		public int Level;

		[ProtoMember(2)]
		public int Settings;
	}

	[ProtoContract]
	public class C2SCaveSettings : ProtoMessage
	{
		[ProtoMember(1)]
		public int Settings;
	}

	[ProtoContract]
	public class S2CCaveSettings : ProtoMessage
	{
		[ProtoMember(1)]
		public int Settings;
	}

	[ProtoContract]
	public class C2SUpgradeCave : ProtoMessage
	{
	}

	/// <summary>
	/// Result is sent as a single byte value, as in S2CUpgradeLevel.
	/// </summary>
	[ProtoContract]
	public class S2CUpgradeCave : ProtoMessage
	{
		[ProtoMember(1)]
		public int Level;

		[ProtoMember(2)]
		public byte Result;
	}

	[ProtoContract]
	public class C2SXisui : ProtoMessage
	{
	}

	[ProtoContract]
	public class S2CXisui : ProtoMessage
	{
		[ProtoMember(1)]
		public int SoulRoots;

		[ProtoMember(2)]
		public byte NewSoulRoot;
	}

	[ProtoContract]
	public class C2SUpgradeLevel : ProtoMessage
	{
		[ProtoMember(1)]
		public int Settings;
	}

	[ProtoContract]
	public class S2CUpgradeLevel : ProtoMessage
	{
		[ProtoMember(1)]
		public byte Result;

		[ProtoMember(2)]
		public int Level;

		[ProtoMember(3)]
		public double[] Exp;
	}

	[ProtoContract]
	public class C2SUpgradeLvSettings : ProtoMessage
	{
		[ProtoMember(1)]
		public int Settings;
	}

	[ProtoContract]
	public class S2CUpgradeLvSettings : ProtoMessage
	{
		[ProtoMember(1)]
		public int Settings;
	}

	/// <summary>
	/// Type is a byte selector, and Delta travels next to the new Value so the receiver does not
	/// have to compute the difference.
	/// </summary>
	[ProtoContract]
	public class S2CUpdateExp : ProtoMessage
	{
		[ProtoMember(1)]
		public byte Type;

		[ProtoMember(2)]
		public double Value;

		[ProtoMember(3)]
		public double Delta;
	}

	[ProtoContract]
	public class C2SMakeItem : ProtoMessage
	{
		[ProtoMember(1)]
		public long ConfigId;
	}

	[ProtoContract]
	public class S2CMakeItem : ProtoMessage
	{
		[ProtoMember(1)]
		public long ConfigId;

		[ProtoMember(2)]
		public long Product;

		[ProtoMember(3)]
		public int Num;
	}

	[ProtoContract]
	public class C2SBagInfo : ProtoMessage
	{
	}

	/// <summary>
	/// RecycleSettings rides along with the full item list in the same response.
	/// </summary>
	[ProtoContract]
	public class S2CBagInfo : ProtoMessage
	{
		[ProtoMember(1)]
		public List<BagItem> Items;

		[ProtoMember(2)]
		public int RecycleSettings;
	}

	[ProtoContract]
	public class S2CUpdateBagItems : ProtoMessage
	{
		[ProtoMember(1)]
		public List<BagItem> Items;
	}

	[ProtoContract]
	public class C2STaskInfo : ProtoMessage
	{
		[ProtoMember(1)]
		public int Type;
	}

	[ProtoContract]
	public class S2CTaskInfo : ProtoMessage
	{
		[ProtoMember(1)]
		public List<TaskItem> Items;
	}

	[ProtoContract]
	public class S2CUpdateTasks : ProtoMessage
	{
		[ProtoMember(1)]
		public List<TaskItem> Items;
	}

	[ProtoContract]
	public class C2SShopInfo : ProtoMessage
	{
		[ProtoMember(1)]
		public int Type;
	}

	[ProtoContract]
	public class S2CShopInfo : ProtoMessage
	{
		[ProtoMember(1)]
		public List<ShopItem> Items;
	}

	[ProtoContract]
	public class S2CUpdateShopItems : ProtoMessage
	{
		[ProtoMember(1)]
		public List<ShopItem> Items;
	}

	/// <summary>
	/// Carries one BagItem rather than a list, unlike S2CUpdateBagItems.
	/// </summary>
	[ProtoContract]
	public class S2CUpdateEquipment : ProtoMessage
	{
		[ProtoMember(1)]
		public BagItem Item;
	}

	[ProtoContract]
	public class C2SGm : ProtoMessage
	{
		[ProtoMember(1)]
		public string Name;

		[ProtoMember(2)]
		public string Value;
	}

	[ProtoContract]
	public class C2STowerInfo : ProtoMessage
	{
	}

	/// <summary>
	/// Nests Ticket, so this contract also depends on Ticket's tag numbers.
	/// </summary>
	[ProtoContract]
	public class S2CTowerInfo : ProtoMessage
	{
		[ProtoMember(1)]
		public Ticket Ticket;

		[ProtoMember(2)]
		public int Settings;
	}

	[ProtoContract]
	public class C2STowerSettings : ProtoMessage
	{
		[ProtoMember(1)]
		public int Settings;
	}

	[ProtoContract]
	public class S2CTowerSettings : ProtoMessage
	{
		[ProtoMember(1)]
		public int Settings;
	}

	[ProtoContract]
	public class C2SUpgradeSkill : ProtoMessage
	{
		[ProtoMember(1)]
		public long ConfigId;
	}

	/// <summary>
	/// Mirrors the ConfigId, Level and Exp fields of Skill with the same tag numbers, though it is
	/// a separate class.
	/// </summary>
	[ProtoContract]
	public class S2CUpgradeSkill : ProtoMessage
	{
		[ProtoMember(1)]
		public long ConfigId;

		[ProtoMember(2)]
		public int Level;

		[ProtoMember(3)]
		public double Exp;
	}
}
