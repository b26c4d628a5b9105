using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using static UnityScript.Lang.UnityBuiltins;

public partial class GlobalGameControls : MonoBehaviour {

/// <summary>
/// Builds a 200-entry table of estimated player level per dungeon level by simulating XP gain from
/// the start. Each dungeon level adds the yield of estNMEsPerDungeonLevel kills of enemy type 0.
/// That yield includes the combo XP multiplier, so the table reflects the multiplier's value at the
/// moment this runs.
/// </summary>
public virtual void FillPLDLLookupTable()
{
	estPLevelForDLevelLookupTable = new int[200]; //Array 'lookup table' where the index is the dungeon level, and the value is the estimated player level at that dungeon level, assuming player gains enough xp to level when fighting mob, which is true until a point
	int playerLevel = 1;
	float accruedXP = 0;
	float xpForNextLevel;
	// Dungeon level 0 is fixed at player level 1 before any XP is counted, so the loop starts at
	// 1.
	estPLevelForDLevelLookupTable[0] = 1;
	for(int i = 1; i < estPLevelForDLevelLookupTable.Length; i++) //i is current dungeon level
	{
		accruedXP += GetXPYieldForCustomLevel(estNMEsPerDungeonLevel * enemyArrays.enemyTypesPremade[0].baseXP, playerLevel);
		xpForNextLevel = GetLevelXPReqForCustomLevel(baseXPPerLevel, playerLevel);
		// One dungeon level can grant several player levels, and leftover XP carries over. The
		// requirement must stay above zero (positive baseXPPerLevel) or this loop never ends.
		while(accruedXP >= xpForNextLevel) //as long as we are enough over the next level xp threshold, we will level up
		{
			accruedXP -= xpForNextLevel;
			playerLevel++; //go to the next player level
			xpForNextLevel = GetLevelXPReqForCustomLevel(baseXPPerLevel, playerLevel);
		}
		estPLevelForDLevelLookupTable[i] = playerLevel;
	}	
}

public virtual int GetEstimatedPlayerLevelFromDungeonLevel(int dungeonLevel) //to the right of first 200 levels in the lookup table, estimated player levels gain a % multiplier. 
{
	int dungeonLevelModified = Mathf.Max(0, dungeonLevel); //clamp to no negative. If player level modifiers (currently only future belly level) reduce the dLevel such that it is negative, we clamp to 0, representing the first dungeon level.
	// Indexes 0 to 199 read the table. Everything from 200 up goes to the linear continuation.
	if(dungeonLevelModified <= estPLevelForDLevelLookupTable.Length-1) //if the dungeon-level value is represented in the lookup chart, return the estimated player level
	{
		return estPLevelForDLevelLookupTable[dungeonLevelModified];
	}
	else //otherwise, calculate and return it
	{
		return EstimatePlayerLevelFromDungeonLevel(dungeonLevelModified);
	}
}

/// <summary>
/// Continues the table linearly past its end: the last entry plus dungeonLevelMultiplier for each
/// level beyond 200. With table[199] = 50 and a multiplier of 0.5, dungeon level 210 gives 50 + 0.5
/// * 10 = 55. Level 200 adds nothing, so it matches level 199. The cast truncates.
/// </summary>
public virtual int EstimatePlayerLevelFromDungeonLevel(int dungeonLevel) //this serves as a continuation of the estimated player levels at dungeon level -- to the right of its value at the last 
{
	return (int)(estPLevelForDLevelLookupTable[estPLevelForDLevelLookupTable.Length-1] + (dungeonLevelMultiplier * Mathf.Max(0, dungeonLevel - estPLevelForDLevelLookupTable.Length))); //starting point established by building the lookup table + % growth after the lookup table, using the dungeon level multiplier variable
	//the idea for the % continuation of the function to the right of the lookup table is to make it so that players cannot out-level their dungeon levels at these higher levels unless their XP gain is abnormally high. The balance comes from a developer decision, adjusting the dungeonLevelMultiplier as needed.
}

/// <summary>
/// Both inputs are shifted down by one, so a level-1 character on floor 1 with no accumulated
/// levels asks for player level 0 and dungeon level 0. GetScaledLevel already returns an int, so
/// the rounding changes nothing.
/// </summary>
public virtual int GetScaledLevelFromChar() 
{
	return Mathf.RoundToInt(GetScaledLevel(characterData.activeCharacter.level - 1, characterData.activeCharacter.floor + characterData.activeCharacter.accumDLevel - 1));
}

/// <summary>
/// Weighted blend of actual and expected player level. With playerlevel 10, an estimate of 20 and
/// playerLevelImportance 0.25, this is 2.5 + 15 = 17.5, truncated to 17.
/// </summary>
public virtual int GetScaledLevel(int playerlevel, int dungeonLevel)
{
	return (int)(parseFloat(playerlevel) * playerLevelImportance + parseFloat(GetEstimatedPlayerLevelFromDungeonLevel(dungeonLevel)) * (1 - playerLevelImportance));
}

public virtual float GetLevelXPReq(float x)
{
	return GetLevelXPReqForCustomLevel(x, characterData.activeCharacter.level);
}

/// <summary>
/// The requirement grows as a power of the level. With x = 100, level 3 and levelXPReqExponent 2,
/// it is 900.
/// </summary>
public virtual float GetLevelXPReqForCustomLevel(float x, int customLevel)
{
	return x * Mathf.Pow(parseFloat(customLevel), levelXPReqExponent);
}

/// <summary>
/// Reads the active character's level and the combo multiplier at call time. With a positive
/// xPYieldExponent, the same kill yields more at higher levels.
/// </summary>
public virtual float GetXPYield(float xp) 
{
	return (xp * Mathf.Pow(parseFloat(characterData.activeCharacter.level), xPYieldExponent)) * characterData.GetComboMultiXP();
}

public virtual float GetXPYieldForCustomLevel(float xp, int customLevel)
{
	return (xp * Mathf.Pow(parseFloat(customLevel), xPYieldExponent)) * characterData.GetComboMultiXP();
}

/// <summary>
/// Maps a depth in dungeonDepthMin..dungeonDepthMax to a bracket from 0 to 6. -1 passes through,
/// the value new characters get when no depth is fixed. Mathf.RoundToInt rounds halves to even:
/// with min 0, max 120 and depth 50, 2.5 becomes 2. dungeonDepthMax must differ from
/// dungeonDepthMin.
/// </summary>
public virtual int HeightToDepthBracket(int depth)
{
	if(depth == -1)
		return -1;
	int allowedBrackets = 6;
	int bracket = Mathf.RoundToInt((parseFloat(depth - dungeonDepthMin) / parseFloat(dungeonDepthMax - dungeonDepthMin)) * parseFloat(allowedBrackets));
	return bracket;
}

/// <summary>
/// Difficulty factor from the estimated player level at the current floor. Up to evaluationMax, the
/// curve is sampled over 0..1 and scaled. Past it, the curve is held at its end value and a power
/// term is added. With evaluationMax 100, realLevel 200 and difficultyExponent 2, that term is 4.
/// </summary>
public virtual float GetDifficultyMulti()
{
	int realLevel = GetEstimatedPlayerLevelFromDungeonLevel(characterData.activeCharacter.floor + characterData.activeCharacter.accumDLevel);

	//calculate exp function + rest of the multi (e.g. add 1 (to at least get your regular 1x back) + exp function result + exp function result * multi)
	float diffMulti;
	if(realLevel <= evaluationMax)
		diffMulti = 1 + difficultyCurve.Evaluate(parseFloat(realLevel) / evaluationMax) * difficultyCurveMulti;
	else
		diffMulti = 1 + difficultyCurve.Evaluate(1) * difficultyCurveMulti + Mathf.Pow(parseFloat(realLevel) / evaluationMax, difficultyExponent);

	if(characterData.activeCharacter.eZMode) //if eZMode is on, raise the diffMulti to an even higher level based on the function specified in the eZMode inspector parameters
	{
		diffMulti *= eZModeDiffSupermulti;
	}
	
	return diffMulti;
}

/// <summary>
/// Same shape as GetDifficultyMulti but samples diffCurveNMEDmg. Enemy damage can therefore follow
/// its own curve while sharing difficultyCurveMulti, difficultyExponent and the eZMode factor.
/// </summary>
public virtual float GetDifficultyMultiForNMEDmg()
{
	int realLevel = GetEstimatedPlayerLevelFromDungeonLevel(characterData.activeCharacter.floor + characterData.activeCharacter.accumDLevel);

	//calculate exp function + rest of the multi (e.g. add 1 (to at least get your regular 1x back) + exp function result + exp function result * multi)
	float diffMulti;
	if(realLevel <= evaluationMax)
		diffMulti = 1 + diffCurveNMEDmg.Evaluate(parseFloat(realLevel) / evaluationMax) * difficultyCurveMulti;
	else
		diffMulti = 1 + diffCurveNMEDmg.Evaluate(1) * difficultyCurveMulti + Mathf.Pow(parseFloat(realLevel) / evaluationMax, difficultyExponent);
	
	if(characterData.activeCharacter.eZMode) //if eZMode is on, raise the diffMulti to an even higher level based on the function specified in the eZMode inspector parameters
	{
		diffMulti *= eZModeDiffSupermulti;
	}
	
	return diffMulti;
}

/// <summary>
/// Returns x plus x times the curve value at the current estimated level, times universalMultiplier
/// and evaluationMax raised to universalExponent. Past evaluationMax, the result comes from
/// GetUniScaledCustomLevel instead.
/// </summary>
public virtual float GetCurveForDungeonLevel(float x)
{
	int realLevel = GetEstimatedPlayerLevelFromDungeonLevel(characterData.activeCharacter.floor + characterData.activeCharacter.accumDLevel);
	if(realLevel <= evaluationMax) //custom exponent to get max enemy strength
		return x + (universalCurve.Evaluate(parseFloat(realLevel) / evaluationMax) * universalMultiplier) * x * Mathf.Pow(evaluationMax, universalExponent);
	else
		return GetUniScaledCustomLevel(x, realLevel);
}

/// <summary>
/// Gamepad mode locks and hides the cursor, and leaving it frees the cursor. The gamepad HUD is
/// activated before its default selection is set.
/// </summary>
public virtual void SetControllerInputActive(bool state)
{
	Screen.lockCursor = state;
	Screen.showCursor = !state;
	gamepadHUDStuff.SetActive(state);
	if(state)
		gamepadHUD.SetSelectionToDefault();
	gamepadMode = state;
}

/// <summary>
/// Template item indices are fixed here, so templateItems must hold at least 24 entries; unlisted
/// entries keep 0 damage. The type multiplier index per weapon is 0 shortsword, 1 axe, 2 mace, 3
/// longsword. Each mimic entry copies a weapon computed just above it, so it must stay after that
/// weapon.
/// </summary>
public virtual void SetWeaponsBaseDamage()
{
	itemsBaseDmgMin = new int[itemFunctions.templateItems.Length];
	itemsBaseDmgMax = new int[itemFunctions.templateItems.Length];
	
	// Casts truncate. meleeBaseDmg 10, type multiplier 1.5 and variance 0.2 give a max of 18 and a
	// min of 12.
	itemsBaseDmgMax[16] = (int)(meleeBaseDmg * basicMeleeDmgMultiByType[3] * (1 + dmgVarianceLongsword));
	itemsBaseDmgMin[16] = (int)(meleeBaseDmg * basicMeleeDmgMultiByType[3] * (1 - dmgVarianceLongsword));
	
		//mimic1
	itemsBaseDmgMin[11] = itemsBaseDmgMin[16];
	itemsBaseDmgMax[11] = itemsBaseDmgMax[16];
	
	itemsBaseDmgMax[1] = (int)(meleeBaseDmg * basicMeleeDmgMultiByType[0] * (1 + dmgVarianceShortsword));
	itemsBaseDmgMin[1] = (int)(meleeBaseDmg * basicMeleeDmgMultiByType[0] * (1 - dmgVarianceShortsword));
	
		//mimic5
	itemsBaseDmgMin[20] = itemsBaseDmgMin[1];
	itemsBaseDmgMax[20] = itemsBaseDmgMax[1];
	
	itemsBaseDmgMax[2] = (int)(meleeBaseDmg * basicMeleeDmgMultiByType[1] * (1 + dmgVarianceAxe));
	itemsBaseDmgMin[2] = (int)(meleeBaseDmg * basicMeleeDmgMultiByType[1] * (1 - dmgVarianceAxe));
	
		//mimic7
	itemsBaseDmgMin[22] = itemsBaseDmgMin[2];
	itemsBaseDmgMax[22] = itemsBaseDmgMax[2];
	
	itemsBaseDmgMax[3] = (int)(meleeBaseDmg * basicMeleeDmgMultiByType[2] * (1 + dmgVarianceMace) * dmgExtraMultiMace);
	itemsBaseDmgMin[3] = (int)(meleeBaseDmg * basicMeleeDmgMultiByType[2] * (1 - dmgVarianceMace) * dmgExtraMultiMace);
		//mimic8
	itemsBaseDmgMin[23] = itemsBaseDmgMin[3];
	itemsBaseDmgMax[23] = itemsBaseDmgMax[3];
}

/// <summary>
/// Hints is only reached when hints are on and one is showing; whether the swing ends it is decided
/// there.
/// </summary>
public virtual void BreakHintSwing()
{
	if(!showHints)
		return;
	if(!hintShowingNow)
		return;
	hintsFunctions.MaybeBreakHintSwing();
}

public virtual void BreakHintEquip()
{
	BreakHint(6);
}

public virtual void BreakHintUse()
{
	BreakHint(3);
}

/// <summary>
/// hintsFunctions is tested as a Unity object, so a missing or destroyed component counts as false.
/// The active hint's break type is compared as an int.
/// </summary>
public virtual void BreakHint(int breakType)
{
	if(showHints && hintsFunctions && Hints.activeHint != null && (int)Hints.activeHint.breakType == breakType)
		breakHint = true;
}

public virtual void AddHint(int hintIndex) //for ideal use cases, a prerequisite call to BreakHint() may be warranted, depending on what the design is.
{
	// The seen flag is set before the hint is shown. Each index therefore appears at most once per
	// character, and never while hints are off. hintIndex must lie within hintsSeen.
	if(showHints && !characterData.activeCharacter.hintsSeen[hintIndex])
	{
		// Showing hint 1 first ends an active hint with break type 11.
		if(hintIndex == 1)
			BreakHint(11);
		
		characterData.activeCharacter.hintsSeen[hintIndex] = true;
		
		hintsFunctions.AddHint(hintIndex);
	}
}

public virtual void BreakHint()
{
	if(showHints)
		breakHint = true;
}

/// <summary>
/// Index 19 is the same flag ActivateSackSmackExtraHint checks.
/// </summary>
public virtual void SetHintSeenSackSmackExtra()
{
	characterData.activeCharacter.hintsSeen[19] = true;
}

public virtual void ActivateSackSmackExtraHint()
{
	// The else belongs to the inner if. With hints off, neither call is made. With hints on, an
	// already seen hint 19 hides the extra.
	if(showHints)
		if(characterData.activeCharacter.hintsSeen[19] == false)
			hintsFunctions.ActivateSackSmackExtraThing();
		else
			hintsFunctions.SetSSETInactive();
}

public virtual void ToggleHints()
{
	if(showHints)
	{
		// BreakHint() only acts while showHints is true, so it has to run before the flag is
		// cleared.
		hintsFunctions.SetSSETInactive();
		BreakHint();
		showHints = false;
		activeUserOptions.showHints = 0;
		// Stored at once under the same "showHints" key that SaveActiveUserOptions writes, so the
		// toggle persists without a full options save.
		PlayerPrefs.SetInt("showHints", activeUserOptions.showHints);
		PlayerPrefs.Save();
		
		messageText.SpawnNoticeText("HINTS DISABLED.", 40);
	}
	else
	{
		showHints = true;
		
		activeUserOptions.showHints = 1;
		PlayerPrefs.SetInt("showHints", activeUserOptions.showHints);
		PlayerPrefs.Save();
		
		messageText.SpawnNoticeText("HINTS ENABLED.", 40);
	}
}

/// <summary>
/// Adapts the HUD to aspect ratios other than 16:9. camRatio is 1 at 16:9 and about 1.11 at 16:10
/// (aspect 1.6). Scales are multiplied onto their current values, so a second call compounds them.
/// </summary>
public virtual void MoveHUDElements()
{
	float camRatio = 1.7777778f / hUDCam.aspect;
	Vector3 screenpointOrigHUD = Vector3.zero;
	Rect skillIconRect = skillIconCam.rect;
	skillIconRect.width = skillIconCamOrig.z * camRatio;
	skillIconCam.rect = skillIconRect;
	// textOrigPositions needs an entry for every text transform.
	for(int i = 0; i < textTransforms.Length; i++)
	{
		screenpointOrigHUD.x = textOrigPositions[i].x; //makes x perfect based on aspect ratio - 1.77777 = 16:9, lower = wider
		Vector3 textPosition = textTransforms[i].position;
		textPosition.x = hUDCam.WorldToViewportPoint(screenpointOrigHUD).x;
		textTransforms[i].position = textPosition;
		Vector3 textScale = textTransforms[i].localScale;
		textScale.x = textScale.x * camRatio; ////makes scale perfect based on aspect ratio - 1.77777 = 16:9, lower = wider, giving more room for same text width
		textTransforms[i].localScale = textScale;
	}
	for(int i = 0; i < hUDElementsRight.Length; i++)
	{
		// Puts each right-anchored element at the x of the screen's right edge, in its parent's
		// local space. The left loop below does the same with the left edge.
		float rightHUD = hUDElementsRight[i].transform.parent.InverseTransformPoint(hUDCam.ScreenToWorldPoint(new Vector2(Screen.width, 0))).x;
		Vector3 rightPosition = hUDElementsRight[i].transform.localPosition;
		rightPosition.x = rightHUD;
		hUDElementsRight[i].transform.localPosition = rightPosition;
	}
	for(int i = 0; i < hUDElementsLeft.Length; i++)
	{
		float leftHUD = hUDElementsLeft[i].transform.parent.InverseTransformPoint(hUDCam.ScreenToWorldPoint(new Vector2(0, 0))).x;
		Vector3 leftPosition = hUDElementsLeft[i].transform.localPosition;
		leftPosition.x = leftHUD;
		hUDElementsLeft[i].transform.localPosition = leftPosition;
	}
	
	// The screen FX quads use the inverse ratio, aspect over 16:9, which is 0.9 at 16:10.
	float heightVariance_TakeDmg = screenFXQuadTakeDmg.transform.localScale.x * (hUDCam.aspect / 1.7777778f); ////for screenFX Take Dmg Quad (tended to get cut off a bit on screen, so this adjusts it gain)
	Vector3 takeDmgScale = screenFXQuadTakeDmg.transform.localScale;
	takeDmgScale.x = heightVariance_TakeDmg;
	screenFXQuadTakeDmg.transform.localScale = takeDmgScale;
	
	float heightVariance_Freeze = screenFXQuadFreeze.transform.localScale.x * (hUDCam.aspect / 1.7777778f);
	Vector3 freezeScale = screenFXQuadFreeze.transform.localScale;
	freezeScale.x = heightVariance_Freeze;
	screenFXQuadFreeze.transform.localScale = freezeScale;
	
	float heightVariance_Poisoned = screenFXQuadPoisoned.transform.localScale.x * (hUDCam.aspect / 1.7777778f);
	Vector3 poisonedScale = screenFXQuadPoisoned.transform.localScale;
	poisonedScale.x = heightVariance_Poisoned;
	screenFXQuadPoisoned.transform.localScale = poisonedScale;
}

public virtual void SetPlayerInBossKickZone(bool state) {
	playerInBossKickZone = state;
}

/// <summary>
/// Coroutine: the slowdown lasts playerFreezeTime seconds. Overlapping freezes each end it on their
/// own timer, so the first timer to finish restores speed.
/// </summary>
public virtual IEnumerator StartPlayerFreezeSlow()
{
	playerFrozen = true;
	movementSpeedMultiFreeze = playerFreezeSlowdown;
	UpdateMovementSpeed();
	yield return new WaitForSeconds(playerFreezeTime);
	StopPlayerFreezeSlow();
}

public virtual void StopPlayerFreezeSlow()
{
	playerFrozen = false;
	movementSpeedMultiFreeze = 1;
	UpdateMovementSpeed();
	characterData.UnfreezePlayer();
}

/// <summary>
/// Tar and cobweb share movementSpeedMultiExtra. The later one replaces the other, and
/// StopPlayerTarSlow also clears a cobweb slowdown.
/// </summary>
public virtual void StartPlayerTarSlow()
{
	puddleWalking = true;
	movementSpeedMultiExtra = tarPuddleSlowdown;
	UpdateMovementSpeed();
}

public virtual void StopPlayerTarSlow()
{
	puddleWalking = false;
	movementSpeedMultiExtra = 1;
	UpdateMovementSpeed();
}

public virtual void StartPlayerCobwebSlow()
{
	movementSpeedMultiExtra = cobwebSlowdown;
	
	UpdateMovementSpeed();
}

/// <summary>
/// Each speed is its base times the character multiplier, the tar/cobweb factor and the freeze
/// factor: base 6 with factors 1, 0.5 and 1 gives 3. Only walk, sideways and backwards go to the
/// motor; run and lock-on speeds are only stored in fields.
/// </summary>
public virtual void UpdateMovementSpeed()
{
	walkSpeed = baseWalkSpeed * characterData.GetMovementSpeedMulti() * movementSpeedMultiExtra * movementSpeedMultiFreeze;
	sidewaysSpeed = baseSidewaysSpeed * characterData.GetMovementSpeedMulti() * movementSpeedMultiExtra * movementSpeedMultiFreeze;
	backwardsSpeed = baseBackwardsSpeed * characterData.GetMovementSpeedMulti() * movementSpeedMultiExtra * movementSpeedMultiFreeze;
	runSpeed = baseRunSpeed * characterData.GetMovementSpeedMulti() * movementSpeedMultiExtra * movementSpeedMultiFreeze;
	
	lockOnWalkSpeed = baseLockOnWalkSpeed * characterData.GetMovementSpeedMulti() * movementSpeedMultiExtra * movementSpeedMultiFreeze;
	lockOnSidewaysSpeed = baseLockOnSidewaysSpeed * characterData.GetMovementSpeedMulti() * movementSpeedMultiExtra * movementSpeedMultiFreeze;
	lockOnBackwardsSpeed = baseLockOnBackwardsSpeed * characterData.GetMovementSpeedMulti() * movementSpeedMultiExtra * movementSpeedMultiFreeze;
	lockOnRunSpeed = baseLockOnRunSpeed * characterData.GetMovementSpeedMulti() * movementSpeedMultiExtra * movementSpeedMultiFreeze;
	
	characterMotor.movement.maxForwardSpeed = walkSpeed;
	characterMotor.movement.maxSidewaysSpeed = sidewaysSpeed;
	characterMotor.movement.maxBackwardsSpeed = backwardsSpeed;
}

/// <summary>
/// Every component is fetched before any Initiate call. activeCharacter is set to testCharacter
/// before characterData.Initiate runs, and itemFunctions before SetWeaponsBaseDamage.
/// </summary>
public virtual void Awake()
{
	//auto-initialization on startup
	itemFunctions = (ItemFunctions)GetComponent(typeof(ItemFunctions));
	armMove = (ArmMove)armStructure.GetComponent(typeof(ArmMove));
	enemyFunctions = (EnemyFunctions)GetComponent(typeof(EnemyFunctions));
	hintsFunctions = (Hints)hUD.GetComponent(typeof(Hints));
	messageText = (MessageText)GetComponent(typeof(MessageText));
	inventory = (Inventory)GetComponent(typeof(Inventory));
	comboGraphics = (ComboGraphics)combo.GetComponent(typeof(ComboGraphics));
	
	// The normal physics step is kept so slow motion can restore it.
	origFixedDeltaTime = Time.fixedDeltaTime;

	characterMotor = (CharacterMotor)player.GetComponent(typeof(CharacterMotor));
	worldFunctions = (WorldFunctions)GetComponent(typeof(WorldFunctions));
	
	mouselook1 = player.GetComponent("MouseLook"); //done with getcomponent since it takes a type name (string), and our script was named mouselook. Had to happen well before fpsplayer because of Start() order.
	mouselook2 = Camera.main.gameObject.GetComponent("MouseLook");
	
	mainMenuFunctions = (MainMenu)mainMenu.GetComponent(typeof(MainMenu));
	characterData = (CharacterData)GetComponent(typeof(CharacterData));
	crafting = (Crafting)GetComponent(typeof(Crafting));
	
	characterData.activeCharacter = testCharacter;
	
	waypointPathfinder = GetComponent("WaypointPathfinder");
	
	crafting.Initiate();
		
	inventory.Initiate();
	
	characterData.Initiate();
	
	keyboardInterface.Initiate();
	
	armMove.Initiate();
		
	mainMenuFunctions.Initiate();
	
	saveLoad.Initialize();
	
	cheever.Initialize();
	
	SetWeaponsBaseDamage();
	
	noAttack = false;
	
	noMove = false;
}

// What InitiateGame sets up besides the game itself: the main menu's scenery and cameras, the camp
// HUD and its texts, timers and flags of the story, the calorie meter.
public Transform[] allWaters;
public Transform[] spawnWaypoints;
public GameObject cave1, cave2, endingSecrets, successDisplay, successDisplay2, failureDisplay, mainCamBefore, HUD, chosenOne, squadMinion;
public GameObject campHUD, helpStatusHUD, glassesOfSecrets, bossHealth, textBox;
public GameObject mainMenuCamera, cave1Camera, cave2Camera, successDisplay2Camera;
public GameObject[] fire;
public GUIText signboardText, inputText, errorText;
public AudioSource stepSnd, stepSnd2;
public Material[] mat;
public AudioClip[] snd;
public int clickMeUINum;
public MovieTexture videoImg;
public Transform mainMenuWeapon;
public float mainMenuWeaponSpin = 1;
public int TorchesAgainstTorchesMask;
public bool testing1;
public float atFullMinimum = 1;
public float guiMessageTime = 5;
private int activeDataFile;
private float maxCalories;
private bool cheat1, cheat2, cheat3, debug1, keys, loaded, levelStarted, activeCameraControllers, moveOn;
private bool stillFighting, stillFightingBoss, stillFightingMiniboss, foughtFirstEnemy, foughtFirstEmu, shouldRestoreHUD;
private int storyPlot, previousWeapon;
private string guiMessage, guiMessage2;
private float weaponTimer, emuScanTimer, dashTimer, dungeonDepthFloat;
private float[] silly = new float[6];
private float[] calorieBurn = new float[5];

// the easiest difficulty is setting 0
public virtual bool CheckIfHarderThanMin(int difficultySetting)
{
	return difficultySetting > 0;
}

public virtual float GetMaxCalories()
{
	return maxCalories;
}

public virtual float GetMaxHealth(bool withBonuses)
{
	return withBonuses ? characterData.GetMaxHP() : characterData.activeCharacter.maxHP;
}

/// <summary>
/// Clears whatever message is current when the time runs out, including one set after this started.
/// </summary>
public virtual IEnumerator GUIMessageClear()
{
	yield return new WaitForSeconds(guiMessageTime);
	guiMessage = "";
}

public virtual void ShowHUD()
{
	HUD.SetActive(true);
}

public virtual void LoadMenuNow()
{
	mainMenu.SetActive(true);
	videoImg.Play();
}

public virtual void RotateMainMenuWeapon()
{
	mainMenuWeapon.Rotate(0, mainMenuWeaponSpin, 0);
}

/// <summary>
/// Coroutine that resets the main menu scene and story state. It saves first, then waits until
/// saving is done and data has loaded before touching the scene.
/// </summary>
public virtual IEnumerator InitiateGame()
{
	// Fullscreen is never used in the editor.
	Screen.SetResolution(1280, 720, Screen.fullScreen && !Application.isEditor);
	
	//hide all water planes
	for(int i = 0; i < allWaters.Length; i++)
	{
		allWaters[i].gameObject.GetComponent<MeshRenderer>().enabled = false;
		// The parent is left active; only the water object and its renderer are switched off.
		if(allWaters[i].gameObject.transform.parent.gameObject.activeInHierarchy == false)
			allWaters[i].gameObject.transform.parent.gameObject.SetActive(true);
		allWaters[i].gameObject.SetActive(false);
	}

	//initial load - just in case this runs before Start(), in which case activeCharacter from PopulateSaveData never gets called. 
	if(characterData.activeCharacter == null)
	{
		activeDataFile = 0; //start with data file 1 (activeDataFile 0) and populate character data from there
		characterData.activeCharacter = characterData.characters[activeDataFile]; //characters[0] = first character
	}
	
	int difficultySetting = activeUserOptions.difficultySetting;
	// eZMode is on exactly when the setting is 0 or lower. ChangeDifficulty receives 1 for
	// anything harder, otherwise 0.
	characterData.activeCharacter.eZMode = !CheckIfHarderThanMin(difficultySetting);
	characterData.ChangeDifficulty(new int[]{CheckIfHarderThanMin(difficultySetting) ? 1 : 0});
	saveLoad.InitializeSettings();
	
	// Must precede the hunger line below, which reads this value through GetMaxCalories.
	maxCalories = 100; //100 = a proportional equilibrium cap to toggle the calorie meter with, for the HUD graphic
	
	characterData.activeCharacter.currentHunger = GetMaxCalories() * atFullMinimum; //with this set, character will not be hungry as soon as they get past belly level 1, and they will only be white stage bar at full belly level. if atFullMinimum is 1, same as hungrystage vanilla system
	characterData.activeCharacter.currentHealth = GetMaxHealth(true);
	
	saveLoad.Save();
	
	// Both flags are waited on, so the scene changes below happen only after the save has finished
	// and data has loaded.
	while(saveLoad.isSaving || !saveLoad.HasLoaded())
	{
			yield return null;
	}

	cave1.SetActive(true);
	cave2.SetActive(false);
	endingSecrets.SetActive(false);

	cheat1 = false;
	
	debug1 = false;
	
	// storyPlot is set to 6 further down in every case, so this 0 only holds until then.
	storyPlot = 0;
	
	guiMessage = "Bumper Warp forward to intro level!";
	StartCoroutine_Auto(GUIMessageClear());
	keys = false;
	cheat2 = false;
	cheat3 = false;
	loaded = false;
	stillFighting = false;
	stillFightingBoss = false;
	stillFightingMiniboss = false;
	foughtFirstEnemy = false;
	foughtFirstEmu = false;
	shouldRestoreHUD = false;
	guiMessage2 = "Your group of best friends is the 'Golden Champions'.\nYou are named 'the chosen One' who saves the Kingdom\nwith your magical weapon.";
	
	previousWeapon = 0;
	weaponTimer = Time.time;
	emuScanTimer = Time.time;
	silly[0] = Time.time;
	silly[1] = Time.time;
	silly[2] = Time.time;
	silly[1] = Time.time;
	silly[2] = Time.time;
	silly[3] = Time.time;
	silly[4] = Time.time;
	silly[5] = Time.time;
	calorieBurn[0] = Time.time;
	calorieBurn[1] = Time.time;
	calorieBurn[2] = Time.time;
	calorieBurn[3] = Time.time;
	calorieBurn[4] = Time.time;
	dashTimer = Time.time;
	
	// Test setup turns on the HUD, keys and cheat, and changes xPYieldExponent. That also changes
	// every XP yield computed afterwards.
	if(testing1 == true)
	{
		ShowHUD();
		keys = true;
		cheat1 = true;
		storyPlot = 6;
		xPYieldExponent = 4.5f;
	}

	levelStarted = true;
	
	GetComponent<Renderer>().sharedMaterial = mat[16]; //weapon initial color
	
	spawnWaypoints[2].gameObject.SetActive(false); //inactivate unnecessary spawn waypoints
	spawnWaypoints[4].gameObject.SetActive(false);
	spawnWaypoints[6].gameObject.SetActive(false);
	spawnWaypoints[8].gameObject.SetActive(false);
	spawnWaypoints[10].gameObject.SetActive(false);
	spawnWaypoints[3].gameObject.SetActive(false);
	spawnWaypoints[5].gameObject.SetActive(false);
	spawnWaypoints[7].gameObject.SetActive(false);
	spawnWaypoints[9].gameObject.SetActive(false);
	
	if(testing1 == true)
	{
		cave1.SetActive(false);
		successDisplay.SetActive(false);
	}
	
	// GameObject.Find needs an active object named "FPSPlayer", or this throws.
	Physics.IgnoreLayerCollision(10, GameObject.Find("FPSPlayer").layer); ////ignore player collision for all projectiles with layer 10 (which is projectiles).
	Physics.IgnoreLayerCollision(17, GameObject.Find("FPSPlayer").layer);
	Physics.IgnoreLayerCollision(TorchesAgainstTorchesMask, 10); ////for vine torch spread collider, which uses this custom layer for its spread collider
	
	Time.timeScale = 1;
	
	stepSnd.enabled = true;
	stepSnd2.enabled = true;
	
	signboardText.gameObject.SetActive(false); //inactivate some texts
	inputText.gameObject.SetActive(false);
	errorText.gameObject.SetActive(false);
	campHUD.SetActive(false);
	helpStatusHUD.SetActive(false);
	glassesOfSecrets.SetActive(false);
	bossHealth.SetActive(false);
	combo.SetActive(false); //turns off combo, which can mess up editor debug
	textBox.SetActive(false);
	playerInBossKickZone = false;
	storyPlot = 6;
	fire[3].SetActive(false);
	fire[4].SetActive(false);
	fire[1].SetActive(false);
	fire[5].SetActive(false);
	fire[2].SetActive(false);
	fire[0].SetActive(false);
	
	failureDisplay.SetActive(false);
	successDisplay.SetActive(false);
	successDisplay2.SetActive(false);
	mainCamBefore.SetActive(false);
	HUD.SetActive(false);
	chosenOne.SetActive(false);
	squadMinion.SetActive(false);
	mainMenuText.SetActive(true);
	activeCameraControllers = true;
	Time.timeScale = 1;
	moveOn = false;
	
	dungeonDepthFloat = dungeonDepthMin;
	
	mainMenuCamera.SetActive(true);
	cave1Camera.SetActive(false);
	cave2Camera.SetActive(false);
	successDisplay2Camera.SetActive(false);
	
	GetComponent<AudioSource>().clip = snd[clickMeUINum]; //play quaint clickMeUINum noise
	GetComponent<AudioSource>().volume = 1;
	GetComponent<AudioSource>().Play();
	// 0.017 s is about 59 calls a second, so the weapon turns roughly 59 × mainMenuWeaponSpin
	// degrees per second.
	InvokeRepeating("RotateMainMenuWeapon", 0.017f, 0.017f); //spin the weapon on the main menu just a little bit
	
	cave1.SetActive(false);
	cave2.SetActive(true); //should make everything run from opening menu if it isn't already
	cave2.SetActive(false); //turn back off after significant objects are created
	
	UpdateMovementSpeed();
	
	LoadMenuNow();
	// The coroutine only ends once the menu video reports playing; the test branch below runs
	// after that.
	while(!videoImg.isPlaying)
	{
		yield return null;
	}
	
	if(testing1 == true)
	{
		mainMenuText.SetActive(false);
		stillFighting = false;
		storyPlot = 1;
		campHUD.SetActive(true);
		ShowHUD();
		characterData.activeCharacter.gold = 999999;
		cheat1 = true;
		combo.SetActive(true);
		keys = true;
	}
}

/// <summary>
/// Load-path counterpart of the start path. The main menu hides only once the story screen closes.
/// </summary>
public virtual void InitializeGameForLoading()
{
	hUD.SetActive(true);
	
	characterData.UpdateAllCooldownDisplays();
	characterData.StopPlayerWalkOnSpikes();
	
	StartCoroutine_Auto(SetMainMenuInactiveWhenReady());
	
	mainMenuText.SetActive(false);
	
	UpdateMovementSpeed();
}
}
