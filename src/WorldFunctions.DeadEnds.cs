/*
 * Turns configured spawn weights into normalized (index, share) tables sorted ascending and draws
 * from them. It also places key holders and key shrines, links corridors to each other, checks
 * that the end room can be reached from the player start, and finds, records or removes dead-end
 * corridor tiles. SetRoomDetailTypeRates and the two spawn-rate setters share Vector2YCompare, and
 * GetRandomRoomDetailTypeIndex relies on that ascending order. ExitReachable sets
 * exitWalkerThrough flags, and the key holder finders only pick rooms carrying that flag, so the
 * walk must run first. The dead-end code reads and writes floor.grid in place, scanning odd
 * coordinates in steps of two.
 */
using UnityEngine;

public partial class WorldFunctions : MonoBehaviour
	{
	public virtual void SetRoomDetailTypeRates ()
		{
		// One table per floor type, each holding three arrays (one per size bracket) of (room
		// detail type index, share of that bracket's total rate).
		roomDetailTypeRatesByFloorType			= new RoomDetailTypeRates[worldArrays.floorTypes.Length];
		float total								= 0;
		
		for (int rDT = 0; rDT < roomDetailTypeRatesByFloorType.Length; rDT++)
			{
			roomDetailTypeRatesByFloorType[rDT]	= new RoomDetailTypeRates ();
			total								= 0;
			
			roomDetailTypeRatesByFloorType[rDT].threeByThrees	= new Vector2[worldArrays.floorTypes[rDT].roomDetailTypes.Length];
			// The bracket total is summed first so each rate can be divided by it; rates 1, 3 and
			// 6 give shares 0.1, 0.3 and 0.6.
			for (int rDTIndex = 0; rDTIndex < worldArrays.floorTypes[rDT].roomDetailTypes.Length; rDTIndex++) total += worldArrays.floorTypes[rDT].roomDetailTypes[rDTIndex].ratesBySizeBracket[0];
			for (int rDTIndex = 0; rDTIndex < worldArrays.floorTypes[rDT].roomDetailTypes.Length; rDTIndex++) roomDetailTypeRatesByFloorType[rDT].threeByThrees[rDTIndex]	= new Vector2 (rDTIndex, worldArrays.floorTypes[rDT].roomDetailTypes[rDTIndex].ratesBySizeBracket[0] / total);
			// Sorting by y reorders the entries, so x keeps the original room detail type index;
			// GetRandomRoomDetailTypeIndex depends on this ascending order.
			System.Array.Sort (roomDetailTypeRatesByFloorType[rDT].threeByThrees, Vector2YCompare);
			
			// The total is reset before each bracket, or the next shares would be divided by a
			// running sum.
			total												= 0;
			roomDetailTypeRatesByFloorType[rDT].threeByFives	= new Vector2[worldArrays.floorTypes[rDT].roomDetailTypes.Length];
			for (int rDTIndex = 0; rDTIndex < worldArrays.floorTypes[rDT].roomDetailTypes.Length; rDTIndex++) total += worldArrays.floorTypes[rDT].roomDetailTypes[rDTIndex].ratesBySizeBracket[1];
			for (int rDTIndex = 0; rDTIndex < worldArrays.floorTypes[rDT].roomDetailTypes.Length; rDTIndex++) roomDetailTypeRatesByFloorType[rDT].threeByFives[rDTIndex]	= new Vector2 (rDTIndex, worldArrays.floorTypes[rDT].roomDetailTypes[rDTIndex].ratesBySizeBracket[1] / total);
			System.Array.Sort (roomDetailTypeRatesByFloorType[rDT].threeByFives, Vector2YCompare);
			
			total												= 0;
			roomDetailTypeRatesByFloorType[rDT].fiveByFives	= new Vector2[worldArrays.floorTypes[rDT].roomDetailTypes.Length];
			for (int rDTIndex = 0; rDTIndex < worldArrays.floorTypes[rDT].roomDetailTypes.Length; rDTIndex++) total += worldArrays.floorTypes[rDT].roomDetailTypes[rDTIndex].ratesBySizeBracket[2];
			for (int rDTIndex = 0; rDTIndex < worldArrays.floorTypes[rDT].roomDetailTypes.Length; rDTIndex++) roomDetailTypeRatesByFloorType[rDT].fiveByFives[rDTIndex]	= new Vector2 (rDTIndex, worldArrays.floorTypes[rDT].roomDetailTypes[rDTIndex].ratesBySizeBracket[2] / total);
			System.Array.Sort (roomDetailTypeRatesByFloorType[rDT].fiveByFives, Vector2YCompare);
			}
		}

	public virtual int GetRandomRoomDetailTypeIndex (int floorTypeIndex, int sizeBracket)
		{
		float rand								= Random.value;
		Vector2[] rates							= null;
		// sizeBracket must be 0, 1 or 2; any other value leaves rates null and rates.Length
		// throws.
		switch (sizeBracket)
			{
			case 0: {
				rates							= roomDetailTypeRatesByFloorType[floorTypeIndex].threeByThrees;
				break;
				}
			case 1: {
				rates							= roomDetailTypeRatesByFloorType[floorTypeIndex].threeByFives;
				break;
				}
			case 2: {
				rates							= roomDetailTypeRatesByFloorType[floorTypeIndex].fiveByFives;
				break;
				}
			}
		
		float sum								= 0;
		// Walks from the end, where the largest share sits, adding shares until the sum passes
		// rand. With entries (2,0.1),(0,0.3),(1,0.6) and rand 0.75, the sum 0.6 fails, then 0.9
		// passes, so index 0 is returned.
		for (int i = rates.Length - 1; i >= 0; i--)
			{
			sum								+= rates[i].y;
			if (rand < sum)
				{
				return (int)rates[i].x;
				}
			}
		// Reached only when rounding leaves the sum at or below rand, for example when
		// Random.value returns exactly 1; the entry with the smallest share is returned.
		return (int)rates[0].x;
		}

	/// <summary>
	/// Overwrites the y of each allowed enemy entry in place with its normalized curve weight at
	/// dungeonProgress, then re-sorts the array itself, so x still names the enemy type.
	/// </summary>
	public virtual void SetNMESPawnRatesForRoomDetailType (RoomDetailType rDT, float dungeonProgress)
		{
		float total								= 0;
		
		for (int nMEIndex = 0; nMEIndex < rDT.allowedNMETypes.Length; nMEIndex++)
			{
			// x is an index into enemyTypesPremade; enemyArrays is read through dynamic, so the
			// member lookup happens at run time.
			rDT.allowedNMETypes[nMEIndex].y			= (float)((dynamic)enemyArrays).enemyTypesPremade[(int)rDT.allowedNMETypes[nMEIndex].x].spawnRateCurve.Evaluate (dungeonProgress);
			total									+= rDT.allowedNMETypes[nMEIndex].y;
			}
		for (int nMEIndex = 0; nMEIndex < rDT.allowedNMETypes.Length; nMEIndex++)
			{
			rDT.allowedNMETypes[nMEIndex].y			= rDT.allowedNMETypes[nMEIndex].y / total;
			}
		System.Array.Sort (rDT.allowedNMETypes, Vector2YCompare);
		}

	public virtual void SetNMESpawnRates (Floor floor, WorldParameters worldParameters, int floorNumber)
		{
		int floorIndex							= floorNumber;
		float dungeonProgress;
		
		// With fixedHeight, floor 5 of height 20 gives 0.25, unclamped; otherwise the floor is
		// divided by evaluationMax and clamped to 0..1, so deeper floors use the end of the curve.
		if (worldParameters.fixedHeight)
			dungeonProgress						= (float)floorIndex / worldParameters.height;
		else
			dungeonProgress						= Mathf.Clamp01 ((float)((float)floorIndex / ((dynamic)globalGameControls).evaluationMax));
		
		float total								= 0;
		for (int i = 0; i < ((dynamic)enemyArrays).enemyTypesPremade.Length; i++)
			{
			// A non-negative confinedToFloorType ties an enemy to one floor type; on other floor
			// types its weight is 0, so it is never drawn there.
			if (((dynamic)enemyArrays).enemyTypesPremade[i].confinedToFloorType >= 0)
				{
				if (((dynamic)enemyArrays).enemyTypesPremade[i].confinedToFloorType == floor.typeIndex)
					floor.nMESpawnRates[i]			= new Vector2 (i, (float)((dynamic)enemyArrays).enemyTypesPremade[i].spawnRateCurve.Evaluate (dungeonProgress));
				else
					floor.nMESpawnRates[i]			= new Vector2 (i, 0);
				}
			else
				{
				floor.nMESpawnRates[i]				= new Vector2 (i, (float)((dynamic)enemyArrays).enemyTypesPremade[i].spawnRateCurve.Evaluate (dungeonProgress));
				}
			// floor.nMESpawnRates needs at least as many slots as enemyTypesPremade.
			total									+= floor.nMESpawnRates[i].y;
			}
		for (int i = 0; i < ((dynamic)enemyArrays).enemyTypesPremade.Length; i++)
			{
			floor.nMESpawnRates[i].y				= floor.nMESpawnRates[i].y / total;
			}
		System.Array.Sort (floor.nMESpawnRates, Vector2YCompare);
		// The room detail types belong to floor.type and are shared by every floor of that type,
		// so they keep the rates from the latest floor set here.
		for (int i = 0; i < floor.type.roomDetailTypes.Length; i++)
			{
			SetNMESPawnRatesForRoomDetailType (floor.type.roomDetailTypes[i], dungeonProgress);
			}
		}

	/// <summary>
	/// Sorts ascending by y only and ignores x; Array.Sort is not stable, so entries with equal
	/// weights keep no defined order.
	/// </summary>
	public virtual int Vector2YCompare (Vector2 vA, Vector2 vB)				//	a negative value if the first argument less than the second argument;
		{																		//	zero if the two arguments are equal;
		if (vA.y < vB.y)														//	a positive value if the first argument is greater than the second argument.
			return -1;
		else if (vA.y == vB.y)
			return 0;
		else
			return 1;
		}
		
	/// <summary>
	/// Chooses where the main key goes and returns that room's index, or -1 when no suitable room
	/// exists.
	/// </summary>
	public virtual int FindAndSetKeyHolder (Floor floor)
		{
		int index								= -1;
		Vector4 nMEm;
		Vector3 scatterPos;
		WorldObject woit;
		
		// With no pending master or needed power positions, an enemy carries the key. The room
		// chosen is the last one in array order that is a plain Room, has enemy markers and was
		// reached by the exit walker.
		if (currentMasterWOIPos.length == 0 && currentPowerWOIPosNeeded.length == 0)
			{
			for (int i = 0; i < floor.rooms.Length; i++)
				if (floor.rooms[i].type == RoomType.Room && floor.rooms[i].worldNMEMarkers.length > 0 && floor.rooms[i].exitWalkerThrough == true)
					index								= i;
			
			if (index == -1)
				{
				return index;
				}
			else
				{
				// Integer Random.Range excludes its max, so any marker can be picked. keyHolder 2
				// marks it, and FindAndSetCopperKeyHolder only takes markers still at 0.
				int enemyIndex							= Random.Range (0, floor.rooms[index].worldNMEMarkers.length);
				((dynamic)floor.rooms[index].worldNMEMarkers[enemyIndex]).keyHolder			= 2;
				}
			}
		else
			{
			// Otherwise shrine 6 is placed at a stored Vector4: x, y and z give the spot and w
			// gives the room index.
			woit							= floor.type.shrines[6];
			// Needed power positions are used only when master positions are empty and the exit is
			// locked.
			if (currentMasterWOIPos.length == 0 && floor.exitLocked == true)
				{
				nMEm							= (Vector4)currentPowerWOIPosNeeded[currentPowerWOIPosNeeded.length - 1];
				scatterPos						= new Vector3 (nMEm.x, nMEm.y, nMEm.z);
				AddWorldObjectInstance (floor.rooms[(int)nMEm.w], scatterPos, Quaternion.Euler (0, Random.Range(0, 360), 0), woit, 6, true, new Vector2 (-1, -1), null);
				// Pop drops the used position so the next call takes the one before it.
				currentPowerWOIPosNeeded.Pop ();
				}
			else
				{
				nMEm							= (Vector4)currentMasterWOIPos[currentMasterWOIPos.length - 1];
				scatterPos						= new Vector3 (nMEm.x, nMEm.y, nMEm.z);
				AddWorldObjectInstance (floor.rooms[(int)nMEm.w], scatterPos, Quaternion.Euler (0, Random.Range(0, 360), 0), woit, 6, true, new Vector2 (-1, -1), null);
				currentMasterWOIPos.Pop ();
				}
			index										= (int)nMEm.w;
			}
		
		return index;
		}
	/// <summary>
	/// Copper-key counterpart of FindAndSetKeyHolder: it marks keyHolder 1 or places shrine 7 from
	/// the optional positions. number sets where the first room search starts.
	/// </summary>
	public virtual int FindAndSetCopperKeyHolder (Floor floor, int number)
		{
		int index								= -1;
		Vector4 nMEm;
		Vector3 scatterPos;
		WorldObject woit;
		
		if (currentPowerWOIPosOptional.length == 0)
			{
			// The last matching room at or after number wins; with number 4 and matches at 2, 5
			// and 7, room 7 is chosen.
			for (int i = number; i < floor.rooms.Length; i++)
				{
				if (floor.rooms.Length > i)
					{
					if (floor.rooms[i].type == RoomType.Room && floor.rooms[i].worldNMEMarkers.length > 0 && floor.rooms[i].exitWalkerThrough == true)
						{
						index							= i;
						}
					}
				else
					{
					if (floor.rooms[i - 1].type == RoomType.Room && floor.rooms[i - 1].worldNMEMarkers.length > 0 && floor.rooms[i - 1].exitWalkerThrough == true)
						{
						index							= i - 1;
						}
					}
				}
			
			// If no room from number onward matches, the search falls back to the whole array and
			// again keeps the last match.
			if (index == -1)
				{
				for (int i = 0; i < floor.rooms.Length; i++)
					if (floor.rooms[i].type == RoomType.Room && floor.rooms[i].worldNMEMarkers.length > 0 && floor.rooms[i].exitWalkerThrough == true)
						{
						index							= i;
						}
				}
			if (index != -1)
				{
				int enemyIndex							= -1;
				// Takes the last marker still at 0, skipping any already set to 2 or 1; if none is
				// free, the call returns -1.
				for (int i = 0; i < floor.rooms[index].worldNMEMarkers.length; i++)
					{
					if (((dynamic)floor.rooms[index].worldNMEMarkers[i]).keyHolder == 0)
						{
						enemyIndex							= i;
						}
					}
				if (enemyIndex != -1)
					((dynamic)floor.rooms[index].worldNMEMarkers[enemyIndex]).keyHolder			= 1;
				else
					return -1;
				}
			}
		else
			{
			// With optional positions pending, shrine 7 goes at the last one, which is then
			// popped, and that room's index is returned.
			woit										= floor.type.shrines[7];
			nMEm										= (Vector4)currentPowerWOIPosOptional[currentPowerWOIPosOptional.length - 1];
			scatterPos									= new Vector3 (nMEm.x, nMEm.y, nMEm.z);
			AddWorldObjectInstance (floor.rooms[(int)nMEm.w], scatterPos, Quaternion.Euler (0, Random.Range(0, 360), 0), woit, 7, true, new Vector2 (-1, -1), null);
			currentPowerWOIPosOptional.Pop ();
			index										= (int)nMEm.w;
			}
	
		return index;
		}
		
	/// <summary>
	/// Fills each corridor's adjacentCorridors and adjacentCorridorIndices from the grid. Each
	/// corridor adds the other when its own tiles are visited, so the links end up pointing both
	/// ways.
	/// </summary>
	public virtual void SetAdjacentRoomsForCorridors (Floor floor, WorldParameters worldParameters)
		{
		Corridor corridorA;
		int[] adjacentTiles;
		int[] inc;
		bool corrAlreadyInArr;
		
		Corridor corridorB;
		
		// Skips the border rows; both axes are bounded by floorSizeX, so the grid is treated as
		// square.
		for (int i = 1; i < worldParameters.floorSizeX - 1; i++)
			{
			for (int j = 1; j < worldParameters.floorSizeX - 1; j++)
				{
				if (floor.grid[i, j] == (int)RoomType.CorridorRoom)
					{
					corridorA																				= floor.corridors[floor.indexGrid[i, j]];
					adjacentTiles	= AdjacentTiles (floor, i, j);
					for (int n = 0; n < 4; n++)
						{
						if (adjacentTiles[n] == (int)RoomType.CorridorRoom)
							{
							inc						= DirectionIncs (n);
							// Neighbouring tiles of the same corridor are skipped, so only
							// different corridors become links.
							if (floor.indexGrid[i + inc[0], j + inc[1]] != corridorA.arrayIndex)
								{
								corridorB		= floor.corridors[floor.indexGrid[i + inc[0], j + inc[1]]];
								corrAlreadyInArr			= false;
								// A linear search prevents duplicates, since many tile pairs join
								// the same two corridors.
								for (int m = 0; m < corridorA.adjacentCorridors.length; m++)
									if (corridorA.adjacentCorridors[m] == corridorB)
										corrAlreadyInArr	= true;
								if (corrAlreadyInArr == false)
									{
									corridorA.adjacentCorridors.Push (corridorB);
									corridorA.adjacentCorridorIndices.Push (corridorB.arrayIndex);
									}
								}
							}
						}
					}
				}
			}
		}
		
	// The Exit Walker:
	public virtual bool ExitReachable (Floor floor, WorldParameters worldParameters)
		{
		bool exitReachable						= false;
		Room tempRoom;
		
		// The start room is found from the player start tile through indexGrid. The flags are not
		// cleared here, so they must be false before a fresh check.
		tempRoom								= floor.rooms[floor.indexGrid[floor.playerStartX, floor.playerStartY]];
		exitReachable							= ExitWalkerRoom (floor, worldParameters, tempRoom) > 0;
		return exitReachable;
		}

	/// <summary>
	/// Depth-first walk over rooms and corridors that flags what it touches. The end room is
	/// counted only while its flag is false and is flagged at once, so a whole walk returns at most
	/// 1.
	/// </summary>
	public virtual int ExitWalkerRoom (Floor floor, WorldParameters worldParameters, Room startRoom)
		{
		int exitReachable						= 0;
		startRoom.exitWalkerThrough				= true;
		startRoom.exitWalkerThroughAmount++;
		
		for (int i = 0; i < startRoom.adjacentRoomIndices.length; i++)
			{
			if (floor.rooms[(int)startRoom.adjacentRoomIndices[i]].exitWalkerThrough == false)
				{
				// The room with arrayIndex 1 is treated as the end room and is not walked from.
				if (floor.rooms[(int)startRoom.adjacentRoomIndices[i]].arrayIndex == 1)	// = end room
					{
					exitReachable					+= 1;
					floor.rooms[(int)startRoom.adjacentRoomIndices[i]].exitWalkerThroughAmount++;
					floor.rooms[(int)startRoom.adjacentRoomIndices[i]].exitWalkerThrough		= true;
					}
				else
					{
					exitReachable					+= ExitWalkerRoom (floor, worldParameters, floor.rooms[(int)startRoom.adjacentRoomIndices[i]]);
					}
				}
			// While no exit has been found, each adjacent room is flagged after it is handled,
			// even one already flagged, which raises its count again.
			if (exitReachable == 0)
				{
				floor.rooms[(int)startRoom.adjacentRoomIndices[i]].exitWalkerThroughAmount++;
				floor.rooms[(int)startRoom.adjacentRoomIndices[i]].exitWalkerThrough		= true;
				}
			}
		// Unflagged corridors are walked first; every adjacent corridor is then flagged and
		// counted, whether or not the exit was found.
		for (int i = 0; i < startRoom.adjacentCorridorIndices.length; i++)
			{
			if (floor.corridors[(int)startRoom.adjacentCorridorIndices[i]].exitWalkerThrough == false)
				{
				exitReachable						+= ExitWalkerCorridor (floor, worldParameters, floor.corridors[(int)startRoom.adjacentCorridorIndices[i]]);
				}
			floor.corridors[(int)startRoom.adjacentCorridorIndices[i]].exitWalkerThroughAmount++;
			floor.corridors[(int)startRoom.adjacentCorridorIndices[i]].exitWalkerThrough		= true;
			}

		return exitReachable;
		}

	/// <summary>
	/// Mirrors ExitWalkerRoom for a corridor start, so room and corridor walks recurse into each
	/// other.
	/// </summary>
	public virtual int ExitWalkerCorridor (Floor floor, WorldParameters worldParameters, Corridor startRoom)
		{
		int exitReachable						= 0;
		startRoom.exitWalkerThrough				= true;
		startRoom.exitWalkerThroughAmount++;
		
		for (int i = 0; i < startRoom.adjacentRoomIndices.length; i++)
			{
			if (floor.rooms[(int)startRoom.adjacentRoomIndices[i]].exitWalkerThrough == false)
				{
				if (floor.rooms[(int)startRoom.adjacentRoomIndices[i]].arrayIndex == 1)	// = end room
					{
					exitReachable					+= 1;
					floor.rooms[(int)startRoom.adjacentRoomIndices[i]].exitWalkerThroughAmount++;
					floor.rooms[(int)startRoom.adjacentRoomIndices[i]].exitWalkerThrough		= true;
					}
				else
					{
					exitReachable					+= ExitWalkerRoom (floor, worldParameters, floor.rooms[(int)startRoom.adjacentRoomIndices[i]]);
					}
				}
			if (exitReachable == 0)
				{
				floor.rooms[(int)startRoom.adjacentRoomIndices[i]].exitWalkerThroughAmount++;
				floor.rooms[(int)startRoom.adjacentRoomIndices[i]].exitWalkerThrough		= true;
				}
			}
		for (int i = 0; i < startRoom.adjacentCorridorIndices.length; i++)
			{
			if (floor.corridors[(int)startRoom.adjacentCorridorIndices[i]].exitWalkerThrough == false)
				{
				exitReachable						+= ExitWalkerCorridor (floor, worldParameters, floor.corridors[(int)startRoom.adjacentCorridorIndices[i]]);
				}
			floor.corridors[(int)startRoom.adjacentCorridorIndices[i]].exitWalkerThroughAmount++;
			floor.corridors[(int)startRoom.adjacentCorridorIndices[i]].exitWalkerThrough		= true;
			}

		return exitReachable;
		}

	// Functions for all Dead Ends:
	public virtual void SetDeadEnds (Floor floor, WorldParameters worldParameters)
		{
		bool[] dirFlags;
		bool north;
		bool east;
		bool south;
		bool west;
	
		for (int i = 1; i < worldParameters.floorSizeX - 1; i += 2)
			{
			for (int j = 1; j < worldParameters.floorSizeX - 1; j += 2)
				{
				if (floor.grid[i, j] == (int)RoomType.CorridorRoom || floor.grid[i, j] == (int)RoomType.Corridor)
					{
					// Flags are ordered north, east, south, west.
					dirFlags			= GetTileDirectionFlags (floor, i, j);
					north				= dirFlags[0];
					east				= dirFlags[1];
					south				= dirFlags[2];
					west				= dirFlags[3];
					// Runs once, so each continue skips the later checks. Only cells with exactly
					// one open side are recorded: west as 90, south as 0, north as 180 and east as
					// 270. Cells with no open side or several are skipped.
					for (int n = 0; n < 1; n++)
						{
						if (!north && !east && !south)	// if this is the only tile left
							{
							if (west)
								{
								// The Vector3 holds x, y and the orientation angle.
								floor.deadEnds.Push (new Vector3 (i, j, 90));
								continue;
								}
							}
						// if it has any available direction to exit
						if (!north && !east)
							{
							if (south && !west)
								{
								floor.deadEnds.Push (new Vector3 (i, j, 0));
								continue;
								}
							}
						if (north && !east && !south && !west)
							{
							floor.deadEnds.Push (new Vector3 (i, j, 180));
							continue;
							}
						if (!north)
							{
							if (east && !south && !west)
								{
								floor.deadEnds.Push (new Vector3 (i, j, 270));
								continue;
								}
							}
						}
					}
				}
			}
		}
	public virtual void UpGroundLevelOnDeadEndWalls (Floor floor)
		{
		int[] orientationIncs;
		
		for (int i = 0; i < floor.deadEnds.length; i++)
			{
			// deadEnds entries are read through dynamic, so x, y and z are looked up at run time;
			// dead ends at ground level 0 are left alone.
			if (groundLevelGrid[(int)((dynamic)floor.deadEnds[i]).x, (int)((dynamic)floor.deadEnds[i]).y] > 0)
				{
				// OrientationIncs turns the stored angle into a grid offset, and the tile at that
				// offset takes the dead end's ground level.
				orientationIncs										= OrientationIncs ((int)((dynamic)floor.deadEnds[i]).z);
				groundLevelGrid[(int)((dynamic)floor.deadEnds[i]).x + orientationIncs[0], (int)((dynamic)floor.deadEnds[i]).y + orientationIncs[1]]		= groundLevelGrid[(int)((dynamic)floor.deadEnds[i]).x, (int)((dynamic)floor.deadEnds[i]).y];
				}
			}
		}
	public virtual void RemoveDeadEnds (Floor floor, WorldParameters worldParameters)
		{
		Vector2[] tileIncs;

		// Each cycle rescans, so ends exposed by the previous cycle can be shortened again; the
		// cycle count caps how far a dead end shrinks.
		for (int cycles = 0; cycles < worldParameters.deadEndShorteningCycles; cycles++)
			{
			for (int x = 1; x < worldParameters.floorSizeX - 1; x += 2)
				{
				for (int y = 1; y < worldParameters.floorSizeX - 1; y += 2)
					{
					// WalkerIncs gives the open directions from this cell as unit steps.
					tileIncs				= (Vector2[])WalkerIncs (floor, x, y).ToBuiltin (typeof (Vector2));
					
					// if the tile has only one way to go
					if (floor.grid[x, y] == (int)RoomType.Corridor && tileIncs.Length > 1)
						{
						continue;
						}
					// With one way out and StopDeadEnd false, the cell and the link tile one step
					// toward its neighbour are cleared, with chance removeDeadEndiness; 0.3
					// removes about 3 in 10 eligible ends per cycle.
					if (tileIncs.Length == 1 && !StopDeadEnd (floor, x, y))
						{
						if (Random.value >= worldParameters.removeDeadEndiness)
							continue;
						
						floor.grid[x, y]											= 0;
						floor.grid[x + (int)tileIncs[0].x, y + (int)tileIncs[0].y]	= 0;
						}
					else if (!StopDeadEnd (floor, x, y) && floor.grid[x, y] == (int)RoomType.Corridor)
						{
						floor.grid[x, y]											= 0;
						}
					}
				}
			}
		}
	/// <summary>
	/// Repeatedly turns Corridor tiles with exactly one Corridor neighbour and no Room neighbour
	/// into Wall, and returns how many Corridor tiles remain.
	/// </summary>
	public virtual int RemoveAllDeadEnds (Floor floor)
		{
		int loopCount							= CountTiles (floor.grid, RoomType.Corridor);
		
		int[] adjacentTiles;
		int previousLoopCount					= -1;
		int adjacentValues						= 0;
		int i;
		int y;
		int removeDeadsCounter					= 0;
		
		i = 0;
		// Stops after a pass that removes nothing, or after 10000 passes.
		while (i < 10000 && previousLoopCount != loopCount)
			{
			previousLoopCount						= loopCount;
			removeDeadsCounter						= 0;
			
			// Covers the whole grid, and changes apply in place, so a tile cleared earlier in a
			// pass can make a later tile a dead end in that same pass.
			for (int x = 0; x < floor.grid.GetLength (0); x++)
				{
				for (y = 0; y < floor.grid.GetLength (1); y++)
					{
					if (floor.grid[x, y] == (int)RoomType.Corridor)
						{
						adjacentTiles			= AdjacentTilesOnGrid (floor.grid, x, y);
						adjacentValues			= 0;
						for (int n = 0; n < 4; n++)
							{
							if (adjacentTiles[n] == (int)RoomType.Corridor)
								{
								adjacentValues			+= 1;
								}
							else if (adjacentTiles[n] == (int)RoomType.Room)
								{
								// 12 keeps the count from ever equalling 1, whatever the other
								// neighbours add.
								adjacentValues			= 12;	// this way it will not count as a dead end
								}
							}
						// A tile with no Corridor neighbour scores 0 and is kept.
						if (adjacentValues == 1)	// a dead end
							{
							removeDeadsCounter			+= 1;
							// corridorSystemGrid is indexed with floor.grid's coordinates, so it
							// must be at least as large.
							corridorSystemGrid[x, y]	= 0;
							floor.grid[x, y]			= (int)RoomType.Wall;
							}
						}
					}
				}
			// With 10 corridor tiles, a pass removing 3 leaves 7; the next pass removes none, so
			// the loop ends and returns 7.
			loopCount								-= removeDeadsCounter;
			i++;
			}
		return loopCount;
		}
	/// <summary>
	/// Recursively follows corridor cells from (x, y) without turning back along lastIncs, and at
	/// each end either backtracks or records a dead end.
	/// </summary>
	public virtual void DeadEndWalker (Floor floor, WorldParameters worldParameters, int x, int y, Vector2 lastIncs)
		{
		var wallWalkDirections	= WalkerIncs (floor, x, y);
			
		if (wallWalkDirections.length > 0)
			{
			for (int i = 0; i < wallWalkDirections.length; i++)
				{
				// Drops the direction that leads back to the cell just left.
				if (((Vector2)wallWalkDirections[i]).x == -lastIncs.x && ((Vector2)wallWalkDirections[i]).y == -lastIncs.y)
					{
					wallWalkDirections.RemoveAt (i);
					}
				}
			}
		
		if (wallWalkDirections.length > 0)
			{
			for (int i = 0; i < wallWalkDirections.length; i++)
				{
				// Cells are two tiles apart, so each unit step is doubled; the step taken becomes
				// the next call's lastIncs.
				DeadEndWalker (floor, worldParameters, x + (int)(((Vector2)wallWalkDirections[i]).x * 2), y + (int)(((Vector2)wallWalkDirections[i]).y * 2), (Vector2)wallWalkDirections[i]);
				}
			}
		
		else if (Random.value < worldParameters.removeDeadEndiness)
			{
			// At an end, DeadEndBackTracker runs from here with chance removeDeadEndiness;
			// otherwise the end is recorded.
			DeadEndBackTracker (floor, x, y, Vector2.zero);
			}
		
		else
			{
			// The orientation comes from the direction of arrival through IncsToOrientation.
			floor.deadEnds.Push (new Vector3 (x, y, IncsToOrientation ((int)lastIncs.x, (int)lastIncs.y)));
			}
		}
	}
