// The scene, built in code as the engine would load it: the objects that the game finds by name or tag,
// the components on them, the references between them that the inspector would set, and blank
// placeholders for art and prefabs (Inspector.cs). The game data (the databases) is in Data.cs.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// Build fills these, and the other parts of this partial class and Prefab read them; they
		/// are null until Build has run, and each Build replaces them with new objects.
		/// </summary>
		public static GameObject globalFunctions, player, mainCamera, hudCamera, hud, armStructure, combo, mainMenu, pauseMenu, prefabs;

		/// <summary>Builds the scene and wakes it, as the engine loads its first scene.</summary>
		public static void Build()
		{
			// Reset comes first and EndScene last, so every object below is made between
			// BeginScene and EndScene.
			Engine.Reset();
			Engine.BeginScene();
			// It is made and deactivated before anything is hung under it, so, as in the engine,
			// every prefab under it is inactive in the hierarchy until the game clones it.
			prefabs = Obj("Prefabs", null);
			prefabs.SetActive(false);

			// Game code finds this object by its name and takes its services with GetComponent
			// (AcidPuddle.Awake does), so the name and the components on it must stay together.
			globalFunctions = Obj("GlobalFunctions", null);
			GlobalGameControls ggc = globalFunctions.AddComponent<GlobalGameControls>();
			ItemFunctions itemFunctions = globalFunctions.AddComponent<ItemFunctions>();
			EnemyFunctions enemyFunctions = globalFunctions.AddComponent<EnemyFunctions>();
			MessageText messageText = globalFunctions.AddComponent<MessageText>();
			Inventory inventory = globalFunctions.AddComponent<Inventory>();
			WorldFunctions worldFunctions = globalFunctions.AddComponent<WorldFunctions>();
			CharacterData characterData = globalFunctions.AddComponent<CharacterData>();
			Crafting crafting = globalFunctions.AddComponent<Crafting>();
			SaveLoad saveLoad = globalFunctions.AddComponent<SaveLoad>();
			globalFunctions.AddComponent<InteractionRaycast>();
			PopUpScroll popUpScroll = globalFunctions.AddComponent<PopUpScroll>();
			Minimap minimap = globalFunctions.AddComponent<Minimap>();
			globalFunctions.AddComponent<Pathfinding>();

			GameObject steam = Obj("SteamManager", null);
			steam.AddComponent<SteamManager>();
			// Sits beside SteamManager, whose Initialized is always false here; its link back to
			// the game controls is set further down.
			Cheever cheever = steam.AddComponent<Cheever>();

			player = Obj("Player", null);
			// AggroColliderScript wakes an enemy only for layer 9, so the player must keep this
			// layer.
			player.layer = 9;
			player.tag = "Player";
			player.AddComponent<CharacterController>();
			player.AddComponent<CharacterMotor>();
			// The body takes the MouseX axis and its child camera the MouseY axis; the camera,
			// being a child, follows every turn of the body.
			player.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;
			CameraSway cameraSway = player.AddComponent<CameraSway>();
			player.AddComponent<AudioSource>();
			mainCamera = Obj("Main Camera", player.transform);
			// Camera.main finds its camera by this tag and drops a cached camera that loses the
			// tag or goes inactive, so this camera must keep the tag.
			mainCamera.tag = "MainCamera";
			mainCamera.AddComponent<Camera>();
			mainCamera.AddComponent<AudioSource>();
			mainCamera.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;

			// The HUD's camera goes with the player, high above the world, and all that its clicks reach (the HUD, the
			// menus) is before it, so that both cameras reach the menus wherever the player is (back from a game too).
			hudCamera = Obj("HUDCamera", player.transform);
			hud = Obj("HUD", hudCamera.transform);
			Hints hints = hud.AddComponent<Hints>();
			KeyboardInterface keyboardInterface = hud.AddComponent<KeyboardInterface>();
			armStructure = Obj("ArmStructure", mainCamera.transform);
			ArmMove armMove = armStructure.AddComponent<ArmMove>();
			MagicShooter magicShooter = armStructure.AddComponent<MagicShooter>();
			armStructure.AddComponent<ArmSway>();
			combo = Obj("Combo", hud.transform);
			ComboGraphics comboGraphics = combo.AddComponent<ComboGraphics>();
			// The stamina bar and the cooldowns get no scene field of their own; CharacterData,
			// ArmMove and MagicShooter reach them through the links set below.
			GameObject staminaBar = Obj("StaminaBar", hud.transform);
			staminaBar.AddComponent<StaminaGraphics>();
			GameObject cooldowns = Obj("Cooldowns", hud.transform);
			cooldowns.AddComponent<CooldownGraphics>();

			// These links stand for what the inspector would set; they go in after all the
			// components above exist, since each of them names one of those components.
			ggc.player = player;
			ggc.hUD = hud;
			ggc.armStructure = armStructure;
			ggc.combo = combo;
			ggc.cheever = cheever;
			// Cheever and the game controls point at each other, so both must be made before
			// either link is set.
			cheever.gGC = ggc;
			ggc.saveLoad = saveLoad;
			ggc.keyboardInterface = keyboardInterface;
			ggc.cameraSway = cameraSway;
			ggc.popUpScroll = popUpScroll;
			ggc.characterData = characterData;
			ggc.worldFunctions = worldFunctions;

			characterData.globalFunctions = globalFunctions;
			characterData.globalGameControls = ggc;
			characterData.player = player;
			characterData.armStructure = armStructure;
			characterData.staminaBar = staminaBar;
			characterData.cooldowns = cooldowns;
			characterData.combo = combo;
			characterData.hUD = hud;
			characterData.minimap = minimap;
			// The controller is taken from the player rather than kept from AddComponent; the
			// player has exactly one CharacterController, added above.
			characterData.characterController = player.GetComponent<CharacterController>();
			characterData.cameraTransform = mainCamera.transform;

			keyboardInterface.globalFunctions = globalFunctions;
			keyboardInterface.player = player;
			hints.globalFunctions = globalFunctions;
			hints.playerTransform = player.transform;
			armMove.globalFunctions = globalFunctions;
			armMove.player = player;
			armMove.hUD = hud;
			armMove.staminaBar = staminaBar;
			armMove.upperArmStructure = Obj("UpperArmStructure", armStructure.transform);
			armMove.upperArmStructure.AddComponent<Animator>();
			magicShooter.globalFunctions = globalFunctions;
			magicShooter.player = player;
			magicShooter.staminaBar = staminaBar;

			// InventoryHUD uses hud, player and armStructure, and Menus uses hudCamera and hud, so
			// both calls must stay after those objects are made.
			InventoryHUD(inventory);
			Menus(ggc, saveLoad, messageText, characterData, popUpScroll, keyboardInterface);
			Data(ggc);

			hudCamera.transform.localPosition = new Vector3(0, 500, 0);   // with the HUD and the menus, clear of the world's colliders
			// Runs once the whole scene and its links are in place, and before EndScene.
			Inspector.FillAll();
			// Set after FillAll, so any value FillAll left here is cleared.
			keyboardInterface.lockOnTarget = null; // a target the game sets when it locks on: none in the scene
			Engine.EndScene();
		}

		static void Menus(GlobalGameControls ggc, SaveLoad saveLoad, MessageText messageText, CharacterData characterData, PopUpScroll popUpScroll, KeyboardInterface keyboardInterface)
		{
			// The main menu hangs straight under the HUD camera; the pause menu hangs one level
			// lower, under the HUD.
			mainMenu = Obj("MainMenu", hudCamera.transform);
			MainMenu menu = mainMenu.AddComponent<MainMenu>();
			ggc.mainMenu = mainMenu;
			menu.globalFunctions = globalFunctions;
			menu.buttonNewGame = Button("ButtonNewGame", mainMenu);
			menu.buttonLoadGame = Button("ButtonLoadGame", mainMenu);
			menu.buttonOptions = Button("ButtonOptions", mainMenu);
			menu.buttonQuit = Button("ButtonQuit", mainMenu);
			// One prompt serves both the main menu and the load menu, which takes this prompt
			// below rather than having its own.
			menu.surePrompt = Obj("SurePrompt", mainMenu.transform);
			menu.buttonSurePromptYes = Button("ButtonSureYes", menu.surePrompt);
			menu.buttonSurePromptNo = Button("ButtonSureNo", menu.surePrompt);
			menu.storyScreen = Obj("StoryScreen", mainMenu.transform);

			menu.characterCreation = Obj("CharacterCreation", mainMenu.transform);
			CharacterCreation cc = menu.characterCreation.AddComponent<CharacterCreation>();
			menu.characterCreation.AddComponent<TextArea>();
			cc.globalFunctions = globalFunctions;
			cc.mainMenu = mainMenu;
			cc.popUpScroll = popUpScroll;
			cc.buttonStart = Button("ButtonStart", menu.characterCreation);
			cc.buttonFrontStart = Button("ButtonFrontStart", menu.characterCreation);
			cc.buttonRandom = Button("ButtonRandom", menu.characterCreation);
			cc.buttonBack = Button("ButtonBack", menu.characterCreation);
			cc.checkboxPermadeath = Button("CheckboxPermadeath", menu.characterCreation);
			cc.checkboxEZ = Button("CheckboxEZ", menu.characterCreation);
			cc.textAreaCollider = Button("NameField", menu.characterCreation);
			// Each of the four knobs carries the sliderKnob tag that Buttons gives it; the options
			// below use the same tag for their seven knobs.
			cc.sliderKnobs = Buttons("CreationSliderKnob", menu.characterCreation, 4, "sliderKnob");
			cc.sliderTexts = Texts("CreationSliderText", menu.characterCreation, 4);
			// Calls Texts with a count of one and takes its only element.
			cc.enteredNameText = Texts("EnteredName", menu.characterCreation, 1)[0];
			ggc.characterCreation = cc;

			menu.loadGame = Obj("LoadGameMenu", mainMenu.transform);
			LoadGameMenu lgm = menu.loadGame.AddComponent<LoadGameMenu>();
			lgm.gGC = ggc;
			lgm.mainMenuFunctions = menu;
			lgm.saveLoad = saveLoad;
			lgm.messageText = messageText;
			lgm.characterData = characterData;
			lgm.popUpScroll = popUpScroll;
			lgm.surePrompt = menu.surePrompt;
			lgm.buttonBack = Button("LoadGameBack", menu.loadGame);
			lgm.loadGameTextParent = Obj("LoadGameTexts", menu.loadGame.transform);
			// The per-slot arrays run in step: index i of each, from 0 to 4, belongs to save slot
			// i, and the loop below fills the renderer and badge arrays the same way.
			lgm.buttonsLoad = Buttons("ButtonLoadSlot", menu.loadGame, 5, "btLoadSlot");
			lgm.buttonsDelete = Buttons("ButtonDeleteSlot", menu.loadGame, 5, "btDelSlot");
			lgm.slotParents = Buttons("Slot", menu.loadGame, 5, "Untagged");
			lgm.slotTextParents = Buttons("SlotText", lgm.loadGameTextParent, 5, "Untagged");
			lgm.charHeads = Buttons("SlotHead", menu.loadGame, 5, "Untagged");
			lgm.charNameTexts = Texts("SlotName", lgm.loadGameTextParent, 5);
			lgm.levelTexts = Texts("SlotLevel", lgm.loadGameTextParent, 5);
			lgm.floorTexts = Texts("SlotFloor", lgm.loadGameTextParent, 5);
			lgm.buttonRenderersBySlot = new Renderer[5];
			lgm.badgeBaseTransforms = new Transform[5];
			for (int i = 0; i < 5; i++)
			{
				// Takes the MeshRenderer that Button put on each load button.
				lgm.buttonRenderersBySlot[i] = lgm.buttonsLoad[i].renderer;
				lgm.badgeBaseTransforms[i] = Obj("SlotBadges" + i, menu.loadGame.transform).transform;
			}

			menu.options = Obj("Options", mainMenu.transform);
			Options options = menu.options.AddComponent<Options>();
			options.globalFunctions = globalFunctions;
			// In the main menu the Options' pauseMenu field holds the main menu, and isMainMenu
			// marks this copy as the main menu's.
			options.pauseMenu = mainMenu;
			options.buttonApply = Button("OptionsApply", menu.options);
			options.buttonDefaults = Button("OptionsDefaults", menu.options);
			options.buttonBack = Button("OptionsBack", menu.options);
			options.isMainMenu = true;
			options.sliderKnobs = Buttons("OptionsSliderKnob", menu.options, 7, "sliderKnob");
			options.sliderTexts = Texts("OptionsSliderText", menu.options, 7);

			pauseMenu = Obj("PauseMenu", hud.transform);
			PauseMenu pm = pauseMenu.AddComponent<PauseMenu>();
			pm.hUD = hud;
			pm.globalFunctions = globalFunctions;
			pm.surePrompt = Obj("PauseSurePrompt", pauseMenu.transform);
			pm.buttonResume = Button("ButtonResume", pauseMenu);
			pm.buttonLoadLastSave = Button("ButtonLoadLastSave", pauseMenu);
			pm.buttonOptions = Button("ButtonPauseOptions", pauseMenu);
			pm.buttonQuitToMenu = Button("ButtonQuitToMenu", pauseMenu);
			pm.buttonQuitToDesktop = Button("ButtonQuitToDesktop", pauseMenu);
			pm.buttonSurePromptYes = Button("ButtonPauseSureYes", pm.surePrompt);
			pm.buttonSurePromptNo = Button("ButtonPauseSureNo", pm.surePrompt);
			// The keyboard interface gets the pause menu only here, once Menus has made it.
			keyboardInterface.pauseMenu = pauseMenu;
		}

		// ---- building blocks ----
		static GameObject[] Buttons(string name, GameObject parent, int n, string tag)
		{
			// Each name is the base name plus the index: Buttons("ButtonLoadSlot", ..., 5, ...)
			// makes ButtonLoadSlot0 to ButtonLoadSlot4, each with the same tag, and these are the
			// names the host's click command takes.
			GameObject[] a = new GameObject[n];
			for (int i = 0; i < n; i++) { a[i] = Button(name + i, parent); a[i].tag = tag; }
			return a;
		}

		static GUIText[] Texts(string name, GameObject parent, int n)
		{
			GUIText[] a = new GUIText[n];
			// Each text gets its own child object with a GUIText and no collider, so a text cannot
			// be clicked.
			for (int i = 0; i < n; i++) a[i] = Obj(name + i, parent.transform).AddComponent<GUIText>();
			return a;
		}

		public static GameObject Obj(string name, Transform parent)
		{
			GameObject g = new GameObject(name);
			// A null parent leaves the object at the root.
			if (parent != null) g.transform.parent = parent;
			return g;
		}

		/// <summary>A clickable object: a collider that a ray from the mouse hits, on the menus' layer.</summary>
		public static GameObject Button(string name, GameObject parent)
		{
			GameObject g = Obj(name, parent.transform);
			// A pointer hit in Physics needs an enabled Collider on the target and a mask that
			// holds the target's layer: a ray whose mask leaves out bit 19 (1 << 19, which is
			// 524288) misses every button.
			g.AddComponent<BoxCollider>();
			g.AddComponent<MeshRenderer>();
			g.layer = 19;
			return g;
		}

		/// <summary>A prefab: kept under the inactive Prefabs object, cloned by the game when it instantiates it.</summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			// Needs the Prefabs object, so it works only once Build has made it; given no types,
			// it makes a bare object.
			GameObject g = Obj(name, prefabs.transform);
			foreach (Type t in components) g.AddComponent(t);
			return g;
		}
	}
}
