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

		public static T Find<T>(string name) where T : Component
		{
			return Engine.FindAny(name).GetComponent<T>();
		}
	}
}
