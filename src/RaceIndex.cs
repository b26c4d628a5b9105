// The playable races by their index in CharacterData.races (0 the Northerner and 5 the Amazon start
// unlocked; these four are unlocked in play, as Cheever.UnlockRaceActual numbers them).
[System.Serializable]
public enum RaceIndex
{
	/// <summary>
	/// Explicit values: these are positions in CharacterData.races, not a count from 0.
	/// </summary>
	Demon = 1,
	Undead = 2,
	Jellyman = 3,
	Sasquatch = 4,
}
