/*
 * Runs the game's late-stage and endgame logic: it loads user options from PlayerPrefs, unlocks
 * races, scripts the boss room (shadow beam, the King's speech, balcony collapse), plays the timed
 * ending cutscene, handles the prisoner chute lever, reads debug cheat keys each frame and loads
 * the item, enemy, skill and world arrays. Most of its work runs as coroutines started on this
 * component, so they stop if it is disabled or destroyed. Shared data and helpers such as
 * characterData, worldFunctions and messageText are called through dynamic, so their members are
 * only resolved at runtime.
 */
using UnityEngine;
using System.Collections;

public partial class GlobalGameControls : MonoBehaviour {
	
	public virtual	void	LoadUserOptions () {
		
		bool	result = false;
		
		// Only the "lookSensX" key decides whether the saved set is read. If it exists, every
		// other key is read as well, and PlayerPrefs returns 0 for any key that is missing.
		if (PlayerPrefs.HasKey("lookSensX")) {
			result = true;
		}
		
		if (result) {
			activeUserOptions = new UserOptions();
			activeUserOptions.lookSensX = PlayerPrefs.GetFloat("lookSensX");
			activeUserOptions.lookSensY = PlayerPrefs.GetFloat("lookSensY");
			activeUserOptions.fOV = PlayerPrefs.GetFloat("fOV");
			activeUserOptions.volMaster = PlayerPrefs.GetFloat("volMaster");
			activeUserOptions.volMusic = PlayerPrefs.GetFloat("volMusic");
			activeUserOptions.volFX = PlayerPrefs.GetFloat("volFX");
			activeUserOptions.speakerModeIndex = PlayerPrefs.GetInt("speakerModeIndex");
			activeUserOptions.showHints = PlayerPrefs.GetInt("showHints");
			// invertY and vSync are checked one by one, so a saved set without them gets 0 rather
			// than a value left over from an earlier object.
			if (PlayerPrefs.HasKey("invertY")) activeUserOptions.invertY = PlayerPrefs.GetInt	("invertY");
			else activeUserOptions.invertY = 0;
			if (PlayerPrefs.HasKey("vSync")) activeUserOptions.vSync = PlayerPrefs.GetInt	("vSync");
			else activeUserOptions.vSync = 0;
			ApplyActiveUserOptions(false);
		}
		else {
			// With no saved options, the defaults are used and applied with true instead of false.
			activeUserOptions = defaultUserOptions.Clone();
			ApplyActiveUserOptions(true);
		}
	}
	
	public virtual	void	UnlockRace (RaceIndex raceIndex) {
		
		// Nothing is unlocked while the active character is in eZMode.
		if (((dynamic)characterData).activeCharacter.eZMode) return;
		
		Cheeve	cheeveToUnlock = Cheeve.INVALID;
		switch (raceIndex) {
			case RaceIndex.Demon:
				cheeveToUnlock = Cheeve.ACH_UNLOCK_DEMON_1_23;
				break;
			
			case RaceIndex.Undead:
				cheeveToUnlock = Cheeve.ACH_UNLOCK_UNDEAD_1_21;
				break;
			
			case RaceIndex.Jellyman:
				cheeveToUnlock = Cheeve.ACH_UNLOCK_JELLYMAN_1_24;
				break;
			
			case RaceIndex.Sasquatch:
				cheeveToUnlock = Cheeve.ACH_UNLOCK_SASQUATCH_1_22;
				break;
		}
		// Only Demon, Undead, Jellyman and Sasquatch map to an achievement. Any other race leaves
		// INVALID and returns before the unlock and the notice.
		if (cheeveToUnlock == Cheeve.INVALID) return;
		cheever.UnlockRace((int)raceIndex);
		print("Race " + raceIndex + " unlocked.");
		((dynamic)messageText).SpawnNoticeText("YOU HAVE UNLOCKED A NEW CHARACTER: " + ((dynamic)characterData).races[(int)raceIndex].name.ToUpper(), 300);
	}
	/// <summary>
	/// Reports false for every race; the setter below stores nothing.
	/// </summary>
	public virtual	bool	GetRaceUnlockerPlaced (RaceIndex raceIndex) {
		
		return (false);
		
	}
	public virtual	void	SetRaceUnlockerPlaced (RaceIndex raceIndex, bool state) {
		
	}
	
	public virtual void	ActivateBossRoomShadowBeam (Transform startAnchor) {
		
		bossRoomShadowBeam.enabled = true;
		// ReparentShadowBeamAnchor and the fleeing or dying beam act on whichever anchor was last
		// set here.
		bossRoomShadowBeam.startAnchor = startAnchor;
	}
	public virtual	void	ReparentShadowBeamAnchor (Transform newParent) {
		
		bossRoomShadowBeam.startAnchor.parent = newParent;
	}
	public virtual	void	MakePrinceFlee () {
		
		princeBaseAnimat.SetTrigger	("Flee");
		// Terminate and Flee run as coroutines on this component, alongside the "Flee" animator
		// trigger.
		StartCoroutine(bossRoomShadowBeam.Terminate());
		StartCoroutine(theKingsSpeech.Flee());
	}
	public virtual	void	DoBossroomCollapseMaybe () {
		
		((dynamic)worldFunctions).bossroomCollapseStage = ((dynamic)worldFunctions).bossroomCollapseStage + 1;
		SetPlayerInBossKickZone (false);
		// The stage rises by one on every call, so the collapse only runs from the call that
		// brings it to 2 or more. For example, stage 1 goes to 2 and triggers it. The kill
		// achievement, the King's death speech and the faint happen only if bossIsDead is false,
		// but the balcony breaks either way.
		if (((dynamic)worldFunctions).bossroomCollapseStage >= 2) {
			if (!bossIsDead) {
				cheever.Unlock(Cheeve.ACH_KILLBINDRICK_1_26);
				StartCoroutine(bossRoomShadowBeam.Terminate());
				StartCoroutine(theKingsSpeech.Die());
			}
			StartCoroutine(bossroomBalconyBreak.Break());
			if (!bossIsDead) bossEGB.Faint();
		}
	}
	public virtual	void	DropSasquatchPaw	(Vector3 pos) {
						
		GameObject	sPaw = (GameObject)(Instantiate(sasquatchPawPrefab, pos, Quaternion.identity));
		sPaw.transform.parent = worldItemsParent;
		// Random.Range with ints excludes its maximum, so the sideways impulse on x and z is each
		// between -50 and 49, with a fixed upward 50.
		sPaw.rigidbody.AddForce(new Vector3(Random.Range(-50, 50), 50, Random.Range(-50, 50)), ForceMode.Impulse);
	}
	
	// an enemy's prop (its propGround), dropped where it stood, among the floor's temporary things
	public virtual IEnumerator SpawnProp (GameObject prop, Vector3 pos, Quaternion rot) {
		
		yield return new WaitForEndOfFrame();
		// The end-of-frame wait comes first, so the prop is checked afterwards in case it was
		// destroyed during that frame.
		if (!prop) yield break;
		GameObject spawnedProp = (GameObject)(Instantiate(prop, pos, rot));
		spawnedProp.transform.parent = temporaryStorage;
	}
	
	public 	virtual	void	StartBossroom () {
		
		int		realRaceIndex = ((dynamic)characterData).activeCharacter.raceIndex;
		int		realColorIndex = ((dynamic)characterData).activeCharacter.colorIndex;
		// A notActualRaceIndex of 0 or more replaces both the race and the color index used for
		// the opening speech and the prince's tint.
		if (((dynamic)characterData).activeCharacter.notActualRaceIndex >= 0) {
			realRaceIndex = ((dynamic)characterData).activeCharacter.notActualRaceIndex;
			realColorIndex = ((dynamic)characterData).activeCharacter.notActualColorIndex;
		}
		
		bossHPBarScript.SetBoss(1);
		StartCoroutine(theKingsSpeech.SayOpening(realRaceIndex));
		// The tint uses the actual raceIndex for its check, but the substitute color index for the
		// color, read from the active race's colors.
		if (((dynamic)characterData).activeCharacter.raceIndex == 0) {
			princeRenderer.material.SetColor("_Color", (Color)((dynamic)characterData).activeCharacter.race.colors[realColorIndex]);
			princeFallingRenderer.material.SetColor("_Color", (Color)((dynamic)characterData).activeCharacter.race.colors[realColorIndex]);
		}
	}
	
	public virtual	void	WakeUpBoss (bool interruptingSpeech) {
		
		bossEGB.WakeUpBoss(interruptingSpeech);
		if (interruptingSpeech) theKingsSpeech.InterruptOpening();
	}
	
	public 	virtual	void	ReparentKingsSpeechToFalling () 	{
		
		theKingsSpeech.ReparentToFalling();
	}
	public 	virtual	void	DoKingsSpeech (int speechIndex) {
		
		// Codes 1 to 10 pick a speech action. Any other code does nothing, as does a missing
		// speech component. Codes 9 and 10 run as coroutines.
		if (!theKingsSpeech) return;
		
		switch (speechIndex) {	// The great King Bindrick speaks:
			case 1:
				theKingsSpeech.SwitchState(1);
				break;
			
			case 2:
				theKingsSpeech.SwitchState(2);
				break;
			
			case 3:
				theKingsSpeech.MaybeRejoice();
				break;
			
			case 4:
				theKingsSpeech.MaybeCurse();
				break;
			
			case 5:
				theKingsSpeech.MaybeSayAngry();
				break;
			
			case 6:
				theKingsSpeech.MaybeSayCantPush();
				break;
			
			case 7:
				theKingsSpeech.MaybeSayLeaveBalconyAlone();
				break;
			
			case 8:
				theKingsSpeech.SayNowEnraged();
				break;
			
			case 9:
				StartCoroutine(theKingsSpeech.SayPlayerDeath());
				break;
			
			case 10:
				StartCoroutine(theKingsSpeech.SayAvaDisarmed());
				break;
		}
	}
	
	public 	virtual	void	BossDecreaseSpiderlingCount () {
		
		// The spiderling count only drops while the spider boss is active and its behaviour is
		// assigned.
		if (!spiderBossActive) return;
		if (spiderBossBehaviour) spiderBossBehaviour.DecreaseSpiderlingCount();
	}
	
	public virtual	void	FinishGame	() {
		
		// This flag is not reset here, so only the first call starts the finishing routine.
		if (finishingGameRightNow) return;
		finishingGameRightNow = true;
		
		StartCoroutine(new FinishGameGenerator(this).GetEnumerator());
		
	}
	// The ending's cutscene (FinishGameActual): its camera, Ava's places and the fades of picture and sound.
	public MouseLook mouseLookScript;
	public Transform playerTransform;
	[System.NonSerialized]
	public static Camera overrideCam;
	[System.NonSerialized]
	public static AvaController avaController;
	public AvaPosAndRot avaPosAndRot;
	public Transform avaCustomizeSpot;
	public float fadeInTime = 1;
	
	// fades to black, puts the override camera at camPos/camRot half way through, and back
	public virtual void FadeCameraMaybe (float delay, Vector3 camPos, Quaternion camRot, float time) {
		StartCoroutine(FadeCamera(delay, camPos, camRot, time));
	}
	public virtual IEnumerator FadeCamera (float delay, Vector3 camPos, Quaternion camRot, float time) {
		yield return new WaitForSeconds(delay);
		// The fade to black takes half of time, for example 2.5 s for time 5. The camera then
		// moves and is enabled, and the screen unblacks.
		yield return StartCoroutine(FadeToBlackCutoff(time * 0.5f));
		overrideCam.transform.position = camPos;
		overrideCam.transform.rotation = camRot;
		overrideCam.enabled = true;
		Unblack();
	}
	public static void PlayFinshGameFadeSound (bool loud) {
		// Each static helper looks up the scene's GlobalGameControls on every call. Loud plays at
		// volume 1, otherwise at 0.5.
		GlobalGameControls gGC = (GlobalGameControls)FindObjectOfType(typeof(GlobalGameControls));
		gGC.invulAudioSource.PlayOneShot(gGC.sounds.finishGameFade, loud ? 1 : 0.5f);
	}
	public static void PlayGameBeaten () {
		GlobalGameControls gGC = (GlobalGameControls)FindObjectOfType(typeof(GlobalGameControls));
		gGC.ChangeMusicTrack(gGC.sounds.musicGameBeaten);
	}
	public static void FadeFinishGame (float time) {
		GlobalGameControls gGC = (GlobalGameControls)FindObjectOfType(typeof(GlobalGameControls));
		gGC.StartCoroutine(gGC.FadeToBlackCutoff(time));
	}
	public virtual void AvaMoveToCustomizeActual () {
		avaPosAndRot.transform.position = avaCustomizeSpot.position;
		avaPosAndRot.transform.rotation = avaCustomizeSpot.rotation;
	}
	// brings the music's volume to volumeMulti of the set music volume over time
	public virtual void FadeMixerFromAudioController (float volumeMulti, float time) {
		// The target is relative to musicVol. For example, volumeMulti 0.2 with musicVol 0.8 fades
		// to 0.16.
		StartCoroutine(FadeMusic(volumeMulti * musicVol, time));
	}
	public virtual IEnumerator FadeMusic (float volume, float time) {
		float startVolume = musicAudioSource.volume;
		float t = 0;
		// If time is 0 or less, the loop is skipped and the volume jumps straight to the target.
		// Otherwise t grows after each frame and the final assignment lands exactly on it.
		while (t < time) {
			musicAudioSource.volume = Mathf.Lerp(startVolume, volume, t / time);
			yield return null;
			t += Time.deltaTime;
		}
		musicAudioSource.volume = volume;
	}
	
	/// <summary>
	/// The timeline runs in order: a 5 s camera cut with the player moved at the 2.5 s midpoint
	/// while the screen is black, then the walk and the prince's return, Ava placed at the
	/// customize spot, a 5 s pose wait, her boss-area entry with the victory music, then 3 s on, a
	/// 3 s fade with music at 0.2. After a further 3.5 s the "Game complete!" story flag appears.
	/// </summary>
	public virtual	IEnumerator	FinishGameActual	() {
		
		print("FinishGameActual");
		
		mouseLookScript.enabled = false;
		Screen.showCursor = false;
		float	waitForCamTime = 5.0f;
		
		Vector3	imBegOfMushCamPos = new Vector3(-6094.157f, 51.00023f, 32.95171f);
		Quaternion	imBegOfMushCamRot = new Quaternion(0.0f, -0.8241763f, 0.0f, 0.5663008f);
		FadeCameraMaybe	(0.0f, imBegOfMushCamPos, imBegOfMushCamRot, waitForCamTime);
		yield return new WaitForSeconds (waitForCamTime * 0.5f);
		playerTransform.position = new Vector3(-6114f,-20f,131f);
		playerTransform.eulerAngles = new Vector3(0f, 190f, 0f);
		yield return new WaitForSeconds (waitForCamTime * 0.5f);
		// FadeCamera enabled the override camera at the midpoint. Disabling it here returns the
		// view to the normal camera for the walk.
		GlobalGameControls.overrideCam.enabled = false;
		float	walkTime = 2.5f;
		float	timeToReturnAtEnd = 3.0f;
		StartCoroutine((IEnumerator)((dynamic)characterData).DoWalk(walkTime));
		yield return new WaitForSeconds(walkTime - timeToReturnAtEnd);
		SaveFun.ReturnPrinceEtc();
		// ReturnPrinceEtc runs timeToReturnAtEnd seconds before this wait ends, and the light
		// globe is switched off once it does.
		yield return new WaitForSeconds(timeToReturnAtEnd);
		((dynamic)worldFunctions).collapsedCastleThing.portableLightGlobe.SetActive(false);
		GlobalGameControls.PlayFinshGameFadeSound(false);
		
		AvaMoveToCustomizeActual();
		float	poseChangeTime = 5.0f;
		waitForCamTime = 3.0f;
		yield return new WaitForSeconds (poseChangeTime);
		StartCoroutine(avaPosAndRot.EnterBossArea());
		GlobalGameControls.PlayGameBeaten();
		yield return new WaitForSeconds (waitForCamTime);
		
		GlobalGameControls.FadeFinishGame(waitForCamTime);
		FadeMixerFromAudioController(0.2f, fadeInTime);
		
		StartCoroutine(GlobalGameControls.avaController.SayHello());
		
        yield return new WaitForSeconds (waitForCamTime + 0.5f);
        TutorialFlag flag = keyboardInterface.SpawnStoryFlag("Game complete!", SFString.TF_StartSecretMusic);
        // The flag can be triggered even when the player is outside its usual range.
        flag.canActivateFromOutsideRange = true;
        
	}
	
	public 	virtual	bool	UsePrisonerChuteLever () {
		
		// Returns false at once, before the coroutine has moved the player down the chute.
		StartCoroutine(UsePrisonerChuteLeverActual());	
		return (false);
	}
	public	virtual	IEnumerator	UsePrisonerChuteLeverActual () {
		
		BreakHint();
		inGameControls = false;
		keyboardInterface.DisableMouseLook();
		Screen.showCursor = false;
		float 		waitForAnimTime = 0.1f;
		
		// Controls and mouse look are already off, so the player can't act during the 0.1 s wait
		// before the chute.
		yield return new WaitForSeconds(waitForAnimTime);
		((dynamic)characterData).GoDownPrisonerChute();
		
	}
	
	public virtual void	Update () {
		
		// cheats
		if (enableCheats) {
			// The else-if chain handles at most one cheat key per frame, checked in the order F3,
			// F4, F5, F2, F10, F8, F12, F7, F9.
			if (Input.GetKeyDown(KeyCode.F3)) {
				if (!cheatItemsInStartChest) {
					cheatItemsInStartChest = true;
		    	    ((dynamic)messageText).SpawnNoticeText("EXTRA ITEMS IN START CHEST ENABLED.", 100);
				}
				else {
					cheatItemsInStartChest = false;
		    	    ((dynamic)messageText).SpawnNoticeText("EXTRA ITEMS IN START CHEST DISABLED.", 100);
				}
			}
			else if (Input.GetKeyDown(KeyCode.F4)) {
				if (!cheatFloorTypeFancyDungeon) {
					// Fancy and management floor types exclude each other. Choosing one clears the
					// other, and pressing the same key again clears both, back to the regular
					// dungeon.
					cheatFloorTypeFancyDungeon = true;
					cheatFloorTypeManagementDungeon = false;
		    	    ((dynamic)messageText).SpawnNoticeText("FLOOR TYPE SET TO FANCY DUNGEON.", 100);
				}
				else {
					cheatFloorTypeFancyDungeon = false;
					cheatFloorTypeManagementDungeon = false;
		    	    ((dynamic)messageText).SpawnNoticeText("FLOOR TYPE SET TO REGULAR DUNGEON.", 100);
				}
			}
			else if (Input.GetKeyDown(KeyCode.F5)) {
				if (!cheatFloorTypeManagementDungeon) {
					cheatFloorTypeManagementDungeon = true;
					cheatFloorTypeFancyDungeon = false;
		    	    ((dynamic)messageText).SpawnNoticeText("FLOOR TYPE SET TO MANAGEMENT DUNGEON.", 100);
				}
				else {
					cheatFloorTypeManagementDungeon = false;
					cheatFloorTypeFancyDungeon = false;
		    	    ((dynamic)messageText).SpawnNoticeText("FLOOR TYPE SET TO REGULAR DUNGEON.", 100);
				}
			}
			else if (Input.GetKeyDown(KeyCode.F2)) {
				if (!forceBossRoom) {
					forceBossRoom = true;
		    	    ((dynamic)messageText).SpawnNoticeText("FORCING BOSS ROOM.", 100);
				}
				else {
					forceBossRoom = false;
		    	    ((dynamic)messageText).SpawnNoticeText("NOT FORCING BOSS ROOM.", 100);
				}
			}
			else if (Input.GetKeyDown(KeyCode.F10)) {
				((dynamic)characterData).activeCharacter.money += 100;
		    	((dynamic)messageText).SpawnNoticeText("100 MONEY ADDED.", 100);
			}
			else if (Input.GetKeyDown(KeyCode.F8)) {
				invulCheat = !invulCheat;
				if (invulCheat) ((dynamic)messageText).SpawnNoticeText("GOD MODE ACTIVATED.", 100);
				else ((dynamic)messageText).SpawnNoticeText("GOD MODE DEACTIVATED.", 100);
			}
			else if (Input.GetKeyDown(KeyCode.F12)) {
				// Nothing here sets noMinFloorsMode back to false, so it stays on until a restart.
				noMinFloorsMode = true;
				SetMinFloorsZero ();
				((dynamic)messageText).SpawnNoticeText("NO MIN FLOORS MODE ACTIVATED. RESTART GAME TO DEACTIVATE", 100);
			}
			else if (Input.GetKeyDown(KeyCode.F7)) {
				((dynamic)itemFunctions).MakeTestStuff();
			}
			else if (Input.GetKeyDown(KeyCode.F9)) {
				keyboardInterface.ActivateCraftingSheet();
				keyboardInterface.ActivateInventory();
				keyboardInterface.DisableMouseLook();
			}
		}
	}

	public	virtual	void	Main () {		
	}
	
	IEnumerator	LoadArraysIEnumerator	() {

		// Each loader finishes before the next starts, with an end-of-frame wait between them.
		// World init, the skill button setup and the lookup tables run only after all four loads.
		// Nothing runs if the arrays are already loaded.
		if (!ArraysAreLoaded()) {
			yield return StartCoroutine(LoadItemArrays());
			yield return new WaitForEndOfFrame();
			yield return StartCoroutine(LoadNMEArrays());
			yield return new WaitForEndOfFrame();
			yield return StartCoroutine(LoadSkillArrays());
			yield return new WaitForEndOfFrame();
			yield return StartCoroutine(LoadWorldArrays());
			((dynamic)worldFunctions).Initialize();
			skillButtonHandler.SetDo();
			print("Arrays loaded.");
			
			FillPLDLLookupTable ();
			((dynamic)characterData).FillArmorMaxLookUpTable();
			((dynamic)characterData).FillAttributeMaxEstLookUpTable();
		}
	}
	
	public 	virtual	IEnumerator	PlayerFreezeSlow () {
		
		playerFrozen = true;
		// Each call waits its own playerFreezeTime and then calls StopPlayerFreezeSlow, whatever
		// other freezes started since.
		movementSpeedMultiFreeze = playerFreezeSlowdown;
		UpdateMovementSpeed();
		yield return new WaitForSeconds (playerFreezeTime);
		StopPlayerFreezeSlow();
	}
}
