using System;
using UnityEngine;

// The crafting sheet: component items (blades, heads, hilts, guards, shafts, gems, misc parts) taken from the
// inventory are put together into a free-crafted weapon, and weapons are taken apart again (disassembly).
// The components stay in the bag until the weapon is made; the weapon's name is the one typed into the
// CraftingNamePrompt.
[Serializable]
public class Crafting : MonoBehaviour
{
	// Per item type: the scale of a component's sprite inside a free-crafted weapon's picture.
	public float[] relativeScalings;
	public float inventoryExtraScaling = 1f;
	public Camera hudCam;
	public GameObject craftButton;
	public GameObject disassembleQueryObject;
	public GameObject disassembleYesButton;
	public GameObject disassembleNoButton;
	// The crafted weapon's parts, laid out from the grip up: the distance between two parts' centres.
	public float partSpacing = 1f;
	/// <summary>
	/// The click raycast only hits colliders on the layers in this mask.
	/// </summary>
	private int layerMask = 1572864;
	private ItemArrays arrays;
	private CharacterData characterData;
	private Inventory inventory;
	private ItemFunctions itemFunctions;
	private MessageText messageText;
	private UnityScript.Lang.Array components;
	private ItemInstance disassembleCandidate;

	public virtual void Initiate()
	{
		characterData = (CharacterData)GetComponent(typeof(CharacterData));
		inventory = (Inventory)GetComponent(typeof(Inventory));
		itemFunctions = (ItemFunctions)GetComponent(typeof(ItemFunctions));
		messageText = (MessageText)GetComponent(typeof(MessageText));
		components = new UnityScript.Lang.Array();
		disassembleCandidate = null;
		if (disassembleQueryObject) disassembleQueryObject.SetActive(false);
	}

	public virtual void SetItemArrays(ItemArrays iA)
	{
		arrays = iA;
	}

	public virtual void Update()
	{
		// Only a left-button press in this frame is handled.
		if (!hudCam || !Input.GetMouseButtonDown(0)) return;
		RaycastHit hit;
		if (!Physics.Raycast(hudCam.ScreenPointToRay(Input.mousePosition), out hit, 1000f, layerMask)) return;
		GameObject hitObject = hit.transform.gameObject;
		if (craftButton && hitObject == craftButton) Craft();
		else if (disassembleYesButton && hitObject == disassembleYesButton) Disassemble();
		else if (disassembleNoButton && hitObject == disassembleNoButton) CancelDisassemble();
	}

	// The smithy's anvil (an InteractionHandler pointing here) opens the crafting sheet beside the bag.
	public virtual void Interact()
	{
		KeyboardInterface keyboardInterface = ((GlobalGameControls)GetComponent(typeof(GlobalGameControls))).keyboardInterface;
		keyboardInterface.ActivateCraftingSheet();
		keyboardInterface.ActivateInventory();
		keyboardInterface.DisableMouseLook();
	}

	// A component from the inventory is laid on the crafting sheet.
	public virtual void AddComponent(ItemInstance itemInstance)
	{
		// Guards against AddComponent being called before Initiate.
		if (components == null) components = new UnityScript.Lang.Array();
		// An instance already on the sheet, matched by iD, is silently not added again.
		for (int i = 0; i < components.length; i++)
		{
			if (((ItemInstance)components[i]).iD == itemInstance.iD) return;
		}
		// The part limit comes from characterData; the part is refused with a notice.
		if (components.length >= characterData.GetMaxCraftingParts())
		{
			messageText.SpawnNoticeText("NO ROOM FOR MORE PARTS.", 85);
			return;
		}
		components.Push(itemInstance);
	}

	public virtual void RemoveComponentByInstanceID(int iD)
	{
		if (components == null) return;
		for (int i = 0; i < components.length; i++)
		{
			if (((ItemInstance)components[i]).iD == iD)
			{
				components.RemoveAt(i);
				return;
			}
		}
	}

	// The weapon type a head or blade makes: shortblade -> shortsword, longblade -> longsword, axehead -> axe, macehead -> mace.
	public virtual int GetWeaponTypeForHead(int componentType)
	{
		switch (componentType)
		{
			// Any other type gives -1; Craft treats every type giving above zero as a head.
			case 20: return 1;
			case 11: return 16;
			case 22: return 2;
			case 23: return 3;
		}
		return -1;
	}

	// Makes the weapon out of the parts on the sheet: one blade or head, and a hilt (blades) or a shaft (heads).
	public virtual bool Craft()
	{
		if (components == null) return false;
		// parts sold, dropped or tossed since they were laid on the sheet are no longer there
		for (int i = components.length - 1; i >= 0; i--)
		{
			int index = inventory.ArrayFindItem(arrays.inventoryItems, ((ItemInstance)components[i]).iD);
			if (index < 0 || arrays.inventoryItems[index] != components[i]) components.RemoveAt(i);
		}
		if (components.length == 0) return false;
		ItemInstance head = null;
		ItemInstance grip = null;
		for (int i = 0; i < components.length; i++)
		{
			ItemInstance part = (ItemInstance)components[i];
			if (GetWeaponTypeForHead(part.item.type) > 0)
			{
				if (head != null)
				{
					messageText.SpawnNoticeText("A WEAPON HAS ONLY ONE BLADE.", 85);
					return false;
				}
				head = part;
			}
			else if (part.item.type == 12 || part.item.type == 24)
			{
				// Only the first hilt or shaft becomes the grip; any further ones are put among
				// the middle parts.
				if (grip == null) grip = part;
			}
		}
		if (head == null)
		{
			messageText.SpawnNoticeText("A BLADE OR HEAD IS NEEDED.", 85);
			return false;
		}
		// Heads of type 11 or 20 need a hilt (12), the others a shaft (24).
		int neededGrip = (head.item.type == 11 || head.item.type == 20) ? 12 : 24;
		if (grip == null || grip.item.type != neededGrip)
		{
			if (neededGrip == 12) messageText.SpawnNoticeText("A HILT IS NEEDED.", 85);
			else messageText.SpawnNoticeText("A SHAFT IS NEEDED.", 85);
			return false;
		}
		int weaponType = GetWeaponTypeForHead(head.item.type);
		// The template's stats are zeroed below, so the weapon's numbers come from its parts only;
		// tier starts at 1 as a floor.
		Item weapon = itemFunctions.templateItems[weaponType].Clone();
		weapon.type = weaponType;
		weapon.freeCrafted = true;
		weapon.name = CraftingNamePrompt.itemName;
		weapon.damageMin = 0;
		weapon.damageMax = 0;
		weapon.fireDamageMin = 0;
		weapon.fireDamageMax = 0;
		weapon.iceDamageMin = 0;
		weapon.iceDamageMax = 0;
		weapon.fireDamageProcChance = 0;
		weapon.iceDamageProcChance = 0;
		weapon.tier = 1;
		weapon.level = 0;
		weapon.levelReq = 0;
		weapon.goodness = 0;
		weapon.charges = 0;
		weapon.skills = new UnityScript.Lang.Array();
		UnityScript.Lang.Array modifiers = new UnityScript.Lang.Array();
		UnityScript.Lang.Array requirements = new UnityScript.Lang.Array();
		Vector3[] specialModifiers = null;
		// the grip first, then the guard and the rest, the blade or head last: from the bottom of the weapon up
		UnityScript.Lang.Array ordered = new UnityScript.Lang.Array();
		ordered.Push(grip);
		for (int i = 0; i < components.length; i++)
		{
			if (components[i] != grip && components[i] != head) ordered.Push(components[i]);
		}
		ordered.Push(head);
		weapon.craftingMap = new CraftingMapItem[ordered.length];
		for (int i = 0; i < ordered.length; i++)
		{
			Item part = ((ItemInstance)ordered[i]).item;
			CraftingMapItem mapItem = new CraftingMapItem();
			mapItem.type = part.type;
			mapItem.item = part.Clone();
			// E.g. with partSpacing 1 and three parts: the grip at y 0, the middle part at 1, the
			// head at 2.
			mapItem.position = new Vector3(0, i * partSpacing, 0);
			mapItem.rotation = 0;
			weapon.craftingMap[i] = mapItem;
			weapon.damageMin += part.damageMin;
			weapon.damageMax += part.damageMax;
			weapon.fireDamageMin += part.fireDamageMin;
			weapon.fireDamageMax += part.fireDamageMax;
			weapon.iceDamageMin += part.iceDamageMin;
			weapon.iceDamageMax += part.iceDamageMax;
			weapon.fireDamageProcChance = Mathf.Max(weapon.fireDamageProcChance, part.fireDamageProcChance);
			weapon.iceDamageProcChance = Mathf.Max(weapon.iceDamageProcChance, part.iceDamageProcChance);
			weapon.tier = Mathf.Max(weapon.tier, part.tier);
			weapon.level = Mathf.Max(weapon.level, part.level);
			weapon.levelReq = Mathf.Max(weapon.levelReq, part.levelReq);
			// goodness becomes the mean over the parts, e.g. 3, 6 and 9 give 1 + 2 + 3 = 6.
			weapon.goodness += part.goodness / ordered.length;
			if (part.modifiers != null) MergeModifiers(modifiers, part.modifiers, false);
			if (part.requirements != null) MergeModifiers(requirements, part.requirements, true);
			if (part.specialModifiers != null && part.specialModifiers.Length > 0)
			{
				// The first part with special modifiers fixes the array's length; entries of later
				// parts beyond it are dropped.
				if (specialModifiers == null) specialModifiers = new Vector3[part.specialModifiers.Length];
				for (int j = 0; j < part.specialModifiers.Length && j < specialModifiers.Length; j++)
					specialModifiers[j] += part.specialModifiers[j];
			}
			if (part.skills != null)
			{
				for (int j = 0; j < part.skills.length; j++)
				{
					Vector3 skill = (Vector3)part.skills[j];
					bool found = false;
					for (int k = 0; k < weapon.skills.length && !found; k++)
					{
						Vector3 had = (Vector3)weapon.skills[k];
						// A skill equal in x and y to one already there adds its z to it.
						if (had.x == skill.x && had.y == skill.y)
						{
							had.z += skill.z;
							weapon.skills[k] = had;
							found = true;
						}
					}
					if (!found) weapon.skills.Push(skill);
				}
			}
		}
		float dmgMulti = characterData.GetCraftingDmgMulti();
		weapon.damageMin = Mathf.Max(Mathf.RoundToInt(weapon.damageMin * dmgMulti), 1);
		// E.g. parts summing to 4..10 with a multiplier of 1.5 give 6..15; the minimum is at least
		// 1 and the maximum never below it.
		weapon.damageMax = Mathf.Max(Mathf.RoundToInt(weapon.damageMax * dmgMulti), weapon.damageMin);
		weapon.modifiers = (Modifier[])modifiers.ToBuiltin(typeof(Modifier));
		weapon.requirements = (Modifier[])requirements.ToBuiltin(typeof(Modifier));
		if (specialModifiers != null) weapon.specialModifiers = specialModifiers;
		// the weapon's own pictures: the blade (or shaft) and, for axes and maces, the head
		if (weapon.type == 2 || weapon.type == 3) weapon.textures = new Texture2D[2];
		else weapon.textures = new Texture2D[1];
		for (int i = 0; i < weapon.craftingMap.Length; i++)
		{
			int partType = weapon.craftingMap[i].type;
			Texture2D[] partTextures = weapon.craftingMap[i].item.textures;
			if (partTextures == null || partTextures.Length == 0) continue;
			// Parts are walked bottom up, so a later part overwrites an earlier one in the same
			// slot.
			if (partType == 11 || partType == 20 || partType == 24) weapon.textures[0] = partTextures[0];
			else if ((partType == 22 || partType == 23) && weapon.textures.Length > 1) weapon.textures[1] = partTextures[0];
		}
		// Parts leave the bag only here, so every early return above keeps them.
		for (int i = 0; i < ordered.length; i++)
		{
			inventory.RemoveItem(((ItemInstance)ordered[i]).iD);
		}
		components.Clear();
		inventory.AddItemAuto(weapon);
		return true;
	}

	// Adds each modifier to the list; one that changes an attribute already there adds to it
	// (requirements keep the higher value).
	public virtual void MergeModifiers(UnityScript.Lang.Array list, Modifier[] add, bool keepHigher)
	{
		for (int i = 0; i < add.Length; i++)
		{
			if (add[i] == null) continue;
			bool found = false;
			for (int j = 0; j < list.length && !found; j++)
			{
				Modifier had = (Modifier)list[j];
				if (had.attEnum == add[i].attEnum && had.attribute == add[i].attribute)
				{
					// Entries match on both attEnum and attribute. New ones are pushed as clones,
					// so the parts' own modifiers are not changed.
					if (keepHigher) had.change = Mathf.Max(had.change, add[i].change);
					else had.change += add[i].change;
					found = true;
				}
			}
			if (!found) list.Push(add[i].Clone());
		}
	}

	// Asks whether the item is to be taken apart; the answer comes from the yes or no button.
	public virtual void DisassembleQuery(ItemInstance itemInstance)
	{
		disassembleCandidate = itemInstance;
		if (disassembleQueryObject) disassembleQueryObject.SetActive(true);
	}

	public virtual void CancelDisassemble()
	{
		disassembleCandidate = null;
		if (disassembleQueryObject) disassembleQueryObject.SetActive(false);
	}

	// A free-crafted weapon gives its parts back; another weapon (master disassembly) gives new components.
	public virtual void Disassemble()
	{
		if (disassembleCandidate == null) return;
		ItemInstance candidate = disassembleCandidate;
		// The query closes first, so a candidate no longer in the bag just dismisses it.
		CancelDisassemble();
		if (inventory.ArrayFindItem(arrays.inventoryItems, candidate.iD) < 0) return;
		Item item = candidate.item;
		// An item whose position.z lies in 0..10 is unequipped from that slot first.
		if (candidate.position.z >= 0 && candidate.position.z <= 10) inventory.Unequip((int)candidate.position.z);
		// Taken off the sheet so Craft no longer counts it.
		RemoveComponentByInstanceID(candidate.iD);
		if (item.freeCrafted)
		{
			inventory.RemoveItem(candidate.iD);
			for (int i = 0; i < item.craftingMap.Length; i++)
			{
				// The parts come back as clones of the copies kept in the crafting map.
				inventory.AddItemAuto(item.craftingMap[i].item.Clone());
			}
		}
		else
		{
			int[] rewards = itemFunctions.CreateDisassmblyReward(item);
			inventory.RemoveItem(candidate.iD);
			inventory.AddTheseRecentWorldItems(rewards);
		}
	}
}
