/*
 * Serializable data holders for actors: an int array wrapper, a GameObject array, a skill list and
 * the settings chosen for a new character. Ints and NewCharData each offer a Clone that returns a
 * separate object, so the copy can be edited without touching the source.
 */
using System;
using UnityEngine;

[Serializable]
public class Ints
{
	public int[] y;
	
	public virtual Ints Clone()
	{
		Ints a = new Ints();
		// The clone gets a new array of the same length filled element by element, so writes to
		// its y never reach the original; y must be non-null or reading Length throws.
		a.y = new int[y.Length] as int[];
		for (int c = 0; c < y.Length; c++)
			a.y[c] = y[c];
		return a;
	}
}

[Serializable]
public class GameObjects
{
	public GameObject[] y;
}

[Serializable]
public class SkillTree
{
	public Skill[] skills;
}

[Serializable]
public class NewCharData
{
	public string name;
	public int raceIndex = 0;
	public int headIndex = 0;
	public int colorIndex = 0;
	public int dungeonDepth = 0;
	public int depthBracket = 0;
	public int permadeath = 0;
	public int veteranIndex = 0;
	public int storyIndex = 0;
	public string homeland;
	public string nemesis;
	public string father;
	public string mother;
	public string objective;
	public string dungeonName;
	public int storyProgress = 0;
	public int eZMode = 0;
	
	/// <summary>
	/// Copies each field one by one, so a field added to the class must also be added here or
	/// clones keep its default.
	/// </summary>
	public virtual NewCharData Clone()
	{
		NewCharData a = new NewCharData();
		a.name = name;
		a.raceIndex = raceIndex;
		a.headIndex = headIndex;
		a.colorIndex = colorIndex;
		a.dungeonDepth = dungeonDepth;
		a.depthBracket = depthBracket;
		a.permadeath = permadeath;
		a.veteranIndex = veteranIndex;
		a.storyIndex = storyIndex;
		a.homeland = homeland;
		a.nemesis = nemesis;
		a.father = father;
		a.mother = mother;
		a.objective = objective;
		a.dungeonName = dungeonName;
		a.storyProgress = storyProgress;
		a.eZMode = eZMode;
		return a;
	}
}
