/*
 * Entry point for Unity Mod Manager. Load applies every Harmony patch in this assembly, loads
 * Settings and hooks the toggle and settings-panel callbacks. The enabled flag gates every patch,
 * and BossAssociate.GetAge reads settings.changeHealth.
 */
using Harmony12;
using System.Reflection;
using UnityEngine;
using UnityModManagerNet;

namespace BossAssociateMod
{
	public static class Main
	{
		public static bool enabled;
		public static UnityModManager.ModEntry.ModLogger Logger;
		public static Settings settings;

		public static bool Load(UnityModManager.ModEntry modEntry)
		{
			var harmony = HarmonyInstance.Create(modEntry.Info.Id);
			harmony.PatchAll(Assembly.GetExecutingAssembly());
			settings = Settings.Load<Settings>(modEntry);

			Logger = modEntry.Logger;
			modEntry.OnToggle = OnToggle;
			modEntry.OnGUI = OnGUI;
			modEntry.OnSaveGUI = OnSaveGUI;
			return true;
		}

		public class Settings : UnityModManager.ModSettings
		{
            /// <summary>
            /// When true, GetAge gives the boss a health of 60–99 instead of the fixed 500.
            /// </summary>
            public bool changeHealth;
			public override void Save(UnityModManager.ModEntry modEntry)
			{
				Save(this, modEntry);
			}
		}

		/// <summary>
		/// Draws the single checkbox that edits changeHealth; OnSaveGUI then persists it.
		/// </summary>
		static void OnGUI(UnityModManager.ModEntry modEntry)
		{
            GUILayout.BeginVertical("Box");
            settings.changeHealth = GUILayout.Toggle(settings.changeHealth, "剑冢BOSS是否使用正常健康值 ");
            GUILayout.Label("说明： 选择正常健康值则BOSS只有随机60-100年寿命-年龄");
            GUILayout.EndVertical();
		}

		static void OnSaveGUI(UnityModManager.ModEntry modEntry)
		{
			settings.Save(modEntry);
		}


		// Called when the mod is turned to on/off.
		// true = mod.running = true
		// false = mod.running = false
		public static bool OnToggle(UnityModManager.ModEntry modEntry, bool value)
		{
			if (!value)
			{
				return false;
			}

			enabled = value;
			return true;
		}
	}
}
