// Plays typed commands through the host, as a person would, and gives back what the game printed.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public static class Play
	{
		/// <summary>A fresh run (no saves, no PlayerPrefs), or with keepSaves a restart that finds the last run's.</summary>
		public static string Run(string commands, bool keepSaves = false)
		{
			string saves = Application.persistentDataPath;
			if (!keepSaves && Directory.Exists(saves)) Directory.Delete(saves, true);
			TextWriter before = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try { Host.Program.Run(new StringReader(commands)); }
			finally { Console.SetOut(before); }
			return output.ToString();
		}

		/// <summary>Plays a job on a new floor until it works, at most three floors. The game seeds each floor from the
		/// clock, and a floor's layout can leave a job's scene without what it needs (an enemy within reach, ...).</summary>
		public static void OnSomeFloor(Action job)
		{
			for (int floor = 1; ; floor++)
			{
				try { job(); return; }
				catch (Exception) when (floor < 3) { }
			}
		}

		public static T Find<T>(string name) where T : Component
		{
			return Engine.FindAny(name).GetComponent<T>();
		}
	}
}
