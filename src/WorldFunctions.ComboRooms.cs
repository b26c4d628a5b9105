/*
 * Joins pairs of neighbouring rooms on a floor into combo rooms, and scatters wall and floor
 * features (gutters, one still apparatus shrine, waterspouts) over the level grids. SetComboRooms
 * first collects candidate pairs, filtered by RoomIsValidForCombo. It then picks a random subset,
 * retypes and re-heights both rooms, and carves the wall between them into floor. The other
 * methods each act on a single floor type and write feature codes into the shared
 * addEnvFeaturesGrid. CreateGutters skips any cell whose entry is already nonzero, so cells marked
 * earlier keep their mark. MaybeSetStillApparatus gets its placement spots from
 * CleanWallPositions.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

public partial class WorldFunctions : MonoBehaviour
{
	/// <summary>
	/// Works in two phases: find non-overlapping pairs of rooms separated by exactly one wall line,
	/// then turn a random number of those pairs into combos that share height, origin and a
	/// superMasterGrid.
	/// </summary>
	public virtual void SetComboRooms( Floor floor )
	{
		// Combos are not built at all while spikes rooms, a boss room or the tutorial are being
		// generated.
		if( this.makeSpikesRoomSystemConditions )
			return;
		if( this.doingBossRoom )
			return;
		if( this.doingTutorial )
			return;

		Room left = null;
		Room right = null;
		// This starting value is never read, because minOverlap is set to 3 before the first
		// comparison.
		int minOverlap = 1;
		Array pairs = new Array();
		bool archiTypeFlexible = true;
		// Indexed by room.arrayIndex, so every arrayIndex must be below floor.rooms.Length;
		// marking both rooms keeps each room in at most one pair.
		bool[] paired = new bool[floor.rooms.Length];

		for (int roomIndex = 0; roomIndex < floor.rooms.Length; roomIndex++)
		{
			left = floor.rooms[roomIndex];
			if (paired[left.arrayIndex])
			{
				continue;
			}
			// The dualGrid state at left's origin is the reference value; the partner is checked
			// against that same value, so paired rooms share dualGrid state at their origins.
			if (!this.RoomIsValidForCombo(left, this.dualGrid[left.originX, left.originY], archiTypeFlexible))
			{
				continue;
			}
			minOverlap = 3;
			for (int otherIndex = 0; otherIndex < floor.rooms.Length; otherIndex++)
			{
				right = floor.rooms[otherIndex];
				if (RuntimeServices.EqualityOperator(right, left))
				{
					continue;
				}
				if (paired[right.arrayIndex])
				{
					continue;
				}
				if (!this.RoomIsValidForCombo(right, this.dualGrid[left.originX, left.originY], archiTypeFlexible))
				{
					continue;
				}
				// Right sits above left with a single wall row between: left with originY 2 and
				// sizeY 4 covers rows 2..5, the wall is row 6, and right must start at row 7.
				if (right.originY == left.originY + left.sizeY + 1)
				{
					// Rooms with the same column start and width are never paired along this axis.
					if (right.originX == left.originX && right.sizeX == left.sizeX)
					{
						continue;
					}
					// Overlap test: with left at originX 10 and sizeX 5 (columns 10..14) and
					// minOverlap 3, right must end at column 12 or later and start at column 12 or
					// earlier.
					if (right.originX + right.sizeX - 1 >= left.originX + minOverlap - 1 && right.originX <= Mathf.Max(left.originX + left.sizeX - minOverlap, left.originX))
					{
						// Encodes (left index, right index, direction), where direction 0 means
						// right is above (higher Y), 2 below, 1 to the right (higher X) and 3 to
						// the left; break keeps only left's first match.
						pairs.Push(new Vector3((float)left.arrayIndex, (float)right.arrayIndex, 0f));
						paired[left.arrayIndex] = true;
						paired[right.arrayIndex] = true;
						break;
					}
				}
				else if (right.originY + right.sizeY + 1 == left.originY)
				{
					if (right.originX == left.originX && right.sizeX == left.sizeX)
					{
						continue;
					}
					if (right.originX + right.sizeX - 1 >= left.originX + minOverlap - 1 && right.originX <= Mathf.Max(left.originX + left.sizeX - minOverlap, left.originX))
					{
						pairs.Push(new Vector3((float)left.arrayIndex, (float)right.arrayIndex, 2f));
						paired[left.arrayIndex] = true;
						paired[right.arrayIndex] = true;
						break;
					}
				}
				// A plain if rather than else if, so a vertical neighbour that failed the overlap
				// test is still checked for horizontal adjacency.
				if (right.originX == left.originX + left.sizeX + 1)
				{
					if (right.originY == left.originY && right.sizeY == left.sizeY)
					{
						continue;
					}
					if (right.originY + right.sizeY - 1 >= left.originY + minOverlap - 1 && right.originY <= Mathf.Max(left.originY + left.sizeY - minOverlap, left.originY))
					{
						pairs.Push(new Vector3((float)left.arrayIndex, (float)right.arrayIndex, 1f));
						paired[left.arrayIndex] = true;
						paired[right.arrayIndex] = true;
						break;
					}
				}
				else if (right.originX + right.sizeX + 1 == left.originX)
				{
					if (right.originY == left.originY && right.sizeY == left.sizeY)
					{
						continue;
					}
					if (right.originY + right.sizeY - 1 >= left.originY + minOverlap - 1 && right.originY <= Mathf.Max(left.originY + left.sizeY - minOverlap, left.originY))
					{
						pairs.Push(new Vector3((float)left.arrayIndex, (float)right.arrayIndex, 3f));
						paired[left.arrayIndex] = true;
						paired[right.arrayIndex] = true;
						break;
					}
				}
			}
		}

		// Detail type indices per floor type. largeDetailIndex stays -1 for type 1, but the large
		// branch is only reached for types 0 and 2. Floor types other than 0, 1 and 2 use index 0.
		int largeDetailIndex = -1;
		int defaultDetailIndex = 0;
		int altDetailIndex = 2;
		int typeIndex = floor.typeIndex;
		if (typeIndex == 0)
		{
			defaultDetailIndex = 5;
			largeDetailIndex = 7;
		}
		else if (typeIndex == 1)
		{
			defaultDetailIndex = 7;
		}
		else if (typeIndex == 2)
		{
			defaultDetailIndex = 3;
			largeDetailIndex = 5;
		}

		if (pairs.length > 0)
		{
			// Range's upper bound is exclusive, so this gives 0..length-1. A zero becomes 1 half
			// the time; with a single pair, that pair is used with a 50% chance.
			int comboCount = Random.Range(0, pairs.length);
			if (comboCount == 0 && Random.value < 0.5f)
			{
				comboCount = 1;
			}
			for (int comboIndex = 0; comboIndex < comboCount && pairs.length > 0; comboIndex++)
			{
				// The chosen pair is removed at the end of the iteration, so no pair is built
				// twice.
				int index = Random.Range(0, pairs.length);
				Vector3 pair = (Vector3)pairs[index];
				int direction = (int)pair.z;
				left = floor.rooms[(int)pair.x];
				right = floor.rooms[(int)pair.y];
				// Recording the partner makes RoomIsValidForCombo reject both rooms from now on.
				right.comboPartners.Push(left.arrayIndex);
				left.comboPartners.Push(right.arrayIndex);

				// Rooms already of MasterRoom, Chasms, BubbleRoom or Library architecture keep
				// their detail type. On floor type 2, others get the alternate type with 33%
				// chance. Otherwise, on types 0 and 2, rooms with sizeX+sizeY above 6 get the
				// large type with 40% chance, and the rest get the default.
				if (left.detailType.architectureType != ArchitectureType.MasterRoom && left.detailType.architectureType != ArchitectureType.Chasms && left.detailType.architectureType != ArchitectureType.BubbleRoom && left.detailType.architectureType != ArchitectureType.Library)
				{
					if (floor.typeIndex == 0 || floor.typeIndex == 2)
					{
						if (floor.typeIndex == 2 && Random.value < 0.33f)
						{
							left.detailType = floor.type.roomDetailTypes[altDetailIndex];
							left.detailTypeIndex = altDetailIndex;
						}
						else if (Random.value < 0.4f && left.sizeX + left.sizeY > 6)
						{
							left.detailType = floor.type.roomDetailTypes[largeDetailIndex];
							left.detailTypeIndex = largeDetailIndex;
						}
						else
						{
							left.detailType = floor.type.roomDetailTypes[defaultDetailIndex];
							left.detailTypeIndex = defaultDetailIndex;
						}
					}
					else
					{
						left.detailType = floor.type.roomDetailTypes[defaultDetailIndex];
						left.detailTypeIndex = defaultDetailIndex;
					}
				}

				if (right.detailType.architectureType != ArchitectureType.MasterRoom && right.detailType.architectureType != ArchitectureType.Chasms && right.detailType.architectureType != ArchitectureType.BubbleRoom && right.detailType.architectureType != ArchitectureType.Library)
				{
					if (floor.typeIndex == 0 || floor.typeIndex == 2)
					{
						if (floor.typeIndex == 2 && Random.value < 0.33f)
						{
							right.detailType = floor.type.roomDetailTypes[altDetailIndex];
							right.detailTypeIndex = altDetailIndex;
						}
						else if (Random.value < 0.4f && right.sizeX + right.sizeY > 6)
						{
							right.detailType = floor.type.roomDetailTypes[largeDetailIndex];
							right.detailTypeIndex = largeDetailIndex;
						}
						else
						{
							right.detailType = floor.type.roomDetailTypes[defaultDetailIndex];
							right.detailTypeIndex = defaultDetailIndex;
						}
					}
					else
					{
						right.detailType = floor.type.roomDetailTypes[defaultDetailIndex];
						right.detailTypeIndex = defaultDetailIndex;
					}
				}

				// Merged height, for example: on floor type 2 heights 5 and 4 give max(3,2)=3.
				// With a Library, heights 3 and 2 give max(2,1) raised to 2. On other floors
				// heights 5 and 4 give 4.
				if (left.detailType.architectureType == ArchitectureType.BubbleRoom && right.detailType.architectureType == ArchitectureType.BubbleRoom)
				{
					left.height = Mathf.Max(left.height, right.height);
				}
				else if (floor.typeIndex == 2)
				{
					if (left.detailType.architectureType == ArchitectureType.Library || right.detailType.architectureType == ArchitectureType.Library)
					{
						left.height = Mathf.Max(2, Mathf.Max(left.height - 2, right.height - 2));
					}
					else
					{
						left.height = Mathf.Max(left.height - 2, right.height - 2);
					}
				}
				else
				{
					left.height = Mathf.Max(left.height - 1, right.height - 1);
					if (left.detailType.architectureType == ArchitectureType.BubbleRoom || right.detailType.architectureType == ArchitectureType.BubbleRoom)
					{
						left.height = Mathf.Max(left.height, 2);
					}
				}
				right.height = left.height;

				// Bounding box of both rooms, for example: left at (10,2) size 5x4 and right at
				// (12,7) size 4x3 give origin (10,2), maxX 15 and maxY 9, so the grids are 6x8.
				left.comboSystemOriginX = Mathf.Min(left.originX, right.originX);
				left.comboSystemOriginY = Mathf.Min(left.originY, right.originY);
				right.comboSystemOriginX = left.comboSystemOriginX;
				right.comboSystemOriginY = left.comboSystemOriginY;
				int maxX = Mathf.Max(left.originX + left.sizeX - 1, right.originX + right.sizeX - 1);
				int maxY = Mathf.Max(left.originY + left.sizeY - 1, right.originY + right.sizeY - 1);
				// Both rooms end up holding these same array objects, assigned below.
				left.superMasterGrid = new int[maxX - left.comboSystemOriginX + 1, maxY - left.comboSystemOriginY + 1];
				left.superMasterStairsGrid = new int[maxX - left.comboSystemOriginX + 1, maxY - left.comboSystemOriginY + 1];

				int x;
				int y;
				int stepX;
				int stepY;
				// Even directions have the wall row above or below left. The walk starts at
				// right's originX clamped into left's columns and opens wall cells along the row.
				// It stops at left's last column or at the first column where the cell on either
				// side of the wall is not floor (3).
				if (direction % 2 == 0)
				{
					x = Mathf.Clamp(right.originX, left.originX, left.originX + left.sizeX - 1);
					if (direction == 0)
					{
						y = left.originY + left.sizeY;
					}
					else
					{
						y = left.originY - 1;
					}
					stepY = 1;
					stepX = 0;
					for (; x < left.originX + left.sizeX; x++)
					{
						if (floor.grid[x + stepX, y + stepY] != 3)
						{
							break;
						}
						if (floor.grid[x - stepX, y - stepY] != 3)
						{
							break;
						}
						// Each opened cell becomes floor owned by left, with secret passage mark
						// 123, feature -20 and upperGrid 1; the -20 also stops CreateGutters from
						// using the cell.
						floor.grid[x, y] = 3;
						floor.secretPassageGrid[x, y] = 123;
						floor.indexGrid[x, y] = left.arrayIndex;
						this.addEnvFeaturesGrid[x, y] = -20;
						this.upperGrid[x, y] = 1;
						// When either room is a Library, the opening is marked 2 in the combo
						// grid, and the rail flags for the cells on both sides of it are set
						// through SetNoRailGridAt.
						if (left.detailType.architectureType == ArchitectureType.Library || right.detailType.architectureType == ArchitectureType.Library)
						{
							left.superMasterGrid[x - left.comboSystemOriginX, y - left.comboSystemOriginY] = 2;
							this.SetNoRailGridAt(x, y - 1, 0);
							this.SetNoRailGridAt(x, y - 1, 2);
							this.SetNoRailGridAt(x, y + 1, 0);
							this.SetNoRailGridAt(x, y + 1, 2);
						}
					}
				}
				else
				{
					// Odd directions mirror the even case: the wall is the column right of (1) or
					// left of (3) left, and the walk runs up through left's rows.
					y = Mathf.Clamp(right.originY, left.originY, left.originY + left.sizeY - 1);
					if (direction == 1)
					{
						x = left.originX + left.sizeX;
					}
					else
					{
						x = left.originX - 1;
					}
					stepY = 0;
					stepX = 1;
					for (; y < left.originY + left.sizeY; y++)
					{
						if (floor.grid[x + stepX, y + stepY] != 3)
						{
							break;
						}
						if (floor.grid[x - stepX, y - stepY] != 3)
						{
							break;
						}
						floor.grid[x, y] = 3;
						floor.secretPassageGrid[x, y] = 123;
						floor.indexGrid[x, y] = left.arrayIndex;
						this.addEnvFeaturesGrid[x, y] = -20;
						this.upperGrid[x, y] = 1;
						if (left.detailType.architectureType == ArchitectureType.Library || right.detailType.architectureType == ArchitectureType.Library)
						{
							left.superMasterGrid[x - left.comboSystemOriginX, y - left.comboSystemOriginY] = 2;
							this.SetNoRailGridAt(x + 1, y, 1);
							this.SetNoRailGridAt(x - 1, y, 3);
							this.SetNoRailGridAt(x - 1, y, 1);
							this.SetNoRailGridAt(x + 1, y, 3);
						}
					}
				}

				// Cells of the bounding box that are not floor, or whose floor belongs to a third
				// room, become -5. Cells of the pair and the opened wall keep 0, or 2 for a
				// Library opening.
				for (x = 0; x < left.superMasterGrid.GetLength(0); x++)
				{
					for (y = 0; y < left.superMasterGrid.GetLength(1); y++)
					{
						if (floor.grid[x + left.comboSystemOriginX, y + left.comboSystemOriginY] != 3)
						{
							left.superMasterGrid[x, y] = -5;
						}
						else if (floor.indexGrid[x + left.comboSystemOriginX, y + left.comboSystemOriginY] != left.arrayIndex && floor.indexGrid[x + left.comboSystemOriginX, y + left.comboSystemOriginY] != right.arrayIndex)
						{
							left.superMasterGrid[x, y] = -5;
						}
					}
				}
				// Shared references, so later writes through either room are seen by both.
				right.superMasterGrid = left.superMasterGrid;
				right.superMasterStairsGrid = left.superMasterStairsGrid;
				((CollectionBase)pairs).RemoveAt(index);
			}
		}
	}

	/// <summary>
	/// A room qualifies only if it is not Special, has no combo partner yet, is not an AltarRoom,
	/// and its dualGrid value matches dualGridState. When archiTypeFlexible is false it must also
	/// be MasterRoom, Chasms or BubbleRoom; SetComboRooms always passes true.
	/// </summary>
	public virtual bool RoomIsValidForCombo( Room room, bool dualGridState, bool archiTypeFlexible )
	{
		if (room.type == RoomType.Special)
		{
			return false;
		}
		if (room.comboPartners.length >= 1)
		{
			return false;
		}
		if (this.dualGrid[room.originX, room.originY] != dualGridState)
		{
			return false;
		}
		if (room.detailType.architectureType == ArchitectureType.AltarRoom)
		{
			return false;
		}
		if (!archiTypeFlexible && room.detailType.architectureType != ArchitectureType.MasterRoom && room.detailType.architectureType != ArchitectureType.Chasms && room.detailType.architectureType != ArchitectureType.BubbleRoom)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Floor type 2 gets no gutters. The loops start at 1, so row 0 and column 0 are never marked.
	/// </summary>
	public virtual void CreateGutters( Floor floor )
	{
		if (floor.typeIndex == 2)
		{
			return;
		}
		for (int x = 1; x < floor.grid.GetLength(0); x++)
		{
			for (int y = 1; y < floor.grid.GetLength(1); y++)
			{
				// Only cells of grid value 2 or 6 with no feature yet and a ground level of zero
				// or above can get a gutter.
				if (floor.grid[x, y] != 2 && floor.grid[x, y] != 6)
				{
					continue;
				}
				if (this.addEnvFeaturesGrid[x, y] != 0)
				{
					continue;
				}
				if (this.groundLevelGrid[x, y] < 0)
				{
					continue;
				}
				// 12% chance per cell; the integer Range upper bound is exclusive, so the code is
				// 1 or 2.
				if (UnityEngine.Random.value < 0.12f)
				{
					this.addEnvFeaturesGrid[x, y] = UnityEngine.Random.Range(1, 3);
				}
			}
		}
	}

	/// <summary>
	/// Only floor type 2 can get the apparatus. The globalGameControls rate is read dynamically;
	/// the method returns when a random value exceeds it, so the rate works as a per-floor
	/// probability.
	/// </summary>
	public virtual void MaybeSetStillApparatus( Floor floor )
	{
		if (floor.typeIndex != 2)
		{
			return;
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityEngine.Random.value, UnityRuntimeServices.GetProperty(this.globalGameControls, "stillApparatusFloorRate"))))
		{
			return;
		}
		Room room = null;
		Array largeRoomPositions = new Array();
		Array smallRoomPositions = new Array();
		Array targetPositions = null;
		Array roomWallPositions = null;
		for (int roomIndex = 0; roomIndex < floor.rooms.Length; roomIndex++)
		{
			room = floor.rooms[roomIndex];
			// Only Study and Library rooms are searched, and a Library whose first aux entry has 2
			// at element 0 is skipped.
			if (room.detailType.architectureType == ArchitectureType.Study || room.detailType.architectureType == ArchitectureType.Library)
			{
				if (room.detailType.architectureType == ArchitectureType.Library && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] { 0 }), 2))
				{
					continue;
				}
				// Rooms with sizeX+sizeY exactly 6 feed the small list, and all others the large
				// list.
				if (room.sizeX + room.sizeY == 6)
				{
					targetPositions = smallRoomPositions;
				}
				else
				{
					targetPositions = largeRoomPositions;
				}
				roomWallPositions = this.CleanWallPositions(floor, room);
				for (int i = 0; i < roomWallPositions.length; i++)
				{
					targetPositions.Push(roomWallPositions[i]);
				}
				((CollectionBase)roomWallPositions).Clear();
			}
		}
		if (smallRoomPositions.length + largeRoomPositions.length > 0)
		{
			// Small rooms are preferred: the large list is used only when no small-room spot
			// exists.
			if (smallRoomPositions.length > 0)
			{
				targetPositions = smallRoomPositions;
			}
			else
			{
				targetPositions = largeRoomPositions;
			}
			// The spot is a Vector4 from CleanWallPositions holding cell x, y, the yaw angle and
			// the room index in w.
			Vector4 chosenPosition = (Vector4)targetPositions[UnityEngine.Random.Range(0, targetPositions.length)];
			room = floor.rooms[(int)chosenPosition.w];
			this.AddWorldObjectInstance(room, this.P((int)chosenPosition.x, (int)chosenPosition.y, 0), Quaternion.Euler(0f, chosenPosition.z, 0f), floor.type.shrines[15], 15, true, new Vector2(-1f, -1f), null);
		}
	}

	/// <summary>
	/// Collects room edge cells that face a wall cell (4) and return them as Vector4 (x, y, yaw,
	/// room index). Yaw is 0 for the top (max Y) edge, 180 for the bottom, 90 for the right and 270
	/// for the left. A corner cell can be returned twice, once per edge.
	/// </summary>
	public virtual Array CleanWallPositions( Floor floor, Room room )
	{
		Array positions = new Array();
		int i;
		int edge;
		for (i = 0; i < room.sizeX; i++)
		{
			edge = room.sizeY - 1;
			// The outside cell must be wall and not marked 100 in secretPassageGrid. The inside
			// cell must be empty in the room's objectGrid and have ground level 0. The outside
			// cell must not be the secret entrance, and the inside cell not the quest face
			// position.
			if (floor.grid[room.originX + i, room.originY + edge + 1] == 4 && floor.secretPassageGrid[room.originX + i, room.originY + edge + 1] != 100 && room.objectGrid[i, edge] == 0 && this.groundLevelGrid[room.originX + i, room.originY + edge] == 0)
			{
				if (floor.secretEntrance.x != room.originX + i || floor.secretEntrance.y != room.originY + edge + 1)
				{
					if (this.currentQuestFacePosition.x != room.originX + i || this.currentQuestFacePosition.y != room.originY + edge)
					{
						positions.Push(new Vector4((float)(room.originX + i), (float)(room.originY + edge), 0f, (float)room.arrayIndex));
					}
				}
			}
			edge = 0;
			if (floor.grid[room.originX + i, room.originY + edge - 1] == 4 && floor.secretPassageGrid[room.originX + i, room.originY + edge - 1] != 100 && room.objectGrid[i, edge] == 0 && this.groundLevelGrid[room.originX + i, room.originY + edge] == 0)
			{
				if (floor.secretEntrance.x != room.originX + i || floor.secretEntrance.y != room.originY + edge - 1)
				{
					if (this.currentQuestFacePosition.x != room.originX + i || this.currentQuestFacePosition.y != room.originY + edge)
					{
						positions.Push(new Vector4((float)(room.originX + i), (float)(room.originY + edge), 180f, (float)room.arrayIndex));
					}
				}
			}
		}
		for (int j = 0; j < room.sizeY; j++)
		{
			edge = room.sizeX - 1;
			if (floor.grid[room.originX + edge + 1, room.originY + j] == 4 && floor.secretPassageGrid[room.originX + edge + 1, room.originY + j] != 100 && room.objectGrid[edge, j] == 0 && this.groundLevelGrid[room.originX + edge, room.originY + j] == 0)
			{
				if (floor.secretEntrance.x != room.originX + edge + 1 || floor.secretEntrance.y != room.originY + j)
				{
					if (this.currentQuestFacePosition.x != room.originX + edge || this.currentQuestFacePosition.y != room.originY + j)
					{
						positions.Push(new Vector4((float)(room.originX + edge), (float)(room.originY + j), 90f, (float)room.arrayIndex));
					}
				}
			}
			edge = 0;
			if (floor.grid[room.originX + edge - 1, room.originY + j] == 4 && floor.secretPassageGrid[room.originX + edge - 1, room.originY + j] != 100 && room.objectGrid[edge, j] == 0 && this.groundLevelGrid[room.originX + edge, room.originY + j] == 0)
			{
				if (floor.secretEntrance.x != room.originX + edge - 1 || floor.secretEntrance.y != room.originY + j)
				{
					if (this.currentQuestFacePosition.x != room.originX + edge || this.currentQuestFacePosition.y != room.originY + j)
					{
						positions.Push(new Vector4((float)(room.originX + edge), (float)(room.originY + j), 270f, (float)room.arrayIndex));
					}
				}
			}
		}
		return positions;
	}

	/// <summary>
	/// Only floor type 0 gets waterspouts. Each BubbleRoom, MasterRoom or Chasms room gets them
	/// with 50% chance, at most two per room, near corners whose ground level is negative.
	/// </summary>
	public virtual void MakeWaterspouts( Floor floor )
	{
		if (floor.typeIndex != 0)
		{
			return;
		}
		Array candidates = null;
		int placedCount = 0;
		bool[,] blocked = new bool[floor.grid.GetLength(0), floor.grid.GetLength(1)];
		Vector2[] corners = null;
		// The four tables are indexed by corner: 0 is (maxX,maxY), 1 (maxX,minY), 2 (minX,minY), 3
		// (minX,maxY). cornerSteps point one cell inward, wallOffsets give the outward Y-side cell
		// (x,y) and X-side cell (z,w), and rotations give the code for each side.
		Vector2[] cornerSteps = new Vector2[]
		{
			new Vector2(-1f, -1f),
			new Vector2(-1f, 1f),
			new Vector2(1f, 1f),
			new Vector2(1f, -1f)
		};
		Vector4[] wallOffsets = new Vector4[]
		{
			new Vector4(0f, 1f, 1f, 0f),
			new Vector4(0f, -1f, 1f, 0f),
			new Vector4(0f, -1f, -1f, 0f),
			new Vector4(0f, 1f, -1f, 0f)
		};
		Vector2[] rotations = new Vector2[]
		{
			new Vector2(0f, 1f),
			new Vector2(2f, 1f),
			new Vector2(2f, 3f),
			new Vector2(0f, 3f)
		};
		// Visits diagonally opposite corners first (0, then 2).
		int[] cornerOrder = new int[]
		{
			0,
			2,
			1,
			3
		};
		Room[] rooms = floor.rooms;
		for (int roomIndex = 0; roomIndex < rooms.Length; roomIndex++)
		{
			Room room = rooms[roomIndex];
			if (room.detailType.architectureType != ArchitectureType.BubbleRoom && room.detailType.architectureType != ArchitectureType.MasterRoom && room.detailType.architectureType != ArchitectureType.Chasms)
			{
				continue;
			}
			if (!(UnityEngine.Random.value <= 0.5f))
			{
				continue;
			}
			corners = new Vector2[]
			{
				new Vector2((float)(room.originX + room.sizeX - 1), (float)(room.originY + room.sizeY - 1)),
				new Vector2((float)(room.originX + room.sizeX - 1), (float)room.originY),
				new Vector2((float)room.originX, (float)room.originY),
				new Vector2((float)room.originX, (float)(room.originY + room.sizeY - 1))
			};
			placedCount = 0;
			for (int cornerIndex = 0; cornerIndex < 4; cornerIndex++)
			{
				int corner = cornerOrder[cornerIndex];
				if (room.detailType.architectureType == ArchitectureType.BubbleRoom && room.bubbleRoomData.areRoundCorners[corner])
				{
					continue;
				}
				Vector2 point = corners[corner];
				Vector2 step = cornerSteps[corner];
				Vector4 offset = wallOffsets[corner];
				Vector2 rotation = rotations[corner];
				candidates = new Array();
				// The corner cell itself tries the Y-side wall first and falls back to the X-side
				// wall; the two inward neighbours each test only the wall on their own side.
				if (this.groundLevelGrid[(int)point.x, (int)point.y] < 0 && !blocked[(int)point.x, (int)point.y])
				{
					if (this.noUpperWallGrid[(int)(point.x + offset.x), (int)(point.y + offset.y)] == 0 && floor.grid[(int)(point.x + offset.x), (int)(point.y + offset.y)] == 4)
					{
						candidates.Push(new Vector3(point.x, point.y, rotation.x));
					}
					else if (this.noUpperWallGrid[(int)(point.x + offset.z), (int)(point.y + offset.w)] == 0 && floor.grid[(int)(point.x + offset.z), (int)(point.y + offset.w)] == 4)
					{
						candidates.Push(new Vector3(point.x, point.y, rotation.y));
					}
				}
				if (this.groundLevelGrid[(int)(point.x + step.x), (int)point.y] < 0 && !blocked[(int)(point.x + step.x), (int)point.y] && this.noUpperWallGrid[(int)(point.x + step.x + offset.x), (int)(point.y + offset.y)] == 0 && floor.grid[(int)(point.x + step.x + offset.x), (int)(point.y + offset.y)] == 4)
				{
					candidates.Push(new Vector3(point.x + step.x, point.y, rotation.x));
				}
				if (this.groundLevelGrid[(int)point.x, (int)(point.y + step.y)] < 0 && !blocked[(int)point.x, (int)(point.y + step.y)] && this.noUpperWallGrid[(int)(point.x + offset.x), (int)(point.y + step.y + offset.y)] == 0 && floor.grid[(int)(point.x + offset.x), (int)(point.y + step.y + offset.y)] == 4)
				{
					candidates.Push(new Vector3(point.x, point.y + step.y, rotation.y));
				}
				if (candidates.length > 0)
				{
					int pick = UnityEngine.Random.Range(0, candidates.length);
					Vector3 spot = (Vector3)candidates[pick];
					if (UnityEngine.Random.value < 0.5f)
					{
						// The feature code is 44 or 40 plus the rotation value 0..3, so it falls
						// within 40..47.
						this.addEnvFeaturesGrid[(int)spot.x, (int)spot.y] = (int)(44 + spot.z);
					}
					else
					{
						this.addEnvFeaturesGrid[(int)spot.x, (int)spot.y] = (int)(40 + spot.z);
					}
					// Blocks the 9x9 square around the spot, clamped to the grid, so no other
					// waterspout lands within four cells. The square's four corner cells are
					// reopened afterwards.
					for (int dx = -4; dx < 5; dx++)
					{
						for (int dy = -4; dy < 5; dy++)
						{
							blocked[Mathf.Clamp((int)(spot.x + dx), 0, blocked.GetLength(0) - 1), Mathf.Clamp((int)(spot.y + dy), 0, blocked.GetLength(1) - 1)] = true;
						}
					}
					blocked[Mathf.Clamp((int)(spot.x - 4), 0, blocked.GetLength(0) - 1), Mathf.Clamp((int)(spot.y - 4), 0, blocked.GetLength(1) - 1)] = false;
					blocked[Mathf.Clamp((int)(spot.x - 4), 0, blocked.GetLength(0) - 1), Mathf.Clamp((int)(spot.y + 4), 0, blocked.GetLength(1) - 1)] = false;
					blocked[Mathf.Clamp((int)(spot.x + 4), 0, blocked.GetLength(0) - 1), Mathf.Clamp((int)(spot.y + 4), 0, blocked.GetLength(1) - 1)] = false;
					blocked[Mathf.Clamp((int)(spot.x + 4), 0, blocked.GetLength(0) - 1), Mathf.Clamp((int)(spot.y - 4), 0, blocked.GetLength(1) - 1)] = false;
					placedCount++;
					// Stops after the second placement in this room.
					if (placedCount > 1)
					{
						break;
					}
				}
			}
		}
	}
}
