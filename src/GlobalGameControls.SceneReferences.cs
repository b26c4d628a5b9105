/*
 * Holds the shared state of the GlobalGameControls component: serialized fields set on the scene
 * object, private runtime flags, and static fields that any code can reach through the class name
 * without an instance reference. Public instance fields are serialized by Unity, so their values
 * come from the scene or prefab rather than from constructors. Static fields are not serialized,
 * start at their type defaults (false, null) on launch, and stay alive for the whole app domain
 * rather than being reset when a scene reloads. Because the class is partial, these fields are
 * visible to every other part of GlobalGameControls.
 */
using UnityEngine;

[System.Serializable]
public partial class GlobalGameControls : MonoBehaviour
{
    /// <summary>
    /// Private and not marked for serialization, so Unity neither saves nor shows these four load
    /// flags; each starts false on every new instance.
    /// </summary>
    private bool itemArraysLoaded;
    private bool nMEArraysLoaded;
    private bool worldArraysLoaded;
    private bool skillArraysLoaded;
    /// <summary>
    /// Public bools are serialized toggles whose values come from the scene object, so changing
    /// them here only changes the default for new instances, not existing scene data.
    /// </summary>
    public bool doDeathRestart;
    public bool generateRandomWorld;
    public bool tieredNMESpawn;
    public bool simpleAttacks;
    public bool simpleParrying;
    public bool quicksaveEnabled;
    public bool skipMainMenu;
    public float mouseSensitivityX;
    public float mouseSensitivityY;
    public bool skipStoryScreen;
    /// <summary>
    /// The serialized instance copy sits beside a static field of the same type; the static one
    /// starts null and keeps whatever value code assigns to it, separate from this instance's
    /// field.
    /// </summary>
    public UserOptions defaultUserOptions;
    [System.NonSerialized]
    public static UserOptions activeUserOptions;
    public bool noMinFloorsMode;
    public bool invulCheat;
    public bool forceBossRoom;
    public bool disableMusic;
    public bool enableCheats;
    /// <summary>
    /// These static cheat flags start false and are not serialized, so nothing set in the scene can
    /// turn them on; only code assignment can.
    /// </summary>
    [System.NonSerialized]
    public static bool cheatItemsInStartChest;
    [System.NonSerialized]
    public static bool cheatWandsInStartChest;
    [System.NonSerialized]
    public static bool cheatFloorTypeFancyDungeon;
    [System.NonSerialized]
    public static bool cheatFloorTypeManagementDungeon;
    /// <summary>
    /// Array fields of Unity object types hold scene or asset references, and any slot left
    /// unassigned reads as null at runtime.
    /// </summary>
    public Transform[] transformsToClearOut;
    private AudioClip currentMusicTrack;
    public AudioSource musicAudioSource;
    public AudioSource vocalsAudioSource;
    public AudioSource invulAudioSource;
    public AudioSource stepsAudioSource;
    public AudioSource weaponAudioSource;
    public AudioSource sackSmackAudioSource;
    public GameSounds sounds;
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
    /// <summary>
    /// Static component references start null and are shared by every GlobalGameControls instance,
    /// so a read before code assigns them gets null, and a later assignment overwrites the value
    /// for all readers.
    /// </summary>
    [System.NonSerialized]
    public static EnemyFunctions enemyFunctions;
    [System.NonSerialized]
    public static Inventory inventory;
    [System.NonSerialized]
    public static ComboGraphics comboGraphics;
    public KeyboardInterface keyboardInterface;
    /// <summary>
    /// Typed as the base Component, so callers must cast to reach any member beyond those Component
    /// itself defines.
    /// </summary>
    [System.NonSerialized]
    public static Component mouselook1;
    [System.NonSerialized]
    public static Component mouselook2;
    [System.NonSerialized]
    public static EnemyGeneralBehaviour bossEGB;
    [System.NonSerialized]
    public static ArmMove armMove;
    [System.NonSerialized]
    public static MessageText messageText;
    public BossHPBarScript bossHPBarScript;
    private Hints hintsFunctions;
    [System.NonSerialized]
    public static MainMenu mainMenuFunctions;
    public AnimationCurve universalCurve;
    public AnimationCurve universalCurveLesser;
    /// <summary>
    /// Private and not serialized, so this array is null until code builds it; indexing it earlier
    /// throws.
    /// </summary>
    private int[] estPLevelForDLevelLookupTable;
    public AnimationCurve levelXPCurve;
    public AnimationCurve difficultyCurve;
    public AnimationCurve diffCurveNMEDmg;
    public AnimationCurve attackTimeCurve;
    public AnimationCurve attackIntervalCurve;
    public AnimationCurve moveSpeedCurve;
    public ItemArrays itemArrays;
    public EnemyArrays enemyArrays;
    public WorldArrays worldArrays;
    public SkillArrays skillArrays;
    /// <summary>
    /// Static runtime state flags like this start false on launch and, unlike instance fields, keep
    /// their last value across scene reloads for as long as the app domain lives.
    /// </summary>
    [System.NonSerialized]
    public static bool gamePaused;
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
    [System.NonSerialized]
    public static bool swingMedium;
    /// <summary>
    /// Serialized float arrays take their lengths and values from the scene object; an index past
    /// the configured length throws.
    /// </summary>
    public float[] lightSwingDmgMultis;
    public float[] lightSwingKnockbackMultis;
    public float[] hookKnockbackMultis;
    public float[] lungeDmgMultis;
    public Vector2[] sSRightMouseDirections;
    public Vector2[] sSLeftMouseDirections;
    public Vector2[] sSStage2MouseDirections;
    public Vector2[] sSStage3MouseDirections;
    public Vector2[] sSMediumMouseDirections;
    public Vector2[] sSMediumRightMouseDirections;
    public Vector2[] sSMediumLeftMouseDirections;
    /// <summary>
    /// Static int arrays start null and are shared by every instance; they are not filled from the
    /// scene.
    /// </summary>
    [System.NonSerialized]
    public static int[] itemsBaseDmgMin;
    [System.NonSerialized]
    public static int[] itemsBaseDmgMax;
    public float[] basicMeleeDmgMultiByType;
    [System.NonSerialized]
    public static bool textInput;
    [System.NonSerialized]
    public static bool hintShowingNow;
    [System.NonSerialized]
    public static bool breakHint;
    public GameObject headExploderPrefab;
    public GameObject blessedHealParticlesPrefab;
    public GameObject[] bloodSpattersLight;
    public float[] itemTierGoodness;
    public float[] categorySkillsChance;
    public float[] chestQualityModifiers;
    public float[] chestMinQualities;
    /// <summary>
    /// A Vector2 bundles two tuning values into one serialized field, read through x and y.
    /// </summary>
    public Vector2 iceBeamFreezeDurationAndAmount;
    public float shootingForgivenessPercentage;
    public AnimationCurve firewalkStepAnimCurve;
    public int[] variantMinFloors;
    public int[] skullTypeMinFloors;
    public int[] mageTypeMinFloors;
    /// <summary>
    /// Single serialized ints like these take their values from the scene object and default to 0
    /// when unset.
    /// </summary>
    public int shadowShooterMinFloor;
    public int pendulumMinFloor;
    public int tarPuddleMinFloor;
    public int turretMinFloor;
    public AnimationCurve[] spikeRoomAnimCurves;
    public int altarMinFloor;
    public float[] forceABigRoomRate;
    public GameObject[] hUDElementsRight;
    public GameObject[] hUDElementsLeft;
    public GameObject[] hUDElementsBottom;
    public GameObject[] hUDElementsTop;
    public Transform[] textTransforms;
    /// <summary>
    /// Vector3 is a value type, so each element is stored inline in the array, not as a reference
    /// to a transform.
    /// </summary>
    public Vector3[] textOrigPositions;
    public Vector2 origHUDCamPixels;
    public Transform textBaseTransform;
    public Camera skillIconCam;
    public GameObject[] nMEExtraParticlePrefabs;
    public GameObject screenFXQuadTakeDmg;
    public GameObject screenFXQuadFreeze;
    public GameObject screenFXQuadPoisoned;
    public bool playerInBossKickZone;
    public bool playerFrozen;
    public bool puddleWalking;
    public CharacterMotor characterMotor;
    public CameraSway cameraSway;
    public GameObject combo;
    [System.NonSerialized]
    public static ItemFunctions itemFunctions;
    public PopUpScroll popUpScroll;
    public CharacterData characterData;
    public CharacterCreation characterCreation;
    public WorldFunctions worldFunctions;
    /// <summary>
    /// Also typed as plain Component, so any use beyond Component members needs a cast to the
    /// concrete type.
    /// </summary>
    public Component waypointPathfinder;
    public Character testCharacter;
    public WorldParameters testWorldParameters;
    public SaveLoad saveLoad;
    /// <summary>
    /// Private and not serialized, so this reference is null on each new instance until code
    /// assigns it.
    /// </summary>
    private Crafting crafting;
    public SkillButtonHandler skillButtonHandler;
    [System.NonSerialized]
    public static bool dungeonDepthSliderEnabled;
    [System.NonSerialized]
    public static bool doingVeteranStart;
    [System.NonSerialized]
    public static bool mustMakeNewFloorForOldSavegame;
    public GameObject clickSparksPrefab;
    public GameObject blackScreen;
    /// <summary>
    /// Private floats start at 0 on each new instance because Unity does not serialize them.
    /// </summary>
    private float previousVolume;
    private bool spawnDeathRestartMessage;
    /// <summary>
    /// Static, so once set this flag stays set for later reads, including after a scene reload,
    /// until code clears it.
    /// </summary>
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
    /// <summary>
    /// Another private float that starts at 0 and is never filled from the scene.
    /// </summary>
    private float origFixedDeltaTime;
    private bool slowMo;
    public Cheever cheever;
    /// <summary>
    /// Static boss and scene object references start null and stay shared across instances until
    /// code reassigns them.
    /// </summary>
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
    public Transform temporaryStorage;
    [System.NonSerialized]
    public static SpiderBossBehaviour spiderBossBehaviour;
    [System.NonSerialized]
    public static bool spiderBossActive;
    private bool finishingGameRightNow;
    [System.NonSerialized]
    public static bool revertingWorldAfterFinish;
    [System.NonSerialized]
    public static bool isOnPrisonerChuteTrapdoor;
    /// <summary>
    /// Arrays of textures and prefabs come from serialized asset references, and their lengths come
    /// from the scene object.
    /// </summary>
    public Texture2D[] orcCATextures;
    public GameObject[] mageStaffPrefabs;
    public GameObject[] mageStaffPrefabsDropped;
    public GameObject[] mageSpellFX;
    public float[] spellcastTimeByMageType;
    /// <summary>
    /// AnimationCurve fields are serialized with the component, and each instance keeps its own
    /// copy of the curve data.
    /// </summary>
    public AnimationCurve nMEDodgeCurve;
    public AnimationCurve nMETakeHitJumpCurve;
}
