// Saving and loading: the save a floor change makes, read back in the next run through the load game menu;
// the pause menu's way back to the last save; deleting a save after the sure prompt; the load game menu with no
// save; the veteran start from a finished character. Then the rules the saving rests on: what SaveLoad writes
// is what it reads back, and the load game menu lists a save by what was written and refuses other versions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Array = UnityScript.Lang.Array;

namespace Game.Tests
{
	public class SaveTests
	{
		const string NewGame = "wait 10\nclick ButtonNewGame\nwait 2\nclick NameField\ntype Bob\nclick ButtonStart\nwait 300\nkey Space\nwait 20\n";
		const string OpenTheChest = "click PlayerCell(Clone)/playerStartChest/Lid\nkey Interact\nwait 2\n";
		// Picks up what lies on the floor (what the chest gave).
		static readonly Func<string> TakeTheItems = () => string.Concat(WorldFunctions.activeFloor.worldItems.Cast<ItemInstance>()
			.Select(i => "click " + i.@object.name + "/BillboardStructure/sprite\nkey Interact\n")) + "wait 2\n";

		static SaveLoad SaveLoad => Play.Find<SaveLoad>("GlobalFunctions");
		static Character Active => Play.Find<CharacterData>("GlobalFunctions").activeCharacter;
		/// <summary>
		/// Each item is flattened to its iD, name, position and texture names (none for a missing
		/// texture), so two bags compare by value.
		/// </summary>
		static string[] Bag() => Play.Find<ItemArrays>("Databases").inventoryItems.Cast<ItemInstance>().Select(i => i.iD + " " + i.item.name + " " + i.position + " " + string.Join(",", i.item.textures.Select(t => t ? t.name : "none"))).ToArray();
		static string Text(string name) => Play.Find<GUIText>(name).text;
		/// <summary>
		/// The player is placed at the named object's position, raised by a fixed height.
		/// </summary>
		static void WalkTo(string name) => Engine.FindAny("Player").transform.position = Engine.FindAny(name).transform.position + new Vector3(0, 6.9405f, 0);

		// ---- the jobs

		[Fact]
		public void TheSaveOfAFloorChangeLoadsInTheNextRunAsItWasLeft()
		{
			string[] bag = null;
			int iD = 0;
			// The bag and iD are read inside an Action, at that point of the run, and compared
			// after the restart.
			string first = Run(false, NewGame + OpenTheChest, TakeTheItems, (Action)(() => WalkTo("StairsUp(Clone)")),
				"click StairsUp(Clone)\nkey Interact\nwait 400\nkey Interact\nwait 20\n", (Action)(() => { bag = Bag(); iD = Active.iD; }));
			Assert.Equal(2, first.Split('\n').Count(l => l == "saved " + iD + ".sav"));   // the new game's and the new floor's
			Assert.NotEmpty(bag);

			string second = Run(true, "wait 10\nclick ButtonLoadGame\nwait 2\n", (Action)(() =>
			{
				// Floor #2 is floor number 1 counted from one; 10 is the world's height.
				Assert.Equal(new[] { "Bob", "Level 1", "Floor #2 of 10" }, new[] { Text("SlotName0"), Text("SlotLevel0"), Text("SlotFloor0") });
				Assert.False(Engine.FindAny("Slot1").activeSelf);
			}), "click ButtonLoadSlot0\nwait 300\nkey Space\nwait 20\n");
			Assert.DoesNotContain("exception", second);
			Assert.Contains("loaded " + iD + ".sav", second);
			Assert.Equal(("Bob", iD, 1), (Active.name, Active.iD, Active.floor));
			// Here 1 is the second floor, because numbers count from zero.
			Assert.Equal(1, WorldFunctions.activeFloor.number);
			Assert.Equal(bag, Bag());
			Assert.Equal("DUNGEON FLOOR 2", Text("NoticeText"));
			Assert.False(Engine.FindAny("MainMenu").activeSelf || Engine.FindAny("LoadingScreen").activeSelf);
		}

		[Fact]
		public void ALoadedFloorIsAsItWasLeft()
		{
			// The chest is the first world object of the cell room.
			static WorldObjectInstance Chest() => (WorldObjectInstance)WorldFunctions.activeFloor.rooms.First(r => r.specialRoomType == SpecialRoomType.Cell).worldObjectInstances[0];
			// The value starts at -1 so that an Action that never ran cannot pass the check for 0.
			int lying = -1;
			// The save is made by hand after taking the items, since this run makes no floor
			// change that would save.
			Run(false, NewGame + OpenTheChest, TakeTheItems, (Action)(() => { lying = WorldFunctions.activeFloor.worldItems.length; SaveLoad.Save(); }));
			string output = Run(true, "wait 10\nclick ButtonLoadGame\nwait 2\nclick ButtonLoadSlot0\nwait 300\nkey Space\nwait 20\n");
			Assert.DoesNotContain("exception", output);
			Assert.Equal(0, lying);
			Assert.Equal(0, WorldFunctions.activeFloor.worldItems.length);   // what was taken is not lying there again
			Assert.True(Chest().used);
			Assert.Null(Chest().gameObject.GetComponent<ChestBaseScript>());   // built as the empty chest
			Assert.NotEmpty(Bag());
		}

		[Fact]
		public void ThePauseMenuGoesBackToTheLastSave()
		{
			Vector3 saved = Vector3.zero, walked = Vector3.zero;
			string[] taken = null;
			// The saved position is read right after the new game, whose save is the one that Load
			// Last Save returns to.
			string output = Run(false, NewGame, (Action)(() => saved = Active.position), OpenTheChest, TakeTheItems, "key w 50\n",
				(Action)(() => { walked = Engine.FindAny("Player").transform.position; taken = Bag(); }),
				"key Escape\nclick ButtonLoadLastSave\nclick ButtonPauseSureYes\nwait 100\n");
			Assert.DoesNotContain("exception", output);
			// Only x and z are compared, so the height the player stands at does not count.
			Assert.NotEqual(new Vector2(saved.x, saved.z), new Vector2(walked.x, walked.z));
			Assert.NotEmpty(taken);
			// The items taken after the save are not in the bag after going back.
			Assert.Empty(Bag());
			Vector3 now = Engine.FindAny("Player").transform.position;
			Assert.Equal(new Vector2(saved.x, saved.z), new Vector2(now.x, now.z));
			Assert.False(Engine.FindAny("PauseMenu").activeSelf || Engine.FindAny("LoadingScreen").activeSelf);
		}

		[Fact]
		public void ASaveIsDeletedOnlyAfterTheSurePrompt()
		{
			// A save file is named by the character's iD.
			string file = Path.Combine(Application.persistentDataPath, "111.sav");
			// The save is written only after the first wait, while the scene is running, and
			// before the load game menu lists it.
			Run(false, "wait 10\n", (Action)(() => SaveLoad.WriteSavegame(Save("Ann", 111, 0.5f), "activeSavegame")),
				"click ButtonLoadGame\nwait 2\nclick ButtonDeleteSlot0\nwait 2\n", (Action)(() => Assert.True(Engine.FindAny("SurePrompt").activeSelf)),
				"click ButtonSureNo\nwait 2\n", (Action)(() => Assert.True(File.Exists(file) && Engine.FindAny("Slot0").activeSelf)),
				"click ButtonDeleteSlot0\nwait 2\nclick ButtonSureYes\nwait 2\n");
			Assert.False(File.Exists(file));
			Assert.False(Engine.FindAny("Slot0").activeSelf);
			Assert.False(Engine.FindAny("SlotName0").activeInHierarchy);
			Assert.Equal("NO SAVEGAMES FOUND.", Text("NoticeText"));
		}

		[Fact]
		public void WithNoSaveTheLoadGameMenuSaysSoAndLoadsNothing()
		{
			string output = Play.Run("wait 10\nclick ButtonLoadGame\nwait 2\nclick ButtonLoadSlot0\nwait 20\n");
			Assert.Equal("NO SAVEGAMES FOUND.", Text("NoticeText"));
			Assert.False(Engine.FindAny("Slot0").activeSelf);
			// The leading newline makes only a line that begins with loaded count.
			Assert.DoesNotContain("\nloaded ", output);
			Assert.True(Engine.FindAny("LoadGameMenu").activeSelf);
		}

		[Fact]
		public void AFinishedCharacterStartsAgainAsAVeteran()
		{
			string[] bag = null;
			int iD = 0;
			Run(false, NewGame + OpenTheChest, TakeTheItems, (Action)(() =>
			{
				// what the ending (FinishGame) does to the character, which the host cannot reach: a veteran with a completed ending
				Active.veteranLevel = 1;
				Active.completedEnding = 5;
				Active.veteranDepthBrackets.Push(0);
				SaveLoad.Save();
				bag = Bag();
				iD = Active.iD;
			}));
			// One badge appears for the one depth bracket that was pushed.
			string output = Run(true, "wait 10\nclick ButtonLoadGame\nwait 2\n", (Action)(() => Assert.Equal(1, Engine.FindAny("SlotBadges0").transform.childCount)),
				"click ButtonLoadSlot0\nwait 20\n", (Action)(() =>
				{
					Assert.True(Engine.FindAny("CharacterCreation").activeSelf && GlobalGameControls.doingVeteranStart);
					Assert.Equal("Bob", Text("EnteredName0"));
				}),
				"click ButtonStart\nwait 300\nkey Space\nwait 20\n");
			Assert.Contains("Veteran character selected", output);
			Assert.DoesNotContain("exception", output);
			Assert.Equal((iD, 1, 0), (Active.iD, Active.veteranLevel, Active.floor));
			Assert.NotEmpty(bag);
			Assert.Equal(bag, Bag());
			Assert.False(GlobalGameControls.doingVeteranStart);
			Assert.Equal(0, ES2.Load<int>(iD + ".sav?tag=c.cEd"));   // he plays on: his save no longer starts a veteran
		}

		// ---- the rules

		[Fact]
		public void WhatIsWrittenIsReadBack()
		{
			// A short run sets up the scene and its databases, which the save is built from.
			Play.Run("wait 10\n");
			GlobalGameControls ggc = Play.Find<GlobalGameControls>("GlobalFunctions");
			Savegame save = Save("Ann", 111, 0.5f);
			Item sword = ggc.itemArrays.consumablesPremade[0];
			// A scene object is set so that the check below can show it is not saved.
			ItemInstance held = new ItemInstance { iD = 7, item = sword, position = new Vector3(2, 1, 3), @object = new GameObject("spawned") };
			save.inventoryItems = List(held);
			// Slot 3 refers to the held item by its iD, 7.
			save.equipmentSlots = new[] { 0, 0, 0, 7 };
			save.hotKeyItemNames = new[] { "NIL", sword.name };
			// The 2×3 grid checks that a non-square array comes back in order. The floor lies on
			// the same held item as the bag, to show the shared reference is restored.
			Floor floor = new Floor { seed = 42, number = 3, type = ggc.worldArrays.floorTypes[0], grid = new int[,] { { 1, 2, 3 }, { 4, 5, 6 } }, worldItems = List(held) };
			save.world.floors = List(floor);
			save.character.race = Play.Find<CharacterData>("GlobalFunctions").races[0];

			SaveLoad.WriteSavegame(save, "activeSavegame");
			// LoadFromFile is a coroutine, so activeSavegame is read only after two frames have
			// run.
			SaveLoad.StartCoroutine(SaveLoad.LoadFromFile("111.sav"));
			Engine.RunFrames(2);
			Savegame read = SaveLoad.activeSavegame;

			Assert.Equal(("Ann", 111, 3, new Vector3(5, 0, 7)), (read.character.name, read.character.iD, read.character.level, read.character.position));
			Assert.Equal(new object[] { 2 }, read.character.veteranDepthBrackets.Cast<object>());
			Assert.Equal((0.5f, true, 10), (read.gameVersion, read.world.parameters.fixedHeight, read.world.parameters.height));
			Assert.Equal(new[] { 0, 0, 0, 7 }, read.equipmentSlots);
			Assert.Equal(save.hotKeyItemNames, read.hotKeyItemNames);
			Floor readFloor = (Floor)read.world.floors[0];
			Assert.Equal((42, 3), (readFloor.seed, readFloor.number));
			Assert.Equal(floor.grid, readFloor.grid);
			ItemInstance readHeld = (ItemInstance)read.inventoryItems[0];
			Assert.Equal((7, new Vector3(2, 1, 3)), (readHeld.iD, readHeld.position));
			// the databases' objects come back as themselves, not as copies
			Assert.Same(sword, readHeld.item);
			Assert.Same(ggc.worldArrays.floorTypes[0], readFloor.type);
			Assert.Same(save.character.race, read.character.race);
			// what two parts held in common they hold in common again: the world of the character and of the save, the item in the bag and on the floor
			Assert.Same(read.world, read.character.world);
			Assert.Same(readHeld, readFloor.worldItems[0]);
			// scene objects are not saved
			Assert.Null(readHeld.@object);
			Assert.NotSame(save.character, read.character);
		}

		[Fact]
		public void TheLoadGameMenuListsASaveByWhatWasWrittenAndRefusesOtherVersions()
		{
			string invalid = null;
			string output = Run(false, "wait 10\n", (Action)(() =>
			{
				Savegame ann = Save("Ann", 111, 0.5f);
				ann.character.floor = 4;
				SaveLoad.WriteSavegame(ann, "activeSavegame");
				SaveLoad.WriteSavegame(Save("Cid", 222, 0.6f), "activeSavegame");   // from a later version of the game
			}), "click ButtonLoadGame\nwait 2\n", (Action)(() =>
			{
				// The slots' order is not fixed, so Ann's slot is found by her name.
				int a = Text("SlotName0") == "Ann" ? 0 : 1, c = 1 - a;
				// Level 3 comes from Save, and Floor #5 is floor 4 counted from one.
				Assert.Equal(new[] { "Ann", "Level 3", "Floor #5 of 10", "Cid" }, new[] { Text("SlotName" + a), Text("SlotLevel" + a), Text("SlotFloor" + a), Text("SlotName" + c) });
				// The badge's name follows the depth bracket 2 that Save pushes.
				Assert.Equal("BadgeDepth2(Clone)", Engine.FindAny("SlotBadges" + a).transform.GetChild(0).name);
				Assert.Equal("LoadSlotCurrent", Engine.FindAny("ButtonLoadSlot" + a).renderer.material.mainTexture.name);
				Assert.Equal("LoadSlotInvalid", Engine.FindAny("ButtonLoadSlot" + c).renderer.material.mainTexture.name);
				// The slot's name is kept for the Func, which builds its click only after this
				// Action has run.
				invalid = "ButtonLoadSlot" + c;
			}), (Func<string>)(() => "click " + invalid + "\nwait 20\n"));
			Assert.Equal("INVALID SAVEGAME VERSION.", Text("NoticeText"));
			Assert.DoesNotContain("\nloaded ", output);
		}

		// A save of a character on floor 0 of a ten floor world, a veteran of the depth bracket 2.
		static Savegame Save(string name, int iD, float version)
		{
			Character c = new Character { name = name, iD = iD, level = 3, position = new Vector3(5, 0, 7), veteranLevel = 1, veteranDepthBrackets = List(2), skillsGainedByLevel = new Array() };
			c.world = new World { parameters = new WorldParameters { fixedHeight = true, height = 10 }, floors = new Array() };
			return new Savegame { gameVersion = version, character = c, world = c.world, inventoryItems = new Array(), equipmentSlots = new int[13], hotKeys = new int[11], hotKeyItemNames = new string[11] };
		}

		static Array List(params object[] items)
		{
			Array a = new Array();
			foreach (object i in items) a.Push(i);
			return a;
		}

		// Plays the steps through the host (a fresh run, or one that finds the last run's saves): commands, an Action
		// for what the person does (or the test looks at) meanwhile, a Func for commands that depend on what was seen.
		static string Run(bool keepSaves, params object[] steps)
		{ return Play.Run(new Play.Steps(steps), keepSaves); }
	}
}
