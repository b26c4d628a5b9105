// The character's data that the inspector would hold, in its plainest working form: the six races (heads,
// colours, start attributes, story texts), the skill trees, the start character, and the objects of the
// character creation, the loading screen and the story screen that the new-game path reads.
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
						name = "Skill " + t + "." + s, maxSkillLevel = 5,
						stages = new[] { new SkillStage { maxSkillLevel = 5, baseValues = new float[] { 1, 1 }, levelers = new float[] { 1, 1 }, incType = IncType.Linear } },
					};
				skillLevels[t] = new Ints { y = new int[14] };
			}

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

		static TextAsset Text(string text) { return new TextAsset { text = text, name = "Story" }; }
	}
}
