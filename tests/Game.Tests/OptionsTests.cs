// The options menu: its sliders and checkboxes edit a copy of the active options; Apply applies and saves
// them in PlayerPrefs, where the next run finds them; Defaults reverts to the default options.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class OptionsTests
	{
		// The field of view's slider dragged half way (60..100 → 80), invert Y ticked, applied.
		const string ChangeFovAndInvertY = "wait 5\nclick ButtonOptions\nwait 2\nmove 600 360\nclick OptionsSliderKnob3\nclick OptionsCheckboxInvertY\n";

		/// <summary>
		/// Invert Y flips the sign of the Y sensitivity: it is 10 by default and -10 when inverted.
		/// </summary>
		static float SensitivityY() { return Play.Find<MouseLook>("Main Camera").sensitivityY; }

		[Fact]
		public void ChangedOptionsAreAppliedAndKeptAfterARestart()
		{
			// Slider 0 is dragged to 580, which reads 150, while slider 1 stays at 100; the two
			// sensitivities are checked apart below.
			string output = Play.Run(ChangeFovAndInvertY + "move 580 360\nclick OptionsSliderKnob0\nclick OptionsApply\nwait 2\n");
			Assert.DoesNotContain("exception", output);
			Assert.Equal(80, Camera.main.fieldOfView, 1);
			Assert.Equal(-10, SensitivityY());
			Assert.Equal("SETTINGS SAVED.", Play.Find<GUIText>("NoticeText").text);

			// The look sensitivities differ now, and each keeps its own value when the options open again.
			Play.Run("wait 5\nclick ButtonOptions\nwait 2\n", keepSaves: true);
			Assert.Equal(80, Camera.main.fieldOfView, 1);
			Assert.Equal(-10, SensitivityY());
			Assert.Equal("80", Play.Find<GUIText>("OptionsSliderText3").text);
			Assert.Equal(("150", "100"), (Play.Find<GUIText>("OptionsSliderText0").text, Play.Find<GUIText>("OptionsSliderText1").text));
			Assert.True(Engine.FindAny("OptionsCheckboxXInvertY").activeSelf);
		}

		[Fact]
		public void DefaultsRevertTheOptionsAndSaveThem()
		{
			// Defaults comes after an Apply, so it must undo options that were already saved, not
			// only edited.
			Play.Run(ChangeFovAndInvertY + "click OptionsApply\nwait 2\nclick OptionsDefaults\nwait 2\n");
			Assert.Equal(60, Camera.main.fieldOfView);
			Assert.Equal(10, SensitivityY());
			Assert.False(Engine.FindAny("OptionsCheckboxXInvertY").activeSelf);

			// The restart shows that Defaults saved the default options as well as applying them.
			Play.Run("wait 5\n", keepSaves: true);
			Assert.Equal(60, Camera.main.fieldOfView);
			Assert.Equal(10, SensitivityY());
		}

		[Fact]
		public void BackWithoutApplyDiscardsTheChanges()
		{
			Play.Run(ChangeFovAndInvertY + "click OptionsBack\nwait 2\nclick ButtonOptions\nwait 2\n");
			Assert.Equal(60, Camera.main.fieldOfView);
			Assert.Equal(10, SensitivityY());
			Assert.False(Engine.FindAny("OptionsCheckboxXInvertY").activeSelf);
			// The active options are unchanged, because only the copy was edited.
			Assert.Equal(60, GlobalGameControls.activeUserOptions.fOV);
		}

		// The volumes: music plays at music × master volume; the sound effects' listener at master × effects.
		[Fact]
		public void MasterVolumeScalesMusicAndEffects()
		{
			Play.Run("wait 5\nclick ButtonOptions\nwait 2\nmove 600 360\nclick OptionsSliderKnob4\nmove 580 360\nclick OptionsSliderKnob5\nclick OptionsApply\nwait 2\n");
			GlobalGameControls ggc = Play.Find<GlobalGameControls>("GlobalFunctions");
			// The two dragged sliders read 0.5 and 0.75, so the expected value is 0.5 × 0.75 =
			// 0.375, compared to two decimals.
			Assert.Equal(0.5f * 0.75f, ggc.musicVol, 2);
			Assert.Equal(0.5f * 0.75f, ggc.musicAudioSource.volume, 2);
			Assert.Equal(0.5f, AudioListener.volume, 2);
		}
	}
}
