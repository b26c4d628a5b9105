/*
 * Lays out the floor and stair data of chasm rooms and raised master rooms, and turns a room's
 * cells into candidate world points. CreateChasms picks a pattern by room size and writes
 * room.masterGrid, room.masterStairsGrid and the floor-wide groundLevelGrid, keeping cells next to
 * entrances at level 0. MoreEligibleWorldPositions reads the same grids back, so it sees chasm
 * heights and stair codes only after they have been filled. CreateMasterRoom runs
 * masterRoomGenerator.Startus, links one upper corridor, records it in room.auxArray[0] and
 * tilesToClearInTheEnd, then stamps -10 into groundLevelGrid for sunken cells. InitializeStudy
 * seeds auxArray only when it is still null.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Random = UnityEngine.Random;
using Array = UnityScript.Lang.Array;

public partial class WorldFunctions : MonoBehaviour
   {
	/// <summary>
	/// Returns Vector4 entries (world x, floor height, world z, level) for up to four points per
	/// cell, one in each quarter of the cell. A cell is skipped when its groundLevelGrid value is
	/// negative, its objectGrid value is 2, it equals notHere, or its masterGrid value is negative.
	/// If no cell qualifies, the result is an empty Array.
	/// </summary>
	public virtual Array MoreEligibleWorldPositions ( Floor floor  ,   Room room  ,   Vector2  notHere  ) {
		var eligibleWorldPositions = new Array();
		// Each point is moved a quarter of boxSize off mvp on both x and z. With a boxSize of 100,
		// the four points sit at ±25 on x and z, which are the centres of the cell's quarters.
		var insideBoxXZ = 0.25f; 
		var mvp = new Vector3();
		var i = new int();
		var j = new int();
		var roomGroundLevel = new float();
		var roomBorderLevel = new float();
		var enabledWalls = (bool[])null;
		for ( i  = 0  ;  i < room.sizeX  ;  i ++ ) { 
			for ( j  = 0  ;  j < room.sizeY  ;  j ++ ) { 
				// groundLevelGrid uses floor coordinates (origin plus offset), while objectGrid,
				// masterGrid and notHere use room-local indices.
				if ( groundLevelGrid [ room .originX + i  ,  room .originY + j  ]  >= 0  ) { 
					if ( ( room .objectGrid [   i  ,    j   ] ) != 2 ) { 
						// Only the exact cell (i, j) is excluded. A cell that matches notHere on
						// one axis still counts.
						if ( ( notHere .x) != i  ||  ( notHere .y) != j ) { 
							if ( room .masterGrid != null ) { 
								if ( room .masterGrid [ i  ,  j   ] < 0 ) continue;
								// masterGrid heights are in half-box steps. A value of 1 with
								// boxSize 100 gives y = origin + 50 and w = 0.5, and a value of 2
								// gives a full box.
								roomGroundLevel = dungeonOrigin .position .y + System.Convert.ToSingle( UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")) * ( System.Convert.ToSingle(room .masterGrid [ i  ,  j   ]) / 2f );
								roomBorderLevel = System.Convert.ToSingle(room .masterGrid [ i  ,  j   ]) / 2f;
								enabledWalls = new bool[ 4]; 
								// The stair code blocks two quarters, and true means no point
								// there. Code 1 blocks the +x quarters (1, 3), code 2 the +z
								// quarters (0, 1), code 3 the -x quarters (0, 2) and code 4 the -z
								// quarters (2, 3). Any other code, such as the -2 or -3 that
								// CreateChasms writes, keeps the all-false array from the line
								// above, so all four quarters stay open.
								var wtp = room.masterStairsGrid [   i  ,    j   ];
								
								if (wtp == 1) enabledWalls = new bool[] { false, true, false, true };
								else if (wtp == 2) enabledWalls = new bool[] { true, true, false, false };
								else if (wtp == 3) enabledWalls = new bool[] { true, false, true, false };
								else if (wtp == 4) enabledWalls = new bool[] { false, false, true, true };
								else if (wtp == 0) enabledWalls = new bool[4];
							}
							else { 
								// Without masterGrid, groundLevelGrid is read in whole boxes and
								// is not halved. Level 1 with boxSize 100 gives y = origin + 100
								// and w = 1.
								roomGroundLevel = dungeonOrigin .position .y + System.Convert.ToSingle(groundLevelGrid[ i  +  room .originX  ,  j  +  room .originY]) * System.Convert.ToSingle( UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"));
								roomBorderLevel = System.Convert.ToSingle(groundLevelGrid[ i  +  room .originX  ,  j  +  room .originY]);
								enabledWalls = new bool[ 4]; 
							}
							// The quarter offsets below are measured from the point P returns for
							// this cell at height argument 0.
							mvp = P ( room .originX + i  ,  room .originY + j  ,  0 );
							// Quarter 0 lies at -x, +z; quarter 1 at +x, +z; quarter 2 at -x, -z;
							// and quarter 3 at +x, -z.
							if ( !enabledWalls [ 0 ]) eligibleWorldPositions .Push( new Vector4( mvp .x - System.Convert.ToSingle( UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")) * insideBoxXZ ,  roomGroundLevel ,  mvp .z + System.Convert.ToSingle( UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")) * insideBoxXZ ,  roomBorderLevel ) );
							if ( !enabledWalls [ 1 ]) eligibleWorldPositions .Push( new Vector4( mvp .x + System.Convert.ToSingle( UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")) * insideBoxXZ ,  roomGroundLevel ,  mvp .z + System.Convert.ToSingle( UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")) * insideBoxXZ ,  roomBorderLevel ) );
							if ( !enabledWalls [ 2 ]) eligibleWorldPositions .Push( new Vector4( mvp .x - System.Convert.ToSingle( UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")) * insideBoxXZ ,  roomGroundLevel ,  mvp .z - System.Convert.ToSingle( UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")) * insideBoxXZ ,  roomBorderLevel ) );
							if ( !enabledWalls [ 3 ]) eligibleWorldPositions .Push( new Vector4( mvp .x + System.Convert.ToSingle( UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")) * insideBoxXZ ,  roomGroundLevel ,  mvp .z - System.Convert.ToSingle( UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")) * insideBoxXZ ,  roomBorderLevel ) );
						} 
					} 
				} 
			} 
		} 
		// Callers must handle a length of 0.
		return eligibleWorldPositions;
	}
	/// <summary>
	/// Always replaces masterGrid and masterStairsGrid with new zero-filled arrays, so a cell that
	/// no branch touches stays at level 0 with no stairs. An existing objectGrid is kept.
	/// </summary>
	public virtual void CreateChasms ( Floor floor  ,   Room room  ) { 
		if ( room .objectGrid == null ) room .objectGrid = new int[ room .sizeX  ,  room .sizeY ];
		room .masterGrid = new int[ room .sizeX  ,  room .sizeY ];
		room .masterStairsGrid = new int[ room .sizeX  ,  room .sizeY ];
		room .height = 2;
		var i = new int();
		var j = new int();
		var chasmPattern = (Int2D)null;
		var result = new int();
		var wop = new Vector3();
		var isTrap = false;
		var withHoles = (WorldObject)null;
		var index = new int();
		var wp24 = new Vector3();
		// The pattern set is chosen by sizeX + sizeY: a 3x3 room uses the small set, a 5x3 or 3x5
		// room the long set, and every other size the large set. Random.Range with int bounds
		// excludes the maximum, so any entry can be drawn.
		if (room .sizeX + room .sizeY == 6) chasmPattern = chasmsPatternsSmall[Random.Range(0, chasmsPatternsSmall.Length)];
		else if (room .sizeX + room .sizeY == 8) chasmPattern = chasmsPatternsLong[Random.Range(0, chasmsPatternsLong.Length)];
		else {result = UnityEngine.Random.Range (0, chasmsPatternsLarge .Length); chasmPattern = chasmsPatternsLarge[result]; 
			// Only large pattern 5 also places props. They sit at the world point of local cell
			// (2, 1) plus (0, 50, 50).
			if (result == 5) {
				wop = P(room .originX + 2, room .originY + 1, 0) + new Vector3((float) 0, (float) 50, (float) 50);
				
				// On floor type 0, with a 50% chance, one large detail object is placed with two
				// medium objects at fixed offsets and yaws around it.
				if (floor .typeIndex == 0 && ! (UnityEngine.Random.value >= 0.5f)) {
					index = 0;
					withHoles = (WorldObject)floor.type.roomDetailTypes[2].objectsLarge[index];
					AddWorldObjectInstance(room, wop, UnityEngine.Quaternion.Euler((float) 0, (float) 101, (float) 0), withHoles, index, false, new Vector2((float) (room.originX + 2), (float) (room.originY + 1)), null);
					// SetTable acts on the last entry of worldObjectInstances, so it must follow
					// the AddWorldObjectInstance call above with no other instance added in
					// between.
					SetTable(floor, room, (WorldObjectInstance) room .worldObjectInstances [  room .worldObjectInstances.length - 1  ], floor.type.roomDetailTypes[2].objectsSmall);
					withHoles = (WorldObject)floor.type.roomDetailTypes[2].objectsMedium[1];
					wp24 = wop + new Vector3((float) (-65.8), (float) 12.7, (float) 14.4);
					AddWorldObjectInstance(room, wp24, UnityEngine.Quaternion.Euler((float) 0, (float) 86, (float) 0), withHoles, 1, false, new Vector2((float) (room.originX + 1), (float) (room.originY + 1)), null);
					wp24 = wop + new Vector3((float) 60.1, (float) 12.7, (float) (-12.4));
					AddWorldObjectInstance(room, wp24, UnityEngine.Quaternion.Euler((float) 0, (float) 289, (float) 0), withHoles, 1, false, new Vector2((float) (room.originX + 1), (float) (room.originY + 1)), null);
				}
				else {
					// Otherwise there is an even chance between trap 9 of the floor type and large
					// object 0 of the room's detail type. The object gets a random yaw and no grid
					// cell (-1, -1).
					if (! (UnityEngine.Random.value >= 0.5f)) {
						index = 9;
						withHoles = (WorldObject)floor.type.traps[index];
						isTrap = true;
					}
					else {
						index = 0;
						withHoles = (WorldObject)room.detailType.objectsLarge[index];
						isTrap = false;
					}
				AddWorldObjectInstance(room, wop, UnityEngine.Quaternion.Euler((float) 0, UnityEngine.Random.Range(0, 360), (float) 0), withHoles, index, false, new Vector2((float) (-1), (float) (-1)), null);
				}
			} 
		}
		// nogi and gigo choose how the pattern is indexed. Normally the cell is read as x[i].y[j].
		// For a long room wider than it is deep (for example 5x3) the pair flips to 0/1 and the
		// read becomes x[j].y[i], so i=4, j=1 reads x[1].y[4]. This lets one set of long patterns
		// serve both orientations.
		var nogi = 1;
		var gigo = 0;
		if ( room .sizeX + room .sizeY == 8 && room .sizeX > room .sizeY ) { 
			nogi = 0;
			gigo = 1;
		} 
		// The first pass handles the top row (j = 0) and the bottom row (j = sizeY - 1). When the
		// tile just outside that edge holds an entrance, the cell is skipped and keeps level 0
		// with no stairs.
		for ( i  = 0  ;  i < room .sizeX  ;  i ++ ) { 
			j = 0;
			// Pattern values are decoded in this order. -10 means chasm and is written to both
			// grids. Above 100 means a chasm carrying a stair code. Any other negative value means
			// level 0 with stair code |v|. Anything else is the height itself. -10 must be tested
			// before the plain negative case.
			if (! EntOrSecEntHere( i + room .originX ,  j + room .originY - 1 ,  floor )) if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) == -10 ) { 
				room .masterGrid[   i  ,    j   ] = -10;
				groundLevelGrid [ room .originX + i  ,  room .originY + j  ] = -10;
			}
			else if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) > 100  ) { 
					// Stair code = 100 - (v + gigo). For v = 102 this gives -2, or -3 when the
					// pattern is read flipped.
					room .masterStairsGrid[   i  ,    j   ] = -( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] + gigo ) + 100;
					room .masterGrid[   i  ,    j   ] = -10;
					groundLevelGrid [ room .originX + i  ,  room .originY + j  ] = -10;
			}
			else if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) < 0  ) { 
					room .masterGrid[   i  ,    j   ] = 0;
					// For example, v = -3 yields stair code 3, which MoreEligibleWorldPositions
					// turns into blocking the -x quarters.
					room .masterStairsGrid[   i  ,    j   ] = Mathf .Abs ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			} 
			else room .masterGrid[   i  ,    j   ] = ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			else if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) < 0 && ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) > -5  ) { 
				room .masterGrid[   i  ,    j   ] = 0;
				room .masterStairsGrid[   i  ,    j   ] = Mathf .Abs ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			} 
			// The bottom row checks the tile past the room's far edge, at originY + sizeY.
			j = room .sizeY - 1;
			if (! EntOrSecEntHere( i + room .originX ,  j + room .originY + 1 ,  floor )) if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) == -10 ) { 
				room .masterGrid[   i  ,    j   ] = -10;
				groundLevelGrid [ room .originX + i  ,  room .originY + j  ] = -10;
			}
			else if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) > 100  ) { 
					room .masterStairsGrid[   i  ,    j   ] = -( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] + gigo ) + 100;
					room .masterGrid[   i  ,    j   ] = -10;
					groundLevelGrid [ room .originX + i  ,  room .originY + j  ] = -10;
			}
			else if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) < 0  ) { 
					room .masterGrid[   i  ,    j   ] = 0;
					room .masterStairsGrid[   i  ,    j   ] = Mathf .Abs ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			} 
			else room .masterGrid[   i  ,    j   ] = ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			else if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) < 0 && ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) > -5  ) { 
				room .masterGrid[   i  ,    j   ] = 0;
				room .masterStairsGrid[   i  ,    j   ] = Mathf .Abs ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			} 
		} 
		// Left and right columns, without the corners, which the row pass already set. The outside
		// tiles checked are at originX - 1 and originX + sizeX.
		for ( j  = 1  ;  j < room .sizeY - 1  ;  j ++ ) { 
			i = 0;
			if (! EntOrSecEntHere( i + room .originX - 1 ,  j + room .originY ,  floor )) if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) == -10 ) { 
				room .masterGrid[   i  ,    j   ] = -10;
				groundLevelGrid [ room .originX + i  ,  room .originY + j  ] = -10;
			}
			else if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) > 100  ) { 
					room .masterStairsGrid[   i  ,    j   ] = -( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] + gigo ) + 100;
					room .masterGrid[   i  ,    j   ] = -10;
					groundLevelGrid [ room .originX + i  ,  room .originY + j  ] = -10;
			}
			else if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) < 0  ) { 
					room .masterGrid[   i  ,    j   ] = 0;
					room .masterStairsGrid[   i  ,    j   ] = Mathf .Abs ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			} 
			else room .masterGrid[   i  ,    j   ] = ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			else { 
				room .masterGrid[   i  ,    j   ] = 0;
				groundLevelGrid [ room .originX + i  ,  room .originY + j  ] = 0;
				if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) < 0 && ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) > -5  ) room .masterStairsGrid[   i  ,    j   ] = Mathf .Abs ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			} 
			i = room .sizeX - 1;
			if (! EntOrSecEntHere( i + room .originX + 1 ,  j + room .originY ,  floor )) if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) == -10 ) { 
				room .masterGrid[   i  ,    j   ] = -10;
				groundLevelGrid [ room .originX + i  ,  room .originY + j  ] = -10;
			}
			else if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) > 100  ) { 
					room .masterStairsGrid[   i  ,    j   ] = -( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] + gigo ) + 100;
					room .masterGrid[   i  ,    j   ] = -10;
					groundLevelGrid [ room .originX + i  ,  room .originY + j  ] = -10;
			}
			else if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) < 0  ) { 
					room .masterGrid[   i  ,    j   ] = 0;
					room .masterStairsGrid[   i  ,    j   ] = Mathf .Abs ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			} 
			else room .masterGrid[   i  ,    j   ] = ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			else { 
				room .masterGrid[   i  ,    j   ] = 0;
				groundLevelGrid [ room .originX + i  ,  room .originY + j  ] = 0;
				if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) < 0 && ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) > -5  ) room .masterStairsGrid[   i  ,    j   ] = Mathf .Abs ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			} 
		} 
		// The row pass only checked north and south neighbours. A corner with an entrance to its
		// west or east is therefore forced back to level 0 here, even if the pattern made it a
		// chasm.
		if (EntOrSecEntHere(room.originX - 1, room.originY, floor)) { 
			room .masterGrid[   0  ,    0   ] = 0;
			groundLevelGrid [ room .originX  ,  room .originY  ] = 0;
		} 
		if (EntOrSecEntHere(room.originX - 1, room.originY + room.sizeY - 1, floor)) { 
			room .masterGrid[   0  ,    room .sizeY - 1   ] = 0;
			groundLevelGrid [ room .originX  ,  room .originY + room .sizeY - 1  ] = 0;
		} 
		// Same for the east corners, whose outside tile is at originX + sizeX.
		if (EntOrSecEntHere(room.originX + room.sizeX, room.originY, floor)) { 
			room .masterGrid[   room .sizeX - 1  ,    0   ] = 0;
			groundLevelGrid [ room .originX + room .sizeX - 1  ,  room .originY  ] = 0;
		} 
		if (EntOrSecEntHere(room.originX + room.sizeX, room.originY + room.sizeY - 1, floor)) { 
			room .masterGrid[   room .sizeX - 1  ,    room .sizeY - 1   ] = 0;
			groundLevelGrid [ room .originX + room .sizeX - 1  ,  room .originY + room .sizeY - 1  ] = 0;
		} 
		// Interior cells use the same decoding but have no entrance check. A room with a side of 2
		// or less has no interior.
		for ( i  = 1  ;  i < room .sizeX - 1  ;  i ++ ) { 
			for ( j  = 1  ;  j < room .sizeY - 1  ;  j ++ ) if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) == -10 ) { 
				room .masterGrid[   i  ,    j   ] = -10;
				groundLevelGrid [ room .originX + i  ,  room .originY + j  ] = -10;
			}
			else if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) > 100  ) { 
					room .masterStairsGrid[   i  ,    j   ] = -( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] + gigo ) + 100;
					room .masterGrid[   i  ,    j   ] = -10;
					groundLevelGrid [ room .originX + i  ,  room .originY + j  ] = -10;
			}
			else if ( ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] ) < 0  ) { 
					room .masterGrid[   i  ,    j   ] = 0;
					room .masterStairsGrid[   i  ,    j   ] = Mathf .Abs ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
			} 
			else room .masterGrid[   i  ,    j   ] = ( chasmPattern .x[   i * nogi + j * gigo  ].y[   i * gigo + j * nogi ] );
		} 
		// For combined rooms, the code looks for an edge chasm cell whose outside tile has
		// floor.grid value 3. If the next inner cell is walkable, that edge cell gets stair code
		// -3 (north/south) or -2 (east/west).
		if (room .comboPartners.length > 0) { 
			var k = new int();
			for ( k  = 0  ;  k < room .sizeX  ;  k ++ ) { 
				// Only the first match matters. The row scan returns from the whole method, so the
				// column scan never runs then, even when no stair code was set.
				if ( floor .grid [ k + room .originX  ,  room .originY + room .sizeY ]  ==  3 && ( room .masterGrid [   k  ,    room .sizeY - 1   ] ) < 0 ) { 
					if ( ( room .masterGrid [   k  ,    room .sizeY - 2   ] ) >= 0 ) room .masterStairsGrid[   k  ,    room .sizeY - 1   ] = -3;
					return;
				} 
				if ( floor .grid [ k + room .originX  ,  room .originY - 1 ]  ==  3 && ( room .masterGrid [   k  ,    0   ] ) < 0 ) { 
					if ( ( room .masterGrid [   k  ,    1   ] ) >= 0 ) room .masterStairsGrid[   k  ,    0   ] = -3;
					return;
				} 
			} 
			// In the column scan the first match only ends this loop.
			for ( k  = 0  ;  k < room .sizeY  ;  k ++ ) { 
				if ( floor .grid [ room .originX + room .sizeX  ,  k + room .originY ]  ==  3 && ( room .masterGrid [   room .sizeX - 1  ,    k   ] ) < 0 ) { 
					if ( ( room .masterGrid [   room .sizeX - 2  ,    k   ] ) >= 0 ) room .masterStairsGrid[   room .sizeX - 1  ,    k   ] = -2;
					break;
				} 
				if ( floor .grid [ room .originX - 1  ,  k + room .originY ]  ==  3 && ( room .masterGrid [   0  ,    k   ] ) < 0 ) { 
					if ( ( room .masterGrid [   1  ,    k   ] ) >= 0 ) room .masterStairsGrid[   0  ,    k   ] = -2;
					break;
				} 
			} 
		} 
	} 
	/// <summary>
	/// If Startus fails, the room falls back to detail type 1 and none of the corridor or height
	/// work runs.
	/// </summary>
	public virtual void CreateMasterRoom ( Floor floor  ,   Room room  ) { 
		if ( masterRoomGenerator .Startus ( floor  ,  room  )  ) { 
			if ( room .objectGrid == null ) room .objectGrid = new int[ room .sizeX  ,  room .sizeY ];
			room .auxArray = new Array();
			room .auxArray .Push( new Array() );
			// ancGrid is created once, with the size of the floor grid, and reused afterwards.
			if ( ancGrid == null ) ancGrid = new bool[ floor .grid .GetLength ( 0 ) , floor .grid .GetLength ( 1 )];
			// Each entry holds a corridor tile (x, y) and a unit step (z, w). targetV2 is the tile
			// two steps along, made room-local, and the tile one step along is the joining cell.
			var targetsInCorridors = (Array)(GetSurroundingCorridorTiles (  floor  ,  room  ,  room .exitWalkerThrough  ,  room .targetWalkerThrough  ,  false ) );
			var targetV2 = new Vector2();
			var corridorV4 = new Vector4();
			var level = new int();
			var corridorDir = new int();
			var k = new int();
			for ( k  = 0  ;  k < targetsInCorridors .length  ;  k ++ ) { 
				corridorV4 = (Vector4)targetsInCorridors[k];
				targetV2 = new Vector2( corridorV4 .x + corridorV4 .z * 2 - room .originX , corridorV4 .y + corridorV4 .w * 2 - room .originY );
				// A link needs a room cell at masterGrid 2, a joining cell not yet marked in
				// upperGrid, and a joining cell whose noUpperWallGrid value is 0.
				if (( room .masterGrid [ (int) targetV2 .x ,  (int) targetV2 .y ] ) == 2 && upperGrid [ (int) ( corridorV4 .x + corridorV4 .z ) ,  (int) ( corridorV4 .y + corridorV4 .w ) ] != 1 && noUpperWallGrid [ (int) ( corridorV4 .x + corridorV4 .z ) ,  (int) ( corridorV4 .y + corridorV4 .w ) ] == 0 ) { 
					level = (IncsToDirection( (int) ( (corridorV4.z) ) ,  (int) ( (corridorV4.w) ) ));
					// A corridor tile already at level 1 is used as it is. Otherwise
					// CreateUpperCorridor must succeed before the link is made.
					if ( groundLevelGrid [ ( (int) ( (corridorV4.x) ) ) ,    ( (int) ( (corridorV4.y) ) )   ] == 1 || CreateUpperCorridor ( floor  ,  ( (int) ( (corridorV4.x) ) )   ,  ( (int) ( (corridorV4.y) ) )   ,  level ) ) { 
						upperGrid [ (int) ( corridorV4 .x + corridorV4 .z ) ,  (int) ( corridorV4 .y + corridorV4 .w ) ] = 1;
						// Odd direction indices come from x steps and get wall code 6. Even ones
						// come from y steps and get code 5.
						if ( level % 2 == 1  ) noUpperWallGrid [ (int) ( corridorV4 .x + corridorV4 .z ) ,  (int) ( corridorV4 .y + corridorV4 .w ) ] = 6;
						else noUpperWallGrid [ (int) ( corridorV4 .x + corridorV4 .z ) ,  (int) ( corridorV4 .y + corridorV4 .w ) ] = 5;
						// auxArray[0] receives 8 values in this order: flag 1, joining tile x and
						// y, target tile x and y (floor coordinates), orientation, and corridor
						// tile x and y.
						corridorDir = (DirectionToOrientation( level )                      );
						( room .auxArray [   0   ] as Array) .Push( 1 );
						( room .auxArray [   0   ] as Array) .Push( corridorV4 .x + corridorV4 .z );
						( room .auxArray [   0   ] as Array) .Push( corridorV4 .y + corridorV4 .w );
						( room .auxArray [   0   ] as Array) .Push( corridorV4 .x + corridorV4 .z * 2 );
						( room .auxArray [   0   ] as Array) .Push( corridorV4 .y + corridorV4 .w * 2 );
						( room .auxArray [   0   ] as Array) .Push( corridorDir );
						( room .auxArray [   0   ] as Array) .Push( corridorV4 .x );
						( room .auxArray [   0   ] as Array) .Push( corridorV4 .y );
						// objectGrid value 2 makes MoreEligibleWorldPositions skip this cell.
						room .objectGrid[ ( (int) ( (targetV2.x) ) ) ,   ( (int) ( (targetV2.y) ) )   ] = 2;
						// The room-side tile is queued with its orientation turned by 180, so 90
						// becomes 270, while the corridor tile below keeps the original
						// orientation.
						tilesToClearInTheEnd.Push(new Vector3( targetV2 .x + room .originX , targetV2 .y + room .originY , (float) ( ( corridorDir + 180 ) % 360 ) ));
						if ( floor .typeIndex != 2  ) ClearWOIsFromCorridorTile ( floor  ,  floor .corridors[ floor .indexGrid[ ( (int) ( (corridorV4.x) ) ) ,   ( (int) ( (corridorV4.y) ) )   ] ]  ,  new Vector3((corridorV4.x), (corridorV4.y), 0)  ,  corridorDir )                       ;
						tilesToClearInTheEnd .Push( new Vector3( corridorV4 .x ,  corridorV4 .y ,  corridorDir )  );
						// At most one upper corridor is linked per room.
						break;
					} 
				} 
			} 
			// When no link was made, auxArray[0] holds a single 0, so its first element tells
			// readers whether a link exists.
			if ((( room .auxArray [   0   ] as Array) .length) == 0 ) ( room .auxArray [   0   ] as Array) .Push( 0 );
			var zix = new int();
			var izi = new int();
			// superMasterGrid is indexed from comboSystemOriginX/Y. Its negative cells, except -5,
			// become -10 only where floor.grid is 3.
			if ( room .superMasterGrid != null ) { 
				for ( zix  = 0  ;  zix < room .superMasterGrid .GetLength ( 0 )  ;  zix ++ ) { 
					for ( izi  = 0  ;  izi < room .superMasterGrid .GetLength ( 1 )  ;  izi ++ ) if ( room .superMasterGrid[ zix ,   izi ] < 0  && room .superMasterGrid[ zix ,   izi ] != -5 &&  floor .grid [ zix + room .comboSystemOriginX  ,  izi + room .comboSystemOriginY ]  ==  3) groundLevelGrid[ (( zix + room .comboSystemOriginX )) ,   ( izi + room .comboSystemOriginY )   ] = -(10);
				} 
			} 
			else { 
				for ( zix  = 0  ;  zix < room .sizeX  ;  zix ++ ) { 
					// Without superMasterGrid, every negative masterGrid cell becomes -10.
					for ( izi  = 0  ;  izi < room .sizeY  ;  izi ++ ) if ( room .masterGrid[ zix ,   izi ] < 0 ) groundLevelGrid[ (( zix + room .originX )) ,   ( izi + room .originY )   ] = -(10);
				} 
			} 
		} 
		else { 
			print("Master room generation didn't work for room at origin [" + room .originX + "," + room .originY + "]");
			room .detailTypeIndex = 1;
			room .detailType = (RoomDetailType)floor.type.roomDetailTypes[1];
		} 
	} 
	/// <summary>
	/// Maps a step to an index: (0, 1) gives 0, (1, 0) gives 1, (0, -1) gives 2 and (-1, 0) gives
	/// 3. Any incX of 0 with incY not equal to 1 gives 2, and any incX other than 0 or 1 gives 3.
	/// </summary>
	public virtual int IncsToDirection ( int incX  ,   int incY  ) { 
		if (incX == 0) return (incY == 1) ? 0 : 2;
		else return (incX == 1) ? 1 : 3;
	} 
	/// <summary>
	/// Returns true only when it creates auxArray: one inner Array holding 26 entries of -1. A room
	/// that already has an auxArray, including one set by CreateMasterRoom, is left unchanged and
	/// returns false.
	/// </summary>
	public virtual bool InitializeStudy ( Room room  ) { 
		if (room .auxArray == null) { 
			room .auxArray = new Array();
			room .auxArray .Push( new Array() );
			( room .auxArray[ 0 ] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			( room .auxArray[0] as Array) .Push( - ( 1 ) );
			return true;
		} 
		return false;
	} 
   } 
