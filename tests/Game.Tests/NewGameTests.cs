// A new game: the character creation, its start, the first floor's generation and the player entering it.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class NewGameTests
	{
		[Fact]
		public void ANewGameStandsThePlayerOnFloorOne()
		{
			// Each line of the script is one command that the host plays in order; the long wait
			// after Start comes before Space is pressed, and the floor is checked as loaded only
			// after that.
			string output = Play.Run("wait 10\nclick ButtonNewGame\nwait 2\nclick NameField\ntype Bob\nclick ButtonStart\nwait 300\nkey Space\nwait 20\n");
			// The check is ordinal and case-sensitive, so it only catches printed text containing
			// the lowercase word "exception".
			Assert.DoesNotContain("exception", output);
			Assert.Contains("HEIGHT 10 , floorNumber 0", output);
			CharacterData characterData = Play.Find<CharacterData>("GlobalFunctions");
			Assert.Equal("Bob", characterData.activeCharacter.name);
			Assert.Equal(0, characterData.activeCharacter.floor);
			Assert.True(Play.Find<WorldFunctions>("GlobalFunctions").floorLoaded);
			// Floors count from zero in the character data, so floor 0 is shown to the player as
			// floor 1.
			Assert.Equal("DUNGEON FLOOR 1", Play.Find<GUIText>("NoticeText").text);
			Assert.False(Engine.FindAny("LoadingScreen").activeSelf);
			Assert.False(Engine.FindAny("MainMenu").activeSelf);
			Assert.True(Engine.FindAny("HUD").activeSelf);
			Assert.True(GlobalGameControls.inGameControls && !GlobalGameControls.noAttack && !GlobalGameControls.noMove);
			Assert.NotEqual(Vector3.zero, Engine.FindAny("Player").transform.position);
		}

		// Back at the main menu from a floor (the player far from where the game started), its menus answer again.
		[Fact]
		public void ASecondNewGameAfterQuitToMenuReachesFloorOne()
		{
			string output = Play.Run("wait 10\nclick ButtonNewGame\nclick NameField\ntype Ulf\nclick ButtonStart\nwait 300\nkey Space\nwait 20\n"
				+ "key Escape\nclick ButtonQuitToMenu\nclick ButtonPauseSureYes\nwait 30\n"
				+ "click ButtonNewGame\nclick NameField\ntype Leif\nmove 724 460\nclick CreationSliderKnob0\nclick ButtonStart\nwait 300\nkey Space\nwait 20\n");
			Assert.DoesNotContain("exception", output);
			CharacterData characterData = Play.Find<CharacterData>("GlobalFunctions");
			Assert.Equal("Leif", characterData.activeCharacter.name);
			Assert.Equal("Amazon", characterData.races[characterData.activeCharacter.raceIndex].name);
			Assert.Equal("DUNGEON FLOOR 1", Play.Find<GUIText>("NoticeText").text);
		}

		[Fact]
		public void ALockedRaceCannotStart()
		{
			// "move 708 460" puts the race slider on a locked race, unlike the 724 used to reach
			// Amazon in the second game.
			string output = Play.Run("wait 10\nclick ButtonNewGame\nwait 2\nmove 708 460\nclick CreationSliderKnob0\nclick ButtonStart\nwait 200\n");
			Assert.Equal("Locked", Play.Find<GUIText>("RaceName").text);
			Assert.False(Engine.FindAny("ButtonStart").activeSelf);
			Assert.True(Engine.FindAny("CharacterCreation").activeInHierarchy);
			// No "HEIGHT" line in the output means no floor generation was printed, so Start never
			// began a game.
			Assert.DoesNotContain("HEIGHT", output);
			Assert.False(Play.Find<WorldFunctions>("GlobalFunctions").floorLoaded);
		}
	}
}
