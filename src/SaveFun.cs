// The ending's bookkeeping: the prince, who fled from the boss room, is back in his place.
public static class SaveFun
{
	/// <summary>
	/// Shows the prince in his place and hides his falling renderer.
	/// </summary>
	public static void ReturnPrinceEtc()
	{
		GlobalGameControls.princeRenderer.enabled = true;
		GlobalGameControls.princeFallingRenderer.enabled = false;
	}
}
