// The start: the scene wakes at the main menu, and its buttons answer a click.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MainMenuTests
	{
		[Fact]
		public void TheGameStartsAtTheMainMenu()
		{
			// The five-frame wait lets the scene start before anything is checked, and the run's
			// output is searched for any logged exception.
			string output = Play.Run("wait 5\n");
			Assert.DoesNotContain("exception", output);
			Assert.True(Engine.FindAny("ButtonNewGame").activeInHierarchy);
			Assert.True(Play.Find<MainMenu>("MainMenu").baseLevel);
			Assert.False(Engine.FindAny("CharacterCreation").activeSelf);
		}

		[Fact]
		public void EachButtonOpensItsMenuAndQuitQuits()
		{
			Play.Run("wait 5\nclick ButtonLoadGame\nwait 2\n");
			Assert.True(Engine.FindAny("LoadGameMenu").activeSelf);
			// Load Game shows its menu in place of the main buttons, so New Game is hidden.
			Assert.False(Engine.FindAny("ButtonNewGame").activeSelf);

			Play.Run("wait 5\nclick ButtonOptions\nwait 2\n");
			Assert.True(Engine.FindAny("Options").activeSelf);

			// Quit is checked twice: by the call logged in the output and by the engine's flag.
			string output = Play.Run("wait 5\nclick ButtonQuit\nwait 5\n");
			Assert.Contains("Application.Quit", output);
			Assert.True(Engine.QuitRequested);
		}
	}
}
