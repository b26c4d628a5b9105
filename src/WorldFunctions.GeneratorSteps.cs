using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

// The members of WorldFunctions that the other parts call and that no part held: the steps of the floor
// generator (GenerateNewFloor) and of its construction (LoadActiveFloor) written from their callers.
public partial class WorldFunctions : MonoBehaviour
{
	int nMEMarkersAdded;
	// Up while the floor's main exit is being spawned (GlobalGameControls.SimpleExitScreen waits for it).
	public bool spawningMainExit;

	// ------------------------------------------------------------------ small helpers

	// 0, 90, 180, 270 degrees -> 0, 1, 2, 3 (north, east, south, west), as noUpperWallGrid stores them (index + 1).
	public virtual int OrientationToIndex(int orientation)
	{
		// Mathf.Repeat folds negative angles in, and % 4 folds a rounded 4 back to 0. For example,
		// -90 becomes 270 and then 3, and 350 becomes 3.89, rounds to 4, and gives 0.
		// Mathf.RoundToInt sends halves to the even number, so 45 gives 0 and 135 gives 2.
		return Mathf.RoundToInt(Mathf.Repeat(orientation, 360) / 90f) % 4;
	}

	public virtual int CountTiles(int[,] grid, RoomType type)
	{
		int count = 0;
		for (int x = 0; x < grid.GetLength(0); x++)
			for (int y = 0; y < grid.GetLength(1); y++)
				if (grid[x, y] == (int)type)
					count++;
		return count;
	}

	// Architectures without walls or pits inside, where chargers and ranged-only groups have room to work.
	public virtual bool ArchitectureTypeIsOpenSpace(ArchitectureType architectureType)
	{
		return architectureType == ArchitectureType.Arcade || architectureType == ArchitectureType.Cellar
			|| architectureType == ArchitectureType.TortureChamber || architectureType == ArchitectureType.MasterRoom
			|| architectureType == ArchitectureType.CeremonialChamber;
	}

	// Architectures with plain walls at ground level where the quest face can hang.
	public virtual bool ValidArchitectureTypeForQuestFace(ArchitectureType architectureType)
	{
		return architectureType == ArchitectureType.Arcade || architectureType == ArchitectureType.Cellar
			|| architectureType == ArchitectureType.TortureChamber || architectureType == ArchitectureType.MiniMaze;
	}

	// Every tile along the room's walls that has a wall, not one of the room's entrances, beside it:
	// (x, y, orientation towards the wall).
	public virtual Array GetAllWallTiles(Room room)
	{
		Array tiles = new Array();
		// The tile checked for an entrance lies one step outside the room, beyond the wall tile
		// being listed. For a room at (5, 5) of size 3, the top row is y 7 and the tile checked is
		// y 8. Corner tiles are listed twice, once per wall, with different orientations.
		for (int x = room.originX; x < room.originX + room.sizeX; x++)
		{
			if (!IsRoomEntrance(room, x, room.originY + room.sizeY))
				tiles.Push(new Vector3(x, room.originY + room.sizeY - 1, 0));
			if (!IsRoomEntrance(room, x, room.originY - 1))
				tiles.Push(new Vector3(x, room.originY, 180));
		}
		for (int y = room.originY; y < room.originY + room.sizeY; y++)
		{
			if (!IsRoomEntrance(room, room.originX + room.sizeX, y))
				tiles.Push(new Vector3(room.originX + room.sizeX - 1, y, 90));
			if (!IsRoomEntrance(room, room.originX - 1, y))
				tiles.Push(new Vector3(room.originX, y, 270));
		}
		return tiles;
	}

	private bool IsRoomEntrance(Room room, int x, int y)
	{
		if (room.entrances == null)
			return false;
		for (int i = 0; i < room.entrances.length; i++)
		{
			Vector4 e = (Vector4)room.entrances[i];
			if ((int)e.x == x && (int)e.y == y)
				return true;
		}
		return false;
	}

	// True where one of the room's entrances lies beside its tile (x, y).
	private bool RoomEntranceBeside(Room room, int x, int y)
	{
		return IsRoomEntrance(room, x + 1, y) || IsRoomEntrance(room, x - 1, y) || IsRoomEntrance(room, x, y + 1) || IsRoomEntrance(room, x, y - 1);
	}

	// Closes an entrance again: the tile becomes wall and leaves the entrance list of the room (or of any room that has it).
	public virtual void RemoveEntrance(Floor floor, int x, int y, Room room)
	{
		// The tile becomes wall (4) whether or not any list held it.
		floor.grid[x, y] = 4;
		// The given room is searched first, then every room, and only the first match is removed.
		// room may be null.
		if (RemoveEntranceFromList(room, x, y))
			return;
		for (int i = 0; i < floor.rooms.Length; i++)
			if (RemoveEntranceFromList(floor.rooms[i], x, y))
				return;
	}

	private bool RemoveEntranceFromList(Room room, int x, int y)
	{
		if (room == null || room.entrances == null)
			return false;
		for (int i = 0; i < room.entrances.length; i++)
		{
			Vector4 e = (Vector4)room.entrances[i];
			if ((int)e.x == x && (int)e.y == y)
			{
				// It returns right after removing, so the shifted indices never matter.
				room.entrances.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	// Which way the art secret room's prefab faces: towards the wall that holds the secret entrance.
	public virtual int GetArtSecRoomOrientation(Room room, Vector3 secretEntrance)
	{
		// Tests run south, north, then west; anything left gives 90.
		if (secretEntrance.y < room.originY)
			return 180;
		if (secretEntrance.y > room.originY + room.sizeY - 1)
			return 0;
		if (secretEntrance.x < room.originX)
			return 270;
		return 90;
	}

	// ------------------------------------------------------------------ systems

	// The dual grid splits the floor in two halves along one of the dualGridCurves: below the curve is true.
	public virtual void CreateDualGrid()
	{
		// The grid is cleared (same size, new array) before the early return, so a floor without
		// curves keeps an all-false dual grid.
		dualGrid = new bool[dualGrid.GetLength(0), dualGrid.GetLength(1)];
		if (dualGridCurves == null || dualGridCurves.Length == 0)
			return;
		AnimationCurve curve = dualGridCurves[Random.Range(0, dualGridCurves.Length)];
		int sizeX = dualGrid.GetLength(0);
		int sizeY = dualGrid.GetLength(1);
		// Only every second column is set. x / (sizeX - 1) runs from 0 to 1 along the floor, and
		// the clamped curve value is scaled to a row. With sizeX 21 and sizeY 15, column 10 reads
		// the curve at 0.5, and a value of 0.5 gives row 7.
		for (int x = 0; x < sizeX; x += 2)
			SetDualGrid(x, Mathf.RoundToInt(Mathf.Clamp01(curve.Evaluate((float)x / (float)(sizeX - 1))) * (sizeY - 1)), 2);
	}

	// Numbers the corridor systems: each set of corridor tiles (2) joined side by side gets its own index, from 1,
	// in corridorSystemGrid; corridorSystemIndices lists them, one Corridor each (SetCorridorsBySystems).
	public virtual void PaintCorridorSystems(Floor floor)
	{
		int sizeX = floor.grid.GetLength(0);
		int sizeY = floor.grid.GetLength(1);
		// The grid is kept and cleared when the floor's size matches, and made anew otherwise.
		if (corridorSystemGrid == null || corridorSystemGrid.GetLength(0) != sizeX || corridorSystemGrid.GetLength(1) != sizeY)
			corridorSystemGrid = new int[sizeX, sizeY];
		else
			System.Array.Clear(corridorSystemGrid, 0, corridorSystemGrid.Length);
		corridorSystemIndices = new Array();
		// Index 0 marks an unvisited tile, so systems count from 1.
		currentSystemIndex = 1;
		// Each tile is marked when it is pushed and never pushed again, so sizeX * sizeY slots
		// always suffice.
		int[] stack = new int[sizeX * sizeY];
		// Seeds skip the border rows and columns, but the fill itself may reach border tiles,
		// which are checked below.
		for (int x = 1; x < sizeX - 1; x++)
		{
			for (int y = 1; y < sizeY - 1; y++)
			{
				if (floor.grid[x, y] != 2 || corridorSystemGrid[x, y] != 0)
					continue;
				// cSystemTileCount ends up holding the tile count of the last system filled.
				cSystemTileCount = 0;
				int top = 0;
				// Tiles are stacked as x * sizeY + y. With sizeY 30, tile (4, 7) is 127, and 127 /
				// 30 = 4, 127 % 30 = 7.
				stack[top++] = x * sizeY + y;
				corridorSystemGrid[x, y] = currentSystemIndex;
				while (top > 0)
				{
					int tile = stack[--top];
					int tx = tile / sizeY;
					int ty = tile % sizeY;
					cSystemTileCount++;
					for (int d = 0; d < 4; d++)
					{
						int nx = tx + (int)dirIncs[d].x;
						int ny = ty + (int)dirIncs[d].y;
						if (nx < 0 || ny < 0 || nx >= sizeX || ny >= sizeY)
							continue;
						if (floor.grid[nx, ny] == 2 && corridorSystemGrid[nx, ny] == 0)
						{
							corridorSystemGrid[nx, ny] = currentSystemIndex;
							stack[top++] = nx * sizeY + ny;
						}
					}
				}
				corridorSystemIndices.Push(currentSystemIndex);
				currentSystemIndex++;
			}
		}
	}

	// Numbers the room systems: rooms that reach each other through their own entrances (adjacentRooms) share
	// an index (room.systemIndex, and corridorSystemGrid on their tiles, as the highlight view shows them).
	public virtual void PaintRoomSystems(Floor floor)
	{
		beenToRooms = new bool[floor.rooms.Length];
		currentRoomSystem = 1;
		Array stack = new Array();
		for (int i = 0; i < floor.rooms.Length; i++)
		{
			if (beenToRooms[i])
				continue;
			beenToRooms[i] = true;
			stack.Push(floor.rooms[i]);
			while (stack.length > 0)
			{
				Room room = (Room)stack.Pop();
				room.systemIndex = currentRoomSystem;
				for (int x = room.originX; x < room.originX + room.sizeX; x++)
					for (int y = room.originY; y < room.originY + room.sizeY; y++)
						corridorSystemGrid[x, y] = currentRoomSystem;
				for (int n = 0; n < room.adjacentRooms.length; n++)
				{
					Room other = (Room)room.adjacentRooms[n];
					// other.arrayIndex indexes beenToRooms, so every room's arrayIndex must equal
					// its place in floor.rooms. Marking on push keeps a room from being stacked
					// twice.
					if (other != null && !beenToRooms[other.arrayIndex])
					{
						beenToRooms[other.arrayIndex] = true;
						stack.Push(other);
					}
				}
			}
			currentRoomSystem++;
		}
		// With no rooms this is 0.
		roomSystemsAmount = currentRoomSystem - 1;
	}

	// ------------------------------------------------------------------ secrets

	// Puts the floor's secret entrance on the wall tile at (pos.x, pos.y), facing pos.z, at ground level.
	// Fails (false) where that tile is not a wall tile inside the floor.
	public virtual bool SetSecretEntrance(Floor floor, Vector3 pos)
	{
		int x = (int)pos.x;
		int y = (int)pos.y;
		// Tiles on the floor's border are refused. pos keeps its orientation in z.
		if (x < 1 || y < 1 || x >= floor.grid.GetLength(0) - 1 || y >= floor.grid.GetLength(1) - 1)
			return false;
		floor.secretEntrance = pos;
		// The entrance sits at ground level.
		currentSecretEntranceZ = 0;
		// Records whether the entrance shares its tile with the quest face.
		secretEntranceIsQuestFacePos = currentIsQuestFaceFloor && currentQuestFacePosition.x == x && currentQuestFacePosition.y == y;
		// pos.z is folded into 0..359 before OrientationIncs reads it.
		ClearNearestWindow(x, y, OrientationIncs((int)Mathf.Repeat(pos.z, 360)), true);
		return true;
	}

	// The artificial secret room (artificialSecretRoomRate): a reachable 3x3 room with a single entrance becomes
	// a treasure room (artSecRoomDetailTypes) walled off behind the floor's secret entrance, which the floor's
	// secret switch opens. False when no room fits (the floor is made again).
	public virtual bool PossiblyCreateSecretRoom(Floor floor)
	{
		// Missing the roll is not a failure, and the floor is kept.
		if (!(Random.value < globalGameControls.artificialSecretRoomRate))
			return true;
		// Hitting the rate with no treasure room types counts as a failure, as when no room fits.
		if (artSecRoomDetailTypes == null || artSecRoomDetailTypes.Length == 0)
			return false;
		Array candidates = new Array();
		for (int i = 0; i < floor.rooms.Length; i++)
		{
			Room room = floor.rooms[i];
			if (room.type != RoomType.Room || room.sizeX != 3 || room.sizeY != 3 || !room.exitWalkerThrough)
				continue;
			if (room.comboPartners.length > 0 || room.challengeRoomLevel > 0 || room.detailType.architectureType == ArchitectureType.AltarRoom)
				continue;
			// The room must have exactly one actual entrance, so closing it walls the room off
			// entirely.
			if (GetEntrancesActual(floor, room).length == 1)
				candidates.Push(room);
		}
		if (candidates.length == 0)
			return false;
		Room secretRoom = (Room)candidates[Random.Range(0, candidates.length)];
		Vector3 entrance = (Vector3)GetEntrancesActual(floor, secretRoom)[0];
		// The entrance becomes wall, and SetSecretEntrance below puts the secret entrance on that
		// same tile.
		RemoveEntrance(floor, (int)entrance.x, (int)entrance.y, secretRoom);
		secretRoom.exitWalkerThrough = false;
		secretRoom.targetWalkerThrough = true;
		// Floor types beyond the list reuse its last entry: with 2 entries, typeIndex 4 takes
		// index 1.
		secretRoom.detailType = artSecRoomDetailTypes[Mathf.Clamp(floor.typeIndex, 0, artSecRoomDetailTypes.Length - 1)];
		secretRoom.detailTypeIndex = -2;
		secretRoom.gameplayVariant = Variant.Default;
		// The room's former objects and enemy markers are dropped, and the chest below becomes its
		// only content.
		secretRoom.worldObjectInstances = new Array();
		secretRoom.worldNMEMarkers = new Array();
		secretRoom.treasureLevel = secretRoom.treasureLevel + 1;
		// This is the middle tile of the 3x3 room.
		Vector3 chestTile = new Vector3(secretRoom.originX + 1, secretRoom.originY + 1, 0);
		// The chest faces the wall that holds the secret entrance.
		AddWorldObjectInstance(secretRoom, P((int)chestTile.x, (int)chestTile.y, 0), Quaternion.Euler(0, GetArtSecRoomOrientation(secretRoom, entrance), 0), floor.type.standardChest, 0, true, new Vector2(chestTile.x, chestTile.y), null);
		// On failure the changes above stay, and the false return leads to the floor being made
		// again.
		if (!SetSecretEntrance(floor, entrance))
			return false;
		return SetSecretSwitch(floor, entrance);
	}

	// ------------------------------------------------------------------ journey spots and clearing

	// The spots at the end of a journey (up a spike shaft, behind a study's inner room...) that no key or switch
	// took: each holds a chest, so that the journey pays off.
	public virtual void FillNeededPowerWOIPos(Floor floor)
	{
		for (int i = 0; i < currentPowerWOIPosNeeded.length; i++)
		{
			Vector4 spot = (Vector4)currentPowerWOIPosNeeded[i];
			// spot.w is the room's index in floor.rooms. gridPos (-1, -1) binds the chest to no
			// tile, so tile-based clearing does not match it for tiles inside the floor.
			AddWorldObjectInstance(floor.rooms[(int)spot.w], new Vector3(spot.x, spot.y, spot.z), Quaternion.Euler(0, Random.Range(0, 360), 0), floor.type.standardChest, 0, true, new Vector2(-1, -1), null);
		}
		// The list is emptied, so a later call adds nothing again.
		currentPowerWOIPosNeeded.Clear();
	}

	// The optional journey spots that are left get a chest at the rate optionalPowerWOIRate.
	public virtual void FillOptionalPowerWOIPos(Floor floor)
	{
		for (int i = 0; i < currentPowerWOIPosOptional.length; i++)
		{
			// Each spot gets one roll. Spots that lose it are dropped with the rest.
			if (!(Random.value < globalGameControls.optionalPowerWOIRate))
				continue;
			Vector4 spot = (Vector4)currentPowerWOIPosOptional[i];
			AddWorldObjectInstance(floor.rooms[(int)spot.w], new Vector3(spot.x, spot.y, spot.z), Quaternion.Euler(0, Random.Range(0, 360), 0), floor.type.standardChest, 0, true, new Vector2(-1, -1), null);
		}
		currentPowerWOIPosOptional.Clear();
	}

	// A quest face in a dark dead end gets a corridor light of its own, on a side wall.
	public virtual void PutLightOnQuestFaceTileIfAlone(Floor floor)
	{
		// A negative x means the floor has no quest face position.
		if (!currentIsQuestFaceFloor || currentQuestFacePosition.x < 0)
			return;
		int x = (int)currentQuestFacePosition.x;
		int y = (int)currentQuestFacePosition.y;
		// This only applies where the face's tile holds 6.
		if (floor.grid[x, y] != 6)
			return;
		// A corridor light on the tile or any of its four neighbours means the face is not alone.
		// The neighbour reads need the tile to be off the floor's border.
		if (floor.cLightGrid[x, y] > 0 || floor.cLightGrid[x + 1, y] > 0 || floor.cLightGrid[x - 1, y] > 0 || floor.cLightGrid[x, y + 1] > 0 || floor.cLightGrid[x, y - 1] > 0)
			return;
		Corridor corridor = floor.corridors[floor.indexGrid[x, y]];
		int lightType = corridor.detailType.lightType;
		// Turns of 90, 180 and 270 from the face's own orientation are tried, so the face's wall
		// itself is never used.
		for (int turn = 90; turn < 360; turn += 90)
		{
			int side = (int)Mathf.Repeat(currentQuestFacePosition.z + turn, 360);
			int[] incs = OrientationIncs(side);
			// Only a wall tile (4) can carry the light.
			if (floor.grid[x + incs[0], y + incs[1]] != 4)
				continue;
			float rotation = side - (int)floor.type.lightWorldObjects[lightType].orientation;
			AddWorldObjectInstanceToCLights(floor, new Vector3(x, y, 0), Quaternion.Euler(0, rotation, 0), floor.type.lightWorldObjects[0], lightType);
			// The new light must be the last in corridorLights, so AddWorldObjectInstanceToCLights
			// has to append to it.
			floor.cLightGrid[x, y] = floor.corridorLights.length - 1;
			// Keeps environment features off the wall that now holds the light.
			addEnvFeaturesGrid[x + incs[0], y + incs[1]] = -1;
			// At most one light is added.
			return;
		}
	}

	// Takes the world objects off a room tile (tile.x, tile.y), to make way for a chest, a passage or a switch;
	// withEnemies also sends away the enemy markers standing on it.
	public virtual void ClearWOIsFromRoomTile(Room room, Vector3 tile, bool withEnemies)
	{
		// The loop runs backwards, so RemoveAt does not skip the next entry.
		for (int i = room.worldObjectInstances.length - 1; i >= 0; i--)
		{
			WorldObjectInstance wOI = (WorldObjectInstance)room.worldObjectInstances[i];
			if ((int)wOI.gridPos.x == (int)tile.x && (int)wOI.gridPos.y == (int)tile.y)
				room.worldObjectInstances.RemoveAt(i);
		}
		// objectGrid is room-relative. Tiles outside the room leave it untouched, and 0 frees the
		// tile.
		if (room.objectGrid != null && tile.x >= room.originX && tile.y >= room.originY && tile.x < room.originX + room.sizeX && tile.y < room.originY + room.sizeY)
			room.objectGrid[(int)tile.x - room.originX, (int)tile.y - room.originY] = 0;
		if (!withEnemies)
			return;
		for (int i = room.worldNMEMarkers.length - 1; i >= 0; i--)
		{
			// Markers hold world positions, so they are turned back into grid tiles to compare.
			Vector3 gridPos = WorldToGrid(((WorldNMEMarker)room.worldNMEMarkers[i]).position);
			if ((int)gridPos.x == (int)tile.x && (int)gridPos.y == (int)tile.y)
				room.worldNMEMarkers.RemoveAt(i);
		}
	}

	// Takes the world objects of a corridor tile off the wall that faces orientation (a passage opens there).
	public virtual void ClearWOIsFromCorridorTile(Floor floor, Corridor corridor, Vector3 tile, float orientation)
	{
		for (int i = corridor.worldObjectInstances.length - 1; i >= 0; i--)
		{
			WorldObjectInstance wOI = (WorldObjectInstance)corridor.worldObjectInstances[i];
			if ((int)wOI.gridPos.x != (int)tile.x || (int)wOI.gridPos.y != (int)tile.y)
				continue;
			float facing = Mathf.Repeat(wOI.rotation.eulerAngles.y + (int)wOI.worldObject.orientation, 360);
			// Loose objects always go. Fixed ones go only when they face within 45 degrees of
			// orientation. For example, rotation 80 on an object of orientation 0 faces 80, and
			// with orientation 90 the difference is 10, so it is removed.
			if (!wOI.worldObject.@fixed || Mathf.Abs(Mathf.DeltaAngle(facing, orientation)) < 45)
				corridor.worldObjectInstances.RemoveAt(i);
		}
		// The whole tile gets no environment features afterwards.
		addEnvFeaturesGrid[(int)tile.x, (int)tile.y] = -1;
	}

	// ------------------------------------------------------------------ special floors

	// The outward step from a special room's entrance tile (on its perimeter) into the corridor beside it.
	private int[] EntranceOutwardIncs(Room room, Vector4 entrance)
	{
		// Tests run west, east, then south; anything else steps north.
		if (entrance.x < room.originX) return new int[] { -1, 0 };
		if (entrance.x > room.originX + room.sizeX - 1) return new int[] { 1, 0 };
		if (entrance.y < room.originY) return new int[] { 0, -1 };
		return new int[] { 0, 1 };
	}

	// Places a special room (GenerateNewSpecialRoom type) with its perimeter and entrance (5, or 7 when locked) in the grid.
	private Room PlaceSpecialRoom(Floor floor, int index, int specialType, RoomDetailType detailType, int originX, int originY, bool lockedEntrance)
	{
		TypeAndPerimeterInGrid(floor, index, 10, originX, originY, detailType.fixedSizeX, detailType.fixedSizeY);
		floor.grid[originX + detailType.fixedEntranceX, originY + detailType.fixedEntranceY] = lockedEntrance ? 7 : 5;
		floor.indexGrid[originX + detailType.fixedEntranceX, originY + detailType.fixedEntranceY] = index;
		Room room = GenerateNewSpecialRoom(floor, originX, originY, specialType, index);
		// Special rooms have no combo partners.
		room.comboPartners = new Array();
		return room;
	}

	// Lays a corridor (2) from tile a to tile b along the shortest way over empty tiles (the tiles a and b included).
	private void LayCorridorBetween(Floor floor, Vector2 a, Vector2 b)
	{
		int sizeX = floor.grid.GetLength(0);
		int sizeY = floor.grid.GetLength(1);
		int[] from = new int[sizeX * sizeY];
		for (int i = 0; i < from.Length; i++)
			from[i] = -1;
		int start = (int)a.x * sizeY + (int)a.y;
		int goal = (int)b.x * sizeY + (int)b.y;
		System.Collections.Generic.Queue<int> open = new System.Collections.Generic.Queue<int>();
		open.Enqueue(start);
		// The start points to itself. Any value >= 0 marks a tile as reached, and the walk back
		// stops here.
		from[start] = start;
		while (open.Count > 0 && from[goal] < 0)
		{
			int tile = open.Dequeue();
			for (int d = 0; d < 4; d++)
			{
				int nx = tile / sizeY + (int)dirIncs[d].x;
				int ny = tile % sizeY + (int)dirIncs[d].y;
				// Border tiles (index 0 and size - 1) are never entered.
				if (nx < 1 || ny < 1 || nx >= sizeX - 1 || ny >= sizeY - 1 || from[nx * sizeY + ny] >= 0)
					continue;
				// Only empty (0) or corridor (2) tiles are crossed. The goal alone may be any
				// tile.
				if (floor.grid[nx, ny] != 0 && floor.grid[nx, ny] != 2 && nx * sizeY + ny != goal)
					continue;
				from[nx * sizeY + ny] = tile;
				open.Enqueue(nx * sizeY + ny);
			}
		}
		// When no path exists, the grid is left as it was.
		if (from[goal] < 0)
			return;
		// Walks back from the goal through from[] and makes every tile on the path corridor. The
		// break has to come after the start is written, because from[start] == start would
		// otherwise loop forever.
		for (int tile = goal; ; tile = from[tile])
		{
			floor.grid[tile / sizeY, tile % sizeY] = 2;
			if (tile == start)
				break;
		}
	}

	// A boss floor: the start room (the player's cell on the first floor, the stairs down otherwise) and the boss room
	// (bossRoomDetailType, special type 7 spider boss or 8 MM boss) joined by one corridor, all within the first rows.
	private void CreateBossFloorConditions(Floor floor, int bossType)
	{
		RoomDetailType startType = floor.number == 0 ? worldArrays.playerCell : floor.type.stairsDowns[0];
		RoomDetailType bossType2 = floor.type.bossRoomDetailType;
		floor.rooms = new Room[2];
		floor.exitLocked = false;
		// Room 0 is the start and room 1 the boss room. LoadActiveFloor starts the player in room
		// 0 when ascending and in room 1 otherwise.
		floor.rooms[0] = PlaceSpecialRoom(floor, 0, floor.number == 0 ? 1 : 3, startType, 1, 1, false);
		floor.playerStartX = 1;
		floor.playerStartY = 1;
		// The boss room starts four tiles past the start room and is made odd, like the start
		// room's origin 1. A start room 3 wide gives 8, which moves to 9.
		int bossX = 1 + startType.fixedSizeX + 4;
		if (bossX % 2 == 0) bossX++;
		floor.rooms[1] = PlaceSpecialRoom(floor, 1, bossType, bossType2, bossX, 1, false);
		floor.playerStartDownX = bossX;
		floor.playerStartDownY = 1;
		// Each room needs at least one entrance, and only the first entrance is joined.
		Vector4 startEntrance = (Vector4)floor.rooms[0].entrances[0];
		Vector4 bossEntrance = (Vector4)floor.rooms[1].entrances[0];
		int[] outA = EntranceOutwardIncs(floor.rooms[0], startEntrance);
		int[] outB = EntranceOutwardIncs(floor.rooms[1], bossEntrance);
		// The corridor runs between the tiles just outside the two entrances.
		LayCorridorBetween(floor, new Vector2(startEntrance.x + outA[0], startEntrance.y + outA[1]), new Vector2(bossEntrance.x + outB[0], bossEntrance.y + outB[1]));
		// The floor is marked verified here with no dead ends, and a secret entrance of (-1, -1,
		// -1) stands for none.
		floor.exitVerified = true;
		floor.deadEnds = new Array();
		floor.secretEntrance = new Vector3(-1, -1, -1);
	}

	public virtual void CreateSpiderBossRoomConditions(Floor floor)
	{
		CreateBossFloorConditions(floor, 7);
	}

	// The king's boss room is the last floor (its way out ends the game); his champion waits in the room's middle.
	public virtual void CreateBossRoomConditions(Floor floor)
	{
		CreateBossFloorConditions(floor, 8);
		floor.endFloor = true;
		Room room = floor.rooms[1];
		// sizeX / 2 is integer division: a 5x5 room at origin (9, 1) puts the champion on (11, 3).
		AddNMEMarker(room, P(room.originX + room.sizeX / 2, room.originY + room.sizeY / 2, 0), Vector3.zero, true, null, GetRandomNMETypeForRoom(room, null), 0);
	}

	// The last floor of the fancy dungeon before the management dungeon: it starts at the stairs down and ends at the
	// stairs out (a locked exit); smithy and shop as on other floors. Returns how many rooms it placed.
	public virtual int CreateSpikeRoomSystemConditions(Floor floor, WorldParameters worldParameters, int number, bool shopPresent, bool smithyPresent, bool spikeRoomSystemMade)
	{
		int currentRoom = 0;
		spikesRoomMasterSystemIndex = -1;
		int auxRand = Random.Range(0, floor.type.stairsDowns.Length);
		// Each special room asks for its size plus a margin of 2. origin[0] == -1 means no place
		// was found.
		int[] origin = MakeProperOrigin(floor, worldParameters, floor.type.stairsDowns[auxRand].fixedSizeX + 2, floor.type.stairsDowns[auxRand].fixedSizeY + 2, true);
		// On failure, rerollFloorGlobal is set and the count of rooms placed so far is returned.
		if (origin[0] == -1) { rerollFloorGlobal = true; return 0; }
		floor.rooms[currentRoom] = PlaceSpecialRoom(floor, currentRoom, 3, floor.type.stairsDowns[auxRand], origin[0], origin[1], false);
		floor.rooms[currentRoom].detailType = floor.type.stairsDowns[auxRand];
		floor.playerStartX = origin[0];
		floor.playerStartY = origin[1];
		currentRoom++;
		// This is set before the stairs out are placed, so it stays set even when placing them
		// fails.
		floor.endFloor = true;
		origin = MakeProperOrigin(floor, worldParameters, floor.type.stairsOut.fixedSizeX + 2, floor.type.stairsOut.fixedSizeY + 2, true);
		if (origin[0] == -1) { rerollFloorGlobal = true; return currentRoom; }
		// Index 1 holds the stairs out, behind a locked entrance (7), which is the room
		// LoadActiveFloor uses when not ascending.
		floor.rooms[currentRoom] = PlaceSpecialRoom(floor, currentRoom, 6, floor.type.stairsOut, origin[0], origin[1], true);
		floor.playerStartDownX = origin[0];
		floor.playerStartDownY = origin[1];
		currentRoom++;
		if (smithyPresent)
		{
			origin = MakeProperOrigin(floor, worldParameters, floor.type.smithy.fixedSizeX + 2, floor.type.smithy.fixedSizeY + 2, true);
			if (origin[0] == -1) { rerollFloorGlobal = true; return currentRoom; }
			floor.rooms[currentRoom] = PlaceSpecialRoom(floor, currentRoom, 4, floor.type.smithy, origin[0], origin[1], false);
			currentRoom++;
		}
		if (shopPresent)
		{
			origin = MakeProperOrigin(floor, worldParameters, floor.type.shop.fixedSizeX + 2, floor.type.shop.fixedSizeY + 2, true);
			if (origin[0] == -1) { rerollFloorGlobal = true; return currentRoom; }
			floor.rooms[currentRoom] = PlaceSpecialRoom(floor, currentRoom, 5, floor.type.shop, origin[0], origin[1], false);
			currentRoom++;
		}
		return currentRoom;
	}

	// ------------------------------------------------------------------ spikes rooms

	// A 3x3 spikes room is a shaft: auxArray[0] = {side shaft A, side shaft B, island end, island side, prefab, has pit},
	// auxArray[1] = {start angle, one climbing rock (additionalPrefabs 0..3) per level, end}; no side shafts here.
	public virtual void CreateSpikesRoom3x3(Floor floor, Room room)
	{
		room.auxArray = new Array();
		Array shaft = new Array();
		// The first four entries are -1: no side shafts, no island end and no island side. Prefab
		// 0 and a pit (1) follow.
		shaft.Push(-1);
		shaft.Push(-1);
		shaft.Push(-1);
		shaft.Push(-1);
		shaft.Push(0);
		shaft.Push(1);
		room.auxArray.Push(shaft);
		Array rocks = new Array();
		// The start angle is a multiple of 90. It is followed by one rock per level above the
		// first, then 0 to close, so height 3 gives {angle, r, r, 0}.
		rocks.Push(90 * Random.Range(0, 4));
		for (int i = 1; i < room.height; i++)
			rocks.Push(Random.Range(0, 4));
		rocks.Push(0);
		room.auxArray.Push(rocks);
		if (room.objectGrid == null)
			room.objectGrid = new int[room.sizeX, room.sizeY];
		// The middle tile is marked 100 in objectGrid, and bombers never target it.
		room.objectGrid[1, 1] = 100;
		invalidBomberTargetGrid[room.originX + 1, room.originY + 1] = true;
	}

	// A large spikes room: a spiked floor with a raised spot in one corner (the journey's end, level 1).
	// auxArray = {upper exit entry, upper target entry, {x, y, floor variant, spike layout, orientation}}.
	// Returns the spot (x, y, level).
	public virtual Vector3 CreateSpikesRoomLarge(Floor floor, Room room)
	{
		Vector2[] corners = new Vector2[] { new Vector2(room.originX, room.originY), new Vector2(room.originX, room.originY + room.sizeY - 1), new Vector2(room.originX + room.sizeX - 1, room.originY + room.sizeY - 1), new Vector2(room.originX + room.sizeX - 1, room.originY) };
		int[] cornerOrientations = new int[] { 45, 135, 225, 315 };
		int pick = Random.Range(0, 4);
		// Corners are tried in turn from a random start. When every corner has an entrance near,
		// pick keeps its random first value.
		for (int i = 0; i < 4; i++)
		{
			int c = (pick + i) % 4;
			if (!EntranceNear((int)corners[c].x, (int)corners[c].y, floor))
			{
				pick = c;
				break;
			}
		}
		room.auxArray = new Array();
		room.auxArray.Push(new Array());
		room.auxArray.Push(new Array());
		Array spot = new Array();
		spot.Push((int)corners[pick].x);
		spot.Push((int)corners[pick].y);
		spot.Push(Random.Range(0, 2));
		// A 5x5 room always takes layout 4; other sizes take one of 0..3.
		spot.Push(room.sizeX == 5 && room.sizeY == 5 ? 4 : Random.Range(0, 4));
		spot.Push(cornerOrientations[pick]);
		room.auxArray.Push(spot);
		if (room.objectGrid == null)
			room.objectGrid = new int[room.sizeX, room.sizeY];
		room.objectGrid[(int)corners[pick].x - room.originX, (int)corners[pick].y - room.originY] = 100;
		return new Vector3(corners[pick].x, corners[pick].y, 1);
	}

	// ------------------------------------------------------------------ upper arcades

	// The upper arcade: a catwalk (2) one level up along the room's walls, reached by stairs (10) in one corner
	// that has no entrance beside it. extraGrid holds it (GetCatwalkStairsRotation reads it).
	public virtual Vector2[,] GetUpperArcade(Room room)
	{
		Vector2[,] grid = new Vector2[room.sizeX, room.sizeY];
		for (int x = 0; x < room.sizeX; x++)
			for (int y = 0; y < room.sizeY; y++)
				if (x == 0 || y == 0 || x == room.sizeX - 1 || y == room.sizeY - 1)
					grid[x, y] = new Vector2(2, 0);
		Vector2[] corners = new Vector2[] { new Vector2(0, 0), new Vector2(0, room.sizeY - 1), new Vector2(room.sizeX - 1, room.sizeY - 1), new Vector2(room.sizeX - 1, 0) };
		int start = Random.Range(0, 4);
		for (int i = 0; i < 4; i++)
		{
			Vector2 c = corners[(start + i) % 4];
			// i == 3 takes the last corner tried anyway, so the stairs are always placed.
			if (i == 3 || !RoomEntranceBeside(room, room.originX + (int)c.x, room.originY + (int)c.y))
			{
				grid[(int)c.x, (int)c.y] = new Vector2(10, 0);
				break;
			}
		}
		return grid;
	}

	// The catwalk tile farthest from the arcade's stairs: (x, y) in the room and its level, 1.
	public virtual Vector3 GetUpperArcadePrimeRE(Vector2[,] extraGrid)
	{
		Vector2 stairs = Vector2.zero;
		for (int x = 0; x < extraGrid.GetLength(0); x++)
			for (int y = 0; y < extraGrid.GetLength(1); y++)
				if (extraGrid[x, y].x >= 10)
					stairs = new Vector2(x, y);
		Vector3 farthest = new Vector3(stairs.x, stairs.y, 1);
		float distance = -1;
		for (int x = 0; x < extraGrid.GetLength(0); x++)
			for (int y = 0; y < extraGrid.GetLength(1); y++)
				if (extraGrid[x, y].x > 0 && extraGrid[x, y].x < 10 && (new Vector2(x, y) - stairs).sqrMagnitude > distance)
				{
					distance = (new Vector2(x, y) - stairs).sqrMagnitude;
					farthest = new Vector3(x, y, 1);
				}
		return farthest;
	}

	// World positions on the catwalk, but for its stairs and the journey spot, where loot crates can stand.
	public virtual Array UpperArcadePositions(Room room, Vector2 ulCornerIsAJourney)
	{
		Array positions = new Array();
		if (room.extraGrid == null)
			return positions;
		for (int x = 0; x < room.extraGrid.GetLength(0); x++)
			for (int y = 0; y < room.extraGrid.GetLength(1); y++)
				if (room.extraGrid[x, y].x > 0 && room.extraGrid[x, y].x < 10 && !(x == (int)ulCornerIsAJourney.x && y == (int)ulCornerIsAJourney.y))
					positions.Push(P(room.originX + x, room.originY + y, 1));
		return positions;
	}

	// ------------------------------------------------------------------ objects of rooms with a height grid

	// Rooms with a height grid (masterGrid: master rooms, chasms, bubble rooms, raised cellars) place their large
	// objects on free tiles at their height and their medium objects against walls and ledges; others return false
	// and take the ordinary placement.
	public virtual bool AddLargeAndMediumObjectsToRoom(Floor floor, Room room, int maxObjectsLarge, int maxObjectsMedium, bool naturalTreasure)
	{
		// Without a height grid nothing is placed.
		if (room.masterGrid == null)
			return false;
		InvalidateObjectGridAroundPlatform(room);
		Array posArray = EligiblePositions(floor, room.originX, room.originY, room.objectGrid, room);
		for (int i = 0; i < maxObjectsLarge && posArray.length > 0; i++)
		{
			// Each picked tile is removed, so no tile takes two large objects.
			int pick = Random.Range(0, posArray.length);
			Vector3 tile = (Vector3)posArray[pick];
			posArray.RemoveAt(pick);
			WorldObject wO;
			int index;
			bool universal = true;
			// With naturalTreasure, the first large object is always the floor's standard chest.
			if (naturalTreasure && i == 0)
			{
				index = 0;
				wO = floor.type.standardChest;
			}
			else if (room.detailType.objectsLarge.Length > 0 && !(Random.value < room.detailType.universalLargeProb))
			{
				index = Random.Range(0, room.detailType.objectsLarge.Length);
				wO = room.detailType.objectsLarge[index];
				universal = false;
			}
			else
			{
				index = Random.Range(0, floor.type.largeWOsUniversal.Length);
				wO = floor.type.largeWOsUniversal[index];
			}
			Vector3 center = P(room.originX + (int)tile.x, room.originY + (int)tile.y, 0);
			// masterGrid counts half boxes: a value of 2 lifts the object by one box, which is one
			// level as ConstructArcade stacks them.
			center.y += room.masterGrid[(int)tile.x, (int)tile.y] * HalfBoxSize();
			// Fixed objects face the tile's z, corrected by their own orientation. A negative z,
			// or a loose object, takes a random turn.
			Quaternion rotation = Quaternion.Euler(0, wO.@fixed && tile.z >= 0 ? tile.z - (int)wO.orientation : Random.Range(0, 360), 0);
			AddWorldObjectInstance(room, center, rotation, wO, index, universal, new Vector2(room.originX + tile.x, room.originY + tile.y), null);
			room.objectGrid[(int)tile.x, (int)tile.y] = 2;
			if (wO.carrier)
				SetTable(floor, room, (WorldObjectInstance)room.worldObjectInstances[room.worldObjectInstances.length - 1], null);
		}
		AddMediumWOIsAtPositions(floor, room, EligibleMediumPositionsAtWalls(false, floor, room, false, false, false), maxObjectsMedium);
		return true;
	}

	// ------------------------------------------------------------------ studies

	// A study's pulpit: a spot against a wall, away from the entrances, facing the middle of the room.
	// Kept in the study's aux row (12, 13: tile, 14: orientation). False when no wall tile is free.
	public virtual bool CreateStudyPulpit(Floor floor, Room room)
	{
		Array tiles = GetAllWallTiles(room);
		for (int i = tiles.length - 1; i >= 0; i--)
		{
			Vector3 t = (Vector3)tiles[i];
			// Wall tiles near an entrance, or already holding an object, are dropped, back to
			// front.
			if (EntranceNear((int)t.x, (int)t.y, floor) || (room.objectGrid != null && room.objectGrid[(int)t.x - room.originX, (int)t.y - room.originY] != 0))
				tiles.RemoveAt(i);
		}
		if (tiles.length == 0)
			return false;
		Vector3 spot = (Vector3)tiles[Random.Range(0, tiles.length)];
		SetStudyAuxValue(room, 12, (int)spot.x);
		SetStudyAuxValue(room, 13, (int)spot.y);
		// Wall tiles face the wall, so adding 180 turns the pulpit into the room: 90 becomes 270.
		SetStudyAuxValue(room, 14, (int)Mathf.Repeat(spot.z + 180, 360));
		if (room.objectGrid == null)
			room.objectGrid = new int[room.sizeX, room.sizeY];
		room.objectGrid[(int)spot.x - room.originX, (int)spot.y - room.originY] = 100;
		return true;
	}

	// The sides of a study across which a library lies one wall away, in the same part of the floor:
	// (incX, incY, the column or row of the roof beam, that room's index).
	public virtual Array PossibleRoofs(Floor floor, Room room, bool exitWalkerThrough, bool targetWalkerThrough)
	{
		Array sides = new Array();
		// Corner tiles are left out; only columns and rows strictly inside the room are used.
		for (int x = room.originX + 1; x < room.originX + room.sizeX - 1; x++)
		{
			AddPossibleRoof(floor, sides, x, room.originY + room.sizeY, x, room.originY + room.sizeY + 1, new Vector2(0, 1), x, exitWalkerThrough, targetWalkerThrough);
			AddPossibleRoof(floor, sides, x, room.originY - 1, x, room.originY - 2, new Vector2(0, -1), x, exitWalkerThrough, targetWalkerThrough);
		}
		for (int y = room.originY + 1; y < room.originY + room.sizeY - 1; y++)
		{
			AddPossibleRoof(floor, sides, room.originX + room.sizeX, y, room.originX + room.sizeX + 1, y, new Vector2(1, 0), y, exitWalkerThrough, targetWalkerThrough);
			AddPossibleRoof(floor, sides, room.originX - 1, y, room.originX - 2, y, new Vector2(-1, 0), y, exitWalkerThrough, targetWalkerThrough);
		}
		return sides;
	}

	private void AddPossibleRoof(Floor floor, Array sides, int wallX, int wallY, int otherX, int otherY, Vector2 incs, int line, bool exitWalkerThrough, bool targetWalkerThrough)
	{
		// Only the far tile is bounds-checked; the wall tile lies between it and the room.
		if (otherX < 0 || otherY < 0 || otherX >= floor.grid.GetLength(0) || otherY >= floor.grid.GetLength(1))
			return;
		if (floor.grid[wallX, wallY] != 4 || floor.grid[otherX, otherY] != 3)
			return;
		Room other = floor.rooms[floor.indexGrid[otherX, otherY]];
		if (other.detailType.architectureType != ArchitectureType.Library)
			return;
		// The library must share both walker flags and have no combo partners.
		if (other.exitWalkerThrough != exitWalkerThrough || other.targetWalkerThrough != targetWalkerThrough || other.comboPartners.length > 0)
			return;
		sides.Push(new Vector4(incs.x, incs.y, line, other.arrayIndex));
	}

	// ------------------------------------------------------------------ building rooms

	// The whole-room ceiling piece by room size (3x3 base, 3x5 tile, 5x5 top) at the room's height.
	private void ConstructRoomCeilingPiece(Room room)
	{
		GameObject prefab = null;
		Quaternion rotation = Quaternion.identity;
		// A 3x3 room gives 6 and a 3x5 or 5x3 room gives 8, turned 90 when wider in x. Any other
		// size takes the top piece.
		int size = room.sizeX + room.sizeY;
		if (size == 6)
			prefab = room.detailType.columnPrefabBase;
		else if (size == 8)
		{
			prefab = room.detailType.columnPrefabTile;
			if (room.sizeX > room.sizeY)
				rotation = Quaternion.Euler(0, 90, 0);
		}
		else
			prefab = room.detailType.columnPrefabTop;
		// The middle tile comes from integer division: a 5x3 room at (4, 2) centres on (6, 3).
		GameObject piece = (GameObject)Instantiate(prefab, P(room.originX + room.sizeX / 2, room.originY + room.sizeY / 2, room.height), rotation);
		piece.transform.parent = roomArchitecture;
	}

	// A torture chamber (also the walls of a mini maze): its ceiling, as the master rooms of the fancy dungeon have it.
	public virtual void ConstructTortureChamber(Room room)
	{
		ConstructRoomCeilingPiece(room);
	}

	// An arcade: a column (base, shafts, top) at every inner crossing of its tiles and a ceiling box over each tile;
	// an upper arcade (extraGrid) adds its catwalk and stairs one level up.
	public virtual void ConstructArcade(Floor floor, Room room)
	{
		float half = HalfBoxSize();
		GameObject go;
		for (int x = 1; x < room.sizeX; x++)
		{
			for (int y = 1; y < room.sizeY; y++)
			{
				// Columns stand on the inner tile corners, half a box back from tile (x, y). A 3x3
				// room gets 2 x 2 = 4 columns.
				Vector3 corner = P(room.originX + x, room.originY + y, 0) - new Vector3(half, 0, half);
				go = (GameObject)Instantiate(room.detailType.columnPrefabBase, corner, Quaternion.identity);
				go.transform.parent = roomArchitecture;
				// The base is at ground, shafts at levels 1..height-1 and the top at height, with
				// each level two half boxes up.
				for (int h = 1; h < room.height; h++)
				{
					go = (GameObject)Instantiate(room.detailType.columnPrefabTile, corner + new Vector3(0, h * 2 * half, 0), Quaternion.identity);
					go.transform.parent = roomArchitecture;
				}
				go = (GameObject)Instantiate(room.detailType.columnPrefabTop, corner + new Vector3(0, room.height * 2 * half, 0), Quaternion.identity);
				go.transform.parent = roomArchitecture;
			}
		}
		for (int x = room.originX; x < room.originX + room.sizeX; x++)
		{
			for (int y = room.originY; y < room.originY + room.sizeY; y++)
			{
				go = (GameObject)Instantiate(room.detailType.ceilingBox, P(x, y, room.height), Quaternion.identity);
				go.transform.parent = roomArchitecture;
				if (room.extraGrid == null)
					continue;
				Vector2 cell = room.extraGrid[x - room.originX, y - room.originY];
				if (cell.x >= 10)
				{
					// The stairs stand at ground level and catwalk pieces at level 1.
					go = (GameObject)Instantiate(floor.type.stairs, P(x, y, 0), GetCatwalkStairsRotation(room.extraGrid, x - room.originX, y - room.originY));
					go.transform.parent = roomArchitecture;
				}
				else if (cell.x > 0)
				{
					go = (GameObject)Instantiate(room.detailType.columnPrefabHTile, P(x, y, 1), Quaternion.identity);
					go.transform.parent = roomArchitecture;
				}
			}
		}
	}

	// A cave: rock on every tile that its cave grid (miniMaze, from CreateCave) leaves closed, a ceiling over it all.
	public virtual void ConstructCave(Floor floor, Room room)
	{
		GameObject go;
		for (int x = 0; x < room.sizeX; x++)
		{
			for (int y = 0; y < room.sizeY; y++)
			{
				// Without a cave grid, only the ceiling is built. Rock tiles are marked 1 in
				// mapTilesAux.
				if (room.miniMaze != null && !room.miniMaze[x, y])
				{
					go = (GameObject)Instantiate(room.detailType.columnPrefabBase, P(room.originX + x, room.originY + y, 0), Quaternion.Euler(0, 90 * Random.Range(0, 4), 0));
					go.transform.parent = roomArchitecture;
					mapTilesAux[room.originX + x, room.originY + y] = 1;
				}
				go = (GameObject)Instantiate(room.detailType.ceilingBox, P(room.originX + x, room.originY + y, room.height), Quaternion.identity);
				go.transform.parent = roomArchitecture;
			}
		}
	}

	// The walls of a mini maze: its grid (miniMaze, twice the room's resolution) is carved where true; every closed
	// cell between two tiles gets a wall piece (additionalPrefabs[0]), every closed crossing a column.
	public virtual void ConstructMiniMaze(Room room)
	{
		float half = HalfBoxSize();
		Vector3 origin = P(room.originX, room.originY, 0);
		GameObject go;
		for (int i = 0; i < room.miniMaze.GetLength(0); i++)
		{
			for (int j = 0; j < room.miniMaze.GetLength(1); j++)
			{
				// Cells with even i and j are tile middles and never get a piece. Cells with odd i
				// and j are crossings and get columns. Mixed cells lie between two tiles and get
				// walls, turned 90 where i is odd.
				if (room.miniMaze[i, j] || (i % 2 == 0 && j % 2 == 0))
					continue;
				// Each cell is half a box, so cell i = 2 is the next tile's middle.
				Vector3 position = origin + new Vector3(i * half, 0, j * half);
				if (i % 2 == 1 && j % 2 == 1)
					go = (GameObject)Instantiate(room.detailType.columnPrefabBase, position, Quaternion.identity);
				else
					go = (GameObject)Instantiate(room.detailType.additionalPrefabs[0], position, Quaternion.Euler(0, i % 2 == 1 ? 90 : 0, 0));
				go.transform.parent = roomArchitecture;
			}
		}
	}

	// A study: its inner room (aux 11 = 0) or its pulpit (aux 11 = 1, the room's base prefab at aux 12, 13 facing 14),
	// its paintings, and its ceiling (roof flats where a roof beam crosses it).
	public virtual void ConstructStudy(Floor floor, Room room)
	{
		IList aux = (IList)room.auxArray[0];
		// Aux values are boxed, and Convert.ToInt32 reads them whatever their number type. Any
		// value but 0 or 1 builds neither.
		if (Convert.ToInt32(aux[11]) == 0)
			ConstructStudyInnerRoom(floor, room);
		else if (Convert.ToInt32(aux[11]) == 1)
		{
			GameObject pulpit = (GameObject)Instantiate(room.detailType.basePrefab, P(Convert.ToInt32(aux[12]), Convert.ToInt32(aux[13]), 0), Quaternion.Euler(0, Convert.ToInt32(aux[14]), 0));
			pulpit.transform.parent = roomArchitecture;
		}
		// Combo rooms take the combo ceiling first. Otherwise roof flats are used where
		// auxArray[1] lists any, and the plain study ceiling in all other cases.
		if (room.comboPartners.length > 0)
			ConstructComboRoomCeiling(floor, room);
		else if (room.auxArray.length > 1 && ((Array)room.auxArray[1]).length > 0)
			ConstructRoofFlats(floor, room);
		else
			ConstructStudyCeiling(floor, room);
	}

	// A falling ceiling: the room's ceiling block (its base prefab) hangs at the top of the room, ready to come down.
	public virtual void ConstructFallingCeiling(Floor floor, Room room)
	{
		// The block hangs one level below the room's height.
		GameObject ceiling = (GameObject)Instantiate(room.detailType.basePrefab, P(room.originX + room.sizeX / 2, room.originY + room.sizeY / 2, room.height - 1), Quaternion.identity);
		ceiling.transform.parent = roomArchitecture;
	}

	// A secret passage one level up: passage pieces from start to end along passageOrientation, an arch where it
	// opens into the room (entryOrientation).
	public virtual void ConstructUpperPassage(Floor floor, Vector2 start, Vector2 end, int entryOrientation, int passageOrientation, int length, int level)
	{
		int[] incs = OrientationIncs((int)Mathf.Repeat(passageOrientation, 360));
		// Steps are at least the distance from start to end: start (2, 3), end (2, 6) and length 0
		// give 3 steps and 4 pieces.
		int steps = Mathf.Max(length, Mathf.Abs((int)(end.x - start.x)) + Mathf.Abs((int)(end.y - start.y)));
		int x = (int)start.x;
		int y = (int)start.y;
		GameObject go;
		for (int i = 0; i <= steps; i++)
		{
			go = (GameObject)Instantiate(floor.type.secretPassagePrefabs[0], P(x, y, level), Quaternion.Euler(0, passageOrientation, 0));
			go.transform.parent = roomArchitecture;
			mapTilesAux[x, y] = -1;
			// Stops on reaching end. When end is off the line, steps + 1 pieces are laid.
			if (x == (int)end.x && y == (int)end.y)
				break;
			x += incs[0];
			y += incs[1];
		}
		go = (GameObject)Instantiate(floor.type.simpleArchPrefab, P((int)start.x, (int)start.y, level), Quaternion.Euler(0, entryOrientation, 0));
		go.transform.parent = roomArchitecture;
	}

	// Secret stairs up from a room's wall: two flights (floor.type.stairs) and the arch where they open into the room.
	public virtual void ConstructSecretStairs(Floor floor, Vector2 entry, Vector2 firstFlight, Vector2 secondFlight, float roomOrientation, float firstOrientation, float secondOrientation)
	{
		// The first flight is at ground level; the second flight and the arch are at level 1.
		GameObject go = (GameObject)Instantiate(floor.type.stairs, P((int)firstFlight.x, (int)firstFlight.y, 0), Quaternion.Euler(0, firstOrientation, 0));
		go.transform.parent = roomArchitecture;
		go = (GameObject)Instantiate(floor.type.stairs, P((int)secondFlight.x, (int)secondFlight.y, 1), Quaternion.Euler(0, secondOrientation, 0));
		go.transform.parent = roomArchitecture;
		go = (GameObject)Instantiate(floor.type.simpleArchPrefab, P((int)entry.x, (int)entry.y, 1), Quaternion.Euler(0, roomOrientation, 0));
		go.transform.parent = roomArchitecture;
		mapTilesAux[(int)firstFlight.x, (int)firstFlight.y] = -1;
		mapTilesAux[(int)secondFlight.x, (int)secondFlight.y] = -1;
	}

	// ------------------------------------------------------------------ loading a floor

	// Builds the active floor of the active world (the one the character stands on) from the grids the generator left:
	// floor planes, walls, doors, rooms with their objects and enemy markers, corridors, lights and the extras,
	// the enemies' waypoints and the map; then puts the player at the start (ascending: the stairs down or the cell).
	public virtual IEnumerator LoadActiveFloor(bool ascending)
	{
		// Cleared first, so anything waiting on floorLoaded holds until the last step.
		floorLoaded = false;
		ClearOutWorldEnemies();
		ClearOutGOs();
		// The yields spread the building over frames, one stage each, with a loading dot after
		// each stage.
		yield return new WaitForEndOfFrame();
		// With no active character, floor 0 is loaded, and the index is clamped into the world's
		// floors.
		int floorIndex = characterData.activeCharacter != null ? characterData.activeCharacter.floor : 0;
		activeFloor = (Floor)activeWorld.floors[Mathf.Clamp(floorIndex, 0, activeWorld.floors.length - 1)];
		Floor floor = activeFloor;
		int sizeX = floor.grid.GetLength(0);
		int sizeY = floor.grid.GetLength(1);
		heightGrid = new int[sizeX, sizeY];
		unspawnedMarkers = new Array();
		// These per-room arrays are sized to this floor's rooms.
		skullReloadStationsByRoom = new GameObject[floor.rooms.Length];
		comboCeilingsDone = new bool[floor.rooms.Length];
		comboMasterStuffDone = new bool[floor.rooms.Length];
		didTheseJustNow = new bool[floor.rooms.Length];
		activeChallengeRoomIndex = -1;
		mapSpawnedThisFloor = false;
		// Adjacency is filled only where it is missing.
		for (int i = 0; i < floor.rooms.Length; i++)
			if (floor.rooms[i].adjacentRooms == null)
				floor.rooms[i].SetAdjacents(floor);
		floorMaker.Set(floor, 10);
		globalGameControls.IncLoadingDots();
		yield return new WaitForEndOfFrame();

		ConstructPerimeters(floor, activeWorld.parameters);
		ConstructOuterWalls(floor);
		for (int i = 0; i < floor.rooms.Length; i++)
			ConstructRoom(floor, floor.rooms[i]);
		ConstructRoomWalls(floor);
		globalGameControls.IncLoadingDots();
		yield return new WaitForEndOfFrame();

		for (int i = 0; i < floor.corridors.Length; i++)
			ConstructCorridor(floor, floor.corridors[i]);
		ConstructCorridorLights(floor);
		ConstructUpperWalls(floor);
		ConstructFloorBoxesAndPits(floor);
		ConstructAllRoofBeams(floor);
		for (int i = 0; i < spikesTileRows.length; i++)
			ConstructSpikesTileRow((Vector4)spikesTileRows[i]);
		ConstructCodeScroll(floor);
		// No savegame console or item hatch is built on a floor whose exit is unverified, or while
		// doingBossRoom is set.
		if (floor.exitVerified && !doingBossRoom)
		{
			ConstructSavegameConsole(floor);
			ConstructItemHatch(floor);
		}
		ConstructAllMosses();
		ConstructAllCockroaches();
		ConstructAllExtraCobwebs(floor);
		globalGameControls.IncLoadingDots();
		yield return new WaitForEndOfFrame();

		// Waypoints and the map come after all of the floor's geometry.
		satanPathfinding.MakeAllWaypoints(floor, dungeonOrigin);
		minimap.BuildMap(floor);
		mapSpawnedThisFloor = true;

		// On the special floors made here, room 0 is the start end and room 1 the other. A
		// one-room floor uses room 0 either way.
		Room startRoom = floor.rooms[ascending ? 0 : Mathf.Min(1, floor.rooms.Length - 1)];
		playerStartPosition = startRoom.middlePosition;
		PutPlayerOnStartPos();
		previousPlayerPosition = Vector3.zero;
		DisableAllLights();
		EnableActiveLights(new Vector2(startRoom.originX, startRoom.originY), false, startRoom.arrayIndex);
		LoadWorldItems();
		// Set last, once the player and lights are in place.
		floorLoaded = true;
	}

	// The story screen that shows while a new game's first floor is made (GlobalGameControls waits on storyScreenActive).
	public virtual IEnumerator SpawnStoryScreen()
	{
		GlobalGameControls.mainMenuFunctions.JustShowStoryScreen();
		yield return new WaitForEndOfFrame();
	}

	// The stairs up (UseStairs, late-bound "FloorUp"; also the restart after death): on to the next floor, behind
	// GlobalGameControls' loading screen (FloorLoad, which ends in EnterFloor: "DUNGEON FLOOR n", controls back on).
	public virtual void FloorUp()
	{
		if (activeFloor.endFloor) { globalGameControls.FinishGame(); return; }   // the way out of the last floor
		// The loading screen runs on globalGameControls while this object regenerates the floor.
		globalGameControls.StartCoroutine(globalGameControls.FloorLoad());
		StartCoroutine(RegenActiveFloor());
	}

	// The stairs down (UseStairs, late-bound "FloorDown").
	public virtual void FloorDown()
	{
		StartCoroutine(RegenPrevFloor());
	}
}
