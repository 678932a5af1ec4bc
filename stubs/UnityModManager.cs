// Stand-in for Unity Mod Manager (UnityModManagerNet), the host program that loads the mod, not rebuilt:
// the mod's entry, its logger and callbacks, and its settings kept in Settings.xml in the mod's folder.
using System;
using System.IO;
using System.Xml.Serialization;

namespace UnityModManagerNet
{
	public class UnityModManager
	{
		// The mod's manifest, Info.json.
		public class ModInfo
		{
			public string Id { get; set; }
			public string AssemblyName { get; set; }
			public string EntryMethod { get; set; }
		}

		public class ModEntry
		{
			public ModInfo Info;
			public string Path;
			public ModLogger Logger;
			public Func<ModEntry, bool, bool> OnToggle;
			public Action<ModEntry> OnGUI;
			public Action<ModEntry> OnSaveGUI;

			public ModEntry(ModInfo info, string path)
			{
				Info = info;
				Path = path;
				Logger = new ModLogger(info.Id);
			}

			public class ModLogger
			{
				private readonly string id;

				public ModLogger(string id)
				{
					this.id = id;
				}

				public void Log(string text) => Console.WriteLine("[" + id + "] " + text);
			}
		}

		public class ModSettings
		{
			public virtual void Save(ModEntry modEntry) => Save(this, modEntry);

			public static void Save<T>(T data, ModEntry modEntry) where T : ModSettings, new()
			{
				using (var writer = new StreamWriter(GetPath(modEntry)))
				{
					new XmlSerializer(typeof(T)).Serialize(writer, data);
				}
			}

			public static T Load<T>(ModEntry modEntry) where T : ModSettings, new()
			{
				if (!File.Exists(GetPath(modEntry)))
				{
					return new T();
				}
				// A malformed Settings.xml throws here, whereas Unity Mod Manager logs it and
				// returns new T().
				using (var reader = File.OpenRead(GetPath(modEntry)))
				{
					return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
				}
			}

			private static string GetPath(ModEntry modEntry) => System.IO.Path.Combine(modEntry.Path, "Settings.xml");
		}
	}
}
