/*
 * Drives the load-game menu. UpdateList scans the persistent data folder for savegames, gives each
 * a version state, and fills a five-slot window starting at readHead with head, name, level, floor
 * text and badges. Each frame Update raycasts the mouse at menu buttons: clicks go back, scroll
 * the window, start LoadSlot as a coroutine or open a delete prompt, while hovering shows a pop-up
 * scroll for the slot. fileNames and savegameStates are parallel lists indexed by readHead plus
 * the on-screen slot, so UpdateList must run before any slot is loaded, deleted or hovered.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoadGameMenu : MonoBehaviour {

	public GameObject loadGameTextParent;
	/// <summary>
	/// Indexed by savegame state 0, 1 or 2 as recorded in savegameStates.
	/// </summary>
	public Texture2D[] buttonTexByState;
	public Renderer[] buttonRenderersBySlot;
	/// <summary>
	/// Parallel to fileNames: 0 loads normally, 1 is compatible but needs a new floor, 2 is outside
	/// the compatible version range.
	/// </summary>
	private UnityScript.Lang.Array savegameStates;
	public GameObject buttonBack;
	public Camera hUDCam;
	public GlobalGameControls gGC;
	public MainMenu mainMenuFunctions;
	public SaveLoad saveLoad;
	public MessageText messageText;
	public CharacterData characterData;
	public GameObject buttonUp;
	public GameObject buttonDown;
	public GUIText[] charNameTexts;
	public GameObject[] charHeads;
	public GUIText[] levelTexts;
	public GUIText[] floorTexts;
	public GameObject[] slotTextParents;
	public GameObject[] slotParents;
	public GameObject[] buttonsLoad;
	public GameObject[] buttonsDelete;
	public Transform[] badgeBaseTransforms;
	public GameObject[] badgePrefabs;
	public GameObject badgePrefabPermadeath;
	public GameObject badgeEZ;
	/// <summary>
	/// Number of on-screen slots; every per-slot array below must hold at least this many entries.
	/// </summary>
	private int slotAmount = 5;
	private int slotsInUse;
	private UnityScript.Lang.Array fileNames;
	private float badgeDisplacement = 9f;
	/// <summary>
	/// Index in fileNames of the topmost visible slot.
	/// </summary>
	public int readHead;
	private bool blockClicking;
	/// <summary>
	/// On-screen slot index kept between ShowSurePromptDel and DeleteSelectedSlot.
	/// </summary>
	private int deleteThisSlot;
	public GameObject surePrompt;
	private Vector3 mousePos;
	/// <summary>
	/// Click raycasts use this mask; hover raycasts in Update use a different literal mask.
	/// </summary>
	private int layerMask = 524288;
	public PopUpScroll popUpScroll;
	/// <summary>
	/// True while a hover pop-up is open, so StartSpecialScrollDrag opens it once rather than every
	/// frame.
	/// </summary>
	private bool mouseEnterTrigger;
	/// <summary>
	/// Pop-up type shown, as an int, or -1 for none; previousSpecialPopUp keeps the value from the
	/// last non-click frame to detect a change.
	/// </summary>
	private int specialPopUp;
	private int previousSpecialPopUp = -1;

	public virtual void Start ()
	{

	}

	public virtual void OnEnable ()
	{
		this.blockClicking = false;
	}

	public virtual void UpdateList ()
	{
		// Both lists are rebuilt from disk on every call, so slot indices from an earlier call are
		// stale afterwards.
		if (this.fileNames != null)
			this.fileNames.Clear ();
		this.fileNames = new UnityScript.Lang.Array ();
		this.savegameStates = new UnityScript.Lang.Array ();
		System.IO.DirectoryInfo dorectoryInfo = new System.IO.DirectoryInfo (Application.persistentDataPath);
		int i = 0;
		System.IO.FileInfo[] files = dorectoryInfo.GetFiles ();
		string item = null;
		for (int i2 = 0; i2 < files.Length; i2++)
		{
			// A file whose extension matches but lacks a gameVersion tag is only logged and gets
			// no slot.
			if (files[i2].Extension.Contains (this.saveLoad.fileExtension))
			{
				item = files[i2].Name;
				if (ES2.Exists (item + "?tag=gameVersion"))
				{
					this.fileNames.Push (item);
					float ver = ES2.Load<float>(item + "?tag=gameVersion");
					// Example with lastCompatibleVersion 1.0, gameVersion 1.5,
					// needsNewFloorFromThisVersionDown 1.2: version 1.1 gives state 1, 1.3 or 1.5
					// gives 0, 0.9 or 1.6 gives 2.
					if (ver >= this.gGC.lastCompatibleVersion && ver < this.gGC.gameVersion)
					{
						if (ver <= this.gGC.needsNewFloorFromThisVersionDown)
							this.savegameStates.Push (1);
						else						
							this.savegameStates.Push (0);
					}
					else
					{
						if (ver == this.gGC.gameVersion)
							this.savegameStates.Push (0);
						else						
							this.savegameStates.Push (2);
					}
				}
				else
					print (item + " is not a valid Slasher's Keep savegame.");
			}
		}
		this.slotsInUse = this.fileNames.length;
		// Up shows only with more saves than slots and readHead above 0; down only while readHead
		// is below slotsInUse - slotAmount, e.g. 8 saves at readHead 3 hides it.
		this.buttonUp.SetActive (this.slotsInUse > this.slotAmount && this.readHead > 0);
		this.buttonDown.SetActive (this.slotsInUse > this.slotAmount && this.readHead < this.slotsInUse - this.slotAmount);
		// Every slot is hidden and its old badges destroyed first, so badges from the previous
		// page do not pile up.
		for (i = 0; i < this.slotAmount; i++)
		{
			this.slotTextParents[i].SetActive (false);
			this.slotParents[i].SetActive (false);
			foreach (Transform trans in this.badgeBaseTransforms[i])
			{
				Destroy (trans.gameObject);
			}
		}
		for (i = 0; i < Mathf.Clamp (this.slotAmount, 0, this.slotsInUse); i++)
		{
			this.slotTextParents[i].SetActive (true);
			this.slotParents[i].SetActive (true);
		}
		if (this.slotsInUse == 0)
		{
			this.messageText.SpawnNoticeText ("NO SAVEGAMES FOUND.", 100);
		}
		else
		{
			int floor = 0;
			int stepsDown = 0;
			int slot = 0;
			GameObject badge = null;
			int badgeCount = 0;
			int ezModeCheck = 0;
			int ezMode = 0;
			// slot = readHead + i must stay below slotsInUse; the clamping in Update keeps
			// readHead inside that range.
			for (i = 0; i < Mathf.Clamp (this.slotAmount, 0, this.slotsInUse); i++)
			{
				slot = this.readHead + i;
				// Head textures and tint come from the saved race index c.rI, head index c.hD and
				// colour index c.cI.
				this.charHeads[i].renderer.material.SetTexture ("_Diffuse", this.characterData.races[ES2.Load<int>(this.fileNames[slot] + "?tag=c.rI")].texHeads[ES2.Load<int>(this.fileNames[slot] + "?tag=c.hD")].tex);
				this.charHeads[i].renderer.material.SetTexture ("_ColorAlpha", this.characterData.races[ES2.Load<int>(this.fileNames[slot] + "?tag=c.rI")].texHeads[ES2.Load<int>(this.fileNames[slot] + "?tag=c.hD")].texColorAlpha);
				this.charHeads[i].renderer.material.SetColor ("_Color", this.characterData.races[ES2.Load<int>(this.fileNames[slot] + "?tag=c.rI")].colors[ES2.Load<int>(this.fileNames[slot] + "?tag=c.cI")]);
				charNameTexts[i].text = ES2.Load<string>(this.fileNames[slot] + "?tag=c.n");
				levelTexts[i].text = "Level " + ES2.Load<int>(this.fileNames[slot] + "?tag=c.l");
				// This value is both the number of c.vDB entries read for badges and the switch
				// for the floor text format.
				ezModeCheck = ES2.Load<int>(this.fileNames[slot] + "?tag=c.vL");
				// With w.pr.fH set the stored floor is shown plus one; at 3 or less the total from
				// w.pr.h is added, e.g. stored 4, total 10 gives "Floor #5 of 10"; 4 or 5 drop the
				// total and above 5 shows the bare number.
				if (ES2.Load<bool>(this.fileNames[slot] + "?tag=w.pr.fH"))
				{
					floor = ES2.Load<int>(this.fileNames[slot] + "?tag=c.f") + 1;
					if (ezModeCheck <= 3)
						floorTexts[i].text = "Floor #" + floor + " of " + ES2.Load<int>(this.fileNames[slot] + "?tag=w.pr.h");
					else
					{
						if (ezModeCheck <= 5)
							floorTexts[i].text = "Floor #" + floor;
						else
							floorTexts[i].text = floor + "";
					}
				}
				else
				{
					floor = ES2.Load<int>(this.fileNames[slot] + "?tag=c.f");
					if (ezModeCheck <= 5)
						floorTexts[i].text = "Floor #" + floor;
					else
						floorTexts[i].text = floor + "";
				}
				stepsDown = 0;
				if (ES2.Load<bool>(this.fileNames[slot] + "?tag=c.pD"))
				{
					badge = (GameObject) Instantiate (this.badgePrefabPermadeath, this.badgeBaseTransforms[i].position, this.badgeBaseTransforms[i].rotation);
					badge.transform.parent = this.badgeBaseTransforms[i];
				}
				if (ES2.Exists (this.fileNames[slot] + "?tag=c.eZ"))
				{
					if (ES2.Load<bool>(this.fileNames[slot] + "?tag=c.eZ"))
					{
						badge = (GameObject) Instantiate (this.badgeEZ, this.badgeBaseTransforms[i].position + new Vector3 (-24.82f, 9.2f, 0), this.badgeBaseTransforms[i].rotation);
						badge.transform.parent = this.badgeBaseTransforms[i];
					}
				}
				badgeCount = 0;
				// Each non-negative c.vDB entry adds a badge, its index clamped into badgePrefabs,
				// placed badgeDisplacement further left each time (-9, -18, ...); negative entries
				// are skipped without moving the position.
				for (int h = 0; h < ezModeCheck; h++)
				{
					ezMode = ES2.Load<int>(this.fileNames[slot] + "?tag=c.vDB[" + h + "]");
					if (ezMode >= 0)
					{
						badge = (GameObject) Instantiate (this.badgePrefabs[Mathf.Clamp (ezMode, 0, this.badgePrefabs.Length - 1)], this.badgeBaseTransforms[i].position + new Vector3 (-this.badgeDisplacement * (badgeCount + 1), 0, 0), this.badgeBaseTransforms[i].rotation);
						badge.transform.parent = this.badgeBaseTransforms[i];
						badgeCount++;
					}
				}
				// The slot's button texture reflects its version state.
				this.buttonRenderersBySlot[i].material.mainTexture = this.buttonTexByState[(int)this.savegameStates[slot]];
			}
		}
	}

	public virtual IEnumerator LoadSlot (int slotPrelim)
	{
		this.popUpScroll.DisableScrolls ();
		int slot = this.readHead + slotPrelim;
		// State 2 saves are refused with a notice and nothing else happens.
		if ((int)savegameStates[slot] == 2)
		{
			messageText.SpawnNoticeText ("INVALID SAVEGAME VERSION.", 100);
		}
		else
		{
			// Stays true on the veteran and not-found paths until OnEnable clears it.
			this.blockClicking = true;
			string fileName = (string)fileNames[slot];
			if (ES2.Exists (fileName + "?tag=gameVersion"))
			{
				// A positive c.cEd sends the save to veteran character creation instead of loading
				// it.
				if (ES2.Load<int>(fileName + "?tag=c.cEd") > 0)
				{
					print ("Veteran character selected");
					gGC.CloseLoadGameAndOpenCharCreationForVet (fileName);
				}
				else
				{
					float ver = ES2.Load<float>(fileName + "?tag=gameVersion");
					// Same test as state 1; the static flag tells other code the old save needs a
					// freshly built floor.
					if (ver < this.gGC.gameVersion && ver <= this.gGC.needsNewFloorFromThisVersionDown)
						GlobalGameControls.mustMakeNewFloorForOldSavegame = true;			
					this.StopScrollDrag ();
					this.loadGameTextParent.SetActive (false);
					this.gGC.hUD.SetActive (true);
					this.gGC.loadingScreen.SetActive (true);
					// Two end-of-frame waits give the HUD and loading screen frames to appear
					// before LoadFromFile runs.
					yield return new WaitForEndOfFrame();
					yield return new WaitForEndOfFrame();
					// Waiting on the nested coroutine keeps the loading screen up until the load
					// has finished and the game can start.
					yield return StartCoroutine (this.saveLoad.LoadFromFile (fileName));
					this.blockClicking = false;
					this.gGC.loadingScreen.SetActive (false);
					this.mainMenuFunctions.StartGameFromLoadGameExtra (this.saveLoad.GetActiveNewCharData ());
				}
			}
			else
				print (fileName + " not found or invalid.");
		}
	}

	public virtual void DeleteSelectedSlot ()
	{
		this.DeleteSlot (this.deleteThisSlot);
	}

	public virtual void DeleteSlot (int slot)
	{
		// Turns the on-screen index into a fileNames index, then resets to the top and rescans so
		// lists and buttons match the remaining files.
		int redSlot = this.readHead + slot;
		ES2.Delete ((string)fileNames[redSlot]);
		readHead = 0;
		this.UpdateList ();
	}

	public virtual void ShowSurePromptDel (int slotToDel)
	{
		this.popUpScroll.DisableScrolls ();
		// Slot texts behind the confirmation prompt are hidden; passing true to
		// SetTextBehindSurePromptActive shows them again.
		this.SetTextBehindSurePromptActive (false);
		this.deleteThisSlot = slotToDel;
		this.mainMenuFunctions.ShowSurePrompt (2);
	}

	public virtual void SetTextBehindSurePromptActive (bool state)
	{
		this.levelTexts[2].gameObject.SetActive (state);
		this.levelTexts[3].gameObject.SetActive (state);
		this.floorTexts[1].gameObject.SetActive (state);
		this.floorTexts[2].gameObject.SetActive (state);
		this.floorTexts[3].gameObject.SetActive (state);
		this.charNameTexts[2].gameObject.SetActive (state);
		this.charNameTexts[3].gameObject.SetActive (state);
	}

	public virtual int GetSlotByBtnObj (GameObject btnObj)
	{
		// Matches by shared parent, so any object under a load button's parent, such as its delete
		// button, maps to that slot; returns -1 if none match.
		for (int i = 0; i < this.buttonsLoad.Length; i++)
		{
			if (btnObj.transform.parent == this.buttonsLoad[i].transform.parent)
				return i;
		}
		print ("slot not found");
		return -1;
	}

	public virtual void Update ()
	{
		Ray ray = new Ray ();
		ray = this.hUDCam.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit = new RaycastHit ();
		// Clicks are ignored while the confirmation prompt is open or a load is running.
		if (Input.GetMouseButtonDown (0) && !this.surePrompt.activeInHierarchy && !this.blockClicking)
		{
			if (Physics.Raycast (ray, out hit, 1000, this.layerMask))
			{
				GameObject hitObj = hit.transform.gameObject;
				GameObject clickedObject = hitObj;
				if (clickedObject == this.buttonBack)
				{
					this.mainMenuFunctions.HideLoadGame ();
					Camera.main.gameObject.audio.PlayOneShot (this.gGC.sounds.menuButton);
					this.gGC.DoClickSparks ();
				}
				else
				{
					if (clickedObject == this.buttonUp)
					{
						// Keeps readHead within 0 to slotsInUse - slotAmount; the extra check sets
						// 0 when fewer saves than slots make that upper bound negative.
						this.readHead = Mathf.Clamp (this.readHead - 1, 0, this.slotsInUse - this.slotAmount);
						if (this.readHead < 0)
							this.readHead = 0;
						this.UpdateList ();
						Camera.main.gameObject.audio.PlayOneShot (this.gGC.sounds.menuButton);
						this.gGC.DoClickSparks ();
					}
					else
					{
						if (clickedObject == this.buttonDown)
						{
							this.readHead = Mathf.Clamp (this.readHead + 1, 0, this.slotsInUse - this.slotAmount);
							if (this.readHead < 0)
								this.readHead = 0;
							this.UpdateList ();
							Camera.main.gameObject.audio.PlayOneShot (this.gGC.sounds.menuButton);
							this.gGC.DoClickSparks ();
						}
					}
				}
				// The tag checks run apart from the back/up/down chain, so any hit carrying these
				// tags triggers them.
				if (hitObj.CompareTag ("btLoadSlot"))
				{
					Camera.main.gameObject.audio.PlayOneShot (this.gGC.sounds.menuButton);
					this.gGC.DoClickSparks ();
					StartCoroutine (LoadSlot (this.GetSlotByBtnObj (hitObj)));
				}
				else
				{
					if (hitObj.CompareTag ("btDelSlot"))
					{
						Camera.main.gameObject.audio.PlayOneShot (this.gGC.sounds.menuButton);
						this.gGC.DoClickSparks ();
						this.ShowSurePromptDel (this.GetSlotByBtnObj (hitObj));
					}
				}
			}
		}
		else
		{
			// Hovering a load button shows the pop-up for its state, a delete button shows the
			// delete pop-up, anything else closes it.
			if (!this.surePrompt.activeInHierarchy)
			{
				if (Physics.Raycast (ray, out hit, 1000, 1572864))
				{
					if (hit.transform.gameObject.CompareTag ("btLoadSlot"))
						StartSpecialScrollDrag (this.GetSlotByBtnObj (hit.transform.gameObject));
					else
					{
						if (hit.transform.gameObject.CompareTag ("btDelSlot"))
							StartSpecialScrollDrag (-1);
						else						
							this.StopScrollDrag ();
					}
				}
				else
					this.StopScrollDrag ();
			}
			previousSpecialPopUp = specialPopUp;
		}
	}

	public virtual void StartSpecialScrollDrag (int slotPrelim)
	{
		int slot = this.readHead + slotPrelim;
		PopUpType popUpType = new PopUpType();
		// A negative slotPrelim stands for a delete button; otherwise the slot's version state
		// picks the pop-up text.
		if (slotPrelim >= 0)
		{
			int savegameState = (int)this.savegameStates[slot];
			
			if (savegameState == 0)
				popUpType = PopUpType.loadSlotV;
			else if (savegameState == 1)
				popUpType = PopUpType.loadSlotMMN;
			else if (savegameState == 2)
				popUpType = PopUpType.loadSlotIV;
		}
		else
			popUpType = PopUpType.delSlot;
		if (!this.mouseEnterTrigger)
		{
			this.popUpScroll.EnableScrolls ();
			PopUpScroll.attachedToMouse = true;
			this.popUpScroll.SimpleText (popUpType);
			this.mouseEnterTrigger = true;
			this.specialPopUp = (int)popUpType;
		}
		// When the type differs from the last frame's, e.g. moving from a load button to a delete
		// button, the pop-up is reopened with the new text.
		if (this.previousSpecialPopUp != (int)popUpType && this.previousSpecialPopUp != -1)
		{
			this.popUpScroll.DisableScrolls ();
			this.popUpScroll.EnableScrolls ();
			this.popUpScroll.SimpleText (popUpType);
			this.specialPopUp = (int)popUpType;
		}
	}

	public virtual void StopScrollDrag ()
	{
		// Only acts when a pop-up is open, resetting specialPopUp to -1 so the next hover opens
		// fresh.
		if (this.mouseEnterTrigger)
		{
			PopUpScroll.attachedToMouse = false;
			this.popUpScroll.DisableScrolls ();
			this.mouseEnterTrigger = false;
			this.specialPopUp = -1;
		}
	}
}
