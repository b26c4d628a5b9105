/*
 * Moves the game between the main menu and play: it starts a new or veteran character, continues
 * from a save, and tears play down again on return to the menu. It also runs the loading screen,
 * screen fades, muting, slow motion, aim sensitivity and user options. The coroutines sequence
 * themselves by polling shared flags, chiefly worldFunctions.floorLoaded and
 * mainMenuFunctions.storyScreenActive, once per frame. The veteran path spans two calls:
 * StartVeteranCharCreation loads the old save and raises doingVeteranStart, and StartGame consumes
 * and clears that flag. User options flow from activeUserOptions into the sensitivity, volume and
 * camera settings, and from there into PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityScript.Lang;
using Boo.Lang.Runtime;

public partial class GlobalGameControls : MonoBehaviour
{
	/// <summary>
	/// Set by StartGame to the fixed dungeon height, or to 10000 when the height is not fixed.
	/// </summary>
	private int totalDepth;
	/// <summary>
	/// Reset to zero each time StartGame gets past its null check.
	/// </summary>
	private int numFloorsIn;
	public GameObject mainExit;
	
	/// <summary>
	/// Keeps the menu object active under the story screen and hides it only in the first frame
	/// after the story screen closes.
	/// </summary>
	public virtual IEnumerator SetMainMenuInactiveWhenReady( ) //   AS Coroutine
	{
		while(mainMenuFunctions.storyScreenActive)
		{
			yield return new WaitForEndOfFrame();
		}
		
		mainMenu.SetActive(false);
	}
	
	public virtual IEnumerator ShowHintWhenLoaded( int hintIndex ) //  AS Coroutine
	{	
		// Waits while the floor is still loading behind a visible loading screen outside game
		// controls, or while the story screen is up; the hint then shows one second after both
		// have cleared.
		while((!worldFunctions.floorLoaded && loadingScreen.activeInHierarchy && !inGameControls) || mainMenuFunctions.storyScreenActive)
		{
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(1);
		
		AddHint(hintIndex);
	}
	
	
	/// <summary>
	/// Builds the ID digit by digit; the int overload of Random.Range excludes its upper bound, so
	/// the first digit is 1 to 8 and never zero, and the rest are 0 to 8. For example, charIDDigits
	/// 4 can give "5302". More than nine digits can exceed int range and make int.Parse throw.
	/// </summary>
	public virtual int GenerateCharID( )
	{
		string IDString = UnityEngine.Random.Range(1,9).ToString();
		
		for(int i = 1; i < charIDDigits; i++){
			IDString = IDString + UnityEngine.Random.Range(0,9).ToString();
		}
		
		return int.Parse(IDString);
	}
	
	public virtual void CloseLoadGameAndOpenCharCreationForVet( string fileName )
	{
		popUpScroll.DisableScrolls();
		StartCoroutine(StartVeteranCharCreation(fileName));
	}
	
	/// <summary>
	/// Opens character creation for a veteran after its save has been loaded from fileName.
	/// </summary>
	public virtual IEnumerator StartVeteranCharCreation( string fileName ) //  AS Coroutine
	{
		mainMenuFunctions.HideLoadGame();
		
		Camera.main.gameObject.audio.PlayOneShot(sounds.menuButton);
		
		loadingScreen.SetActive(true);
		
		// Two frames pass so the loading screen is drawn before the load starts.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		yield return StartCoroutine(saveLoad.LoadFromFile(fileName));

			loadingScreen.SetActive(false);
			
			
			// StartGame reads this flag to run the veteran steps, and clears it there.
			doingVeteranStart = true;
			
			mainMenuFunctions.ShowCharacterCreation();
	}
	
	/// <summary>
	/// Copies the menu choices into testCharacter and takes the base attributes from the chosen
	/// race. It sets the world height parameters, then makes the active character a Clone of
	/// testCharacter and refreshes racial traits, graphics, charsheet and HUD points from it.
	/// </summary>
	public virtual void SetNewCharacterData( NewCharData newCharData )
	{
		testCharacter.iD = GenerateCharID();
		testCharacter.raceIndex = newCharData.raceIndex;
		testCharacter.race = (PlayerRace)( characterData . races [ newCharData.raceIndex ] );
		
		testCharacter.head = newCharData.headIndex;
		testCharacter.colorIndex = newCharData.colorIndex;
		testCharacter.name = newCharData.name;
		// Both arrive as ints; only 1 means true, and any other value means false.
		testCharacter.permadeath = newCharData.permadeath == 1;
		testCharacter.eZMode = newCharData.eZMode == 1;
		
		testCharacter.homeland = newCharData.homeland;
		testCharacter.nemesis = newCharData.nemesis;
		testCharacter.father = newCharData.father;
		testCharacter.mother = newCharData.mother;
		testCharacter.objective = newCharData.objective;
		
		testCharacter.skillsGainedByLevel = new UnityScript.Lang.Array();
		
		if(forceBossRoom){
			testCharacter.storyProgress = 9;
		}
		
		// The race stats are looked up by the names "startStr", "startDex" and "startInt" at run
		// time, so renaming those race members breaks here when the game runs, not when it
		// compiles.
		testCharacter.baseStr = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(characterData.races[testCharacter.raceIndex], "startStr"));
		testCharacter.baseDex = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(characterData.races[testCharacter.raceIndex], "startDex"));
		testCharacter.baseInt = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(characterData.races[testCharacter.raceIndex], "startInt"));
		
		// A positive depth fixes the dungeon height; zero or a negative value stores -1 for height
		// and bracket. For example, Start's debug data with depth 48 and bracket 3 gives
		// fixedHeight true and height 48.
		if(newCharData.dungeonDepth > 0){
			testWorldParameters.fixedHeight = true;
			testWorldParameters.height = newCharData.dungeonDepth;
			testWorldParameters.depthBracket = newCharData.depthBracket;
		}else{
			testWorldParameters.fixedHeight = false;
			testWorldParameters.depthBracket = -1;
			testWorldParameters.height = -1;
		}
		
		// Unlike Start, the active character is a Clone rather than testCharacter itself;
		// everything below works on activeCharacter.
		characterData.activeCharacter = testCharacter.Clone();
		
		vocalsAudioSource.clip = characterData.activeCharacter.race.sounds.sprintLoop;
		
		characterData.SetRandomRacial();
		characterData.ApplyCharacterGraphics();
		characterData.UpdateCharsheet();
		
		characterData.UpdateHUDPointsToSpend();
			
	}
	
	
	public virtual void DoClickSparks()
	{
		// The HUD camera turns the mouse position into a world point, and the depth is then
		// overwritten so every spark sits at the same z of -72.3.
		GameObject clickSparksEffect = (GameObject)Instantiate( clickSparksPrefab, hUDCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,0)), Quaternion.identity );
		Vector3 sparksPosition = clickSparksEffect.transform.position;
		sparksPosition.z = -72.3f;
		clickSparksEffect.transform.position = sparksPosition;
	}
	
	/// <summary>
	/// Shows the black screen and lowers the material's _Cutoff from 1 toward 0 over time seconds.
	/// With time 1, for example, t = 0.25 gives a cutoff of 0.75. When time is zero the loop is
	/// skipped, so no division by zero happens.
	/// </summary>
	public virtual IEnumerator FadeToBlackCutoff( float time ) //   AS Coroutine
	{
		blackScreen.SetActive(true);
		float t = 0;
		while(t < time){
			
			blackScreen.renderer.material.SetFloat("_Cutoff",1-(t/time));
			yield return new WaitForEndOfFrame();
			t+=Time.deltaTime;
		}
		
		// The loop stops before t lands exactly on time, so the end value is set here.
		blackScreen.renderer.material.SetFloat("_Cutoff",0f);
		
	}
	
	public virtual void Unblack( )
	{
		blackScreen.SetActive(false);
	}
	
	/// <summary>
	/// Waits until the main camera's audio has stopped, so a clip still sounding, such as the menu
	/// button, is not silenced mid-play. Muting stores the current volume; enabling restores
	/// whatever previousVolume holds.
	/// </summary>
	public virtual IEnumerator SetSoundEnabled( bool state ) //   AS Coroutine
	{
		
		while(Camera.main.audio.isPlaying){
			yield return new WaitForEndOfFrame();
		}
		
		if(state){
			AudioListener.volume = previousVolume;
		}else{
			previousVolume = AudioListener.volume;
			AudioListener.volume = 0;
		}
	}
	
	public virtual IEnumerator RestartFromDeath( ) //   AS Coroutine
	{
		
		// Reloads scene 0; the yield break exists only so this can run as a coroutine.
		Application.LoadLevel(0);
		
		yield break;
		
	}
	
	public virtual IEnumerator StartGame( NewCharData newCharData ) //   AS Coroutine
	{
		
		// 10000 stands in for depth whenever the height is not fixed.
		totalDepth = (testWorldParameters.fixedHeight ? testWorldParameters.height : 10000);
		
		// The flagged character is carried over only for a fixed-height run when the "userFormat"
		// pref is nonzero; otherwise "NGActiveFlaggedChar" is cleared to -1.
		if((Boo.Lang.Runtime.RuntimeServices.ToBool(testWorldParameters.fixedHeight) && Boo.Lang.Runtime.RuntimeServices.ToBool(PlayerPrefs.GetInt("userFormat"))))
		{
			PlayerPrefs.SetInt("NGActiveFlaggedChar", PlayerPrefs.GetInt("NGPlusActiveFlaggedChar"));
		}else{
			PlayerPrefs.SetInt("NGActiveFlaggedChar", -1);
		}


		PlayerPrefs.SetInt("activeFileSlot", -1);
		
		if (characterData.activeCharacter.eZMode)
		{
		    cheever.IncStat(StatVonSteam.STT_EZMODESTARTS, 1);
		}
		
		// Started before the null check, so the loading screen is still hidden later even when no
		// character data was passed.
		StartCoroutine(timedLoadingScreenRuntime());
		
		// A null newCharData stops after the prefs are written, without setting up a character.
		if((newCharData == null))
		{
			yield break;
		}
		
		numFloorsIn = 0;        
		
		mainMenu.SetActive(true);
		
		StartCoroutine(SetSoundEnabled(true));

		StartCoroutine(FadeToBlackCutoff(1));

		// The 2-second wait covers the 1-second fade before the character and world are set up.
		yield return new WaitForSeconds(2);
		
		SetNewCharacterData(newCharData);
		// Started only after SetNewCharacterData, so the load works on the freshly built active
		// character.
		if(doingVeteranStart){
			StartCoroutine(saveLoad.LoadActiveSavegame());	// the veteran goes on as himself; his inventory comes once the floor is there
		}
		yield return new WaitForSeconds(0.2f);
		
		ApplyActiveUserOptions(false);
        
		// The story screen, game init and floor load all run side by side; the loop below waits
		// only on the story screen.
		StartCoroutine(worldFunctions.SpawnStoryScreen());
		
		StartCoroutine(InitializeGameForStart());
		
		StartCoroutine(FloorLoad());
		
		vocalsAudioSource.Play();
		
		while(mainMenuFunctions.storyScreenActive)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Runs after the save load and the story screen, so the menu's permadeath and eZMode
		// choices overwrite any loaded values. Clearing the flag keeps a later ordinary start from
		// taking the veteran path.
		if(doingVeteranStart){
			saveLoad.DoInvShitForVetStart();
			characterData.activeCharacter.permadeath = newCharData.permadeath == 1;
			characterData.activeCharacter.eZMode = newCharData.eZMode == 1;
			doingVeteranStart = false;
			StartCoroutine(BeginPlayWhenLoaded());	// no longer a finished character once he plays: saved so
		}
		
		characterData.DoThingsForWhenLoadOrStartGame();
		
		handsCam.enabled = true;
		
		keyboardInterface.EnableMouseLook();
		
		// Unlocks every depth bracket recorded on the character as already beaten.
		for(int i = 0; i < characterData.activeCharacter.veteranDepthBrackets.length; i++){
			cheever.UnlockBeatenDepth((int) characterData.activeCharacter.veteranDepthBrackets[i]);
		}

		// A short 0.1-second fade closes the start.
		StartCoroutine(FadeToBlackCutoff(0.1f));
		
		yield break;
		
	}
	
	/// <summary>
	/// Does the same as StartGame for a save from the load menu, but without building a character
	/// or spawning a story screen.
	/// </summary>
	public virtual IEnumerator StartGameFromLoadGame( ) //   AS Coroutine
	{	
		StartCoroutine(saveLoad.LoadActiveSavegame());
		
		StartCoroutine(SetSoundEnabled(true));
		StartCoroutine(FadeToBlackCutoff(1));
		
		InitializeGameForLoading();
		
		StartCoroutine(FloorLoad());
		
		// An old savegame that needs a new floor is saved again once that floor has loaded;
		// otherwise the arm is reset and disabled.
		if(mustMakeNewFloorForOldSavegame){
			StartCoroutine(SaveWhenLoaded());
		}else{
			armMove.StopAllCoroutines();
			armMove.ResetStates();
			armMove.DisableArm();
		}

		while(mainMenuFunctions.storyScreenActive)
		{
			yield return new WaitForEndOfFrame();
		}
		
		characterData.StopPlayerWalkOnSpikes();
		StopPlayerTarSlow();
		
		characterData.DoThingsForWhenLoadOrStartGame();
		
		handsCam.enabled = true;
		
		keyboardInterface.EnableMouseLook();
		
		// Does the same bracket unlock as StartGame, through run-time property lookups.
		for(int i = 0; i < RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "veteranDepthBrackets"), "length")); i++){
			cheever.UnlockBeatenDepth(RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "veteranDepthBrackets", new object[]{ i })));
		}

		yield break;
	}
	

	public virtual void RecordTimeOnFloorOne( )
	{
		// Converts seconds to hours: 5400 seconds, for example, give 1.5.
		float floorTime = (Time.time - timeOnFloorStart)/60f/60f;
		
		cheever.IncStat(StatVonSteam.STT_1STTIMETOTALONFLOOR1, floorTime);
		cheever.IncStat(StatVonSteam.STT_1STTIMEBEATENFLOOR1, 1f);
	}
	
	public virtual void TakeTime( )
	{
		takenTime = Time.time;
	}
	
	public virtual void RecordCharPlayTime( )
	{
		// Counts from the last TakeTime call; calling this twice without TakeTime in between adds
		// the same stretch twice.
		float timePassed = Time.time - takenTime;
	    
	    RuntimeServices.SetProperty(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "playTime", RuntimeServices.InvokeBinaryOperator( "op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "playTime"), timePassed));
		
	}
	
	public virtual IEnumerator SaveWhenLoaded( ) //   AS Coroutine
	{
		while(!worldFunctions.floorLoaded)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Runs only after the floor exists, so the save includes the new floor.
		saveLoad.SaveToFile("activeSavegame");

	}
	
	public virtual bool GetGameLoaded( )
	{
		return Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(worldFunctions.floorLoaded);
	}
	
	/// <summary>
	/// Tears play down and returns to the menu, emptying the world, clearing the inventory and
	/// switching to menu music.
	/// </summary>
	public virtual void BackToMainMenu( )
	{
		
		playerBeingPushed = false;
		inGameControls = false;
		
		//play the menu button sound
		Camera.main.gameObject.audio.PlayOneShot(sounds.menuButton);
		
		//stop any player sfx
		characterData.StopPlayerWalkOnSpikes();
		StopPlayerTarSlow();
		
		//disable any arm styles
		armMove.StopAllCoroutines();
		armMove.DisableArm();
		
		keyboardInterface.DestroyPopUps();
		keyboardInterface.DisablePauseMenu();
		keyboardInterface.DisableMouseLook();
		
		tinyCharsheetText.SetActive(false);
		tinySkillbookText.SetActive(false);
		
		characterData.SetInvulEffectsActive(false);
		characterData.SetDesperateRageFXActive(false);
		
		characterData.HideDeathPrompt();
		// Undoes the camera detachment a death leaves behind.
		characterData.ReattachCamera();	// a death left it lying where the character fell
		characterData.UnpoisonPlayer();
		
		hUD.SetActive(false);
		mainMenu.SetActive(true);
		
		worldFunctions.RevertToEmpty();
		mainMenuFunctions.BackToHere();
		
		inventory.minimapMarker.SetActive(false);
		
		inventory.ClearInventory();
		inventory.ClearAllCurrentInventoryItems();
		
		inventory.StopEnchantmentMode();	// wouldn't want a soul reaver hanging around the main menu, would we?
		
		comboGraphics.SetInvisible();
				
		ChangeMusicTrack(sounds.musicMenu);
		
	}
	
	/// <summary>
	/// Does the same as BackToMainMenu but leaves out the button sound, the camera reattach,
	/// unpoisoning, RevertToEmpty, StopEnchantmentMode and the music change.
	/// </summary>
	public virtual void BackToMainMenuFromFinishGame( )
	{
		
		playerBeingPushed = false;
		inGameControls = false;
		
		//stop any player sfx
		characterData.StopPlayerWalkOnSpikes();
		StopPlayerTarSlow();
		
		//disable any arm styles
		armMove.StopAllCoroutines();
		armMove.DisableArm();
		
		keyboardInterface.DestroyPopUps();
		keyboardInterface.DisablePauseMenu();
		keyboardInterface.DisableMouseLook();
		
		tinyCharsheetText.SetActive(false);
		tinySkillbookText.SetActive(false);
		
		characterData.SetInvulEffectsActive(false);
		characterData.SetDesperateRageFXActive(false);
		
		characterData.HideDeathPrompt();
		
		hUD.SetActive(false);
		mainMenu.SetActive(true);
		
		mainMenuFunctions.BackToHere();
		
		inventory.minimapMarker.SetActive(false);
		
		inventory.ClearInventory();
		inventory.ClearAllCurrentInventoryItems();
		
		comboGraphics.SetInvisible();
		
	}
	
	
	public virtual IEnumerator SimpleExitScreen( ) //   AS Coroutine
	{
		// The exit is deactivated only after it has finished spawning, and it gets its tag one
		// frame later.
		while(worldFunctions.spawningMainExit)
		{
			yield return new WaitForEndOfFrame();
		}
		((MainExit)mainExit.GetComponent("MainExit")).activated = false;
		
		yield return new WaitForEndOfFrame();
		
		mainExit.tag = "main_exit";
	}
	
	public virtual void Start( )
	{

		if(noMinFloorsMode){
			SetMinFloorsZero();
		}
		
		MoveHUDElements();
		
		currentMusicTrack = sounds.musicMenu;
		
		// Music ignores AudioListener.volume, which ApplyActiveUserOptions sets from master and
		// FX, so music is scaled only by musicAudioSource.volume.
		musicAudioSource.ignoreListenerVolume = true;
		
		if(disableMusic){
			musicAudioSource.enabled = false;
		}
		
		LoadUserOptions();
		
		LoadArrays();
		
		if(generateRandomWorld){
			ClearDevObjects();
		}
		
		testCharacter.skillsGainedByLevel = new UnityScript.Lang.Array();
		
		// Debug path: a random race and head. Race index 5 draws from the women's name list and
		// every other race from the men's. The game then starts at once through the MainMenu
		// component with fixed data.
		if(skipMainMenu){
			testCharacter.raceIndex = UnityEngine.Random.Range(0,characterData.races.Length);
			testCharacter.head = UnityEngine.Random.Range(0,characterData.races[testCharacter.raceIndex].texHeads.Length);
			
			if(testCharacter.raceIndex == 5){
				testCharacter.name = itemArrays.WordsWomen[UnityEngine.Random.Range(0,itemArrays.WordsWomen.Length)];
			}else{
				testCharacter.name = itemArrays.WordsMen[UnityEngine.Random.Range(0,itemArrays.WordsMen.Length)];
			}
			
			characterData.activeCharacter = testCharacter;
			characterData.SetRandomRacial();
			characterData.UpdateCharsheet();
			characterData.UpdateHUDPointsToSpend();
			
			StartCoroutine(LetHUDWakeUp());

			
			NewCharData NCD = new NewCharData();
			NCD.name = "Ypassul";
			NCD.raceIndex = 0;
			NCD.headIndex = 1;
			NCD.colorIndex = 0;
			NCD.dungeonDepth = 48;
			NCD.depthBracket = 3;
			NCD.permadeath = 0;
			NCD.veteranIndex = 0;
			
			StartCoroutine(((MainMenu)mainMenu.GetComponent(typeof(MainMenu))).StartGame(NCD));
		}else{
			// The normal path uses testCharacter itself as the active character until
			// SetNewCharacterData replaces it with a clone.
			characterData.activeCharacter = testCharacter;
			handsCam.enabled = false;
			
			tinyCharsheetText.SetActive(false);
			tinySkillbookText.SetActive(false);
			
			StartCoroutine(LetHUDWakeUp());
		}
	}
	
	/// <summary>
	/// Keeps both HUD cameras off for two frames, then hides the HUD and turns them back on.
	/// </summary>
	public virtual IEnumerator LetHUDWakeUp( ) //   AS Coroutine
	{
		
		hUDCam.enabled = false;
		uberHUDCam.enabled = false;
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		hUD.SetActive(false);
		hUDCam.enabled = true;
		uberHUDCam.enabled = true;
		
	}

	public virtual IEnumerator DEVResetScreen( ) //   AS Coroutine
	{
		inGameControls = false;
		yield return new WaitForSeconds(3);
		Application.LoadLevel(0);
	}
	
	
	public virtual IEnumerator timedLoadingScreen( ) //   AS Coroutine
	{
		// Holds the loading screen until frame 4.
		while(Time.frameCount <= 3)
		{
			yield return new WaitForEndOfFrame();
		}
		loadingScreen.SetActive(false);
	}
	
	public virtual void LoadingScreenOn( )
	{
		StartCoroutine(timedLoadingScreenRuntime());
		
	}
	
	
	public virtual IEnumerator timedLoadingScreenRuntime( ) //   AS Coroutine
	{
		// Ends when the floor has loaded or when something else has already hidden the loading
		// screen.
		while(!worldFunctions.floorLoaded && loadingScreen.activeInHierarchy)
		{
			yield return new WaitForEndOfFrame();
		}
		loadingScreen.SetActive(false);
	}
	
	public virtual IEnumerator SpawnDeathRestartMessageTimed( ) //   AS Coroutine
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		// Four frames plus 2 seconds pass before the notice appears.
		yield return new WaitForSeconds(2);
		
		if((Boo.Lang.Runtime.RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "eZMode"))))
		{
			messageText.SpawnNoticeText("ALL ITEMS YOU WERE CARRYING HAVE BEEN CONFISCATED.", 600);
		}else{

			// The percentage lost is 100 minus the display multiplier times 100; a multiplier of
			// 0.75, for example, gives "YOU LOST 25%".
			messageText.SpawnNoticeText(("YOU LOST " + ((100 - RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseInt", new object[]{ Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", UnityRuntimeServices.GetProperty(characterData, "crntDRMultiForDisplay"), 100f) }, typeof(MonoBehaviour)))) + "% OF YOUR MONEY, ATTRIBUTE POINTS, LEVELS, AND ASSOCIATED SKILLS.")), 600);
			
			yield return new WaitForSeconds(1);
			messageText.SpawnNoticeText("ANY ITEMS YOU DIDN'T TOSS INTO AN ITEM CHUTE ARE GONE.", 600);
		}
		
	}
	
	public virtual void IncLoadingDots( )
	{
		// Each call lights one more dot; once every dot is lit, further calls do nothing.
		if(loadingDotsActive < loadingDots.Length){
			loadingDots[loadingDotsActive].SetActive(true);
			loadingDotsActive++;
		}
	}
	
	public virtual void ClearDevObjects( )
	{
		for(int i = 0; i < transformsToClearOut.Length; i++){
			// A foreach over a Transform visits its children, so each child is destroyed while the
			// listed transforms themselves stay.
			foreach(Transform t in transformsToClearOut[i]){
				GameObject.Destroy(t.gameObject);
			}
		}
	}
	
	public virtual IEnumerator SlowMo( float duration )
	{
		// The flag stops a second slow motion from stacking on a running one; the second call
		// simply returns.
		if(!slowMo){
			slowMo = true;
			origFixedDeltaTime = Time.fixedDeltaTime;
			
			
			Time.timeScale = slowMoMulti;
			Time.fixedDeltaTime *= slowMoMulti;
			
			// WaitForSeconds counts scaled time, so waiting duration times the multiplier lasts
			// about duration in real seconds: with 0.25 and 2, for example, 0.5 scaled seconds
			// take 2 real seconds.
			yield return new WaitForSeconds(duration * slowMoMulti);
			
			
			Time.timeScale = 1;
			Time.fixedDeltaTime = origFixedDeltaTime;
			slowMo = false;
		}
	}
	
	public virtual void HitSlowMo( )
	{
		// ApplyActiveUserOptions sets simpleAttacks to true, so after it runs this does nothing
		// unless something else clears that flag. If a SlowMo is running, the reset here ends it
		// early, and the new coroutine returns at once because of the flag.
		if(!simpleAttacks){
			Time.timeScale = 1;
			Time.fixedDeltaTime = origFixedDeltaTime;
			
			StartCoroutine(SlowMo(hitSlowMoDuration));
		}
	}
	
	public virtual void SetMouseSensToAim( )
	{
		previousSensX = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(mouselook1, "sensitivityX"));
		previousSensY = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(mouselook2, "sensitivityY"));
		
		// Scales sensitivity by the ratio of zoom FOV to current FOV; for example, 30 against 60
		// halves it. The values before scaling are kept for SetMouseSensToNormal.
		float sensMod = baseZoomFOV / Camera.main.fieldOfView;
		
		RuntimeServices.SetProperty(mouselook1, "sensitivityX", RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(mouselook1, "sensitivityX"), sensMod));
		RuntimeServices.SetProperty(mouselook2, "sensitivityY", RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(mouselook2, "sensitivityY"), sensMod));
		
	}
	
	public virtual void SetMouseSensToNormal( )
	{
		// -1000 marks no stored value; in that case the option-derived sensitivities are used.
		if(previousSensX == -1000 || previousSensY == -1000){	// TO AVOID THE NORMAL HAVING ZERO FOR AN ANCHOR
			RuntimeServices.SetProperty(mouselook1, "sensitivityX", mouseSensitivityX);
			RuntimeServices.SetProperty(mouselook2, "sensitivityY", mouseSensitivityY);
		}else{
			RuntimeServices.SetProperty(mouselook1, "sensitivityX", previousSensX);
			RuntimeServices.SetProperty(mouselook2, "sensitivityY", previousSensY);
		}
	}
	
	public virtual void ApplyActiveUserOptions( bool saveToPrefs )
	{
		// invertY 1 flips the sign of the vertical sensitivity.
		int mod = 1;
		if(activeUserOptions.invertY == 1){
			mod = -1;
		}
		
		if(activeUserOptions.vSync == 1){
			QualitySettings.vSyncCount = 1;
		}else{
			QualitySettings.vSyncCount = 0;
		}
		
		mouseSensitivityX = (activeUserOptions.lookSensX / 100) * mouseSensXDefault;
		mouseSensitivityY = mod * (activeUserOptions.lookSensY / 100) * mouseSensYDefault;
		
		// Seeding the previous values here makes SetMouseSensToNormal apply the new option values.
		previousSensX = mouseSensitivityX;
		previousSensY = mouseSensitivityY;
		
		SetMouseSensToNormal();
		
		Camera.main.fieldOfView = activeUserOptions.fOV;
		handsCam.fieldOfView = activeUserOptions.fOV;
		skyboxCam.fieldOfView = activeUserOptions.fOV;
		
		// Both are forced on whatever the options hold.
		simpleAttacks = true;
		simpleParrying = true;
		
		showHints = activeUserOptions.showHints == 1;
		
		fXVol = activeUserOptions.volFX/100;
		// The listener volume is the master fraction times the FX fraction, and music gets the
		// music fraction times the master fraction.
		AudioListener.volume = (activeUserOptions.volMaster/100) * fXVol;
		

		musicVol = (activeUserOptions.volMusic/100) * (activeUserOptions.volMaster/100);
		// At zero music volume the track is stopped rather than played silently.
		if(musicVol > 0){
			musicAudioSource.Pause();
			musicAudioSource.clip = currentMusicTrack;
			musicAudioSource.volume = musicVol;
			musicAudioSource.Play();
		}else{
			musicAudioSource.Stop();
		}
		
		if(saveToPrefs){
			SaveActiveUserOptions();
		}
		
	}
	
	public virtual void ChangeMusicTrack( AudioClip newTrack )
	{
		// The track is stored even while muted, so ApplyActiveUserOptions plays it once music
		// volume rises above zero.
		currentMusicTrack = newTrack;
		
		if(musicVol > 0){
			musicAudioSource.Stop();
			musicAudioSource.clip = newTrack;
			musicAudioSource.volume = musicVol;
			musicAudioSource.loop = true;
			musicAudioSource.Play();
		}else{
			musicAudioSource.Stop();
		}
	}
	
	public virtual void RevertToDefaultUserOptions( )
	{
		
		// The defaults are applied and also written to PlayerPrefs.
		activeUserOptions = defaultUserOptions.Clone();
		
		ApplyActiveUserOptions(true);
	}

	
	public virtual void SaveActiveUserOptions( )
	{
		// Each option goes under its own key.
		PlayerPrefs.SetFloat("lookSensX", activeUserOptions.lookSensX);
		PlayerPrefs.SetFloat("lookSensY", activeUserOptions.lookSensY);
		PlayerPrefs.SetFloat("fOV", activeUserOptions.fOV);
		PlayerPrefs.SetFloat("volMaster", activeUserOptions.volMaster);
		PlayerPrefs.SetFloat("volMusic", activeUserOptions.volMusic);
		PlayerPrefs.SetFloat("volFX", activeUserOptions.volFX);
		PlayerPrefs.SetInt("speakerModeIndex", activeUserOptions.speakerModeIndex);
		
		PlayerPrefs.SetInt("showHints", activeUserOptions.showHints);
		PlayerPrefs.SetInt("invertY", activeUserOptions.invertY);
		PlayerPrefs.SetInt("vSync", activeUserOptions.vSync);
		
		// Writes the prefs to disk right away instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}
}
