using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BossAssociateMod;
using GameData;
using UnityEngine;
using UnityModManagerNet;
using Xunit;

// The mod is loaded once for the whole run, as its patches are global; the tests share the game's world.
public class ModTests
{
	private const string TOGGLE = "剑冢BOSS是否使用正常健康值";
	private static readonly UnityModManager.ModEntry entry;
	private static readonly bool loadedChangeHealth;
	private static readonly DateFile game = DateFile.instance;

	static ModTests()
	{
		entry = new UnityModManager.ModEntry(new UnityModManager.ModInfo { Id = "BossAssociateMod" }, Directory.CreateTempSubdirectory().FullName);
		// Settings.xml is written before Main.Load, so Load finds changeHealth true in the file
		// rather than a default.
		UnityModManager.ModSettings.Save(new Main.Settings { changeHealth = true }, entry);
		Main.Load(entry);
		// The value is captured here because later tests overwrite Main.settings.changeHealth.
		loadedChangeHealth = Main.settings.changeHealth;
		entry.OnToggle(entry, true);
		game.mianActorId = game.MakeNewActor();
		Characters.SetCharProperty(game.mianActorId, 29, "太吾");
	}

	// A boss of the preset as the enemy of the battle.
	private static int Boss(int presetId)
	{
		// The preset's face, property 995, is the single part "77", so the checks below can tell
		// whether an actor's face came from the preset.
		game.presetActorDate[presetId] = new Dictionary<int, string> { [0] = "莫女", [5] = "剑冢", [14] = "2", [15] = "900", [16] = "4", [20] = "1", [101] = "10001|3001", [995] = "77" };
		int bossId = game.MakeNewActor();
		Characters.SetCharProperty(bossId, 997, presetId.ToString());
		Characters.SetCharProperty(bossId, 61, "100");
		Characters.SetCharProperty(bossId, 906, "150001&10|170003&10|150002&5");
		game.actorGongFas[bossId] = new Dictionary<int, int[]> { [150001] = new[] { 10 }, [170003] = new[] { 10 }, [150002] = new[] { 5 } };
		// Earlier tests leave their bosses in the shared list, so it is cleared to make this boss
		// the only enemy.
		game.enemyBattlerIdDate.Clear();
		game.enemyBattlerIdDate.Add(bossId);
		return bossId;
	}

	// Ends the battle; gives the actor who joined the family, if any.
	private static int? EndBattle(int battleEndTyp)
	{
		int count = game.actorFamily.Count;
		new BattleEndWindow().BattleEnd(battleEndTyp == 0, battleEndTyp);
		// An unchanged family count means nobody joined, and the result is null.
		return game.actorFamily.Count > count ? game.actorFamily.Last() : null;
	}

	private static int Associate()
	{
		Boss(2001);
		return EndBattle(0).Value;
	}

	private static string P(int id, int key) => game.GetActorDate(id, key);

	[Fact]
	public void LoadAppliesPatchesReadsSettingsAndSetsCallbacks()
	{
		Assert.Equal(4, HarmonyLib.Harmony.GetAllPatchedMethods().Count());
		Assert.True(loadedChangeHealth);
		Assert.Same(entry.Logger, Main.Logger);
		Assert.NotNull(entry.OnToggle);
		Assert.NotNull(entry.OnGUI);
		Assert.NotNull(entry.OnSaveGUI);
	}

	[Fact]
	public void ToggleTurnsOnAndRefusesOff()
	{
		Assert.True(entry.OnToggle(entry, true));
		// Turning the mod off is refused: the call returns false, and Main.enabled stays true.
		Assert.False(entry.OnToggle(entry, false));
		Assert.True(Main.enabled);
	}

	[Fact]
	public void SettingsPanelFlipsAndSavesChangeHealth()
	{
		// The value starts as true, so the first draw shows [x] and the click makes the second
		// draw show [ ].
		Main.settings.changeHealth = true;
		var screen = new StringWriter();
		var console = Console.Out;
		Console.SetOut(screen);
		entry.OnGUI(entry);
		GUILayout.Click(TOGGLE);
		entry.OnGUI(entry);
		Console.SetOut(console);
		Assert.Contains("[x] " + TOGGLE, screen.ToString());
		Assert.Contains("[ ] " + TOGGLE, screen.ToString());
		Assert.Contains("60-100", screen.ToString());
		entry.OnSaveGUI(entry);
		// Load reads back the file that OnSaveGUI just wrote, which holds the flipped false.
		Assert.False(UnityModManager.ModSettings.Load<Main.Settings>(entry).changeHealth);
	}

	[Fact]
	public void DefeatedBossJoinsVillageAndFamily()
	{
		Main.settings.changeHealth = false;
		int bossId = Boss(2001);
		int id = EndBattle(0).Value;
		Assert.Equal(("77", "莫女", "剑冢", "2", "900", "4", "1"), (P(id, 995), P(id, 0), P(id, 5), P(id, 14), P(id, 15), P(id, 16), P(id, 20)));
		// With changeHealth false, properties 12 and 13 are 500. With it true, the second battle
		// expects property 12 within 60 to 99.
		Assert.Equal(("太吾", "16", "500", "500", "100"), (P(id, 29), P(id, 19), P(id, 12), P(id, 13), P(id, 61)));
		Assert.StartsWith("9997|3001|4001|0|", P(id, 101));
		Assert.InRange(P(id, 101).Split('|').Length, 9, 10);
		Assert.Equal("150002&5|150001&10", P(id, 906));
		// The boss loses its 170003 skill, and the associate's property 906 lists the rest in
		// reverse order.
		Assert.Equal(new[] { 150001, 150002 }, game.actorGongFas[bossId].Keys.Order());
		Assert.Contains(id, game.gangActorDate[16][9]);

		Main.settings.changeHealth = true;
		Boss(2009);
		Assert.InRange(int.Parse(P(EndBattle(0).Value, 12)), 60, 99);
	}

	[Fact]
	public void LostBattleOrOtherEnemyMakesNobody()
	{
		Boss(2001);
		Assert.Null(EndBattle(1));
		Boss(2010);
		Assert.Null(EndBattle(0));
	}

	[Fact]
	public void ChildOfAssociateGetsFullFaceAndParentsKeepTheirs()
	{
		int mother = Associate();
		int father = game.MakeNewActor();
		var faces = (P(father, 995), P(father, 996), P(mother, 995), P(mother, 996));
		int child = game.MakeNewChildren(father, mother);
		// The mother's face is "77", not eight parts, so the child's face is expected to come
		// whole from the father. Neither parent's face or property 996 changes.
		Assert.Equal(P(father, 995), P(child, 995));
		Assert.Equal(faces, (P(father, 995), P(father, 996), P(mother, 995), P(mother, 996)));
	}

	[Fact]
	public void AssociateLeavingGangKeepsHolyOrdersOthersLeaveThem()
	{
		int associate = Associate();
		int villager = game.MakeNewActor();
		game.AddGangDate(16, 9, villager);
		foreach (int id in new[] { associate, villager })
		{
			Characters.SetCharProperty(id, 2, "5");
			game.RemoveGangActor(16, 9, id);
		}
		// RemoveGangActor resets the villager's property 2 to "0", but the associate keeps "5".
		Assert.Equal(("5", "0"), (P(associate, 2), P(villager, 2)));
		Assert.DoesNotContain(associate, game.gangActorDate[16][9]);
	}

	[Fact]
	public void ReligionNameKeepsAssociateFaceWholeOthersAreShaved()
	{
		int associate = Associate();
		int villager = game.MakeNewActor();
		game.SetActorReligionName(associate, 5, 0, true);
		game.SetActorReligionName(villager, 5, 0, true);
		Assert.Equal(("77", "5"), (P(associate, 995), P(associate, 2)));
		// Index 7 is DateFile.HAIR. The villager's hair part is shaved, while the associate's face
		// stays "77".
		Assert.Equal("0", P(villager, 995).Split('|')[DateFile.HAIR]);
	}
}
