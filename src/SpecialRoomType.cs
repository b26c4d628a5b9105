using System;

// The numbers are the ones GenerateNewSpecialRoom is called with (1 is PLAYERCELL, 3 IS STAIRSDOWN, ...).
[System.Serializable]
public enum SpecialRoomType {
	/// <summary>
	/// These values are passed around as plain numbers, so members must not be renumbered.
	/// </summary>
	None = 0,
	Cell = 1,
	StairsUp = 2,
	StairsDown = 3,
	Smithy = 4,
	Shop = 5,
	StairsOut = 6,
	SpiderBoss = 7,
	MMBoss = 8
}
