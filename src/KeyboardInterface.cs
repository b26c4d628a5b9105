using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The player's keyboard and mouse in play, on the HUD object (beside Hints):
// - Escape raises the pause menu (in play, or over the death prompt), or lowers it, or closes the inventory;
// - Inventory opens and closes the inventory (closing it closes the crafting sheet too); while it is open the hotkey
//   numbers are popped up, the mouse is free and the view stands still;
// - Hotkey 1 .. Hotkey 10 use the items on those hotkeys;
// - Run (held while moving) sprints at the run speeds and, after a while, starts the heavy breathing;
// - Lock On locks the view on the enemy under the crosshair (the lock-on arrow hovers over it), or lets go.
// - Sack Smack swings the bag in the left hand (its cooldown allowing): the enemies its collider meets take the
//   smack (SackSmackColliderScript), the props before the player are pushed.
// It also holds the HUD's pop-up notes (rewards, level up, quests) and the story flags it spawns.
[System.Serializable]
public class KeyboardInterface : MonoBehaviour {
	public GameObject globalFunctions;
	public GameObject player;
	public GameObject pauseMenu;
	public GameObject popUpPrefab;
	public Transform popUpsParent;
	public float popUpLifetime = 5;
	public GameObject storyFlagPrefab;
	public float storyFlagDistance = 100;
	public GameObject lockOnArrow;
	public float lockOnArrowHeight = 60;
	public float lockOnRange = 1000;
	public int lockOnLayerMask = 65536;
	public float hotkeyNumbersPopHeight = 0.1f;
	public float heavyBreathingAfter = 3;
	public float heavyBreathingFor = 4;
	public float placeOverGroundRayHeight = 500;
	public float playerHeightOverGround = 50;
	public float jiggleTime = 0.3f;
	public float jiggleAmount = 0.02f;
	public SackSmackColliderScript sackSmackCollider;
	public float sackSmackTime = 0.4f;
	
	[System.NonSerialized]
	public static bool doingSackSmack;
	
	public Transform lockOnTarget;
	public bool pauseMenuRaised;
	public bool inventoryActive;
	
	private GlobalGameControls globalGameControls;
	private CharacterData characterData;
	private Inventory inventory;
	private SkillArrays skillArrays;
	private List<GameObject> popUps = new List<GameObject>();
	private bool hotkeyNumbersUp;
	private bool sprinting;
	private float sprintTime;
	private float breathingLeft;
	
	public virtual void Initiate () {
		globalGameControls = (GlobalGameControls)globalFunctions.GetComponent(typeof(GlobalGameControls));
		characterData = (CharacterData)globalFunctions.GetComponent(typeof(CharacterData));
		inventory = (Inventory)globalFunctions.GetComponent(typeof(Inventory));
		pauseMenu.SetActive(false);
		lockOnArrow.SetActive(false);
	}
	
	public virtual void SetSkillArrays (SkillArrays sA) {
		skillArrays = sA;
	}
	
	public virtual void Update () {
		// Escape is checked first and returns, so no other key acts that frame; it lowers the menu
		// before it closes the inventory.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (pauseMenuRaised) {
				// Outside in-game controls, as over the death prompt, mouse look stays off when
				// the menu goes down.
				LowerPauseMenu(!GlobalGameControls.inGameControls);
			}
			else if (inventoryActive) {
				DeactivateBoth();
				EnableMouseLook();
			}
			else if (GlobalGameControls.inGameControls || characterData.deathPrompt.activeSelf) {
				RaisePauseMenu();
			}
			return;
		}
		// Everything below needs in-game controls and no pause menu.
		if (!GlobalGameControls.inGameControls || pauseMenuRaised) return;
		
		if (Input.GetButtonDown("Inventory")) {
			if (inventoryActive) {
				DeactivateBoth();
				EnableMouseLook();
			}
			else {
				ActivateInventory();
				DisableMouseLook();
			}
		}
		// Needs buttons "Hotkey 1" to "Hotkey 10" in the input settings; GetButtonDown throws for
		// a name that is not there.
		for (int hotkey = 1; hotkey <= 10; hotkey++) {
			if (Input.GetButtonDown("Hotkey " + hotkey)) {
				inventory.UseHotkey(hotkey);
			}
		}
		if (Input.GetButtonDown("Lock On")) {
			// A destroyed target tests false, so the next press tries a new lock.
			if (lockOnTarget) LockOff();
			else TryLockOn();
		}
		if (Input.GetButtonDown("Sack Smack") && CanUseLeftHand() && characterData.CanSackSmack()) {
			StartCoroutine(SackSmack());
		}
		UpdateMovement();
		UpdateLockOn();
	}
	
	// speeds by sprinting and lock-on, and the heavy breathing that long sprints bring
	public virtual void UpdateMovement () {
		// A squared speed above 0.1 is a speed above about 0.32.
		bool moving = globalGameControls.characterMotor.movement.velocity.sqrMagnitude > 0.1f;
		sprinting = Input.GetButton("Run") && moving && !GlobalGameControls.playerBeingPushed;
		CharacterMotorMovement movement = globalGameControls.characterMotor.movement;
		if (lockOnTarget) {
			movement.maxForwardSpeed = sprinting ? globalGameControls.lockOnRunSpeed : globalGameControls.lockOnWalkSpeed;
			movement.maxSidewaysSpeed = globalGameControls.lockOnSidewaysSpeed;
			movement.maxBackwardsSpeed = globalGameControls.lockOnBackwardsSpeed;
		}
		else {
			movement.maxForwardSpeed = sprinting ? globalGameControls.runSpeed : globalGameControls.walkSpeed;
			movement.maxSidewaysSpeed = globalGameControls.sidewaysSpeed;
			movement.maxBackwardsSpeed = globalGameControls.backwardsSpeed;
		}
		if (sprinting) {
			sprintTime += Time.deltaTime;
			// The loop starts once per spell of breathing, since breathingLeft stays above zero
			// while the sprint lasts. With heavyBreathingAfter 3 and heavyBreathingFor 4 it starts
			// 3 s into a sprint and ends 4 s after it stops.
			if (sprintTime >= heavyBreathingAfter && breathingLeft <= 0) {
				globalGameControls.vocalsAudioSource.loop = true;
				globalGameControls.vocalsAudioSource.Play();
			}
			if (sprintTime >= heavyBreathingAfter) breathingLeft = heavyBreathingFor;
		}
		else {
			// Any frame without sprinting restarts the count toward heavy breathing.
			sprintTime = 0;
			if (breathingLeft > 0) {
				breathingLeft -= Time.deltaTime;
				if (breathingLeft <= 0) ResetHeavyBreathing();
			}
		}
	}
	
	public virtual void ResetHeavyBreathing () {
		sprintTime = 0;
		breathingLeft = 0;
		// Only a looping clip is stopped, so a one-shot on the vocals source plays on.
		if (globalGameControls.vocalsAudioSource.loop) {
			globalGameControls.vocalsAudioSource.loop = false;
			globalGameControls.vocalsAudioSource.Stop();
		}
	}
	
	// ---- mouse look
	
	public virtual void EnableMouseLook () {
		((Behaviour)GlobalGameControls.mouselook1).enabled = true;
		((Behaviour)GlobalGameControls.mouselook2).enabled = true;
		Screen.lockCursor = true;
		Screen.showCursor = false;
	}
	
	public virtual void DisableMouseLook () {
		((Behaviour)GlobalGameControls.mouselook1).enabled = false;
		((Behaviour)GlobalGameControls.mouselook2).enabled = false;
		Screen.lockCursor = false;
		Screen.showCursor = true;
	}
	
	// ---- lock-on
	
	public virtual void TryLockOn () {
		RaycastHit hit;
		// The screen centre is where the crosshair sits.
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		// 65536 is 1 << 16; a hit on a child collider counts, as the enemy component is searched
		// in the parents.
		if (Physics.Raycast(ray, out hit, lockOnRange, lockOnLayerMask) && hit.transform.GetComponentInParent(typeof(EnemyGeneralBehaviour))) {
			lockOnTarget = hit.transform;
			lockOnArrow.SetActive(true);
		}
	}
	
	public virtual void UpdateLockOn () {
		if (!lockOnTarget) return;
		lockOnArrow.transform.position = lockOnTarget.position + Vector3.up * lockOnArrowHeight;
		Vector3 toTarget = lockOnTarget.position - player.transform.position;
		// Yaw only, so the player stays upright.
		toTarget.y = 0;
		// LookRotation needs a non-zero direction, so a target straight above or below leaves the
		// rotation as it is.
		if (toTarget.sqrMagnitude > 0) player.transform.rotation = Quaternion.LookRotation(toTarget);
	}
	
	public virtual void LockOff () {
		lockOnTarget = null;
		lockOnArrow.SetActive(false);
	}
	
	// ---- pause menu
	
	public virtual void RaisePauseMenu () {
		pauseMenu.SetActive(true);
		pauseMenuRaised = true;
		GlobalGameControls.gamePaused = true;
		// With timeScale 0, WaitForSeconds and Time.deltaTime stop, so pop-ups, the smack and
		// jiggles wait out the pause.
		Time.timeScale = 0;
		DisableMouseLook();
	}
	
	public virtual void LowerPauseMenu (bool keepMouseLookOff) {
		DisablePauseMenu();
		// Mouse look returns only in play and with the inventory shut.
		if (!keepMouseLookOff && !inventoryActive) EnableMouseLook();
	}
	
	public virtual void DisablePauseMenu () {
		pauseMenu.SetActive(false);
		pauseMenuRaised = false;
		GlobalGameControls.gamePaused = false;
		Time.timeScale = 1;
	}
	
	// ---- inventory, crafting sheet, hotkeys
	
	public virtual void ActivateInventory () {
		inventory.inventoryGameObject.SetActive(true);
		inventoryActive = true;
		PopUpHotkeyNumbers();
		characterData.UpdateCharsheet();
		characterData.SetLvlUpPanelActive(characterData.activeCharacter.attributePoints > 0);	// the character sheet opens with its level-up panel while there are points
	}
	
	public virtual void ActivateCraftingSheet () {
		inventory.craftingSheet.SetActive(true);
	}
	
	public virtual void DeactivateInventory () {
		inventory.inventoryGameObject.SetActive(false);
		inventoryActive = false;
		PopDownHotkeyNumbers();
	}
	
	public virtual void DeactivateBoth () {
		DeactivateInventory();
		inventory.craftingSheet.SetActive(false);
		// The goodbye sound plays only if the shop was open.
		if (inventory.shopGameObject.activeSelf) { inventory.shopGameObject.SetActive(false); inventory.PlaySoundShopGoodbye(); }
	}
	
	public virtual void PopUpHotkeyNumbers () {
		// The bar moves by a relative offset, so the flag keeps two pops from stacking.
		if (hotkeyNumbersUp) return;
		inventory.hotBarGameObject.transform.localPosition += Vector3.up * hotkeyNumbersPopHeight;
		hotkeyNumbersUp = true;
	}
	
	public virtual void PopDownHotkeyNumbers () {
		if (!hotkeyNumbersUp) return;
		inventory.hotBarGameObject.transform.localPosition -= Vector3.up * hotkeyNumbersPopHeight;
		hotkeyNumbersUp = false;
	}
	
	public virtual IEnumerator SackSmack () {
		// Static, so it is shared by every instance of this class.
		doingSackSmack = true;
		characterData.SetSackSmackCooldown();
		characterData.SetInventoryEncumbrance();	// the bag's weight: the smack's damage
		sackSmackCollider.gameObject.SetActive(true);
		// Cleared per swing, so enemies from the last swing can be hit again.
		sackSmackCollider.nmesHit.Clear();
		GlobalGameControls.armMove.DoPhysicsWhack(true);
		yield return new WaitForSeconds(sackSmackTime);
		sackSmackCollider.gameObject.SetActive(false);
		doingSackSmack = false;
	}
	
	public virtual bool CanUseLeftHand () {
		return !doingSackSmack && !inventoryActive && !pauseMenuRaised;
	}
	
	// ---- pop-up notes
	
	// type: 1 skill gained (values = tree, skill), 2 item (text = name, values.x = tier), 3 money,
	// 4 level up (values.x = attribute points), 5 attribute points
	public virtual void ShowPopUp (PopUpType type, string text, Vector2 values, bool questComplete) {
		string note = "";
		// A type not listed leaves the note empty, and the empty pop-up still spawns.
		switch ((int)type) {
			case 1:
				// The values are truncated to ints to index the tree and skill.
				note = "NEW SKILL: " + skillArrays.trees[(int)values.x].skills[(int)values.y].name.ToUpper();
				break;
			case 2:
				note = "YOU RECEIVED AN ITEM: " + text.ToUpper();
				break;
			case 3:
				note = "YOU RECEIVED " + text + " MONEY.";
				break;
			case 4:
			// PopUpType.LEVELUP must not be 4, as two equal case labels do not compile.
			case (int)PopUpType.LEVELUP:	// CharacterData.ShowLvlUpGfx's
				note = "LEVEL UP! " + values.x + " ATTRIBUTE POINTS TO SPEND.";
				break;
			case 5:
				note = "YOU RECEIVED " + text + " ATTRIBUTE POINTS.";
				break;
		}
		if (questComplete) note = "QUEST COMPLETE. " + note;
		SpawnPopUp(note);
	}
	
	public virtual void ShowQuestPopUp (int questIndex) {
		SpawnPopUp("NEW QUEST: " + characterData.quests[questIndex].GetText());
	}
	
	public virtual void SpawnPopUp (string note) {
		GameObject popUp = (GameObject)Instantiate(popUpPrefab);
		popUp.transform.parent = popUpsParent;
		((GUIText)popUp.GetComponent(typeof(GUIText))).text = note;
		popUps.Add(popUp);
		StartCoroutine(RemovePopUpTimed(popUp));
	}
	
	public virtual IEnumerator RemovePopUpTimed (GameObject popUp) {
		yield return new WaitForSeconds(popUpLifetime);
		// If DestroyPopUps ran first, the list no longer holds it.
		popUps.Remove(popUp);
		Destroy(popUp);
	}
	
	public virtual void DestroyPopUps () {
		for (int i = 0; i < popUps.Count; i++) {
			Destroy(popUps[i]);
		}
		popUps.Clear();
	}
	
	public virtual void JiggleObject (GameObject go) {
		StartCoroutine(Jiggle(go.transform));
	}
	
	public virtual IEnumerator Jiggle (Transform t) {
		Vector3 origPos = t.localPosition;
		float time = 0;
		while (time < jiggleTime) {
			t.localPosition = origPos + new Vector3(Random.Range(-jiggleAmount, jiggleAmount), Random.Range(-jiggleAmount, jiggleAmount), 0);
			// Time is added after the wait, so a jiggle lasts at least one frame and never ends
			// while timeScale is 0.
			yield return null;
			time += Time.deltaTime;
		}
		t.localPosition = origPos;
	}
	
	// ---- the player in the world
	
	public virtual void PlaceCharacterOverGround () {
		RaycastHit hit;
		// The ray starts placeOverGroundRayHeight above and runs twice that, reaching as far
		// below: 500 covers from 500 up to 500 down.
		if (Physics.Raycast(player.transform.position + Vector3.up * placeOverGroundRayHeight, Vector3.down, out hit, placeOverGroundRayHeight * 2, ~(1 << player.layer))) {	// not the player's own collider
			player.transform.position = hit.point + Vector3.up * playerHeightOverGround;
		}
	}
	
	public virtual TutorialFlag SpawnStoryFlag (string text, SFString function) {
		// Set storyFlagDistance ahead at the player's height, unrotated.
		GameObject flagGO = (GameObject)Instantiate(storyFlagPrefab, player.transform.position + player.transform.forward * storyFlagDistance, Quaternion.identity);
		TutorialFlag flag = (TutorialFlag)flagGO.GetComponent(typeof(TutorialFlag));
		flag.text = text;
		flag.function = function;
		return flag;
	}
}
