/*
 * Manages the shop and equipment side of the inventory: it builds the image of an equipped item,
 * scores equipped gear, wipes inventory and shop state, prices items and stocks a new shop. Item
 * records live in arrays.inventoryItems. The grids grid and shopGrid and the equipmentSlots array
 * hold item ids per cell or slot, while GameObjects under charsheetItemObjects,
 * inventoryItemObjects, shopItemObjects and the grid squares display them. The clearing methods
 * zero those id arrays and destroy the matching child objects so data and display stay in step.
 * InitializeShop clears the shop, then calls the item generator, which appends to the active
 * floor's worldItems; it takes each new item from the end of that list, places it with
 * AddItemToShopAuto and removes it from the list. Prices start from GetWorthUndiscounted, with
 * discount, sale or transmute multipliers from characterData applied on top.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

public partial class Inventory : MonoBehaviour
{
    /// <summary>
    /// Builds the image for an item placed in an equipment slot, records its iD in
    /// equipmentSlots[slot] and stores the GameObject on itemInstance.@object. The method itself
    /// returns null, so callers read the image from the instance. Free-crafted items are assembled
    /// from one child per crafting-map part, while other items are a single prefab copy resized to
    /// the slot.
    /// </summary>
    public virtual GameObject MakeItemImage(ItemInstance itemInstance)
    {
        GameObject inventoryItemObject = null;
        // FittingSlot gives -1 when the item type has no slot. In that case only a message is
        // printed, and no slot or object is changed.
        int slot = this.FittingSlot(itemInstance.item.type);
        if (slot == -1)
        {
            MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("image for item \'", itemInstance.item.name), "\' of type "), (object)itemInstance.item.type), " at position "), (object)itemInstance.position), " could not be made. Reason: invalid slot"));
        }
        else
        {
            // The slot is claimed with the item's iD before any object is created.
            equipmentSlots[slot] = itemInstance.iD;
            float modifierX = default(float);
            Vector3 itemSize = new Vector3();
            // The size is measured on the prefab's "sprite" child, so the scale factor is known
            // before anything is instantiated.
            itemSize = ((Component)(arrays.inventoryItemPrefabs[itemInstance.item.type].transform.Find("sprite"))).renderer.bounds.size;
            // This factor makes the sprite's height span inventoryDimensions.y grid squares. For
            // example, 2 squares of height 0.5 over a sprite 0.25 tall gives 4.
            modifierX = ((itemInstance.item.inventoryDimensions.y * this.squareSize.y) / itemSize.y);
            // Type 13 is fitted by width instead, using inventoryDimensions.x and squareSize.x.
            if (itemInstance.item.type == 13)
            {
                modifierX = ((itemInstance.item.inventoryDimensions.x * this.squareSize.x) / itemSize.x);
            }
            if (itemInstance.item.freeCrafted)
            {
                // An empty parent holds the crafted parts. Its scale is 1 divided by the
                // relativeScalings entry for the item's type, times modifierX, times
                // crafting.inventoryExtraScaling. For example, relativeScalings 2, modifierX 4 and
                // extra scaling 0.5 give 1/2 × 4 × 0.5 = 1.
                inventoryItemObject = new GameObject();
                inventoryItemObject.transform.localScale = Vector3.one;
                // Copies the rotation of the first grid square so the image lines up with the
                // grid.
                inventoryItemObject.transform.rotation = this.squares[0].y[0].transform.rotation;
                inventoryItemObject.transform.localScale = (((Vector3)(RuntimeServices.InvokeBinaryOperator("op_Division", inventoryItemObject.transform.localScale, RuntimeServices.GetSlice(this.crafting, "relativeScalings", new object[] { itemInstance.item.type })))));
                inventoryItemObject.transform.localScale = (inventoryItemObject.transform.localScale * modifierX);
                inventoryItemObject.transform.localScale = (((Vector3)(RuntimeServices.InvokeBinaryOperator("op_Multiply", inventoryItemObject.transform.localScale, UnityRuntimeServices.GetProperty(this.crafting, "inventoryExtraScaling")))));
                GameObject workingObject = null;
                // j counts the parts placed so far and sets each part's depth.
                int j = 0;
                {
                    CraftingMapItem[] items = itemInstance.item.craftingMap;
                    for (int i = 0; i < items.Length; i++)
                    {
                        CraftingMapItem item = items[i];
                        // Spawns one prefab copy per crafting-map part, chosen by the part's type,
                        // at the parent's position. It is then parented, so the local values set
                        // below are relative to the crafted image.
                        workingObject = ((GameObject)(GameObject.Instantiate(arrays.inventoryItemPrefabs[item.type], inventoryItemObject.transform.position, inventoryItemObject.transform.rotation)));
                        workingObject.transform.parent = inventoryItemObject.transform;
                        {
                            // Unity returns localEulerAngles, localScale and localPosition as
                            // copies. Each component is therefore changed by reading the vector,
                            // editing one field and assigning it back.
                            Vector3 eulerAngles = workingObject.transform.localEulerAngles;
                            eulerAngles.z = item.rotation;
                            workingObject.transform.localEulerAngles = eulerAngles;
                        }
                        {
                            Vector3 scale = workingObject.transform.localScale;
                            // x and y take the relativeScalings entry of the part's own type; z
                            // keeps the prefab's value.
                            scale.x = RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(this.crafting, "relativeScalings", new object[] { item.type }));
                            workingObject.transform.localScale = scale;
                        }
                        {
                            Vector3 scale = workingObject.transform.localScale;
                            scale.y = RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(this.crafting, "relativeScalings", new object[] { item.type }));
                            workingObject.transform.localScale = scale;
                        }
                        {
                            Vector3 localPosition = workingObject.transform.localPosition;
                            // x is negated, which mirrors the crafting map's horizontal layout in
                            // the image. y is used as stored.
                            localPosition.x = -item.position.x;
                            workingObject.transform.localPosition = localPosition;
                        }
                        {
                            Vector3 localPosition = workingObject.transform.localPosition;
                            localPosition.y = item.position.y;
                            workingObject.transform.localPosition = localPosition;
                        }
                        ((Component)(workingObject.transform.Find("sprite"))).renderer.material.mainTexture = ((Texture)(item.item.textures[0]));
                        {
                            Vector3 localPosition = workingObject.transform.localPosition;
                            // Each part sits 0.01 further along negative z than the one before it,
                            // so the third part (j = 2) is at -0.02. This gives the parts distinct
                            // depths in crafting-map order.
                            localPosition.z = j * -0.01f;
                            workingObject.transform.localPosition = localPosition;
                        }
                        j++;
                    }
                }
            }
            else
            {
                // An ordinary item is a single prefab copy, placed at the slot's position with the
                // grid's rotation.
                inventoryItemObject = ((GameObject)(GameObject.Instantiate(arrays.inventoryItemPrefabs[itemInstance.item.type], this.equipmentSlotsObjects[slot].transform.position, this.squares[0].y[0].transform.rotation)));
            }
            // The image is parented under charsheetItemObjects, so ClearInventory's sweep of that
            // container removes it.
            inventoryItemObject.transform.parent = this.charsheetItemObjects.transform;
            {
                Vector3 localPosition = inventoryItemObject.transform.localPosition;
                // Local z is lowered by itemZLocation.
                localPosition.z = inventoryItemObject.transform.localPosition.z - this.itemZLocation;
                inventoryItemObject.transform.localPosition = localPosition;
            }
            if (itemInstance.item.freeCrafted)
            {
                {
                    Vector3 localPosition = inventoryItemObject.transform.localPosition;
                    // Free-crafted images get an extra vertical shift from GetFCYDisplacement for
                    // their type.
                    localPosition.y = inventoryItemObject.transform.localPosition.y + this.GetFCYDisplacement(itemInstance.item.type);
                    inventoryItemObject.transform.localPosition = localPosition;
                }
            }
            ((UnityEngine.Object)(inventoryItemObject)).name = RuntimeServices.op_Addition(RuntimeServices.op_Addition(itemInstance.item.name, "_"), (object)itemInstance.iD);
            // Non-crafted images take the item's first texture on their sprite child; crafted
            // images already textured each part.
            if (!itemInstance.item.freeCrafted)
            {
                ((Component)(inventoryItemObject.transform.Find("sprite"))).renderer.material.mainTexture = ((Texture)(itemInstance.item.textures[0]));
            }
            itemInstance.@object = inventoryItemObject;
            // The world position snaps to the slot's position. Translate then moves the object by
            // itemZLocation along its own z axis, because Translate works in local space by
            // default.
            itemInstance.@object.transform.position = this.equipmentSlotsObjects[slot].transform.position;
            itemInstance.@object.transform.Translate(((float)(0)), ((float)(0)), this.itemZLocation);
            if (!itemInstance.item.freeCrafted)
            {
                Vector3 targetSize = new Vector3();
                // The sprite is measured again on the placed copy, because the prefab's scale and
                // the new parent change its world bounds.
                itemSize = ((Component)(itemInstance.@object.transform.Find("sprite"))).renderer.bounds.size;
                // The x/y scale ratio is saved so the width can be restored after the height is
                // set.
                float originalProportion = (itemInstance.@object.transform.localScale.x / itemInstance.@object.transform.localScale.y);
                targetSize = this.slotSizes[slot];
                // This factor makes the sprite's height equal slotSizes[slot].y.
                modifierX = (targetSize.y / itemSize.y);
                {
                    Vector3 scale = itemInstance.@object.transform.localScale;
                    scale.y = (itemInstance.@object.transform.localScale.y * modifierX);
                    itemInstance.@object.transform.localScale = scale;
                }
                {
                    Vector3 scale = itemInstance.@object.transform.localScale;
                    // For example, scale (2, 1), a sprite 4 tall and a target of 2 give factor
                    // 0.5, so y becomes 0.5 and x becomes 0.5 × 2 = 1, keeping the 2:1 ratio.
                    scale.x = (itemInstance.@object.transform.localScale.y * originalProportion);
                    itemInstance.@object.transform.localScale = scale;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Computes the equipment level as the average goodness over equipment slots, rounded to the
    /// nearest int. Summing starts at slot 1, but the divisor is the full slot count. Empty slots
    /// (id 0) add nothing but still count. Slot 3 is weighted 1.5. Example: with 5 slots, goodness
    /// 10 in slot 1 and 20 in slot 3 give (10 + 30) / 5 = 8.
    /// </summary>
    public virtual int GetEQLevel()
    {
        this.eQLevel = 0;
        for (int i = 1; i < this.equipmentSlotsObjects.Length; i++)
        {
            if (equipmentSlots[i] != 0)
            {
                // Finds the slot's id in arrays.inventoryItems to reach that item's goodness.
                int item = this.ArrayFindItem(arrays.inventoryItems, equipmentSlots[i]);
                if (i == 3)
                {
                    this.eQLevel = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", this.eQLevel, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[item], "item"), "goodness"), 1.5f)));
                }
                else
                {
                    this.eQLevel = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", this.eQLevel, UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[item], "item"), "goodness")));
                }
            }
        }
        // The eQLevel field keeps the unrounded average; only the return value is rounded.
        this.eQLevel /= UnityBuiltins.parseFloat(this.equipmentSlotsObjects.Length);
        return Mathf.RoundToInt(this.eQLevel);
    }
    /// <summary>
    /// Resets the inventory completely: it zeroes the grids, slots and hotkeys, destroys every item
    /// image and drops every item record except those whose position.z equals tossedInItemHatchPos.
    /// </summary>
    public virtual void ClearInventory()
    {
        MonoBehaviour.print(RuntimeServices.op_Addition((object)Time.time, " CLEAR INVENTORY"));
        {
            int i = 0;
            // Sets every inventory grid cell's id to 0.
            while (i < this.grid.GetLength(0))
            {
                {
                    int j = 0;
                    while (j < this.grid.GetLength(1))
                    {
                        this.grid[i, j] = 0;
                        j++;
                    }
                }
                i++;
            }
        }
        {
            int i = 0;
            // Sets every shop grid cell's id to 0 as well.
            while (i < this.shopGrid.GetLength(0))
            {
                {
                    int j = 0;
                    while (j < this.shopGrid.GetLength(1))
                    {
                        this.shopGrid[i, j] = 0;
                        j++;
                    }
                }
                i++;
            }
        }
        {
            int i = 0;
            // Empties every equipment slot, including slot 0.
            while (i < equipmentSlots.Length)
            {
                equipmentSlots[i] = 0;
                i++;
            }
        }
        {
            int i = 0;
            Transform used = null;
            // For each item record, destroys the objects under the square it occupies. When
            // position.z is -1, position x and y index squares; when it is 14, they index
            // shopSquares. Any other z skips this step.
            while (i < arrays.inventoryItems.length)
            {
                if ((RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[i], "position"), "z"), -1)))
                {
                    {
                        IEnumerator item = UnityRuntimeServices.GetEnumerator(this.squares[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[i], "position"), "x"))].y[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[i], "position"), "y"))].transform);
                        while (item.MoveNext())
                        {
                            used = ((Transform)(RuntimeServices.Coerce(item.Current, typeof(Transform))));
                            // Unity's Destroy takes effect at the end of the frame, so the
                            // children being enumerated stay in place for the rest of the loop.
                            UnityEngine.Object.Destroy(((UnityEngine.Component)(used)).gameObject);
                            UnityRuntimeServices.Update(item, used);
                        }
                    }
                }
                else if ((RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[i], "position"), "z"), 14)))
                {
                    {
                        IEnumerator item = UnityRuntimeServices.GetEnumerator(this.shopSquares[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[i], "position"), "x"))].y[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[i], "position"), "y"))].transform);
                        while (item.MoveNext())
                        {
                            used = ((Transform)(RuntimeServices.Coerce(item.Current, typeof(Transform))));
                            UnityEngine.Object.Destroy(((UnityEngine.Component)(used)).gameObject);
                            UnityRuntimeServices.Update(item, used);
                        }
                    }
                }
                i++;
            }
        }
        this.FlushAll();
        {
            // Destroys every child under the character sheet, inventory and shop containers in
            // turn.
            IEnumerator item = UnityRuntimeServices.GetEnumerator(this.charsheetItemObjects.transform);
            while (item.MoveNext())
            {
                Transform used = ((Transform)(RuntimeServices.Coerce(item.Current, typeof(Transform))));
                UnityEngine.Object.Destroy(((UnityEngine.Component)(used)).gameObject);
                UnityRuntimeServices.Update(item, used);
            }
        }
        {
            IEnumerator item = UnityRuntimeServices.GetEnumerator(this.inventoryItemObjects.transform);
            while (item.MoveNext())
            {
                Transform used = ((Transform)(RuntimeServices.Coerce(item.Current, typeof(Transform))));
                UnityEngine.Object.Destroy(((UnityEngine.Component)(used)).gameObject);
                UnityRuntimeServices.Update(item, used);
            }
        }
        {
            IEnumerator item = UnityRuntimeServices.GetEnumerator(this.shopItemObjects.transform);
            while (item.MoveNext())
            {
                Transform used = ((Transform)(RuntimeServices.Coerce(item.Current, typeof(Transform))));
                UnityEngine.Object.Destroy(((UnityEngine.Component)(used)).gameObject);
                UnityRuntimeServices.Update(item, used);
            }
        }
        // Drops any drag in progress; -1 marks that no index is being dragged.
        this.draggedItem = 0;
        this.draggedIndex = -1;
        // Builds a new list that holds only the item records whose position.z equals
        // tossedInItemHatchPos; all other records are discarded.
        UnityScript.Lang.Array replacement = new UnityScript.Lang.Array();
        {
            int i = 0;
            while (i < arrays.inventoryItems.length)
            {
                if ((RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[i], "position"), "z"), this.tossedInItemHatchPos)))
                {
                    replacement.Push(arrays.inventoryItems[i]);
                }
                i++;
            }
        }
        ((System.Collections.IList)(arrays.inventoryItems)).Clear();
        // The old list is emptied in place before the reference is replaced, so any other holder
        // of that same list object also sees it empty.
        arrays.inventoryItems = replacement;
        {
            int i = 1;
            // Clears each hotkey from index 1 upward that holds a nonzero entry. Index 0 is not
            // examined here.
            while (i < hotKeys.Length)
            {
                if ((hotKeys[i] != 0))
                {
                    this.ClearHotkey(i);
                }
                i++;
            }
        }
        this.UpdateHotkeyText(0, 0);
    }
    /// <summary>
    /// Empties arrays.inventoryItems in place when the list exists. Grids, slots and images are
    /// left as they are.
    /// </summary>
    public virtual void ClearAllCurrentInventoryItems()
    {
        if (((object)arrays.inventoryItems != null))
        {
            ((System.Collections.IList)(arrays.inventoryItems)).Clear();
        }
    }
    /// <summary>
    /// Destroys every child object under shopItemObjects. The shopGrid ids are not changed.
    /// </summary>
    public virtual void DestroyShopItemImages()
    {
        {
            IEnumerator item = UnityRuntimeServices.GetEnumerator(this.shopItemObjects.transform);
            while (item.MoveNext())
            {
                Transform used = ((Transform)(RuntimeServices.Coerce(item.Current, typeof(Transform))));
                UnityEngine.Object.Destroy(((UnityEngine.Component)(used)).gameObject);
                UnityRuntimeServices.Update(item, used);
            }
        }
    }
    /// <summary>
    /// Empties the shop: each shopGrid cell is set to 0 and the objects under the matching
    /// shopSquares cell are destroyed. It then removes the shop images and calls FlushGridBacking
    /// with 14, the same z value that ClearInventory uses to find shop items.
    /// </summary>
    public virtual void ClearShop()
    {
        Transform used = null;
        {
            int j = 0;
            while (j < this.shopGrid.GetLength(0))
            {
                {
                    int k = 0;
                    while (k < this.shopGrid.GetLength(1))
                    {
                        this.shopGrid[j, k] = 0;
                        {
                            IEnumerator item = UnityRuntimeServices.GetEnumerator(this.shopSquares[j].y[k].transform);
                            while (item.MoveNext())
                            {
                                used = ((Transform)(RuntimeServices.Coerce(item.Current, typeof(Transform))));
                                UnityEngine.Object.Destroy(((UnityEngine.Component)(used)).gameObject);
                                UnityRuntimeServices.Update(item, used);
                            }
                        }
                        k++;
                    }
                }
                j++;
            }
        }
        this.DestroyShopItemImages();
        this.FlushGridBacking(14);
    }
    /// <summary>
    /// Computes discounted worth as the curve value at item.level for the type's
    /// itemTypeWorthMultipliers entry, times itemTierGoodness[tier - 1] (tier counts from 1), times
    /// GetShopDiscount, rounded. Example: curve 40, tier goodness 1.5 and discount 0.9 give 54.
    /// </summary>
    public virtual int GetWorth(Item item)
    {
        int worth = default(int);
        worth = Mathf.RoundToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.Invoke(this.globalGameControls, "GetCurveAtCustomLevel", new object[] { this.itemTypeWorthMultipliers[item.type], item.level }, typeof(MonoBehaviour)), RuntimeServices.GetSlice(this.globalGameControls, "itemTierGoodness", new object[] { item.tier - 1 })), UnityRuntimeServices.Invoke(this.characterData, "GetShopDiscount", new object[0], typeof(MonoBehaviour)))));
        return worth;
    }
    /// <summary>
    /// Uses the same formula without the shop discount; sale and transmute prices are built on this
    /// value.
    /// </summary>
    public virtual int GetWorthUndiscounted(Item item)
    {
        return Mathf.RoundToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.Invoke(this.globalGameControls, "GetCurveAtCustomLevel", new object[] { this.itemTypeWorthMultipliers[item.type], item.level }, typeof(MonoBehaviour)), RuntimeServices.GetSlice(this.globalGameControls, "itemTierGoodness", new object[] { item.tier - 1 }))));
    }
    public virtual int GetSalePrice(Item item)
    {
        // Multiplies the undiscounted worth by the character's sale multiplier.
        int price = RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityBuiltins.parseFloat(this.GetWorthUndiscounted(item)), UnityRuntimeServices.Invoke(this.characterData, "GetSaleMultiplier", new object[0], typeof(MonoBehaviour))));
        // Items with charges are priced per charge; zero or negative charges leave the price
        // unchanged. Example: worth 50 and multiplier 0.5 give 25, and 3 charges make 75.
        if ((item.charges > 0))
        {
            price *= item.charges;
        }
        return price;
    }
    /// <summary>
    /// Follows the same rule as GetSalePrice but uses the transmute multiplier, again per charge.
    /// </summary>
    public virtual int GetTransmuteReward(Item item)
    {
        int reward = RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityBuiltins.parseFloat(this.GetWorthUndiscounted(item)), UnityRuntimeServices.Invoke(this.characterData, "GetTransmuteMultiplier", new object[0], typeof(MonoBehaviour))));
        if ((item.charges > 0))
        {
            reward *= item.charges;
        }
        return reward;
    }
    /// <summary>
    /// Restocks the shop for the active floor and marks it initialized. The existing shop is
    /// cleared first, so repeated calls replace the stock rather than add to it.
    /// </summary>
    public virtual void InitializeShop()
    {
        this.ClearShop();
        Item workingItem = null;
        int workingType = 0;
        int workingTier = 0;
        int desiredShopSize = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(this.globalGameControls, "baseShopItemAmount"));
        // The target count varies by ±20%; for example, a base of 10 gives 8 to 12 items.
        desiredShopSize = Mathf.RoundToInt((desiredShopSize * UnityEngine.Random.Range(0.8f, 1.2f)));
        bool shopContinued = true;
        int i = 0;
        {
            // Gives the floor a fresh, empty shopItems list. PropagateValueTypeChanges writes
            // activeFloor back into worldFunctions, which matters under UnityScript's copy rules
            // if activeFloor is a value type.
            UnityScript.Lang.Array replacement = new UnityScript.Lang.Array();
            {
                object activeFloor = UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor");
                RuntimeServices.SetProperty(activeFloor, "shopItems", replacement);
                UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(this.worldFunctions, "activeFloor", activeFloor) });
            }
        }
        // The loop also stops early once AddItemToShopAuto returns false.
        while (i < desiredShopSize && (shopContinued != false))
        {
            workingType = this.itemFunctions.GetRandomType();
            // There is a 60% chance of picking from tier bracket 2 and a 40% chance of bracket 1.
            if ((UnityEngine.Random.value < 0.6f))
            {
                workingTier = this.itemFunctions.GetBracketTier(2);
            }
            else
            {
                workingTier = this.itemFunctions.GetBracketTier(1);
            }
            // CreateRandomized appends its item to activeFloor.worldItems, so the new item is read
            // back from the last entry.
            this.itemFunctions.CreateRandomized(workingType, workingTier);
            {
                object lastItem = UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[] { RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1) }), "item");
                if (!(lastItem is Item))
                {
                    lastItem = RuntimeServices.Coerce(lastItem, typeof(Item));
                }
                workingItem = ((Item)(lastItem));
            }
            shopContinued = this.AddItemToShopAuto(workingItem);
            // Removes that last worldItems entry, so the generated item lives only in the shop.
            UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "RemoveAt", new object[] { RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1) }, typeof(MonoBehaviour));
            i++;
        }
        // Counts the shop cells that are still empty (id 0).
        int remainingSquares = 0;
        {
            int j = 0;
            while (j < this.shopGrid.GetLength(0))
            {
                {
                    int k = 0;
                    while (k < this.shopGrid.GetLength(1))
                    {
                        if ((this.shopGrid[j, k] == 0))
                        {
                            remainingSquares++;
                        }
                        k++;
                    }
                }
                j++;
            }
        }
        // Up to two potions fill leftover space: CreatePotion(0) if any cell is free, then
        // CreatePotion(1) if the count still shows a free cell. The count drops by one per potion,
        // whatever the potion's size.
        if ((remainingSquares > 0))
        {
            this.itemFunctions.CreatePotion(0);
            {
                object lastItem = UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[] { RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1) }), "item");
                if (!(lastItem is Item))
                {
                    lastItem = RuntimeServices.Coerce(lastItem, typeof(Item));
                }
                workingItem = ((Item)(lastItem));
            }
            shopContinued = this.AddItemToShopAuto(workingItem);
            UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "RemoveAt", new object[] { RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1) }, typeof(MonoBehaviour));
            remainingSquares--;
        }
        if ((remainingSquares > 0))
        {
            this.itemFunctions.CreatePotion(1);
            {
                object lastItem = UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[] { RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1) }), "item");
                if (!(lastItem is Item))
                {
                    lastItem = RuntimeServices.Coerce(lastItem, typeof(Item));
                }
                workingItem = ((Item)(lastItem));
            }
            shopContinued = this.AddItemToShopAuto(workingItem);
            UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "RemoveAt", new object[] { RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1) }, typeof(MonoBehaviour));
            remainingSquares--;
        }
        {
            // Sets the floor's shopInitialized flag to true and writes activeFloor back in the
            // same way as the shopItems reset.
            bool shopInitialized = true;
            object activeFloor = UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor");
            RuntimeServices.SetProperty(activeFloor, "shopInitialized", shopInitialized);
            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(this.worldFunctions, "activeFloor", activeFloor) });
        }
    }
}
