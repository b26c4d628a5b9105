// Hint numbers (GlobalGameControls.AddHint).
public static class HintLib
{
	/// <summary>
	/// If it reaches Hints.AddHint, it is used as an index into Hints.hints.
	/// </summary>
	public const int CharactersheetHint = 14;
	public const int SkillbookHint = 15;
}
