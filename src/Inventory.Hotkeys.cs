/*
 * Keeps the hotbar slots in step with the inventory, using parallel arrays indexed by slot number
 * for each slot's item iD, item name, consumable category, spawned sprite object, count text and
 * red-X renderer. AssignHotkey builds a slot's sprite and ClearHotkey resets the slot; after a
 * successful change each recounts every slot through UpdateHotkeyText(0, 0). UseHotkey finds the
 * slot's item, or another stack with the same name, starts the item-use coroutine, then re-binds
 * or empties the slot and drives the arm's weapon or wand actions. StartGrenadeCooldown counts
 * down the shared currentGrenadeCD that the cooldown sprites read. Members of the arm and crafting
 * components are reached by reflection through GetMemberValue and InvokeMember.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Inventory : MonoBehaviour
{
	/// <summary>
	/// Refreshes the overlay of every slot flagged as category 1: it enables the HotkeyCooldown
	/// component and passes it the full and remaining grenade cooldown. It disables the component
	/// again once the remaining time is zero or below, so the overlays follow StartGrenadeCooldown.
	/// </summary>
	public virtual void UpdateHotkeysCooldown(){
		// We start at 1 so we don't abilitze hotkey cd for the key '0'
		for (int i=1; i < hotKeys.Length; i++){
			if (hotKeyConsumableCateg[i] == 1){

				hotKeyItemSprites[i].GetComponent<HotkeyCooldown>().enabled = true;

				hotKeyItemSprites[i].GetComponent<HotkeyCooldown>().SetCooldown( grenadeCooldown, currentGrenadeCD);

				if (currentGrenadeCD <= 0) hotKeyItemSprites[i].GetComponent<HotkeyCooldown>().enabled = false;
			}
		}
	}

	/// <summary>
	/// A positive hotkey writes the given charge count straight into that slot, or a blank space
	/// when the count is zero or negative. Zero or less recounts every slot from 1 upward from the
	/// inventory instead, which is the form the other methods call after a change.
	/// </summary>
	public virtual void UpdateHotkeyText (  int hotkey,   int charges){
		if (hotkey > 0) {
            if (charges > 0) hotKeyTexts[hotkey].text = charges.ToString();
            else hotKeyTexts[hotkey].text = " ";
		} 
		else {
			
			// We start at 1 so we don't set hotkey text for the key '0'
			for (int i=1; i < hotKeys.Length; i++){
				if (hotKeys[i] != 0){
					int totalCharges = 0;
					// Stays -5 only when no item with the slot's name is found outside the hatch
					// position.
					int type = -5;
					for (int j=0;j< arrays.inventoryItems.length; j++){
						// Items whose position.z equals tossedInItemHatchPos are skipped, so
						// tossed items add nothing to the slot's count.
						if (((ItemInstance)arrays.inventoryItems[j]).position.z == tossedInItemHatchPos){
							continue;
						}
						// Charges are summed over every stack with the slot's name, so stacks of 3
						// and 2 show "5"; type ends up as the type of the last matching stack.
						if (((ItemInstance)arrays.inventoryItems[j]).item.name == hotKeyItemNames[i]){
							totalCharges += ((ItemInstance)arrays.inventoryItems[j]).item.charges;
							type =  ((ItemInstance)arrays.inventoryItems[j]).item.type;
						}
					}
					// There are three outcomes: remaining charges show the sum and hide the red X;
					// a type 19 item at zero charges shows "0" with the red X; anything else shows
					// a blank and no X.
					if (totalCharges > 0){
						hotKeyTexts[i].text = totalCharges.ToString();
						hotKeyRedXs[i].renderer.enabled = false;
						continue;
					}else if (type == 19 && type != -5){
						hotKeyRedXs[i].renderer.enabled = true;
						hotKeyTexts[i].text = "0";
						hotKeyTexts[i].gameObject.SetActive(true);
					}else{
						hotKeyRedXs[i].renderer.enabled = false;
						hotKeyTexts[i].text = " ";
						continue;
					}
                } else {
                    // A slot with iD 0 whose name is not "NIL" has lost its item, so it gets the
                    // red X; ClearHotkey sets the name to "NIL", which keeps cleared slots
                    // unmarked.
                    hotKeyTexts[i].text = " ";
					if (hotKeyItemNames[i] != "NIL")hotKeyRedXs[i].renderer.enabled = true;
                }
            }
        }
	}
	
	/// <summary>
	/// Sets the shared remaining time to the full grenadeCooldown, then lowers it by the frame time
	/// once per frame until it reaches zero or below. UpdateHotkeysCooldown and AssignHotkey read
	/// currentGrenadeCD while this runs.
	/// </summary>
	public virtual IEnumerator StartGrenadeCooldown() {
		currentGrenadeCD = grenadeCooldown;
		while (currentGrenadeCD > 0) {
			yield return new WaitForEndOfFrame();
			currentGrenadeCD -= Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Binds the slot only when the iD is found in the inventory; otherwise nothing changes. Any
	/// earlier sprite is destroyed before a new one is built. The category is reset to 0, so only
	/// items that qualify below get the cooldown overlay.
	/// </summary>
	public virtual void AssignHotkey (  int hotkey, int iD ) {
		// First we find item with ID
		int itemID = ArrayFindItem(arrays.inventoryItems, iD);

		if (itemID >= 0) {
			hotKeys [hotkey] = iD;
			hotKeyConsumableCateg [hotkey] = 0;
			hotKeyItemNames [hotkey] = ((ItemInstance)arrays.inventoryItems [itemID]).item.name;

			if (hotKeyItemSprites [hotkey]) Destroy (hotKeyItemSprites [hotkey]);

			if (((ItemInstance)arrays.inventoryItems [itemID]).item.freeCrafted != true) {
				
				if (((ItemInstance)arrays.inventoryItems [itemID]).item.modifiers != null) {
					if (((ItemInstance)arrays.inventoryItems [itemID]).item.modifiers.Length > 0) {
						
						// An item whose first modifier has an attEnum from 20 to 23 inclusive gets
						// category 1 and the cooldown sprite prefab, placed one unit along
						// negative world Z from the slot number. Every other item that is not
						// free-crafted uses the prefab for its type and puts its first texture on
						// the child named "sprite".
						if ((int)((ItemInstance)arrays.inventoryItems [itemID]).item.modifiers [0].attEnum >= 20 && (int)((ItemInstance)arrays.inventoryItems [itemID]).item.modifiers [0].attEnum <= 23) {
							hotKeyConsumableCateg [hotkey] = 1;
							hotKeyItemSprites [hotkey] = (GameObject)Instantiate (cooldownableHotkeySpritePrefab, hotKeyNumbers [hotkey].transform.position - Vector3.forward,	hotKeyNumbers [hotkey].transform.rotation);
							hotKeyItemSprites [hotkey].renderer.material.mainTexture = (Texture)((ItemInstance)arrays.inventoryItems [itemID]).item.textures[0];
							hotKeyItemSprites [hotkey].GetComponent<HotkeyCooldown>().enabled = true;
							hotKeyItemSprites [hotkey].GetComponent<HotkeyCooldown>().SetCooldown( grenadeCooldown, currentGrenadeCD);
							if (currentGrenadeCD <= 0) hotKeyItemSprites[hotkey].GetComponent<HotkeyCooldown> ().enabled = false;
							
						}
						else{
							hotKeyItemSprites[hotkey] = (GameObject)Instantiate( arrays.inventoryItemPrefabs[((ItemInstance)arrays.inventoryItems[itemID]).item.type], hotKeyNumbers[hotkey].transform.position, hotKeyNumbers[hotkey].transform.rotation);
							hotKeyItemSprites[hotkey].transform.Find("sprite").renderer.material.mainTexture = (Texture)((ItemInstance)arrays.inventoryItems[itemID]).item.textures[0];
						}
						
					}else{
						hotKeyItemSprites[hotkey] = (GameObject)Instantiate( arrays.inventoryItemPrefabs[((ItemInstance)arrays.inventoryItems[itemID]).item.type], hotKeyNumbers[hotkey].transform.position, hotKeyNumbers[hotkey].transform.rotation);
						hotKeyItemSprites[hotkey].transform.Find("sprite").renderer.material.mainTexture = (Texture)((ItemInstance)arrays.inventoryItems[itemID]).item.textures[0];	
					}
					
				}else{
					hotKeyItemSprites[hotkey] = (GameObject)Instantiate( arrays.inventoryItemPrefabs[((ItemInstance)arrays.inventoryItems[itemID]).item.type], hotKeyNumbers[hotkey].transform.position, hotKeyNumbers[hotkey].transform.rotation);
					hotKeyItemSprites[hotkey].transform.Find("sprite").renderer.material.mainTexture = (Texture)((ItemInstance)arrays.inventoryItems[itemID]).item.textures[0];	
				}
				
			}else{
				
				// A free-crafted item is rebuilt from its crafting map. scale fits the item's grid
				// height, inventoryDimensions.y times squareSize.y, to the world height of its
				// type prefab's sprite: 2 squares of 0.5 over a sprite 0.25 tall give 4.
				float scale = ((ItemInstance)arrays.inventoryItems[itemID]).item.inventoryDimensions.y * squareSize.y / (arrays.inventoryItemPrefabs[((ItemInstance)arrays.inventoryItems[itemID]).item.type].transform.Find("sprite").renderer.bounds.size).y;
				
				// The empty container takes the first inventory square's rotation. Its scale
				// divides out the item type's relative scaling, then is multiplied by scale and by
				// crafting's inventoryExtraScaling.
				GameObject container = new GameObject();
				container.transform.localScale = Vector3.one;
				
				container.transform.rotation = squares[0].y[0].transform.rotation;
				container.transform.position = hotKeyNumbers[hotkey].transform.position;
				
				container.transform.localScale = container.transform.localScale / CraftingRelativeScaling(((ItemInstance)arrays.inventoryItems[itemID]).item.type);
				
				container.transform.localScale = container.transform.localScale * scale;
				container.transform.localScale = container.transform.localScale * System.Convert.ToSingle(GetMemberValue(crafting, "inventoryExtraScaling"));
				
				
				GameObject itemPart = null;
				int i = 0;
				
				// Each part is parented to the container, turned about z by map.rotation, and
				// scaled on x and y by its own type's relative scaling. It is placed at the map
				// position with x mirrored.
				foreach (CraftingMapItem map in ((ItemInstance)arrays.inventoryItems[itemID]).item.craftingMap){
					itemPart  = (GameObject)Instantiate( arrays.inventoryItemPrefabs[map.type], container.transform.position, container.transform.rotation);
					itemPart.transform.parent = container.transform;
					Vector3 angles = itemPart.transform.localEulerAngles;
					angles.z = map.rotation;
					itemPart.transform.localEulerAngles = angles;
					Vector3 partScale = itemPart.transform.localScale;
					partScale.x = CraftingRelativeScaling(map.type);
					partScale.y = CraftingRelativeScaling(map.type);
					itemPart.transform.localScale = partScale;
					Vector3 partPosition = itemPart.transform.localPosition;
					partPosition.x = -map.position.x;
					partPosition.y = map.position.y;
					itemPart.transform.localPosition = partPosition;
					
					itemPart.transform.Find("sprite").renderer.material.mainTexture = (Texture)map.item.textures[0];
					partPosition = itemPart.transform.localPosition;
					// Each later part sits 0.01 further along negative z, so the third part (i =
					// 2) is at -0.02, which keeps the parts in a fixed stacking order.
					partPosition.z = i * -0.01f;
					itemPart.transform.localPosition = partPosition;
					i += 1;
				}
				
				hotKeyItemSprites [hotkey] = container;
				
			}

			// Every sprite built above, of any kind, is parented to the hot bar and moved along
			// its local z by itemZLocation.
			hotKeyItemSprites[hotkey].transform.parent = hotBarGameObject.transform;
			hotKeyItemSprites[hotkey].transform.Translate(0,0,itemZLocation);
			
			
			UpdateHotkeyText(0, 0);
		}
	}
	
	/// <summary>
	/// Empties the slot: iD 0, name "NIL", category 0, sprite destroyed and red X hidden, then all
	/// slot counts are recomputed.
	/// </summary>
	public virtual void ClearHotkey (  int  hotkey ) {
		hotKeys[hotkey] = 0;
		hotKeyItemNames[hotkey] = "NIL";
		hotKeyConsumableCateg[hotkey] = 0;
		Destroy(hotKeyItemSprites[hotkey]);
		hotKeyRedXs[hotkey].renderer.enabled = false;
		UpdateHotkeyText(0, 0);
	}
	
	/// <summary>
	/// A slot with iD 0 does nothing. Equipment slots 6 and 3 are read before the item is used, so
	/// the checks at the end compare against the IDs held before use.
	/// </summary>
	public virtual void UseHotkey ( int hotkey  ){
		if (hotKeys[hotkey] != 0){
			
			int itemID = ArrayFindItem(arrays.inventoryItems, hotKeys[hotkey]);
			
			// Check if we should change from Wand to nothing or vice-versa!
			int wandID = equipmentSlots[6];
			int weaponID = equipmentSlots[3];
			
			// When the stored iD is no longer in the inventory, the slot takes the iD of the last
			// same-named stack outside the hatch position, and its text shows the running charge
			// total.
			if ( itemID <= -1) {
				// we need to find a replacement
				int total = 0;
				for (int j=0;j< arrays.inventoryItems.length; j++){
					if (((ItemInstance)arrays.inventoryItems[j]).position.z == tossedInItemHatchPos){
						continue;
					}
					// no item founded with requested iD: is that one in the inventory?
					if (((ItemInstance)arrays.inventoryItems[j]).item.name == hotKeyItemNames[hotkey]){
						// Assigns new iD to hotkey
						hotKeys[hotkey] = ((ItemInstance)arrays.inventoryItems[j]).iD;
						total += ((ItemInstance)arrays.inventoryItems[j]).item.charges;
					}
					UpdateHotkeyText(hotkey,total);

				}

			} 

			// StartCoroutine runs UseInventoryItem up to its first yield before returning. The
			// lookup that follows therefore sees whether the iD still exists after that first part
			// has run.
			StartCoroutine(UseInventoryItem( hotKeys[hotkey] ));
			itemID = ArrayFindItem(arrays.inventoryItems, hotKeys[hotkey]);
			if (itemID > -1) UpdateHotkeyText(0, 0);
			else{
				//we need to find if it could be destroyed or if it was only tossed... 
				// find another of the same type
				int parentIdTossed = -1;
				int totalTossed = 0;
				// Only items at position.z -1 are counted here. A same-named item with charges
				// re-binds the slot to the last such iD; otherwise the slot's iD becomes 0 and its
				// red X is shown, while the name is kept, so later recounts keep the X.
				for (int j=0;j< arrays.inventoryItems.length; j++){
					if (((ItemInstance)arrays.inventoryItems[j]).position.z != -1){
						continue;
					}
					if (((ItemInstance)arrays.inventoryItems[j]).item.name == hotKeyItemNames[hotkey]){
						parentIdTossed = ((ItemInstance)arrays.inventoryItems[j]).iD;
						totalTossed += ((ItemInstance)arrays.inventoryItems[j]).item.charges;
					}
				}
				if(parentIdTossed != -1){
					if (totalTossed > 0){
						AssignHotkey(hotkey, parentIdTossed);
						UpdateHotkeyText(hotkey, totalTossed);
					}
					else{
						hotKeys[hotkey] = 0;
						hotKeyTexts[hotkey].text = " ";
						hotKeyRedXs[hotkey].renderer.enabled = true;
					}
				}else{
					hotKeys[hotkey] = 0;
					hotKeyTexts[hotkey].text = " ";
					hotKeyRedXs[hotkey].renderer.enabled = true;
				}

			}	
			
			
			// ArmSheathed reads the arm component's "sheathed" value, and the branches act on 1,
			// -1 and -2. Using the equipped weapon, or any item other than the wand while the
			// value is 1, goes to the weapon branch. When weaponID is 0, that branch does nothing
			// and does not fall through to the wand branch.
			if (hotKeys[hotkey] == weaponID || (ArmSheathed() == 1 && hotKeys[hotkey] != wandID) ) 
			{ 
				if (weaponID != 0)
				{
					if (ArmSheathed() == -1) InvokeMember(armMove, "Sheathe");
					else if (ArmSheathed() == 1){ InvokeMember(armMove, "Unsheathe"); UpdateCharacterImage(); }
					else if (ArmSheathed() == -2){ InvokeMember(armMove, "HolsterAndUnsheathe"); UpdateCharacterImage(); }
				}
			}
			else if (hotKeys[hotkey] == wandID || ArmSheathed() == 1 ) 
			{ 
				if (wandID != 0)
				{
					if (ArmSheathed() == -2) InvokeMember(armMove, "HolsterWand");
					else if (ArmSheathed() == 1){ InvokeMember(armMove, "DrawWand"); UpdateCharacterImage(); }
					else if (ArmSheathed() == -1){ InvokeMember(armMove, "SheatheAndDraw"); UpdateCharacterImage(); }
				}
			}
		}
	}
	
	/// <summary>
	/// Each slot from 1 upward that is bound to itemName is re-bound to the last same-named stack
	/// outside the hatch position, if those stacks hold charges or ignoreCharges is set. Cooldown
	/// overlays and counts are refreshed at the end either way.
	/// </summary>
	public virtual void SeekAndRestockHotkey(string itemName, bool ignoreCharges){
		for (int i=1; i < hotKeys.Length; i++){
			if ( hotKeyItemNames[i] == itemName){
					int itemID = -1;
					int total = 0;
				for (int j=0;j< arrays.inventoryItems.length; j++){
					if (((ItemInstance)arrays.inventoryItems[j]).position.z == tossedInItemHatchPos){
						continue;
					}
					// no item founded with requested iD: is that one in the inventory?
					if (((ItemInstance)arrays.inventoryItems[j]).item.name == hotKeyItemNames[i]){
						itemID = ((ItemInstance)arrays.inventoryItems[j]).iD;
						total += ((ItemInstance)arrays.inventoryItems[j]).item.charges;
					}
				}
				
				if (itemID != -1){
					if ( (total > 0) || ignoreCharges) AssignHotkey(i, itemID);
				}
				
			}
		}
		UpdateHotkeysCooldown();
		UpdateHotkeyText(0, 0);
	}
	
	public virtual void CheckHotkeysAndClearIfTossed ( Item tossedItem ) {
		for (int i=0; i < hotKeys.Length; i++){
			if (hotKeys[i] > 0)	ClearHotkeyIfTossed(i, tossedItem);
		}
	}
	
	/// <summary>
	/// If the slot's item sits at the hatch position, the slot is cleared. For type 19, the last
	/// same-named stack at z -1 is found first and re-bound after ClearHotkey. Otherwise, a type 19
	/// item named like tossedItem has its count set to the charges held at z -1.
	/// </summary>
	public virtual void ClearHotkeyIfTossed (  int hotkey, Item tossedItem ) {
		// First we find item with ID
		int iD = hotKeys[hotkey];
		int itemID = ArrayFindItem(arrays.inventoryItems, iD);
		// An iD missing from the inventory only prints a message and leaves the slot as it is.
		if (itemID < 0) print("Could not find item to clear from hotkey if tossed.");
		else{
			ItemInstance ItemToCheck = (ItemInstance)arrays.inventoryItems[itemID];
			// Search if there is another item of same name
			int parentID = -1;
			int total = 0;

			if ( ItemToCheck.position.z == tossedInItemHatchPos ) {
				print("We got one");    
				// we return that it was tossed, so the idea is to search for other potion
				if (ItemToCheck.item.type == 19){
					for (int j=0;j< arrays.inventoryItems.length; j++){
						if (((ItemInstance)arrays.inventoryItems[j]).position.z != -1){
							continue;
						}
						if (((ItemInstance)arrays.inventoryItems[j]).item.name == ItemToCheck.item.name){
							parentID = ((ItemInstance)arrays.inventoryItems[j]).iD;
							total += ((ItemInstance)arrays.inventoryItems[j]).item.charges;
						}
					}
				}

				ClearHotkey(hotkey);

			} else {
                
				//Here we have just updated an item, probably one we just merged
				// so we need to check that hotkey still applies on that one
				if (ItemToCheck.item.type == 19 && ItemToCheck.item.name == tossedItem.name){
					for (int j=0;j< arrays.inventoryItems.length; j++){
						if (((ItemInstance)arrays.inventoryItems[j]).position.z != -1){
							continue;
						}
						if (((ItemInstance)arrays.inventoryItems[j]).item.name == ItemToCheck.item.name){
							total += ((ItemInstance)arrays.inventoryItems[j]).item.charges;
						}
					}
					UpdateHotkeyText(hotkey, total);
				}
			}

			// parentID is set only on the tossed type 19 path, so it is the only path that
			// re-binds the slot.
			if (parentID >= 0){
				// The tossed item id is the same as the id i want to use, because we cannot
				// erase the id from the item as we still need it so we get info from original one.
				AssignHotkey(hotkey, parentID);
				UpdateHotkeyText(hotkey, total);
			}
		}
	}

	/// <summary>
	/// Returns true only for two non-null type 19 items with the same name and the same non-zero
	/// modifier count, whose modifiers match pairwise on attEnum and change in the same order.
	/// Matching modifiers listed in a different order do not stack.
	/// </summary>
	public virtual bool GetItemsAreStackable (  Item item1, Item item2 ) {
		if (item2 == null) return false;
		if (item1 == null) return false;
		if (item1.type != 19 || item2.type != 19) return false;

		if (item1.name != item2.name) return false;
		if (item1.modifiers.Length == 0 || item2.modifiers.Length == 0) return false;
		if (! (item1.modifiers.Length == item2.modifiers.Length)) return false;

		for (int i=0;i<item1.modifiers.Length;i++){
			if (item1.modifiers [i].attEnum != item2.modifiers [i].attEnum) return false;
			if (item1.modifiers [i].change != item2.modifiers [i].change) return false;
		}

		return true;
	}

	/// <summary>
	/// Reads the arm component's "sheathed" member by reflection and converts it to an int.
	/// </summary>
	int ArmSheathed(){
		return System.Convert.ToInt32(GetMemberValue(armMove, "sheathed"));
	}

	/// <summary>
	/// Reads element type of crafting's relativeScalings list by reflection and converts it to a
	/// float.
	/// </summary>
	float CraftingRelativeScaling(int type){
		return System.Convert.ToSingle(((IList)GetMemberValue(crafting, "relativeScalings"))[type]);
	}

	/// <summary>
	/// Looks up a public property first, then a public field, and returns null when neither is
	/// found.
	/// </summary>
	static object GetMemberValue(object target, string memberName){
		System.Type type = target.GetType();
		System.Reflection.PropertyInfo property = type.GetProperty(memberName);
		if (property != null) return property.GetValue(target, null);
		System.Reflection.FieldInfo field = type.GetField(memberName);
		if (field != null) return field.GetValue(target);
		return null;
	}

	/// <summary>
	/// Calls the public parameterless method with this name. If it returns an IEnumerator and the
	/// target is a MonoBehaviour, the result is started as a coroutine on the target.
	/// </summary>
	static void InvokeMember(object target, string methodName){
		object result = target.GetType().GetMethod(methodName, System.Type.EmptyTypes).Invoke(target, null);
		IEnumerator routine = result as IEnumerator;
		MonoBehaviour behaviour = target as MonoBehaviour;
		if (routine != null && behaviour != null) behaviour.StartCoroutine(routine);
	}

}
