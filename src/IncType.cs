// How a skill stage's value grows with the skill level (see SkillStage.GetValue).
[System.Serializable]
public enum IncType {
	/// <summary>
	/// Unity stores enum fields as ints, so new values go only at the end.
	/// </summary>
	Exponential,
	Curve,
	Linear,
	BasePlusLinear,
}
