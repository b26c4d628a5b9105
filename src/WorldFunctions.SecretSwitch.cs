/*
 * Places a floor's secret switch as a traps[3] world object instance. SetSecretSwitch branches on
 * floor.typeIndex. Type 1 places floor.brazierAmount copies, drawing first from stored master and
 * power WOI positions and then from random free tiles of qualifying rooms. Other types put a
 * single object on a free perimeter tile of one room, facing its outer wall. The helpers narrow
 * candidate tile lists: RemoveEntranceTiles drops tiles next to grid cells of value 5, and the
 * mini-maze helpers keep only dead-end tiles. Type 1 removes each used entry from the class's
 * currentMasterWOIPos, currentPowerWOIPosNeeded and currentPowerWOIPosOptional lists.
 */
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
	/// <summary>
	/// Returns false when no position can be found and true otherwise, including the early exits.
	/// secretEntrance holds a grid x and y plus an orientation in z, and only the non-type-1 branch
	/// compares it against candidate wall tiles.
	/// </summary>
	public virtual bool SetSecretSwitch (Floor floor, Vector3 secretEntrance)
	{
		// On a type 0 floor with secretSwitchInUse set, the method reports success without placing
		// anything.
		if (secretSwitchInUse && floor.typeIndex == 0)
			return true;
		
		if (floor.typeIndex == 2)
		{
			// A type 2 floor tries the secret book first. A negative secretBookPosition.x means
			// none was set, and control falls through to the single-switch path in the final else
			// branch.
			SetSecretBookPosition (floor);
			if (secretBookPosition.x >= 0)
				return true;
		}
		
		Room room = null;

		int i, l, m;

		bool[,] occupiedTiles;
		
		int randomTileIndex;
		
		Array tilesWithoutChest;
		Array tilesWithChest;
		
		bool predicate;
		
		// Filled only on type 1 floors. Each room is removed with RemoveAt once it is used, so no
		// room receives two braziers.
		Array validStartingRooms = new Array ();
		
		Array validTiles;
		bool validTilesContainsATileWithoutChest;
		
		float totalWeight;
		
		Array eligibleMasterPositions;
		Array eligiblePowerPositionsNeeded;
		Array eligiblePowerPositionsOptional;
		
		Array eligibleMasterPositionIndexes;
		Array eligiblePowerPositionNeededIndexes;
		Array eligiblePowerPositionOptionalIndexes;
		
		Vector3 chestPos;
		
		WorldObject chest;
		
		Vector3 temp;

		if (floor.typeIndex == 1)
		{
			for (i = 0; i < floor.rooms.Length; i++)
			{
				if (floor.rooms[i].type == RoomType.Room && floor.rooms[i].exitWalkerThrough)
				{
					predicate = floor.rooms[i].detailType.dontPlaceWOIs;
					// dontPlaceWOIs normally excludes a room, but a spikes room is accepted anyway
					// unless sizeX + sizeY equals 6. For example, a flagged 3x3 spikes room stays
					// excluded while a flagged 3x4 one is accepted.
					if (floor.rooms[i].detailType.architectureType == ArchitectureType.SpikesRoom)
						if ((floor.rooms[i].sizeX + floor.rooms[i].sizeY) != 6)
							predicate = false;
					
					if (!predicate)
						validStartingRooms.Push (floor.rooms[i]);
				}
			}
			
			eligibleMasterPositions = new Array (); //WOIs goal type position
			eligiblePowerPositionsNeeded = new Array (); //Power WOIs w/ required power position
			eligiblePowerPositionsOptional = new Array (); //Power WOIs w/ optional power position
			
			eligibleMasterPositionIndexes = new Array ();
			eligiblePowerPositionNeededIndexes = new Array ();
			eligiblePowerPositionOptionalIndexes = new Array ();
			
			// The w component of each stored Vector4 is a room index, and only positions in
			// exitWalkerThrough rooms qualify. The parallel index arrays record each entry's place
			// in its source list so that entry can be removed later.
			for (i = 0; i < currentMasterWOIPos.length; i++)
			{
				if (floor.rooms[(int)((Vector4)currentMasterWOIPos[i]).w].exitWalkerThrough)
				{
					eligibleMasterPositions.Push (currentMasterWOIPos[i]);
					eligibleMasterPositionIndexes.Push (i);
				}
			}
			
			for (i = 0; i < currentPowerWOIPosNeeded.length; i++)
			{
				if (floor.rooms[(int)((Vector4)currentPowerWOIPosNeeded[i]).w].exitWalkerThrough)
				{
					eligiblePowerPositionsNeeded.Push (currentPowerWOIPosNeeded[i]);
					eligiblePowerPositionNeededIndexes.Push (i);
				}
			}
			
			for (i = 0; i < currentPowerWOIPosOptional.length; i++)
			{
				if (floor.rooms[(int)((Vector4)currentPowerWOIPosOptional[i]).w].exitWalkerThrough)
				{
					eligiblePowerPositionsOptional.Push (currentPowerWOIPosOptional[i]);
					eligiblePowerPositionOptionalIndexes.Push (i);
				}
			}
			
			// Gives up only when every source falls short: fewer than three rooms, no spendable
			// master position (one is held back when the exit is locked) and no power positions at
			// all.
			if (validStartingRooms.length < 3)
			{
				if (eligibleMasterPositions.length == 0 || (eligibleMasterPositions.length == 1 && floor.exitLocked))
				{
					if (eligiblePowerPositionsNeeded.length == 0 && eligiblePowerPositionsOptional.length == 0)
						return false;
				}
			}
			
			// Random.Range(3, 6) yields 3, 4 or 5, capped at rooms minus one plus power positions;
			// master positions are not counted here. Example: 2 rooms, no needed and 1 optional
			// power position give a cap of 2, so any roll becomes 2.
			floor.brazierAmount = Mathf.Max (0, Mathf.RoundToInt (Mathf.Clamp (Random.Range (3, 6), 0, validStartingRooms.length - 1 + eligiblePowerPositionsNeeded.length + eligiblePowerPositionsOptional.length)));
			print ("YES floor.brazierAmount = " + floor.brazierAmount);
			if (floor.brazierAmount == 0)
			{
				print ("WAIT, NO");
				return false;
			}
			
			// Counts every position the loop below can spend, including master positions minus the
			// one held back when the exit is locked. brazierAmount is lowered to this total when
			// it is larger.
			int maxAmount = 0;
			maxAmount = validStartingRooms.length;
			
			if (floor.exitLocked)
			{
				if (eligibleMasterPositions.length > 0)
					maxAmount += (eligibleMasterPositions.length - 1);
			}
			else
				maxAmount += eligibleMasterPositions.length;
			
			maxAmount += eligiblePowerPositionsNeeded.length;
			maxAmount += eligiblePowerPositionsOptional.length;
			
			if (maxAmount < floor.brazierAmount)
			{
				if (maxAmount > 0)
				{
					floor.brazierAmount = maxAmount;
					print ("REDUCED BRAZIER AMOUNT TO " + floor.brazierAmount);
				}
				else
				{
					floor.brazierAmount = 0;
					print ("NOT ENOUGH POSITIONS FOR BRAZIERS");
					return false;
				}
			}
			
			// Each pass places one object. It prefers the last eligible master position, then
			// needed power positions, then optional ones, and uses a random remaining room only
			// when all of those are exhausted.
			for (i = 0; i < floor.brazierAmount; i++)
			{
				// Same test as before the amount was chosen, re-evaluated on each pass because
				// positions are popped as they are used.
				if (eligibleMasterPositions.length == 0 || (eligibleMasterPositions.length == 1 && floor.exitLocked))
				{
					if (eligiblePowerPositionsNeeded.length == 0 && eligiblePowerPositionsOptional.length == 0)
					{
						room = null;
						if (validStartingRooms.length > 0)
						{
							// The chosen room leaves the list so later passes pick a different
							// one. Running out of rooms returns false even though earlier braziers
							// were already added.
							randomTileIndex = Random.Range (0, validStartingRooms.length);
							room = (Room)validStartingRooms[randomTileIndex];
							validStartingRooms.RemoveAt (randomTileIndex);
							
							//Get array of starting room's grid tiles that have been used.
							occupiedTiles = GetOccupiedRoomTiles (room, floor.typeIndex);
						}
						else
						{
							print ("Could not find secret switch room.");
							return false;
						}
						
						tilesWithoutChest = new Array ();
						validTilesContainsATileWithoutChest = false;
						
						//We're going to get an array of all room tiles that can be used for the switch.
						validTiles = new Array (); //x, y, orientation
						totalWeight = 0f;
						
						// Scans every tile of the room. Free tiles become candidates with a random
						// yaw of 0 to 359 degrees, and occupied tiles are kept as a fallback,
						// except cave tiles whose miniMaze cell is true.
						for (l = room.originX; l < room.originX + room.sizeX; l++)
						{
							for (m = room.originY; m < room.originY + room.sizeY; m++)
							{
								if (!occupiedTiles[l - room.originX, m - room.originY])
								{
									validTiles.Push (new Vector3 (l, m, Random.Range (0, 360)));
									validTilesContainsATileWithoutChest = true;
								}
								else if (room.detailType.architectureType == ArchitectureType.Cave)
								{
									if (!room.miniMaze[l - room.originX, m - room.originY])
										tilesWithoutChest.Push (new Vector3 (l, m, Random.Range (0, 360)));
								}
								else
									tilesWithoutChest.Push (new Vector3 (l, m, Random.Range (0, 360)));
							}
						}
						
						//We remove all tiles adjacent to the exit and entrance
						validTiles = RemoveEntranceTiles (floor, validTiles);
						tilesWithoutChest = RemoveEntranceTiles (floor, tilesWithoutChest);
						
						//If none are available, we place the chest anyway
						if (!validTilesContainsATileWithoutChest || validTiles.length == 0)
						{
							// Fallback path: an occupied tile is picked at random, and
							// ClearWOIsFromRoomTile is called on it before placement.
							chestPos = (Vector3)tilesWithoutChest[Random.Range (0, tilesWithoutChest.length)];
							ClearWOIsFromRoomTile (room, chestPos, false);
						}
						
						//otherwise, we get an eligible tile       
						else
						{
							// In a mini-maze room, free tiles that are maze dead ends are
							// preferred; if there are none, any free tile is used.
							if (room.detailType.architectureType == ArchitectureType.MiniMaze)
							{
								tilesWithChest = SortOutMiniMazePrimeRE (room, validTiles, floor);
								if (tilesWithChest.length > 0)
									chestPos = (Vector3)tilesWithChest[Random.Range (0, tilesWithChest.length)];
								else
									chestPos = (Vector3)validTiles[Random.Range (0, validTiles.length)];
							}
							else
								chestPos = (Vector3)validTiles[Random.Range (0, validTiles.length)];
						}
						
						//finds the spot
						temp = P ((int)chestPos.x, (int)chestPos.y, 0);
						
						print ("BRAZIER POS " + chestPos);

						chest = floor.type.traps[3];
						
						// Raises the position by half the room's masterGrid value for that tile,
						// times globalGameControls.boxSize. For example, a value of 2 with boxSize
						// 4 lifts the object by 4 units.
						if (room.masterGrid != null)
							temp += (Vector3.up * ((float)room.masterGrid[(int)(chestPos.x - room.originX), (int)(chestPos.y - room.originY)] / 2f) * System.Convert.ToSingle (UnityRuntimeServices.GetProperty (globalGameControls, "boxSize")));

						AddWorldObjectInstance (room, temp, Quaternion.Euler (0, chestPos.z, 0), chest, 3, true, new Vector2 (chestPos.x, chestPos.y), null);
						// Stores the room's arrayIndex and the index of the instance just added,
						// taken as the last entry of worldObjectInstances. On type 1 floors it
						// ends up pointing at the last brazier placed in a room, and braziers
						// placed at stored positions never set it.
						floor.secretSwitch = new Vector2 (room.arrayIndex, room.worldObjectInstances.length - 1);
					}
					else
					{
						chest = floor.type.traps[3];
						
						if (eligiblePowerPositionsNeeded.length > 0)
						{
							// When master positions are used up, needed power positions are spent
							// before optional ones. Taking the last entry lets the matching pops
							// below keep the position and index arrays aligned. Unlike the room
							// path, these placements pass (-1, -1) instead of the tile coordinates
							// and also add a minimap icon.
							Vector4 woiPos = (Vector4)eligiblePowerPositionsNeeded[eligiblePowerPositionsNeeded.length - 1];
							temp = new Vector3 (woiPos.x, woiPos.y, woiPos.z);
							AddWorldObjectInstance (floor.rooms[(int)woiPos.w], temp, Quaternion.Euler (0, Random.Range (0, 360), 0), chest, 3, true, new Vector2 (-1, -1), null);
							
							Vector3 iconPos = WorldToGrid (temp);
							UnityRuntimeServices.Invoke (minimap, "AddSecretSwitchIcon", new object[] {iconPos.x, iconPos.y}, typeof (MonoBehaviour));
							
							eligiblePowerPositionsNeeded.Pop ();
							// Indexes were pushed in ascending order and are popped from the end,
							// so the highest is removed first and the stored indexes still pending
							// stay valid in currentPowerWOIPosNeeded.
							currentPowerWOIPosNeeded.RemoveAt ((int)eligiblePowerPositionNeededIndexes.Pop ());
						}
						else if (eligiblePowerPositionsOptional.length > 0)
						{
							Vector4 woiPos = (Vector4)eligiblePowerPositionsOptional[eligiblePowerPositionsOptional.length - 1];
							temp = new Vector3 (woiPos.x, woiPos.y, woiPos.z);
							AddWorldObjectInstance (floor.rooms[(int)woiPos.w], temp, Quaternion.Euler (0, Random.Range (0, 360), 0), chest, 3, true, new Vector2 (-1, -1), null);
							
							Vector3 iconPos = WorldToGrid (temp);
							UnityRuntimeServices.Invoke (minimap, "AddSecretSwitchIcon", new object[] {iconPos.x, iconPos.y}, typeof (MonoBehaviour));
							
							eligiblePowerPositionsOptional.Pop ();
							currentPowerWOIPosOptional.RemoveAt ((int)eligiblePowerPositionOptionalIndexes.Pop ());
						}
					}
				}
				else
				{
					chest = floor.type.traps[3];
					
					Vector4 woiPos = (Vector4)eligibleMasterPositions[eligibleMasterPositions.length - 1];
					temp = new Vector3 (woiPos.x, woiPos.y, woiPos.z);
					AddWorldObjectInstance (floor.rooms[(int)woiPos.w], temp, Quaternion.Euler (0, Random.Range (0, 360), 0), chest, 3, true, new Vector2 (-1, -1), null);
					
					Vector3 iconPos = WorldToGrid (temp);
					UnityRuntimeServices.Invoke (minimap, "AddSecretSwitchIcon", new object[] {iconPos.x, iconPos.y}, typeof (MonoBehaviour));
					
					eligibleMasterPositions.Pop ();
					
					// As with the power lists, removing the highest remaining index first keeps
					// the lower stored indexes valid in currentMasterWOIPos.
					currentMasterWOIPos.RemoveAt ((int)eligibleMasterPositionIndexes.Pop ());
				}
			}
		}
		else
		{
			// Picks the last room in array order that is a Room, has exitWalkerThrough and is not
			// an altar room. Unlike type 1, dontPlaceWOIs is not checked.
			for (i = 0; i < floor.rooms.Length; i++)
				if (floor.rooms[i].type == RoomType.Room && floor.rooms[i].exitWalkerThrough && floor.rooms[i].detailType.architectureType != ArchitectureType.AltarRoom)
					room = floor.rooms[i];
			
			//Get array of starting room's grid tiles that have been used.
			if (room != null)
				occupiedTiles = GetOccupiedRoomTiles (room, floor.typeIndex);
			else
			{
				print ("Could not find secret switch room.");
				return false;
			}
			
			tilesWithoutChest = new Array ();
			validTilesContainsATileWithoutChest = false;
			
			//We're going to get an array of all room tiles that can be used for the switch.
			validTiles = new Array (); //x, y, orientation
			totalWeight = 0f;
			
			// Only perimeter tiles are candidates, each facing the wall behind it: the bottom row
			// (originY) at 180, the top row at 0, the left column at 270 and the right column at
			// 90. Corners are visited only by this row loop, so they get 180 or 0.
			for (l = room.originX; l < room.originX + room.sizeX; l++)
			{
				// A row tile is skipped when its x equals secretEntrance.x or when
				// secretEntrance.y equals the wall row just outside the room.
				if (secretEntrance.x != l && secretEntrance.y != (room.originY - 1))
				{
					if (!occupiedTiles[l - room.originX, 0])
					{
						// Besides being free, the tile's outer wall cell must not hold
						// secretPassageGrid value 1, 7 or 110, grid value 3 or a window, and the
						// tile's own objectGrid value must not be 100. The excluded passage values
						// differ for each side.
						if (floor.secretPassageGrid[l, room.originY - 1] != 1 && floor.secretPassageGrid[l, room.originY - 1] != 7 && floor.secretPassageGrid[l, room.originY - 1] != 110 && floor.grid[l, room.originY - 1] != 3 && WindowHere (l, room.originY - 1) == 0 && room.objectGrid[l - room.originX, 0] != 100)
						{
							validTiles.Push (new Vector3 (l, room.originY, 180));
							validTilesContainsATileWithoutChest = true;
						}
					}
					else if (room.detailType.architectureType == ArchitectureType.Cave)
					{
						if (!room.miniMaze[l - room.originX, 0])
							tilesWithoutChest.Push (new Vector3 (l, room.originY, 180));
					}
					else
						tilesWithoutChest.Push (new Vector3 (l, room.originY, 180));
				}

				if (secretEntrance.x != l && secretEntrance.y != (room.originY + room.sizeY))
				{
					if (!occupiedTiles[l - room.originX, room.sizeY - 1])
					{
						if (floor.secretPassageGrid[l, room.originY + room.sizeY] != 3 && floor.secretPassageGrid[l, room.originY + room.sizeY] != 9 && floor.secretPassageGrid[l, room.originY + room.sizeY] != 110 && floor.grid[l, room.originY + room.sizeY] != 3 && WindowHere (l, room.originY + room.sizeY) == 0 && room.objectGrid[l - room.originX, room.sizeY - 1] != 100)
						{
							validTiles.Push (new Vector3 (l, room.originY + room.sizeY - 1, 0));
							validTilesContainsATileWithoutChest = true;
						}
					}
					else if (room.detailType.architectureType == ArchitectureType.Cave)
					{
						if (!room.miniMaze[l - room.originX, room.sizeY - 1])
							tilesWithoutChest.Push (new Vector3 (l, room.originY + room.sizeY - 1, 0));
					}
					else
						tilesWithoutChest.Push (new Vector3 (l, room.originY + room.sizeY - 1, 0));
				}
			}

			// Columns skip the first and last row, which the row loop already covers. For example,
			// a room with sizeY 4 checks only its two middle rows here.
			for (m = room.originY + 1; m < room.originY + room.sizeY - 1; m++)
			{
				if (secretEntrance.x != room.originX - 1 && secretEntrance.y != m)
				{
					if (!occupiedTiles[0, m - room.originY])
					{
						if (floor.secretPassageGrid[room.originX - 1, m] != 2 && floor.secretPassageGrid[room.originX - 1, m] != 8 && floor.secretPassageGrid[room.originX - 1, m] != 110 && floor.grid[room.originX - 1, m] != 3 && WindowHere (room.originX - 1, m) == 0 && room.objectGrid[0, m - room.originY] != 100)
						{
							validTiles.Push (new Vector3 (room.originX, m, 270));
							validTilesContainsATileWithoutChest = true;
						}
					}
					else if (room.detailType.architectureType == ArchitectureType.Cave)
					{
						if (!room.miniMaze[0, m - room.originY])
							tilesWithoutChest.Push (new Vector3 (room.originX, m, 270));
					}
					else
						tilesWithoutChest.Push (new Vector3 (room.originX, m, 270));
				}

				if (secretEntrance.x != room.originX + room.sizeX && secretEntrance.y != m)
				{
					if (!occupiedTiles[room.sizeX - 1, m - room.originY])
					{
						if (floor.secretPassageGrid[room.originX + room.sizeX, m] != 4 && floor.secretPassageGrid[room.originX + room.sizeX, m] != 10 && floor.secretPassageGrid[room.originX + room.sizeX, m] != 110 && floor.grid[room.originX + room.sizeX, m] != 3 && WindowHere (room.originX + room.sizeX, m) == 0 && room.objectGrid[room.sizeX - 1, m - room.originY] != 100)
						{
							validTiles.Push (new Vector3 (room.originX + room.sizeX - 1, m, 90));
							validTilesContainsATileWithoutChest = true;
						}
					}
					else if (room.detailType.architectureType == ArchitectureType.Cave)
					{
						if (!room.miniMaze[room.sizeX - 1, m - room.originY])
							tilesWithoutChest.Push (new Vector3 (room.originX + room.sizeX - 1, m, 90));
					}
					else
						tilesWithoutChest.Push (new Vector3 (room.originX + room.sizeX - 1, m, 90));
				}
			}
			
			//We remove all tiles adjacent to the exit and entrance
			validTiles = RemoveEntranceTiles (floor, validTiles);
			tilesWithoutChest = RemoveEntranceTiles (floor, tilesWithoutChest);
			
			//If none are available, we place the chest anyway
			if (!validTilesContainsATileWithoutChest || validTiles.length == 0)
			{
				// Same fallback as on type 1 floors: an occupied tile is picked, and
				// ClearWOIsFromRoomTile is called on it first.
				chestPos = (Vector3)tilesWithoutChest[Random.Range (0, tilesWithoutChest.length)];
				ClearWOIsFromRoomTile (room, chestPos, false);
			}
			
			//otherwise, we get an eligible tile       
			else
				chestPos = (Vector3)validTiles[Random.Range (0, validTiles.length)];
			
			//finds the spot
			temp = P ((int)chestPos.x, (int)chestPos.y, 0);
			
			// Same height offset as in the brazier path: half the masterGrid value times boxSize.
			if (room.masterGrid != null)
				temp += (Vector3.up * ((float)room.masterGrid[(int)(chestPos.x - room.originX), (int)(chestPos.y - room.originY)] / 2f) * System.Convert.ToSingle (UnityRuntimeServices.GetProperty (globalGameControls, "boxSize")));
			
			chest = floor.type.traps[3];
			
			if (Mathf.Approximately (chestPos.z, secretEntrance.z) && Mathf.Approximately (chestPos.x, secretEntrance.x) && Mathf.Approximately (chestPos.y, secretEntrance.y))
			{
				if (secretEntrance.x == chestPos.x && secretEntrance.y == chestPos.y + 1)
					chestPos.z = GetOtherOrientation (floor, (int)chestPos.x, (int)chestPos.y, 0);
				else if (secretEntrance.x == chestPos.x + 1 && secretEntrance.y == chestPos.y)
					chestPos.z = GetOtherOrientation (floor, (int)chestPos.x, (int)chestPos.y, 1);
				else if (secretEntrance.x == chestPos.x && secretEntrance.y == chestPos.y - 1)
					chestPos.z = GetOtherOrientation (floor, (int)chestPos.x, (int)chestPos.y, 2);
				else if (secretEntrance.x == chestPos.x - 1 && secretEntrance.y == chestPos.y)
					chestPos.z = GetOtherOrientation (floor, (int)chestPos.x, (int)chestPos.y, 3);
			}
			
			// The yaw comes from the side the tile was collected on, so the object faces that
			// wall.
			AddWorldObjectInstance (room, temp, Quaternion.Euler (0, chestPos.z, 0), chest, 3, true, new Vector2 (chestPos.x, chestPos.y), null);
			floor.secretSwitch = new Vector2 (room.arrayIndex, room.worldObjectInstances.length - 1);
			
			// Unlike type 1 room placements, this path also adds the minimap icon, using the
			// tile's grid coordinates directly.
			UnityRuntimeServices.Invoke (minimap, "AddSecretSwitchIcon", new object[] {chestPos.x, chestPos.y}, typeof (MonoBehaviour));
			
			// Each orthogonal neighbour with grid value 4 gets -1 in addEnvFeaturesGrid. The
			// indexes are read without bounds checks.
			if (floor.grid[(int)chestPos.x, (int)chestPos.y + 1] == 4)
				addEnvFeaturesGrid[(int)chestPos.x, (int)chestPos.y + 1] = -1;
			
			if (floor.grid[(int)chestPos.x + 1, (int)chestPos.y] == 4)
				addEnvFeaturesGrid[(int)chestPos.x + 1, (int)chestPos.y] = -1;
			
			if (floor.grid[(int)chestPos.x, (int)chestPos.y - 1] == 4)
				addEnvFeaturesGrid[(int)chestPos.x, (int)chestPos.y - 1] = -1;
			
			if (floor.grid[(int)chestPos.x - 1, (int)chestPos.y] == 4)
				addEnvFeaturesGrid[(int)chestPos.x - 1, (int)chestPos.y] = -1;
		}
		
		return true;
	}

	/// <summary>
	/// Returns the yaw of the first orthogonal neighbour with grid value 4, checked in the order +y
	/// (0), +x (90), -y (180), -x (270). The direction numbered notThisDirection, 0 to 3 in that
	/// order, is skipped, and 45 is returned when none qualifies. Example: notThisDirection 0 with
	/// value 4 both above and to the right returns 90.
	/// </summary>
	public virtual float GetOtherOrientation (Floor floor, int x, int y, int notThisDirection)
	{
		if (floor.grid[x, y + 1] == 4 && notThisDirection != 0)
			return 0;
		else if (floor.grid[x + 1, y] == 4 && notThisDirection != 1)
			return 90;
		else if (floor.grid[x, y - 1] == 4 && notThisDirection != 2)
			return 180;
		else if (floor.grid[x - 1, y] == 4 && notThisDirection != 3)
			return 270;
		else
			return 45;
	}

	//Returns an array that stores all eligible x,y (one) between (intervals of two) tiles in a minimaze.
	public virtual Array GetMiniMazePrimeRE (Room room, Floor floor)
	{
		Array tilesWithChest = new Array ();
		bool tileIsEligible;
		
		int openSides;
		
		Vector3 tileCheck;
		
		// miniMaze holds twice the room's resolution: even indexes are tiles and odd indexes are
		// the links between them. The loops therefore step by two and test the adjacent link cells
		// that lie within bounds.
		for (int x = 0; x < room.miniMaze.GetLength (0); x += 2)
		{
			for (int y = 0; y < room.miniMaze.GetLength (1); y += 2)
			{
				tileIsEligible = true;
				
				openSides = 0;
				if (y < room.miniMaze.GetLength (1) - 1)
					if (room.miniMaze[x, y + 1])
						openSides++;
				
				if (x < room.miniMaze.GetLength (0) - 1)
					if (room.miniMaze[x + 1, y])
						openSides++;
				
				if (x > 0)
					if (room.miniMaze[x - 1, y])
						openSides++;
				
				if (y > 0)
					if (room.miniMaze[x, y - 1])
						openSides++;
				
				// Exactly one true neighbour marks a dead end. Integer halving maps maze cell (4,
				// 2) to room tile (2, 1).
				if (openSides == 1)
				{
					tileCheck = new Vector3 (Mathf.FloorToInt (x / 2), Mathf.FloorToInt (y / 2), 0);

					// EntranceNear receives floor coordinates, so the room origin is added.
					// Accepted tiles are stored room-relative, with z set to 0.
					if (!EntranceNear ((int)(tileCheck.x + room.originX), (int)(tileCheck.y + room.originY), floor))
						tilesWithChest.Push (tileCheck);
				}
			}
		}
		
		return tilesWithChest;
	}

	/// <summary>
	/// Intersects the dead-end tiles with eligibleTiles by comparing each room-relative maze tile
	/// plus the origin against floor coordinates. Each match is copied with its orientation, so a
	/// duplicate in eligibleTiles yields a duplicate result.
	/// </summary>
	public virtual Array SortOutMiniMazePrimeRE (Room room, Array eligibleTiles, Floor floor)
	{
		Array tilesWithChest = new Array ();
		
		Array mazeTiles = GetMiniMazePrimeRE (room, floor);
		
		for (int i = 0; i < mazeTiles.length; i++)
		{
			for (int j = 0; j < eligibleTiles.length; j++)
			{
				if ((((Vector3)mazeTiles[i]).x + room.originX) == ((Vector3)eligibleTiles[j]).x && (((Vector3)mazeTiles[i]).y + room.originY) == ((Vector3)eligibleTiles[j]).y)
					tilesWithChest.Push (new Vector3 (((Vector3)eligibleTiles[j]).x, ((Vector3)eligibleTiles[j]).y, ((Vector3)eligibleTiles[j]).z));
			}
		}
		
		return tilesWithChest;
	}
	
	/// <summary>
	/// Builds a new array holding only the tiles that have no orthogonal neighbour of grid value 5.
	/// The input array is not modified, and an empty input gives an empty array.
	/// </summary>
	public virtual Array RemoveEntranceTiles (Floor floor, Array array)
	{
		Array newArray = new Array ();
		
		bool add;
		
		if (array.length > 0)
		{
			for (int i = 0; i < array.length; i++)
			{
				Vector3 tile = (Vector3)array[i];
				add = false;
				if (tile.y + 1 < floor.grid.GetLength (1))
				{
					if (floor.grid[(int)tile.x, (int)(tile.y + 1)] == 5)
						add = true;
				}
				
				if (tile.x + 1 < floor.grid.GetLength (0))
				{
					if (floor.grid[(int)(tile.x + 1), (int)tile.y] == 5)
						add = true;
				}
				
				// The lower bounds test for greater than 0, so a neighbour in row or column 0 is
				// never read.
				if (tile.y - 1 > 0)
				{
					if (floor.grid[(int)tile.x, (int)(tile.y - 1)] == 5)
						add = true;
				}
				
				if (tile.x - 1 > 0)
				{
					if (floor.grid[(int)(tile.x - 1), (int)tile.y] == 5)
						add = true;
				}
				
				if (!add)
					newArray.Push (array[i]);
			}
		}
	
		return newArray;
	}
}
