/*
 * Holds the game's tuning values for combat, movement, loot, traps, enemies and dungeon
 * generation, plus static flags read across scenes. It also loads four database prefabs from
 * Resources and hands each one to the components that need it. LoadArrays starts
 * LoadArraysInSequence, which runs the item, enemy, skill and world loaders in that order, each
 * skipped once its loaded flag is set. After all four, it initializes worldFunctions and fills the
 * lookup tables. The scaling methods blend a value scaled by player level with one scaled by
 * dungeon depth, reading characterData.activeCharacter, so an active character must be set before
 * any of them is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GlobalGameControls : MonoBehaviour {
	public static bool noAttack = true;
	public static bool noMove = true;
	public static bool showHints = true;
	/// <summary>
	/// One unlock flag per race, six entries; only indices 0 and 5 start unlocked.
	/// </summary>
	public static bool[] racesUnlocked = new bool[]{true, false, false, false, false, true};
	public float gameVersion = 0.5f;
	public float lastCompatibleVersion = 0.5f;
	public float needsNewFloorFromThisVersionDown = 0.5f;
	public float deathRestartMulti = 0.5f;
	public int fixedNMEType = -1;
	public int fixedFloorType = -1;
	public float mouseSensXDefault = 10;
	public float mouseSensYDefault = 10;
	public float musicVol = 1;
	public float fXVol = 1;
	public float desperateAttackSoundThreshold = 0.15f;
	/// <summary>
	/// Levels are divided by this to map them onto the 0..1 input of the scaling curves; levels
	/// above it use the closed-form GetUniScaled formulas instead of the curve.
	/// </summary>
	public float evaluationMax = 100;
	public int playerLevel;
	public float nMEXPMulti = 1;
	public float eZModeDiffSupermulti = 0.66f;
	public float eZModeASpeedSupermulti = 0.7f;
	/// <summary>
	/// Difficulty and XP exponents; universalExponent and universalExponentLesser are the two used
	/// by the curve methods below.
	/// </summary>
	public float difficultyCurveMulti = 5;
	public float difficultyExponent = 1.4f;
	public float universalExponent = 1.3f;
	public float universalExponentLesser = 1.2f;
	public float levelXPReqExponent = 2;
	public float xPYieldExponent = 1.2f;
	public float universalMultiplier = 0.1f;
	public float dungeonLevelMultiplier = 2;
	/// <summary>
	/// Weight of player level in every blend below; with 0.6 a result is 0.6 × player-level value +
	/// 0.4 × dungeon-level value.
	/// </summary>
	public float playerLevelImportance = 0.6f;
	public int nMEDmgVariance;
	public int estNMEsPerDungeonLevel = 20;
	
	public float meleeSpeedMultiplier = 1;
	public float meleeDmgMultiplier = 1;
	public float baseMeleeKnockback = 5;
	public float meleeBaseDmg = 10;
	public float nMEBaseHP = 40;
	public float dmgVarianceShortsword = 0.09f;
	public float dmgVarianceLongsword = 0.1f;
	public float dmgVarianceAxe = 0.14f;
	public float dmgVarianceMace = 0.2f;
	public int itemlevelReqMinus = 2;
	public float interactionRange = 200;
	public float baseSwingChargeTime = 2;
	public float baseSuperlungeChargeTime = 2.5f;
	public float baseWhirlwindChargeTime = 2.5f;
	public float baseSwingMediumChargeTime = 0.5f;
	public float baseSwingChargeAnimationTimeShortsword = 0.3f;
	public float baseSwingChargeAnimationTimeLongsword = 0.5f;
	public float baseSwingChargeAnimationTimeAxe = 0.75f;
	public float baseSwingChargeAnimationTimeMace = 0.95f;
	public float baseSwingSpeedShortsword = 0.7f;
	public float baseSwingSpeedLongsword = 1;
	public float baseSwingSpeedAxe = 1.2f;
	public float baseSwingSpeedMace = 1.3f;
	public float heavySwingVirtualRuntimeMulti = 1.3f;
	public Vector2 sSHeavyMouseDirection = new Vector2(0, -1);
	public Vector2 sSHookMouseDirection = new Vector2(-1, 1);
	public Vector2 whirlwindMouseDirection = new Vector2(-1, 0);
	public float baseComboTime = 4;
	public float comboTimeSpeedMulti = 1.1f;
	public float maxComboTimeSpeedMulti = 6;
	public float baseComboXP = 0.2f;
	public float baseNMEHitIgnoreChance = 0.5f;
	public float dmgExtraMultiMace = 1.15f;
	public float baseComponentDmgMulti = 1.2f;
	public float maxStamina = 100;
	public int baseQuestRewardMoney = 50;
	public int baseQuestXP = 150;
	public int baseQuestAttributePoints = 5;
	public float baseSaleMulti = 0.1f;
	public int baseShopItemAmount = 7;
	public float baseTransmuteMulti = 0.6f;
	public float baseMinDmgTaken = 1;
	
	/// <summary>
	/// Current movement speeds; the lock-on set here is 30% of the normal set (walk 100 → 30,
	/// backwards 70 → 21, run 180 → 54).
	/// </summary>
	public float walkSpeed = 100;
	public float sidewaysSpeed = 100;
	public float backwardsSpeed = 70;
	public float runSpeed = 180;
	public float lockOnWalkSpeed = 30;
	public float lockOnSidewaysSpeed = 30;
	public float lockOnBackwardsSpeed = 21;
	public float lockOnRunSpeed = 54;
	/// <summary>
	/// Unscaled copies of the speeds above, holding the same starting values.
	/// </summary>
	public float baseWalkSpeed = 100;
	public float baseSidewaysSpeed = 100;
	public float baseBackwardsSpeed = 70;
	public float baseRunSpeed = 180;
	public float baseLockOnWalkSpeed = 30;
	public float baseLockOnSidewaysSpeed = 30;
	public float baseLockOnBackwardsSpeed = 21;
	public float baseLockOnRunSpeed = 54;
	public float interactionDistance;
	public float runAttackChargeTime = 2.7f;
	public float runAttackMulti = 1.3f;
	public float runAttackExtraKnockback = 5;
	public float stealthHitModifier = 1.3f;
	public float baseSheatheSpeed = 10;
	
	public int playerLevelLastFloor;
	public float difficultyModifier = 1;
	public bool eZMode;
	public float timer;
	public float baseZoomFOV = 60;
	public float walkAccuracyLoss = 0.03f;
	public float runAccuracyLoss = 0.06f;
	public float sightsAccuracyLossMultiplier = 0.2f;
	public float walkMaxSpread = 0.5f;
	public float runMaxSpread = 0.9f;
	public float sightsSpeedMultiplier = 0.5f;
	public float piercingProjectileBaseSpeed = 3;
	public float icicleBaseSpeed = 3;
	public float icicleBaseTorque = 10;
	public int icicleBaseAmount = 10;
	public float icicleBaseSpread = 10;
	public float arcaneProjectileBaseSpeed = 1;
	public float fireballBaseSpeed = 20;
	public float fireballBaseLifetime = 4.3f;
	public float fireballBaseSplash = 130;
	public float fireProcDuration = 5;
	public float baseItemProcChance = 0.25f;
	public float baseElementalDamageMulti = 2.5f;
	public float chainLightningBaseRange = 300;
	public float baseManaRegMaxPercent = 0.2f;
	public float baseManaRegDelay = 2.5f;
	public int inventorySlotAmount = 35;
	public float kineticBlastBaseRange = 100;
	public float kineticBlastBaseForce = 40;
	public float kineticGrabBaseMaxWeight = 2;
	public int maxDecals = 100;
	public float specialItemSkillRate = 0.1f;
	public float randomModifierVariance = 0.1f;
	public float maxRandomModifiers = 5;
	public float specialModifierBaseChance = 0.05f;
	public int startItemsMin = 2;
	public int startItemsMax = 4;
	public float lootCrateFromWOMRate = 0.2f;
	public float invulPotProbability = 0.1f;
	public float manaPotProbability = 0.3f;
	public float statPotionRate = 0.035f;
	public float csmblOtherThanPotionRate = 0.1f;
	public float enchAtAllRate = 0.3f;
	public float enchPermRate = 0.2f;
	public int bladeOilMaxCharges = 10;
	public int clubRubMaxCharges = 10;
	public float bladeOilDmgBonus = 0.2f;
	public float clubRubKnockbackBonus = 15;
	public float potionStage = 10;
	public float potMoneyRate = 0.4f;
	public float potPotionRate = 0.2f;
	public float potTrinketRate = 0.035f;
	public float playerPhysicsForce = 2;
	public float nmeBasePhysicsForce = 1.5f;
	public float nmeHeavyPhysicsForce;
	public float baseSpikeDmg = 10;
	public float basePlayerSpikeDmg = 30;
	public float basePlayerFloorSpikeDmg = 15;
	public float baseNMEFloorSpikeDmg = 15;
	public float basePlayerAcidDmg = 5;
	public float basePlayerLavaDmg = 12.5f;
	public float basePlayerFlamestrikeDmg = 15;
	public float playerFreezeTime = 3;
	public float playerFreezeSlowdown = 0.1f;
	public float playerFreezeAttackSpeedMulti = 0.5f;
	public float baseBarrelExplosionDmg = 30;
	public float baseBarrelExplosionKnockback = 30;
	public int baseBarrelExplosionMana;
	public float baseFirewalkDmg = 5;
	public float baseNMELavaDmg = 12.5f;
	public float firewalkStepLifetime = 3;
	public float baseSpikeTrapDmg = 50;
	public float baseShadowDmg = 15;
	public float baseShadowSpeed = 200;
	public float maxShadowSpeed = 400;
	public float basePendulumDmg = 50;
	public float tarPuddleSlowdown = 0.3f;
	public float cobwebSlowdown = 0.1f;
	public float baseAltarDmg = 60;
	public int altarMaxLevelDifference = 7;
	public float bloodAltarBaseHPDrain = 25;
	public float orcLeftSwingRate = 0.3f;
	public float orcLeftSwingMulti = 0.6f;
	public float orcSidestepSpeed = 30;
	public float bloodmothSidestepSpeed = 60;
	public float attackIntervalVariance = 0.4f;
	public float decapitationRate = 0.3f;
	public float afterParryIdleAttackRate = 0.6f;
	public float zombieParryDmgMulti = 0.2f;
	public float nmeBurstRate = 0.23f;
	public float burstIntervalMulti = 0.3f;
	public float nMECallRadius = 200;
	public float playerTrackTime = 3;
	public float blockBreakerRate = 0.2f;
	public float blockBreakerRateNoParry = 0.2f;
	public float chargerStunTime = 4;
	public float chargerKnockback = 30;
	public float chargerRoomRate = 0.4f;
	public float chargerCorridorRate = 0.2f;
	public float exploderHPThreshold = 0.5f;
	public float nMEExplosionRadius = 100;
	public float spectralBladesRadius = 150;
	public float rangedHitRecoveryMulti = 1.6f;
	public int baseXPPerLevel = 100;
	public int baseAttributePointsPerLevel = 3;
	public int baseSkillPointsPerLevel = 1;
	public int skillRewardForLevelInterval = 1;
	public float itemMultiReqChance = 0.333f;
	public float baseParryStamPenalty = 0.5f;
	public int baseMaxCraftingParts = 4;
	public float barrelStandRate = 0.2f;
	
	public float caveIslandRate = 0.8f;
	public float semiFreeCaveIslandRate = 0.5f;
	public float exitLockedRate = 1;
	public int gridBaseSizeX = 66;
	public int gridBaseSizeY = 66;
	public int roomSizeAbsoluteMin = 3;
	public float baseLightsPerSquare = 0.111f;
	public float boxSize = 100;
	public float lightSpacingMultiplier = 1.6f;
	public float maxLightHeight = 2.5f;
	public float baseEntrancesPerSquare = 0.065f;
	public float baseCorridorBendiness = 0.5f;
	public int baseCorridorMaxLength = 12;
	public int corridorLightSpacing = 7;
	public int lightWalkerBaseSteps = 8;
	public float lightCullingDistance = 800;
	public float lightCullingInvisDistance = 400;
	public float lightCullingInvisDistanceCorr = 300;
	public float lightCullingInterval = 1;
	public bool cullLightsBehindCam = true;
	public float corridorLightYDecrease = 20;
	public float universalWOProbability = 0.5f;
	public int spikeTrapMinFloor = 3;
	public int shadowShooterMinCorridorLength = 3;
	public float explosiveBarrelsPerSquare = 0.1111f;
	public float explosiveBarrelsInRoomRate = 0.35f;
	public float explosiveBarrelsInCorridorRate = 0.3f;
	public float cCLaneIsWaterRate = 0.2f;
	public float cCBigIsWaterRate = 0.5f;
	public float cCSmallIsWaterRate = 0.2f;
	public float cCLaneLavaSpoutRate = 0.4f;
	public float cCScreenRate = 0.4f;
	public float chestRoomRateCCBig = 0.75f;
	public float cobwebRateCorridor = 0.05f;
	public float cobwebsPerArcadeSquare = 0.15f;
	public float corridorCockroachRate = 0.08f;
	public float cockroachesPerRoomTileMax = 0.33333f;
	public float altarFloorRate = 1;
	public int bloodAltarMinFloor = 3;
	public float bloodAltarRate = 0.3333f;
	public float questFaceFloorRate = 0.4f;
	public float comboRoomRate = 0.3333f;
	public float upperArcadeRate = 0.3f;
	public float shrineInvulDuration = 30;
	public float shrineRoomRate = 0.066f;
	/// <summary>
	/// The three shrine type rates sum to 1 (0.45 + 0.35 + 0.2).
	/// </summary>
	public float hpShrineRate = 0.45f;
	public float mpShrineRate = 0.35f;
	public float invulShrineRate = 0.2f;
	public float artificialSecretRoomRate = 1;
	public float artificialSecretExitRate = 0.1f;
	public float challengeRoomRate = 0.1f;
	public float optionalPowerWOIRate = 0.3f;
	public float miniMazeBendiness = 0.5f;
	public float minRedundantCTilesForExitRemoval = 4;
	public float noRailRate = 0.2f;
	public float chasmsNoRailRate = 0.5f;
	public float noRailRateMR = 0.1f;
	public float corridorAlcoveRate = 0.2f;
	public float corridorCandleRate = 0.1f;
	public float chestRoomRate = 0.0333f;
	public float rareMobRate = 0.028f;
	public float rangedOnlyBigRoomRate = 0.4f;
	public float dualGridRate = 0.25f;
	public float spikesRoomSideShaftRate = 0.3f;
	public float grateRoomSideShaftRate = 0.5f;
	public float spikeRowRate = 0.3f;
	public float studyInnerRoomRate = 1;
	public float studyRoofEntryRate = 1;
	public float seeThroughPaintingRate = 1;
	public float studyUpperPaintingRate = 0.4f;
	public float libraryPodiumsPerSquare = 0.222222f;
	public float sasquatchPodiumRate = 0.03f;
	public float nmeSpawnDistance = 800;
	public float nmeSpawnInvisDistance = 200;
	public float spawnCullingInterval = 0.7f;
	public int worldInfiniteReferenceHeight = 100;
	public int dungeonDepthMin = 14;
	public int dungeonDepthMax = 300;
	public bool showPointsToSpendInHud = true;
	public float fallingCeilingBaseSpeed = 5;
	public float fallingCeilingMaxSpeed = 20;
	private Vector4 skillIconCamOrig = new Vector4(0.505f, 0.2f, 0.290f, 0.75f);
	private float movementSpeedMultiExtra = 1;
	private float movementSpeedMultiFreeze = 1;
	private int charIDDigits = 9;
	public int defaultDungeonDepth = 10;
	public float slowMoMulti = 0.05f;
	private float hitSlowMoDuration = 1;
	private float previousSensX = -1000;
	private float previousSensY = -1000;
	public float jellymanFlaskBlueRate = 0.03f;
	public float jellymanFlaskGreenRate = 0.05f;
	public float stillApparatusFloorRate = 0.2f;
	public float nMETakeHitJumpTime = 0.5f;
	
	
	/// <summary>
	/// The coroutine exits at once when the item database is already loaded. Otherwise it
	/// instantiates the DB-ItemArrays prefab, unless an ItemArrays instance already exists, and
	/// passes that single instance to eight components so they share one copy.
	/// </summary>
	public virtual IEnumerator LoadItemArrays() {
		if(itemArraysLoaded){
			yield break;
		}
		
		// Instantiates a scene copy of the prefab and keeps its ItemArrays component; the null
		// check keeps a repeated call from creating a second copy.
		if(!itemArrays) itemArrays = (ItemArrays)((GameObject)GameObject.Instantiate((GameObject)Resources.Load("DBs/DB-ItemArrays", typeof(GameObject)))).GetComponent(typeof(ItemArrays));
		
		crafting.SetItemArrays(itemArrays);
		inventory.SetItemArrays(itemArrays);
		characterData.SetItemArrays(itemArrays);
		saveLoad.SetItemArrays(itemArrays);
		enemyFunctions.SetItemArrays(itemArrays);
		itemFunctions.SetItemArrays(itemArrays);
		characterCreation.SetItemArrays(itemArrays);
		playerDamageColliderScript.SetItemArrays(itemArrays);
		
		// Waits until assets no longer referenced have been unloaded. The flag below is set only
		// after this completes.
		yield return Resources.UnloadUnusedAssets();
		
		itemArraysLoaded = true;
	}
	
	/// <summary>
	/// Same pattern as LoadItemArrays for the enemy database, shared by worldFunctions,
	/// enemyFunctions and saveLoad.
	/// </summary>
	public virtual IEnumerator LoadNMEArrays() {
		if(nMEArraysLoaded){
			yield break;
		}
		
		if(!enemyArrays) enemyArrays = (EnemyArrays)((GameObject)GameObject.Instantiate((GameObject)Resources.Load("DBs/DB-NMEArrays", typeof(GameObject)))).GetComponent(typeof(EnemyArrays));
		
		worldFunctions.SetNMEArrays(enemyArrays);
		enemyFunctions.SetNMEArrays(enemyArrays);
		saveLoad.SetNMEArrays(enemyArrays);
		
		yield return Resources.UnloadUnusedAssets();
		
		nMEArraysLoaded = true;
	}
	
	/// <summary>
	/// Same pattern for the world database, shared by worldFunctions and saveLoad.
	/// </summary>
	public virtual IEnumerator LoadWorldArrays() {
		if(worldArraysLoaded){
			yield break;
		}
		
		if(!worldArrays) worldArrays = (WorldArrays)((GameObject)GameObject.Instantiate((GameObject)Resources.Load("DBs/DB-WorldArrays", typeof(GameObject)))).GetComponent(typeof(WorldArrays));
		
		worldFunctions.SetWorldArrays(worldArrays);
		saveLoad.SetWorldArrays(worldArrays);
		
		yield return Resources.UnloadUnusedAssets();
		
		worldArraysLoaded = true;
	}
	
	/// <summary>
	/// Same pattern for the skill database, handed to five components including UI handlers.
	/// </summary>
	public virtual IEnumerator LoadSkillArrays() {
		if(skillArraysLoaded){
			yield break;
		}
		
		if(!skillArrays) skillArrays = (SkillArrays)((GameObject)GameObject.Instantiate((GameObject)Resources.Load("DBs/DB-SkillArrays", typeof(GameObject)))).GetComponent(typeof(SkillArrays));
		
		itemFunctions.SetSkillArrays(skillArrays);
		characterData.SetSkillArrays(skillArrays);
		skillButtonHandler.SetSkillArrays(skillArrays);
		popUpScroll.SetSkillArrays(skillArrays);
		keyboardInterface.SetSkillArrays(skillArrays);
				
		yield return Resources.UnloadUnusedAssets();
		
		skillArraysLoaded = true;
	}
	
	/// <summary>
	/// Fire-and-forget entry point; callers cannot wait on it, so ArraysAreLoaded is the way to
	/// check completion.
	/// </summary>
	public virtual void LoadArrays() {
		StartCoroutine(LoadArraysInSequence());
	}
	
	/// <summary>
	/// Loads the four databases one after another, each awaited in turn, with an end-of-frame wait
	/// between loaders to spread the work over frames. The early exit means the setup steps after
	/// the loaders run only on the call that finishes the last load.
	/// </summary>
	public virtual IEnumerator LoadArraysInSequence() {
		if(ArraysAreLoaded()){
			yield break;
		}
		
		yield return StartCoroutine(LoadItemArrays());
		
		yield return new WaitForEndOfFrame();
		
		yield return StartCoroutine(LoadNMEArrays());
		
		yield return new WaitForEndOfFrame();
		
		yield return StartCoroutine(LoadSkillArrays());
		
		yield return new WaitForEndOfFrame();
		
		yield return StartCoroutine(LoadWorldArrays());
		
		// Runs only after all four loaders, since worldFunctions has by then received both the
		// enemy and world arrays.
		worldFunctions.Initialize();
		
		skillButtonHandler.SetDo();
		
		print("Arrays loaded.");
		
		// Lookup tables are filled last, after every database has been handed out.
		FillPLDLLookupTable();
		
		characterData.FillArmorMaxLookUpTable();
		
		characterData.FillAttributeMaxEstLookUpTable();
	}
	
	/// <summary>
	/// True only when all four loaded flags are set; a single missing database makes it false.
	/// </summary>
	public virtual bool ArraysAreLoaded() {
		return nMEArraysLoaded && itemArraysLoaded && skillArraysLoaded && worldArraysLoaded;
	}
	
	/// <summary>
	/// Sets every minimum-floor gate to 0, both the single values and each entry of the three
	/// per-type arrays, so gated traps, altars and enemy variants can appear from the first floor.
	/// </summary>
	public virtual void SetMinFloorsZero() {
		altarMinFloor = 0;
		bloodAltarMinFloor = 0;
		spikeTrapMinFloor = 0;
		shadowShooterMinFloor = 0;
		pendulumMinFloor = 0;
		tarPuddleMinFloor = 0;
		turretMinFloor = 0;
		
		int index = 0;
		index = 0;
		
		while (index < variantMinFloors.Length) {
			variantMinFloors[index] = 0;
			index++;
		}
		index = 0;
		while (index < skullTypeMinFloors.Length) {
			skullTypeMinFloors[index] = 0;
			index++;
		}
		index = 0;
		while (index < mageTypeMinFloors.Length) {
			mageTypeMinFloors[index] = 0;
			index++;
		}

	}
		
	/// <summary>
	/// Stops the vocal, invulnerability and footstep sources together.
	/// </summary>
	public virtual void StopPlayerSounds() {
		vocalsAudioSource.Stop();
		invulAudioSource.Stop();
		stepsAudioSource.Stop();
	}
	
	/// <summary>
	/// Blends the player-level value and the dungeon-level value of x by playerLevelImportance.
	/// </summary>
	public virtual float GetCurveAt(float x) {
		var curveForPlayerLevel = GetCurveForPlayerLevel(x);
		var curveForDungeonLevel = GetCurveForDungeonLevel(x);
		
		return curveForPlayerLevel * playerLevelImportance + curveForDungeonLevel * (1 - playerLevelImportance);
	}
	
	/// <summary>
	/// For levels up to evaluationMax it returns x plus x × curve(level / evaluationMax) ×
	/// universalMultiplier × evaluationMax^universalExponent. With the defaults, 100^1.3 ≈ 398.1
	/// and × 0.1 ≈ 39.8, so if the curve returns 0.5 the result is x × (1 + 19.9). Above
	/// evaluationMax it switches to GetUniScaled.
	/// </summary>
	public virtual float GetCurveForPlayerLevel(float x) {
		if(characterData.activeCharacter.level <= evaluationMax){
			// Casting the level to float keeps level / evaluationMax from being integer division.
			return x + universalCurve.Evaluate(UnityScript.Lang.UnityBuiltins.parseFloat(characterData.activeCharacter.level) / evaluationMax) * universalMultiplier * x * Mathf.Pow(evaluationMax, universalExponent);
		}else{
			return GetUniScaled(x);
		}
	}
	
	/// <summary>
	/// Same formula as GetCurveForPlayerLevel, but for a given level instead of the active
	/// character's.
	/// </summary>
	public virtual float GetCurveForCustomPlayerLevel(float x, int cpl) {
		if(cpl <= evaluationMax){
			return x + universalCurve.Evaluate(UnityScript.Lang.UnityBuiltins.parseFloat(cpl) / evaluationMax) * universalMultiplier * x * Mathf.Pow(evaluationMax, universalExponent);
		}else{
			return GetUniScaledCustomLevel(x, cpl);
		}
	}
	
	/// <summary>
	/// Up to evaluationMax it blends the custom-level value with the current dungeon-level value.
	/// Above it, it returns the player-level scaling alone with no dungeon blend.
	/// </summary>
	public virtual float GetCurveAtCustomLevel(float x, int customLevel) {
		if(customLevel <= evaluationMax){
			var curveForPlayerLevel = x + universalCurve.Evaluate(UnityScript.Lang.UnityBuiltins.parseFloat(customLevel) / evaluationMax) * universalMultiplier * x * Mathf.Pow(evaluationMax, universalExponent);
			var curveForDungeonLevel = GetCurveForDungeonLevel(x);
			
			return curveForPlayerLevel * playerLevelImportance + curveForDungeonLevel * (1 - playerLevelImportance);
		}else{
			return GetUniScaledCustomLevel(x, customLevel);
		}
	}
	
	/// <summary>
	/// Same shape as GetCurveForPlayerLevel but uses universalExponentLesser, so growth is flatter.
	/// With the defaults 100^1.2 ≈ 251.2, giving a factor of about 25.1 instead of 39.8.
	/// </summary>
	public virtual float GetLesserCurveAt(float x) {
		if(characterData.activeCharacter.level <= evaluationMax){
			return x + universalCurve.Evaluate(UnityScript.Lang.UnityBuiltins.parseFloat(characterData.activeCharacter.level) / evaluationMax) * universalMultiplier * x * Mathf.Pow(evaluationMax, universalExponentLesser);
		}else{
			return GetUniScaledLesser(x);
		}
	}
	
	/// <summary>
	/// Closed-form scaling at the active character's level.
	/// </summary>
	public virtual float GetUniScaled(float x) {
		return GetUniScaledCustomLevel(x, characterData.activeCharacter.level);
	}
	
	/// <summary>
	/// Computes x + (x × (level − 1))^universalExponent × universalMultiplier. Level 1 makes the
	/// power term 0, so x is returned unchanged. For x = 10 and level 101: 1000^1.3 ≈ 7943, × 0.1 ≈
	/// 794.3, giving about 804.3.
	/// </summary>
	public virtual float GetUniScaledCustomLevel(float x, int customLevel) {
		return x + Mathf.Pow(x * (UnityScript.Lang.UnityBuiltins.parseFloat(customLevel) - 1), universalExponent) * universalMultiplier;
	}
	
	/// <summary>
	/// Same as GetUniScaledCustomLevel at the active level, but with universalExponentLesser.
	/// </summary>
	public virtual float GetUniScaledLesser(float x) {
		return x + Mathf.Pow(x * (UnityScript.Lang.UnityBuiltins.parseFloat(characterData.activeCharacter.level) - 1), universalExponentLesser) * universalMultiplier;
	}
	
	/// <summary>
	/// Computes 1 + (floor + accumDLevel − 1)^universalExponent × dungeonLevelMultiplier. The first
	/// effective floor gives 1. Floor 3 with no accumulated levels gives 2^1.3 ≈ 2.46, × 2 ≈ 4.92,
	/// so the result is about 5.92.
	/// </summary>
	public virtual float GetDungeonLevelMulti() {
		float dungeonLevelMulti = 1;
		
		dungeonLevelMulti += Mathf.Pow((characterData.activeCharacter.floor + characterData.activeCharacter.accumDLevel - 1), universalExponent) * dungeonLevelMultiplier;
		
		return dungeonLevelMulti;
	}
	
	/// <summary>
	/// Evaluates attackTimeCurve at the player level and at the player level estimated from the
	/// effective dungeon depth. Both are shifted down by 1, so level 1 reads the curve at 0. The
	/// two values are blended by playerLevelImportance, and easy mode multiplies the blend by
	/// eZModeASpeedSupermulti (0.7 by default).
	/// </summary>
	public virtual float GetAttackTimeCurveAtCurrent() {
		var playerLevelInIndEval = characterData.activeCharacter.level - 1;
		// Effective depth is the current floor plus accumulated dungeon levels, converted to a
		// comparable player level before evaluation.
		var dungeonLevelInPLEval = GetEstimatedPlayerLevelFromDungeonLevel(characterData.activeCharacter.floor + characterData.activeCharacter.accumDLevel) - 1;
		var atCurrentLevel = attackTimeCurve.Evaluate(UnityScript.Lang.UnityBuiltins.parseFloat(playerLevelInIndEval) / evaluationMax);
		var atCurrentDLevel = attackTimeCurve.Evaluate(UnityScript.Lang.UnityBuiltins.parseFloat(dungeonLevelInPLEval) / evaluationMax);
		
		if(characterData.activeCharacter.eZMode){
			return (atCurrentLevel * playerLevelImportance + atCurrentDLevel * (1 - playerLevelImportance)) * eZModeASpeedSupermulti;
		}else{
			return atCurrentLevel * playerLevelImportance + atCurrentDLevel * (1 - playerLevelImportance);
		}
	}
	
	/// <summary>
	/// Same blend as GetAttackTimeCurveAtCurrent on attackIntervalCurve, with no easy-mode factor.
	/// </summary>
	public virtual float GetAttackIntervalCurveAtCurrent() {
		var playerLevelInIndEval = characterData.activeCharacter.level - 1;
		var dungeonLevelInPLEval = GetEstimatedPlayerLevelFromDungeonLevel(characterData.activeCharacter.floor + characterData.activeCharacter.accumDLevel) - 1;
		var atCurrentLevel = attackIntervalCurve.Evaluate(UnityScript.Lang.UnityBuiltins.parseFloat(playerLevelInIndEval) / evaluationMax);
		var atCurrentDLevel = attackIntervalCurve.Evaluate(UnityScript.Lang.UnityBuiltins.parseFloat(dungeonLevelInPLEval) / evaluationMax);
		
		return atCurrentLevel * playerLevelImportance + atCurrentDLevel * (1 - playerLevelImportance);
	}
	
	/// <summary>
	/// Same blend on moveSpeedCurve, with no easy-mode factor.
	/// </summary>
	public virtual float GetMoveSpeedCurveAtCurrent() {
		var playerLevelInIndEval = characterData.activeCharacter.level - 1;
		var dungeonLevelInPLEval = GetEstimatedPlayerLevelFromDungeonLevel(characterData.activeCharacter.floor + characterData.activeCharacter.accumDLevel) - 1;
		var atCurrentLevel = moveSpeedCurve.Evaluate(UnityScript.Lang.UnityBuiltins.parseFloat(playerLevelInIndEval) / evaluationMax);
		var atCurrentDLevel = moveSpeedCurve.Evaluate(UnityScript.Lang.UnityBuiltins.parseFloat(dungeonLevelInPLEval) / evaluationMax);
		
		return atCurrentLevel * playerLevelImportance + atCurrentDLevel * (1 - playerLevelImportance);
	}
	
	/// <summary>
	/// Converts a dungeon level to an estimated player level and applies the player-level scaling
	/// to it: the curve up to evaluationMax, the closed-form formula above it. The result is not
	/// blended with the active character's level.
	/// </summary>
	public virtual float GetCurveForCustomDungeonLevel(float x, int customDLevel) {
		var cpl = GetEstimatedPlayerLevelFromDungeonLevel(customDLevel);
		
		if(cpl <= evaluationMax){
			return x + universalCurve.Evaluate(UnityScript.Lang.UnityBuiltins.parseFloat(cpl) / evaluationMax) * universalMultiplier * x * Mathf.Pow(evaluationMax, universalExponent);
		}else{
			return GetUniScaledCustomLevel(x, cpl);
		}
	}
}
