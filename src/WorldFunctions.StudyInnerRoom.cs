/*
 * Builds the walls of an inner room inside a study from a parameter list stored in
 * room.auxArray[0]. Entry 0 picks the room corner (0 to 3) or the inset cell (4) that the inner
 * room grows from, and entries 1 and 2 give its extent along X and Y. The remaining entries give
 * cells and yaws for doors and other pieces. ConstructStudyInnerRoom lays the inner room's far
 * horizontal wall, then a single corner piece for one-cell rooms, then its far vertical wall. Case
 * 4 adds the near bottom and left walls, and optional pieces chosen by entries 3 and 21 come last;
 * every instance is parented under roomArchitecture.
 */
using UnityEngine;
using System.Collections;

public partial class WorldFunctions : MonoBehaviour 
{

	//===================================== Room patterns =================================
	//This function formats a study that has an inner room in it. A "inner room" means there is one less space on each side for a wall
	public virtual void  ConstructStudyInnerRoom (Floor floor, Room room) 
	{
		
		GameObject currentArchDetail = null;
		
		Vector3 newPos = default(Vector3);
		
		Quaternion LookToOut = Quaternion.identity;
		
		Quaternion LookToIn = Quaternion.identity;
		
		GameObject new_Prefab = null;
		
		// Reads entry index of the first auxArray element as an int on each call. Entry 0 must be
		// 0 to 4 because it indexes the five-entry arrays below.
		System.Func<int, int> auxValue = index => System.Convert.ToInt32(((IList)room.auxArray[0])[index]);
		
		// Start cell for each value of entry 0: the four room corners in order, then for case 4
		// the cell one step in from the origin corner.
		Vector2[] kOfRoomCoords = new Vector2[] {
                            new Vector2 ( room.originX, room.originY ),
                            new Vector2 ( room.originX, room.originY + room.sizeY - 1 ),
                            new Vector2 ( room.originX + room.sizeX - 1, room.originY + room.sizeY - 1 ), 
                            new Vector2 ( room.originX + room.sizeX - 1, room.originY ),
							new Vector2 ( room.originX + 1, room.originY + 1 ) };
		
		// Step signs (x, y) pointing inward from the matching start cell; dir takes the X sign and
		// overDir the Y sign. For example, entry 0 = 1 starts at (originX, originY+sizeY-1) and
		// steps +1 in X and -1 in Y.
		Vector2[] multList = new Vector2[] { 
							new Vector2 ( 1, 1 ),
							new Vector2 ( 1, -1 ),
							new Vector2 ( -1, -1 ),
							new Vector2 ( -1, 1 ),
							new Vector2 ( 1, 1 ) };
		int dir = (int)multList [auxValue(0)].x;
		
		int overDir = (int)multList [auxValue(0)].y;
		
		// Yaws for the corner piece at the far end of the horizontal wall, indexed by entry 0;
		// case 4 uses 0.
		int[] newPosList = new int[] {0, 90, 180, 270, 0};
		
		// Set once a single-cell corner piece is placed, so the Y-extent check below doesn't add a
		// second one.
		bool cornerCheck = false;
		
		// Horizontal wall pieces face along the Y step, and LookToIn is the opposite yaw used for
		// pieces on the wall's far side.
		LookToOut = Quaternion.Euler(0, IncsToOrientation(0, overDir), 0);
		
		LookToIn = Quaternion.Euler(0, IncsToOrientation(0, overDir) + 180, 0);
		
		// Y of the last row inside the inner room. For start Y 0, entry 2 = 3 and overDir 1, this
		// is 0+3-1 = 2.
		int startYLength = (int)(kOfRoomCoords [auxValue(0)].y + ((auxValue(2) * overDir)) - overDir);
		
		int rightX3;
		// Walks entry 1 cells in X from the start corner. The test uses != because dir may be
		// negative.
		for (rightX3 = (int)kOfRoomCoords[auxValue(0)].x; rightX3 != kOfRoomCoords[auxValue(0)].x + (auxValue(1) * dir) ; rightX3 += dir) 
		{	
			// An inner room as deep as the whole room needs no horizontal wall, so nothing is
			// placed.
			if (auxValue(2) < room.sizeY) {
				
				// In case 4 this cell is left to the vertical-left loop below, whose last cell is
				// this same spot.
				if (auxValue(0) != 4 || rightX3 != room.originX + 1) {
					// Every cell except the last gets additionalPrefabs[4]. The last cell also
					// gets it when entry 1 equals sizeX, since the inner room then spans the full
					// width.
					if (rightX3 != kOfRoomCoords[auxValue(0)].x + (auxValue(1) * dir) - dir || auxValue(1) == room.sizeX) {
						new_Prefab = room.detailType.additionalPrefabs [4];
						newPos = P(rightX3, startYLength, 0);
						currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToOut);
						currentArchDetail.transform.parent = roomArchitecture;
					}
					else {
						// At the last cell, where the vertical wall starts, additionalPrefabs[3]
						// is turned by the yaw for this start corner.
						new_Prefab = room.detailType.additionalPrefabs[3];
						newPos = P (rightX3, startYLength, 0);
	       				currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, Quaternion.Euler(0, newPosList [auxValue(0)], 0));
	       				currentArchDetail.transform.parent = roomArchitecture;
					}
				}
				
				
				// Each wall cell then gets one more piece, chosen by which listed cell lies one
				// step beyond it along overDir. Entries 4 and 5 with entry 3 = 2 give a door here
				// plus additionalPrefabs[6] on the far cell, and entries 7 and 8 put
				// additionalPrefabs[1] on the far cell. Entries 12 and 13 get nothing, and any
				// other cell gets additionalPrefabs[2] on the wall cell.
				if (rightX3 == auxValue(4) && startYLength + overDir == auxValue(5) && auxValue(3) == 2)
				{
					newPos = P(rightX3, startYLength, 0);
					new_Prefab = floor.type.doorPrefabs [5];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
					currentArchDetail.transform.parent = roomArchitecture;
					
					newPos = P(rightX3, startYLength + overDir, 0);
					new_Prefab = room.detailType.additionalPrefabs [6];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
					currentArchDetail.transform.parent = roomArchitecture;
				}
				else if (rightX3 == auxValue(7) && startYLength + overDir == auxValue(8)) {
					newPos = P(rightX3, startYLength + overDir, 0);
					new_Prefab = room.detailType.additionalPrefabs [1];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
					currentArchDetail.transform.parent = roomArchitecture;
				}
				else if (rightX3 == auxValue(12) && startYLength + overDir == auxValue(13)) {
					// Skips only the rest of this cell; the loop increment still runs.
					continue;
				}
				else { 
					newPos = P(rightX3, startYLength, 0);
					new_Prefab = room.detailType.additionalPrefabs [2];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToOut);
					currentArchDetail.transform.parent = roomArchitecture;
				}
			}
		}
		
		// Back to the start corner for the single-cell corner pieces.
		rightX3 = (int)kOfRoomCoords[auxValue(0)].x;
		startYLength = (int)kOfRoomCoords [auxValue(0)].y;
		
		newPos = P(rightX3, startYLength, 0);
		
		// A one-cell-wide inner room gets one piece at its start corner, unless the cell one step
		// back along Y matches entries 19 and 20.
		if (auxValue(1) == 1) {
			if (!(rightX3 == auxValue(19) && startYLength - overDir == auxValue(20)))
			{
				// The choice between basePrefab and additionalPrefabs[5] depends on the Y step and
				// on whether the start is on the origin column. With overDir -1 the origin column
				// gets additionalPrefabs[5]; with overDir 1 it gets basePrefab.
				if (-overDir == 1) {
					if (rightX3 == room.originX) 
						new_Prefab = room.detailType.additionalPrefabs [5];
					else 
						new_Prefab = room.detailType.basePrefab;
				}
				else {
					if (rightX3 == room.originX) 
						new_Prefab = room.detailType.basePrefab;
					else 
						new_Prefab = room.detailType.additionalPrefabs [5];
				}
				// Faces along -overDir, the opposite of the horizontal wall yaw.
				LookToOut = Quaternion.Euler(0, IncsToOrientation(0, -overDir), 0);
				currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToOut);
				currentArchDetail.transform.parent = roomArchitecture;
				
				cornerCheck = true;
			}
		}
		
		// The one-cell-deep case does the same along X, and is skipped when a piece was already
		// placed at the start corner.
		if (auxValue(2) == 1 && cornerCheck == false) {
			
			if (-dir == 1) {
				if (startYLength == room.originY) 
					new_Prefab = room.detailType.basePrefab;
				else 
					new_Prefab = room.detailType.additionalPrefabs [5];
			}
			else {
				if (startYLength == room.originY) 
					new_Prefab = room.detailType.additionalPrefabs [5];
				else 
					new_Prefab = room.detailType.basePrefab;
			}
			// Placed only if the cell one step back along X isn't the one in entries 19 and 20.
			if (!((rightX3 - dir == auxValue(19) && startYLength == auxValue(20)))) {
				LookToOut = Quaternion.Euler(0, IncsToOrientation(-dir, 0), 0);
		    	currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToOut);
				currentArchDetail.transform.parent = roomArchitecture;
				cornerCheck = true;
			}
		}
		
		// The vertical wall faces along the X step.
		LookToOut = Quaternion.Euler(0, IncsToOrientation(dir, 0), 0);
		
		LookToIn = Quaternion.Euler(0, IncsToOrientation(dir, 0) + 180, 0);
		
		// startYLength now holds the X of the last column inside the inner room, found the same
		// way as the row above.
		startYLength = (int)(kOfRoomCoords[auxValue(0)].x + ((auxValue(1) * dir)) - dir);
			
		// Walks entry 2 cells in Y, running the same door, additionalPrefabs[1] and skip checks as
		// the horizontal wall, with the far cell one step along dir.
		for (int linkY3 = (int)kOfRoomCoords[auxValue(0)].y; linkY3 != kOfRoomCoords[auxValue(0)].y + (auxValue(2) * overDir) ; linkY3 += overDir) {
			// Skipped when the inner room is as wide as the room.
			if (auxValue(1) < room.sizeX) {
				
				//if the row is s-l for case 4, don't draw architecture 
				
				if (auxValue(0) != 4 || linkY3 != room.originY + 1) {
					// No else branch: when the horizontal wall exists, the shared end cell already
					// got additionalPrefabs[3] from that loop.
					if (linkY3 != kOfRoomCoords[auxValue(0)].y + (auxValue(2) * overDir) - overDir || room.sizeY == auxValue(2)) {
						new_Prefab = room.detailType.additionalPrefabs [4];
						
						newPos = P(startYLength, linkY3, 0);
						currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToOut);
						currentArchDetail.transform.parent = roomArchitecture;
					}
				}
				
				if (startYLength + dir == auxValue(4) && linkY3 == auxValue(5) && auxValue(3) == 2) 
				{
					newPos = P(startYLength, linkY3, 0);
					new_Prefab = floor.type.doorPrefabs [5];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
					currentArchDetail.transform.parent = roomArchitecture;
					
					newPos = P (startYLength + dir, linkY3, 0);
					new_Prefab = room.detailType.additionalPrefabs [6];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
					currentArchDetail.transform.parent = roomArchitecture;
					
				}
				else if (startYLength + dir == auxValue(7) && linkY3 == auxValue(8)) {
					newPos = P(startYLength + dir, linkY3, 0);
					new_Prefab = room.detailType.additionalPrefabs [1];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
					currentArchDetail.transform.parent = roomArchitecture;
				}
				else if (startYLength + dir == auxValue(12) && linkY3 == auxValue(13)) {
					continue;
				}
				else {
					newPos = P (startYLength, linkY3, 0);
				    new_Prefab = room.detailType.additionalPrefabs [2];
					
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToOut);
					currentArchDetail.transform.parent = roomArchitecture;
				}
			}
			
		}
	
		
		// Case 4 leaves a ring of cells around the inner room, so its near bottom and left walls
		// are built as well, with fixed yaws.
		if (auxValue(0) == 4) {
			int startOffset = 1;
			LookToOut = Quaternion.Euler(0, 180, 0);
			LookToIn = Quaternion.Euler(0, 0, 0);
			// The bottom wall is row originY+1, running from originX+1 to originX plus entry 1,
			// inclusive.
			startYLength = room.originY + startOffset;
			//for horizontal bottom
			for (rightX3 = room.originX + startOffset; rightX3 <= room.originX + auxValue(1); rightX3 ++) //rightX3 becomes horizontal index
			{
				newPos = P(rightX3, startYLength, 0);
				// Both ends of the bottom wall get additionalPrefabs[3], at yaw 180 on the start
				// end and 90 on the far end; the middle cells get additionalPrefabs[4]. The far
				// end also fills the cell the vertical loop skipped for case 4.
				if (rightX3 == room.originX + startOffset) {
					new_Prefab = room.detailType.additionalPrefabs [3];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, Quaternion.Euler(0, newPosList [2], 0));
					currentArchDetail.transform.parent = roomArchitecture;
				}
				else if (rightX3 == room.originX + auxValue(1)){
					new_Prefab = room.detailType.additionalPrefabs [3];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, Quaternion.Euler(0, newPosList [1], 0));
					currentArchDetail.transform.parent = roomArchitecture;
				}
				else {
					new_Prefab = room.detailType.additionalPrefabs [4];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToOut);
					currentArchDetail.transform.parent = roomArchitecture;
				}
				
				// Far-side checks look one row down, at startYLength-1.
				if (rightX3 == auxValue(4) && startYLength - 1 == auxValue(5)){
					new_Prefab = floor.type.doorPrefabs [5];
					// newPos is still the wall cell set at the top of this iteration.
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
					currentArchDetail.transform.parent = roomArchitecture;
					newPos = P(rightX3, startYLength - 1, 0);
					new_Prefab = room.detailType.additionalPrefabs [6];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
					currentArchDetail.transform.parent = roomArchitecture;
				}
				else if (rightX3 == auxValue(7) && startYLength - 1 == auxValue(8)){
					newPos = P(rightX3, startYLength - 1, 0);
					new_Prefab = room.detailType.additionalPrefabs [1];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
					currentArchDetail.transform.parent = roomArchitecture;
				}
				else if (rightX3 == auxValue(12) && startYLength - 1 == auxValue(13)){
					continue;
				}
				else {
					new_Prefab = room.detailType.additionalPrefabs [2];
					newPos = P(rightX3, startYLength, 0);
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToOut);
					currentArchDetail.transform.parent = roomArchitecture;
				}
			}
			//for vertical left
			
			LookToOut = Quaternion.Euler(0, 270, 0);
			LookToIn = Quaternion.Euler(0, 90, 0);
			// The left wall is column originX+1, running from originY+1 to originY plus entry 2.
			rightX3 = room.originX + 1;
			startYLength = room.originY + 1;
			for (startYLength = room.originY + 1; startYLength <= room.originY + auxValue(2); startYLength ++)
			{
				// Its first cell is the bottom wall's start, which already has its corner piece.
				if (startYLength != room.originY + 1) {
					// The top end gets additionalPrefabs[3] at yaw 270.
					if (startYLength == room.originY + auxValue(2)) {
						new_Prefab = room.detailType.additionalPrefabs [3];
						newPos = P(rightX3, startYLength, 0);
						currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, Quaternion.Euler(0, newPosList [3], 0));
						currentArchDetail.transform.parent = roomArchitecture;
					}
					else {
						new_Prefab = room.detailType.additionalPrefabs [4];
						newPos = P(rightX3, startYLength, 0);
						currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToOut);
						currentArchDetail.transform.parent = roomArchitecture;
					}
				}
				
				
				// Far-side checks look one column left, at rightX3-1.
				if (rightX3 - 1 == auxValue(4) && startYLength == auxValue(5)){
					newPos = P(rightX3, startYLength, 0);
					new_Prefab = floor.type.doorPrefabs [5];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
					currentArchDetail.transform.parent = roomArchitecture;
					newPos = P(rightX3 - 1, startYLength, 0);
					new_Prefab = room.detailType.additionalPrefabs [6];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
					currentArchDetail.transform.parent = roomArchitecture;
				}
				else if (rightX3 - 1 == auxValue(7) && startYLength == auxValue(8)){
					newPos = P(rightX3 - 1, startYLength, 0);
					new_Prefab = room.detailType.additionalPrefabs [1];
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
					currentArchDetail.transform.parent = roomArchitecture;
				}
				else if (rightX3 - 1 == auxValue(12) && startYLength == auxValue(13)){
					continue;
				}
				else {
					new_Prefab = room.detailType.additionalPrefabs [2];
					newPos = P(rightX3, startYLength, 0);
					currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToOut);
					currentArchDetail.transform.parent = roomArchitecture;
				}
			}
		}
		// Entry 3 = 1 places secretPassagePrefabs[6] twice: at entries 17 and 18 with yaw entry
		// 10, and at entries 19 and 20 turned 180 degrees from that.
		if (auxValue(3) == 1) {
			GameObject phant = floor.type.secretPassagePrefabs [6];
			
			LookToIn = Quaternion.Euler(0, auxValue(10), 0);
			int insetSPIndex = auxValue(17);
			int farSPIndex = auxValue(18);
			newPos = P(insetSPIndex, farSPIndex, 0);
			currentArchDetail = (GameObject)Instantiate(phant, newPos, LookToIn);
			currentArchDetail.transform.parent = roomArchitecture;
			LookToIn = Quaternion.Euler(0, auxValue(10) + 180, 0);
			insetSPIndex = auxValue(19);
			farSPIndex = auxValue(20);
			newPos = P(insetSPIndex, farSPIndex, 0);
			currentArchDetail = (GameObject)Instantiate(phant, newPos, LookToIn);
			currentArchDetail.transform.parent = roomArchitecture;
		}
		
		
		// Also for entry 3 = 1, additionalPrefabs[6] goes on the cell in entries 4 and 5 with yaw
		// entry 6; with entry 3 = 2 the wall loops place it instead.
		if (auxValue(3) == 1) {
			new_Prefab = room.detailType.additionalPrefabs [6];
			int fInsetIndex = auxValue(4);
			int fFarIndex = auxValue(5);
			newPos = P(fInsetIndex, fFarIndex, 0);
			LookToIn = Quaternion.Euler(0, auxValue(6), 0);
			currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
			currentArchDetail.transform.parent = roomArchitecture;
		}
		
		// A negative entry 21 means no additionalPrefabs[0]; otherwise it goes at entries 21 and
		// 22 with yaw entry 23.
		if (auxValue(21) >= 0) {
			new_Prefab = room.detailType.additionalPrefabs [0];
			int insetSocleIndex = auxValue(21);
			int farSocleIndex = auxValue(22);
			newPos = P(insetSocleIndex, farSocleIndex, 0);
			LookToIn = Quaternion.Euler(0, auxValue(23), 0);
			currentArchDetail = (GameObject)Instantiate(new_Prefab, newPos, LookToIn);
			currentArchDetail.transform.parent = roomArchitecture;
		}
	}
}
