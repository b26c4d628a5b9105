// The host: does the engine's part. It builds the scene in code (Scene.cs), runs the frames and reads
// typed commands, one a line, from standard input: wait N, click NAME, key NAME [N], move X Y, type TEXT,
// touch A B [N], show NAME, quit. At the end of input it quits.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Run(Console.In);
		}

		/// <summary>Builds the scene, starts it, and plays the commands read from input.</summary>
		public static void Run(TextReader input)
		{
			Scene.Build();
			Engine.RunFrames(1);
			string line;
			while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				if (!Command(line)) break;
			}
			Engine.Quitting();
		}

		static bool Command(string line)
		{
			string[] parts = line.Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "wait":
					Engine.RunFrames(ParseInt(arg, 1));
					break;
				case "click":
				{
					GameObject target = Named(arg);
					if (target == null) break;
					Engine.pointerTarget = target;
					Engine.Hold("Mouse0", 1);
					Engine.RunFrames(1);
					break;
				}
				case "key":
				{
					string[] k = arg.Split(' ');
					int n = k.Length > 1 ? ParseInt(k[k.Length - 1], 1) : 1;
					string name = k.Length > 1 && int.TryParse(k[k.Length - 1], out _) ? string.Join(" ", k.Take(k.Length - 1)) : arg;
					Engine.Hold(name, n);
					Engine.RunFrames(n);
					break;
				}
				case "move":
				{
					string[] xy = arg.Split(' ');
					if (xy.Length == 2 && float.TryParse(xy[0], out float x) && float.TryParse(xy[1], out float y)) Input.mousePosition = new Vector3(x, y, 0);
					else Console.WriteLine("move needs X Y (screen pixels)");
					break;
				}
				case "type":
					Engine.typed = arg;
					Engine.RunFrames(1);
					break;
				case "touch":
				{
					string[] ab = arg.Split(' ');
					int steps = ab.Length == 3 ? ParseInt(ab[2], 1) : 1;
					GameObject a = ab.Length >= 2 ? Named(ab[0]) : null, b = ab.Length >= 2 ? Named(ab[1]) : null;
					if (a == null || b == null) { Console.WriteLine("touch needs two object names"); break; }
					Engine.Touch(a, b, steps);
					Engine.RunFrames(steps);
					break;
				}
				case "show":
				{
					GameObject g = Named(arg);
					if (g != null) Show(g);
					break;
				}
				case "quit":
					return false;
				default:
					Console.WriteLine("unknown command: " + parts[0] + " (wait N, click NAME, key NAME [N], move X Y, type TEXT, touch A B [N], show NAME, quit)");
					break;
			}
			return true;
		}

		static int ParseInt(string s, int d) { return int.TryParse(s, out int n) ? n : d; }

		static GameObject Named(string name)
		{
			GameObject g = Engine.FindAny(name);
			if (g == null) Console.WriteLine("no object named " + name);
			return g;
		}

		/// <summary>Prints an object's state and its components' public fields, as the engine's inspector shows them.</summary>
		public static void Show(GameObject g)
		{
			Console.WriteLine(g.name + ": activeSelf=" + g.activeSelf + " activeInHierarchy=" + g.activeInHierarchy + " position=" + g.transform.position + " tag=" + g.tag
				+ (g.transform.childCount > 0 ? " children=" + g.transform.childCount + " (" + g.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf) + " active)" : ""));
			foreach (Component c in g.GetComponents(typeof(Component)))
			{
				if (c is Transform) continue;
				Console.WriteLine("  " + c.GetType().Name + (c is Behaviour b ? (b.enabled ? "" : " (disabled)") : ""));
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
					Console.WriteLine("    " + f.Name + " = " + Describe(f.GetValue(c)));
			}
		}

		static string Describe(object v)
		{
			if (v == null) return "null";
			if (v is UnityEngine.Object o) return o ? o.name : "null";
			if (v is string s) return "\"" + s + "\"";
			if (v is Array a) return v.GetType().GetElementType().Name + "[" + a.Length + "]";
			return v.ToString();
		}
	}
}
