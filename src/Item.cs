/*
 * Holds one item's stats and makes independent copies of it. Clone copies every field and builds
 * new arrays for textures, modifiers, requirements, special modifiers, skills and the crafting
 * map, so resizing or refilling the copy's arrays leaves the source's arrays alone. Modifier and
 * crafting-map entries are copied through their own Clone. Textures and skill entries are the same
 * objects in both items.
 */
using System;
using UnityEngine;

// One item's data: what a weapon, wand, piece of armour, component, consumable or key is.
// type: 0 quest item, 1 shortsword, 2 axe, 3 mace, 4 wand, 5 ring, 6 amulet, 7 helmet, 8 shoulders,
// 9 boots, 10 gloves, 11 longblade, 12 hilt, 13 guard, 14 gem, 15 misc part, 16 longsword, 17 chest,
// 18 pants, 19 consumable, 20 shortblade, 21 other usable, 22 axehead, 23 macehead, 24 shaft, 25 key.
[Serializable]
public class Item
{
	public string name;
	public int iD;
	public int type;
	public int tier;
	public int level;
	public int levelReq;
	public float goodness;
	public Texture2D[] textures = new Texture2D[0];
	public int textureIndex;
	public Vector2 inventoryDimensions = new Vector2(1, 1);
	public int damageMin;
	public int damageMax;
	public int damageType;
	public float speed;
	public float accuracy;
	public float recoil;
	public float recoilRecovery;
	public int manaCost;
	public int fireDamageMin;
	public int fireDamageMax;
	public float fireDamageProcChance;
	public int iceDamageMin;
	public int iceDamageMax;
	public float iceDamageProcChance;
	public Modifier[] modifiers = new Modifier[0];
	public Modifier[] requirements = new Modifier[0];
	public Vector3[] specialModifiers = new Vector3[0];
	/// <summary>
	/// This is the only array field with no initializer, so a new Item starts with skills null.
	/// </summary>
	public UnityScript.Lang.Array skills;
	public int charges;
	public int enchLimited;
	public bool freeCrafted;
	public CraftingMapItem[] craftingMap = new CraftingMapItem[0];
	public int w1;
	public int w2;
	public int w3 = -1;

	public virtual Item Clone()
	{
		Item a = new Item();
		a.name = name;
		a.iD = iD;
		a.type = type;
		a.tier = tier;
		a.level = level;
		a.levelReq = levelReq;
		a.goodness = goodness;
		// A null array stays null in the copy. The explicit else is needed because the new Item
		// would otherwise keep the empty array its field initializer gives it.
		if (textures != null)
		{
			a.textures = new Texture2D[textures.Length];
			for (int i = 0; i < textures.Length; i++)
				a.textures[i] = textures[i];
		}
		else a.textures = null;
		a.textureIndex = textureIndex;
		// Vector2 is a struct, so plain assignment already gives the copy its own value.
		a.inventoryDimensions = inventoryDimensions;
		a.damageMin = damageMin;
		a.damageMax = damageMax;
		a.damageType = damageType;
		a.speed = speed;
		a.accuracy = accuracy;
		a.recoil = recoil;
		a.recoilRecovery = recoilRecovery;
		a.manaCost = manaCost;
		a.fireDamageMin = fireDamageMin;
		a.fireDamageMax = fireDamageMax;
		a.fireDamageProcChance = fireDamageProcChance;
		a.iceDamageMin = iceDamageMin;
		a.iceDamageMax = iceDamageMax;
		a.iceDamageProcChance = iceDamageProcChance;
		a.modifiers = CloneModifiers(modifiers);
		a.requirements = CloneModifiers(requirements);
		if (specialModifiers != null)
		{
			a.specialModifiers = new Vector3[specialModifiers.Length];
			for (int i = 0; i < specialModifiers.Length; i++)
				a.specialModifiers[i] = specialModifiers[i];
		}
		else a.specialModifiers = null;
		// There is no else branch: when skills is null, the new Item's field is already null
		// because it has no initializer.
		if (skills != null)
		{
			a.skills = new UnityScript.Lang.Array();
			for (int i = 0; i < skills.length; i++)
				a.skills.Push(skills[i]);
		}
		a.charges = charges;
		a.enchLimited = enchLimited;
		a.freeCrafted = freeCrafted;
		// Null entries stay null, so the copy's crafting map has the same length and the same gaps
		// as the source's.
		if (craftingMap != null)
		{
			a.craftingMap = new CraftingMapItem[craftingMap.Length];
			for (int i = 0; i < craftingMap.Length; i++)
				a.craftingMap[i] = craftingMap[i] == null ? null : craftingMap[i].Clone();
		}
		else a.craftingMap = null;
		a.w1 = w1;
		a.w2 = w2;
		a.w3 = w3;
		return a;
	}

	/// <summary>
	/// This is shared by modifiers and requirements. A null array gives null, and each entry is
	/// copied by its own Clone, except null entries, which stay null.
	/// </summary>
	static Modifier[] CloneModifiers(Modifier[] source)
	{
		if (source == null) return null;
		Modifier[] result = new Modifier[source.Length];
		for (int i = 0; i < source.Length; i++)
			result[i] = source[i] == null ? null : source[i].Clone();
		return result;
	}
}
