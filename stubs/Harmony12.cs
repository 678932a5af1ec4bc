// Stand-in for Harmony12, Unity Mod Manager's renamed copy of Harmony 1.2 (not served):
// it hands the patching on to Lib.Harmony 2.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Harmony12
{
	public class HarmonyInstance
	{
		private readonly HarmonyLib.Harmony harmony;

		private HarmonyInstance(string id)
		{
			harmony = new HarmonyLib.Harmony(id);
		}

		public static HarmonyInstance Create(string id) => new HarmonyInstance(id);

		// Applies the Prefix and Postfix of each class marked [HarmonyPatch] in the assembly.
		public void PatchAll(Assembly assembly) => harmony.PatchAll(assembly);
	}

	public class HarmonyPatch : HarmonyLib.HarmonyPatch
	{
		public HarmonyPatch(Type declaringType, string methodName) : base(declaringType, methodName) { }
	}

	public static class GeneralExtensions
	{
		public static T GetValueSafe<S, T>(this Dictionary<S, T> dictionary, S key) => HarmonyLib.GeneralExtensions.GetValueSafe(dictionary, key);
	}
}
