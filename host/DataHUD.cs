// The HUD's aids and the options, in their plainest working form: the HUD camera (orthographic, one world
// unit a pixel, so that the pointer drags the options' slider knobs), the options' checkboxes, the pause
// menu's own options, the messages, the hints and one hint area, the minimap, the combo and
// cooldown displays and the crosshair's dots.
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		static partial void DataHUD(GlobalGameControls ggc)
		{
			Camera hudCam = hudCamera.AddComponent<Camera>();
			hudCam.orthographic = true;
			hudCam.orthographicSize = Screen.height / 2f;
			ggc.hUDCam = hudCam;
			mainMenu.GetComponent<MainMenu>().loadGame.GetComponent<LoadGameMenu>().hUDCam = hudCam;
			Inventory inventory = globalFunctions.GetComponent<Inventory>();
			inventory.hUDCam = inventory.hudCam = globalFunctions.GetComponent<Crafting>().hudCam = hudCam;

			// The options: the main menu's (built in Scene.cs) and the pause menu's.
			Options mainOptions = mainMenu.GetComponent<MainMenu>().options.GetComponent<Options>();
			OptionsParts(mainOptions, "Options", hudCam);
			PauseMenu pm = pauseMenu.GetComponent<PauseMenu>();
			pm.hUDCam = hudCam;
			pm.pauseMenuText = Obj("PauseMenuText", pauseMenu.transform);
			pm.surePromptTextYes = Obj("PauseSureTextYes", pm.surePrompt.transform);
			pm.surePromptTextNo = Obj("PauseSureTextNo", pm.surePrompt.transform);
			pm.options = Obj("PauseOptions", pauseMenu.transform);
			pm.optionsText = Obj("PauseOptionsText", pauseMenu.transform);
			Options pauseOptions = pm.options.AddComponent<Options>();
			pauseOptions.globalFunctions = globalFunctions;
			pauseOptions.pauseMenu = pauseMenu;
			pauseOptions.buttonApply = Button("PauseOptionsApply", pm.options);
			pauseOptions.buttonDefaults = Button("PauseOptionsDefaults", pm.options);
			pauseOptions.buttonBack = Button("PauseOptionsBack", pm.options);
			pauseOptions.sliderKnobs = Buttons("PauseOptionsSliderKnob", pm.options, 7, "sliderKnob");
			pauseOptions.sliderTexts = Texts("PauseOptionsSliderText", pm.options, 7);
			OptionsParts(pauseOptions, "PauseOptions", hudCam);

			// Messages: the notice line and the prefab of the rising and jumping texts.
			MessageText messageText = globalFunctions.GetComponent<MessageText>();
			messageText.noticeText = Obj("NoticeText", null).AddComponent<GUIText>();
			messageText.textPrefab = Prefab("FloatingText", typeof(GUIText));
			messageText.textColors = new[] { Color.white, Color.red, Color.green, Color.yellow };

			// Hints: one for each of the character's hintsSeen, and an area in the start cell that shows hint 0.
			Hints hints = hud.GetComponent<Hints>();
			hints.hintTextAll = Obj("HintText", hud.transform);
			hints.hintText = hints.hintTextAll.AddComponent<GUIText>();
			hints.backing = Obj("HintBacking", hud.transform);
			hints.sackSmackExtraThing = Obj("SackSmackExtraHint", hud.transform);
			hints.hintTextAll.SetActive(false);
			hints.backing.SetActive(false);
			hints.sackSmackExtraThing.SetActive(false);
			hints.hints = new Hint[30];
			for (int i = 0; i < hints.hints.Length; i++)
				hints.hints[i] = new Hint { name = "Hint " + i, textAsset = Text("HINT " + i + "."), breakType = HintBreak.AnyKey, lifetime = 5, extraGOs = new GameObject[0] };
			hints.hints[0] = new Hint { name = "Move", textAsset = Text("USE W, A, S AND D TO MOVE, THE MOUSE TO LOOK AROUND."), breakType = HintBreak.ES, lifetime = 8, extraGOs = new GameObject[0] };
			GameObject hintArea = Obj("HintArea", null);
			hintArea.AddComponent<BoxCollider>().isTrigger = true;
			hintArea.AddComponent<HintCollider>().hintIndex = 0;

			// The minimap (its tiles' parent and prefabs are the world's: DataWorld.cs): the map, its three sizes,
			// the player's marker and the floor number.
			Minimap minimap = globalFunctions.GetComponent<Minimap>();
			minimap.mapGO = Obj("Minimap", hud.transform);
			minimap.mapActual = Obj("MinimapActual", minimap.mapGO.transform);
			minimap.playerIndicator = Obj("MinimapPlayer", minimap.mapActual.transform);
			minimap.floorNumberGO = Obj("MinimapFloorNumber", minimap.mapGO.transform);
			minimap.floorNumberGO.AddComponent<MeshRenderer>();
			minimap.scalings = new[] { Vector3.one * 0.5f, Vector3.one, Vector3.one * 2 };
			minimap.positions = new Vector3[3];
			minimap.secretSwitchIconPrefab = Prefab("MapSecretSwitch");
			minimap.secretEntranceIconPrefab = Prefab("MapSecretEntrance");

			// The combo counter and the three cooldown bars (sack smack, lunge, whirlwind).
			ComboGraphics comboGraphics = combo.GetComponent<ComboGraphics>();
			comboGraphics.root = Obj("ComboRoot", combo.transform);
			comboGraphics.timeBar = Obj("ComboTimeBar", comboGraphics.root.transform);
			comboGraphics.juiceBar = Obj("ComboJuiceBar", comboGraphics.root.transform);
			comboGraphics.stageText = Obj("ComboStage", comboGraphics.root.transform).AddComponent<GUIText>();
			comboGraphics.dmgLine = Obj("ComboDmgLine", comboGraphics.root.transform);
			CooldownGraphics cooldowns = hud.transform.Find("Cooldowns").GetComponent<CooldownGraphics>();
			cooldowns.icons = new GameObject[3];
			cooldowns.bars = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				cooldowns.icons[i] = Obj("CooldownIcon" + i, cooldowns.transform);
				cooldowns.bars[i] = Obj("CooldownBar" + i, cooldowns.icons[i].transform);
			}

			// The invulnerability's sparkles over the HUD (stopped when the game goes back to the main menu).
			ggc.characterData.invulHUDParticles = Obj("InvulHUDParticles", hud.transform);
			ggc.characterData.invulHUDParticles.AddComponent<ParticleSystem>();

			// The crosshair: a dot, and a turning gear over things that can be used.
			InteractionRaycast interaction = globalFunctions.GetComponent<InteractionRaycast>();
			interaction.dot = Obj("Crosshair", hud.transform);
			interaction.staticDot = Obj("CrosshairDot", interaction.dot.transform);
			interaction.gearDot = Obj("CrosshairGear", interaction.dot.transform);
		}

		// An options menu's checkboxes (each with its X, shown when on) and camera.
		static void OptionsParts(Options options, string prefix, Camera hudCam)
		{
			options.hUDCam = hudCam;
			GameObject parent = options.gameObject;
			options.checkboxHints = Button(prefix + "CheckboxHints", parent);
			options.checkboxXHints = Obj(prefix + "CheckboxXHints", options.checkboxHints.transform);
			options.checkboxInvertY = Button(prefix + "CheckboxInvertY", parent);
			options.checkboxXInvertY = Obj(prefix + "CheckboxXInvertY", options.checkboxInvertY.transform);
			options.checkboxVSync = Button(prefix + "CheckboxVSync", parent);
			options.checkboxXVSync = Obj(prefix + "CheckboxXVSync", options.checkboxVSync.transform);
			options.checkboxSimpleAttacks = Button(prefix + "CheckboxSimpleAttacks", parent);
			options.checkboxXSimpleAttacks = Obj(prefix + "CheckboxXSimpleAttacks", options.checkboxSimpleAttacks.transform);
			options.checkboxSimpleParrying = Button(prefix + "CheckboxSimpleParrying", parent);
			options.checkboxXSimpleParrying = Obj(prefix + "CheckboxXSimpleParrying", options.checkboxSimpleParrying.transform);
		}
	}
}
