/*
 * Lays out library-style rooms on a generated floor. It picks a layout type for the room, carves a
 * random path pattern into the room's grids, then looks for one way in. Access is tried in order:
 * an overpass into a neighbouring room found by TryOverpass (that room is then laid out by a
 * recursive call), then a nearby corridor reached at ground level or through CreateUpperCorridor,
 * and finally a passage up one level from TryUpperPassage. Results go into numbered slots of the
 * room's libraryData and into floor-wide grids and fields of this partial class, such as
 * upperGrid, noUpperWallGrid and floor.secretEntrance. Rooms with combo partners skip the access
 * search and get master grids instead.
 */
using UnityEngine;

public partial class WorldFunctions : MonoBehaviour
{
	/// <summary>
	/// Decides and applies the library layout for one room, and is re-entrant: an overpass into a
	/// neighbouring room calls it again on that room. libraryData[0] holds the layout type (0, 1 or
	/// 2 once chosen).
	/// </summary>
	public void CreateLibrary ( Floor floor, Room room )
	{
		// Never reassigned, so the corridor sorting below compares a corridor's exitWalkerThrough
		// against true.
		var expectedExitThrough = true;
		InitializeLibrary ( room );
		// auxArray[0] is this room's numeric slot array and auxArray[1] a flat list of preset
		// entrance coordinates as x, y pairs; both are used through dynamic, so a bad index fails
		// only at run time.
		dynamic libraryData = room.auxArray [ 0 ];
		dynamic presetEntrances = room.auxArray [ 1 ];

		// A positive type means the room was already laid out.
		if ( libraryData [ 0 ] > 0 )
			return;
		// For type 0, a slot 1 of -1 lets the method go on only when slot 2 is zero or positive,
		// and any other slot 1 lets it go on only when slot 2 is zero or negative.
		if ( libraryData [ 0 ] == 0 && libraryData [ 1 ] == -1 && libraryData [ 2 ] < 0 )
			return;
		if ( libraryData [ 0 ] == 0 && libraryData [ 1 ] != -1 && libraryData [ 2 ] > 0 )
			return;

		int i;
		int j;
		int z;
		var wasEntranceSet = false;
		var entranceCreated = false;
		// entranceGrid is in room-local cells and reserves cells for entrances; every later wall
		// probe is skipped when the room cell next to it is reserved.
		var entranceGrid = new bool[ room.sizeX, room.sizeY];
		// overrideType becomes true only when a type 2 room finds all four corners blocked;
		// thesePosAreOccupied flags a 3x3 room with a single entrance that may become an enclave.
		var overrideType = false;
		var thesePosAreOccupied = false;

		Vector3 onlyEntrance = new Vector3();
		// A type is only chosen when slot 0 is not already 0, which after the early returns means
		// it is negative here.
		if (libraryData [ 0 ] != 0) {
			// An enclave candidate must be 3x3 with no combo partners and slot 2 negative, while
			// the annex flag, the secret switch and the locked-door marker (x below zero) are all
			// unused.
			if (room.sizeX == 3 && room.sizeY == 3 && !connectedEnclaveToAnnex && !secretSwitchInUse && dontPutLockedDoorHere.x < 0 && libraryData [ 2 ] < 0 && room.comboPartners.length == 0)
			{
				var entrancesControl = GetEntrancesActual (floor, room);
				if (entrancesControl.length == 1) {
					thesePosAreOccupied = true;
					// The single entrance keeps x, y and its stored facing in z for the enclave
					// conversion further down.
					onlyEntrance = (Vector3)entrancesControl [ 0 ];
				}
			}
			// Enclave candidates are always type 2 and rooms with preset entrances type 1. For
			// sizeX + sizeY of 6 the two draws are independent, so with type 2 allowed and no
			// combo partners the odds are 0.6 for type 2, 0.4 × 0.6 = 0.24 for type 1 and 0.16 for
			// type 0.
			if (thesePosAreOccupied)
				libraryData [ 0 ] = 2;
			else if (presetEntrances.length > 0)
				libraryData [ 0 ] = 1;
			else if (room.sizeX + room.sizeY == 6) {
				if (UnityEngine.Random.value < 0.6f && libraryData [ 17 ] != 1 && auxGrid [ room.originX, room.originY ] != 2)
					libraryData [ 0 ] = 2;
				else if (UnityEngine.Random.value < 0.6f || room.comboPartners.length > 0)
					libraryData [ 0 ] = 1;
				else
					libraryData [ 0 ] = 0;
			} else if (room.sizeX + room.sizeY == 10) {
				// A size sum of 10 gives type 1 only to rooms with combo partners, with 30 percent
				// odds; every other room of that size is type 0.
				if (UnityEngine.Random.value < 0.7f || room.comboPartners.length == 0)
					libraryData [ 0 ] = 0;
				else
					libraryData [ 0 ] = 1;
			} else {
				// Any other size is type 1 with 70 percent odds, and always type 1 when it has
				// combo partners.
				if (UnityEngine.Random.value < 0.7f || room.comboPartners.length > 0)
					libraryData [ 0 ] = 1;
				else
					libraryData [ 0 ] = 0;
			}

			// Type 2 checks the four corners in turn: origin, +x, +x+y, then +y. A corner is
			// blocked if EntranceNear reports it or the marker cells just outside it hold the
			// listed noUpperWallGrid values; each blocked corner takes one from overrideMax.
			if (libraryData [ 0 ] == 2) {
				var overrideMax = 4;
				var entranceCreatedShortcut = false;

				if (EntranceNear (room.originX, room.originY, floor) || noUpperWallGrid [ room.originX - 1, room.originY ] == 2 || noUpperWallGrid [ room.originX - 1, room.originY ] == 6 || noUpperWallGrid [ room.originX, room.originY - 1 ] == 1 || noUpperWallGrid [ room.originX, room.originY - 1 ] == 5)
					overrideMax--;
				else {
					// Only the first free corner is reserved: the corner and its two neighbours
					// inside the room go into entranceGrid, and slot 18 records which corner (0,
					// 3, 2 or 1 in check order). Later corners are still checked, so overrideMax
					// counts every blocked one.
					entranceGrid [ 0, 0 ] = true;
					entranceGrid [ 1, 0 ] = true;
					entranceGrid [ 0, 1 ] = true;
					entranceCreatedShortcut = true;
					libraryData [ 18 ] = 0;
				}

				if (EntranceNear (room.originX + 2, room.originY, floor) || noUpperWallGrid [ room.originX + 3, room.originY ] == 4 || noUpperWallGrid [ room.originX + 3, room.originY ] == 6 || noUpperWallGrid [ room.originX + 2, room.originY - 1 ] == 1 || noUpperWallGrid [ room.originX + 2, room.originY - 1 ] == 5)
					overrideMax--;
				else if (!entranceCreatedShortcut) {
					entranceGrid [ 2, 0 ] = true;
					entranceGrid [ 2, 1 ] = true;
					entranceGrid [ 1, 0 ] = true;
					entranceCreatedShortcut = true;
					libraryData [ 18 ] = 3;
				}

				if (EntranceNear (room.originX + 2, room.originY + 2, floor) || noUpperWallGrid [ room.originX + 3, room.originY + 2 ] == 4 || noUpperWallGrid [ room.originX + 3, room.originY + 2 ] == 6 || noUpperWallGrid [ room.originX + 2, room.originY + 3 ] == 3 || noUpperWallGrid [ room.originX + 2, room.originY + 3 ] == 5)
					overrideMax--;
				else if (!entranceCreatedShortcut) {
					entranceGrid [ 2, 2 ] = true;
					entranceGrid [ 1, 2 ] = true;
					entranceGrid [ 2, 1 ] = true;
					entranceCreatedShortcut = true;
					libraryData [ 18 ] = 2;
				}

				if (EntranceNear (room.originX, room.originY + 2, floor) || noUpperWallGrid [ room.originX - 1, room.originY + 2 ] == 2 || noUpperWallGrid [ room.originX - 1, room.originY + 2 ] == 6 || noUpperWallGrid [ room.originX, room.originY + 3 ] == 3 || noUpperWallGrid [ room.originX, room.originY + 3 ] == 5)
					overrideMax--;
				else if (!entranceCreatedShortcut) {
					entranceGrid [ 0, 2 ] = true;
					entranceGrid [ 0, 1 ] = true;
					entranceGrid [ 1, 2 ] = true;
					entranceCreatedShortcut = true;
					libraryData [ 18 ] = 1;
				}

				// With all four corners blocked the enclave plan is dropped. The room keeps type 2
				// and still enters the access search below, where failure or annex-only access
				// asks for a reroll.
				if (overrideMax <= 0) {
					overrideType = true;
					thesePosAreOccupied = false;
				}
			}
			// Runs for every room typed here, after corner reservation and before preset entrances
			// are marked.
			RepositionClimbingCabinets (floor, room);
			// Preset entrances are absolute floor coordinates; subtracting the room origin maps
			// them into entranceGrid, so each pair must lie inside the room or the index is out of
			// range.
			for ( i = 0; i < presetEntrances.length; i += 2 )
				entranceGrid [ ( int )( presetEntrances [ i ] - room.originX ), ( int )( presetEntrances [ i + 1 ] - room.originY ) ] = true;


			// Types 0 and 1 get a path pattern in room.miniMaze, which must already be sized to
			// the room; type 1 keeps a one-cell margin on every side, type 0 uses the whole room.
			if (libraryData [ 0 ] == 1 || libraryData [ 0 ] == 0) {
				/*
				 * generate main path of the room.
				 */
				int leftBoundary;
				int rightBoundary;
				int bottomBoundary;
				int topBoundary;
				if (libraryData [ 0 ] == 1) {
					leftBoundary = 1;
					rightBoundary = room.sizeX - 2;
					bottomBoundary = 1;
					topBoundary = room.sizeY - 2;
				} else {
					leftBoundary = 0;
					rightBoundary = room.sizeX - 1;
					bottomBoundary = 0;
					topBoundary = room.sizeY - 1;
				}
				// multiplier picks one row, from 0 to sizeY - 2, whose second cell is placed
				// relative to the first rather than independently.
				var multiplier = UnityEngine.Random.Range(0, room.sizeY - 1);
				// A 3x5 type 1 room has a single inner column, so only miniMaze[1, 1] is set, with
				// 25 percent odds.
				if (room.sizeX == 3 && room.sizeY == 5 && libraryData [ 0 ] == 1) {
					for (var q = 1; q < room.sizeX-1; q++) {
						room.miniMaze [ q, 1] = UnityEngine.Random.value < 0.25f;
					}
				} else {
					
					// Each row except the top one gets one random cell within the boundaries. A
					// second cell is added unless the floor cell just left or right of the room in
					// that row is 3, or, when the inner width is 3 or less, a 70 percent draw
					// skips it.
					for (i = 0; i < room.sizeY - 1; i++) {
						z = UnityEngine.Random.Range(leftBoundary, rightBoundary + 1);
						room.miniMaze [ z, i ] = true;
						if (floor.grid [ room.originX - 1, room.originY + i ] == 3 || floor.grid [ room.originX + room.sizeX, room.originY + i ] == 3)
							continue;
						if (room.sizeX - ( leftBoundary * 2 ) <= 3 && UnityEngine.Random.value >= 0.3f)
							continue;
						if (i == multiplier) {
							// The offset cell wraps within the span: with left 1, right 5 and a
							// first cell of 4, a step of 3 gives Repeat(7, 5) = 2, so the cell is
							// 3. Integer Random.Range excludes its upper bound, so the step runs
							// from 1 to right - left - 1.
							z = ( int )( leftBoundary + UnityEngine.Mathf.Repeat ( ( float )( z + UnityEngine.Random.Range ( 1, rightBoundary - leftBoundary ) ), ( float )rightBoundary ) );
							room.miniMaze [ z, i ] = true;
						} else {
							z = UnityEngine.Random.Range ( leftBoundary, rightBoundary + 1 );
							room.miniMaze [ z, i ] = true;
						}
					}
				}
				// objectGrid is only created when missing, so marks already in it are kept.
				if ( room.objectGrid == null )
					room.objectGrid = new int[ room.sizeX, room.sizeY];

				// Every cell within the boundaries that is off the path becomes 2 in objectGrid.
				// Type 1 rooms taller than 3 shift this up one row: with sizeY 5, rows 1 to 3 land
				// in rows 2 to 4, still inside the grid because topBoundary is sizeY - 2.
				var objectGridYAdder = 0;
				if (libraryData [ 0 ] == 1 && room.sizeY > 3)
					objectGridYAdder = 1;
				for (i = leftBoundary; i <= rightBoundary; i++)
					for (j = bottomBoundary; j <= topBoundary; j++)
						if (!room.miniMaze [ i, j ])
							room.objectGrid [ i, j + objectGridYAdder ] = 2;

				// Type 1 marks addEnvFeaturesGrid on the left wall one row above the bottom and on
				// the right wall one row below the top.
				if (libraryData [ 0 ] == 1) {
					addEnvFeaturesGrid [ room.originX, room.originY + 1 ] = 6;
					addEnvFeaturesGrid [ room.originX + room.sizeX - 1, room.originY + room.sizeY - 2 ] = 4;
				}
			}
		}

		// The access search runs only for rooms without combo partners, and only for enclave
		// candidates, type 1, type 2 with all corners blocked, or type 0 with slot 2 positive.
		// Slot 2 is set on the target room by the recursive overpass call below.
		if ((thesePosAreOccupied || libraryData [ 0 ] == 1 || (libraryData [ 0 ] == 2 && overrideType) || (libraryData [ 0 ] == 0 && libraryData [ 2 ] > 0)) && room.comboPartners.length == 0) {
			Room smallRoom = null;
			int[] entranceIncs = null;
			Vector4 upperPassageData = new Vector4 ();
			Vector2 newEntrance = new Vector2 ();
			// Half the time, and always for enclave candidates, an overpass is tried first. Every
			// second cell just outside each wall is probed, skipping those whose room-side cell is
			// reserved.
			if (UnityEngine.Random.value < 0.5f || thesePosAreOccupied) {
				upperPassageData = new Vector4 ();
				newEntrance = new Vector2 ();
				var rememberSomeEntrances = new UnityScript.Lang.Array ();
				var rememberSomeEntranceCoords = new UnityScript.Lang.Array ();
				var rememberSomeOverpasses = new UnityScript.Lang.Array ();
				var rememberSomeOverpassCoords = new UnityScript.Lang.Array ();
				for (i = ( int )room.originX; i < room.originX + room.sizeX; i+=2) {
					z = ( int )room.originY + room.sizeY;
					if (!entranceGrid [ ( int )i - room.originX, z - room.originY - 1]) {
						// A result with x of 0 or more is kept, and w is overwritten with the
						// wall's facing: 0 top, 180 bottom, 90 right, 270 left. A z of 0 goes to
						// the entrance list and any other z to the overpass list.
						upperPassageData = TryOverpass (floor, room, room.arrayIndex, i, z, 0, 1, room.exitWalkerThrough, room.targetWalkerThrough);
						if (upperPassageData.x >= 0) {
							upperPassageData.w = 0;
							if (upperPassageData.z == 0) {
								rememberSomeEntrances.Push (upperPassageData);
								rememberSomeEntranceCoords.Push (new Vector2 (i, z));
							} else {
								rememberSomeOverpasses.Push (upperPassageData);
								rememberSomeOverpassCoords.Push (new Vector2 (i, z));
							}
						}
					}
					z = ( int )room.originY - 1;
					if (!entranceGrid [ ( int )i - room.originX, z - room.originY + 1]) {
						upperPassageData = TryOverpass (floor, room, room.arrayIndex, i, z, 0, -1, room.exitWalkerThrough, room.targetWalkerThrough);
						if (upperPassageData.x >= 0) {
							upperPassageData.w = 180;
							if (upperPassageData.z == 0) {
								rememberSomeEntrances.Push (upperPassageData);
								rememberSomeEntranceCoords.Push (new Vector2 (i, z));
							} else {
								rememberSomeOverpasses.Push (upperPassageData);
								rememberSomeOverpassCoords.Push (new Vector2 (i, z));
							}
						}
					}
				}
				for (z = ( int )room.originY; z < room.originY + room.sizeY; z+=2) {
					i = ( int )room.originX + room.sizeX;
					if (!entranceGrid [ ( int )i - room.originX - 1, z - room.originY]) {
						upperPassageData = TryOverpass (floor, room, room.arrayIndex, i, z, 1, 0, room.exitWalkerThrough, room.targetWalkerThrough);
						if (upperPassageData.x >= 0) {
							upperPassageData.w = 90;
							if (upperPassageData.z == 0) {
								rememberSomeEntrances.Push (upperPassageData);
								rememberSomeEntranceCoords.Push (new Vector2 (i, z));
							} else {
								rememberSomeOverpasses.Push (upperPassageData);
								rememberSomeOverpassCoords.Push (new Vector2 (i, z));
							}
						}
					}
					i = ( int )room.originX - 1;
					if (!entranceGrid [ ( int )i - room.originX + 1, z - room.originY]) {
						upperPassageData = TryOverpass (floor, room, room.arrayIndex, i, z, -1, 0, room.exitWalkerThrough, room.targetWalkerThrough);
						if (upperPassageData.x >= 0) {
							upperPassageData.w = 270;
							if (upperPassageData.z == 0) {
								rememberSomeEntrances.Push (upperPassageData);
								rememberSomeEntranceCoords.Push (new Vector2 (i, z));
							} else {
								rememberSomeOverpasses.Push (upperPassageData);
								rememberSomeOverpassCoords.Push (new Vector2 (i, z));
							}
						}
					}
				}
				// An open annex link takes priority: a random overpass is chosen, the annex flag
				// is cleared and the secret switch set so later calls here do not take the link
				// again, and slot 11 stores z - 1.
				if (connectedEnclaveToAnnex && rememberSomeOverpasses.length > 0) {
					z = UnityEngine.Random.Range (0, rememberSomeOverpasses.length);
					upperPassageData = (Vector4)rememberSomeOverpasses [ z ];
					newEntrance = (Vector2)rememberSomeOverpassCoords [ z ];
					connectedEnclaveToAnnex = false;
					secretSwitchInUse = true;
					entranceCreated = true;
					libraryData [ 11 ] = upperPassageData.z - 1;
					if (libraryData [ 11 ] == 1)
						floor.secretEntrance = new Vector3 (newEntrance.x, newEntrance.y, upperPassageData.w);
					else
						floor.secretEntrance = new Vector3 (newEntrance.x, newEntrance.y, upperPassageData.w);
					// currentSecretEntranceZ is set to 1 here, as at every other point in this
					// method that places a secret entrance.
					currentSecretEntranceZ = 1;
					print (" JACHWE ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ ");
					
					wasEntranceSet = true;
				}
				// Without an annex overpass, a random plain entrance is used instead.
				if (!entranceCreated && rememberSomeEntrances.length > 0) {
					z = UnityEngine.Random.Range (0, rememberSomeEntrances.length);
					upperPassageData = (Vector4)rememberSomeEntrances [ z ];
					newEntrance = (Vector2)rememberSomeEntranceCoords [ z ];
					entranceCreated = true;
				}
				
				// Slot 1 becomes upperPassageData.y + 2 for an overpass, whereas corridor access
				// writes 0, an upper passage 1 and no access 4. Slots 3 to 7 record the start
				// cell, step and facing, and the target room index goes into auxArray[2].
				if (entranceCreated) {
					libraryData [ 1 ] = upperPassageData.y + 2;
					entranceIncs = OrientationIncs ( ( int )upperPassageData.w );
					libraryData [ 3 ] = newEntrance.x;
					libraryData [ 4 ] = newEntrance.y;
					libraryData [ 5 ] = entranceIncs [ 0 ];
					libraryData [ 6 ] = entranceIncs [ 1 ];
					libraryData [ 7 ] = upperPassageData.w;
					( ( dynamic )room.auxArray [ 2 ] ).Push ( upperPassageData.x );
					// Wall markers go on the start cell and on the cell two steps on: 5 when the
					// step is along y, 6 when along x, and in the x case the far cell is skipped
					// if the floor grid holds 3 there. All three cells of the crossing are set in
					// upperGrid.
					if (entranceIncs [ 0 ] == 0) {
						noUpperWallGrid [ ( int )newEntrance.x, ( int )newEntrance.y ] = 5;
						noUpperWallGrid [ ( int )( newEntrance.x + entranceIncs [ 0 ] * 2 ), ( int )( newEntrance.y + entranceIncs [ 1 ] * 2 ) ] = 5;
					} else {
						noUpperWallGrid [ ( int )newEntrance.x, ( int )newEntrance.y ] = 6;
						if (floor.grid [ ( int )( newEntrance.x + entranceIncs [ 0 ] * 2 ), ( int )( newEntrance.y + entranceIncs [ 1 ] * 2 ) ] != 3)
							noUpperWallGrid [ ( int )( newEntrance.x + entranceIncs [ 0 ] * 2 ), ( int )( newEntrance.y + entranceIncs [ 1 ] * 2 ) ] = 6;
					}
					upperGrid [ ( int )newEntrance.x, ( int )newEntrance.y ] = 1;
					upperGrid [ ( int )( newEntrance.x + entranceIncs [ 0 ] ), ( int )( newEntrance.y + entranceIncs [ 1 ] ) ] = 1;
					upperGrid [ ( int )( newEntrance.x + entranceIncs [ 0 ] * 2 ), ( int )( newEntrance.y + entranceIncs [ 1 ] * 2 ) ] = 1;

					// The linked room is initialised and, unless it is a master room, gets slot 2
					// set to 1 and is laid out by a recursive call; that flag lets a type 0 target
					// still enter the access search.
					smallRoom = floor.rooms [ ( int )upperPassageData.x ];
					InitializeLibrary ( smallRoom );
					if (smallRoom.detailType.architectureType != ArchitectureType.MasterRoom) {
						( ( dynamic )smallRoom.auxArray [ 0 ] ) [ 2 ] = 1;
						CreateLibrary ( floor, smallRoom );
					}
				}
			}
			// An enclave candidate that got an overpass becomes an artificial enclave: its walker
			// flags are swapped, the first entry of room.entrances is removed, and the old
			// entrance cell is set to 7, kept free of locked doors and given the trap at index 13,
			// turned 180 degrees from the stored facing.
			if (thesePosAreOccupied && entranceCreated) {
				libraryData [ 11 ] = 1;
				print ("Creating artificial enclave [LIBRARY]");
				room.exitWalkerThrough = false;
				room.targetWalkerThrough = true;
				room.entrances.RemoveAt ( 0 );
				// Slot 1 equals 3 when the overpass y was 1; a secret entrance is then queued in
				// setSecretEntranceLater at the new entrance with its facing reversed.
				if (libraryData [ 1 ] == 3) {
					setSecretEntranceLater = new Vector4 (newEntrance.x, newEntrance.y, ( upperPassageData.w + 180 ) % 360, -1);
					currentSecretEntranceZ = 1;
				}
				dontPutLockedDoorHere = new Vector2 (onlyEntrance.x, onlyEntrance.y);
				floor.grid [ ( int )onlyEntrance.x, ( int )onlyEntrance.y ] = 7;
				var wo = floor.type.traps [ 13 ];
				var pos = P ( ( int )onlyEntrance.x, ( int )onlyEntrance.y, 0 );
				var rot = Quaternion.Euler ( 0, onlyEntrance.z + 180, 0 );
				AddWorldObjectInstance ( room, pos, rot, wo, 13, true, new Vector2 (onlyEntrance.x, onlyEntrance.y), null );
				room.treasureLevel += 1;
			} else
				thesePosAreOccupied = false;
			var entranceFound = false;
			// Without an overpass, nearby corridors are searched: a cell two steps outside a wall
			// that holds 6 in the floor grid is looked up in floor.corridors. Type 2 rooms check
			// every second cell, which in a 3x3 room means only the corner rows and columns.
			if (!entranceCreated) {
				var roomsEntrances = new UnityScript.Lang.Array ();
				var roomsEntrancesCoord = new UnityScript.Lang.Array ();
				// Direction codes stored in z are 0 for the top wall, 1 right, 2 bottom and 3
				// left.
				float entranceItsGonnaBeFrontWall = 1;
				if (libraryData [ 0 ] == 2)
					entranceItsGonnaBeFrontWall = 2;
				for (i = ( int )room.originX; i < room.originX + (int)(room.sizeX); i+=(int)entranceItsGonnaBeFrontWall) {
					z = ( int )room.originY + (int)(room.sizeY) + 1;
					if (z < floor.grid.GetLength(1) && floor.grid [ ( int )i, ( int )z ] == 6) {
						var adjacentCorridor = floor.corridors [ floor.indexGrid [ ( int )i, ( int )z ] ];
						// Corridors with the same walker flags as the room go to roomsEntrances
						// with w 0. The others go to roomsEntrancesCoord, with w 2 when the
						// corridor's exit flag is true and its target flag false, and w 1
						// otherwise.
						if (adjacentCorridor.exitWalkerThrough == room.exitWalkerThrough && adjacentCorridor.targetWalkerThrough == room.targetWalkerThrough)
							roomsEntrances.Push (new Vector4 (i, z, 0, 0));
						else if (adjacentCorridor.exitWalkerThrough == expectedExitThrough && !adjacentCorridor.targetWalkerThrough)
							roomsEntrancesCoord.Push (new Vector4 (i, z, 0, 2));
						else
							roomsEntrancesCoord.Push (new Vector4 (i, z, 0, 1));
					}
					z = ( int )room.originY - 2;
					if (z > 0 && floor.grid [ ( int )i, ( int )z ] == 6) {
						var adjacentCorridor = floor.corridors [ floor.indexGrid [ ( int )i, ( int )z ] ];
						if (adjacentCorridor.exitWalkerThrough == room.exitWalkerThrough && adjacentCorridor.targetWalkerThrough == room.targetWalkerThrough)
							roomsEntrances.Push (new Vector4 (i, z, 2, 0));
						else if (adjacentCorridor.exitWalkerThrough == expectedExitThrough && !adjacentCorridor.targetWalkerThrough)
							roomsEntrancesCoord.Push (new Vector4 (i, z, 2, 2));
						else
							roomsEntrancesCoord.Push (new Vector4 (i, z, 2, 1));
					}
				}
				for (z = ( int )room.originY; z < room.originY + (int)(room.sizeY); z+=(int)entranceItsGonnaBeFrontWall) {
					i = ( int )room.originX + (int)(room.sizeX) + 1;
					if (i < floor.grid.GetLength(0) && floor.grid [ ( int )i, ( int )z ] == 6) {
						var adjacentCorridor = floor.corridors [ floor.indexGrid [ ( int )i, ( int )z ] ];
						if (adjacentCorridor.exitWalkerThrough == room.exitWalkerThrough && adjacentCorridor.targetWalkerThrough == room.targetWalkerThrough)
							roomsEntrances.Push (new Vector4 (i, z, 1, 0));
						else if (adjacentCorridor.exitWalkerThrough == expectedExitThrough && !adjacentCorridor.targetWalkerThrough)
							roomsEntrancesCoord.Push (new Vector4 (i, z, 1, 2));
						else
							roomsEntrancesCoord.Push (new Vector4 (i, z, 1, 1));
					}
					i = ( int )room.originX - 2;
					if (i > 0 && floor.grid [ ( int )i, ( int )z ] == 6) {
						var adjacentCorridor = floor.corridors [ floor.indexGrid [ ( int )i, ( int )z ] ];
						if (adjacentCorridor.exitWalkerThrough == room.exitWalkerThrough && adjacentCorridor.targetWalkerThrough == room.targetWalkerThrough)
							roomsEntrances.Push (new Vector4 (i, z, 3, 0));
						else if (adjacentCorridor.exitWalkerThrough == expectedExitThrough && !adjacentCorridor.targetWalkerThrough)
							roomsEntrancesCoord.Push (new Vector4 (i, z, 3, 2));
						else
							roomsEntrancesCoord.Push (new Vector4 (i, z, 3, 1));
					}
				}
				var teleportData = new Vector4();
				// With the annex link open, mismatched corridors are tried first. A candidate is
				// dropped if the room cell facing it is reserved. Otherwise it is accepted when
				// groundLevelGrid holds 1 at the corridor cell, or when CreateUpperCorridor
				// succeeds with the opposite direction code (0 becomes 2), and dropped if neither
				// holds.
				if (connectedEnclaveToAnnex) {
					while (roomsEntrancesCoord.length > 0 && !entranceFound) {
						z = UnityEngine.Random.Range (0, roomsEntrancesCoord.length);
						teleportData = (Vector4)roomsEntrancesCoord [ z ];
						entranceIncs = DirectionIncs ( ( int )teleportData.z );
						if (!entranceGrid [ ( int )teleportData.x - entranceIncs [ 0 ] * 2 - room.originX, ( int )teleportData.y - entranceIncs [ 1 ] * 2 - room.originY ]) {
							if (groundLevelGrid [ ( int )teleportData.x, ( int )teleportData.y ] == 1) {
								entranceFound = true;
								connectedEnclaveToAnnex = false;
								secretSwitchInUse = true;
								wasEntranceSet = true;
								break;
							} 
							if (CreateUpperCorridor ( floor, ( int )teleportData.x, ( int )teleportData.y, ( ( int )teleportData.z + 2 ) % 4 )) {
								entranceFound = true;
								connectedEnclaveToAnnex = false;
								secretSwitchInUse = true;
								wasEntranceSet = true;
								break;
							}
							roomsEntrancesCoord.RemoveAt (z);
						} else
							roomsEntrancesCoord.RemoveAt (z);
					}
				}
				// Matching corridors are tried the same way but leave the annex flags alone; the
				// loop stops at the first accepted candidate or when the list is empty.
				if (!entranceFound) {
					while (roomsEntrances.length > 0 && !entranceFound) {
						// pick a random entrance
						z = UnityEngine.Random.Range (0, roomsEntrances.length);
						teleportData = (Vector4)roomsEntrances [ z ];
						entranceIncs = DirectionIncs ( ( int )teleportData.z );
						
						if (!entranceGrid [ ( int )teleportData.x - entranceIncs [ 0 ] * 2 - room.originX, ( int )teleportData.y - entranceIncs [ 1 ] * 2 - room.originY ]) {
							if (groundLevelGrid [ ( int )teleportData.x, ( int )teleportData.y ] == 1) {
								entranceFound = true;
								break;
							} 
							// draw upper path
							
							if (CreateUpperCorridor ( floor, ( int )teleportData.x, ( int )teleportData.y, ( ( int )teleportData.z + 2 ) % 4 )) {
								entranceFound = true;
								break;
							}
							roomsEntrances.RemoveAt (z);
						} else
							roomsEntrances.RemoveAt (z);
					}
				}
				// Slot 1 is 0 for corridor access; slots 3 and 4 hold the cell one step from the
				// corridor back toward the room, and that cell gets upperGrid 1 and a wall marker
				// of 5 or 6 by axis.
				if (entranceFound) {
					libraryData [ 1 ] = 0;
					entranceIncs = DirectionIncs ( ( int )teleportData.z );
					libraryData [ 3 ] = teleportData.x - entranceIncs [ 0 ];
					libraryData [ 4 ] = teleportData.y - entranceIncs [ 1 ];
					libraryData [ 7 ] = DirectionToOrientation ( ( int )teleportData.z );
					upperGrid [ ( int )teleportData.x - entranceIncs [ 0 ], ( int )teleportData.y - entranceIncs [ 1 ] ] = 1;
					if (entranceIncs [ 0 ] == 0)
						noUpperWallGrid [ ( int )teleportData.x - entranceIncs [ 0 ], ( int )teleportData.y - entranceIncs [ 1 ] ] = 5;
					else
						noUpperWallGrid [ ( int )teleportData.x - entranceIncs [ 0 ], ( int )teleportData.y - entranceIncs [ 1 ] ] = 6;
 
					
					// A w of 1 or 2 means the corridor's walker flags differ from the room's, so a
					// secret entrance is placed there. Slot 11 becomes 0 or 1, and for 1 the
					// stored facing is turned by 180 degrees.
					if (teleportData.w != 0) { 
						libraryData [ 11 ] = teleportData.w - 1;
						currentSecretEntranceZ = 1;
						print (" JACHWE ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ ");
						if (libraryData [ 11 ] == 1)
							floor.secretEntrance = new Vector3 (teleportData.x - entranceIncs [ 0 ], teleportData.y - entranceIncs [ 1 ], Mathf.Repeat (DirectionToOrientation ( ( int )teleportData.z ) + 180, 360));
						else
							floor.secretEntrance = new Vector3 (teleportData.x - entranceIncs [ 0 ], teleportData.y - entranceIncs [ 1 ], DirectionToOrientation ( ( int )teleportData.z ));
					}
					// If the quest face sits on the chosen corridor cell, it is rotated to the
					// reverse of the entrance facing.
					if (currentQuestFacePosition.x == teleportData.x && currentQuestFacePosition.y == teleportData.y)
						RotateQuestFaceIfNeedBe ( floor, ( int )( ( libraryData [ 7 ] + 180 ) % 360 ) );
				}
			}
			var upperPassageCreated = false;
			// generate upperpassage for room
			if (!entranceCreated && !entranceFound) {
				ancGrid = new bool[ floor.grid.GetLength(0), floor.grid.GetLength(1)];
				Vector4 upperLinkData;
				upperLinkData = new Vector4 ();
				var rememberSomeEntrances = new UnityScript.Lang.Array ();
				var rememberSomeEntranceCoords = new UnityScript.Lang.Array ();
				var rememberSomeOverpasses = new UnityScript.Lang.Array ();
				var rememberSomeOverpassCoords = new UnityScript.Lang.Array ();
				Vector3 overpassAdjacentXYFacing;
				overpassAdjacentXYFacing = new Vector3 ();
				// Every wall cell is probed one step outside the wall with the room's own walker
				// flags, and the stored coordinates carry the wall's facing in z.
				for (i = ( int )room.originX; i < room.originX + ( int )( room.sizeX ); i++) {
					z = ( int )room.originY + ( int )( room.sizeY );
					if (z < floor.grid.GetLength(1) && !entranceGrid [ ( int )i - room.originX, z - 1 - room.originY ]) {
						// check upper wall and try to create an upuper passage which goes up one level.
						upperLinkData = TryUpperPassage (floor, i, z, 1, room.exitWalkerThrough, room.targetWalkerThrough, false);
						
						if (upperLinkData.x >= 0) {

							rememberSomeEntrances.Push (upperLinkData); 
							rememberSomeEntranceCoords.Push (new Vector3 (i, z, 0));
						}
					}
					z = ( int )room.originY - 1;
					if (z > 0 && !entranceGrid [ ( int )i - room.originX, z + 1 - room.originY ]) {
						upperLinkData = TryUpperPassage (floor, i, z, 1, room.exitWalkerThrough, room.targetWalkerThrough, false);
						if (upperLinkData.x >= 0) {
							rememberSomeEntrances.Push (upperLinkData); 
							rememberSomeEntranceCoords.Push (new Vector3 (i, z, 180));
						}
						
					}
				}
				for (z = ( int )room.originY; z < room.originY + (int)(room.sizeY); z++) {
					i = ( int )room.originX + (int)(room.sizeX);
					if (i < floor.grid.GetLength(0) && !entranceGrid [ ( int )i - 1 - room.originX, ( int )z - room.originY ]) {
						upperLinkData = TryUpperPassage (floor, i, z, 1, room.exitWalkerThrough, room.targetWalkerThrough, false);
						if (upperLinkData.x >= 0) {
							rememberSomeEntrances.Push (upperLinkData);
							rememberSomeEntranceCoords.Push (new Vector3 (i, z, 90));
						}
					}
					i = ( int )room.originX - 1;
					if (i > 0 && !entranceGrid [ ( int )i + 1 - room.originX, ( int )z - room.originY ]) {
						upperLinkData = TryUpperPassage (floor, i, z, 1, room.exitWalkerThrough, room.targetWalkerThrough, false);
						if (upperLinkData.x >= 0) {
							rememberSomeEntrances.Push (upperLinkData);
							rememberSomeEntranceCoords.Push (new Vector3 (i, z, 270));
						}
						
					}
				}
				// For a room whose exit flag is true and target flag false while the annex link is
				// open, the walls are probed again with the flags false and true. The room-cell
				// indices here use fixed rows and columns but reach the same cells as in the first
				// pass.
				if (connectedEnclaveToAnnex && room.exitWalkerThrough && !room.targetWalkerThrough) {
					for (i = ( int )room.originX; i < room.originX + (int)(room.sizeX); i++) {
						z = ( int )room.originY + ( int )( room.sizeY );
						if (z < floor.grid.GetLength(1) && !entranceGrid [ ( int )i - room.originX, ( int )room.sizeY - 1 ]) {
							upperLinkData = TryUpperPassage (floor, i, z, 1, false, true, false);
							
							if (upperLinkData.x >= 0) {
								rememberSomeOverpasses.Push (upperLinkData); 
								rememberSomeOverpassCoords.Push (new Vector3 (i, z, 0));
							}
						}
						z = ( int )room.originY - 1;
						if (z > 0 && !entranceGrid [ ( int )i - room.originX, 0 ]) {
							upperLinkData = TryUpperPassage (floor, i, z, 1, false, true, false);
							if (upperLinkData.x >= 0) {
								rememberSomeOverpasses.Push (upperLinkData);
								rememberSomeOverpassCoords.Push (new Vector3 (i, z, 180));
							}
							
						}
					}
					for (z = ( int )room.originY; z < room.originY + (int)(room.sizeY); z++) {
						i = ( int )room.originX + (int)(room.sizeX);
						if (i < floor.grid.GetLength(0) && !entranceGrid [ ( int )room.sizeX - 1,  ( int )z - room.originY ]) {
							upperLinkData = TryUpperPassage (floor, i, z, 1, false, true, false);
							if (upperLinkData.x >= 0) {
								rememberSomeOverpasses.Push (upperLinkData);
								rememberSomeOverpassCoords.Push (new Vector3 (i, z, 90));
							}
						}
						i = ( int )room.originX - 1;
						if (i > 0 && !entranceGrid [ 0, ( int )z - room.originY ]) {
							upperLinkData = TryUpperPassage (floor, i, z, 1, false, true, false);
							if (upperLinkData.x >= 0) {
								rememberSomeOverpasses.Push (upperLinkData);
								rememberSomeOverpassCoords.Push (new Vector3 (i, z, 270));
							}
							
						}
					}
					// Taking an annex passage clears the link, sets the secret switch, places
					// floor.secretEntrance at the outside cell with the facing reversed, and sets
					// dontMakeWallsForSE.
					if (rememberSomeOverpasses.length > 0) {
						z = UnityEngine.Random.Range (0, rememberSomeOverpasses.length);
						upperLinkData = ( Vector4 )rememberSomeOverpasses [ z ];
						connectedEnclaveToAnnex = false;
						secretSwitchInUse = true;
						upperPassageCreated = true;
						currentSecretEntranceZ = 1;
						print (" JACHWE ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ ");
						overpassAdjacentXYFacing = (Vector3)rememberSomeOverpassCoords [ z ];
						floor.secretEntrance = new Vector3 (overpassAdjacentXYFacing.x, overpassAdjacentXYFacing.y, (overpassAdjacentXYFacing.z + 180) % 360);
						dontMakeWallsForSE = true;
						wasEntranceSet = true;
					}
				}
				// Otherwise a random passage from the first pass is used.
				if (!upperPassageCreated && rememberSomeEntrances.length > 0) {
					z = UnityEngine.Random.Range (0, rememberSomeEntrances.length);
					upperLinkData = ( Vector4 )rememberSomeEntrances [ z ];
					upperPassageCreated = true;
					overpassAdjacentXYFacing = (Vector3)rememberSomeEntranceCoords [ z ];	
				}
				// Slots 12 to 15 keep the passage result; slot 1 becomes 1, slots 3 and 4 the
				// outside cell, and slots 5 and 7 its facing.
				if (upperPassageCreated) {
					libraryData [ 12 ] = upperLinkData.x;
					libraryData [ 13 ] = upperLinkData.y;
					libraryData [ 14 ] = upperLinkData.z;
					libraryData [ 15 ] = upperLinkData.w;
					libraryData [ 1 ] = 1;
					libraryData [ 3 ] = overpassAdjacentXYFacing.x;
					libraryData [ 4 ] = overpassAdjacentXYFacing.y;
					libraryData [ 5 ] = overpassAdjacentXYFacing.z;
					libraryData [ 7 ] = overpassAdjacentXYFacing.z;
					var sdt = new UnityEngine.Vector2();
					upperGrid [ ( int )overpassAdjacentXYFacing.x, ( int )overpassAdjacentXYFacing.y ] = 1;
					int newEntranceXX = ( int )overpassAdjacentXYFacing.z;
					// The entrance cell's wall marker follows its facing: 0 gives 3, 90 gives 4,
					// 180 gives 1 and 270 gives 2.
					if (newEntranceXX == 0) 
						noUpperWallGrid [ ( int )overpassAdjacentXYFacing.x, ( int )overpassAdjacentXYFacing.y ] = 3;
					else if (newEntranceXX == 90)
						noUpperWallGrid [ ( int )overpassAdjacentXYFacing.x, ( int )overpassAdjacentXYFacing.y ] = 4;
					else if (newEntranceXX == 180)
						noUpperWallGrid [ ( int )overpassAdjacentXYFacing.x, ( int )overpassAdjacentXYFacing.y ] = 1;
					else if (newEntranceXX == 270)
						noUpperWallGrid [ ( int )overpassAdjacentXYFacing.x, ( int )overpassAdjacentXYFacing.y ] = 2;
					// The passage end's marker follows its facing (0 gives 1, 90 gives 2, 180
					// gives 3, 270 gives 4), and sdt is the unit step for that facing. The cell
					// one step beyond is queued with the facing reversed, so a passage at (10, 4)
					// facing 90 queues (11, 4, 270).
					var upperPassageXX = ( int )upperLinkData.z;
					if (upperPassageXX == 0) {
						noUpperWallGrid [ ( int )upperLinkData.x, ( int )upperLinkData.y ] = 1;
						sdt = new Vector2 (0, 1);
					}
					else if (upperPassageXX == 90) {
						noUpperWallGrid [ ( int )upperLinkData.x, ( int )upperLinkData.y ] = 2;
						sdt = new Vector2 (1, 0);
					}
					else if (upperPassageXX == 180) {
						noUpperWallGrid [ ( int )upperLinkData.x, ( int )upperLinkData.y ] = 3;
						sdt = new Vector2 (0, -1);
					}
					else if (upperPassageXX == 270) {
						noUpperWallGrid [ ( int )upperLinkData.x, ( int )upperLinkData.y ] = 4;
						sdt = new Vector2 (-1, 0);
					}
					tilesToClearInTheEnd.Push (new Vector3 (upperLinkData.x + sdt.x, upperLinkData.y + sdt.y, (upperLinkData.z + 180) % 360));
					
					// Takes the entrance cell from slots 3 and 4 and the passage cell from slots
					// 12 and 13, so those slots must be written first.
					SetUpperGridLine ( ( int )libraryData [ 3 ], ( int )libraryData [ 4 ], ( int )libraryData [ 12 ], ( int )libraryData [ 13 ], 1, floor.typeIndex );
					
					print ("TOVRIN Room with origin [" + room.originX + "," + room.originY + "] has upperPassage");
					print ("entrance is " + overpassAdjacentXYFacing + " , upperPassage is " + upperLinkData);
				}
			}
			// A secret entrance claimed through the annex sets slot 19 and marks objectGrid[1, 1];
			// a type 2 room with every corner blocked that reached only the annex this way asks
			// for a floor reroll.
			if (wasEntranceSet) {
				libraryData [ 19 ] = 1;
				room.objectGrid [ 1, 1 ] = 2;
				if (overrideType && libraryData [ 0 ] == 2) {
					rerollFloorGlobal = true;
					print ("[Fringe Case] Round library needed upperAccess and only got upperAccess to enclave. Rerolling...");
				} 
			}
			// With no access at all, slot 1 stays at 4 and a blocked type 2 room again asks for a
			// reroll; type 1 rooms also mark objectGrid[1, 1].
			if (!upperPassageCreated && !entranceCreated && !entranceFound) {
				libraryData [ 1 ] = 4; // no entrance type
				if (overrideType && libraryData [ 0 ] == 2) {
					rerollFloorGlobal = true;
					print ("[Fringe Case] Round library needed upperAccess and couldn't get it. Rerolling...");
				} 
			}
			if (libraryData [ 0 ] == 1 && libraryData [ 1 ] == 4)
				room.objectGrid [ 1, 1 ] = 2;
		} else if (room.comboPartners.length > 0) {

			// Every room with combo partners lands here and gets no access search.
			libraryData [ 1 ] = 4; // no entrance type
			if (overrideType && libraryData [ 0 ] == 2) {
				rerollFloorGlobal = true;
				print ("2[Fringe Case] Round library needed upperAccess and couldn't get it. Rerolling...");
			} else if (room.detailType.architectureType == ArchitectureType.Library && room.masterGrid == null) {
				room.masterGrid = new int[ room.sizeX, room.sizeY];
				room.masterStairsGrid = new int[ room.sizeX, room.sizeY];
				// Type 1 rooms get 5 in the stairs grid inside a one-cell border, and 2 in the
				// master grid with 32 in the stairs grid on the border; types 0 and 2 get 5 in
				// every stairs cell and leave the master grid at zero.
				if (libraryData [ 0 ] != 2 && libraryData [ 0 ] != 0) {
					for (i = 1; i < room.sizeX - 1; i++)
						for (j = 1; j < room.sizeY - 1; j++) {
							room.masterStairsGrid [ i, j ] = 5;
							room.superMasterStairsGrid [ i + ( int )room.originX - ( int )room.comboSystemOriginX, j + ( int )room.originY - ( int )room.comboSystemOriginY ] = 5;
						}
					for (i = 0; i < room.sizeX; i++) {
						room.masterGrid [ i, 0 ] = 2;
						room.superMasterGrid [ i + ( int )room.originX - ( int )room.comboSystemOriginX, ( int )room.originY - ( int )room.comboSystemOriginY ] = 2;
						room.masterStairsGrid [ i, 0 ] = 32;
						room.superMasterStairsGrid [ i + ( int )room.originX - ( int )room.comboSystemOriginX, ( int )room.originY - ( int )room.comboSystemOriginY ] = 32;
						room.masterGrid [ i, room.sizeY - 1 ] = 2;
						room.superMasterGrid [ i + ( int )room.originX - ( int )room.comboSystemOriginX, ( int )room.originY + ( int )room.sizeY - 1 - ( int )room.comboSystemOriginY ] = 2;
						room.masterStairsGrid [ i, room.sizeY - 1 ] = 32;
						room.superMasterStairsGrid [ i + ( int )room.originX - ( int )room.comboSystemOriginX, ( int )room.originY + ( int )room.sizeY - 1 - ( int )room.comboSystemOriginY ] = 32;
					} for (j = 1; j < room.sizeY - 1; j++) {
						room.masterGrid [ 0, j ] = 2;
						room.superMasterGrid [ ( int )room.originX - ( int )room.comboSystemOriginX, j + ( int )room.originY - ( int )room.comboSystemOriginY ] = 2;
						room.masterStairsGrid [ 0, j ] = 32;
						room.superMasterStairsGrid [ ( int )room.originX - ( int )room.comboSystemOriginX, j + ( int )room.originY - ( int )room.comboSystemOriginY ] = 32;
						room.masterGrid [ room.sizeX - 1, j ] = 2;
						room.superMasterGrid [ ( int )room.originX + ( int )room.sizeX - 1 - ( int )room.comboSystemOriginX, j + ( int )room.originY - ( int )room.comboSystemOriginY ] = 2;
						room.masterStairsGrid [ room.sizeX - 1, j ] = 32;
						room.superMasterStairsGrid [ ( int )room.originX + ( int )room.sizeX - 1 - ( int )room.comboSystemOriginX, j + ( int )room.originY - ( int )room.comboSystemOriginY ] = 32;
					} 
				} else {
					for (i = 0; i < room.sizeX; i++)
						for (j = 0; j < room.sizeY; j++) {
							room.masterStairsGrid [ i, j ] = 5;
							room.superMasterStairsGrid [ i + ( int )room.originX - ( int )room.comboSystemOriginX, j + ( int )room.originY - ( int )room.comboSystemOriginY ] = 5;
						}
				}
			}
		}
	}
}
