/*
 * Builds the secret features of a generated floor: it can seal one entrance of the single room
 * next to rooms[1], place an extra chest in that sealed room, pick a secret-book spot among
 * library rooms, and draw a three-digit code. Tiles are addressed in floor-grid coordinates
 * starting at a room's originX/originY, while GetOccupiedRoomTiles returns a room-local mask that
 * SetExtraChest converts back by adding the origin. PossiblyCreateEnclave leaves its room with
 * exitWalkerThrough false and targetWalkerThrough true; SetExtraChest searches for exactly that
 * flag pair, and SetSecretBookPosition only considers library rooms whose exitWalkerThrough is
 * set. Many reads use Boo/UnityScript late-bound calls because the arrays involved hold untyped
 * objects.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

public partial class WorldFunctions : MonoBehaviour
{
	/// <summary>
	/// Returns a tile inside the room as (x, y, 0), chosen from where the entrance lies. An
	/// entrance x equal to the first or last room column gives that column on row originY+1.
	/// Otherwise y decides: y == originY gives (originX+1, originY), a larger y gives (originX+1,
	/// last row), and a smaller y logs a failure and falls back to (originX+1, originY+1). Example
	/// with origin (10,20) and size 5x4: x 14 gives (14,21,0); x 12 with y 25 gives (11,23,0).
	/// </summary>
	public virtual Vector3 GetArtSecRoomFreeTile(Room room, Vector3 entrance)
	{
		Vector3 result;
		// The column tests run only when x is not left of the room; an x below originX goes
		// straight to the y tests.
		if (entrance.x >= room.originX)
		{
			if (entrance.x == room.originX)
			{
				return new Vector3((float)room.originX, (float)(room.originY + 1), 0f);
			}
			if (entrance.x == room.originX + room.sizeX - 1)
			{
				return new Vector3((float)(room.originX + room.sizeX - 1), (float)(room.originY + 1), 0f);
			}
		}
		if (entrance.y >= room.originY)
		{
			if (entrance.y == room.originY)
			{
				result = new Vector3((float)(room.originX + 1), (float)room.originY, 0f);
			}
			else
			{
				result = new Vector3((float)(room.originX + 1), (float)(room.originY + room.sizeY - 1), 0f);
			}
		}
		else
		{
			MonoBehaviour.print("Artificial Secret Room free tile failed.");
			result = new Vector3((float)(room.originX + 1), (float)(room.originY + 1), 0f);
		}
		return result;
	}

	/// <summary>
	/// Scans the tiles just outside the room's four edges, corners excluded, and returns one
	/// Vector3 per opening: x and y of the outside tile, and z as a facing in degrees, 180 for row
	/// originY-1, 0 for the row past the far edge, 270 for column originX-1 and 90 for the column
	/// past the far edge. A tile counts when floor.grid holds 5, or when the detail type allows
	/// casual upper access and noUpperWallGrid holds 5 on the rows or 6 on the columns. The room
	/// needs a one-tile margin inside these grids, since originX-1 and originY-1 are indexed
	/// directly.
	/// </summary>
	public virtual UnityScript.Lang.Array GetEntrancesActual(Floor floor, Room room)
	{
		UnityScript.Lang.Array entrances = new UnityScript.Lang.Array();
		// Rows are scanned before columns, so list order is the row pairs per column, then the
		// column pairs per row; PossiblyCreateEnclave reads entries 0 and 1 in this order.
		for (int i = room.originX; i < room.originX + room.sizeX; i++)
		{
			if (floor.grid[i, room.originY - 1] == 5 || (this.noUpperWallGrid[i, room.originY - 1] == 5 && room.detailType.canHaveCasualUpperAccess))
			{
				entrances.Push(new Vector3((float)i, (float)(room.originY - 1), 180f));
			}
			if (floor.grid[i, room.originY + room.sizeY] == 5 || (this.noUpperWallGrid[i, room.originY + room.sizeY] == 5 && room.detailType.canHaveCasualUpperAccess))
			{
				entrances.Push(new Vector3((float)i, (float)(room.originY + room.sizeY), 0f));
			}
		}
		for (int j = room.originY; j < room.originY + room.sizeY; j++)
		{
			if (floor.grid[room.originX - 1, j] == 5 || (this.noUpperWallGrid[room.originX - 1, j] == 6 && room.detailType.canHaveCasualUpperAccess))
			{
				entrances.Push(new Vector3((float)(room.originX - 1), (float)j, 270f));
			}
			if (floor.grid[room.originX + room.sizeX, j] == 5 || (this.noUpperWallGrid[room.originX + room.sizeX, j] == 6 && room.detailType.canHaveCasualUpperAccess))
			{
				entrances.Push(new Vector3((float)(room.originX + room.sizeX), (float)j, 90f));
			}
		}
		return entrances;
	}

	/// <summary>
	/// Randomly turns the single neighbour of rooms[1] into an enclave with a secret entrance. It
	/// goes ahead only when rooms[1] has exactly one adjacent room, Random.value is below
	/// globalGameControls.artificialSecretExitRate, and that neighbour has no combo partners and
	/// exactly one actual entrance on a locked-exit floor or exactly two otherwise. Returns false
	/// when skipped, otherwise whatever SetSecretSwitch returns.
	/// </summary>
	public virtual bool PossiblyCreateEnclave(Floor floor)
	{
		bool result;
		// Random.value lies in [0,1], so a rate of 0.25 passes about a quarter of the time; the
		// rate is fetched by property name, hence the late-bound comparison.
		if (floor.rooms[1].adjacentRooms.length == 1 && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "artificialSecretExitRate"))))
		{
			object adjacentRoomObject = floor.rooms[1].adjacentRooms[0];
			if (!(adjacentRoomObject is Room))
			{
				// adjacentRooms holds untyped items, so a non-Room item is converted with Boo's
				// Coerce before the cast.
				adjacentRoomObject = Boo.Lang.Runtime.RuntimeServices.Coerce(adjacentRoomObject, typeof(Room));
			}
			Room room = (Room)adjacentRoomObject;
			UnityScript.Lang.Array entrancesActual = GetEntrancesActual(floor, room);
			bool shouldCreateEnclave;
			// Locked exit: the room's only entrance gets sealed. Unlocked: of two entrances one
			// stays open and the other is sealed.
			if (floor.exitLocked)
			{
				shouldCreateEnclave = entrancesActual.length == 1;
			}
			else
			{
				shouldCreateEnclave = entrancesActual.length == 2;
			}
			// A room with combo partners never becomes an enclave, whatever the entrance count.
			if (room.comboPartners.length > 0)
			{
				shouldCreateEnclave = false;
			}
			if (shouldCreateEnclave)
			{
				MonoBehaviour.print("Creating artificial enclave (Closing off last room before stairsUp).");
				// With two entrances, the four orthogonal neighbours of entry 0, at (x-1,y),
				// (x,y+1), (x+1,y) and (x,y-1), are checked for grid value 10. If any matches,
				// entry 0 is dropped so entry 1 is sealed; otherwise entry 1 is dropped and entry
				// 0 is sealed. Either way the entry left at index 0 is the one closed.
				if (entrancesActual.length == 1) { } //locked exit: the room's one actual entrance is the one to close
				else if (floor.grid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(entrancesActual[0], "x"), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(entrancesActual[0], "y"))] == 10 || floor.grid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(entrancesActual[0], "x")), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", UnityScript.Lang.UnityRuntimeServices.GetProperty(entrancesActual[0], "y"), 1))] == 10 || floor.grid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", UnityScript.Lang.UnityRuntimeServices.GetProperty(entrancesActual[0], "x"), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(entrancesActual[0], "y"))] == 10 || floor.grid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(entrancesActual[0], "x")), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(entrancesActual[0], "y"), 1))] == 10)
				{
					entrancesActual.RemoveAt(0);
				}
				else
				{
					entrancesActual.RemoveAt(1);
				}
				// entrancesActual now holds exactly one entry, the entrance to seal.
				Vector3 closedEntrance = (Vector3)entrancesActual[0];
				// room.entrances holds untyped points; the first one matching x and y is removed
				// and z is ignored. With no match the list is left unchanged.
				for (int i = 0; i < room.entrances.length; i++)
				{
					if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.entrances[i], "x"), closedEntrance.x) && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.entrances[i], "y"), closedEntrance.y))
					{
						room.entrances.RemoveAt(i);
						break;
					}
				}
				// Writing 4 over the opening means the floor.grid value-5 test in
				// GetEntrancesActual no longer matches this tile.
				floor.grid[(int)closedEntrance.x, (int)closedEntrance.y] = 4;
				// This flag pair, exit false and target true, is what SetExtraChest searches for,
				// and ExitNotInEnclave reads targetWalkerThrough on rooms[1].
				room.exitWalkerThrough = false;
				room.targetWalkerThrough = true;
				// The secret entrance is set first; the method's result comes from SetSecretSwitch
				// alone.
				SetSecretEntrance(floor, closedEntrance);
				result = SetSecretSwitch(floor, closedEntrance);
			}
			else
			{
				result = false;
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Returns the negation of rooms[1].targetWalkerThrough.
	/// </summary>
	public virtual bool ExitNotInEnclave(Floor floor)
	{
		int result;
		if (floor.rooms[1].targetWalkerThrough)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}

	/// <summary>
	/// Places one standard chest in a room of type Room flagged targetWalkerThrough but not
	/// exitWalkerThrough. Rooms are scanned from index 1 and the last match wins; with no match the
	/// method only logs.
	/// </summary>
	public virtual void SetExtraChest(Floor floor)
	{
		Room room = null;
		for (int i = 1; i < floor.rooms.Length; i++)
		{
			if (floor.rooms[i].type == RoomType.Room && floor.rooms[i].targetWalkerThrough && !floor.rooms[i].exitWalkerThrough)
			{
				room = floor.rooms[i];
			}
		}
		if (room == null)
		{
			MonoBehaviour.print("Could not find extra chest room.");
		}
		else
		{
			UnityScript.Lang.Array freeTiles = new UnityScript.Lang.Array();
			bool[,] occupiedRoomTiles = this.GetOccupiedRoomTiles(room, floor.typeIndex);
			// Each free local cell (j,k) becomes floor tile (originX+j, originY+k).
			for (int j = 0; j < occupiedRoomTiles.GetLength(0); j++)
			{
				for (int k = 0; k < occupiedRoomTiles.GetLength(1); k++)
				{
					if (!occupiedRoomTiles[j, k])
					{
						freeTiles.Push(new Vector2((float)(room.originX + j), (float)(room.originY + k)));
					}
				}
			}
			Vector2 chestTile = default(Vector2);
			if (freeTiles.length > 0)
			{
				// Integer Random.Range excludes its upper bound, so every free tile, and only
				// those, can be chosen.
				chestTile = (Vector2)freeTiles[UnityEngine.Random.Range(0, freeTiles.length)];
			}
			else
			{
				// No free tile: a tile is forced and its objects cleared. The exclusive upper
				// bound draws x from originX to originX+sizeX-2 and y likewise, so the last column
				// and row are never picked; with sizeX 1 the range collapses to originX.
				chestTile = new Vector2((float)UnityEngine.Random.Range(room.originX, room.originX + room.sizeX - 1), (float)UnityEngine.Random.Range(room.originY, room.originY + room.sizeY - 1));
				this.ClearWOIsFromRoomTile(room, chestTile, false);
			}
			// The chest gets a random whole-degree yaw from 0 to 359, and chestTile is passed
			// along with the position.
			Vector3 position = this.P((int)chestTile.x, (int)chestTile.y, 0);
			this.AddWorldObjectInstance(room, position, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 360), 0f), floor.type.standardChest, 0, true, chestTile, null);
		}
	}

	/// <summary>
	/// Builds a room-local mask indexed [x - originX, y - originY] of tiles that can't take a new
	/// object. Each pass below only sets cells to true, except the three-wide ceremonial chamber
	/// case, which assigns miniMaze values and can clear cells. A floorTypeIndex of 1 skips the
	/// objectGrid-value-100 and bubble-corner passes.
	/// </summary>
	public virtual bool[,] GetOccupiedRoomTiles(Room room, int floorTypeIndex)
	{
		bool[,] occupiedTiles = new bool[room.sizeX, room.sizeY];
		for (int i = 0; i < room.worldObjectInstances.length; i++)
		{
			// Only world objects with sizeBracket 2 or 3 block their tile; others are ignored.
			// Fields are read by name because the list is untyped.
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldObjectInstances[i], "sizeBracket"), 2) || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldObjectInstances[i], "sizeBracket"), 3))
			{
				// An object with a negative gridPos.x is skipped entirely.
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldObjectInstances[i], "gridPos"), "x"), 0)))
				{
					continue;
				}
				// An object whose gridPos lies before the room origin on either axis only has its
				// name logged.
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldObjectInstances[i], "gridPos"), "x"), room.originX), 0)) || Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldObjectInstances[i], "gridPos"), "y"), room.originY), 0)))
				{
					MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "worldObject.name = ", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldObjectInstances[i], "worldObject"), "name")));
				}
				// Only positions inside the room rectangle are marked, so no object can index past
				// the mask.
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldObjectInstances[i], "gridPos"), "x"), room.originX), 0)) && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldObjectInstances[i], "gridPos"), "y"), room.originY), 0)) && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldObjectInstances[i], "gridPos"), "x"), room.originX), room.sizeX)) && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldObjectInstances[i], "gridPos"), "y"), room.originY), room.sizeY)))
				{
					occupiedTiles[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldObjectInstances[i], "gridPos"), "x"), room.originX)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldObjectInstances[i], "gridPos"), "y"), room.originY))] = true;
				}
			}
		}
		if (room.detailType.architectureType == ArchitectureType.Cave)
		{
			// Cave rooms copy every true miniMaze cell, which requires miniMaze to be no larger
			// than the room.
			for (int x = 0; x < room.miniMaze.GetLength(0); x++)
			{
				for (int y = 0; y < room.miniMaze.GetLength(1); y++)
				{
					if (room.miniMaze[x, y])
					{
						occupiedTiles[x, y] = true;
					}
				}
			}
		}
		else if (room.detailType.architectureType == ArchitectureType.CeremonialChamber && room.sizeX == 3)
		{
			// A 3x3 chamber blocks its centre (1,1) when miniMaze[0,0] is false. A taller
			// three-wide chamber with miniMaze[0,3] false sets cells (1,1) to (1,3) straight from
			// miniMaze[0,0..2], overwriting earlier marks there.
			if (room.sizeY == 3)
			{
				if (!room.miniMaze[0, 0])
				{
					occupiedTiles[1, 1] = true;
				}
			}
			else if (!room.miniMaze[0, 3])
			{
				for (int l = 0; l < 3; l++)
				{
					occupiedTiles[1, 1 + l] = room.miniMaze[0, l];
				}
			}
		}
		for (int x = 0; x < room.sizeX; x++)
		{
			for (int y = 0; y < room.sizeY; y++)
			{
				// Any tile with a negative groundLevelGrid value is blocked.
				if (this.groundLevelGrid[room.originX + x, room.originY + y] < 0)
				{
					occupiedTiles[x, y] = true;
				}
			}
		}
		if (room.detailType.architectureType == ArchitectureType.Chasms)
		{
			for (int x = 0; x < room.sizeX; x++)
			{
				for (int y = 0; y < room.sizeY; y++)
				{
					// Chasm rooms block tiles where objectGrid holds 2.
					if (room.objectGrid[x, y] == 2)
					{
						occupiedTiles[x, y] = true;
					}
				}
			}
		}
		if (room.objectGrid != null && floorTypeIndex != 1)
		{
			for (int x = 0; x < room.sizeX; x++)
			{
				for (int y = 0; y < room.sizeY; y++)
				{
					if (room.objectGrid[x, y] == 100)
					{
						occupiedTiles[x, y] = true;
					}
				}
			}
			// Each true areRoundCorners flag blocks an L of three cells: the corner and its
			// neighbour along each edge. Index 0 is corner (sizeX-1, sizeY-1), 1 is (sizeX-1, 0),
			// 2 is (0, 0), 3 is (0, sizeY-1). Example for a 5x4 room with flag 1: cells (4,0),
			// (3,0) and (4,1).
			if (room.detailType.architectureType == ArchitectureType.BubbleRoom)
			{
				if (room.bubbleRoomData.areRoundCorners[0])
				{
					occupiedTiles[room.sizeX - 1, room.sizeY - 1] = true;
					occupiedTiles[room.sizeX - 2, room.sizeY - 1] = true;
					occupiedTiles[room.sizeX - 1, room.sizeY - 2] = true;
				}
				if (room.bubbleRoomData.areRoundCorners[1])
				{
					occupiedTiles[room.sizeX - 1, 0] = true;
					occupiedTiles[room.sizeX - 2, 0] = true;
					occupiedTiles[room.sizeX - 1, 1] = true;
				}
				if (room.bubbleRoomData.areRoundCorners[2])
				{
					occupiedTiles[0, 0] = true;
					occupiedTiles[1, 0] = true;
					occupiedTiles[0, 1] = true;
				}
				if (room.bubbleRoomData.areRoundCorners[3])
				{
					occupiedTiles[0, room.sizeY - 1] = true;
					occupiedTiles[1, room.sizeY - 1] = true;
					occupiedTiles[0, room.sizeY - 2] = true;
				}
			}
		}
		// Cellar rooms block every tile whose masterGrid value is positive, when masterGrid
		// exists.
		if (room.detailType.architectureType == ArchitectureType.Cellar && room.masterGrid != null)
		{
			for (int x = 0; x < room.sizeX; x++)
			{
				for (int y = 0; y < room.sizeY; y++)
				{
					if (room.masterGrid[x, y] > 0)
					{
						occupiedTiles[x, y] = true;
					}
				}
			}
		}
		return occupiedTiles;
	}

	/// <summary>
	/// Collects secret-book candidates from library rooms with exitWalkerThrough set, picks one at
	/// random, places a trap object there, records it in floor.secretSwitch and adds a minimap
	/// icon, then calls SetCodeScrollPosition whether or not a spot was found. Each candidate is a
	/// Vector4 of tile x, tile y, room index and yaw, using the same 180/0/270/90 side convention
	/// as GetEntrancesActual. Candidates are appended to currentSecretBookPositions, which this
	/// method never clears.
	/// </summary>
	public virtual void SetSecretBookPosition(Floor floor)
	{
		int x = 0;
		int y = 0;
		int height = 0;
		Room room = null;
		// Unlike SetExtraChest, this scan includes rooms[0].
		for (int roomIndex = 0; roomIndex < floor.rooms.Length; roomIndex++)
		{
			room = floor.rooms[roomIndex];
			if (room.detailType.architectureType == ArchitectureType.Library)
			{
				if (!room.exitWalkerThrough)
				{
					continue;
				}
				// Element 0 of auxArray[0] selects the library layout: 0, 1 or anything else. It
				// is read by late-bound indexing because auxArray is untyped.
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 0 }), 0))
				{
					// Layout 0 offers every tile one step in from all walls whose miniMaze cell is
					// false, each facing 180. Example: origin (10,20), size 5x4 gives x 11 to 13
					// and y 21 to 22.
					for (x = room.originX + 1; x < room.originX + room.sizeX - 1; x++)
					{
						for (y = room.originY + 1; y < room.originY + room.sizeY - 1; y++)
						{
							if (!room.miniMaze[x - room.originX, y - room.originY])
							{
								this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 180f));
							}
						}
					}
				}
				else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 0 }), 1))
				{
					// Layout 1 with a non-empty auxArray[1]: when auxArray[3][0] is 90 or 270,
					// books go on the first and last rows, otherwise on the first and last
					// columns, testing every second tile.
					if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(room.auxArray[1], "length"), 0)))
					{
						if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[3], string.Empty, new object[] { 0 }), 90) || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[3], string.Empty, new object[] { 0 }), 270))
						{
							// Columns originX+1, originX+3 and so on skip both corners. A tile
							// qualifies when auxGrid holds 2 and the noUpperWallGrid tile beyond
							// it is neither 1 nor 5 on the near row, or neither 3 nor 5 on the far
							// row.
							for (x = room.originX + 1; x < room.originX + room.sizeX - 1; x += 2)
							{
								y = room.originY;
								if (this.noUpperWallGrid[x, y - 1] != 1 && this.noUpperWallGrid[x, y - 1] != 5 && this.auxGrid[x, y] == 2)
								{
									this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 180f));
								}
								y = room.originY + room.sizeY - 1;
								if (this.noUpperWallGrid[x, y + 1] != 3 && this.noUpperWallGrid[x, y + 1] != 5 && this.auxGrid[x, y] == 2)
								{
									this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 0f));
								}
							}
						}
						else
						{
							// This step-2 walk starts at originY itself, so corner rows can
							// qualify; the outer tile must be neither 1 nor 5 on the left side, or
							// neither 3 nor 5 on the right.
							for (y = room.originY; y < room.originY + room.sizeY; y += 2)
							{
								x = room.originX;
								if (this.noUpperWallGrid[x - 1, y] != 1 && this.noUpperWallGrid[x - 1, y] != 5 && this.auxGrid[x, y] == 2)
								{
									this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 270f));
								}
								x = room.originX + room.sizeX - 1;
								if (this.noUpperWallGrid[x + 1, y] != 3 && this.noUpperWallGrid[x + 1, y] != 5 && this.auxGrid[x, y] == 2)
								{
									this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 90f));
								}
							}
						}
					}
					else
					{
						// With auxArray[1] empty, all four walls are tested tile by tile under the
						// same auxGrid and noUpperWallGrid rules; rows skip the corner columns,
						// columns include the corner rows.
						for (x = room.originX + 1; x < room.originX + room.sizeX - 1; x++)
						{
							y = room.originY;
							if (this.noUpperWallGrid[x, y - 1] != 1 && this.noUpperWallGrid[x, y - 1] != 5 && this.auxGrid[x, y] == 2)
							{
								this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 180f));
							}
							y = room.originY + room.sizeY - 1;
							if (this.noUpperWallGrid[x, y + 1] != 3 && this.noUpperWallGrid[x, y + 1] != 5 && this.auxGrid[x, y] == 2)
							{
								this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 0f));
							}
						}
						for (y = room.originY; y < room.originY + room.sizeY; y++)
						{
							x = room.originX;
							if (this.noUpperWallGrid[x - 1, y] != 1 && this.noUpperWallGrid[x - 1, y] != 5 && this.auxGrid[x, y] == 2)
							{
								this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 270f));
							}
							x = room.originX + room.sizeX - 1;
							if (this.noUpperWallGrid[x + 1, y] != 3 && this.noUpperWallGrid[x + 1, y] != 5 && this.auxGrid[x, y] == 2)
							{
								this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 90f));
							}
						}
					}
				}
				else
				{
					// Any other layout offers only tile (originX+1, originY+1), with up to four
					// facings. Element 18 of auxArray[0] vetoes one of them: 0 blocks 270, 1
					// blocks 0, 2 blocks 90, 3 blocks 180. Each facing also needs the two tiles
					// just outside the room beside the matching corner to avoid the listed
					// noUpperWallGrid codes and floor.grid value 3.
					x = room.originX + 1;
					y = room.originY + 1;
					height = 1;
					if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 18 }), 0) && this.noUpperWallGrid[x - 2, y - 1] != 2 && this.noUpperWallGrid[x - 2, y - 1] != 6 && this.noUpperWallGrid[x - 1, y - 2] != 1 && this.noUpperWallGrid[x - 1, y - 2] != 5 && floor.grid[x - 2, y - 1] != 3 && floor.grid[x - 1, y - 2] != 3)
					{
						this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 270f));
					}
					if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 18 }), 1) && this.noUpperWallGrid[x - 2, y + 1] != 2 && this.noUpperWallGrid[x - 2, y + 1] != 6 && this.noUpperWallGrid[x - 1, y + 2] != 3 && this.noUpperWallGrid[x - 1, y + 2] != 5 && floor.grid[x - 2, y + 1] != 3 && floor.grid[x - 1, y + 2] != 3)
					{
						this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 0f));
					}
					if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 18 }), 2) && this.noUpperWallGrid[x + 2, y + 1] != 4 && this.noUpperWallGrid[x + 2, y + 1] != 6 && this.noUpperWallGrid[x + 1, y + 2] != 3 && this.noUpperWallGrid[x + 1, y + 2] != 5 && floor.grid[x + 2, y + 1] != 3 && floor.grid[x + 1, y + 2] != 3)
					{
						this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 90f));
					}
					if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 18 }), 3) && this.noUpperWallGrid[x + 2, y - 1] != 4 && this.noUpperWallGrid[x + 2, y - 1] != 6 && this.noUpperWallGrid[x + 1, y - 2] != 1 && this.noUpperWallGrid[x + 1, y - 2] != 5 && floor.grid[x + 2, y - 1] != 3 && floor.grid[x + 1, y - 2] != 3)
					{
						this.currentSecretBookPositions.Push(new Vector4((float)x, (float)y, (float)roomIndex, 180f));
					}
				}
			}
		}
		// Without candidates no book or switch is placed, but the code scroll is still set below.
		if (this.currentSecretBookPositions.length > 0)
		{
			int index = UnityEngine.Random.Range(0, this.currentSecretBookPositions.length);
			this.secretBookPosition = (Vector4)this.currentSecretBookPositions[index];
			// Trap 14 is the default. The chosen room is found through the index in z and its
			// layout value is read again: 2 switches to trap 11 at height 1, 1 keeps trap 14 at
			// height 1, and any other value keeps trap 14 at height 0.
			int trapIndex = 14;
			room = floor.rooms[(int)this.secretBookPosition.z];
			height = 0;
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 0 }), 2))
			{
				trapIndex = 11;
				height = 1;
			}
			else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 0 }), 1))
			{
				height = 1;
			}
			WorldObject worldObject = floor.type.traps[trapIndex];
			Vector3 position = this.P((int)this.secretBookPosition.x, (int)this.secretBookPosition.y, height);
			// The yaw stored in w becomes the object's rotation about the vertical axis.
			this.AddWorldObjectInstance(room, position, Quaternion.Euler(0f, this.secretBookPosition.w, 0f), worldObject, trapIndex, true, new Vector2(this.secretBookPosition.x, this.secretBookPosition.y), null);
			// floor.secretSwitch stores (room.arrayIndex, index of the new instance), taking the
			// instance to be the last entry after AddWorldObjectInstance.
			floor.secretSwitch = new Vector2((float)room.arrayIndex, (float)(room.worldObjectInstances.length - 1));
			// The minimap icon method is looked up and called by name at runtime.
			UnityScript.Lang.UnityRuntimeServices.Invoke(minimap, "AddSecretSwitchIcon", new object[]
			{
				this.secretBookPosition.x,
				this.secretBookPosition.y
			}, typeof(MonoBehaviour));
		}
		this.SetCodeScrollPosition(floor);
	}

	/// <summary>
	/// Draws a three-digit code from 1 to 9 with no digit repeated, stores it in currentSecretCode
	/// and logs it. Each pick removes its digit, so the pool shrinks from 9 to 8 to 7 and 0 never
	/// appears. Example: index 4 on the first draw gives 5, leaving 1 to 4 and 6 to 9.
	/// </summary>
	public virtual void SetSecretCode()
	{
		UnityScript.Lang.Array availableDigits = new UnityScript.Lang.Array();
		int index = default(int);
		for (int i = 1; i < 10; i++)
		{
			availableDigits.Push(i);
		}
		// Log prefix; each drawn digit is appended to it in draw order.
		string codeMessage = "<<<<<<<<<<<<<<>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>   Secret Code: ";
		this.currentSecretCode = new int[3];
		for (int j = 0; j < this.currentSecretCode.Length; j++)
		{
			index = UnityEngine.Random.Range(0, availableDigits.length);
			this.currentSecretCode[j] = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(availableDigits[index]);
			codeMessage = codeMessage + availableDigits[index].ToString();
			availableDigits.RemoveAt(index);
		}
		MonoBehaviour.print(codeMessage);
	}
}
