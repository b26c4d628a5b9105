using System;

// The player's settings (the options menu edits a copy; GlobalGameControls applies them and keeps
// them in PlayerPrefs). Sensitivities are percent of the default mouse sensitivity, volumes percent;
// the int flags are 1 for on, 0 for off.
[Serializable]
public class UserOptions
{
	public float lookSensX = 100;
	public float lookSensY = 100;
	public float fOV = 60;
	public float volMaster = 100;
	public float volMusic = 100;
	public float volFX = 100;
	public int speakerModeIndex;
	public int showHints = 1;
	public int invertY;
	public int vSync;
	public int simpleAttacks = 1;
	public int simpleParrying = 1;
	public int difficultySetting;

	public UserOptions()
	{
	}

	public virtual UserOptions Clone()
	{
		UserOptions o = new UserOptions();
		o.lookSensX = lookSensX;
		o.lookSensY = lookSensY;
		o.fOV = fOV;
		o.volMaster = volMaster;
		o.volMusic = volMusic;
		o.volFX = volFX;
		o.speakerModeIndex = speakerModeIndex;
		o.showHints = showHints;
		o.invertY = invertY;
		o.vSync = vSync;
		o.simpleAttacks = simpleAttacks;
		o.simpleParrying = simpleParrying;
		o.difficultySetting = difficultySetting;
		return o;
	}
}
