/*
 * Places light fixtures and enemy markers while rooms and corridors are being built. Each
 * RearrangeRoomLights method handles one room style: it overwrites the x and y of the room's light
 * objects, and sometimes their yaw, using room-relative tile maths on originX, originY, sizeX and
 * sizeY, plus floor.grid where walls matter. CheckIfEntranceAndMove and DirectionTiles look at the
 * four grid tiles next to a spot and shift or turn it. The two marker methods fill a
 * WorldNMEMarker, add it to a room's or corridor's list and increase the shared nMEMarkersAdded
 * counter.
 */
using UnityEngine;
using UnityScript.Lang;


public partial class WorldFunctions : MonoBehaviour {

	public virtual void RearrangeRoomLightsForCave(Floor floor, Room room){
		// Each entry is a Vector3 whose x and y are room-local and whose z is a yaw in degrees.
		// Shift takes entries from the front, so each one is offered to at most one light.
		Array possibLights = EligibleWallPositionsCave(floor, room);
		Vector3 position;
		float rotation;
		bool overlapping;
		if(possibLights.length > 0){
			// The bound is checked on every pass against the list as it shrinks.
			for(int i = 0; i < room.lightWOIs.length && i < possibLights.length; i++){
				dynamic light = room.lightWOIs[i];
				Vector3 lightPos = light.position;
				// Only lights that stand on a tile where CaveGridAt is true are moved. In any room
				// that is not a cave this is never true, so no light moves.
				if(CaveGridAt(room, Mathf.RoundToInt(lightPos.x - room.originX), Mathf.RoundToInt(lightPos.y - room.originY))){
					position = (Vector3)possibLights.Shift();
					overlapping = false;
					// Scans every light, including this one, for one already standing on the
					// target tile. The candidate is used up even when the light ends up staying
					// where it is.
					for(int j = 0; j < room.lightWOIs.length; j++){
						Vector3 otherPos = ((dynamic)room.lightWOIs[j]).position;
						if(otherPos.x == position.x + room.originX && otherPos.y == position.y + room.originY){
							overlapping = true;
						}
					}
					if(!overlapping){
						lightPos.x = position.x + room.originX;
						lightPos.y = position.y + room.originY;
						light.position = lightPos;
						rotation = position.z;
						light.rotation = Quaternion.Euler(0, rotation, 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Gives each light its own tile in the column at the middle of the room, chosen at random. For
	/// example, sizeX 5, sizeY 4 and origin (10,20) give tiles (12,20), (12,21) and (12,22). The
	/// top row is left out because j stops at sizeY - 2. Rotation is not changed.
	/// </summary>
	public virtual void RearrangeRoomLightsForCellBlock(Floor floor, Room room){
		Array lightPlacements = new Array();
		for(int j = 0; j < room.sizeY - 1; j++){
			lightPlacements.Push(new Vector2(Mathf.FloorToInt(room.sizeX / 2) + room.originX, j + room.originY));
		}
		int idx;
		for(int i = 0; i < room.lightWOIs.length; i++){
			idx = UnityEngine.Random.Range(0, lightPlacements.length);
			Vector2 placement = (Vector2)lightPlacements[idx];
			dynamic light = room.lightWOIs[i];
			Vector3 lightPos = light.position;
			lightPos.x = placement.x;
			lightPos.y = placement.y;
			light.position = lightPos;
			// Removing the chosen tile means no two lights share one. The loop stops once the
			// tiles run out, so any extra lights keep their old positions.
			lightPlacements.RemoveAt(idx);
			if(lightPlacements.length <= 0){
				break;
			}
		}
	}

	public virtual void RearrangeRoomLightsForLibrary(Floor floor, Room room){
		// The first entry of auxArray[0] acts as a layout flag. 0 and any value other than 1 leave
		// the lights alone. 1 needs at least one light, because index 0 is read without a check.
		if(((dynamic)room.auxArray[0])[0] == 0){
			return;
		} else if(((dynamic)room.auxArray[0])[0] == 1){
			dynamic firstLight = room.lightWOIs[0];
			Vector3 firstPos = firstLight.position;
			firstPos.x = room.originX + 1;
			firstPos.y = room.originY + 1;
			firstLight.position = firstPos;
			firstLight.rotation = Quaternion.Euler(0, 180, 0);
			if(room.lightWOIs.length > 1){
				dynamic secondLight = room.lightWOIs[1];
				secondLight.rotation = Quaternion.identity;
				Vector3 secondPos = secondLight.position;
				// The sum 8 picks out the room sizes handled here. The second light goes at local
				// (3,1) when the room is wider and at (1,3) otherwise, with no rotation.
				if(room.sizeX + room.sizeY == 8){
					if(room.sizeX > room.sizeY){
						secondPos.x = room.originX + 3;
						secondPos.y = room.originY + 1;
						secondLight.position = secondPos;
					} else {
						secondPos.x = room.originX + 1;
						secondPos.y = room.originY + 3;
						secondLight.position = secondPos;
					}
				} else {
					// The position is written twice, so the light ends at local (3,1) with a yaw
					// of 90.
					secondPos.x = room.originX + 1;
					secondPos.y = room.originY + 3;
					secondLight.position = secondPos;
					secondLight.rotation = Quaternion.Euler(0, 90, 0);
					secondPos.x = room.originX + 3;
					secondPos.y = room.originY + 1;
					secondLight.position = secondPos;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing unless at least one corner of the room is rounded. It marks tiles to clear:
	/// tiles that hold lights, and the three tiles of each rounded corner. For each square corner
	/// whose outer neighbour tile is 4 in the grid, it records a spot with a yaw. Corner indices
	/// are 0 top-right, 1 bottom-right, 2 bottom-left and 3 top-left.
	/// </summary>
	public virtual void RearrangeRoomLightsForBubbleRoomMaybe(Floor floor, Room room){
		bool[,] extraTiles = new bool[room.sizeX, room.sizeY];
		Array possibLooseEnd = new Array();
		int nCorners = 0;
		for(int c = 0; c < 4; c++){
			if(room.bubbleRoomData.areRoundCorners[c]){
				nCorners ++;
			}
		}
		if(nCorners == 0){
			return;
		}
		// Lights outside the room's bounds are skipped so the local index stays inside extraTiles.
		for(int i = 0; i < room.lightWOIs.length; i++){
			Vector3 lightPos = ((dynamic)room.lightWOIs[i]).position;
			if(lightPos.x >= room.originX + room.sizeX){
				continue;
			}
			if(lightPos.y >= room.originY + room.sizeY){
				continue;
			}
			if(lightPos.x < room.originX){
				continue;
			}
			if(lightPos.y < room.originY){
				continue;
			}
			extraTiles[Mathf.RoundToInt(lightPos.x - room.originX), Mathf.RoundToInt(lightPos.y - room.originY)] = true;
		}
		//region top-right
		if(room.bubbleRoomData.areRoundCorners[0]){
			extraTiles[room.sizeX - 1, room.sizeY - 1] = true;
			extraTiles[room.sizeX - 1, room.sizeY - 2] = true;
			extraTiles[room.sizeX - 2, room.sizeY - 1] = true;
		} else {
			// Checks the grid tile just above the top row, one column in from the right. For
			// example, sizeX 5, sizeY 4 and origin (10,20) test grid[13,24] and may add the spot
			// (13,23) with yaw 0.
			if(floor.grid[room.originX + room.sizeX - 2, room.originY + room.sizeY] == 4){ //no wall
				// When the room is 3 wide, this spot is the tile that a rounded top-left corner
				// claims. That corner is processed later, so the extraTiles check alone would miss
				// it.
				if(room.sizeX == 3 && room.bubbleRoomData.areRoundCorners[3]){
				} else if(!extraTiles[room.sizeX - 2, room.sizeY - 1]){
					possibLooseEnd.Push(new Vector3(room.originX + room.sizeX - 2, room.originY + room.sizeY - 1, 0));
				}
			}
		}

		//region bottom right
		if(room.bubbleRoomData.areRoundCorners[1]){
			extraTiles[room.sizeX - 1, 0] = true;
			extraTiles[room.sizeX - 2, 0] = true;
			extraTiles[room.sizeX - 1, 1] = true;
		} else {
			if(floor.grid[room.originX + room.sizeX, room.originY + 1] == 4){ //no wall
				// When the room is 3 tall, this spot is one of the tiles of a rounded top-right
				// corner.
				if(room.sizeY == 3 && room.bubbleRoomData.areRoundCorners[0]){
				} else if(!extraTiles[room.sizeX - 1, 1]){
					possibLooseEnd.Push(new Vector3(room.originX + room.sizeX - 1, room.originY + 1, 90));
				}
			}
		}

		//region bottom left
		if(room.bubbleRoomData.areRoundCorners[2]){
			extraTiles[0, 0] = true;
			extraTiles[1, 0] = true;
			extraTiles[0, 1] = true;
		} else {
			if(floor.grid[room.originX + 1, room.originY - 1] == 4){ //no wall
				if(room.sizeX == 3 && room.bubbleRoomData.areRoundCorners[1]){
				} else if(!extraTiles[1, 0]){
					possibLooseEnd.Push(new Vector3(room.originX + 1, room.originY, 180));
				}
			}
		}

		//region top left
		if(room.bubbleRoomData.areRoundCorners[3]){
			extraTiles[0, room.sizeY - 1] = true;
			extraTiles[0, room.sizeY - 2] = true;
			extraTiles[1, room.sizeY - 1] = true;
		} else {
			if(floor.grid[room.originX - 1, room.originY + room.sizeY - 2] == 4){ //no wall
				if(room.sizeY == 3 && room.bubbleRoomData.areRoundCorners[2]){
				} else if(!extraTiles[0, room.sizeY - 2]){
					possibLooseEnd.Push(new Vector3(room.originX, room.originY + room.sizeY - 2, 270));
				}
			}
		}
		// The first pass marked the tile of every light inside the room, so this pass moves every
		// such light. Each goes to a random spot, and spots are not removed, so several lights can
		// end up together.
		for(int i = 0; i < room.lightWOIs.length; i++){
			dynamic light = room.lightWOIs[i];
			Vector3 lightPos = light.position;
			if(lightPos.x >= room.originX + room.sizeX){
				continue;
			}
			if(lightPos.y >= room.originY + room.sizeY){
				continue;
			}
			if(lightPos.x < room.originX){
				continue;
			}
			if(lightPos.y < room.originY){
				continue;
			}
			if(!extraTiles[Mathf.RoundToInt(lightPos.x - room.originX), Mathf.RoundToInt(lightPos.y - room.originY)]){
				continue;
			}
			if(possibLooseEnd.length > 0){
				int idx = UnityEngine.Random.Range(0, possibLooseEnd.length);
				Vector3 looseEnd = (Vector3)possibLooseEnd[idx];
				lightPos.x = looseEnd.x;
				lightPos.y = looseEnd.y;
				light.position = lightPos;
				light.rotation = Quaternion.Euler(0, looseEnd.z, 0);
			} else {
				// With no spots available, the remaining lights keep their positions.
				return;
			}
		}
	}

	/// <summary>
	/// Returns false for any room that is not a cave or has no miniMaze. Otherwise it reads the
	/// maze cell at the given room-local tile.
	/// </summary>
	public virtual bool CaveGridAt(Room room, int x, int y){
		if(room.detailType.architectureType == ArchitectureType.Cave){
			if(room.miniMaze != null){
				return room.miniMaze[x, y];
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Returns the position with the yaw in w. The yaw must be exactly 0, 90, 180 or 270; any other
	/// value returns the input unchanged. When the faced tile is 5, the spot slides one tile
	/// sideways. When it is 3, the spot steps onto it and turns 90 degrees.
	/// </summary>
	public virtual Vector4 CheckIfEntranceAndMove(Floor floor, Vector3 position, int orientation){
		Vector4 finalPos = new Vector4(position.x, position.y, position.z, orientation);
		int[] dTiles = DirectionTiles(floor, (int)position.x, (int)position.y);
		switch(orientation){
		case 0:
			if(dTiles[0] == 5){
				if(dTiles[3] == 3){
					finalPos.x -= 1;
				} else {
					finalPos.x += 1;
				}
			} else if(dTiles[0] == 3) {
				finalPos.w = 90;
				finalPos.y += 1;
				// The start tile is already known to be 3, so i = 0 never breaks. This walks along
				// +x to the last 3 tile within four steps. For example, if x and x+1 are 3 and x+2
				// is not, x increases by 1. If all five are 3, x stays the same.
				for(int i = 0; i < 5; i++){
					if(floor.grid[(int)(finalPos.x + i), (int)finalPos.y] != 3){
						finalPos.x += i - 1;
						break;
					}
				}
			}
			break;
		case 90:
			if(dTiles[1] == 5){
				if(dTiles[0] == 3){
					finalPos.y += 1;
				} else {
					finalPos.y -= 1;
				}
			} else if(dTiles[1] == 3) {
				finalPos.w = 0;
				finalPos.x += 1;
				for(int i = 0; i < 5; i++){
					if(floor.grid[(int)finalPos.x, (int)(finalPos.y + i)] != 3){
						finalPos.y += i - 1;
						break;
					}
				}
			}
			break;
		case 180:
			if(dTiles[2] == 5){
				if(dTiles[1] == 3){
					finalPos.x += 1;
				} else {
					finalPos.x -= 1;
				}
			} else if(dTiles[2] == 3) {
				finalPos.w = 90;
				finalPos.y -= 1;
				for(int i = 0; i < 5; i++){
					if(floor.grid[(int)(finalPos.x + i), (int)finalPos.y] != 3){
						finalPos.x += i - 1;
						break;
					}
				}
			}
			break;
		case 270:
			if(dTiles[3] == 5){
				if(dTiles[0] == 3){
					finalPos.y += 1;
				} else {
					finalPos.y -= 1;
				}
			} else if(dTiles[3] == 3) {
				finalPos.w = 0;
				finalPos.x -= 1;
				for(int i = 0; i < 5; i++){
					if(floor.grid[(int)finalPos.x, (int)(finalPos.y + i)] != 3){
						finalPos.y += i - 1;
						break;
					}
				}
			}
			break;
		}
		return finalPos;
	}

	/// <summary>
	/// The order is +y, +x, -y, -x, which matches yaws 0, 90, 180 and 270 in
	/// CheckIfEntranceAndMove.
	/// </summary>
	public virtual int[] DirectionTiles(Floor floor, int x, int y) { //gets the grid values of the four tiles next to a tile on the floor
		int[] aTiles = new int[4];
		aTiles[0] = floor.grid[x, y + 1];
		aTiles[1] = floor.grid[x + 1, y];
		aTiles[2] = floor.grid[x, y - 1];
		aTiles[3] = floor.grid[x - 1, y];
		return aTiles;
	}

	public virtual void AddNMEMarker (Room room, Vector3 position, Vector3 eulerAngles, bool rndType, EnemyType enemyType, int typeIndex, float groundLevel) {
		dynamic gameControls = globalGameControls;
		dynamic enemies = enemyArrays;
		WorldNMEMarker worldNMEMarker = new WorldNMEMarker();
		worldNMEMarker.position = position;
		worldNMEMarker.eulerAngles = eulerAngles;
		// A rare gold blob is only allowed when typeIndex is below 7. Its height comes from its
		// own floorLevel, and typeIndex is not set on this path.
		if(Random.value < gameControls.rareMobRate && typeIndex < 7){
			worldNMEMarker.isRareMob = true;
			worldNMEMarker.enemyType = enemies.goldBlob;
			// Height is the enemy type's floorLevel plus boxSize times groundLevel. For example,
			// floorLevel 0.5, boxSize 2 and groundLevel 1 give 2.5.
			worldNMEMarker.position.y = (float)(enemies.goldBlob.floorLevel + gameControls.boxSize * groundLevel);
		} else {
			worldNMEMarker.isRareMob = false;
			if(rndType){
				worldNMEMarker.typeIndex = typeIndex;
				// With rndType, the type is looked up in enemyTypesPremade by typeIndex. Otherwise
				// the given enemyType is used, but typeIndex is still stored.
				worldNMEMarker.enemyType = enemies.enemyTypesPremade[typeIndex];
				worldNMEMarker.position.y = (float)(enemies.enemyTypesPremade[typeIndex].floorLevel + gameControls.boxSize * groundLevel);
			} else {
				worldNMEMarker.typeIndex = typeIndex;
				worldNMEMarker.enemyType = enemyType;
				worldNMEMarker.position.y = (float)(enemyType.floorLevel + gameControls.boxSize * groundLevel);
			}
		}
		// The integer Random.Range leaves out its upper end, so the index is 0, 1 or 2.
		worldNMEMarker.bloodPoolIndex = Random.Range(0, 3);
		worldNMEMarker.mageType = -1;
		worldNMEMarker.roomIndex = room.arrayIndex;
		room.worldNMEMarkers.Push(worldNMEMarker);
		nMEMarkersAdded ++;

	}

	/// <summary>
	/// Works like AddNMEMarker, except that the rare-mob roll has no typeIndex limit and
	/// groundLevel is an int.
	/// </summary>
	public virtual void AddNMEMarkerToCorridor (Corridor corridor, Vector3 position, Vector3 eulerAngles, bool rndType, EnemyType enemyType, int typeIndex, int groundLevel) {
		dynamic gameControls = globalGameControls;
		dynamic enemies = enemyArrays;
		WorldNMEMarker worldNMEMarker = new WorldNMEMarker();
		worldNMEMarker.position = position;
		worldNMEMarker.eulerAngles = eulerAngles;
		if(Random.value < gameControls.rareMobRate){
			worldNMEMarker.isRareMob = true;
			worldNMEMarker.enemyType = enemies.goldBlob;
			worldNMEMarker.position.y = (float)(enemies.goldBlob.floorLevel + gameControls.boxSize * groundLevel);
		} else {
			worldNMEMarker.isRareMob = false;
			if(rndType){
				worldNMEMarker.typeIndex = typeIndex;
				worldNMEMarker.enemyType = enemies.enemyTypesPremade[typeIndex];
				worldNMEMarker.position.y = (float)(enemies.enemyTypesPremade[typeIndex].floorLevel + gameControls.boxSize * groundLevel);
			} else {
				worldNMEMarker.typeIndex = typeIndex;
				worldNMEMarker.enemyType = enemyType;
				worldNMEMarker.position.y = (float)(enemyType.floorLevel + gameControls.boxSize * groundLevel);
			}
		}
		worldNMEMarker.bloodPoolIndex = Random.Range(0, 3);
		worldNMEMarker.mageType = -1;
		// A roomIndex of -1 stands for a marker that belongs to a corridor rather than a room.
		worldNMEMarker.roomIndex = -1;
		corridor.worldNMEMarkers.Push(worldNMEMarker);
		nMEMarkersAdded ++;

	}

}
