/*
 * Wraps DateFile.MakeNewChildren so that parents whose face passes CheckUsedUI carry substitute
 * face data while the child is made. Prefix saves each such parent's original face and face color
 * into __state and writes the substitutes. Harmony hands __state to Postfix, which writes the
 * saved values back for every parent with an entry. Prefix always creates __state, so Postfix can
 * read it even when the mod is off.
 */
using Harmony12;
using System.Collections.Generic;

namespace BossAssociateMod
{
	[HarmonyPatch(typeof(DateFile), "MakeNewChildren")]
	public static class MakeNewChildren_Patch
	{

		/// <summary>
		/// Keys 1–4 index the __state dictionary, while FACE and FACE_COLOR are actor property
		/// keys.
		/// </summary>
		public struct TEMP{
			public const int MOTHER_FACE = 1;
			public const int MOTHER_FACE_COLOR = 2;
			public const int FARTHER_FACE = 3;
			public const int FARTHER_FACE_COLOR = 4;
			public const int FACE = 995;
			public const int FACE_COLOR = 996;
			public const int SEX_MAN = 1;
			public const int SEX_FEMALE = 2;
        }

		private static bool CheckUsedUI(DateFile instance, int userId)
		{
			// only me overload the value is string array
			return instance.GetActorDate(userId, TEMP.FACE).Split('|').Length == 1;
		}

		/// <summary>
		/// Restores only the parents recorded in __state. The color is read alongside its face key
		/// because Prefix always adds the two as a pair.
		/// </summary>
		private static void Postfix(DateFile __instance, int fatherId, int motherId, Dictionary<int, string> __state)
		{
			if (Main.enabled)
			{
				if (__state.ContainsKey(TEMP.MOTHER_FACE))
				{
					GameData.Characters.SetCharProperty(motherId, TEMP.FACE, __state.GetValueSafe(TEMP.MOTHER_FACE));
					GameData.Characters.SetCharProperty(motherId, TEMP.FACE_COLOR, __state.GetValueSafe(TEMP.MOTHER_FACE_COLOR));
				}
				if (__state.ContainsKey(TEMP.FARTHER_FACE))
				{
					GameData.Characters.SetCharProperty(fatherId, TEMP.FACE, __state.GetValueSafe(TEMP.FARTHER_FACE));
					GameData.Characters.SetCharProperty(fatherId, TEMP.FACE_COLOR, __state.GetValueSafe(TEMP.FARTHER_FACE_COLOR));
				}
			}
		}

		private static void Prefix(DateFile __instance, int fatherId, int motherId, out Dictionary<int, string> __state)
		{
			__state = new Dictionary<int, string>();
			if (Main.enabled)
			{
				// When both parents pass, each one gets a face copied from a random existing
				// character plus a random color.
				if (CheckUsedUI(__instance, motherId) && CheckUsedUI(__instance, fatherId))
				{
					__state.Add(TEMP.FARTHER_FACE, __instance.GetActorDate(fatherId, TEMP.FACE));
					__state.Add(TEMP.FARTHER_FACE_COLOR, __instance.GetActorDate(fatherId, TEMP.FACE_COLOR));
					__state.Add(TEMP.MOTHER_FACE, __instance.GetActorDate(motherId, TEMP.FACE));
					__state.Add(TEMP.MOTHER_FACE_COLOR, __instance.GetActorDate(motherId, TEMP.FACE_COLOR));

					GameData.Characters.SetCharProperty(motherId, TEMP.FACE, BossAssociate.RandFace(TEMP.SEX_FEMALE, 0));
					GameData.Characters.SetCharProperty(motherId, TEMP.FACE_COLOR, BossAssociate.RandFaceColor());

					GameData.Characters.SetCharProperty(fatherId, TEMP.FACE, BossAssociate.RandFace(TEMP.SEX_MAN, 0));
					GameData.Characters.SetCharProperty(fatherId, TEMP.FACE_COLOR, BossAssociate.RandFaceColor());
				}
				else
				{
					// When only one parent passes, it borrows the other parent's face and gets a
					// random color. At most one of the two blocks runs here, since both passing
					// takes the branch above.
					if (CheckUsedUI(__instance, motherId))
					{
						__state.Add(TEMP.MOTHER_FACE, __instance.GetActorDate(motherId, TEMP.FACE));
						__state.Add(TEMP.MOTHER_FACE_COLOR, __instance.GetActorDate(motherId, TEMP.FACE_COLOR));
						GameData.Characters.SetCharProperty(motherId, TEMP.FACE, __instance.GetActorDate(fatherId, TEMP.FACE));
						GameData.Characters.SetCharProperty(motherId, TEMP.FACE_COLOR, BossAssociate.RandFaceColor());
					}
					if (CheckUsedUI(__instance, fatherId))
					{
						__state.Add(TEMP.FARTHER_FACE, __instance.GetActorDate(fatherId, TEMP.FACE));
						__state.Add(TEMP.FARTHER_FACE_COLOR, __instance.GetActorDate(fatherId, TEMP.FACE_COLOR));
						GameData.Characters.SetCharProperty(fatherId, TEMP.FACE, __instance.GetActorDate(motherId, TEMP.FACE));
						GameData.Characters.SetCharProperty(fatherId, TEMP.FACE_COLOR, BossAssociate.RandFaceColor());
					}
				}
			}
		}
	}
}
