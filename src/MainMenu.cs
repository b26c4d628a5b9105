/*
 * Shows one menu panel at a time over the base buttons. Each Show… method hides the base through
 * SetBaseActive(false), and each Hide… method restores it. Initiate must run first, because it
 * caches the components every other method uses and then calls BackToHere to reset all panels.
 * Story screens are driven by a coroutine that raises startLoadingNow, waits for the floor if
 * asked, and then closes on a key.
 */
using UnityEngine;
using System;
using System.Collections;

// The main menu: new game (the character creation), load game, options and quit, the sure prompt
// over the load game menu, and the story screens (a story text with its illustration) shown while
// a floor loads and when a game ends. Its buttons are clicked as the other menus' are: a ray from
// the mouse onto the button's collider.
[Serializable]
public class MainMenu : MonoBehaviour
{
	public GameObject globalFunctions;
	
	public GameObject buttonNewGame;
	public GameObject buttonLoadGame;
	public GameObject buttonOptions;
	public GameObject buttonQuit;
	
	public GameObject characterCreation;
	
	public GameObject loadGame;
	
	public GameObject options;
	public GameObject optionsText;
	
	public GameObject surePrompt;
	public GameObject buttonSurePromptYes;
	public GameObject buttonSurePromptNo;
	
	public GameObject storyScreen;
	public GUIText storyText;
	public Renderer storyIllustration;
	public Texture2D[] storyIllustrations;
	public GameObject storyContinueText;
	
	/// <summary>
	/// Update accepts base-button clicks only while this is true, so opening any panel disables
	/// those buttons.
	/// </summary>
	public bool baseLevel = true;
	
	[NonSerialized]
	public bool storyScreenActive;
	
	[NonSerialized]
	public bool restartingFromDeath;
	
	[NonSerialized]
	public bool startLoadingNow;
	
	private GlobalGameControls globalGameControls;
	
	private CharacterData characterData;
	
	private WorldFunctions worldFunctions;
	
	private CharacterCreation characterCreationFunctions;
	
	private LoadGameMenu loadGameMenu;
	
	private Options optionsFunctions;
	
	/// <summary>
	/// 0 means there is no pending question, and 2 means deleting the chosen savegame. This is the
	/// only state YesSurePrompt acts on.
	/// </summary>
	private int surePromptState;
	
	/// <summary>
	/// This is set only by ShowSimpleExitScreen. It tells CloseStoryScreen to bring the base
	/// buttons back.
	/// </summary>
	private bool backToBaseAfterStory;
	
	
	public virtual void Initiate()
	{
		globalGameControls = (GlobalGameControls)globalFunctions.GetComponent(typeof(GlobalGameControls));
		characterData = (CharacterData)globalFunctions.GetComponent(typeof(CharacterData));
		worldFunctions = (WorldFunctions)globalFunctions.GetComponent(typeof(WorldFunctions));
		characterCreationFunctions = (CharacterCreation)characterCreation.GetComponent(typeof(CharacterCreation));
		loadGameMenu = (LoadGameMenu)loadGame.GetComponent(typeof(LoadGameMenu));
		optionsFunctions = (Options)options.GetComponent(typeof(Options));
		
		// Reset before BackToHere so that no loading is signalled until a story screen asks for
		// it.
		startLoadingNow = false;
		BackToHere();
	}
	
	public virtual void SetBaseActive(bool state)
	{
		baseLevel = state;
		buttonNewGame.SetActive(state);
		buttonLoadGame.SetActive(state);
		buttonOptions.SetActive(state);
		buttonQuit.SetActive(state);
		globalGameControls.mainMenuText.SetActive(state);
	}
	
	public virtual void BackToHere()
	{
		surePrompt.SetActive(false);
		surePromptState = 0;
		characterCreation.SetActive(false);
		loadGame.SetActive(false);
		loadGameMenu.loadGameTextParent.SetActive(false);
		options.SetActive(false);
		optionsText.SetActive(false);
		storyScreen.SetActive(false);
		storyContinueText.SetActive(false);
		storyScreenActive = false;
		restartingFromDeath = false;
		backToBaseAfterStory = false;
		SetBaseActive(true);
	}
	
	public virtual void ShowCharacterCreation()
	{
		SetBaseActive(false);
		characterCreation.SetActive(true);
		characterCreationFunctions.Initialize();
	}
	
	public virtual void HideCharacterCreation()
	{
		// Stopping the scroll drag before the panel is deactivated means no drag carries over into
		// the next time it opens.
		characterCreationFunctions.StopScrollDrag();
		characterCreation.SetActive(false);
		SetBaseActive(true);
	}
	
	public virtual void ShowLoadGame()
	{
		SetBaseActive(false);
		loadGame.SetActive(true);
		loadGameMenu.loadGameTextParent.SetActive(true);
		// readHead is reset to 0 before UpdateList, so the list is rebuilt from its start each
		// time the menu opens.
		loadGameMenu.readHead = 0;
		loadGameMenu.UpdateList();
	}
	
	public virtual void HideLoadGame()
	{
		loadGameMenu.StopScrollDrag();
		loadGame.SetActive(false);
		loadGameMenu.loadGameTextParent.SetActive(false);
		SetBaseActive(true);
	}
	
	public virtual void ShowOptions()
	{
		Camera.main.gameObject.audio.PlayOneShot(globalGameControls.sounds.menuOpenWindow);
		SetBaseActive(false);
		options.SetActive(true);
		optionsText.SetActive(true);
		// The sliders are set from the current settings each time the window opens.
		optionsFunctions.SetSlidersToAUO();
	}
	
	public virtual void HideOptions()
	{
		options.SetActive(false);
		optionsText.SetActive(false);
		SetBaseActive(true);
	}
	
	// state 2: delete the savegame chosen in the load game menu
	public virtual void ShowSurePrompt(int state)
	{
		Camera.main.gameObject.audio.PlayOneShot(globalGameControls.sounds.menuOpenWindow);
		surePromptState = state;
		surePrompt.SetActive(true);
	}
	
	public virtual void HideSurePrompt()
	{
		surePrompt.SetActive(false);
		// State 2 hid text in the load game menu, so it is shown again here. The state is checked
		// before being cleared on the next line.
		if (surePromptState == 2)
			loadGameMenu.SetTextBehindSurePromptActive(true);
		surePromptState = 0;
	}
	
	public virtual void YesSurePrompt()
	{
		switch (surePromptState)
		{
			case 2:
				// The slot is deleted first, then the prompt is closed. State 2 is still set at
				// that point, so the load menu's text comes back.
				loadGameMenu.DeleteSelectedSlot();
				HideSurePrompt();
				break;
		}
	}
	
	// From the character creation: the new character goes to GlobalGameControls' start of the game.
	public virtual IEnumerator StartGame(NewCharData newCharData)
	{
		characterCreation.SetActive(false);
		// The menu coroutine waits until GlobalGameControls' own StartGame coroutine has finished.
		yield return globalGameControls.StartCoroutine(globalGameControls.StartGame(newCharData));
	}
	
	// From the load game menu, once the savegame is read: the story so far shows while the game loads.
	public virtual void StartGameFromLoadGameExtra(NewCharData newCharData)
	{
		loadGameMenu.StopScrollDrag();
		loadGame.SetActive(false);
		loadGameMenu.loadGameTextParent.SetActive(false);
		PlayerRace race = characterData.races[newCharData.raceIndex];
		// Story progress is clamped into the race's texts. For example, a progress of 7 with 5
		// texts shows text 4, and a negative progress shows text 0.
		int progress = Mathf.Clamp(newCharData.storyProgress, 0, race.storyTexts.Length - 1);
		ShowStoryScreen(race.storyTexts[progress], StoryIllustration(race, progress), true);
		// The loading coroutine runs on GlobalGameControls, so its life follows that object rather
		// than this menu's.
		globalGameControls.StartCoroutine(globalGameControls.StartGameFromLoadGame());
	}
	
	// While a floor loads: the active character's story at its story progress.
	public virtual void JustShowStoryScreen()
	{
		Character character = characterData.activeCharacter;
		PlayerRace race = characterData.races[character.raceIndex];
		// A veteran start uses the race's own veteran text and illustration in place of the
		// progress-based ones.
		if (GlobalGameControls.doingVeteranStart)
		{
			ShowStoryScreen(race.veteranStoryText, race.veteranStoryIllustration, true);
		}
		else
		{
			int progress = Mathf.Clamp(character.storyProgress, 0, race.storyTexts.Length - 1);
			ShowStoryScreen(race.storyTexts[progress], StoryIllustration(race, progress), true);
		}
	}
	
	public virtual void ShowEpilogueScreen()
	{
		Character character = characterData.activeCharacter;
		PlayerRace race = characterData.races[character.raceIndex];
		// completedEnding counts from 1. An ending of 1 picks epilogue 0, and an ending of 0 is
		// clamped to epilogue 0 as well.
		int ending = Mathf.Clamp(character.completedEnding - 1, 0, race.epilogueTexts.Length - 1);
		int progress = Mathf.Clamp(character.storyProgress, 0, race.storyTexts.Length - 1);
		ShowStoryScreen(race.epilogueTexts[ending], StoryIllustration(race, progress), false);
	}
	
	public virtual void ShowSimpleExitScreen()
	{
		PlayerRace race = characterData.races[characterData.activeCharacter.raceIndex];
		ShowStoryScreen(race.simpleExitText, race.simpleExitIllustration, false);
		// This is true only if the screen actually opened. When skipStoryScreen returned early,
		// the base buttons were never hidden, so there is nothing to restore.
		backToBaseAfterStory = storyScreenActive;
	}
	
	/// <summary>
	/// This is a two-step lookup: the race's entry at the clamped progress is an index into this
	/// menu's texture array. For example, a race list of {0, 0, 1} with progress 5 clamps to 2 and
	/// gives texture 1.
	/// </summary>
	public virtual Texture2D StoryIllustration(PlayerRace race, int progress)
	{
		return storyIllustrations[race.storyIllustrations[Mathf.Clamp(progress, 0, race.storyIllustrations.Length - 1)]];
	}
	
	public virtual void ShowStoryScreen(TextAsset text, Texture2D illustration, bool waitForFloor)
	{
		// Cleared on every call, so startLoadingNow rises only once this screen's coroutine allows
		// it, or at once when the screen is skipped.
		startLoadingNow = false;
		// When skipped, no coroutine runs, so the loading flag is raised and the death-restart
		// flag cleared here directly.
		if (globalGameControls.skipStoryScreen)
		{
			startLoadingNow = true;
			restartingFromDeath = false;
			return;
		}
		SetBaseActive(false);
		storyText.text = text.text;
		storyIllustration.material.mainTexture = illustration;
		storyContinueText.SetActive(false);
		storyScreen.SetActive(true);
		storyScreenActive = true;
		StartCoroutine(RunStoryScreen(waitForFloor));
	}
	
	// Shown for two frames, the loading may start; once the floor is loaded, any key goes on.
	public virtual IEnumerator RunStoryScreen(bool waitForFloor)
	{
		// The loading flag waits two end-of-frame points after the screen has been activated.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		startLoadingNow = true;
		// Epilogue and exit screens pass false and skip this wait. Load screens hold here until
		// worldFunctions reports the floor loaded.
		while (waitForFloor && !worldFunctions.floorLoaded)
		{
			yield return new WaitForEndOfFrame();
		}
		storyContinueText.SetActive(true);
		// The continue text is shown before this wait. Input.anyKeyDown also counts mouse buttons,
		// so a click closes the screen too.
		while (!Input.anyKeyDown)
		{
			yield return null;
		}
		CloseStoryScreen();
	}
	
	public virtual void CloseStoryScreen()
	{
		storyScreen.SetActive(false);
		storyContinueText.SetActive(false);
		storyScreenActive = false;
		restartingFromDeath = false;
		// The base buttons come back only after the simple exit screen. Other story screens lead
		// into play and leave the base hidden.
		if (backToBaseAfterStory)
		{
			backToBaseAfterStory = false;
			SetBaseActive(true);
		}
	}
	
	public virtual void ClickFX()
	{
		Camera.main.gameObject.audio.PlayOneShot(globalGameControls.sounds.menuButton);
		globalGameControls.DoClickSparks();
	}
	
	public virtual void Update()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		RaycastHit hit = new RaycastHit();
		
		// Clicks are found by raycasting up to 1000 units from the mouse. Whatever collider is hit
		// first is compared with the buttons.
		if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit, 1000))
		{
			GameObject hitObject = hit.transform.gameObject;
			
			// An open sure prompt takes every click. The base buttons are checked only when it is
			// closed, the base is shown and no story screen is up.
			if (surePrompt.activeInHierarchy)
			{
				if (hitObject == buttonSurePromptYes)
				{
					ClickFX();
					YesSurePrompt();
				}
				else if (hitObject == buttonSurePromptNo)
				{
					ClickFX();
					HideSurePrompt();
				}
			}
			else if (baseLevel && !storyScreenActive)
			{
				if (hitObject == buttonNewGame)
				{
					ClickFX();
					ShowCharacterCreation();
				}
				else if (hitObject == buttonLoadGame)
				{
					ClickFX();
					ShowLoadGame();
				}
				else if (hitObject == buttonOptions)
				{
					ClickFX();
					ShowOptions();
				}
				else if (hitObject == buttonQuit)
				{
					ClickFX();
					Application.Quit();
				}
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
