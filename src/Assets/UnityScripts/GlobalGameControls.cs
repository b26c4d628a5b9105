using UnityEngine;

[System.Serializable]
public partial class GlobalGameControls : MonoBehaviour
{
    private bool itemArraysLoaded;
    private bool nMEArraysLoaded;
    private bool worldArraysLoaded;
    private bool skillArraysLoaded;
    public float gameVersion;
    public float lastCompatibleVersion;
    public float needsNewFloorFromThisVersionDown;
    public float deathRestartMulti;
    public bool doDeathRestart;
    public bool generateRandomWorld;
    public bool tieredNMESpawn;
    public bool simpleAttacks;
    public bool simpleParrying;
    public bool quicksaveEnabled;
    public int fixedNMEType;
    public int fixedFloorType;
    public bool skipMainMenu;
    public float mouseSensitivityX;
    public float mouseSensitivityY;
    public float mouseSensXDefault;
    public float mouseSensYDefault;
    public bool skipStoryScreen;
    public UserOptions defaultUserOptions;
    [System.NonSerialized]
    public static UserOptions activeUserOptions;
    public float musicVol;
    public float fXVol;
    public bool noMinFloorsMode;
    public bool invulCheat;
    public bool forceBossRoom;
    public bool disableMusic;
    public bool enableCheats;
    [System.NonSerialized]
    public static bool cheatItemsInStartChest;
    [System.NonSerialized]
    public static bool cheatWandsInStartChest;
    [System.NonSerialized]
    public static bool cheatFloorTypeFancyDungeon;
    [System.NonSerialized]
    public static bool cheatFloorTypeManagementDungeon;
    public Transform[] transformsToClearOut;
    private AudioClip currentMusicTrack;
    public AudioSource musicAudioSource;
    public AudioSource vocalsAudioSource;
    public AudioSource invulAudioSource;
    public AudioSource stepsAudioSource;
    public AudioSource weaponAudioSource;
    public AudioSource sackSmackAudioSource;
    public GameSounds sounds;
    public float desperateAttackSoundThreshold;
    public Transform dungeonOrigin;
    public GameObject mainMenu;
    public GameObject mainMenuText;
    public GameObject hUD;
    public GameObject tinySkillbookText;
    public GameObject tinyCharsheetText;
    public Camera hUDCam;
    public Camera uberHUDCam;
    public Camera handsCam;
    public Camera skyboxCam;
    public GameObject armStructure;
    public GameObject[] weaponPoints;
    public GameObject player;
    public GameObject databases;
    public PlayerDamageColliderScript playerDamageColliderScript;
    [System.NonSerialized]
    public static Component enemyFunctions;
    [System.NonSerialized]
    public static Component inventory;
    [System.NonSerialized]
    public static Component comboGraphics;
    public KeyboardInterface keyboardInterface;
    [System.NonSerialized]
    public static Component mouselook1;
    [System.NonSerialized]
    public static Component mouselook2;
    [System.NonSerialized]
    public static EnemyGeneralBehaviour bossEGB;
    [System.NonSerialized]
    public static Component armMove;
    [System.NonSerialized]
    public static Component messageText;
    public BossHPBarScript bossHPBarScript;
    private Component hintsFunctions;
    [System.NonSerialized]
    public static Component mainMenuFunctions;
    public AnimationCurve universalCurve;
    public AnimationCurve universalCurveLesser;
    public float evaluationMax;
    private int[] estPLevelForDLevelLookupTable;
    public AnimationCurve levelXPCurve;
    public float nMEXPMulti;
    public float eZModeDiffSupermulti;
    public float eZModeASpeedSupermulti;
    public float difficultyCurveMulti;
    public AnimationCurve difficultyCurve;
    public float difficultyExponent;
    public AnimationCurve diffCurveNMEDmg;
    public float universalExponent;
    public float universalExponentLesser;
    public float levelXPReqExponent;
    public float xPYieldExponent;
    public float universalMultiplier;
    public float dungeonLevelMultiplier;
    public float playerLevelImportance;
    public int estNMEsPerDungeonLevel;
    public AnimationCurve attackTimeCurve;
    public AnimationCurve attackIntervalCurve;
    public AnimationCurve moveSpeedCurve;
    public ItemArrays itemArrays;
    public EnemyArrays enemyArrays;
    public WorldArrays worldArrays;
    public SkillArrays skillArrays;
    public float meleeSpeedMultiplier;
    public float meleeDmgMultiplier;
    public float baseMeleeKnockback;
    public float meleeBaseDmg;
    public float nMEBaseHP;
    public float dmgVarianceShortsword;
    public float dmgVarianceLongsword;
    public float dmgVarianceAxe;
    public float dmgVarianceMace;
    public int itemlevelReqMinus;
    [System.NonSerialized]
    public static bool gamePaused;
    public float interactionRange;
    [System.NonSerialized]
    public static bool playerBeingPushed;
    [System.NonSerialized]
    public static bool gamepadMode;
    public GamepadHUD gamepadHUD;
    public GameObject gamepadHUDStuff;
    [System.NonSerialized]
    public static bool inGameControls;
    [System.NonSerialized]
    public static bool lungeDmgActive;
    [System.NonSerialized]
    public static bool whirlwindDmgActive;
    [System.NonSerialized]
    public static bool swingCharged;
    [System.NonSerialized]
    public static bool mediumSwingCharged;
    [System.NonSerialized]
    public static bool whirlwindCharged;
    [System.NonSerialized]
    public static bool superlungeCharged;
    public float baseSwingChargeTime;
    public float baseSuperlungeChargeTime;
    public float baseWhirlwindChargeTime;
    [System.NonSerialized]
    public static bool swingMedium;
    public float baseSwingMediumChargeTime;
    public float baseSwingChargeAnimationTimeShortsword;
    public float baseSwingChargeAnimationTimeLongsword;
    public float baseSwingChargeAnimationTimeAxe;
    public float baseSwingChargeAnimationTimeMace;
    public float baseSwingSpeedShortsword;
    public float baseSwingSpeedLongsword;
    public float baseSwingSpeedAxe;
    public float baseSwingSpeedMace;
    public float[] lightSwingDmgMultis;
    public float[] lightSwingKnockbackMultis;
    public float[] hookKnockbackMultis;
    public float[] lungeDmgMultis;
    public float heavySwingVirtualRuntimeMulti;
    public Vector2[] sSRightMouseDirections;
    public Vector2[] sSLeftMouseDirections;
    public Vector2[] sSStage2MouseDirections;
    public Vector2[] sSStage3MouseDirections;
    public Vector2[] sSMediumMouseDirections;
    public Vector2[] sSMediumRightMouseDirections;
    public Vector2[] sSMediumLeftMouseDirections;
    public Vector2 sSHeavyMouseDirection;
    public Vector2 sSHookMouseDirection;
    public Vector2 whirlwindMouseDirection;
    public float baseComboTime;
    public float comboTimeSpeedMulti;
    public float maxComboTimeSpeedMulti;
    public float baseComboXP;
    public float baseNMEHitIgnoreChance;
    [System.NonSerialized]
    public static int[] itemsBaseDmgMin;
    [System.NonSerialized]
    public static int[] itemsBaseDmgMax;
    public float dmgExtraMultiMace;
    public float[] basicMeleeDmgMultiByType;
    public float baseComponentDmgMulti;
    [System.NonSerialized]
    public static bool textInput;
    [System.NonSerialized]
    public static bool hintShowingNow;
    [System.NonSerialized]
    public static bool breakHint;
    public float maxStamina;
    public int baseQuestRewardMoney;
    public int baseQuestXP;
    public int baseQuestAttributePoints;
    public float baseSaleMulti;
    public int baseShopItemAmount;
    public float baseTransmuteMulti;
    public float baseMinDmgTaken;
    public float walkSpeed;
    public float sidewaysSpeed;
    public float backwardsSpeed;
    public float runSpeed;
    public float lockOnWalkSpeed;
    public float lockOnSidewaysSpeed;
    public float lockOnBackwardsSpeed;
    public float lockOnRunSpeed;
    public float baseWalkSpeed;
    public float baseSidewaysSpeed;
    public float baseBackwardsSpeed;
    public float baseRunSpeed;
    public float baseLockOnWalkSpeed;
    public float baseLockOnSidewaysSpeed;
    public float baseLockOnBackwardsSpeed;
    public float baseLockOnRunSpeed;
    public float runAttackChargeTime;
    public float runAttackMulti;
    public float runAttackExtraKnockback;
    public float stealthHitModifier;
    public float baseSheatheSpeed;
    public float difficultyModifier;
    public float baseZoomFOV;
    public float walkAccuracyLoss;
    public float runAccuracyLoss;
    public float sightsAccuracyLossMultiplier;
    public float walkMaxSpread;
    public float runMaxSpread;
    public float sightsSpeedMultiplier;
    public float piercingProjectileBaseSpeed;
    public float icicleBaseSpeed;
    public float icicleBaseTorque;
    public int icicleBaseAmount;
    public float icicleBaseSpread;
    public float arcaneProjectileBaseSpeed;
    public float fireballBaseSpeed;
    public float fireballBaseLifetime;
    public float fireballBaseSplash;
    public float fireProcDuration;
    public GameObject headExploderPrefab;
    public GameObject blessedHealParticlesPrefab;
    public GameObject[] bloodSpattersLight;
    public float baseItemProcChance;
    public float baseElementalDamageMulti;
    public float chainLightningBaseRange;
    public float baseManaRegMaxPercent;
    public float baseManaRegDelay;
    public int inventorySlotAmount;
    public float kineticBlastBaseRange;
    public float kineticBlastBaseForce;
    public float kineticGrabBaseMaxWeight;
    public int maxDecals;
    public float[] itemTierGoodness;
    public float[] categorySkillsChance;
    public float specialItemSkillRate;
    public float randomModifierVariance;
    public float maxRandomModifiers;
    public float specialModifierBaseChance;
    public float[] chestQualityModifiers;
    public float[] chestMinQualities;
    public int startItemsMin;
    public int startItemsMax;
    public float lootCrateFromWOMRate;
    public float invulPotProbability;
    public float manaPotProbability;
    public float statPotionRate;
    public float csmblOtherThanPotionRate;
    public float enchAtAllRate;
    public float enchPermRate;
    public int bladeOilMaxCharges;
    public int clubRubMaxCharges;
    public float bladeOilDmgBonus;
    public float clubRubKnockbackBonus;
    public float potionStage;
    public float potMoneyRate;
    public float potPotionRate;
    public float potTrinketRate;
    public float playerPhysicsForce;
    public float nmeBasePhysicsForce;
    public float baseSpikeDmg;
    public float basePlayerSpikeDmg;
    public float basePlayerFloorSpikeDmg;
    public float baseNMEFloorSpikeDmg;
    public float basePlayerAcidDmg;
    public float basePlayerLavaDmg;
    public float basePlayerFlamestrikeDmg;
    public float playerFreezeTime;
    public float playerFreezeSlowdown;
    public Vector2 iceBeamFreezeDurationAndAmount;
    public float playerFreezeAttackSpeedMulti;
    public float baseBarrelExplosionDmg;
    public float baseBarrelExplosionKnockback;
    public float baseFirewalkDmg;
    public float baseNMELavaDmg;
    public float firewalkStepLifetime;
    public AnimationCurve firewalkStepAnimCurve;
    public float baseSpikeTrapDmg;
    public float baseShadowDmg;
    public float baseShadowSpeed;
    public float maxShadowSpeed;
    public float basePendulumDmg;
    public float tarPuddleSlowdown;
    public float cobwebSlowdown;
    public float baseAltarDmg;
    public int altarMaxLevelDifference;
    public float bloodAltarBaseHPDrain;
    public float orcLeftSwingRate;
    public float orcLeftSwingMulti;
    public float orcSidestepSpeed;
    public float bloodmothSidestepSpeed;
    public float attackIntervalVariance;
    public float decapitationRate;
    public float afterParryIdleAttackRate;
    public float zombieParryDmgMulti;
    public float nmeBurstRate;
    public float burstIntervalMulti;
    public float nMECallRadius;
    public float playerTrackTime;
    public float blockBreakerRate;
    public float blockBreakerRateNoParry;
    public float chargerStunTime;
    public float chargerKnockback;
    public float chargerRoomRate;
    public float chargerCorridorRate;
    public float exploderHPThreshold;
    public float nMEExplosionRadius;
    public float spectralBladesRadius;
    public float rangedHitRecoveryMulti;
    public int baseXPPerLevel;
    public int baseAttributePointsPerLevel;
    public int baseSkillPointsPerLevel;
    public int skillRewardForLevelInterval;
    public float itemMultiReqChance;
    public float baseParryStamPenalty;
    public int baseMaxCraftingParts;
    public int[] variantMinFloors;
    public int[] skullTypeMinFloors;
    public int[] mageTypeMinFloors;
    public float barrelStandRate;
    public float caveIslandRate;
    public float semiFreeCaveIslandRate;
    public float exitLockedRate;
    public int gridBaseSizeX;
    public int gridBaseSizeY;
    public int roomSizeAbsoluteMin;
    public float baseLightsPerSquare;
    public float boxSize;
    public float lightSpacingMultiplier;
    public float maxLightHeight;
    public float baseEntrancesPerSquare;
    public float baseCorridorBendiness;
    public int baseCorridorMaxLength;
    public int corridorLightSpacing;
    public int lightWalkerBaseSteps;
    public float lightCullingDistance;
    public float lightCullingInvisDistance;
    public float lightCullingInvisDistanceCorr;
    public float lightCullingInterval;
    public bool cullLightsBehindCam;
    public float corridorLightYDecrease;
    public float universalWOProbability;
    public int spikeTrapMinFloor;
    public int shadowShooterMinFloor;
    public int shadowShooterMinCorridorLength;
    public int pendulumMinFloor;
    public int tarPuddleMinFloor;
    public int turretMinFloor;
    public float explosiveBarrelsPerSquare;
    public float explosiveBarrelsInRoomRate;
    public float explosiveBarrelsInCorridorRate;
    public AnimationCurve[] spikeRoomAnimCurves;
    public float cCLaneIsWaterRate;
    public float cCBigIsWaterRate;
    public float cCSmallIsWaterRate;
    public float cCLaneLavaSpoutRate;
    public float cCScreenRate;
    public float chestRoomRateCCBig;
    public float cobwebRateCorridor;
    public float cobwebsPerArcadeSquare;
    public float corridorCockroachRate;
    public float cockroachesPerRoomTileMax;
    public float altarFloorRate;
    public int altarMinFloor;
    public int bloodAltarMinFloor;
    public float bloodAltarRate;
    public float questFaceFloorRate;
    public float comboRoomRate;
    public float upperArcadeRate;
    public float shrineInvulDuration;
    public float shrineRoomRate;
    public float hpShrineRate;
    public float mpShrineRate;
    public float invulShrineRate;
    public float artificialSecretRoomRate;
    public float artificialSecretExitRate;
    public float challengeRoomRate;
    public float optionalPowerWOIRate;
    public float miniMazeBendiness;
    public float minRedundantCTilesForExitRemoval;
    public float noRailRate;
    public float chasmsNoRailRate;
    public float noRailRateMR;
    public float corridorAlcoveRate;
    public float corridorCandleRate;
    public float chestRoomRate;
    public float rareMobRate;
    public float[] forceABigRoomRate;
    public float rangedOnlyBigRoomRate;
    public float dualGridRate;
    public float spikesRoomSideShaftRate;
    public float grateRoomSideShaftRate;
    public float spikeRowRate;
    public float studyInnerRoomRate;
    public float studyRoofEntryRate;
    public float seeThroughPaintingRate;
    public float studyUpperPaintingRate;
    public float libraryPodiumsPerSquare;
    public float sasquatchPodiumRate;
    public float nmeSpawnDistance;
    public float nmeSpawnInvisDistance;
    public float spawnCullingInterval;
    public int worldInfiniteReferenceHeight;
    public int dungeonDepthMin;
    public int dungeonDepthMax;
    public bool showPointsToSpendInHud;
    public float fallingCeilingBaseSpeed;
    public float fallingCeilingMaxSpeed;
    public GameObject[] hUDElementsRight;
    public GameObject[] hUDElementsLeft;
    public GameObject[] hUDElementsBottom;
    public GameObject[] hUDElementsTop;
    public Transform[] textTransforms;
    public Vector3[] textOrigPositions;
    public Vector2 origHUDCamPixels;
    public Transform textBaseTransform;
    public Camera skillIconCam;
    private Vector4 skillIconCamOrig;
    public GameObject[] nMEExtraParticlePrefabs;
    public GameObject screenFXQuadTakeDmg;
    public GameObject screenFXQuadFreeze;
    public GameObject screenFXQuadPoisoned;
    public bool playerInBossKickZone;
    public bool playerFrozen;
    public bool puddleWalking;
    public Component characterMotor;
    public CameraSway cameraSway;
    private float movementSpeedMultiExtra;
    private float movementSpeedMultiFreeze;
    public GameObject combo;
    [System.NonSerialized]
    public static Component itemFunctions;
    public PopUpScroll popUpScroll;
    public Component characterData;
    public CharacterCreation characterCreation;
    public Component worldFunctions;
    public Component waypointPathfinder;
    public Character testCharacter;
    public WorldParameters testWorldParameters;
    public SaveLoad saveLoad;
    private Component crafting;
    public SkillButtonHandler skillButtonHandler;
    private int charIDDigits;
    [System.NonSerialized]
    public static bool dungeonDepthSliderEnabled;
    public int defaultDungeonDepth;
    [System.NonSerialized]
    public static bool doingVeteranStart;
    [System.NonSerialized]
    public static bool mustMakeNewFloorForOldSavegame;
    public GameObject clickSparksPrefab;
    public GameObject blackScreen;
    private float previousVolume;
    private bool spawnDeathRestartMessage;
    [System.NonSerialized]
    public static bool showPrisonerChuteDeathScreenInstead;
    private bool haveListenedToJailerAlready;
    private bool changeMusicToJailerThisTime;
    [System.NonSerialized]
    public static bool startingNewGame;
    private float timeOnFloorStart;
    private float takenTime;
    [System.NonSerialized]
    public static bool lookingAtDeathScreen;
    public GameObject loadingScreen;
    public GameObject[] loadingDots;
    private int loadingDotsActive;
    private float origFixedDeltaTime;
    public float slowMoMulti;
    private bool slowMo;
    private float hitSlowMoDuration;
    private float previousSensX;
    private float previousSensY;
    public Cheever cheever;
    public float jellymanFlaskBlueRate;
    public float jellymanFlaskGreenRate;
    public float stillApparatusFloorRate;
    [System.NonSerialized]
    public static BossShadowBeam bossRoomShadowBeam;
    [System.NonSerialized]
    public static BossroomBalconyBreak bossroomBalconyBreak;
    [System.NonSerialized]
    public static bool bossIsDead;
    [System.NonSerialized]
    public static Animator princeBaseAnimat;
    [System.NonSerialized]
    public static TheKingsSpeech theKingsSpeech;
    [System.NonSerialized]
    public static Renderer princeRenderer;
    [System.NonSerialized]
    public static Renderer princeFallingRenderer;
    public GameObject aggroColliderPrefab;
    public GameObject sasquatchPawPrefab;
    public Transform worldItemsParent;
    [System.NonSerialized]
    public static SpiderBossBehaviour spiderBossBehaviour;
    [System.NonSerialized]
    public static bool spiderBossActive;
    private bool finishingGameRightNow;
    [System.NonSerialized]
    public static bool revertingWorldAfterFinish;
    [System.NonSerialized]
    public static bool isOnPrisonerChuteTrapdoor;
    public Texture2D[] orcCATextures;
    public GameObject[] mageStaffPrefabs;
    public GameObject[] mageStaffPrefabsDropped;
    public GameObject[] mageSpellFX;
    public float[] spellcastTimeByMageType;
    public AnimationCurve nMEDodgeCurve;
    public AnimationCurve nMETakeHitJumpCurve;
    public float nMETakeHitJumpTime;
}
