// Plays typed commands through the host, as a person would, and gives back what the game printed.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Runs share the engine, Console.Out and the saves folder, so the assembly's tests run one at
	/// a time.
	/// </summary>
	public static class Play
	{
		/// <summary>A fresh run (no saves, no PlayerPrefs), or with keepSaves a restart that finds the last run's.</summary>
		public static string Run(string commands, bool keepSaves = false) { return Run(new StringReader(commands), keepSaves); }
		/// <summary>A script: the commands it yields, one a line; its code between two commands runs when the host reads
		/// the next line, after the commands before it were played.</summary>
		public static string Run(IEnumerable<string> script, bool keepSaves = false) { return Run(new Script(script), keepSaves); }
		public static string Run(TextReader input, bool keepSaves = false)
		{
			string saves = Application.persistentDataPath;
			// A fresh run deletes the whole persistent data folder, so no save file from an
			// earlier run is found.
			if (!keepSaves && Directory.Exists(saves)) Directory.Delete(saves, true);
			TextWriter before = Console.Out;
			StringWriter output = new StringWriter();
			// The game's console output is captured for the run; the finally puts the old writer
			// back even when the host throws.
			Console.SetOut(output);
			try { Host.Program.Run(input); }
			finally { Console.SetOut(before); }
			return output.ToString();
		}

		/// <summary>Plays a job on a new floor until it works, at most three floors. The game seeds each floor from the
		/// clock, and a floor's layout can leave a job's scene without what it needs (an enemy within reach, ...).</summary>
		public static void OnSomeFloor(Action job)
		{
			// The third try has no filter, so its exception escapes and fails the test; exceptions
			// from the first two are swallowed.
			for (int floor = 1; ; floor++)
			{
				try { job(); return; }
				catch (Exception) when (floor < 3) { }
			}
		}

		sealed class Script : TextReader
		{
			readonly IEnumerator<string> lines;
			public Script(IEnumerable<string> lines) { this.lines = lines.GetEnumerator(); }
			/// <summary>
			/// Returns null after the last line, which tells the host the input has ended.
			/// </summary>
			public override string ReadLine() { return lines.MoveNext() ? lines.Current : null; }
		}

		/// <summary>Steps played through the host: commands (one or more lines), an Action for what the person does (or
		/// the test looks at) meanwhile, run when the host reads the next line, a Func for commands that depend on it.</summary>
		public sealed class Steps : TextReader
		{
			readonly Queue<string> lines = new Queue<string>();
			readonly Queue<object> steps;
			public Steps(object[] steps) { this.steps = new Queue<object>(steps); }
			public override string ReadLine()
			{
				// This loops because an Action or an empty string adds no lines; the host is only
				// given null once every step is used up.
				while (lines.Count == 0 && steps.Count > 0)
				{
					object s = steps.Dequeue();
					// An Action runs only when the host asks for the next line, so the commands
					// before it have already been played. A Func is called just as late, after
					// those Actions.
					if (s is Action a) a();
					else foreach (string l in (s is Func<string> f ? f() : (string)s).Split('\n')) if (l.Length > 0) lines.Enqueue(l);
				}
				return lines.Count > 0 ? lines.Dequeue() : null;
			}
		}

		public static T Find<T>(string name) where T : Component
		{
			return Engine.FindAny(name).GetComponent<T>();
		}
	}
}
