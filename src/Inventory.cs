/*
 * Keeps the character's bag, equipment slots and shop grid. Each item is an ItemInstance in
 * arrays.inventoryItems (or in the active floor's shopItems), and its position.z says where it is:
 * -1 on a bag square, a slot number when equipped, 12 on the mouse, 14 in the shop or on no
 * square, and tossedInItemHatchPos in the hatch. grid and shopGrid hold the item ID on every
 * square an item covers, with 0 for empty, and equipmentSlots holds the ID in each slot. Initiate
 * and SetItemArrays must run before anything else. A drag runs StartDragging, then
 * CheckAvailability and SetGridBacking while hovering, then Place, Swap or PlaceBackInBag, and
 * each step redraws the squares and stack counts through FlushGridBacking and FlushTexts.
 */
using System;
using UnityEngine;

[System.Serializable]
public partial class Inventory : MonoBehaviour
{
    /// <summary>
    /// Value written into position.z of an item thrown into the hatch. The item stays in
    /// inventoryItems with no object and no square.
    /// </summary>
    public int tossedInItemHatchPos = 1000;
    public GameObject itemHatchColliderGO;
    public ParticleSystem itemHatchParticles;
    /// <summary>
    /// Indexed by tier - 2, so a tier 2 item takes qualityColors[0]. Tiers below 2 get no frame.
    /// </summary>
    public Color[] qualityColors;
    /// <summary>
    /// Indexed by the item's square count minus one: a 2x2 item uses qualityBoxPrefabs[3].
    /// </summary>
    public GameObject[] qualityBoxPrefabs;
    /// <summary>
    /// Static, so every Inventory shares the same item lists. SetItemArrays must fill it before any
    /// lookup.
    /// </summary>
    private static ItemArrays arrays;
    public GameObject hPBarCollider;
    public GameObject mPBarCollider;
    public GameObject charsheetMeleeCollider;
    public GameObject charsheetRangedCollider;
    public GameObject charsheetStrCollider;
    public GameObject charsheetDexCollider;
    public GameObject charsheetIntCollider;
    public GameObject charsheetXPCollider;
    public GameObject databases;
    public GameObject worldItemObjects;
    public GameObject inventoryItemObjects;
    public GameObject charsheetItemObjects;
    public GameObject shopItemObjects;
    public Texture2D texOccupied;
    public Texture2D texAvailable;
    public Texture2D texUnavailable;
    public GameObject inventoryGameObject;
    public GameObject charSheetGameObject;
    public GameObject hotBarGameObject;
    public GameObject shopGameObject;
    public GameObject itemHatchGameObject;
    public GameObject stashGameObject;
    public GameObject equipmentSlotsObject;
    public GameObject squaresBaseObject;
    public GameObject shopSquaresBaseObject;
    public AudioSource shopAudio;
    public GameObject player;
    public GameObject armStructure;
    public AudioClip itemDropSound;
    public AudioClip itemDragSound;
    public AudioClip drinkSound;
    public Camera hUDCam;
    public GameObject[] hotKeyNumbers;
    public GameObject[] hotKeyRedXs;
    public GUIText[] hotKeyTexts;
    private ItemFunctions itemFunctions;
    /// <summary>
    /// Depth in local z that separates bag objects from their squares. Equipped objects are moved
    /// the same distance the other way along their own z.
    /// </summary>
    private float itemZLocation = 5;
    /// <summary>
    /// Size of the impulse that DropItem applies along the player's forward direction.
    /// </summary>
    private float itemTossSpeed = 100;
    public GameObject spriteUprArmChest;
    public GameObject spriteForearmChest;
    public GameObject spriteForearmHands;
    public GameObject spriteHandPalmsideHands;
    public GameObject spriteInHandShortsword;
    public GameObject spriteInHandLongsword;
    public GameObject spriteInHandMace;
    public GameObject spriteInHandAxe;
    public GameObject spriteInHandWand;
    public GameObject craftingSheetCollider;
    public GameObject craftingSheetButtons;
    public GameObject craftingSheet;
    public GameObject inventoryUI;
    public GameObject inHandSpriteLongblade;
    public GameObject inHandSpriteShortblade;
    public GameObject inHandSpriteShaft;
    public GameObject inHandSpriteMaceHead;
    public GameObject inHandSpriteAxeHead;
    public GameObject componentBase;
    public GameObject componentHolder;
    public Squares[] shopSquares;
    public Squares[] squares;
    /// <summary>
    /// Per-square text objects laid out like squares. FlushTexts writes a stack's charge count on
    /// the last square it covers.
    /// </summary>
    public Squares[] texts;
    /// <summary>
    /// Bag squares, sizeX by sizeY, each holding the ID of the item covering it, or 0 when empty.
    /// </summary>
    private int[,] grid;
    /// <summary>
    /// Shop squares, shopSizeX by shopSizeY, using the same ID-or-0 scheme as grid.
    /// </summary>
    private int[,] shopGrid;
    /// <summary>
    /// Item ID held in each equipment slot, 0 when empty. Static, so it is shared.
    /// </summary>
    public static int[] equipmentSlots;
    public GameObject[] equipmentSlotsObjects;
    public GameObject[] equipmentOncharObjects;
    public int[] typeUses;
    /// <summary>
    /// Item ID on each of the 11 hotkeys. Entries start at 0.
    /// </summary>
    public static int[] hotKeys;
    private GameObject[] hotKeyItemSprites;
    /// <summary>
    /// Initiate sets every entry to "NIL".
    /// </summary>
    public static string[] hotKeyItemNames;
    private int[] hotKeyConsumableCateg;
    /// <summary>
    /// Type of the item in slot 3 as set by SetMeleeWeaponSlotType, or -10 when there is none or
    /// its type is 0. UpdateCharacterImage uses it to choose an in-hand sprite.
    /// </summary>
    public int meleeWeaponSlotType;
    private int sizeX = 7;
    private int sizeY = 5;
    private int shopSizeX = 7;
    private int shopSizeY = 10;
    public int slotsAmount = 13;
    /// <summary>
    /// World size of one bag square, measured from squares[0].y[0] in Initiate. All footprint
    /// offsets and sprite scalers are derived from it.
    /// </summary>
    private Vector3 squareSize;
    /// <summary>
    /// Collider size of each equipment slot object. Place uses its height to fit an equipped
    /// sprite.
    /// </summary>
    private Vector3[] slotSizes;
    private PopUpScroll popUpScroll;
    private CharacterData characterData;
    private ArmMove armMove;
    private MessageText messageText;
    private Crafting crafting;
    private WorldFunctions worldFunctions;
    private KeyboardInterface keyboardInterface;
    private GlobalGameControls globalGameControls;
    public GameObject hUD;
    private Item equippedWeaponItem;
    /// <summary>
    /// Spacing along z for stacked parts.
    /// </summary>
    private float partZDisplacement = 0.001f;
    public GameObject[] inventoryItemPrefabsFreeCrafted;
    public int[] itemTypeWorthMultipliers;
    private float shopBuyVocalsRate = 0.4f;
    private float shopSellVocalsRate = 0.25f;
    /// <summary>
    /// Set by AddItem to the world position of the object it built. It is left untouched when the
    /// item only joined a stack.
    /// </summary>
    public bool currentLastItemHasPos;
    public Vector3 currentLastItemWorldPos;
    /// <summary>
    /// ID of the item on the mouse, or 0 when nothing is dragged.
    /// </summary>
    public int draggedItem;
    private GameObject draggedObject;
    /// <summary>
    /// Screen-space vector from the dragged item's first square to its middle, computed in
    /// SetDragged.
    /// </summary>
    private Vector2 draggedItemRayDisplacement;
    private int draggedIndex;
    /// <summary>
    /// Added to the dragged object's local z so it moves off the squares while it is carried.
    /// </summary>
    private float dragZDisplacement = -10;
    /// <summary>
    /// The position the dragged item had before StartDragging, z included. PlaceBackInBag returns
    /// the item there only when z was -1.
    /// </summary>
    private Vector3 dragOrigin;
    /// <summary>
    /// One square of the single item that CheckAvailability found under the dragged one. Swap reads
    /// the item ID from here.
    /// </summary>
    private Vector2 squareOfOccupyingItem;
    public GameObject minimapColliderGO;
    public GameObject minimapMarker;
    private Ray mouseRay;
    private RaycastHit mouseRayHit;
    private int layerMask = 1572864;
    private GameObject hitObject;
    private GameObject prevHitObject;
    private int availability;
    private Ray dropRay;
    private RaycastHit dropRayHit;
    public Camera hudCam;
    private Vector3 mouseDragPosition;
    private bool clickedThisFrame;
    private bool mouseEnterTrigger;
    private int mousedItemID;
    private Item mousedItem;
    public static bool mouseOnShopGrid;
    /// <summary>
    /// Starts at -3.
    /// </summary>
    private int clickedSlot = -3;
    private int specialPopUp;
    private int previousSpecialPopUp;
    private int previousMousedItemID;
    private float inHandPartSpacing = 0.01f;
    public GameObject[] particleSystemsFire;
    public GameObject[] particleSystemsIce;
    public GameObject[] particleSystemsLightning;
    public GameObject particleSystemCursedLongsword;
    public Renderer rendererMaceSprite;
    private int cracksTherePropID;
    private int cracksTexPropID;
    public Texture2D[] cracksTextures;
    public GameObject crumbleDecayParticlesPrefab;
    public GameObject crumbleDestroyParticlesPrefab;
    public Material maceSpriteMatNormal;
    public Material maceSpriteMatCracks;
    public GameObject[] spectralFXForWeapons;
    private float eQLevel;
    private bool enchantmentMode;
    private Item currentEnchantmentItem;
    private int currentEnchantmentInstanceID = -1;
    private int currentEnchantmentInstanceIndex = -1;
    public static bool enchModeTransmute;
    public Texture2D cursorTexNormal;
    public Texture2D cursorTexEnch;
    public GameObject enchantFXPrefabMagicInvItem;
    public GameObject enchantFXPrefabOilInvItem;
    public GameObject enchantFXPrefabGoldInvItem;
    public GameObject cooldownableHotkeySpritePrefab;
    public float grenadeCooldown = 2f;
    private float currentGrenadeCD;
    private GameObject selectionFrame;
    /// <summary>
    /// Starts at -100 on every axis, far outside any grid index.
    /// </summary>
    private Vector3 currentCSelection = new Vector3(-100, -100, -100);
    private Vector2 currentVirtualMouseScreenPos;
    private Vector3 currentCTargetSelection = new Vector3(-100, -100, -100);

    /// <summary>
    /// Must run first. It caches components, sizes the grids and slot arrays, and clears the
    /// hotkeys. equipmentSlots has just been zeroed when UpdateCharacterImage runs at the end, so
    /// that call finds nothing equipped and never touches arrays.
    /// </summary>
    public void Initiate()
    {
        worldFunctions = GetComponent<WorldFunctions>();
        globalGameControls = GetComponent<GlobalGameControls>();
        slotSizes = new Vector3[equipmentSlotsObjects.Length];
        for (int i = 0; i < equipmentSlotsObjects.Length; i++)
        {
            slotSizes[i] = equipmentSlotsObjects[i].collider.bounds.size;
        }
        keyboardInterface = (KeyboardInterface)hUD.GetComponent<KeyboardInterface>();
        crafting = GetComponent<Crafting>();
        armMove = (ArmMove)armStructure.GetComponent<ArmMove>();
        itemFunctions = GetComponent<ItemFunctions>();
        // Array.CreateInstance with lower bounds 0 gives an ordinary zero-based [sizeX, sizeY]
        // array, all 0, so every square starts empty.
        grid = (int[,])Array.CreateInstance(typeof(int), new int[] {sizeX, sizeY}, new int[] {0, 0});
        shopGrid = (int[,])Array.CreateInstance(typeof(int), new int[] {shopSizeX, shopSizeY}, new int[] {0, 0});
        equipmentSlots = new int[slotsAmount];
        // Every square is assumed to be the size of the first one.
        squareSize = squares[0].y[0].renderer.bounds.size;
        hotKeys = new int[11];
        hotKeyItemSprites = new GameObject[11];
        hotKeyItemNames = new string[11];
        hotKeyConsumableCateg = new int[11];
        // "NIL" marks a hotkey with no item name.
        for (int i = 0; i < hotKeyItemNames.Length; i++) hotKeyItemNames[i] = "NIL";
        var globalFunctions = GameObject.Find("GlobalFunctions");
        popUpScroll = (PopUpScroll)globalFunctions.GetComponent<PopUpScroll>();
        characterData = (CharacterData)globalFunctions.GetComponent<CharacterData>();
        messageText = (MessageText)globalFunctions.GetComponent<MessageText>();
        UpdateCharacterImage();
        // Shader property IDs are looked up once here so later material calls can pass ints
        // instead of strings.
        cracksTherePropID = Shader.PropertyToID("_CracksThere");
        cracksTexPropID = Shader.PropertyToID("_CracksTex");
    } 
    
    public void SetItemArrays(ItemArrays iA)
    {
        arrays = iA;
    }
    
    /// <summary>
    /// Linear scan that reads each element's "iD" property through late-bound Boo runtime calls. It
    /// returns the first index whose iD equals the argument, or -1 when no element matches, which
    /// includes an empty array.
    /// </summary>
    public int ArrayFindItem(UnityScript.Lang.Array array, int iD)
    {
        for (int i = 0; i <= array.length - 1; i++)
        {
            if ((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetProperty(array[i], "iD"), iD))) return i;
        }
        return -1;
    }
    
    public Vector2 FindSquareByObject(GameObject @object)
    {
        // The parent decides which grid is searched. Both grids answer with the same Vector2 form,
        // so the caller has to know which parent the object had. Any other object gives (-1, -1).
        if (Equals(@object.transform.parent, squaresBaseObject.transform))
        {
            for (int i = 0; i < sizeX; i++)
            {
                for (int j = 0; j < sizeY; j++)
                {
                    if (Equals(@object, squares[i].y[j])) return new Vector2(i, j);
                }
            }
        }
        else if (Equals(@object.transform.parent, shopSquaresBaseObject.transform))
        {
            for (int i = 0; i < shopSizeX; i++)
            {
                for (int j = 0; j < shopSizeY; j++)
                {
                    if (Equals(@object, shopSquares[i].y[j])) return new Vector2(i, j);
                }
            }
        }

        return new Vector2(-1, -1);
    }
    
    public int FindSlotByObject(UnityEngine.GameObject @object)
    {
        // Returns -1 for a bag square and -2 for an object that is neither a bag square nor an
        // equipment slot.
        if (Equals(@object.transform.parent, squaresBaseObject.transform)) return -1;
        for (int i = 0; i < equipmentSlotsObjects.Length; i++)
        {
            if (Equals(equipmentSlotsObjects[i], @object)) return i;
        }
        return -2;
    }
    
    public int FindHotkeyByObject(GameObject @object)
    {
        // Returns -1 when the object is not under the hotbar, and -2 when it is under the hotbar
        // but is not one of the hotkey number objects.
        if (!Equals(@object.transform.parent, hotBarGameObject.transform)) return -1;
        for (int i = 0; i < hotKeyNumbers.Length; i++)
        {
            if (Equals(hotKeyNumbers[i], @object)) return i;
        }
        return -2;
    }
    
    /// <summary>
    /// Returns the first hotkey holding this ID, or -2. Empty hotkeys hold 0, so an iD of 0 finds
    /// the first empty one.
    /// </summary>
    public int FindHotkeyByID(int iD)
    {
        for (int i = 0; i < hotKeys.Length; i++)
        {
            if (hotKeys[i] == iD) return i;
        }
        return -2;
    }
    
    /// <summary>
    /// Reads the item whose ID is in slot 3, the slot GetEquippedItem also falls back to. A missing
    /// item and an item of type 0 both give -10 and a null equippedWeaponItem.
    /// </summary>
    public void SetMeleeWeaponSlotType()
    {
        // The search result is checked first so that an empty slot, ID 0 with no matching
        // instance, never indexes the array with -1.
        if (ArrayFindItem(arrays.inventoryItems, equipmentSlots[3]) >= 0)
        {
            equippedWeaponItem = (Item)Boo.Lang.Runtime.RuntimeServices.Coerce(
                Boo.Lang.Runtime.RuntimeServices.GetProperty(
                    arrays.inventoryItems[ArrayFindItem(arrays.inventoryItems, equipmentSlots[3])], "item"), typeof(Item));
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
    
    /// <summary>
    /// The slot comes from FittingSlot. When that returns -1 or 100, types 20, 22, 23 and 11 are
    /// looked up in slot 3 instead, and any other type gets null. An empty slot also gives null.
    /// </summary>
    public Item GetEquippedItem(int type)
    {
        var slot = FittingSlot(type);
        if (slot == -1 || slot == 100)
        {
            if (type == 20 || type == 22 || type == 23 || type == 11)
                slot = 3;
            else
                return null;
        }
        if (equipmentSlots[slot] <= 0) return null;
        return (Item)Boo.Lang.Runtime.RuntimeServices.Coerce(
            Boo.Lang.Runtime.RuntimeServices.GetProperty(
                arrays.inventoryItems[ArrayFindItem(arrays.inventoryItems, equipmentSlots[slot])], "item"), typeof(Item));
    }
    
    /// <summary>
    /// Reads equipmentSlots[slot] directly, with no range check on slot. A slot holding 0 or less
    /// gives null.
    /// </summary>
    public Item GetEquippedItemBySlot(int slot)
    {
        if (equipmentSlots[slot] <= 0) return null;
        return (Item)Boo.Lang.Runtime.RuntimeServices.Coerce(
            Boo.Lang.Runtime.RuntimeServices.GetProperty(
                arrays.inventoryItems[ArrayFindItem(arrays.inventoryItems, equipmentSlots[slot])], "item"), typeof(Item));
    }
    
    public Item GetEquippedWeaponItem()
    {
        return equippedWeaponItem;
    }
    
    /// <summary>
    /// True when the dimX x dimY block starting at x, y fits inside the bag and every square in it
    /// is 0. Example on the 7x5 bag: a 2x2 block at (5,3) passes the bounds since 5+2=7 and 3+2=5,
    /// while at (6,3) it fails because 6+2=8 &gt; 7.
    /// </summary>
    public bool IsGridHereActuallyClear(int x, int y, int dimX, int dimY)
    {
        if (x + dimX > sizeX) return false;
        if (y + dimY > sizeY) return false;
        for (int i = x; i < x + dimX; i++)
        {
            for (int j = y; j < y + dimY; j++)
            {
                if (grid[i, j] != 0) return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Extra local y shift for free-crafted objects of types 1, 2, 3 and 16. Any other type gets 0.
    /// AddItem and Place apply it before the footprint offset.
    /// </summary>
    public float GetFCYDisplacement(int type)
    {
        switch (type)
        {
            case 1: return 3.2f;
            case 2: return 2.032f;
            case 3: return 2.032f;
            case 16: return -0.5f;
            default: return 0;
        }
    }
    
    /// <summary>
    /// Uniform scale for free-crafted objects of the same types. Any other type gets a zero vector.
    /// AddItem and Place write it over the object's localScale.
    /// </summary>
    public Vector3 GetFCScaling(int type)
    {
        switch (type)
        {
            case 1: return new Vector3(0.3251789f, 0.3251789f, 0.3251789f);
            case 2: return new Vector3(0.378599f, 0.378599f, 0.378599f);
            case 3: return new Vector3(0.378599f, 0.378599f, 0.378599f);
            case 16: return new Vector3(0.3103769f, 0.3103769f, 0.3103769f);
            default: return new Vector3();
        }
    }
    
    /// <summary>
    /// Puts an item into the bag (toShop false) or the shop at positionX, positionY. A negative
    /// positionX puts it on no square, with z 14, and parks the object on the first shop square.
    /// When the target square holds a stackable item, only the charges are merged. Otherwise a new
    /// ItemInstance and display object are made, its ID is written over the footprint, and the item
    /// goes to inventoryItems or the shop list.
    /// </summary>
    public void AddItem(Item item, int positionX, int positionY, bool scaleToMatchY, int fixedID, bool toShop)
    {
        ItemInstance itmInst = null;
        itmInst = new ItemInstance();
        GameObject dummy = null;
        Item overlayingItem = null;
        // Only a bag placement looks for an item already lying on the target square. Shop and
        // off-grid placements never stack.
        if (positionX >= 0 && !toShop && grid[positionX, positionY] != 0)
        {
            overlayingItem = (Item)Boo.Lang.Runtime.RuntimeServices.Coerce(
                Boo.Lang.Runtime.RuntimeServices.GetProperty(
                    arrays.inventoryItems[ArrayFindItem(arrays.inventoryItems, grid[positionX, positionY])], "item"),
                typeof(Item));
        }
        // A merge shows the new charge count on the stack's last square and adds the charges to
        // the item that was there. No object or instance is created, so dummy stays null.
        if (GetItemsAreStackable(item, overlayingItem) && item.textureIndex >= 0)
        {
            if (inventoryGameObject.activeInHierarchy) texts[(int)(positionX + item.inventoryDimensions.x - 1)].y[(int)(positionY + item.inventoryDimensions.y - 1)].SetActive(true);
            texts[(int)(positionX + item.inventoryDimensions.x - 1)].y[(int)(positionY + item.inventoryDimensions.y - 1)].guiText.text = item.charges.ToString();
            overlayingItem.charges += item.charges;
        }
        else
        {
            if (positionX >= 0 && !toShop) {
                // If the footprint is taken, the item is handed to AddItemAuto and nothing else in
                // this call runs, the text flush included.
                if (!IsGridHereActuallyClear(positionX, positionY, (int)item.inventoryDimensions.x, (int)item.inventoryDimensions.y))
                {
                    print("--------------------------- AddItem() - GRID AT " + positionX + "," + positionY + " NOT ACTUALLY CLEAR for item " + item.name);
                    AddItemAuto(item);
                    return;
                }
            }
            
            var offset = Vector3.zero;
            // Moves the object from the centre of its first square toward the centre of its
            // footprint, half a square for every extra row and column. Example: a 2x3 item with
            // 1-unit squares gets offset (-0.5, -1).
            offset.y -= squareSize.y * (item.inventoryDimensions.y - 1) / 2;
            offset.x -= squareSize.x * (item.inventoryDimensions.x - 1) / 2;
            float spriteScaler = default(float);
            var spriteSize =
                arrays.inventoryItemPrefabs[item.type].transform.Find("sprite").renderer.bounds.size;
            // The scaler stretches the prefab's sprite across the item's rows or columns. Example:
            // 3 rows of 0.5-unit squares over a 3-unit sprite gives 1.5 / 3 = 0.5. Type 13 is
            // scaled by width whatever scaleToMatchY says.
            if (scaleToMatchY)
                spriteScaler = item.inventoryDimensions.y * squareSize.y / spriteSize.y;
            else
                spriteScaler = item.inventoryDimensions.x * squareSize.x / spriteSize.x;
            if (item.type == 13)
                spriteScaler = item.inventoryDimensions.x * squareSize.x / spriteSize.x;
            // A free-crafted item has no single prefab. An empty parent is built and one child is
            // instantiated for every entry in its crafting map.
            if ((item).freeCrafted)
            {
                dummy = new GameObject();
                dummy.transform.localScale = Vector3.one;
                if (toShop || positionX < 0)
                    dummy.transform.rotation = squares[0].y[0].transform.rotation;
                else
                    dummy.transform.rotation = squares[positionX].y[positionY].transform.rotation;
                // Divides the parent's scale by the crafting scaling for the item type, applies
                // spriteScaler, then multiplies by crafting.inventoryExtraScaling.
                // relativeScalings is read by index through the Boo runtime.
                dummy.transform.localScale = (UnityEngine.Vector3) Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Division", dummy.transform.localScale, Boo.Lang.Runtime.RuntimeServices.GetSlice(crafting, "relativeScalings", new object[]{item.type}));
                dummy.transform.localScale *= spriteScaler;
                dummy.transform.localScale =
                    (UnityEngine.Vector3) Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", dummy.transform.localScale, crafting.inventoryExtraScaling);
                GameObject groupChild = null;

                int cMapIdx = 0;
                
                foreach (CraftingMapItem cMapElem in item.craftingMap) {
                    groupChild = (GameObject)UnityEngine.Object.Instantiate(
                        arrays.inventoryItemPrefabs[cMapElem.type], dummy.transform.position,
                        dummy.transform.rotation);
                    groupChild.transform.parent = dummy.transform;
                    {
                        var localEulerAngles = groupChild.transform.localEulerAngles;
                        localEulerAngles.z = cMapElem.rotation;
                        groupChild.transform.localEulerAngles = localEulerAngles;
                    }
                    {
                        var localScale = groupChild.transform.localScale;
                        localScale.x = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(
                            Boo.Lang.Runtime.RuntimeServices.GetSlice(crafting, "relativeScalings", new object[]{cMapElem.type}));
                        groupChild.transform.localScale = localScale;
                    }
                    {
                        var localScale = groupChild.transform.localScale;
                        localScale.y = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(
                            Boo.Lang.Runtime.RuntimeServices.GetSlice(crafting, "relativeScalings", new object[]{cMapElem.type}));
                        groupChild.transform.localScale = localScale;
                    }
                    {
                        var localPosition = groupChild.transform.localPosition;
                        // The part's x is negated, so the crafting layout appears mirrored in the
                        // bag.
                        localPosition.x = -cMapElem.position.x;
                        groupChild.transform.localPosition = localPosition;
                    }
                    {
                        var localPosition = groupChild.transform.localPosition;
                        localPosition.y = cMapElem.position.y;
                        groupChild.transform.localPosition = localPosition;
                    }
                    groupChild.transform.Find("sprite").renderer.material.mainTexture = cMapElem.item.textures[0];
                    {
                        var localPosition = groupChild.transform.localPosition;
                        // Each part sits 0.01 further along negative local z than the one before,
                        // so no two parts share a depth.
                        localPosition.z = cMapIdx * -0.01f;
                        groupChild.transform.localPosition = localPosition;
                    }
                    cMapIdx++;
                }
            }
            else
            {
                // Plain items are instantiated from the prefab for their type at the origin. Only
                // the rotation is taken from the target square here, and the position is set
                // below.
                if (positionX < 0)
                    dummy = (GameObject) UnityEngine.Object.Instantiate(arrays.inventoryItemPrefabs[item.type],
                        Vector3.zero, shopSquares[0].y[0].transform.rotation);
                else if (toShop) {
                    dummy = (GameObject)UnityEngine.Object.Instantiate(arrays.inventoryItemPrefabs[item.type],
                        Vector3.zero, shopSquares[positionX].y[positionY].transform.rotation);
                }
                else {
                    dummy = (GameObject)UnityEngine.Object.Instantiate(arrays.inventoryItemPrefabs[item.type],
                        Vector3.zero, squares[positionX].y[positionY].transform.rotation);
                }
            }
            int qualityBoxPrefabIndex = default(int);
            GameObject qualityBoxDummy = null;
            
            Color qualityColorDummy = default(Color);
            // The `else` further down belongs to `if (positionX >= 0)`, not to `if (toShop)`.
            if (positionX >= 0)
                if (toShop)
                {
                    dummy.transform.position = shopSquares[positionX].y[positionY].transform.position;
                    // Items of tier 2 or higher get a coloured frame parented to their first
                    // square. RemoveItem and StartDragging later destroy that square's children to
                    // take it away.
                    if (item.tier >= 2)
                    {
                        qualityBoxPrefabIndex = (int) (item.inventoryDimensions.x * item.inventoryDimensions.y);
                        qualityBoxDummy =
                            (GameObject) UnityEngine.Object.Instantiate(
                                qualityBoxPrefabs[qualityBoxPrefabIndex - 1],
                                shopSquares[positionX].y[positionY].transform.position,
                                shopSquares[positionX].y[positionY].transform.rotation);
                        qualityBoxDummy.transform.parent = shopSquares[positionX].y[positionY].transform;
                        qualityColorDummy = qualityColors[item.tier - 2];
                        qualityBoxDummy.transform.Find("s").gameObject.renderer.material.SetColor("_Color",
                            qualityColorDummy);
                    }
                }
                else
                {
                    dummy.transform.position = squares[positionX].y[positionY].transform.position;
                    if (item.tier >= 2)
                    {
                        qualityBoxPrefabIndex = (int) (item.inventoryDimensions.x * item.inventoryDimensions.y);
                        qualityBoxDummy =
                            (GameObject) UnityEngine.Object.Instantiate(
                                qualityBoxPrefabs[qualityBoxPrefabIndex - 1],
                                squares[positionX].y[positionY].transform.position,
                                squares[positionX].y[positionY].transform.rotation);
                        qualityBoxDummy.transform.parent = squares[positionX].y[positionY].transform;
                        qualityColorDummy = qualityColors[item.tier - 2];
                        qualityBoxDummy.transform.Find("s").gameObject.renderer.material.SetColor("_Color",
                            qualityColorDummy);
                    }
                }
            else
                dummy.transform.position = shopSquares[0].y[0].transform.position;

            if ((item).freeCrafted)
            {
                {
                    var localPosition = dummy.transform.localPosition;
                    localPosition.y = localPosition.y + GetFCYDisplacement((item).type);
                    dummy.transform.localPosition = localPosition;
                }
                dummy.transform.localScale = GetFCScaling((item).type);
            }

            // Translate works in the object's own space, so the footprint offset follows the
            // square's rotation.
            dummy.transform.Translate(offset);
            if (!(item).freeCrafted)            
                dummy.transform.localScale = arrays.inventoryItemPrefabs[item.type].transform.localScale * spriteScaler;
            if (toShop)
                dummy.transform.parent = shopItemObjects.transform;
            else
                dummy.transform.parent = inventoryItemObjects.transform;
            {
                var localPosition = dummy.transform.localPosition;
                // itemZLocation is subtracted after the object has been parented, so the shift is
                // in the parent's local space.
                localPosition.z = localPosition.z - itemZLocation;
                dummy.transform.localPosition = localPosition;
            }
            // The instance keeps a Clone, so later changes to the caller's Item do not reach the
            // stored one.
            itmInst.item = item.Clone();

            if (positionX >= 0)
                if (toShop) itmInst.position = new Vector3(positionX, positionY, 14);
                else itmInst.position = new Vector3(positionX, positionY, -1);
            else
                itmInst.position = new Vector3(positionX, positionY, 14);

            // A negative fixedID takes the next value of the character's itemSpawnCount, which is
            // incremented first. A first item with a count of 0 therefore gets ID 1, so no new
            // item receives 0, the empty-square value. Any other fixedID is used as given.
            if (fixedID < 0)
            {
                characterData.activeCharacter.itemSpawnCount = (int)characterData.activeCharacter.itemSpawnCount + 1;
                itmInst.iD = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(characterData.activeCharacter.itemSpawnCount);
            }
            else
                itmInst.iD = fixedID;
            dummy.name = item.name + "_" + itmInst.iD;
            if (!(item).freeCrafted)
                dummy.transform.Find("sprite").renderer.material.mainTexture = item.textures[0];
            itmInst.@object = dummy;
            // The shop list is reached through a late-bound read of
            // worldFunctions.activeFloor.shopItems.
            if (toShop)
                ((UnityScript.Lang.Array) Boo.Lang.Runtime.RuntimeServices.GetProperty(
                    Boo.Lang.Runtime.RuntimeServices.GetProperty(worldFunctions, "activeFloor"), "shopItems")).Push(itmInst);
            else
                arrays.inventoryItems.Push(itmInst);
            // Marks the footprint in the chosen grid and shows the occupied texture under it.
            // Off-grid items mark nothing.
            if (positionX >= 0)
            {
                for (int i = 0; i < item.inventoryDimensions.x; i++)
                {
                    for (int j = 0; j < item.inventoryDimensions.y; j++)
                    {
                        if (toShop) {
                            shopSquares[positionX + i].y[positionY + j].renderer.enabled = true;
                            shopSquares[positionX + i].y[positionY + j].renderer.material
                                .mainTexture = texOccupied;
                            shopGrid[(positionX + i), (positionY + j)] = itmInst.iD;
                        }
                        else {
                            squares[positionX + i].y[positionY + j].renderer.enabled = true;
                            squares[positionX + i].y[positionY + j].renderer.material
                                .mainTexture = texOccupied;
                            grid[(positionX + i), (positionY + j)] = itmInst.iD;
                        }
                    }
                }
            }
        }
        if (dummy) {
            currentLastItemWorldPos = dummy.transform.position;
        }
        FlushTexts(0);
        FlushTexts(1);
        FlushTexts(2);
    }

    // ---- moving items in the bag, the equipment slots and the hatch

    // Takes an item up onto the mouse: frees its squares (or its equipment slot) and remembers where it was.
    public virtual void StartDragging(int iD)
    {
        // Returns with no effect when the ID is not in inventoryItems.
        int index = ArrayFindItem(arrays.inventoryItems, iD);
        if (index < 0 || ((ItemInstance)arrays.inventoryItems[index]).iD != iD) return;
        ItemInstance inst = (ItemInstance)arrays.inventoryItems[index];
        Vector3 pos = inst.position;
        // A bag item frees only the squares that still hold its own ID, with both loops clipped to
        // the bag. Destroying the children of its first square removes its quality frame.
        if (pos.z == -1)
        {
            for (int i = (int)pos.x; i < pos.x + inst.item.inventoryDimensions.x && i < sizeX; i++)
            {
                for (int j = (int)pos.y; j < pos.y + inst.item.inventoryDimensions.y && j < sizeY; j++)
                {
                    if (grid[i, j] == iD) grid[i, j] = 0;
                }
            }
            foreach (Transform child in squares[(int)pos.x].y[(int)pos.y].transform) Destroy(child.gameObject);
        }
        else if (pos.z >= 0 && pos.z < equipmentSlots.Length && equipmentSlots[(int)pos.z] == iD)
        {
            equipmentSlots[(int)pos.z] = 0;
        }
        dragOrigin = pos;
        // Setting 12 marks the item as on the mouse, while dragOrigin keeps where it came from.
        inst.position.z = 12;
        SetDragged(iD);
        if (draggedObject)
        {
            Vector3 localPosition = draggedObject.transform.localPosition;
            localPosition.z += dragZDisplacement;
            draggedObject.transform.localPosition = localPosition;
        }
        player.audio.PlayOneShot(itemDragSound);
        FlushTexts(0);
        FlushGridBacking(0);
    }

    // The item on the mouse; the drop ray is cast from its first square, which sits off its middle.
    public virtual void SetDragged(int iD)
    {
        // Any item can be made the dragged one. Swap uses this to switch between the two items it
        // moves. draggedIndex is an index into inventoryItems at the time of the call.
        draggedItem = iD;
        draggedIndex = ArrayFindItem(arrays.inventoryItems, iD);
        ItemInstance inst = (ItemInstance)arrays.inventoryItems[draggedIndex];
        draggedObject = inst.@object;
        draggedItemRayDisplacement = Vector2.zero;
        if (draggedObject)
        {
            Vector3 offset = Vector3.zero;
            offset.x -= squareSize.x * (inst.item.inventoryDimensions.x - 1) / 2;
            offset.y -= squareSize.y * (inst.item.inventoryDimensions.y - 1) / 2;
            Vector3 middle = draggedObject.transform.position;
            // The object sits at its footprint middle, so adding back the rotated footprint offset
            // gives the first square. Both points are projected with hudCam, which turns the world
            // difference into pixels. Example: a 2x1 item with 1-unit squares has its first square
            // half a unit from the middle, and the pixel count depends on the camera.
            Vector3 firstSquare = middle - draggedObject.transform.rotation * offset;
            Vector3 screenMiddle = hudCam.WorldToScreenPoint(middle);
            Vector3 screenFirstSquare = hudCam.WorldToScreenPoint(firstSquare);
            draggedItemRayDisplacement = new Vector2(screenMiddle.x - screenFirstSquare.x, screenMiddle.y - screenFirstSquare.y);
        }
    }

    // Whether the dragged item (dimX x dimY) can go to bag square x, y: -1 not there, 0 over more than one
    // item, 1 free, 2 over exactly one item (squareOfOccupyingItem is one of its squares): a swap or a stack.
    public virtual int CheckAvailability(int x, int y, int slot, int dimX, int dimY)
    {
        // Negative squares and blocks running past the bag edge give -1. The dragged item's own ID
        // counts as empty, so it can be set down overlapping its old place.
        if (x < 0 || y < 0) return -1;
        if (x + dimX > sizeX || y + dimY > sizeY) return -1;
        int occupying = 0;
        for (int i = x; i < x + dimX; i++)
        {
            for (int j = y; j < y + dimY; j++)
            {
                int id = grid[i, j];
                if (id == 0 || id == draggedItem) continue;
                // The first foreign ID found becomes the candidate for a swap. Any second,
                // different ID means two items are in the way.
                if (occupying == 0)
                {
                    occupying = id;
                    squareOfOccupyingItem = new Vector2(i, j);
                }
                else if (id != occupying) return 0;
            }
        }
        if (occupying == 0) return 1;
        return 2;
    }

    // Shows where the dragged item would go: its squares in the "available" or "unavailable" texture.
    public virtual void SetGridBacking(int which, int x, int y, int dimX, int dimY, int availability)
    {
        // Only the bag (which 0) is drawn, and only for a non-negative corner. Results 1 and 2
        // show texAvailable, and 0 and -1 show texUnavailable. The loops stop at the bag edge, so
        // a block hanging off the grid paints just the squares inside it.
        if (which != 0 || x < 0 || y < 0) return;
        Texture2D tex = texUnavailable;
        if (availability == 1 || availability == 2) tex = texAvailable;
        for (int i = x; i < x + dimX && i < sizeX; i++)
        {
            for (int j = y; j < y + dimY && j < sizeY; j++)
            {
                squares[i].y[j].renderer.enabled = true;
                squares[i].y[j].renderer.material.mainTexture = tex;
            }
        }
    }

    // Back to the plain backing: the occupied squares of the bag (0) or the shop (14) marked, the others clear.
    public virtual void FlushGridBacking(int which)
    {
        // The which codes match the z values: 0 for the bag, 14 for the shop. Any other value does
        // nothing.
        if (which == 0)
        {
            for (int i = 0; i < sizeX; i++)
            {
                for (int j = 0; j < sizeY; j++)
                {
                    squares[i].y[j].renderer.enabled = grid[i, j] != 0;
                    squares[i].y[j].renderer.material.mainTexture = texOccupied;
                }
            }
        }
        else if (which == 14)
        {
            for (int i = 0; i < shopSizeX; i++)
            {
                for (int j = 0; j < shopSizeY; j++)
                {
                    shopSquares[i].y[j].renderer.enabled = shopGrid[i, j] != 0;
                    shopSquares[i].y[j].renderer.material.mainTexture = texOccupied;
                }
            }
        }
    }

    // The charges of each stack in the bag (0), written at the stack's last square.
    public virtual void FlushTexts(int which)
    {
        // Every text is hidden first, so a stack that has gone away loses its number. Then each
        // bag item with charges above 0 shows them on its last square. Example: a 1x2 item at
        // (3,1) shows its count at (3,2).
        if (which != 0) return;
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeY; j++) texts[i].y[j].SetActive(false);
        }
        for (int k = 0; k < arrays.inventoryItems.length; k++)
        {
            ItemInstance inst = (ItemInstance)arrays.inventoryItems[k];
            if (inst.position.z != -1 || inst.item.charges <= 0) continue;
            int x = (int)(inst.position.x + inst.item.inventoryDimensions.x - 1);
            int y = (int)(inst.position.y + inst.item.inventoryDimensions.y - 1);
            if (x < 0 || y < 0 || x >= sizeX || y >= sizeY) continue;
            texts[x].y[y].SetActive(true);
            texts[x].y[y].guiText.text = inst.item.charges.ToString();
        }
    }

    /// <summary>
    /// Resets both grids' backing and the bag's stack counts.
    /// </summary>
    public virtual void FlushAll()
    {
        FlushGridBacking(0);
        FlushGridBacking(14);
        FlushTexts(0);
    }

    // Puts the dragged item down: on bag square x, y (slot -1; onto a stack of the same kind it joins the
    // stack), or into equipment slot `slot`.
    public virtual void Place(int x, int y, int slot)
    {
        // Precondition: the caller has already checked the spot with CheckAvailability. This path
        // does no bounds or overlap check of its own and writes the full footprint.
        if (draggedItem == 0) return;
        int iD = draggedItem;
        int index = ArrayFindItem(arrays.inventoryItems, iD);
        ItemInstance inst = (ItemInstance)arrays.inventoryItems[index];
        Item item = inst.item;
        GameObject obj = inst.@object;
        if (slot < 0)
        {
            // Dropping onto another item of a kind that stacks with it adds the charges to that
            // item, removes the dragged one, and ends the drag.
            if (grid[x, y] != 0 && grid[x, y] != iD)
            {
                ItemInstance target = (ItemInstance)arrays.inventoryItems[ArrayFindItem(arrays.inventoryItems, grid[x, y])];
                if (GetItemsAreStackable(item, target.item))
                {
                    target.item.charges += item.charges;
                    RemoveItem(iD);
                    draggedItem = 0;
                    draggedObject = null;
                    player.audio.PlayOneShot(itemDropSound);
                    FlushTexts(0);
                    FlushGridBacking(0);
                    UpdateHotkeyText(0, 0);
                    return;
                }
            }
            // z -1 marks the item as lying in the bag again.
            inst.position = new Vector3(x, y, -1);
            for (int i = 0; i < item.inventoryDimensions.x; i++)
            {
                for (int j = 0; j < item.inventoryDimensions.y; j++)
                {
                    grid[x + i, y + j] = iD;
                    squares[x + i].y[y + j].renderer.enabled = true;
                    squares[x + i].y[y + j].renderer.material.mainTexture = texOccupied;
                }
            }
            if (obj)
            {
                obj.transform.parent = inventoryItemObjects.transform;
                obj.transform.rotation = squares[x].y[y].transform.rotation;
                obj.transform.position = squares[x].y[y].transform.position;
                Vector3 offset = Vector3.zero;
                offset.y -= squareSize.y * (item.inventoryDimensions.y - 1) / 2;
                offset.x -= squareSize.x * (item.inventoryDimensions.x - 1) / 2;
                // Bag scaling is rebuilt from scratch. Free-crafted items take the
                // GetFCYDisplacement and GetFCScaling values, and plain items are scaled by
                // height, or by width for type 13, as AddItem does when scaleToMatchY is true.
                if (item.freeCrafted)
                {
                    Vector3 fcPosition = obj.transform.localPosition;
                    fcPosition.y += GetFCYDisplacement(item.type);
                    obj.transform.localPosition = fcPosition;
                    obj.transform.localScale = GetFCScaling(item.type);
                }
                else
                {
                    Vector3 spriteSize = arrays.inventoryItemPrefabs[item.type].transform.Find("sprite").renderer.bounds.size;
                    float spriteScaler = item.inventoryDimensions.y * squareSize.y / spriteSize.y;
                    if (item.type == 13) spriteScaler = item.inventoryDimensions.x * squareSize.x / spriteSize.x;
                    obj.transform.localScale = arrays.inventoryItemPrefabs[item.type].transform.localScale * spriteScaler;
                }
                obj.transform.Translate(offset);
                Vector3 localPosition = obj.transform.localPosition;
                localPosition.z -= itemZLocation;
                obj.transform.localPosition = localPosition;
            }
            // Draws the same tier frame that AddItem draws.
            if (item.tier >= 2)
            {
                int qualityBoxPrefabIndex = (int)(item.inventoryDimensions.x * item.inventoryDimensions.y);
                GameObject qualityBox = (GameObject)Instantiate(qualityBoxPrefabs[qualityBoxPrefabIndex - 1], squares[x].y[y].transform.position, squares[x].y[y].transform.rotation);
                qualityBox.transform.parent = squares[x].y[y].transform;
                qualityBox.transform.Find("s").gameObject.renderer.material.SetColor("_Color", qualityColors[item.tier - 2]);
            }
        }
        else
        {
            // The slot takes the ID and the instance gets position (0, 0, slot). Nothing here
            // checks that the item type suits the slot.
            equipmentSlots[slot] = iD;
            inst.position = new Vector3(0, 0, slot);
            if (obj)
            {
                obj.transform.position = equipmentSlotsObjects[slot].transform.position;
                obj.transform.Translate(0, 0, itemZLocation);
                if (!item.freeCrafted)
                {
                    Vector3 itemSize = obj.transform.Find("sprite").renderer.bounds.size;
                    // Scales the sprite so its height matches the slot collider while keeping its
                    // width-to-height ratio. Example: scale (2,1), a 4-unit sprite and a 2-unit
                    // slot give modifier 0.5, so the scale becomes (1, 0.5).
                    float originalProportion = obj.transform.localScale.x / obj.transform.localScale.y;
                    float modifier = slotSizes[slot].y / itemSize.y;
                    Vector3 scale = obj.transform.localScale;
                    scale.y = scale.y * modifier;
                    scale.x = scale.y * originalProportion;
                    obj.transform.localScale = scale;
                }
            }
        }
        draggedItem = 0;
        draggedObject = null;
        player.audio.PlayOneShot(itemDropSound);
        FlushTexts(0);
    }

    // The dragged item goes onto bag square x, y and the one item that lay there is taken up instead.
    public virtual void Swap(int x, int y, int slot)
    {
        // The other item has to be picked up first so its squares are freed before Place writes
        // the dragged item's footprint. StartDragging leaves the other item dragged, so SetDragged
        // switches back to the one being placed.
        int placing = draggedItem;
        int other = grid[(int)squareOfOccupyingItem.x, (int)squareOfOccupyingItem.y];
        StartDragging(other);
        SetDragged(placing);
        // When Place returns, the item that was under it becomes the dragged one. dragOrigin now
        // holds that item's old position, since StartDragging replaced it, so PlaceBackInBag would
        // return it there.
        Place(x, y, slot);
        // The other item is on the mouse from here on.
        SetDragged(other);
    }

    // The dragged item goes back where it was taken from, or else into the first free place of the bag,
    // or else (the bag is full) onto the floor.
    public virtual void PlaceBackInBag()
    {
        if (draggedItem == 0) return;
        int iD = draggedItem;
        ItemInstance inst = (ItemInstance)arrays.inventoryItems[ArrayFindItem(arrays.inventoryItems, iD)];
        int dimX = (int)inst.item.inventoryDimensions.x;
        int dimY = (int)inst.item.inventoryDimensions.y;
        // The drag's origin is used only when it was a bag square that is still clear. An item
        // taken from an equipment slot never goes back to its slot here.
        if (dragOrigin.z == -1 && IsGridHereActuallyClear((int)dragOrigin.x, (int)dragOrigin.y, dimX, dimY))
        {
            Place((int)dragOrigin.x, (int)dragOrigin.y, -1);
            return;
        }
        Vector2 pos = FindFittingPosInBag(dimX, dimY);
        // The square from FindFittingPosInBag is checked again before Place, because Place does no
        // checking of its own.
        if (pos.x >= 0 && pos.y >= 0 && IsGridHereActuallyClear((int)pos.x, (int)pos.y, dimX, dimY))
        {
            Place((int)pos.x, (int)pos.y, -1);
            return;
        }
        InventoryIsFull();
        // A copy of the Item goes to the floor before RemoveItem destroys the bag object and the
        // instance.
        DropItem(inst.item.Clone());
        RemoveItem(iD);
        draggedItem = 0;
    }

    // Takes an item out of the inventory (wherever it is) and gives it back.
    public virtual Item RemoveItem(int iD)
    {
        int index = ArrayFindItem(arrays.inventoryItems, iD);
        // An unknown ID gives null and changes nothing.
        if (index < 0 || ((ItemInstance)arrays.inventoryItems[index]).iD != iD) return null;
        ItemInstance inst = (ItemInstance)arrays.inventoryItems[index];
        ClearItemSlot(iD, false);
        if (draggedItem == iD)
        {
            draggedItem = 0;
            draggedObject = null;
        }
        if (inst.position.z == -1)
        {
            // Destroying the first square's children removes the item's quality frame.
            foreach (Transform child in squares[(int)inst.position.x].y[(int)inst.position.y].transform) Destroy(child.gameObject);
        }
        if (inst.@object) Destroy(inst.@object);
        arrays.inventoryItems.RemoveAt(index);
        FlushTexts(0);
        FlushGridBacking(0);
        return inst.item;
    }

    // Takes an item out of the shop and gives it back.
    public virtual Item RemoveItemFromShop(int iD)
    {
        // Reads the static WorldFunctions.activeFloor.shopItems, the same list AddItem fills when
        // toShop is true.
        UnityScript.Lang.Array shopItems = WorldFunctions.activeFloor.shopItems;
        int index = ArrayFindItem(shopItems, iD);
        if (index < 0 || ((ItemInstance)shopItems[index]).iD != iD) return null;
        ItemInstance inst = (ItemInstance)shopItems[index];
        ClearItemSlot(iD, true);
        if (inst.@object) Destroy(inst.@object);
        shopItems.RemoveAt(index);
        return inst.item;
    }

    // Takes an item out of the floor's world items, with its object.
    public virtual void RemoveWorldItem(int index)
    {
        // Works by list index, not by ID.
        ItemInstance inst = (ItemInstance)WorldFunctions.activeFloor.worldItems[index];
        if (inst.@object) Destroy(inst.@object);
        WorldFunctions.activeFloor.worldItems.RemoveAt(index);
    }

    // Drops an item on the floor in front of the player.
    public virtual void DropItem(Item item)
    {
        // The floor copy gets a new ID from itemFunctions.Create and an object from Spawn at the
        // player's position. The impulse is added only when Spawn returned an object with a
        // Rigidbody.
        int iD = itemFunctions.Create(item);
        GameObject dropped = itemFunctions.Spawn(player.transform.position, iD);
        if (dropped && dropped.rigidbody) dropped.rigidbody.AddForce(player.transform.forward * itemTossSpeed, ForceMode.Impulse);
        player.audio.PlayOneShot(itemDropSound);
    }

    // An item thrown into the item hatch stays with the character: it waits in the start chest of the next game.
    public virtual void TossIntoItemHatch(int index)
    {
        ItemInstance inst = (ItemInstance)arrays.inventoryItems[index];
        // Positions 0 to 10 are equipment slots. Their stats are taken off the character first.
        // Slot 3 also clears the melee weapon state and sends "Sheathe" to the arm, and slot 6
        // sends "HolsterWand".
        if (inst.position.z >= 0 && inst.position.z <= 10)
        {
            characterData.SubtractItemData(inst.item);
            characterData.UpdateCharsheet();
            if (inst.position.z == 3)
            {
                meleeWeaponSlotType = -10;
                equippedWeaponItem = null;
                armMove.SendMessage("Sheathe");
            }
            else if (inst.position.z == 6) armMove.SendMessage("HolsterWand");
        }
        ClearItemSlot(inst.iD, false);
        if (draggedItem == inst.iD)
        {
            draggedItem = 0;
            draggedObject = null;
        }
        if (inst.position.z == -1)
        {
            foreach (Transform child in squares[(int)inst.position.x].y[(int)inst.position.y].transform) Destroy(child.gameObject);
        }
        if (inst.@object) Destroy(inst.@object);
        // The instance stays in inventoryItems, and tossedInItemHatchPos marks it as being in the
        // hatch.
        inst.@object = null;
        inst.position = new Vector3(0, 0, tossedInItemHatchPos);
        if (itemHatchParticles) itemHatchParticles.Play();
        CheckHotkeysAndClearIfTossed(inst.item);
        UpdateHotkeyText(0, 0);
        FlushTexts(0);
        FlushGridBacking(0);
    }

    // After the equipment changed: the bag's items whose requirements the character no longer meets are
    // tinted red, the others shown plain.
    public virtual System.Collections.IEnumerator ScanForRequirements()
    {
        // Waits until the end of the current frame, so the scan sees the equipment as it stands
        // after this frame's changes.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < arrays.inventoryItems.length; i++)
        {
            ItemInstance inst = (ItemInstance)arrays.inventoryItems[i];
            if (inst.position.z != -1 || !inst.@object) continue;
            // Each bag item is compared with what is now equipped for its type via
            // GetEquippedItem. Every child renderer gets white when the requirements are met and
            // red when they are not.
            Color tint = characterData.MeetsRequirements(inst.item, GetEquippedItem(inst.item.type)) ? Color.white : Color.red;
            foreach (Renderer r in inst.@object.GetComponentsInChildren<Renderer>()) r.material.color = tint;
        }
    }

    // The equipment on the player's arms: the weapon (or the parts of a free-crafted one) and the wand in
    // hand, the chest armour's sleeves and the gloves.
    public virtual void UpdateCharacterImage()
    {
        // Relies on SetMeleeWeaponSlotType having run, because the in-hand sprite is chosen from
        // meleeWeaponSlotType: 1 shortsword, 2 axe, 3 mace, 16 longsword. A free-crafted weapon
        // hides all four and is built from parts instead.
        Item weapon = equippedWeaponItem;
        bool crafted = weapon != null && weapon.freeCrafted;
        spriteInHandShortsword.SetActive(meleeWeaponSlotType == 1 && !crafted);
        spriteInHandAxe.SetActive(meleeWeaponSlotType == 2 && !crafted);
        spriteInHandMace.SetActive(meleeWeaponSlotType == 3 && !crafted);
        spriteInHandLongsword.SetActive(meleeWeaponSlotType == 16 && !crafted);
        // textures[0] is the texture that AddItem puts on the bag sprite.
        if (weapon != null && !crafted && weapon.textures.Length > 0)
        {
            GameObject inHand = null;
            if (meleeWeaponSlotType == 1) inHand = spriteInHandShortsword;
            else if (meleeWeaponSlotType == 2) inHand = spriteInHandAxe;
            else if (meleeWeaponSlotType == 3) inHand = spriteInHandMace;
            else if (meleeWeaponSlotType == 16) inHand = spriteInHandLongsword;
            if (inHand) inHand.renderer.material.mainTexture = weapon.textures[0];
        }
        // Parts from the previous weapon are destroyed before new ones are built, so they do not
        // pile up under componentHolder.
        DestroyInHandComponents();
        if (crafted)
        {
            for (int i = 0; i < weapon.craftingMap.Length; i++)
            {
                CraftingMapItem part = weapon.craftingMap[i];
                GameObject prototype = null;
                // Part types 11, 20, 24, 23 and 22 map to their in-hand sprites, and any other
                // type is skipped. Unlike AddItem, x is not negated here. Each part sits
                // inHandPartSpacing further along negative z than the one before.
                if (part.type == 11) prototype = inHandSpriteLongblade;
                else if (part.type == 20) prototype = inHandSpriteShortblade;
                else if (part.type == 24) prototype = inHandSpriteShaft;
                else if (part.type == 23) prototype = inHandSpriteMaceHead;
                else if (part.type == 22) prototype = inHandSpriteAxeHead;
                else continue;
                GameObject piece = (GameObject)Instantiate(prototype, componentHolder.transform.position, componentHolder.transform.rotation);
                piece.transform.parent = componentHolder.transform;
                piece.transform.localPosition = new Vector3(part.position.x, part.position.y, i * -inHandPartSpacing);
                Vector3 angles = piece.transform.localEulerAngles;
                angles.z = part.rotation;
                piece.transform.localEulerAngles = angles;
                piece.SetActive(true);
                if (part.item.textures.Length > 0) piece.renderer.material.mainTexture = part.item.textures[0];
            }
        }
        // Slot 6 drives the wand sprite. Chest armour in slot 2 uses textures[1] for the upper arm
        // and textures[2] for the forearm, and gloves in slot 10 use them for the forearm and
        // palm. Each sprite is shown only when its texture exists.
        Item wand = GetEquippedItemBySlot(6);
        spriteInHandWand.SetActive(wand != null);
        if (wand != null && wand.textures.Length > 0) spriteInHandWand.renderer.material.mainTexture = wand.textures[0];
        Item chest = GetEquippedItemBySlot(2);
        spriteUprArmChest.SetActive(chest != null && chest.textures.Length > 1);
        spriteForearmChest.SetActive(chest != null && chest.textures.Length > 2);
        if (chest != null && chest.textures.Length > 1) spriteUprArmChest.renderer.material.mainTexture = chest.textures[1];
        if (chest != null && chest.textures.Length > 2) spriteForearmChest.renderer.material.mainTexture = chest.textures[2];
        Item gloves = GetEquippedItemBySlot(10);
        spriteForearmHands.SetActive(gloves != null && gloves.textures.Length > 1);
        spriteHandPalmsideHands.SetActive(gloves != null && gloves.textures.Length > 2);
        if (gloves != null && gloves.textures.Length > 1) spriteForearmHands.renderer.material.mainTexture = gloves.textures[1];
        if (gloves != null && gloves.textures.Length > 2) spriteHandPalmsideHands.renderer.material.mainTexture = gloves.textures[2];
    }
}
