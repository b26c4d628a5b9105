/*
 * Routes the use of an inventory item by its type's use category and by which panels are open: the
 * item hatch, the crafting sheet or the shop, and otherwise equipping or consuming the item. Every
 * method finds items in arrays.inventoryItems by instance iD through ArrayFindItem, with -1
 * meaning not found. Consumables are applied or thrown at once, except enchantment items. Those
 * only call StartEnchantmentMode, which stores the item, its iD and its index; a later
 * TryEnchanting call reads that state, applies the effect to a target and uses up the charge.
 * Equipping into an occupied slot goes through SniperSwapEquip, which sends the old item back
 * through ReAddToInventory, and AddTheseRecentWorldItems moves floor items into the bag.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class Inventory : MonoBehaviour
{
    /// <summary>
    /// Coroutine, so it must be started with StartCoroutine; the sheathe and holster waits below
    /// only work when Unity drives it across fixed updates. It stops with no effect when the iD is
    /// missing, the item sits in the hatch, or the type's use category is -1 or anything above 2.
    /// </summary>
    public virtual System.Collections.IEnumerator UseInventoryItem(int iD)
    {
        int index = default(int);
        index = this.ArrayFindItem(arrays.inventoryItems, iD);
        int type = default(int);
        // Runs before the lookup, so any item use cancels a pending enchantment target choice,
        // even when the iD is not found.
        this.StopEnchantmentMode();
        if (index > -1 == true)
        {
            // An item whose position equals tossedInItemHatchPos has already been tossed into the
            // hatch, so using it is refused.
            if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "position"), (object)this.tossedInItemHatchPos) == true)
            {
                MonoBehaviour.print((object)"Attempted to use item in itemHatch");
                yield break;
            }

            type = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "item"), "type"));
            // typeUses maps the item type to a use category: 0 is handled as equipment, 1 as
            // consumables, 2 as components. The type must be a valid index into typeUses.
            int typeUseType = this.typeUses[type];
            if (typeUseType == -1) yield break;
            // Category 0 checks the open panels in a fixed order: hatch, then crafting sheet, then
            // shop, then equip. So with the hatch open an item is always tossed, even if the shop
            // is also open.
            if (typeUseType == 0)
            {
                if (this.itemHatchGameObject.activeInHierarchy == true)
                {
                    this.TossIntoItemHatch(index);
                }
                else
                {
                    if (this.craftingSheet.activeInHierarchy == true)
                    {
                        // Items flagged freeCrafted need CanDisassemble. Other items can be
                        // disassembled only if their type is 1, 2, 3 or 16 and
                        // CanMasterDisassemble is true; any other type does nothing here.
                        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "item"), "freeCrafted")) == true)
                        {
                            if (RuntimeServices.ToBool(UnityRuntimeServices.Invoke((object)this.characterData, "CanDisassemble", new object[0], typeof(MonoBehaviour))) == true) UnityRuntimeServices.Invoke((object)this.crafting, "DisassembleQuery", new object[] { arrays.inventoryItems[index] }, typeof(MonoBehaviour));
                        }
                        else
                        {
                            object itemType = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "item"), "type");
                            if (RuntimeServices.EqualityOperator(itemType, (object)1) == true || RuntimeServices.EqualityOperator(itemType, (object)2) == true || RuntimeServices.EqualityOperator(itemType, (object)3) == true || RuntimeServices.EqualityOperator(itemType, (object)16) == true)
                            {
                                if (RuntimeServices.ToBool(UnityRuntimeServices.Invoke((object)this.characterData, "CanMasterDisassemble", new object[0], typeof(MonoBehaviour))) == true) UnityRuntimeServices.Invoke((object)this.crafting, "DisassembleQuery", new object[] { arrays.inventoryItems[index] }, typeof(MonoBehaviour));
                            }
                        }
                    }
                    else
                    {
                        if (this.shopGameObject.activeInHierarchy == true)
                        {
                            this.SellItem(iD);
                        }
                        else if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty((object)this.armMove, "sheathed"), (object)(-3)) != true && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "position"), "z"), (object)(-1)) == true)
                        {
                            int slot = this.FittingSlot(RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "item"), "type")));
                            // A nonzero entry in equipmentSlots is the iD of the item already in
                            // that slot, so the swap path is taken. Zero means the slot is free.
                            if (Inventory.equipmentSlots[slot] != 0)
                            {
                                this.SniperSwapEquip(iD, slot);
                                // After a swap into slot 3 the character image is refreshed only
                                // when sheathed is -1.
                                if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty((object)this.armMove, "sheathed"), (object)(-1)) == true && slot == 3)
                                    this.UpdateCharacterImage();
                            }
                            else
                            {
                                // The two wait loops poll armMove.sheathed once per fixed update
                                // until it leaves 0 or 12, and only then call Equip. If sheathed
                                // never changes, the coroutine never reaches Equip. Both are
                                // skipped while inventoryUI is active.
                                if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty((object)this.armMove, "sheathed"), (object)(-1)) == true && slot == 6)
                                {
                                    if (this.inventoryUI.activeInHierarchy != true)
                                    {
                                        UnityRuntimeServices.Invoke((object)this.armMove, "SheatheAndDraw", new object[0], typeof(MonoBehaviour));
                                        while (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty((object)this.armMove, "sheathed"), (object)0) == true) yield return new WaitForFixedUpdate();
                                    }
                                }
                                else if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty((object)this.armMove, "sheathed"), (object)(-2)) == true && slot == 3 && !this.inventoryUI.activeInHierarchy)
                                {
                                    UnityRuntimeServices.Invoke((object)this.armMove, "HolsterAndUnsheathe", new object[0], typeof(MonoBehaviour));
                                    while (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty((object)this.armMove, "sheathed"), (object)12) == true) yield return new WaitForFixedUpdate();
                                }

                                // Reached for every free-slot equip, whether or not one of the
                                // animation waits ran first.
                                this.Equip(iD, slot);
                            }
                        }
                    }
                }
            }
            else
            {
                // Category 1: the hatch is checked first, then the shop. Only with neither open is
                // the item consumed.
                if (typeUseType == 1)
                {
                    if (this.itemHatchGameObject.activeInHierarchy != true)
                    {
                        if (this.shopGameObject.activeInHierarchy == true)
                        {
                            this.SellItem(iD);
                        }
                        else
                        {
                            // Reads attEnum of the first modifier, so consumables are expected to
                            // have at least one modifier. An empty modifiers array would fail
                            // here.
                            object firstModAtt = UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "item"), "modifiers", new object[] { (object)0 }), "attEnum");
                            // Builds an inclusive range test from two operator calls, and the
                            // second comparison runs only if the first passed. For example, 21
                            // gives true, 25 passes >=20 but fails <=23, and 5 fails at once.
                            object grenadeTest = RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", firstModAtt, (object)20);
                            if (RuntimeServices.ToBool(grenadeTest))
                                grenadeTest = RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", firstModAtt, (object)23);
                            bool isGrenadeOrSth = RuntimeServices.UnboxBoolean(grenadeTest);
                            if (isGrenadeOrSth == true)
                            {
                                // Items in the 20–23 range need CanUseLeftHand and a
                                // currentGrenadeCD of zero or less; otherwise the coroutine ends
                                // before any charge is spent.
                                if (RuntimeServices.ToBool(UnityRuntimeServices.Invoke((object)this.keyboardInterface, "CanUseLeftHand", new object[0], typeof(MonoBehaviour))) != true)
                                    yield break;
                                if (!(this.currentGrenadeCD <= 0.0))
                                    yield break;
                            }

                            // Same two-step test for the range 32 to 42. For example, 36 is inside
                            // it and 43 is not.
                            object enchantmentTest = RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", firstModAtt, (object)32);
                            if (RuntimeServices.ToBool(enchantmentTest))
                                enchantmentTest = RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", firstModAtt, (object)42);
                            bool isEnchantment = RuntimeServices.UnboxBoolean(enchantmentTest);
                            if (isEnchantment == true)
                            {
                                // Enchantment items are not consumed here. They switch on
                                // targeting mode only while the inventory is open, and
                                // TryEnchanting later spends the charge.
                                if (!this.inventoryGameObject.activeInHierarchy)
                                    yield break;
                                this.StartEnchantmentMode(iD, index, (Item)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "item"), typeof(Item)));
                                yield break;
                            }

                            // tempItem comes from Clone. When charges remain, the array gets
                            // tempItem.Clone() rather than tempItem, so the object passed to
                            // ThrowGrenade or AddItemData is not the one kept in the inventory.
                            Item tempItem = (Item)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "item"), "Clone", new object[0], typeof(MonoBehaviour)), typeof(Item));
                            // With charges above 1 the stack shrinks by one. For example, 3
                            // becomes 2 and the item stays. At 1 or below the whole item is
                            // removed, and tempItem still holds the value before removal.
                            if (RuntimeServices.ToBool((object)RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "item"), "charges"), (object)1)) == true)
                            {
                                tempItem.charges = tempItem.charges - 1;
                                RuntimeServices.SetProperty((object)arrays.inventoryItems[index], "item", (object)tempItem.Clone());
                                this.FlushTexts(0);
                            }
                            else
                            {
                                this.RemoveItem(iD);
                            }

                            if (isGrenadeOrSth == true)
                            {
                                UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty((object)this.characterData, "magicShooter"), "ThrowGrenade", new object[] { tempItem }, typeof(MonoBehaviour));
                                this.StartCoroutine_Auto(this.StartGrenadeCooldown());
                                this.UpdateHotkeysCooldown();
                            }
                            else
                            {
                                this.player.audio.PlayOneShot(this.drinkSound);
                                UnityRuntimeServices.Invoke((object)this.characterData, "AddItemData", new object[] { tempItem }, typeof(MonoBehaviour));
                                UnityRuntimeServices.Invoke((object)this.characterData, "UpdateCharsheet", new object[0], typeof(MonoBehaviour));
                            }

                            // Runs after either effect so the hotkey bar shows the new charge
                            // count or the removal.
                            this.UpdateHotkeyText(0, 0);
                        }
                    }
                    else
                    {
                        this.TossIntoItemHatch(index);
                    }
                }
                else
                {
                    // Category 2: components go to crafting when the crafting sheet is open, are
                    // sold in the shop, and are tossed when the hatch is open. With none of these
                    // open they do nothing.
                    if (typeUseType == 2)
                    {
                        if (this.itemHatchGameObject.activeInHierarchy != true)
                        {
                            if (this.craftingSheet.activeInHierarchy == true)
                                UnityRuntimeServices.Invoke((object)this.crafting, "AddComponent", new object[] { arrays.inventoryItems[index] }, typeof(MonoBehaviour));
                            else if (this.shopGameObject.activeInHierarchy == true) this.SellItem(iD);
                        }
                        else
                        {
                            this.TossIntoItemHatch(index);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the item, its instance iD and its array index for TryEnchanting. index is saved as it
    /// was when enchanting began and is not used again in this file.
    /// </summary>
    public virtual void StartEnchantmentMode(int iD, int index, Item item)
    {
        this.enchantmentMode = true;
        Cursor.SetCursor(this.cursorTexEnch, new Vector2((float)4, (float)4), CursorMode.Auto);
        this.currentEnchantmentItem = item;
        this.currentEnchantmentInstanceID = iD;
        this.currentEnchantmentInstanceIndex = index;
        // enchModeTransmute is static, so it is shared by every Inventory instance.
        // StopEnchantmentMode clears it.
        if (this.currentEnchantmentItem.modifiers[0].attEnum == MoAtt.transmute) Inventory.enchModeTransmute = true;
    }

    /// <summary>
    /// The early return makes repeated calls harmless. It clears only the flags and the cursor and
    /// keeps currentEnchantmentItem, which TryEnchanting reads after calling this.
    /// </summary>
    public virtual void StopEnchantmentMode()
    {
        if (!this.enchantmentMode) return;
        Inventory.enchModeTransmute = false;
        this.enchantmentMode = false;
        Cursor.SetCursor(this.cursorTexNormal, new Vector2((float)4, (float)4), CursorMode.Auto);
    }

    /// <summary>
    /// Returns false when targeting mode is off or the target iD is missing, so the caller can
    /// treat the click normally. It returns true once the click is used up, including the INVALID
    /// TARGET case. That case keeps the mode on and spends no charge.
    /// </summary>
    public virtual bool TryEnchanting(int targetID, bool isEquipped)
    {
        if (!this.enchantmentMode) return false;
        bool doEnchant = false;
        int index = default(int);
        index = this.ArrayFindItem(arrays.inventoryItems, targetID);
        if (index < 0) return false;
        ItemInstance temp =
            (ItemInstance)RuntimeServices.Coerce(arrays.inventoryItems[index], typeof(ItemInstance));
        bool physicalWeapon = false;
        int[] useTypes = (int[])null;
        // Types 0, 19, 21 and 25 can never be enchanted. This list must stay the same as the one
        // in IsEnchantableType.
        int[] fullyProhibitedTypes = new[] { 0, 19, 21, 25 };
        // Only these four enchantments limit target types: the blade ones to 1, 2 and 16, the mace
        // ones to 3. The Lim variants also set physicalWeapon, which the final branch uses to add
        // charges.
        switch (this.currentEnchantmentItem.modifiers[0].attEnum)
        {
            case MoAtt.enchBladeDmgLim:
                physicalWeapon = true;
                useTypes = new[] { 1, 2, 16 };
                break;
            case MoAtt.enchBladeDmgPerm:
                useTypes = new[] { 1, 2, 16 };
                break;
            case MoAtt.enchMaceKnockbackLim:
                physicalWeapon = true;
                useTypes = new[] { 3 };
                break;
            case MoAtt.enchMaceKnockbackPerm:
                useTypes = new[] { 3 };
                break;
        }

        int i = default(int);
        if (useTypes != (int[])null)
        {
            bool matchesUseType = false;
            i = 0;
            while (i < useTypes.Length)
            {
                if (temp.item.type == useTypes[i] == true)
                {
                    matchesUseType = true;
                    break;
                }

                i++;
            }

            doEnchant = matchesUseType;
        }
        else
        {
            // Enchantments with no useTypes accept any type, and the prohibited list still applies
            // after this.
            doEnchant = true;
        }

        i = 0;
        while (i < fullyProhibitedTypes.Length)
        {
            if (temp.item.type == fullyProhibitedTypes[i] == true)
            {
                doEnchant = false;
                break;
            }

            i++;
        }

        if (doEnchant != true)
        {
            UnityRuntimeServices.Invoke((object)this.messageText, "SpawnNoticeText", new object[] { "INVALID TARGET", (object)50 }, typeof(MonoBehaviour));
            return true;
        }

        int basicModConvert = -1;
        // Enchantments 32 to 34 turn into a basic attribute index from 0 to 2. For example, 33
        // gives 1, and everything else stays -1.
        if ((int)this.currentEnchantmentItem.modifiers[0].attEnum >= 32 &&
            (int)this.currentEnchantmentItem.modifiers[0].attEnum <= 34)
            basicModConvert = (int)this.currentEnchantmentItem.modifiers[0].attEnum - 32;
        Vector3 pos = temp.@object.transform.position;
        // Moves the effect spawn point 5 units lower in z than the target's object.
        pos.z = pos.z - 5;
        bool wasTransmuted = false;
        GameObject newEnchantFXGo = (GameObject)null;
        if (basicModConvert >= 0)
        {
            Modifier newMod = this.itemFunctions.GetBasicAttributeModifierScaled(basicModConvert);
            // The scaled modifier decides which attribute is used, but its amount is replaced by
            // the enchantment's own change value.
            newMod.change = this.currentEnchantmentItem.modifiers[0].change;
            UnityRuntimeServices.Invoke((object)this.popUpScroll, "SetUpEnchFXForMo", new object[] { (object)newMod.attEnum }, typeof(MonoBehaviour));
            UnityScript.Lang.Array newModifiers = new UnityScript.Lang.Array();
            bool chosenToBeAdded = false;
            // If the target already has that attribute, the amount is added to the existing
            // modifier and the loop stops early. newModifiers is then left partial, but it is only
            // used when no match was found.
            for (i = 0; i < temp.item.modifiers.Length; i++)
            {
                if (temp.item.modifiers[i].attEnum == newMod.attEnum == true)
                {
                    temp.item.modifiers[i].change = temp.item.modifiers[i].change + newMod.change;
                    chosenToBeAdded = true;
                    break;
                }

                newModifiers.Push((object)temp.item.modifiers[i].Clone());
            }

            // When there is no match, the array is rebuilt with each old modifier plus the new one
            // at the end. For example, 2 modifiers become 3.
            if (!chosenToBeAdded == true)
            {
                newModifiers.Push((object)newMod.Clone());
                temp.item.modifiers = new Modifier[newModifiers.length];
                for (i = 0; i < newModifiers.length; i++)
                {
                    temp.item.modifiers[i] = (Modifier)RuntimeServices.Coerce(
                        RuntimeServices.Invoke(newModifiers[i], "Clone", new object[0]), typeof(Modifier));
                }
            }

            // An equipped target also gives the character the added amount at once. newMod carries
            // only the added change, so this is correct whether the attribute was merged or
            // appended.
            if (isEquipped == true)
            {
                UnityRuntimeServices.Invoke((object)this.characterData, "AddModifier", new object[] { newMod, (object)true }, typeof(MonoBehaviour));
                UnityRuntimeServices.Invoke((object)this.characterData, "UpdateCharsheet", new object[0], typeof(MonoBehaviour));
            }

            this.player.audio.PlayOneShot(
                (AudioClip)RuntimeServices.Coerce(
                    UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)this.globalGameControls, "sounds"), "learnSkill"), typeof(AudioClip)));
            newEnchantFXGo =
                (GameObject)Instantiate((UnityEngine.Object)this.enchantFXPrefabMagicInvItem, pos,
                    Quaternion.identity);
        }
        else if (this.currentEnchantmentItem.modifiers[0].attEnum == MoAtt.transmute)
        {
            // Transmuting skips the tooltip refresh below, since wasTransmuted stays true.
            wasTransmuted = true;
            this.TransmuteItem(targetID);
            this.player.audio.PlayOneShot(
                (AudioClip)RuntimeServices.Coerce(
                    UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)this.globalGameControls, "sounds"), "goldTransmute"),
                    typeof(AudioClip)));
            newEnchantFXGo =
                (GameObject)Instantiate((UnityEngine.Object)this.enchantFXPrefabGoldInvItem, pos,
                    Quaternion.identity);
        }
        else if ((int)this.currentEnchantmentItem.modifiers[0].attEnum >= 35 &&
                 (int)this.currentEnchantmentItem.modifiers[0].attEnum <= 37)
        {
            // Enchantments 35 to 37 pass 1 to 3 to AddRandomSkillToItem. For example, 36 gives 2.
            // The returned Vector2 is used for the popup and, when equipped, for AddSkill with 1
            // as its third component.
            Vector2 newSkill =
                this.itemFunctions.AddRandomSkillToItem(temp.item,
                    (int)this.currentEnchantmentItem.modifiers[0].attEnum - 34);
            UnityRuntimeServices.Invoke((object)this.popUpScroll, "SetUpEnchFXForSkill", new object[] { (object)newSkill }, typeof(MonoBehaviour));
            this.player.audio.PlayOneShot(
                (AudioClip)RuntimeServices.Coerce(
                    UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)this.globalGameControls, "sounds"), "learnSkill"),
                    typeof(AudioClip)));
            newEnchantFXGo =
                (GameObject)Instantiate((UnityEngine.Object)this.enchantFXPrefabMagicInvItem,
                    pos, Quaternion.identity);
            if (isEquipped == true)
            {
                UnityRuntimeServices.Invoke((object)this.characterData, "AddSkill", new object[] { (object)new Vector3(newSkill.x, newSkill.y, (float)1), (object)true }, typeof(MonoBehaviour));
                UnityRuntimeServices.Invoke((object)this.characterData, "UpdateCharsheet", new object[0], typeof(MonoBehaviour));
            }
        }
        else
        {
            // Every other enchantment ends up here, including the four type-limited ones.
            // enchLimited grows only when physicalWeapon was set: type 3 targets get
            // clubRubMaxCharges added and all other targets get bladeOilMaxCharges.
            UnityRuntimeServices.Invoke((object)this.popUpScroll, "SetUpEnchFXForMo", new object[] { (object)this.currentEnchantmentItem.modifiers[0].attEnum }, typeof(MonoBehaviour));
            if (physicalWeapon == true)
            {
                if (temp.item.type == 3)
                    temp.item.enchLimited = RuntimeServices.UnboxInt32((object)RuntimeServices.InvokeBinaryOperator(
                        "op_Addition", (object)temp.item.enchLimited,
                        UnityRuntimeServices.GetProperty((object)this.globalGameControls, "clubRubMaxCharges")));
                else
                    temp.item.enchLimited = RuntimeServices.UnboxInt32((object)RuntimeServices.InvokeBinaryOperator(
                        "op_Addition", (object)temp.item.enchLimited,
                        UnityRuntimeServices.GetProperty((object)this.globalGameControls, "bladeOilMaxCharges")));
            }

            this.player.audio.PlayOneShot(
                (AudioClip)RuntimeServices.Coerce(
                    UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)this.globalGameControls, "sounds"), "oilSquirt"), typeof(AudioClip)));
            newEnchantFXGo =
                (GameObject)Instantiate((UnityEngine.Object)this.enchantFXPrefabOilInvItem, pos,
                    Quaternion.identity);
        }

        if (!wasTransmuted == true)
        {
            // Cycles the scrolls off and on, then points mousedItem at the changed target so its
            // tooltip shows the new modifiers or skill.
            UnityRuntimeServices.Invoke((object)this.popUpScroll, "DisableScrolls", new object[0], typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke((object)this.popUpScroll, "EnableScrolls", new object[0], typeof(MonoBehaviour));
            this.mousedItem = temp.item;
            this.mousedItemID = targetID;
            UnityRuntimeServices.Invoke((object)this.popUpScroll, "MainItem", new object[] { this.mousedItem }, typeof(MonoBehaviour));
        }

        // Mode ends before the charge is spent. currentEnchantmentItem is still set, so reading
        // its charges below works.
        this.StopEnchantmentMode();
        // A stack above 1 charge loses one and stays. The last charge removes the item by the
        // instance iD saved in StartEnchantmentMode.
        if (this.currentEnchantmentItem.charges > 1)
        {
            this.currentEnchantmentItem.charges = this.currentEnchantmentItem.charges - 1;
            this.FlushTexts(0);
        }
        else
        {
            this.RemoveItem(this.currentEnchantmentInstanceID);
        }

        return true;
    }

    /// <summary>
    /// Returns false only for types 0, 19, 21 and 25. Every other type, including negative values,
    /// gives true.
    /// </summary>
    public virtual bool IsEnchantableType(int type)
    {
        int[] fullyProhibitedTypes = new[] { 0, 19, 21, 25 };
        int i = default(int);
        for (i = 0; i < fullyProhibitedTypes.Length; i++)
            if (type == fullyProhibitedTypes[i] == true)
                return false;
        return true;
    }

    /// <summary>
    /// Expects the slot to be occupied: equipmentSlots[slot] holds the equipped iD. Both items are
    /// checked together against MeetsRequirements before anything moves.
    /// </summary>
    public virtual void SniperSwapEquip(int iD, int slot)
    {
        int index = default(int);
        index = this.ArrayFindItem(arrays.inventoryItems, Inventory.equipmentSlots[slot]);
        Item secondItem = null;
        if (index >= 0)
        {
            secondItem = (Item)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "item"), typeof(Item));
        }
        else
        {
            secondItem = (Item)null;
        }

        // The new item's index is found again inline. If the requirements fail, only a notice is
        // shown and neither item moves.
        if (!RuntimeServices.ToBool(UnityRuntimeServices.Invoke((object)this.characterData, "MeetsRequirements", new object[] { UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[this.ArrayFindItem(arrays.inventoryItems, iD)], "item"), secondItem }, typeof(MonoBehaviour))))
        {
            UnityRuntimeServices.Invoke((object)this.messageText, "SpawnNoticeText", new object[] { "REQUIREMENTS NOT MET.", (object)85 }, typeof(MonoBehaviour));
        }
        else
        {
            index = this.ArrayFindItem(arrays.inventoryItems, iD);
            // The incoming item's grid cell (x, y) becomes the spot where the outgoing item is put
            // back.
            int x = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "position"), "x"));
            int y = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "position"), "y"));
            bool extractOldWeapon = false;
            int firstIndex = default(int);
            // Only slot 3 checks whether the old item fits. There, different item types mark the
            // footprint as possibly different, so the old item's size is tested at (x, y).
            if (slot == 3)
            {
                firstIndex = this.ArrayFindItem(arrays.inventoryItems, Inventory.equipmentSlots[slot]);
                if (!RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "item"), "type"), UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[firstIndex], "item"), "type")))
                    extractOldWeapon = true;
            }

            if (extractOldWeapon == true)
            {
                bool blocked = false;
                // Goes over the old item's width and height starting at (x, y). A cell off the
                // grid, or held by anything other than the incoming iD, blocks placement. The
                // incoming item's own cells count as free because it is about to leave them.
                for (int i = x; RuntimeServices.ToBool((object)RuntimeServices.InvokeBinaryOperator("op_LessThan",
                             (object)i,
                             RuntimeServices.InvokeBinaryOperator("op_Addition", (object)x,
                                 UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[firstIndex], "item"),
                                     "inventoryDimensions"), "x")))) == true && blocked != true; i++)
                {
                    // For example, with sizeX 5, x 4 and width 2, the column i 5 is off the grid
                    // and sets blocked.
                    if (i >= this.sizeX)
                    {
                        blocked = true;
                        break;
                    }

                    for (int j = y; RuntimeServices.ToBool((object)RuntimeServices.InvokeBinaryOperator("op_LessThan",
                                 (object)j,
                                 RuntimeServices.InvokeBinaryOperator("op_Addition", (object)y,
                                     UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[firstIndex], "item"),
                                         "inventoryDimensions"), "y")))) == true; j++)
                    {
                        if (j >= this.sizeY)
                        {
                            blocked = true;
                            break;
                        }

                        if (this.grid[i, j] != 0 && this.grid[i, j] != iD)
                        {
                            blocked = true;
                            break;
                        }
                    }
                }

                // A blocked footprint sends the old item to automatic placement with -1, -1
                // instead of (x, y).
                if (blocked == true)
                {
                    this.ReAddToInventory(Inventory.equipmentSlots[slot], -1, -1);
                }
                else
                {
                    this.ReAddToInventory(Inventory.equipmentSlots[slot], x, y);
                }
            }
            else
            {
                this.ReAddToInventory(Inventory.equipmentSlots[slot], x, y);
            }

            // Runs after the old item has been put back, so the slot and the grid cells are free
            // for Equip.
            this.Equip(iD, slot);
            this.UpdateHotkeyText(0, 0);
        }
    }

    /// <summary>
    /// First takes the item's stats off the character, then removes it and puts it back in the
    /// grid. x &gt;= 0 asks for the exact cell after WaitThenAddItem; any negative x asks for
    /// automatic placement.
    /// </summary>
    public virtual void ReAddToInventory(int iD, int x, int y)
    {
        int index = default(int);
        index = this.ArrayFindItem(arrays.inventoryItems, iD);
        UnityRuntimeServices.Invoke((object)this.characterData, "SubtractItemData",
            new object[] { UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[index], "item") }, typeof(MonoBehaviour));
        UnityRuntimeServices.Invoke((object)this.characterData, "UpdateCharsheet", new object[0], typeof(MonoBehaviour));
        if (x >= 0) this.StartCoroutine_Auto(this.WaitThenAddItem(iD, this.RemoveItem(iD), x, y));
        else
        {
            int i;
            // RemoveItem returns the item that AddItemAuto places again. Hotkey index 0 is skipped
            // by both loops below.
            if (!this.AddItemAuto(this.RemoveItem(iD)))
            {
                // If automatic placement fails, every hotkey bound to the old iD is cleared.
                i = 1;
                while (i < Inventory.hotKeys.Length)
                {
                    if (Inventory.hotKeys[i] == iD)
                        this.ClearHotkey(i);
                    i++;
                }
            }
            else
            {
                i = 1;
                while (i < Inventory.hotKeys.Length)
                {
                    // On success, hotkeys bound to the old iD are moved to the iD of the last
                    // inventoryItems entry. This relies on AddItemAuto leaving the re-added item
                    // last.
                    if (Inventory.hotKeys[i] == iD)
                        Inventory.hotKeys[i] =
                            RuntimeServices.UnboxInt32(
                                UnityRuntimeServices.GetProperty((object)arrays.inventoryItems[arrays.inventoryItems.length - 1], "iD"));
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// Adds every listed floor item first, then removes them from the active floor's worldItems in
    /// a second pass.
    /// </summary>
    public virtual void AddTheseRecentWorldItems(int[] iDs)
    {
        int index = default(int);
        int i = default(int);
        for (i = 0; i < iDs.Length; i++)
        {
            // The AddItemAuto result is ignored, and an iD missing from worldItems is not checked
            // in this pass.
            index = this.ArrayFindItem(
                (UnityScript.Lang.Array)RuntimeServices.Coerce(
                    UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)this.worldFunctions, "activeFloor"), "worldItems"), typeof(UnityScript.Lang.Array)),
                iDs[i]);
            this.AddItemAuto(
                (Item)RuntimeServices.Coerce(
                    UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty((object)this.worldFunctions, "activeFloor"), "worldItems",
                        new object[] { (object)index }), "item"), typeof(Item)));
        }

        for (i = 0; i < iDs.Length; i++)
        {
            // Looks up the index again before each RemoveAt, because every removal shifts the
            // later entries of worldItems down by one.
            index = this.ArrayFindItem(
                (UnityScript.Lang.Array)RuntimeServices.Coerce(
                    UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)this.worldFunctions, "activeFloor"), "worldItems"), typeof(UnityScript.Lang.Array)),
                iDs[i]);
            // If an iD is no longer in worldItems, a message is printed and the other iDs are
            // still removed.
            if (index >= 0)
                UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty((object)this.worldFunctions, "activeFloor"), "worldItems"),
                    "RemoveAt", new object[] { (object)index }, typeof(MonoBehaviour));
            else
                MonoBehaviour.print((object)RuntimeServices.op_Addition("ADDTHESERECENTWORLDITEMS() FAILED TO REMOVE ID ",
                    (object)iDs[i]));
        }
    }
}
