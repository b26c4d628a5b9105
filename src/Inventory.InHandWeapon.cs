/*
 * Moves items between the inventory grid and the equipment slots, and switches the in-hand
 * weapon's effects, through late-bound runtime calls on loosely typed entries and components.
 * Unequip and SwapEquip both update character data with SubtractItemData or AddItemData, reparent
 * the item's object between the inventory and charsheet holders, refresh the charsheet and restart
 * ScanForRequirements. Changing slot 3 also sets meleeWeaponSlotType and equippedWeaponItem. The
 * particle and spectral setters read meleeWeaponSlotType to pick one of four effect objects, and
 * SetFireAndIceActiveAsNeeded works out each effect's state from the active character's stats and
 * skills.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class Inventory : MonoBehaviour
{
	/// <summary>
	/// Calls the method by name at run time, so a misspelled method name fails only when the call
	/// runs, not when the code compiles.
	/// </summary>
	private object InvokeOn(Component target, string method, params object[] args)
	{
		return UnityRuntimeServices.Invoke(target, method, args, typeof(MonoBehaviour));
	}

	/// <summary>
	/// Reads the "item" member of the inventory entry; every caller here gets index from
	/// ArrayFindItem.
	/// </summary>
	private object InventoryEntryItem(int index)
	{
		return UnityRuntimeServices.GetProperty(arrays.inventoryItems[index], "item");
	}

	/// <summary>
	/// Moves an inventory entry's scene object under parent, reaching its transform through
	/// property lookups by name.
	/// </summary>
	private void ReparentInventoryEntryObject(int index, Transform parent)
	{
		object entry = arrays.inventoryItems[index];
		object entryObject = UnityRuntimeServices.GetProperty(entry, "object");
		object entryTransform = UnityRuntimeServices.GetProperty(entryObject, "transform");
		RuntimeServices.SetProperty(entryTransform, "parent", parent);
		// Writes the transform back into the object and the object back into the entry, so the
		// parent change reaches the stored entry even where a lookup returned a value-type copy.
		UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[]
		{
			new UnityRuntimeServices.MemberValueTypeChange(entryObject, "transform", entryTransform),
			new UnityRuntimeServices.MemberValueTypeChange(entry, "object", entryObject)
		});
	}

	/// <summary>
	/// Returns a boxed result of comparing the named stat of the active character with 0; callers
	/// unbox it to a bool.
	/// </summary>
	private object ActiveCharacterStatAboveZero(string stat)
	{
		object activeCharacter = UnityRuntimeServices.GetProperty(characterData, "activeCharacter");
		return RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(activeCharacter, stat), 0);
	}

	/// <summary>
	/// Returns a boxed result of whether characterData.activeCharacter.skills[5].y[index] is
	/// greater than 0.
	/// </summary>
	private object WeaponSkillAboveZero(int index)
	{
		object activeCharacter = UnityRuntimeServices.GetProperty(characterData, "activeCharacter");
		object weaponSkills = RuntimeServices.GetSlice(activeCharacter, "skills", new object[] { 5 });
		return RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetSlice(weaponSkills, "y", new object[] { index }), 0);
	}

	/// <summary>
	/// Does nothing when the slot's item is not found in the inventory list. Otherwise it starts
	/// dragging the item, removes its data from the character, moves its object under the inventory
	/// holder and rescans requirements.
	/// </summary>
	public virtual void Unequip(int slot)
	{
		int invSlot;
		invSlot = default(int);
		invSlot = ArrayFindItem(arrays.inventoryItems, equipmentSlots[slot]);
		if (invSlot < 0) return;
		StartDragging(equipmentSlots[slot]);
		InvokeOn(characterData, "SubtractItemData", InventoryEntryItem(invSlot));
		InvokeOn(characterData, "UpdateCharsheet");
		ReparentInventoryEntryObject(invSlot, inventoryItemObjects.transform);
		StartCoroutine_Auto(ScanForRequirements());
		// The value -10 matches none of the types 1, 2, 3 and 16, so after this the effect setters
		// toggle nothing.
		if (slot == 3)
		{
			meleeWeaponSlotType = -10;
			equippedWeaponItem = null;
			InvokeOn(armMove, "Sheathe");
		}
		else if (slot == 6) InvokeOn(armMove, "HolsterWand");
	}

	public virtual void SwapEquip(int slot)
	{
		int eqSlot;
		eqSlot = default(int);
		int equippedSlot;
		equippedSlot = default(int);
		equippedSlot = ArrayFindItem(arrays.inventoryItems, equipmentSlots[slot]);
		Item equippedItem = null;
		if (equippedSlot >= 0)
		{
			object equippedValue = InventoryEntryItem(equippedSlot);
			if (!(equippedValue is Item)) equippedValue = RuntimeServices.Coerce(equippedValue, typeof(Item));
			equippedItem = (Item)equippedValue;
		}
		else equippedItem = null;
		// equippedItem stays null when the slot's item is not in the list. If requirements fail,
		// only a notice is shown and no slot changes.
		if (!RuntimeServices.ToBool(InvokeOn(characterData, "MeetsRequirements", InventoryEntryItem(ArrayFindItem(arrays.inventoryItems, draggedItem)), equippedItem))) InvokeOn(messageText, "SpawnNoticeText", "REQUIREMENTS NOT MET.", 85);
		else
		{
			// For slot 3, the dragged item and its type are recorded first, because the effect
			// setters read meleeWeaponSlotType.
			if (slot == 3)
			{
				object draggedValue = InventoryEntryItem(ArrayFindItem(arrays.inventoryItems, draggedItem));
				if (!(draggedValue is Item)) draggedValue = RuntimeServices.Coerce(draggedValue, typeof(Item));
				equippedWeaponItem = (Item)draggedValue;
				meleeWeaponSlotType = equippedWeaponItem.type;
			}
			// The old slot id and its inventory index are taken before Place(0, 0, slot). The old
			// item is then moved back and dragged, and the lookups of equipmentSlots[slot] made
			// after Place supply the item whose data is added.
			eqSlot = equipmentSlots[slot];
			equippedSlot = ArrayFindItem(arrays.inventoryItems, eqSlot);
			Place(0, 0, slot);
			ReparentInventoryEntryObject(equippedSlot, inventoryItemObjects.transform);
			StartDragging(eqSlot);
			InvokeOn(characterData, "SubtractItemData", InventoryEntryItem(equippedSlot));
			InvokeOn(characterData, "AddItemData", InventoryEntryItem(ArrayFindItem(arrays.inventoryItems, equipmentSlots[slot])));
			ReparentInventoryEntryObject(ArrayFindItem(arrays.inventoryItems, equipmentSlots[slot]), charsheetItemObjects.transform);
			InvokeOn(characterData, "UpdateCharsheet");
			StartCoroutine_Auto(ScanForRequirements());
			FlushGridBacking(0);
		}
	}

	/// <summary>
	/// Destroys the GameObject of each direct child of componentHolder's transform.
	/// </summary>
	public virtual void DestroyInHandComponents()
	{
		object @object;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(componentHolder.transform);
		while (enumerator.MoveNext())
		{
			@object = enumerator.Current;
			object childObject = UnityRuntimeServices.GetProperty(@object, "gameObject");
			if (!(childObject is UnityEngine.Object)) childObject = RuntimeServices.Coerce(childObject, typeof(UnityEngine.Object));
			UnityEngine.Object.Destroy((UnityEngine.Object)childObject);
			UnityRuntimeServices.Update(enumerator, @object);
		}
	}

	/// <summary>
	/// Types 1, 2, 3 and 16 map to entries 0 to 3. Any other value, such as -10 after unequipping
	/// slot 3, changes nothing.
	/// </summary>
	public virtual void SetFireParticlesActive(bool state)
	{
		int v = meleeWeaponSlotType;
		if (v == 1) particleSystemsFire[0].gameObject.SetActive(state);
		else if (v == 2) particleSystemsFire[1].gameObject.SetActive(state);
		else if (v == 3) particleSystemsFire[2].gameObject.SetActive(state);
		else if (v == 16) particleSystemsFire[3].gameObject.SetActive(state);
	}

	/// <summary>
	/// Uses the same type-to-entry mapping as SetFireParticlesActive, here for the ice particles.
	/// </summary>
	public virtual void SetIceParticlesActive(bool state)
	{
		int v = meleeWeaponSlotType;
		if (v == 1) particleSystemsIce[0].gameObject.SetActive(state);
		else if (v == 2) particleSystemsIce[1].gameObject.SetActive(state);
		else if (v == 3) particleSystemsIce[2].gameObject.SetActive(state);
		else if (v == 16) particleSystemsIce[3].gameObject.SetActive(state);
	}

	/// <summary>
	/// Uses the same type-to-entry mapping as SetFireParticlesActive, here for the lightning
	/// particles.
	/// </summary>
	public virtual void SetLightningParticlesActive(bool state)
	{
		int v = meleeWeaponSlotType;
		if (v == 1) particleSystemsLightning[0].gameObject.SetActive(state);
		else if (v == 2) particleSystemsLightning[1].gameObject.SetActive(state);
		else if (v == 3) particleSystemsLightning[2].gameObject.SetActive(state);
		else if (v == 16) particleSystemsLightning[3].gameObject.SetActive(state);
	}

	/// <summary>
	/// With decayOnly true, nothing happens. Otherwise it spawns the crumble particles at the
	/// in-hand mace sprite's position and rotation, then unequips slot 3, which calls StartDragging
	/// on that slot's item before RemoveItem(draggedItem).
	/// </summary>
	public virtual void DoCrumbleParticlesAndMaybeDestroyWeapon(bool decayOnly)
	{
		GameObject prefab = null;
		if (decayOnly) return;
		prefab = crumbleDestroyParticlesPrefab;
		GameObject particles = null;
		particles = (GameObject)UnityEngine.Object.Instantiate(prefab, spriteInHandMace.transform.position, spriteInHandMace.transform.rotation);
		Unequip(3);
		RemoveItem(draggedItem);
	}

	public virtual void SetFireAndIceActiveAsNeeded()
	{
		// Fire and ice depend on the active character's minimum fire and ice melee damage being
		// above 0; the spectral effect depends on weapon skill 0.
		SetFireParticlesActive(RuntimeServices.UnboxBoolean(ActiveCharacterStatAboveZero("meleeDmgFireMin")));
		SetIceParticlesActive(RuntimeServices.UnboxBoolean(ActiveCharacterStatAboveZero("meleeDmgIceMin")));
		SetSpectralFXActive(RuntimeServices.UnboxBoolean(WeaponSkillAboveZero(0)));
		// Lightning is on when weapon skill 7 is above 0, and otherwise whenever HasChargedWeapon
		// returns true.
		object dmgLightning = WeaponSkillAboveZero(7);
		if (!RuntimeServices.ToBool(dmgLightning)) dmgLightning = InvokeOn(characterData, "HasChargedWeapon");
		SetLightningParticlesActive(RuntimeServices.UnboxBoolean(dmgLightning));
		particleSystemCursedLongsword.SetActive(RuntimeServices.UnboxBoolean(WeaponSkillAboveZero(10)));
		// The main texture is saved before the material is swapped and restored afterward, so the
		// sprite keeps its image under either material.
		Texture2D matTex = (Texture2D)rendererMaceSprite.material.mainTexture;
		if (RuntimeServices.ToBool(WeaponSkillAboveZero(11)))
		{
			rendererMaceSprite.material = maceSpriteMatCracks;
			// The stage from GetCrumblingWeaponTexStage indexes cracksTextures, so it has to fall
			// within that array's bounds.
			rendererMaceSprite.material.SetTexture(cracksTexPropID, cracksTextures[RuntimeServices.UnboxInt32(InvokeOn(characterData, "GetCrumblingWeaponTexStage"))]);
		}
		else rendererMaceSprite.material = maceSpriteMatNormal;
		rendererMaceSprite.material.mainTexture = matTex;
	}

	/// <summary>
	/// Uses the same type-to-entry mapping as SetFireParticlesActive, here for the spectral effect
	/// objects.
	/// </summary>
	public virtual void SetSpectralFXActive(bool state)
	{
		int v = meleeWeaponSlotType;
		if (v == 1) spectralFXForWeapons[0].SetActive(state);
		else if (v == 2) spectralFXForWeapons[1].SetActive(state);
		else if (v == 3) spectralFXForWeapons[2].gameObject.SetActive(state);
		else if (v == 16) spectralFXForWeapons[3].gameObject.SetActive(state);
	}
}
