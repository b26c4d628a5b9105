/*
 * Builds one dungeon floor as a set of grids plus room and corridor lists, repeating the whole
 * build in a loop until a pass succeeds or the pass counter reaches maxGenRtr. Each pass seeds
 * UnityEngine.Random, picks the floor type and resets the shared grid and list fields that the
 * other WorldFunctions helpers read and write. It then places the fixed special rooms, then
 * ordinary rooms, then corridors, then connects and checks the layout before filling rooms and
 * corridors with objects, enemies and decorations. Failed checks either jump straight to a fresh
 * pass or set retr or rerollFloorGlobal, which adds a pass at the end, as long as the counter is
 * below maxGenRtr. Boss-room floors take a short path and leave the loop at once, and the floor
 * from the last pass run is left in generatedFloor.
 */
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour {

		/// <summary>
		/// Generates floor number `number` into generatedFloor. A seed of 0 means the seed is taken
		/// from the clock. genRtr is the loop bound, so each `genRtr++; continue;` or end-of-pass
		/// `genRtr++` buys exactly one more pass. Each pass builds a brand new Floor and
		/// reinitialises the shared fields, so a pass never depends on a failed earlier one except
		/// through this counter.
		/// </summary>
		public void GenerateNewFloor(WorldParameters worldParameters, int number, int seed) {
			// Start with a single pass. Only failures raise the bound, and only while xp is below
			// maxGenRtr.
			genRtr = 1;
			for	(int xp = 0; xp < genRtr; xp++) {
				// Cleared here so that any helper called during this pass can set it to request a
				// reroll; the flag is checked after GenerateEntrances and again at the end of the
				// pass.
				rerollFloorGlobal = false;
			
				bool retr = false;
				doingBossRoom = false;
				Floor newFloor;
        
				newFloor = new Floor();
				// Counts enemy markers added during this pass; it is printed at the end of each
				// pass.
				nMEMarkersAdded = 0;
				// The clock ticks are a long. The unchecked cast keeps only the low 32 bits, which
				// is enough to vary the seed from run to run.
				if (seed == 0)
					newFloor.seed = (int)System.DateTime.Now.Ticks;
				else
					newFloor.seed = seed;
		        
		        // From here on, every draw from UnityEngine.Random in this pass follows
		        // newFloor.seed, so a given seed and the same settings rebuild the same layout.
		        Random.seed = newFloor.seed;
		        print("Random.seed before generating = " + Random.seed);
				// The depth-based type can be adjusted next. On the first floor of a new type (the
				// previous number still maps to the lower type), the floor keeps the previous
				// type. For example, if floors 0 to 4 map to 0 and floor 5 maps to 1, floor 5 is
				// built as type 0 and flagged as a boss room.
				int floorTypeIndex = FloorTypeIndex(number, worldParameters.height, worldParameters.depthBracket);
				if (floorTypeIndex == 1 && FloorTypeIndex(number-1, worldParameters.height, worldParameters.depthBracket) == 0) {
					floorTypeIndex = 0;
					doingBossRoom = true;
				} 
				else if (floorTypeIndex == 2 && FloorTypeIndex(number-1, worldParameters.height, worldParameters.depthBracket) == 1) {
					// A first type-2 floor falls back to type 1 without a boss flag. This is the
					// case that makeSpikesRoomSystemConditions detects further down.
					floorTypeIndex = 1;
				}
				// Overrides run in order, so the cheat flags win over fixedFloorType, and the
				// fancy-dungeon cheat wins over the management one.
				if (globalGameControls.fixedFloorType >= 0)
					floorTypeIndex = globalGameControls.fixedFloorType;
				if (GlobalGameControls.cheatFloorTypeFancyDungeon) {
					floorTypeIndex = 1;
				}
				else if (GlobalGameControls.cheatFloorTypeManagementDungeon) {
					floorTypeIndex = 2;
				}
	
				// Per-floor state shared with the helper methods is reset before anything is
				// placed, so that leftovers from an earlier floor or a failed pass cannot leak in.
				minimap.ClearSecretEntranceAndSwitch();
				tilesToClearInTheEnd = new Array();
				hasSecretPassageAlready = false;
				newFloor.typeIndex = floorTypeIndex;
				newFloor.type = worldArrays.floorTypes[floorTypeIndex];
				// Every per-cell grid has the full floorSizeX by floorSizeY size. Later code
				// indexes them all with the same (x, y) as newFloor.grid.
				newFloor.grid = new int[worldParameters.floorSizeX, worldParameters.floorSizeY];
		    	newFloor.indexGrid = new int[worldParameters.floorSizeX, worldParameters.floorSizeY];
		  		newFloor.cLightGrid = new int[worldParameters.floorSizeX,worldParameters.floorSizeY];
		    	newFloor.mapGrid = new bool[worldParameters.floorSizeX,worldParameters.floorSizeY];
		    	newFloor.doorOpenGrid = new bool[worldParameters.floorSizeX,worldParameters.floorSizeY];
		    	newFloor.secretPassageGrid = new int[worldParameters.floorSizeX,worldParameters.floorSizeY];
		    	floorPlaneGrid = new bool[worldParameters.floorSizeX,worldParameters.floorSizeY];
		    	addEnvFeaturesGrid = new int[worldParameters.floorSizeX,worldParameters.floorSizeY];
		    	noUpperWallGrid = new int[worldParameters.floorSizeX,worldParameters.floorSizeY];
		    	noRailGrid = new ushort[worldParameters.floorSizeX,worldParameters.floorSizeY];
		    	mapTilesAux = new int[worldParameters.floorSizeX,worldParameters.floorSizeY];
		    	corridorSystemGrid = new int [worldParameters.floorSizeX,worldParameters.floorSizeY];
		        newFloor.number = number;
		        upperGrid = new int[worldParameters.floorSizeX, worldParameters.floorSizeY];
		        groundLevelGrid = new int[newFloor.grid.GetLength(0), newFloor.grid.GetLength(1)];
		        slopeGrid = new int[newFloor.grid.GetLength(0), newFloor.grid.GetLength(1)];
		        invalidBomberTargetGrid = new bool[newFloor.grid.GetLength(0), newFloor.grid.GetLength(1)];
		        // windowRows has one row per x column with 4 entries, unlike the other grids.
		        windowRows = new int[newFloor.grid.GetLength(0), 4];
		        auxGrid = new int[newFloor.grid.GetLength(0), newFloor.grid.GetLength(1)];
		        dualGrid = new bool[newFloor.grid.GetLength(0), newFloor.grid.GetLength(1)];
		        spikesTileRows = new Array();
		        currentPrisonerChutePos = new Vector3(-1, -1, -1);
		        // The old lists are cleared before new ones replace them, so anything that still
		        // holds the old Array also sees it emptied.
		        if (currentMagicMosses != null)
			    	currentMagicMosses.Clear();
			    currentMagicMosses = new Array();
			    if (currentCockroaches != null)
			    	currentCockroaches.Clear();
			    currentCockroaches = new Array();
			    if (currentExtraCobwebs != null)
			    	currentExtraCobwebs.Clear();
			    currentExtraCobwebs = new Array();
		        newFloor.corridorLights = new Array();
		        // Slot 0 is taken by null, so the first real corridor light added lands at index
		        // 1.
		        newFloor.corridorLights.Push(null);
		        newFloor.worldItems = new Array();
		        newFloor.worldEnemies = new Array();
		        newFloor.lockedDoors = new Array();
		        // One spawn-rate entry is made per premade enemy type. The entries are only filled
		        // in when tieredNMESpawn is on; otherwise they stay at Vector2.zero.
		        newFloor.nMESpawnRates = new Vector2[enemyArrays.enemyTypesPremade.Length];
		        if (globalGameControls.tieredNMESpawn)
                	SetNMESpawnRates(newFloor, worldParameters, number);
		        currentPowerWOIPosNeeded = new Array();
		        currentPowerWOIPosOptional = new Array();
		        currentMasterWOIPos = new Array();
		        currentSecretSwitchPowerPos = new Array();
		        roofBeamsToConstruct = new Array();
		        currentPaintings = new Array();
		        connectedEnclaveToAnnex = false;
		        annexedRoomIndex = -1;
		        secretSwitchInUse = false;
		        currentSecretEntranceZ = 0;
		        dontMakeWallsForSE = false;
		        // A value of -1 marks these positions as unset. For setSecretEntranceLater, a w
		        // below 0 means no deferred secret entrance; it is checked after the objects are
		        // added.
		        dontPutLockedDoorHere = new Vector2(-1, -1);
		        setSecretEntranceLater = new Vector4(-1, -1, -1, -1);
		        currentSecretBookPositions = new Array();
		        secretBookPosition = new Vector4(-1, -1, -1, -1);
		        currentCodeScrollPosition = new Vector4(-1, -1, -1, -1);
		        // Type-2 floors become boss rooms when forced, or on the last floor of a
		        // fixed-height world (number >= height - 1). A boss flag already set by the type
		        // adjustment above is kept.
		        doingBossRoom = ((newFloor.typeIndex == 2) && (globalGameControls.forceBossRoom || (number >= worldParameters.height - 1 && worldParameters.fixedHeight))) || doingBossRoom == true;
		        if (newFloor.typeIndex == 0 && globalGameControls.forceBossRoom)
		        	doingBossRoom = true;
		        // Boss floors skip random room placement entirely. They build their fixed
		        // conditions, paint and check the corridor systems, store the floor and leave the
		        // retry loop with break.
		        if (doingBossRoom) {
		        	if (newFloor.typeIndex == 0)
		        		CreateSpiderBossRoomConditions(newFloor);
		        	else
		        		CreateBossRoomConditions(newFloor);
		        	PaintCorridorSystems(newFloor);
		        	PerimeterCheckGrid(newFloor, worldParameters);
		       		newFloor.corridors = SetCorridorsBySystems(newFloor);
		       	 	generatedFloor = newFloor;
		        	// The seed is reset from the clock so that randomness after generation no
		        	// longer follows the floor seed.
		        	Random.seed = (int)System.DateTime.Now.Ticks;
		        	currentIsQuestFaceFloor = false;
		        	break;
		        }	
		        // Both the chance and the minimum floor number must pass. altarSet starts false so
		        // that a later step can place the altar once.
		        newFloor.isAltarFloor = (Random.value < globalGameControls.altarFloorRate && newFloor.number >= globalGameControls.altarMinFloor);
		        newFloor.altarSet = false;
		        currentIsQuestFaceFloor = Random.value < globalGameControls.questFaceFloorRate;
				// This is a base room count: the mean floor side divided by the mean room size.
				// For example, a 40x40 floor with room sizes 3 to 7 gives (80 / 2) / (10 / 2) = 8.
				// A multiplier of 1.5 then makes it 12, and the +1 makes it 13.
				int nRooms = Mathf.RoundToInt((float)((worldParameters.floorSizeX + worldParameters.floorSizeY) / 2 / ((worldParameters.roomSizeMin + worldParameters.roomSizeMax) / 2)));
				nRooms = Mathf.RoundToInt(nRooms * worldParameters.roomNumberMultiplier);
				nRooms += 1;
				spikesRoomMasterSystemIndex = -1;
				// This is true only when the floor is built as type 1 while its depth maps to type
				// 2, which is the demoted first type-2 floor. Dual grid is never used together
				// with it.
				makeSpikesRoomSystemConditions = (newFloor.typeIndex == 1 && FloorTypeIndex(number, worldParameters.height, worldParameters.depthBracket) == 2);
				usingDualGrid = (Random.value < globalGameControls.dualGridRate && !makeSpikesRoomSystemConditions);
				if (usingDualGrid) {
					print("Using DualGrid");
					CreateDualGrid();
				}
				int smithyPresent = 0;
				// Smithy floors are those where number - 2 is a multiple of smithyInterval,
				// excluding floor 0. With an interval of 3 that is floors 2, 5, 8 and so on.
				if ((number-2) % worldParameters.smithyInterval == 0 && number > 0) smithyPresent = 1;
				int shopPresent = 0;
				bool makeShop = false;
				// Shop floors are those where number - 1 is a multiple of shopInterval. With an
				// interval of 4 that is floors 1, 5, 9. On floor 0, C# gives (-1) % 4 = -1, so
				// there is no shop unless the interval is 1.
				if ((number-1) % worldParameters.shopInterval == 0) { shopPresent = 1; makeShop = true;}
				currentCopperKeyAmount = 0;
				print("Number of Rooms = " + nRooms);
				// Widening the float range by 0.499 on each side before rounding makes each whole
				// count from min to max about equally likely. For example, min 1 and max 3 gives a
				// range of 0.501 to 3.499, which rounds to 1, 2 or 3.
				int nSpecialRooms = Mathf.RoundToInt(Random.Range(worldParameters.specialRoomsMin - 0.499f, worldParameters.specialRoomsMax + 0.499f));
				int currentRoom = 0;
				// The 2 reserves slots for the start room (player cell or stairs down) and the
				// exit room (stairs up or stairs out). Slots for the shop, smithy and special
				// rooms are added when they are present.
				newFloor.rooms = new Room[nRooms + 2 + shopPresent + smithyPresent + nSpecialRooms];
				int[] newSize = new int[2];
				bool forceBigRoom = false;
				Vector2 stairsDownPos = Vector2.zero;
				Vector2 stairsUpPos = Vector2.zero;
				Vector2 smithyPos = Vector2.zero;
				Vector2 shopPos = Vector2.zero;
				int[] auxOrigins;
				bool spikeRoomSystemMade = false;
				if (makeSpikesRoomSystemConditions) {
					print("Making SpikesRoomSystem conditions.");
					newFloor.exitLocked = true;
					// The spike-room helper places its own rooms and returns the next free room
					// index. nRooms is then cut by 4 so that the total of random rooms still fits
					// the array.
					currentRoom = CreateSpikeRoomSystemConditions(newFloor, worldParameters, number, (shopPresent > 0), (smithyPresent > 0), spikeRoomSystemMade);
					nRooms -= 4;
				}
				else {
					// Exits are never locked on the final floor of a fixed-height world.
					newFloor.exitLocked = (Random.value < globalGameControls.exitLockedRate && !(number == worldParameters.height - 1 && worldParameters.fixedHeight));
					int auxRand;
					if (number == 0) { 
						newFloor.startFloor = true;
						// Each fixed room asks MakeProperOrigin for a slot 2 cells larger than the
						// room in each axis, leaving a margin around it. An x of -1 means no slot
						// was found, which aborts this pass.
						auxOrigins = MakeProperOrigin(newFloor, worldParameters, worldArrays.playerCell.fixedSizeX+2, worldArrays.playerCell.fixedSizeY+2, true);
						if (auxOrigins[0] == -1) {  
							Debug.Log("Can't find room slot for player Cell. REROLLING ?????????????????????????????????????????????????????? <--");
							if (xp < maxGenRtr) {
								genRtr++;
								continue;
							}
						}
						// Special rooms are written with grid value 10, ordinary rooms with 3. The
						// room's entrance cell then gets 5 and the room index in indexGrid.
						TypeAndPerimeterInGrid(newFloor, currentRoom, 10, auxOrigins[0], auxOrigins[1], worldArrays.playerCell.fixedSizeX, worldArrays.playerCell.fixedSizeY);
						newFloor.grid[auxOrigins[0] + worldArrays.playerCell.fixedEntranceX, auxOrigins[1] + worldArrays.playerCell.fixedEntranceY] = 5;
						newFloor.indexGrid[auxOrigins[0] + worldArrays.playerCell.fixedEntranceX, auxOrigins[1] + worldArrays.playerCell.fixedEntranceY] = currentRoom;
						newFloor.rooms[currentRoom] = GenerateNewSpecialRoom(newFloor,auxOrigins[0],  auxOrigins[1], 1, 0); //1 is PLAYERCELL
						// The stored position is one cell past the entrance in x. That neighbour
						// is checked below to make sure no other special room landed on it.
						stairsDownPos = new Vector2(auxOrigins[0] + worldArrays.playerCell.fixedEntranceX + 1, auxOrigins[1] + worldArrays.playerCell.fixedEntranceY);
					}
					else {
						auxRand = Random.Range(0, newFloor.type.stairsDowns.Length);
						auxOrigins = MakeProperOrigin(newFloor, worldParameters, newFloor.type.stairsDowns[auxRand].fixedSizeX+2, newFloor.type.stairsDowns[auxRand].fixedSizeY+2, true);
						if (auxOrigins[0] == -1) {  
							Debug.Log("Can't find room slot for stairsDown. REROLLING ddddddddddddddddddddddddddddddddddddddddddddddddddddddddd <--");
							if (xp < maxGenRtr) {
								genRtr++;
								continue;
							}
						}
						TypeAndPerimeterInGrid(newFloor, currentRoom, 10, auxOrigins[0], auxOrigins[1], newFloor.type.stairsDowns[auxRand].fixedSizeX, newFloor.type.stairsDowns[auxRand].fixedSizeY);
						newFloor.grid[auxOrigins[0] + newFloor.type.stairsDowns[auxRand].fixedEntranceX, auxOrigins[1] + newFloor.type.stairsDowns[auxRand].fixedEntranceY] = 5;
						newFloor.indexGrid[auxOrigins[0] + newFloor.type.stairsDowns[auxRand].fixedEntranceX, auxOrigins[1] + newFloor.type.stairsDowns[auxRand].fixedEntranceY] = currentRoom;
						newFloor.rooms[currentRoom] = GenerateNewSpecialRoom(newFloor, auxOrigins[0], auxOrigins[1], 3, 0);//3 IS STAIRSDOWN
						stairsDownPos = new Vector2(auxOrigins[0] + newFloor.type.stairsDowns[auxRand].fixedEntranceX + 1, auxOrigins[1] + newFloor.type.stairsDowns[auxRand].fixedEntranceY); //+1 to get the entrance, since origin is at entrance-1
					}
					// The player starts at the origin of the first room placed: the cell on floor
					// 0, otherwise the stairs down.
					newFloor.playerStartX = auxOrigins[0];
					newFloor.playerStartY = auxOrigins[1];
					currentRoom++;
					if (spikeRoomSystemMade) {
						newFloor.endFloor = true;
						newFloor.exitLocked = true;
						auxOrigins = MakeProperOrigin(newFloor, worldParameters, newFloor.type.stairsOut.fixedSizeX+2, newFloor.type.stairsOut.fixedSizeY+2, true);
						if (auxOrigins[0] == -1) {  
							Debug.Log("Can't find room slot for stairsOut. REROLLING ooooooooooooooooooooooooooooooooooooooooooooooooooooooooooooooooooooooooooo <---");
							if (xp < maxGenRtr) {
								genRtr++;
								continue;
							}
						}
						TypeAndPerimeterInGrid(newFloor, currentRoom, 10, auxOrigins[0], auxOrigins[1], newFloor.type.stairsOut.fixedSizeX,  newFloor.type.stairsOut.fixedSizeY);
						newFloor.grid[auxOrigins[0] + newFloor.type.stairsOut.fixedEntranceX, auxOrigins[1] + newFloor.type.stairsOut.fixedEntranceY] = 7;
						newFloor.indexGrid[auxOrigins[0] + newFloor.type.stairsOut.fixedEntranceX, auxOrigins[1] + newFloor.type.stairsOut.fixedEntranceY] = currentRoom;
						newFloor.rooms[currentRoom] = GenerateNewSpecialRoom(newFloor, auxOrigins[0], auxOrigins[1], 6, 1);//6 IS STAIRSOUT
					}
					else {
						auxRand	= Random.Range(0, newFloor.type.stairsUps.Length);
						auxOrigins = MakeProperOrigin(newFloor, worldParameters, newFloor.type.stairsUps[auxRand].fixedSizeX+2, newFloor.type.stairsUps[auxRand].fixedSizeY+2, true);
						if (auxOrigins[0] == -1) {  
							Debug.Log("Can't find room slot for stairsUp. REROLLING uuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuu <---");
							if (xp < maxGenRtr) {
								genRtr++;
								continue;
							}
						}
						TypeAndPerimeterInGrid(newFloor, currentRoom, 10, auxOrigins[0], auxOrigins[1], newFloor.type.stairsUps[auxRand].fixedSizeX, newFloor.type.stairsUps[auxRand].fixedSizeY);
						// A locked exit marks the stairs-up entrance with 7, the exit flag,
						// instead of the ordinary entrance value 5.
						if (newFloor.exitLocked)
							newFloor.grid[auxOrigins[0] + newFloor.type.stairsUps[auxRand].fixedEntranceX, auxOrigins[1] + newFloor.type.stairsUps[auxRand].fixedEntranceY] = 7;//ExitFlag is the same when locked stairs up  7 is EXITFLAG
						else
							newFloor.grid[auxOrigins[0] + newFloor.type.stairsUps[auxRand].fixedEntranceX, auxOrigins[1] + newFloor.type.stairsUps[auxRand].fixedEntranceY] = 5;
						newFloor.indexGrid[auxOrigins[0] + newFloor.type.stairsUps[auxRand].fixedEntranceX, auxOrigins[1] + newFloor.type.stairsUps[auxRand].fixedEntranceY] = currentRoom;
						newFloor.rooms[currentRoom] = GenerateNewSpecialRoom(newFloor, auxOrigins[0], auxOrigins[1], 2, 1);
					}
		            newFloor.playerStartDownX = auxOrigins[0];
		            newFloor.playerStartDownY = auxOrigins[1];
		            // This is the cell checked below for the stairs up.
		            stairsUpPos = new Vector2(auxOrigins[0] + 2, auxOrigins[1]);
		            
					currentRoom++;
					if (smithyPresent == 1) {
						auxOrigins = MakeProperOrigin(newFloor, worldParameters, newFloor.type.smithy.fixedSizeX+2, newFloor.type.smithy.fixedSizeY+2, true);
						if (auxOrigins[0] == -1) {  
							Debug.Log("Can't find room slot for smithy. REROLLING ############################################################################ <---");
							if (xp < maxGenRtr) {
								genRtr++;
								continue;
							}
						}
						TypeAndPerimeterInGrid(newFloor, currentRoom, 10, auxOrigins[0], auxOrigins[1], newFloor.type.smithy.fixedSizeX, newFloor.type.smithy.fixedSizeY);
						newFloor.grid[auxOrigins[0] + newFloor.type.smithy.fixedEntranceX, auxOrigins[1] + newFloor.type.smithy.fixedEntranceY] = 5;
						newFloor.indexGrid[auxOrigins[0] + newFloor.type.smithy.fixedEntranceX, auxOrigins[1] + newFloor.type.smithy.fixedEntranceY] = currentRoom;
						newFloor.rooms[currentRoom] = GenerateNewSpecialRoom(newFloor, auxOrigins[0], auxOrigins[1], 4, currentRoom);//4 IS SMITHY
						// On type-0 floors the smithy's neighbour cell is taken one step in y
						// rather than x.
						if (newFloor.typeIndex == 0)
							smithyPos = new Vector2(auxOrigins[0] + newFloor.type.smithy.fixedEntranceX, auxOrigins[1] + newFloor.type.smithy.fixedEntranceY + 1); //+1 to get the entrance, since origin is at entrance-1
						else
							smithyPos = new Vector2(auxOrigins[0] + newFloor.type.smithy.fixedEntranceX + 1, auxOrigins[1] + newFloor.type.smithy.fixedEntranceY);
						currentRoom++;
					}
		    		if (makeShop) {
		    			auxOrigins = MakeProperOrigin(newFloor, worldParameters, newFloor.type.shop.fixedSizeX+2, newFloor.type.shop.fixedSizeY+2, true);
						if (auxOrigins[0] == -1) {  
							Debug.Log("Can't find room slot for shop. REROLLING ############################################################################ <---");
							if (xp < maxGenRtr) {
								genRtr++;
								continue;
							}
						}
						TypeAndPerimeterInGrid(newFloor, currentRoom, 10, auxOrigins[0], auxOrigins[1], newFloor.type.shop.fixedSizeX, newFloor.type.shop.fixedSizeY);
						newFloor.grid[auxOrigins[0] + newFloor.type.shop.fixedEntranceX, auxOrigins[1] + newFloor.type.shop.fixedEntranceY] = 5;
						newFloor.indexGrid[auxOrigins[0] + newFloor.type.shop.fixedEntranceX, auxOrigins[1] + newFloor.type.shop.fixedEntranceY] = currentRoom;
						newFloor.rooms[currentRoom] = GenerateNewSpecialRoom(newFloor, auxOrigins[0], auxOrigins[1], 5, currentRoom);//5 IS SHOP
						shopPos = new Vector2(auxOrigins[0] + newFloor.type.shop.fixedEntranceX + 1, auxOrigins[1] + newFloor.type.shop.fixedEntranceY);
						currentRoom++;
					}
					forceBigRoom = false;
	        	}
	        	// If a neighbour cell outside an entrance already belongs to another special room
	        	// (value 10), that entrance would open straight into it, so the pass is redone.
	        	// Positions never set stay at (0, 0) and check that corner cell instead.
	        	if (newFloor.grid[(int)stairsDownPos.x, (int)stairsDownPos.y] == 10 || newFloor.grid[(int)stairsUpPos.x, (int)stairsUpPos.y] == 10 || newFloor.grid[(int)smithyPos.x, (int)smithyPos.y] == 10 || newFloor.grid[(int)shopPos.x, (int)shopPos.y] == 10) {
					print(stairsDownPos + " OR " + stairsUpPos + " OR " + smithyPos + " OR " + shopPos + " IS ROOMTYPE.SPECIAL. REROLLING ???????????????????????????????????ßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßßß <--");
					if (xp < maxGenRtr) {
						genRtr++;
						continue;
					}
	        	}
	        	Array generatedOuterRooms;
	        	Array generatedRemainingRooms;
	        	Array primedOrigins;
	        	// Candidate rectangles for ordinary rooms come from one of two origin sets. Each
	        	// candidate is a Vector4 holding x, y, width and height; ExtractPrimeOrigins
	        	// supplies an extra set that is always used first.
	        	if (usingDualGrid && !makeSpikesRoomSystemConditions) {
					generatedOuterRooms = MakeGreenLineOrigins(newFloor, worldParameters);
					generatedRemainingRooms = MakeOuterOrigins(newFloor, worldParameters, false);
					primedOrigins = ExtractPrimeOrigins(newFloor, generatedOuterRooms);
				}
	        	else {
					generatedOuterRooms = MakeOuterOrigins(newFloor, worldParameters, true);
		        	generatedRemainingRooms = MakeRemainingOrigins(newFloor, worldParameters);
		        	primedOrigins = new Array();
	        	}
	        	// The room order is: primed origins, then outer or remaining candidates, then,
	        	// once all lists are empty, free space carved by MakeProperOrigin with the size
	        	// clipping below.
	        	for (int roomIndex = currentRoom; roomIndex < currentRoom + nRooms; roomIndex++) {
	        		if (primedOrigins.length + generatedOuterRooms.length + generatedRemainingRooms.length > 0){
	        			if (primedOrigins.length > 0) {
							int tryIndex = Random.Range(0, primedOrigins.length);
							Vector4 tRoom = (Vector4)primedOrigins[tryIndex];
							TypeAndPerimeterInGrid(newFloor, roomIndex, 3, (int)tRoom.x, (int)tRoom.y, (int)tRoom.z, (int)tRoom.w);
							newFloor.rooms[roomIndex] = GenerateNewRoom(newFloor, (int)tRoom.x, (int)tRoom.y, (int)tRoom.z, (int)tRoom.w, roomIndex, worldParameters);
							primedOrigins.RemoveAt(tryIndex);
	        			}
	        			else if ((Random.value < outerRoomPriorityCurve.Evaluate((float)(roomIndex - currentRoom) / (float)(nRooms - currentRoom + 1)) || usingDualGrid) && generatedOuterRooms.length > 0 || generatedRemainingRooms.length == 0) {
		        			int tryIndex = Random.Range(0, generatedOuterRooms.length);
							Vector4 tRoom = (Vector4)generatedOuterRooms[tryIndex];
							TypeAndPerimeterInGrid(newFloor, roomIndex, 3, (int)tRoom.x, (int)tRoom.y, (int)tRoom.z, (int)tRoom.w);
							newFloor.rooms[roomIndex] = GenerateNewRoom(newFloor, (int)tRoom.x, (int)tRoom.y, (int)tRoom.z, (int)tRoom.w, roomIndex, worldParameters);
							generatedOuterRooms.RemoveAt(tryIndex);
						}
						else {
							int tryIndex = Random.Range(0, generatedRemainingRooms.length);
							Vector4 tRoom = (Vector4)generatedRemainingRooms[tryIndex];
							TypeAndPerimeterInGrid(newFloor, roomIndex, 3, (int)tRoom.x, (int)tRoom.y, (int)tRoom.z, (int)tRoom.w);
							newFloor.rooms[roomIndex] = GenerateNewRoom(newFloor, (int)tRoom.x, (int)tRoom.y, (int)tRoom.z, (int)tRoom.w, roomIndex, worldParameters);
							generatedRemainingRooms.RemoveAt(tryIndex);
						}
					}
	        		else {
	        			if (forceBigRoom) {
	        				auxOrigins = MakeProperOrigin(newFloor, worldParameters, 5, 5, false);
	        				print("Forced big room at [" + auxOrigins[0] + "," + auxOrigins[1] + "]");
	        			}
	        			else {
	        				auxOrigins = MakeProperOrigin(newFloor, worldParameters, -1, -1, false);
	        			}
	        			// When no slot is free, nRooms is cut to the rooms handled so far, so
	        			// currentRoom + nRooms below points past the last room index reached.
	        			if (auxOrigins[0] == -1){ //not enough space for WorldParameters.roomMinSize
	        				print("Can't find room slot");
							nRooms = roomIndex - currentRoom + 1;
							break;
	        			}
	        			if (forceBigRoom) {                                 
	        				newSize = new int[2]; newSize[0] = 5; newSize[1] = 5;
	        			}//big rooms
	        			else
	        				newSize = RandomSize(worldParameters);
					    int[] tempSize = new int[2];
					    tempSize[0] = newSize[0];
					    tempSize[1] = newSize[1];

	                    // The candidate rectangle is scanned on every second cell. A scan point
	                    // counts as a clash when it or its diagonal neighbour (i-1, j-1) is
	                    // already filled. Clashes shrink tempSize so that the room ends before
	                    // them; points beyond the floor edge shrink it in the same way.
	                    for (int i = auxOrigins[0]; i < auxOrigins[0] + newSize[0]; i+=2) {
	                    	for (int j = auxOrigins[1]; j < auxOrigins[1] + newSize[1]; j+=2) {
	                    		if ((i <= worldParameters.floorSizeX - 2) && (j <= worldParameters.floorSizeY - 2)) {  
		                            if (newFloor.grid[i, j] != 0 || newFloor.grid[i-1, j-1] != 0) {
		                                	if (j == auxOrigins[1]) {
		                                			// A clash in the first row cuts the width to end
		                                			// before that column. For example, with origin x 5
		                                			// and a clash at i = 9, the width becomes 9 - 2 - 5
		                                			// + 1 = 3.
		                                			if (tempSize[0] >  i - 2 - auxOrigins[0] + 1) {
		                                				tempSize[0] =  i - 2 - auxOrigins[0] + 1;
		                                    		}
		                                	}
		                                	else {
		                                		// A clash in a later row cuts the height to end
		                                		// before that row.
		                                		if (tempSize[1] >  j - 2 - auxOrigins[1] + 1) {
                                          			tempSize[1] =  j - 2 - auxOrigins[1] + 1;
                                          			// A clash in the second row would leave a height of
                                          			// 1. Instead the height stays 3, and the width,
                                          			// including the newSize[0] bound of the outer loop,
                                          			// is cut before this column. i steps back by 2 so
                                          			// that scanning continues one step to the left.
                                          			if (tempSize[1] == 1) {
                                          				tempSize[1] = 3;
                                          				if (tempSize[0] >  i - 2 - auxOrigins[0] + 1) {
                                          					tempSize[0] =  i - 2 - auxOrigins[0] + 1;
                                          				}
                                          				newSize[0] = i - 2 - auxOrigins[0] + 1;
                                          				i-=2;
                                          			}
					                            }
		                                	}
		                            }
		                        }
		                        else {
		                        	if (i > worldParameters.floorSizeX - 2) {
		                        		if (tempSize[0] >  i - 2 - auxOrigins[0] + 1) {
					                        tempSize[0] =  i - 2 - auxOrigins[0] + 1;
					                    }
		                        	}
		                            else if (j > worldParameters.floorSizeY - 2) {
		                            	if (tempSize[1] >  j - 2 - auxOrigins[1] + 1) {
		                            		tempSize[1] =  j - 2 - auxOrigins[1] + 1;
		                            	}
		                            }
		                        }
		                    }
		                }
		                // If clipping left a side of 1 or less, the room falls back to 3x3.
		                if (tempSize[0] <= 1 || tempSize[1] <= 1) {
							tempSize[0] = 3;
							tempSize[1] = 3;
		    				if (forceBigRoom)
		                   		print("Forced big room size set to 3 because reasons.");
		                }
		                newSize[0] = tempSize[0];
		                newSize[1] = tempSize[1];
						TypeAndPerimeterInGrid(newFloor, roomIndex, 3, auxOrigins[0], auxOrigins[1], newSize[0], newSize[1]);
						newFloor.rooms[roomIndex] = GenerateNewRoom(newFloor, auxOrigins[0], auxOrigins[1], newSize[0], newSize[1], roomIndex, worldParameters);
	        			
						forceBigRoom = false;
					}
				}
			    
				// currentRoom now points past the random rooms and the special-room slots counted
				// in the rooms array size.
				currentRoom = currentRoom + nRooms;
				currentRoom += nSpecialRooms;
	        	// Corridors start from every odd cell that is not already a room tile (3 or 10).
	        	for (int i = 1; i < worldParameters.floorSizeX-1;i += 2) {
	        		for (int j = 1; j < worldParameters.floorSizeY-1; j += 2) {
	        			if (newFloor.grid[i,j] != 3 && newFloor.grid[i,j] != 10) //if a different room isn't here already
	        				GenerateCorridor(newFloor, worldParameters, i, j, -123, dualGrid[i,j]);
	        		}
	        	}
	        	globalGameControls.IncLoadingDots();

				// SetComboRooms gets an all-zero auxGrid, whatever earlier steps left in it.
				auxGrid = new int[newFloor.grid.GetLength(0), newFloor.grid.GetLength(1)];
				SetComboRooms(newFloor);
		        GenerateEntrances(newFloor, worldParameters);
		        // If a step since the start of the pass asked for a reroll, the rest of the pass
		        // is skipped while more passes are allowed.
		        if (rerollFloorGlobal) {
		        	print ("=========================================== FAILSAFESCHEI?E REROLL ===================");
					if (xp < maxGenRtr) {
						genRtr++;
						continue;
					}
		        }
		        // Dead-end removal runs before corridor systems are painted and checked, so the
		        // painting sees only the corridors that remain.
		        RemoveDeadEnds(newFloor, worldParameters);
		        PaintCorridorSystems(newFloor);
		        PerimeterCheckGrid(newFloor, worldParameters);
		        GenerateAllRoomLights(newFloor, worldParameters.lightsPerSquare);
		        globalGameControls.IncLoadingDots();
		        newFloor.deadEnds = new Array();
		        SetDeadEnds(newFloor, worldParameters);
				// A quest-face floor puts the quest face on a random dead end; z holds its
				// orientation. If an entrance lies in front of that dead end, the next one is
				// used, wrapping around (index 3 of 4 moves to 0). If there is only one dead end,
				// it is rotated instead.
				if (currentIsQuestFaceFloor) {
		        	newFloor.questAndState = new Vector2(0, 1);
		        	if (newFloor.deadEnds.length > 0) {
						int tryDead = Random.Range(0, newFloor.deadEnds.length);
						currentQuestFacePosition = (Vector3)newFloor.deadEnds[tryDead];
						Vector2 incudem = OrientationIncsVector2((int)currentQuestFacePosition.z);
						if (EntranceHere((int)(currentQuestFacePosition.x + incudem.x), (int)(currentQuestFacePosition.y + incudem.y), newFloor))
							if (newFloor.deadEnds.length > 1)
								currentQuestFacePosition = (Vector3)newFloor.deadEnds[(tryDead + 1) % newFloor.deadEnds.length];
							else
								RotateQuestFaceIfNeedBe(newFloor, (int)currentQuestFacePosition.z);
					}
					else {
						// With no dead ends, the quest-face position is set to the unset marker.
						currentQuestFacePosition = new Vector3(-1,-1,-1);
						questFaceWOI = null;
					}
				}
				
				newFloor.corridors = SetCorridorsBySystems(newFloor);
				SetAdjacentRoomsForRooms(newFloor);
				
				PaintRoomSystems(newFloor);
				MakeWindows(newFloor);
				
				newFloor.secretEntrance = new Vector3(-1,-1,-1);
				bool exitInEnclave = false;
				bool weHaveNototenMuleOptions = false;
				bool useExtraordinaryAnnexation = false;
				secretEntranceIsQuestFacePos = false;
				// Reachability is checked only once per floor; exitVerified blocks repeated
				// checks. Unreachable rooms are only acceptable if ConnectedEnclave finds an
				// enclave that can be attached to the rest; otherwise the pass is marked for
				// retry.
				if (!newFloor.exitVerified) {
					if (!ExitReachable(newFloor, worldParameters)) { //if exit cannot be reached by flood fill
						print("Exit may be in Enclave, checking...");
						exitInEnclave = true;
					}
					int unreachables = Unreachables(newFloor);
					if (unreachables > 0) { //Enclave could be artificial
						connectedEnclaveToAnnex = ConnectedEnclave(newFloor, worldParameters);
						if (!connectedEnclaveToAnnex) { //no rooms in enclave that are reachable from exterior
							print("Unreachable rooms and/or corridors, retrying.");
							retr = true;
						}
						else {
							if (weHaveNototenMuleOptions) {
								print("Exit not reachable, retrying.");
								retr = true;
							}
						}
					}
					else
						newFloor.exitVerified = true;
				}
				// Rooms and corridors are filled only on passes still marked good. A failed
				// library corner check for type 2 asks for a reroll at the end of the pass.
				if (!retr) {
					RemoveRedundantEntrancesFromAllRooms(newFloor);
					AddObjectsAndEnemiesToAllRooms(newFloor, worldParameters);
					SetNoRailGrid(newFloor);
					if (newFloor.typeIndex == 2 && !CheckLibraryRoundCornersStillWork(newFloor))
						rerollFloorGlobal = true;
		        	MakeRandomUpperCorridors(newFloor);
		        	if (newFloor.typeIndex == 1)
		        		CreateSpikeRows(newFloor);
					AddObjectsAndEnemiesToAllCorridors(newFloor, worldParameters);
					// A secret entrance deferred during placement is set now. A w of 0 also writes
					// grid value 4 at its cell.
					if (setSecretEntranceLater.w >= 0) {
						SetSecretEntrance(newFloor, new Vector3(setSecretEntranceLater.x, setSecretEntranceLater.y, setSecretEntranceLater.z));
						if (setSecretEntranceLater.w == 0)
							newFloor.grid[(int)setSecretEntranceLater.x, (int)setSecretEntranceLater.y] = 4;
					}
					if (makeSpikesRoomSystemConditions)
						secretSwitchInUse = true;
					// Spike-room floors always need a secret switch. SetSecretSwitch is given the
					// unset position, and failing to place the switch marks the pass for retry.
					if (secretSwitchInUse) {
						if (!SetSecretSwitch(newFloor, new Vector3(-1,-1,-1))) {
			            	retr = true;
                    		print("Could not set secretSwitch for extraordinary annexation. Retrying.");
			            }
			            else
			            	print ("SET SS _____________________________________________");
					}
				}
				else {
					print("Not adding objects and enemies because retrying.");
				}
				print("newFloor.exitLocked = " + newFloor.exitLocked);
				if (!retr) {
					// A reachable enclave is joined to the floor through a secret entrance, and a
					// secret switch and an extra chest are added. Each failure marks the pass for
					// retry, and so does a secret entrance that lands on the quest-face position.
					// On success exitVerified is set, so the exit check is not done again.
					if (connectedEnclaveToAnnex && !makeSpikesRoomSystemConditions) {
						print ("Connected enclave detected. Hasn't yet been annexed. Annexxing via secretEntrance.");
						Vector3 auxPos = AnnexEnclave(newFloor);
						if (auxPos.x != -1) { //Enclave is annexable, proceed
							if (exitInEnclave)
								weHaveNototenMuleOptions = ExitNotInEnclave(newFloor);
							if (exitInEnclave) {
								print("Exit in enclave, take heed!");
							}
							if (SetSecretEntrance(newFloor, auxPos)) { //sets secretEntrance, retr if it fails
								bool secretSwitchWasSet = SetSecretSwitch(newFloor, auxPos);
								SetExtraChest(newFloor);
								if (secretSwitchWasSet) { //sets secretSwitch
									if (!secretEntranceIsQuestFacePos) {
										newFloor.exitVerified = true; //this prevents the exit from being reverified later
										useExtraordinaryAnnexation = true;
									}
									else {
										print("secretEntrancePos == questFacePos, retrying.");
										retr = true;
									}
								}
								else {
									print ("Could not set secret switch, retrying.");
									retr = true;
								}
							}
							else {
								print ("There was a problem setting SecretEntrance, retrying.");
								retr = true;
							}
						}
						else {
							print ("Enclave not annexable, retrying.");
							retr = true;
						}
							
					}
					else {
						newFloor.exitVerified = true;
					}
				}
				bool createdArtificialEnclave = false;
				// On ordinary verified floors with no secret entrance yet, an artificial enclave
				// is tried first, then a secret room. If both fail, the pass is retried.
				if (!useExtraordinaryAnnexation && newFloor.exitVerified && !secretSwitchInUse && !retr) {
					if (newFloor.secretEntrance.x < 0) { //No knowledge of SecretEntrance
						createdArtificialEnclave = PossiblyCreateEnclave(newFloor);
						if (!createdArtificialEnclave) {
							if (!PossiblyCreateSecretRoom(newFloor)) {
								print ("Could not set secret switch or couldn't find room for artificial enclave, retrying.");
								retr = true;
							}
						}
					}
				}
				int minimapIndex = -1;
				// A locked exit needs a key holder. FindAndSetKeyHolder returns -1 when no room
				// has enemies, and that forces a retry.
				if (newFloor.exitLocked) {
					if (!retr) {
						minimapIndex = FindAndSetKeyHolder(newFloor);
						if (minimapIndex == -1) {
							print("No rooms with any enemies in them, retrying.");
							retr = true;
						}
					}
					else 
						print("Not setting keyholder because retrying.");
				}
				if (!retr) {
					// Queued tiles are cleared only when they are inside the grid. A tile with
					// grid value 6 is looked up in corridors through indexGrid; any other tile is
					// looked up in rooms.
					for (int ttc = 0; ttc < tilesToClearInTheEnd.length; ttc++) {
						Vector3 tile = (Vector3)tilesToClearInTheEnd[ttc];
						print ("tilesToClearInTheEnd[ttc].x,tilesToClearInTheEnd[ttc].y -> " + tile.x + "," + tile.y);
						if (tile.x >= 0 && tile.x < newFloor.grid.GetLength(0) && tile.y >= 0 && tile.y < newFloor.grid.GetLength(1)) {
							if (newFloor.grid[(int)tile.x, (int)tile.y] == 6)
								ClearWOIsFromCorridorTile(newFloor, newFloor.corridors[newFloor.indexGrid[(int)tile.x, (int)tile.y]], tile, tile.z);
							else
								ClearWOIsFromRoomTile(newFloor.rooms[newFloor.indexGrid[(int)tile.x, (int)tile.y]], tile, true);
						}
						else
							print("TILE TO CLEAR OUT OF BOUNDS");
					}
					print ("currentCopperKeyAmount = " + currentCopperKeyAmount);
					// Copper key holders are numbered from 1. The first one that cannot be placed
					// stops the loop and marks the pass for retry.
					for (int cpk = 1; cpk <= currentCopperKeyAmount; cpk++) {
						int auxcpk = FindAndSetCopperKeyHolder(newFloor, cpk);
						if (auxcpk < 0) {
							print("Could not find proper room for CopperKeyHolder, retrying.");
							retr = true;
							break;
						}
					}
					// These decorating steps run only on passes that are still good, after all
					// objects and key holders have been placed.
					FillNeededPowerWOIPos(newFloor);
					FillOptionalPowerWOIPos(newFloor);
					CreateGutters(newFloor);
					PutLightOnQuestFaceTileIfAlone(newFloor);
					MakeWaterspouts(newFloor);
					MakeAlcoveStatues(newFloor);
					MakeMagicMosses(newFloor);
					MakeAdditionalPaintings(newFloor);
				}
				// Save console and item hatch placement can each force a retry. The secret
				// entrance icon is added only when its x is above 0.
				if (newFloor.exitVerified){
					print("SETTING SAVE CONSOLE");
					if (!SetSaveConsolePos(newFloor)) {
						print ("Could not set SaveConsole, lol, retrying...");
						retr = true;
					}
					if (!SetItemHatchPos(newFloor)) {
						print ("Could not set ItemHatch or PrisonerChute, retrying...");
						retr = true;
					}
					MaybeSetStillApparatus(newFloor);
					print ("------------------------- SECRET ENTRANCE " + newFloor.secretEntrance);
					if (!(newFloor.secretEntrance.x <= 0))
						minimap.AddSecretEntranceIcon((int)newFloor.secretEntrance.x, (int)newFloor.secretEntrance.y);
				}
				// A failed pass adds one more pass while below the cap. Once the cap is reached,
				// the floor is kept as it is.
				if (retr || rerollFloorGlobal) {
					if (xp < maxGenRtr)
						genRtr++;
				}
		        // Each pass stores its floor, so the pass run last is the one left in
		        // generatedFloor.
		        generatedFloor = newFloor;
		        Random.seed = (int)System.DateTime.Now.Ticks;
		        print ("Enemy markers added = " + nMEMarkersAdded + " --------------------------------------------------------------");
			}
		}
}
