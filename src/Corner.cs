using System;

// The kinds of corner of a bubble room (BubbleRoomData.cornerTypes; CreateBubbleRoom picks from them):
// 1 none, 2 round platform, 3 rectangular platform with pillars, 5 pit, 6 half pit, 7 stairs corner, 9 round platform of variable size.
public class Corner
{
	/// <summary>
	/// Only these four kinds have named constants; the others are listed above only.
	/// </summary>
	public const int RoundPlatform = 2;
	public const int RectPlatform = 3;
	public const int RectPit = 5;
	public const int RoundPlatformVariable = 9;
}
