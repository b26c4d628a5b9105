/*
 * Places enemy markers and shrine objects into a generated room according to the room's gameplay
 * variant. PopulateRoomByVariant first chooses up to two special spots from the room's layout
 * (bubble-room corners, the highest cells of the master grid, Study or Library auxiliary data,
 * spike positions, arcade cells or mini-maze cells). It then uses those spots for a mage or sentry
 * marker, a shrine and a stairs orientation. Next it scatters a fixed number of sentries on the
 * room's top layer and a weighted random mix of enemies on free floor and upper positions. Spots
 * drawn from the shared candidate lists are removed as they are used, so later draws skip them.
 */
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
	/// <summary>
	/// Reads the room's variant, architecture type, grids and auxArray, and writes only through
	/// AddNMEMarker, AddWorldObjectInstance, invalidBomberTargetGrid and the stairs grids.
	/// nMEAmount is used only to cap the random enemy count in spike rooms.
	/// </summary>
	public virtual void PopulateRoomByVariant (Floor floor, Room room, int nMEAmount)
	{
        // Altar rooms get no markers at all, not even random enemies.
        if (room.detailType.architectureType == ArchitectureType.AltarRoom)
            return;
        
        // The variant number selects the enemy groups below and indexes
        // genericNMEAmountByVariantBySizeBracket, so it must be within that array's bounds.
        int var = (int)room.gameplayVariant;
        bool foundElevatedSpot = false;
		bool cantSpawnRandomNMEsDueToGoodSpecialSpots = false;
        
        // && binds tighter than ||, so this is (1..5) or 6, 8, 10, 13 or 14. It only gates the
        // spike-room and arcade spot searches.
        cantSpawnRandomNMEsDueToGoodSpecialSpots = var > 0 &&
             var <= 5 || var == 13 || var == 14 || var == 6 ||
             var == 8 || var == 10;
		
		// Two special spots: slot 0 holds the mage or sentry and slot 1 the shrine. An x of -1
		// marks a slot as unset, and later code tests exactly that.
		Vector3[] goodSpecialSpots = new [] {
			new Vector3(-1,-1,-1),
			new Vector3(-1,-1,-1)
		};
		
		Vector2[] goodSpecialSpotGridLocs = new [] {
            new Vector2(-1,-1),
            new Vector2(-1,-1)
        };
        
        // Heights paired with the special spots. Index 0 is passed as the height argument of the
        // mage or sentry marker.
        var cornerHeights = new float[2];

        var worldPos = new Vector3[4];
        
        int x;
        int y;
        int index;
        var eligiblePositions = new Array();
        // Preset sentry group (mageTypeOffset). -1 leaves the choice to the floor tables further
        // down. Arcade and Library rooms may preset 0 or 1, and mini-mazes preset 3.
        var sentrySpot = -1;
        
        // Forced-placement settings, filled by the Library wall search or by Study aux data. They
        // shift the special spots toward a wall or corner before markers are placed.
        bool forceBeamMe = false;
        bool forceSentrySpotIfPossible = false;
        int forcedSentryType = -1;
        int forcedSentryOrientation = -1;
        
        bool foundGoodyCorner = false;
        
        // Stairs orientation 0..3, derived later from cornerSide. It stays -1 when no corner side
        // is found.
        int worldStairsOrientation = -1;
		
		if(room.detailType.architectureType == ArchitectureType.BubbleRoom) {
			// World positions of the four inner corners. Each is pushed 40 units further out along
			// both axes toward its corner, and the order matches cornerTypes indices 0..3.
			worldPos[0] = P(room.originX+room.sizeX - 2, room.originY+room.sizeY - 2, 1) + new Vector3(40, 0, 40);
			worldPos[1] = P(room.originX+room.sizeX - 2, room.originY+1, 1) + new Vector3(40, 0, -40);
			worldPos[2] = P(room.originX+1, room.originY+1, 1) + new Vector3(-40, 0, -40);
			worldPos[3] = P(room.originX+1, room.originY+room.sizeY - 2, 1) + new Vector3(-40, 0, 40);
			// Grid positions on the room edge next to the same four corners, used for the shrine
			// slot.
			var gridPos = new Vector3[]{
                P(room.originX+room.sizeX - 2, room.originY+room.sizeY - 1, 1),
                P(room.originX+room.sizeX - 1, room.originY+1, 1),
                P(room.originX, room.originY+1, 1),
                P(room.originX, room.originY+room.sizeY - 2, 1)};
			
			// Scans from index 3 down, so slot 0 takes the highest-numbered corner whose type is
			// 2.
			for(index = 3; index >= 0; index--) {
				if(room.bubbleRoomData.cornerTypes[index] == 2) {
					goodSpecialSpots[0] = worldPos[index];
                    cornerHeights[0] = 1;
					foundGoodyCorner = true;
					foundElevatedSpot = true;
					
					break;
				}
			}
			
			// Scans from index 0 up, so slot 1 takes the lowest-numbered type-2 corner. With a
			// single such corner, both slots refer to that corner, one by its offset world
			// position and one by its edge cell.
			for(index = 0; index < 4; index++) {
				if(room.bubbleRoomData.cornerTypes[index] == 2) {
					goodSpecialSpots[1] = gridPos[index];
                    cornerHeights[1] = 1;
					foundGoodyCorner = true;
					foundElevatedSpot = true;
					break;
				}
			}
		}
		
		// Any room with a master grid takes this branch ahead of the Study, spike and other
		// branches. The only exception is a bubble room that already found a type-2 corner.
		if(room.masterGrid != null
			&& (!foundGoodyCorner || room.detailType.architectureType != ArchitectureType.BubbleRoom)) {
			// The first pass finds the tallest column. maxHeight starts at 0, so a grid with no
			// positive value selects every ground cell.
			int maxHeight = 0;
			for(x = 0; x < room.masterGrid.GetLength(0); x++) {
				for(y = 0; y < room.masterGrid.GetLength(1); y++) {
					if(room.masterGrid[x,y] > maxHeight) {
						maxHeight = room.masterGrid[x,y];
					}
				}
			}
			// The second pass collects every cell at that height whose objectGrid value is not 2,
			// in floor coordinates (origin added).
			for(x = 0; x < room.masterGrid.GetLength(0); x++) {
				for(y = 0; y < room.masterGrid.GetLength(1); y++) {
					if(room.masterGrid[x,y] == maxHeight && room.objectGrid[x,y] != 2) {
						eligiblePositions.Push(new Vector2(room.originX + x, room.originY + y));
					}
				}
			}
			index = Random.Range(0, eligiblePositions.length);
			var highestSpot = (Vector2)eligiblePositions[index];
			// The spot is lifted by half the grid height in boxes. For example, maxHeight 4 with
			// boxSize 10 raises it by 20 and stores 2 as the corner height.
			goodSpecialSpots[0] = P((int)highestSpot.x, (int)highestSpot.y, 0)
				+ Vector3.up * (maxHeight / 2f) * globalGameControls.boxSize;
			goodSpecialSpotGridLocs[0] = new Vector2(highestSpot.x, highestSpot.y);
			cornerHeights[0] = maxHeight / 2f;
			
			// The chosen cell is removed before the second draw, so slot 1 differs from slot 0
			// whenever more than one cell qualifies. Otherwise slot 1 copies slot 0.
			if(eligiblePositions.length > 1) {
				eligiblePositions.RemoveAt(index);
				index = Random.Range(0, eligiblePositions.length);
				highestSpot = (Vector2)eligiblePositions[index];
				goodSpecialSpots[1] = P((int)highestSpot.x, (int)highestSpot.y, 0)
					+ Vector3.up * (maxHeight / 2f) * globalGameControls.boxSize;
				goodSpecialSpotGridLocs[1] = new Vector2(highestSpot.x, highestSpot.y);
				cornerHeights[1] = maxHeight / 2f;
			}
			else {
				goodSpecialSpots[1] = goodSpecialSpots[0];
				goodSpecialSpotGridLocs[1] = goodSpecialSpotGridLocs[0];
				cornerHeights[1] = cornerHeights[0];
			}
		}
		else if(room.detailType.architectureType == ArchitectureType.Study) {
			// In Study rooms, aux element 11 equal to 1 puts both slots on the raised cell at aux
			// (0,1). Later code then nudges them apart through the forced-placement offsets.
			if(
                System.Convert.ToInt32(((Array)room.auxArray[0])[11]) == 1
                ) {
				goodSpecialSpots[0] = P(System.Convert.ToInt32(((Array)room.auxArray[0])[0]),
					System.Convert.ToInt32(((Array)room.auxArray[0])[1]), 1);
				
				goodSpecialSpots[1] = goodSpecialSpots[0];
			}
			else {
				// Otherwise slot 0 is the ground cell at aux (24,25). The shrine slot is set from
				// aux (21,22) at height 1 only when aux element 3 is 0 or 3, and stays unset
				// otherwise.
				goodSpecialSpots[0] = P(System.Convert.ToInt32(((Array)room.auxArray[0])[24]),
					System.Convert.ToInt32(((Array)room.auxArray[0])[25]),0);
                
                if(System.Convert.ToInt32(((Array)room.auxArray[0])[3]) == 3 
                    || System.Convert.ToInt32(((Array)room.auxArray[0])[3]) == 0) {
                    goodSpecialSpots[1] =
                        P(System.Convert.ToInt32(((Array)room.auxArray[0])[21]), System.Convert.ToInt32(((Array)room.auxArray[0])[22]), 1);

                    cornerHeights[1] = 1;
                }
			}
		}
		else if(room.detailType.architectureType == ArchitectureType.SpikesRoom && room.sizeX + room.sizeY > 6) {
			if(auxPosis != null) {
				if(cantSpawnRandomNMEsDueToGoodSpecialSpots) {
					goodSpecialSpots[0] = auxPosis[1];
					cornerHeights[0] = auxPosis[1].y;
					
					goodSpecialSpots[1] = auxPosis[0];
					cornerHeights[1] = auxPosis[0].y;
				}
			}
		}
		else {
			// Arcade rooms with an extraGrid look for a shrine cell. Arcade rooms without one
			// preset sentry group 0 or 1 instead.
			if(room.detailType.architectureType == ArchitectureType.Arcade) {
				if(room.extraGrid != null) {
					if(cantSpawnRandomNMEsDueToGoodSpecialSpots) {
						for(x = 0; x < room.sizeX; x++) {
							for(y = 0; y < room.sizeY; y++) {
								// A cell qualifies when extraGrid.x is 1 or 2 (its level) and
								// extraGrid.y is 0. Positions are room-local here.
								if(room.extraGrid[x,y].x == 1
	                                || room.extraGrid[x,y].x == 2) {
									if(room.extraGrid[x,y].y == 0) {
										eligiblePositions.Push(new Vector2(x,y));
									}
								}
							}
						}
						if(eligiblePositions.length > 0) {
							index = Random.Range(0, eligiblePositions.length);
							var arcadeSpot = (Vector2)eligiblePositions[index];
							// Heights sit 0.232 above the cell level: a level-2 cell gives 2.232.
							// The world y gets the same fraction of a box on top of P's level.
							cornerHeights[1] = room.extraGrid[(int)arcadeSpot.x,(int)arcadeSpot.y].x + (0.232f);
							goodSpecialSpots[1] = P((int)(room.originX + arcadeSpot.x), 
	                            (int)(room.originY + arcadeSpot.y), 
	                            (int) room.extraGrid[(int)arcadeSpot.x,(int)arcadeSpot.y].x);
							
							goodSpecialSpots[1].y += 0.232f * globalGameControls.boxSize;
							
							goodSpecialSpotGridLocs[1] = new Vector2(
	                            room.originX + arcadeSpot.x, 
	                            room.originY + arcadeSpot.y);
						}
					}
				}
				else {
					// The integer Random.Range excludes its upper bound, so this yields 0 or 1.
					sentrySpot = Random.Range((int)0, (int)2);
				}
			}
	        
	        // In mini-mazes, slot 0 is a random position among those SortOutMiniMazePrimeRE keeps,
	        // and group 3 is always preset. Group 3 later skips the shrine for this architecture.
	        if(room.detailType.architectureType == ArchitectureType.MiniMaze) {
	            eligiblePositions = EligiblePositions(floor, room.originX, room.originY, room.objectGrid, room);
	            Array sortedPositions = SortOutMiniMazePrimeRE(room,eligiblePositions, floor);
	            
	            if(sortedPositions.length > 0) {
	                index = Random.Range(0, sortedPositions.length);
	                // The sorted entries may be boxed Vector2, Vector3 or Vector4, so they are
	                // widened before reading x and y.
	                var sortedSpot = PositionAsVector4(sortedPositions[index]);
	                goodSpecialSpots[0] = P((int)sortedSpot.x, (int)sortedSpot.y, (int)0);
	                
	                goodSpecialSpotGridLocs[0] = new Vector2(sortedSpot.x, sortedSpot.y);
	                
	                cornerHeights[0] = 0;
	            }
	            
	            sentrySpot = 3;
	        }

	        // Library rooms with aux element 0 equal to 0 search for spots only when aux element 1
	        // or 2 is positive. Otherwise they just preset sentry group 0 or 1.
	        if (room.detailType.architectureType == ArchitectureType.Library
	            && System.Convert.ToInt32(((Array)room.auxArray[0])[0]) == 0)
	        {
	            if (System.Convert.ToInt32(((Array)room.auxArray[0])[1]) > 0
	                || System.Convert.ToInt32(((Array)room.auxArray[0])[2]) > 0)
	            {
	                eligiblePositions.Clear();
	                eligiblePositions = new Array();
	                // Collects open maze cells (false entries). x skips the first and last column,
	                // and y skips only the first row.
	                for (var tempX = 1; tempX < room.miniMaze.GetLength(0) - 1; tempX++)
	                {
	                    for (var tempY = 1; tempY < room.miniMaze.GetLength(1); tempY++)
	                    {
	                        if (!room.miniMaze[tempX, tempY])
	                        {
	                            eligiblePositions.Push(new Vector2(tempX, tempY));
	                        }
	                    }
	                }
	                if (eligiblePositions.length > 0)
	                {
	                    index = Random.Range(0, eligiblePositions.length);
	                    var mazeSpot = (Vector2)eligiblePositions[index];
	                    goodSpecialSpots[1] = P((int)(mazeSpot.x + room.originX), (int)(mazeSpot.y + room.originY), (int)1);
	                    // The shrine spot is moved 100 units back along z from the cell's P
	                    // position.
	                    goodSpecialSpots[1].z -= 100;

	                    cornerHeights[1] = 1;
	                }
	                else
	                {
	                    sentrySpot = Random.Range(0, 2);
	                }
	                eligiblePositions.Clear();
	                eligiblePositions = new Array();
	                // Wall candidates are Vector4(localX, localY, rotation, sentry type). The two
	                // checks beside the origin row's outer neighbours add corner entries with
	                // types 3 and 0. Each check reads noUpperWallGrid one cell outside the room,
	                // so the room must not touch the grid's edge.
	                if (noUpperWallGrid[room.originX - 1, room.originY] == 2
	                    || noUpperWallGrid[room.originX - 1, room.originY] == 6)
	                {
	                    eligiblePositions.Push(new Vector4(0, 0, 180, 3));
	                }
	                if (noUpperWallGrid[room.originX + room.sizeX, room.originY] == 4
	                    || noUpperWallGrid[room.originX + room.sizeX, room.originY] == 6)
	                {
	                    eligiblePositions.Push(new Vector4(room.sizeX - 1, 0, 90, 0));
	                }

	                // Walls above the first row and below the last row give entries with rotation
	                // 180 or 0. Their type is -1, which later means "offset by orientation"
	                // instead of by a corner table.
	                for (var tempX = 0; tempX < room.sizeX; tempX++)
	                {
	                    var tempY = 0;
	                    if (noUpperWallGrid[tempX + room.originX, room.originY - 1] == 1
	                        || noUpperWallGrid[tempX + room.originX, room.originY - 1] == 5)
	                    {
	                        eligiblePositions.Push(new Vector4(tempX, tempY, 180, -1));
	                    }
	                    tempY = room.sizeY - 1;
	                    if (noUpperWallGrid[tempX + room.originX, room.originY + tempY + 1] == 3
	                        || noUpperWallGrid[tempX + room.originX, room.originY + tempY + 1] == 5)
	                    {
	                        eligiblePositions.Push(new Vector4(tempX, tempY, 0, -1));
	                    }
	                }
	                // Side walls are checked only for rows 1..sizeY-2, with rotation 270 on the
	                // left and 90 on the right.
	                for (var tempY = 1; tempY < room.sizeY - 1; tempY++)
	                {
	                    var tempX = 0;
	                    if (noUpperWallGrid[tempX + room.originX - 1, room.originY + tempY] == 2
	                        || noUpperWallGrid[tempX + room.originX - 1, room.originY + tempY] == 6)
	                    {
	                        eligiblePositions.Push(new Vector4(tempX, tempY, 270, -1));
	                    }
	                    tempX = room.sizeX - 1;
	                    if (noUpperWallGrid[tempX + room.originX + 1, room.originY + tempY] == 4
	                        || noUpperWallGrid[tempX + room.originX + 1, room.originY + tempY] == 6)
	                    {
	                        eligiblePositions.Push(new Vector4(tempX, tempY, 90, -1));
	                    }
	                }
	                // A random wall entry becomes slot 0 at height 1. forceBeamMe then makes the
	                // placement step shift it by the corner table (type 0 or 3) or by the
	                // rotation's increments (type -1).
	                if (eligiblePositions.length > 0)
	                {
	                    index = Random.Range(0, eligiblePositions.length);
	                    var wallSpot = (Vector4)eligiblePositions[index];
	                    goodSpecialSpots[0] = P((int)(wallSpot.x + room.originX), (int)(wallSpot.y + room.originY), (int)1);
	                    cornerHeights[0] = 1;
	                    goodSpecialSpotGridLocs[0] = new Vector2(wallSpot.x + room.originX, wallSpot.y + room.originY);

	                    forceBeamMe = true;

	                    forcedSentryType = (int)wallSpot.w;
	                    forcedSentryOrientation = (int)wallSpot.z;
	                }
	            }
	            else
	            {
	                sentrySpot = Random.Range(0, 2);
	            }
	        }
		}
		
		// Ground candidates as Vector4 in world space, with w used as the marker height. Random
		// enemies and improvised mage spots consume this list.
		var sentrySpots = MoreEligibleWorldPositions(floor, room, new Vector2(-1, -1));
        
		var upperSentrySpots = EligibleUpperPositions(floor, room, true);
		
		Vector3 worldLoc = default(Vector3);
		var cornerSide = default(Vector2);
		var placementType = -1;
		
		// Variants 1, 2 and 6 want a sentry marker. Variants 3..5, 10, 13 and 14 want a mage. The
		// two sets do not overlap.
		bool wantsSentry = var == 2 || var == 1 || var == 6;
		bool wantsMage = var >= 3 && var <= 5 || var == 10 || var == 13 || var == 14;
        
		// A mage prefers an upper position. It is removed from the list so the random enemies
		// placed later cannot land on it.
		if(wantsMage && upperSentrySpots.length > 0) {
			index = Random.Range(0, upperSentrySpots.length);
			goodSpecialSpots[0] = (Vector3)upperSentrySpots[index];
			upperSentrySpots.RemoveAt(index);
		}
		
		int mageType = 0;
		var mageTypeOffset = -1;
		
		// Variants 5..8 and 12, plus 10 in challenge rooms, get a group of top-layer sentries
		// (mageTypeOffset).
		bool playerFarAway =
			var >= 5 && var <= 8
			||
			var == 12
			||
			var == 10 && room.challengeRoomLevel > 0;
		
		var skullTypeMinFloors = (int[])globalGameControls.skullTypeMinFloors;
		
		var mageTypeMinFloors = (int[])globalGameControls.mageTypeMinFloors;
		
		Array availableMageAndSentryTypes = new Array();
		
		if(playerFarAway) {
			if(sentrySpot == -1) {
				// Each group index whose minimum floor is reached is allowed. Groups 2 and above
				// need the shrine slot, so the scan stops at the first of them when slot 1 is
				// unset.
				for(index = 0; index < skullTypeMinFloors.Length; index++) {
					if(floor.number >= skullTypeMinFloors[index]) {
						if(index >= 2 && goodSpecialSpots[1].x == -1) {
							break;
						}
						
						availableMageAndSentryTypes.Push(index);
					}
				}
				if(availableMageAndSentryTypes.length > 0) {
					mageTypeOffset = (int)availableMageAndSentryTypes[Random.Range(0, availableMageAndSentryTypes.length)];
				}
			}
			else {
				// A preset group from the architecture branches wins over the random pick.
				mageTypeOffset = sentrySpot;
			}
		}
		
		// Study aux data overrides the forced-placement settings: element 11 turns both shifts on,
		// element 3 is the sentry type and element 2 the orientation.
		if(room.detailType.architectureType == ArchitectureType.Study) {
            forceBeamMe = System.Convert.ToInt32(((Array)room.auxArray[0])[11]) == 1;
			
			forceSentrySpotIfPossible = forceBeamMe;

            forcedSentryType = System.Convert.ToInt32(((Array)room.auxArray[0])[3]);

            forcedSentryOrientation = System.Convert.ToInt32(((Array)room.auxArray[0])[2]);
		}
		
		// Forced shifts and the Study reset run only when slot 0 will actually be used, for a mage
		// or sentry or for groups 2 and 3.
		if(wantsMage || wantsSentry || mageTypeOffset == 2 || mageTypeOffset == 3) {
			if(forceBeamMe || forceSentrySpotIfPossible) {
				// Per-type offsets for slot 0, indexed by forcedSentryType 0..3. A type of 4 or
				// more would fall outside this table.
				var cornerMults = new Vector2[]{
					new Vector2(19.9f, -16.1f),
					new Vector2(18, 16.4f),
					new Vector2(-18, 16.4f),
					new Vector2(-18, 16.4f)
				};
				
				// For type -1, OrientationIncs turns the orientation into two axis increments that
				// are scaled by this distance.
				float adjuster = 19.39999f;
				int[] orientationInc = null;
				
				if(forcedSentryType >= 0) {
					goodSpecialSpots[0].x += cornerMults[forcedSentryType].x;
					goodSpecialSpots[0].z += cornerMults[forcedSentryType].y;
				}
				else {
					orientationInc = OrientationIncs(forcedSentryOrientation);
					goodSpecialSpots[0].x += (float)orientationInc[0] * adjuster;
					goodSpecialSpots[0].z += (float)orientationInc[1] * adjuster;
				}
                
                cornerHeights[0] = 1;
				
				// Only Study rooms set this flag, so only they shift the shrine slot too. In the
				// orientation case the increments are rotated: for increments (1,0), x gets 33.6
				// and z gets -13.3.
				if(forceSentrySpotIfPossible) {
					cornerMults = new Vector2[]{
						new Vector2(35, 35),
						new Vector2(-35, -35),
						new Vector2(-35, -35),
						new Vector2(-35, 35),
						new Vector2(-13.3f, 33.6f)
					};
					
					if(forcedSentryType >= 0) {
						goodSpecialSpots[1].x += cornerMults[forcedSentryType].x;
						goodSpecialSpots[1].z += cornerMults[forcedSentryType].y;
					}
					else {
						orientationInc = OrientationIncs(forcedSentryOrientation);
						goodSpecialSpots[1].x += (float)orientationInc[0] * cornerMults[4].y + (float)orientationInc[1] * cornerMults[4].x;
						goodSpecialSpots[1].z += (float)orientationInc[1] * cornerMults[4].y + (float)orientationInc[0] * cornerMults[4].x;
					}
                    cornerHeights[1] = 1;
				}
			}
			else if(room.detailType.architectureType == ArchitectureType.Study
				&& System.Convert.ToInt32(((Array)room.auxArray[0])[11]) == 0
				) {
				// A Study room without the raised spot puts its mage or sentry back on the aux
				// (24,25) ground cell, replacing any upper spot chosen above.
				goodSpecialSpots[0] = P(System.Convert.ToInt32(((Array)room.auxArray[0])[24]),
					System.Convert.ToInt32(((Array)room.auxArray[0])[25]),0);
			}
		}
		
		// With no special spot, a mage or sentry improvises on a random ground candidate and
		// treats it as elevated, so the quarter-box corner shift is skipped.
		if(goodSpecialSpots[0].x == -1) {
			if(wantsMage || wantsSentry) {
                if(sentrySpots.length > 0) {
					index = Random.Range(0, sentrySpots.length);
					var improvisedSpot = (Vector4)sentrySpots[index];
                    goodSpecialSpots[0] = new Vector3(improvisedSpot.x, improvisedSpot.y, improvisedSpot.z);
                    sentrySpots.RemoveAt(index);
					foundElevatedSpot = true;
				}
				else {
					// If no ground candidate is left, the method ends here without placing
					// sentries or random enemies.
					print("Tried to improvise a mage spot but had no eligible Positions lol");
					return;
				}
			} 
		}
		
		// The grid cell used later to write a stairs entry for chasm rooms. It stays (-1,-1)
		// unless a mage or sentry sits on a grid-located spot.
		var stairsGridLoc = new Vector2(-1,-1);
		WorldObject aux;

		if(goodSpecialSpots[0].x != -1) {
			if(wantsMage) {
                
				var possibleMageTypes = new Array();

                // Mage types tried. Study rooms without the raised spot leave out type 5.
                var sentryTypes = new int[] {0, 1, 2, 3, 5};
				if(room.detailType.architectureType == ArchitectureType.Study &&
                    System.Convert.ToInt32(((Array)room.auxArray[0])[11]) == 0
                   ) {
					sentryTypes = new [] {0, 1, 2, 3};
				}
				
				// A type qualifies when its minimum floor is reached and its
				// mageTypeWorksWithVariants list contains this variant. The break keeps each type
				// in the list at most once.
				for(index = 0; index < sentryTypes.Length; index++) {
					if(floor.number >= mageTypeMinFloors[sentryTypes[index]]) {
						
						for(y = 0; y < mageTypeWorksWithVariants[sentryTypes[index]].v.Length; y++) {
							if(var == (int)mageTypeWorksWithVariants[sentryTypes[index]].v[y]) {
								
								possibleMageTypes.Push(sentryTypes[index]);
								break;
							}
						}
					}
				}
				// Sentinel values below -1000 mean "no corner side". Any value above that produces
				// a stairs orientation later.
				cornerSide = new Vector2(-1100,-1000);
				if(possibleMageTypes.length > 0) {
					mageType = (int)possibleMageTypes[Random.Range(0, possibleMageTypes.length)];
					worldLoc = goodSpecialSpots[0];
					// Study and spike rooms keep the spot exactly. Other rooms record the grid
					// cell for stairs and, in master rooms, bar it as a bomber target.
					if(room.detailType.architectureType != ArchitectureType.Study) {
						if(room.detailType.architectureType != ArchitectureType.SpikesRoom) {
							if(room.detailType.architectureType == ArchitectureType.MasterRoom) {
								invalidBomberTargetGrid[(int)goodSpecialSpotGridLocs[0].x,(int)goodSpecialSpotGridLocs[0].y] = true;
							}
							
							stairsGridLoc = new Vector2(goodSpecialSpotGridLocs[0].x,goodSpecialSpotGridLocs[0].y);
							
							// On a ground spot, the mage is nudged a quarter box toward the room's
							// centre. With sizeX 5, floor(5/2) = 2, so local x 0..2 shift by +x
							// and 3..4 by -x. The same rule applies on z.
							if(!foundElevatedSpot) {
								if(goodSpecialSpotGridLocs[0].x - room.originX <= Mathf.FloorToInt((float)room.sizeX / 2)) {
									worldLoc.x += globalGameControls.boxSize * (0.25f);
									cornerSide.x = 1;
								}
								else {
									worldLoc.x -= globalGameControls.boxSize * (0.25f);
									cornerSide.x = -1;
								}
								
								if(goodSpecialSpotGridLocs[0].y - room.originY <= Mathf.FloorToInt((float)room.sizeY / 2)) {
									worldLoc.z += globalGameControls.boxSize * (0.25f);
									cornerSide.y = 1;
								}
								else {
									worldLoc.z -= globalGameControls.boxSize * (0.25f);
									cornerSide.y = -1;
								}
							}
						}
						
						// Outside Study rooms, placement 15 is chosen about a third of the time
						// and 14 otherwise.
						if(Random.value >= 0.66f) {
							placementType = 15;
						}
						else {
							placementType = 14;
						}
						
					}
					else if(System.Convert.ToInt32(((Array)room.auxArray[0])[11]) == 1) {
						// Study rooms decide by the raised-spot flag: 14 with it, 15 without.
						placementType = 14;
					}
					else {
						placementType = 15;
					}
					AddNMEMarker(room, worldLoc, new Vector3(0, Random.Range(0,360), 0), true, null, placementType, cornerHeights[0]);
					// The mage type is written to the last entry of worldNMEMarkers, so no marker
					// may be added between this call and AddNMEMarker.
					Boo.Lang.Runtime.RuntimeServices.SetProperty(room.worldNMEMarkers[room.worldNMEMarkers.length - 1], "mageType", mageType);
				}
				else {
					print("room with variant " + room.gameplayVariant + " had no allowedMageTypes");
				}
			}
			else if(wantsSentry) {
				// The sentry uses the same spot and corner rules as the mage, but always with
				// placement 13 and no type property.
				worldLoc = goodSpecialSpots[0];
				if(room.detailType.architectureType != ArchitectureType.Study
					&& room.detailType.architectureType != ArchitectureType.SpikesRoom
					) {
					if(room.detailType.architectureType == ArchitectureType.MasterRoom) {
						invalidBomberTargetGrid[(int)goodSpecialSpotGridLocs[0].x,(int)goodSpecialSpotGridLocs[0].y] = true;
					}
					
					stairsGridLoc = new Vector2(goodSpecialSpotGridLocs[0].x,goodSpecialSpotGridLocs[0].y);
					
					if(!foundElevatedSpot) {						
						if(goodSpecialSpotGridLocs[0].x - room.originX <= Mathf.FloorToInt((float)room.sizeX / 2)) {
							worldLoc.x += globalGameControls.boxSize * (0.25f);
							cornerSide.x = 1;
						}
						else {
							worldLoc.x -= globalGameControls.boxSize * (0.25f);
							cornerSide.x = -1;
						}
						
						if(goodSpecialSpotGridLocs[0].y - room.originY <= Mathf.FloorToInt((float)room.sizeY / 2)) {
							worldLoc.z += globalGameControls.boxSize * (0.25f);
							cornerSide.y = 1;
						}
						else {
							worldLoc.z -= globalGameControls.boxSize * (0.25f);
							cornerSide.y = -1;
						}
					}
				}
				
				placementType = 13;
				AddNMEMarker(room, worldLoc, new Vector3(0, Random.Range(0,360), 0), true, null, placementType, cornerHeights[0]);
			}
			
			// Groups 2 and 3 place a shrine on the last special slot, shrine 8 for group 2 and
			// shrine 9 for group 3. Group 3 in a mini-maze gets no shrine.
			if(mageTypeOffset == 2
				|| mageTypeOffset == 3
				) {
				if(room.detailType.architectureType == ArchitectureType.MasterRoom) {
					invalidBomberTargetGrid[
                        (int)goodSpecialSpotGridLocs[goodSpecialSpotGridLocs.Length - 1].x,
                        (int)goodSpecialSpotGridLocs[goodSpecialSpotGridLocs.Length - 1].y] = true;
				}
				if(mageTypeOffset == 2) {
					worldLoc = goodSpecialSpots[goodSpecialSpots.Length - 1];
                    aux = floor.type.shrines[8];
					AddWorldObjectInstance(room, worldLoc, Quaternion.identity, aux, 8, true,
                                           goodSpecialSpotGridLocs[goodSpecialSpots.Length - 1], null
                        );
				}
				else if(mageTypeOffset == 3 &&
                    room.detailType.architectureType != ArchitectureType.MiniMaze) {
					worldLoc = goodSpecialSpots[goodSpecialSpots.Length - 1];
					
					aux = floor.type.shrines[9];
                    
                    AddWorldObjectInstance(room, worldLoc, Quaternion.identity, aux, 9, true,
                                           goodSpecialSpotGridLocs[goodSpecialSpots.Length - 1], null
                    );
                }
			}
			
			// The corner side maps to an orientation: (+,+) is 0, (+,-) is 1, (-,-) is 2 and (-,+)
			// is 3.
			if(cornerSide.x > -1000) {
				if(cornerSide.x > 0) {
					if(cornerSide.y > 0) {
						worldStairsOrientation = 0;
					}
					else {
						worldStairsOrientation = 1;
					}
				}
				else {
					if(cornerSide.y > 0) {
						worldStairsOrientation = 3;
					}
					else {
						worldStairsOrientation = 2;
					}
				}
			}
		}
		else {
			print("Don't have elevatedSpot for mage or sentry");
		}

        // Sentries go on random distinct cells of the top layer (room.height - 1) with placement 9
        // + group, so groups 0..3 give 9..12.
        if (mageTypeOffset >= 0)
        {
            var sentrySpotY = room.height - 1;

            var sentryPositions = new Array();

            for (x = 0; x < room.sizeX; x++)
            {
                for (y = 0; y < room.sizeY; y++)
                {
                    sentryPositions.Push(new Vector3(x, y, sentrySpotY));
                }
            }
			placementType = 9 + mageTypeOffset;
            var numSentries = 0;

			int[] sentryNums = new [] {
				3,
				2,
				2,
				1
			};
			int[] sentryPlusOne = new [] {
				4,
				3,
				3,
				2
			};

            int[] sentryPlusPlayerRoom = new [] {
                1,
                0,
                0,
                0
            };

            // Rooms with sizeX + sizeY equal to 10 use the larger counts, and challenge rooms add
            // one sentry only for group 0. For example, group 0 in a 5x5 challenge room gives 4 +
            // 1 = 5 sentries.
            if (room.sizeX + room.sizeY == 10) numSentries = sentryPlusOne[mageTypeOffset];
            else numSentries = sentryNums[mageTypeOffset];

            if (room.challengeRoomLevel != 0) numSentries += sentryPlusPlayerRoom[mageTypeOffset];

			// Each drawn cell is removed, so this loop needs at most sizeX * sizeY sentries.
			for(int s = 0; s < numSentries; s++) {
				index = Random.Range(0, sentryPositions.length);
				var sentryPosition = (Vector3)sentryPositions[index];
				sentryPositions.RemoveAt(index);
				worldLoc = P((int)(room.originX + sentryPosition.x), (int)(room.originY + sentryPosition.y),
				             (int)sentryPosition.z);
				
				AddNMEMarker(room, worldLoc, Vector3.zero, true, null, placementType, sentryPosition.z);
			}
		}
		
		int nMECount;
		// The base enemy count depends on size bracket: x for size sum 6, y for 8 and z for
		// everything else.
		if (room.sizeX + room.sizeY == 6) nMECount = (int)genericNMEAmountByVariantBySizeBracket[var].x;
		else if (room.sizeX + room.sizeY == 8) nMECount = (int)genericNMEAmountByVariantBySizeBracket[var].y;
		else nMECount = (int)genericNMEAmountByVariantBySizeBracket[var].z;
		
		// Spike rooms never exceed the caller's nMEAmount.
		if (room.detailType.architectureType == ArchitectureType.SpikesRoom) nMECount = Mathf.Min(nMEAmount, nMECount);

        // Variant 12 in arcade or chasm rooms adds one extra enemy on a ground spot. It uses type
        // 18 on floor type 2 and type 6 elsewhere.
        if (var == 12 
            && sentrySpots.length > 0) {
			if(room.detailType.architectureType == ArchitectureType.Arcade || room.detailType.architectureType == ArchitectureType.Chasms) {
				index = Random.Range(0, sentrySpots.length);
				var worldSentrySpot = (Vector4)sentrySpots[index];
				worldLoc = new Vector3(worldSentrySpot.x, worldSentrySpot.y, worldSentrySpot.z);
				
				sentrySpots.RemoveAt(index);
				
				if(floor.typeIndex == 2) {
					AddNMEMarker(room, worldLoc, Vector3.zero, true, null, 18, worldSentrySpot.w);
				}
				else {
					AddNMEMarker(room, worldLoc, Vector3.zero, true, null, 6, worldSentrySpot.w);
				}
			}
		}
		
		// Integer truncation applies here: 5 becomes 2. The count is halved whenever upper spots
		// remain.
		if(upperSentrySpots.length > 0) {
			nMECount = (int)(nMECount * (0.5f));
		}
		// The mage or sentry counts toward the total, so a count of 0 can become -1. The loops
		// below then place nothing.
		if(wantsMage || wantsSentry) nMECount--;
		if(var == 10) {
			nMECount = 0;
			print("Variant TurrentsAndMage so no random NMEs");
		}
		else {
			Vector2[] nMETypePool = null;
            var saleable = new Array();
			// Shooter enemy types are allowed for variants 2, 4, 14 and 15, and non-shooters for
			// 1, 3, 7, 9 and 14. Variant 14 therefore draws from both.
			bool goodForBomb = var == 2 || var == 4
				|| var == 14 || var == 15;
			bool goodForEverythingElse = var == 1 || var == 3
				|| var == 7 || var == 9 || var == 14;
			
			float totalWeight = 0;
			
			// allowedNMETypes entries hold the enemy type index in x and its weight in y.
			for(index = 0; index < room.detailType.allowedNMETypes.Length; index++) {
				if(enemyArrays.enemyTypesPremade[(int)room.detailType.allowedNMETypes[index].x].shooter) {
					if(goodForBomb) {
						saleable.Push(room.detailType.allowedNMETypes[index]);
						totalWeight += room.detailType.allowedNMETypes[index].y;
					}
				}
				else if(goodForEverythingElse) {
					saleable.Push(room.detailType.allowedNMETypes[index]);
					totalWeight += room.detailType.allowedNMETypes[index].y;
				}
			}
			// Weights are normalised to sum to 1. For example, weights 2 and 6 become 0.25 and
			// 0.75 before the pool is sorted by Vector2YCompare.
			nMETypePool = new Vector2[saleable.length];
			for(index = 0; index < saleable.length; index++) {
				nMETypePool[index] = (Vector2)saleable[index];
				nMETypePool[index].y /= totalWeight;
			}
			System.Array.Sort(nMETypePool, Vector2YCompare);
			// Variant 11 also enters the placement loops, although neither flag adds anything to
			// its pool.
			if(goodForBomb || goodForEverythingElse || var == 11) {
				// Ground placements stop at nMECount or when the candidates run out, with a random
				// facing for each.
				for(int n = 0; n < nMECount && sentrySpots.length > 0; n++) {
					placementType = GetRandomNMETypeForRoom(room, nMETypePool);
					
					index = Random.Range(0, sentrySpots.length);
					var worldSentrySpot = (Vector4)sentrySpots[index];

                    worldLoc = new Vector3(worldSentrySpot.x, worldSentrySpot.y, worldSentrySpot.z);
					
					sentrySpots.RemoveAt(index);
					
					var newItemRot = Random.Range(0,360);
					
					AddNMEMarker(room, worldLoc, new Vector3(0, newItemRot, 0), true, null, placementType, worldSentrySpot.w);
				}
				
				// Upper placements count separately from the ground loop, so up to nMECount more
				// enemies can appear here. Their positions are treated as room-local cells at
				// level 1.
				for(int n = 0; n < nMECount && upperSentrySpots.length > 0; n++) {
					placementType = GetRandomNMETypeForRoom(room, nMETypePool);
					index = Random.Range(0, upperSentrySpots.length);
					var upperSpot = (Vector3)upperSentrySpots[index];
					upperSentrySpots.RemoveAt(index);
					worldLoc = P((int)(room.originX + upperSpot.x), (int)(room.originY + upperSpot.y),
					             1);
					
					var newItemRot = Random.Range(0,360);
					
					AddNMEMarker(room, worldLoc, new Vector3(0, newItemRot, 0), true, null, placementType, 1);
				}
			}
			else {
				print("Tried to add NMEs to room of variant " + room.gameplayVariant + ", but didn't have any valid types");
			}
			
			// Chasm rooms with a mage or sentry on a known cell mark it with stairs code 19 +
			// orientation (19..22). The local grid is always written, and rooms with combo
			// partners also write the combo-system grid.
			if(room.detailType.architectureType == ArchitectureType.Chasms
                && worldStairsOrientation >= 0
                && stairsGridLoc.x >= 0) {
				if(room.comboPartners.length > 0) {
					room.superMasterStairsGrid[(int)(stairsGridLoc.x - room.comboSystemOriginX),
						(int)(stairsGridLoc.y - room.comboSystemOriginY)] = 19 + worldStairsOrientation;
					room.masterStairsGrid[(int)(stairsGridLoc.x - room.originX),
						(int)(stairsGridLoc.y - room.originY)] = 19 + worldStairsOrientation;
				}
				else {
					room.masterStairsGrid[(int)(stairsGridLoc.x - room.originX),
						(int)(stairsGridLoc.y - room.originY)] = 19 + worldStairsOrientation;
				}
			}
		}
	}
	
	/// <summary>
	/// Unboxes a position stored as Vector2, Vector3 or Vector4 and widens it to Vector4, filling
	/// missing components with 0. Any other boxed type throws on the final unboxing cast.
	/// </summary>
	private static Vector4 PositionAsVector4 (object position)
	{
		if (position is Vector2) return (Vector2)position;
		if (position is Vector3) return (Vector3)position;
		return (Vector4)position;
	}
}
