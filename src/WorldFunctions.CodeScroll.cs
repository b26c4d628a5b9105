/*
 * Chooses the tile for the code scroll on a floor by sorting candidate positions into six priority
 * lists and taking a random entry from the first non-empty list. Candidates are Vector4 values of
 * grid x, grid y, a rotation in degrees and a type tag. They come from roof beams ending in
 * walker-passable rooms, study door tiles and large objects, library features, and the wall tiles
 * of studies, libraries and caves. A chosen position with negative x flags the floor for a reroll;
 * otherwise SetSecretCode follows.
 */
using UnityEngine;

public partial class WorldFunctions : MonoBehaviour {
	public virtual void SetCodeScrollPosition(Floor floor) {
		Room currRoom;
		UnityScript.Lang.Array arr1 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array arr2 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array arr3 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array arr4 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array arr5 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array arr6 = new UnityScript.Lang.Array();
		
		Vector2 newO;
		
		Vector4 nextRoofBeam;
		
		for (int i = 0; i < roofBeamsToConstruct.length; i++) {
			nextRoofBeam = (Vector4)roofBeamsToConstruct[i];
			
			// A beam runs from (x,y) to (z,w); differing x means a horizontal beam, so newO is a
			// unit step along x, e.g. x=3, z=7 gives (1,0), otherwise a unit step along y.
			if (nextRoofBeam.x != nextRoofBeam.z) {
				newO = new Vector2(Mathf.Sign(nextRoofBeam.z - nextRoofBeam.x), 0);
			} else {
				newO = new Vector2(0, Mathf.Sign(nextRoofBeam.w - nextRoofBeam.y));
			}
			
			currRoom = floor.rooms[floor.indexGrid[(int)nextRoofBeam.z, (int)nextRoofBeam.w]]; //just using z and w as x and y, bad form
			
			if (currRoom.exitWalkerThrough) {
				// Steps back from the beam end by the room's size along the beam and faces the
				// opposite way, e.g. end (7,5), sizeX 4, newO (1,0) gives (3,5) oriented from
				// (-1,0); tag 0.
				arr1.Push(new Vector4(nextRoofBeam.z - currRoom.sizeX * newO.x, nextRoofBeam.w - currRoom.sizeY * newO.y, IncsToOrientation((int)(-newO.x), (int)(-newO.y)), 0));
			}
		}
		
		//BIG ARRAY TIME
		
		for (int i = 0; i < floor.rooms.Length; i++) {
			currRoom = floor.rooms[i];
			
			if (currRoom.exitWalkerThrough) {
				if (currRoom.detailType.architectureType == ArchitectureType.Study) {
					dynamic roomAux = currRoom.auxArray[0];
					// roomAux[0] picks an entry from doorPoints: indices 0 to 3 are the four
					// corners and 4 is one tile in from the origin; roomAux[1] and roomAux[2] are
					// run lengths along x and y.
					if (roomAux[0] >= 0 && roomAux[11] == 0) {
						Vector2[] doorPoints = new Vector2[] { new Vector2(currRoom.originX, currRoom.originY), new Vector2(currRoom.originX, currRoom.originY + currRoom.sizeY - 1), new Vector2(currRoom.originX + currRoom.sizeX - 1, currRoom.originY + currRoom.sizeY - 1), new Vector2(currRoom.originX + currRoom.sizeX - 1, currRoom.originY), new Vector2(currRoom.originX + 1, currRoom.originY + 1) };
						
						Vector2[] doorMovement = new Vector2[] { new Vector2(1, 1), new Vector2(1, -1), new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, 1) };
						Vector2[] doorRots = new Vector2[] { new Vector2(0, 90), new Vector2(180, 90), new Vector2(180, 270), new Vector2(0, 270), new Vector2(0, 90) };
						
						int whichDoor = (int)roomAux[0];
						for (var r = 0; r < roomAux[1]; r++) {
							// Row along x at the far y end, e.g. door 0, origin (2,3), lengths 3
							// and 2 give (2,4), (3,4), (4,4) at rotation 0; tag 1.
							arr2.Push(new Vector4(doorPoints[whichDoor].x + r * doorMovement[whichDoor].x, (float)(doorPoints[whichDoor].y + (roomAux[2] - 1) * doorMovement[whichDoor].y), doorRots[whichDoor].x, 1));//+1 down
						}
						
						for (var r1 = 0; r1 < roomAux[2]; r1++) {
							// Column along y at the far x end; the same example gives (4,3) and
							// (4,4) at rotation 90.
							arr2.Push(new Vector4((float)(doorPoints[whichDoor].x + (roomAux[1] - 1) * doorMovement[whichDoor].x), doorPoints[whichDoor].y + r1 * doorMovement[whichDoor].y, doorRots[whichDoor].y, 1));//+1 across
						}
						
						// The interior door also adds a near-edge row and column, using the
						// rotations from doorRots[2].
						if (roomAux[0] == 4) {
							for (var j = 0; j < roomAux[1]; j++) {
								arr2.Push(new Vector4(doorPoints[whichDoor].x + j * doorMovement[whichDoor].x, doorPoints[whichDoor].y, doorRots[2].x, 1));//+1 down
							}
							
							for (var k = 0; k < roomAux[2]; k++) {
								arr2.Push(new Vector4(doorPoints[whichDoor].x, doorPoints[whichDoor].y + k * doorMovement[whichDoor].y, doorRots[2].y, 1));//+1 across
							}
						}
					} else {
						arr6.Push(GetAllWallTiles(currRoom));
					}
					
					bool isCurrentlyCleared = false;
					for (int j = 0; j < currRoom.worldObjectInstances.length; j++) {
						dynamic instance = currRoom.worldObjectInstances[j];
						// Large objects of index 0 qualify only if their tile is not already
						// listed in tilesToClearInTheEnd; tag 2.
						if (instance.sizeBracket == 3 && instance.worldObjectIndex == 0) {
							isCurrentlyCleared = false;
							for (int k = 0; k < tilesToClearInTheEnd.length; k++) {
								dynamic tileToClear = tilesToClearInTheEnd[k];
								if (instance.gridPos.x == tileToClear.x && instance.gridPos.y == tileToClear.y) {
									isCurrentlyCleared = true;
									break;
								}
							}
							
							if (!isCurrentlyCleared) arr3.Push(new Vector4((float)instance.gridPos.x, (float)instance.gridPos.y, (float)instance.rotation.eulerAngles.y, 2));
						}
					}
				} else if (currRoom.detailType.architectureType == ArchitectureType.Library) {
					dynamic roomAux = currRoom.auxArray[0];
					if (roomAux[0] == 1) {
						arr4.Push(new Vector4(currRoom.originX, currRoom.originY, 0, 3));
					} else if (roomAux[0] == 2) {
						for (var t = 0; t < 4; t++) {
							// Takes the first side t other than roomAux[18]: t=0 gives 270, and if
							// that side is excluded, t=1 gives 0 since 360 % 360 is 0.
							if (t != roomAux[18]) {
								arr5.Push(new Vector4(currRoom.originX, currRoom.originY, ((270 + t * 90) % 360), 4));
								break;
							}
						}
					} else {
						arr6.Push(GetAllWallTiles(currRoom));
					}
				} else if (currRoom.detailType.architectureType == ArchitectureType.Cave) {
					arr6.Push(GetAllWallTiles(currRoom));
				}
			}
		}
		
		UnityScript.Lang.Array finalArray = new UnityScript.Lang.Array();
		
		// Push order sets the priority: beams, study objects, study doors, library type 1, library
		// type 2, then walls, so objects outrank doors.
		finalArray.Push(arr1);
		finalArray.Push(arr3);
		finalArray.Push(arr2);
		finalArray.Push(arr4);
		finalArray.Push(arr5);
		finalArray.Push(new UnityScript.Lang.Array());
		
		for (int i = 0; i < arr6.length; i++) {
			dynamic wallTiles = arr6[i];
			for (var wm = 0; wm < wallTiles.length; wm++) {
				((UnityScript.Lang.Array)finalArray[finalArray.length - 1]).Push(new Vector4((float)wallTiles[wm].x, (float)wallTiles[wm].y, (float)wallTiles[wm].z, 10));
			}
		}
		
		for (int i = 0; i < finalArray.length; i++) {
			if (((UnityScript.Lang.Array)finalArray[i]).length > 0) {
				// Random.Range with int bounds excludes the upper bound, so any index in the list
				// can be drawn.
				int whichList = Random.Range(0, ((UnityScript.Lang.Array)finalArray[i]).length);
				
				currentCodeScrollPosition = (Vector4)((UnityScript.Lang.Array)finalArray[i])[whichList];
				
				break;
			}
		}
		
		print("currentCodeScrollPosition = " + currentCodeScrollPosition);
		
		if (currentCodeScrollPosition.x < 0) {
			print("No codeScrollPosition availible. Rerolling...");
			rerollFloorGlobal = true;
		} else {
			SetSecretCode();
		}
	}
}
