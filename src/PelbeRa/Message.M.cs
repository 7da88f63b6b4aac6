using System;
using ProtoBuf;

namespace PelbeRa
{
	/// <summary>
	/// Generic reply to an admin request; Code holds the error code, and callers must agree which
	/// value means success since none is fixed here.
	/// </summary>
	[ProtoContract]
	public class M2SResponse: ProtoMessage
	{
		/// <summary>
		/// errCode
		/// </summary>
		[ProtoMember(1)]
		public Int32 Code;

		/// <summary>
		/// Carries the result payload as a string, so its format is agreed by each request type and
		/// not checked here.
		/// </summary>
		[ProtoMember(2)]
		public string Data;
	}
	
	/// <summary>
	/// Admin mail; Attachments is one string, so item lists must be packed into it in a format the
	/// server parses.
	/// </summary>
	[ProtoContract]
	public class M2SMail: ProtoMessage
	{
		/// <summary>
		/// 收件角色
		/// </summary>
		[ProtoMember(1)]
		public string Receiver;

		/// <summary>
		/// 标题
		/// </summary>
		[ProtoMember(2)]
		public string Title;

		/// <summary>
		/// 内容
		/// </summary>
		[ProtoMember(3)]
		public string Content;

		/// <summary>
		/// 附件
		/// </summary>
		[ProtoMember(4)]
		public string Attachments;
	}

	/// <summary>
	/// A LoopCount of zero means the notice will not repeat; LoopInterval units are set by the
	/// server.
	/// </summary>
	[ProtoContract]
	public class M2SNotice: ProtoMessage
	{
		/// <summary>
		/// 内容
		/// </summary>
		[ProtoMember(1)]
		public string Content;

		/// <summary>
		/// 循环次数
		/// </summary>
		[ProtoMember(2)]
		public Int32 LoopCount;

		/// <summary>
		/// 循环间隔
		/// </summary>
		[ProtoMember(3)]
		public Int32 LoopInterval;
	}

	/// <summary>
	/// 封号
	/// </summary>
	[ProtoContract]
	public class M2SFrozen: ProtoMessage
	{
		/// <summary>
		/// 角色Id
		/// </summary>
		[ProtoMember(1)]
		public string RoleId;

		/// <summary>
		/// 封禁时间
		/// </summary>
		[ProtoMember(2)]
		public Int64 FrozenTime;
	}

	/// <summary>
	/// 设置白名单
	/// </summary>
	[ProtoContract]
	public class M2SSetWhitelist: ProtoMessage
	{
		/// <summary>
		/// 角色Id
		/// </summary>
		[ProtoMember(1)]
		public string RoleId;
	}

	/// <summary>
	/// 设置满级状态
	/// </summary>
	[ProtoContract]
	public class M2SSetFullLevel: ProtoMessage
	{
		/// <summary>
		/// 角色Id
		/// </summary>
		[ProtoMember(1)]
		public string RoleId;
	}

	/// <summary>
	/// 关闭服务器
	/// </summary>
	[ProtoContract]
	public class M2SStopServer: ProtoMessage
	{

	}

	/// <summary>
	/// 重启服务
	/// </summary>
	[ProtoContract]
	public class M2SRestartServer: ProtoMessage
	{

	}
}
