/*
 * Chooses and fills spots for medium and small objects in a room. Fusebox candidates are edge
 * cells given in room coordinates. Wall and step spots are world positions with a yaw angle in w.
 * AddMediumWOIsAtPositions consumes those positions, removing each one it uses. SetRoomVariant
 * picks a gameplay variant and, for cellar and torture-chamber rooms that need height, rebuilds
 * masterGrid and masterStairsGrid, which the wall, step and platform methods read later. State
 * shared with the rest of the class includes addEnvFeaturesGrid, groundLevelGrid, dungeonOrigin
 * and globalGameControls, whose values are read through dynamic property lookups.
 */
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo;
using System;
using System.Reflection;
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Runtime.CompilerServices;
using Random = UnityEngine.Random;

public partial class WorldFunctions : MonoBehaviour{

	/// <summary>
	/// Walks the four edges of the room and keeps an edge cell when the floor cell just outside it
	/// has no entrance, is free in addEnvFeaturesGrid, and the cell's masterGrid value is
	/// non-negative and not 2. Results are Vector4(localX, localY, yaw, sideCode). Because
	/// masterGrid is indexed directly, it must be set. Corner cells are tested once per edge, so
	/// they can appear twice. For a room at origin (10,5), cell (0,0) on the upper side checks the
	/// outside cell (10,4).
	/// </summary>
	public virtual UnityScript.Lang.Array EligibleFuseboxPositionsMR (Floor floor, Room room) {
		UnityScript.Lang.Array results = new UnityScript.Lang.Array();

		int x;
		int y;
		
		//horizontal walls
		for (x = 0; x<room.sizeX; x++){
			//upper side
			y=0;
			if(	EntOrSecEntHere(x+room.originX, y+room.originY-1, floor) == false &&
				room.masterGrid[x, y] >= 0 &&
				room.masterGrid[x, y] != 2 &&
				addEnvFeaturesGrid[x+room.originX, y+room.originY-1] == 0)
				{
					// Upper side uses yaw 180 and code 3. The other sides are lower 0/1, left
					// 270/4 and right 90/2.
					results.Push(new Vector4(x, y, 180, 3));
				}
			//lower side
			y=room.sizeY-1;
			if(	EntOrSecEntHere(x+room.originX, y+room.originY+1, floor) == false &&
				room.masterGrid[x, y] >= 0 &&
				room.masterGrid[x, y] != 2 &&
				addEnvFeaturesGrid[x+room.originX, y+room.originY+1] == 0)
				{
					results.Push(new Vector4(x, y, 0, 1));
				}
		}
		
		//vertical walls
		for (y = 0; y<room.sizeY; y++){
			//left side
			x=0;
			if(	EntOrSecEntHere(x+room.originX-1, y+room.originY, floor) == false &&
				room.masterGrid[x, y] >= 0 &&
				room.masterGrid[x, y] != 2 &&
				addEnvFeaturesGrid[x+room.originX-1, y+room.originY] == 0)
				{
					results.Push(new Vector4(x, y, 270, 4));
				}
			//right side
			x=room.sizeX-1;
			if(	EntOrSecEntHere(x+room.originX+1, y+room.originY, floor) == false &&
				room.masterGrid[x, y] >= 0 &&
				room.masterGrid[x, y] != 2 &&
				addEnvFeaturesGrid[x+room.originX+1, y+room.originY] == 0)
				{
					results.Push(new Vector4(x, y, 90, 2));
				}
		}

		return results;
	}




	/// <summary>
	/// Fills the small-object markers of a table-like parent with sub-instances. Each marker i gets
	/// an object with probability wOsSmallProbability. The pick comes from cstmObjArr or the room's
	/// small list, falling back to the floor's universal list when that list is empty. Chosen
	/// indexes are fixed (up to 10), so a non-empty list must be at least that long. Only the first
	/// skull hit per call can set used, with a 30% chance.
	/// </summary>
	public virtual void SetTable (Floor floor, Room room, WorldObjectInstance parentWOI, WorldObject[] cstmObjArr) {

		WorldObject type = null;
		int objNum = 0;
		int pICount=3;
		int skullA=9;
		int skullB=10;

		WorldObject[] arr = room.detailType.objectsSmall;
		if (cstmObjArr != null) arr = cstmObjArr;
		bool firstCandle = true;
		int[] vasePots = new int[] {4, 5, 6, 7, 8};
		int[] smallAppliances = new int[] {0, 1, 2, 3, 9, 10};
		// On floor type 1, the skull indexes become -20 so no pick can match them, and the
		// appliance pool loses indexes 9 and 10.
		if(floor.typeIndex == 1){
			skullA=-20;
			skullB=-20;
			smallAppliances=new int[] {0, 1, 2, 3};
		}

		for (int i = 0; i<parentWOI.worldObject.sOMarkerAmount; i++){
			if (Random.value < room.detailType.wOsSmallProbability){
				//choose type
				if (arr.Length > 0){
					if (Random.value < room.detailType.universalSmallProb){
						objNum = Random.Range(0, arr.Length);
						type = arr[objNum];
					}else{
						// Without the universal roll, the choice is limited to the fixed appliance
						// indexes 0–3, 9 and 10.
						objNum = smallAppliances[Random.Range(0, smallAppliances.Length)];
						type = arr[objNum];
					}

				}else{
					objNum = Random.Range(0, floor.type.smallWOsUniversal.Length);
					type = floor.type.smallWOsUniversal[objNum];
				}
			
				//place WOI
				WorldObjectInstance tempPer = new WorldObjectInstance();
				tempPer.sizeBracket = 0;
				if(type.layOnSidePlease == false){
					tempPer.rotation = Quaternion.Euler(0, Random.Range(0,360), 0);
				}else{
					tempPer.rotation = Quaternion.Euler(0, Random.Range(0,360), 90);
				}
				// x stores the marker index, not a world coordinate; a stacked object uses the
				// same x with y 15.
				tempPer.position = new Vector3(i, 0, 0);
				tempPer.worldObject = type;
				tempPer.worldObjectIndex = objNum;
				parentWOI.subObjects.Push(tempPer);

				//special cases for table set
				if (objNum == pICount && arr.Length > 0){
					if (Random.value < 0.8f){
						objNum = vasePots[Random.Range(0, vasePots.Length)];
						type = arr[objNum];
					
						WorldObjectInstance tempPer2 = new WorldObjectInstance();
						tempPer2.sizeBracket = 0;
						if(type.layOnSidePlease == false){
							tempPer2.rotation = Quaternion.Euler(0, Random.Range(0,360), 0);
						}else{
							tempPer2.rotation = Quaternion.Euler(0, Random.Range(0,360), 90);
						}
						tempPer2.position = new Vector3(i, 15, 0);
						tempPer2.worldObject = type;
						tempPer2.worldObjectIndex = objNum;
						parentWOI.subObjects.Push(tempPer2);
					}
				}else if (objNum == skullA || objNum == skullB){
					if (Random.value < 0.3f){
						if(firstCandle){
							firstCandle = false;
							tempPer.used = true;
						}
					}
				}
			}
		}
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Places back-to-back chair pairs first, then up to wOMediumAmount single objects, each time
	/// removing the used entries from worldPosis so no position is taken twice. The pair count is
	/// round(sizeX*sizeY*0.0999); a 5x4 room gives round(1.998)=2, and half the time one less,
	/// never below 0.
	/// </summary>
	public virtual void AddMediumWOIsAtPositions (Floor floor, Room room, UnityScript.Lang.Array worldPosis, int wOMediumAmount){
		int rPi;
		int tType;
		Vector3 thisPos;
		Quaternion randRot;
		WorldObject wOToPlace = null;
		float randY;
		int i;

		//these are pairs of chairs facing each other by their backs. No rotation added.
		int numOfPairs = Mathf.RoundToInt(room.sizeX * room.sizeY * 0.0999f);
		if (Random.value < 0.5f){
			numOfPairs = Mathf.Max((numOfPairs-1), 0);
		}
		int doubleChairType = 2;
		wOToPlace = floor.type.mediumWOsUniversal[doubleChairType];
		bool isDouble = true;
		
		// A pair needs two entries, so the loop stops when fewer than two remain.
		for (i = 0; i<numOfPairs && worldPosis.length > 1; i++){
			// The upper bound length-1 keeps rPi+1 in range. Wall cells push their two offset
			// spots one after another, so neighbouring entries are often the same cell's two
			// halves.
			rPi = Random.Range(0, worldPosis.length - 1);
			thisPos = (Vector3)(Vector4)worldPosis[rPi];
			AddWorldObjectInstance(room, thisPos, Quaternion.identity, wOToPlace, doubleChairType , isDouble, new Vector2(-1, -1), null);
			thisPos = (Vector3)(Vector4)worldPosis[rPi+1];
			AddWorldObjectInstance(room, thisPos, Quaternion.identity, wOToPlace, doubleChairType , isDouble, new Vector2(-1, -1), null);
			// The second RemoveAt at the same index removes the former rPi+1, because the first
			// removal shifts it down.
			worldPosis.RemoveAt(rPi);
			worldPosis.RemoveAt(rPi);
		}
		
		for (i = 0; i<wOMediumAmount && worldPosis.length > 0; i++){
			rPi = Random.Range(0, worldPosis.length);

			// The loot shrine (index 14) can appear only in rooms whose sizeX+sizeY is 6, the size
			// SetRoomVariant treats as a corridor. The rate is read from globalGameControls on
			// each pass.
			if(Random.value < RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(globalGameControls, "lootCrateFromWOMRate")) && room.sizeX + room.sizeY == 6){
				tType = 14;
				wOToPlace = floor.type.shrines[tType];
				isDouble = true;
			}else if(room.detailType.objectsMedium.Length > 0){
				if (Random.value < room.detailType.universalMediumProb){
					tType = Random.Range(0, floor.type.mediumWOsUniversal.Length);
					wOToPlace = floor.type.mediumWOsUniversal[tType];
					isDouble = true;
				}else{
					tType = Random.Range(0, room.detailType.objectsMedium.Length);
					wOToPlace = room.detailType.objectsMedium[tType];
					isDouble = false;
				}
			}else{
				tType = Random.Range(0, floor.type.mediumWOsUniversal.Length);
				wOToPlace = floor.type.mediumWOsUniversal[tType];
				isDouble = true;
			}
			
			thisPos = (Vector3)(Vector4)worldPosis[rPi];
			// The integer overload yields -20 to 19, added as yaw jitter to the angle stored in w.
			randY = Random.Range(-20, 20);
			randRot = Quaternion.Euler(0, (((Vector4)worldPosis[rPi]).w+randY), 0);
			
			AddWorldObjectInstance(room, thisPos, randRot, wOToPlace, tType , isDouble, new Vector2(-1, -1), null);
			worldPosis.RemoveAt(rPi);
		}
	}
	
	
	
	
	
	/// <summary>
	/// Returns Vector4(worldX, worldY, worldZ, yawDegrees) spots from two passes. The outer-wall
	/// pass is skipped when atEdgeToLowerInstead or notAtOuterWalls is set. The height-step pass
	/// needs masterGrid and is skipped when onlyAtOuterWalls is set. Each spot is moved 30 units
	/// toward its side unless noDisplacement is set.
	/// </summary>
	public virtual UnityScript.Lang.Array EligibleMediumPositionsAtWalls(bool noDisplacement, Floor floor, Room room, bool atEdgeToLowerInstead, bool notAtOuterWalls, bool onlyAtOuterWalls) {
		UnityScript.Lang.Array results = new UnityScript.Lang.Array();
		int x;
		int z;
		Vector3[] displacement = new Vector3[] {new Vector3(0, 0, 30), new Vector3(30, 0, 0), new Vector3(0, 0, -30), new Vector3(-30, 0, 0)};
		if (noDisplacement == true){
			displacement=new Vector3[] {Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero};
		}
		// Each outer-wall cell yields two spots 25 units either side of its centre along the wall.
		float offsCentr = 25;
		Vector2[] offset = new Vector2[] {new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1), new Vector2(-1, 0)};
		int[] angles = new int[] {0, 90, 180, 270};
		float horY;
		Vector3 newPosi;


		//Stairs based tests - true
		bool[,] stairsHere = new bool[room.sizeX, room.sizeY];
		// Without a stairs grid, stairsHere stays all false, so no cell is excluded for stairs.
		if (room.masterStairsGrid != null){
			for (x = 0; x<room.sizeX; x++){
				for (z = 0; z<room.sizeY; z++){
				
					//here
					stairsHere[x, z] = !(room.masterStairsGrid[x, z] == 0);
				
				}
			}
		}
	
	
		if (!atEdgeToLowerInstead && !notAtOuterWalls){
			//Horizontal Walls
			for (x = 0; x<room.sizeX; x++){
				//Bottom Row
				z=room.sizeY-1;
				if(	floor.grid[x+room.originX, z+room.originY+1] != 3 && //wall in foreground
					room.objectGrid[x, z] != 2 && //nothing here...
					room.objectGrid[x, z] != 100 && //...or platform
					groundLevelGrid[x+room.originX, z+room.originY] >= 0 && //not at ceiling level
					EntranceNear(room.originX+x, room.originY+z, floor) == false && //is not near entrance
					stairsHere[x, z] == false){
						// Spot height is the dungeon origin plus the cell's level times half the
						// box size. With boxSize 100, level 2 gives +100.
						if (room.masterGrid != null) horY = dungeonOrigin.position.y + UnityBuiltins.parseFloat(room.masterGrid[x, z]) * HalfBoxSize();
						else horY = dungeonOrigin.position.y;
						newPosi = P(room.originX+x, room.originY+z, 0);
						newPosi.y = horY;
						newPosi += displacement[0];
						// The spot toward x-1 is dropped when that neighbour's stair code is 2. At
						// x 0 or with no stairs grid, it is kept.
						if (room.masterStairsGrid != null && x > 0){
							if(room.masterStairsGrid[x-1, z] != 2) results.Push(new Vector4(newPosi.x-offsCentr, newPosi.y, newPosi.z, angles[0]));
						}else{
							results.Push(new Vector4(newPosi.x-offsCentr, newPosi.y, newPosi.z, angles[0]));
						}
						results.Push(new Vector4(newPosi.x+offsCentr, newPosi.y, newPosi.z, angles[0]));
					}
				//Top Row
				z=0;
				if(	floor.grid[x+room.originX, z+room.originY-1] != 3 && //wall in foreground
					room.objectGrid[x, z] != 2 && //nothing here...
					room.objectGrid[x, z] != 100 && //...or platform
					groundLevelGrid[x+room.originX, z+room.originY] >= 0 && //not at ceiling level
					EntranceNear(room.originX+x, room.originY+z, floor) == false && //is not near entrance
					stairsHere[x, z] == false){
						if (room.masterGrid != null) horY = dungeonOrigin.position.y + UnityBuiltins.parseFloat(room.masterGrid[x, z]) * HalfBoxSize();
						else horY = dungeonOrigin.position.y;
						newPosi = P(room.originX+x, room.originY+z, 0);
						newPosi.y = horY;
						newPosi += displacement[2];
						if (room.masterStairsGrid != null && x < room.sizeX-1){
							if(room.masterStairsGrid[x+1, z] != 4) results.Push(new Vector4(newPosi.x+offsCentr, newPosi.y, newPosi.z, angles[2]));
						}else{
							results.Push(new Vector4(newPosi.x+offsCentr, newPosi.y, newPosi.z, angles[2]));
						}
						results.Push(new Vector4(newPosi.x-offsCentr, newPosi.y, newPosi.z, angles[2]));
					}
			}
			//vertical walls
			for (z=1; z<room.sizeY-1; z++){
				//Right Row
				x=room.sizeX-1;
				if(	floor.grid[x+room.originX+1, z+room.originY] != 3 && //wall in foreground
					room.objectGrid[x, z] != 2 && //nothing here...
					room.objectGrid[x, z] != 100 && //...or platform
					groundLevelGrid[x+room.originX, z+room.originY] >= 0 && //not at ceiling level
					EntranceNear(room.originX+x, room.originY+z, floor) == false && //is not near entrance									
					stairsHere[x, z] == false){
						if (room.masterGrid != null) horY = dungeonOrigin.position.y + UnityBuiltins.parseFloat(room.masterGrid[x, z]) * HalfBoxSize();
						else horY = dungeonOrigin.position.y;
						newPosi = P(room.originX+x, room.originY+z, 0);
						newPosi.y = horY;
						newPosi += displacement[1];
						results.Push(new Vector4(newPosi.x, newPosi.y, newPosi.z+offsCentr, angles[1]));
						// z starts at 1, so z > 0 always holds here; only a missing stairs grid
						// takes the else branch.
						if (room.masterStairsGrid != null && z > 0){
							if(room.masterStairsGrid[x, z-1] != 1) results.Push(new Vector4(newPosi.x, newPosi.y, newPosi.z-offsCentr, angles[1]));
						}else{
							results.Push(new Vector4(newPosi.x, newPosi.y, newPosi.z-offsCentr, angles[1]));
						}									
					}
				//Left Row
				x=0;
				if(	floor.grid[x+room.originX-1, z+room.originY] != 3 && //wall in foreground
					room.objectGrid[x, z] != 2 && //nothing here...
					room.objectGrid[x, z] != 100 && //...or platform
					groundLevelGrid[x+room.originX, z+room.originY] >= 0 && //not at ceiling level
					EntranceNear(room.originX+x, room.originY+z, floor) == false && //is not near entrance
					stairsHere[x, z] == false){
						if (room.masterGrid != null) horY = dungeonOrigin.position.y + UnityBuiltins.parseFloat(room.masterGrid[x, z]) * HalfBoxSize();
						else horY = dungeonOrigin.position.y;
						newPosi = P(room.originX+x, room.originY+z, 0);
						newPosi.y = horY;
						newPosi += displacement[3];
						results.Push(new Vector4(newPosi.x, newPosi.y, newPosi.z-offsCentr, angles[3]));
						if (room.masterStairsGrid != null && z < room.sizeY-1){
							if(room.masterStairsGrid[x, z+1] != 3) results.Push(new Vector4(newPosi.x, newPosi.y, newPosi.z+offsCentr, angles[3]));
						}else{
							results.Push(new Vector4(newPosi.x, newPosi.y, newPosi.z+offsCentr, angles[3]));
						}									
					}
			}
		}
				
				
				
		//Height based tests
		if (room.masterGrid != null){
			// masterStairsGrid is indexed without a null test, so this pass relies on it being set
			// whenever masterGrid is.
			if (!onlyAtOuterWalls){
				for (x = 0; x<room.sizeX; x++){
					for (z = 0; z<room.sizeY; z++){
					
						//no stairs here
						if (room.masterStairsGrid[x, z] != 0){
							continue;
						}
	
	
						if(	room.objectGrid[x, z] != 2 && //nothing here...
							room.objectGrid[x, z] != 100 && //...or platform
							groundLevelGrid[x+room.originX, z+room.originY] >= 0 && //not at ceiling level
							EntranceNear(room.originX+x, room.originY+z, floor) == false){ //is not near entrance
								
								horY = dungeonOrigin.position.y + UnityBuiltins.parseFloat(room.masterGrid[x, z]) * HalfBoxSize();
								
								//for each cardinal direction
								for (int k=0; k<4; k++){
									//safe-test
									if(x+offset[k].x < 0 || z+offset[k].y < 0 || x+offset[k].x >= room.sizeX || z+offset[k].y >= room.sizeY) continue;
								
									// By default a cell is kept when a neighbour is higher,
									// meaning it sits at the foot of a step facing it. With
									// atEdgeToLowerInstead, the neighbour must instead be lower
									// and stair-free. Example: level 0 with the east neighbour
									// (k=1) at level 1 pushes a spot shifted +30 in x with yaw 90.
									if(	(room.masterGrid[x+(int)offset[k].x, z+(int)offset[k].y] > room.masterGrid[x, z] &&
										!atEdgeToLowerInstead) ||
										(room.masterGrid[x+(int)offset[k].x, z+(int)offset[k].y] < room.masterGrid[x, z] &&
										atEdgeToLowerInstead == true &&
										room.masterStairsGrid[x+(int)offset[k].x, z+(int)offset[k].y] == 0)){
														
										newPosi = P(room.originX+x, room.originY+z, 0);
										newPosi.y = horY;
										newPosi += displacement[k];
										results.Push(new Vector4(newPosi.x, newPosi.y, newPosi.z, angles[k]));
									}
								}
							}
					}
				}
			}
			return results;
		}
		return results;
	}
	
	
	
	
	
	/// <summary>
	/// Only for cellar rooms that have a masterGrid. It finds the first cell at level 1 in x-major
	/// order and raises objectGrid to at least 88 over the 3x3 block around it, clamped to the
	/// room. It then returns, so only that one raised cell is handled.
	/// </summary>
	public virtual void InvalidateObjectGridAroundPlatform(Room room){
		if (room.detailType.architectureType != ArchitectureType.Cellar) return; //ARQUITECTURA DE SOTANO
		//only for rooms with grid
		if (room.masterGrid == null) return;
		int x;
		int z;
		int x2;
		int z2;
		
		for (x = 0; x<room.sizeX; x++){
			for (z = 0; z<room.sizeY; z++){
				if (room.masterGrid[x, z] == 1){
					for (x2 = Mathf.Clamp((x - 1), 0, (room.sizeX - 1)); x2<=Mathf.Clamp((x + 1), 0, (room.sizeX - 1)); x2++){
						for (z2 = Mathf.Clamp((z - 1), 0, (room.sizeY - 1)); z2<=Mathf.Clamp((z + 1), 0, (room.sizeY - 1)); z2++){
							room.objectGrid[x2, z2] = Mathf.Max(88, room.objectGrid[x2, z2]);
						}
					}
					return;
				}
			}
		}
	}
	

	/// <summary>
	/// True for variant numbers 1–6, 10, 13 and 14; for example 0, 7 or 11 give false.
	/// </summary>
	public virtual bool NeedsElevatedSpot(int v) {
		return (v > 0 && v <= 5) ||
			   v == 13 ||
			   v == 14 ||
			   v == 10 ||
			   v == 6;
	}
	
	/// <summary>
	/// Rooms with sizeX+sizeY of 6 always get Default. Other rooms draw from the variants in
	/// detailType that pass ReachesVariantMinFloor, excluding Default. Grate rooms also drop the
	/// five skull variants. Duplicates in the array raise a variant's odds, and an empty pool falls
	/// back to Default.
	/// </summary>
	public virtual void SetRoomVariant(Floor floor, Room room){
		//corridor
		if (room.sizeX+room.sizeY == 6) room.gameplayVariant = Variant.Default;
		else{
			UnityScript.Lang.Array list = new UnityScript.Lang.Array();
			int i;
			if(room.isGrateRoom){
				//purge special rooms from pool
				for (i = 0; i<room.detailType.gameplayVariants.Length; i++){
					if (ReachesVariantMinFloor(floor, room.detailType.gameplayVariants[i])){
						if (room.detailType.gameplayVariants[i] == Variant.RangedAndSkulls){
							continue;
						}else if (room.detailType.gameplayVariants[i] == Variant.TurretsAndSkulls){
							continue;
						}else if (room.detailType.gameplayVariants[i] == Variant.MeleeAndSkulls){
							continue;
						}else if (room.detailType.gameplayVariants[i] == Variant.SkullsOnly){
							continue;
						}else if (room.detailType.gameplayVariants[i] == Variant.MageAndSkulls){
							continue;
						}else if (room.detailType.gameplayVariants[i] != Variant.Default){
							list.Push(room.detailType.gameplayVariants[i]);
						}
					}
				}
			}else{
				//select from pool - no special rooms
				for (i = 0; i<room.detailType.gameplayVariants.Length; i++){
					if (ReachesVariantMinFloor(floor, room.detailType.gameplayVariants[i]) && 
						room.detailType.gameplayVariants[i] != Variant.Default){
						list.Push(room.detailType.gameplayVariants[i]);
					}
				}
			}

			
			if (list.length == 0){
				room.gameplayVariant = Variant.Default;
			}else{
				room.gameplayVariant = (Variant)list[Random.Range(0, list.length)];
				
				
				// MageSummoner is never kept; a draw of it is stored as MageAndSkulls before the
				// elevated check uses the number.
				if (room.gameplayVariant == Variant.MageSummoner)
					room.gameplayVariant = Variant.MageAndSkulls;
				
				print("Room with origin ["+room.originX+","+room.originY+"] and size "+ room.sizeX + "*"+room.sizeY+" has Variant: "+ room.gameplayVariant);
				
				//create elevated spot for range archers
				int rGVnum = (int)room.gameplayVariant;
				bool elevated = false;
				elevated = NeedsElevatedSpot(rGVnum);
				int yz;
				int xz;
				int chosenOne = 0;
				UnityScript.Lang.Array wahtasiev = new UnityScript.Lang.Array();
			
				if(room.detailType.architectureType == ArchitectureType.Cellar || room.detailType.architectureType == ArchitectureType.TortureChamber){
					if (elevated == true){
		
						// Any earlier height data is replaced by zeroed grids holding a single
						// raised cell and its stair.
						room.masterGrid = new int[room.sizeX, room.sizeY];
						room.masterStairsGrid = new int[room.sizeX, room.sizeY];
						UnityScript.Lang.Array wahtasiev2 = new UnityScript.Lang.Array();
					
						// Candidates pair a raised cell (x,y) with a stair cell (z,w) one step
						// inward, plus a direction code kept in the parallel wahtasiev2 list. Edge
						// cells come at every other position starting from origin+1. Interior
						// cells get a stair to their west with code 2. A 5x4 room at (0,0) gives
						// 4+4+6 = 14 candidates.
						for (xz=room.originX+1; xz<room.originX+room.sizeX; xz+=2){
							wahtasiev.Push(new Vector4(xz, room.originY, xz, room.originY+1));
							wahtasiev2.Push(3);
							wahtasiev.Push(new Vector4(xz, room.originY+room.sizeY-1, xz, room.originY+room.sizeY-2));
							wahtasiev2.Push(1);
						}
						for (yz=room.originY+1; yz<room.originY+room.sizeY; yz+=2){
							wahtasiev.Push(new Vector4(room.originX, yz, room.originX+1, yz));
							wahtasiev2.Push(4);
							wahtasiev.Push(new Vector4(room.originX+room.sizeX-1, yz, room.originX+room.sizeX-2, yz));
							wahtasiev2.Push(2);
						}
						for (int vb=room.originX+1; vb<room.originX+room.sizeX-1; vb++){
							for (yz=room.originY+1; yz<room.originY+room.sizeY-1; yz++){
								wahtasiev.Push(new Vector4(vb, yz, vb-1, yz));
								wahtasiev2.Push(2);
							}
						}

					
							chosenOne = Random.Range(0, wahtasiev.length);
							Vector4 chosenSpot = (Vector4)wahtasiev[chosenOne];
							// Both cells are turned into room-local coordinates before writing
							// into the new grids.
							Vector2 possiblePos2 = new Vector2(chosenSpot.x - room.originX, chosenSpot.y - room.originY);
							Vector3 possiblePos = new Vector3(chosenSpot.z - room.originX, chosenSpot.w - room.originY, (int)wahtasiev2[chosenOne]);
							room.masterGrid[(int)possiblePos2.x, (int)possiblePos2.y] = 1; 
							room.masterStairsGrid[(int)possiblePos.x, (int)possiblePos.y] = (int)possiblePos.z; 
						
					}
				}				
			}
		}		
	}

	private float HalfBoxSize(){
		// boxSize is read dynamically from globalGameControls and divided by 2 at run time.
		return RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"), 2));
	}

	private bool ReachesVariantMinFloor(Floor floor, Variant variant){
		// The minimum floor is looked up by variant in variantMinFloors; the result is true when
		// floor.number is at least that value.
		object minFloor = RuntimeServices.GetSlice(globalGameControls, "variantMinFloors", new object[] { variant });
		return RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", floor.number, minFloor));
	}
}
