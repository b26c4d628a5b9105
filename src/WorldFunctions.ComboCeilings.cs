/*
 * Builds the 3D pieces for rooms that are laid out over several grid rooms: the shared ceiling of
 * a combo group, the corners of a bubble room and the extras of a master room, all parented under
 * roomArchitecture. ConstructBubbleRoom and ConstructMasterRoom both call
 * ConstructComboRoomCeiling, and both hand the central furnishing to masterRoomGenerator with a
 * detail type chosen by floor.typeIndex. The comboCeilingsDone and comboMasterStuffDone flags are
 * indexed by room.arrayIndex and set for a room and all its comboPartners at once, so the first
 * member of a group to be built does the work for the whole group. Grid cells become world
 * positions through P(x, y, height), and floor.grid cells equal to 3 are the ones covered, while
 * any other value next to them gets a wall-side piece.
 */
using UnityEngine;
using System.Collections;
using System;


public partial class WorldFunctions : MonoBehaviour {
	
	/// <summary>
	/// Covers the bounding box of the room and its combo partners with one ceiling, using one of
	/// three tiling schemes picked by floor.typeIndex, then flags every member as done; because the
	/// early return tests only this room's flag, whichever member is built first produces the whole
	/// shared ceiling.
	/// </summary>
	public virtual void ConstructComboRoomCeiling(Floor floor, Room room) {
		// One comboroom should either construct all the combo stuff, or none (as if it had been constructed earlier)
		if (comboCeilingsDone[room.arrayIndex]) return;
		
		int i;
		int j;
		int k;
		
		GameObject prefab = null;
		Vector3 position;
		GameObject temp = null;

		// The height comes from this room alone and is used for every partner's cells as well.
		int ceilingHeight = room.height;
		int minX = room.originX;
		int minY = room.originY;
		int maxX = room.originX + room.sizeX - 1;
		int maxY = room.originY + room.sizeY - 1;
		// Grows the box to cover each partner, e.g. this room at origin (10,4) size 5x3 and a
		// partner at (15,2) size 4x6 give minX 10, maxX 18, minY 2, maxY 7.
		for (k = 0; k < room.comboPartners.length; k++) {
			minX = Mathf.Min (floor.rooms[((int) room.comboPartners[k])].originX, minX);
			minY = Mathf.Min (floor.rooms[((int) room.comboPartners[k])].originY, minY);
			maxX = Mathf.Max (floor.rooms[((int) room.comboPartners[k])].originX + floor.rooms[((int) room.comboPartners[k])].sizeX - 1, maxX);
			maxY = Mathf.Max (floor.rooms[((int) room.comboPartners[k])].originY + floor.rooms[((int) room.comboPartners[k])].sizeY - 1, maxY);
		}
		// Every ceiling piece below is parented here, so the whole combined ceiling can be found
		// or removed as one object.
		GameObject ceilingParent = new GameObject();
		ceilingParent.name = "comboCeiling_" + room.arrayIndex + "_atOrigin_" + new Vector2(minX, minY);
		ceilingParent.transform.parent = roomArchitecture;
		
		//first generate an auxiliary map, where we can see if there's some combo affecting the bubble room area:
		bool[,] auxCeilingGrid = new bool[maxX - minX + 1, maxY - minY + 1];
		// A cell is marked only when floor.grid is 3 and indexGrid names this room or one of its
		// partners, so cells of unrelated rooms that fall inside the bounding box stay unmarked
		// and get no ceiling.
		for (i = 0; i < auxCeilingGrid.GetLength(0); i++) {
			for (j = 0; j < auxCeilingGrid.GetLength(1); j++) {
				if (floor.grid[i + minX, j + minY] == 3) {
					if (floor.indexGrid[i + minX, j + minY] == room.arrayIndex) {
						auxCeilingGrid[i, j] = true;
					}
					else {
						for (k = 0; k < room.comboPartners.length; k++) {
							if (floor.indexGrid[i + minX, j + minY] == (int) room.comboPartners[k]) {
								auxCeilingGrid[i, j] = true;
								break;
							}
						}
					}
				}
			}
		}
		//using it to decide what stuff to put in:
		if (floor.typeIndex == 0){
			//dungeon room
			float auxNoise;
			bool will2x2;
			int prefabParts;
			// Offsets of the four cells of a 2x2 block, used by the wall-trim loop; a single tile
			// sets prefabParts to 1, so only the (0,0) offset is visited then.
			Vector2[] ORIGIN_IN_QUADRANTS = new Vector2[4] {Vector2.zero, new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0)};
			for (i = 0; i < auxCeilingGrid.GetLength(0); i++) {
				for (j = 0; j < auxCeilingGrid.GetLength(1); j++) {
					if (!auxCeilingGrid[i,j]){
						continue;
					}
					position = P(i + minX, j + minY, ceilingHeight);
					// Noise is sampled at i and j divided by the box size, so inputs stay in [0,1)
					// and the pattern spreads over the whole combined room; Mathf.PerlinNoise has
					// no seed, so the same box size always gives the same layout.
					auxNoise = Mathf.PerlinNoise((float) i / (float) auxCeilingGrid.GetLength(0), (float) j / (float) auxCeilingGrid.GetLength(1));
					will2x2 = false;
					// A 2x2 piece is possible only if the cells to the right, above and diagonally
					// up-right are still marked and inside the grid.
					if (i + 1 < auxCeilingGrid.GetLength(0) && j + 1 < auxCeilingGrid.GetLength(1) && 
					    auxCeilingGrid[i+1, j] && auxCeilingGrid[i+1, j+1] && auxCeilingGrid[i, j+1]) {
						will2x2 = true;
					}
					// Below 0.445 a 2x2 block is used; parity of the noise in thousandths picks
					// the variant, e.g. 0.4123 rounds to 412, which is even, so
					// comboCeilingPrefabs[2] is used.
					if ((auxNoise < 0.445f) && (will2x2 != false)) {
						if (Mathf.RoundToInt(auxNoise * 1000f) % 2 == 0)
							prefab = floor.type.comboCeilingPrefabs[2];
						else
							prefab = floor.type.comboCeilingPrefabs[3];
						temp = ((GameObject) Instantiate (prefab, position, Quaternion.identity));
						temp.transform.parent = ceilingParent.transform;
						// Clearing the other three cells stops the scan from placing a second tile
						// over them and stops later cells from starting a 2x2 that overlaps this
						// one.
						auxCeilingGrid[Mathf.Min (i + 1, auxCeilingGrid.GetLength(0)-1), j] = false;
						auxCeilingGrid[Mathf.Min (i + 1, auxCeilingGrid.GetLength(0)-1), Mathf.Min (j + 1, auxCeilingGrid.GetLength(1)-1)] = false;
						auxCeilingGrid[i, Mathf.Min (j + 1, auxCeilingGrid.GetLength(1)-1)] = false;
						prefabParts = 4;
					} else {
						if (Mathf.RoundToInt(auxNoise * 1000f) % 2 == 0)
							prefab = floor.type.comboCeilingPrefabs[0];
						else
							prefab = floor.type.comboCeilingPrefabs[1];
						temp = ((GameObject) Instantiate(prefab, position, Quaternion.identity));
						temp.transform.parent = ceilingParent.transform;
						prefabParts = 1;
					}
					// Wall trim: for every cell the piece covers, a comboCeilingPrefabs[4] is
					// placed at that cell for each side whose neighbour is not 3, rotated 0, 90,
					// 180 and 270 degrees for the +y, +x, -y and -x sides.
					prefab = floor.type.comboCeilingPrefabs[4];
					for (k = 0; k < prefabParts; k++) {
						// Neighbour tests read one cell past the bounding box and look only at
						// floor.grid, so a neighbouring 3 cell of any room counts as open, and the
						// combined room must not touch the edge of floor.grid.
						if (floor.grid[(int) (i + minX + ORIGIN_IN_QUADRANTS[k].x), (int) (j + minY + 1 + ORIGIN_IN_QUADRANTS[k].y)] != 3) {
							position = P((int) (i + minX + ORIGIN_IN_QUADRANTS[k].x), (int) (j + minY + ORIGIN_IN_QUADRANTS[k].y), ceilingHeight);
							temp = ((GameObject) Instantiate(prefab, position, Quaternion.identity));
							temp.transform.parent = ceilingParent.transform;
						}
						if (floor.grid[(int) (i + minX + 1 + ORIGIN_IN_QUADRANTS[k].x), (int) (j + minY + ORIGIN_IN_QUADRANTS[k].y)] != 3) {
							position = P((int) (i + minX + ORIGIN_IN_QUADRANTS[k].x), (int) (j + minY + ORIGIN_IN_QUADRANTS[k].y), ceilingHeight);
							temp = ((GameObject) Instantiate(prefab, position, Quaternion.Euler(0, 90, 0)));
							temp.transform.parent = ceilingParent.transform;
						}
						if (floor.grid[(int) (i + minX + ORIGIN_IN_QUADRANTS[k].x), (int) (j + minY - 1 + ORIGIN_IN_QUADRANTS[k].y)] != 3) {
							position = P((int) (i + minX + ORIGIN_IN_QUADRANTS[k].x), (int) (j + minY + ORIGIN_IN_QUADRANTS[k].y), ceilingHeight);
							temp = ((GameObject) Instantiate(prefab, position, Quaternion.Euler(0, 180, 0)));
							temp.transform.parent = ceilingParent.transform;
						}
						if (floor.grid[(int) (i + minX - 1 + ORIGIN_IN_QUADRANTS[k].x), (int) (j + minY + ORIGIN_IN_QUADRANTS[k].y)] != 3) {
							position = P((int) (i + minX + ORIGIN_IN_QUADRANTS[k].x), (int) (j + minY + ORIGIN_IN_QUADRANTS[k].y), ceilingHeight);
							temp = ((GameObject) Instantiate(prefab, position, Quaternion.Euler(0, 270, 0)));
							temp.transform.parent = ceilingParent.transform;
						}
					}
				}
			}
		}
		else if (floor.typeIndex == 1) {
			// Each marked cell is checked side by side in the order +y, +x, -y, -x; a cell with
			// walls on two adjacent sides gets one columnPrefabBase corner and a continue skips
			// its remaining checks.
			for (i = 0; i < auxCeilingGrid.GetLength(0); i++) {
				for (j = 0; j < auxCeilingGrid.GetLength(1); j++) {
					if (!auxCeilingGrid[i,j]){
						continue;
					}
					position = P(i + minX, j + minY, ceilingHeight);
					// North (+y) wall: with a wall also to the east or west this is a corner,
					// otherwise a plain columnPrefabTile edge facing north.
					if (floor.grid[i + minX, j + minY + 1] != 3) {
						if (floor.grid[i + minX + 1, j + minY] != 3) {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabBase, position, Quaternion.Euler(0, 270, 0)));
							temp.transform.parent = ceilingParent.transform;
							continue;
						} else if (floor.grid[i + minX - 1, j + minY] != 3) {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabBase, position, Quaternion.Euler(0, 180, 0)));
							temp.transform.parent = ceilingParent.transform;
							continue;
						} else {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabTile, position, Quaternion.Euler(0, 180, 0)));
							temp.transform.parent = ceilingParent.transform;
						}
					} else if (floor.grid[i + minX + 1, j + minY + 1] != 3 && floor.grid[i + minX + 1, j + minY] == 3) {
						// North is open but the diagonal up-right is not while east is open: an
						// inner corner, filled with comboCeilingPrefabs[0] rotated 270.
						temp = ((GameObject) Instantiate(floor.type.comboCeilingPrefabs[0], position, Quaternion.Euler(0, 270, 0)));
						temp.transform.parent = ceilingParent.transform;
					}

					// East side, handled like the north side with the corner shared with the south
					// wall and the inner corner on the down-right diagonal.
					if (floor.grid[i + minX + 1, j + minY] != 3) {
						if (floor.grid[i + minX, j + minY - 1] != 3) {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabBase, position, Quaternion.Euler(0, 0, 0)));
							temp.transform.parent = ceilingParent.transform;
							continue;
						} else {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabTile, position, Quaternion.Euler(0, 270, 0)));
							temp.transform.parent = ceilingParent.transform;
						}
					} else if (floor.grid[i + minX + 1, j + minY - 1] != 3 && floor.grid[i + minX, j + minY - 1] == 3) {
						temp = ((GameObject) Instantiate(floor.type.comboCeilingPrefabs[0], position, Quaternion.Euler(0, 0, 0)));
						temp.transform.parent = ceilingParent.transform;
					}
					
					// South side: a west wall makes the last possible corner; otherwise an edge,
					// or an inner corner on the down-left diagonal.
					if (floor.grid[i + minX, j + minY - 1] != 3) {
						if (floor.grid[i + minX - 1, j + minY] != 3) {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabBase, position, Quaternion.Euler(0, 90, 0)));
							temp.transform.parent = ceilingParent.transform;
							continue;
						} else {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabTile, position, Quaternion.Euler(0, 0, 0)));
							temp.transform.parent = ceilingParent.transform;
						}
					} else if (floor.grid[i + minX - 1, j + minY - 1] != 3 && floor.grid[i + minX - 1, j + minY] == 3) {
						temp = ((GameObject) Instantiate(floor.type.comboCeilingPrefabs[0], position, Quaternion.Euler(0, 90, 0)));
						temp.transform.parent = ceilingParent.transform;
					}

					// West side has no corner case left, because every west corner was already
					// taken by the north or south checks above.
					if (floor.grid[i + minX - 1, j + minY] != 3) {
						temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabTile, position, Quaternion.Euler(0, 90, 0)));
						temp.transform.parent = ceilingParent.transform;
					} else if (floor.grid[i + minX - 1, j + minY + 1] != 3 && floor.grid[i + minX, j + minY + 1] == 3) {
						temp = ((GameObject) Instantiate(floor.type.comboCeilingPrefabs[0], position, Quaternion.Euler(0, 180, 0)));
						temp.transform.parent = ceilingParent.transform;
					} else {
						// Only a cell whose six listed neighbours are all 3 gets the
						// columnPrefabTop cap, placed 100 units above the ceiling position.
						if (floor.grid[i + minX, j + minY + 1] == 3
						    && floor.grid[i + minX + 1, j + minY + 1] == 3
						    && floor.grid[i + minX + 1, j + minY] == 3
						    && floor.grid[i + minX - 1, j + minY + 1] == 3
						    && floor.grid[i + minX, j + minY - 1] == 3
						    && floor.grid[i + minX - 1, j + minY - 1] == 3) {
							//the case where it's all caps!
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabTop, position + new Vector3(0, 100f, 0), Quaternion.identity));
							temp.transform.parent = ceilingParent.transform;
						}
					}
				}
			}
		}
		else {
			// Any other floor type tiles every marked cell and then runs the same wall pass as
			// type 1, without the inner-corner pieces and the cap.
			for (i = 0; i < auxCeilingGrid.GetLength(0); i++) {
				for (j = 0; j < auxCeilingGrid.GetLength(1); j++) {
					if (!auxCeilingGrid[i,j]){
						continue;
					}
					position = P(i + minX, j + minY, ceilingHeight);
					// The test is true when i + j is odd, making a checkerboard of columnPrefabTop
					// and ceilingBox; i and j are relative to minX and minY, so a partner that
					// moves the box origin by one cell flips the pattern.
					if ((i % 2 == 0 && j % 2 == 1) || (j % 2 == 0 && i % 2 == 1))
						temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabTop, position, Quaternion.identity));
					else
						temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].ceilingBox, position, Quaternion.identity));
					temp.transform.parent = ceilingParent.transform;
					// Same side order and continue rule as in the type 1 branch: a two-wall corner
					// gets a base piece and ends this cell.
					if (floor.grid[i + minX, j + minY + 1] != 3) {
						if (floor.grid[i + minX + 1, j + minY] != 3) {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabBase, position, Quaternion.Euler(0, 270, 0)));
							temp.transform.parent = ceilingParent.transform;
							continue;
						} else if (floor.grid[i + minX - 1, j + minY] != 3) {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabBase, position, Quaternion.Euler(0, 180, 0)));
							temp.transform.parent = ceilingParent.transform;
							continue;
						} else {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabTile, position, Quaternion.Euler(0, 180, 0)));
							temp.transform.parent = ceilingParent.transform;
						}
					}

					if (floor.grid[i + minX + 1, j + minY] != 3) {
						if (floor.grid[i + minX, j + minY - 1] != 3) {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabBase, position, Quaternion.Euler(0, 0, 0)));
							temp.transform.parent = ceilingParent.transform;
							continue;
						} else {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabTile, position, Quaternion.Euler(0, 270, 0)));
							temp.transform.parent = ceilingParent.transform;
						}
					}

					if (floor.grid[i + minX, j + minY - 1] != 3) {
						if (floor.grid[i + minX - 1, j + minY] != 3) {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabBase, position, Quaternion.Euler(0, 90, 0)));
							temp.transform.parent = ceilingParent.transform;
							continue;
						} else {
							temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabTile, position, Quaternion.Euler(0, 0, 0)));
							temp.transform.parent = ceilingParent.transform;
						}
					}

					if (floor.grid[i + minX - 1, j + minY] != 3) {
						temp = ((GameObject) Instantiate(floor.type.roomDetailTypes[1].columnPrefabTile, position, Quaternion.Euler(0, 90, 0)));
						temp.transform.parent = ceilingParent.transform;
					}
				}
			}
		}
		
		// Flags are set for the room and each partner so that later calls for any of them return
		// at once; a partner missing from comboPartners would build its own ceiling again.
		comboCeilingsDone[room.arrayIndex] = true;
		for (k = 0; k < room.comboPartners.length; k++) {
			comboCeilingsDone[((int) room.comboPartners[k])] = true;
		}
	}
	
	/// <summary>
	/// Builds the combined ceiling first (a no-op if a partner already did it), then decorates each
	/// of the four rectangle corners according to bubbleRoomData, and finally places the
	/// master-room furnishing, once per combo group or for this room alone.
	/// </summary>
	public virtual void ConstructBubbleRoom(Floor floor, Room room) {
		//Ceiling:
		ConstructComboRoomCeiling(floor, room);
		//Corners:
		BubbleRoomData bbroom = room.bubbleRoomData;
		// Corners are listed top-right, bottom-right, bottom-left, top-left; deltas at the same
		// index point one step back into the room from that corner, and radiants gives the
		// matching yaw.
		Vector2[] basePositions = new Vector2[4] {
			new Vector2(room.originX + room.sizeX - 1, room.originY + room.sizeY - 1),
			new Vector2(room.originX + room.sizeX - 1, room.originY),
			new Vector2(room.originX, room.originY),
			new Vector2(room.originX, room.originY + room.sizeY - 1)
		};
		Vector2[] deltas = new Vector2[4] {
			new Vector2(-1, -1),
			new Vector2(-1, 1),
			new Vector2(1, 1),
			new Vector2(1, -1)
		};
		int[] radiants = new int[4] {
			0,
			90,
			180,
			270
		};
		
		GameObject aux = null;
		Vector3 position;
		Quaternion rotation;
		
		int i;
		
		GameObject auxiliar_parent = new GameObject();
		auxiliar_parent.name = "BubbleRoom_Elements_" + room.arrayIndex + "_org[" + room.originX + "," + room.originY + "]";
		auxiliar_parent.transform.parent = roomArchitecture;
		
		Vector2 correctedGround;
		
		// The ground-hole prefab is only set for floor type 0, which matches the only branch that
		// uses it.
		GameObject prefab = null;
		if (floor.typeIndex == 0)
			prefab = floor.type.roomDetailTypes[5].additionalPrefabs[4];

		int resultx;
		int resulty;

		for (i = 0; i < 4; i++) {
			//check for round corners:
			rotation = Quaternion.Euler(0, radiants[i], 0);
			// The corner piece moves inward by cornerExtents minus 2 on each axis, e.g. a room at
			// originX 10 with sizeX 8 has base x 17, and an extent of 4 with delta -1 gives 17 + 2
			// * -1 = 15; an extent of 2 keeps it on the corner cell.
			resultx = (int) (basePositions[i].x + (bbroom.cornerExtents[i].x - 2) * deltas[i].x);
			resulty = (int) (basePositions[i].y + (bbroom.cornerExtents[i].y - 2) * deltas[i].y);
			position = P(resultx, resulty, 0);
			// Corner types 2 and 9 get the main corner prefab at the shifted position, plus an
			// extra piece where the corner's ground level is below zero and a stair piece when
			// cornerStairs is set.
			if (bbroom.cornerTypes[i] == 2 || bbroom.cornerTypes[i] == 9) {
				aux = ((GameObject) Instantiate (room.detailType.additionalPrefabs[0], position, rotation));
				aux.transform.parent = auxiliar_parent.transform;
				if (groundLevelGrid[(int) basePositions[i].x, (int) basePositions[i].y] < 0) {
					aux = ((GameObject) Instantiate (room.detailType.additionalPrefabs[1], position, rotation));
					aux.transform.parent = auxiliar_parent.transform;
				}
				if (bbroom.cornerStairs[i]) {
					aux = ((GameObject) Instantiate (room.detailType.additionalPrefabs[2], position, rotation));
					aux.transform.parent = auxiliar_parent.transform;
				}
				//CHANGE GROUND HOLE -- this part decides if it needs a ground hole or not
				if (room.superMasterGrid != null && floor.typeIndex == 0) {
					//x one delta away --> y
					if (floor.grid[(int) basePositions[i].x, (int) (basePositions[i].y - deltas[i].y)] == 3) {
						//If it's not blocked, make the ground hole.
						correctedGround = new Vector2(basePositions[i].x - room.comboSystemOriginX, 
						                              basePositions[i].y - deltas[i].y - room.comboSystemOriginY);
						// The four checks look at cells just outside the room next to this corner;
						// superMasterGrid is indexed relative to the combo system origin, so grid
						// coordinates are shifted by comboSystemOrigin before the value is
						// compared with 2.
						if (room.superMasterGrid[((int) correctedGround.x), ((int) correctedGround.y)] < 2) {
							aux = ((GameObject) Instantiate (prefab, P((int) basePositions[i].x, (int) basePositions[i].y, 1), Quaternion.Euler(0, IncsToOrientation(0, (int) (-deltas[i].y)), 0)));
							aux.transform.parent = auxiliar_parent.transform;
						}
					}
					//xy one delta away --> none
					if (floor.grid[(int) (basePositions[i].x + deltas[i].x), (int) (basePositions[i].y - deltas[i].y)] == 3) {
						//If it's not blocked, make the ground hole.
						correctedGround = new Vector2(basePositions[i].x + deltas[i].x - room.comboSystemOriginX, 
						                              basePositions[i].y - deltas[i].y - room.comboSystemOriginY);
						if (room.superMasterGrid[((int) correctedGround.x), ((int) correctedGround.y)] < 2) {
							aux = ((GameObject) Instantiate (prefab, P((int) (basePositions[i].x + deltas[i].x), (int) basePositions[i].y, 1), Quaternion.Euler(0, IncsToOrientation(0, (int) (-deltas[i].y)), 0)));
							aux.transform.parent = auxiliar_parent.transform;
						}
					}
					//y one delta away --> x
					if (floor.grid[(int) (basePositions[i].x - deltas[i].x), (int) (basePositions[i].y)] == 3) {
						//If it's not blocked, make the ground hole.
						correctedGround = new Vector2(basePositions[i].x - deltas[i].x - room.comboSystemOriginX, 
						                              basePositions[i].y - room.comboSystemOriginY);
						if (room.superMasterGrid[((int) correctedGround.x), ((int) correctedGround.y)] < 2) {
							aux = ((GameObject) Instantiate (prefab, P((int) basePositions[i].x, (int) basePositions[i].y, 1), Quaternion.Euler(0, IncsToOrientation((int) (-deltas[i].x), 0), 0)));
							aux.transform.parent = auxiliar_parent.transform;
						}
					}
					//yy one delta away --> None
					if (floor.grid[(int) (basePositions[i].x - deltas[i].x), (int) (basePositions[i].y + deltas[i].y)] == 3) {
						//If it's not blocked, make the ground hole.
						correctedGround = new Vector2(basePositions[i].x - deltas[i].x - room.comboSystemOriginX, 
						                              basePositions[i].y + deltas[i].y - room.comboSystemOriginY);
						if (room.superMasterGrid[((int) correctedGround.x), ((int) correctedGround.y)] < 2) {
							aux = ((GameObject) Instantiate (prefab, P((int) basePositions[i].x, (int) (basePositions[i].y + deltas[i].y), 1), Quaternion.Euler(0, IncsToOrientation((int) (-deltas[i].x), 0), 0)));
							aux.transform.parent = auxiliar_parent.transform;
						}
					}
				}
				
				//Furthermore, correcting for oblique planes:
				MakeFloorPlaneForBubbleCorner(floor, 
				                              resultx, resulty, 
				                              (int)room.extraGrid[resultx - room.originX, resulty - room.originY].x);
				// With the call above and the two below, this covers the 2x2 cells from the
				// shifted corner one delta inward, each given the x of its extraGrid entry;
				// extraGrid is indexed from the room origin, so these cells must lie inside the
				// room.
				MakeFloorPlaneForBubbleCorner(floor, 
				                              (int)(resultx + deltas[i].x), resulty,
				                              (int)room.extraGrid[(int)(resultx + deltas[i].x) - room.originX, resulty - room.originY].x);
				MakeFloorPlaneForBubbleCorner(floor, 
				                              resultx, (int)(resulty + deltas[i].y), 
				                              (int)room.extraGrid[resultx - room.originX, (int)(resulty + deltas[i].y) - room.originY].x);
				MakeFloorPlaneForBubbleCorner(floor, 
				                              (int)(resultx + deltas[i].x), (int)(resulty + deltas[i].y), 
				                              (int)room.extraGrid[(int)(resultx + deltas[i].x) - room.originX, (int)(resulty + deltas[i].y) - room.originY].x);
			} else if (bbroom.cornerTypes[i] == 7) {
				// Type 7 corners ignore cornerExtents and place additionalPrefabs[6] on the corner
				// cell itself.
				position = P((int) basePositions[i].x, (int) basePositions[i].y, 0);
				aux = ((GameObject) Instantiate (room.detailType.additionalPrefabs[6], position, rotation));
				aux.transform.parent = auxiliar_parent.transform;
			}
			position = P((int) basePositions[i].x, (int) basePositions[i].y, 0);
			// Round corners write 10 to 13 (the corner index plus 10) into mapTilesAux at the
			// corner and 1 into its two inward neighbours, then add a floor piece, a piece for
			// negative ground level and a top piece at room height.
			if (bbroom.areRoundCorners[i]) {
				//Terrain changing:
				mapTilesAux[(int) basePositions[i].x, (int) basePositions[i].y] = i + 10;
				mapTilesAux[(int) (basePositions[i].x + deltas[i].x), 
				            (int) basePositions[i].y] = 1;
				mapTilesAux[(int) basePositions[i].x, 
				            (int) (basePositions[i].y + deltas[i].y)] = 1;
				
				aux = ((GameObject) Instantiate (room.detailType.additionalPrefabs[3], position, rotation));
				aux.transform.parent = auxiliar_parent.transform;

				if (groundLevelGrid[(int) basePositions[i].x, (int) basePositions[i].y] < 0) {
					aux = ((GameObject) Instantiate (room.detailType.additionalPrefabs[4], position, rotation));
					aux.transform.parent = auxiliar_parent.transform;
				}
				position = P((int) basePositions[i].x, (int) basePositions[i].y, room.height);
				aux = ((GameObject) Instantiate (room.detailType.additionalPrefabs[5], position, rotation));
				aux.transform.parent = auxiliar_parent.transform;
			}
		}
		// Detail-type indices for floor types 0, 1 and 2, the same ones ConstructMasterRoom uses,
		// so typeIndex must be 0 to 2 here.
		int[] prefabsIndex = new int[3] {5, 7, 3};
		if (room.superMasterGrid != null) {
			// Combo furnishing is built once, at the combo system origin, and every partner is
			// flagged so that none of them builds it again.
			if (!comboMasterStuffDone[room.arrayIndex]) {
				masterRoomGenerator.ConstructMasterRoomStuffForCombo(P(room.comboSystemOriginX, room.comboSystemOriginY, 0), 
				                                                     room, floor, floor.type.roomDetailTypes[prefabsIndex[floor.typeIndex]]);
				comboMasterStuffDone[room.arrayIndex] = true;
				for (i = 0; i < room.comboPartners.length; i++) {
					comboMasterStuffDone[((int) room.comboPartners[i])] = true;
				}
			}
		} else {
			// A room outside any combo system gets its furnishing at its own origin without any
			// flag check.
			masterRoomGenerator.ConstructMasterRoomStuff(P(room.originX, room.originY, 0), 
			                                             room, floor, floor.type.roomDetailTypes[prefabsIndex[floor.typeIndex]]);
		}
	}
	
	/// <summary>
	/// Builds the master-room furnishing with detail type 5, 7 or 3 for floor types 0, 1 and 2,
	/// then the type-specific ceiling (a combined ceiling when the room has partners), and last the
	/// trapdoor when the room's data asks for one.
	/// </summary>
	public virtual void ConstructMasterRoom(Floor floor, Room room) {
		//THIS WILL MAKE THE MASTER ROOM STUFF:
		int currentFloorType = floor.typeIndex;
		int i;
		if (currentFloorType == 0) {
			if (room.superMasterGrid != null) {
				if (!comboMasterStuffDone[room.arrayIndex]) {
					masterRoomGenerator.ConstructMasterRoomStuffForCombo(P(room.comboSystemOriginX, room.comboSystemOriginY, 0), 
					                                                     room, floor, floor.type.roomDetailTypes[5]);
					comboMasterStuffDone[room.arrayIndex] = true;
					for (i = 0; i < room.comboPartners.length; i++) {
						comboMasterStuffDone[((int) room.comboPartners[i])] = true;
					}
				}
			} else {
				masterRoomGenerator.ConstructMasterRoomStuff(P(room.originX, room.originY, 0), 
				                                             room, floor, floor.type.roomDetailTypes[5]);
			}
		} else if (currentFloorType == 1) {
			if (room.superMasterGrid != null) {
				if (!comboMasterStuffDone[room.arrayIndex]) {
					masterRoomGenerator.ConstructMasterRoomStuffForCombo(P(room.comboSystemOriginX, room.comboSystemOriginY, 0), 
					                                                     room, floor, floor.type.roomDetailTypes[7]);
					comboMasterStuffDone[room.arrayIndex] = true;
					for (i = 0; i < room.comboPartners.length; i++) {
						comboMasterStuffDone[((int) room.comboPartners[i])] = true;
					}
				}
			} else {
				masterRoomGenerator.ConstructMasterRoomStuff(P(room.originX, room.originY, 0), 
				                                             room, floor, floor.type.roomDetailTypes[7]);
			}
			// A room with no partners on floor type 1 gets the torture chamber in place of a
			// combined ceiling.
			if (room.comboPartners.length == 0)
				ConstructTortureChamber(room);
			else
				ConstructComboRoomCeiling(floor, room);
		} else if (currentFloorType == 2) {
			if (room.superMasterGrid != null) {
				if (!comboMasterStuffDone[room.arrayIndex]) {
					masterRoomGenerator.ConstructMasterRoomStuffForCombo(P(room.comboSystemOriginX, room.comboSystemOriginY, 0), 
					                                                     room, floor, floor.type.roomDetailTypes[3]);
					comboMasterStuffDone[room.arrayIndex] = true;
					for (i = 0; i < room.comboPartners.length; i++) {
						comboMasterStuffDone[((int) room.comboPartners[i])] = true;
					}
				}
			} else {
				masterRoomGenerator.ConstructMasterRoomStuff(P(room.originX, room.originY, 0), 
				                                             room, floor, floor.type.roomDetailTypes[3]);
			}
			// Type 2 uses the study ceiling for a lone room, in the same way as the type 1 branch.
			if (room.comboPartners.length == 0)
				ConstructStudyCeiling(floor, room);
			else
				ConstructComboRoomCeiling(floor, room);
		}
		
		// Type 0's ceiling is handled apart from the furnishing block above, after the master-room
		// stuff for that type is done.
		if (floor.typeIndex == 0) {
			if (room.comboPartners.length == 0) {
				GameObject temp = null;
				GameObject prefab = null;
				Quaternion ori = Quaternion.identity;
				// The piece is picked by sizeX + sizeY: 6 gives the base, 8 the tile and 10 the
				// top; only these three sums choose a prefab, e.g. a 5x3 room sums to 8 and, since
				// sizeX is larger, the tile is turned 90 degrees.
				int prefabIndex = room.sizeX + room.sizeY;
				
				if (prefabIndex == 6)
					prefab = room.detailType.columnPrefabBase;
				else if (prefabIndex == 8) {
					prefab = room.detailType.columnPrefabTile;
					if (room.sizeX > room.sizeY)
						ori = Quaternion.Euler(0, 90, 0);
				} else if (prefabIndex == 10)
					prefab = room.detailType.columnPrefabTop;
				
				// Integer division places the piece on the middle cell, rounded down, e.g. originX
				// 10 with sizeX 5 gives x 12, at ceiling height.
				Vector3 position = P(room.originX + Mathf.FloorToInt((room.sizeX / 2)), room.originY + Mathf.FloorToInt((room.sizeY / 2)), room.height);
				temp = ((GameObject) Instantiate(prefab, position, ori));
				temp.transform.parent = roomArchitecture;
			} else {
				ConstructComboRoomCeiling(floor, room);
			}
		}
		
		// The trapdoor step applies only to detail types marked as master-room architecture.
		if (room.detailType.architectureType != ArchitectureType.MasterRoom)
			return;
		//Let's make the trapdoor for the upper entrance:
		IList upperEntrance = (IList) room.auxArray[0];
		// auxArray[0] holds the entrance data as a list: element 0 equal to 1 turns it on, and
		// elements 1, 2 and 5 are passed on; Convert.ToInt32 accepts any boxed numeric type stored
		// there.
		if (Convert.ToInt32(upperEntrance[0]) == 1)
			ConstructUpperEntrance(Convert.ToInt32(upperEntrance[1]), Convert.ToInt32(upperEntrance[2]), Convert.ToInt32(upperEntrance[5]), floor);
	}
}
