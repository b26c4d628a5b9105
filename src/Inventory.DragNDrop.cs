/*
 * Handles mouse input over the inventory HUD each frame: clicking, hovering, dragging and dropping
 * items across the bag grid, equipment slots, shop grid, hotbar, crafting sheet, item hatch,
 * minimap and open world. DragNDrop is the driver. It raycasts from the HUD camera, and while
 * nothing is dragged it turns clicks into enchant, drag, unequip, buy, use or hotkey actions and
 * keeps the hover popup in step through StartScrollDrag, StartSpecialScrollDrag and
 * StopScrollDrag. While an item is dragged, it makes the item follow the cursor, highlights the
 * target squares and resolves the drop. Equip and FittingSlot decide whether an item type may go
 * into an equipment slot. State such as draggedItem, clickedThisFrame, mouseEnterTrigger and the
 * previous hover IDs links one frame to the next.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
public partial class Inventory : MonoBehaviour
{
    /// <summary>
    /// Per-frame entry point. It has two phases that run in a fixed order. First comes the pointer
    /// ray and, when no item is dragged, click and hover handling. Second, if draggedItem is
    /// nonzero, the drag and drop phase runs, including when the first phase has just started the
    /// drag. The method ends by saving this frame's hover state for the popup change checks.
    /// </summary>
    public virtual void DragNDrop()
    {
        // The ray comes from the HUD camera, so it hits the HUD colliders under the cursor, not
        // world geometry.
        this.mouseRay = this.hudCam.ScreenPointToRay(Input.mousePosition);
        Vector2 gamePos = default(Vector2);
        Item newItem = default(Item);
        int slot = default(int);
        GameObject hitObject = default(GameObject);
        Item workingItem = default(Item);
        int totalCharges = default(int);
        Item occupyingItem = default(Item);
        int i = default(int);
        object spawnCount = default(object);
        object activeCharacter = default(object);
        int remainingCharges = default(int);
        object draggedEntry = default(object);
        object draggedEntryItem = default(object);
        // Only colliders in layerMask within 1000 units count. A miss takes the else branch
        // further down, which may hide the popup.
        if (Physics.Raycast(this.mouseRay, out this.mouseRayHit, (float) 1000, this.layerMask))
        {
            this.hitObject = this.mouseRayHit.transform.gameObject;
            // Clicks and hover popups are handled only when nothing is being dragged. While
            // dragging, every click is treated as a drop attempt in the second phase.
            if (this.draggedItem == 0)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Each HUD area is told apart by the hit collider's parent transform. The bag
                    // squares all share squaresBaseObject as parent.
                    if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.squaresBaseObject.transform)
                    {
                        gamePos = this.FindSquareByObject(this.hitObject);
                        // A click is offered to enchanting first. Only if TryEnchanting returns
                        // false does the clicked square's item start being dragged.
                        if (!this.TryEnchanting(this.grid[(int) gamePos.x, (int) gamePos.y], false))
                        {
                            this.StartDragging(this.grid[(int) gamePos.x, (int) gamePos.y]);
                        }
                        // Setting this stops the same click from counting as a drop once the drag
                        // phase below runs in this frame. It is cleared at the end of the method.
                        this.clickedThisFrame = true;
                        // draggedItem is above zero only when StartDragging actually picked
                        // something up, so clicks on empty squares skip the stack split.
                        if (this.draggedItem > 0)
                        {
                            this.draggedIndex = this.ArrayFindItem(arrays.inventoryItems, this.draggedItem);
                            // Shift-clicking a stack of more than one charge splits it. The
                            // remaining charges go back onto the clicked square as a clone, and
                            // the dragged entry keeps one charge. For example, a stack of 5 leaves
                            // a clone of 4 on the square and drags 1.
                            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item"), "charges"), 1)) && Input.GetKey("left shift"))
                            {
                                object clonedItem = UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item"), "Clone", new object[0], typeof(MonoBehaviour));
                                if (!(clonedItem is Item))
                                {
                                    clonedItem = RuntimeServices.Coerce(clonedItem, typeof(Item));
                                }
                                newItem = (Item) clonedItem;
                                // The active character's itemSpawnCount is raised by one, and the
                                // new value becomes the clone's iD. This gives the split-off stack
                                // an ID different from the dragged entry's.
                                spawnCount = RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"), 1);
                                activeCharacter = UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter");
                                RuntimeServices.SetProperty(activeCharacter, "itemSpawnCount", spawnCount);
                                // The changed activeCharacter is written back into characterData
                                // so the new spawn count persists even if activeCharacter is held
                                // as a value type.
                                UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] {new UnityRuntimeServices.MemberValueTypeChange(this.characterData, "activeCharacter", activeCharacter)});
                                newItem.iD = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"));
                                // The clone takes every charge but the one being dragged, so total
                                // charges are unchanged by the split.
                                newItem.charges--;
                                // The clone is added at the square just vacated by StartDragging,
                                // so the rest of the stack stays where it was clicked.
                                this.AddItem(newItem, (int) gamePos.x, (int) gamePos.y, true, -11, false);
                                // The dragged original is cut to a single charge. The value type
                                // change is propagated back to the array entry right after.
                                remainingCharges = 1;
                                draggedEntry = arrays.inventoryItems[this.draggedIndex];
                                draggedEntryItem = UnityRuntimeServices.GetProperty(draggedEntry, "item");
                                RuntimeServices.SetProperty(draggedEntryItem, "charges", (object) remainingCharges);
                                UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] {new UnityRuntimeServices.MemberValueTypeChange(draggedEntry, "item", draggedEntryItem)});
                            }
                        }
                    }
                    else
                    {
                        if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.equipmentSlotsObject.transform)
                        {
                            // An occupied equipment slot is offered to enchanting first. If
                            // TryEnchanting declines, the item is unequipped. An empty slot does
                            // nothing but still marks the click as used.
                            if ((equipmentSlots[this.FindSlotByObject(this.hitObject)] != 0) && !this.TryEnchanting(equipmentSlots[this.FindSlotByObject(this.hitObject)], true))
                            {
                                this.Unequip(this.FindSlotByObject(this.hitObject));
                            }
                            this.clickedThisFrame = true;
                        }
                        else
                        {
                            // Left-clicking a shop square buys its item, passing true.
                            // Right-clicking passes false at the matching branch below. Buying by
                            // left-click is blocked while enchantmentMode is on.
                            if (((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.shopSquaresBaseObject.transform) && !this.enchantmentMode)
                            {
                                gamePos = this.FindSquareByObject(this.hitObject);
                                this.BuyItem(this.shopGrid[(int) gamePos.x, (int) gamePos.y], true);
                                this.clickedThisFrame = true;
                            }
                            else
                            {
                                // Clicking the minimap collider shows the marker at the hit
                                // point's x and y and keeps the marker's own z. Each axis is set
                                // through a copy because transform.position returns a struct.
                                if ((UnityEngine.Object) this.hitObject == (UnityEngine.Object) this.minimapColliderGO)
                                {
                                    this.minimapMarker.SetActive(true);
                                    Vector3 markerPosition = this.minimapMarker.transform.position;
                                    markerPosition.x = this.mouseRayHit.point.x;
                                    this.minimapMarker.transform.position = markerPosition;
                                    markerPosition = this.minimapMarker.transform.position;
                                    markerPosition.y = this.mouseRayHit.point.y;
                                    this.minimapMarker.transform.position = markerPosition;
                                    AudioSource audio = this.player.audio;
                                    // The mapMarker clip is read dynamically from
                                    // globalGameControls.sounds and coerced to AudioClip if needed
                                    // before it is played on the player's audio source.
                                    object mapMarkerSound = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.globalGameControls, "sounds"), "mapMarker");
                                    if (!(mapMarkerSound is AudioClip))
                                    {
                                        mapMarkerSound = RuntimeServices.Coerce(mapMarkerSound, typeof(AudioClip));
                                    }
                                    audio.PlayOneShot((AudioClip) mapMarkerSound);
                                }
                                else
                                {
                                    // Clicking the marker itself hides it again. This is a
                                    // separate collider from minimapColliderGO.
                                    if ((UnityEngine.Object) this.hitObject == (UnityEngine.Object) this.minimapMarker)
                                    {
                                        this.minimapMarker.SetActive(false);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (Input.GetMouseButtonDown(1))
                    {
                        // Any right-click leaves enchantment mode before the hit object is
                        // examined, even if it then hits nothing usable.
                        this.StopEnchantmentMode();
                        if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.squaresBaseObject.transform)
                        {
                            gamePos = this.FindSquareByObject(this.hitObject);
                            // UseInventoryItem runs as a coroutine and is started only when the
                            // square lookup does not give an x of -1.
                            if (gamePos.x != -1)
                            {
                                this.StartCoroutine_Auto(this.UseInventoryItem(this.grid[(int) gamePos.x, (int) gamePos.y]));
                            }
                        }
                        else
                        {
                            // The slot is looked up before the parent test, so FindSlotByObject is
                            // also called for hits outside the equipment panel. Its result is only
                            // used inside that panel.
                            slot = this.FindSlotByObject(this.hitObject);
                            if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.equipmentSlotsObject.transform)
                            {
                                // Use is skipped for empty slots and for slot -2.
                                if ((equipmentSlots[slot] != 0) && (slot != -2))
                                {
                                    this.StartCoroutine_Auto(this.UseInventoryItem(equipmentSlots[slot]));
                                }
                            }
                            else
                            {
                                if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.hotBarGameObject.transform)
                                {
                                    // Right-clicking a hotbar button clears that hotkey instead of
                                    // using anything.
                                    this.ClearHotkey(this.FindHotkeyByObject(this.hitObject));
                                }
                                else
                                {
                                    if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.shopSquaresBaseObject.transform)
                                    {
                                        gamePos = this.FindSquareByObject(this.hitObject);
                                        this.BuyItem(this.shopGrid[(int) gamePos.x, (int) gamePos.y], false);
                                    }
                                }
                            }
                        }
                    }
                }
                // Hover handling runs every frame while nothing is dragged, whether or not a
                // button was pressed. It picks which item ID the popup should describe and where
                // that item is stored.
                if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.squaresBaseObject.transform)
                {
                    gamePos = this.FindSquareByObject(this.hitObject);
                    // The hovered grid square's ID may be 0 for an empty square. In that case the
                    // lookup below is skipped and the popup is stopped.
                    this.mousedItemID = this.grid[(int) gamePos.x, (int) gamePos.y];
                    // Each hotkey button pressed while hovering binds hotkey 1 to 9, or 0, to the
                    // hovered item ID. Several buttons pressed in one frame each get bound.
                    if (Input.GetButtonDown("Hotkey 1"))
                    {
                        this.AssignHotkey(1, this.mousedItemID);
                    }
                    if (Input.GetButtonDown("Hotkey 2"))
                    {
                        this.AssignHotkey(2, this.mousedItemID);
                    }
                    if (Input.GetButtonDown("Hotkey 3"))
                    {
                        this.AssignHotkey(3, this.mousedItemID);
                    }
                    if (Input.GetButtonDown("Hotkey 4"))
                    {
                        this.AssignHotkey(4, this.mousedItemID);
                    }
                    if (Input.GetButtonDown("Hotkey 5"))
                    {
                        this.AssignHotkey(5, this.mousedItemID);
                    }
                    if (Input.GetButtonDown("Hotkey 6"))
                    {
                        this.AssignHotkey(6, this.mousedItemID);
                    }
                    if (Input.GetButtonDown("Hotkey 7"))
                    {
                        this.AssignHotkey(7, this.mousedItemID);
                    }
                    if (Input.GetButtonDown("Hotkey 8"))
                    {
                        this.AssignHotkey(8, this.mousedItemID);
                    }
                    if (Input.GetButtonDown("Hotkey 9"))
                    {
                        this.AssignHotkey(9, this.mousedItemID);
                    }
                    if (Input.GetButtonDown("Hotkey 0"))
                    {
                        this.AssignHotkey(0, this.mousedItemID);
                    }
                    // mouseOnShopGrid tells the lookup below to resolve the item from the
                    // inventory array rather than the shop list.
                    mouseOnShopGrid = false;
                }
                else
                {
                    if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.equipmentSlotsObject.transform)
                    {
                        // Hovering an equipment slot uses the same hotkey binding as bag squares,
                        // with the slot's item ID.
                        this.mousedItemID = equipmentSlots[this.FindSlotByObject(this.hitObject)];
                        if (Input.GetButtonDown("Hotkey 1"))
                        {
                            this.AssignHotkey(1, this.mousedItemID);
                        }
                        if (Input.GetButtonDown("Hotkey 2"))
                        {
                            this.AssignHotkey(2, this.mousedItemID);
                        }
                        if (Input.GetButtonDown("Hotkey 3"))
                        {
                            this.AssignHotkey(3, this.mousedItemID);
                        }
                        if (Input.GetButtonDown("Hotkey 4"))
                        {
                            this.AssignHotkey(4, this.mousedItemID);
                        }
                        if (Input.GetButtonDown("Hotkey 5"))
                        {
                            this.AssignHotkey(5, this.mousedItemID);
                        }
                        if (Input.GetButtonDown("Hotkey 6"))
                        {
                            this.AssignHotkey(6, this.mousedItemID);
                        }
                        if (Input.GetButtonDown("Hotkey 7"))
                        {
                            this.AssignHotkey(7, this.mousedItemID);
                        }
                        if (Input.GetButtonDown("Hotkey 8"))
                        {
                            this.AssignHotkey(8, this.mousedItemID);
                        }
                        if (Input.GetButtonDown("Hotkey 9"))
                        {
                            this.AssignHotkey(9, this.mousedItemID);
                        }
                        if (Input.GetButtonDown("Hotkey 0"))
                        {
                            this.AssignHotkey(0, this.mousedItemID);
                        }
                        mouseOnShopGrid = false;
                    }
                    else
                    {
                        if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.shopSquaresBaseObject.transform)
                        {
                            gamePos = this.FindSquareByObject(this.hitObject);
                            // Shop squares only set the hovered ID and flag the shop source.
                            // Hotkeys cannot be bound to shop items.
                            this.mousedItemID = this.shopGrid[(int) gamePos.x, (int) gamePos.y];
                            mouseOnShopGrid = true;
                        }
                        else
                        {
                            // Hovering anything else clears the item hover and checks the HP, MP
                            // and character sheet stat colliders. Each one opens its own text
                            // popup and records a code from 1 to 8 in specialPopUp. That code
                            // stops the popup from being closed below.
                            mouseOnShopGrid = false;
                            this.mousedItemID = 0;
                            this.specialPopUp = 0;
                            hitObject = this.hitObject;
                            if ((UnityEngine.Object) hitObject == (UnityEngine.Object) this.hPBarCollider)
                            {
                                this.StartSpecialScrollDrag(PopUpType.hp);
                                this.specialPopUp = 1;
                            }
                            else
                            {
                                if ((UnityEngine.Object) hitObject == (UnityEngine.Object) this.mPBarCollider)
                                {
                                    this.StartSpecialScrollDrag(PopUpType.mp);
                                    this.specialPopUp = 2;
                                }
                                else
                                {
                                    if ((UnityEngine.Object) hitObject == (UnityEngine.Object) this.charsheetStrCollider)
                                    {
                                        this.StartSpecialScrollDrag(PopUpType.str);
                                        this.specialPopUp = 3;
                                    }
                                    else
                                    {
                                        if ((UnityEngine.Object) hitObject == (UnityEngine.Object) this.charsheetDexCollider)
                                        {
                                            this.StartSpecialScrollDrag(PopUpType.dex);
                                            this.specialPopUp = 4;
                                        }
                                        else
                                        {
                                            if ((UnityEngine.Object) hitObject == (UnityEngine.Object) this.charsheetIntCollider)
                                            {
                                                this.StartSpecialScrollDrag(PopUpType.@int);
                                                this.specialPopUp = 5;
                                            }
                                            else
                                            {
                                                if ((UnityEngine.Object) hitObject == (UnityEngine.Object) this.charsheetMeleeCollider)
                                                {
                                                    this.StartSpecialScrollDrag(PopUpType.melee);
                                                    this.specialPopUp = 6;
                                                }
                                                else
                                                {
                                                    if ((UnityEngine.Object) hitObject == (UnityEngine.Object) this.charsheetRangedCollider)
                                                    {
                                                        this.StartSpecialScrollDrag(PopUpType.ranged);
                                                        this.specialPopUp = 7;
                                                    }
                                                    else
                                                    {
                                                        if ((UnityEngine.Object) hitObject == (UnityEngine.Object) this.charsheetXPCollider)
                                                        {
                                                            this.StartSpecialScrollDrag(PopUpType.xp);
                                                            this.specialPopUp = 8;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The hovered ID is turned into an Item for the popup. Shop items come from the
                // active floor's shopItems array and bag or slot items from arrays.inventoryItems,
                // each found with ArrayFindItem.
                if (this.mousedItemID > 0)
                {
                    if (mouseOnShopGrid)
                    {
                        object shopItems = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "shopItems");
                        if (!(shopItems is UnityScript.Lang.Array))
                        {
                            shopItems = RuntimeServices.Coerce(shopItems, typeof(UnityScript.Lang.Array));
                        }
                        int shopIndex = this.ArrayFindItem((UnityScript.Lang.Array) shopItems, this.mousedItemID);
                        // The shop entry is read by index through a dynamic slice of
                        // activeFloor.shopItems, then its item member is coerced to Item.
                        object shopItem = UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "shopItems", new object[] {shopIndex}), "item");
                        if (!(shopItem is Item))
                        {
                            shopItem = RuntimeServices.Coerce(shopItem, typeof(Item));
                        }
                        this.mousedItem = (Item) shopItem;
                    }
                    else
                    {
                        object inventoryItem = UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.ArrayFindItem(arrays.inventoryItems, this.mousedItemID)], "item");
                        if (!(inventoryItem is Item))
                        {
                            inventoryItem = RuntimeServices.Coerce(inventoryItem, typeof(Item));
                        }
                        this.mousedItem = (Item) inventoryItem;
                    }
                }
                // A nonzero hovered ID shows or refreshes the item popup. With no item and no stat
                // popup, the popup is closed.
                if (this.mousedItemID != 0)
                {
                    this.StartScrollDrag();
                }
                else
                {
                    if (this.specialPopUp == 0)
                    {
                        this.StopScrollDrag();
                    }
                }
            }
        }
        else
        {
            // A ray that misses closes the popup, but only while one of the four panels is open
            // and nothing is dragged.
            if ((this.inventoryGameObject.activeInHierarchy || this.charSheetGameObject.activeInHierarchy) || (this.shopGameObject.activeInHierarchy || this.stashGameObject.activeInHierarchy))
            {
                if (this.draggedItem == 0)
                {
                    this.StopScrollDrag();
                }
            }
        }
        // Drag phase. It runs on the same frame StartDragging set draggedItem, and on every later
        // frame until a drop clears it.
        if (this.draggedItem != 0)
        {
            // The cursor is converted to world space by the HUD camera, then into the dragged
            // object's parent space. That is needed because localPosition is assigned below.
            this.mouseDragPosition = this.hudCam.ScreenToWorldPoint(Input.mousePosition);
            this.mouseDragPosition = this.draggedObject.transform.parent.InverseTransformPoint(this.mouseDragPosition);
            // Only x and y follow the mouse, so the dragged object's local z is kept. Each axis
            // goes through a copy because localPosition returns a struct.
            Vector3 dragPosition = this.draggedObject.transform.localPosition;
            dragPosition.x = this.mouseDragPosition.x;
            this.draggedObject.transform.localPosition = dragPosition;
            dragPosition = this.draggedObject.transform.localPosition;
            dragPosition.y = this.mouseDragPosition.y;
            this.draggedObject.transform.localPosition = dragPosition;
            // The index is looked up again each frame because earlier calls may have changed
            // arrays.inventoryItems.
            this.draggedIndex = this.ArrayFindItem(arrays.inventoryItems, this.draggedItem);
            // The drop ray is cast from the cursor shifted back by draggedItemRayDisplacement. The
            // drop target is therefore the point under that offset, not under the raw cursor.
            this.dropRay = this.hudCam.ScreenPointToRay(new Vector3(Input.mousePosition.x - this.draggedItemRayDisplacement.x, Input.mousePosition.y - this.draggedItemRayDisplacement.y, 0f));
            if (Physics.Raycast(this.dropRay, out this.dropRayHit, (float) 1000, this.layerMask))
            {
                this.hitObject = this.dropRayHit.transform.gameObject;
                // CheckAvailability gets the square coordinates, the slot and the dragged item's
                // inventoryDimensions. The result drives both the highlight and the drop: -1
                // blocks a grid drop, 1 places directly, and 2 means an occupying item must be
                // checked.
                this.availability = this.CheckAvailability((int) this.FindSquareByObject(this.hitObject).x, (int) this.FindSquareByObject(this.hitObject).y, this.FindSlotByObject(this.hitObject), RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item"), "inventoryDimensions"), "x")), RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item"), "inventoryDimensions"), "y")));
                // The grid highlight is rebuilt only when the target object changes, which avoids
                // flushing and redrawing it every frame. Hits outside the bag grid leave the last
                // highlight as it is.
                if ((UnityEngine.Object) this.hitObject != (UnityEngine.Object) this.prevHitObject)
                {
                    if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.squaresBaseObject.transform)
                    {
                        this.FlushGridBacking(0);
                        this.SetGridBacking(0, (int) this.FindSquareByObject(this.hitObject).x, (int) this.FindSquareByObject(this.hitObject).y, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item"), "inventoryDimensions"), "x")), RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item"), "inventoryDimensions"), "y")), this.availability);
                    }
                }
                this.prevHitObject = this.dropRayHit.transform.gameObject;
                // The click that started this drag was flagged above, so it is not also taken as a
                // drop in the same frame.
                if (!this.clickedThisFrame)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.squaresBaseObject.transform)
                        {
                            if (this.availability != -1)
                            {
                                if (this.availability == 1)
                                {
                                    this.Place((int) this.FindSquareByObject(this.hitObject).x, (int) this.FindSquareByObject(this.hitObject).y, -1);
                                }
                                else
                                {
                                    if (this.availability == 2)
                                    {
                                        // With availability 2, the occupant is the item whose ID
                                        // sits at squareOfOccupyingItem in the grid. Its entry is
                                        // then found in the inventory array.
                                        occupyingItem = null;
                                        object occupyingItemData = UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.ArrayFindItem(arrays.inventoryItems, this.grid[(int) this.squareOfOccupyingItem.x, (int) this.squareOfOccupyingItem.y])], "item");
                                        if (!(occupyingItemData is Item))
                                        {
                                            occupyingItemData = RuntimeServices.Coerce(occupyingItemData, typeof(Item));
                                        }
                                        occupyingItem = (Item) occupyingItemData;
                                        object draggedItemData = UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item");
                                        if (!(draggedItemData is Item))
                                        {
                                            draggedItemData = RuntimeServices.Coerce(draggedItemData, typeof(Item));
                                        }
                                        // If the dragged item is stackable with the occupant and
                                        // the occupant has at least one charge, Place is used.
                                        // Otherwise Swap exchanges the two items.
                                        if (this.GetItemsAreStackable((Item) draggedItemData, occupyingItem) && (occupyingItem.charges >= 1))
                                        {
                                            this.Place((int) this.FindSquareByObject(this.hitObject).x, (int) this.FindSquareByObject(this.hitObject).y, -1);
                                        }
                                        else
                                        {
                                            this.Swap((int) this.FindSquareByObject(this.hitObject).x, (int) this.FindSquareByObject(this.hitObject).y, -1);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.equipmentSlotsObject.transform)
                            {
                                this.clickedSlot = this.FindSlotByObject(this.hitObject);
                                // A drop onto an equipment slot is accepted only when FittingSlot
                                // maps the item's type to that exact slot. It then equips into an
                                // empty slot or swaps with the equipped item.
                                if (this.FittingSlot(RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item"), "type"))) == this.clickedSlot)
                                {
                                    if (equipmentSlots[this.clickedSlot] == 0)
                                    {
                                        this.Equip(this.draggedItem, this.clickedSlot);
                                    }
                                    else
                                    {
                                        this.SwapEquip(this.clickedSlot);
                                    }
                                }
                            }
                            else
                            {
                                if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.hotBarGameObject.transform)
                                {
                                    // Dropping on the hotbar binds the hotkey to the dragged item
                                    // and puts the item back in the bag, so only the shortcut
                                    // changes.
                                    this.AssignHotkey(this.FindHotkeyByObject(this.hitObject), this.draggedItem);
                                    this.PlaceBackInBag();
                                }
                                else
                                {
                                    // The crafting sheet accepts a drop on its own collider or on
                                    // any of its buttons. Only item types whose typeUses entry is
                                    // 2 are added as components, and the item then returns to the
                                    // bag.
                                    if (((UnityEngine.Object) this.hitObject == (UnityEngine.Object) this.craftingSheetCollider) || ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.craftingSheetButtons))
                                    {
                                        if (this.typeUses[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item"), "type"))] == 2)
                                        {
                                            UnityRuntimeServices.Invoke(this.crafting, "AddComponent", new object[] {arrays.inventoryItems[this.draggedIndex]}, typeof(MonoBehaviour));
                                            this.PlaceBackInBag();
                                        }
                                    }
                                    else
                                    {
                                        if ((UnityEngine.Object) this.hitObject.transform.parent == (UnityEngine.Object) this.shopSquaresBaseObject.transform)
                                        {
                                            // Dropping on a shop square sells the dragged item.
                                            // Dropping on the item hatch collider tosses the entry
                                            // at draggedIndex.
                                            this.SellItem(this.draggedItem);
                                        }
                                        else
                                        {
                                            if ((UnityEngine.Object) this.hitObject == (UnityEngine.Object) this.itemHatchColliderGO)
                                            {
                                                this.TossIntoItemHatch(this.draggedIndex);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // The drop ray hit nothing. Grid backings 0, 1, 2 and 14 are cleared every frame
                // in this state, and a left click drops the item into the world.
                this.FlushGridBacking(0);
                this.FlushGridBacking(1);
                this.FlushGridBacking(2);
                this.FlushGridBacking(14);
                if (Input.GetMouseButtonDown(0))
                {
                    // A stack of more than one charge is dropped as separate single-charge drops.
                    // For example, charges 3 sets the item's charges to 1 and calls DropItem three
                    // times.
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item"), "charges"), 1)))
                    {
                        totalCharges = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item"), "charges"));
                        object stackItemData = UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item");
                        if (!(stackItemData is Item))
                        {
                            stackItemData = RuntimeServices.Coerce(stackItemData, typeof(Item));
                        }
                        workingItem = (Item) stackItemData;
                        workingItem.charges = 1;
                        for (i = 0; i < totalCharges; i++)
                        {
                            this.DropItem(workingItem);
                        }
                    }
                    else
                    {
                        // While the crafting sheet is open, the item is removed from the crafting
                        // components by its iD, and any pending disassemble is cancelled before
                        // the item is dropped.
                        if (this.craftingSheet.activeInHierarchy)
                        {
                            UnityRuntimeServices.Invoke(this.crafting, "RemoveComponentByInstanceID", new object[] {UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "iD")}, typeof(MonoBehaviour));
                            UnityRuntimeServices.Invoke(this.crafting, "CancelDisassemble", new object[0], typeof(MonoBehaviour));
                        }
                        object droppedItemData = UnityRuntimeServices.GetProperty(arrays.inventoryItems[this.draggedIndex], "item");
                        if (!(droppedItemData is Item))
                        {
                            droppedItemData = RuntimeServices.Coerce(droppedItemData, typeof(Item));
                        }
                        this.DropItem((Item) droppedItemData);
                    }
                    // After the world drop, the entry leaves the inventory and the drag ends. This
                    // happens in both the stack and the single-item branches.
                    this.RemoveItem(this.draggedItem);
                    this.draggedItem = 0;
                }
            }
        }
        // These resets always run at the end of the frame. The previous IDs let the popup methods
        // tell a new hover target from the same one.
        this.clickedThisFrame = false;
        this.previousMousedItemID = this.mousedItemID;
        this.previousSpecialPopUp = this.specialPopUp;
    }
    /// <summary>
    /// Shows the text popup for a stat or bar collider. The first block opens it once per hover,
    /// guarded by mouseEnterTrigger, and only when the cursor is visible and the pause menu is
    /// down. The second block rebuilds it when the previous frame showed a different nonzero popup
    /// code than this type's integer value.
    /// </summary>
    public virtual void StartSpecialScrollDrag(PopUpType type)
    {
        if ((!this.mouseEnterTrigger && Screen.showCursor) && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.keyboardInterface, "pauseMenuRaised")))
        {
            UnityRuntimeServices.Invoke(this.popUpScroll, "EnableScrolls", new object[0], typeof(MonoBehaviour));
            RuntimeServices.SetProperty(this.popUpScroll, "attachedToMouse", true);
            UnityRuntimeServices.Invoke(this.popUpScroll, "SimpleText", new object[] {type}, typeof(MonoBehaviour));
            this.mouseEnterTrigger = true;
        }
        if ((((this.previousSpecialPopUp != (int) type) && (this.previousSpecialPopUp != 0)) && Screen.showCursor) && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.keyboardInterface, "pauseMenuRaised")))
        {
            // Disabling and then enabling the scrolls clears the old popup before SimpleText fills
            // it for the new type. This avoids closing the popup between two adjacent colliders.
            UnityRuntimeServices.Invoke(this.popUpScroll, "DisableScrolls", new object[0], typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke(this.popUpScroll, "EnableScrolls", new object[0], typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke(this.popUpScroll, "SimpleText", new object[] {type}, typeof(MonoBehaviour));
        }
    }
    /// <summary>
    /// Item popup counterpart of StartSpecialScrollDrag. It attaches the popup to the mouse on
    /// first hover and fills it with MainItem(mousedItem). Unlike the special version, it does not
    /// check cursor visibility or the pause menu.
    /// </summary>
    public virtual void StartScrollDrag()
    {
        if (!this.mouseEnterTrigger)
        {
            UnityRuntimeServices.Invoke(this.popUpScroll, "EnableScrolls", new object[0], typeof(MonoBehaviour));
            RuntimeServices.SetProperty(this.popUpScroll, "attachedToMouse", true);
            UnityRuntimeServices.Invoke(this.popUpScroll, "MainItem", new object[] {this.mousedItem}, typeof(MonoBehaviour));
            this.mouseEnterTrigger = true;
        }
        // Moving straight from one item to another, with a nonzero previous ID that differs from
        // the current one, rebuilds the popup with the new item. Because mouseEnterTrigger is
        // still set, the first block does not fire for the new item.
        if ((this.previousMousedItemID != this.mousedItemID) && (this.previousMousedItemID != 0))
        {
            UnityRuntimeServices.Invoke(this.popUpScroll, "DisableScrolls", new object[0], typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke(this.popUpScroll, "EnableScrolls", new object[0], typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke(this.popUpScroll, "MainItem", new object[] {this.mousedItem}, typeof(MonoBehaviour));
        }
    }
    /// <summary>
    /// Hides the popup and resets hover state, but only if a popup was opened. Clearing both IDs
    /// makes the next hovered item count as a fresh entry rather than a change.
    /// </summary>
    public virtual void StopScrollDrag()
    {
        if (this.mouseEnterTrigger)
        {
            RuntimeServices.SetProperty(this.popUpScroll, "attachedToMouse", false);
            UnityRuntimeServices.Invoke(this.popUpScroll, "DisableScrolls", new object[0], typeof(MonoBehaviour));
            this.previousMousedItemID = 0;
            this.mousedItemID = 0;
            this.mouseEnterTrigger = false;
        }
    }
    /// <summary>
    /// Maps an item type code to the equipment slot it fits. Types 1, 2, 3 and 16 map to slot 3.
    /// Types 4→6, 5→8, 6→5, 7→0, 8→1, 9→4, 10→10, 17→2 and 18→7. Types 0, 11 to 15 and 19 to 25
    /// give -1. Any other value, such as a negative type or one above 25, keeps the starting value
    /// of 100.
    /// </summary>
    public virtual int FittingSlot(int type)
    {
        int slot = 100;
        int itemType = type;
        if (itemType == 0)
        {
            slot = -1;
        }
        else
        {
            if ((itemType == 1) || (itemType == 2))
            {
                slot = 3;
            }
            else
            {
                if (itemType == 3)
                {
                    slot = 3;
                }
                else
                {
                    if (itemType == 4)
                    {
                        slot = 6;
                    }
                    else
                    {
                        if (itemType == 5)
                        {
                            slot = 8;
                        }
                        else
                        {
                            if (itemType == 6)
                            {
                                slot = 5;
                            }
                            else
                            {
                                if (itemType == 7)
                                {
                                    slot = 0;
                                }
                                else
                                {
                                    if (itemType == 8)
                                    {
                                        slot = 1;
                                    }
                                    else
                                    {
                                        if (itemType == 9)
                                        {
                                            slot = 4;
                                        }
                                        else
                                        {
                                            if (itemType == 10)
                                            {
                                                slot = 10;
                                            }
                                            else
                                            {
                                                if ((((((((((((itemType == 11) || (itemType == 12)) || (itemType == 13)) || (itemType == 14)) || (itemType == 15)) || (itemType == 20)) || (itemType == 21)) || (itemType == 22)) || (itemType == 23)) || (itemType == 24)) || (itemType == 25)))
                                                {
                                                    slot = -1;
                                                }
                                                else
                                                {
                                                    if (itemType == 16)
                                                    {
                                                        slot = 3;
                                                    }
                                                    else
                                                    {
                                                        if (itemType == 17)
                                                        {
                                                            slot = 2;
                                                        }
                                                        else
                                                        {
                                                            if (itemType == 18)
                                                            {
                                                                slot = 7;
                                                            }
                                                            else
                                                            {
                                                                if (itemType == 19)
                                                                {
                                                                    slot = -1;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return slot;
    }
    /// <summary>
    /// Equips inventory entry iD into slot when the character meets its requirements and
    /// FittingSlot agrees with slot. It puts the item in place through Place, reparents its object
    /// under the character sheet, adds its data to the character and refreshes the sheet. A
    /// mismatched slot changes nothing but the grid highlight.
    /// </summary>
    public virtual void Equip(int iD, int slot)
    {
        int i = default(int);
        bool foundCorrectSlot = false;
        Transform parentTransform = default(Transform);
        object inventoryEntry = default(object);
        object itemObject = default(object);
        // The entry index is found once and reused for every later read of this item, including
        // after Place.
        i = this.ArrayFindItem(arrays.inventoryItems, iD);
        int itemType = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(arrays.inventoryItems[i], "item"), "type"));
        // Requirements are checked before the slot. Failing them shows a notice and skips
        // everything else, including the FlushGridBacking at the end.
        if (!RuntimeServices.ToBool(UnityRuntimeServices.Invoke(this.characterData, "MeetsRequirements", new object[] {UnityRuntimeServices.GetProperty(arrays.inventoryItems[i], "item"), null}, typeof(MonoBehaviour))))
        {
            UnityRuntimeServices.Invoke(this.messageText, "SpawnNoticeText", new object[] {"REQUIREMENTS NOT MET.", 85}, typeof(MonoBehaviour));
        }
        else
        {
            int fittingSlot = this.FittingSlot(itemType);
            if (fittingSlot == slot)
            {
                foundCorrectSlot = true;
            }
            if (foundCorrectSlot)
            {
                // Place works on the dragged item, so an item that is not already being dragged is
                // picked up first. This lets Equip be called both from a drop and from elsewhere.
                if (this.draggedItem != 0)
                {
                    this.Place(0, 0, slot);
                }
                else
                {
                    this.StartDragging(iD);
                    this.Place(0, 0, slot);
                }
                // Slot 3 records the item's type in meleeWeaponSlotType and keeps the Item in
                // equippedWeaponItem.
                if (slot == 3)
                {
                    this.meleeWeaponSlotType = itemType;
                    object equippedItem = UnityRuntimeServices.GetProperty(arrays.inventoryItems[i], "item");
                    if (!(equippedItem is Item))
                    {
                        equippedItem = RuntimeServices.Coerce(equippedItem, typeof(Item));
                    }
                    this.equippedWeaponItem = (Item) equippedItem;
                }
                else
                {
                    // For slot 6, the ranged reticule is turned on only when armMove reports
                    // sheathed equal to -2.
                    if ((slot == 6) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.armMove, "sheathed"), -2))
                    {
                        UnityRuntimeServices.Invoke(this.armMove, "SetRangedReticuleActive", new object[] {true}, typeof(MonoBehaviour));
                    }
                }
                parentTransform = this.charsheetItemObjects.transform;
                inventoryEntry = arrays.inventoryItems[i];
                itemObject = UnityRuntimeServices.GetProperty(inventoryEntry, "object");
                object itemTransform = UnityRuntimeServices.GetProperty(itemObject, "transform");
                // The item's scene object is moved under charsheetItemObjects. The transform and
                // object changes are then propagated back through the array entry.
                RuntimeServices.SetProperty(itemTransform, "parent", parentTransform);
                UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] {new UnityRuntimeServices.MemberValueTypeChange(itemObject, "transform", itemTransform), new UnityRuntimeServices.MemberValueTypeChange(inventoryEntry, "object", itemObject)});
                // The character takes the item's data and redraws its sheet. ScanForRequirements
                // then runs as a coroutine after the stats change.
                UnityRuntimeServices.Invoke(this.characterData, "AddItemData", new object[] {UnityRuntimeServices.GetProperty(arrays.inventoryItems[i], "item")}, typeof(MonoBehaviour));
                UnityRuntimeServices.Invoke(this.characterData, "UpdateCharsheet", new object[0], typeof(MonoBehaviour));
                this.StartCoroutine_Auto(this.ScanForRequirements());
                // Equipping a type 4 item adds hint 13. The equip hint is broken for every
                // successful equip.
                if (itemType == 4)
                {
                    UnityRuntimeServices.Invoke(this.globalGameControls, "AddHint", new object[] {13}, typeof(MonoBehaviour));
                }
                UnityRuntimeServices.Invoke(this.globalGameControls, "BreakHintEquip", new object[0], typeof(MonoBehaviour));
            }
            // Grid highlight 0 is cleared after every equip attempt that passed the requirements,
            // whether or not the slot matched.
            this.FlushGridBacking(0);
        }
    }
}
