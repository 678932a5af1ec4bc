/*
 * Around DateFile.RemoveGangActor, Prefix saves property 2 of an actor that passes CheckUsedUI and
 * sets it to "0", and Postfix restores it from __state. Write failures are logged, not rethrown.
 */
using Harmony12;
using System;

namespace BossAssociateMod
{
	[HarmonyPatch(typeof(DateFile), "RemoveGangActor")]
	public static class RemoveGangActor_Patch
	{
		/// <summary>
		/// The check is repeated after the call, so the value is restored only if the actor still
		/// passes it.
		/// </summary>
		private static void Postfix(DateFile __instance, int actorId, string __state)
		{
			if (Main.enabled && BossAssociate.CheckUsedUI(actorId))
			{
				try
				{
					GameData.Characters.SetCharProperty(actorId, 2, __state);
				}
				catch (Exception ex)
				{
					Main.Logger.Log(ex.Message);
					Main.Logger.Log(ex.StackTrace);
				}
			}
		}

		private static void Prefix(DateFile __instance, int actorId, out string __state)
		{
			__state = "0";
			if (Main.enabled && BossAssociate.CheckUsedUI(actorId))
			{
				__state = __instance.GetActorDate(actorId, 2);
				try
				{
					GameData.Characters.SetCharProperty(actorId, 2, "0");
				}
				catch (Exception ex)
				{
					Main.Logger.Log(ex.Message);
					Main.Logger.Log(ex.StackTrace);
				}
			}
		}
	}
}
