// Stand-in for the game The Scroll of Taiwu (its Assembly-CSharp), not rebuilt: a plain in-memory world
// with the members that the mod calls and patches, and what the host needs to drive them.
// The patched methods are kept from inlining, so that Harmony's patches always run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GameData;

namespace GameData
{
	// Each actor's properties: strings keyed by property number.
	public static class Characters
	{
		private static readonly Dictionary<int, Dictionary<int, string>> chars = new Dictionary<int, Dictionary<int, string>>();

		public static bool HasChar(int id) => chars.ContainsKey(id);

		public static bool HasCharProperty(int id, int key) => HasChar(id) && chars[id].ContainsKey(key);

		public static string GetCharProperty(int id, int key) => chars[id][key];

		public static void SetCharProperty(int id, int key, string value)
		{
			if (!HasChar(id))
			{
				chars[id] = new Dictionary<int, string>();
			}
			chars[id][key] = value;
		}
	}
}

public class DateFile
{
	public const int FACE_PARTS = 8;
	public const int HAIR = 7;

	public static DateFile instance = new DateFile();

	public Dictionary<int, Dictionary<int, string>> presetActorDate = new Dictionary<int, Dictionary<int, string>>();
	public List<int> enemyBattlerIdDate = new List<int>();
	public Dictionary<int, Dictionary<int, int[]>> actorGongFas = new Dictionary<int, Dictionary<int, int[]>>();
	// gang id to level to its actors
	public Dictionary<int, Dictionary<int, List<int>>> gangActorDate = new Dictionary<int, Dictionary<int, List<int>>>();
	// the player's family
	public List<int> actorFamily = new List<int>();
	public int mianActorId;

	private readonly Random rnd = new Random();
	private int nextActorId = 10001;
	private int nextItemId = 1;

	// The actor's own property, else that of its preset (its property 997), else "0".
	public string GetActorDate(int id, int key)
	{
		if (Characters.HasCharProperty(id, key))
		{
			return Characters.GetCharProperty(id, key);
		}
		if (Characters.HasCharProperty(id, 997) && presetActorDate.TryGetValue(int.Parse(Characters.GetCharProperty(id, 997)), out var preset) && preset.ContainsKey(key))
		{
			return preset[key];
		}
		return "0";
	}

	public string GetActorDate(int id, int key, bool applyBonus) => GetActorDate(id, key);

	public int MianActorID() => mianActorId;

	public int MakeNewActor()
	{
		int id = nextActorId++;
		Characters.SetCharProperty(id, 995, RandParts(50));
		Characters.SetCharProperty(id, 996, RandParts(10));
		Characters.SetCharProperty(id, 2, "0");
		return id;
	}

	private string RandParts(int max) => string.Join("|", Enumerable.Range(0, FACE_PARTS).Select(i => rnd.Next(1, max)));

	public int MakeNewItem(int itemId, int a, int b, int c, int d) => nextItemId++;

	public void AddGangDate(int gangId, int level, int actorId)
	{
		if (!gangActorDate.ContainsKey(gangId))
		{
			gangActorDate[gangId] = new Dictionary<int, List<int>>();
		}
		if (!gangActorDate[gangId].ContainsKey(level))
		{
			gangActorDate[gangId][level] = new List<int>();
		}
		gangActorDate[gangId][level].Add(actorId);
	}

	// Leaving a gang also leaves holy orders.
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RemoveGangActor(int gangId, int level, int actorId)
	{
		gangActorDate[gangId][level].Remove(actorId);
		Characters.SetCharProperty(actorId, 2, "0");
	}

	public void AddActorToFamily(int actorId) => actorFamily.Add(actorId);

	// The stand-in keeps no cache of features.
	public void ActorFeaturesCacheReset(int actorId) { }

	// The child's face takes each part from the father or the mother, so both need all parts.
	[MethodImpl(MethodImplOptions.NoInlining)]
	public int MakeNewChildren(int fatherId, int motherId)
	{
		string[] father = GetActorDate(fatherId, 995).Split('|');
		string[] mother = GetActorDate(motherId, 995).Split('|');
		int childId = MakeNewActor();
		Characters.SetCharProperty(childId, 995, string.Join("|", Enumerable.Range(0, FACE_PARTS).Select(i => new[] { father[i], mother[i] }[rnd.Next(2)])));
		return childId;
	}

	// The actor takes holy orders; with noHir the hair part of its face is shaved.
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetActorReligionName(int actorId, int gangValueId, int typ, bool noHir)
	{
		Characters.SetCharProperty(actorId, 2, gangValueId.ToString());
		if (noHir)
		{
			string[] face = GetActorDate(actorId, 995).Split('|');
			face[HAIR] = "0";
			Characters.SetCharProperty(actorId, 995, string.Join("|", face));
		}
	}
}

public class BattleEndWindow
{
	// 0: the player won
	private int battleEndTyp;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void BattleEnd(bool actorWin, int battleEndTyp)
	{
		this.battleEndTyp = battleEndTyp;
	}
}
