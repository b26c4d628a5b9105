/*
 * Builds the item instances the game drops or hands out and places them in the world. Create,
 * CreateRandomized, CreateRandomPotion, CreatePotion and SpawnMap each raise
 * activeCharacter.itemSpawnCount, use the new count as the item's iD, and push an ItemInstance
 * onto the end of activeFloor.worldItems. Spawn then finds that iD, instantiates a prefab,
 * textures it and wires up its Pickupable component. The cluster and drop methods combine a tier
 * from GetBracketTier, a creation call and Spawn, then throw the results with impulse forces.
 * SetItemArrays and SetSkillArrays must run before any generation, and a few private fields pass
 * one-shot settings into the next CreateRandomized or CreateRandomPotion call, which resets them.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ItemFunctions : MonoBehaviour
{
	/// <summary>
	/// Pools of (tree index, skill index) pairs, one pool for each skill category 1 to 3.
	/// RoundUpSkills builds them from trees 0 to 2 and tree 5 of skillArrays. GetRandomSkill and
	/// GetRandomSkillByCategory read these unfiltered pools, while AddRandomSkills uses the
	/// filtered copies in the category*SkillsActual fields.
	/// </summary>
	private Vector2[] category1Skills;
	private Vector2[] category2Skills;
	private Vector2[] category3Skills;
	/// <summary>
	/// Goodness cost of one skill in category 1, 2 and 3, at index 0, 1 and 2. AddRandomSkills
	/// divides an item's goodness by these to get slot counts and subtracts them as skills are
	/// granted. GetRandomSkill compares a curve value against them to find the highest affordable
	/// category.
	/// </summary>
	public float[] skillCategoryGoodnessCost;
	/// <summary>
	/// Upper bound on the length of item.skills in AddRandomSkills. Once the list is this long, a
	/// new skill is dropped, but stacking onto a skill already on the item still works.
	/// </summary>
	public int maxSkillsAmountPerItem;
	[NonSerialized]
	public static ItemArrays arrays;
	public GameObject databases;
	public GameObject worldItems;
	public GlobalGameControls globalGameControls;
	/// <summary>
	/// Fetched in Awake and then read by member name through the UnityScript runtime. Its
	/// activeCharacter supplies level, floor, accumDLevel, luck and the itemSpawnCount that becomes
	/// each new item's iD.
	/// </summary>
	private Component characterData;
	private Component crafting;
	private SkillArrays skillArrays;
	public string[] basicAttributes;
	/// <summary>
	/// Parallel to basicAttributes: the same index gives the display string there and the enum
	/// here. Requirement and scaled-modifier code picks both with one index, so the two arrays must
	/// stay the same length and order.
	/// </summary>
	public MoAtt[] basicAttributesEnum;
	/// <summary>
	/// Curves that map a uniform roll in 0..1 to a tier, one for each loot bracket 0 to 3.
	/// GetBracketTier rounds the curve value and then caps it by dungeon progress.
	/// </summary>
	public AnimationCurve tierCurveBracket0;
	public AnimationCurve tierCurveBracket1;
	public AnimationCurve tierCurveBracket2;
	public AnimationCurve tierCurveBracket3;
	private Component worldFunctions;
	/// <summary>
	/// Starts at zero. Each time FillArmorMaxLookUpTable runs it grows by the summed change of
	/// baseArmorModifiers, and GetArmorMaxForLevel scales this value by the level curve.
	/// </summary>
	private int baseArmorMax;
	/// <summary>
	/// Set to 11 by FillAttributeMaxEstLookUpTable. Until that method has run,
	/// GetAttributeMaxEstForLevel multiplies by the default zero here.
	/// </summary>
	private int baseAttributeMaxEst;
	public Item[] generalPremadeItems;
	/// <summary>
	/// Index into generalPremadeItems for the next CreateRandomized call, or -1 for none.
	/// CreateGeneralPremade sets it, and CreateRandomized sets it back to -1 once the item has been
	/// pushed.
	/// </summary>
	private int currentPremadeIndex = -1;
	public Textures[] premadeTextures;
	/// <summary>
	/// Item level to force on the next CreateRandomized call, or -1 for none.
	/// CreateDisassmblyReward sets it before each reward. CreateRandomized uses it for goodness and
	/// level and resets it to -1 before it finishes.
	/// </summary>
	private int makingMasterDisRewardFromItemLevel = -1;
	/// <summary>
	/// Indexed by item type. CreateRandomized clones the entry as the base of a normal tier 1 to 4
	/// item of that type, except for type 4, which draws from wandTemplateItems.
	/// </summary>
	public Item[] templateItems;
	/// <summary>
	/// Wand templates. CreateRandomized picks index 0 to 5 and reuses that index for the TexWands
	/// texture groups and for the extra knockback modifier given on indices 1 and 3.
	/// </summary>
	public Item[] wandTemplateItems;
	/// <summary>
	/// Chance, by tier minus 1, that a generated name gets a third word from Words3. A miss stores
	/// w3 as -1.
	/// </summary>
	public float[] tierWord3Probabilities;
	public Modifier baseKineticWandKnockback;
	/// <summary>
	/// Added once per tier to the change of baseKineticWandKnockback. With the default of 5, a tier
	/// 3 wand on index 1 gets the base change plus 15.
	/// </summary>
	public float kineticWandKnockbackPerTier = 5;
	public Modifier baseFirecWandKnockback;
	/// <summary>
	/// Set by CreateRandomized when a tier 3+ item of type 2 or 3 receives its built-in skill.
	/// AddRandomSkills then charges one category 2 cost against the item's skill budget and clears
	/// the flag.
	/// </summary>
	private bool currentItemHasSpecialSkill;
	/// <summary>
	/// Reward tables for CreateDisassmblyReward, each a list of item types, chosen for dismantled
	/// items of type 1, 2, 3 and 16 in that order. Order matters: the disassembly curve picks lower
	/// or higher indices, and a type that appears twice is more likely.
	/// </summary>
	private int[] disRewardTypesShortsword = new int[]
	{
		15,
		13,
		12,
		14,
		20
	};
	private int[] disRewardTypesAxe = new int[]
	{
		15,
		15,
		24,
		14,
		22
	};
	private int[] disRewardTypesMace = new int[]
	{
		15,
		15,
		24,
		14,
		23
	};
	private int[] disRewardTypesLongsword = new int[]
	{
		15,
		12,
		13,
		14,
		11
	};
	/// <summary>
	/// Reference reward count. CreateDisassmblyReward multiplies it by the master disassembler
	/// value and rounds, always giving at least one reward.
	/// </summary>
	private int disAmountRefMax = 3;
	/// <summary>
	/// Maps a random point between a reward's progress and 1 to a position along the reward table.
	/// A curve that rises toward 1 favours the later table entries.
	/// </summary>
	public AnimationCurve disRewardTypeCurve;
	private bool printedAmountsYet;
	/// <summary>
	/// Subsets of category1Skills to category3Skills whose forbiddenTypes do not include the
	/// current item type. RoundUpEligibleSkills refills them at the start of every AddRandomSkills
	/// call. They are allocated in SetSkillArrays, so that must run first.
	/// </summary>
	private UnityScript.Lang.Array category1SkillsActual;
	private UnityScript.Lang.Array category2SkillsActual;
	private UnityScript.Lang.Array category3SkillsActual;
	/// <summary>
	/// Pool of modifier templates. CreateModifier clones a random one and scales its change.
	/// </summary>
	public Modifier[] baseModifiers;
	/// <summary>
	/// One template per special modifier slot. An item's specialModifiers array has the same
	/// length. CreateRandomized fills at most one slot per call, jitters x and y, and also scales z
	/// by goodness.
	/// </summary>
	public Vector3[] baseSpecialModifiers;
	/// <summary>
	/// Indexed by item type. Its y member lists which special modifier slots that type may roll,
	/// and an empty list rules special modifiers out for the type.
	/// </summary>
	public Ints[] possibleSpecialModifiers;
	public float baseArmor = 10f;
	/// <summary>
	/// Armor modifier templates: index 0 for type 7, 1 for 8, 2 for 9, 3 for 10, 4 for 17 and 5 for
	/// 18, as CreateRandomized assigns them. FillArmorMaxLookUpTable also sums every entry's
	/// change.
	/// </summary>
	public Modifier[] baseArmorModifiers;
	/// <summary>
	/// Looked up by GetAttributeStringFromEnum with an enum value cast to int, so its order must
	/// follow the enum's numeric values.
	/// </summary>
	public string[] attStringsByEnum;
	/// <summary>
	/// Base potion strength by tier, at index tier minus 1, used by CreateRandomPotion and
	/// CreatePotion. From stage level 6 upward, a curve-based bonus is added on top of this value.
	/// </summary>
	private float[] potionValueByTier = new float[]
	{
		20f,
		40f,
		75f,
		92f,
		120f
	};
	/// <summary>
	/// Counterpart of potionValueByTier for the premades at 4 + tier, indexed the same way.
	/// </summary>
	private float[] potionValueByTierMana = new float[]
	{
		20f,
		30f,
		40f,
		60f,
		80f
	};
	/// <summary>
	/// Forced tier for the next CreateRandomPotion call, or -1 for none. CreateRandomPotionOfTier
	/// sets it and CreateRandomPotion resets it at the end. While it is set, it also shuts off the
	/// other-consumable and stat potion branches.
	/// </summary>
	private int immediateCurrentPotionTier = -1;
	public GameObject inHandSpriteMaceHead;
	/// <summary>
	/// Starting local scale of the piece root that Spawn builds under a free-crafted item's sprite,
	/// before it is divided by the type's relative scaling.
	/// </summary>
	private Vector3 freeCraftedScale = new Vector3(1.5f, 1.5f, 1.5f);
	/// <summary>
	/// Chance per bracket that SpawnRandomCluster drops any items at all beyond the money.
	/// </summary>
	public float[] GetItemsAtAllChancePerBracket;
	public AnimationCurve[] bracketMoneyMultiCurves;
	/// <summary>
	/// One curve per bracket. For each cluster item after the first, it is evaluated at i /
	/// itemCount and multiplied by the rolled bracket tier, so later items in a cluster can come
	/// out at a lower tier.
	/// </summary>
	public AnimationCurve[] lootClusterTierCurves;
	/// <summary>
	/// One curve per bracket that turns a random roll into an extra item count, for
	/// SpawnRandomCluster and SpawnTypeCluster.
	/// </summary>
	public AnimationCurve[] extraItemAmountCurves;
	/// <summary>
	/// Item type lists read by GetRandomType, GetRandomLootItemType, IsSellableType,
	/// SpawnRandomComponent and the start chest. They decide which types can appear as random loot.
	/// </summary>
	public int[] weaponTypes;
	public int[] armorTypes;
	public int[] componentTypes;
	/// <summary>
	/// Scales the toss direction into an impulse. itemTossVariance is the full width of the random
	/// jitter added to x and z, and in some methods to y.
	/// </summary>
	public float itemTossSpeed = 100f;
	public float itemTossVariance = 10f;
	/// <summary>
	/// Chance per bracket that a cluster or single drop also adds a potion.
	/// </summary>
	public float[] potionDropRates;
	/// <summary>
	/// Chance that SpawnRandomCluster tries to add a map. SpawnMap still returns null once a map
	/// has been spawned on the floor.
	/// </summary>
	public float mapDropRate = 1f;
	/// <summary>
	/// Indexed by activeFloor.typeIndex. Each entry's y holds filler prefabs that
	/// SpawnLootCrateCluster places at crate positions left without loot.
	/// </summary>
	public GameObjects[] fillerPrefabsByFloorType;
	/// <summary>
	/// Item types that SpawnPotDrop picks from for a trinket drop.
	/// </summary>
	private int[] trinketTypes = new int[]
	{
		5,
		6,
		14,
		15
	};
	/// <summary>
	/// Maps dungeon progress in 0..1 to a tier cap factor. GetBracketTier multiplies it by 5,
	/// clamps it to 2..5 and rounds, so even the first floors still allow tier 2.
	/// </summary>
	public AnimationCurve qualityDungeonProgressCap;
	public Texture2D amazonQueenBodyTex;
	public Item amazonQueenCorpseItem;
	public Item amazonQueenUnconsciousItem;
	/// <summary>
	/// Caches the sibling components on the same GameObject. Later code reads their members by name
	/// through the UnityScript runtime, so those members must exist under exactly the names used
	/// here.
	/// </summary>
	public virtual void Awake()
	{
		this.characterData = this.GetComponent(typeof(CharacterData));
		this.crafting = this.GetComponent(typeof(Crafting));
		this.worldFunctions = this.GetComponent(typeof(WorldFunctions));
	}
	/// <summary>
	/// Only when the world is not generated at random, sets up an empty floor and places a fixed
	/// spread of test items around the origin. Every call here needs arrays to be set, and random
	/// items roll against the character's current level and floor.
	/// </summary>
	public virtual void Start()
	{
		if (!this.globalGameControls.generateRandomWorld)
		{
			// A fresh Floor needs its own worldItems list before any creation call pushes onto it.
			RuntimeServices.SetProperty(this.worldFunctions, "activeFloor", new Floor());
			UnityScript.Lang.Array worldItemList = new UnityScript.Lang.Array();
			object activeFloor = UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor");
			RuntimeServices.SetProperty(activeFloor, "worldItems", worldItemList);
			// PropagateValueTypeChanges writes the modified floor back into worldFunctions, which
			// the UnityScript runtime needs in case the member holds a copy rather than a
			// reference.
			UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[]
			{
				new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(this.worldFunctions, "activeFloor", activeFloor)
			});
			// Fixed premade wands, equipment and consumables at set positions, each created
			// through Create and so never randomised.
			this.Spawn(new Vector3(70f, 100f, - 20f), this.Create(ItemFunctions.arrays.wandsPremadet3[0]));
			this.Spawn(new Vector3(0f, 100f, - 20f), this.Create(ItemFunctions.arrays.wandsPremadet3[1]));
			this.Spawn(new Vector3(-5f, 100f, - 20f), this.Create(ItemFunctions.arrays.wandsPremadet3[2]));
			this.Spawn(new Vector3(-5f, 100f, - 120f), this.CreateGeneralPremade(1, 1));
			this.Spawn(new Vector3(-5f, 100f, - 135f), this.CreateGeneralPremade(1, 1));
			this.Spawn(new Vector3(-5f, 100f, - 155f), this.CreateGeneralPremade(1, 1));
			this.Spawn(new Vector3(10f, 100f, 70f), this.Create(ItemFunctions.arrays.equipmentPremadet5[0]));
			this.Spawn(new Vector3(10f, 100f, 120f), this.Create(ItemFunctions.arrays.equipmentPremadet1[0]));
			this.Spawn(new Vector3(-10f, 100f, 20f), this.Create(ItemFunctions.arrays.consumablesPremade[3]));
			this.Spawn(new Vector3(-10f, 100f, 0f), this.Create(ItemFunctions.arrays.consumablesPremade[3]));
			this.Spawn(new Vector3(-10f, 140f, 0f), this.Create(ItemFunctions.arrays.consumablesPremade[7]));
			this.Spawn(new Vector3(-10f, 140f, 5f), this.Create(ItemFunctions.arrays.consumablesPremade[7]));
			this.Spawn(new Vector3(-10f, 140f, 10f), this.Create(ItemFunctions.arrays.consumablesPremade[7]));
			this.Spawn(new Vector3(20f, 140f, 15f), this.Create(ItemFunctions.arrays.consumablesPremade[20]));
			this.Spawn(new Vector3(30f, 140f, 15f), this.Create(ItemFunctions.arrays.consumablesPremade[21]));
			this.Spawn(new Vector3(40f, 140f, 15f), this.Create(ItemFunctions.arrays.consumablesPremade[22]));
			// CreatePotion(1) takes the potionValueByTierMana path and CreatePotion(0) the
			// potionValueByTier path, at the tier implied by the character level.
			this.Spawn(new Vector3(-10f, 140f, - 100f), this.CreatePotion(1));
			this.Spawn(new Vector3(-10f, 140f, - 120f), this.CreatePotion(1));
			this.Spawn(new Vector3(-10f, 140f, - 140f), this.CreatePotion(0));
			// CreateRandomized(type, tier) for several types at tiers 1 to 5. Tier 5 takes a
			// legendary item of the given type instead of a template.
			this.Spawn(new Vector3(-20f, 140f, - 15f), this.CreateRandomized(16, 2));
			this.Spawn(new Vector3(-30f, 140f, - 15f), this.CreateRandomized(4, 1));
			this.Spawn(new Vector3(-40f, 140f, - 15f), this.CreateRandomized(4, 1));
			this.Spawn(new Vector3(-40f, 140f, - 25f), this.CreateRandomized(4, 1));
			this.Spawn(new Vector3(-40f, 140f, - 35f), this.CreateRandomized(4, 2));
			this.Spawn(new Vector3(-50f, 140f, - 15f), this.CreateRandomized(9, 5));
			this.Spawn(new Vector3(-60f, 140f, - 15f), this.CreateRandomized(4, 2));
			this.Spawn(new Vector3(-70f, 140f, - 15f), this.CreateRandomized(3, 1));
			this.Spawn(new Vector3(-70f, 140f, 0f), this.CreateRandomized(1, 2));
			this.Spawn(new Vector3(-90f, 140f, 0f), this.CreateRandomized(16, 3));
			this.Spawn(new Vector3(-40f, 140f, - 5f), this.CreateRandomized(2, 1));
			this.Spawn(new Vector3(-40f, 140f, - 5f), this.CreateRandomized(18, 1));
			this.Spawn(new Vector3(-40f, 140f, - 5f), this.CreateRandomized(22, 2));
			// A money premade at index 9 + 4 = 13 whose first modifier is set to 2000.
			this.SpawnMoney(new Vector3(60f, 140f, 30f), 2000, 4);
			// generalPremadeItems at index 5 and 6.
			this.SpawnJellymanFlask(new Vector3(-40f, 140f, 300f), 1);
			this.SpawnJellymanFlask(new Vector3(0f, 140f, 300f), 2);
		}
	}
	/// <summary>
	/// Debug print of the tier cap for progress 0.0 to 0.9 in steps of 0.1. It uses the same
	/// formula as the last step of GetBracketTier: a curve value of 0.6 gives 0.6 * 5 = 3, so the
	/// cap is tier 3, and any value under 0.4 still gives 2.
	/// </summary>
	public virtual void PrintDungeonProgressToTierCap()
	{
		float cap;
		string output = null;
		for (int i = 0; i < 10; i++)
		{
			// parseFloat(i) / 10 gives 0.0, 0.1 and so on up to 0.9; 1.0 itself is never printed.
			cap = this.qualityDungeonProgressCap.Evaluate(UnityBuiltins.parseFloat(i) / 10f);
			output = RuntimeServices.op_Addition(RuntimeServices.op_Addition(output, " , i:"), Mathf.RoundToInt(Mathf.Clamp(cap * 5, 2f, 5f)));
		}
		MonoBehaviour.print(output);
	}
	/// <summary>
	/// Debug helper: six random tier 1 items of type 4 in a line in front of the player, 20 to 70
	/// units out.
	/// </summary>
	public virtual void MakeWandsForTesting()
	{
		this.Spawn(this.globalGameControls.player.transform.position + this.globalGameControls.player.transform.forward * 30, this.CreateRandomized(4, 1));
		this.Spawn(this.globalGameControls.player.transform.position + this.globalGameControls.player.transform.forward * 20, this.CreateRandomized(4, 1));
		this.Spawn(this.globalGameControls.player.transform.position + this.globalGameControls.player.transform.forward * 40, this.CreateRandomized(4, 1));
		this.Spawn(this.globalGameControls.player.transform.position + this.globalGameControls.player.transform.forward * 50, this.CreateRandomized(4, 1));
		this.Spawn(this.globalGameControls.player.transform.position + this.globalGameControls.player.transform.forward * 60, this.CreateRandomized(4, 1));
		this.Spawn(this.globalGameControls.player.transform.position + this.globalGameControls.player.transform.forward * 70, this.CreateRandomized(4, 1));
	}
	public virtual void SetItemArrays(ItemArrays iA)
	{
		// Replaces the shared table set for every instance, because the field is static.
		ItemFunctions.arrays = iA;
	}
	/// <summary>
	/// Must run before any AddRandomSkills call. It rebuilds the category pools from the new trees
	/// and allocates the filtered lists that RoundUpEligibleSkills later fills.
	/// </summary>
	public virtual void SetSkillArrays(SkillArrays sA)
	{
		this.skillArrays = sA;
		this.RoundUpSkills();
		this.category1SkillsActual = new UnityScript.Lang.Array();
		this.category2SkillsActual = new UnityScript.Lang.Array();
		this.category3SkillsActual = new UnityScript.Lang.Array();
	}
	/// <summary>
	/// Linear search of a worldItems-style list for the entry whose iD matches. It returns 0 both
	/// for a match at index 0 and when nothing matches, so Spawn acts on the first entry when an iD
	/// is absent.
	/// </summary>
	public virtual int ArrayFindItem(UnityScript.Lang.Array array, int iD)
	{
		int index = 0;
		while (index <= array.length - 1)
		{
			// The comparison goes through the runtime, so list entries only need a member named
			// iD.
			if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(array[index], "iD"), iD))
			{
				return index;
			}
			index++;
		}
		return 0;
	}
	/// <summary>
	/// Builds a display name from random words: Words1 for the tier and Words2 for the type. Below
	/// tier 5 a Words3 word is appended with 90% chance, and never at tier 1. Tier 5 ignores all
	/// this and takes a whole name from WordsComplete[type]. Example: tier 3 gives "A B", or "A B
	/// C" nine times in ten.
	/// </summary>
	public virtual string RandomName(int type, int tier)
	{
		string firstWord = null;
		string secondWord = null;
		string thirdWord = null;
		float thirdWordChance;
		if (tier == 1)
		{
			thirdWordChance = 0f;
		}
		else
		{
			thirdWordChance = 0.9f;
		}
		// Words1 is indexed by tier minus 1, so tier must be at least 1.
		firstWord = ItemFunctions.arrays.Words1[tier - 1].word[UnityEngine.Random.Range(0, ItemFunctions.arrays.Words1[tier - 1].word.Length)];
		secondWord = ItemFunctions.arrays.Words2[type].word[UnityEngine.Random.Range(0, ItemFunctions.arrays.Words2[type].word.Length)];
		string result;
		if (tier < 5)
		{
			// The third word is drawn before the chance test, so it uses up a random number even
			// when the name leaves it out.
			thirdWord = ItemFunctions.arrays.Words3[UnityEngine.Random.Range(0, ItemFunctions.arrays.Words3.Length)];
			if (UnityEngine.Random.value < thirdWordChance)
			{
				result = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(firstWord, " "), secondWord), " "), thirdWord);
			}
			else
			{
				result = RuntimeServices.op_Addition(RuntimeServices.op_Addition(firstWord, " "), secondWord);
			}
		}
		else
		{
			result = ItemFunctions.arrays.WordsComplete[type].word[UnityEngine.Random.Range(0, ItemFunctions.arrays.WordsComplete[type].word.Length)];
		}
		return result;
	}
	/// <summary>
	/// Wraps a clone of a fixed template in a new world entry and returns its iD, without any
	/// randomisation. It raises itemSpawnCount, stores the new count as both the instance iD and
	/// the item iD, and pushes the instance to the end of activeFloor.worldItems. SpawnMoney and
	/// AddJellymanFlaskToInv rely on it being the last entry afterwards.
	/// </summary>
	public virtual int Create(Item item)
	{
		ItemInstance itemInstance = null;
		// The counter is read, increased and written back through the runtime. The propagate call
		// below makes sure characterData's activeCharacter holds the new count.
		object spawnCount = RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"), 1);
		object activeCharacter = UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter");
		RuntimeServices.SetProperty(activeCharacter, "itemSpawnCount", spawnCount);
		UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[]
		{
			new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(this.characterData, "activeCharacter", activeCharacter)
		});
		itemInstance = new ItemInstance();
		itemInstance.item = item.Clone();
		// Read back after the increment, so the item's iD is the old count plus one.
		itemInstance.iD = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"));
		itemInstance.item.iD = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"));
		UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "Push", new object[]
		{
			itemInstance
		}, typeof(MonoBehaviour));
		return itemInstance.iD;
	}
	/// <summary>
	/// Adds the summed change of every baseArmorModifiers entry to baseArmorMax, then fills index
	/// 0..99 with the armor maximum for levels 1..100. The sum is added to the stored field rather
	/// than assigned, so each call raises the base again.
	/// </summary>
	public virtual float[] FillArmorMaxLookUpTable()
	{
		float[] table = new float[100];
		int i = 0;
		while (i < this.baseArmorModifiers.Length)
		{
			// Truncated to int after each addition, so a fractional change is cut on every step:
			// 10 plus 2.5 becomes 12.
			this.baseArmorMax = (int) ((float) this.baseArmorMax + this.baseArmorModifiers[i].change);
			i++;
		}
		i = 0;
		while (i < 100)
		{
			// Index i holds the value for level i + 1.
			table[i] = this.GetArmorMaxForLevel(i + 1);
			i++;
		}
		return table;
	}
	/// <summary>
	/// Scales baseArmorMax by the player level curve that GlobalGameControls provides for lvl.
	/// </summary>
	public virtual float GetArmorMaxForLevel(int lvl)
	{
		return this.globalGameControls.GetCurveForCustomPlayerLevel((float) this.baseArmorMax, lvl);
	}
	/// <summary>
	/// Estimates maximum attribute values for levels 1..100 at index level minus 1, as 3 * index
	/// plus 11 times a level curve. Indices 0-4 use tier goodness 0, 5-8 use 1, 9-12 use 2 and 13
	/// on use 3. The first two entries after each switch to tier 3 and tier 4 goodness are damped
	/// to 70% and 90%, which softens the jump between brackets.
	/// </summary>
	public virtual float[] FillAttributeMaxEstLookUpTable()
	{
		float[] table = new float[100];
		int level;
		int tier2Start = 5;
		int tier3Start = 9;
		int tier4Start = 13;
		this.baseAttributeMaxEst = 11;
		level = 0;
		while (level < tier2Start)
		{
			// 3 * level is exact, the curve part is fractional, and the sum is stored as a float.
			table[level] = (float) (3 * level + this.baseAttributeMaxEst * this.globalGameControls.GetCurveForCustomPlayerLevel(this.globalGameControls.itemTierGoodness[0], level + 1));
			level++;
		}
		level = tier2Start;
		while (level < tier3Start)
		{
			table[level] = (float) (3 * level + this.baseAttributeMaxEst * this.globalGameControls.GetCurveForCustomPlayerLevel(this.globalGameControls.itemTierGoodness[1], level + 1));
			level++;
		}
		level = tier3Start;
		while (level < tier4Start)
		{
			table[level] = (float) (3 * level + this.baseAttributeMaxEst * this.globalGameControls.GetCurveForCustomPlayerLevel(this.globalGameControls.itemTierGoodness[2], level + 1));
			level++;
		}
		// Indices 9 and 10 are the first entries on tier 3 goodness, scaled to 70% and 90%.
		table[tier3Start] = table[tier3Start] * 0.7f;
		table[(tier3Start) + 1] = table[(tier3Start) + 1] * 0.9f;
		level = tier4Start;
		while (level < 100)
		{
			table[level] = (float) (3 * level + this.baseAttributeMaxEst * this.globalGameControls.GetCurveForCustomPlayerLevel(this.globalGameControls.itemTierGoodness[3], level + 1));
			level++;
		}
		// The same damping for indices 13 and 14, the first entries on tier 4 goodness.
		table[tier4Start] = table[tier4Start] * 0.7f;
		table[(tier4Start) + 1] = table[(tier4Start) + 1] * 0.9f;
		return table;
	}
	/// <summary>
	/// Single-level version that always uses tier 4 goodness. It adds 3 * lvl and evaluates the
	/// curve at lvl, while the table stores 3 * (level - 1) with the curve at level, so for the
	/// same level from index 13 on the two differ by 3.
	/// </summary>
	public virtual float GetAttributeMaxEstForLevel(int lvl)
	{
		return (float)(3 * lvl) + (float) this.baseAttributeMaxEst * this.globalGameControls.GetCurveForCustomPlayerLevel(this.globalGameControls.itemTierGoodness[3], lvl);
	}
	/// <summary>
	/// Debug helper: a random tier 4 item of type 3 fifty units ahead, plus a spider boss bonus
	/// roll sixteen units beyond it.
	/// </summary>
	public virtual void MakeTestStuff()
	{
		this.Spawn(this.globalGameControls.player.transform.position + this.globalGameControls.player.transform.forward * 50, this.CreateRandomized(3, 4));
		this.SpawnSpiderBossExtraItem(this.globalGameControls.player.transform.position + this.globalGameControls.player.transform.forward * 66f, this.globalGameControls.player.transform.forward);
	}
	/// <summary>
	/// Rebuilds a name from stored word indices, so an item's name can be regenerated from w1, w2
	/// and w3. A negative w3 means no third word. The word lists are indexed by tier minus 1 and by
	/// type, as in RandomName.
	/// </summary>
	public virtual string GetItemNameFromWs(int w1, int w2, int w3, int type, int tier)
	{
		string result = null;
		result = RuntimeServices.op_Addition(RuntimeServices.op_Addition(ItemFunctions.arrays.Words1[tier - 1].word[w1], " "), ItemFunctions.arrays.Words2[type].word[w2]);
		if (0 <= w3)
		{
			result = RuntimeServices.op_Addition(RuntimeServices.op_Addition(result, " "), ItemFunctions.arrays.Words3[w3]);
		}
		return result;
	}
	/// <summary>
	/// Routes a premade through CreateRandomized with type 1. Because currentPremadeIndex is set,
	/// the template branch is skipped and the premade's own type replaces the 1 after cloning.
	/// Goodness is still computed for type 1 on the plain curve, and requirements, modifiers and
	/// skills are rolled for the given tier.
	/// </summary>
	public virtual int CreateGeneralPremade(int ind, int tier)
	{
		this.currentPremadeIndex = ind;
		return this.CreateRandomized(1, tier);
	}
	/// <summary>
	/// Main random item generator. It rolls goodness, picks a template, premade or legendary base,
	/// and names and textures it. Then it sets damage, requirements, elemental rolls, level,
	/// modifiers and skills, pushes the item to worldItems and returns its iD. Tier runs 1 to 5,
	/// and many lookups index by tier minus 1. Two fields set by other methods steer it and are
	/// reset on the way out: currentPremadeIndex and makingMasterDisRewardFromItemLevel.
	/// </summary>
	public virtual int CreateRandomized(int typeInit, int tier)
	{
		int wandIndex = 0;
		// Cleared on every call so that AddRandomSkills only charges for a special skill added
		// below for this item.
		this.currentItemHasSpecialSkill = false;
		int type = typeInit;
		ItemInstance itemInstance = null;
		object spawnCount = RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"), 1);
		object activeCharacter = UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter");
		RuntimeServices.SetProperty(activeCharacter, "itemSpawnCount", spawnCount);
		UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[]
		{
			new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(this.characterData, "activeCharacter", activeCharacter)
		});
		itemInstance = new ItemInstance();
		itemInstance.iD = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"));
		float luck = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(this.characterData, "GetLuck", new object[0], typeof(MonoBehaviour)));
		float goodness;
		// Goodness comes from one of three curves. A forced disassembly level uses the player
		// level curve at that level, at least 1. Types 11, 20, 22 and 23, which this method also
		// treats as components, use the dungeon level curve at floor + accumDLevel + 1. All other
		// types use the general curve. In each case the base value is itemTierGoodness[tier - 1].
		if (0 <= this.makingMasterDisRewardFromItemLevel)
		{
			goodness = this.globalGameControls.GetCurveForCustomPlayerLevel(this.globalGameControls.itemTierGoodness[tier - 1], Mathf.Max(this.makingMasterDisRewardFromItemLevel, 1));
		}
		else if (type == 11 || type == 20 || type == 22 || type == 23)
		{
			goodness = this.globalGameControls.GetCurveForCustomDungeonLevel(this.globalGameControls.itemTierGoodness[tier - 1], RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor"), UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "accumDLevel")), 1)));
		}
		else
		{
			goodness = this.globalGameControls.GetCurveAt(this.globalGameControls.itemTierGoodness[tier - 1]);
		}
		// One variance roll applied to the whole goodness: with randomModifierVariance 0.1, a
		// goodness of 10 ends up between 9 and 11.
		goodness *= 1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance);
		bool isWeapon = false;
		bool isComponent = false;
		// Tiers 1 to 4 without a premade use templates plus random words and textures. Tier 5, or
		// any call with a premade set, goes to the else branch below.
		if (tier != 5 && this.currentPremadeIndex < 0)
		{
			if (type != 4)
			{
				itemInstance.item = this.templateItems[type].Clone();
			}
			else
			{
				// Rounding a range widened by 0.499 on each side gives 0 to 5 with nearly equal
				// odds. The texture switches below use the same pattern with Length - 0.501 to
				// pick any index from 0 to Length - 1.
				wandIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, 5.499f));
				itemInstance.item = this.wandTemplateItems[wandIndex].Clone();
			}
			// The word indices are stored so that GetItemNameFromWs can rebuild the name later.
			itemInstance.item.w1 = UnityEngine.Random.Range(0, ItemFunctions.arrays.Words1[tier - 1].word.Length);
			itemInstance.item.w2 = UnityEngine.Random.Range(0, ItemFunctions.arrays.Words2[type].word.Length);
			if (UnityEngine.Random.value < this.tierWord3Probabilities[tier - 1])
			{
				itemInstance.item.w3 = UnityEngine.Random.Range(0, ItemFunctions.arrays.Words3.Length);
			}
			else
			{
				itemInstance.item.w3 = -1;
			}
			string itemName = this.GetItemNameFromWs(itemInstance.item.w1, itemInstance.item.w2, itemInstance.item.w3, type, tier);
			itemInstance.item.name = itemName;
			// Stored on the item below so that SetItemTexturesFromIndex can restore the same
			// textures. A type without a case here keeps its template textures and index 0.
			int textureIndex = 0;
			// Each type reads its own texture set for tiers 1 to 4 and sets the weapon and
			// component flags used for base damage and the component multiplier. Types 1, 2, 3 and
			// 16 are weapons, and 11, 20, 22 and 23 are both weapon and component; type 4 is
			// neither here. Types 8, 9 and 18 copy two textures, 10 copies five, 17 copies the
			// whole chosen set, and the rest take one.
			switch (type)
			{
			case 1:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShortswordsT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexShortswordsT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShortswordsT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexShortswordsT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShortswordsT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexShortswordsT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShortswordsT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexShortswordsT4[textureIndex];
					break;
				}
				isWeapon = true;
				break;
			case 2:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexAxesT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexAxesT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexAxesT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexAxesT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexAxesT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexAxesT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexAxesT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexAxesT4[textureIndex];
					break;
				}
				isWeapon = true;
				break;
			case 3:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexMacesT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexMacesT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexMacesT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexMacesT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexMacesT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexMacesT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexMacesT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexMacesT4[textureIndex];
					break;
				}
				isWeapon = true;
				break;
			case 4:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					// Wand textures are grouped first by the wand template index, then by texture.
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexWandsT1[wandIndex].y.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexWandsT1[wandIndex].y[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexWandsT2[wandIndex].y.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexWandsT2[wandIndex].y[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexWandsT3[wandIndex].y.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexWandsT3[wandIndex].y[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexWandsT4[wandIndex].y.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexWandsT4[wandIndex].y[textureIndex];
					break;
				}
				break;
			case 5:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexRingsT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexRingsT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexRingsT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexRingsT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexRingsT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexRingsT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexRingsT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexRingsT4[textureIndex];
					break;
				}
				break;
			case 6:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexAmuletsT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexAmuletsT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexAmuletsT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexAmuletsT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexAmuletsT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexAmuletsT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexAmuletsT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexAmuletsT4[textureIndex];
					break;
				}
				break;
			case 7:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexHelmetsT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexHelmetsT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexHelmetsT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexHelmetsT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexHelmetsT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexHelmetsT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexHelmetsT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexHelmetsT4[textureIndex];
					break;
				}
				break;
			case 8:
				itemInstance.item.textures = new Texture2D[2];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShouldersT1.Length - 0.501f));
					// Multi-part textures are copied from the chosen set, which must hold at least
					// 2 entries, or 5 for type 10.
					System.Array.Copy(ItemFunctions.arrays.TexShouldersT1[textureIndex].y, itemInstance.item.textures, 2);
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShouldersT2.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexShouldersT2[textureIndex].y, itemInstance.item.textures, 2);
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShouldersT3.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexShouldersT3[textureIndex].y, itemInstance.item.textures, 2);
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShouldersT4.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexShouldersT4[textureIndex].y, itemInstance.item.textures, 2);
					break;
				}
				break;
			case 9:
				itemInstance.item.textures = new Texture2D[2];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexBootsT1.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexBootsT1[textureIndex].y, itemInstance.item.textures, 2);
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexBootsT2.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexBootsT2[textureIndex].y, itemInstance.item.textures, 2);
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexBootsT3.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexBootsT3[textureIndex].y, itemInstance.item.textures, 2);
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexBootsT4.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexBootsT4[textureIndex].y, itemInstance.item.textures, 2);
					break;
				}
				break;
			case 10:
				itemInstance.item.textures = new Texture2D[5];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexGlovesT1.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexGlovesT1[textureIndex].y, itemInstance.item.textures, 5);
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexGlovesT2.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexGlovesT2[textureIndex].y, itemInstance.item.textures, 5);
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexGlovesT3.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexGlovesT3[textureIndex].y, itemInstance.item.textures, 5);
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexGlovesT4.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexGlovesT4[textureIndex].y, itemInstance.item.textures, 5);
					break;
				}
				break;
			case 11:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexLongbladesT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexLongbladesT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexLongbladesT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexLongbladesT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexLongbladesT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexLongbladesT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexLongbladesT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexLongbladesT4[textureIndex];
					break;
				}
				isWeapon = true;
				isComponent = true;
				break;
			case 12:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexHiltsT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexHiltsT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexHiltsT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexHiltsT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexHiltsT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexHiltsT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexHiltsT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexHiltsT4[textureIndex];
					break;
				}
				break;
			case 13:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexGuardsT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexGuardsT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexGuardsT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexGuardsT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexGuardsT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexGuardsT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexGuardsT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexGuardsT4[textureIndex];
					break;
				}
				break;
			case 14:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexGemsT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexGemsT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexGemsT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexGemsT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexGemsT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexGemsT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexGemsT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexGemsT4[textureIndex];
					break;
				}
				break;
			case 15:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexMiscPartsT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexMiscPartsT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexMiscPartsT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexMiscPartsT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexMiscPartsT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexMiscPartsT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexMiscPartsT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexMiscPartsT4[textureIndex];
					break;
				}
				break;
			case 16:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexLongswordsT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexLongswordsT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexLongswordsT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexLongswordsT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexLongswordsT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexLongswordsT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexLongswordsT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexLongswordsT4[textureIndex];
					break;
				}
				isWeapon = true;
				break;
			case 17:
				itemInstance.item.textures = new Texture2D[5];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexChestsT1.Length - 0.501f));
					// Copies every texture in the chosen set into the five-slot array, so a chest
					// set may hold at most 5.
					System.Array.Copy(ItemFunctions.arrays.TexChestsT1[textureIndex].y, itemInstance.item.textures, ItemFunctions.arrays.TexChestsT1[textureIndex].y.Length);
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexChestsT2.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexChestsT2[textureIndex].y, itemInstance.item.textures, ItemFunctions.arrays.TexChestsT2[textureIndex].y.Length);
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexChestsT3.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexChestsT3[textureIndex].y, itemInstance.item.textures, ItemFunctions.arrays.TexChestsT3[textureIndex].y.Length);
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexChestsT4.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexChestsT4[textureIndex].y, itemInstance.item.textures, ItemFunctions.arrays.TexChestsT4[textureIndex].y.Length);
					break;
				}
				break;
			case 18:
				itemInstance.item.textures = new Texture2D[2];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexPantsT1.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexPantsT1[textureIndex].y, itemInstance.item.textures, 2);
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexPantsT2.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexPantsT2[textureIndex].y, itemInstance.item.textures, 2);
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexPantsT3.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexPantsT3[textureIndex].y, itemInstance.item.textures, 2);
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexPantsT4.Length - 0.501f));
					System.Array.Copy(ItemFunctions.arrays.TexPantsT4[textureIndex].y, itemInstance.item.textures, 2);
					break;
				}
				break;
			case 20:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShortbladesT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexShortbladesT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShortbladesT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexShortbladesT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShortbladesT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexShortbladesT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShortbladesT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexShortbladesT4[textureIndex];
					break;
				}
				isWeapon = true;
				isComponent = true;
				break;
			case 22:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexAxeheadsT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexAxeheadsT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexAxeheadsT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexAxeheadsT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexAxeheadsT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexAxeheadsT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexAxeheadsT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexAxeheadsT4[textureIndex];
					break;
				}
				isWeapon = true;
				isComponent = true;
				break;
			case 23:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexMaceheadsT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexMaceheadsT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexMaceheadsT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexMaceheadsT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexMaceheadsT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexMaceheadsT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexMaceheadsT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexMaceheadsT4[textureIndex];
					break;
				}
				isWeapon = true;
				isComponent = true;
				break;
			case 24:
				itemInstance.item.textures = new Texture2D[1];
				switch (tier)
				{
				case 1:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShaftsT1.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexShaftsT1[textureIndex];
					break;
				case 2:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShaftsT2.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexShaftsT2[textureIndex];
					break;
				case 3:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShaftsT3.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexShaftsT3[textureIndex];
					break;
				case 4:
					textureIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.TexShaftsT4.Length - 0.501f));
					itemInstance.item.textures[0] = ItemFunctions.arrays.TexShaftsT4[textureIndex];
					break;
				}
				break;
			}
			itemInstance.item.textureIndex = textureIndex;
		}
		else
		{
			// A premade takes precedence; otherwise tier 5 picks a random legendary of the
			// requested type. Either way the item's own type then replaces the requested one, and
			// the weapon and component flags are recomputed from it.
			if (this.currentPremadeIndex >= 0)
			{
				itemInstance.item = this.generalPremadeItems[this.currentPremadeIndex].Clone();
			}
			else
			{
				itemInstance.item = ItemFunctions.arrays.legendaryItems[type].items[UnityEngine.Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, ItemFunctions.arrays.legendaryItems[type].items.Length - 0.501f))].Clone();
			}
			type = itemInstance.item.type;
			isWeapon = type == 1 || type == 2 || type == 3 || type == 11 || type == 16 || type == 20 || type == 22 || type == 23;
			isComponent = type == 11 || type == 20 || type == 22 || type == 23;
		}
		// Weapons take the global base damage for their type before goodness scales it.
		// Non-weapons scale whatever damage their template carries.
		if (isWeapon)
		{
			itemInstance.item.damageMin = GlobalGameControls.itemsBaseDmgMin[type];
			itemInstance.item.damageMax = GlobalGameControls.itemsBaseDmgMax[type];
		}
		// Min and max each get their own variance roll, so their ratio can shift a little.
		itemInstance.item.damageMin = (int) ((float) itemInstance.item.damageMin * (goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance))));
		itemInstance.item.damageMax = (int) ((float) itemInstance.item.damageMax * (goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance))));
		// From tier 3 a weapon may gain a built-in tree 5 skill placed first in skills. Type 2
		// gets skill 9 and damageType 4. Type 3 gets skill 11, with mana cost and a damage factor
		// read from its first stage. Type 16 gets skill 10 with a damage bonus. Only types 2 and 3
		// set currentItemHasSpecialSkill, which charges a category 2 cost in AddRandomSkills.
		if (isWeapon && tier >= 3 && UnityEngine.Random.value < this.globalGameControls.specialItemSkillRate)
		{
			if (type == 2)
			{
				if (itemInstance.item.skills == null)
				{
					itemInstance.item.skills = new UnityScript.Lang.Array();
				}
				// Unshift puts the built-in skill at index 0, ahead of any random skills added
				// later.
				itemInstance.item.skills.Unshift(new Vector3(5, 9, 1));
				itemInstance.item.damageType = 4;
				this.currentItemHasSpecialSkill = true;
			}
			else if (type == 3)
			{
				if (itemInstance.item.skills == null)
				{
					itemInstance.item.skills = new UnityScript.Lang.Array();
				}
				itemInstance.item.skills.Unshift(new Vector3(5, 11, 1));
				// GetValue(1, 2) and GetValue(1, 0) read values from the skill's first stage. The
				// mana cost set here is turned into a share of max mana near the end of this
				// method.
				itemInstance.item.manaCost = (int) this.skillArrays.trees[5].skills[11].stages[0].GetValue(1, 2);
				itemInstance.item.damageMin = (int) ((float) itemInstance.item.damageMin * this.skillArrays.trees[5].skills[11].stages[0].GetValue(1, 0));
				itemInstance.item.damageMax = (int) ((float) itemInstance.item.damageMax * this.skillArrays.trees[5].skills[11].stages[0].GetValue(1, 0));
				// The scaled damage is also copied into accuracy and recoil.
				itemInstance.item.accuracy = itemInstance.item.damageMin;
				itemInstance.item.recoil = itemInstance.item.damageMax;
				this.currentItemHasSpecialSkill = true;
			}
			else if (type == 16)
			{
				if (itemInstance.item.skills == null)
				{
					itemInstance.item.skills = new UnityScript.Lang.Array();
				}
				itemInstance.item.skills.Unshift(new Vector3(5, 10, 1));
				// Here accuracy and recoil keep the damage from before the bonus, and damage then
				// grows by the factor 1 + GetValue(1, 1).
				itemInstance.item.accuracy = itemInstance.item.damageMin;
				itemInstance.item.recoil = itemInstance.item.damageMax;
				itemInstance.item.damageMin = (int) ((float) itemInstance.item.damageMin * (1 + this.skillArrays.trees[5].skills[10].stages[0].GetValue(1, 1)));
				itemInstance.item.damageMax = (int) ((float) itemInstance.item.damageMax * (1 + this.skillArrays.trees[5].skills[10].stages[0].GetValue(1, 1)));
			}
		}
		// Components keep baseComponentDmgMulti of the damage they rolled.
		if (isComponent)
		{
			itemInstance.item.damageMin = (int) ((float) itemInstance.item.damageMin * this.globalGameControls.baseComponentDmgMulti);
			itemInstance.item.damageMax = (int) ((float) itemInstance.item.damageMax * this.globalGameControls.baseComponentDmgMulti);
		}
		// Keeps damageMin at least 1 and no higher than damageMax.
		itemInstance.item.damageMin = Mathf.Clamp(itemInstance.item.damageMin, 1, itemInstance.item.damageMax);
		// Tiers above 1 get attribute requirements. maxRequirement is baseAttributePointsPerLevel
		// * (level - 2), and midRequirement is the mean of that and the level, rounded down.
		// Example: 3 points per level at level 10 gives 24 and 17. Tier 2 caps a requirement at 17
		// and higher tiers at 24, but an item with several requirements caps each one at 17.
		if (tier > 1)
		{
			int maxRequirement = RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Multiply", this.globalGameControls.baseAttributePointsPerLevel, RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "level"), 2)));
			int playerLevel = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "level"));
			// The integer division happens before FloorToInt, so an odd sum rounds down: 24 + 11
			// gives 17.
			int midRequirement = Mathf.FloorToInt((float) ((maxRequirement + playerLevel) / 2));
			int maxRequirementCount = 1;
			int minRequirementCount = 0;
			// Requirement counts by tier: tier 2 has a minimum of 0 or 1 (even odds), tier 3
			// exactly one, tier 4 one or two, and tier 5 two or three. A count above the minimum
			// needs the itemMultiReqChance roll to succeed; otherwise the minimum is used.
			if (tier == 2)
			{
				maxRequirement = midRequirement;
				if (UnityEngine.Random.value < 0.5f)
				{
					minRequirementCount = 1;
				}
			}
			else
			{
				minRequirementCount = 1;
				if (tier == 4)
				{
					maxRequirementCount = 2;
				}
				else if (tier == 5)
				{
					maxRequirementCount = 3;
					minRequirementCount = 2;
				}
			}
			int requirementCount = minRequirementCount;
			if (UnityEngine.Random.value < this.globalGameControls.itemMultiReqChance)
			{
				requirementCount = UnityEngine.Random.Range(minRequirementCount, maxRequirementCount + 1);
			}
			int attributeIndex;
			itemInstance.item.requirements = new Modifier[requirementCount];
			for (int i = 0; i < itemInstance.item.requirements.Length; i++)
			{
				itemInstance.item.requirements[i] = new Modifier();
				// Each requirement picks its attribute independently, so two requirements can name
				// the same attribute.
				attributeIndex = UnityEngine.Random.Range(0, this.basicAttributes.Length);
				itemInstance.item.requirements[i].attribute = this.basicAttributes[attributeIndex];
				itemInstance.item.requirements[i].attEnum = this.basicAttributesEnum[attributeIndex];
				if (requirementCount > 1)
				{
					// Random.Range with ints leaves out the upper bound, hence the + 1.
					itemInstance.item.requirements[i].change = UnityEngine.Random.Range(playerLevel, midRequirement + 1);
				}
				else
				{
					itemInstance.item.requirements[i].change = UnityEngine.Random.Range(playerLevel, maxRequirement + 1);
				}
			}
		}
		// Type 14 is not flagged as a weapon here. With even odds it gets either fire or ice
		// damage: the template's values for that element scaled by baseElementalDamageMulti,
		// goodness and variance, with the other element zeroed. The proc chance uses the tier's
		// base goodness rather than the rolled goodness.
		if (type == 14)
		{
			float tierGoodness = this.globalGameControls.itemTierGoodness[tier - 1];
			if (UnityEngine.Random.value > 0.5f)
			{
				itemInstance.item.fireDamageMin = (int) ((float) itemInstance.item.fireDamageMin * (this.globalGameControls.baseElementalDamageMulti * goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance))));
				itemInstance.item.fireDamageMax = (int) ((float) itemInstance.item.fireDamageMax * (this.globalGameControls.baseElementalDamageMulti * goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance))));
				itemInstance.item.iceDamageMin = 0;
				itemInstance.item.iceDamageMax = 0;
				itemInstance.item.fireDamageProcChance = this.globalGameControls.baseItemProcChance * tierGoodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance));
			}
			else
			{
				itemInstance.item.iceDamageMin = (int) ((float) itemInstance.item.iceDamageMin * (this.globalGameControls.baseElementalDamageMulti * goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance))));
				itemInstance.item.iceDamageMax = (int) ((float) itemInstance.item.iceDamageMax * (this.globalGameControls.baseElementalDamageMulti * goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance))));
				itemInstance.item.fireDamageMin = 0;
				itemInstance.item.fireDamageMax = 0;
				itemInstance.item.iceDamageProcChance = this.globalGameControls.baseItemProcChance * tierGoodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance));
			}
		}
		itemInstance.item.tier = tier;
		// Uses the forced disassembly level when it is positive; otherwise estimates a player
		// level from the current floor.
		if (0 < this.makingMasterDisRewardFromItemLevel)
		{
			itemInstance.item.level = this.makingMasterDisRewardFromItemLevel;
		}
		else
		{
			itemInstance.item.level = this.globalGameControls.GetEstimatedPlayerLevelFromDungeonLevel(RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor")));
		}
		// Reset here so that the forced level affects only this one item.
		this.makingMasterDisRewardFromItemLevel = -1;
		// The level requirement sits itemlevelReqMinus below the item level, but is never above
		// the character's current level.
		itemInstance.item.levelReq = itemInstance.item.level - this.globalGameControls.itemlevelReqMinus;
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", itemInstance.item.levelReq, UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "level"))))
		{
			itemInstance.item.levelReq = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "level"));
		}
		// A fresh array with one slot per baseSpecialModifiers entry. Slots that are never set
		// stay zero vectors.
		itemInstance.item.specialModifiers = new Vector3[this.baseSpecialModifiers.Length];
		// Random modifier path. modifierCount is 0 at tier 1, 1 to about half of
		// maxRandomModifiers at tier 2, and about 1 to maxRandomModifiers from tier 3. Armor types
		// and wand indices 1 and 3 push a base modifier first, set firstRandomModifier to 1 and
		// add one to the count, so they still receive the same number of random modifiers.
		if (tier < 10)
		{
			int modifierCount = 0;
			if (tier > 1)
			{
				if (tier == 2)
				{
					modifierCount = UnityEngine.Random.Range(1, Mathf.RoundToInt(this.globalGameControls.maxRandomModifiers / 2) + 1);
				}
				else
				{
					modifierCount = (int) UnityEngine.Random.Range(1f, this.globalGameControls.maxRandomModifiers + 1);
				}
			}
			// luck comes from characterData.GetLuck. Only luck above 1 helps: a luck of 1.3 gives
			// a 30% chance of one extra modifier.
			if (UnityEngine.Random.value < luck - 1)
			{
				modifierCount++;
			}
			int firstRandomModifier = 0;
			UnityScript.Lang.Array modifiers = new UnityScript.Lang.Array();
			// The chain below sets the weapon flag again for weapon types and adds the base
			// modifiers for wands and armor.
			if (type == 1)
			{
				isWeapon = true;
			}
			else if (type == 2)
			{
				isWeapon = true;
			}
			else if (type == 3)
			{
				isWeapon = true;
			}
			else if (type == 4)
			{
				// Wand index 1 starts with the kinetic knockback modifier raised by tier *
				// kineticWandKnockbackPerTier. Index 3 starts with baseFirecWandKnockback
				// unchanged.
				if (wandIndex == 1)
				{
					modifiers.Push(this.baseKineticWandKnockback.Clone());
					firstRandomModifier = 1;
					modifierCount++;
					// change is read and written through the runtime because modifiers is an
					// untyped list.
					RuntimeServices.SetProperty(modifiers[0], "change", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(modifiers[0], "change"), tier * this.kineticWandKnockbackPerTier));
				}
				else if (wandIndex == 3)
				{
					modifiers.Push(this.baseFirecWandKnockback.Clone());
					firstRandomModifier = 1;
					modifierCount++;
				}
			}
			else if (type == 7)
			{
				// Armor: the type's base armor modifier is scaled by goodness and one variance
				// roll, then rounded to a whole number. Example: a base change of 10, goodness 3
				// and a roll of 1.1 give 33.
				modifiers.Push(this.baseArmorModifiers[0].Clone());
				RuntimeServices.SetProperty(modifiers[0], "change", RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(modifiers[0], "change"), goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance))));
				RuntimeServices.SetProperty(modifiers[0], "change", Mathf.RoundToInt(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(modifiers[0], "change"))));
				firstRandomModifier = 1;
				modifierCount++;
			}
			else if (type == 8)
			{
				modifiers.Push(this.baseArmorModifiers[1].Clone());
				RuntimeServices.SetProperty(modifiers[0], "change", RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(modifiers[0], "change"), goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance))));
				RuntimeServices.SetProperty(modifiers[0], "change", Mathf.RoundToInt(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(modifiers[0], "change"))));
				firstRandomModifier = 1;
				modifierCount++;
			}
			else if (type == 9)
			{
				modifiers.Push(this.baseArmorModifiers[2].Clone());
				RuntimeServices.SetProperty(modifiers[0], "change", RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(modifiers[0], "change"), goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance))));
				RuntimeServices.SetProperty(modifiers[0], "change", Mathf.RoundToInt(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(modifiers[0], "change"))));
				firstRandomModifier = 1;
				modifierCount++;
			}
			else if (type == 10)
			{
				modifiers.Push(this.baseArmorModifiers[3].Clone());
				RuntimeServices.SetProperty(modifiers[0], "change", RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(modifiers[0], "change"), goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance))));
				RuntimeServices.SetProperty(modifiers[0], "change", Mathf.RoundToInt(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(modifiers[0], "change"))));
				firstRandomModifier = 1;
				modifierCount++;
			}
			else if (type == 11)
			{
				isWeapon = true;
			}
			else if (type == 16)
			{
				isWeapon = true;
			}
			else if (type == 17)
			{
				modifiers.Push(this.baseArmorModifiers[4].Clone());
				RuntimeServices.SetProperty(modifiers[0], "change", RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(modifiers[0], "change"), goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance))));
				RuntimeServices.SetProperty(modifiers[0], "change", Mathf.RoundToInt(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(modifiers[0], "change"))));
				firstRandomModifier = 1;
				modifierCount++;
			}
			else if (type == 18)
			{
				modifiers.Push(this.baseArmorModifiers[5].Clone());
				RuntimeServices.SetProperty(modifiers[0], "change", RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(modifiers[0], "change"), goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance))));
				RuntimeServices.SetProperty(modifiers[0], "change", Mathf.RoundToInt(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(modifiers[0], "change"))));
				firstRandomModifier = 1;
				modifierCount++;
			}
			else if (type == 20)
			{
				isWeapon = true;
			}
			else if (type == 22)
			{
				isWeapon = true;
			}
			else if (type == 23)
			{
				isWeapon = true;
			}
			// From tier 3, a type with allowed special slots may take one, with chance
			// specialModifierBaseChance times modifierCount, and it then costs one regular
			// modifier. Example: a base chance of 0.1 with 4 modifiers gives 40%.
			if (tier >= 3 && 0 < this.possibleSpecialModifiers[type].y.Length && UnityEngine.Random.value < this.globalGameControls.specialModifierBaseChance * modifierCount)
			{
				modifierCount--;
				int specialIndex = this.possibleSpecialModifiers[type].y[UnityEngine.Random.Range(0, this.possibleSpecialModifiers[type].y.Length)];
				itemInstance.item.specialModifiers[specialIndex] = new Vector3(this.baseSpecialModifiers[specialIndex].x, this.baseSpecialModifiers[specialIndex].y, this.baseSpecialModifiers[specialIndex].z);
				itemInstance.item.specialModifiers[specialIndex].x *= 1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance);
				itemInstance.item.specialModifiers[specialIndex].y *= 1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance);
				// Only z is scaled by goodness; x and y get variance alone.
				itemInstance.item.specialModifiers[specialIndex].z *= goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance));
			}
			Modifier modifier = null;
			bool merged;
			// Regular random modifiers. If a new roll has an attribute that is already in the
			// list, that entry's change is doubled instead of a new entry being added.
			// modifierCount then drops by one, which also shortens this loop by one.
			for (int i = firstRandomModifier; i < modifierCount; i++)
			{
				modifier = this.CreateModifier(goodness, tier);
				merged = false;
				if (0 < modifiers.length)
				{
					for (int j = 0; j < modifiers.length; j++)
					{
						// ToBool skips empty list entries before the attribute strings are
						// compared.
						if (RuntimeServices.ToBool(modifiers[j]) && RuntimeServices.EqualityOperator(modifier.attribute, UnityRuntimeServices.GetProperty(modifiers[j], "attribute")))
						{
							RuntimeServices.SetProperty(modifiers[j], "change", RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(modifiers[j], "change"), 2));
							modifierCount--;
							merged = true;
							break;
						}
					}
				}
				if (!merged)
				{
					modifiers.Push(modifier.Clone());
				}
			}
			// Tier 5 items put a clone of their template's first modifier back at the front of the
			// list, and type 9 also gets a permanent flamewalking modifier at the end.
			if (tier == 5)
			{
				Modifier flamewalking = null;
				if (itemInstance.item.modifiers != null && 0 < itemInstance.item.modifiers.Length)
				{
					modifiers.Unshift(itemInstance.item.modifiers[0].Clone());
				}
				if (itemInstance.item.type == 9)
				{
					flamewalking = new Modifier();
					flamewalking.attribute = "Permanent Flamewalking";
					flamewalking.change = 1;
					flamewalking.attEnum = MoAtt.PermanentFlamewalking;
					modifiers.Push(flamewalking);
				}
			}
			// The working list becomes a typed array of clones. Coerce handles any entry the
			// runtime does not already see as a Modifier.
			itemInstance.item.modifiers = new Modifier[modifiers.length];
			for (int i = 0; i < modifiers.length; i++)
			{
				object clone = UnityRuntimeServices.Invoke(modifiers[i], "Clone", new object[0], typeof(MonoBehaviour));
				if (!(clone is Modifier))
				{
					clone = RuntimeServices.Coerce(clone, typeof(Modifier));
				}
				itemInstance.item.modifiers[i] = (Modifier) clone;
			}
			if (itemInstance.item.skills == null)
			{
				itemInstance.item.skills = new UnityScript.Lang.Array();
			}
			// Tier 1 items get no random skills on this path.
			if (1 < itemInstance.item.tier)
			{
				this.AddRandomSkills(itemInstance.item, goodness);
			}
		}
		else
		{
			// Tiers of 10 and up keep the modifiers already on the item and rescale them. Speed,
			// crit and life steal use the curve at the tier's goodness for level 1, with the tier
			// clamped to 1..3. Everything else scales by goodness, and each modifier gets a
			// variance roll. Skills are then added whatever the tier.
			float tierScale;
			for (int i = 0; i < itemInstance.item.modifiers.Length; i++)
			{
				MoAtt attEnum = itemInstance.item.modifiers[i].attEnum;
				if (attEnum == MoAtt.MeleeSpeed || attEnum == MoAtt.RangedSpeed || attEnum == MoAtt.MeleeCrit || attEnum == MoAtt.MeleeLifeSteal || attEnum == MoAtt.RangedCrit)
				{
					tierScale = this.globalGameControls.GetCurveAtCustomLevel(this.globalGameControls.itemTierGoodness[Mathf.Clamp(tier - 1, 0, 2)], 1);
					itemInstance.item.modifiers[i].change *= tierScale;
				}
				else
				{
					itemInstance.item.modifiers[i].change *= goodness;
				}
				itemInstance.item.modifiers[i].change *= 1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance);
			}
			this.AddRandomSkills(itemInstance.item, goodness);
		}
		// Until here manaCost holds a percentage. It becomes that share of the hypothetical max
		// mana at the level estimated from the floor: 20 with a max of 150 gives 30.
		if (itemInstance.item.manaCost > 0)
		{
			int estimatedLevel = this.globalGameControls.GetEstimatedPlayerLevelFromDungeonLevel(RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor")));
			float maxMana = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(this.characterData, "GetHypotheticalMaxMana", new object[]
			{
				estimatedLevel
			}, typeof(MonoBehaviour)));
			itemInstance.item.manaCost = (int) ((float) itemInstance.item.manaCost / 100f * maxMana);
		}
		// A final floor of 1 on weapon damage, after the skill and component steps above.
		if (isWeapon)
		{
			if (itemInstance.item.damageMin < 1)
			{
				itemInstance.item.damageMin = 1;
			}
			if (itemInstance.item.damageMax < 1)
			{
				itemInstance.item.damageMax = 1;
			}
		}
		// The instance is pushed only now, fully built, so callers that read the last worldItems
		// entry get this item.
		UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "Push", new object[]
		{
			itemInstance
		}, typeof(MonoBehaviour));
		// Clears the premade choice so the next call is random again.
		this.currentPremadeIndex = -1;
		// The item iD is set from the same counter value as the instance iD.
		itemInstance.item.iD = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"));
		// Stores the final goodness, variance included, on the item.
		itemInstance.item.goodness = goodness;
		return itemInstance.iD;
	}
	/// <summary>
	/// Grants random skills within a goodness budget. The slots for a category are how many times
	/// its cost fits into goodness; category 3 counts only from tier 3 and category 2 from tier 2.
	/// Passes run from category 3 down. Each slot fires with categorySkillsChance, picks an
	/// eligible skill, stacks it or appends it, and subtracts the cost. Example: goodness 5 and
	/// costs 1, 2, 4 give 5, 2 and 1 slots; one category 3 skill leaves 1, enough for one category
	/// 1 skill.
	/// </summary>
	public virtual void AddRandomSkills(Item item, float goodness)
	{
		float remaining = goodness;
		float tierGoodness = this.globalGameControls.itemTierGoodness[item.tier - 1];
		int[] slotsPerCategory = new int[3];
		if (item.skills == null)
		{
			item.skills = new UnityScript.Lang.Array();
		}
		// Each budget counts from the full goodness on its own, so the slot counts overlap. The
		// shared remaining value is what actually limits the spending.
		float budget3;
		if (item.tier >= 3)
		{
			budget3 = remaining;
			while (budget3 >= this.skillCategoryGoodnessCost[2])
			{
				slotsPerCategory[2] = slotsPerCategory[2] + 1;
				budget3 -= this.skillCategoryGoodnessCost[2];
			}
		}
		float budget2;
		if (item.tier >= 2)
		{
			budget2 = remaining;
			while (budget2 >= this.skillCategoryGoodnessCost[1])
			{
				slotsPerCategory[1] = slotsPerCategory[1] + 1;
				budget2 -= this.skillCategoryGoodnessCost[1];
			}
		}
		float budget1;
		for (budget1 = remaining; budget1 >= this.skillCategoryGoodnessCost[0]; budget1 -= this.skillCategoryGoodnessCost[0])
		{
			slotsPerCategory[0] = slotsPerCategory[0] + 1;
		}
		// Filters the pools by item.type before any pick.
		this.RoundUpEligibleSkills(item.type);
		Vector3 skill = default(Vector3);
		int pick;
		bool handled;
		int[] pickedPerCategory = new int[3];
		int safety = 0;
		// The length before any additions; the loop below stops once the list has grown past it.
		int initialSkillCount = item.skills.length;
		// A built-in special skill from CreateRandomized costs one category 2 charge against the
		// budget.
		if (this.currentItemHasSpecialSkill)
		{
			remaining -= this.skillCategoryGoodnessCost[1];
			this.currentItemHasSpecialSkill = false;
		}
		// Returns without adding skills when less than one category 1 cost is left.
		if (remaining < this.skillCategoryGoodnessCost[0])
		{
			return;
		}
		// Repeats whole passes until at least one skill is appended, giving up after 100. Passes
		// that only stack, add elemental damage or hit maxSkillsAmountPerItem append nothing, so
		// such items can run all 100 passes, which the print below reports.
		while (item.skills.length == initialSkillCount && safety < 100)
		{
			for (int category = 2; category >= 0; category--)
			{
				for (int j = 0; j < slotsPerCategory[category] && remaining >= this.skillCategoryGoodnessCost[category]; j++)
				{
					if (UnityEngine.Random.value < this.globalGameControls.categorySkillsChance[category])
					{
						handled = false;
						pickedPerCategory[category] = pickedPerCategory[category] + 1;
						if (category == 2)
						{
							pick = UnityEngine.Random.Range(0, this.category3SkillsActual.length);
							skill = new Vector3(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(this.category3SkillsActual[pick], "x")), RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(this.category3SkillsActual[pick], "y")), 1);
						}
						else if (category == 1)
						{
							// On an item with no fire or ice damage yet, a category 2 slot may
							// grant ice damage instead of a skill, with chance 1 / pool size. Min
							// uses 1.5 times the elemental multiplier times goodness, max twice
							// that, and the proc chance is clamped to 0..1.
							if (item.fireDamageMin <= 0 && item.iceDamageMin <= 0 && UnityEngine.Random.value < 1f / UnityBuiltins.parseFloat(this.category2SkillsActual.length))
							{
								item.iceDamageMin = (int) (1.5f * this.globalGameControls.baseElementalDamageMulti * goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance)));
								item.iceDamageMax = (int) (1.5f * this.globalGameControls.baseElementalDamageMulti * 2 * goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance)));
								item.iceDamageProcChance = Mathf.Clamp01(this.globalGameControls.baseItemProcChance * tierGoodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance)));
								handled = true;
							}
							else
							{
								pick = UnityEngine.Random.Range(0, this.category2SkillsActual.length);
								skill = new Vector3(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(this.category2SkillsActual[pick], "x")), RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(this.category2SkillsActual[pick], "y")), 1);
							}
						}
						else if (category == 0)
						{
							// Category 1 works the same way for fire damage, without the 1.5
							// factor.
							if (item.fireDamageMin <= 0 && item.iceDamageMin <= 0 && UnityEngine.Random.value < 1f / UnityBuiltins.parseFloat(this.category1SkillsActual.length))
							{
								item.fireDamageMin = (int) (this.globalGameControls.baseElementalDamageMulti * goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance)));
								item.fireDamageMax = (int) (this.globalGameControls.baseElementalDamageMulti * 2 * goodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance)));
								item.fireDamageProcChance = Mathf.Clamp01(this.globalGameControls.baseItemProcChance * tierGoodness * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance)));
								handled = true;
							}
							else
							{
								pick = UnityEngine.Random.Range(0, this.category1SkillsActual.length);
								skill = new Vector3(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(this.category1SkillsActual[pick], "x")), RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(this.category1SkillsActual[pick], "y")), 1);
							}
						}
						// Stacking: a matching (tree, skill) already on the item has its z raised
						// by one instead of getting a second entry.
						for (int k = 0; k < item.skills.length && !handled; k++)
						{
							if (RuntimeServices.EqualityOperator(skill.x, UnityRuntimeServices.GetProperty(item.skills[k], "x")) && RuntimeServices.EqualityOperator(skill.y, UnityRuntimeServices.GetProperty(item.skills[k], "y")))
							{
								RuntimeServices.SetProperty(item.skills[k], "z", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(item.skills[k], "z"), 1));
								handled = true;
							}
						}
						if (!handled)
						{
							// At the cap, continue skips the cost deduction, so the slot is used
							// without charging goodness.
							if (item.skills.length >= this.maxSkillsAmountPerItem)
							{
								continue;
							}
							item.skills.Push(skill);
						}
						remaining -= this.skillCategoryGoodnessCost[category];
					}
				}
			}
			safety++;
		}
		if (safety == 100)
		{
			MonoBehaviour.print("SAFETY == 100");
		}
	}
	/// <summary>
	/// Picks a skill from the unfiltered pools. The category is capped by what tier 2 goodness
	/// affords on the current curve: half the time the cap, 30% one below, 20% two below, never
	/// below 1. Example: a cap of 2 gives category 2 half the time and category 1 the other half.
	/// </summary>
	public virtual Vector2 GetRandomSkill()
	{
		Vector2 result = Vector2.zero;
		float curveAt = this.globalGameControls.GetCurveAt(this.globalGameControls.itemTierGoodness[1]);
		int maxCategory = 1;
		if (curveAt >= this.skillCategoryGoodnessCost[2])
		{
			maxCategory = 3;
		}
		else if (curveAt >= this.skillCategoryGoodnessCost[1])
		{
			maxCategory = 2;
		}
		else
		{
			maxCategory = 1;
		}
		float roll = UnityEngine.Random.value;
		int category = 1;
		if (roll <= 0.5f)
		{
			category = maxCategory;
		}
		else if (roll <= 0.8f)
		{
			category = Mathf.Clamp(maxCategory - 1, 1, 3);
		}
		else
		{
			category = Mathf.Clamp(maxCategory - 2, 1, 3);
		}
		switch (category)
		{
		case 1:
			result = this.category1Skills[UnityEngine.Random.Range(0, this.category1Skills.Length)];
			break;
		case 2:
			result = this.category2Skills[UnityEngine.Random.Range(0, this.category2Skills.Length)];
			break;
		case 3:
			result = this.category3Skills[UnityEngine.Random.Range(0, this.category3Skills.Length)];
			break;
		}
		return result;
	}
	/// <summary>
	/// Returns a random (tree, skill) pair from category 1, 2 or 3; any other value returns (0, 0).
	/// </summary>
	public virtual Vector2 GetRandomSkillByCategory(int cat)
	{
		Vector2 result;
		switch (cat)
		{
		case 1:
			result = this.category1Skills[UnityEngine.Random.Range(0, this.category1Skills.Length)];
			break;
		case 2:
			result = this.category2Skills[UnityEngine.Random.Range(0, this.category2Skills.Length)];
			break;
		case 3:
			result = this.category3Skills[UnityEngine.Random.Range(0, this.category3Skills.Length)];
			break;
		default:
			result = default(Vector2);
			break;
		}
		return result;
	}
	/// <summary>
	/// Adds a random skill of the category to the item, stacking z on a match as AddRandomSkills
	/// does, and returns the chosen pair. It does not check forbidden types or
	/// maxSkillsAmountPerItem, and item.skills must already exist.
	/// </summary>
	public virtual Vector2 AddRandomSkillToItem(Item item, int cat)
	{
		Vector2 randomSkillByCategory = this.GetRandomSkillByCategory(cat);
		bool found = false;
		for (int i = 0; i < item.skills.length && !found; i++)
		{
			if (RuntimeServices.EqualityOperator(randomSkillByCategory.x, UnityRuntimeServices.GetProperty(item.skills[i], "x")) && RuntimeServices.EqualityOperator(randomSkillByCategory.y, UnityRuntimeServices.GetProperty(item.skills[i], "y")))
			{
				RuntimeServices.SetProperty(item.skills[i], "z", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(item.skills[i], "z"), 1));
				found = true;
			}
		}
		if (!found)
		{
			item.skills.Push(new Vector3(randomSkillByCategory.x, randomSkillByCategory.y, 1));
		}
		return randomSkillByCategory;
	}
	/// <summary>
	/// Creates disassembly rewards for a dismantled item and returns their iDs. The count is
	/// round(disAmountRefMax * master disassembler value), at least 1: with the default 3 and a
	/// value of 0.7 that is 2. Each reward's type comes from the item type's table through
	/// disRewardTypeCurve, and its tier from GetBracketTier within limits set by the disassembler
	/// value and the item's tier. Only item types 1, 2, 3 and 16 select a table.
	/// </summary>
	public virtual int[] CreateDisassmblyReward(Item dissedItem)
	{
		float disassemblerValue = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(this.characterData, "GetMasterDisassemblerValue", new object[0], typeof(MonoBehaviour)));
		int rewardCount = Mathf.Max(Mathf.RoundToInt(UnityBuiltins.parseFloat(this.disAmountRefMax) * disassemblerValue), 1);
		int rewardType;
		int rewardTier;
		int[] rewardTypes = null;
		switch (dissedItem.type)
		{
		case 1:
			rewardTypes = this.disRewardTypesShortsword;
			break;
		case 2:
			rewardTypes = this.disRewardTypesAxe;
			break;
		case 3:
			rewardTypes = this.disRewardTypesMace;
			break;
		case 16:
			rewardTypes = this.disRewardTypesLongsword;
			break;
		}
		float progress;
		// Higher tiers start further along the table: tier 4 gives 0.5 * 4 / 5 = 0.4. Each later
		// reward adds i / (length - 1), which is 0.25 per step for five entries, so later rewards
		// lean toward the end of the table.
		float baseProgress = 0.5f * (UnityBuiltins.parseFloat(dissedItem.tier) / 5f);
		// 1 for tier 4 items and 2 for tier 5, otherwise 0; it moves the bracket used for reward
		// tiers up.
		int bracketBonus = Mathf.Max(dissedItem.tier - 3, 0);
		int[] rewards = new int[rewardCount];
		for (int i = 0; i < rewardCount; i++)
		{
			progress = baseProgress + (UnityBuiltins.parseFloat(i) / (float) (rewardTypes.Length - 1));
			// The curve is read at a random point from progress to 1, scaled by length - 0.51,
			// rounded and clamped into the table. Example with five entries: a curve value of 0.5
			// gives 2.245, which is index 2.
			rewardType = rewardTypes[Mathf.Clamp(Mathf.RoundToInt(this.disRewardTypeCurve.Evaluate(UnityEngine.Random.Range(progress, 1f)) * (float) (rewardTypes.Length - 0.51f)), 0, rewardTypes.Length - 1)];
			// A value below 0.1 always gives tier 1. Above 0.2, the first reward from a tier 3+
			// item has a minimum one tier below the item. Below 0.6 tiers come from bracket 1 plus
			// bracketBonus; from 0.6 up, a roll above progress uses bracket 2 plus the bonus, at
			// most 3. Every result stays at or below the item's tier.
			if (disassemblerValue >= 0.1f)
			{
				int minTier;
				if (disassemblerValue > 0.2f)
				{
					if (dissedItem.tier >= 3 && i == 0)
					{
						minTier = dissedItem.tier - 1;
					}
					else
					{
						minTier = 1;
					}
				}
				else
				{
					minTier = 1;
				}
				if (disassemblerValue < 0.6f)
				{
					rewardTier = Mathf.Clamp(this.GetBracketTier(1 + bracketBonus), minTier, dissedItem.tier);
				}
				else if (UnityEngine.Random.value > progress)
				{
					rewardTier = Mathf.Clamp(this.GetBracketTier(Mathf.Min(2 + bracketBonus, 3)), minTier, dissedItem.tier);
				}
				else
				{
					rewardTier = Mathf.Clamp(this.GetBracketTier(1 + bracketBonus), minTier, dissedItem.tier);
				}
			}
			else
			{
				rewardTier = 1;
			}
			// Set immediately before each CreateRandomized call, because that call resets it; each
			// reward takes the dismantled item's level.
			this.makingMasterDisRewardFromItemLevel = dissedItem.level;
			rewards[i] = this.CreateRandomized(rewardType, rewardTier);
		}
		this.makingMasterDisRewardFromItemLevel = -1;
		return rewards;
	}
	/// <summary>
	/// Sorts every skill of trees 0, 1, 2 and 5 into the three category pools by its category
	/// value, storing each as (tree index, skill index). Category values other than 1 to 3 are left
	/// out. The first run prints the pool sizes.
	/// </summary>
	public virtual void RoundUpSkills()
	{
		UnityScript.Lang.Array category1 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array category2 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array category3 = new UnityScript.Lang.Array();
		int tree;
		for (tree = 0; tree < 3; tree++)
		{
			int skill = 0;
			while (skill < this.skillArrays.trees[tree].skills.Length)
			{
				int category = this.skillArrays.trees[tree].skills[skill].category;
				switch (category)
				{
				case 1:
					category1.Push(new Vector2(tree, skill));
					break;
				case 2:
					category2.Push(new Vector2(tree, skill));
					break;
				case 3:
					category3.Push(new Vector2(tree, skill));
					break;
				}
				skill++;
			}
		}
		int index = 0;
		int specialCategory;
		// Tree 5 is added in a separate pass; trees 3 and 4 are not scanned.
		while (index < this.skillArrays.trees[5].skills.Length)
		{
			specialCategory = this.skillArrays.trees[5].skills[index].category;
			switch (specialCategory)
			{
			case 1:
				category1.Push(new Vector2(5, index));
				break;
			case 2:
				category2.Push(new Vector2(5, index));
				break;
			case 3:
				category3.Push(new Vector2(5, index));
				break;
			}
			index++;
		}
		this.category1Skills = new Vector2[category1.length];
		this.category2Skills = new Vector2[category2.length];
		this.category3Skills = new Vector2[category3.length];
		int i = 0;
		while (i < category1.length)
		{
			// Copies each stored Vector2 into the typed arrays that the pick methods index.
			this.category1Skills[i] = (Vector2) category1[i];
			i++;
		}
		i = 0;
		while (i < category2.length)
		{
			this.category2Skills[i] = (Vector2) category2[i];
			i++;
		}
		i = 0;
		while (i < category3.length)
		{
			this.category3Skills[i] = (Vector2) category3[i];
			i++;
		}
		// printedAmountsYet limits this print to once per component.
		if (!this.printedAmountsYet)
		{
			this.printedAmountsYet = true;
			MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Total skills in game: C1=", category1.length), ", C2="), category2.length), ", C3="), category3.length), ", add 5 for fire-/ice-dmg and specialModifiers(deprecated), totals "), category1.length + category2.length + category3.length + 5));
		}
	}
	/// <summary>
	/// Refills the three filtered pools with the skills whose forbiddenTypes do not list itemType.
	/// The pools are cleared first, so nothing from the previous item carries over.
	/// </summary>
	public virtual void RoundUpEligibleSkills(int itemType)
	{
		this.category1SkillsActual.Clear();
		this.category2SkillsActual.Clear();
		this.category3SkillsActual.Clear();
		bool eligible;
		int i;
		int j;
		i = 0;
		while (i < this.category1Skills.Length)
		{
			eligible = true;
			j = 0;
			// forbiddenTypes is scanned to the end; any match makes the skill ineligible.
			while (j < this.skillArrays.trees[(int) this.category1Skills[i].x].skills[(int) this.category1Skills[i].y].forbiddenTypes.Length)
			{
				if (this.skillArrays.trees[(int) this.category1Skills[i].x].skills[(int) this.category1Skills[i].y].forbiddenTypes[j] == itemType)
				{
					eligible = false;
				}
				j++;
			}
			if (eligible)
			{
				this.category1SkillsActual.Push(this.category1Skills[i]);
			}
			i++;
		}
		i = 0;
		while (i < this.category2Skills.Length)
		{
			eligible = true;
			j = 0;
			while (j < this.skillArrays.trees[(int) this.category2Skills[i].x].skills[(int) this.category2Skills[i].y].forbiddenTypes.Length)
			{
				if (this.skillArrays.trees[(int) this.category2Skills[i].x].skills[(int) this.category2Skills[i].y].forbiddenTypes[j] == itemType)
				{
					eligible = false;
				}
				j++;
			}
			if (eligible)
			{
				this.category2SkillsActual.Push(this.category2Skills[i]);
			}
			i++;
		}
		i = 0;
		while (i < this.category3Skills.Length)
		{
			eligible = true;
			j = 0;
			while (j < this.skillArrays.trees[(int) this.category3Skills[i].x].skills[(int) this.category3Skills[i].y].forbiddenTypes.Length)
			{
				if (this.skillArrays.trees[(int) this.category3Skills[i].x].skills[(int) this.category3Skills[i].y].forbiddenTypes[j] == itemType)
				{
					eligible = false;
				}
				j++;
			}
			if (eligible)
			{
				this.category3SkillsActual.Push(this.category3Skills[i]);
			}
			i++;
		}
	}
	/// <summary>
	/// Builds a modifier for basic attribute 0, 1 or 2. Its change is the tier 2 goodness curve
	/// with one variance roll, rounded to a whole number.
	/// </summary>
	public virtual Modifier GetBasicAttributeModifierScaled(int zeroOneTwo)
	{
		Modifier modifier = new Modifier();
		modifier.attribute = this.basicAttributes[zeroOneTwo];
		modifier.attEnum = this.basicAttributesEnum[zeroOneTwo];
		modifier.change = this.globalGameControls.GetCurveAt(this.globalGameControls.itemTierGoodness[1]);
		modifier.change *= 1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance);
		modifier.change = (float) Mathf.RoundToInt(modifier.change);
		return modifier;
	}
	/// <summary>
	/// Clones a random base modifier and scales it. Speed, crit and life steal keep their base
	/// change, knockback scales by the tier's base goodness, and everything else by the rolled
	/// goodness. All get one variance roll, and Str, Dex and Int are rounded to whole points.
	/// </summary>
	public virtual Modifier CreateModifier(float goodness, int tier)
	{
		Modifier modifier = null;
		modifier = this.baseModifiers[UnityEngine.Random.Range(0, this.baseModifiers.Length)].Clone();
		float tierGoodness = this.globalGameControls.itemTierGoodness[tier - 1];
		if (modifier.attEnum == MoAtt.MeleeSpeed || modifier.attEnum == MoAtt.RangedSpeed || modifier.attEnum == MoAtt.MeleeCrit || modifier.attEnum == MoAtt.MeleeLifeSteal || modifier.attEnum == MoAtt.RangedCrit)
		{
		}
		else if (modifier.attEnum == MoAtt.MeleeKnockback || modifier.attEnum == MoAtt.RangedKnockback)
		{
			modifier.change *= tierGoodness;
		}
		else
		{
			modifier.change *= goodness;
		}
		modifier.change *= 1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance);
		if (modifier.attEnum == MoAtt.Str || modifier.attEnum == MoAtt.Dex || modifier.attEnum == MoAtt.Int)
		{
			modifier.change = (float) Mathf.RoundToInt(modifier.change);
		}
		return modifier;
	}
	/// <summary>
	/// A direct lookup; en must be a valid index into attStringsByEnum.
	/// </summary>
	public virtual string GetAttributeStringFromEnum(int en)
	{
		return this.attStringsByEnum[en];
	}
	/// <summary>
	/// Forces the tier of the next CreateRandomPotion call and passes 1 as its invulTier.
	/// </summary>
	public virtual int CreateRandomPotionOfTier(int tier)
	{
		this.immediateCurrentPotionTier = tier;
		return this.CreateRandomPotion(1);
	}
	/// <summary>
	/// Creates a random consumable and returns its iD. The tier is the forced one, or 1 +
	/// floor(level / potionStage) clamped to 1..5: level 12 with potionStage 5 gives 3. Branches
	/// are tried in order: another consumable (not on floor 0 and not when forced), a stat potion
	/// (not when forced), an invulnerability premade at 14 + invulTier, and otherwise a potion of
	/// the tier from one of two premade ranges.
	/// </summary>
	public virtual int CreateRandomPotion(int invulTier)
	{
		int tier = 1;
		if (0 < this.immediateCurrentPotionTier)
		{
			tier = this.immediateCurrentPotionTier;
		}
		else
		{
			// Each potionStage levels add one tier.
			tier += Mathf.FloorToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]
			{
				UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "level")
			}, typeof(MonoBehaviour)), UnityBuiltins.parseFloat(this.globalGameControls.potionStage))));
			tier = Mathf.Clamp(tier, 1, 5);
		}
		ItemInstance itemInstance = null;
		float goodness;
		UnityScript.Lang.Array choices;
		float progress;
		int premadeIndex;
		int stageLevel;
		object spawnCount = RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"), 1);
		object activeCharacter = UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter");
		RuntimeServices.SetProperty(activeCharacter, "itemSpawnCount", spawnCount);
		UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[]
		{
			new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(this.characterData, "activeCharacter", activeCharacter)
		});
		itemInstance = new ItemInstance();
		goodness = this.globalGameControls.GetCurveAt(this.globalGameControls.itemTierGoodness[tier - 1]);
		goodness *= 1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance);
		itemInstance.iD = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"));
		float otherConsumableRate = this.globalGameControls.csmblOtherThanPotionRate;
		// Other consumables need a chance roll, no forced tier and a floor above 0.
		bool otherConsumable = UnityEngine.Random.value < otherConsumableRate && this.immediateCurrentPotionTier < 0 && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor"), 0));
		if (otherConsumable)
		{
			// goodness is reset to 1, so these choices keep their template change unless the
			// permanent group below recomputes it.
			goodness = 1;
			choices = new UnityScript.Lang.Array();
			// enchAtAllRate opens one group of premades. With enchPermRate they are 27, 28, 29 and
			// 32, plus further entries from floor 3 depending on progress; otherwise 30 and 31. If
			// enchAtAllRate fails, the choice is 24, with 26 added from floor 2 and 25 from floor
			// 4.
			if (UnityEngine.Random.value < this.globalGameControls.enchAtAllRate)
			{
				if (UnityEngine.Random.value < this.globalGameControls.enchPermRate)
				{
					choices.Push(27);
					choices.Push(28);
					choices.Push(29);
					choices.Push(32);
					if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor"), 2)))
					{
						// Progress is floor / (height - 1) in a fixed-height world, otherwise
						// floor / evaluationMax clamped to 0..1. 33 is always added, 34 above
						// 0.36, and 35 as well above 0.63.
						if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeWorld"), "parameters"), "fixedHeight")))
						{
							progress = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]
							{
								UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor")
							}, typeof(MonoBehaviour)), UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]
							{
								RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeWorld"), "parameters"), "height"), 1)
							}, typeof(MonoBehaviour))));
						}
						else
						{
							progress = Mathf.Clamp01(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]
							{
								UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor")
							}, typeof(MonoBehaviour)), UnityBuiltins.parseFloat(this.globalGameControls.evaluationMax))));
						}
						if (progress > 0.36f)
						{
							if (progress > 0.63f)
							{
								choices.Push(33);
								choices.Push(34);
								choices.Push(35);
							}
							else
							{
								choices.Push(33);
								choices.Push(34);
							}
						}
						else
						{
							choices.Push(33);
						}
					}
					// The permanent group scales by tier 2 goodness, rounded to a whole number.
					goodness = this.globalGameControls.GetCurveAt(this.globalGameControls.itemTierGoodness[1]);
					goodness *= 1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance);
					goodness = (float) Mathf.RoundToInt(goodness);
				}
				else
				{
					choices.Push(30);
					choices.Push(31);
				}
			}
			else
			{
				choices.Push(24);
				if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor"), 1)))
				{
					choices.Push(26);
				}
				if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor"), 3)))
				{
					choices.Push(25);
				}
			}
			// A uniform pick among the gathered premade indices.
			premadeIndex = RuntimeServices.UnboxInt32(choices[UnityEngine.Random.Range(0, choices.length)]);
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[premadeIndex].Clone();
			// Premades 30 and 31 get a fixed bonus from GlobalGameControls instead of a goodness
			// scale.
			if (premadeIndex == 30 || premadeIndex == 31)
			{
				if (premadeIndex == 31)
				{
					itemInstance.item.modifiers[0].change = this.globalGameControls.clubRubKnockbackBonus;
				}
				else
				{
					itemInstance.item.modifiers[0].change = this.globalGameControls.bladeOilDmgBonus;
				}
			}
			else
			{
				itemInstance.item.modifiers[0].change *= goodness;
			}
		}
		else if (UnityEngine.Random.value < this.globalGameControls.statPotionRate && this.immediateCurrentPotionTier < 0)
		{
			// Stat potions are premades 20, 21 or 22, scaled by tier 1 goodness and rounded, at
			// least 1.
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[20 + UnityEngine.Random.Range(0, 3)].Clone();
			goodness = this.globalGameControls.GetCurveAt(this.globalGameControls.itemTierGoodness[0]);
			goodness *= 1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance);
			itemInstance.item.modifiers[0].change *= goodness;
			itemInstance.item.modifiers[0].change = Mathf.Max(Mathf.RoundToInt(itemInstance.item.modifiers[0].change), 1);
		}
		else if (UnityEngine.Random.value < this.globalGameControls.invulPotProbability)
		{
			// The caller's invulTier picks the premade directly, so it must keep 14 + invulTier
			// within consumablesPremade.
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[14 + invulTier].Clone();
		}
		else
		{
			// stageLevel is 1 + floor(level / potionStage). From stage 6, a curve bonus on the
			// tier 1 base value, evaluated at level (stageLevel - 1) * potionStage, is added to
			// the tier value. Example: potionStage 5 and level 27 give stage 6 and the curve at
			// level 25.
			stageLevel = 1 + Mathf.FloorToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]
			{
				UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "level")
			}, typeof(MonoBehaviour)), UnityBuiltins.parseFloat(this.globalGameControls.potionStage))));
			if (UnityEngine.Random.value < this.globalGameControls.manaPotProbability)
			{
				// One chance picks premades 5 to 9 (4 + tier) with the mana table; otherwise
				// premades 0 to 4 (tier - 1) with potionValueByTier.
				itemInstance.item = ItemFunctions.arrays.consumablesPremade[4 + tier].Clone();
				itemInstance.item.modifiers[0].change = this.potionValueByTierMana[tier - 1];
				if (6 <= stageLevel)
				{
					itemInstance.item.modifiers[0].change = itemInstance.item.modifiers[0].change + this.globalGameControls.GetCurveForCustomPlayerLevel(this.potionValueByTierMana[0], (int) ((float) (stageLevel - 1) * this.globalGameControls.potionStage));
				}
			}
			else
			{
				itemInstance.item = ItemFunctions.arrays.consumablesPremade[tier - 1].Clone();
				itemInstance.item.modifiers[0].change = this.potionValueByTier[tier - 1];
				if (6 <= stageLevel)
				{
					itemInstance.item.modifiers[0].change = itemInstance.item.modifiers[0].change + this.globalGameControls.GetCurveForCustomPlayerLevel(this.potionValueByTier[0], (int) ((float) (stageLevel - 1) * this.globalGameControls.potionStage));
				}
			}
		}
		// Consumables carry a level estimated from the floor, and their level requirement is
		// always 0.
		itemInstance.item.level = this.globalGameControls.GetEstimatedPlayerLevelFromDungeonLevel(RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor")));
		itemInstance.item.levelReq = 0;
		itemInstance.item.iD = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"));
		UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "Push", new object[]
		{
			itemInstance
		}, typeof(MonoBehaviour));
		// Clears the forced tier so it applies only once.
		this.immediateCurrentPotionTier = -1;
		return itemInstance.iD;
	}
	/// <summary>
	/// Creates a consumable of a chosen kind and returns its iD. Types 0 and 1 are premades tier -
	/// 1 and 4 + tier, valued from potionValueByTier and potionValueByTierMana. Type 2 is premade
	/// 15. Types 3 to 14 map to premades 24 to 35, and 6 to 8 also get a rounded tier 2 goodness
	/// change.
	/// </summary>
	public virtual int CreatePotion(int potionType)
	{
		int tier = 1;
		// floor(level / potionStage) adds the tier steps: level 9 with potionStage 5 gives tier 2.
		tier += Mathf.FloorToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "level"), this.globalGameControls.potionStage)));
		tier = Mathf.Clamp(tier, 1, 5);
		ItemInstance itemInstance = null;
		int stageLevel;
		object spawnCount = RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"), 1);
		object activeCharacter = UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter");
		RuntimeServices.SetProperty(activeCharacter, "itemSpawnCount", spawnCount);
		UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[]
		{
			new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(this.characterData, "activeCharacter", activeCharacter)
		});
		itemInstance = new ItemInstance();
		itemInstance.iD = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"));
		switch (potionType)
		{
		case 0:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[tier - 1].Clone();
			itemInstance.item.modifiers[0].change = this.potionValueByTier[tier - 1];
			stageLevel = 1 + Mathf.FloorToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]
			{
				UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "level")
			}, typeof(MonoBehaviour)), UnityBuiltins.parseFloat(this.globalGameControls.potionStage))));
			if (6 <= stageLevel)
			{
				itemInstance.item.modifiers[0].change = itemInstance.item.modifiers[0].change + this.globalGameControls.GetCurveForCustomPlayerLevel(this.potionValueByTier[0], (int) ((float) (stageLevel - 1) * this.globalGameControls.potionStage));
			}
			break;
		case 1:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[4 + tier].Clone();
			itemInstance.item.modifiers[0].change = this.potionValueByTierMana[tier - 1];
			stageLevel = 1 + Mathf.FloorToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]
			{
				UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "level")
			}, typeof(MonoBehaviour)), UnityBuiltins.parseFloat(this.globalGameControls.potionStage))));
			if (6 <= stageLevel)
			{
				itemInstance.item.modifiers[0].change = itemInstance.item.modifiers[0].change + this.globalGameControls.GetCurveForCustomPlayerLevel(this.potionValueByTierMana[0], (int) ((float) (stageLevel - 1) * this.globalGameControls.potionStage));
			}
			break;
		case 2:
			int invulTier = 1;
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[14 + invulTier].Clone();
			break;
		case 3:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[24].Clone();
			break;
		case 4:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[25].Clone();
			break;
		case 5:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[26].Clone();
			break;
		case 6:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[27].Clone();
			itemInstance.item.modifiers[0].change = (float) Mathf.RoundToInt(this.globalGameControls.GetCurveAt(this.globalGameControls.itemTierGoodness[1]) * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance)));
			break;
		case 7:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[28].Clone();
			itemInstance.item.modifiers[0].change = (float) Mathf.RoundToInt(this.globalGameControls.GetCurveAt(this.globalGameControls.itemTierGoodness[1]) * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance)));
			break;
		case 8:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[29].Clone();
			itemInstance.item.modifiers[0].change = (float) Mathf.RoundToInt(this.globalGameControls.GetCurveAt(this.globalGameControls.itemTierGoodness[1]) * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance)));
			break;
		case 9:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[30].Clone();
			break;
		case 10:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[31].Clone();
			break;
		case 11:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[32].Clone();
			break;
		case 12:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[33].Clone();
			break;
		case 13:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[34].Clone();
			break;
		case 14:
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[35].Clone();
			break;
		}
		// Unlike the other creators, this stores the character's actual level rather than the
		// floor estimate.
		itemInstance.item.level = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "level"));
		itemInstance.item.iD = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"));
		UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "Push", new object[]
		{
			itemInstance
		}, typeof(MonoBehaviour));
		return itemInstance.iD;
	}
	/// <summary>
	/// Splits item types in thirds: above 0.666666 a weapon type; otherwise a second roll picks
	/// armor or component at even odds, about one third each.
	/// </summary>
	public virtual int GetRandomType()
	{
		int type;
		if (UnityEngine.Random.value > 0.666666f)
		{
			type = UnityEngine.Random.Range(0, this.weaponTypes.Length);
			type = this.weaponTypes[type];
		}
		else if (UnityEngine.Random.value < 0.5f)
		{
			type = UnityEngine.Random.Range(0, this.armorTypes.Length);
			type = this.armorTypes[type];
		}
		else
		{
			type = UnityEngine.Random.Range(0, this.componentTypes.Length);
			type = this.componentTypes[type];
		}
		return type;
	}
	/// <summary>
	/// True for any type in the weapon, armor or component lists, and for type 19.
	/// </summary>
	public virtual bool IsSellableType(int type)
	{
		int i = 0;
		while (i < this.weaponTypes.Length)
		{
			if (type == this.weaponTypes[i])
			{
				return true;
			}
			i++;
		}
		i = 0;
		while (i < this.armorTypes.Length)
		{
			if (type == this.armorTypes[i])
			{
				return true;
			}
			i++;
		}
		i = 0;
		while (i < this.componentTypes.Length)
		{
			if (type == this.componentTypes[i])
			{
				return true;
			}
			i++;
		}
		return type == 19;
	}
	/// <summary>
	/// Places the world entry with iD in the scene and returns its GameObject, or null when the
	/// entry is flagged notActuallyInWorld. It stores the position, instantiates the prefab for the
	/// item type under worldItems, names it, keeps the object on the entry, and textures it or
	/// builds its crafted pieces. Then it hands the item and iD to the sprite's Pickupable
	/// component. An unknown iD resolves to index 0 through ArrayFindItem.
	/// </summary>
	public virtual GameObject Spawn(Vector3 position, int iD)
	{
		object worldItemList = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems");
		if (!(worldItemList is UnityScript.Lang.Array))
		{
			worldItemList = RuntimeServices.Coerce(worldItemList, typeof(UnityScript.Lang.Array));
		}
		int index = this.ArrayFindItem((UnityScript.Lang.Array) worldItemList, iD);
		// The position is stored on the entry before the notActuallyInWorld check, so it is kept
		// even when nothing is spawned.
		RuntimeServices.SetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			index
		}), "position", position);
		if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			index
		}), "notActuallyInWorld")))
		{
			return null;
		}
		// Type 30 entries are turned into type 19 before the prefab lookup, and the change is
		// written back into the list through the runtime.
		if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			index
		}), "item"), "type"), 30))
		{
			int consumableType = 19;
			object worldItem = RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
			{
				index
			});
			object itemObject = UnityRuntimeServices.GetProperty(worldItem, "item");
			RuntimeServices.SetProperty(itemObject, "type", consumableType);
			UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[]
			{
				new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(worldItem, "item", itemObject),
				new UnityScript.Lang.UnityRuntimeServices.SliceValueTypeChange(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), index, worldItem)
			});
		}
		// worldItemPrefabs is indexed by item type, so every type that reaches here needs a
		// prefab.
		GameObject spawned = (GameObject) UnityEngine.Object.Instantiate(ItemFunctions.arrays.worldItemPrefabs[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			index
		}), "item"), "type"))], position, Quaternion.identity);
		spawned.transform.parent = this.worldItems.transform;
		// The object is named after the item, an underscore and the iD: an item named X with iD 42
		// becomes X_42.
		object spawnedName = RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			index
		}), "item"), "name"), "_"), iD);
		if (!(spawnedName is string))
		{
			spawnedName = RuntimeServices.Coerce(spawnedName, typeof(string));
		}
		spawned.name = (string) spawnedName;
		// The entry keeps a reference to its scene object; SpawnBossRoomCluster and
		// SpawnPStartCluster read it back to apply the toss.
		RuntimeServices.SetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			index
		}), "object", spawned);
		object itemValue = UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			index
		}), "item");
		if (!(itemValue is Item))
		{
			itemValue = RuntimeServices.Coerce(itemValue, typeof(Item));
		}
		Item item = (Item) itemValue;
		object spriteValue = UnityRuntimeServices.GetProperty(UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			index
		}), "object"), "transform"), "Find", new object[]
		{
			"BillboardStructure/sprite"
		}, typeof(MonoBehaviour)), "gameObject");
		if (!(spriteValue is GameObject))
		{
			spriteValue = RuntimeServices.Coerce(spriteValue, typeof(GameObject));
		}
		GameObject sprite = (GameObject) spriteValue;
		// The billboard component sits on the sprite's parent.
		Component billboard = sprite.transform.parent.gameObject.GetComponent(typeof(BillboardStatic));
		// Free-crafted items hide the flat sprite and set ignoreIsVisible on the billboard. In its
		// place they get a new root on layer 15, scaled to freeCraftedScale divided by the type's
		// relative scaling and multiplied by inventoryExtraScaling, with one inventory prefab per
		// crafting map piece under it.
		if (item.freeCrafted)
		{
			RuntimeServices.SetProperty(billboard, "ignoreIsVisible", true);
			sprite.renderer.enabled = false;
			GameObject pieceRoot = new GameObject();
			pieceRoot.layer = 15;
			pieceRoot.transform.localScale = this.freeCraftedScale;
			pieceRoot.transform.parent = sprite.transform;
			pieceRoot.transform.localPosition = Vector3.zero;
			pieceRoot.transform.rotation = sprite.transform.rotation;
			pieceRoot.transform.localScale = (Vector3) RuntimeServices.InvokeBinaryOperator("op_Division", pieceRoot.transform.localScale, RuntimeServices.GetSlice(this.crafting, "relativeScalings", new object[]
			{
				item.type
			}));
			pieceRoot.transform.localScale = (Vector3) RuntimeServices.InvokeBinaryOperator("op_Multiply", pieceRoot.transform.localScale, UnityRuntimeServices.GetProperty(this.crafting, "inventoryExtraScaling"));
			GameObject piece = null;
			CraftingMapItem[] craftingMap = item.craftingMap;
			// Each piece takes its map rotation around z, its own type's relative scaling on x and
			// y, its map position and its first texture, with the shader copied from
			// inHandSpriteMaceHead's material.
			for (int i = 0; i < craftingMap.Length; i++)
			{
				piece = (GameObject) UnityEngine.Object.Instantiate(ItemFunctions.arrays.inventoryItemPrefabs[craftingMap[i].type], pieceRoot.transform.position, pieceRoot.transform.rotation);
				piece.transform.parent = pieceRoot.transform;
				piece.transform.localRotation = Quaternion.identity;
				Vector3 localEulerAngles = piece.transform.localEulerAngles;
				localEulerAngles.z = craftingMap[i].rotation;
				piece.transform.localEulerAngles = localEulerAngles;
				Vector3 localScale = piece.transform.localScale;
				localScale.x = RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(this.crafting, "relativeScalings", new object[]
				{
					craftingMap[i].type
				}));
				piece.transform.localScale = localScale;
				localScale = piece.transform.localScale;
				localScale.y = RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(this.crafting, "relativeScalings", new object[]
				{
					craftingMap[i].type
				}));
				piece.transform.localScale = localScale;
				piece.transform.localPosition = craftingMap[i].position;
				piece.transform.Find("sprite").renderer.material.mainTexture = craftingMap[i].item.textures[0];
				piece.transform.Find("sprite").gameObject.layer = 15;
				piece.transform.Find("sprite").renderer.material.shader = this.inHandSpriteMaceHead.renderer.material.shader;
				Vector3 localPosition = piece.transform.localPosition;
				// Each later piece sits 0.01 further toward negative z, giving every piece its own
				// depth in map order.
				localPosition.z = (float) i * -0.01f;
				piece.transform.localPosition = localPosition;
			}
		}
		else
		{
			// Items that are not free-crafted show their first texture on the sprite material.
			Material material = sprite.renderer.material;
			object texture = RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
			{
				index
			}), "item"), "textures", new object[]
			{
				0
			});
			if (!(texture is Texture))
			{
				texture = RuntimeServices.Coerce(texture, typeof(Texture));
			}
			material.mainTexture = (Texture) texture;
		}
		// The Pickupable component on the sprite receives the entry's item and iD.
		RuntimeServices.SetProperty(sprite.GetComponent("Pickupable"), "item", UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			index
		}), "item"));
		RuntimeServices.SetProperty(sprite.GetComponent("Pickupable"), "itemID", iD);
		int itemType = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			index
		}), "item"), "type"));
		// Weapon types switch their fire and ice particle children on or off according to whether
		// fireDamageMin or iceDamageMin is above 0.
		if (itemType == 1 || itemType == 2 || itemType == 3 || itemType == 11 || itemType == 16 || itemType == 20 || itemType == 22 || itemType == 23)
		{
			bool hasFire = RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
			{
				index
			}), "item"), "fireDamageMin"), 0));
			UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
			{
				index
			}), "object"), "transform"), "Find", new object[]
			{
				"BillboardStructure/sprite/ParticleSystemFire"
			}, typeof(MonoBehaviour)), "gameObject"), "SetActiveRecursively", new object[]
			{
				hasFire
			}, typeof(MonoBehaviour));
			bool hasIce = RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
			{
				index
			}), "item"), "iceDamageMin"), 0));
			UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
			{
				index
			}), "object"), "transform"), "Find", new object[]
			{
				"BillboardStructure/sprite/ParticleSystemIce"
			}, typeof(MonoBehaviour)), "gameObject"), "SetActiveRecursively", new object[]
			{
				hasIce
			}, typeof(MonoBehaviour));
		}
		// Type 25 items of tier 2 also get a minimap icon at the spawn position.
		if (item.type == 25 && item.tier == 2)
		{
			((Minimap) this.GetComponent(typeof(Minimap))).MakeSilverKeyIcon(position);
		}
		object worldObject = UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			index
		}), "object");
		if (!(worldObject is GameObject))
		{
			worldObject = RuntimeServices.Coerce(worldObject, typeof(GameObject));
		}
		return (GameObject) worldObject;
	}
	/// <summary>
	/// Spawns every world entry that is not flagged notActuallyInWorld, at its stored position.
	/// Spawn never adds entries, so the length read on each pass stays the same.
	/// </summary>
	public virtual void SpawnAllWorldItems()
	{
		for (int i = 0; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"))); i++)
		{
			if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
			{
				i
			}), "notActuallyInWorld")))
			{
				this.Spawn((Vector3) UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
				{
					i
				}), "position"), RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
				{
					i
				}), "iD")));
			}
		}
	}
	/// <summary>
	/// Creates a money premade at index 9 + tier, writes amount into its first modifier and spawns
	/// it. The write targets the last worldItems entry, which is the one Create just pushed.
	/// </summary>
	public virtual GameObject SpawnMoney(Vector3 position, int amount, int tier)
	{
		int iD = this.Create(ItemFunctions.arrays.consumablesPremade[9 + tier]);
		RuntimeServices.SetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1)
		}), "item"), "modifiers", new object[]
		{
			0
		}), "change", amount);
		return this.Spawn(position, iD);
	}
	/// <summary>
	/// The same split as GetRandomType, except that on floor 0 the non-weapon case is always armor.
	/// </summary>
	public virtual int GetRandomLootItemType()
	{
		int type;
		if (UnityEngine.Random.value > 0.666666f)
		{
			type = UnityEngine.Random.Range(0, this.weaponTypes.Length);
			type = this.weaponTypes[type];
		}
		else if (UnityEngine.Random.value < 0.5f || RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor"), 0))
		{
			type = UnityEngine.Random.Range(0, this.armorTypes.Length);
			type = this.armorTypes[type];
		}
		else
		{
			type = UnityEngine.Random.Range(0, this.componentTypes.Length);
			type = this.componentTypes[type];
		}
		return type;
	}
	/// <summary>
	/// Drops a loot cluster: always money, then items if the bracket's
	/// GetItemsAtAllChancePerBracket roll succeeds, then possibly a potion and a map, all tossed
	/// along direction. Item count by amountBracket: 1 gives 1, 2 gives 2 plus 2 to 5 from the
	/// curve, and 3 gives 3 plus 2 to 5. Any other value gives no items.
	/// </summary>
	public virtual void SpawnRandomCluster(Vector3 position, Vector3 direction, int bracket, int amountBracket)
	{
		bool dropItems = UnityEngine.Random.value <= this.GetItemsAtAllChancePerBracket[bracket];
		UnityScript.Lang.Array spawned = new UnityScript.Lang.Array();
		// moneyBase is the curve at 1 rounded up, times one variance roll, truncated to an int.
		int moneyBase = (int) (Mathf.CeilToInt(this.globalGameControls.GetCurveAt(1f)) * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance)));
		int itemCount = 0;
		switch (amountBracket)
		{
		case 1:
			itemCount = 1;
			break;
		case 2:
			itemCount = 2;
			if (dropItems)
			{
				itemCount += Mathf.Clamp(Mathf.RoundToInt(this.extraItemAmountCurves[bracket].Evaluate(UnityEngine.Random.value) * 5), 2, 5);
			}
			break;
		case 3:
			itemCount = 3;
			itemCount += Mathf.Clamp(Mathf.RoundToInt(this.extraItemAmountCurves[bracket].Evaluate(UnityEngine.Random.value) * 3) + 2, 2, 5);
			MonoBehaviour.print(RuntimeServices.op_Addition("itemsAmount ", itemCount));
			break;
		}
		if (!dropItems)
		{
			itemCount = 0;
		}
		int itemType;
		int bracketTier;
		int itemTier = 0;
		// The money amount is ceil(itemTierGoodness[1] * moneyBase / 4): values of 2 and 20 give
		// 10.
		spawned.Push(this.SpawnMoney(position, Mathf.CeilToInt(this.globalGameControls.itemTierGoodness[1] * moneyBase / 4), 1));
		Item item = null;
		for (int i = 0; i < itemCount; i++)
		{
			itemType = this.GetRandomLootItemType();
			bracketTier = this.GetBracketTier(bracket);
			// The first item takes the rolled bracket tier. Later items scale a fresh roll by the
			// tier curve at i / itemCount and clamp the result to 1..5.
			if (i == 0)
			{
				itemTier = bracketTier;
			}
			else
			{
				itemTier = Mathf.RoundToInt((float) bracketTier * this.lootClusterTierCurves[bracket].Evaluate(UnityBuiltins.parseFloat(i) / UnityBuiltins.parseFloat(itemCount)));
				itemTier = Mathf.Clamp(itemTier, 1, 5);
			}
			spawned.Push(this.Spawn(position, this.CreateRandomized(itemType, itemTier)));
			// In bracket 3, the first requirement of each item drops to 60%, rounded: 20 becomes
			// 12.
			if (bracket == 3)
			{
				object lastItem = UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
				{
					RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1)
				}), "item");
				if (!(lastItem is Item))
				{
					lastItem = RuntimeServices.Coerce(lastItem, typeof(Item));
				}
				item = (Item) lastItem;
				if (item.requirements != null && 0 < item.requirements.Length)
				{
					item.requirements[0].change = Mathf.RoundToInt(item.requirements[0].change * 0.6f);
				}
			}
		}
		// A fresh bracket tier goes into CreateRandomPotion's invulTier parameter, so it picks
		// premade 14 + tier if the invulnerability branch is taken.
		if (UnityEngine.Random.value < this.potionDropRates[bracket])
		{
			itemCount++;
			bracketTier = this.GetBracketTier(bracket);
			spawned.Push(this.Spawn(position, this.CreateRandomPotion(bracketTier)));
		}
		if (UnityEngine.Random.value < this.mapDropRate)
		{
			GameObject map = this.SpawnMap(position);
			if (null != map)
			{
				spawned.Push(map);
			}
		}
		// force is not reset between items, so the x and z jitter of each item adds to the jitter
		// of the items before it.
		Vector3 force = direction;
		force *= this.itemTossSpeed;
		for (int i = 0; i < spawned.length; i++)
		{
			force.x += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
			force.z += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
			UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(spawned[i], "rigidbody"), "AddForce", new object[]
			{
				force,
				ForceMode.Impulse
			}, typeof(MonoBehaviour));
		}
	}
	/// <summary>
	/// Rolls money, a potion and a trinket independently. The potion lands 3.5 units forward and
	/// the trinket 3.5 units back. One bracket 0 tier roll serves both the potion's invulTier and
	/// the trinket's tier.
	/// </summary>
	public virtual void SpawnPotDrop(Vector3 position)
	{
		if (UnityEngine.Random.value <= this.globalGameControls.potMoneyRate)
		{
			int moneyBase = (int) (Mathf.CeilToInt(this.globalGameControls.GetCurveAt(1f)) * (1 + UnityEngine.Random.Range(-this.globalGameControls.randomModifierVariance, this.globalGameControls.randomModifierVariance)));
			this.SpawnMoney(position, Mathf.CeilToInt(this.globalGameControls.itemTierGoodness[0] * moneyBase / 4), 1);
		}
		int bracketTier = this.GetBracketTier(0);
		if (UnityEngine.Random.value <= this.globalGameControls.potPotionRate)
		{
			this.Spawn(position + Vector3.forward * 3.5f, this.CreateRandomPotion(Mathf.Max(bracketTier, 1)));
		}
		if (UnityEngine.Random.value <= this.globalGameControls.potTrinketRate)
		{
			int trinketType = this.trinketTypes[UnityEngine.Random.Range(0, this.trinketTypes.Length)];
			this.Spawn(position - Vector3.forward * 3.5f, this.CreateRandomized(trinketType, bracketTier));
		}
	}
	/// <summary>
	/// Fills crate positions in order. With more than two loot slots the first position gets a
	/// random tier 2 item, and the next positions up to lootCount get potions. Every position left
	/// over gets a filler prefab for the floor's type. lootCount is the bracket 0 tier, at least 1.
	/// </summary>
	public virtual void SpawnLootCrateCluster(Vector3[] positions)
	{
		int bracketTier = this.GetBracketTier(0);
		int lootCount = Mathf.Max(bracketTier, 1);
		if (bracketTier == 0 && UnityEngine.Random.value < 0.5f)
		{
			lootCount = 2;
		}
		int i;
		UnityScript.Lang.Array newPositions = new UnityScript.Lang.Array();
		i = 0;
		while (i < positions.Length)
		{
			newPositions.Push(positions[i]);
			i++;
		}
		int firstPotion = 0;
		// Positions are taken from the front and removed as they are filled, so index 0 is always
		// the next free one.
		if (lootCount > 2)
		{
			this.CreateAndSpawnRandomSingle((Vector3) newPositions[0], 2);
			((System.Collections.CollectionBase)newPositions).RemoveAt(0);
			firstPotion = 1;
		}
		i = firstPotion;
		while (i < lootCount && 0 < newPositions.length)
		{
			this.Spawn((Vector3) newPositions[0], this.CreateRandomPotion(Mathf.Max(bracketTier, 1)));
			((System.Collections.CollectionBase)newPositions).RemoveAt(0);
			i++;
		}
		GameObject filler = null;
		i = 0;
		while (i < newPositions.length)
		{
			// Fillers are picked at random from the set for activeFloor.typeIndex and parented
			// under worldItems.
			filler = (GameObject) UnityEngine.Object.Instantiate(this.fillerPrefabsByFloorType[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "typeIndex"))].y[UnityEngine.Random.Range(0, this.fillerPrefabsByFloorType[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "typeIndex"))].y.Length)], (Vector3) newPositions[i], Quaternion.identity);
			filler.transform.parent = this.worldItems.transform;
			i++;
		}
	}
	/// <summary>
	/// Spawns a clone of generalPremadeItems[4 + blueGreenOrResult] at position.
	/// </summary>
	public virtual void SpawnJellymanFlask(Vector3 position, int blueGreenOrResult)
	{
		this.Spawn(position, this.Create(this.generalPremadeItems[4 + blueGreenOrResult].Clone()));
	}
	/// <summary>
	/// Creates the flask entry only to give the item an iD. It then adds the item to the static
	/// inventory and removes the entry again from the end of worldItems.
	/// </summary>
	public virtual void AddJellymanFlaskToInv(int blueOrGreen)
	{
		this.Create(this.generalPremadeItems[4 + blueOrGreen].Clone());
		object flaskValue = UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
		{
			RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1)
		}), "item");
		if (!(flaskValue is Item))
		{
			flaskValue = RuntimeServices.Coerce(flaskValue, typeof(Item));
		}
		Item flask = (Item) flaskValue;
		UnityScript.Lang.UnityRuntimeServices.Invoke(GlobalGameControls.inventory, "AddItemAuto", new object[]
		{
			flask
		}, typeof(MonoBehaviour));
		UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "RemoveAt", new object[]
		{
			RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1)
		}, typeof(MonoBehaviour));
	}
	/// <summary>
	/// Spawns a random potion and throws it: direction times itemTossSpeed, plus upward jitter of
	/// up to half the variance and sideways jitter of plus or minus half.
	/// </summary>
	public virtual void SpawnRandomPotion(Vector3 position, Vector3 direction)
	{
		GameObject potion = this.Spawn(position, this.CreateRandomPotion(1));
		Vector3 force = direction;
		force *= this.itemTossSpeed;
		force.y += UnityEngine.Random.Range((float) 0, this.itemTossVariance / 2);
		force.x += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
		force.z += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
		potion.rigidbody.AddForce(force, ForceMode.Impulse);
	}
	public virtual void SpawnRandomPotionOfTier(int tier, Vector3 position, Vector3 direction)
	{
		GameObject potion = this.Spawn(position, this.CreateRandomPotionOfTier(tier));
		Vector3 force = direction;
		force *= this.itemTossSpeed;
		force.y += UnityEngine.Random.Range((float) 0, this.itemTossVariance / 2);
		force.x += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
		force.z += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
		potion.rigidbody.AddForce(force, ForceMode.Impulse);
	}
	/// <summary>
	/// Spawns at most one map premade (index 23) per floor. worldFunctions.mapSpawnedThisFloor
	/// blocks later calls, which return null.
	/// </summary>
	public virtual GameObject SpawnMap(Vector3 position)
	{
		GameObject map;
		if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.worldFunctions, "mapSpawnedThisFloor")))
		{
			map = null;
		}
		else
		{
			// Set first, so the map counts as spawned for the floor from this point on.
			RuntimeServices.SetProperty(this.worldFunctions, "mapSpawnedThisFloor", true);
			ItemInstance itemInstance = null;
			object spawnCount = RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"), 1);
			object activeCharacter = UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter");
			RuntimeServices.SetProperty(activeCharacter, "itemSpawnCount", spawnCount);
			UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[]
			{
				new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(this.characterData, "activeCharacter", activeCharacter)
			});
			itemInstance = new ItemInstance();
			itemInstance.iD = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "itemSpawnCount"));
			itemInstance.item = ItemFunctions.arrays.consumablesPremade[23].Clone();
			itemInstance.item.level = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "level"));
			UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "Push", new object[]
			{
				itemInstance
			}, typeof(MonoBehaviour));
			map = this.Spawn(position, itemInstance.iD);
		}
		return map;
	}
	/// <summary>
	/// A 25% chance of premade 8 at tier 4, with tree 5 skill 13 added at the front of its skills
	/// and damageType 3, tossed along direction.
	/// </summary>
	public virtual void SpawnSpiderBossExtraItem(Vector3 position, Vector3 direction)
	{
		if (UnityEngine.Random.value < 0.25f)
		{
			int iD;
			Item item = null;
			// The created item is read back as the last worldItems entry, because CreateRandomized
			// pushes it there.
			iD = this.CreateGeneralPremade(8, 4);
			object itemValue = UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
			{
				RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1)
			}), "item");
			if (!(itemValue is Item))
			{
				itemValue = RuntimeServices.Coerce(itemValue, typeof(Item));
			}
			item = (Item) itemValue;
			if (item.skills == null)
			{
				item.skills = new UnityScript.Lang.Array();
			}
			item.skills.Unshift(new Vector3(5, 13, 1));
			item.damageType = 3;
			GameObject spawned = this.Spawn(position, iD);
			spawned.rigidbody.AddForce(direction * this.itemTossSpeed, ForceMode.Impulse);
		}
	}
	/// <summary>
	/// Drops 1 or 2 items: first a weapon of type 1, 2, 3 or 16 at a bracket 1 tier, then possibly
	/// one loot item at a bracket 2 tier. The toss loop applies force to the last itemCount world
	/// entries, relying on them being the items just made.
	/// </summary>
	public virtual void SpawnBossRoomCluster(Vector3 position, Vector3 direction)
	{
		int itemCount = UnityEngine.Random.Range(1, 3);
		int itemType;
		int[] weaponChoices = new int[4];
		weaponChoices[0] = 1;
		weaponChoices[1] = 2;
		weaponChoices[2] = 3;
		weaponChoices[3] = 16;
		itemType = UnityEngine.Random.Range(0, weaponChoices.Length);
		itemType = weaponChoices[itemType];
		this.Spawn(position, this.CreateRandomized(itemType, this.GetBracketTier(1)));
		int i = 1;
		for (; i < itemCount; i++)
		{
			itemType = this.GetRandomLootItemType();
			this.Spawn(position, this.CreateRandomized(itemType, this.GetBracketTier(2)));
		}
		Vector3 force = direction;
		force *= this.itemTossSpeed;
		i = 0;
		while (i < itemCount)
		{
			force.x += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
			force.z += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
			// Index length - 1 - i walks back from the newest entry.
			UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
			{
				RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1), i)
			}), "object"), "rigidbody"), "AddForce", new object[]
			{
				force,
				ForceMode.Impulse
			}, typeof(MonoBehaviour));
			i++;
		}
	}
	/// <summary>
	/// Fills the start chest with startItemsMin to startItemsMax items. The first is a weapon whose
	/// tier grows with accumDLevel: 2 above 5, 3 above 20, 4 above 40. The rest are tier 1, mostly
	/// armor. Items tossed into the inventory hatch are recreated here and removed from the
	/// inventory, and every item then gets a jittered toss.
	/// </summary>
	public virtual void SpawnPStartCluster(Vector3 position, Vector3 direction)
	{
		// Widening the range by 0.499 on each side and rounding makes each count from min to max
		// about equally likely.
		int itemCount = Mathf.RoundToInt(UnityEngine.Random.Range(this.globalGameControls.startItemsMin - 0.499f, this.globalGameControls.startItemsMax + 0.499f));
		int itemType;
		// Either cheat flag forces 10 items. The item cheat gives random tiers 1 to 4, and the
		// wand cheat turns slots 1 to 5 into type 4.
		if (GlobalGameControls.cheatItemsInStartChest || GlobalGameControls.cheatWandsInStartChest)
		{
			itemCount = 10;
		}
		int[] weaponChoices = new int[4];
		weaponChoices[0] = 1;
		weaponChoices[1] = 2;
		weaponChoices[2] = 3;
		weaponChoices[3] = 16;
		itemType = UnityEngine.Random.Range(0, weaponChoices.Length);
		itemType = weaponChoices[itemType];
		if (GlobalGameControls.cheatItemsInStartChest)
		{
			this.Spawn(position, this.CreateRandomized(itemType, UnityEngine.Random.Range(1, 5)));
		}
		else if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "accumDLevel"), 5)))
		{
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "accumDLevel"), 20)))
			{
				if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "accumDLevel"), 40)))
				{
					this.Spawn(position, this.CreateRandomized(itemType, 4));
				}
				else
				{
					this.Spawn(position, this.CreateRandomized(itemType, 3));
				}
			}
			else
			{
				this.Spawn(position, this.CreateRandomized(itemType, 2));
			}
		}
		else
		{
			this.Spawn(position, this.CreateRandomized(itemType, 1));
		}
		int i = 1;
		for (; i < itemCount; i++)
		{
			// Each further item is a weapon with 10% chance, otherwise armor.
			if (UnityEngine.Random.value < 0.1f)
			{
				itemType = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, this.weaponTypes.Length - 0.501f));
				itemType = this.weaponTypes[itemType];
			}
			else
			{
				itemType = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, this.armorTypes.Length - 0.501f));
				itemType = this.armorTypes[itemType];
			}
			if (GlobalGameControls.cheatWandsInStartChest && i < 6)
			{
				itemType = 4;
			}
			if (GlobalGameControls.cheatItemsInStartChest)
			{
				this.Spawn(position, this.CreateRandomized(itemType, UnityEngine.Random.Range(1, 5)));
			}
			else
			{
				this.Spawn(position, this.CreateRandomized(itemType, 1));
			}
		}
		UnityScript.Lang.Array tossedInIDs = new UnityScript.Lang.Array();
		i = 0;
		// Inventory items whose position.z equals tossedInItemHatchPos are cloned into fresh world
		// entries and counted in itemCount for the toss. Their iDs are removed from the inventory
		// only after the scan.
		while (i < ItemFunctions.arrays.inventoryItems.length)
		{
			if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(ItemFunctions.arrays.inventoryItems[i], "position"), "z"), UnityRuntimeServices.GetProperty(GlobalGameControls.inventory, "tossedInItemHatchPos")))
			{
				object clone = UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(ItemFunctions.arrays.inventoryItems[i], "item"), "Clone", new object[0], typeof(MonoBehaviour));
				if (!(clone is Item))
				{
					clone = RuntimeServices.Coerce(clone, typeof(Item));
				}
				this.Spawn(position, this.Create((Item) clone));
				tossedInIDs.Push(UnityRuntimeServices.GetProperty(ItemFunctions.arrays.inventoryItems[i], "iD"));
				itemCount++;
			}
			i++;
		}
		// Pop takes iDs from the end, so removal runs from the last matched item to the first.
		while (0 < tossedInIDs.length)
		{
			UnityScript.Lang.UnityRuntimeServices.Invoke(GlobalGameControls.inventory, "RemoveItem", new object[]
			{
				tossedInIDs.Pop()
			}, typeof(MonoBehaviour));
		}
		Vector3 force = direction;
		force *= this.itemTossSpeed;
		i = 0;
		// Applies the toss to the last itemCount world entries, newest first, with jitter that
		// adds up from item to item.
		while (i < itemCount)
		{
			force.x += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
			force.z += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
			UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems", new object[]
			{
				RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeFloor"), "worldItems"), "length"), 1), i)
			}), "object"), "rigidbody"), "AddForce", new object[]
			{
				force,
				ForceMode.Impulse
			}, typeof(MonoBehaviour));
			i++;
		}
	}
	/// <summary>
	/// Spawns one random component type at a tier rolled for bracket.
	/// </summary>
	public virtual void SpawnRandomComponent(Vector3 position, int bracket)
	{
		int componentType = this.componentTypes[UnityEngine.Random.Range(0, this.componentTypes.Length)];
		this.SpawnTypeSingle(componentType, position, bracket);
	}
	/// <summary>
	/// Rolls a tier for bracket, spawns a random item of the given type, and returns the GameObject
	/// from Spawn.
	/// </summary>
	public virtual GameObject SpawnTypeSingle(int type, Vector3 position, int bracket)
	{
		GameObject spawned = null;
		int bracketTier = this.GetBracketTier(bracket);
		spawned = this.Spawn(position, this.CreateRandomized(type, bracketTier));
		return spawned;
	}
	/// <summary>
	/// Turns a bracket 0..3 into a tier: the bracket's curve at a uniform roll, rounded, then
	/// clamped between 1 and a cap from dungeon progress. Example: a cap curve value of 0.7 gives
	/// 3.5, which rounds to 4, so a rolled 5 becomes 4. Any other bracket leaves the tier at 0,
	/// which the clamp raises to 1.
	/// </summary>
	public virtual int GetBracketTier(int bracket)
	{
		int tier = 0;
		float roll = UnityEngine.Random.value;
		switch (bracket)
		{
		case 0:
			tier = Mathf.RoundToInt(this.tierCurveBracket0.Evaluate(roll));
			break;
		case 1:
			tier = Mathf.RoundToInt(this.tierCurveBracket1.Evaluate(roll));
			break;
		case 2:
			tier = Mathf.RoundToInt(this.tierCurveBracket2.Evaluate(roll));
			break;
		case 3:
			tier = Mathf.RoundToInt(this.tierCurveBracket3.Evaluate(roll));
			break;
		}
		float progress;
		// Progress is floor / (height - 1) in a fixed-height world, otherwise floor /
		// evaluationMax clamped to 0..1.
		if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeWorld"), "parameters"), "fixedHeight")))
		{
			progress = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]
			{
				UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor")
			}, typeof(MonoBehaviour)), UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]
			{
				RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.worldFunctions, "activeWorld"), "parameters"), "height"), 1)
			}, typeof(MonoBehaviour))));
		}
		else
		{
			progress = Mathf.Clamp01(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]
			{
				UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "activeCharacter"), "floor")
			}, typeof(MonoBehaviour)), UnityBuiltins.parseFloat(this.globalGameControls.evaluationMax))));
		}
		progress = this.qualityDungeonProgressCap.Evaluate(progress);
		// The cap is round(clamp(curve * 5, 2, 5)), so it is never below 2 or above 5.
		tier = Mathf.Clamp(tier, 1, Mathf.RoundToInt(Mathf.Clamp(progress * 5, 2f, 5f)));
		return tier;
	}
	/// <summary>
	/// Creates an item of a random loot type at tier and spawns it.
	/// </summary>
	public virtual void CreateAndSpawnRandomSingle(Vector3 position, int tier)
	{
		this.Spawn(position, this.CreateRandomSingle(tier));
	}
	public virtual int CreateRandomSingle(int tier)
	{
		int randomLootItemType = this.GetRandomLootItemType();
		return this.CreateRandomized(randomLootItemType, tier);
	}
	/// <summary>
	/// May add a potion, then always adds one random loot item, tiered by bracket unless forcedTier
	/// is 1 or more. Both are thrown upward and sideways, with jitter that accumulates across them.
	/// </summary>
	public virtual void SpawnRandomSingle(Vector3 position, Vector3 direction, int bracket, int forcedTier)
	{
		UnityScript.Lang.Array spawned = new UnityScript.Lang.Array();
		int itemType = this.GetRandomLootItemType();
		int bracketTier;
		if (UnityEngine.Random.value < this.potionDropRates[bracket])
		{
			bracketTier = this.GetBracketTier(bracket);
			// bracketTier is passed as CreateRandomPotion's invulTier.
			spawned.Push(this.Spawn(position, this.CreateRandomPotion(bracketTier)));
		}
		if (forcedTier < 1)
		{
			spawned.Push(this.SpawnTypeSingle(itemType, position, bracket));
		}
		else
		{
			spawned.Push(this.Spawn(position, this.CreateRandomized(itemType, forcedTier)));
		}
		Vector3 force = direction;
		force *= this.itemTossSpeed;
		for (int i = 0; i < spawned.length; i++)
		{
			force.y += UnityEngine.Random.Range((float) 0, this.itemTossVariance / 2);
			force.x += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
			force.z += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
			UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(spawned[i], "rigidbody"), "AddForce", new object[]
			{
				force,
				ForceMode.Impulse
			}, typeof(MonoBehaviour));
		}
	}
	/// <summary>
	/// Spawns 2 plus the curve value, truncated, items of one type: a curve value of 1.7 gives 3.
	/// Tiers follow the SpawnRandomCluster pattern, and the toss jitter accumulates.
	/// </summary>
	public virtual void SpawnTypeCluster(int type, Vector3 position, Vector3 direction, int bracket)
	{
		int itemCount = 2;
		itemCount = (int) ((float) itemCount + this.extraItemAmountCurves[bracket].Evaluate(UnityEngine.Random.value));
		UnityScript.Lang.Array spawned = new UnityScript.Lang.Array();
		int itemTier;
		for (int i = 0; i < itemCount; i++)
		{
			int bracketTier = this.GetBracketTier(bracket);
			if (i == 0)
			{
				itemTier = bracketTier;
			}
			else
			{
				itemTier = Mathf.RoundToInt((float) bracketTier * this.lootClusterTierCurves[bracket].Evaluate(UnityBuiltins.parseFloat(i) / UnityBuiltins.parseFloat(itemCount)));
				itemTier = Mathf.Clamp(itemTier, 1, 5);
			}
			spawned.Push(this.Spawn(position, this.CreateRandomized(type, itemTier)));
		}
		Vector3 force = direction;
		force *= this.itemTossSpeed;
		for (int i = 0; i < spawned.length; i++)
		{
			force.x += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
			force.z += UnityEngine.Random.Range(-this.itemTossVariance / 2, this.itemTossVariance / 2);
			UnityScript.Lang.UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(spawned[i], "rigidbody"), "AddForce", new object[]
			{
				force,
				ForceMode.Impulse
			}, typeof(MonoBehaviour));
		}
	}
	/// <summary>
	/// keys is indexed by tier minus 1.
	/// </summary>
	public virtual GameObject CreateAndSpawnKey(Vector3 position, int tier)
	{
		return this.Spawn(position, this.Create(ItemFunctions.arrays.keys[tier - 1]));
	}
	/// <summary>
	/// Creates and spawns a clone of the corpse or unconscious template.
	/// </summary>
	public virtual void SpawnAmazonBody(Vector3 pos, bool dead)
	{
		if (dead)
		{
			this.Spawn(pos, this.Create(this.amazonQueenCorpseItem));
		}
		else
		{
			this.Spawn(pos, this.Create(this.amazonQueenUnconsciousItem));
		}
	}
	/// <summary>
	/// Restores item.textures from stored indices. A negative textureIndex, except on type 25,
	/// selects premadeTextures[|textureIndex|] and copies the whole set. Otherwise type and tier 1
	/// to 5 choose the texture set and textureIndex the entry. Free-crafted items then take their
	/// part textures from the crafting map.
	/// </summary>
	public virtual void SetItemTexturesFromIndex(Item item)
	{
		int i;
		// A textureIndex of 0 is not negative and goes through the type switch.
		if (item.textureIndex < 0 && item.type != 25)
		{
			item.textures = new Texture2D[this.premadeTextures[Mathf.Abs(item.textureIndex)].y.Length];
			i = 0;
			while (i < item.textures.Length)
			{
				item.textures[i] = this.premadeTextures[Mathf.Abs(item.textureIndex)].y[i];
				i++;
			}
		}
		else
		{
			switch (item.type)
			{
			case 1:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexShortswordsT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexShortswordsT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexShortswordsT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexShortswordsT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexShortswordsT5[item.textureIndex];
					break;
				}
				break;
			case 2:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexAxesT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexAxesT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexAxesT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexAxesT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexAxesT5[item.textureIndex];
					break;
				}
				break;
			case 3:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexMacesT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexMacesT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexMacesT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexMacesT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexMacesT5[item.textureIndex];
					break;
				}
				break;
			case 4:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					// Wand texture groups are chosen by damageType here.
					item.textures[0] = ItemFunctions.arrays.TexWandsT1[item.damageType].y[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexWandsT2[item.damageType].y[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexWandsT3[item.damageType].y[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexWandsT4[item.damageType].y[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexWandsT5[item.damageType].y[item.textureIndex];
					break;
				}
				break;
			case 5:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexRingsT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexRingsT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexRingsT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexRingsT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexRingsT5[item.textureIndex];
					break;
				}
				break;
			case 6:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexAmuletsT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexAmuletsT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexAmuletsT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexAmuletsT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexAmuletsT5[item.textureIndex];
					break;
				}
				break;
			case 7:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexHelmetsT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexHelmetsT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexHelmetsT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexHelmetsT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexHelmetsT5[item.textureIndex];
					break;
				}
				break;
			case 8:
				item.textures = new Texture2D[2];
				switch (item.tier)
				{
				case 1:
					System.Array.Copy(ItemFunctions.arrays.TexShouldersT1[item.textureIndex].y, item.textures, 2);
					break;
				case 2:
					System.Array.Copy(ItemFunctions.arrays.TexShouldersT2[item.textureIndex].y, item.textures, 2);
					break;
				case 3:
					System.Array.Copy(ItemFunctions.arrays.TexShouldersT3[item.textureIndex].y, item.textures, 2);
					break;
				case 4:
					System.Array.Copy(ItemFunctions.arrays.TexShouldersT4[item.textureIndex].y, item.textures, 2);
					break;
				case 5:
					System.Array.Copy(ItemFunctions.arrays.TexShouldersT5[item.textureIndex].y, item.textures, 2);
					break;
				}
				break;
			case 9:
				item.textures = new Texture2D[2];
				switch (item.tier)
				{
				case 1:
					System.Array.Copy(ItemFunctions.arrays.TexBootsT1[item.textureIndex].y, item.textures, 2);
					break;
				case 2:
					System.Array.Copy(ItemFunctions.arrays.TexBootsT2[item.textureIndex].y, item.textures, 2);
					break;
				case 3:
					System.Array.Copy(ItemFunctions.arrays.TexBootsT3[item.textureIndex].y, item.textures, 2);
					break;
				case 4:
					System.Array.Copy(ItemFunctions.arrays.TexBootsT4[item.textureIndex].y, item.textures, 2);
					break;
				case 5:
					System.Array.Copy(ItemFunctions.arrays.TexBootsT5[item.textureIndex].y, item.textures, 2);
					break;
				}
				break;
			case 10:
				item.textures = new Texture2D[5];
				switch (item.tier)
				{
				case 1:
					System.Array.Copy(ItemFunctions.arrays.TexGlovesT1[item.textureIndex].y, item.textures, 5);
					break;
				case 2:
					System.Array.Copy(ItemFunctions.arrays.TexGlovesT2[item.textureIndex].y, item.textures, 5);
					break;
				case 3:
					System.Array.Copy(ItemFunctions.arrays.TexGlovesT3[item.textureIndex].y, item.textures, 5);
					break;
				case 4:
					System.Array.Copy(ItemFunctions.arrays.TexGlovesT4[item.textureIndex].y, item.textures, 5);
					break;
				case 5:
					System.Array.Copy(ItemFunctions.arrays.TexGlovesT5[item.textureIndex].y, item.textures, 5);
					break;
				}
				break;
			case 11:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexLongbladesT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexLongbladesT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexLongbladesT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexLongbladesT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexLongbladesT5[item.textureIndex];
					break;
				}
				break;
			case 12:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexHiltsT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexHiltsT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexHiltsT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexHiltsT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexHiltsT5[item.textureIndex];
					break;
				}
				break;
			case 13:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexGuardsT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexGuardsT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexGuardsT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexGuardsT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexGuardsT5[item.textureIndex];
					break;
				}
				break;
			case 14:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexGemsT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexGemsT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexGemsT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexGemsT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexGemsT5[item.textureIndex];
					break;
				}
				break;
			case 15:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexMiscPartsT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexMiscPartsT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexMiscPartsT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexMiscPartsT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexMiscPartsT5[item.textureIndex];
					break;
				}
				break;
			case 16:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexLongswordsT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexLongswordsT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexLongswordsT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexLongswordsT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexLongswordsT5[item.textureIndex];
					break;
				}
				break;
			case 17:
				item.textures = new Texture2D[5];
				switch (item.tier)
				{
				case 1:
					System.Array.Copy(ItemFunctions.arrays.TexChestsT1[item.textureIndex].y, item.textures, ItemFunctions.arrays.TexChestsT1[item.textureIndex].y.Length);
					break;
				case 2:
					System.Array.Copy(ItemFunctions.arrays.TexChestsT2[item.textureIndex].y, item.textures, ItemFunctions.arrays.TexChestsT2[item.textureIndex].y.Length);
					break;
				case 3:
					System.Array.Copy(ItemFunctions.arrays.TexChestsT3[item.textureIndex].y, item.textures, ItemFunctions.arrays.TexChestsT3[item.textureIndex].y.Length);
					break;
				case 4:
					System.Array.Copy(ItemFunctions.arrays.TexChestsT4[item.textureIndex].y, item.textures, ItemFunctions.arrays.TexChestsT4[item.textureIndex].y.Length);
					break;
				case 5:
					System.Array.Copy(ItemFunctions.arrays.TexChestsT5[item.textureIndex].y, item.textures, ItemFunctions.arrays.TexChestsT5[item.textureIndex].y.Length);
					break;
				}
				break;
			case 18:
				item.textures = new Texture2D[2];
				switch (item.tier)
				{
				case 1:
					System.Array.Copy(ItemFunctions.arrays.TexPantsT1[item.textureIndex].y, item.textures, 2);
					break;
				case 2:
					System.Array.Copy(ItemFunctions.arrays.TexPantsT2[item.textureIndex].y, item.textures, 2);
					break;
				case 3:
					System.Array.Copy(ItemFunctions.arrays.TexPantsT3[item.textureIndex].y, item.textures, 2);
					break;
				case 4:
					System.Array.Copy(ItemFunctions.arrays.TexPantsT4[item.textureIndex].y, item.textures, 2);
					break;
				case 5:
					System.Array.Copy(ItemFunctions.arrays.TexPantsT5[item.textureIndex].y, item.textures, 2);
					break;
				}
				break;
			// Types 19 and 21 use one shared consumable texture list, whatever the tier.
			case 19:
				item.textures = new Texture2D[1];
				item.textures[0] = ItemFunctions.arrays.TexConsumables[item.textureIndex];
				break;
			case 20:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexShortbladesT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexShortbladesT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexShortbladesT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexShortbladesT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexShortbladesT5[item.textureIndex];
					break;
				}
				break;
			case 21:
				item.textures = new Texture2D[1];
				item.textures[0] = ItemFunctions.arrays.TexConsumables[item.textureIndex];
				break;
			case 22:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexAxeheadsT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexAxeheadsT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexAxeheadsT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexAxeheadsT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexAxeheadsT5[item.textureIndex];
					break;
				}
				break;
			case 23:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexMaceheadsT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexMaceheadsT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexMaceheadsT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexMaceheadsT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexMaceheadsT5[item.textureIndex];
					break;
				}
				break;
			case 24:
				item.textures = new Texture2D[1];
				switch (item.tier)
				{
				case 1:
					item.textures[0] = ItemFunctions.arrays.TexShaftsT1[item.textureIndex];
					break;
				case 2:
					item.textures[0] = ItemFunctions.arrays.TexShaftsT2[item.textureIndex];
					break;
				case 3:
					item.textures[0] = ItemFunctions.arrays.TexShaftsT3[item.textureIndex];
					break;
				case 4:
					item.textures[0] = ItemFunctions.arrays.TexShaftsT4[item.textureIndex];
					break;
				case 5:
					item.textures[0] = ItemFunctions.arrays.TexShaftsT5[item.textureIndex];
					break;
				}
				break;
			// Keys copy the first texture of the key premade for their tier.
			case 25:
				item.textures = new Texture2D[1];
				item.textures[0] = ItemFunctions.arrays.keys[item.tier - 1].textures[0];
				break;
			}
			// Free-crafted types 2 and 3 get a fresh two-slot array. Crafting map pieces of types
			// 11, 20 and 24 fill slot 0, and pieces of types 22 and 23 fill slot 1.
			if (item.freeCrafted)
			{
				if (item.type == 2 || item.type == 3)
				{
					item.textures = new Texture2D[2];
				}
				i = 0;
				while (i < item.craftingMap.Length)
				{
					if (item.craftingMap[i].type == 11 || item.craftingMap[i].type == 20 || item.craftingMap[i].type == 24)
					{
						item.textures[0] = item.craftingMap[i].item.textures[0];
					}
					else if (item.craftingMap[i].type == 22 || item.craftingMap[i].type == 23)
					{
						item.textures[1] = item.craftingMap[i].item.textures[0];
					}
					i++;
				}
			}
		}
	}
	public virtual void Main()
	{
	}
}
