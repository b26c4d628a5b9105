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
			string output = Play.Run("wait 10\nclick ButtonNewGame\nwait 2\nclick NameField\ntype Bob\nclick ButtonStart\nwait 300\nkey Space\nwait 20\n");
			Assert.DoesNotContain("exception", output);
			Assert.Contains("HEIGHT 10 , floorNumber 0", output);
			CharacterData characterData = Play.Find<CharacterData>("GlobalFunctions");
			Assert.Equal("Bob", characterData.activeCharacter.name);
			Assert.Equal(0, characterData.activeCharacter.floor);
			Assert.True(Play.Find<WorldFunctions>("GlobalFunctions").floorLoaded);
			Assert.Equal("DUNGEON FLOOR 1", Play.Find<GUIText>("NoticeText").text);
			Assert.False(Engine.FindAny("LoadingScreen").activeSelf);
			Assert.False(Engine.FindAny("MainMenu").activeSelf);
			Assert.True(Engine.FindAny("HUD").activeSelf);
			Assert.True(GlobalGameControls.inGameControls && !GlobalGameControls.noAttack && !GlobalGameControls.noMove);
			Assert.NotEqual(Vector3.zero, Engine.FindAny("Player").transform.position);
		}

		[Fact]
		public void ALockedRaceCannotStart()
		{
			string output = Play.Run("wait 10\nclick ButtonNewGame\nwait 2\nmove 708 460\nclick CreationSliderKnob0\nclick ButtonStart\nwait 200\n");
			Assert.Equal("Locked", Play.Find<GUIText>("RaceName").text);
			Assert.False(Engine.FindAny("ButtonStart").activeSelf);
			Assert.True(Engine.FindAny("CharacterCreation").activeInHierarchy);
			Assert.DoesNotContain("HEIGHT", output);
			Assert.False(Play.Find<WorldFunctions>("GlobalFunctions").floorLoaded);
		}
	}
}
