/*
 * Shows a tooltip scroll for a hovered item or for short help text, then keeps it on screen next
 * to the mouse or at a fixed anchor. JustString and MainItem are the two ways to fill it. Both
 * choose a backing and text styling through SetBackingType, write text into the text1, text2,
 * textReq, text3 and cloned text4 blocks stacked top to bottom, measure the total height, and call
 * UnrollScroll to stretch the backing to fit. EnableScrolls must run for anything to show, and
 * DisableScrolls removes the per-item clones and restores the positions saved in Start. Each
 * LateUpdate moves the whole assembly while scrollsShowing is set.
 */
using System;
using UnityEngine;

[Serializable]
public partial class PopUpScroll : MonoBehaviour
{
    public GameObject enchFXPrefabSingleLine;
    public GameObject scroll;
    public GameObject mainScroll;
    public GameObject mainTopActual;
    public GameObject mainBottom;
    public GameObject mainSegment;
    public GameObject mainSegments;
    public Camera uberHUDCam;
    public GameObject shop;
    public SkillArrays skillArrays;
    /// <summary>
    /// Static, so the saved positions and the showing flag are shared by every PopUpScroll instance
    /// and are written by whichever instance runs Start last.
    /// </summary>
    public static Vector3 bottomSavedPosition;
    public static Vector3 text2SavedPosition;
    public static Vector3 text3SavedPosition;
    public static Vector3 text4SavedPosition;
    public static Vector3 textReqSavedPosition;
    public static UnityScript.Lang.Array extraSegments;
    public static bool scrollsShowing;
    /// <summary>
    /// Vertical step in viewport units. MainItem uses it to push the first skill line down when no
    /// modifier block precedes it, and to lift that line by a quarter step when icons are shown.
    /// </summary>
    public float lineOffset = 0.032f;
    public float skillIconOffsetForLines = 6.2f;
    public float segmentsPerLine = 0.6f;
    public GameObject text1;
    public GameObject text2;
    public GameObject text3;
    public GameObject text4;
    public GameObject textReq;
    public GameObject skillIconPrefab;
    public UnityScript.Lang.Array skillIcons;
    public Transform skillIconsParent;
    public Material commonText;
    public Material uncommonText;
    public Material rareText;
    public Material epicText;
    public Material legendaryText;
    public Material freeCraftedText;
    public Material whitishText;
    public int lineCharLimitHandwriting = 27;
    public int lineCharLimitHandwritingSkill = 12;
    public int lineCharLimitFrakturSkill = 12;
    public Material commonTextFraktur;
    public Material uncommonTextFraktur;
    public Material rareTextFraktur;
    public Material epicTextFraktur;
    public Material legendaryTextFraktur;
    public Material whitishTextFraktur;
    public Font fontHandwriting;
    public Font fontFraktur;
    public Texture2D texTopNormal;
    public Texture2D texSegmentNormal;
    public Texture2D texBottomNormal;
    public Texture2D texTopBlue;
    public Texture2D texSegmentBlue;
    public Texture2D texBottomBlue;
    public int lineCharLimitFraktur = 27;
    private Texture2D texCurrentTop;
    private Texture2D texCurrentSegment;
    private Texture2D texCurrentBottom;
    private Material matCurrentCommon;
    private Material matCurrentUncommon;
    private Material matCurrentRare;
    private Material matCurrentEpic;
    private Material matCurrentLegendary;
    private Material matCurrentWhitish;
    /// <summary>
    /// Wrap width that ParseString reads. SetBackingType and SetLineCharLimit overwrite it, so its
    /// value depends on which of them ran last.
    /// </summary>
    private int currentLineCharLimit = 27;
    private Font currentFont;
    public GameObject globalFunctions;
    private CharacterData characterData;
    private Inventory inventory;
    private ItemFunctions itemFunctions;
    private GlobalGameControls globalGameControls;
    /// <summary>
    /// Output of ParseString: the number of lines the last wrapped string produced, at least 1.
    /// </summary>
    private int currentParsedStringLines;
    /// <summary>
    /// Index into the skill lines whose text4 clone gets the legendary material. -1 means none, and
    /// MainItem resets it to -1 on each call.
    /// </summary>
    private int skillStringIndexHasEpicText;
    /// <summary>
    /// One-shot effect markers. They are set by SetUpEnchFXForMo or SetUpEnchFXForSkill before
    /// MainItem, read while it builds lines, and reset to -1 at its end.
    /// </summary>
    private int currentFXMoAtt = -1;
    private Vector2 currentFXSkill = new Vector2(-1, -1);
    private int currentFXSkillIndex = -1;
    /// <summary>
    /// Running count of visual lines in the skill or price block, including the blank line that
    /// each AddSkillString leaves after its entry.
    /// </summary>
    private int text4lines;
    private UnityScript.Lang.Array skillIconOffsets;
    /// <summary>
    /// Clones of text4, one per skill or price line. They are destroyed at the start of JustString
    /// and MainItem and in DisableScrolls.
    /// </summary>
    private GameObject[] text4s;
    private int satan;
    public float lineOffsetForArrows = 0.5f;
    public GameObject[] arrowPrefabs;
    private float currentContentScreenHeight;
    private float currentContentWorldHeight;
    /// <summary>
    /// World-space nudges that UnrollScroll adds after placing the middle and bottom pieces against
    /// the text.
    /// </summary>
    private float middleYCorrection = -1.65995f;
    private float bottomYCorrection = -4.52f;
    public GameObject currentMiddle;
    public GameObject currentTop;
    public GameObject currentBottom;
    public GameObject[] middles;
    public GameObject[] tops;
    public GameObject[] bottoms;
    public float middleInitPosY = -12.81416f;
    public GameObject mainSegmentScroll;
    private float currentScrollSizeY;
    private bool leftSide;
    public static bool attachedToMouse;
    private Vector2 distanceFromMouse;
    private Vector2 text1DistanceFromMouse;
    private Vector2 text2DistanceFromMouse;
    private Vector2 origDFM;
    private Vector2 origT1DFM;
    private Vector3 draggedPosition;
    private Vector3 text1DraggedPosition;
    private Vector3 text2DraggedPosition;
    private bool attachedInPreviousFrame;
    private Vector3 originalPosition;
    private Vector3 textParentSavedPosition;
    private Vector3 worldMouse;
    private float leftSideDisplacement = 0.21f;
    private float lSDActual;
    public GameObject mouseWheelhintGO;
    private Vector3 mWHintPosAux;
    private Vector2 screenMouse;
    private float viewportYDisplacementExtra = 0.05f;
    /// <summary>
    /// Mouse-wheel offset in screen pixels for content taller than the screen. LateUpdate keeps it
    /// between Screen.height minus the content height and 0, and ResetScrollScrollStuff sets it
    /// back to 0.
    /// </summary>
    private float currentMWScrollHeight;
    private float mWScrollSpeed = 200;
    /// <summary>
    /// Pixel offset added to the screen-centre anchor while the scroll is detached from the mouse.
    /// SetScrollPosForCharCreation sets it and ResetScrollPosForCharCreation zeroes it.
    /// </summary>
    private Vector2 plusForCharCreation = Vector2.zero;

    public static float segmentOffset = 10;
    public static float skillIconOffset = 12;
    public static int lineCharLimit = 27;

    public virtual void SetSkillArrays(SkillArrays sA)
    {
        skillArrays = sA;
    }

    /// <summary>
    /// Caches sibling components from globalFunctions. Every later method assumes these lookups
    /// found their components.
    /// </summary>
    public virtual void Awake()
    {
        globalGameControls = (GlobalGameControls)globalFunctions.GetComponent(typeof(GlobalGameControls));
        characterData = (CharacterData)globalFunctions.GetComponent(typeof(CharacterData));
        inventory = (Inventory)globalFunctions.GetComponent(typeof(Inventory));
        itemFunctions = (ItemFunctions)globalFunctions.GetComponent(typeof(ItemFunctions));
    }

    /// <summary>
    /// Chooses the wrap width from two flags: free-crafted items use the handwriting limits and all
    /// other items use the Fraktur limits, with separate values for skill lines. itemType does not
    /// affect the result.
    /// </summary>
    public virtual void SetLineCharLimit(bool forSkill, int itemType, bool freeCrafted)
    {
        if (forSkill)
        {
            if (freeCrafted) currentLineCharLimit = lineCharLimitHandwritingSkill;
            else currentLineCharLimit = lineCharLimitFrakturSkill;
        }
        else
        {
            if (freeCrafted) currentLineCharLimit = lineCharLimitHandwriting;
            else currentLineCharLimit = lineCharLimitFraktur;
        }
    }

    /// <summary>
    /// Types 11–15, 20 and 22–24 are the ones that MainItem labels "Component: …". They use backing
    /// index 0 whatever their tier. Every other item uses its tier as the index into the middles,
    /// tops and bottoms arrays, so the tier must be a valid index there. For text styling,
    /// free-crafted takes precedence over component. The only difference for components is that
    /// their "common" material is the whitish Fraktur one.
    /// </summary>
    public virtual void SetBackingType(int itemType, bool freeCrafted, int itemTier)
    {
        bool isComponent = false;
        switch (itemType)
        {
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 20:
            case 22:
            case 23:
            case 24:
                isComponent = true;
                break;
        }
        SetScroll(itemTier, isComponent);
        if (freeCrafted)
        {
            matCurrentCommon = commonText;
            matCurrentWhitish = whitishText;
            matCurrentUncommon = uncommonText;
            matCurrentRare = rareText;
            matCurrentEpic = epicText;
            matCurrentLegendary = legendaryText;
            currentLineCharLimit = lineCharLimitHandwriting;
            currentFont = fontHandwriting;
        }
        else if (isComponent)
        {
            matCurrentCommon = whitishTextFraktur;
            matCurrentWhitish = whitishTextFraktur;
            matCurrentUncommon = uncommonTextFraktur;
            matCurrentRare = rareTextFraktur;
            matCurrentEpic = epicTextFraktur;
            matCurrentLegendary = legendaryTextFraktur;
            currentLineCharLimit = lineCharLimitFraktur;
            currentFont = fontFraktur;
        }
        else
        {
            matCurrentCommon = commonTextFraktur;
            matCurrentWhitish = whitishTextFraktur;
            matCurrentUncommon = uncommonTextFraktur;
            matCurrentRare = rareTextFraktur;
            matCurrentEpic = epicTextFraktur;
            matCurrentLegendary = legendaryTextFraktur;
            currentLineCharLimit = lineCharLimitFraktur;
            currentFont = fontFraktur;
        }
    }

    /// <summary>
    /// Builds a single help string for a stat or menu popup and passes it to JustString. A
    /// PopUpType without a case falls through with an empty string, which still produces a one-line
    /// empty scroll.
    /// </summary>
    public virtual void SimpleText(PopUpType type)
    {
        string text = "";
        float critChance;
        switch (type)
        {
            case PopUpType.hp:
                text = "HP: " + characterData.activeCharacter.hP.ToString("0.##") + " / " + characterData.GetMaxHP().ToString("0.##");
                break;
            case PopUpType.mp:
                text = "MP: " + characterData.activeCharacter.mP.ToString("0.##") + " / " + characterData.GetMaxMP().ToString("0.##");
                break;
            case PopUpType.str:
                text = "Increases melee damage, knockback and max HP";
                break;
            case PopUpType.dex:
                text = "Increases overall crit chance, crit damage bonus, and armor effectiveness.";
                break;
            case PopUpType.@int:
                text = "Increases ranged damage and max MP. Also influences item pricing at the vendor.";
                break;
            case PopUpType.melee:
                // Crit chance adds the melee, base and dex-derived chances as fractions and shows
                // them as percentages. For example, a total of 0.125 formats as "12.5% chance to
                // crit" with "0.##".
                critChance = characterData.activeCharacter.meleeCritChance + characterData.activeCharacter.baseCritChance + characterData.DexToCrit(characterData.activeCharacter.baseDex + characterData.activeCharacter.dex);
                // In simple-attack mode the speed multiplier is shown as a bonus over 1. For
                // example, a multiplier of 1.25 becomes "Speed Bonus: 25%".
                if (globalGameControls.simpleAttacks)
                    text = "Speed Bonus: " + ((characterData.GetSSSpeedMulti() - 1) * 100).ToString("0.##") + "%, " + (critChance * 100).ToString("0.##") + "% chance to crit" + ", " + characterData.GetKnockback().ToString("0.#") + " knockback";
                else
                    text = (critChance * 100).ToString("0.##") + "% chance to crit" + ", " + characterData.GetKnockback().ToString("0.#") + " knockback";
                break;
            case PopUpType.ranged:
                critChance = characterData.activeCharacter.rangedCritChance + characterData.activeCharacter.baseCritChance + characterData.DexToCrit(characterData.activeCharacter.baseDex + characterData.activeCharacter.dex);
                text = (critChance * 100).ToString("0.##") + "% chance to crit" + ", Knockback: " + characterData.GetRangedDmg().knockback.ToString("0.#");
                break;
            case PopUpType.xp:
                text = "XP: " + characterData.activeCharacter.xP + " / " + characterData.GetXPThreshold();
                break;
            case PopUpType.loadSlotV:
                text = "Load this character.";
                break;
            case PopUpType.loadSlotMMN:
                text = "Savegame version out of date: Loading this character will generate a new current dungeon floor. Stats and inventory will remain intact.";
                break;
            case PopUpType.loadSlotIV:
                text = "Incompatible version. Can't load this.";
                break;
            case PopUpType.delSlot:
                text = "Delete this character.";
                break;
            case PopUpType.pDInfo:
                text = "When you die in this mode you die IRL. Also, your character will be deleted.";
                break;
            case PopUpType.eZInfo:
                text = "Weakens enemies, disables achievements and character unlocks.";
                break;
        }
        JustString(text);
    }

    /// <summary>
    /// Fills only text1 with the wrapped text, clears the other blocks and hides the req and skill
    /// blocks. It then measures the text1 rectangle in pixels and world units and unrolls the
    /// backing to that height.
    /// </summary>
    public virtual void JustString(string text)
    {
        // ParseString runs before SetBackingType here, so the wrap uses whatever
        // currentLineCharLimit is left from the previous call (27 before any call).
        string parsed = ParseString(text);
        for (int i = 0; i < text4s.Length; i++) Destroy(text4s[i]);
        GUIText guiText1 = text1.GetComponent<GUIText>();
        text3.GetComponent<GUIText>().text = "";
        text4.SetActive(false);
        textReq.SetActive(false);
        // Uses item type 0, not free-crafted and tier 1: a non-component Fraktur style on backing
        // index 1.
        SetBackingType(0, false, 1);
        guiText1.material = matCurrentCommon;
        guiText1.text = parsed;
        text2.GetComponent<GUIText>().text = "";
        guiText1.font = currentFont;
        // The pixel height feeds LateUpdate's on-screen clamp and its mouse-wheel range. The world
        // height feeds UnrollScroll.
        currentContentScreenHeight = Mathf.Abs(guiText1.GetScreenRect().max.y - guiText1.GetScreenRect().min.y);
        currentContentWorldHeight = Mathf.Abs(uberHUDCam.ScreenToWorldPoint(guiText1.GetScreenRect().max).y - uberHUDCam.ScreenToWorldPoint(guiText1.GetScreenRect().min).y);
        UnrollScroll();
    }

    // Breaks the text into lines of at most currentLineCharLimit characters, at spaces where it can;
    // currentParsedStringLines is then the number of lines.
    public virtual string ParseString(string text)
    {
        // Worked example with a limit of 5 and "ab cdefghijk l": "ab" starts a line. "cdefghijk"
        // is too long, so "ab" is flushed, "cdefg" is cut off as its own line, and "hijk" is kept.
        // "l" does not fit after "hijk" (4+1+1 > 5). The result is "ab\ncdefg\nhijk\nl" with 4
        // lines. Empty or null text returns "" with a count of 1.
        if (text == null) text = "";
        string result = "";
        string line = "";
        currentParsedStringLines = 1;
        string[] words = text.Split(' ');
        for (int i = 0; i < words.Length; i++)
        {
            string word = words[i];
            // Chops over-long words into full-width pieces, each on its own line. Any partly
            // filled line is flushed first so a piece never shares a line.
            while (word.Length > currentLineCharLimit)
            {
                if (line.Length > 0)
                {
                    result += line + "\n";
                    currentParsedStringLines++;
                    line = "";
                }
                result += word.Substring(0, currentLineCharLimit) + "\n";
                currentParsedStringLines++;
                word = word.Substring(currentLineCharLimit);
            }
            if (line.Length == 0) line = word;
            else if (line.Length + 1 + word.Length <= currentLineCharLimit) line += " " + word;
            else
            {
                result += line + "\n";
                currentParsedStringLines++;
                line = word;
            }
        }
        // The last line is appended without a trailing newline, so the line count equals the
        // number of newlines plus one.
        return result + line;
    }

    /// <summary>
    /// Stretches the current middle piece to span the measured content and moves the bottom piece
    /// to the content's lower edge. Both are measured from the top of text1's screen rectangle
    /// converted to world space. currentContentWorldHeight must be set before the call.
    /// </summary>
    public virtual void UnrollScroll()
    {
        GUIText guiText1 = text1.GetComponent<GUIText>();
        // Puts the middle piece's centre half the content height below the top of text1, then
        // applies middleYCorrection as a second step.
        float middleY = uberHUDCam.ScreenToWorldPoint(guiText1.GetScreenRect().max).y - currentContentWorldHeight / 2;
        Vector3 middlePosition = currentMiddle.transform.position;
        middlePosition.y = middleY;
        currentMiddle.transform.position = middlePosition;
        middlePosition = currentMiddle.transform.position;
        middlePosition.y = currentMiddle.transform.position.y + middleYCorrection;
        currentMiddle.transform.position = middlePosition;

        Renderer middleRenderer = currentMiddle.GetComponent<Renderer>();
        Vector3 middleScale = currentMiddle.transform.localScale;
        // Rescales so the rendered height equals the content height. For example, a scale of 2
        // that renders 4 units tall, with 10 units of content, becomes 2/4*10 = 5. A zero bounds
        // height would make this divide by zero.
        middleScale.y = currentMiddle.transform.localScale.y / middleRenderer.bounds.size.y * currentContentWorldHeight;
        currentMiddle.transform.localScale = middleScale;

        Vector2 textureScale = middleRenderer.material.mainTextureScale;
        // Tiles the texture vertically by the height-to-width scale ratio so the texture repeats
        // instead of stretching. For example, a scale of 5 by 2 gives 2.5 repeats.
        textureScale.y = currentMiddle.transform.localScale.y / currentMiddle.transform.localScale.x;
        middleRenderer.material.mainTextureScale = textureScale;

        Vector3 bottomPosition = currentBottom.transform.position;
        bottomPosition.y = uberHUDCam.ScreenToWorldPoint(guiText1.GetScreenRect().max).y - currentContentWorldHeight + bottomYCorrection;
        currentBottom.transform.position = bottomPosition;
    }

    /// <summary>
    /// Maps a count from 2 to 65 onto an 8-by-8 grid of texture offsets. Counts 2–9 fill the top
    /// row (y 0.875) and each further 8 drop one row. For example, 10 gives index 8, so x 0 and y
    /// 1-0.125*ceil(9/8) = 0.75. 65 gives x 0.875 and y 0 after the clamp.
    /// </summary>
    public virtual Vector2 NumberToTexUV(int number)
    {
        Vector2 uv = default(Vector2);
        float index = number - 2;
        uv.x = 0.125f * Mathf.RoundToInt(index % 8);
        uv.y = Mathf.Clamp(1 - 0.125f * Mathf.CeilToInt((number - 1) / 8f), 0f, 0.875f);
        return uv;
    }

    /// <summary>
    /// Spawns one icon per skill line, textured from the skill's iconTextures[1]. Icons and skill
    /// lines are added in pairs, so skillIcons[t] sits beside text4s[t] in MainItem.
    /// </summary>
    public virtual void AddSkillIcon(int tree, int skill, int number)
    {
        skillIcons.Push((GameObject)Instantiate(skillIconPrefab, skillIconsParent.position, Quaternion.Euler(0, 180, 0)));
        GameObject icon = (GameObject)skillIcons[skillIcons.length - 1];
        icon.transform.parent = skillIconsParent;
        icon.GetComponent<Renderer>().material.mainTexture = skillArrays.trees[tree].skills[skill].iconTextures[1];
        // Numbers of 2 or more set the UV offset of every child overlay. Lower numbers destroy the
        // overlays so no count is drawn.
        if (number >= 2)
        {
            Vector2 uv = NumberToTexUV(Mathf.Clamp(number, 2, 65));
            foreach (Transform child in icon.transform)
            {
                Material childMaterial = child.gameObject.GetComponent<Renderer>().material;
                Vector2 offset = childMaterial.mainTextureOffset;
                offset.x = uv.x;
                offset.y = uv.y;
                childMaterial.mainTextureOffset = offset;
            }
        }
        else
        {
            foreach (Transform child in icon.transform)
            {
                Destroy(child.gameObject);
            }
        }
        // Remembers which icon matches the skill marked by SetUpEnchFXForSkill so MainItem can
        // place the effect next to it.
        if (currentFXSkill.x == tree && currentFXSkill.y == skill) currentFXSkillIndex = skillIcons.length - 1;
    }

    /// <summary>
    /// Wraps a skill line at the narrower skill width and then restores the normal item width. The
    /// pushed string ends with an extra newline, so a name that wraps to 2 lines adds 3 to
    /// text4lines.
    /// </summary>
    public virtual void AddSkillString(UnityScript.Lang.Array array, Item item, string @string)
    {
        skillIconOffsets.Push(text4lines * skillIconOffsetForLines);
        SetLineCharLimit(true, item.type, item.freeCrafted);
        array.Push(ParseString(@string) + "\n");
        text4lines += currentParsedStringLines + 1;
        SetLineCharLimit(false, item.type, item.freeCrafted);
    }

    public virtual void SetUpEnchFXForMo(MoAtt attEnum)
    {
        currentFXMoAtt = (int)attEnum;
    }

    public virtual void SetUpEnchFXForSkill(Vector2 s)
    {
        currentFXSkill = s;
    }

    /// <summary>
    /// The effect is parented under mainScroll, so it moves with the scroll.
    /// </summary>
    public virtual void DoEnchFXOnLinePos(Vector3 worldPos)
    {
        GameObject fx = (GameObject)Instantiate(enchFXPrefabSingleLine, worldPos, Quaternion.identity);
        fx.transform.parent = mainScroll.transform;
    }

    /// <summary>
    /// Builds the full item tooltip. Lines are gathered into separate lists: mainLines for type,
    /// damage, armour and flavour; modifierLines; requirementLines; and skillLines for skills plus
    /// price. Parallel arrow lists compare each line against the equipped item of the same type.
    /// The lists are then written to the GUIText blocks, the blocks are stacked, the content is
    /// measured, the backing is unrolled, and arrows and effects are placed.
    /// </summary>
    public virtual void MainItem(Item item)
    {
        if (skillIconOffsets != null) skillIconOffsets.Clear();
        skillIconOffsets = new UnityScript.Lang.Array();
        text4lines = 0;
        string requirementsText = "";
        string nameText = "";
        string mainText = "";
        string modifiersText = "";
        textReq.SetActive(true);
        skillStringIndexHasEpicText = -1;
        // sameOrNone is true when nothing of this type is equipped or the hovered item is the
        // equipped one. In either case no comparison arrows are drawn at the end.
        Item equipped = inventory.GetEquippedItem(item.type);
        bool sameOrNone = equipped == null || equipped == item;
        int t;
        // Destroys the previous item's text4 clones before the list is replaced.
        for (t = 0; t < text4s.Length; t++) Destroy(text4s[t]);
        if (skillIcons != null) skillIcons.Clear();
        skillIcons = new UnityScript.Lang.Array();
        SetBackingType(item.type, item.freeCrafted, item.tier);

        GUIText guiText1 = text1.GetComponent<GUIText>();
        GUIText guiText2 = text2.GetComponent<GUIText>();
        GUIText guiText3 = text3.GetComponent<GUIText>();
        GUIText guiText4 = text4.GetComponent<GUIText>();
        GUIText guiTextReq = textReq.GetComponent<GUIText>();
        guiText1.font = currentFont;
        guiText2.font = currentFont;
        guiText3.font = currentFont;
        guiText4.font = currentFont;
        guiTextReq.font = currentFont;

        nameText = item.name;
        nameText = ParseString(nameText);

        UnityScript.Lang.Array mainLines = new UnityScript.Lang.Array();
        UnityScript.Lang.Array modifierLines = new UnityScript.Lang.Array();
        UnityScript.Lang.Array skillLines = new UnityScript.Lang.Array();
        UnityScript.Lang.Array mainArrows = new UnityScript.Lang.Array();
        UnityScript.Lang.Array modifierArrows = new UnityScript.Lang.Array();
        UnityScript.Lang.Array requirementLines = new UnityScript.Lang.Array();

        string typeName = null;
        bool showsDamage = false;
        switch (item.type)
        {
            case 0: typeName = ""; break;
            case 1: typeName = "Shortsword"; showsDamage = true; break;
            case 2: typeName = "Axe"; showsDamage = true; break;
            case 3: typeName = "Mace"; showsDamage = true; break;
            case 4: typeName = "Wand"; showsDamage = true; break;
            case 5: typeName = "Ring"; break;
            case 6: typeName = "Amulet"; break;
            case 7: typeName = "Helmet"; break;
            case 8: typeName = "Shoulder Armor"; break;
            case 9: typeName = "Boots"; break;
            case 10: typeName = "Gloves"; break;
            case 11: typeName = "Component: Longblade"; showsDamage = true; break;
            case 12: typeName = "Component: Hilt"; break;
            case 13: typeName = "Component: Guard"; break;
            case 14: typeName = "Component: Gem"; showsDamage = true; break;
            case 15: typeName = "Component: Misc"; break;
            case 16: typeName = "Longsword"; showsDamage = true; break;
            case 17: typeName = "Chest Armor"; break;
            case 18: typeName = "Leg Armor"; break;
            case 19:
                // For type 19 the label depends on the first modifier's enum value: 20–23 give
                // "Throwable", 32–42 give "Enchantment", and anything else gives "Consumable".
                // This assumes the item has at least one modifier.
                if ((int)item.modifiers[0].attEnum >= 20 && (int)item.modifiers[0].attEnum <= 23) typeName = "Throwable";
                else if ((int)item.modifiers[0].attEnum >= 32 && (int)item.modifiers[0].attEnum <= 42) typeName = "Enchantment";
                else typeName = "Consumable";
                break;
            case 20: typeName = "Component: Shortblade"; showsDamage = true; break;
            case 21: typeName = "Money"; break;
            case 22: typeName = "Component: Axehead"; showsDamage = true; break;
            case 23: typeName = "Component: Macehead"; showsDamage = true; break;
            case 24: typeName = "Component: Shaft"; break;
            case 25: typeName = "Key"; break;
        }
        mainLines.Push(typeName);
        // Arrows are drawn at row t of their list, so each pushed line gets one arrow entry. The
        // value -5 means no arrow, -1 worse, 0 equal, and 1 better than the equipped item.
        mainArrows.Push(-5);

        if (showsDamage)
        {
            if (item.type == 4)
            {
                switch (item.damageType)
                {
                    case 0: mainLines.Push("Piercing Magic"); break;
                    case 1: mainLines.Push("Kinetic Magic"); break;
                    case 2: mainLines.Push("Arcane Magic"); break;
                    case 3: mainLines.Push("Fire Magic"); break;
                    case 4: mainLines.Push("Lightning Magic"); break;
                    case 5: mainLines.Push("Ice Magic"); break;
                }
                mainArrows.Push(-5);
                mainLines.Push("Mana Cost " + item.manaCost);
                if (!sameOrNone)
                {
                    // Lower mana cost counts as better, so an equipped cost above this item's
                    // gives 1.
                    if (equipped.manaCost > item.manaCost) mainArrows.Push(1);
                    else if (equipped.manaCost < item.manaCost) mainArrows.Push(-1);
                    else mainArrows.Push(0);
                }
            }
            if (item.type != 14)
            {
                mainLines.Push("Damage " + item.damageMin.ToString("#") + " - " + item.damageMax.ToString("#"));
                if (equipped != null)
                {
                    // Compares the midpoints of the damage ranges. For example, an equipped item
                    // at 4–8 averages 6 and this item at 5–9 averages 7, so it gets arrow 1.
                    float equippedAverage = (equipped.damageMin + equipped.damageMax) * 0.5f;
                    float itemAverage = (item.damageMin + item.damageMax) * 0.5f;
                    if (equippedAverage > itemAverage) mainArrows.Push(-1);
                    else if (equippedAverage < itemAverage) mainArrows.Push(1);
                    else mainArrows.Push(0);
                }
                if (item.type == 4)
                {
                    mainLines.Push("Rate of Fire " + item.speed.ToString("#.00") + "s");
                    if (equipped != null)
                    {
                        // For type 4 the speed is shown as seconds between shots, so a smaller
                        // value is better.
                        if (equipped.speed > item.speed) mainArrows.Push(1);
                        else if (equipped.speed < item.speed) mainArrows.Push(-1);
                        else mainArrows.Push(0);
                    }
                }
                else if (globalGameControls.simpleAttacks)
                {
                    mainLines.Push("Speed " + characterData.GetMeleeSpeedInWordForType(item.type));
                    // A first skill entry with tree 5 and skill 9 replaces the speed wording with
                    // "Sluggish".
                    if (item.skills != null && item.skills.length > 0 && ((Vector3)item.skills[0]).x == 5 && ((Vector3)item.skills[0]).y == 9)
                        mainLines[mainLines.length - 1] = "Speed Sluggish";
                    if (equipped != null) mainArrows.Push(characterData.GetMeleeTypeIsFaster(item.type, equipped.type));
                }
                else
                {
                    // In non-simple mode the speed is shown as maxStamina / speed in seconds. For
                    // example, 100 / 40 gives "2.50s".
                    mainLines.Push("Speed " + (globalGameControls.maxStamina / item.speed).ToString("#.00") + "s");
                    mainArrows.Push(-5);
                }
            }
        }

        bool hasFlamewalkingModifier = false;
        string sign = " +";
        string flavorText = null;
        float grenadeKnockback = 0;
        int fxLineIndex = -1;
        // Values are indexed by the MoAtt integer, so every enum value used must be below 50. An
        // attribute missing from the equipped item reads 0, so any positive value on the new item
        // gets arrow 1.
        float[] itemValues = new float[50];
        float[] equippedValues = new float[50];
        if (!sameOrNone)
        {
            for (t = 0; t < equipped.modifiers.Length; t++) equippedValues[(int)equipped.modifiers[t].attEnum] = equipped.modifiers[t].change;
        }
        for (t = 0; t < item.modifiers.Length; t++)
        {
            var modifier = item.modifiers[t];
            int attIndex = (int)modifier.attEnum;
            itemValues[attIndex] = modifier.change;
            // An arrow is pushed for every modifier up front. Branches that send the line
            // elsewhere or add nothing Pop it again so modifierArrows stays aligned with
            // modifierLines.
            if (modifier.attEnum == MoAtt.FlavorText) modifierArrows.Push(-5);
            else if (itemValues[attIndex] > equippedValues[attIndex]) modifierArrows.Push(1);
            else if (itemValues[attIndex] < equippedValues[attIndex]) modifierArrows.Push(-1);
            else modifierArrows.Push(0);

            // Negative numbers already format with their "-", so only a space is added. For
            // example, -2 gives "Str -2" and 3 gives "Str +3".
            sign = modifier.change < 0 ? " " : " +";

            if (modifier.attEnum == MoAtt.Str || modifier.attEnum == MoAtt.Dex || modifier.attEnum == MoAtt.Int || modifier.attEnum == MoAtt.Money)
            {
                modifierLines.Push(modifier.attribute + sign + modifier.change.ToString("#"));
                // Only these four attributes are matched against currentFXMoAtt to mark the line
                // for the enchant effect.
                if (currentFXMoAtt == attIndex) fxLineIndex = modifierLines.length - 1;
            }
            else if (modifier.attEnum == MoAtt.MeleeCrit || modifier.attEnum == MoAtt.RangedCrit)
            {
                // Fractions show as percentages. For example, 0.05 gives " +5.0%".
                modifierLines.Push(modifier.attribute + sign + (modifier.change * 100).ToString("#.0") + "%");
            }
            else if (modifier.attEnum == MoAtt.Invul)
            {
                modifierLines.Push(modifier.attribute + " " + modifier.change.ToString("#.0") + " sec.");
            }
            else if (modifier.attEnum == MoAtt.RangedSpeed || modifier.attEnum == MoAtt.MeleeSpeed)
            {
                modifierLines.Push(modifier.attribute + sign + (modifier.change * 100).ToString("#.0") + "%");
            }
            else if (modifier.attEnum == MoAtt.PermanentFlamewalking)
            {
                // Flamewalking is shown as a skill line with the icon from tree 4, skill 3. The
                // flag stops the special-modifier Flamewalk entry below from adding it a second
                // time.
                AddSkillString(skillLines, item, modifier.attribute);
                AddSkillIcon(4, 3, 1);
                hasFlamewalkingModifier = true;
                modifierArrows.Pop();
            }
            else if (modifier.attEnum == MoAtt.Armor || modifier.attEnum == MoAtt.RangedKnockback && item.type == 4 && (item.damageType == 1 || item.damageType == 3))
            {
                // && binds tighter than ||, so Armor always lands here, while RangedKnockback
                // lands here only on type 4 items with damageType 1 or 3. These lines join the
                // main block with their own comparison arrow.
                mainLines.Push(modifier.attribute + sign + modifier.change.ToString("#"));
                if (itemValues[attIndex] > equippedValues[attIndex]) mainArrows.Push(1);
                else if (itemValues[attIndex] < equippedValues[attIndex]) mainArrows.Push(-1);
                else mainArrows.Push(0);
                modifierArrows.Pop();
            }
            else if (modifier.attEnum == MoAtt.MeleeLifeSteal)
            {
                AddSkillString(skillLines, item, "Melee Life Steal +" + (modifier.change * 100).ToString("#.0") + "%");
                AddSkillIcon(4, 5, 1);
                modifierArrows.Pop();
            }
            else if (modifier.attEnum == MoAtt.FlavorText || !(modifier.change > -99999))
            {
                // This branch also takes a change of -99999 or less, or NaN, since !(x > -99999)
                // is true for those. The flavour text is wrapped at the item width, and
                // currentParsedStringLines is read right after to size the padding.
                flavorText = ParseString(modifier.attribute);
                if (flavorText != "jm")
                {
                    for (satan = 1; satan < currentParsedStringLines; satan++)
                    {
                        // For n wrapped lines, n-1 empty entries and then the text are put at the
                        // front. Each gets a -5 arrow, so later main arrows shift down by n rows.
                        mainLines.Unshift("");
                        mainArrows.Unshift(-5);
                    }
                    mainLines.Unshift(flavorText);
                    mainArrows.Unshift(-5);
                }
            }
            else if (attIndex >= 20 && attIndex <= 30)
            {
                // Attributes 20–30 show a value derived from damageMin through GetCurveAt, plus a
                // knockback line when the projectile reports one.
                modifierLines.Push(modifier.attribute + " " + globalGameControls.GetCurveAt(item.damageMin).ToString("#"));
                grenadeKnockback = CharacterData.magicShooter.GetGrenadeKnockback(modifier.attEnum);
                if (grenadeKnockback > 0) modifierLines.Push("Knockback " + grenadeKnockback);
            }
            else if (modifier.attEnum == MoAtt.enchBladeDmgLim || modifier.attEnum == MoAtt.enchMaceKnockbackLim)
            {
                if (modifier.attEnum == MoAtt.enchBladeDmgLim) modifierLines.Push(modifier.attribute + sign + (modifier.change * 100).ToString("#") + "%");
                else modifierLines.Push(modifier.attribute + sign + modifier.change.ToString("#"));
                modifierLines.Push("Lasts for " + globalGameControls.bladeOilMaxCharges + " attacks");
            }
            else if (modifier.attEnum == MoAtt.enchStr || modifier.attEnum == MoAtt.enchDex || modifier.attEnum == MoAtt.enchInt)
            {
                modifierLines.Push(modifier.attribute + sign + modifier.change.ToString("#"));
            }
            else if (modifier.attEnum == MoAtt.transmute)
            {
                modifierLines.Push(modifier.attribute);
            }
            else if (modifier.attEnum == MoAtt.enchRndSkillC1 || modifier.attEnum == MoAtt.enchRndSkillC2 || modifier.attEnum == MoAtt.enchRndSkillC3)
            {
                modifierLines.Push(ParseString(modifier.attribute));
            }
            else
            {
                modifierLines.Push(modifier.attribute + sign + modifier.change.ToString("#.0"));
            }
        }

        if (item.enchLimited > 0)
        {
            // The charge label depends only on type 3 against any other type. currentFXMoAtt 38 or
            // 39 places the enchant effect on this line.
            if (item.type == 3) modifierLines.Push("Club Rub (" + item.enchLimited.ToString("#") + ")");
            else modifierLines.Push("Blade Oil (" + item.enchLimited.ToString("#") + ")");
            modifierArrows.Push(-5);
            if (currentFXMoAtt == 38 || currentFXMoAtt == 39) fxLineIndex = modifierLines.length - 1;
        }

        for (t = 0; t < item.requirements.Length; t++)
        {
            requirementLines.Push("Requires " + item.requirements[t].change + " " + item.requirements[t].attribute);
        }
        // Type 0 items never show a level requirement, and level 1 is never shown.
        if (item.type != 0 && item.levelReq > 1)
        {
            requirementLines.Push("Requires level " + item.levelReq);
        }

        if (item.specialModifiers.Length > 0)
        {
            // When the array is non-empty, entries 0, 1 and 2 are all read, so it must hold at
            // least three.
            if (item.specialModifiers[0].x > 0 && !hasFlamewalkingModifier)
            {
                AddSkillString(skillLines, item, "Flamewalk - " + (item.specialModifiers[0].x * 100).ToString("#.0") + "%, " + item.specialModifiers[0].y.ToString("#.0") + " s");
                AddSkillIcon(4, 3, 1);
            }
            if (item.specialModifiers[1].x > 0)
            {
                AddSkillString(skillLines, item, "Iron skin - " + (item.specialModifiers[1].x * 100).ToString("#.0") + "%, " + item.specialModifiers[1].y.ToString("#.0") + " s");
                AddSkillIcon(4, 2, 1);
            }
            if (item.specialModifiers[2].x > 0)
            {
                AddSkillString(skillLines, item, "Starburst - " + (item.specialModifiers[2].x * 100).ToString("#.0") + "%, " + item.specialModifiers[2].z.ToString("#") + " dmg");
                AddSkillIcon(4, 4, 1);
            }
        }
        if (item.fireDamageMin > 0)
        {
            AddSkillString(skillLines, item, "Fiery blows - " + (item.fireDamageProcChance * 100).ToString("#.0") + "%, " + item.fireDamageMin.ToString("#") + "-" + item.fireDamageMax.ToString("#") + " dmg");
            AddSkillIcon(4, 0, 1);
        }
        if (item.iceDamageMin > 0)
        {
            AddSkillString(skillLines, item, "Icy swings - " + (item.iceDamageProcChance * 100).ToString("#.0") + "%, " + item.iceDamageMin.ToString("#") + "-" + item.iceDamageMax.ToString("#") + " dmg");
            AddSkillIcon(4, 1, 1);
        }
        if (item.skills != null)
        {
            for (int no = 0; no < item.skills.length; no++)
            {
                Vector3 skillEntry = (Vector3)item.skills[no];
                int tree = (int)skillEntry.x;
                int skill = (int)skillEntry.y;
                AddSkillString(skillLines, item, skillArrays.trees[tree].skills[skill].name);
                // A skill whose category is 12 gets the legendary text material at the end of this
                // method.
                if (skillArrays.trees[tree].skills[skill].category == 12) skillStringIndexHasEpicText = skillLines.length - 1;
                AddSkillIcon(tree, skill, (int)skillEntry.z);
            }
        }

        // Counts are taken before price lines are added to skillLines. They decide which block the
        // first text4 line and the scroll bottom are measured from.
        int modifierLineCount = modifierLines.length;
        int requirementLineCount = requirementLines.length;

        // The main and requirement blocks are joined without a trailing newline. Modifier lines
        // each keep one.
        for (t = 0; t < mainLines.length - 1; t++) mainText += mainLines[t] + "\n";
        mainText += mainLines[mainLines.length - 1];
        foreach (object line in modifierLines)
        {
            modifiersText += line + "\n";
        }
        for (t = 0; t < requirementLines.length - 1; t++) requirementsText += requirementLines[t] + "\n";
        if (requirementLines.length > 0) requirementsText += requirementLines[requirementLines.length - 1];

        guiText1.text = nameText;
        // The name colour follows the tier: 1 common, 2 uncommon, 3 rare, 4 epic, 5 legendary.
        // Tiers 3 and above get whitish body text. Any other tier leaves the previous materials in
        // place.
        if (item.freeCrafted)
        {
            guiText1.material = freeCraftedText;
            if (item.tier > 2) guiText2.material = matCurrentWhitish;
            else guiText2.material = matCurrentCommon;
        }
        else
        {
            switch (item.tier)
            {
                case 1:
                    guiText1.material = matCurrentCommon;
                    guiText2.material = matCurrentCommon;
                    break;
                case 2:
                    guiText1.material = matCurrentUncommon;
                    guiText2.material = matCurrentCommon;
                    break;
                case 3:
                    guiText1.material = matCurrentRare;
                    guiText2.material = matCurrentWhitish;
                    break;
                case 4:
                    guiText1.material = matCurrentEpic;
                    guiText2.material = matCurrentWhitish;
                    break;
                case 5:
                    guiText1.material = matCurrentLegendary;
                    guiText2.material = matCurrentWhitish;
                    break;
            }
        }
        guiText3.material = matCurrentUncommon;
        guiText4.material = matCurrentRare;
        // The requirement block matches the body colour when the character meets the item's
        // requirements and uses the legendary material otherwise.
        if (characterData.MeetsRequirements(item, inventory.GetEquippedItem(item.type))) guiTextReq.material = guiText2.material;
        else guiTextReq.material = matCurrentLegendary;

        guiText2.text = mainText;
        // Each block's top is set to the bottom of the block above it, converted from screen to
        // viewport space. Order matters because each step reads the rectangle of the block just
        // filled.
        Vector3 position = text2.transform.position;
        position.y = uberHUDCam.ScreenToViewportPoint(guiText1.GetScreenRect().min).y;
        text2.transform.position = position;

        guiTextReq.text = requirementsText;
        position = textReq.transform.position;
        position.y = uberHUDCam.ScreenToViewportPoint(guiText2.GetScreenRect().min).y;
        textReq.transform.position = position;

        guiText3.text = modifiersText;
        position = text3.transform.position;
        // The modifier block goes under the requirement block only when there are requirements,
        // and otherwise directly under the main block.
        if (requirementLines.length > 0) position.y = uberHUDCam.ScreenToViewportPoint(guiTextReq.GetScreenRect().min).y;
        else position.y = uberHUDCam.ScreenToViewportPoint(guiText2.GetScreenRect().min).y;
        text3.transform.position = position;

        bool transmuteLines = false;
        // With the shop open, or in transmute mode for enchantable types, value lines are added to
        // the skill list. A single " " spacer is added first when there are no skill lines, so the
        // value never sits directly under the modifiers.
        if (shop.activeInHierarchy)
        {
            if (text4lines == 0)
            {
                skillLines.Push(" ");
                text4lines++;
            }
            if (Inventory.mouseOnShopGrid)
            {
                // Shows "FREE" when the character has the golden tongue and it has not yet been
                // used on the active floor. Otherwise it shows the item's worth.
                if (!WorldFunctions.activeFloor.goldenTongueUsed && characterData.HasGoldenTongue()) skillLines.Push("FREE");
                else skillLines.Push("Price " + inventory.GetWorth(item));
                text4lines++;
            }
            else if (itemFunctions.IsSellableType(item.type))
            {
                skillLines.Push("Sells for " + inventory.GetSalePrice(item));
                text4lines++;
            }
        }
        else if (Inventory.enchModeTransmute && inventory.IsEnchantableType(item.type))
        {
            if (text4lines == 0)
            {
                skillLines.Push(" ");
                text4lines++;
            }
            skillLines.Push("Transmutes");
            skillLines.Push("for " + inventory.GetTransmuteReward(item));
            text4lines += 2;
            transmuteLines = true;
        }

        // One clone of the text4 template per entry. Price and transmute lines come after every
        // skill line, so they have no matching icon.
        text4s = new GameObject[skillLines.length];
        for (t = 0; t < text4s.Length; t++)
        {
            text4s[t] = (GameObject)Instantiate(text4, text4.transform.position, text4.transform.rotation);
            text4s[t].transform.parent = text4.transform.parent;
            text4s[t].GetComponent<GUIText>().text = (string)skillLines[t];
            Vector3 linePosition = text4s[t].transform.position;
            if (t == 0)
            {
                // The first line hangs under the lowest filled block. Without modifiers it drops
                // one extra lineOffset, because there is no trailing newline from a modifier
                // block.
                if (modifierLineCount == 0)
                {
                    if (requirementLineCount == 0) linePosition.y = uberHUDCam.ScreenToViewportPoint(guiText2.GetScreenRect().min).y;
                    else linePosition.y = uberHUDCam.ScreenToViewportPoint(guiTextReq.GetScreenRect().min).y;
                    linePosition.y -= lineOffset;
                }
                else
                {
                    linePosition.y = uberHUDCam.ScreenToViewportPoint(guiText3.GetScreenRect().min).y;
                }
                if (skillIcons.length > 0)
                {
                    linePosition.y += lineOffset * 0.25f;
                }
            }
            else
            {
                // Later lines stack under the previous clone's rectangle, so multi-line entries
                // push the rest down.
                linePosition.y = uberHUDCam.ScreenToViewportPoint(text4s[t - 1].GetComponent<GUIText>().GetScreenRect().min).y;
            }
            text4s[t].transform.position = linePosition;
        }
        // The template is hidden after cloning, so only the clones are visible.
        text4.SetActive(false);
        // In the shop the last line is the price, and in transmute mode the last two are the
        // reward. These take the body text colour.
        if (shop.activeInHierarchy)
        {
            text4s[text4s.Length - 1].GetComponent<GUIText>().material = guiText2.material;
        }
        else if (transmuteLines)
        {
            text4s[text4s.Length - 1].GetComponent<GUIText>().material = guiText2.material;
            text4s[text4s.Length - 2].GetComponent<GUIText>().material = guiText2.material;
        }

        for (t = 0; t < skillIcons.length; t++)
        {
            GameObject icon = (GameObject)skillIcons[t];
            Vector3 iconPosition = icon.transform.position;
            // Each icon is aligned to the top of its line and then lowered 2.2 local units.
            iconPosition.y = uberHUDCam.ScreenToWorldPoint(text4s[t].GetComponent<GUIText>().GetScreenRect().max).y;
            icon.transform.position = iconPosition;
            Vector3 iconLocalPosition = icon.transform.localPosition;
            iconLocalPosition.y = icon.transform.localPosition.y - 2.2f;
            icon.transform.localPosition = iconLocalPosition;
        }
        if (currentFXSkillIndex >= 0) DoEnchFXOnLinePos(((GameObject)skillIcons[currentFXSkillIndex]).transform.position + new Vector3(4f, 0, 0));

        // Returns the middle piece to equal X and Y scale and to its initial local height before
        // the new content is measured.
        Vector3 middleScale = currentMiddle.transform.localScale;
        middleScale.y = currentMiddle.transform.localScale.x;
        currentMiddle.transform.localScale = middleScale;
        Vector3 middleLocalPosition = currentMiddle.transform.localPosition;
        middleLocalPosition.y = middleInitPosY;
        currentMiddle.transform.localPosition = middleLocalPosition;

        // The lowest block sets the content bottom: the last text4 clone if any, else text3,
        // textReq or text2, depending on which are filled.
        GUIText lowestText;
        if (text4s.Length > 0) lowestText = text4s[text4s.Length - 1].GetComponent<GUIText>();
        else if (modifierLineCount == 0)
        {
            if (requirementLineCount == 0) lowestText = guiText2;
            else lowestText = guiTextReq;
        }
        else lowestText = guiText3;
        currentContentWorldHeight = Mathf.Abs(uberHUDCam.ScreenToWorldPoint(guiText1.GetScreenRect().max).y - uberHUDCam.ScreenToWorldPoint(lowestText.GetScreenRect().min).y);
        currentContentScreenHeight = Mathf.Abs(guiText1.GetScreenRect().max.y - lowestText.GetScreenRect().min.y);
        // Trims 3 world units off the measured height before unrolling.
        currentContentWorldHeight -= 3;
        UnrollScroll();

        float arrowTop;
        float arrowX;
        if (!sameOrNone)
        {
            arrowTop = guiText2.GetScreenRect().max.y;
            arrowX = uberHUDCam.ScreenToWorldPoint(guiText2.GetScreenRect().max).x + 1.5f;
            // Arrows form a column 1.5 world units right of the block's right edge. Row t sits
            // lineOffsetForArrows*(t+1) below the block top, so with 0.5 row 2 is 1.5 units down.
            for (t = 0; t < mainArrows.length; t++)
            {
                int arrow = Convert.ToInt32(mainArrows[t]);
                if (arrow == -5)
                {
                    continue;
                }
                // arrow+1 picks the prefab: -1 gives 0, 0 gives 1, and 1 gives 2. Parenting under
                // skillIconsParent lets DisableScrolls remove arrows together with icons.
                GameObject arrowObject = (GameObject)Instantiate(arrowPrefabs[arrow + 1], skillIconsParent.position, Quaternion.identity);
                Vector3 arrowPosition = arrowObject.transform.position;
                arrowPosition.x = arrowX;
                arrowPosition.y = uberHUDCam.ScreenToWorldPoint(new Vector3(0, arrowTop, 0)).y - lineOffsetForArrows * (t + 1);
                arrowObject.transform.position = arrowPosition;
                arrowObject.transform.parent = skillIconsParent;
            }
            arrowTop = guiText3.GetScreenRect().max.y;
            arrowX = uberHUDCam.ScreenToWorldPoint(guiText3.GetScreenRect().max).x + 1.5f;
            for (t = 0; t < modifierArrows.length; t++)
            {
                int arrow = Convert.ToInt32(modifierArrows[t]);
                if (arrow == -5)
                {
                    continue;
                }
                GameObject arrowObject = (GameObject)Instantiate(arrowPrefabs[arrow + 1], skillIconsParent.position, Quaternion.identity);
                Vector3 arrowPosition = arrowObject.transform.position;
                arrowPosition.x = arrowX;
                arrowPosition.y = uberHUDCam.ScreenToWorldPoint(new Vector3(0, arrowTop, 0)).y - lineOffsetForArrows * (t + 1);
                arrowObject.transform.position = arrowPosition;
                arrowObject.transform.parent = skillIconsParent;
            }
        }
        if (skillStringIndexHasEpicText >= 0) text4s[skillStringIndexHasEpicText].GetComponent<GUIText>().material = matCurrentLegendary;
        if (fxLineIndex >= 0)
        {
            float fxTop = guiText3.GetScreenRect().max.y;
            // The effect goes at the left edge of the modifier block, at the row of the marked
            // line.
            DoEnchFXOnLinePos(uberHUDCam.ScreenToWorldPoint(new Vector3(guiText3.GetScreenRect().min.x, fxTop, 0)) - new Vector3(0, lineOffsetForArrows * (fxLineIndex + 1), 0));
        }
        // Clears the one-shot markers so the next tooltip shows no effect unless they are set
        // again.
        currentFXMoAtt = -1;
        currentFXSkill = new Vector2(-1, -1);
        currentFXSkillIndex = -1;
    }

    /// <summary>
    /// Hides every backing variant and then activates the top, middle and bottom at one index.
    /// Components always use index 0.
    /// </summary>
    public virtual void SetScroll(int itemTier, bool isComponent)
    {
        DisableScrollParts();
        int index = itemTier;
        if (isComponent) index = 0;
        currentMiddle = middles[index];
        currentTop = tops[index];
        currentBottom = bottoms[index];
        currentMiddle.SetActive(true);
        currentTop.SetActive(true);
        currentBottom.SetActive(true);
    }

    public virtual void DisableScrollParts()
    {
        int i;
        for (i = 0; i < middles.Length; i++) middles[i].SetActive(false);
        for (i = 0; i < tops.Length; i++) tops[i].SetActive(false);
        for (i = 0; i < bottoms.Length; i++) bottoms[i].SetActive(false);
    }

    public virtual void ToggleScrolls()
    {
        if (scrollsShowing) DisableScrolls();
        else EnableScrolls();
    }

    /// <summary>
    /// The scrollsShowing guard makes repeated calls do nothing. It restores every position
    /// captured in Start, destroys the extra segments and text4 clones, and destroys all children
    /// of skillIconsParent, which removes icons, arrows and anything else parented there.
    /// </summary>
    public virtual void DisableScrolls()
    {
        if (scrollsShowing)
        {
            // Clears the mouse-wheel offset so the next tooltip starts unscrolled.
            ResetScrollScrollStuff();
            mainBottom.transform.localPosition = bottomSavedPosition;
            foreach (GameObject segment in extraSegments)
            {
                Destroy(segment);
            }
            extraSegments.Clear();
            mainScroll.SetActive(false);
            text1.SetActive(false);
            text2.SetActive(false);
            text3.SetActive(false);
            text4.SetActive(false);
            textReq.SetActive(false);
            scrollsShowing = false;
            text2.transform.localPosition = text2SavedPosition;
            text3.transform.localPosition = text3SavedPosition;
            text4.transform.localPosition = text4SavedPosition;
            textReq.transform.localPosition = textReqSavedPosition;
            for (int i = 0; i < text4s.Length; i++) Destroy(text4s[i]);
            mainScroll.transform.localPosition = originalPosition;
            text1.transform.parent.localPosition = textParentSavedPosition;
            foreach (Transform child in skillIconsParent)
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Also activates the text4 template; JustString and MainItem hide it again after use.
    /// </summary>
    public virtual void EnableScrolls()
    {
        mainScroll.SetActive(true);
        text1.SetActive(true);
        text2.SetActive(true);
        text3.SetActive(true);
        text4.SetActive(true);
        textReq.SetActive(true);
        scrollsShowing = true;
    }

    /// <summary>
    /// Runs after Awake. The empty text4s lets the destroy loops in JustString and MainItem run
    /// before any clones exist.
    /// </summary>
    public virtual void Start()
    {
        text4s = new GameObject[0];
        extraSegments = new UnityScript.Lang.Array();
        bottomSavedPosition = mainBottom.transform.localPosition;
        textParentSavedPosition = text1.transform.parent.localPosition;
        text2SavedPosition = text2.transform.localPosition;
        text3SavedPosition = text3.transform.localPosition;
        text4SavedPosition = text4.transform.localPosition;
        textReqSavedPosition = textReq.transform.localPosition;
        // Records the scroll's offset from the screen centre in its parent's local space.
        // LateUpdate adds it to the anchor point so the scroll keeps this layout relative to the
        // anchor.
        distanceFromMouse = mainScroll.transform.localPosition - mainScroll.transform.parent.InverseTransformPoint(uberHUDCam.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0)));
        // Same offset for the text parent but in viewport units, since LateUpdate places that
        // parent with viewport coordinates.
        text1DistanceFromMouse = text1.transform.parent.localPosition - uberHUDCam.ScreenToViewportPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        origDFM = distanceFromMouse;
        origT1DFM = text1DistanceFromMouse;
        originalPosition = mainScroll.transform.localPosition;
    }

    public virtual void ResetScrollScrollStuff()
    {
        currentMWScrollHeight = 0;
    }

    /// <summary>
    /// Detaches the scroll from the mouse and offsets the anchor by screen fractions. On a
    /// 1920×1080 screen the left-side offset is (-710.4, -194.4) and the right-side offset is
    /// (211.2, -237.6). The leftSide parameter hides the field of the same name.
    /// </summary>
    public virtual void SetScrollPosForCharCreation(bool leftSide)
    {
        attachedToMouse = false;
        if (leftSide) plusForCharCreation = new Vector2(-Screen.width * 0.37f, -Screen.height * 0.18f);
        else plusForCharCreation = new Vector2(Screen.width * 0.11f, -Screen.height * 0.22f);
    }

    public virtual void ResetScrollPosForCharCreation()
    {
        attachedToMouse = true;
        plusForCharCreation = Vector2.zero;
    }

    /// <summary>
    /// LateUpdate runs after all Update calls, so the scroll follows the mouse position as it
    /// stands at the end of the frame.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (scrollsShowing)
        {
            if (!attachedToMouse)
            {
                leftSide = false;
                // Detached: the anchor is the screen centre, raised if needed so it sits at least
                // the content height plus 5% of the screen above the bottom, keeping the hanging
                // scroll visible.
                screenMouse = new Vector2(Screen.width / 2, Mathf.Clamp(Screen.height / 2, currentContentScreenHeight + viewportYDisplacementExtra * Screen.height, Screen.height));
                screenMouse += plusForCharCreation;
                mouseWheelhintGO.SetActive(false);
            }
            else
            {
                // Attached: the mouse position is clamped the same way, with a 6.5% margin instead
                // of 5%.
                screenMouse = new Vector2(Input.mousePosition.x, Mathf.Clamp(Input.mousePosition.y, currentContentScreenHeight + (viewportYDisplacementExtra + 0.015f) * Screen.height, Screen.height));
                // Within 300 px of the right edge the scroll flips to the left of the cursor.
                leftSide = Input.mousePosition.x + 300 > Screen.width;
                // The left shift is 21% of the width, scaled for aspect. At 16:9 on a 1920-wide
                // screen it is 403.2 px, and at 4:3 the factor 1.78/1.33 raises it to 537.6 px.
                lSDActual = Screen.width * leftSideDisplacement * (1.7777778f / uberHUDCam.aspect);
                if (currentContentScreenHeight > Screen.height)
                {
                    // Only content taller than the screen scrolls. For example, 1500 px of content
                    // on a 1080 px screen gives a range from -420 to 0, moved 200 px per unit of
                    // wheel input.
                    currentMWScrollHeight = Mathf.Clamp(currentMWScrollHeight + Input.GetAxis("Mouse ScrollWheel") * mWScrollSpeed, Screen.height - currentContentScreenHeight, 0f);
                    mouseWheelhintGO.SetActive(GlobalGameControls.showHints);
                }
                else
                {
                    mouseWheelhintGO.SetActive(false);
                }
            }

            Vector3 hintPosition;
            if (leftSide)
            {
                worldMouse = uberHUDCam.ScreenToWorldPoint(new Vector3(screenMouse.x - lSDActual, screenMouse.y + currentMWScrollHeight, 0));
                draggedPosition = mainScroll.transform.parent.InverseTransformPoint(worldMouse) + (Vector3)distanceFromMouse;
                text1DraggedPosition = uberHUDCam.ScreenToViewportPoint(new Vector3(screenMouse.x - lSDActual, screenMouse.y + currentMWScrollHeight, 0)) + (Vector3)text1DistanceFromMouse;
                // The hint follows the real mouse. When the scroll is flipped left, the hint
                // shifts 2.25 times the flip distance.
                mWHintPosAux = uberHUDCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x - lSDActual * 2.25f, Input.mousePosition.y, 0));
            }
            else
            {
                worldMouse = uberHUDCam.ScreenToWorldPoint(new Vector3(screenMouse.x, screenMouse.y + currentMWScrollHeight, 0));
                draggedPosition = mainScroll.transform.parent.InverseTransformPoint(worldMouse) + (Vector3)distanceFromMouse;
                text1DraggedPosition = uberHUDCam.ScreenToViewportPoint(new Vector3(screenMouse.x, screenMouse.y + currentMWScrollHeight, 0)) + (Vector3)text1DistanceFromMouse;
                mWHintPosAux = uberHUDCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            }
            hintPosition = mouseWheelhintGO.transform.position;
            hintPosition.x = mWHintPosAux.x;
            hintPosition.y = mWHintPosAux.y;
            mouseWheelhintGO.transform.position = hintPosition;

            // Only x and y follow the anchor, so the scroll keeps its depth.
            Vector3 scrollPosition = mainScroll.transform.localPosition;
            scrollPosition.x = draggedPosition.x;
            scrollPosition.y = draggedPosition.y;
            mainScroll.transform.localPosition = scrollPosition;
            text1.transform.parent.localPosition = text1DraggedPosition;
        }
    }
}
