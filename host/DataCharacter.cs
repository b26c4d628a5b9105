// The character's data that the inspector would hold, in its plainest working form: the six races (heads,
// colours, start attributes, story texts), the skill trees, the start character, and the objects of the
// character creation, the loading screen and the story screen that the new-game path reads; and the character in
// play (CharacterInPlay): levels, points, quests, poison and death.
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		static partial void DataCharacter(GlobalGameControls ggc)
		{
			CharacterData cd = ggc.characterData;
			// The races in the order of GlobalGameControls.racesUnlocked (the first and the last are unlocked at first).
			string[] raceNames = { "Northerner", "Demon", "Undead", "Jellyman", "Sasquatch", "Amazon" };
			cd.races = new PlayerRace[raceNames.Length];
			for (int r = 0; r < raceNames.Length; r++)
			{
				cd.races[r] = new PlayerRace
				{
					name = raceNames[r],
					texHeads = new[] { new Head { name = "Scarred" }, new Head { name = "Bearded" } },
					colors = new[] { new Color(0.9f, 0.75f, 0.6f), new Color(0.6f, 0.45f, 0.3f) },
					skills = new Skill[0],
					startStr = 5 + r % 3, startDex = 5, startInt = 5 - r % 3,
					storyTexts = new[] { Text("The " + raceNames[r] + " wakes in a cell of Slasher's Keep.") },
					storyIllustrations = new[] { 0 },
				};
			}

			// Six skill trees of fourteen skills; a character has a level for each (Character.skills[tree].y[skill]).
			ggc.skillArrays.trees = new SkillTree[6];
			Ints[] skillLevels = new Ints[6];
			for (int t = 0; t < 6; t++)
			{
				ggc.skillArrays.trees[t] = new SkillTree { skills = new Skill[14] };
				for (int s = 0; s < 14; s++)
					ggc.skillArrays.trees[t].skills[s] = new Skill
					{
						name = "Skill " + t + "." + s, maxSkillLevel = 5, iconTextures = new[] { new Texture2D(2, 2), new Texture2D(2, 2) },   // blank icons
						stages = new[] { new SkillStage { maxSkillLevel = 5, baseValues = new float[] { 1, 1 }, levelers = new float[] { 1, 1 }, incType = IncType.Linear } },
					};
				skillLevels[t] = new Ints { y = new int[14] };
			}
			for (int s = 7; s <= 9; s++) ggc.skillArrays.trees[0].skills[s].cooldown = 3;   // the sack smack, the lunge, the whirlwind

			// The character a new game starts from (GlobalGameControls.SetNewCharacterData fills in the rest).
			ggc.testCharacter = new Character
			{
				level = 1, maxHP = 100, hP = 100, maxMP = 50, mP = 50, stam = 100,
				skills = skillLevels, hotKeys = new int[10], hintsSeen = new bool[30], specialModifiers = new Vector3[3],
			};

			// The names the character creation draws from.
			ggc.itemArrays.WordsMen = new[] { "Ulfar", "Brond", "Kettil" };
			ggc.itemArrays.WordsWomen = new[] { "Ava", "Hild", "Sigrun" };
			ggc.itemArrays.WordsObjectives = new[] { "to find the way out", "to take revenge" };

			// What the loading of the arrays hands them to: the skill book's buttons and the player's damage collider.
			ggc.skillButtonHandler = Obj("SkillButtons", hud.transform).AddComponent<SkillButtonHandler>();
			PlayerDamageColliderScript damageCollider = Obj("PlayerDamageCollider", player.transform).AddComponent<PlayerDamageColliderScript>();
			damageCollider.globalFunctions = globalFunctions;
			damageCollider.player = player;
			ggc.playerDamageColliderScript = damageCollider;

			// The character creation's depth rating: a text material for each depth bracket (the last: infinite).
			CharacterCreation cc = ggc.characterCreation;
			cc.depthTextMaterials = new Material[10];
			for (int i = 0; i < 10; i++) cc.depthTextMaterials[i] = new Material { name = "DepthText" + i };

			// The sliders (race, head, depth, colour): each knob moves along its track, from 0 to sliderMaxX (-80) in x.
			// Seen by the HUD camera (DataHUD.cs: a world unit a pixel, the screen's centre at the origin), track i
			// ends at screen pixel x 740 (the first choice) and begins at 660, at screen y 460 - 40 i.
			for (int i = 0; i < cc.sliderKnobs.Length; i++)
			{
				GameObject track = Obj("CreationSlider" + i, cc.transform);
				track.transform.position = new Vector3(100, 100 - 40 * i, 0);
				cc.sliderKnobs[i].transform.parent = track.transform;
				cc.sliderTexts[i].transform.parent = track.transform;
			}
			cc.sliderStuffDepth = new[] { cc.sliderKnobs[2].transform.parent.gameObject };
			cc.raceName = Obj("RaceName", cc.transform).AddComponent<GUIText>();
			cc.headText = Obj("HeadName", cc.transform).AddComponent<GUIText>();
			cc.dungeonDepthRatingText = Obj("DepthRating", cc.transform).AddComponent<GUIText>();
			cc.checkboxXPermadeath = Obj("CheckboxXPermadeath", cc.checkboxPermadeath.transform);
			cc.checkboxXEZ = Obj("CheckboxXEZ", cc.checkboxEZ.transform);
			cc.buttonStartText = Obj("ButtonStartText", cc.transform);

			// The stamina bar that the character's stamina fills.
			StaminaGraphics stamina = cd.staminaBar.GetComponent<StaminaGraphics>();
			stamina.globalFunctions = globalFunctions;
			stamina.bar = Obj("StaminaBarFill", cd.staminaBar.transform);
			stamina.redBar = Obj("StaminaBarRed", cd.staminaBar.transform);

			// The boss's hit point bar, which every floor's loading clears.
			if (ggc.bossHPBarScript == null)
			{
				ggc.bossHPBarScript = Obj("BossHPBar", hud.transform).AddComponent<BossHPBarScript>();
				ggc.bossHPBarScript.fillBar = Obj("BossHPBarFill", ggc.bossHPBarScript.transform).transform;
			}

			MainMenu menu = mainMenu.GetComponent<MainMenu>();
			menu.storyText = Obj("StoryText", menu.storyScreen.transform).AddComponent<GUIText>();
			menu.storyContinueText = Obj("StoryContinueText", menu.storyScreen.transform);
			menu.storyIllustrations = new Texture2D[] { new Texture2D(2, 2) { name = "Cell" } };

			ggc.loadingScreen = Obj("LoadingScreen", null);
			ggc.loadingScreen.SetActive(false);
			ggc.loadingDots = new GameObject[5];
			for (int i = 0; i < 5; i++) ggc.loadingDots[i] = Obj("LoadingDot" + i, ggc.loadingScreen.transform);
		}

		// The character in play (after the other data: the character sheet is the inventory's, the quest face the
		// world's): experience and levels, the points and where they are spent, the quests and the quest face, and
		// death (the death prompt; a death restarts the character, GlobalGameControls.doDeathRestart).
		static void CharacterInPlay(GlobalGameControls ggc)
		{
			CharacterData cd = ggc.characterData;
			ggc.doDeathRestart = true;
			ggc.baseXPPerLevel = 5;   // a level is 5 XP times the level squared: one rat (DataEnemies.cs: baseXP 10) is the first level and more

			// The character sheet (the inventory's, DataItems.cs) with its texts and its level-up panel: the points
			// left, the points spent on each attribute this time and their plus buttons.
			Inventory inventory = globalFunctions.GetComponent<Inventory>();
			cd.charsheet = inventory.charSheetGameObject;
			Transform sheet = cd.charsheet.transform;
			cd.txtName = Obj("CharsheetName", sheet).AddComponent<GUIText>();
			cd.txtLvl = Obj("CharsheetLevel", sheet).AddComponent<GUIText>();
			cd.txtStr = Obj("CharsheetStr", sheet).AddComponent<GUIText>();
			cd.txtDex = Obj("CharsheetDex", sheet).AddComponent<GUIText>();
			cd.txtInt = Obj("CharsheetInt", sheet).AddComponent<GUIText>();
			cd.txtMoney = Obj("CharsheetMoney", sheet).AddComponent<GUIText>();
			cd.lvlUpPanel = Obj("LvlUpPanel", sheet);
			cd.lvlUpPanelTxtPoints = Obj("LvlUpPoints", cd.lvlUpPanel.transform).AddComponent<GUIText>();
			cd.lvlUpPanelTxtStr = Obj("LvlUpStr", cd.lvlUpPanel.transform).AddComponent<GUIText>();
			cd.lvlUpPanelTxtDex = Obj("LvlUpDex", cd.lvlUpPanel.transform).AddComponent<GUIText>();
			cd.lvlUpPanelTxtInt = Obj("LvlUpInt", cd.lvlUpPanel.transform).AddComponent<GUIText>();
			cd.lvlUpPanelButtons = new[] { Button("LvlUpPlusStr", cd.lvlUpPanel), Button("LvlUpPlusDex", cd.lvlUpPanel), Button("LvlUpPlusInt", cd.lvlUpPanel) };
			cd.lvlUpPanel.SetActive(false);

			// The skillbook beside the bag: an icon for each skill (SkillIcon<tree>_<skill>).
			cd.skillbook = Obj("Skillbook", inventory.inventoryGameObject.transform);
			for (int t = 0; t < ggc.skillArrays.trees.Length; t++)
				for (int s = 0; s < ggc.skillArrays.trees[t].skills.Length; s++)
					ggc.skillArrays.trees[t].skills[s].icon = Button("SkillIcon" + t + "_" + s, cd.skillbook);

			// The HUD's small skillbook and character sheet that shake while there are points to spend.
			cd.tinySkillbook = Obj("TinySkillbook", hud.transform);
			cd.tinySkillbook.AddComponent<curveRotationAnimation>();
			cd.tinySkillbookText = Obj("TinySkillbookText", cd.tinySkillbook.transform).AddComponent<GUIText>();
			cd.tinyCharsheet = Obj("TinyCharsheet", hud.transform);
			cd.tinyCharsheet.AddComponent<curveRotationAnimation>();
			cd.tinyCharsheetText = Obj("TinyCharsheetText", cd.tinyCharsheet.transform).AddComponent<GUIText>();

			// The pop-up notes (level up, new skill, quest given and rewarded).
			KeyboardInterface keyboard = hud.GetComponent<KeyboardInterface>();
			keyboard.popUpPrefab = Prefab("PopUp", typeof(GUIText));
			keyboard.popUpsParent = Obj("PopUps", hud.transform).transform;

			// The quests, by the index that their events trigger (CharacterData.TriggerQuest; 4 has none in the source):
			// the floors give only the trap quest (5: kill two enemies with traps); a quest's reward is money
			// (questRewardTypeChances: skill, item, attribute points, money) and its experience.
			string[] questTexts = { "BURN §VAL0§ ENEMIES TO DEATH.", "SPIKE §VAL0§ ENEMIES.", "KILL §VAL0§ ENEMIES WITH FIRE.",
				"CLEAR A CHALLENGE ROOM IN §VAL0§ SECONDS.", "", "KILL §VAL0§ ENEMIES WITH TRAPS." };
			cd.quests = new Quest[questTexts.Length];
			for (int q = 0; q < questTexts.Length; q++)
				cd.quests[q] = new Quest { index = q, text = questTexts[q], values = new float[] { 2, 3 }, prerequisiteSkill = new Vector2(-1, -1), minFloor = q == 5 ? 0 : 1000 };
			cd.questRewardTypeChances = new float[] { 0, 0, 0, 1 };

			// The quest face (the floor type's traps[8]) is used like the stairs; every floor has one.
			ggc.questFaceFloorRate = 1;
			GameObject questFace = ggc.worldArrays.floorTypes[0].traps[8].prefab;
			questFace.tag = "use";
			questFace.AddComponent<BoxCollider>();
			questFace.AddComponent<InteractionHandler>().iScriptActual = questFace.AddComponent<QuestFace>();

			// A trap in the player's cell: a spike pit that kills what falls in (tag superLethal).
			GameObject pit = Obj("SpikePit", ggc.worldArrays.playerCell.basePrefab.transform);
			pit.tag = "superLethal";
			pit.AddComponent<BoxCollider>();

			// Poison: the HP bar's green and the screen's poison, shown while poisoned.
			cd.hPBarGreen = Obj("HPBarGreen", hud.transform);
			cd.screenPoisonGO = Obj("ScreenPoison", hud.transform);
			cd.hPBarGreen.SetActive(false);
			cd.screenPoisonGO.SetActive(false);

			// A death drops the camera in a box that falls over (CharacterData.DetachCamera).
			cd.falloverBoxPrefab = Prefab("FalloverBox", typeof(Rigidbody), typeof(BoxCollider));

			// The death prompt: its texts (one for a permadeath) over the permadeath's blood.
			cd.deathPrompt = Obj("DeathPrompt", hud.transform);
			cd.deathPromptPermadeathOverlay = Obj("DeathPromptPermadeathOverlay", cd.deathPrompt.transform);
			GameObject deathTexts = Obj("DeathPromptTexts", cd.deathPrompt.transform);
			cd.deathPromptText = Obj("DeathPromptText", deathTexts.transform);
			cd.deathPromptText2 = Obj("DeathPromptText2", deathTexts.transform);
			cd.deathPromptTextPermadeath = Obj("DeathPromptTextPermadeath", deathTexts.transform);
			cd.deathPrompt.SetActive(false);
			deathTexts.SetActive(false);
		}

		static TextAsset Text(string text) { return new TextAsset { text = text, name = "Story" }; }
	}
}
