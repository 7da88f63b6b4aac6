/*
 * Name-to-Type registry for protocol types; registering a name again replaces the earlier type.
 */
using System;
using System.Collections.Generic;

namespace PelbeRa
{
	/// <summary>
	/// 协议类型注册表，按全名登记
	/// </summary>
	public static class PBType
	{
		private static Dictionary<string, Type> mTypes = new Dictionary<string, Type>();

		public static void RegisterType(string name, Type type)
		{
			mTypes[name] = type;
		}
	}
}
