/*
 * Builds room geometry for two special room layouts by instantiating prefabs from the room's
 * detailType at grid positions from P and parenting each one under roomArchitecture, so all of a
 * room's pieces share one parent. ConstructCeremonialChamber and ConstructCellBlock pick prefabs
 * and rotations from room.miniMaze, room.extraGrid, floor.secretPassageGrid and the entrance
 * helpers. Where a tile holds a locked door, both builders find its entry in floor.lockedDoors and
 * copy that entry's index, z value, grid coordinates and open state from floor.doorOpenGrid into
 * the door's DoorInteractionSimple. The remaining helpers answer tile queries by scanning
 * floor.lockedDoors, reading x, y and z through dynamic property lookup.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
	/// <summary>
	/// Picks one of three layouts from the room size: 3x5 or 5x3, any other room with sizeX 3, and
	/// everything else. Flags in room.miniMaze choose between paired prefab variants.
	/// </summary>
	public virtual void ConstructCeremonialChamber(Floor floor, Room room)
	{
		GameObject prefab = null;
		GameObject instance = null;
		Vector3 position = default(Vector3);
		Quaternion rotation = default(Quaternion);
		// Only the two elongated shapes take this branch; a 3x3 room falls to the sizeX == 3 case
		// below.
		if ((room.sizeX == 3 && room.sizeY == 5) || (room.sizeX == 5 && room.sizeY == 3))
		{
			// True for 3x5, where the long axis runs along Y; false for 5x3.
			bool isLongAlongY = room.sizeX == 3;
			if (isLongAlongY)
			{
				position = P(room.originX, room.originY, 0);
				rotation = Quaternion.identity;
			}
			else
			{
				// A 5x3 room anchors at its far Y row and turns 90 degrees. For origin (10,20)
				// that is P(10,22,0), against P(10,20,0) for a 3x5 room.
				position = P(room.originX, room.originY + room.sizeY - 1, 0);
				rotation = Quaternion.Euler(0f, 90f, 0f);
			}
			prefab = room.detailType.ceilingBox;
			instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
			instance.transform.parent = roomArchitecture;
			// miniMaze[0,3] is a room-wide flag here; it also picks prefab 5 or 4 for the centre
			// pieces below.
			if (room.miniMaze[0, 3])
			{
				prefab = room.detailType.columnPrefabHTile;
			}
			else
			{
				prefab = room.detailType.columnPrefabTop;
			}
			instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
			instance.transform.parent = roomArchitecture;
			// Walks the three middle tiles of the long axis. miniMaze[0,i] decides each tile's
			// side prefab (8 or 7) and centre piece.
			for (int i = 0; i < 3; i++)
			{
				if (room.miniMaze[0, i])
				{
					prefab = room.detailType.additionalPrefabs[8];
				}
				else
				{
					prefab = room.detailType.additionalPrefabs[7];
				}
				// Puts a pair of facing pieces on the two long walls. For a 3x5 room at (10,20)
				// they sit at (10,21..23) turned 90 and (12,21..23) turned 270. For a 5x3 room
				// they sit at (11..13,20) turned 0 and (11..13,22) turned 180.
				if (isLongAlongY)
				{
					rotation = Quaternion.Euler(0f, 90f, 0f);
					position = P(room.originX, room.originY + 1 + i, 0);
					instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
					instance.transform.parent = roomArchitecture;
					rotation = Quaternion.Euler(0f, 270f, 0f);
					position = P(room.originX + room.sizeX - 1, room.originY + 1 + i, 0);
					instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
					instance.transform.parent = roomArchitecture;
				}
				else
				{
					rotation = Quaternion.Euler(0f, 0f, 0f);
					position = P(room.originX + 1 + i, room.originY, 0);
					instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
					instance.transform.parent = roomArchitecture;
					rotation = Quaternion.Euler(0f, 180f, 0f);
					position = P(room.originX + 1 + i, room.originY + room.sizeY - 1, 0);
					instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
					instance.transform.parent = roomArchitecture;
				}
				// Centre of the tile row: (11,21..23) for the 3x5 example and (11..13,21) for the
				// 5x3 one.
				if (isLongAlongY)
				{
					position = P(room.originX + 1, room.originY + 1 + i, 0);
					rotation = Quaternion.Euler(0f, 270f, 0f);
				}
				else
				{
					position = P(room.originX + 1 + i, room.originY + 1, 0);
					rotation = Quaternion.identity;
				}
				if (room.miniMaze[0, i])
				{
					if (room.miniMaze[0, 3])
					{
						prefab = room.detailType.additionalPrefabs[5];
					}
					else
					{
						prefab = room.detailType.additionalPrefabs[4];
					}
					instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
					instance.transform.parent = roomArchitecture;
				}
				else
				{
					// An unset tile gets prefab 2 plus a floor plane. The plane is placed after it
					// so that the position change below affects only the plane.
					prefab = room.detailType.additionalPrefabs[2];
					instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
					instance.transform.parent = roomArchitecture;
					prefab = floor.type.floorPlane;
					// Lowers y by half of globalGameControls.boxSize. The value is read by name
					// and divided through the Boo runtime, then converted to float.
					position.y -= Convert.ToSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"), 2));
					if (isLongAlongY)
					{
						rotation = Quaternion.Euler(270f, 0f, 0f);
					}
					else
					{
						rotation = Quaternion.Euler(270f, 90f, 0f);
					}
					instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
					instance.transform.parent = roomArchitecture;
				}
			}
		}
		else
		{
			// Non-elongated rooms anchor at the origin with no rotation.
			position = P(room.originX, room.originY, 0);
			rotation = Quaternion.identity;
			// A sizeX-3 room that is not 3x5 gets only one column piece at its origin, chosen by
			// miniMaze[0,0].
			if (room.sizeX == 3)
			{
				if (room.miniMaze[0, 0])
				{
					prefab = room.detailType.columnPrefabTile;
				}
				else
				{
					prefab = room.detailType.columnPrefabBase;
				}
				instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
				instance.transform.parent = roomArchitecture;
			}
			else
			{
				// Larger rooms get a base (prefab 0 when miniMaze[0,2] is set) plus overlay prefab
				// 1 at the origin, then a centre piece two tiles in on each axis.
				if (room.miniMaze[0, 2])
				{
					prefab = room.detailType.additionalPrefabs[0];
				}
				else
				{
					prefab = room.detailType.basePrefab;
				}
				instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
				instance.transform.parent = roomArchitecture;
				prefab = room.detailType.additionalPrefabs[1];
				instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
				instance.transform.parent = roomArchitecture;
				position = P(room.originX + 2, room.originY + 2, 0);
				// Marks which of the four centre walls to place. Index 3 is unrotated, and 0, 1
				// and 2 turn 90, 180 and 270 degrees.
				bool[] wallSides = new bool[4];
				// A locked door on the centre tile takes the 270-degree side. That is why
				// wallSides[2] stays false while the other three walls are forced on.
				if (LockedCellOnTile(floor, room.originX + 2, room.originY + 2))
				{
					wallSides[0] = true;
					wallSides[1] = true;
					wallSides[2] = false;
					wallSides[3] = true;
					prefab = room.detailType.additionalPrefabs[3];
					rotation = Quaternion.Euler(0f, 270f, 0f);
					instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
					instance.transform.parent = roomArchitecture;
					// The door script sits on the object that the prefab's PointToChild.thing
					// points to, not on the instantiated root.
					DoorInteractionSimple doorInteractionSimple = (DoorInteractionSimple)((PointToChild)instance.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(DoorInteractionSimple));
					int lDIndex = -1;
					// There is no break, so the last matching entry wins. LockedCellOnTile has
					// just found a match, so lDIndex is never left at -1 when it indexes
					// lockedDoors below.
					for (int j = 0; j < floor.lockedDoors.length; j++)
					{
						if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[j], "x"), room.originX + 2) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[j], "y"), room.originY + 2))
						{
							lDIndex = j;
						}
					}
					doorInteractionSimple.lDIndex = lDIndex;
					// The matched entry's z becomes the door's lock level.
					doorInteractionSimple.lockLevel = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(floor.lockedDoors[lDIndex], "z"));
					doorInteractionSimple.gridX = room.originX + 2;
					doorInteractionSimple.gridY = room.originY + 2;
					// SetOpen runs only for tiles flagged open; a closed door keeps whatever state
					// the prefab starts in.
					if (floor.doorOpenGrid[room.originX + 2, room.originY + 2])
					{
						doorInteractionSimple.SetOpen();
					}
				}
				else
				{
					// Without a door, the four flags come straight from the top-left 2x2 block of
					// miniMaze.
					wallSides[0] = room.miniMaze[0, 0];
					wallSides[1] = room.miniMaze[1, 0];
					wallSides[2] = room.miniMaze[0, 1];
					wallSides[3] = room.miniMaze[1, 1];
				}
				// All four sides use wall prefab 6 at the same centre position and differ only in
				// rotation.
				if (wallSides[3])
				{
					prefab = room.detailType.additionalPrefabs[6];
					rotation = Quaternion.identity;
					instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
					instance.transform.parent = roomArchitecture;
				}
				if (wallSides[0])
				{
					prefab = room.detailType.additionalPrefabs[6];
					rotation = Quaternion.Euler(0f, 90f, 0f);
					instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
					instance.transform.parent = roomArchitecture;
				}
				if (wallSides[1])
				{
					prefab = room.detailType.additionalPrefabs[6];
					rotation = Quaternion.Euler(0f, 180f, 0f);
					instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
					instance.transform.parent = roomArchitecture;
				}
				if (wallSides[2])
				{
					prefab = room.detailType.additionalPrefabs[6];
					rotation = Quaternion.Euler(0f, 270f, 0f);
					instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
					instance.transform.parent = roomArchitecture;
				}
			}
		}
	}
	
	/// <summary>
	/// Builds the outer shell of a rectangular room, then runs down the left and right wall columns
	/// adding tiles, half-tiles, locked doors and trims. The trims are skipped next to secret
	/// passages.
	/// </summary>
	public virtual void ConstructCellBlock(Floor floor, Room room)
	{
		GameObject gameObject = null;
		GameObject instance = null;
		Vector3 position = default(Vector3);
		Quaternion quaternion = default(Quaternion);
		int lockedDoorIndex = 0;
		int i;
		Component component = null;
		// For each column after the first, fills rows originY+1 through the far edge with base
		// columns, then adds edge piece 0 to the near and far Y rows.
		for (int j = room.originX + 1; j <= room.originX + room.sizeX - 1; j++)
		{
			for (i = room.originY + 1; i <= room.originY + room.sizeY - 1; i++)
			{
				position = P(j, i, 0);
				instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabBase, position, Quaternion.identity);
				instance.transform.parent = roomArchitecture;
			}
			position = P(j, room.originY, 0);
			instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[0], position, Quaternion.identity);
			instance.transform.parent = roomArchitecture;
			// The far-row piece is shifted back one column and turned 180. For origin (0,0) and
			// size 4x3, j runs 1..3, giving near pieces at (1..3,0) and far pieces at (0..2,2).
			position = P(j - 1, room.originY + room.sizeY - 1, 0);
			instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[0], position, Quaternion.Euler(0f, 180f, 0f));
			instance.transform.parent = roomArchitecture;
		}
		// Same scheme on the X edges: left pieces at rows originY..originY+sizeY-2 turned 90, and
		// right pieces one row higher turned 270.
		for (i = room.originY; i <= room.originY + room.sizeY - 2; i++)
		{
			position = P(room.originX, i, 0);
			instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[0], position, Quaternion.Euler(0f, 90f, 0f));
			instance.transform.parent = roomArchitecture;
			position = P(room.originX + room.sizeX - 1, i + 1, 0);
			instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[0], position, Quaternion.Euler(0f, 270f, 0f));
			instance.transform.parent = roomArchitecture;
		}
		// Corner piece 1 goes on all four corners, turning a further 90 degrees at each step
		// around the room.
		position = P(room.originX, room.originY, 0);
		instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[1], position, Quaternion.identity);
		instance.transform.parent = roomArchitecture;
		position = P(room.originX, room.originY + room.sizeY - 1, 0);
		instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[1], position, Quaternion.Euler(0f, 90f, 0f));
		instance.transform.parent = roomArchitecture;
		position = P(room.originX + room.sizeX - 1, room.originY + room.sizeY - 1, 0);
		instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[1], position, Quaternion.Euler(0f, 180f, 0f));
		instance.transform.parent = roomArchitecture;
		position = P(room.originX + room.sizeX - 1, room.originY, 0);
		instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[1], position, Quaternion.Euler(0f, 270f, 0f));
		instance.transform.parent = roomArchitecture;
		bool skipColumnTile = false;
		int k;
		// Each row is handled twice, first for the left wall column and then for the right one,
		// with the same steps mirrored by a 180-degree turn.
		for (i = room.originY; i < room.originY + room.sizeY; i++)
		{
			skipColumnTile = false;
			int wallX = room.originX;
			// The last row gets no column tile. extraGrid.y == 1 also suppresses the tile on the
			// rows before it.
			if (i < room.originY + room.sizeY - 1)
			{
				if (room.extraGrid[wallX - room.originX, i - room.originY].y == 1)
				{
					skipColumnTile = true;
				}
				if (!skipColumnTile)
				{
					position = P(wallX, i, 0);
					instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabTile, position, Quaternion.identity);
					instance.transform.parent = roomArchitecture;
				}
			}
			// Everything below is skipped where EntranceNear reports an entrance.
			if (!EntranceNear(wallX, i, floor))
			{
				position = P(wallX, i, 0);
				// A half-tile marked in extraGrid takes priority over a locked door on the same
				// tile; otherwise the wall gets a door or a plain top.
				if (room.extraGrid[0, i - room.originY].x == 2)
				{
					instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabHTile, position, Quaternion.identity);
					instance.transform.parent = roomArchitecture;
				}
				else if (LockedCellOnTile(floor, wallX, i))
				{
					instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.basePrefab, position, Quaternion.identity);
					instance.transform.parent = roomArchitecture;
					component = (DoorInteractionSimple)((PointToChild)instance.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(DoorInteractionSimple));
					// lockedDoorIndex is reassigned here because LockedCellOnTile guarantees a
					// match. As above, the last match wins.
					for (k = 0; k < floor.lockedDoors.length; k++)
					{
						if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[k], "x"), wallX) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[k], "y"), i))
						{
							lockedDoorIndex = k;
						}
					}
					((DoorInteractionSimple)component).lDIndex = lockedDoorIndex;
					((DoorInteractionSimple)component).lockLevel = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(floor.lockedDoors[lockedDoorIndex], "z"));
					((DoorInteractionSimple)component).gridX = wallX;
					((DoorInteractionSimple)component).gridY = i;
					if (floor.doorOpenGrid[wallX, i])
					{
						((DoorInteractionSimple)component).SetOpen();
					}
				}
				else
				{
					instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabTop, position, Quaternion.identity);
					instance.transform.parent = roomArchitecture;
				}
				// Looks one tile outside the left wall. Trim prefab 2 is added unless that tile's
				// secret-passage code is one of the listed values or a secret entrance sits there.
				if (floor.secretPassageGrid[wallX - 1, i] != 110 && floor.secretPassageGrid[wallX - 1, i] != 8 && floor.secretPassageGrid[wallX - 1, i] != 11 && floor.secretPassageGrid[wallX - 1, i] != 2 && !SecretEntranceHere(wallX - 1, i, floor))
				{
					instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[2], position, Quaternion.identity);
					instance.transform.parent = roomArchitecture;
				}
			}
			skipColumnTile = false;
			// Same steps for the right wall column; extraGrid is indexed by sizeX-1, which equals
			// wallX-originX here.
			wallX = room.originX + room.sizeX - 1;
			if (i < room.originY + room.sizeY - 1)
			{
				if (room.extraGrid[wallX - room.originX, i - room.originY].y == 1)
				{
					skipColumnTile = true;
				}
				if (!skipColumnTile)
				{
					position = P(wallX, i, 0);
					instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabTile, position, Quaternion.identity);
					instance.transform.parent = roomArchitecture;
				}
			}
			if (!EntranceNear(wallX, i, floor))
			{
				position = P(wallX, i, 0);
				if (room.extraGrid[room.sizeX - 1, i - room.originY].x == 2)
				{
					instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabHTile, position, Quaternion.Euler(0f, 180f, 0f));
					instance.transform.parent = roomArchitecture;
				}
				else if (LockedCellOnTile(floor, wallX, i))
				{
					instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.basePrefab, position, Quaternion.Euler(0f, 180f, 0f));
					instance.transform.parent = roomArchitecture;
					component = (DoorInteractionSimple)((PointToChild)instance.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(DoorInteractionSimple));
					for (k = 0; k < floor.lockedDoors.length; k++)
					{
						if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[k], "x"), wallX) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[k], "y"), i))
						{
							lockedDoorIndex = k;
						}
					}
					((DoorInteractionSimple)component).lDIndex = lockedDoorIndex;
					((DoorInteractionSimple)component).lockLevel = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(floor.lockedDoors[lockedDoorIndex], "z"));
					((DoorInteractionSimple)component).gridX = wallX;
					((DoorInteractionSimple)component).gridY = i;
					if (floor.doorOpenGrid[wallX, i])
					{
						((DoorInteractionSimple)component).SetOpen();
					}
				}
				else
				{
					instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabTop, position, Quaternion.Euler(0f, 180f, 0f));
					instance.transform.parent = roomArchitecture;
				}
				// The right wall checks the tile at wallX+1, and two of its excluded codes differ
				// from the left wall's list.
				if (floor.secretPassageGrid[wallX + 1, i] != 110 && floor.secretPassageGrid[wallX + 1, i] != 10 && floor.secretPassageGrid[wallX + 1, i] != 11 && floor.secretPassageGrid[wallX + 1, i] != 4 && !SecretEntranceHere(wallX + 1, i, floor))
				{
					instance = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[2], position, Quaternion.Euler(0f, 180f, 0f));
					instance.transform.parent = roomArchitecture;
				}
			}
		}
	}
	
	/// <summary>
	/// True when miniMaze cell (x,y) and the next cell along y are both set and y+1 is inside
	/// sizeY. It logs a message each time this holds.
	/// </summary>
	public virtual bool IsDoubleDoubleCell(Room room, int x, int y)
	{
		int result;
		// Checking GetLength(0) first keeps an empty miniMaze from being indexed. The y+1 bound is
		// checked before the second lookup for the same reason.
		if (room.miniMaze.GetLength(0) > 0 && room.miniMaze[x, y] && y + 1 < room.sizeY && room.miniMaze[x, y + 1])
		{
			print("Double double cell detected, constructing door.");
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}
	
	/// <summary>
	/// Linear scan of floor.lockedDoors for an entry at (x,y). It returns true on the first match
	/// and false for an empty list.
	/// </summary>
	public virtual bool LockedCellOnTile(Floor floor, int x, int y)
	{
		for (int i = 0; i < floor.lockedDoors.length; i++)
		{
			// Entries are read by property name and compared with the Boo runtime's equality, so
			// an entry only needs readable x and y members.
			if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[i], "x"), x) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[i], "y"), y))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the z value of the first entry at (x,y). It returns 0 both when nothing matches and
	/// when the matching entry's z is 0.
	/// </summary>
	public virtual int GetDoorTileIsLocked(Floor floor, int x, int y)
	{
		for (int i = 0; i < floor.lockedDoors.length; i++)
		{
			if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[i], "x"), x) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[i], "y"), y))
			{
				return RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(floor.lockedDoors[i], "z"));
			}
		}
		return 0;
	}
	
	/// <summary>
	/// x and y are compared with floor.secretEntrance, but z is compared with this object's
	/// currentSecretEntranceZ rather than anything on floor.
	/// </summary>
	public virtual bool IsSecretEntrance(Floor floor, int x, int y, int z)
	{
		return floor.secretEntrance.x == x && floor.secretEntrance.y == y && this.currentSecretEntranceZ == z;
	}
}
