/*
 * Runs after BattleEndWindow.BattleEnd. When the mod is enabled and battleEndTyp is 0, it reads
 * the first enemy's preset id from key 997, and ids 2001–2009 are recruited through
 * BossAssociate.GetBoss.
 */
using Harmony12;

namespace BossAssociateMod
{
	[HarmonyPatch(typeof(BattleEndWindow), "BattleEnd")]
	public static class BattleEndWindow_BattleEnd_Patch
	{
		private static void Postfix(BattleEndWindow __instance, int ___battleEndTyp)
		{
			if (Main.enabled && ___battleEndTyp == 0)
			{
				int bossId = DateFile.instance.enemyBattlerIdDate[0];
				int presetId = int.Parse(DateFile.instance.GetActorDate(bossId, 997));
				if (presetId > 2000 && presetId < 2010)
				{
					BossAssociate.GetBoss(bossId, presetId);
				}
			}
		}
	}
}
