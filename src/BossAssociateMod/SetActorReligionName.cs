/*
 * Before DateFile.SetActorReligionName runs, it forces noHir false for actors passing CheckUsedUI
 * while the mod is enabled.
 */
using Harmony12;

namespace BossAssociateMod
{
	[HarmonyPatch(typeof(DateFile), "SetActorReligionName")]
	public static class SetActorReligionName
	{
		private static void Prefix(DateFile __instance, int actorId, int gangValueId, int typ, ref bool noHir)
		{
			if (Main.enabled && BossAssociate.CheckUsedUI(actorId))
			{
				noHir = false;
			}
		}
	}
}
