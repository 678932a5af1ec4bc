// Stand-in for the Unity engine (UnityEngine.dll), not rebuilt: its random numbers, and a GUILayout
// that draws the settings panel as text lines on the console.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random rnd = new System.Random();

		// Unity's rule for ints: min is included, max is excluded.
		public static int Range(int min, int max) => rnd.Next(min, max);
	}

	public static class GUILayout
	{
		private static readonly HashSet<string> clicks = new HashSet<string>();

		// The host's click on a toggle: the next Toggle with this text returns the flipped value.
		public static void Click(string text) => clicks.Add(text.Trim());

		public static void BeginVertical(string style) => Console.WriteLine("+-- " + style);

		public static bool Toggle(bool value, string text)
		{
			if (clicks.Remove(text.Trim()))
			{
				value = !value;
			}
			Console.WriteLine((value ? "| [x] " : "| [ ] ") + text);
			return value;
		}

		public static void Label(string text) => Console.WriteLine("| " + text);

		public static void EndVertical() => Console.WriteLine("+--");
	}
}
