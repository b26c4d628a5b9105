using System;

// How a room is built (ConstructRoom and the Create* generators switch on it).
[System.Serializable]
public enum ArchitectureType {
	Arcade,
	Cellar,
	TortureChamber,
	MiniMaze,
	Chasms,
	MasterRoom,
	BubbleRoom,
	Cave,
	Library,
	Study,
	CellBlock,
	CeremonialChamber,
	SpikesRoom,
	AltarRoom,
	FallingCeiling,
	ArtSecRoomDungeon,
	Pipe,
	Sewers,
	Special
}
