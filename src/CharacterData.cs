/*
 * Keeps a count of enemies currently aggroed on the player, runs the quest cycle, hands out
 * rewards, and fills the character sheet text from `activeCharacter`. Quest state lives in
 * `activeCharacter.questIndexAndFloor`: `x` is a 1-based slot into `quests` (0 means no quest) and
 * `y` is the floor the quest was taken on. `AcquireQuest` sets that state, `TriggerQuest` and the
 * timer coroutines advance it, and `CompleteQuest` or `SetQuestDone` clear it and mark the floor's
 * quest state. Rewards go through `AwardRandomQuestReward` into one award method plus XP. Calls
 * into other components go by method name through `InvokeOn`.
 */
using UnityEngine; using System.Collections; using UnityScript.Lang; [System.Serializable] public partial class CharacterData : MonoBehaviour { private int aggroedNMEs;private bool aggroFSTimerRunning;private float aFSTimer;[System.NonSerialized]public static bool playerJustGotMeleeed;public Quest[] quests;private int microQuestCounter;private float sameTimeTime = 0.6f;private bool sameTimeTimerRunning;private float challengeTimer;private bool challengeWon;public float[] questRewardTypeChances;public PlayerDamageColliderScript pDCS;private float[] xPBySecretTier = new float[]{40,70,80}  ;public PlayerRace[] races;public Character activeCharacter;public Character[] characters;public GUIText txtArm;public GUIText txtDex;public GUIText txtInt;public GUIText txtLvl;public GUIText txtMeleeDmg;public GUIText txtMeleeSpd;public GUIText txtMeleeTyp;public GUIText txtName;public GUIText txtNextLvl;public GUIText txtLvlTop;public GUIText txtRangedDmg;public GUIText txtRangedSpd;public GUIText txtRangedTyp;public GUIText txtStr;public GUIText txtMoney;public GameObject jellymanTransformScreenFX;public Animator jellymanTransformAnimat;public GameObject despRageFXGO;public GameObject deathPromptText;public GameObject deathPromptText2;public GameObject deathPrompt;public GameObject deathPromptPermadeathOverlay;public GameObject deathPromptTextPermadeath;[System.NonSerialized]public static bool actuallyUsingPrisonerChute;public Transform cameraTransform;public GameObject falloverBoxPrefab;private GameObject falloverBox;private bool cameraDetached;public GameObject hPBar;public GameObject mPBar;private float hPBarOriginalY;private float mPBarOriginalY;private float hPBarSizeY;private float mPBarSizeY;private float[] armorMaxPerLevel;private float[] attEstMaxPerLevel;public AnimationCurve armorEffectivenessCurve;public float armorToMinusDmgMulti = 0.2f;private float armorToMinusDmgMultiNew = 0.16f;public Transform parryPosition;private bool tookSpikeDmg;private float spikeDmgDelay = 1f;public CharacterController characterController;public GameObject flashEffect;private GameObject flashEffectGO;private float manaRegenDelayCounter;private int waypointArea = -1;[System.NonSerialized]public static float crntDRMultiForDisplay;public Animator lvlUpGfxAnim;private GameObject lvlUpGfxParticles;public AudioSource uIAudio;public Transform handscamTransform;public GameObject lvlUpGfxParticlesPrefab;public GameObject lvlUpPanel;public GUIText lvlUpPanelTxtStr;public GUIText lvlUpPanelTxtDex;public GUIText lvlUpPanelTxtInt;public GUIText lvlUpPanelTxtPoints;public GameObject tinySkillbook;public GameObject tinyCharsheet;public GUIText tinySkillbookText;public GUIText tinyCharsheetText;public GameObject xPBarHUD;private float xPBarHUDOriginalScale;private float xPBarHUDSizeX = 0.9473187f;private float xPBarHUDFullX = - 0.9491689f;public GameObject xPBar;private float xPBarOriginalY;private float xPBarSizeY;private float xPBarOriginalScale;public Minimap minimap;private float strToDmgMulti = 0.7574f;private float strToHpMulti = 5.1053f;private float intToMpMulti = 1.102f;private float intToDmgMulti = 0.548f;private float critWithDexInEachSlot = 0.08f;private float critMultiWithDexInEachSlot = 0.3f;private float armEffWithDexInEachSlot = 0.5f;public AnimationCurve attributeEffectivenessCurve;public GameObject crumblingWeaponDecaySpatter;public float headExplodeChance = 0.25f;public bool isInvulnerable;public GameObject invulBar;private float invulBarLength;public Texture2D texInvulHead;public Texture2D texInvulBody;public Texture2D texInvulUprArm;public Texture2D texInvulForearm;public Texture2D texInvulHand;public Material matInvulHead;public Material matInvulBody;public Material matInvulUprArm;public Material matInvulForearm;public Material matInvulHand;private Texture2D origHead;private Texture2D origBody;private Texture2D origUprArm;private Texture2D origForearm;private Texture2D origHand;public GameObject invulHUDParticles;public AudioSource invulAudioSource;private bool poisoned;public AudioSource poisonAudioLoop;public GameObject screenPoisonGO;public Animator screenPoisonAnimat;public GameObject hPBarGreen;private float poisonedTimeBase = 5f;private bool antidoted;public bool isFirewalking;public GameObject firestepPrefab;private bool rightFoot = true;public GameObject spectralBladeFX;private int nmesLayerMask = 65536;public GameObject exterminateProcPrefab;[System.NonSerialized]private static ItemArrays arrays;public GameObject databases;public GameObject spriteHead;public GameObject spriteBody;public GameObject spriteUprArm;public GameObject spriteForearm;public GameObject spriteHand;public Material matHead;public Material matBody;public Material matUprArm;public Material matForearm;public Material matHand;private float activeMeleeSpeed = 1f;public ParticleSystem[] chargedWeaponParticles;public bool stamSupercharged;private float[] knockbackMultiByType = new float[]{1,1,0.5f,1}  ;public GameObject thornsFXGO;public Animator thornsAnimat;private bool doingThornsFX;public PhysicMaterial bouncyMindBlastMat;private float sackSmackCooldown;private Component cooldownGraphics;public int inventorySlotsInUse;private float lungeCooldown;private float whirlwindCooldown;public AnimationCurve killstreakXPBonusCurve;private float kSXPBonusMaxComboLevel = 10;private float kSXPMaxBonus = 2;private float comboTime;private float comboJuiceAmount;private int comboLevel;private int killStreak;public GUIText comboTextKill;public GUIText comboTextXP;public GUIText comboTextSPD;public GameObject nomSpitParticlesPrefab;private float foodYieldMulti = 0.3f;private float textValueHP;private float textValueMP;private bool hOTTextStuffRunning;private int hOTsRunning;private bool walkingOnSpikes;private float acidHurtTimer = -1;private float acidHurtInterval = 0.5f;private bool acidHurting;private bool lavaHurtingInstead;private float justTouchedAcidTimer = -1;private float justTouchedAcidRestraintTime = 1;private float playerFreezeAttackSpeedMulti = 1;public GameObject screenFreezeGO;public ScreenFreezeFX screenFreezeFX;public GlobalGameControls globalGameControls;private StaminaGraphics staminaGraphics;private ArmMove armMove;private MessageText messageText;private ItemFunctions itemFunctions;[System.NonSerialized]public static MagicShooter magicShooter;public GameObject player;private CameraSway cameraSway;public GameObject charsheet;public GameObject skillbook;public GameObject globalFunctions;public GameObject armStructure;public GameObject staminaBar;public GameObject cooldowns;public GameObject combo;private ComboGraphics comboGraphics;private SkillArrays skillArrays;private Inventory inventory;private KeyboardInterface keyboardInterface;private PopUpScroll popUpScroll;public GameObject hUD;
/// <summary>
/// Called once for each enemy that starts targeting the player. `DecAggroedNMEs` undoes it.
/// </summary>
public virtual void  IncAggroedNMEs (  )  {
aggroedNMEs ++;
}
public virtual void  DecAggroedNMEs (  )  {
// The count is clamped at zero, so extra decrements cannot push it negative. Dropping to zero is
// what starts the mana regen delay.
aggroedNMEs --;
if ( aggroedNMEs <= 0 )
{
aggroedNMEs = 0;
StartManaRegDelay (  ) ;
}
// Every decrement restarts the 50 second failsafe. The counter is therefore force-reset 50 seconds
// after the last decrement, even if some increments were never matched.
StartCoroutine_Auto ( StartAggroFailsafeTimer (  )  ) ;
}
public virtual void  ResetAggroedNMEs (  )  {
aggroedNMEs = 0;
}
public virtual IEnumerator  StartAggroFailsafeTimer (  )  {
// Only one timer loop runs at a time. A later call just rewinds the shared `aFSTimer` to zero and
// exits, which extends the running loop.
if ( aggroFSTimerRunning )
{
aFSTimer = 0;
yield break;
}aggroFSTimerRunning = true;
aFSTimer = 0;
while ( aFSTimer < 50f )
{
yield return new WaitForEndOfFrame (  ) ;
aFSTimer += Time.deltaTime;
}
aggroFSTimerRunning = false;
ResetAggroedNMEs (  ) ;
}
public virtual IEnumerator  StartMeleePause (  )  {
// The static flag stays set for 1.5 seconds from the first call. Calls made while it is set
// neither restart nor extend that window.
if ( playerJustGotMeleeed )
{
yield break;
}playerJustGotMeleeed = true;
float  t= 0;
while ( t < 1.5f )
{
yield return new WaitForEndOfFrame (  ) ;
t += Time.deltaTime;
}
playerJustGotMeleeed = false;
}
/// <summary>
/// `index` is 0-based and is compared against the 1-based active slot minus one. Triggers for any
/// quest other than the active one are ignored. Index 3 starts a challenge timer whose length is
/// `values[0]` seconds. Every other index counts progress toward `values[0]`.
/// </summary>
public virtual void  TriggerQuest ( object index )  {
if ( Boo.Lang.Runtime.RuntimeServices.EqualityOperator ( activeCharacter.questIndexAndFloor.x - 1, index ) )
{
if ( Boo.Lang.Runtime.RuntimeServices.EqualityOperator ( index, 3 ) )
{
StartCoroutine_Auto ( StartChallengeTimer ( quests[ (int)Mathf.Clamp ( activeCharacter.questIndexAndFloor.x - 1, 0, quests.Length - 1 ) ].values[0] ) ) ;
}
else
{
// Slot 1 counts in two steps. `microQuestCounter` must reach `values[1]` before triggers begin
// raising `questCounter`. After it reaches that value, each later trigger raises `questCounter`
// until the counter is reset.
if ( ( activeCharacter.questIndexAndFloor.x - 1 ) != 1 )
{
activeCharacter.questCounter ++;
}
else
{
microQuestCounter ++;
if ( microQuestCounter >= quests[ (int)Mathf.Clamp ( activeCharacter.questIndexAndFloor.x - 1, 0, quests.Length - 1 ) ].values[1] )
{
activeCharacter.questCounter ++;
}
}
// Completion is checked before the same-time window starts. A trigger that reaches the target
// completes the quest immediately.
if ( activeCharacter.questCounter >= quests[ (int)Mathf.Clamp ( activeCharacter.questIndexAndFloor.x - 1, 0, quests.Length - 1 ) ].values[0] )
{
CompleteQuest (  ) ;
}
// For same-time quests, the required count must be reached inside a 0.6 second window. The window
// is measured from the first trigger, not the latest one.
if ( quests[ (int)Mathf.Clamp ( activeCharacter.questIndexAndFloor.x - 1, 0, quests.Length - 1 ) ].sameTime == true )
{
StartCoroutine_Auto ( StartSameTimeTimer (  )  ) ;
}
}
}
}
public virtual IEnumerator  StartSameTimeTimer (  )  {
// Only the first trigger in a burst starts the window. Triggers that arrive while it runs add to
// the counters but do not lengthen it.
if ( sameTimeTimerRunning )
{
yield break;
}sameTimeTimerRunning = true;
yield return new WaitForSeconds ( sameTimeTime ) ;
// When the window ends, it resets the same counter that `TriggerQuest` raised for the active slot.
// Slot 1 resets its micro counter; other slots reset `questCounter`.
if ( ( activeCharacter.questIndexAndFloor.x - 1 ) != 1 )
{
activeCharacter.questCounter = 0;
}
else
{
microQuestCounter = 0;
}
sameTimeTimerRunning = false;
}
/// <summary>
/// Polls once per frame for up to `seconds`. The loop ends early once `SetChallengeWon` has been
/// called. The quest completes only if the win flag is set when the loop ends.
/// </summary>
public virtual IEnumerator  StartChallengeTimer ( float seconds )  {
challengeWon = false;
float  timer= 0;
while ( timer < seconds )
{
if ( challengeWon )
{
break;
}
yield return new WaitForEndOfFrame (  ) ;
timer += Time.deltaTime;
}
if ( challengeWon )
{
CompleteQuest (  ) ;
}
}
public virtual void  SetChallengeWon (  )  {
challengeWon = true;
}
public virtual bool  AcquireQuest (  )  {
// A positive `x` means a quest is already active, so nothing new is taken and the method returns
// false.
if ( !( activeCharacter.questIndexAndFloor.x <= 0 ) )
{
return  false;
}
var  chosenQuestID= 0;
var  availableQuests= new UnityScript.Lang.Array (  ) ;
// A quest is offered only if the current floor type and floor number meet its minimums. A
// prerequisite skill is required only when `prerequisiteSkill.x >= 0`, and that skill's rank must
// then be above zero.
for ( var  i= 0; i < quests.Length; i++ )
{
if ( GetActiveFloorTypeIndex (  ) >= quests[i].minDungeonType && activeCharacter.floor >= quests[i].minFloor )
{
if ( quests[i].prerequisiteSkill.x >= 0 )
{
if ( activeCharacter.skills[(int)quests[i].prerequisiteSkill.x].y[(int)quests[i].prerequisiteSkill.y] > 0 )
{
// Quests whose `index` field is 5 or 6 are left out on floor type 2.
// `CancelQuestIfCantBeDoneOnFloor` applies the matching rule to a quest already held.
if ( ( quests[i].index == 6 || quests[i].index == 5 ) && GetActiveFloorTypeIndex (  ) == 2 )
{
}
else
{
// Slots are stored 1-based so that 0 can keep meaning "no quest".
availableQuests.Push ( i + 1 ) ;
}
}
}
else
{
availableQuests.Push ( i + 1 ) ;
}
}
}
// The integer `Random.Range` excludes its upper bound, so every entry in the list can be picked.
// For example, with three entries the roll is 0, 1 or 2.
chosenQuestID = (int)availableQuests[UnityEngine.Random.Range ( 0, availableQuests.length ) ];
activeCharacter.questIndexAndFloor = new Vector2 ( chosenQuestID, activeCharacter.floor ) ;
activeCharacter.questCounter = 0;
// The popup receives the 0-based slot.
InvokeOn ( keyboardInterface, "ShowQuestPopUp", chosenQuestID - 1 ) ;
return  true;
}
public virtual void  CompleteQuest (  )  {
// Order matters here. The reward is granted first, and the quest is cleared before the floor
// checks. A return from any of those checks still leaves the character with no active quest.
globalGameControls.cheever.Unlock ( Cheeve.ACH_COMPLETEQUEST_1_20 ) ;
AwardRandomQuestReward (  ) ;
var  questFloor= (int)activeCharacter.questIndexAndFloor.y;
activeCharacter.questIndexAndFloor = Vector2.zero;
// The floor's quest state is changed only while the player is on the floor where the quest was
// taken.
if ( activeCharacter.floor != questFloor )
{
return;
}
if ( activeCharacter.world == null )
{
return;
}
if ( activeCharacter.world.floors == null )
{
return;
}
if ( activeCharacter.world.floors[questFloor] == null )
{
return;
}
if ( Boo.Lang.Runtime.RuntimeServices.ToBool ( activeCharacter.world.floors[questFloor] ) )
{
// State 3 is written into the `y` component of that floor's `questAndState`.
SetFloorQuestState ( activeCharacter.world.floors[questFloor], 3 ) ;
}
}
public virtual void  CancelQuestIfCantBeDoneOnFloor ( int floorTypeIndex )  {
// Drops an active quest in slot 5 or 6 on floor type 2. It shows a failure notice and clears the
// quest without giving a reward.
if ( floorTypeIndex == 2 )
{
if ( activeCharacter.questIndexAndFloor.x == 6 || activeCharacter.questIndexAndFloor.x == 5 )
{
InvokeOn ( messageText, "SpawnNoticeText", new object[]{ "QUEST FAILED.", 150} ) ;
SetQuestDone (  ) ;
}
}
}
/// <summary>
/// Does the same clearing and floor marking as `CompleteQuest`, but without the achievement or the
/// reward.
/// </summary>
public virtual void  SetQuestDone (  )  {
var  questFloor= (int)activeCharacter.questIndexAndFloor.y;
activeCharacter.questIndexAndFloor = Vector2.zero;
if ( activeCharacter.floor != questFloor )
{
return;
}
if ( activeCharacter.world == null )
{
return;
}
if ( activeCharacter.world.floors == null )
{
return;
}
if ( activeCharacter.world.floors[questFloor] == null )
{
return;
}
if ( Boo.Lang.Runtime.RuntimeServices.ToBool ( activeCharacter.world.floors[questFloor] ) )
{
SetFloorQuestState ( activeCharacter.world.floors[questFloor], 3 ) ;
}
}
/// <summary>
/// Comparison used for sorting that orders vectors by ascending `y` and ignores `x`.
/// </summary>
public virtual int Vector2YCompare ( Vector2 vA, Vector2 vB )  {
var  value= ( ( vA.y < vB.y )  ?  -1  :  ( vA.y == vB.y )  ?  0  :  1 ) ;
return  value;
}
/// <summary>
/// Builds a cumulative table of (reward type, running total of chances) and picks the first entry
/// whose total is at least a uniform roll. For example, chances {0.4, 0.3, 0.2, 0.1} give totals
/// 0.4, 0.7, 0.9 and 1.0, and a roll of 0.65 selects type 1, an item. If the roll is above every
/// total, the last type examined is used.
/// </summary>
public virtual void  AwardRandomQuestReward (  )  {
var  rewardType= 0;
var  array= new UnityScript.Lang.Array (  ) ;
var  acumulate= 0F;
for ( var  i= 0; i < questRewardTypeChances.Length; i++ )
{
acumulate += questRewardTypeChances[i];
array.Push ( new Vector2 ( i, acumulate ) ) ;
}
Vector2[] list= new Vector2[array.length];
for ( var  i= 0; i < array.length; i++ )
{
list[i] = (Vector2)array[i];
}
System.Array.Sort ( list, new System.Comparison<UnityEngine.Vector2> ( Vector2YCompare ) ) ;
var  diceRoll= Random.value;
for ( var  i= 0; i < list.Length; i++ )
{
rewardType = (int)list[i].x;
if ( diceRoll <= list[i].y )
{
break;
}
}
// Type 0 awards a skill, 1 an item, 2 attribute points and 3 money. Any other type awards nothing
// beyond the XP below.
var  switchVariable_1417 = rewardType;
if ( switchVariable_1417 == 0 )
{
AwardRandomSkill ( true ) ;
}
else
{
if ( switchVariable_1417 == 1 )
{
AwardRandomItem (  ) ;
}
else
{
if ( switchVariable_1417 == 2 )
{
AwardAttributePoints (  ) ;
}
else
{
if ( switchVariable_1417 == 3 )
{
AwardRandomMoney (  ) ;
}
}
}
}
// Quest XP is given whatever the reward type was. It is the base value scaled by the player-level
// curve and then rounded.
var  value= Mathf.RoundToInt ( globalGameControls.GetCurveForPlayerLevel ( UnityScript.Lang.UnityBuiltins.parseFloat ( globalGameControls.baseQuestXP ) ) ) ;
print ( "Quest xp: " +  value ) ;
AddXP ( value ) ;
}
public virtual Vector2 AwardRandomSkill ( bool questComplete )  {
var  skill= (Vector2)InvokeOn ( itemFunctions, "GetRandomSkill" ) ;
AwardSkill ( skill, questComplete ) ;
return  skill;
}
public virtual void  AwardSkill ( Vector2 skill, bool questComplete )  {
// Adds one rank to the skill at category `x`, entry `y`.
activeCharacter.skills[(int)skill.x].y[(int)skill.y] += System.Convert.ToInt32( 1.0  );
InvokeOn ( keyboardInterface, "ShowPopUp", new object[]{ 1, string.Empty, skill, questComplete} ) ;
}
public virtual void  AwardBloodReward ( bool noReward )  {
// The health cost is 10% of (estimated HP from the level's attribute maximum + 100). The table
// `attEstMaxPerLevel` is used up to its length, and `itemFunctions` estimates beyond it. The level
// is 1-based, so it is indexed with `level - 1`.
var  healthLoss= 0F;
if ( activeCharacter.level > attEstMaxPerLevel.Length )
{
healthLoss = ( StrToHP ( System.Convert.ToInt32 ( InvokeOn ( itemFunctions, "GetAttributeMaxEstForLevel", activeCharacter.level - 1 ) ) ) + 100 ) * 0.1f;
}
else
{
healthLoss = ( StrToHP ( (int)attEstMaxPerLevel[activeCharacter.level - 1] ) + 100 ) * 0.1f;
}
// The cost is capped at 10% of the character's max HP plus the HP from strength. For example, an
// estimate of 200 HP gives a cost of 30. A character whose max HP plus strength HP is 250 is
// capped at 25.
healthLoss = Mathf.Min ( UnityScript.Lang.UnityBuiltins.parseFloat( activeCharacter.maxHP + StrToHP ( activeCharacter.baseStr + activeCharacter.str ) ) * 0.1f, healthLoss ) ;
InvokeOn ( messageText, "SpawnNoticeText", new object[]{ string.Empty, 120} ) ;
InvokeOn ( messageText, "SpawnNoticeText", new object[]{ string.Empty, 120} ) ;
InvokeOn ( messageText, "SpawnNoticeText", new object[]{ string.Empty, 120} ) ;
InvokeOn ( messageText, "SpawnNoticeText", new object[]{ "MAX HP -" + (int)healthLoss, 120}  ) ;
if ( noReward )
{
InvokeOn ( messageText, "SpawnNoticeText", new object[]{ "THE GOOD OF BLOOD IS PLEASED WITH YOU.", 120}  ) ;
}
else
{
// The granted skill is always drawn from category 2. It is logged in `skillsGainedByLevel` with
// the next level as the third component.
var  skillAwarded= (Vector2)InvokeOn ( itemFunctions, "GetRandomSkillByCategory", 2 ) ;
AwardSkill ( skillAwarded, false ) ;
activeCharacter.skillsGainedByLevel.Push ( new Vector3 ( skillAwarded.x, skillAwarded.y, activeCharacter.level + 1 ) ) ;
InvokeOn ( messageText, "SpawnNoticeText", new object[]{ "YOUR SACRIFICE IS REWARDED.", 120}  ) ;
}
// The loss is both added to the permanent `hPPenalty` and taken from current HP.
activeCharacter.hPPenalty += healthLoss;
var  damage= -healthLoss;
activeCharacter.hP += damage;
// The viewport point is near the lower-left, where the floating damage number appears. It is
// converted to screen pixels.
var  popPosition= new Vector3 ( 0.04f, 0.25f, 0 ) ;
popPosition = Camera.main.ViewportToScreenPoint ( popPosition ) ;
var  thingToSay= damage.ToString ( "#0.0" ) ;
InvokeOn ( cameraSway, "StartShake" ) ;
InvokeOn ( messageText, "SpawnJumpingText", new object[]{ new Vector2 ( popPosition.x, popPosition.y ), Random.Range ( 0.0003f, 0.0018f ), thingToSay, 1, true, 100}  ) ;
// When the cost empties the HP bar, the Demon race is unlocked before `Die` runs. The damage
// graphics and HP bar update still run afterwards.
if ( activeCharacter.hP <= 0 )
{
globalGameControls.UnlockRace ( RaceIndex.Demon ) ;
Die (  ) ;
}
pDCS.TakeDmgGfx ( 2 ) ;
UpdateHPGraphics (  ) ;
}
public virtual void  AwardRandomMoney (  )  {
var  moneyValue= globalGameControls.baseQuestRewardMoney;
// The money reward is the base amount scaled by the player-level curve and rounded to a whole
// number.
moneyValue = Mathf.RoundToInt ( globalGameControls.GetCurveForPlayerLevel ( UnityScript.Lang.UnityBuiltins.parseFloat ( moneyValue ) ) ) ;
AwardMoney ( moneyValue ) ;
InvokeOn ( keyboardInterface, "ShowPopUp", new object[]{ 3, moneyValue.ToString(), Vector2.zero, true} ) ;
}
public virtual void  AwardMoney ( int amount )  {
activeCharacter.money = activeCharacter.money + amount;
}
public virtual void  AwardRandomItem (  )  {
// The tier reported for the bracket is clamped to the range 2..5 before an item of that tier is
// generated.
var  tier= Mathf.Clamp ( System.Convert.ToInt32( InvokeOn ( itemFunctions, "GetBracketTier", 3 ) ), 2, 5 ) ;
var  itemName= (string)InvokeOn ( inventory, "AddRandomItemToInventory", tier ) ;
InvokeOn ( keyboardInterface, "ShowPopUp", new object[]{ 2, itemName, new Vector2( tier, 0 ), true}  ) ;
}
public virtual void  AwardAttributePoints (  )  {
var  pointsAdded= globalGameControls.baseQuestAttributePoints;
// The grant is 1.6 times the base, truncated, while the popup shows the unscaled base. For
// example, a base of 5 adds 8 points and the popup shows "5".
activeCharacter.attributePoints = (int) ( activeCharacter.attributePoints + pointsAdded * 1.6f ) ;
InvokeOn ( keyboardInterface, "ShowPopUp", new object[]{ 5, pointsAdded.ToString(), Vector2.zero, true} ) ;
}
public virtual void  AwardSecretFoundXP ( int secretTier )  {
// `xPBySecretTier` holds three values, so only `secretTier` 0 to 2 can be looked up. For example,
// tier 1 uses 70 scaled by the player-level curve.
var  valueXP= Mathf.RoundToInt ( globalGameControls.GetCurveForPlayerLevel ( xPBySecretTier[secretTier] ) ) ;
AddXP ( valueXP ) ;
InvokeOn ( messageText, "SpawnJumpingText", new object[]{ new Vector2 ( 0.5f * Screen.width, 0.5f * Screen.height ), Random.Range ( 0.0003f, 0.0018f ), "+" + valueXP + " XP", 7, false, 100}  ) ;
InvokeOn ( messageText, "SpawnNoticeText", new object[]{ "YOU HAVE FOUND A SECRET.", 150}  ) ;
globalGameControls.cheever.Unlock ( Cheeve.ACH_FINDSECRET_1_19 ) ;
}
public virtual string ConvertDamageType ( int type, bool melee )  {
// Code -1 gives an empty label. Codes 0 and 1 have different names for melee and ranged, and codes
// 2 to 5 share one name. Any other code keeps "Not Found".
var  damageType= "Not Found";
var  switchVariable_31907 = type;
if ( switchVariable_31907 == -1 )
{
damageType = string.Empty;
}
else
{
if ( switchVariable_31907 == 0 )
{
if ( melee )
{
damageType = "Sharp";
}
else
{
damageType = "Piercing";
}
}
else
{
if ( switchVariable_31907 == 1 )
{
if ( melee )
{
damageType = "Blunt";
}
else
{
damageType = "Kinetic";
}
}
else
{
if ( switchVariable_31907 == 2 )
{
damageType = "Arcane";
}
else
{
if ( switchVariable_31907 == 3 )
{
damageType = "Fire";
}
else
{
if ( switchVariable_31907 == 4 )
{
damageType = "Lightning";
}
else
{
if ( switchVariable_31907 == 5 )
{
damageType = "Ice";
}
}
}
}
}
}
}
return  damageType;
}
public virtual void  UpdateCharsheet (  )  {
// Each attribute shown is the sum of its base and bonus values.
txtArm.text = ( activeCharacter.arm + activeCharacter.baseArm ).ToString (  ) ;
txtDex.text = ( activeCharacter.dex + activeCharacter.baseDex ).ToString (  ) ;
txtInt.text = ( activeCharacter.@int + activeCharacter.baseInt ).ToString (  ) ;
txtLvl.text = activeCharacter.level.ToString (  ) ;
txtLvlTop.text = ((InvokeOn ( inventory, "GetEQLevel" ))).ToString (  ) ;
// The "#.0" format has no required digit before the point, so 0.5 shows as ".5" and 0 as ".0".
txtMeleeDmg.text = GetMeleeDmgMinForDisplay (  ).ToString ( "#.0" ) + "-" + GetMeleeDmgMaxForDisplay (  ).ToString ( "#.0" ) ;
txtMeleeSpd.text = GetMeleeSpeedInWord (  ) ;
txtMeleeTyp.text = ConvertDamageType ( activeCharacter.meleeDmgTyp, true ) ;
txtName.text = activeCharacter.name;
txtNextLvl.text = ( activeCharacter.level + 1 ).ToString (  ) ;
txtRangedDmg.text = GetRangedDmgMin (  ).ToString ( "#.0" ) + "-" + GetRangedDmgMax (  ).ToString ( "#.0" ) ;
txtRangedSpd.text = GetRangedSpeed (  ).ToString ( "#.0" ) ;
txtRangedTyp.text = ConvertDamageType ( activeCharacter.rangedDmgTyp, false ) ;
txtStr.text = ( activeCharacter.str + activeCharacter.baseStr ).ToString (  ) ;
txtMoney.text = activeCharacter.money.ToString (  ) ;
// The level-up panel is hidden once no attribute points remain. The panel is not reopened here
// when points exist.
if ( activeCharacter.attributePoints <= 0 )
{
SetLvlUpPanelActive ( false ) ;
}
// Ends by refreshing the XP, HP and MP bars, so calling this one method updates the whole sheet.
UpdateXPGraphics (  ) ;
UpdateHPGraphics (  ) ;
UpdateMPGraphics (  ) ;
}
public virtual float GetMeleeDmgMinForDisplay (  )  {
// The minimum melee damage shown combines the weapon minimum, the base melee damage and the
// strength bonus from `StrToDmgForDisplay`.
return  UnityScript.Lang.UnityBuiltins.parseFloat( activeCharacter.meleeDmgMin + activeCharacter.baseMeleeDmg + StrToDmgForDisplay ( activeCharacter.baseStr + activeCharacter.str ) );
}
/// <summary>
/// Calls a method by name on `target` through the UnityScript runtime. The return value is an
/// untyped object, so callers cast or convert it.
/// </summary>
private object InvokeOn ( Component target, string methodName, params object[] args )  {
return  UnityScript.Lang.UnityRuntimeServices.Invoke ( target, methodName, args, typeof ( MonoBehaviour ) ) ;
}
private float GetActiveFloorTypeIndex (  )  {
// Reads `worldFunctions.activeFloor.typeIndex` by member name and returns it as a float for
// comparison with the quest minimums.
var  activeFloor= UnityScript.Lang.UnityRuntimeServices.GetProperty ( globalGameControls.worldFunctions, "activeFloor" ) ;
return  System.Convert.ToSingle ( UnityScript.Lang.UnityRuntimeServices.GetProperty ( activeFloor, "typeIndex" ) ) ;
}
private void  SetFloorQuestState ( object floor, int state )  {
// `questAndState` comes back as a boxed copy of a value type. Setting `y` only changes that copy,
// and the propagate call writes it back into `floor`. Without that last step the new state would
// be lost.
var  questAndState= UnityScript.Lang.UnityRuntimeServices.GetProperty ( floor, "questAndState" ) ;
Boo.Lang.Runtime.RuntimeServices.SetProperty ( questAndState, "y", state ) ;
UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges ( new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[]{ new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange ( floor, "questAndState", questAndState ) } ) ;
} }
