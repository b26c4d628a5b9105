// The character, played through the host: a kill's level and its points spent, a point that is not there, a
// quest given, followed and rewarded, a spider's poison, a death and its restart, a permadeath; and the level,
// experience and death-penalty rules that those rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CharacterTests
	{
		// ---- playing: commands, with the test's look at the game (and what the person does meanwhile) between them

		static string Run(IEnumerable<string> script)
		{
			string output = Play.Run(script);
			Assert.DoesNotContain("exception", output);
			return output;
		}

		static IEnumerable<string> NewGame(bool permadeath = false)
		{
			yield return "wait 10";
			yield return "click ButtonNewGame";
			// The name field is clicked first so that the typed name goes into it.
			yield return "click NameField";
			yield return "type Bob";
			if (permadeath) yield return "click CheckboxPermadeath";
			yield return "click ButtonStart";
			yield return "wait 300";
			// Space leaves the story screen shown after the start, as the death job does too.
			yield return "key Space";
			yield return "wait 20";
		}

		static CharacterData Data { get { return Play.Find<CharacterData>("GlobalFunctions"); } }
		static Character Bob { get { return Data.activeCharacter; } }
		static string Notice { get { return Play.Find<MessageText>("GlobalFunctions").noticeText.text; } }
		static string[] PopUps { get { return Engine.FindAny("PopUps").transform.Cast<Transform>().Select(t => t.GetComponent<GUIText>().text).ToArray(); } }
		static string AnEnemy(int n = 0) { return Engine.FindAny("WorldEnemies").transform.Cast<Transform>().Where(t => t.name.StartsWith("Rat-") || t.name.StartsWith("Spider-")).ElementAt(n).name; }   // a rat or a spider (not the gold blob, worth more XP)

		// An enemy comes up beside the player (the game's own EnemyFunctions makes it): the floor's rat made an ogre
		// (a blow of a thousand), or one of the game's enemy types.
		static string Beside(string name, int typeID, float dmg)
		{
			// The premade type is cloned so that renaming it and raising its damage leaves the
			// floor's own rats as they were.
			EnemyType type = Play.Find<GlobalGameControls>("GlobalFunctions").enemyArrays.enemyTypesPremade[0].Clone();
			type.name = name;
			type.typeID = typeID;
			type.protoBaseDmg = dmg;
			return Beside(type);
		}

		static string Beside(EnemyType type)
		{
			Transform player = Engine.FindAny("Player").transform;
			WorldNMEMarker marker = new WorldNMEMarker { enemyType = type, mageType = -1, position = player.position + player.forward * 60 };
			Play.Find<EnemyFunctions>("GlobalFunctions").CreateAndSpawn(marker);
			return marker.nMEInstance.gameObject.name;
		}

		// ---- the jobs

		[Fact]
		public void AKillGainsALevelWhosePointsAreSpent()
		{
			int skillBefore = 0;
			int[] attributesBefore = null;
			float maxHPBefore = 0;
			// Steps runs lazily as Play.Run asks for each command, so its asserts see the game
			// between commands; the locals carry values out to the asserts after Run.
			Run(Steps());
			IEnumerable<string> Steps()
			{
				foreach (string c in NewGame()) yield return c;
				yield return "touch " + AnEnemy() + " SpikePit";   // the enemy falls in the pit in the player's cell
				yield return "wait 100";
				Assert.Equal(2, Bob.level);
				Assert.Contains("LEVEL UP! 3 ATTRIBUTE POINTS TO SPEND.", PopUps);
				// Level 2 brings 3 attribute points and 1 skill point.
				Assert.Equal(new[] { 3, 1 }, new[] { Bob.attributePoints, Bob.skillPoints });
				maxHPBefore = Data.GetMaxHP();
				attributesBefore = new[] { Bob.baseStr, Bob.baseDex, Bob.baseInt };
				yield return "key Inventory";
				// With points to spend, the inventory key opens the level-up panel; the job with
				// none shows it stays shut.
				Assert.True(Data.lvlUpPanel.activeInHierarchy);
				Assert.Equal("2", Data.txtLvl.text);
				yield return "click LvlUpPlusStr";
				yield return "click LvlUpPlusStr";
				yield return "click LvlUpPlusDex";
				// Read just before the click, so the +1 checked after the run is the click's own.
				skillBefore = Bob.skills[0].y[0];
				yield return "click SkillIcon0_0";
			}
			Assert.Equal(new[] { attributesBefore[0] + 2, attributesBefore[1] + 1, attributesBefore[2] }, new[] { Bob.baseStr, Bob.baseDex, Bob.baseInt });
			Assert.Equal(new[] { 0, 0 }, new[] { Bob.attributePoints, Bob.skillPoints });
			Assert.Equal(skillBefore + 1, Bob.skills[0].y[0]);
			Assert.False(Data.lvlUpPanel.activeSelf);
			Assert.Equal(Bob.baseStr.ToString(), Data.txtStr.text);
			// Only Str changed, by two points, so max HP rises by what two points of Str give,
			// compared to 3 decimal places.
			Assert.Equal(maxHPBefore + Data.StrToHP(2), Data.GetMaxHP(), 3);
		}

		[Fact]
		public void APointTheCharacterDoesNotHaveIsNotSpent()
		{
			Run(Steps());
			IEnumerable<string> Steps()
			{
				foreach (string c in NewGame()) yield return c;
				yield return "key Inventory";
				yield return "click SkillIcon0_0";
				yield return "click LvlUpPlusStr";
			}
			// At level 1 there are no points, so both clicks change nothing and the panel never
			// opens.
			Assert.Equal(0, Bob.skills[0].y[0]);
			Assert.Equal(Bob.race.startStr, Bob.baseStr);
			Assert.Equal(new[] { 0, 0 }, new[] { Bob.attributePoints, Bob.skillPoints });
			Assert.False(Data.lvlUpPanel.activeInHierarchy);
		}

		[Fact]
		public void AQuestIsGivenFollowedAndRewarded()
		{
			Floor floor = null;
			Run(Steps());
			IEnumerable<string> Steps()
			{
				foreach (string c in NewGame()) yield return c;
				floor = WorldFunctions.activeFloor;
				// The player is put on the trap's spot instead of walking there.
				Engine.FindAny("Player").transform.position = Engine.FindAny("Trap8(Clone)").transform.position;   // walks to the quest face
				yield return "click Trap8(Clone)";
				yield return "key Interact";
				Assert.Contains("NEW QUEST: KILL 2 ENEMIES WITH TRAPS.", PopUps);
				// Quest 6, given on floor 0.
				Assert.Equal(new Vector2(6, 0), Bob.questIndexAndFloor);
				yield return "key Interact";   // one quest at a time
				Assert.Single(PopUps, p => p.StartsWith("NEW QUEST"));
				string first = AnEnemy(0), second = AnEnemy(1);
				yield return "touch " + first + " SpikePit";
				yield return "wait 5";
				// The first trap kill counts once.
				Assert.Equal(1, Bob.questCounter);
				yield return "touch " + second + " SpikePit";
				yield return "wait 5";
			}
			Assert.Equal(Vector2.zero, Bob.questIndexAndFloor);
			Assert.Equal(3, floor.questAndState.y);   // the face gives no other quest
			Assert.True(Bob.money > 0);
			Assert.Contains("QUEST COMPLETE. YOU RECEIVED " + Bob.money + " MONEY.", PopUps);
			Assert.True(Bob.level >= 4);   // the two kills and the quest's 150 XP
		}

		[Fact]
		public void ASpidersPoisonWearsOff()
		{
			Play.OnSomeFloor(() =>
			{
				float hpBefore = 0, poisonedHP = 0;
				Run(Steps());
				IEnumerable<string> Steps()
				{
					foreach (string c in NewGame()) yield return c;
					hpBefore = Bob.hP;
					string spider = Beside(Play.Find<GlobalGameControls>("GlobalFunctions").enemyArrays.enemyTypesPremade[18]);   // the game's spider
					// Up to 20 waits of 10 frames for the bite, which shows the green HP bar.
					for (int i = 0; i < 20 && !Data.hPBarGreen.activeSelf; i++) yield return "wait 10";
					poisonedHP = Bob.hP;
					Assert.True(Data.screenPoisonGO.activeSelf);
					UnityEngine.Object.Destroy(Engine.FindAny(spider));   // one bite: the spider is taken away (a kill's level-up would fill the HP)
					yield return "wait 300";
				}
				Assert.InRange(poisonedHP, Data.GetMaxHP() * 0.1f, Data.GetMaxHP() * 0.1f + 5);   // the poison takes all but a tenth, and gives it back over 5 s
				Assert.False(Data.hPBarGreen.activeSelf || Data.screenPoisonGO.activeSelf);
				Assert.InRange(Bob.hP, hpBefore - 10, hpBefore);   // all back but the bite
			});
		}

		[Fact]
		public void ADeathRestartsTheCharacterAtACost()
		{
			Play.OnSomeFloor(() =>
			{
				Run(Steps());
				IEnumerable<string> Steps()
				{
					foreach (string c in NewGame()) yield return c;
					yield return "touch " + AnEnemy() + " SpikePit";
					yield return "wait 100";
					Assert.Equal(2, Bob.level);
					// A blow of 1000 kills the level-2 character in one hit.
					Beside("Ogre", 2, 1000);
					yield return "wait 100";
					Assert.True(Bob.hP <= 0);
					yield return "wait 200";
					Assert.True(Play.Find<MainMenu>("MainMenu").storyScreenActive);   // the cell's story again
					yield return "key Space";
					// The notice can come some frames after Space; up to 200 frames are waited for
					// it.
					for (int i = 0; i < 20 && !Notice.StartsWith("YOU LOST"); i++) yield return "wait 10";
				}
				Assert.Equal("YOU LOST 50% OF YOUR MONEY, ATTRIBUTE POINTS, LEVELS, AND ASSOCIATED SKILLS.", Notice);
				// Level 2 falls back to 1, and the character starts again on floor 0 with one
				// death counted.
				Assert.Equal(new[] { 1, 0, 0, 0, 1 }, new[] { Bob.level, Bob.xP, Bob.attributePoints, Bob.floor, Bob.deathCounter });
				Assert.Equal(Data.GetMaxHP(), Bob.hP);
				Assert.True(GlobalGameControls.inGameControls);
				Assert.Same(Engine.FindAny("Player").transform, Data.cameraTransform.parent);
				Assert.False(Data.deathPrompt.activeSelf);
			});
		}

		[Fact]
		public void APermadeathDeletesTheSave()
		{
			string save = null;
			Run(Steps());
			IEnumerable<string> Steps()
			{
				foreach (string c in NewGame(permadeath: true)) yield return c;
				// The save is the character's id with .sav under persistentDataPath; it is there
				// from the start of the run.
				save = Path.Combine(Application.persistentDataPath, Bob.iD + ".sav");
				Assert.True(File.Exists(save));
				Beside("Ogre", 2, 1000);
				yield return "wait 300";
				Assert.False(File.Exists(save));
				Assert.True(Data.deathPrompt.activeSelf && Data.deathPromptPermadeathOverlay.activeSelf && Data.deathPromptTextPermadeath.activeSelf);
				Assert.False(Data.deathPromptText.activeSelf);
				Assert.False(GlobalGameControls.inGameControls);
				yield return "key Escape";   // the prompt is left by the pause menu's Quit to menu
				yield return "click ButtonQuitToMenu";
				yield return "click ButtonPauseSureYes";
				yield return "wait 30";
			}
			Assert.False(Data.deathPrompt.activeSelf);
			Assert.True(Engine.FindAny("ButtonNewGame").activeInHierarchy);
			Assert.Same(Engine.FindAny("Player").transform, Data.cameraTransform.parent);   // for the next game
		}

		// ---- the rules the jobs rest on, on the start character of the awake scene (level 1, the first race)

		static CharacterData Awake()
		{
			Play.Run("wait 10");
			Engine.FindAny("HUD").SetActive(true);   // as in play
			return Data;
		}

		[Fact]
		public void ALevelCostsTheLevelSquaredTimesTheBaseAndTheRestCarriesOver()
		{
			CharacterData data = Awake();
			Character c = data.activeCharacter;
			GlobalGameControls ggc = Play.Find<GlobalGameControls>("GlobalFunctions");
			// Level squared times 5: level 1 needs 5 XP, level 2 needs 20, level 3 needs 45.
			Assert.Equal(5, data.GetXPThreshold());
			c.level = 3;
			Assert.Equal(45, data.GetXPThreshold());
			// At level 3 a kill yields 3^1.2 times what it yields at level 1, to 4 decimal places.
			Assert.Equal(Mathf.Pow(3, 1.2f), ggc.GetXPYield(10) / ggc.GetXPYieldForCustomLevel(10, 1), 4);   // a kill's XP grows with the level
			c.level = 1;
			Assert.Equal(28, data.AddXP(5 + 20 + 3));   // levels 1 and 2 cost 5 and 20: two levels, 3 over
			Engine.RunFrames(100);                       // a level up a second
			// Two levels: 3 attribute points and 1 skill point each, and 3 XP over.
			Assert.Equal(new[] { 3, 3, 6, 2 }, new[] { c.level, c.xP, c.attributePoints, c.skillPoints });
			Assert.Equal(data.GetMaxHP(), c.hP);         // a level fills the HP
		}

		[Fact]
		public void ADeathTakesHalfTheMoneyLevelsAttributesAndTheirSkillsButNotBelowTheStart()
		{
			CharacterData data = Awake();
			Character c = data.activeCharacter;
			PlayerRace race = data.races[c.raceIndex];
			void Dying(int level, int accumDLevel, bool eZMode)
			{
				// Every field the penalty touches is set again, so each call starts from the same
				// character.
				c.level = level; c.accumDLevel = accumDLevel; c.eZMode = eZMode;
				c.xP = 30; c.money = 101; c.attributePoints = 4;
				c.baseStr = 20; c.baseDex = race.startDex + 1; c.baseInt = race.startInt;
				c.questIndexAndFloor = new Vector2(6, 0);
				c.skills[0].y[1] = c.skills[0].y[2] = 1;
				c.skillsGainedByLevel = new UnityScript.Lang.Array();
				c.skillsGainedByLevel.Push(new Vector3(0, 1, 2));   // tree 0 skill 1, gained at level 2
				c.skillsGainedByLevel.Push(new Vector3(0, 2, 4));
				data.TakeAwaySkillsAndStuffBecauseDeath(0.5f);
			}

			Dying(5, 0, false);
			// Level 5 falls to 3, money 101 loses 50 to 51, Str 20 goes to 10; Dex one over the
			// start goes back to it, and Int at the start stays.
			Assert.Equal(new[] { 3, 51, 10, race.startDex, race.startInt }, new[] { c.level, c.money, c.baseStr, c.baseDex, c.baseInt });
			Assert.Equal(new[] { 0, 0 }, new[] { c.xP, c.attributePoints });
			Assert.Equal(Vector2.zero, c.questIndexAndFloor);
			Assert.Equal(new[] { 1, 0 }, new[] { c.skills[0].y[1], c.skills[0].y[2] });   // the skill of level 4 is gone, that of level 2 kept
			Assert.Equal(1, c.skillsGainedByLevel.length);
			Assert.Equal(data.GetMaxHP(), c.hP);

			Dying(5, 0, true);   // easy mode: only the items
			Assert.Equal(new[] { 5, 101, 20 }, new[] { c.level, c.money, c.baseStr });

			GlobalGameControls ggc = Play.Find<GlobalGameControls>("GlobalFunctions");
			foreach (int deep in new[] { 1, 3, 10 })   // deep in the dungeon: not below the level that its depth expects
			{
				// The level expected one floor deeper than accumDLevel.
				int expected = ggc.GetEstimatedPlayerLevelFromDungeonLevel(deep + 1);
				Dying(20, deep, false);
				// Halving level 20 gives 10; the depth's level may raise that, but never above the
				// 20 held before.
				Assert.Equal(Mathf.Clamp(expected, 10, 20), c.level);
			}
		}
	}
}
