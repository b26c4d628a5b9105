using System;

// The kinds of world object, numbered as WorldObjectInstance.wOType: 0 a room's own object, 1 the standard chest, 2 a trap, 3 a shrine.
[System.Serializable]
public enum WorldObjectType {
	/// <summary>
	/// Explicit values; keep each member's number fixed when adding more.
	/// </summary>
	Standard = 0,
	Chest = 1,
	Trap = 2,
	Shrine = 3
}
