/*
 * Drives the in-game pause menu through mouse raycasts from the HUD camera: Resume, Load Last
 * Save, Options, Quit to Menu and Quit to Desktop. The three drastic actions open a yes/no prompt
 * and record which action in surePromptState, and YesSurePrompt carries it out. Options opens a
 * separate panel whose own component takes over input, and this script ignores clicks until that
 * panel is inactive again. Start hides the prompt and options panel, then caches the components
 * that later late-bound calls go through.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class PauseMenu : MonoBehaviour
{
	public GameObject buttonResume;
	public GameObject buttonLoadLastSave;
	
	public GameObject buttonOptions;
	
	public GameObject buttonQuitToMenu;
	public GameObject buttonQuitToDesktop;

	/// <summary>
	/// 0 means no pending prompt; 1 load last save, 2 quit to main menu, 3 quit to desktop, as
	/// passed to ShowSurePrompt from Update.
	/// </summary>
	private int surePromptState = 0;

	public GameObject pauseMenuText;
	
	public GameObject options;
	public GameObject optionsText;
	
	private Component optionsFunctions;
	
	public GameObject surePrompt;
	
	public GameObject buttonSurePromptYes;
	public GameObject buttonSurePromptNo;
	public GameObject surePromptTextYes;
	public GameObject surePromptTextNo;
	
	public Camera hUDCam;
	
	private Component keyboardInterface;
	
	public GameObject hUD;
	
	public GameObject globalFunctions;

	/// <summary>
	/// Set false when the prompt or options panel opens and true when either is hidden.
	/// </summary>
	public bool baseLevel = true;
	
	private Component saveLoad;
	
	private Component globalGameControls;
	
	private int layerMask = 524288;
	
	
	public virtual void Start()
	{
		// Hiding runs first and uses only inspector references, so it does not depend on the
		// lookups below.
		HideSurePrompt();
		HideOptions();
		
		keyboardInterface = (KeyboardInterface)hUD.GetComponent(typeof(KeyboardInterface));
		
		saveLoad = (SaveLoad)globalFunctions.GetComponent(typeof(SaveLoad));
		
		optionsFunctions = (Options)options.GetComponent(typeof(Options));
		
		globalGameControls = (GlobalGameControls)globalFunctions.GetComponent(typeof(GlobalGameControls));
	}
	
	public virtual void ShowSurePrompt(int state)
	{
		Camera.main.gameObject.audio.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "menuOpenWindow"));
		
		surePromptState = state;
		
		baseLevel = false;
		
		// Both button labels are switched on with the prompt; HideSurePrompt turns all three off
		// and resets the state to 0.
		surePromptTextYes.SetActive(true);
		surePromptTextNo.SetActive(true);
		surePrompt.SetActive(true);
	}

	public virtual void HideSurePrompt()
	{
		surePromptState = 0;
		
		baseLevel = true;
		
		surePromptTextYes.SetActive(false);
		surePromptTextNo.SetActive(false);
		surePrompt.SetActive(false);
	}
	
	public virtual void YesSurePrompt()
	{
		// State 0 or any other value does nothing, so a Yes click with no pending prompt is
		// ignored.
		switch (surePromptState)
		{
			case 1:
				// The save is loaded before the prompt closes and the pause menu is lowered.
				UnityRuntimeServices.Invoke(saveLoad, "LoadActiveSavegame", new object[0], typeof(MonoBehaviour));
				HideSurePrompt();
				UnityRuntimeServices.Invoke(keyboardInterface, "LowerPauseMenu", new object[]{false}, typeof(MonoBehaviour));
				break;
				
			case 2:
				HideSurePrompt();
				UnityRuntimeServices.Invoke(globalGameControls, "BackToMainMenu", new object[0], typeof(MonoBehaviour));
				break;
				
			case 3:
				// Application.Quit has no effect in the editor, where the prompt is then simply
				// hidden.
				Application.Quit();
				HideSurePrompt();
				break;
		}
	}
	
	public virtual void ShowOptions()
	{
		Camera.main.gameObject.audio.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "menuOpenWindow"));
		
		// Activating the panel first means the Options component has run Awake and cached its
		// references before SetSlidersToAUO is invoked on it.
		options.SetActive(true);

		baseLevel = false;
		
		optionsText.SetActive(true);
		
		UnityRuntimeServices.Invoke(optionsFunctions, "SetSlidersToAUO", new object[0], typeof(MonoBehaviour));
	}

	public virtual void HideOptions()
	{
		options.SetActive(false);
		
		baseLevel = true;

		optionsText.SetActive(false);
	}

	public virtual void Update()
	{
		Ray ray = hUDCam.ScreenPointToRay(Input.mousePosition);
		
		RaycastHit hit = new RaycastHit();
		
		// The Options component handles clicks while its panel is active, so this menu only reacts
		// while that panel is hidden.
		if (!options.activeInHierarchy)
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (Physics.Raycast(ray, out hit, 1000, layerMask))
				{
					// Each button is tested with its own if; Resume lowers the pause menu without
					// the click sound and sparks the other buttons play.
					if (hit.transform.gameObject == buttonResume)
						UnityRuntimeServices.Invoke(keyboardInterface, "LowerPauseMenu", new object[]{false}, typeof(MonoBehaviour));
					
					if (hit.transform.gameObject == buttonLoadLastSave)
					{
						ShowSurePrompt(1);
						Camera.main.gameObject.audio.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "menuButton"));
						UnityRuntimeServices.Invoke(globalGameControls, "DoClickSparks", new object[0], typeof(MonoBehaviour));
					}
					
					if (hit.transform.gameObject == buttonOptions)
					{
						ShowOptions();
						Camera.main.gameObject.audio.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "menuButton"));
						UnityRuntimeServices.Invoke(globalGameControls, "DoClickSparks", new object[0], typeof(MonoBehaviour));
					}
					
					if (hit.transform.gameObject == buttonQuitToMenu)
					{
						ShowSurePrompt(2);
						Camera.main.gameObject.audio.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "menuButton"));
						UnityRuntimeServices.Invoke(globalGameControls, "DoClickSparks", new object[0], typeof(MonoBehaviour));
					}
					
					if (hit.transform.gameObject == buttonQuitToDesktop)
					{
						ShowSurePrompt(3);
						Camera.main.gameObject.audio.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "menuButton"));
						UnityRuntimeServices.Invoke(globalGameControls, "DoClickSparks", new object[0], typeof(MonoBehaviour));
					}
					
					if (hit.transform.gameObject == buttonSurePromptYes)
					{
						YesSurePrompt();
						Camera.main.gameObject.audio.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "menuButton"));
						UnityRuntimeServices.Invoke(globalGameControls, "DoClickSparks", new object[0], typeof(MonoBehaviour));
					}
						
					if (hit.transform.gameObject == buttonSurePromptNo)
					{
						HideSurePrompt();
						Camera.main.gameObject.audio.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "menuButton"));
						UnityRuntimeServices.Invoke(globalGameControls, "DoClickSparks", new object[0], typeof(MonoBehaviour));
					}
				}
			}
			
			// Escape cancels an open prompt without playing a sound.
			if (Input.GetKeyDown(KeyCode.Escape) && surePrompt.activeInHierarchy)
				HideSurePrompt();
		}
	}

	public virtual void Main()
	{
	}
}
