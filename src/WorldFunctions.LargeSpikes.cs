/*
 * Builds the geometry of a large spikes room from the room's size and its three auxArray entries,
 * and adds the spawned pieces under roomArchitecture. It places two centre pieces (one at
 * room.height, one at floor level), then a spike layout chosen by entry 2, then edge and wall
 * pieces. Any tile named by entry 2's first two values is skipped and gets its own piece instead.
 * Entries 0 and 1 each describe an optional doorway: the door and raised floor for both are placed
 * first, then entry 1's passage, then entry 0's passage. The auxArray values are read with
 * late-bound indexing and arithmetic, so the stored kinds must fit how each is used here.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class WorldFunctions : UnityEngine.MonoBehaviour
{

	/// <summary>
	/// Lays out a large spikes room. Reads room.originX/originY/sizeX/sizeY/height,
	/// room.detailType.additionalPrefabs, room.auxArray, floor.secretPassageGrid, floor.type and
	/// floor.typeIndex. Nothing is returned; the results are the instantiated objects and writes to
	/// mapTilesAux.
	/// </summary>
	public virtual void ConstructSpikesRoomLarge( Floor floor,  Room room)
	{
		UnityEngine.GameObject architecture = null;
		// archObj0 is only used for the floor planes under doorways. archObj1 is overwritten by
		// every Instantiate, so placed pieces stay reachable only as children of roomArchitecture.
		UnityEngine.GameObject archObj0 = null;
		UnityEngine.GameObject archObj1 = null;
		UnityEngine.Vector3 position = default(UnityEngine.Vector3);
		UnityEngine.Quaternion rotation = default(UnityEngine.Quaternion);
		rotation = UnityEngine.Quaternion.identity;
		// A size sum of exactly 10 (for example 5x5 or 6x4) selects additionalPrefabs[28] for the
		// upper centre piece. Any other sum selects [29], which is rotated when the room is taller
		// than it is wide.
		if (room.sizeX + room.sizeY == 10)
		{
			architecture = room.detailType.additionalPrefabs[28];
		}
		else
		{
			architecture = room.detailType.additionalPrefabs[29];
			// Example: a 4x8 room (sum 12, sizeY 8 > sizeX 4) turns the piece 90 degrees about Y.
			// An 8x4 room keeps identity. A sum-10 room is never rotated here, even if it is not
			// square.
			if (room.sizeY > room.sizeX)
			{
				rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), Convert.ToSingle(90), Convert.ToSingle(0));
			}
		}
		// The centre tile is origin plus half the size, floored. With originX 10 and sizeX 5 that
		// is 10 + 2 = 12. This piece sits at room.height rather than 0.
		position = this.P(room.originX + UnityEngine.Mathf.FloorToInt(Convert.ToSingle(room.sizeX / 2)), room.originY + UnityEngine.Mathf.FloorToInt(Convert.ToSingle(room.sizeY / 2)), room.height);
		archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
		archObj1.transform.parent = this.roomArchitecture;
		// Rotation is reset so the floor-level centre piece starts unrotated and is not affected
		// by the choice made for the upper piece.
		rotation = UnityEngine.Quaternion.identity;
		if (room.sizeX + room.sizeY == 10)
		{
			// The floor-level centre prefab index is 25 plus auxArray[2][2] for sum-10 rooms and
			// 23 plus auxArray[2][2] otherwise. For example, auxArray[2][2] = 1 gives index 26 or
			// 24. That value must keep the index inside additionalPrefabs.
			architecture = room.detailType.additionalPrefabs[RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Addition", 25, RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 2 })))];
		}
		else
		{
			architecture = room.detailType.additionalPrefabs[RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Addition", 23, RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 2 })))];
			if (room.sizeY > room.sizeX)
			{
				rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), Convert.ToSingle(90), Convert.ToSingle(0));
			}
		}
		// Same centre tile as above but at height 0. This position is not recomputed, so the
		// single spike piece placed further down reuses it.
		position = this.P(room.originX + UnityEngine.Mathf.FloorToInt(Convert.ToSingle(room.sizeX / 2)), room.originY + UnityEngine.Mathf.FloorToInt(Convert.ToSingle(room.sizeY / 2)), 0);
		archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
		archObj1.transform.parent = this.roomArchitecture;
		object spikeType = null;
		// auxArray[2][3] selects the spike layout. Values above 3 use additionalPrefabs[21]; 3 or
		// below use additionalPrefabs[20] with a rotation.
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 3 }), 3)))
		{
			architecture = room.detailType.additionalPrefabs[21];
			rotation = UnityEngine.Quaternion.identity;
			// A value of exactly 4 places four copies at offsets (1,1), (3,1), (1,3) and (3,3)
			// from the room origin. For origin (10,20) these are (10+1,20+1), (13,21), (11,23) and
			// (13,23). All are unrotated and none depends on room size.
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 3 }), 4))
			{
				position = this.P(room.originX + 1, room.originY + 1, 0);
				archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
				archObj1.transform.parent = this.roomArchitecture;
				position = this.P(room.originX + 3, room.originY + 1, 0);
				archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
				archObj1.transform.parent = this.roomArchitecture;
				position = this.P(room.originX + 1, room.originY + 3, 0);
				archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
				archObj1.transform.parent = this.roomArchitecture;
				position = this.P(room.originX + 3, room.originY + 3, 0);
				archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
				archObj1.transform.parent = this.roomArchitecture;
			}
			else
			{
				// Any value above 4 places a single unrotated piece at the floor-level centre
				// position left over from the centre piece.
				archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
				archObj1.transform.parent = this.roomArchitecture;
			}
		}
		else
		{
			architecture = room.detailType.additionalPrefabs[20];
			// spikeType is kept as an untyped value because it is compared against plain numbers
			// with late-bound equality.
			spikeType = RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 3 });
			// Values 0, 1, 2 and 3 turn the piece 0, 90, 180 or 270 degrees about Y. Any other
			// value at or below 3 matches no branch and leaves the rotation from the floor-level
			// centre piece in place, which is identity or 90.
			if (RuntimeServices.EqualityOperator(spikeType, 0))
			{
				rotation = UnityEngine.Quaternion.identity;
			}
			else
			{
				if (RuntimeServices.EqualityOperator(spikeType, 1))
				{
					rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), Convert.ToSingle(90), Convert.ToSingle(0));
				}
				else
				{
					if (RuntimeServices.EqualityOperator(spikeType, 2))
					{
						rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), Convert.ToSingle(180), Convert.ToSingle(0));
					}
					else
					{
						if (RuntimeServices.EqualityOperator(spikeType, 3))
						{
							rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), Convert.ToSingle(270), Convert.ToSingle(0));
						}
					}
				}
			}
			// Placed at the floor-level centre tile computed for the centre piece.
			archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
			archObj1.transform.parent = this.roomArchitecture;
		}
		// additionalPrefabs[27] goes on the two tiles at one end of each edge, giving eight pieces
		// in all. Each loop faces its own direction and skips the tile stored in auxArray[2][0]
		// and [2][1].
		architecture = room.detailType.additionalPrefabs[27];
		rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), Convert.ToSingle(180), Convert.ToSingle(0));
		// Bottom edge (y = originY), tiles originX and originX+1, turned 180 degrees. For origin
		// (10,20) these are (10,20) and (11,20).
		for (int i = room.originX; i < (room.originX + 2); i++)
		{
			// Skipping this tile keeps it free for the piece placed later at the auxArray[2]
			// coordinates.
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 0 }), i) && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 1 }), room.originY))
			{
				continue;
			}
			position = this.P(i, room.originY, 0);
			archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
			archObj1.transform.parent = this.roomArchitecture;
		}
		// Top edge (y = originY+sizeY-1), the two tiles nearest the right side, unrotated. For
		// origin (10,20) and size 5x5 these are (14,24) then (13,24).
		rotation = UnityEngine.Quaternion.identity;
		for (int i = 0; i < 2; i++)
		{
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 0 }), (room.originX + room.sizeX) - 1 - i) && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 1 }), (room.originY + room.sizeY) - 1))
			{
				continue;
			}
			position = this.P((room.originX + room.sizeX) - 1 - i, (room.originY + room.sizeY) - 1, 0);
			archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
			archObj1.transform.parent = this.roomArchitecture;
		}
		rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), Convert.ToSingle(90), Convert.ToSingle(0));
		// Right edge (x = originX+sizeX-1), tiles originY and originY+1, turned 90 degrees. In the
		// 5x5 example these are (14,20) and (14,21).
		for (int i = room.originY; i < (room.originY + 2); i++)
		{
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 0 }), (room.originX + room.sizeX) - 1) && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 1 }), i))
			{
				continue;
			}
			position = this.P((room.originX + room.sizeX) - 1, i, 0);
			archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
			archObj1.transform.parent = this.roomArchitecture;
		}
		rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), Convert.ToSingle(270), Convert.ToSingle(0));
		// Left edge (x = originX), the two tiles nearest the top, turned 270 degrees. In the 5x5
		// example these are (10,24) then (10,23).
		for (int i = 0; i < 2; i++)
		{
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 0 }), room.originX) && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 1 }), (room.originY + room.sizeY) - 1 - i))
			{
				continue;
			}
			position = this.P(room.originX, (room.originY + room.sizeY) - 1 - i, 0);
			archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
			archObj1.transform.parent = this.roomArchitecture;
		}
		// Rooms taller than 3 get a wall piece on the left and right edges. Each piece is
		// additionalPrefabs[30] when the secretPassageGrid cell just outside the room on that side
		// holds 100, and additionalPrefabs[22] otherwise.
		if (room.sizeY > 3)
		{
			// This reads the column left of the room, so originX must be at least 1, or the lookup
			// falls outside the array. For origin (10,20) the cell checked is (9,21).
			if (floor.secretPassageGrid[room.originX - 1, room.originY + 1] == 100)
			{
				architecture = room.detailType.additionalPrefabs[30];
			}
			else
			{
				architecture = room.detailType.additionalPrefabs[22];
			}
			// The piece is skipped only when both auxArray[2] coordinates match this tile; a match
			// on one axis alone still places it.
			if (!RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 0 }), room.originX) || !RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 1 }), room.originY + 1))
			{
				// No rotation is set for this piece, so it keeps the 270 degrees left by the
				// left-edge loop. Inserting a rotation change before this point would turn it.
				position = this.P(room.originX, room.originY + 1, 0);
				archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
				archObj1.transform.parent = this.roomArchitecture;
			}
			// Checks the column just right of the room, at index originX+sizeX, so the grid must
			// be wider than the room's right edge. In the 5x5 example the cell checked is (15,22)
			// and the piece goes on (14,22).
			if (floor.secretPassageGrid[room.originX + room.sizeX, room.originY + room.sizeY - 2] == 100)
			{
				architecture = room.detailType.additionalPrefabs[30];
			}
			else
			{
				architecture = room.detailType.additionalPrefabs[22];
			}
			rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), Convert.ToSingle(90), Convert.ToSingle(0));
			if (!RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 0 }), (room.originX + room.sizeX) - 1) || !RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 1 }), (room.originY + room.sizeY) - 2))
			{
				position = this.P((room.originX + room.sizeX) - 1, (room.originY + room.sizeY) - 2, 0);
				archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
				archObj1.transform.parent = this.roomArchitecture;
			}
		}
		// Rooms wider than 3 get the same wall treatment on the bottom and top edges.
		if (room.sizeX > 3)
		{
			// Checks the row below the room (originY-1), so originY must be at least 1. In the 5x5
			// example the cell checked is (13,19) and the piece goes on (13,20), turned 180
			// degrees.
			if (floor.secretPassageGrid[room.originX + room.sizeX - 2, room.originY - 1] == 100)
			{
				architecture = room.detailType.additionalPrefabs[30];
			}
			else
			{
				architecture = room.detailType.additionalPrefabs[22];
			}
			rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), Convert.ToSingle(180), Convert.ToSingle(0));
			if (!RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 0 }), (room.originX + room.sizeX) - 2) || !RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 1 }), room.originY))
			{
				position = this.P((room.originX + room.sizeX) - 2, room.originY, 0);
				archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
				archObj1.transform.parent = this.roomArchitecture;
			}
			// Checks the row above the room, at originY+sizeY. In the 5x5 example the cell checked
			// is (11,25) and the piece goes on (11,24), unrotated.
			if (floor.secretPassageGrid[room.originX + 1, (room.originY + room.sizeY - 1) + 1] == 100)
			{
				architecture = room.detailType.additionalPrefabs[30];
			}
			else
			{
				architecture = room.detailType.additionalPrefabs[22];
			}
			rotation = UnityEngine.Quaternion.identity;
			if (!RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 0 }), room.originX + 1) || !RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 1 }), (room.originY + room.sizeY) - 1))
			{
				position = this.P(room.originX + 1, (room.originY + room.sizeY) - 1, 0);
				archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
				archObj1.transform.parent = this.roomArchitecture;
			}
		}
		// A positive auxArray[2][0] means a special tile exists. Zero or below places nothing, so
		// a special tile in column 0 cannot be expressed. The piece uses additionalPrefabs[19] at
		// (auxArray[2][0], auxArray[2][1]) with yaw auxArray[2][4], filling the tile the edge and
		// wall loops skipped.
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 0 }), 0)))
		{
			position = this.P(RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 0 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 1 })), 0);
			rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[2], string.Empty, new object[] { 4 })), Convert.ToSingle(0));
			architecture = room.detailType.additionalPrefabs[19];
			archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
			archObj1.transform.parent = this.roomArchitecture;
		}
		// An auxArray[0] with a length above zero describes a doorway. Its element 0 is a kind
		// code and elements 1 and 2 are the tile. The kind code selects which stored angle turns
		// the door.
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(room.auxArray[0], "length"), 0)))
		{
			architecture = floor.type.doorPrefabs[2];
			// The door prefab is placed one level up (third argument 1) on the doorway tile.
			position = P(RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 1 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 2 })), 1);
			// Kind 1 uses element 5 as the yaw. Kind 2 uses element 9 plus 180, and any other kind
			// uses element 11 plus 180. For example, kind 2 with element 9 = 90 gives a yaw of
			// 270.
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 0 }), 1))
			{
				rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 5 })), Convert.ToSingle(0));
			}
			else
			{
				if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 0 }), 2))
				{
					rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 9 }), 180)), Convert.ToSingle(0));
				}
				else
				{
					rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 11 }), 180)), Convert.ToSingle(0));
				}
			}
			archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
			archObj1.transform.parent = this.roomArchitecture;
			// A floor plane is added under the doorway at level 1 and lifted by 0.1 in Y, so it
			// sits just above whatever floor is already there.
			archObj0 = MakeFloorPlane(floor, RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 1 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 2 })), 1);
			archObj0.transform.parent = this.roomArchitecture;
			float posY = archObj0.transform.position.y + 0.1f;
			UnityEngine.Vector3 tempVar = archObj0.transform.position;
			tempVar.y = posY;
			archObj0.transform.position = tempVar;
			// Marking the doorway tile as -1 in mapTilesAux records it separately from ordinary
			// tiles.
			this.mapTilesAux[RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 1 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 2 }))] = -1;
		}
		// Same doorway handling for auxArray[1]. Unlike entry 0, its passage is built straight
		// away instead of after both doors.
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(room.auxArray[1], "length"), 0)))
		{
			architecture = floor.type.doorPrefabs[2];
			position = P(RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 1 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 2 })), 1);
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 0 }), 1))
			{
				rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 5 })), Convert.ToSingle(0));
			}
			else
			{
				if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 0 }), 2))
				{
					rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 9 }), 180)), Convert.ToSingle(0));
				}
				else
				{
					rotation = UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 11 }), 180)), Convert.ToSingle(0));
				}
			}
			archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, rotation);
			archObj1.transform.parent = this.roomArchitecture;
			archObj0 = MakeFloorPlane(floor, RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 1 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 2 })), 1);
			archObj0.transform.parent = this.roomArchitecture;
			float posY = archObj0.transform.position.y + 0.1f;
			UnityEngine.Vector3 tempVar = archObj0.transform.position;
			tempVar.y = posY;
			archObj0.transform.position = tempVar;
			this.mapTilesAux[RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 1 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 2 }))] = -1;
			// Kind 3 builds secret stairs from tile (1,2), points (3,4) and (6,7), and scalars 11,
			// 5 and 8. All of these are unboxed as floats.
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 0 }), 3))
			{
				this.ConstructSecretStairs(floor, new UnityEngine.Vector2(RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 1 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 2 }))), new UnityEngine.Vector2(RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 3 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 4 }))), new UnityEngine.Vector2(RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 6 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 7 }))), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 11 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 5 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 8 })));
			}
			else
			{
				if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 0 }), 2))
				{
					// Kind 2 builds an upper passage from tile (1,2), point (3,4) and integer
					// elements 9, 5 and 6, with a final argument of 1.
					this.ConstructUpperPassage(floor, new UnityEngine.Vector2(RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 1 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 2 }))), new UnityEngine.Vector2(RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 3 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 4 }))), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 9 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 5 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 6 })), 1);
				}
				else
				{
					// Any other kind gets a plain arch on the doorway tile with yaw element 5.
					position = this.P(RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 1 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 2 })), 1);
					architecture = floor.type.simpleArchPrefab;
					archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 5 })), Convert.ToSingle(0)));
					archObj1.transform.parent = this.roomArchitecture;
					// On floors with a typeIndex above 0, two secretPassagePrefabs[11] pieces are
					// added at the arch's yaw plus 90 and minus 90. For example, element 5 = 0
					// gives yaws of 90 and -90.
					if (floor.typeIndex > 0)
					{
						architecture = floor.type.secretPassagePrefabs[11];
						archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 5 }), 90)), Convert.ToSingle(0)));
						archObj1.transform.parent = this.roomArchitecture;
						archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { 5 }), 90)), Convert.ToSingle(0)));
						archObj1.transform.parent = this.roomArchitecture;
					}
				}
			}
		}
		// auxArray[0]'s passage is built only now, after auxArray[1]'s door and passage. Its kinds
		// and arguments follow the same layout as entry 1.
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(room.auxArray[0], "length"), 0)))
		{
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 0 }), 3))
			{
				this.ConstructSecretStairs(floor, new UnityEngine.Vector2(RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 1 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 2 }))), new UnityEngine.Vector2(RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 3 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 4 }))), new UnityEngine.Vector2(RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 6 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 7 }))), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 11 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 5 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 8 })));
			}
			else
			{
				if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 0 }), 2))
				{
					this.ConstructUpperPassage(floor, new UnityEngine.Vector2(RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 1 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 2 }))), new UnityEngine.Vector2(RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 3 })), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 4 }))), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 9 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 5 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 6 })), 1);
				}
				else
				{
					position = this.P(RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 1 })), RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 2 })), 1);
					architecture = floor.type.simpleArchPrefab;
					archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 5 })), Convert.ToSingle(0)));
					archObj1.transform.parent = this.roomArchitecture;
					if (floor.typeIndex > 0)
					{
						architecture = floor.type.secretPassagePrefabs[11];
						archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 5 }), 90)), Convert.ToSingle(0)));
						archObj1.transform.parent = this.roomArchitecture;
						archObj1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(((UnityEngine.Object)(architecture)), position, UnityEngine.Quaternion.Euler(Convert.ToSingle(0), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 5 }), 90)), Convert.ToSingle(0)));
						archObj1.transform.parent = this.roomArchitecture;
					}
				}
			}
		}
	}
}
