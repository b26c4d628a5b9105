/*
 * Places items into the inventory and shop grids, moves money for buying, selling and transmuting,
 * and rebuilds inventory and shop from a savegame. Both grids are 2D int arrays: a zero cell is
 * free, and a nonzero cell holds the ID of the item covering it, matched against ItemInstance
 * entries in arrays.inventoryItems or activeFloor.shopItems. Auto-placement scans cell by cell and
 * stops at the first corner where the item's whole footprint is in bounds and free.
 * PopulateInventory must run ClearInventory first and then calls PopulateShop, so the whole load
 * happens in one pass. ClearItemSlot undoes a placement by zeroing the footprint cells or the
 * equipment slot.
 */
using UnityEngine;

public partial class Inventory : MonoBehaviour
{
    /// <summary>
    /// AddItemAuto calls this just before it drops an item that found no place.
    /// </summary>
    public virtual void InventoryIsFull()
    {
        ((MessageText)messageText).SpawnNoticeText("INVENTORY IS FULL", 100);
    }

    /// <summary>
    /// Returns the first free top-left cell for a dimSizeX by dimSizeY footprint, or (-1,-1) when
    /// none fits.
    /// </summary>
    public virtual Vector2 FindFittingPosInBag(int dimSizeX, int dimSizeY)
    {
        // Both coordinates stay -1 unless a fit is found, because x and y are written only on the
        // breaking iterations.
        Vector2 result = new Vector2(-1, -1);
        int x;
        int y;
        int _dimI;
        int _dimJ;
        bool overlap = false;
        
        // With no items listed, the corner (0,0) is returned without reading the grid.
        if (arrays.inventoryItems.length == 0) return Vector2.zero;
        
        // The scan is column-major: every y of column 0 is tried before column 1, so the leftmost
        // fitting column wins.
        for (x = 0; x < sizeX; x++)
        {
            for (y = 0; y < sizeY; y++)
            {
                // The footprint must end inside the bag. For a 2x2 item in a 4x3 bag, x runs 0..2
                // and y 0..1, and y=2 is rejected because 2+2-1 > 2.
                if (x + dimSizeX - 1 <= sizeX - 1 && y + dimSizeY - 1 <= sizeY - 1)
                {
                    overlap = false;
                    for (_dimI = 0; _dimI < dimSizeX; _dimI++)
                    {
                        for (_dimJ = 0; _dimJ < dimSizeY; _dimJ++)
                        {
                            // Any nonzero cell blocks placement, whatever ID it holds.
                            if (grid[x + _dimI, y + _dimJ] != 0)
                            {
                                overlap = true;
                                break;
                            }
                            else
                            {
                                overlap = false;
                            }
                        }
                        // Ends the column loop too, so one blocked cell rejects the whole corner.
                        if (overlap) break;
                    }
                }
                else
                {
                    // An out-of-bounds corner counts as blocked, so the scan moves on.
                    overlap = true;
                }
                
                if (!overlap)
                {
                    result.y = y;
                    break;
                }
            }
            
            // overlap is false here only if the inner loop broke on a fit, so result.y is already
            // set.
            if (!overlap)
            {
                result.x = x;
                break;
            }
        }
        
        return result;
    }
    
    // HOW THINGS ARE STACKED
    public virtual bool AddItemAuto(Item item)
    {
        // _k and _l receive the chosen column and row. Either one left at -1 means no place was
        // found.
        int _k = -1;
        int _l = -1;
        bool overlap = false;
        Item _item = null;
        int _i = 0;
        
        if (arrays.inventoryItems.length > 0)
        {
            for (int i = 0; i < sizeX; i++)
            {
                // _item is reset only once per column, so an empty cell keeps the last item found
                // earlier in the same column.
                _item = null;
                for (int j = 0; j < sizeY; j++)
                {
                    // Looks up the item whose ID occupies this cell. A result of -1 leaves _item
                    // unchanged.
                    _i = ArrayFindItem(arrays.inventoryItems, grid[i, j]);
                    if (_i > -1) _item = ((ItemInstance)arrays.inventoryItems[_i]).item;
                    // A stackable occupant takes priority over free space, so a matching stack
                    // anywhere is chosen before any later empty cell.
                    if (GetItemsAreStackable(item, _item) && item.textureIndex >= 0)
                    {
                        _l = j;
                        break;
                    }
                    // Uses the same bounds and occupancy test as FindFittingPosInBag, with the
                    // same column-major order.
                    if (!(i + item.inventoryDimensions.x - 1 > sizeX - 1 || j + item.inventoryDimensions.y - 1 > sizeY - 1))
                    {
                        overlap = false;
                        for (int x = 0; x < item.inventoryDimensions.x; x++)
                            {
                                for (int y = 0; y < item.inventoryDimensions.y; y++)
                                    {
                                        if (grid[i + x, j + y] != 0)
                                            {
                                                overlap = true;
                                                break;
                                            }
                                        else
                                            {
                                                overlap = false;
                                            }
                                    }
                                if (overlap) break;
                            }
                    }
                    else
                    {
                        overlap = true;
                    }
                    if (!overlap)
                    {
                        _l = j;
                        break;
                    }
                }
                // This repeats the stack test with the last _item of the column, so a stack match
                // found in the inner loop also ends the outer loop.
                if (GetItemsAreStackable(item, _item) && item.textureIndex >= 0)
                {
                    _k = i;
                    break;
                }
                    if (!overlap)
                {
                    _k = i;
                    break;
                }
            }
        }
        else
        {
            // An empty inventory puts the item at (0,0) without checking the grid.
            _k = 0;
            _l = 0;
        }
        // The hint is sent before the outcome is known, so it goes out on both success and
        // failure.
        globalGameControls.SendMessage("AddHint", (object)2);
        // With no place, a clone of the item is dropped and currentLastItemHasPos records the
        // failure.
        if (_k == -1 || _l == -1)
        {
            InventoryIsFull();
                        DropItem(item.Clone());
            currentLastItemHasPos = false;
            return false;
        }
        else
        {
            // After adding, the hotkey bound to this item's name is restocked and the hotkey text
            // is refreshed.
            AddItem(item, _k, _l, true, -11, false);
                    SeekAndRestockHotkey(item.name, false);
            UpdateHotkeyText(0, 0);
            currentLastItemHasPos = true;
            return true;
        }
    }
    
    /// <summary>
    /// Buys the shop entry with ID iD. With drag set, the item goes straight into dragging instead
    /// of being auto-placed.
    /// </summary>
    public virtual void BuyItem(int iD, bool drag)
    {
        int _i = ArrayFindItem(WorldFunctions.activeFloor.shopItems, iD);
        if (_i > -1)
        {
            ItemInstance _inst = (ItemInstance)WorldFunctions.activeFloor.shopItems[_i];
            
            Item _item = _inst.item;
            bool cool = false;
            // The affordability test uses GetWorth, and the same cost is deducted further down.
            int cost = GetWorth(_item);
            Transform _slot = null;
            
            if (((CharacterData)characterData).activeCharacter.money >= cost)
            {
                cool = true;
            }
            if (cool)
            {
                if (!drag)
                {
                    // An item with charges is added by reference and stays in the shop. Otherwise
                    // its shop-square visuals are destroyed and the item is taken out of the shop.
                    if (_item.charges > 0)
                    {
                        AddItemAuto(_item);
                    }
                    else
                    {
                        // Destroys every child object under the shop square at the item's saved
                        // position.
                        foreach (Transform childTransform in shopSquares[(int)_inst.position.x].y[(int)_inst.position.y].transform) {
                            _slot = childTransform;
                            Destroy(_slot.gameObject);
                        }
                        AddItemAuto(RemoveItemFromShop(iD));
                        FlushGridBacking(14);
                        if (UnityEngine.Random.value < shopBuyVocalsRate) PlaySoundShopBuy();
                    }
                }
                else
                {
                    {
                        foreach (Transform childTransform in shopSquares[(int)_inst.position.x].y[(int)_inst.position.y].transform) {
                            _slot = childTransform;
                            Destroy(_slot.gameObject);
                        }
                        // In drag mode the shop visuals are destroyed for both kinds, but only an
                        // item without charges leaves the shop list.
                        if (_item.charges > 0)
                        {
                            AddItem(_item, -1, -1, true, -1, false);
                        }
                        else
                        {
                            AddItem(RemoveItemFromShop(iD), -1, -1, true, -1, false);
                        }
                        // Relies on AddItem having pushed the new instance last, so the final
                        // entry of inventoryItems is the one to drag.
                        StartDragging(((ItemInstance)arrays.inventoryItems[arrays.inventoryItems.length - 1]).iD);
                    }
                }
                Vector3 mousePos = Input.mousePosition;
                ((MessageText)messageText).SpawnJumpingText(new Vector2(mousePos.x, mousePos.y), UnityEngine.Random.Range(0.0003F, 0.0018F), "MONEY -" + cost, 0, false, 100);
                ((CharacterData)characterData).activeCharacter.money -= cost;
                // The floor flag and money change come after either add path, once the item has
                // been handed to the inventory.
                WorldFunctions.activeFloor.goldenTongueUsed = true;
                characterData.SendMessage("UpdateCharsheet");
            }
            else
            {
                ((MessageText)messageText).SpawnNoticeText("YOU CAN NOT AFFORD THAT ITEM.", 100);
            }
        }
    }

    /// <summary>
    /// The ID must exist in the inventory, since the lookup result is used as an index without a
    /// check.
    /// </summary>
    public virtual void SellItem(int iD)
    {
        int _i = ArrayFindItem(arrays.inventoryItems, iD);
        Item _item = ((ItemInstance)arrays.inventoryItems[_i]).item;
        // The item must be a sellable type, and any modifier whose change equals -99999 blocks the
        // sale.
        bool cool = itemFunctions.IsSellableType(_item.type);
        for (int j = 0; j < _item.modifiers.Length; j++)
        {
            if (_item.modifiers[j].change == -99999)
            {
                cool = false;
                break;
            }
        }
        if (cool)
        {
            // Money and the charsheet are updated before RemoveItem, while the instance is still
            // listed.
            int _i2 = GetSalePrice(_item);
            ((CharacterData)characterData).activeCharacter.money += _i2;
            characterData.SendMessage("UpdateCharsheet");
            Vector3 mousePos = Input.mousePosition;
            ((MessageText)messageText).SpawnRisingText(new Vector2(mousePos.x, mousePos.y), "MONEY +" + _i2, 0, false, 60);
            RemoveItem(iD);
            if (UnityEngine.Random.value < shopSellVocalsRate) PlaySoundShopSell();
        }
        else
        {
            ((MessageText)messageText).SpawnNoticeText("YOU CAN NOT SELL THAT ITEM.", 100);
        }
    }

    /// <summary>
    /// Unlike SellItem, this pays GetTransmuteReward without any sellability check.
    /// </summary>
    public virtual void TransmuteItem(int iD)
    {
        int _itemInstance = ArrayFindItem(arrays.inventoryItems, iD);
        Item _item = ((ItemInstance)arrays.inventoryItems[_itemInstance]).item;
        int money = GetTransmuteReward(_item);
        ((CharacterData)characterData).activeCharacter.money += money;
        characterData.SendMessage("UpdateCharsheet");
        Vector3 mousePos = Input.mousePosition;
        ((MessageText)messageText).SpawnRisingText(new Vector2(mousePos.x, mousePos.y), "MONEY +" + money, 0, false, 60);
        // A z from 0 to 10 is an equipment slot index, as PopulateInventory assigns. Equipped
        // items first have their data subtracted from the character and their object returned
        // under inventoryItemObjects.
        if (((ItemInstance)arrays.inventoryItems[_itemInstance]).position.z >= 0 && ((ItemInstance)arrays.inventoryItems[_itemInstance]).position.z <= 10)
        {
            characterData.SendMessage("SubtractItemData", ((ItemInstance)arrays.inventoryItems[_itemInstance]).item);
            characterData.SendMessage("UpdateCharsheet");
            Transform parent = inventoryItemObjects.transform;
            ((ItemInstance)arrays.inventoryItems[_itemInstance]).@object.transform.parent = parent;
            StartCoroutine(ScanForRequirements());
            // Slot 3 is the one PopulateInventory reads into equippedWeaponItem, so it is cleared
            // here with the -10 slot type.
            if (((ItemInstance)arrays.inventoryItems[_itemInstance]).position.z == 3)
            {
                meleeWeaponSlotType = -10;
                equippedWeaponItem = null;
                armMove.SendMessage("Sheathe");
            }
            else if (((ItemInstance)arrays.inventoryItems[_itemInstance]).position.z == 6)
            {
                armMove.SendMessage("HolsterWand");
            }
        }
        // Removal comes last because every step above reads the instance by its index.
        RemoveItem(iD);
    }
    
    public virtual void PopulateInventory(Savegame savegame)
    {
        // The inventory is emptied first so the savegame entries below are not added on top of old
        // ones.
        ClearInventory();
        print(Time.time + " cleared. now populating from savegame");
        int _i = 0;
        for (int i = 0; i < equipmentSlots.Length; i++)
        {
            // Each nonzero slot ID is found in the savegame, and that saved instance's z is set to
            // the slot index. This changes the savegame's own objects.
            equipmentSlots[i] = savegame.equipmentSlots[i];
            if (equipmentSlots[i] == 0) continue;
            _i = ArrayFindItem(savegame.inventoryItems, equipmentSlots[i]);
            if (_i >= 0)
            {
                int _slot = i;
                ((ItemInstance)savegame.inventoryItems[_i]).position.z = _slot;
            }
            else print("COULD NOT FIND ITEM IN SAVEGAME FOR SLOT " + i);
        }
        int draggedItemID = 0;
        for (int j = 0; j < savegame.inventoryItems.length; j++)
        {
            ItemInstance _savedInstance = (ItemInstance)savegame.inventoryItems[j];
            // A z of -1 means a grid item: AddItem places it at its saved cell under its saved ID.
            if (_savedInstance.position.z == -1)
            {
                draggedItemID = _savedInstance.iD;
                AddItem(_savedInstance.item.Clone(), (int)_savedInstance.position.x, (int)_savedInstance.position.y, true, draggedItemID, false);
            }
            else if (_savedInstance.position.z != tossedInItemHatchPos)
            {
                // Entries with z 12 are stored with z set to tossedInItemHatchPos. Those and
                // existing hatch entries are pushed without an image, while equipped entries also
                // get one from MakeItemImage.
                if (_savedInstance.position.z == 12)
                {
                    _savedInstance.position.z = tossedInItemHatchPos;
                    arrays.inventoryItems.Push(_savedInstance.Clone());
                }
                else
                {
                    arrays.inventoryItems.Push(_savedInstance.Clone());
                    MakeItemImage((ItemInstance)arrays.inventoryItems[arrays.inventoryItems.length - 1]);
                }
            }
            else
            {
                arrays.inventoryItems.Push(_savedInstance.Clone());
            }
        }
        PopulateShop();
        print("shop populated");
        // The weapon is taken from equipment slot 3. A missing item or type 0 leaves no weapon and
        // slot type -10.
        if (ArrayFindItem(arrays.inventoryItems, equipmentSlots[3]) >= 0)
        {
            equippedWeaponItem = ((ItemInstance)arrays.inventoryItems[ArrayFindItem(arrays.inventoryItems, equipmentSlots[3])]).item;
            meleeWeaponSlotType = equippedWeaponItem.type;
            if (meleeWeaponSlotType == 0)
            {
                meleeWeaponSlotType = -10;
                equippedWeaponItem = null;
            }
        }
        else
        {
            meleeWeaponSlotType = -10;
            equippedWeaponItem = null;
        }
    }
    
    public virtual void AssignHotkeysFromSavegame(Savegame savegame)
    {
        // Starts at 1, so hotkey 0 is never loaded from the savegame.
        for (int j = 1; j < hotKeys.Length; j++)
        {
            hotKeyItemNames[j] = savegame.hotKeyItemNames[j];
            // Any existing sprite is destroyed and its red X hidden before the saved binding
            // replaces it.
            if (hotKeyItemSprites[j])
            {
                Destroy(hotKeyItemSprites[j]);
                hotKeyRedXs[j].GetComponent<Renderer>().enabled = false;
            }
            if (savegame.hotKeys[j] != 0)
            {
                AssignHotkey(j, savegame.hotKeys[j]);
                SeekAndRestockHotkey(hotKeyItemNames[j], false);
            }
        }
        UpdateHotkeyText(0, 0);
    }

    public virtual void PopulateShop()
    {
        // Does nothing until the active floor's shop is initialized.
        if (WorldFunctions.activeFloor == null) return;
        if (WorldFunctions.activeFloor.shopInitialized)
        {
            ClearShop();
            FlushGridBacking(14);
            int _id = 0;
            // Zeroes shopGrid so that the AddItem calls below can mark cells again from scratch.
            for (int i = 0; i < grid.GetLength(0); i++)
            {
                for (int j = 0; j < shopGrid.GetLength(1); j++)
                {
                    shopGrid[i, j] = 0;
                }
            }
            FlushGridBacking(14);
            // The entries are copied first because shopItems is cleared before they are re-added
            // through AddItem with the shop flag, keeping their saved positions and IDs.
            UnityScript.Lang.Array _shopItems = new UnityScript.Lang.Array();
            for (int k = 0; k < WorldFunctions.activeFloor.shopItems.length; k++)
            {
                _shopItems.Push(WorldFunctions.activeFloor.shopItems[k]);
            }
            int l = WorldFunctions.activeFloor.shopItems.length;
            WorldFunctions.activeFloor.shopItems.Clear();
            for (int m = 0; m < l; m++)
            {
                ItemInstance _shopItem = (ItemInstance)_shopItems[m];
                _id = _shopItem.iD;
                AddItem(_shopItem.item.Clone(), (int)_shopItem.position.x, (int)_shopItem.position.y, true, _id, true);
            }
        }
    }

    /// <summary>
    /// Unlike the inventory scan, this scan is row-major: i is the row, j is the column, so the
    /// topmost fitting row wins.
    /// </summary>
    public virtual bool AddItemToShopAuto(Item item)
    {
        int _k = -1;
        int _l = -1;
        bool overlap = false;
        for (int i = 0; i < shopSizeY; i++)
        {
            for (int j = 0; j < shopSizeX; j++)
            {
                if (!(j + item.inventoryDimensions.x - 1 > shopSizeX - 1 || i + item.inventoryDimensions.y - 1 > shopSizeY - 1))
                        {
                        for (int x2 = 0; x2 < item.inventoryDimensions.x; x2++)
                            {
                                for (int y2 = 0; y2 < item.inventoryDimensions.y; y2++)
                                    {
                                        if (shopGrid[j + x2, i + y2] != 0)
                                            {
                                                overlap = true;
                                                break;
                                            }
                                        else
                                            {
                                                overlap = false;
                                            }
                                    }
                                if (overlap) break;
                            }
                    }
                else
                {
                    overlap = true;
                }
                if (!overlap)
                {
                    _k = j;
                    break;
                }
            }
            if (!overlap)
            {
                _l = i;
                break;
            }
        }
        if (_k == -1 || _l == -1)
        {
            print("Shop is full.");
            return false;
        }
        else
        {
            // The new ID is the current shop count plus one. A full shop only prints a message and
            // does not drop anything.
            AddItem(item, _k, _l, true, (int)(WorldFunctions.activeFloor.shopItems.length + 1), true);
            return true;
        }
    }

    /// <summary>
    /// Frees whatever an item occupies: its shop cells, its inventory cells, or its equipment slot,
    /// depending on isShop and position.z.
    /// </summary>
    public virtual void ClearItemSlot(int iD, bool isShop)
    {
        int _k = 0;
        ItemInstance _itemProp = null;
        if (isShop)
        {
            _k = ArrayFindItem(WorldFunctions.activeFloor.shopItems, iD);
            _itemProp = (ItemInstance)WorldFunctions.activeFloor.shopItems[_k];
        }
        else
        {
            _k = ArrayFindItem(arrays.inventoryItems, iD);
            _itemProp = (ItemInstance)arrays.inventoryItems[_k];
        }
        if (isShop)
        {
            for (int i = 0; i < _itemProp.item.inventoryDimensions.x; i++)
            {
                for (int j = 0; j < _itemProp.item.inventoryDimensions.y; j++)
                {
                    // Shop cells under the footprint are zeroed whatever ID they hold.
                    shopGrid[(int)(_itemProp.position.x + i), (int)(_itemProp.position.y + j)] = 0;
                }
            }
        }
        else
        {
            if (_itemProp.position.z != 12 && _itemProp.position.z != tossedInItemHatchPos)
            {
                if (_itemProp.position.z == -1)
                {
                    for (int x = 0; x < _itemProp.item.inventoryDimensions.x; x++)
                    {
                        for (int y = 0; y < _itemProp.item.inventoryDimensions.y; y++)
                        {
                            // Inventory cells are zeroed only where they still hold this iD, so
                            // cells already taken by another item are left alone.
                            if (grid[(int)(_itemProp.position.x + x), (int)(_itemProp.position.y + y)] == iD) grid[(int)(_itemProp.position.x + x), (int)(_itemProp.position.y + y)] = 0;
                        }
                    }
                }
                else if (_itemProp.position.z != 11)
                {
                    equipmentSlots[(int)_itemProp.position.z] = 0;
                }
            }
            else
            {
                // Items with z 12 or at tossedInItemHatchPos occupy no cells, so only draggedItem
                // is reset.
                draggedItem = 0;
            }
        }
    }
}
