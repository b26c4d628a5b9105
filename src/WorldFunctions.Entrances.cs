/*
 * Builds a floor's cell layout on three shared grids: floor.grid holds cell codes, floor.indexGrid
 * holds the index of the owning room or corridor, and the class field dualGrid splits cells into
 * two regions that corridors and doors do not cross. Corridors are carved by a recursive walk that
 * moves two cells per step and writes 2. Rooms are stamped with their type and fenced with 4, and
 * corridor cells are fenced with 4 by the perimeter pass. Entrance candidates are 4 cells facing a
 * corridor or another room, so those walls must exist before GenerateEntrances runs.
 * SetAdjacentRoomsForRooms then reads the chosen entrances to link rooms and corridors both ways.
 */
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;

public partial class WorldFunctions : MonoBehaviour {

	/// <summary>
	/// Erases a corridor from the cell (x,y) reached by stepping along lastIncs, moving on two
	/// cells at a time while there is only one way forward. Example with lastIncs (1,0): (x-1,y)
	/// and (x-2,y) become 0, and if the only onward neighbour is (0,1), (x,y) is cleared and the
	/// walk resumes at (x,y+2). It stops at a junction, at a cell with no onward neighbour, or
	/// where StopDeadEnd returns true, but the two cells behind are cleared even then. x and y must
	/// be at least one cell from the grid edge.
	/// </summary>
	public void			DeadEndBackTracker (Floor floor, int x, int y, Vector2 lastIncs) {
		// Neighbours are gathered before the cells behind are cleared, so the backward direction
		// can still show up here and has to be removed below.
		Array directions = WalkerIncs (floor, x, y);

		floor.grid[x - (int)lastIncs.x, y - (int)lastIncs.y] = 0;
		floor.grid[x - (int)lastIncs.x * 2, y - (int)lastIncs.y * 2] = 0;

		if (directions.length > 0) {
			for (int i = 0; i < directions.length; i++) {
				// Drops the direction pointing back along lastIncs, leaving only onward corridor
				// neighbours.
				if (((Vector2)directions[i]).x == -lastIncs.x && ((Vector2)directions[i]).y == -lastIncs.y) {
					directions.RemoveAt(i);
				}
			}
		}

		// Exactly one onward neighbour means the corridor continues without branching; with two or
		// more the walk ends here.
		if (directions.length == 1 && !StopDeadEnd (floor, x, y)) {
			floor.grid[x, y] = 0;

			DeadEndBackTracker (floor, (int)(x + ((Vector2)directions[0]).x*2), (int)(y + ((Vector2)directions[0]).y*2), (Vector2)directions[0]);
		}
	}

	/// <summary>
	/// True when the dead-end erase must halt at (x,y): on floors with typeIndex 0 when a cell two
	/// steps away in any direction belongs to an Arcade room, and on every floor when a neighbour
	/// is an entrance (5) or the dualGrid region changes within two cells. The flag only ever turns
	/// on, so one matching direction is enough.
	/// </summary>
	public bool			StopDeadEnd (Floor floor, int x, int y) {
		bool doorStop = false;

		if (floor.typeIndex == 0) {
			// Clamped to [1, height-2], so near the edge the probe falls back onto a closer row; y
			// = height-2 gives y+2 = height, read as height-2, the cell itself.
			Vector2 locatePerimeter = new Vector2 (x, Mathf.Clamp (y + 2, 1, floor.grid.GetLength(1)-2));
			Room tempLocateRoom = null;
			if (floor.grid[(int)locatePerimeter.x, (int)locatePerimeter.y] == 3) {
				// On a 3 cell, indexGrid holds the index into floor.rooms of the room that owns
				// it.
				tempLocateRoom = floor.rooms[floor.indexGrid[(int)locatePerimeter.x, (int)locatePerimeter.y]];
				if (tempLocateRoom.detailType.architectureType == ArchitectureType.Arcade) {
					return true;
				}
			}
			locatePerimeter = new Vector2 (x, Mathf.Clamp (y - 2, 1, floor.grid.GetLength(1)-2));
			tempLocateRoom = null;
			if (floor.grid[(int)locatePerimeter.x, (int)locatePerimeter.y] == 3) {
				tempLocateRoom = floor.rooms[floor.indexGrid[(int)locatePerimeter.x, (int)locatePerimeter.y]];
				if (tempLocateRoom.detailType.architectureType == ArchitectureType.Arcade) {
					return true;
				}
			}
			locatePerimeter = new Vector2 (Mathf.Clamp (x + 2, 1, floor.grid.GetLength(0)-2), y);
			tempLocateRoom = null;
			if (floor.grid[(int)locatePerimeter.x, (int)locatePerimeter.y] == 3) {
				tempLocateRoom = floor.rooms[floor.indexGrid[(int)locatePerimeter.x, (int)locatePerimeter.y]];
				if (tempLocateRoom.detailType.architectureType == ArchitectureType.Arcade) {
					return true;
				}
			}
			locatePerimeter = new Vector2 (Mathf.Clamp (x - 2, 1, floor.grid.GetLength(0)-2), y);
			tempLocateRoom = null;
			if (floor.grid[(int)locatePerimeter.x, (int)locatePerimeter.y] == 3) {
				tempLocateRoom = floor.rooms[floor.indexGrid[(int)locatePerimeter.x, (int)locatePerimeter.y]];
				if (tempLocateRoom.detailType.architectureType == ArchitectureType.Arcade) {
					return true;
				}
			}
		}

		// These far probes are clamped to [0, size-1], unlike the [1, size-2] range of the Arcade
		// probes; the one-step reads are not clamped at all.
		if (floor.grid[x, y+1] == 5 || dualGrid[x, y+1] != dualGrid[x, y] || dualGrid[x,Mathf.Clamp (y+2, 0, floor.grid.GetLength(1)-1)] != dualGrid[x,y]) doorStop = true;
		if (floor.grid[x+1, y] == 5 || dualGrid[x+1, y] != dualGrid[x, y] || dualGrid[Mathf.Clamp (x+2, 0, floor.grid.GetLength(0)-1), y] != dualGrid[x,y]) doorStop = true;
		if (floor.grid[x, y-1] == 5 || dualGrid[x, y-1] != dualGrid[x, y] || dualGrid[x,Mathf.Clamp (y-2, 0, floor.grid.GetLength(1)-1)] != dualGrid[x,y]) doorStop = true;
		if (floor.grid[x-1, y] == 5 || dualGrid[x-1, y] != dualGrid[x, y] || dualGrid[Mathf.Clamp (x-2, 0, floor.grid.GetLength(0)-1), y] != dualGrid[x,y]) doorStop = true;


		return doorStop;
	}

	/// <summary>
	/// Unit steps toward the four neighbours holding corridor code 2, in the order +y, +x, -y, -x;
	/// an empty Array means none.
	/// </summary>
	public Array		WalkerIncs (Floor floor, int x, int y) {
		Array validDirections = new Array ();

		if (floor.grid[x, y+1] == 2) validDirections.Push (new Vector2 (0, 1));
		if (floor.grid[x+1, y] == 2) validDirections.Push (new Vector2 (1, 0));
		if (floor.grid[x, y-1] == 2) validDirections.Push (new Vector2 (0, -1));
		if (floor.grid[x-1, y] == 2) validDirections.Push (new Vector2 (-1, 0));

		return validDirections;
	}

	/// <summary>
	/// Writes roomType and arrayIndex into every cell of the sizeX by sizeY rectangle at the
	/// origin, then marks the one-cell ring around it, corners included, as 4. Ring cells already
	/// holding 5, 10 or 7 keep their code, so an entrance placed earlier is not turned back into
	/// wall. Example: origin (3,3) size 2x2 fills x,y 3..4 and rings x,y 2..5, so originX and
	/// originY must be at least 1.
	/// </summary>
	public void			TypeAndPerimeterInGrid (Floor floor, int arrayIndex, int roomType,
		int originX, int originY, int sizeX, int sizeY) {

		for (int x = originX; x < originX + sizeX; x++) {
			for (int y = originY; y < originY + sizeY; y++) {
				floor.grid[x, y] = roomType;
				floor.indexGrid[x, y] = arrayIndex;
			}
		}

		// Runs from originX-1 to originX+sizeX inclusive, taking in the corners of the bottom and
		// top rows; the column loop below visits them again.
		for (int i = originX-1; i <= originX + sizeX; i++) {
			if (floor.grid[i, originY-1] != 5 && floor.grid[i, originY-1] != 10
				&& floor.grid[i, originY-1] != 7) floor.grid[i, originY-1] = 4;
			if (floor.grid[i, originY + sizeY] != 5 && floor.grid[i, originY + sizeY] != 10
				&& floor.grid[i, originY + sizeY] != 7) floor.grid[i, originY + sizeY] = 4;
		}

		for (int j = originY-1; j <= originY + sizeY; j++) {
			if (floor.grid[originX-1, j] != 5 && floor.grid[originX-1, j] != 10
				&& floor.grid[originX-1, j] != 7)  floor.grid[originX-1, j] = 4;
			if (floor.grid[originX + sizeX, j] != 5 && floor.grid[originX + sizeX, j] != 10
				&& floor.grid[originX + sizeX, j] != 7) floor.grid[originX + sizeX, j] = 4;
		}
	}

	/// <summary>
	/// For each room of type Room, draws entrance cells at random from PossibleEntrances, writes 5
	/// into floor.grid and the room index into indexGrid, and stores the Vector4 values in
	/// room.entrances. A null or empty room list, or a null room, sets rerollFloorGlobal instead; a
	/// null room stops the loop after earlier rooms already got entrances.
	/// </summary>
	public void			GenerateEntrances (Floor floor, WorldParameters worldParameters) {
		int[] roomSize = new int[2];
		int[] roomOrigin = new int[2];
		int numEntrances;

		// Kept across rooms as well as within one, so a room's first draw is compared with the
		// previous room's last door.
		Vector4 previousEntrance = new Vector4 (-1, -1, -1, -1);
		Vector4 overlapCheck;
		Array possibleEntrances = null;

		int addEntranceSelect = 0;

		if (floor.rooms == null) {
			rerollFloorGlobal = true;
		}
		else if (floor.rooms.Length == 0){ 
			rerollFloorGlobal = true;
		} else {
			for (int i = 0; i < floor.rooms.Length; i++) {
				if (floor.rooms[i] == null) {
					rerollFloorGlobal = true;
					break;
				}

				if (floor.rooms[i].type == RoomType.Room) {

					possibleEntrances = PossibleEntrances (floor, floor.rooms[i]);

					roomSize[0] = floor.rooms[i].sizeX;
					roomSize[1] = floor.rooms[i].sizeY;
					roomOrigin[0] = floor.rooms[i].originX;
					roomOrigin[1] = floor.rooms[i].originY;

					// Entrance count scales with room area and is at least 1, e.g. 4x6 with
					// entrancesPerSquare 0.1 gives round(2.4) = 2.
					numEntrances = Mathf.RoundToInt (roomSize[0] * roomSize[1] * worldParameters.entrancesPerSquare);
					if (numEntrances == 0) numEntrances = 1;
					
					floor.rooms[i].entrances = new Array();
					for (int n = 0; n < numEntrances && possibleEntrances.length > 0; n++) {
						// Range(-0.499, len-0.501) rounded gives a roughly even pick over
						// 0..len-1; with len 3 the values span -0.499..2.499 and round to 0, 1 or
						// 2.
						addEntranceSelect = Mathf.RoundToInt (UnityEngine.Random.Range (-0.499f, possibleEntrances.length-0.501f));
						overlapCheck = (Vector4)possibleEntrances[addEntranceSelect];
						// The last remaining candidate is never removed, so when numEntrances
						// exceeds the candidates it is drawn and pushed again.
						if (possibleEntrances.length > 1) possibleEntrances.RemoveAt (addEntranceSelect);
						// If the draw lies on the same side (z) as the previous entrance and opens
						// onto a corridor (w == 2), one redraw is made and kept whatever it is.
						if (overlapCheck.z == previousEntrance.z && overlapCheck.w == 2) {
							addEntranceSelect = Mathf.RoundToInt (UnityEngine.Random.Range (-0.499f, possibleEntrances.length-0.501f));
							overlapCheck = (Vector4)possibleEntrances[addEntranceSelect];
							if (possibleEntrances.length > 1) possibleEntrances.RemoveAt (addEntranceSelect);
						}

						floor.rooms[i].entrances.Push (overlapCheck);
						floor.grid[(int)overlapCheck.x, (int)overlapCheck.y] = 5;
						floor.indexGrid[(int)overlapCheck.x, (int)overlapCheck.y] = i;

						previousEntrance = overlapCheck;
						
						// A lone entrance opening onto another room (w == 3) earns one extra draw;
						// numEntrances becomes 2, so this cannot fire twice.
						if (numEntrances == 1 && overlapCheck.w == 3) {
							numEntrances++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Lists door candidates as Vector4(x, y, side, far code): x,y is a 4 wall cell on the room's
	/// edge, side is 0 for +y, 1 for +x, 2 for -y, 3 for -x (the codes Directions and DelveTunnel
	/// use), and far code is the grid value two cells out, 2 or 3. Walls are sampled on every
	/// second cell from the origin, and a candidate is kept only when its far cell lies in the
	/// room's dualGrid region.
	/// </summary>
	public Array		PossibleEntrances (Floor floor, Room room) {
		Array tempDoors = new Array();
		Array foundRooms = new Array();

		// The region is read from the room's cell with the highest x and y.
		bool regionState = dualGrid[room.originX+room.sizeX-1, room.originY+room.sizeY-1];

		for (int x = room.originX; x < room.originX + room.sizeX; x += 2) {
			// originY-2 > 0 keeps the far cell at row 1 or above; the wall read comes first, so
			// originY must be at least 1.
			if (floor.grid[x, room.originY-1] == 4 && room.originY-2 > 0) {
				if (floor.grid[x, room.originY-2] == 3) {
					bool floatingIndex = false;
					// foundRooms is shared by all four sides, so each neighbouring 3-coded room
					// gets at most one candidate door from this room.
					for (int i = 0; i < foundRooms.length; i++) {
						if (floor.indexGrid[x, room.originY-2] == (int)foundRooms[i])
							floatingIndex = true;
					}
					if (floatingIndex == false && dualGrid[x, room.originY-2] == regionState) {
							tempDoors.Push (new Vector4 (x, room.originY-1, 2, floor.grid[x, room.originY-2]));
							foundRooms.Push (floor.indexGrid[x, room.originY-2]);
					}
				} else if (dualGrid[x, room.originY-2] == regionState && floor.grid[x, room.originY-2] == 2) {
					tempDoors.Push (new Vector4 (x, room.originY-1, 2, floor.grid[x, room.originY-2]));
				}
			}
			// Top side: wall row originY+sizeY, far row originY+sizeY+1, which must be below the
			// grid height.
			if (floor.grid[x, room.originY + room.sizeY] == 4
				&& room.originY + room.sizeY + 1 < floor.grid.GetLength(1)) {
				if (floor.grid[x, room.originY + room.sizeY+1] == 3) {
					bool floatingIndex = false;
					for (int i = 0; i < foundRooms.length; i++) {
						if (floor.indexGrid[x, room.originY + room.sizeY+1] == (int)foundRooms[i]) {
							floatingIndex = true;
						}	
					}
					if (floatingIndex == false && dualGrid[x, room.originY + room.sizeY+1] == regionState) {
							tempDoors.Push (new Vector4 (x, room.originY + room.sizeY, 0, floor.grid[x, room.originY + room.sizeY+1]));
							foundRooms.Push (floor.indexGrid[x, room.originY + room.sizeY+1]);
					}
				} else if (dualGrid[x, room.originY + room.sizeY+1] == regionState && floor.grid[x, room.originY + room.sizeY+1] == 2) {
					tempDoors.Push (new Vector4 (x, room.originY + room.sizeY, 0, floor.grid[x, room.originY + room.sizeY+1]));
				}
			}
		}
		
		
		// Same tests for the left (side 3) and right (side 1) walls, stepping y by two.
		for (int y = room.originY; y < room.originY + room.sizeY; y += 2) {
			if (floor.grid[room.originX-1, y] == 4 && room.originX-2 > 0) {
				if (floor.grid[room.originX-2, y] == 3) {
					bool floatingIndex = false;
					for (int i = 0; i < foundRooms.length; i++) {
						if (floor.indexGrid[room.originX-2, y] == (int)foundRooms[i])
							floatingIndex = true;
						}
					if (floatingIndex == false && dualGrid[room.originX-2, y] == regionState) {
							tempDoors.Push (new Vector4 (room.originX-1, y, 3, floor.grid[room.originX-2, y]));
							foundRooms.Push (floor.indexGrid[room.originX-2, y]);
					}
				} else if (dualGrid[room.originX-2, y] == regionState && floor.grid[room.originX-2, y] == 2) {
					tempDoors.Push (new Vector4 (room.originX-1, y, 3, floor.grid[room.originX-2, y]));
				}
			}
			if (floor.grid[room.originX + room.sizeX, y] == 4
				&& room.originX + room.sizeX + 1 < floor.grid.GetLength(0)) {
				if (floor.grid[room.originX + room.sizeX+1, y] == 3) {
					bool floatingIndex = false;
					for (int i = 0; i < foundRooms.length; i++) {
						if (floor.indexGrid[room.originX + room.sizeX+1, y] == (int)foundRooms[i])
							floatingIndex = true;
					}
					if (floatingIndex == false && dualGrid[room.originX + room.sizeX+1, y] == regionState) {
							tempDoors.Push (new Vector4 (room.originX + room.sizeX, y, 1, floor.grid[room.originX + room.sizeX+1, y]));
							foundRooms.Push (floor.indexGrid[room.originX + room.sizeX+1, y]);
					}
				} else if (dualGrid[room.originX + room.sizeX+1, y] == regionState && floor.grid[room.originX + room.sizeX+1, y] == 2) {
					tempDoors.Push (new Vector4 (room.originX + room.sizeX, y, 1, floor.grid[room.originX + room.sizeX+1, y]));
				}
			}
		}

		return tempDoors;
	}
	
	/// <summary>
	/// Fills adjacentRooms/adjacentRoomIndices and adjacentCorridors/adjacentCorridorIndices on
	/// each room and on the rooms and corridors it touches. Combo partners are linked first, then
	/// the tiles around every entrance are inspected. Every room needs non-null entrances and
	/// adjacency arrays, and GenerateEntrances only creates entrances for rooms of type Room.
	/// </summary>
	public void			SetAdjacentRoomsForRooms (Floor floor) {
		int[] incs = null;
		int[] templateAdjacencyIndices = null;
		Room currentRoom = null;
		Corridor currentCorridor = null;
		bool hasFoundAdjacency = false;

		for (int i = 0; i < floor.rooms.Length; i++) {
			// Adds room i to each combo partner's lists if absent; only the partner's lists are
			// touched here.
			if (floor.rooms[i].comboPartners != null) {
				for (int i2 = 0; i2 < floor.rooms[i].comboPartners.length; i2++) {
					currentRoom = floor.rooms[(int)floor.rooms[i].comboPartners[i2]];
					hasFoundAdjacency = false;
					for (int l = 0; l < currentRoom.adjacentRooms.length; l++) {
						if (((Room)currentRoom.adjacentRooms[l]).arrayIndex == i)
							hasFoundAdjacency = true;
					}
					if (!hasFoundAdjacency) {
						currentRoom.adjacentRooms.Push (floor.rooms[i]);
						currentRoom.adjacentRoomIndices.Push (i);
					}
				}
			}

			// For each entrance, AdjacentTiles gives tile codes indexed by k, and DirectionIncs(k)
			// gives the offset from the entrance to that tile.
			for (int j = 0; j < floor.rooms[i].entrances.length; j++) {
				templateAdjacencyIndices = AdjacentTiles (floor, (int)(((Vector4)floor.rooms[i].entrances[j]).x),
					(int)(((Vector4)floor.rooms[i].entrances[j]).y));

				for (int k = 0; k < templateAdjacencyIndices.Length; k++) {
					// A tile whose code equals this room's type: the room found there is linked
					// both ways, skipping the room itself, with no check for an existing link.
					if (templateAdjacencyIndices[k] == (int)floor.rooms[i].type) {
						incs = DirectionIncs (k);
						currentRoom = FindRoomByTile (floor, (int)((Vector4)floor.rooms[i].entrances[j]).x+incs[0],
							(int)((Vector4)floor.rooms[i].entrances[j]).y+incs[1]);

						if (currentRoom != floor.rooms[i]) {
							floor.rooms[i].adjacentRooms.Push (currentRoom);
							floor.rooms[i].adjacentRoomIndices.Push (currentRoom.arrayIndex);
							
							currentRoom.adjacentRooms.Push (floor.rooms[i]);
							currentRoom.adjacentRoomIndices.Push (i);
							}
					} else if (templateAdjacencyIndices[k] == 10
						|| templateAdjacencyIndices[k] == 3) {
						// Code 10 or 3: the room found is pushed to this room's adjacentRooms
						// only, not its index list, and this room is added to that room's lists if
						// missing.
						incs = DirectionIncs (k);
						currentRoom = FindRoomByTile (floor, (int)((Vector4)floor.rooms[i].entrances[j]).x+incs[0],
							(int)((Vector4)floor.rooms[i].entrances[j]).y+incs[1]);
						floor.rooms[i].adjacentRooms.Push (currentRoom);
						
						hasFoundAdjacency = false;
						for (int l = 0; l < currentRoom.adjacentRooms.length; l++) {
							if (((Room)currentRoom.adjacentRooms[l]).arrayIndex == i)
								hasFoundAdjacency = true;
						}
						if (!hasFoundAdjacency) {
							currentRoom.adjacentRooms.Push (floor.rooms[i]);
							currentRoom.adjacentRoomIndices.Push (i);
						}
					} else if (templateAdjacencyIndices[k] == 6) {
						// Code 6 is looked up in floor.corridors through indexGrid; both
						// directions are guarded by an arrayIndex check, so several entrances onto
						// one corridor add it once.
						incs = DirectionIncs (k);
						currentCorridor = floor.corridors[floor.indexGrid[(int)((Vector4)floor.rooms[i].entrances[j]).x+incs[0],
							(int)((Vector4)floor.rooms[i].entrances[j]).y+incs[1]]];

						hasFoundAdjacency = false;
						for (int l = 0; l < floor.rooms[i].adjacentCorridors.length; l++) {
							if (((Corridor)floor.rooms[i].adjacentCorridors[l]).arrayIndex == currentCorridor.arrayIndex)
								hasFoundAdjacency = true;
						}
						if (!hasFoundAdjacency) {
							floor.rooms[i].adjacentCorridors.Push (currentCorridor);
							floor.rooms[i].adjacentCorridorIndices.Push (currentCorridor.arrayIndex);
						}

						hasFoundAdjacency = false;
						for (int kk = 0; kk < currentCorridor.adjacentRooms.length; kk++) {
							if (((Room)currentCorridor.adjacentRooms[kk]).arrayIndex == i)
								hasFoundAdjacency = true;
						}
						if (!hasFoundAdjacency) {
							currentCorridor.adjacentRooms.Push (floor.rooms[i]);
							currentCorridor.adjacentRoomIndices.Push (i);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first room in floor.rooms whose rectangle holds the tile, so where rectangles
	/// overlap the lower index wins.
	/// </summary>
	public Room			FindRoomByTile (Floor floor, int tileX, int tileY) {
		for (int i = 0; i < floor.rooms.Length; i++) {
			if (tileX <= floor.rooms[i].originX + floor.rooms[i].sizeX -1
				&& tileX >= floor.rooms[i].originX
				&& tileY <= floor.rooms[i].originY + floor.rooms[i].sizeY -1
				&& tileY >= floor.rooms[i].originY) {
				return floor.rooms[i];
			}
		}

		return floor.rooms[floor.indexGrid[tileX, tileY]];	// a wall that SetComboRooms opened belongs to the combo's left room
	}

	/// <summary>
	/// Recursively carves corridors from the origin, two cells per move, staying in the dualGrid
	/// region dualGridState. lastDirection is the move that led here (0 +y, 1 +x, 2 -y, 3 -x) and
	/// biases the next move toward straight. After the chosen branch returns, every other valid
	/// direction still open is carved as a further branch, so each visited cell ends with no open
	/// step among its listed directions. Recursion depth grows with corridor length.
	/// </summary>
	public void			GenerateCorridor (Floor floor,
											WorldParameters worldParameters,
											int originX,
											int originY,
											int lastDirection,
											bool dualGridState) {
		Array validDirections = Directions (floor, worldParameters, originX, originY, dualGridState);

		if (validDirections.length > 0) {

			floor.grid[originX, originY] = 2; //2 TEMP - Corridor

			bool oneTimeLock = false;
			// When straight on is available, it is locked in with probability 1 -
			// corridorBendiness; bendiness 0.3 keeps straight about 70% of the time.
			for (int i = 0; i < validDirections.length; i++) {
				if ((int)validDirections[i] == lastDirection) {
					if (UnityEngine.Random.value > worldParameters.corridorBendiness) {
						oneTimeLock = true;
					} else {
						// Otherwise the straight slot is overwritten with entry 0, removing
						// straight from both the random pick and the branch loop unless it is
						// entry 0 itself; the duplicate of entry 0 is rejected by StillSoundTunnel
						// once carved.
						validDirections[i] = validDirections[0];
					}
				}
			}
			int chosenDirection = lastDirection;
			if (!oneTimeLock) { 
				chosenDirection = (int)validDirections[Mathf.RoundToInt (UnityEngine.Random.Range (-0.499f, validDirections.length-0.501f))];
			}

			
			int[] initialTunnelExtends = null;
			// Carves the origin and the next two cells; the recursion continues from the cell two
			// steps away, the last one carved.
			initialTunnelExtends = DelveTunnel (floor, originX, originY, chosenDirection);

			GenerateCorridor (floor, worldParameters, originX + initialTunnelExtends[0]*2, originY + initialTunnelExtends[1]*2,
				chosenDirection, dualGridState);

			// The recursion above may have carved cells these directions needed, so each is
			// re-tested first; the direction just taken fails because its far cell is no longer 0.
			for (int i = 0; i < validDirections.length; i++) {
				if (StillSoundTunnel (floor, originX, originY, (int)validDirections[i], dualGridState)) {
					initialTunnelExtends = DelveTunnel (floor, originX, originY, (int)validDirections[i]);
					GenerateCorridor (floor, worldParameters, originX + initialTunnelExtends[0]*2, originY + initialTunnelExtends[1]*2,
						(int)validDirections[i], dualGridState);
				}
			}
		} else {
			// A cell with no open step is still marked as corridor if it was empty, so a branch
			// end is kept.
			if (floor.grid[originX, originY] == 0) floor.grid[originX, originY] = 2; //2 TEMP - Corridor
		}
	}

	/// <summary>
	/// Maps direction codes 0..3 to unit steps (0,1), (1,0), (0,-1), (-1,0), writes 2 into the
	/// origin and the next two cells along it, and returns the step. Example: direction 3 at (5,7)
	/// carves (5,7), (4,7), (3,7) and returns {-1,0}. No bounds check is made.
	/// </summary>
	public int[]		DelveTunnel (Floor floor, int originX, int originY, int direction) {
		int xIncSingleCell = 1;
		if (direction == 2 || direction == 3) xIncSingleCell = -1;
		
		int xInc = 0;
		int yInc = 0;
		if (direction == 0 || direction == 2) yInc = xIncSingleCell;
		else xInc = xIncSingleCell;

		for (int i = 0; i < 3; i++) {
			floor.grid[originX + xInc*i, originY + yInc*i] = 2;
		}

		int[] tempReturn = new int[2];
		tempReturn[0] = xInc;
		tempReturn[1] = yInc;

		return tempReturn;
	}

	/// <summary>
	/// Same decoding as DelveTunnel; true when the next cell is not a wall (4) and the cell two
	/// away is still empty (0) and in region dualGridState. With no bounds tests, only directions
	/// Directions accepted should be passed.
	/// </summary>
	public bool			StillSoundTunnel (Floor floor, int originX, int originY, int direction, bool dualGridState) {
		int xIncSingleCell = 1;
		if (direction == 2 || direction == 3) xIncSingleCell = -1;
		
		int xInc = 0;
		int yInc = 0;
		if (direction == 0 || direction == 2) yInc = xIncSingleCell;
		else xInc = xIncSingleCell;
		
		return (floor.grid[originX + xInc, originY + yInc] != 4
			&& floor.grid[originX + xInc*2, originY + yInc*2] == 0
			&& dualGrid[originX + xInc*2, originY + yInc*2] == dualGridState);
	}

	/// <summary>
	/// Returns the codes 0..3 (+y, +x, -y, -x) whose two-cell step lands on an empty cell of region
	/// dualGridState, passes no wall (4), and keeps the far cell's index within 1..size-2 of
	/// floorSizeX or floorSizeY.
	/// </summary>
	public Array		Directions (Floor floor, WorldParameters worldParameters, int originX, int originY, bool dualGridState) {
		Array validDirections = new Array();

		// Each chain reads grid and dualGrid before its bound tests, so the origin must sit at
		// least two cells inside the arrays.
		if (floor.grid[originX, originY+1] != 4
			&& originY+1 < worldParameters.floorSizeY-1
			&& floor.grid[originX, originY+2] == 0
			&& dualGrid[originX, originY+2] == dualGridState
			&& originY+2 < worldParameters.floorSizeY-1)
			validDirections.Push (0);
		if (floor.grid[originX+1, originY] != 4
			&& originX+1 < worldParameters.floorSizeX-1
			&& floor.grid[originX+2, originY] == 0
			&& dualGrid[originX+2, originY] == dualGridState
			&& originX+2 < worldParameters.floorSizeX-1)
			validDirections.Push (1);
		if (floor.grid[originX, originY-1] != 4
			&& originY-1 > 0
			&& floor.grid[originX, originY-2] == 0
			&& dualGrid[originX, originY-2] == dualGridState
			&& originY-2 > 0)
			validDirections.Push (2);
		if (floor.grid[originX-1, originY] != 4
			&& originX-1 > 0
			&& floor.grid[originX-2, originY] == 0
			&& dualGrid[originX-2, originY] == dualGridState
			&& originX-2 > 0)
			validDirections.Push (3);

		return validDirections;
	}

	/// <summary>
	/// Fences every corridor cell (2) in the floorSizeX by floorSizeY area with wall code 4;
	/// corridor cells must be at least one cell inside the grid array.
	/// </summary>
	public void			PerimeterCheckGrid (Floor floor, WorldParameters worldParameters) {
		for (int x = 0; x < (int)worldParameters.floorSizeX; x++) {
			for (int y = 0; y < (int)worldParameters.floorSizeY; y++) {
				if (floor.grid[x, y] == 2) SingleCellPerimeter (floor, x, y);
			}
		}
	}

	/// <summary>
	/// Only empty (0) neighbours among the eight become 4, so rooms, entrances and corridor cells
	/// keep their codes. x and y arrive boxed and are unboxed with (int), so they must be boxed
	/// ints.
	/// </summary>
	public void 		SingleCellPerimeter (Floor floor, object x, object y) {
		if (floor.grid[(int)x-1, (int)y+1] == 0) floor.grid[(int)x-1, (int)y+1] = 4;
		if (floor.grid[(int)x, (int)y+1] == 0) floor.grid[(int)x, (int)y+1] = 4;
		if (floor.grid[(int)x+1, (int)y+1] == 0) floor.grid[(int)x+1, (int)y+1] = 4;
		if (floor.grid[(int)x+1, (int)y] == 0) floor.grid[(int)x+1, (int)y] = 4;
		if (floor.grid[(int)x+1, (int)y-1] == 0) floor.grid[(int)x+1, (int)y-1] = 4;
		if (floor.grid[(int)x, (int)y-1] == 0) floor.grid[(int)x, (int)y-1] = 4;
		if (floor.grid[(int)x-1, (int)y-1] == 0) floor.grid[(int)x-1, (int)y-1] = 4;
		if (floor.grid[(int)x-1, (int)y] == 0) floor.grid[(int)x-1, (int)y] = 4;
	}
}
