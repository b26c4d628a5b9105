// The end of the game, played through the host: the cheat keys F5 and F2 make the first floor the management
// dungeon's final boss room (King Bindrick's, with his balcony and shadow beam), whose way out ends the game:
// FinishGame (the game's `mk` generator) records the ending, shows the race's epilogue and, once a key is pressed, goes back to the main menu.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EndingTests
	{

		/// <summary>
		/// F5 and F2 are pressed before the new game so that its first floor is built as the king's
		/// room.
		/// </summary>
		static readonly string[] KingsRoom = { "wait 10", "key F5", "key F2", "click ButtonNewGame", "wait 2", "click NameField", "type Bob", "click ButtonStart", "wait 300", "key Space", "wait 20" };

		static IEnumerable<string> ToTheWayOut() { return FightTests.WalkTo(Engine.FindAny("KingsBossRoom(Clone)/WayOut").transform.position, 60); }
		static readonly string[] OutOfTheWayOut = { "click KingsBossRoom(Clone)/WayOut", "key Interact", "wait 10" };   // the way out of the last floor (WorldFunctions.FloorUp) ends the game

		// The ending is picked by whether the king's champion is dead (no queen in the inventory either way):
		// the curse broken (2) or the plain one (4).
		[Theory]
		[InlineData(false, 4, "alive")]
		[InlineData(true, 2, "the curse broken")]
		public void TheGameEndsInTheKingsRoomWithTheEpilogue(bool bossDead, int ending, string epilogue)
		{
			GlobalGameControls controls = null;
			MainMenu menu = null;
			bool roomBuilt = false, storyShown = false;
			string story = null;
			IEnumerable<string> Commands()
			{
				foreach (string c in KingsRoom) yield return c;
				controls = Play.Find<GlobalGameControls>("GlobalFunctions");
				menu = Play.Find<MainMenu>("MainMenu");
				roomBuilt = Engine.FindAny("KingsBossRoom(Clone)/Balcony/Intact/King") != null && Engine.FindAny("KingsBossRoom(Clone)/ShadowBeam") != null;
				foreach (string c in ToTheWayOut()) yield return c;
				// Set after the walk and just before the way out, where the ending is picked.
				GlobalGameControls.bossIsDead = bossDead;   // (the champion, met on the way, is alive)
				foreach (string c in OutOfTheWayOut) yield return c;
				storyShown = menu.storyScreenActive;
				story = menu.storyText.text;
				yield return "key Space";
				yield return "wait 120";
			}
			string output;
			try { output = Play.Run(Commands()); }
			finally { GlobalGameControls.bossIsDead = GlobalGameControls.cheatFloorTypeManagementDungeon = false; }

			// Each distinct exception line goes into the failure message.
			string[] thrown = output.ToString().Split('\n').Where(l => l.StartsWith("exception")).Distinct().ToArray();
			Assert.True(thrown.Length == 0, string.Join("\n", thrown));
			Assert.True(roomBuilt);
			Assert.True(storyShown);
			CharacterData characterData = Play.Find<CharacterData>("GlobalFunctions");
			Character character = characterData.activeCharacter;
			// The epilogue names the race, so it is built from the character's own race.
			Assert.Equal("The " + characterData.races[character.raceIndex].name + " leaves Slasher's Keep " + epilogue + ".", story);
			Assert.Equal(ending, character.completedEnding);
			// The first completion makes the character veteran level 1.
			Assert.Equal(1, character.veteranLevel);
			Assert.False(menu.storyScreenActive);
			Assert.True(controls.mainMenu.activeSelf);
		}

		// Beating the game shows the dungeon depth slider in the character creation, in this run and the next.
		[Fact]
		public void TheDepthSliderStaysAfterARestart()
		{
			IEnumerable<string> Commands()
			{
				foreach (string c in KingsRoom) yield return c;
				foreach (string c in ToTheWayOut()) yield return c;
				foreach (string c in OutOfTheWayOut) yield return c;
			}
			try { Play.Run(Commands()); }
			finally { GlobalGameControls.cheatFloorTypeManagementDungeon = false; }
			GlobalGameControls.dungeonDepthSliderEnabled = false;   // as a new run of the program starts
			// Saves are kept so the new run has what the first one saved.
			Play.Run("wait 10\nclick ButtonNewGame\nwait 2\n", keepSaves: true);
			// The knob being active is what shows the slider.
			Assert.True(Engine.FindAny("CreationSliderKnob2").activeInHierarchy);
		}
	}
}
