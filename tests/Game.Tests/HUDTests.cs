// In play on floor 1: the pause menu (Escape raises it and stops time, Resume lowers it, the sure prompt
// goes back to the main menu), the hints (a hint area shows its hint, if hints are on) and the minimap
// (charted as the player walks).
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HUDTests
	{
		/// <summary>
		/// Commands separated by newlines, ending with the player on floor 1.
		/// </summary>
		const string StartGame = "click ButtonNewGame\nwait 2\nclick NameField\ntype Bob\nclick ButtonStart\nwait 300\nkey Return\nwait 5\n";

		// Paused, the pause menu's own options apply at once; resumed; then back to the main menu, once sure.
		[Fact]
		public void PauseResumeAndGoBackToTheMainMenu()
		{
			string output = Play.Run("wait 5\n" + StartGame + "key Escape\nwait 2\nshow PauseMenu\n"
				+ "click ButtonPauseOptions\nwait 2\nmove 580 360\nclick PauseOptionsSliderKnob3\nclick PauseOptionsApply\nclick PauseOptionsBack\nwait 2\n"
				+ "click ButtonResume\nwait 2\nshow PauseMenu\n"
				+ "key Escape\nwait 2\nclick ButtonQuitToMenu\nwait 2\nclick ButtonPauseSureNo\nwait 2\nshow PauseSurePrompt\n"
				+ "click ButtonQuitToMenu\nwait 2\nclick ButtonPauseSureYes\nwait 5\nclick ButtonNewGame\nwait 2\n");
			Assert.DoesNotContain("exception", output);
			// Each "show" prints "Name: activeSelf=…". It prints True for the show after Escape,
			// and False after Resume and after the sure prompt's No.
			Assert.Contains("PauseMenu: activeSelf=True", output);
			Assert.Contains("PauseMenu: activeSelf=False", output);
			Assert.Contains("PauseSurePrompt: activeSelf=False", output);
			Assert.Equal(90, Camera.main.fieldOfView, 0);
			// Escape stopped time, and it runs again once back at the main menu.
			Assert.Equal(1, Time.timeScale);
			Assert.False(GlobalGameControls.inGameControls);
			Assert.False(Engine.FindAny("HUD").activeSelf);
			Assert.True(Engine.FindAny("CharacterCreation").activeSelf);
		}

		// The hint area shows its hint (once: the area is gone); with hints off in the options it shows nothing.
		[Fact]
		public void AHintAreaShowsItsHintWhenHintsAreOn()
		{
			GlobalGameControls.hintShowingNow = false;   // as in a new process: an earlier test's run may have ended with a hint up
			Play.Run("wait 5\n" + StartGame + "touch Player HintArea 2\nwait 2\n");
			Assert.True(Engine.FindAny("HintText").activeSelf);
			Assert.Equal("USE W, A, S AND D TO MOVE, THE MOUSE TO LOOK AROUND.", Play.Find<GUIText>("HintText").text);
			// The area is gone once used, so the hint shows only once.
			Assert.Null(Engine.FindAny("HintArea"));
			Assert.True(Play.Find<CharacterData>("GlobalFunctions").activeCharacter.hintsSeen[0]);

			// The options are changed at the main menu before the new game. With hints off, the
			// hint is neither shown nor marked seen.
			Play.Run("wait 5\nclick ButtonOptions\nwait 2\nclick OptionsCheckboxHints\nclick OptionsApply\nclick OptionsBack\nwait 2\n" + StartGame + "touch Player HintArea 2\nwait 2\n");
			Assert.False(Engine.FindAny("HintText").activeSelf);
			Assert.False(Play.Find<CharacterData>("GlobalFunctions").activeCharacter.hintsSeen[0]);
		}

		[Fact]
		public void TheMinimapGrowsAsThePlayerWalks()
		{
			Play.Run("wait 5\n" + StartGame);
			int before = ActiveTiles();
			// Held from outside the script while the 300 frames run.
			Engine.Hold("Run", 300);
			Engine.Hold("w", 300);
			Engine.RunFrames(300);
			Assert.True(ActiveTiles() > before);
		}

		static int ActiveTiles()
		{
			int n = 0;
			// Enumerating a Transform goes over its direct children only.
			foreach (Transform t in Engine.FindAny("MinimapTiles").transform) if (t.gameObject.activeSelf) n++;
			return n;
		}
	}
}
