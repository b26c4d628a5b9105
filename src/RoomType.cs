using System;

// What a tile of floor.grid holds (the grid stores these values as ints): 2 corridor, 3 room, 4 wall,
// 5 entrance (a corridor tile that belongs to a room), 6 corridor once mapped into Corridor objects, 10 special room.
[System.Serializable]
public enum RoomType {
	Corridor = 2,
	/// <summary>
	/// SatanPathfinding compares floor.grid against a raw 3, so these numbers must stay fixed.
	/// </summary>
	Room = 3,
	Wall = 4,
	CorridorRoom = 5,
	CorridorMapped = 6,
	Special = 10
}
