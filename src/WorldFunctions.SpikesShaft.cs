/*
 * Builds a 3x3 spiked shaft room by instantiating prefabs from room.detailType and parenting each
 * to roomArchitecture. Four corner column pieces are placed first, and plain corners are flagged
 * in mapTilesAux so the edge tiles between them can be marked. When room.auxArray is null the
 * method stops there. Otherwise the auxArray entries, read through dynamic, drive the rest:
 * auxArray[0] holds flags for a base piece, a side shaft, an island end direction and a branch,
 * while auxArray[1], [2] and [3] each hold a starting angle followed by rock prefab indices for
 * the main shaft, the side shaft and the branch. The main shaft's last rock angle is carried
 * forward to orient the secret entrance pieces.
 */
using UnityEngine;

public partial class WorldFunctions : MonoBehaviour {
	
	/// <summary>
	/// Indexes additionalPrefabs directly up to 17, plus whatever indices the auxArray rock lists
	/// contain. The fixed +2 corner offsets in isNearEntrance match the sizeX-1 and sizeY-1 corners
	/// of entranceCheckTile only when both sizes are 3.
	/// </summary>
	public virtual void ConstructSpikesRoom3x3(Floor floor, Room room) {
		GameObject thePrefab = null;
		GameObject new_GameObject = null;
		Vector3 position = new Vector3();
		Quaternion rotation = new Quaternion();
		float rockHeight = -0.4f;
		position = P(room.originX + 1, room.originY + 1, 0);
		// Corner order relative to the origin is (0,0), (0,2), (2,2), (2,0). A corner counts as
		// near when either a normal or a secret entrance is close. The same index picks the
		// corner's rotation below (270, 0, 90, 180) and, in the side-shaft branch, the starting
		// angle of the prefab 17 spiral.
		var isNearEntrance = new [] {EntranceNear(room.originX,room.originY,floor) || TileIsNearSecretEntrance(floor, room.originX, room.originY),EntranceNear(room.originX,room.originY + 2,floor) || TileIsNearSecretEntrance(floor, room.originX, room.originY + 2),EntranceNear(room.originX + 2,room.originY + 2,floor) || TileIsNearSecretEntrance(floor, room.originX + 2, room.originY + 2),EntranceNear(room.originX + 2,room.originY,floor) || TileIsNearSecretEntrance(floor, room.originX + 2, room.originY)};
		// entranceCheckTile lists the corners in a different order, far corner first. For each of
		// them, entranceCheckAux gives a unit step pointing back into the room along x and y.
		var entranceCheckTile = new [] {new Vector2(room.originX + room.sizeX - 1,room.originY + room.sizeY - 1),new Vector2(room.originX + room.sizeX - 1,room.originY),new Vector2(room.originX,room.originY),new Vector2(room.originX,room.originY + room.sizeY - 1)};
		var entranceCheckAux = new [] {new Vector2(-1,-1),new Vector2(-1,1),new Vector2(1,1),new Vector2(1,-1)};
		rotation = Quaternion.Euler(0,270,0);
		// A corner near an entrance gets additionalPrefabs[9]. Otherwise it gets a column base,
		// and its tile in mapTilesAux gets a code from 14 to 17 so the edge pass below can
		// recognise it.
		if(isNearEntrance[0])
			thePrefab = room.detailType.additionalPrefabs[9];
		else{
			thePrefab = room.detailType.columnPrefabBase;
			mapTilesAux[room.originX,room.originY] = 16;
		}
		// All four corner pieces share the middle tile's position and differ only in rotation.
		new_GameObject = Instantiate(thePrefab, position, rotation);
		new_GameObject.transform.parent = roomArchitecture;
		rotation = Quaternion.identity;
		if(isNearEntrance[1])
			thePrefab = room.detailType.additionalPrefabs[9];
		else{
			thePrefab = room.detailType.columnPrefabBase;
			mapTilesAux[room.originX,room.originY + 2] = 17;
		}
		new_GameObject = Instantiate(thePrefab, position, rotation);
		new_GameObject.transform.parent = roomArchitecture;
		rotation = Quaternion.Euler(0,90,0);
		if(isNearEntrance[2])
			thePrefab = room.detailType.additionalPrefabs[9];
		else{
			thePrefab = room.detailType.columnPrefabBase;
			mapTilesAux[room.originX + 2,room.originY + 2] = 14;
		}
		new_GameObject = Instantiate(thePrefab, position, rotation);
		new_GameObject.transform.parent = roomArchitecture;
		rotation = Quaternion.Euler(0,180,0);
		if(isNearEntrance[3])
			thePrefab = room.detailType.additionalPrefabs[9];
		else{
			thePrefab = room.detailType.columnPrefabBase;
			mapTilesAux[room.originX + 2,room.originY] = 15;
		}
		new_GameObject = Instantiate(thePrefab, position, rotation);
		new_GameObject.transform.parent = roomArchitecture;
		// For each corner holding 14 or more, looks two tiles inward along x and along y. If that
		// corner also holds 14 or more, the middle tile of the edge between them is set to 1.
		// Example: entranceCheckTile[0] is (originX+2, originY+2) with step (-1,-1), so if
		// (originX, originY+2) is also marked, tile (originX+1, originY+2) becomes 1. The check
		// reads whatever value is present, including values written before this call.
		for (int i = 0;i < 4; i++)
			if(mapTilesAux[(int)entranceCheckTile[i].x,(int)entranceCheckTile[i].y] >= 14){
				if(mapTilesAux[(int)(entranceCheckTile[i].x + 2 * entranceCheckAux[i].x),(int)(entranceCheckTile[i].y)] >= 14)
						mapTilesAux[(int)(entranceCheckTile[i].x + entranceCheckAux[i].x),(int)entranceCheckTile[i].y] = 1;
				if(mapTilesAux[(int)(entranceCheckTile[i].x),(int)(entranceCheckTile[i].y + 2 * entranceCheckAux[i].y)] >= 14)
						mapTilesAux[(int)entranceCheckTile[i].x,(int)(entranceCheckTile[i].y + entranceCheckAux[i].y)] = 1;
			}
		// Without auxArray, only the corner pieces and tile codes are produced.
		if(room.auxArray == null) return;
		thePrefab = room.detailType.basePrefab;
		position = P(room.originX + 1, room.originY + 1, 0);
		// When the last entry of auxArray[0] equals 1, a base piece is added at the middle tile
		// with P's third argument 0.
		if(((dynamic)room.auxArray[0])[((dynamic)room.auxArray[0]).length - 1] == 1){
			new_GameObject = Instantiate(thePrefab, position, Quaternion.identity);
			new_GameObject.transform.parent = roomArchitecture;
		}
		rotation = Quaternion.identity;
		// The column runs from step 1 to room.height, or one step further when a side shaft exists
		// (auxArray[0][0] or [1] not negative). For example, height 5 gives steps 1 to 5, or 1 to
		// 6 with a side shaft.
		int highestPoint = room.height + 1;
		int islandEndHeightAdjustment = 0;
		if(((((dynamic)room.auxArray[0])[1] >= 0) || (((dynamic)room.auxArray[0])[0] >= 0)))
			highestPoint++;
		thePrefab = room.detailType.columnPrefabHTile;
		for (int i =1; i < highestPoint; i++){
			position = P(room.originX + 1, room.originY + 1, i);
			// At step room.height, a non-negative auxArray[0][2] (island end direction) swaps the
			// plain column piece for a cap. The cap is two column tiles and two prefab 9 pieces
			// turned in quarter steps, plus two more prefab 9 pieces one step below. Each
			// direction unit adds 90 degrees of yaw; values outside 0 to 3 keep the previous
			// offset (0 at first).
			if(i == room.height)
				if(((dynamic)room.auxArray[0])[2] >= 0){
					thePrefab = room.detailType.columnPrefabTile;
					switch(((dynamic)room.auxArray[0])[2]){
					case 0:
						islandEndHeightAdjustment = 0;
						break;
					case 1:
						islandEndHeightAdjustment = 90;
						break;
					case 2:
						islandEndHeightAdjustment = 180;
						break;
					case 3:
						islandEndHeightAdjustment = 270;
						break;
					}
					// island end tile
					rotation = Quaternion.Euler(0,270 + islandEndHeightAdjustment,0);
					thePrefab = room.detailType.columnPrefabTile;
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
					// island end tile
					rotation = Quaternion.Euler(0,180 + islandEndHeightAdjustment,0);
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
					// island end tile
					rotation = Quaternion.Euler(0,islandEndHeightAdjustment,0);
					thePrefab = thePrefab = room.detailType.additionalPrefabs[9];
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
					// island end tile
					rotation = Quaternion.Euler(0,90 + islandEndHeightAdjustment,0);
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
					// island end tile
					position = P(room.originX + 1, room.originY + 1, i - 1);
					rotation = Quaternion.Euler(0,islandEndHeightAdjustment,0);
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
					rotation = Quaternion.Euler(0,90 + islandEndHeightAdjustment,0);
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
				}else{
					thePrefab = room.detailType.columnPrefabHTile;
					rotation = Quaternion.identity;
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
				}
			else{
				thePrefab = room.detailType.columnPrefabHTile;
				rotation = Quaternion.identity;
				new_GameObject = Instantiate(thePrefab, position, rotation);
				new_GameObject.transform.parent = roomArchitecture;
			}
		}
		// These three pieces are prefab 5 at step 0, prefab 6 at each step from 1 to height-1, and
		// prefab 7 at height-1. All of them reuse whatever rotation the column loop left behind.
		position = P(room.originX + 1, room.originY + 1, 0);
		new_GameObject = Instantiate(room.detailType.additionalPrefabs[5], position, rotation);
		new_GameObject.transform.parent = roomArchitecture;
		thePrefab = room.detailType.additionalPrefabs[6];
		for (int i = 1;i < room.height; i++){
			position = P(room.originX + 1, room.originY + 1, i);
			new_GameObject = Instantiate(thePrefab, position, rotation);
			new_GameObject.transform.parent = roomArchitecture;
		}
		position = P(room.originX + 1, room.originY + 1, room.height - 1);
		new_GameObject = Instantiate(room.detailType.additionalPrefabs[7], position, rotation);
		new_GameObject.transform.parent = roomArchitecture;
		var finalAngle = new float();
		int sideshaftX = 0;
		print("((dynamic)room.auxArray[1]).length = " + ((dynamic)room.auxArray[1]).length);
		// auxArray[1] starts with an angle, stored here minus 90, followed by prefab indices. Its
		// last entry is never placed; it is only read as a lookahead by the piece before it.
		float previousAngle = ((dynamic)room.auxArray[1])[0] - 90;
		rotation = Quaternion.Euler(0,previousAngle,0);
		// Each rock piece goes one step below its index (i-1) and is lowered by rockHeight.
		for (int i = 1; i < ((dynamic)room.auxArray[1]).length - 1; i++){
			position = P(room.originX + 1, room.originY + 1, i - 1);
			position.y += rockHeight;
			thePrefab = room.detailType.additionalPrefabs[((dynamic)room.auxArray[1])[i]];
			new_GameObject = Instantiate(thePrefab, position, rotation);
			new_GameObject.transform.parent = roomArchitecture;
			// This turning rule is shared by all rock lists. A piece of type 0 or 3 turns the next
			// one by 90, or by 180 when the next entry is 2; type 1 turns by 180; type 2 keeps the
			// angle. Mathf.Repeat wraps the angle into 0 to 360. Example: a first entry of 90
			// gives 0, and pieces [0, 2] are placed at 0 then 180.
			if(((dynamic)room.auxArray[1])[i] == 0 || ((dynamic)room.auxArray[1])[i] == 3){
				previousAngle = Mathf.Repeat(previousAngle + 90, 360);
				if(((dynamic)room.auxArray[1])[i + 1] == 2)
					previousAngle = Mathf.Repeat(previousAngle + 90, 360);
			}else if(((dynamic)room.auxArray[1])[i] == 1){
				previousAngle = Mathf.Repeat(previousAngle + 180, 360);
			}
			rotation = Quaternion.Euler(0,previousAngle,0);
			// On the piece at step height-1 with an island end, the angle is reset from the end
			// direction (0→90, 1→180, 2→270, 3→0), plus 90 when the piece is type 2 or 3. Since
			// rotation was already set above, this reset only reaches the next piece and
			// finalAngle.
			if(i == room.height - 1 && ((dynamic)room.auxArray[0])[2] >= 0){
				switch(((dynamic)room.auxArray[0])[2]){
				case 0: 
					previousAngle = 90f;
					break;
				case 1: 
					previousAngle = 180f;
					break;
				case 2: 
					previousAngle = 270f;
					break;
				case 3: 
					previousAngle = 0f;
					break;
				}
				if(((dynamic)room.auxArray[1])[i] == 2 || ((dynamic)room.auxArray[1])[i] == 3)
					previousAngle = previousAngle + 90f;
			}
		}
		// finalAngle keeps the main shaft's last angle for orienting the secret entrance pieces
		// later.
		finalAngle = previousAngle;
		int sideshaftY = 0;
		if(((dynamic)room.auxArray[0])[0] >= 0 || ((dynamic)room.auxArray[0])[1] >= 0){
			// When both side-shaft values are set, the larger one picks the direction. The side
			// shaft sits 4 tiles from the middle tile: direction 0 at +y, 1 at +x, 2 at -y, 3 at
			// -x, with 90 degrees of yaw per direction.
			var sideshaftDirection = Mathf.Max(((dynamic)room.auxArray[0])[0],((dynamic)room.auxArray[0])[1]);
			rotation = Quaternion.identity;
			switch(sideshaftDirection){
			case 0:
				sideshaftX = room.originX + 1;
				sideshaftY = room.originY + 5;
				rotation = Quaternion.identity;
				break;
			case 1:
				sideshaftX = room.originX + 5;
				sideshaftY = room.originY + 1;
				rotation = Quaternion.Euler(0,90,0);
				break;
			case 2:
				sideshaftX = room.originX + 1;
				sideshaftY = room.originY - 3;
				rotation = Quaternion.Euler(0,180,0);
				break;
			case 3:
				sideshaftX = room.originX - 3;
				sideshaftY = room.originY + 1;
				rotation = Quaternion.Euler(0,270,0);
				break;
			}
			print("sideshaftX = " + sideshaftX + " , sideshaftY = " + sideshaftY);
			// Prefab 10 goes at step height+2 above the middle tile, facing the side shaft.
			position = P(room.originX + 1, room.originY + 1, room.height + 2);
			thePrefab = room.detailType.additionalPrefabs[10];
			new_GameObject = Instantiate(thePrefab, position, rotation);
			new_GameObject.transform.parent = roomArchitecture;
			// With auxArray[0][0] set, the side shaft is short: prefab 16 and a column piece at
			// steps height and height+1. Then come two rocks from auxArray[2] entries 1 and 2,
			// with entry 3 read only as lookahead, using the same turning rule.
			if(((dynamic)room.auxArray[0])[0] >= 0){
				position = P(sideshaftX,sideshaftY,room.height);
				thePrefab = room.detailType.additionalPrefabs[16];
				new_GameObject = Instantiate(thePrefab, position, rotation);
				new_GameObject.transform.parent = roomArchitecture;
				thePrefab = room.detailType.columnPrefabHTile;
				position = P(sideshaftX,sideshaftY,room.height + 1);
				new_GameObject = Instantiate(thePrefab, position, rotation);
				new_GameObject.transform.parent = roomArchitecture;
				previousAngle = ((dynamic)room.auxArray[2])[0] - 90;
				rotation = Quaternion.Euler(0,previousAngle,0);
				for (int i = 1; i < 3; i++){
					position = P(sideshaftX, sideshaftY, room.height - 1 + i);
					position.y += rockHeight;
					thePrefab = room.detailType.additionalPrefabs[((dynamic)room.auxArray[2])[i]];
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
					if(((dynamic)room.auxArray[2])[i] == 0 || ((dynamic)room.auxArray[2])[i] == 3){
						previousAngle = Mathf.Repeat(previousAngle + 90, 360);
						if(((dynamic)room.auxArray[2])[i + 1] == 2)
							previousAngle = Mathf.Repeat(previousAngle + 90, 360);
					}else if(((dynamic)room.auxArray[2])[i] == 1){
						previousAngle = Mathf.Repeat(previousAngle + 180, 360);
					}
					rotation = Quaternion.Euler(0,previousAngle,0);
				}
			}else{
				// Otherwise the side shaft is a full column from step 1 to height+1. It is wrapped
				// by prefab 17 pieces from step 0 to height+1, each turned a further 90.
				rotation = Quaternion.identity;
				thePrefab = room.detailType.columnPrefabHTile;
				for (int i = 1; i < room.height + 2; i++){
					position = P(sideshaftX, sideshaftY, i);
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
				}
				// The spiral starts at 90 times the index of the first corner not near an
				// entrance, or at 0 when all four are near one.
				previousAngle = 0;
				for( int i = 0; i < 4; i++)
					if(!isNearEntrance[i]){
					previousAngle = 90 * i;
					break;
					}
				rotation = Quaternion.Euler(0,previousAngle,0);
				thePrefab = room.detailType.additionalPrefabs[17];
				for (int i = 0; i < room.height + 2; i++){
					position = P(sideshaftX, sideshaftY, i);
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
					previousAngle = Mathf.Repeat(previousAngle + 90, 360);
					rotation = Quaternion.Euler(0,previousAngle,0);
				}
				// With an island end, the secret entrance faces a set angle per direction, moved
				// to the opposite side when finalAngle matches the listed value. For example,
				// direction 0 gives 90, or 270 if finalAngle is 180. Without an island end the
				// angle is finalAngle plus 90.
				if(((dynamic)room.auxArray[0])[2] >= 0){
					print(".................................... main shaft end angle = " + finalAngle);
					switch(((dynamic)room.auxArray[0])[2]){
					case 0: 
						previousAngle = 90;
						if(finalAngle == 180) previousAngle = 270;
						break;
					case 1: 
						previousAngle = 180;
						if(finalAngle == 270) previousAngle = 0;
						break;
					case 2: 
						previousAngle = 270;
						if(finalAngle == 0) previousAngle = 90;
						break;
					case 3: 
						previousAngle = 0;
						if(finalAngle == 90) previousAngle = 180;
						break;
					}
				}else{
					previousAngle = finalAngle + 90;
				}
				// When the secret entrance is open, two more prefab 17 pieces continue above the
				// middle tile at steps height and height+1. Otherwise a single prefab 4 piece is
				// placed at height and kept in activeSecretEntrance.
				if(floor.secretEntranceOpen){
					position = P(room.originX + 1, room.originY + 1, room.height);
					position.y += rockHeight;
					rotation = Quaternion.Euler(0,previousAngle,0);
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
					position = P(room.originX + 1, room.originY + 1, room.height + 1);
					position.y += rockHeight;
					rotation = Quaternion.Euler(0,previousAngle + 90,0);
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
				}else{
					position = P(room.originX + 1, room.originY + 1, room.height);
					position.y += rockHeight;
					thePrefab = room.detailType.additionalPrefabs[4];
					rotation = Quaternion.Euler(0,previousAngle,0);
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
					activeSecretEntrance = new_GameObject;
				}
			}
		}else{
			// With no side shaft, a ceiling box closes the top at step height+1, using the
			// rotation left from the rock loop.
			position = P(room.originX + 1, room.originY + 1, room.height + 1);
			thePrefab = room.detailType.ceilingBox;
			new_GameObject = Instantiate(thePrefab, position, rotation);
			new_GameObject.transform.parent = roomArchitecture;
		}
		// The island end adds an exit. Prefab 8 goes at the middle tile, turned toward the
		// direction. Prefab 11 goes 5 tiles out in that direction at step height-2, facing back
		// (direction 0 gives 180, 1 gives 270, 2 gives 0, 3 gives 90).
		if(((dynamic)room.auxArray[0])[2] >= 0){
			position = P(room.originX + 1, room.originY + 1, room.height);
			previousAngle = 0;
			var entranceX = 0;
			var entranceY = 0;
			var entranceZ = room.height - 2;
			switch(((dynamic)room.auxArray[0])[2]){
			case 0:
				entranceX = room.originX + 1;
				entranceY = room.originY + 6;
				rotation = Quaternion.identity;
				previousAngle = 180;
				break;
			case 1:
				entranceX = room.originX + 6;
				entranceY = room.originY + 1;
				rotation = Quaternion.Euler(0,90,0);
				previousAngle = 270;
				break;
			case 2:
				entranceX = room.originX + 1;
				entranceY = room.originY - 4;
				rotation = Quaternion.Euler(0,180,0);
				previousAngle = 0;
				break;
			case 3:
				entranceX = room.originX - 4;
				entranceY = room.originY + 1;
				rotation = Quaternion.Euler(0,270,0);
				previousAngle = 90;
				break;
			}
			thePrefab = room.detailType.additionalPrefabs[8];
			new_GameObject = Instantiate(thePrefab, position, rotation);
			new_GameObject.transform.parent = roomArchitecture;
			position = P(entranceX,entranceY,entranceZ);
			rotation = Quaternion.Euler(0,previousAngle,0);
			thePrefab = room.detailType.additionalPrefabs[11];
			new_GameObject = Instantiate(thePrefab, position, rotation);
			new_GameObject.transform.parent = roomArchitecture;
			// A non-negative auxArray[0][3] adds a branch, and its value together with the axis
			// picks prefab 14 or 15. For example, value 0 on the y axis (direction 0 or 2) gives
			// 14, and on the x axis gives 15; any other value swaps them.
			if(((dynamic)room.auxArray[0])[3] >= 0){
				if(((dynamic)room.auxArray[0])[3] == 0){
					if(((dynamic)room.auxArray[0])[2] == 0 || ((dynamic)room.auxArray[0])[2] == 2)
						thePrefab = room.detailType.additionalPrefabs[14];
					else
						thePrefab = room.detailType.additionalPrefabs[15];
				}else{
					if(((dynamic)room.auxArray[0])[2] == 0 || ((dynamic)room.auxArray[0])[2] == 2)
						thePrefab = room.detailType.additionalPrefabs[15];
					else
						thePrefab = room.detailType.additionalPrefabs[14];
				}
				new_GameObject = Instantiate(thePrefab, position, rotation);
				new_GameObject.transform.parent = roomArchitecture;
				// The branch rocks start 4 tiles sideways from the exit. On the y axis, value 0
				// goes to -x at angle 180 and other values to +x at 0. On the x axis, value 0 goes
				// to +y at 270 and other values to -y at 90.
				if(((dynamic)room.auxArray[0])[2] == 0 || ((dynamic)room.auxArray[0])[2] == 2){
					if(((dynamic)room.auxArray[0])[3] == 0){
						entranceX -= 4;
						previousAngle = 180;
					}else{
						entranceX += 4;
						previousAngle = 0f;
					}
				}else{
					if(((dynamic)room.auxArray[0])[3] == 0){
						entranceY += 4;
						previousAngle = 270f;
					}else{
						entranceY -= 4;
						previousAngle = 90;
					}
				}
				rotation = Quaternion.Euler(0,previousAngle,0);
				// Three rocks come from auxArray[3] entries 1 to 3, at steps height to height+2.
				// Entry 0 is not read and entry 4 serves only as lookahead, so the list needs at
				// least 5 entries.
				for (int i = 1; i < 4; i++){
					position = P(entranceX, entranceY, room.height - 1 + i);
					position.y += rockHeight;
					thePrefab = room.detailType.additionalPrefabs[((dynamic)room.auxArray[3])[i]];
					new_GameObject = Instantiate(thePrefab, position, rotation);
					new_GameObject.transform.parent = roomArchitecture;
					if(((dynamic)room.auxArray[3])[i] == 0 || ((dynamic)room.auxArray[3])[i] == 3){
						previousAngle = Mathf.Repeat(previousAngle + 90, 360);
						if(((dynamic)room.auxArray[3])[i + 1] == 2)
							previousAngle = Mathf.Repeat(previousAngle + 90, 360);
					}else if(((dynamic)room.auxArray[3])[i] == 1){
						previousAngle = Mathf.Repeat(previousAngle + 180, 360);
					}
					rotation = Quaternion.Euler(0,previousAngle,0);
				}
			}else{
				// Without a branch, auxArray[0][4] picks the prefab placed at the exit, reusing
				// the exit's facing-back rotation.
				thePrefab = room.detailType.additionalPrefabs[((dynamic)room.auxArray[0])[4]];
				new_GameObject = Instantiate(thePrefab, position, rotation);
				new_GameObject.transform.parent = roomArchitecture;
			}
		}
	}
}
