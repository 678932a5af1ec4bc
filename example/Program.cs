// The example plays the host's part on the stand-ins in stubs/: Unity Mod Manager loading the mod,
// and the game raising the events that the mod patches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using GameData;
using UnityEngine;
using UnityModManagerNet;

// 1. As Unity Mod Manager does: read Info.json, make the mod's entry, call its entry method, turn it on.
string folder = AppContext.BaseDirectory;
var info = JsonSerializer.Deserialize<UnityModManager.ModInfo>(File.ReadAllText(Path.Combine(folder, "Info.json")));
var entry = new UnityModManager.ModEntry(info, folder);
// EntryMethod names the type and the method together: "A.B.Load" splits at its last dot into type
// "A.B" and method "Load".
int dot = info.EntryMethod.LastIndexOf('.');
// Invoke with a null target needs the entry method to be public and static.
var load = Assembly.LoadFrom(Path.Combine(folder, info.AssemblyName)).GetType(info.EntryMethod.Substring(0, dot)).GetMethod(info.EntryMethod.Substring(dot + 1));
Console.WriteLine("Load " + info.Id + ": " + load.Invoke(null, new object[] { entry }));
Console.WriteLine("OnToggle(true): " + entry.OnToggle(entry, true));

// 2. The settings panel: draw it, click the toggle, draw it again, save.
entry.OnGUI(entry);
Console.WriteLine("click the toggle");
// This must match the toggle's text after trimming, and the flip shows only on the next OnGUI.
GUILayout.Click("剑冢BOSS是否使用正常健康值");
entry.OnGUI(entry);
entry.OnSaveGUI(entry);
Console.WriteLine("Settings.xml:\n" + File.ReadAllText(Path.Combine(folder, "Settings.xml")));

// 3. As the game does: a small world, a battle won against a Sword Tomb boss.
var game = DateFile.instance;
// The tests expect the new associate's property 29 to equal the main actor's.
game.mianActorId = game.MakeNewActor();
Characters.SetCharProperty(game.mianActorId, 29, "太吾");
int villager = game.MakeNewActor();
game.AddGangDate(16, 9, villager);
// Preset 2001 lies in the range the patch accepts, and the boss's own properties below override
// the preset's.
var preset = new Dictionary<int, string> { [0] = "莫女", [5] = "剑冢", [14] = "2", [15] = "900", [16] = "4", [20] = "1", [21] = "80", [22] = "80", [23] = "80", [101] = "10001|3001", [995] = "2001" };
for (int key = 501; key <= 516; key++)
{
	preset[key] = "100";
}
game.presetActorDate[2001] = preset;
int boss = game.MakeNewActor();
Characters.SetCharProperty(boss, 997, "2001");
Characters.SetCharProperty(boss, 61, "120");
Characters.SetCharProperty(boss, 906, "150001&10|170003&10|150002&5");
game.actorGongFas[boss] = new Dictionary<int, int[]> { [150001] = new[] { 10 }, [170003] = new[] { 10 }, [150002] = new[] { 5 } };
// The patch looks only at enemyBattlerIdDate[0].
game.enemyBattlerIdDate.Add(boss);
Console.WriteLine("BattleEnd won against boss " + boss + " of preset 2001");
new BattleEndWindow().BattleEnd(true, 0);
int associate = game.actorFamily.Last();
Console.WriteLine("new associate " + associate + ", in gang 16 at level 9: " + game.gangActorDate[16][9].Contains(associate));
foreach (int key in new[] { 0, 5, 11, 12, 13, 14, 15, 16, 19, 20, 29, 61, 101, 501, 906, 995 })
{
	Console.WriteLine("  " + key + ": " + game.GetActorDate(associate, key));
}

// 4. Children, a religion name and leaving the gang.
int child = game.MakeNewChildren(villager, associate);
Console.WriteLine("MakeNewChildren: child's face " + game.GetActorDate(child, 995) + ", associate's face " + game.GetActorDate(associate, 995));
game.SetActorReligionName(associate, 5, 0, true);
Console.WriteLine("SetActorReligionName with noHir: associate's face " + game.GetActorDate(associate, 995) + ", property 2 " + game.GetActorDate(associate, 2));
game.RemoveGangActor(16, 9, associate);
Console.WriteLine("RemoveGangActor: associate's property 2 " + game.GetActorDate(associate, 2));
