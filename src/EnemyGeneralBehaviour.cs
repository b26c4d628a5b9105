/*
 * Per-enemy Unity component that holds an enemy's tuning flags and runtime combat state, and
 * handles weapon and staff visuals, HP and MP changes, shield raising, pit and spike hazards, and
 * the start of a spellcast. Most of its data is read from and written to the EnemyInstance in
 * `instance`, which SetArrayIndex rebinds to an entry of the active floor's worldEnemies list.
 * Many calls into other components go through UnityRuntimeServices by method or property name, so
 * renaming a target member breaks only at run time. SetSpeedValues snapshots the instance's speeds
 * into the *Unfrozen fields, and ShieldUp/ShieldDown scale movement speed from instBaseMovSpd.
 * StartSpellcast is a coroutine that runs a wind-up, the cast and a hold, and any step can end it
 * early through stoppingSpellcast.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public partial class EnemyGeneralBehaviour : MonoBehaviour
{
	public bool tookAHitThisSwing;

	public Transform jumpStructure;

	public bool isDodger;

	public float dodgeRate;

	public float dodgeCooldown;

	public bool isSentry;

	/// <summary>
	/// Staff and spell data for mage enemies; the field is not read anywhere in this class.
	/// </summary>
	public MageStuff mageStuff;

	/// <summary>
	/// Index into the staff prefab and spellcast-time tables; -1 (the constructor default) means no
	/// staff is spawned in SetWeapon, and 3 makes GetAttacksUntilSpellcast return 1.
	/// </summary>
	public int mageType;

	public bool isMage;

	public bool isSkull;

	public bool useMechanim;

	public ImpAnimAux impAnimAux;

	public Animator animat;

	public bool isCharger;

	/// <summary>
	/// When false, SetWeapon always hides every left-hand weapon and puts the combat behaviour into
	/// its unarmed-left idle, whatever armedLeft says.
	/// </summary>
	public bool ambidextrous;

	private bool stunned;

	private bool chargingCharge;

	private bool charging;

	private GameObject player;

	private GameObject armStructure;

	private Component armMove;

	private GameObject globalFunctions;

	/// <summary>
	/// Static, so one value is shared by every enemy instance rather than set per enemy.
	/// </summary>
	[System.NonSerialized]
	public static CharacterData characterData;

	public GameObject bloodSpatter;

	public int instanceID;

	public GameObject billboardStructure;

	private Component billboardCharacter;

	public GameObject orcArmStructure;

	private GameObject databases;

	private ItemArrays itemArrays;

	private Component enemyArrays;

	private WorldFunctions worldFunctions;

	private JSPath jSPath;

	public GameObject sprite;

	private anim_character anim;

	private MessageText messageText;

	private CharacterController characterController;

	public bool disengaged;

	public bool isOrc;

	public bool isSidestepper;

	public bool isBackoffer;

	public bool canBeDisarmedWhenEnraged;

	public bool isIntoSpikesPusher;

	public bool isTakeParryRager;

	public bool isTakeHitRager;

	public bool isHitRager;

	public bool canAttackSpeedRage;

	public bool canMoveSpeedRage;

	public bool canDmgRage;

	private float sidestepSpeed;

	public bool isBlob;

	public bool isRareMob;

	public bool isZombie;

	public bool mechanimArmSwinger;

	public bool flying;

	public bool immuneToAcid;

	public bool blind;

	public bool acidTouch;

	public GameObject headColliderObject;

	public GameObject[] colliderObjects;

	public GameObject[] weaponColliderObjects;

	public GameObject[] weaponColliderObjectsL;

	private OrcCombatBehaviour orcCombatBehaviour;

	private SkullBehaviour skullBehaviour;

	public GameObject pointer;

	private KeyboardInterface keyboardInterface;

	public GameObject hUD;

	private ItemFunctions itemFunctions;

	[System.NonSerialized]
	public static GlobalGameControls globalGameControls;

	public RangedFX rangedFX;

	public AudioSource weaponAudioSource;

	public AudioSource vocalsAudioSource;

	public AudioSource stepsAudioSource;

	/// <summary>
	/// Per-enemy data record; hP, mP, movementSpeed and the speed values are read and written
	/// through it, and SetArrayIndex replaces it with the floor's list entry.
	/// </summary>
	public EnemyInstance instance;

	private bool lookAtPlayer;

	public bool attacking;

	private bool parrying;

	public bool takingHit;

	private bool ignoringHit;

	private bool exploding;

	private int index;

	public GameObject frozenParticles;

	public GameObject burningParticles;

	public GameObject[] weaponObjects;

	public GameObject[] weaponSprites;

	public GameObject[] weaponSprites2;

	public GameObject[] iceParticles;

	public GameObject[] fireParticles;

	public GameObject[] weaponObjectsL;

	public GameObject[] weaponSpritesL;

	public GameObject[] weaponSpritesL2;

	public GameObject[] iceParticlesL;

	public GameObject[] fireParticlesL;

	/// <summary>
	/// Holds exactly two effect objects taken from the spawned staff; filled only when mageType is
	/// 0 or more.
	/// </summary>
	private GameObject[] staffFX;

	public GameObject staffStructure;

	private GameObject[] underSpellFX;

	private float currentFreezeDuration;

	/// <summary>
	/// The *Unfrozen fields hold baseline values captured by SetSpeedValues before any slowing
	/// effect changes the instance.
	/// </summary>
	private float movementSpeedUnfrozen;

	private float attackTimeUnfrozen;

	private float blockReactionUnfrozen;

	private float attackIntervalUnfrozen;

	private float wingSpeedUnfrozen;

	public GameObject leftWing;

	public GameObject rightWing;

	public bool shieldBearer;

	public Transform shieldTrans;

	/// <summary>
	/// Guard flag so ShieldUp and ShieldDown act only on a real state change; it stays false if
	/// ShieldUp was blocked by a swing.
	/// </summary>
	private bool shieldIsUp;

	/// <summary>
	/// False until the first PitColliderStay call after entering a pit; that first call only
	/// records the entry and a drop position.
	/// </summary>
	private bool isInPitCollider;

	/// <summary>
	/// Point 20 units from the pit's nearest bounds point, recorded on pit entry.
	/// </summary>
	private Vector3 safeItemDropPos;

	/// <summary>
	/// -1 means no waypoint area; SetWaypointArea and ResetWaypointArea keep it paired with
	/// waypointAreaCollider.
	/// </summary>
	private int waypointArea;

	private bool walkingOnSpikes;

	/// <summary>
	/// Set to end StartSpellcast's wait loops early; StartSpellcast clears it when a cast begins.
	/// </summary>
	private bool stoppingSpellcast;

	private Array enchantedEGBs;

	private int attacksUntilSpellcast;

	private bool underSpellHeal;

	private AudioSource healSpellAudio;

	private float spellAttackSpeedMulti;

	private float spellDamageMulti;

	private float spellHealAmountPerSecond;

	private float lavaHurtTimer;

	private float lavaHurtInterval;

	private bool lavaHurting;

	private float firewalkHurtTimer;

	private float firewalkHurtInterval;

	private bool firewalkHurting;

	private float acidHurtTimer;

	private float acidHurtInterval;

	private bool acidHurting;

	public float runAnimTime;

	public Vector2 overrideFreezeData;

	private Vector2 frozenByIceBeam;

	private float currentBurnDuration;

	private float currentBurnDamage;

	private float burnInterval;

	private float currentBurnIntervals;

	private float simpleMoveMultiLol;

	public float deathKnockbackStrength;

	public int baseKnockbackSteps;

	public bool dying;

	public bool beingKnockedBack;

	public bool spikedThisKnockback;

	private Vector3 beingKnockedBackDirection;

	private float fallspeed;

	public bool lungesWhenAttacking;

	public AnimationCurve[] lungeStepCurves;

	public float[] lungeStepSpeeds;

	public float[] lungeStepTimeMultis;

	private bool lunging;

	private Vector3 deadlyRangedKnockbackDir;

	private bool gettingSpikedToDeathRightNow;

	private Vector3 gettingSpikedDirection;

	private GameObject deadParentObject;

	private GameObject objectStuckTo;

	private float chargerMaxCollideAngle;

	private PhysicsSound pSoundOfObjBeingPushed;

	private float pushSpeed;

	private float pushSpeedMulti;

	private bool beingPushed;

	private Vector3 pushVector;

	public GameObject dropThisOnStep;

	public GameObject deathSplash;

	private bool dyingFromDeadlyRanged;

	public GameObject headCollider;

	private float headSpeed;

	public float dieAnimTime;

	private Vector3 weaponDropPosition;

	public bool isChallengeRoomNME;

	public int challengeRoomIndex;

	private bool didExplosionAlready;

	private GameObject debugLine;

	public Collider waypointAreaCollider;

	private Vector3 wAExitPoint;

	private Vector2 xAndZEulers;

	private int layerMask;

	private int startAggroFrames;

	private int nmesLayerMask;

	public bool noGroupAggro;

	public Transform muzzleTransform;

	private Vector3 currentMoveInDir;

	public GameObject stunnedParticles;

	private float wallCollideKnockBackStrength;

	private float wallCollideKnockbackDistance;

	private float setNotAttackingTimer;

	private bool fLATimerRunning;

	private float attackForceLookAtTime;

	public float forceLookAtForThisMuchOfAttackTime;

	private Vector3 rngdTarget;

	private float targetingDisplacement;

	private bool doingBlockBreaker;

	private bool swingingLeft;

	public bool alternatingLeftRight;

	public float animationAttackTime;

	public float blockBreakerAnimationAttackTime;

	private float actualAnimParam;

	private bool swungLeftLastTime;

	public float attackSpeedSupermulti;

	private float attackSpeedRageMulti;

	private float dmgRageMulti;

	public float dRAmountPerLevel;

	private int rageLevel;

	public float aSRAmountPerLevel;

	public float aSRIntervalMultiDecreasePerLevel;

	public float mSRMultiPerLevel;

	public int maxRageLevel;

	private int parryDisarmLevel;

	public GameObject[] aSRFX;

	public AudioSource magicAudio;

	public bool armedLeft;

	public bool armedRight;

	public GameObject tempDisableColliderPrefab;

	private GameObject objectBeingUsed;

	private bool alreadyUsingObject;

	private GameObject desiredObject;

	private bool wantingToUseSomething;

	private float useDistance;

	private float scanDistance;

	private int itemsMask;

	private bool wantingToOpenChestOrSomething;

	private int propMask;

	private bool stuck;

	public bool survivesSpikes;

	private float spikedTime;

	public float spikedAliveDmg;

	public bool immuneToKnockbackWhenEngaged;

	public bool canNotSpikeSelf;

	public bool immuneToKnockback;

	public bool isBoss;

	private BossHPBarScript bossHPBarScript;

	private bool bossAwake;

	private Ray intoSpikesRay;

	private RaycastHit intoSpikesHit;

	public float pushPlayerIntoSpikesRange;

	private bool forceLookAtPlayer;

	public bool doesAfterAttackIdle;

	private float afterAttackIdleTime;

	private bool doingAfterAttackIdle;

	public bool pouncer;

	private Component attackBoxScript;

	private int previousAnimFrame;

	private int blessedWeaponDimRet;

	private bool receivingBlessedHeal;

	private ParticleSystem blessedHealParticles;

	public bool takingSimpleParry;

	private Vector3 speedVector;

	private float maxDelta;

	private float safetyDistanceActual;

	/// <summary>
	/// Set to the global tar slowdown while in tar and reset to 1 afterwards; it is assigned, not
	/// multiplied, so tar effects do not stack.
	/// </summary>
	private float movementSpeedMulti;

	private float immobilizationMultiplier;

	private float prevVeloSqrMag;

	private int chargeFailsafeCounter;

	private Vector3 posBefore;

	private Vector3 previousStopPosition;

	private float mARAMMinDistActual;

	private bool aRAMTimerRunning;

	public bool hasAllRunAnims;

	private bool moving;

	private Vector3 currentDestination;

	private Vector3 currentFinalDestination;

	private int wGMask;

	private Ray interactionRay;

	private RaycastHit interactionHit;

	private float sidestepRate;

	private bool sidestepping;

	private bool sidestepside;

	private float sidesteptime;

	private float sidestepduration;

	private float backoffRate;

	private bool backingOff;

	private Vector3 currentBackoffVector;

	private float dodgeSpeed;

	private float backofftime;

	private float backoffduration;

	private float minBackoffDistance;

	private bool dodgeReady;

	private bool triedDodgingThisConsideration;

	private float minProwlDistance;

	private float maxProwlDistance;

	private float safetyDistance;

	public Collider blockCollider;

	public Collider dmgCollider;

	private bool parryOnset;

	private float parryOnsetTime;

	private float afterParryTime;

	private bool waitingToStopParry;

	public OrcWeaponColliderBlockScript blockCollScript;

	private float currentHitRecovery;

	private int hitCounter;

	private int hitDelay;

	private float sideKnockbackDisplacement;

	private GameObject[] bloodSpatters;

	private int maxBloodSpatters;

	private int bloodSpatterIndex;

	private bool rangedRecovery;

	private bool doingTakeHitJump;

	public float takeHitJumpHeight;

	private bool tookIceDmgThisFrame;

	private float iceDmgTakenThisFrame;

	private bool iceDmgCritThisFrame;

	public GameObject aSPrefab;

	public bool usesAttackBoxScript;

	private Vector2 origRanges;

	private float instBaseMovSpd;

	private float aITickTimer;

	private float aITickInterval;

	private int playerInRange;

	private bool playerInSight;

	private Vector3 lastKnownPlayerPosition;

	private bool trackingPlayer;

	private bool doingPathfinding;

	private float trackingTimer;

	private float trackingInterval;

	private float trackingMaxTimer;

	private Array path;

	private Array waypointPath;

	private int unAggroCounter;

	private int unAggroTicks;

	private float attackTimer;

	private float hitRecoveryTimer;

	private int maxParryOnsetTicks;

	private int parryOnsetTicks;

	private float consideringParry;

	private float considerParrySpeed;

	private float consideringStopParry;

	private float considerStopParrySpeed;

	private int maxAfterParryTicks;

	private float maxAfterParryTime;

	private int afterParryTicks;

	private float maxMouseMileage;

	private float mouseMileage;

	private bool playerPreviousTickTargeting;

	private bool playerPreviousFrameSwinging;

	private float maxParryIdleTime;

	private float parryIdleTime;

	private float maxProwlIdleTime;

	private float prowlIdleTime;

	private Vector3 lastTransformPosition;

	private float sqrMinMoveDistance;

	private float groundLevel;

	public float currentAttackInterval;

	public bool nextIsBlockBreaker;

	private bool delayAttack;

	private bool TEST;

	private int bursting;

	private bool trackingFinished;

	private bool previousTickAttacking;

	private int pathWaypointsToCheck;

	private bool previousFrameAttacking;

	private Vector3 downwardForce;

	private bool mayParryThisTick;

	/// <summary>
	/// Defaults for every field. Unity overwrites serialized public fields with inspector values
	/// after construction, so these matter mainly for private fields and for components added
	/// without saved values.
	/// </summary>
	public EnemyGeneralBehaviour()
	{
		dodgeRate = 0.3f;
		dodgeCooldown = 3f;
		mageType = -1;
		waypointArea = -1;
		spellAttackSpeedMulti = 1f;
		spellDamageMulti = 1f;
		spellHealAmountPerSecond = 1f;
		lavaHurtTimer = -1f;
		lavaHurtInterval = 0.3f;
		firewalkHurtTimer = -1f;
		firewalkHurtInterval = 0.5f;
		acidHurtTimer = -1f;
		acidHurtInterval = 0.5f;
		overrideFreezeData = new Vector2(-1f, -1f);
		burnInterval = 1f;
		currentBurnIntervals = 5f;
		simpleMoveMultiLol = 0.04f;
		deathKnockbackStrength = 25f;
		baseKnockbackSteps = 20;
		chargerMaxCollideAngle = 45f;
		pushSpeed = 40f;
		pushSpeedMulti = 1f;
		headSpeed = 1500f;
		layerMask = 134300160;
		startAggroFrames = 10;
		nmesLayerMask = 65536;
		wallCollideKnockBackStrength = 100f;
		wallCollideKnockbackDistance = 5f;
		setNotAttackingTimer = -1f;
		forceLookAtForThisMuchOfAttackTime = 0.1512605f;
		targetingDisplacement = 2f;
		animationAttackTime = 1.4f;
		blockBreakerAnimationAttackTime = 1.2f;
		actualAnimParam = 1f;
		swungLeftLastTime = true;
		attackSpeedSupermulti = 1f;
		attackSpeedRageMulti = 1f;
		dmgRageMulti = 1f;
		dRAmountPerLevel = 0.2f;
		aSRAmountPerLevel = 0.1f;
		aSRIntervalMultiDecreasePerLevel = 0.1f;
		mSRMultiPerLevel = 0.2f;
		maxRageLevel = 5;
		useDistance = 40f;
		scanDistance = 1000f;
		itemsMask = 32768;
		propMask = 16777216;
		spikedTime = 5f;
		spikedAliveDmg = 50f;
		pushPlayerIntoSpikesRange = 350f;
		afterAttackIdleTime = 0.6f;
		blessedWeaponDimRet = 3;
		speedVector = Vector3.zero;
		maxDelta = 20f;
		movementSpeedMulti = 1f;
		immobilizationMultiplier = 1f;
		wGMask = 16384;
		sidestepRate = 0.3f;
		sidestepside = true;
		sidestepduration = 0.4f;
		backoffRate = 0.7f;
		dodgeSpeed = 7000f;
		backoffduration = 0.4f;
		minBackoffDistance = 50f;
		dodgeReady = true;
		minProwlDistance = 100f;
		maxProwlDistance = 600f;
		safetyDistance = 20f;
		parryOnsetTime = 0.5f;
		afterParryTime = 2.3f;
		hitDelay = 60;
		sideKnockbackDisplacement = 30f;
		maxBloodSpatters = 5;
		takeHitJumpHeight = 5f;
		aITickInterval = 0.5f;
		trackingInterval = 0.1f;
		unAggroTicks = 20;
		attackTimer = 124f;
		hitRecoveryTimer = 213f;
		maxParryOnsetTicks = 1;
		considerParrySpeed = 2f;
		considerStopParrySpeed = 0.4f;
		maxAfterParryTicks = 1;
		maxAfterParryTime = 0.3f;
		maxMouseMileage = 500f;
		maxParryIdleTime = 3f;
		maxProwlIdleTime = 3f;
		sqrMinMoveDistance = 25f;
		trackingFinished = true;
		pathWaypointsToCheck = -1;
		downwardForce = new Vector3(0, -98.1f, 0);
	}

	/// <summary>
	/// Rebinds this behaviour to its entry in the active floor's worldEnemies list, located by the
	/// current instance's iD.
	/// </summary>
	public virtual void SetArrayIndex()
	{
		// The index must be found before `instance` is replaced, because the lookup uses the old
		// instance's iD.
		index = (int)RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(enemyArrays, "FindEnemyIndex", new object[] { instance.iD }, typeof(MonoBehaviour)));
		instance = (EnemyInstance)RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(worldFunctions, "activeFloor"), "worldEnemies", new object[] { index });
	}

	/// <summary>
	/// Shows the model, particles and textures that match the equipped items, for the staff, the
	/// right hand and then the left hand.
	/// </summary>
	public virtual void SetWeapon()
	{
		GameObject staffObject;
		// Mages get a staff prefab chosen by mageType, parented under staffStructure with its
		// local scale reset to one after parenting.
		if (mageType >= 0)
		{
			staffObject = (GameObject)(UnityEngine.Object)Instantiate((UnityEngine.Object)RuntimeServices.GetSlice(globalGameControls, "mageStaffPrefabs", new object[] { mageType }), staffStructure.transform.position, staffStructure.transform.rotation);
			staffObject.transform.parent = staffStructure.transform;
			staffObject.transform.localScale = Vector3.one;
			staffFX = new GameObject[2];
			// The two effect objects are cached and hidden here; SetStaffFXActive(true) in
			// StartSpellcast shows them during a cast.
			staffFX[0] = ((PointToChildren)staffObject.GetComponent(typeof(PointToChildren))).things[0];
			staffFX[1] = ((PointToChildren)staffObject.GetComponent(typeof(PointToChildren))).things[1];
			staffFX[0].SetActive(false);
			staffFX[1].SetActive(false);
		}
		object item = null;
		int weaponIndex;
		// Every right-hand slot is hidden first, so at most one slot ends up visible, and an item
		// type that matches no case leaves the right hand showing nothing.
		if (armedRight)
		{
			weaponIndex = 0;
			while (weaponIndex < weaponObjects.Length)
			{
				weaponObjects[weaponIndex].SetActive(false);
				weaponIndex++;
			}
			item = UnityRuntimeServices.Invoke(itemArrays, "FindWorldItem", new object[] { instance.weaponID }, typeof(MonoBehaviour));
			switch (((Item)item).type)
			{
			// Item types 1 to 3 map to slot type-1, so for example type 2 shows weaponObjects[1],
			// iceParticles[1] and fireParticles[1].
			case 1:
			case 2:
			case 3:
				weaponObjects[((Item)item).type - 1].SetActive(true);
				// Elemental particles show only when the item's minimum ice or fire damage is
				// above zero; the else branches turn them off again for reused slots.
				if (((Item)item).iceDamageMin > 0)
				{
					iceParticles[((Item)item).type - 1].SetActive(true);
				}
				else
				{
					iceParticles[((Item)item).type - 1].SetActive(false);
				}
				if (((Item)item).fireDamageMin > 0)
				{
					fireParticles[((Item)item).type - 1].SetActive(true);
				}
				else
				{
					fireParticles[((Item)item).type - 1].SetActive(false);
				}
				// Both sprite renderers of a slot get the item's first texture.
				weaponSprites[((Item)item).type - 1].renderer.material.mainTexture = (Texture)((Item)item).textures[0];
				weaponSprites2[((Item)item).type - 1].renderer.material.mainTexture = (Texture)((Item)item).textures[0];
				break;
			// Item type 16 uses slot 3 with the same particle handling as types 1 to 3.
			case 16:
				weaponObjects[3].SetActive(true);
				if (((Item)item).iceDamageMin > 0)
				{
					iceParticles[3].SetActive(true);
				}
				else
				{
					iceParticles[3].SetActive(false);
				}
				if (((Item)item).fireDamageMin > 0)
				{
					fireParticles[3].SetActive(true);
				}
				else
				{
					fireParticles[3].SetActive(false);
				}
				weaponSprites[3].renderer.material.mainTexture = (Texture)((Item)item).textures[0];
				weaponSprites2[3].renderer.material.mainTexture = (Texture)((Item)item).textures[0];
				break;
			// Item type 4 uses slot 4 and has no ice or fire particle toggles.
			case 4:
				weaponObjects[4].SetActive(true);
				weaponSprites[4].renderer.material.mainTexture = (Texture)((Item)item).textures[0];
				weaponSprites2[4].renderer.material.mainTexture = (Texture)((Item)item).textures[0];
				break;
			}
		}
		if (ambidextrous)
		{
			if (armedLeft)
			{
				weaponIndex = 0;
				while (weaponIndex < weaponObjectsL.Length)
				{
					weaponObjectsL[weaponIndex].SetActive(false);
					weaponIndex++;
				}
				item = UnityRuntimeServices.Invoke(itemArrays, "FindWorldItem", new object[] { instance.weapon2ID }, typeof(MonoBehaviour));
				// A missing left weapon is logged, and the combat behaviour falls back to its
				// unarmed-left idle instead of showing a slot.
				if (item == null)
				{
					MonoBehaviour.print("WEAPON 2 NOT FOUND");
					UnityRuntimeServices.Invoke(orcCombatBehaviour, "GoIdleUnarmedLeft", new object[0], typeof(MonoBehaviour));
				}
				else
				{
					// The left-hand switch covers types 1 to 3 and 16 only; any other type,
					// including 4, leaves every left slot hidden.
					switch (((Item)item).type)
					{
					case 1:
					case 2:
					case 3:
						weaponObjectsL[((Item)item).type - 1].SetActive(true);
						if (((Item)item).iceDamageMin > 0)
						{
							iceParticlesL[((Item)item).type - 1].SetActive(true);
						}
						else
						{
							iceParticlesL[((Item)item).type - 1].SetActive(false);
						}
						if (((Item)item).fireDamageMin > 0)
						{
							fireParticlesL[((Item)item).type - 1].SetActive(true);
						}
						else
						{
							fireParticlesL[((Item)item).type - 1].SetActive(false);
						}
						weaponSpritesL[((Item)item).type - 1].renderer.material.mainTexture = (Texture)((Item)item).textures[0];
						weaponSpritesL2[((Item)item).type - 1].renderer.material.mainTexture = (Texture)((Item)item).textures[0];
						break;
					case 16:
						weaponObjectsL[3].SetActive(true);
						if (((Item)item).iceDamageMin > 0)
						{
							iceParticlesL[3].SetActive(true);
						}
						else
						{
							iceParticlesL[3].SetActive(false);
						}
						if (((Item)item).fireDamageMin > 0)
						{
							fireParticlesL[3].SetActive(true);
						}
						else
						{
							fireParticlesL[3].SetActive(false);
						}
						weaponSpritesL[3].renderer.material.mainTexture = (Texture)((Item)item).textures[0];
						weaponSpritesL2[3].renderer.material.mainTexture = (Texture)((Item)item).textures[0];
						break;
					}
				}
				// Returning here skips the unarmed-left fallback below, which applies only when
				// the enemy is not armed on the left.
				return;
			}
			weaponIndex = 0;
			while (weaponIndex < weaponObjectsL.Length)
			{
				weaponObjectsL[weaponIndex].SetActive(false);
				weaponIndex++;
			}
			UnityRuntimeServices.Invoke(orcCombatBehaviour, "GoIdleUnarmedLeft", new object[0], typeof(MonoBehaviour));
		}
		else
		{
			weaponIndex = 0;
			while (weaponIndex < weaponObjectsL.Length)
			{
				weaponObjectsL[weaponIndex].SetActive(false);
				weaponIndex++;
			}
			UnityRuntimeServices.Invoke(orcCombatBehaviour, "GoIdleUnarmedLeft", new object[0], typeof(MonoBehaviour));
		}
	}

	/// <summary>
	/// Adds a signed amount to HP with no clamping against 0 or maxHP; callers handle death and
	/// overheal.
	/// </summary>
	public virtual void AddHP(float hp)
	{
		instance.hP += hp;
		// Only a negative amount on an enemy with aggro 0 starts the StartAggro coroutine; healing
		// and zero never start aggro.
		if (!(hp >= 0f) && instance.aggro == 0)
		{
			StartCoroutine_Auto(StartAggro());
		}
		if (isBoss)
		{
			// Any HP change, healing included, wakes a boss and moves its bar to the HP fraction,
			// for example 30 of 120 HP gives 0.25.
			WakeUpBoss(true);
			bossHPBarScript.GoTo(instance.hP / instance.maxHP);
		}
		// The heal sound plays on any HP change while a heal spell is active, damage included, and
		// is not restarted if it is already playing.
		if (underSpellHeal && !healSpellAudio.isPlaying)
		{
			healSpellAudio.Play();
		}
	}

	/// <summary>
	/// Adds a signed amount to MP with no clamping.
	/// </summary>
	public virtual void AddMP(float mp)
	{
		instance.mP += mp;
	}

	/// <summary>
	/// Snapshots the instance's current speed values as the unfrozen baselines.
	/// </summary>
	public virtual void SetSpeedValues()
	{
		movementSpeedUnfrozen = instance.movementSpeed;
		// Attack time is captured only for orcs and zombies, so for other types attackTimeUnfrozen
		// keeps its earlier value.
		if (isOrc || isZombie)
		{
			attackTimeUnfrozen = instance.attackTime;
		}
		blockReactionUnfrozen = instance.blockReaction;
		attackIntervalUnfrozen = instance.attackInterval;
		// Only enemy type 1 has wings; the wing speed is read from the left wing's rotation
		// animation.
		if (instance.enemyType.typeID == 1)
		{
			wingSpeedUnfrozen = ((curveRotationAnimation)leftWing.GetComponent(typeof(curveRotationAnimation))).speed;
		}
	}

	public virtual void StartTarSlow()
	{
		movementSpeedMulti = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(globalGameControls, "tarPuddleSlowdown"));
	}

	public virtual void StopTarSlow()
	{
		movementSpeedMulti = 1f;
	}

	/// <summary>
	/// Reports the parrying flag rather than shieldIsUp, so it is true whenever a shield bearer is
	/// parrying.
	/// </summary>
	public virtual bool IsShieldBearerAndShieldIsUp()
	{
		return (shieldBearer && parrying) ? true : false;
	}

	/// <summary>
	/// Does nothing for non-shield-bearers; otherwise it raises or lowers the shield to match
	/// ShouldShieldUp.
	/// </summary>
	public virtual void MaybeShieldUp()
	{
		if (shieldBearer)
		{
			if (ShouldShieldUp())
			{
				ShieldUp();
			}
			else
			{
				ShieldDown();
			}
		}
	}

	/// <summary>
	/// Decides whether the shield should be up from playerInRange, attacking and the arm
	/// controller's sheathed value. Taking a hit or ranged recovery always keeps it down. For
	/// example, playerInRange 2, sheathed -1 and not attacking gives true, while playerInRange 1
	/// with sheathed -1 gives false.
	/// </summary>
	public virtual bool ShouldShieldUp()
	{
		int result;
		if (takingHit)
		{
			result = 0;
		}
		else if (rangedRecovery)
		{
			result = 0;
		}
		else
		{
			// At range 0 or 1, only sheathed values -2 and -3 raise the shield.
			if (playerInRange <= 1 && (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "sheathed"), -2) || RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "sheathed"), -3)))
			{
				result = 1;
			}
			else if (playerInRange >= 2)
			{
				if (attacking)
				{
					result = 0;
				}
				else if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "sheathed"), -1) || RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "sheathed"), -2) || RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "sheathed"), -3))
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				result = 0;
			}
		}
		// The int result is turned into a bool, so 1 means raise and 0 means lower.
		return result != 0;
	}

	public virtual void ShieldUp()
	{
		if (!shieldIsUp)
		{
			// Speed drops to 30% of instBaseMovSpd (100 becomes 30) even when a swing blocks the
			// parry below, and shieldIsUp then stays false so a later call can try again.
			instance.movementSpeed = instBaseMovSpd * 0.3f;
			if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(orcCombatBehaviour, "swinging")))
			{
				// Any sidestep is cancelled before the parry starts.
				StopSidestep();
				parrying = true;
				UnityRuntimeServices.Invoke(orcCombatBehaviour, "StartParry", new object[0], typeof(MonoBehaviour));
				shieldIsUp = true;
			}
		}
	}

	/// <summary>
	/// Restores full base speed and ends the parry, but only when the shield was actually raised.
	/// </summary>
	public virtual void ShieldDown()
	{
		if (shieldIsUp)
		{
			instance.movementSpeed = instBaseMovSpd;
			parrying = false;
			UnityRuntimeServices.Invoke(orcCombatBehaviour, "StopParry", new object[0], typeof(MonoBehaviour));
			shieldIsUp = false;
		}
	}

	/// <summary>
	/// Called while inside a pit trigger. The first call records entry and a safe item drop point,
	/// and later calls kill the enemy once it is falling fast enough.
	/// </summary>
	public virtual void PitColliderStay(BoxCollider pitColl)
	{
		if (isInPitCollider)
		{
			// These are exempt from pit death: blobs, flyers, skulls, a pouncer mid-lunge,
			// anything grounded and anything being knocked back.
			if (!isBlob && !flying && !isSkull && ((!pouncer || !lunging) && !characterController.isGrounded) && !beingKnockedBack)
			{
				// Death needs a downward speed above 40, for example a y velocity of -50 dies and
				// -30 does not.
				if (!(characterController.velocity.y >= -40f))
				{
					Die(0f, false);
				}
			}
		}
		else
		{
			isInPitCollider = true;
			// If the enemy is inside the collider's bounds, ClosestPointOnBounds returns its own
			// position, the direction normalizes to zero and the drop point becomes the enemy's
			// position.
			Vector3 awayFromPit = (transform.position - pitColl.ClosestPointOnBounds(transform.position)).normalized;
			safeItemDropPos = transform.position + awayFromPit * 20f;
		}
	}

	/// <summary>
	/// Clearing the flag makes the next pit entry record a fresh drop position.
	/// </summary>
	public virtual void PitColliderExit()
	{
		isInPitCollider = false;
	}

	public virtual int GetWaypointArea()
	{
		return waypointArea;
	}

	public virtual void SetWaypointArea(int newRoomIndex, Collider coll)
	{
		waypointArea = newRoomIndex;
		waypointAreaCollider = coll;
	}

	/// <summary>
	/// Returns to the no-area state, -1 with no collider.
	/// </summary>
	public virtual void ResetWaypointArea()
	{
		waypointArea = -1;
		waypointAreaCollider = null;
	}

	public virtual void StartWalkOnSpikes()
	{
		walkingOnSpikes = true;
	}

	public virtual void StopWalkOnSpikes()
	{
		walkingOnSpikes = false;
	}

	/// <summary>
	/// Floor spike damage comes from the global damage curve and is applied through the acid damage
	/// path.
	/// </summary>
	public virtual void TakeFloorSpikeDmg()
	{
		float spikeDamage = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(globalGameControls, "GetCurveAt", new object[] { UnityRuntimeServices.GetProperty(globalGameControls, "baseNMEFloorSpikeDmg") }, typeof(MonoBehaviour)));
		TakeAcidDmg(spikeDamage, 1, false);
	}

	/// <summary>
	/// Mage type 3 casts every attack; other types use the enemy type's blockBreakerFrame count.
	/// </summary>
	public virtual int GetAttacksUntilSpellcast()
	{
		return (mageType != 3) ? instance.enemyType.blockBreakerFrame : 1;
	}

	/// <summary>
	/// Coroutine that runs a spellcast in three timed stages: a 0.5 second wind-up, the cast
	/// itself, then a hold whose length depends on mageType. Setting stoppingSpellcast during a
	/// wait ends the coroutine without calling StopSpellcast here.
	/// </summary>
	public virtual System.Collections.IEnumerator StartSpellcast()
	{
		Array targets = null;
		// Buffer mages need targets up front; with none, the mage goes inactive and no animation
		// or attack state is started.
		if (IsBufferMage())
		{
			targets = GetSpelltargets();
			if (targets.length == 0)
			{
				MageGoInactive();
				yield break;
			}
		}
		// Leftover triggers are cleared before StartSpellcast is set, so an earlier unconsumed
		// Dodge or GoBackToIdle cannot fire in the middle of the cast.
		animat.ResetTrigger("Dodge");
		animat.ResetTrigger("StartSpellcast");
		animat.ResetTrigger("GoBackToIdle");
		animat.SetTrigger("StartSpellcast");
		UnityRuntimeServices.Invoke(orcCombatBehaviour, "StartSpellcast", new object[0], typeof(MonoBehaviour));
		// Marks the enemy as attacking for the whole cast, and clears any stop request left from
		// an earlier cast.
		attacking = true;
		stoppingSpellcast = false;
		float time = 0f;
		float duration = 0.5f;
		// The wind-up waits frame by frame and adds Time.deltaTime until 0.5 seconds pass or a
		// stop is requested.
		while (!stoppingSpellcast && time < duration)
		{
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
		}
		if (!stoppingSpellcast)
		{
			// Staff effects come on only after an uninterrupted wind-up; non-buffer casts are
			// passed an empty target list.
			SetStaffFXActive(true);
			if (targets == null)
			{
				targets = new Array();
			}
			bool castSuccessful = CastSpell(targets);
			// Only a successful cast waits for the per-mageType spellcast time; a failed cast goes
			// straight to StopSpellcast.
			if (castSuccessful)
			{
				time = 0f;
				duration = RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(globalGameControls, "spellcastTimeByMageType", new object[] { mageType }));
				while (!stoppingSpellcast && time < duration)
				{
					yield return new WaitForEndOfFrame();
					time += Time.deltaTime;
				}
			}
			// StopSpellcast runs here only if nothing else already stopped the cast during the
			// hold.
			if (!stoppingSpellcast)
			{
				StopSpellcast();
			}
		}
	}
}
