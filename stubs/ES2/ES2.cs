// Stand-in for Easy Save 2 (ES2, a third-party save plugin for the engine): a small store of named
// values per file, written as JSON under Application.persistentDataPath and read back by the same tags.
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

/// <summary>
/// Each file is one JSON object from tag to value: a path splits at "?tag=", relative files go
/// under Application.persistentDataPath, and Save and a tagged Delete rewrite the whole file.
/// </summary>
public static class ES2
{
	private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

	private static void Split (string path, out string file, out string tag)
	{
		int q = path.IndexOf ("?tag=");
		if (q < 0)
		{
			file = path;
			tag = null;
		}
		else
		{
			file = path.Substring (0, q);
			tag = path.Substring (q + 5);
		}
		if (!Path.IsPathRooted (file))
			file = Path.Combine (Application.persistentDataPath, file);
	}

	private static Dictionary<string, JsonElement> ReadFile (string file)
	{
		if (!File.Exists (file))
			return new Dictionary<string, JsonElement> ();
		return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText (file), options);
	}

	public static bool Exists (string path)
	{
		string file, tag;
		Split (path, out file, out tag);
		if (tag == null)
			return File.Exists (file);
		return File.Exists (file) && ReadFile (file).ContainsKey (tag);
	}

	public static T Load<T> (string path)
	{
		string file, tag;
		Split (path, out file, out tag);
		Dictionary<string, JsonElement> values = ReadFile (file);
		if (tag == null || !values.ContainsKey (tag))
			throw new IOException ("ES2: " + path + " not found.");
		return values[tag].Deserialize<T>(options);
	}

	public static void Save<T> (T value, string path)
	{
		string file, tag;
		Split (path, out file, out tag);
		Dictionary<string, JsonElement> values = ReadFile (file);
		values[tag] = JsonSerializer.SerializeToElement<T>(value, options);
		File.WriteAllText (file, JsonSerializer.Serialize (values, options));
	}

	public static void Delete (string path)
	{
		string file, tag;
		Split (path, out file, out tag);
		if (tag == null)
		{
			if (File.Exists (file))
				File.Delete (file);
			return;
		}
		Dictionary<string, JsonElement> values = ReadFile (file);
		if (values.Remove (tag))
			File.WriteAllText (file, JsonSerializer.Serialize (values, options));
	}
}
