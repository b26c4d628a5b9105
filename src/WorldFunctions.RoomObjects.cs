/*
 * Fills one generated room of a floor with world-object instances and enemy markers.
 * AddObjectsAndEnemiesToRoom first sets budgets for large, medium and wall objects and for enemies
 * from the room's area and its detail type. It then decides whether the room holds a treasure
 * chest and runs setup for the room's architecture, which may fix the chest tile in
 * ulCornerIsAJourney or queue a power position. Turrets and fuseboxes, the quest face, puddles,
 * cobwebs, barrels, the altar, shrines, wall, large and medium objects and finally enemies are
 * placed in that order. room.objectGrid is shared occupancy state: each stage marks the tiles it
 * uses, and the Eligible* lists built by later stages skip them, so reordering stages changes what
 * can go where.
 */
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
	/// <summary>
	/// Returns nothing and changes the room in place (objectGrid, detailType, treasureLevel,
	/// extraGrid, auxArray, challengeRoomLevel, worldObjectInstances). It also pushes onto
	/// class-level collections such as tilesToClearInTheEnd, currentPowerWOIPosNeeded,
	/// floor.lockedDoors and currentCockroaches.
	/// </summary>
	virtual public void AddObjectsAndEnemiesToRoom (Floor floor, Room room, WorldParameters worldParameters)
	{
		//add objects
		if (room.objectGrid == null)
			room.objectGrid = new int[room.sizeX, room.sizeY];
			
		// Arrays are references, so assignedGrid and room.objectGrid are the same array. Every
		// mark written through assignedGrid stays on the room.
		int[,] assignedGrid = room.objectGrid;	
		Vector3 center = new Vector3 ();
		
		// Budgets scale with floor area. For example, a 4x3 room with wOsLargePerSquare 0.25 gets
		// RoundToInt(12 * 0.25) = 3 large objects.
		int maxObjectsLarge = Mathf.RoundToInt(room.sizeX * room.sizeY * room.detailType.wOsLargePerSquare);
		int maxObjectsMedium = Mathf.RoundToInt(room.sizeX * room.sizeY * room.detailType.wOsMediumPerSquare);
		// The small budget comes from the wall density and is used only by the wall-hugging loop
		// further down.
		int maxObjectsSmall = Mathf.RoundToInt(room.sizeX * room.sizeY * room.detailType.wOsWallPerSquare);
		int maxNMEs = Mathf.RoundToInt(room.sizeX * room.sizeY * room.detailType.nMEsPerSquare);
		
		// A budget of exactly one enemy becomes two when Random.value is below 0.65.
		if (maxNMEs == 1)
		if (!(UnityEngine.Random.value >= 0.65f))
			maxNMEs += 1;
		
		bool naturalTreasure;
		// The default chance comes from worldParameters. Cell blocks replace it with a flat 50%,
		// and 5x5 ceremonial chambers with the chestRoomRateCCBig control.
		naturalTreasure = (UnityEngine.Random.value < worldParameters.chestRoomRate);
		if (room.detailType.architectureType == ArchitectureType.CellBlock)
			naturalTreasure = (UnityEngine.Random.value < 0.50f);
		if ((room.detailType.architectureType == ArchitectureType.CeremonialChamber) && (room.sizeX == 5) && (room.sizeY == 5))
			naturalTreasure = (UnityEngine.Random.value < GlobalControl("chestRoomRateCCBig"));
		// Library rooms later read treasureLevel above 0 as treasure, so this increment also feeds
		// that check.
		if (naturalTreasure) {
			room.treasureLevel = room.treasureLevel + 1;
		}
		
		WorldObject wO = null;
		WorldObject five = null;
		WorldObjectInstance wOI = null;
				
		//special case :: floor 1, architecture which can have additional cobwebby corners and lights
		int rO;
		Quaternion quat = Quaternion.identity;
		bool universalObject = false;
		Array posArray = null;
		Array posArrayB = null;
		Array upperPosArray = null;
		Array wallPosArray = null;
		int rnd = 0;
		int rndX = 0;
		int rndY = 0;
		int rndX2x = 0;
		int rndY2x = 0;
		bool setOrientation = false;
		// When setOrientation is true, the first large object (the chest) goes on this room-local
		// tile, and subAmount is passed to P as its height. Stages that work in world coordinates
		// subtract the room origin before leaving it here.
		Vector2 ulCornerIsAJourney = Vector2.zero;
		int subAmount = 0;
		// Holds the cell-block door tile to be locked, in room-local coordinates.
		Vector2 lrCornerIsAJourney = Vector2.zero;
		Vector2 upperEntrance = Vector2.zero;
		// True once an upper arcade grid is built. It enables the arcade barrel skip, and it makes
		// loot crates go to upper arcade positions.
		bool arcadeLitUp = false;
		Vector3 universalVec3 = Vector3.zero;
		int[] orientationIncs = null;
		Vector2 rndOH = Vector2.zero;
		float posX;
		int r0 = 0;
		int r1;
		int r2;
		
		// Only rooms on floor type 0 can get upper connections: rooms of the listed architectures
		// and rooms with combo partners are excluded. x and y of the result are codes for aux rows
		// 0 and 1. Zero means no connection; 3 and 2 choose the special branches below.
		if ((floor.typeIndex == 0) && (room.detailType.architectureType != ArchitectureType.AltarRoom) && (room.detailType.architectureType != ArchitectureType.MasterRoom) && (room.detailType.architectureType != ArchitectureType.Chasms) && (room.detailType.architectureType != ArchitectureType.BubbleRoom) && (room.detailType.architectureType != ArchitectureType.Sewers) && (room.detailType.architectureType != ArchitectureType.Pipe) && (room.comboPartners.length == 0))
		{
			upperEntrance = CreateUpperEntranceAndExit(floor, room, true, true);
			
			if (upperEntrance.x != 0)
			{
			// A nonzero y turns the room into detail type 1 of floor type 0 and gives it an upper
			// arcade. It also sets the class-level flags read by other generation steps.
			if (upperEntrance.y != 0)
			{
				room.detailTypeIndex = 1;
				room.detailType = worldArrays.floorTypes[0].roomDetailTypes[1];
				
				room.extraGrid = GetUpperArcade(room);
				arcadeLitUp = true;
				
				connectedEnclaveToAnnex = false;
				secretSwitchInUse = true;
				
				// Code 3 uses aux row 1. Entries 9 and 10 give a start tile, entries 3 and 4 the
				// middle and entries 6 and 7 the end of a secret passage.
				if (upperEntrance.y == 3)
				{
					// If the start tile's floor cell is 3, the room that owns it gets a boulder
					// (2) there. Otherwise the tile is marked as the passage start.
					if (floor.grid[AuxValue(room, 1, 9), AuxValue(room, 1, 10)] == 3)
					{
						Room linkedRoom1 = floor.rooms[floor.indexGrid[AuxValue(room, 1, 9), AuxValue(room, 1, 10)]];
						if (linkedRoom1.objectGrid == null)
							linkedRoom1.objectGrid = new int[linkedRoom1.sizeX, linkedRoom1.sizeY];
						
						// floor.indexGrid maps the world tile to its room. Subtracting that room's
						// origin converts the tile to its local objectGrid index.
						linkedRoom1.objectGrid[AuxValue(room, 1, 9) - linkedRoom1.originX, AuxValue(room, 1, 10) - linkedRoom1.originY] = 2; //block start alcove tile with boulder
						// The queued angle is the reverse of entry 8. For example, 270 gives
						// Repeat(450, 360) = 90.
						tilesToClearInTheEnd.Push(new Vector3(AuxValue(room, 1, 9), AuxValue(room, 1, 10), Mathf.Repeat(AuxValue(room, 1, 8) + 180, 360)));
					}
					else
					{
						tilesToClearInTheEnd.Push(new Vector3(AuxValue(room, 1, 9), AuxValue(room, 1, 10), Mathf.Repeat(AuxValue(room, 1, 8) + 180, 360)));
						int sX = AuxValue(room, 1, 9);
						int sY = AuxValue(room, 1, 10);
						floor.secretPassageGrid[sX, sY] = 115; //set secret passage start tile
					}
					upperGrid[AuxValue(room, 1, 1), AuxValue(room, 1, 2)] = 1; //cobweb corner for INCOMING room
					upperGrid[AuxValue(room, 1, 3), AuxValue(room, 1, 4)] = 1; //cobweb corner for THIS room
					
					int fPSX = AuxValue(room, 1, 3);
					int fPSY = AuxValue(room, 1, 4);
					floor.secretPassageGrid[fPSX, fPSY] = 100; //set secret passage to middle
					int fPEX = AuxValue(room, 1, 6);
					int fPEY = AuxValue(room, 1, 7);
					
					floor.secretPassageGrid[fPEX, fPEY] = 110; //set secret passage to end
					
					// A second clear entry is queued for the start tile. It faces from the start
					// (9, 10) toward the end (6, 7), with the grid step converted to an angle by
					// IncsToOrientation.
					if (AuxValue(room, 1, 0) == 3) //i.e; EX, EY are incoming room doors
						tilesToClearInTheEnd.Push(new Vector3(AuxValue(room, 1, 9), AuxValue(room, 1, 10), IncsToOrientation(AuxValue(room, 1, 6) - AuxValue(room, 1, 9), AuxValue(room, 1, 7) - AuxValue(room, 1, 10))));
				}
				else if (upperEntrance.y == 2)
				{
					// Code 2 reads the tile from entries 7 and 8 and the angle from entry 5. It
					// then draws value 1 on upperGrid along the line from (1, 2) to (3, 4).
					tilesToClearInTheEnd.Push(new Vector3(AuxValue(room, 1, 7), AuxValue(room, 1, 8), Mathf.Repeat(AuxValue(room, 1, 5) + 180, 360)));
					SetUpperGridLine(AuxValue(room, 1, 1), AuxValue(room, 1, 2), AuxValue(room, 1, 3), AuxValue(room, 1, 4), 1, floor.typeIndex);
				}
				else
				{
					tilesToClearInTheEnd.Push(new Vector3(AuxValue(room, 1, 6), AuxValue(room, 1, 7), Mathf.Repeat(AuxValue(room, 1, 5) + 180, 360)));
				}
			}
			else if (room.detailType.architectureType == ArchitectureType.Arcade)
			{
			if (UnityEngine.Random.value < GlobalControl("upperArcadeRate"))
			{
				room.extraGrid = GetUpperArcade(room);
				arcadeLitUp = true;
			}
			else
			{
				((Array)room.auxArray[0])[0] = 0;
			}
			}
			
			if (arcadeLitUp)
			{
				// The same codes as above, applied to aux row 0. Unlike row 1, the incoming cobweb
				// corner is set after the branch for every code.
				if (upperEntrance.x == 3)
				{
					if (floor.grid[AuxValue(room, 0, 9), AuxValue(room, 0, 10)] == 3)
					{
						Room linkedRoom = floor.rooms[floor.indexGrid[AuxValue(room, 0, 9), AuxValue(room, 0, 10)]];
						if (linkedRoom.objectGrid == null)
							linkedRoom.objectGrid = new int[linkedRoom.sizeX, linkedRoom.sizeY];
						
						linkedRoom.objectGrid[AuxValue(room, 0, 9) - linkedRoom.originX, AuxValue(room, 0, 10) - linkedRoom.originY] = 2; //block start alcove tile with boulder
						tilesToClearInTheEnd.Push(new Vector3(AuxValue(room, 0, 9), AuxValue(room, 0, 10), Mathf.Repeat(AuxValue(room, 0, 8) + 180, 360)));
					}
					else
					{
						tilesToClearInTheEnd.Push(new Vector3(AuxValue(room, 0, 9), AuxValue(room, 0, 10), Mathf.Repeat(AuxValue(room, 0, 8) + 180, 360)));
						int sX = AuxValue(room, 0, 9);
						int sY = AuxValue(room, 0, 10);
						floor.secretPassageGrid[sX, sY] = 115; //set secret passage start tile
					}
					
					upperGrid[AuxValue(room, 0, 3), AuxValue(room, 0, 4)] = 1; //cobweb corner for THIS room
					floor.secretPassageGrid[AuxValue(room, 0, 3), AuxValue(room, 0, 4)] = 100; //set secret passage to middle
					floor.secretPassageGrid[AuxValue(room, 0, 6), AuxValue(room, 0, 7)] = 110; //set secret passage to end
					
					if (AuxValue(room, 0, 0) == 3)
					{
						tilesToClearInTheEnd.Push(new Vector3(AuxValue(room, 0, 9), AuxValue(room, 0, 10), IncsToOrientation(AuxValue(room, 0, 6) - AuxValue(room, 0, 9), AuxValue(room, 0, 7) - AuxValue(room, 0, 10))));
					}
				}
				else if (upperEntrance.x == 2)
				{
					tilesToClearInTheEnd.Push(new Vector3(AuxValue(room, 0, 7), AuxValue(room, 0, 8), Mathf.Repeat(AuxValue(room, 0, 5) + 180, 360)));
					SetUpperGridLine(AuxValue(room, 0, 1), AuxValue(room, 0, 2), AuxValue(room, 0, 3), AuxValue(room, 0, 4), 1, floor.typeIndex);
				}
				else
					tilesToClearInTheEnd.Push(new Vector3(AuxValue(room, 0, 6), AuxValue(room, 0, 7), Mathf.Repeat(AuxValue(room, 0, 5) + 180, 360)));
				
				upperGrid[AuxValue(room, 0, 1), AuxValue(room, 0, 2)] = 1;
				// Rooms with two aux rows also get row 1's entry (1, 2) marked on upperGrid.
				if (room.auxArray.length > 1)
					upperGrid[AuxValue(room, 1, 1), AuxValue(room, 1, 2)] = 1;
				
				// Returns a room-local tile in x and y and a height in z. With treasure this
				// becomes the chest spot. Otherwise it is converted to world space by P, raised by
				// 10.4 + 12.8, and queued with the room index as a required power position.
				universalVec3 = GetUpperArcadePrimeRE(room.extraGrid);
				if (naturalTreasure) {
					ulCornerIsAJourney.x = universalVec3.x;
					ulCornerIsAJourney.y = universalVec3.y;
					subAmount = (int)universalVec3.z;
				}
				else {
					universalVec3 = P((int)(universalVec3.x + room.originX), (int)(universalVec3.y + room.originY), (int)universalVec3.z);
					Vector4 ops = new Vector4(universalVec3.x, universalVec3.y+10.4f+12.8f, universalVec3.z, room.arrayIndex);
					currentPowerWOIPosNeeded.Push(ops);
				}
				
				orientationIncs = null;
				wO = floor.type.traps[12];
				center = P(AuxValue(room, 0, 1), AuxValue(room, 0, 2), 1);
				if (AuxValue(room, 0, 0) == 1)
				{
					quat = Quaternion.Euler(0, AuxValue(room, 0, 5), 0);
					orientationIncs = OrientationIncs((int)Mathf.Repeat(AuxValue(room, 0, 5) + 180, 360));
				}
				else if (AuxValue(room, 0, 0) == 2)
				{
					quat = Quaternion.Euler(0, AuxValue(room, 0, 9) + 180, 0);
					orientationIncs = OrientationIncs(AuxValue(room, 0, 9));
				}
				else
				{
					quat = Quaternion.Euler(0, AuxValue(room, 0, 11) + 180, 0);
					orientationIncs = OrientationIncs(AuxValue(room, 0, 11));
				}
				
				AddWorldObjectInstance(room, center, quat, wO, 12, true, new Vector2(AuxValue(room, 0, 1), AuxValue(room, 0, 2)), null);
				
				// traps[11] goes on a random medium wall position, and the tile is marked 88.
				posArray = EligibleWallPositionsMedium (room, room.sizeX, room.sizeY, assignedGrid);
				rnd = UnityEngine.Random.Range(0, posArray.length);
				rndX = (int)PosAt(posArray, rnd).x;
				rndY = (int)PosAt(posArray, rnd).y;
				
				center = P(room.originX + rndX, room.originY + rndY, 0);
				quat = Quaternion.Euler(0, PosAt(posArray, rnd).z, 0);
				wO = floor.type.traps[11];
				// The link vector (room index, -1, last instance index) points at the traps[12]
				// instance, because it was the last instance added before this call.
				AddWorldObjectInstance(room, center, quat, wO, 11, true, new Vector2(room.originX + rndX, room.originY + rndY), new Vector3[]{new Vector3(room.arrayIndex, -1, room.worldObjectInstances.length-1)});
				assignedGrid[rndX, rndY] = 88;
				posArray.Clear();
				
				// shrines[10] sits one grid step from the traps[12] tile, offset by
				// orientationIncs. Its tile is recorded as (-1, -1).
				center = P(AuxValue(room, 0, 1) + orientationIncs[0], AuxValue(room, 0, 2) + orientationIncs[1], 1);
				AddWorldObjectInstance(room, center, Quaternion.identity, floor.type.shrines[10], 10, true, new Vector2(-1,-1), null);
			}
			}
		}
		//end arcade detail
		
		SetRoomVariant(floor, room);
		// objectsDisabled gates the quest face, the shrine, and the whole wall/large/medium object
		// block that starts further down.
		bool objectsDisabled = room.detailType.dontPlaceWOIs;
		
		if (room.detailType.architectureType == ArchitectureType.AltarRoom)
			maxNMEs = 0;
		
		// Spikes rooms whose sizes do not sum to 6 (so not 3x3) get objects even if their detail
		// type disables them.
		if (room.detailType.architectureType == ArchitectureType.SpikesRoom)
		if (((room.sizeX + room.sizeY) != 6)) {
			objectsDisabled = false;
		}
		
		bool hasSpikeRoom = false;
		// Rooms whose sizes sum to more than 6 can become challenge rooms. This needs a random
		// draw below challengeRoomRate and CanBeChallengeRoom to pass, and it adds two enemies.
		if (((room.sizeX + room.sizeY) > 6) && ((UnityEngine.Random.value < GlobalControl("challengeRoomRate")) && CanBeChallengeRoom(floor, room))) {
			room.challengeRoomLevel = 1;
			maxNMEs = maxNMEs + 2;
		}
		
		if (room.detailType.architectureType == ArchitectureType.MiniMaze)
			CreateMiniMaze(room);
			
		if (room.detailType.architectureType == ArchitectureType.Cave)
		{
			CreateCave(floor, room, assignedGrid);
			RearrangeRoomLightsForCave(floor, room);
		}
		
		if (room.detailType.architectureType == ArchitectureType.CeremonialChamber)
		{
			// Returns the chest tile in room-local coordinates, with x above 0 meaning one was
			// found. With treasure, the tile is also locked as type 1 in world coordinates and
			// needs a copper key.
			ulCornerIsAJourney = CreateCeremonialChamber(floor, room, naturalTreasure);
			
			if (ulCornerIsAJourney.x > 0)
			{
				setOrientation = true;
				if (naturalTreasure) {
					currentCopperKeyAmount++;
					floor.lockedDoors.Push(new Vector3(room.originX + ulCornerIsAJourney.x, room.originY + ulCornerIsAJourney.y, 1));
				}
			}
		}
		else if (room.detailType.architectureType == ArchitectureType.SpikesRoom)
		if (((room.sizeX + room.sizeY) == 6)) {
			CreateSpikesRoom3x3(floor, room);
			// A 3x3 spikes room gets no large objects, so no chest loop runs unless the treasure
			// rule below restores one.
			maxObjectsLarge = 0;
		}
		else
		{
			Vector3 answ;
			// x and y come back as a world tile and z as a height. Without treasure they become a
			// required power position; with treasure they are made room-local for the chest.
			answ = CreateSpikesRoomLarge(floor, room);
			
			ulCornerIsAJourney = new Vector2(answ.x, answ.y);
			subAmount = (int)answ.z;
			if (!naturalTreasure)
			{
				Vector3 powerPos2 = P((int)ulCornerIsAJourney.x, (int)ulCornerIsAJourney.y, subAmount);
				currentPowerWOIPosNeeded.Push(new Vector4(powerPos2.x, powerPos2.y, powerPos2.z, room.arrayIndex));
			}
			else
			{
				setOrientation = true;
				ulCornerIsAJourney.x -= room.originX;
				ulCornerIsAJourney.y -= room.originY;
			}
			// Set only for spikes rooms whose sizes do not sum to 6. It selects fancy fusebox
			// positions and a specific enemy type later.
			hasSpikeRoom = true;
		}
		else if (room.detailType.architectureType == ArchitectureType.Study)
		{
			CreateStudy(floor, room);
			
			// When aux entry 11 is 0, traps[12] goes on tile (12, 13) rotated by entry 14. Entries
			// 15 and 16 give the world tile used for power or for the chest.
			if (AuxValue(room, 0, 11) == 0)
			{
				wO = floor.type.traps[12];
				center = P(AuxValue(room, 0, 12), AuxValue(room, 0, 13), 0);
				quat = Quaternion.Euler(0, AuxValue(room, 0, 14), 0);
				
				AddWorldObjectInstance(room, center, quat, wO, 6, true, new Vector2(AuxValue(room, 0, 12), AuxValue(room, 0, 13)), null);
				
				subAmount = 0;
				
				ulCornerIsAJourney = new Vector2(AuxValue(room, 0, 15), AuxValue(room, 0, 16));
				
				if (!naturalTreasure) {
					Vector3 powerPos = P((int)ulCornerIsAJourney.x, (int)ulCornerIsAJourney.y, subAmount);
					currentPowerWOIPosNeeded.Push(new Vector4(powerPos.x, powerPos.y, powerPos.z, room.arrayIndex));
				}
				else {
					setOrientation = true;
					ulCornerIsAJourney.x -= room.originX;
					ulCornerIsAJourney.y -= room.originY;
				}
			}
		}
		else if (room.detailType.architectureType == ArchitectureType.Library)
		{
			// Library aux entry 0 is the code. Code 1 takes a random upper position as the spot
			// and removes it from the list. Code 2 uses the clamped entries 3 and 4, or
			// PushPowerWOIPosOptionalUpperRound when entry 3 is negative.
			CreateLibrary(floor, room);
			RearrangeRoomLightsForLibrary(floor, room);
			
			if (room.treasureLevel > 0)
				naturalTreasure = true;
			
			if (AuxValue(room, 0, 0) == 1)
			{
				upperPosArray = EligibleUpperPositions(floor, room, true);
				subAmount = 1;
				
				int rndUpper = UnityEngine.Random.Range(0, upperPosArray.length);
				ulCornerIsAJourney.x = PosAt(upperPosArray, rndUpper).x + room.originX;
				ulCornerIsAJourney.y = PosAt(upperPosArray, rndUpper).y + room.originY;
				upperPosArray.RemoveAt(rndUpper);
			}
			else if (AuxValue(room, 0, 0) == 2)
			{
				subAmount = 1;
				
				if (AuxValue(room, 0, 3) >= 0)
				{
					// Clamping keeps the tile inside the room. For example, originX 10 and sizeX 4
					// limit x to 10 through 13.
					ulCornerIsAJourney.x = Mathf.Clamp(AuxValue(room, 0, 3), room.originX, room.originX + room.sizeX - 1);
					ulCornerIsAJourney.y = Mathf.Clamp(AuxValue(room, 0, 4), room.originY, room.originY + room.sizeY - 1);
				}
				else 	
					PushPowerWOIPosOptionalUpperRound(room);
			}
			
			// Unlike other architectures, a library pushes an optional power position, not a
			// required one. The else belongs to the treasure test.
			if ((AuxValue(room, 0, 0) == 1) || ((AuxValue(room, 0, 0) == 2) && (AuxValue(room, 0, 3) >= 0)))
			if (!naturalTreasure) {
				Vector3 powerPos3 = P((int)ulCornerIsAJourney.x, (int)ulCornerIsAJourney.y, 1);
				currentPowerWOIPosOptional.Push(new Vector4(powerPos3.x, powerPos3.y, powerPos3.z, room.arrayIndex));
			}
			else {
				setOrientation = true;
				ulCornerIsAJourney.x -= room.originX;
				ulCornerIsAJourney.y -= room.originY;
			}
		}
		else if (room.detailType.architectureType == ArchitectureType.BubbleRoom)
		{
			// Corners are tried in order 0 to 3. The first at height 1, without stairs and with
			// access, becomes the chest spot at height 1, and setOrientation blocks the corners
			// after it.
			if ((room.bubbleRoomData.cornerHeight[0] == 1) && (!room.bubbleRoomData.cornerStairs[0]) && (room.bubbleRoomData.cornerHasAccess[0])) {
				setOrientation = true;
				subAmount = 1;
				ulCornerIsAJourney.x = room.sizeX - 2;
				ulCornerIsAJourney.y = room.sizeY - 1;
			}
			
			if ((room.bubbleRoomData.cornerHeight[1] == 1) && (!room.bubbleRoomData.cornerStairs[1]) && (room.bubbleRoomData.cornerHasAccess[1]) && (!setOrientation)) {
				setOrientation = true;
				subAmount = 1;
				ulCornerIsAJourney.x = room.sizeX - 1;
				ulCornerIsAJourney.y = 1;
			}
			
			if ((room.bubbleRoomData.cornerHeight[2] == 1) && (!room.bubbleRoomData.cornerStairs[2]) && (room.bubbleRoomData.cornerHasAccess[2]) && (!setOrientation)) {
				setOrientation = true;
				subAmount = 1;
				ulCornerIsAJourney.x = 1;
				ulCornerIsAJourney.y = 0;
			}
			
			if ((room.bubbleRoomData.cornerHeight[3] == 1) && (!room.bubbleRoomData.cornerStairs[3]) && (room.bubbleRoomData.cornerHasAccess[3]) && (!setOrientation)) {
				setOrientation = true;
				subAmount = 1;
				ulCornerIsAJourney.x = 0;
				ulCornerIsAJourney.y = room.sizeY - 2;
			}
		}
		
		int isDouble = 1;
		Vector3[] posArrDub = null;
		
		// Only the three turret variants place turrets and fuseboxes.
		if ((room.gameplayVariant == Variant.TurretsAndSkulls) || (room.gameplayVariant == Variant.TurretsAndMelee) || (room.gameplayVariant == Variant.TurretsAndMage))
		{
			// Two turrets are used with probability doubleTurretRate, except in bubble rooms.
			if (!(UnityEngine.Random.value >= worldParameters.doubleTurretRate))
			{
				if (room.detailType.architectureType != ArchitectureType.BubbleRoom)
					isDouble = 2;
			}
			
			wO = floor.type.traps[6];
			bool hasMasterRoomTurretException = false;
			
			//determine space of single or double turrets to be created
			if (isDouble == 1)
			{
				// The room centre uses integer division first, so sizeX 5 gives x = 2. A nonzero
				// masterGrid cell there cancels this turret and also the fusebox below.
				rndX = Mathf.FloorToInt(room.sizeX / 2);
				rndY = Mathf.FloorToInt(room.sizeY / 2);
				
				if ((room.masterGrid != null) && (room.masterGrid[rndX,rndY] != 0)) {
					hasMasterRoomTurretException = true;
				}
				if (!hasMasterRoomTurretException)
				{
				
				center = P(room.originX + rndX, room.originY + rndY, 0);
				AddWorldObjectInstance(room, center, Quaternion.identity, wO, 6, true, new Vector2(room.originX + rndX, room.originY + rndY), null);
				assignedGrid[rndX, rndY] = 2;
				
				// posArrDub links the fusebox to its turret instances as (room index, -1, instance
				// index).
				posArrDub = new Vector3[1];
				posArrDub[0] = new Vector3(room.arrayIndex , -1, room.worldObjectInstances.length-1);
				}
			}
			else
			{
				// Two turrets split the longer axis at one quarter and three quarters. For
				// example, 8x4 gives x = 2 and 6 with y = 2. In a square room each x is randomly
				// one or two quarters, and the y values are one and three quarters.
				if (room.sizeX > room.sizeY)
				{
					rndX = Mathf.RoundToInt(room.sizeX / 4);
					rndX2x = 3*Mathf.RoundToInt(room.sizeX / 4);
					
					rndY = Mathf.FloorToInt(room.sizeY / 2);
					rndY2x = rndY;
				}
				else if (room.sizeY > room.sizeX)
				{
					rndY = Mathf.RoundToInt(room.sizeY / 4);
					rndY2x = 3*Mathf.RoundToInt(room.sizeY / 4);
					
					rndX = Mathf.FloorToInt(room.sizeX / 2);
					rndX2x = rndX;
				}
				else
				{
					
					rndX = Mathf.RoundToInt(room.sizeX / 4) * UnityEngine.Random.Range(1, 3);
					rndX2x = Mathf.RoundToInt(room.sizeX / 4) * UnityEngine.Random.Range(1, 3);
					
					rndY = Mathf.RoundToInt(room.sizeY / 4);
					rndY2x = 3*Mathf.RoundToInt(room.sizeY / 4);
				}
				
				bool[] needZeroOut = new bool[2];
				
				//if master grid 
				if (room.masterGrid != null)
				{
					// When a turret tile is raised on masterGrid, the four neighbours are tried in
					// order +x, -x, +y, -y, clamped to the room. If all are raised, that turret is
					// dropped through needZeroOut.
					if (room.masterGrid[rndX,rndY] != 0)
						if (room.masterGrid[Mathf.Clamp(rndX+1,0,room.sizeX-1), rndY] == 0)
							rndX = rndX+1;
						else if (room.masterGrid[Mathf.Clamp(rndX-1,0,room.sizeX-1), rndY] == 0)
							rndX = rndX-1;
						else if (room.masterGrid[rndX, Mathf.Clamp(rndY+1,0,room.sizeY-1)] == 0)
							rndY = rndY+1;
						else if (room.masterGrid[rndX, Mathf.Clamp(rndY-1,0,room.sizeY-1)] == 0)
							rndY = rndY-1;
						else
						{
							needZeroOut[0] = true;
						}
						
					if (room.masterGrid[rndX2x,rndY2x] != 0)
						if (room.masterGrid[Mathf.Clamp(rndX2x+1, 0, room.sizeX-1), rndY2x] == 0)
							rndX2x = rndX2x+1;
						else if (room.masterGrid[Mathf.Clamp(rndX2x-1, 0, room.sizeX-1), rndY2x] == 0)
							rndX2x = rndX2x-1;
						else if (room.masterGrid[rndX2x, Mathf.Clamp(rndY2x+1, 0, room.sizeY-1)] == 0)
							rndY2x = rndY2x+1;
						else if (room.masterGrid[rndX2x, Mathf.Clamp(rndY2x-1, 0, room.sizeY-1)] == 0)
							rndY2x = rndY2x-1;
						else
						{
							needZeroOut[1] = true;
						}
				}
				
				// Both chosen tiles are marked 2 even when a turret is dropped. Master and bubble
				// rooms skip the marks.
				if ((room.detailType.architectureType != ArchitectureType.MasterRoom) && (room.detailType.architectureType != ArchitectureType.BubbleRoom))
				{
					assignedGrid[rndX, rndY] = 2;
					assignedGrid[rndX2x, rndY2x] = 2;
				}
				
				if (!needZeroOut[0]==true)
				{
				center = P(room.originX + rndX, room.originY + rndY, 0);
				if (room.masterGrid != null)
					center.y += room.masterGrid[rndX, rndY]*50;
				
				AddWorldObjectInstance(room, center, Quaternion.identity, wO, 6, true, new Vector2(room.originX + rndX, room.originY + rndY), null);
				}
				
				if (!needZeroOut[1]==true)
				{
				center = P(room.originX + rndX2x, room.originY + rndY2x, 0);
				if (room.masterGrid != null)
					center.y += room.masterGrid[rndX2x, rndY2x]*50;
				
				AddWorldObjectInstance(room, center, Quaternion.identity, wO, 6, true, new Vector2(room.originX + rndX2x, room.originY + rndY2x), null);
				}
				
				// With one turret dropped, only the newest instance is linked. With both placed,
				// the last two instances are linked.
				if ((needZeroOut[0] == true) || (needZeroOut[1] == true))
				{
					
					posArrDub = new Vector3[1];
					posArrDub[0] = new Vector3(room.arrayIndex, -1, room.worldObjectInstances.length-1);
				}
				else
				{
					posArrDub = new Vector3[2];
					posArrDub[0] = new Vector3(room.arrayIndex, -1, room.worldObjectInstances.length-2);
					posArrDub[1] = new Vector3(room.arrayIndex, -1, room.worldObjectInstances.length-1);
				}
			}
			
			if (!hasMasterRoomTurretException)
			{
			
			if (wallPosArray == null)
				wallPosArray = EligibleWallPositions (floor, room, room.sizeX, room.sizeY, false);
			
			int posArry = 1;
			Array fuseboxPositions = new Array();
			Vector4 picked;
			
			// Element 0 is the world position. Element 1 is a world tile in x and y with the angle
			// in z, and it is marked 100 in room-local coordinates.
			if (room.detailType.architectureType == ArchitectureType.BubbleRoom)
			{
				fuseboxPositions = GetBubbleRoomFuseboxPosition(floor, room);
				wO = floor.type.traps[10];
				Vector3 fuseboxTile = PosAt(fuseboxPositions, 1);
				AddWorldObjectInstance(room, (Vector3)fuseboxPositions[0], Quaternion.Euler(0, fuseboxTile.z, 0), wO, 10, true, new Vector2(fuseboxTile.x, fuseboxTile.y), posArrDub);
				assignedGrid[(int)(fuseboxTile.x - room.originX), (int)(fuseboxTile.y - room.originY)] = 100;
			}
			else
			{
				// Floor type 1 places two fuseboxes. Large spikes rooms take precomputed
				// positions, which are popped one per loop pass.
				if (floor.typeIndex == 1)
				{
					posArry = 2;
					
					if (hasSpikeRoom)
					fuseboxPositions = GetSpikesRoomFancyFuseboxPositions(room, posArry);
				}
				// The loop ends early when no wall positions remain.
				for (int i=0; i<posArry && wallPosArray.length > 0; i+=1)
				{
				
				if (fuseboxPositions.length == 0)
				{
					rnd = Mathf.RoundToInt(UnityEngine.Random.Range(0, wallPosArray.length));
					rndX = (int)PosAt(wallPosArray, rnd).x;
					rndY = (int)PosAt(wallPosArray, rnd).y;
					center = P(room.originX + rndX, room.originY + rndY, 0);
					quat = Quaternion.Euler(0, PosAt(wallPosArray, rnd).z, 0);
					// The neighbouring tile in the wall's direction is set to -1 in
					// addEnvFeaturesGrid.
					rndOH = OrientationIncsVector2(Mathf.RoundToInt(PosAt(wallPosArray, rnd).z) % 360);
					addEnvFeaturesGrid[(int)(room.originX + rndX + rndOH.x), (int)(room.originY + rndY + rndOH.y)] = -1;
				}
				else
				{
					// Precomputed entries hold the world position in x, y, z and the angle in w.
					// WorldToGrid recovers the tile, which is then made room-local.
					picked = (Vector4)fuseboxPositions.Pop();
					center = new Vector3(picked.x, picked.y, picked.z);
					quat = Quaternion.Euler(0, picked.w, 0f);
					Vector3 bla = WorldToGrid(center);
					rndX = (int)(bla.x - room.originX);
					rndY = (int)(bla.y - room.originY);
					print("######################### rndX " + rndX + " , rndY " + rndY);
				}
				
				wO = floor.type.traps[10];
				AddWorldObjectInstance(room, center, quat, wO, 10, true, new Vector2(room.originX + rndX, room.originY + rndY), posArrDub);
				// The tile is clamped to the grid bounds before marking, because precomputed
				// positions are not taken from this room's grid.
				assignedGrid[Mathf.Clamp(rndX,0,assignedGrid.GetLength(0) - 1),Mathf.Clamp(rndY,0,assignedGrid.GetLength(1) - 1)] = 100;
				wallPosArray.RemoveAt(rnd);
				}
			}
			}
		}
		
		// Only one quest face is placed per floor; an x below 0 means it is not placed yet. Its
		// wall tile is marked 88 and stored with its angle so the wall loop can skip it.
		if (currentIsQuestFaceFloor && (currentQuestFacePosition.x < 0))
		if (!objectsDisabled)
		if (ValidArchitectureTypeForQuestFace(room.detailType.architectureType))
		{
			posArray = EligibleWallPositionsMedium (room, room.sizeX, room.sizeY, assignedGrid);
			rnd = UnityEngine.Random.Range(0, posArray.length);
			rndX = (int)PosAt(posArray, rnd).x;
			rndY = (int)PosAt(posArray, rnd).y;
			
			center = P(room.originX + rndX, room.originY + rndY, 0);
			// The height is 100 times half the masterGrid level. For example, level 1 adds 50.
			if (room.masterGrid != null)
				center.y += 100*UnityScript.Lang.UnityBuiltins.parseFloat(UnityScript.Lang.UnityBuiltins.parseFloat(room.masterGrid[rndX,rndY])/2f);
				
			quat = Quaternion.Euler(0, PosAt(posArray, rnd).z, 0);
			assignedGrid[rndX, rndY] = 88;
			currentQuestFacePosition = new Vector3(room.originX + rndX, room.originY + rndY, PosAt(posArray, rnd).z);
			
			posArray.Clear();
		}
		
		// From floor tarPuddleMinFloor onward, each tile independently gets a puddle with
		// probability tarPuddleRate. Tiles with a negative groundLevelGrid are skipped, and
		// puddles do not mark assignedGrid.
		if ((floor.number >= GlobalControl("tarPuddleMinFloor")) && (!room.detailType.dontPlaceWOIs))
		if (room.detailType.architectureType != ArchitectureType.MasterRoom)
		{	
		bool tarPuddleCondition;
		for (int xx=0; xx<room.sizeX; xx+=1) {
			for (int yy=0; yy<room.sizeY; yy+=1) {
				
				tarPuddleCondition = UnityEngine.Random.value < worldParameters.tarPuddleRate;
				
				if (tarPuddleCondition)
					tarPuddleCondition = groundLevelGrid[room.originX + xx, room.originY + yy] >= 0;
					
				if (tarPuddleCondition)
				{
					if (room.masterGrid != null)
						center = P(room.originX + xx, room.originY + yy, (int)(room.masterGrid[xx, yy] % 2 * 0.5f));
					else
						center = P(room.originX + xx, room.originY + yy, 0);
					wO = floor.type.traps[2];
					AddWorldObjectInstance(room, center, Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0), wO, 2, true, new Vector2(room.originX + xx, room.originY + yy), null);
				}
			}
		}
		}
		
		if (room.detailType.architectureType == ArchitectureType.Arcade)
		{
			// The cobweb count is the area times cobwebsPerArcadeSquare. Each used spot is removed
			// from the list so that positions are not reused.
			Array cobwebPositions = GetCobwebLocations(room);
			int maxCorners = Mathf.RoundToInt(room.sizeX*room.sizeY * GlobalControl("cobwebsPerArcadeSquare"));
			int cobwebIndex = 0;
			
			for (int c1=0; c1<maxCorners; c1++) {
				cobwebIndex = UnityEngine.Random.Range(0, cobwebPositions.length);
				Vector3 cobweb = PosAt(cobwebPositions, cobwebIndex);
				center = P((int)(room.originX + cobweb.x), (int)(room.originY + cobweb.y), 0);
				wO = floor.type.traps[5];
				AddWorldObjectInstance(room, center, Quaternion.Euler(0, cobweb.z, 0), wO, 5, true, new Vector2(room.originX + cobweb.x, room.originY + cobweb.y), null);
				cobwebPositions.RemoveAt(cobwebIndex); //no repeats
			} 
		}
		else if (room.detailType.architectureType == ArchitectureType.CellBlock)
		{
			// The returned tile is room-local and always becomes the chest spot. With treasure, a
			// cell door is chosen and both tiles are blocked for environment features.
			ulCornerIsAJourney = CreateCellBlock(floor, room, assignedGrid);
			RearrangeRoomLightsForCellBlock(floor, room);
			
			setOrientation = true;
			
			if (naturalTreasure)
			{
				lrCornerIsAJourney = GetCellDoorToBeLocked(room, ulCornerIsAJourney);
				
				addEnvFeaturesGrid[(int)(room.originX + ulCornerIsAJourney.x), (int)(room.originY + ulCornerIsAJourney.y)] = -1;
				addEnvFeaturesGrid[(int)(room.originX + lrCornerIsAJourney.x), (int)(room.originY + lrCornerIsAJourney.y)] = -1;
				
				assignedGrid[(int)lrCornerIsAJourney.x, (int)lrCornerIsAJourney.y] = 2;
				// If extraGrid marks the door tile, the tile one step up or down, per its y value
				// of 1 or -1, is also blocked.
				if (room.extraGrid[(int)lrCornerIsAJourney.x, (int)lrCornerIsAJourney.y].x != 0) {
				
				if (room.extraGrid[(int)lrCornerIsAJourney.x, (int)lrCornerIsAJourney.y].y == 1) {
					assignedGrid[(int)lrCornerIsAJourney.x, (int)(lrCornerIsAJourney.y+1)] = 2;
				}
				else if (room.extraGrid[(int)lrCornerIsAJourney.x, (int)lrCornerIsAJourney.y].y == -1) {
					assignedGrid[(int)lrCornerIsAJourney.x, (int)(lrCornerIsAJourney.y-1)] = 2;
				}
				}
				
				// CreateSecretPassageCellBlock runs only when no passage exists yet and the rate
				// draw passes. On success the door is locked as type 12 and auxArray becomes
				// [[12]]. Otherwise a copper-key door of type 1 is used.
				if (!hasSecretPassageAlready
					&& !(UnityEngine.Random.value >= worldParameters.cellBlockSecretPassageRate)
					&& CreateSecretPassageCellBlock((int)(room.originX + ulCornerIsAJourney.x), (int)(room.originY + ulCornerIsAJourney.y), floor)) {
					floor.lockedDoors.Push(new Vector3(room.originX + lrCornerIsAJourney.x, room.originY + lrCornerIsAJourney.y, 12));
						
					room.auxArray = new Array();
					room.auxArray.Push(new Array());
					((Array)room.auxArray[0]).Push(12);
				}
				else
				{
					currentCopperKeyAmount += 1;
					floor.lockedDoors.Push(new Vector3(room.originX + lrCornerIsAJourney.x, room.originY + lrCornerIsAJourney.y, 1));
				}
				center = P((int)(room.originX + ulCornerIsAJourney.x), (int)(room.originY + ulCornerIsAJourney.y), 0);
				
				AddWorldObjectInstance(room, center, Quaternion.identity, floor.type.shrines[10], 10, true, new Vector2(-1,-1), null);
			}
		}
		
		if (room.detailType.architectureType == ArchitectureType.Cellar)
		{
			wO = floor.type.traps[13];
			
			posArray = EligibleWallPositionsSelective (false, floor, room, true, false, true, false); //original wall elig. lists had only corners so this is specific to cellars
			// Int Random.Range excludes its upper bound. A 3x3 cellar gives RoundToInt(1.99999) =
			// 2, so one barrel slot; a 4x4 gives Range(1, 3). Each slot is filled with probability
			// barrelStandRate.
			int amt = UnityEngine.Random.Range(1, Mathf.RoundToInt(1 + room.sizeX*room.sizeY * 0.11111f));
			for (int c1=0; c1<amt; c1++) {
				if (UnityEngine.Random.value < GlobalControl("barrelStandRate")) {
					// Up to 100 draws look for a tile at masterGrid level zero. Raised tiles are
					// removed from the list as they are rejected.
					for (int cy=0; cy<100; cy++) {
					rnd = UnityEngine.Random.Range(0, posArray.length);
					rndX = (int)PosAt(posArray, rnd).x;
					rndY = (int)PosAt(posArray, rnd).y;
					if (MasterGridHereZero(room, rndX, rndY))
						break;
					else
					posArray.RemoveAt(rnd);
					}
					
					center = P(room.originX + rndX, room.originY + rndY, 0);
					
					// The rotation is the wall angle minus the object's own orientation offset.
					int trueOrient = Mathf.RoundToInt(PosAt(posArray, rnd).z - (int)wO.orientation);
					
					AddWorldObjectInstance(room, center, Quaternion.Euler(0, trueOrient, 0), wO, 7, true, new Vector2(room.originX + rndX, room.originY + rndY), null);
					assignedGrid[rndX, rndY] = 4;
					posArray.RemoveAt(rnd);
				}
			}
		}
		else if (room.detailType.architectureType == ArchitectureType.Arcade && room.height > 1 && !arcadeLitUp)
		{
			wO = floor.type.traps[7];
			posArray = EligibleWallPositions (floor, room, room.sizeX, room.sizeY, false);
			int amt = UnityEngine.Random.Range(1, Mathf.RoundToInt(1 + room.sizeX*room.sizeY * 0.11111f));
			for (int c1=0; c1<amt; c1++) {
				if (UnityEngine.Random.value < GlobalControl("barrelStandRate")) {
					for (int cy=0; cy<100; cy++) {
					rnd = UnityEngine.Random.Range(0, posArray.length);
					rndX = (int)PosAt(posArray, rnd).x;
					rndY = (int)PosAt(posArray, rnd).y;
					if (MasterGridHereZero(room, rndX, rndY))
						break;
					else
					posArray.RemoveAt(rnd);
					}
					
					center = P(room.originX + rndX, room.originY + rndY, 0);
					
					int trueOrient = Mathf.RoundToInt(PosAt(posArray, rnd).z - (int)wO.orientation);
					
					AddWorldObjectInstance(room, center, Quaternion.Euler(0, trueOrient, 0), wO, 7, true, new Vector2(room.originX + rndX, room.originY + rndY), null);
					assignedGrid[rndX, rndY] = 4;
					posArray.RemoveAt(rnd);
				}
			}
		}
		
		if ((room.detailType.architectureType != ArchitectureType.AltarRoom) && (room.detailType.architectureType != ArchitectureType.MasterRoom))
		{
			// The count is drawn from 0 up to, but not including, the rounded area-scaled maximum.
			// Each entry stores the room origin and the room's size in world units minus 8.
			int posCount = UnityEngine.Mathf.RoundToInt(GlobalControl("cockroachesPerRoomTileMax") * room.sizeX * room.sizeY);
			posCount = UnityEngine.Random.Range(0, posCount);
			
			for (int gg=0; gg<posCount; gg++) {
				currentCockroaches.Push(new Vector4(room.originX, room.originY, room.sizeX*GlobalControl("boxSize") - 8, room.sizeY*GlobalControl("boxSize") - 8));
			}
		}
		
		if (room.detailType.architectureType == ArchitectureType.AltarRoom)
		{
			// The altar sits on tile (1, 1) raised 11.42. From bloodAltarMinFloor on it becomes
			// shrines[13] with probability bloodAltarRate; otherwise it is shrines[3].
			center = P(room.originX + 1, room.originY + 1,0);
			center.y += 11.42f;
			rO = 3; //normal
			if ((floor.number >= GlobalControl("bloodAltarMinFloor")) && (UnityEngine.Random.value < GlobalControl("bloodAltarRate")))
				rO = 13; //special blood shrine
			wO = floor.type.shrines[rO];
			
			// auxArray is replaced by [[rO]] so the altar type can be read back later.
			room.auxArray = new Array(); //reused to store the altar type
			room.auxArray.Push(new Array());
			((Array)room.auxArray[0]).Push(rO);
			
			AddWorldObjectInstance(room, center, Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0), wO, rO, true, new Vector2(room.originX + 1, room.originY + 1), null);
			assignedGrid[rndX, rndY] = 4;
			// The room's first light is moved to tile (1, 2) with no rotation.
			WorldObjectInstance altarLight = (WorldObjectInstance)room.lightWOIs[0];
			altarLight.position.x = 1 + room.originX;
			altarLight.position.y = 2 + room.originY;
			altarLight.rotation = Quaternion.identity;
		}
		
		if (!objectsDisabled)
		{
		
		// A single random tile is tried. If its ground level is negative or it has master stairs,
		// no shrine is placed and there is no retry.
		int shrineIndex = GetShrineHere();
		if (shrineIndex >= 0)
		{
			rndX = UnityEngine.Random.Range(0, room.sizeX);
			rndY = UnityEngine.Random.Range(0, room.sizeY);
			if (groundLevelGrid[rndX + room.originX, rndY + room.originY] >= 0)
				if (!((room.masterStairsGrid != null) && (room.masterStairsGrid[rndX, rndY] != 0)))
				{
				center = P(room.originX + rndX, room.originY + rndY, 0);
				if (room.masterGrid != null)
					center.y += 100*UnityScript.Lang.UnityBuiltins.parseFloat(UnityScript.Lang.UnityBuiltins.parseFloat(room.masterGrid[rndX,rndY])/2f);
					
				wO = floor.type.shrines[shrineIndex];
				AddWorldObjectInstance(room, center, Quaternion.identity, wO, shrineIndex, true, new Vector2(room.originX + rndX, room.originY + rndY), null);
				assignedGrid[rndX, rndY] = 4;
				}
		}
		
		//wall hugging objects
		if (wallPosArray == null)
			wallPosArray = EligibleWallPositions (floor, room, room.sizeX, room.sizeY, false);
		
		// A draw that hits the quest face tile is not counted (i--). The position is still
		// removed, so the loop always ends.
		for (int i=0; (i<maxObjectsSmall && wallPosArray.length > 0); i+=1)
		{
			rnd = UnityEngine.Random.Range(0, wallPosArray.length);
			Vector3 wallPos = PosAt(wallPosArray, rnd);
			if (currentIsQuestFaceFloor && (currentQuestFacePosition.x == room.originX + wallPos.x) && (currentQuestFacePosition.y == room.originY + wallPos.y))
				i--;
			else
			{
			// The else after the next block pairs with the universalWOProbability test. An empty
			// objectsWall list always falls back to the universal list.
			if (room.detailType.objectsWall.Length > 0)
			if (UnityEngine.Random.value < GlobalControl("universalWOProbability"))
			{
				r0 = UnityEngine.Random.Range(0, floor.type.wallWOsUniversal.Length);
				wO = floor.type.wallWOsUniversal[r0];
				universalObject = true;
			}
			else
			{
				r0 = UnityEngine.Random.Range(0, room.detailType.objectsWall.Length);
				wO = room.detailType.objectsWall[r0];
				universalObject = false;
			}
			else
			{
				r0 = UnityEngine.Random.Range(0, floor.type.wallWOsUniversal.Length);
				wO = floor.type.wallWOsUniversal[r0];
				universalObject = true;
			}
			
			// Widening the range by 0.499 on each side gives every integer height from minHeight
			// to maxHeight a near-equal share. For example, 0 to 2 draws from -0.499 to 2.499.
			r2 = Mathf.RoundToInt(UnityEngine.Random.Range(wO.minHeight-0.499f, wO.maxHeight+0.499f));
			center = P((int)(room.originX + wallPos.x), (int)(room.originY + wallPos.y), r2);
			
			if (room.masterGrid != null)
				center.y += 100*UnityScript.Lang.UnityBuiltins.parseFloat(UnityScript.Lang.UnityBuiltins.parseFloat(room.masterGrid[(int)wallPos.x,(int)wallPos.y])/2f);
			
			r1 = Mathf.RoundToInt(wallPos.z - (int)wO.orientation);
			
			AddWorldObjectInstance(room, center, Quaternion.Euler(0, r1, 0), wO, r0, universalObject, new Vector2(room.originX + wallPos.x, room.originY + wallPos.y), null);
			// The tile is marked 3, and the neighbour in direction r1 is blocked for environment
			// features.
			assignedGrid[(int)wallPos.x, (int)wallPos.y] = 3; //wall hugging object
			rndOH = OrientationIncsVector2(r1 % 360);
			addEnvFeaturesGrid[(int)(room.originX + wallPos.x + rndOH.x), (int)(room.originY + wallPos.y + rndOH.y)] = -1;
			}
			
			wallPosArray.RemoveAt(rnd);
		}
		
		if (posArray != null)
			posArray.Clear();
		// The ground list is rebuilt after the wall marks so that large objects avoid those tiles.
		posArray = EligiblePositions (floor, room.originX, room.originY, assignedGrid, room);
		
		// Libraries with aux code 0 halve the large budget. Treasure then guarantees at least one
		// large slot for the chest.
		if ((room.detailType.architectureType == ArchitectureType.Library) && (AuxValue(room, 0, 0) == 0))
			maxObjectsLarge = (int)(maxObjectsLarge * 0.50f);
			
		if (naturalTreasure && (maxObjectsLarge == 0))
			maxObjectsLarge = 1;
			
		// Only when AddLargeAndMediumObjectsToRoom returns false do the fallback loops below run.
		// These are large objects, the chasm reset, explosive barrels and medium objects.
		if (!AddLargeAndMediumObjectsToRoom(floor, room, maxObjectsLarge, maxObjectsMedium, naturalTreasure))
		{
		for (int i=0; (i<maxObjectsLarge && posArray.length > 0); i+=1)
		{
			int pCK = UnityEngine.Random.Range(0, posArray.length);
			Vector3 largePos = PosAt(posArray, pCK);
			
			// With treasure, the first large object is the standard chest at index 0.
			if (naturalTreasure && (i == 0))
			{
			r0 = 0; //standardChest
			wO = floor.type.standardChest;
			}
			else if (room.detailType.objectsLarge.Length > 0)
			if (!(UnityEngine.Random.value >= room.detailType.universalLargeProb))
			{
				r0 = UnityEngine.Random.Range(0, floor.type.largeWOsUniversal.Length);
				wO = floor.type.largeWOsUniversal[r0];
				universalObject = true;
			}
			else
			{
				r0 = UnityEngine.Random.Range(0, room.detailType.objectsLarge.Length);
				wO = room.detailType.objectsLarge[r0];
				universalObject = false;
			}
			else
			{
				r0 = Mathf.RoundToInt(UnityEngine.Random.Range(0, floor.type.largeWOsUniversal.Length));
				wO = floor.type.largeWOsUniversal[r0];
				universalObject = true;
			}
			
			// A preset chest spot overrides the drawn tile. The drawn tile is still marked 2 and
			// removed.
			if (naturalTreasure && (i == 0) && setOrientation)
				center = P((int)(room.originX + ulCornerIsAJourney.x), (int)(room.originY + ulCornerIsAJourney.y), subAmount);
			else {
				center = P((int)(room.originX + largePos.x), (int)(room.originY + largePos.y), 0);
				if (room.masterGrid != null)
					center.y += 100*(UnityScript.Lang.UnityBuiltins.parseFloat(room.masterGrid[(int)largePos.x,(int)largePos.y])/2f);
			}
			
			// Non-fixed objects get a random rotation. Fixed ones use the position's z angle when
			// it is non-negative; Vector2 entries read as z = 0.
			if (!wO.@fixed)
			{
				posX = UnityEngine.Random.Range(0, 360);
				quat = Quaternion.Euler(0, posX, 0);
			}
			else
			{
				if (largePos.z >= 0)
					quat = Quaternion.Euler(0, largePos.z - (int)wO.orientation, 0);
				else
				{
					posX = UnityEngine.Random.Range(0, 360);
					quat = Quaternion.Euler(0, posX, 0);
				}
			}
			
			if (wO.moveToSurface)
				center = MoveObjectToSurface(wO.prefab, center, null);
			
			AddWorldObjectInstance(room, center, quat, wO, r0, universalObject, new Vector2(room.originX + largePos.x, room.originY + largePos.y), null);
			
			// In arcades with aux code nonzero, a room-specific large object of index 1 is flagged
			// as used.
			if ((room.detailType.architectureType == ArchitectureType.Arcade) && (room.auxArray != null) && !universalObject && (r0 == 1) && ((AuxValue(room, 0, 0) != 0))) {
				((WorldObjectInstance)room.worldObjectInstances[room.worldObjectInstances.length-1]).used = true;
			}
			
			assignedGrid[(int)largePos.x, (int)largePos.y] = 2;
			
			posArray.RemoveAt(pCK);	
			
			//container case
			if (wO.carrier)
			{
				for (int k = 0; k < wO.sOMarkerAmount; k+=1)
				{
					if (!(UnityEngine.Random.value >= room.detailType.wOsSmallProbability))
					{
						
						if (room.detailType.objectsSmall.Length > 0)
						if (!(UnityEngine.Random.value >= room.detailType.universalSmallProb))
						{
							r0 = UnityEngine.Random.Range(0, floor.type.smallWOsUniversal.Length);
							five = floor.type.smallWOsUniversal[r0];
						}
						else
						{
							r0 = UnityEngine.Random.Range(0, room.detailType.objectsSmall.Length);
							five = room.detailType.objectsSmall[r0];
						}
						else
						{
							r0 = UnityEngine.Random.Range(0, floor.type.smallWOsUniversal.Length);
							five = floor.type.smallWOsUniversal[r0];
						}
						
						posX = UnityEngine.Random.Range(0, 360);
						
						// Objects marked layOnSidePlease get a 90-degree z roll.
						if (wO.layOnSidePlease)
							quat = Quaternion.Euler(0, posX, 90);
						else
							quat = Quaternion.Euler(0, posX, 0);
						
						wOI = new WorldObjectInstance();
						wOI.sizeBracket = 0;
						wOI.rotation = quat;
						wOI.position = new Vector3(k, 0, 0);
						wOI.worldObject = five;
						wOI.worldObjectIndex = r0;
						((WorldObjectInstance)room.worldObjectInstances[room.worldObjectInstances.length-1]).subObjects.Push(wOI);
					}
				}
			}
		}
		
		// Chasm and bubble rooms clear their large-object marks of 2, so the position lists
		// rebuilt below count those tiles again.
		if ((room.detailType.architectureType == ArchitectureType.Chasms) || (room.detailType.architectureType == ArchitectureType.BubbleRoom))
		{
			//below tiles chasms 		
			for (int k=0; k<room.sizeX; k+=1)
			{
				for (int j = 0; j < room.sizeY; j+=1)
				{
					if (assignedGrid[k,j] == 2)
						assignedGrid[k,j] = 0;
				}
			}
		}
		
		if (UnityEngine.Random.value < GlobalControl("explosiveBarrelsInRoomRate"))
		{
			// The count scales with area. Each barrel lowers the medium budget by one, clamped to
			// 0 through 100.
			int explBC = UnityEngine.Mathf.RoundToInt(GlobalControl("explosiveBarrelsPerSquare") * room.sizeX*room.sizeY);
			posArray.Clear();
			posArray = EligiblePositions (floor, room.originX, room.originY, assignedGrid, room);
			
			if (posArray.length > 0)
			{
			for (int i=0; i < explBC; i+=1)
			{
				rnd = Mathf.RoundToInt(UnityEngine.Random.Range(0, posArray.length));
				rndX = (int)PosAt(posArray, rnd).x;
				rndY = (int)PosAt(posArray, rnd).y;
				wO = floor.type.traps[9];
				center = P(room.originX+rndX, room.originY+rndY, 0);
				if (room.masterGrid != null)
					center.y += 100*UnityScript.Lang.UnityBuiltins.parseFloat(room.masterGrid[rndX,rndY]/2f);
				
				AddWorldObjectInstance(room, center, Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0), wO, 9, true, new Vector2(room.originX + rndX, room.originY + rndY), null);
				if (!(room.detailType.architectureType == ArchitectureType.Chasms) && (room.detailType.architectureType != ArchitectureType.BubbleRoom))
					assignedGrid[rndX, rndY] = 2;
				
				maxObjectsMedium = Mathf.Clamp(maxObjectsMedium - 1, 0, 100);
			}
			}
		}
		
		bool gotHere = false;
		posArray.Clear();
		// Medium objects go on medium wall positions. Loot crates may instead use the upper arcade
		// positions in posArrayB.
		posArray = EligibleWallPositionsMedium (room, room.sizeX, room.sizeY, assignedGrid);
		
		posArrayB = null;
		
		if (arcadeLitUp)
			posArrayB = UpperArcadePositions(room, ulCornerIsAJourney);
		else
			posArrayB = new Array();
		
		if (posArray.length > 0)
		{
			// The else pairs with the code 1 check. Code 1 scales the medium budget by 1.75 (for
			// example 4 becomes 7), and code 2 removes it.
			if (room.detailType.architectureType == ArchitectureType.Library)
			if (AuxValue(room, 0, 0) == 1)
				maxObjectsMedium = (int)(maxObjectsMedium * 1.75f);
			else if (AuxValue(room, 0, 0) == 2)
				maxObjectsMedium = 0;
				
			for (int i=0; (i<maxObjectsMedium && posArray.length > 0); i+=1)
			{
			rnd = UnityEngine.Random.Range(0, posArray.length);
			gotHere = false;
			
			// With probability lootCrateFromWOMRate a loot crate (shrines[14]) is used. If upper
			// arcade positions remain, it goes there and uses no ground tile.
			if (UnityEngine.Random.value < GlobalControl("lootCrateFromWOMRate"))
			{
			gotHere = true;
			r0 = 14;
			wO = floor.type.shrines[r0];
			universalObject = true;
			}
			else if (room.detailType.objectsMedium.Length > 0)
			if (!(UnityEngine.Random.value >= room.detailType.universalMediumProb))
			{
				r0 = UnityEngine.Random.Range(0, floor.type.mediumWOsUniversal.Length);
				wO = floor.type.mediumWOsUniversal[r0];
				universalObject = true;
			}
			else
			{
				r0 = UnityEngine.Random.Range(0, room.detailType.objectsMedium.Length);
				wO = room.detailType.objectsMedium[r0];
				universalObject = false;
			}
			else
			{
				r0 = UnityEngine.Random.Range(0, floor.type.mediumWOsUniversal.Length);
				wO = floor.type.mediumWOsUniversal[r0];
				universalObject = true;
			}
			
					if (gotHere && (posArrayB.length > 0))
					{
						rnd = UnityEngine.Random.Range(0, posArrayB.length);
						center = (Vector3)posArrayB[rnd];
						AddWorldObjectInstance(room, center, Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0), wO, r0, universalObject, new Vector2(-1,-1), null);
						posArrayB.RemoveAt(rnd);
					}
					else
					{
			Vector3 mediumPos = PosAt(posArray, rnd);
			// The height argument comes from groundLevelGrid. On master grids y is instead set to
			// the dungeon origin plus 100 times half the level, never below the origin.
			center = P((int)(room.originX + mediumPos.x), (int)(room.originY + mediumPos.y), groundLevelGrid[(int)(room.originX + mediumPos.x), (int)(room.originY + mediumPos.y)]);
			if (room.masterGrid != null)
				center.y = dungeonOrigin.transform.position.y + Mathf.Max(0, 100*UnityScript.Lang.UnityBuiltins.parseFloat(room.masterGrid[(int)mediumPos.x,(int)mediumPos.y]/2f));
				
			posX = UnityEngine.Random.Range(0, 360);
			quat = Quaternion.Euler(0, posX, 0);
			AddWorldObjectInstance(room, center, quat, wO, r0, universalObject, new Vector2(room.originX + mediumPos.x, room.originY + mediumPos.y), null);
			
			// The tile is marked 1 for medium objects.
			assignedGrid[(int)mediumPos.x, (int)mediumPos.y] = 1;
			posArray.RemoveAt(rnd);
					}
			}
		}
		}
		}
		
		int specialPath = -1;
		// Large spikes rooms force one enemy type. 5x5 open rooms may be limited to a ranged type
		// with probability rangedOnlyBigRoomRate.
		if (hasSpikeRoom)
			specialPath = GetRandomSpecificNMEType(floor, true, false);
		else if ((UnityEngine.Random.value < GlobalControl("rangedOnlyBigRoomRate")) && (room.sizeX == 5) && (room.sizeY == 5) && ArchitectureTypeIsOpenSpace(room.detailType.architectureType)) {
			specialPath = GetRandomSpecificNMEType(floor, false, true);
			print("BIG ROOM AT [" + room.originX + "," + room.originY + "] IS RANGED ONLY");
		}
		bool n2b = false;
		
		// On floor type 1, open rooms may become charger rooms. The budget is scaled by 0.666 and
		// rounded up (for example 4 becomes 3), and the first enemy is type 7.
		if (ArchitectureTypeIsOpenSpace(room.detailType.architectureType))
		if ((floor.typeIndex == 1))
		if (UnityEngine.Random.value < GlobalControl("chargerRoomRate"))
		{
			n2b = true;
			maxNMEs = UnityEngine.Mathf.CeilToInt(maxNMEs*0.666f);
		}
		
		
		// 3x3 spikes rooms get no enemies on the default path, but PopulateRoomByVariant always
		// receives at least 1.
		if (room.detailType.architectureType == ArchitectureType.SpikesRoom)
		if ((room.sizeX + room.sizeY) == 6)
		maxNMEs = 0;
		
		if (room.gameplayVariant != Variant.Default)
			PopulateRoomByVariant(floor, room, Mathf.Max(maxNMEs, 1));
		else
		{
			int enemyTypeToCreate;
			if (posArray != null)
				posArray.Clear();
			posArray = EligiblePositions (floor, room.originX, room.originY, assignedGrid, room);
			
			
			if (upperPosArray != null)
				upperPosArray.Clear();
			upperPosArray = EligibleUpperPositions(floor, room, true);
		
			// Upper positions raise the budget by their ratio to ground positions, using integer
			// division. For example, 3 * (1 + 5/4) = 6, but 3 upper and 4 ground leave 3. With no
			// ground positions the budget rises by one.
			if (upperPosArray.length > 0)
				if (posArray.length > 0)
					maxNMEs = maxNMEs * (1 + (upperPosArray.length / posArray.length));
				else
					maxNMEs++;
				
			float ro;
			Vector3 u;
			
			// Upper positions are chosen half the time, or always when no ground position is left.
			// A chosen position is removed only while the lists hold more entries than the budget,
			// so short lists allow tiles to be reused.
			for (int i=0; (i<maxNMEs && (posArray.length > 0 || upperPosArray.length > 0)); i+=1)
			{
				
				if (upperPosArray.length > 0)
					if ((UnityEngine.Random.value < 0.5f) || (posArray.length == 0))
					{
						rnd = UnityEngine.Random.Range(0, upperPosArray.length);
						u = (Vector3)upperPosArray[rnd];
						ro = 1; //0 is ground class, 1 is upper
						if (upperPosArray.length + posArray.length > maxNMEs)
							upperPosArray.RemoveAt(rnd);
					}
					else
					{
						rnd = UnityEngine.Random.Range(0, posArray.length);
						u = (Vector3)posArray[rnd];
						ro = 0;
						if (posArray.length + upperPosArray.length > maxNMEs)
							posArray.RemoveAt(rnd);
					}
				else
				{
					rnd = UnityEngine.Random.Range(0, posArray.length);
					u = (Vector3)posArray[rnd];
					ro = 0;
					if (posArray.length > maxNMEs)
						posArray.RemoveAt(rnd);
				}
				
				center = P((int)(room.originX + u.x), (int)(room.originY + u.y), 0);
				if (room.masterGrid != null)
				{
					center.y += 100*UnityScript.Lang.UnityBuiltins.parseFloat(UnityScript.Lang.UnityBuiltins.parseFloat(room.masterGrid[(int)u.x,(int)u.y])/2f);
					// On master grids the class value is replaced by half the level, never below
					// 0. For example, level 3 gives 1.5.
					ro = Mathf.Max(0, UnityScript.Lang.UnityBuiltins.parseFloat(UnityScript.Lang.UnityBuiltins.parseFloat(room.masterGrid[(int)u.x,(int)u.y])/2f));
				}
				
				
				posX = UnityEngine.Random.Range(0, 360);
				// Each enemy is jittered by up to 0.4 of a box on x and z.
				center.x += UnityEngine.Random.Range(-GlobalControl("boxSize")*0.4f, GlobalControl("boxSize")*0.4f);
				center.z += UnityEngine.Random.Range(-GlobalControl("boxSize")*0.4f, GlobalControl("boxSize")*0.4f);
				
				// The else blocks pair with the n2b test and then with specialPath below 0. A
				// forced type applies to every enemy.
				if (specialPath < 0)
				if (n2b) {
					enemyTypeToCreate = 7;
					n2b = false;
				}
				else
					enemyTypeToCreate = GetRandomNMETypeForRoom(room, null);
				else
					enemyTypeToCreate = specialPath;
					
				AddNMEMarker(room, center, new Vector3(0f, posX, 0f), true, null, enemyTypeToCreate, ro);
			}
		}
	}
	
	/// <summary>
	/// Reads an entry from the room's nested untyped aux arrays and converts it to int. A missing
	/// row or column fails at this call.
	/// </summary>
	private int AuxValue (Room room, int row, int column)
	{
		return System.Convert.ToInt32(((Array)room.auxArray[row])[column]);
	}
	
	/// <summary>
	/// Reads a tuning value from globalGameControls by property name at run time, so a misspelled
	/// name fails only when the call runs.
	/// </summary>
	private float GlobalControl (string name)
	{
		return System.Convert.ToSingle(UnityRuntimeServices.GetProperty(globalGameControls, name));
	}
	
	/// <summary>
	/// Position lists can hold Vector2, Vector3 or Vector4. Unity's conversions give z = 0 for a
	/// Vector2 and drop w for a Vector4.
	/// </summary>
	private static Vector3 PosAt (Array list, int index)
	{
		object item = list[index];
		if (item is Vector4)
			return (Vector4)item;
		if (item is Vector2)
			return (Vector2)item;
		return (Vector3)item;
	}
}
