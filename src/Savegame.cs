using System;
using UnityEngine;

// One saved game: the active character, its inventory (the items with their equipment slots and
// the hotkeys) and its world with the floors. SaveLoad writes it to a file and reads it back.
[Serializable]
public class Savegame
{
	public float gameVersion;
	
	public Character character;
	
	public World world;
	
	/// <summary>
	/// An untyped UnityScript array, so its entries must be cast back to their type when read.
	/// </summary>
	public UnityScript.Lang.Array inventoryItems;
	
	public int[] equipmentSlots;
	
	public int[] hotKeys;
	
	public string[] hotKeyItemNames;
}
