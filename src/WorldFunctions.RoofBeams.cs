/*
 * Spawns roof and ceiling geometry for a floor and parents every spawned object under
 * roomArchitecture, with positions coming from P(x, y, level). ConstructAllRoofBeams draws
 * straight beams between two stored endpoints and picks a prefab per cell from floor.grid.
 * ConstructRoofFlats tiles a room's rectangle, skipping cells marked 2 in auxGrid.
 * ConstructStudyCeiling rings a room with corner and edge pieces and fills its interior in a
 * checkerboard. ConstructCodeScroll places a single object described by currentCodeScrollPosition,
 * so these fields must be set before the methods are called.
 */
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour {
	public Transform roomArchitecture;
	public Transform rooms;
	public GameObject[] codeScrollPrefabs;
	
	/// <summary>
	/// Each element must be a boxed Vector4 holding two endpoints, (x, y) and (z, w), that share
	/// one axis; the unboxing cast in ConstructAllRoofBeams throws on any other type.
	/// </summary>
	private Array roofBeamsToConstruct;
	/// <summary>
	/// x and y are the grid cell, z is the yaw in degrees, and w selects the prefab; a negative x
	/// means nothing is placed.
	/// </summary>
	private Vector4 currentCodeScrollPosition;
	/// <summary>
	/// Must cover every cell of a room passed to ConstructRoofFlats, where a value of 2 suppresses
	/// the flat tile.
	/// </summary>
	private int[,] auxGrid;

	public virtual void ConstructCodeScroll(Floor floor){
		if(currentCodeScrollPosition.x>=0){
			GameObject objectToCreate = null;
			Quaternion newQuaternion;
			Vector3 newPosition;
			Vector3 gridPosition = new Vector3(currentCodeScrollPosition.x, currentCodeScrollPosition.y, currentCodeScrollPosition.z);
			// A w of 10 maps to prefab 5, while any other w indexes codeScrollPrefabs directly. A
			// w of 4 ignores the stored cell and yaw and uses the cell two past the origin of the
			// room that contains that cell, at 270 degrees.
			if(currentCodeScrollPosition.w!=10){
				objectToCreate = codeScrollPrefabs[(int)currentCodeScrollPosition.w];
				if(currentCodeScrollPosition.w == 4){
					Room temporalRoom = floor.rooms[floor.indexGrid[(int)gridPosition.x, (int)gridPosition.y]];
					gridPosition = new Vector3(temporalRoom.originX+2, temporalRoom.originY, 270);
				}
			}else{
				objectToCreate = codeScrollPrefabs[5];
			}
			// Only w == 0 is lifted to level 2; every other case uses level 0.
			int heightMultiplier = 0;
			if(currentCodeScrollPosition.w == 0){
				heightMultiplier = 2;
			}
			newPosition = P((int)gridPosition.x, (int)gridPosition.y, heightMultiplier);
			newQuaternion = Quaternion.Euler(0,gridPosition.z,0);
			GameObject newFloor = (GameObject) Instantiate(objectToCreate,newPosition, newQuaternion);
			newFloor.transform.parent = roomArchitecture;
			if(currentCodeScrollPosition.w == 4){
				newFloor.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
			}
		}
	}

	public virtual void ConstructAllRoofBeams(Floor floor){
		Vector3 newPosition;
		GameObject objectToCreate = null;
		GameObject newRoofBeam = null;
		int newRotationAngle;
		Quaternion newFloorQuaternion;
		int runLength;
		int dx;
		int dz;
		
		for(int j=0; j<roofBeamsToConstruct.length;j++){
			Vector4 roofBeam = (Vector4)roofBeamsToConstruct[j];
			// Equal x and z means the beam runs along y. For example, (3,5,3,1) gives angle 0,
			// runLength 4 and dz -1. Endpoints sit at (3,5) and (3,1), and the loop fills cells
			// (3,4), (3,3) and (3,2).
			if(UnityBuiltins.parseInt(roofBeam.x) == UnityBuiltins.parseInt(roofBeam.z)){
				if(UnityBuiltins.parseInt(roofBeam.y) > UnityBuiltins.parseInt(roofBeam.w)){
					newRotationAngle= 0;
				}else{
					newRotationAngle = 180;	
				}
				runLength = (int)Mathf.Abs(roofBeam.y - roofBeam.w);
				dx = 0;
				// If y also equals w, runLength is 0: both end caps land on the same cell and no
				// middle pieces are made.
				dz = (int)-Mathf.Sign(roofBeam.y - roofBeam.w);
			}else{
				if(UnityBuiltins.parseInt(roofBeam.x) > UnityBuiltins.parseInt(roofBeam.z)){
					newRotationAngle= 90;
				}else{
					newRotationAngle = 270;	
				}
				runLength = (int)Mathf.Abs(roofBeam.x - roofBeam.z);
				dx = (int)-Mathf.Sign(roofBeam.x - roofBeam.z);
				dz = 0;
			}
			// This is reset for every beam because the inner loop overwrites objectToCreate with
			// other prefabs.
			objectToCreate = floor.type.roomDetailTypes[2].additionalPrefabs[1];
			newPosition = P((int)roofBeam.x, (int)roofBeam.y,2);
			newFloorQuaternion = Quaternion.Euler(0,newRotationAngle,0);
			newRoofBeam = (GameObject) Instantiate(objectToCreate, newPosition ,newFloorQuaternion);
			newRoofBeam.transform.parent = roomArchitecture;
			newPosition = P((int)roofBeam.z, (int)roofBeam.w,2);
			// The far cap is turned 180 degrees to face back along the beam. The inner loop reuses
			// this rotation for all middle pieces.
			newFloorQuaternion = Quaternion.Euler(0,newRotationAngle+180,0);
			newRoofBeam = (GameObject) Instantiate(objectToCreate, newPosition ,newFloorQuaternion);
			newRoofBeam.transform.parent = roomArchitecture;
			for(int i = 1; i<runLength;i++){
				newPosition = P((int)(roofBeam.x + (i * dx)), (int)(roofBeam.y + (i * dz)),2);
				// Cells that are not 3 in floor.grid get two stacked pieces, prefabs 18 and 28.
				// Cells marked 3 alternate between prefabs 3 and 4 by the parity of i, and the
				// step index is appended to the name.
				if(floor.grid[(int)(roofBeam.x + (i * dx)), (int)(roofBeam.y + (i * dz))] != 3){
					objectToCreate = floor.type.roomDetailTypes[2].additionalPrefabs[18];
					newRoofBeam = (GameObject) Instantiate(objectToCreate, newPosition ,newFloorQuaternion);
					newRoofBeam.transform.parent = roomArchitecture;
					objectToCreate = floor.type.roomDetailTypes[2].additionalPrefabs[28];
					newRoofBeam = (GameObject) Instantiate(objectToCreate, newPosition ,newFloorQuaternion);
					newRoofBeam.transform.parent = roomArchitecture;
				}else{
					objectToCreate = floor.type.roomDetailTypes[2].additionalPrefabs[3+(i%2)];
					newRoofBeam = (GameObject) Instantiate(objectToCreate, newPosition ,newFloorQuaternion);
					newRoofBeam.name = newRoofBeam.name + "--" + i;
					newRoofBeam.transform.parent = roomArchitecture;
				}
			}
		}		
	}

	public virtual void ConstructRoofFlats(Floor floor, Room room){
		Vector3 newPosition;
		GameObject objectToCreate = null;
		GameObject newFloor = null;
		Quaternion newFloorQuaternion = Quaternion.identity;
		objectToCreate = floor.type.roomDetailTypes[2].additionalPrefabs[0];
		for(int x = room.originX; x<room.originX+room.sizeX;x++){
			for(int y = room.originY; y<room.originY+room.sizeY;y++){ 
				if(auxGrid[x,y] != 2){
				newPosition = P(x,y,1);
				newFloor = (GameObject) Instantiate(objectToCreate,newPosition,newFloorQuaternion);
				newFloor.transform.parent = roomArchitecture;
				}
			}
		}
		
	}

	/// <summary>
	/// For a room at origin (4,6) of size 3x2, corners go at (4,6), (4,7), (6,7) and (6,6). The x
	/// loop adds edge tiles only at x = 5, and the y loop runs zero times.
	/// </summary>
	public virtual void ConstructStudyCeiling(Floor floor, Room room){
		GameObject newCorner = null;
		Vector3 newPosition;
		Quaternion newCornerQuaternion;
		RoomDetailType roomDetailType = floor.type.roomDetailTypes[1];
		
		newPosition = P(room.originX, room.originY,room.height);
		newCornerQuaternion = Quaternion.Euler(0,90,0);
		newCorner = (GameObject) Instantiate(roomDetailType.columnPrefabBase ,newPosition ,newCornerQuaternion);
		newCorner.transform.parent = roomArchitecture;
		
		newPosition = P(room.originX, room.originY+room.sizeY-1,room.height);
		newCornerQuaternion = Quaternion.Euler(0,180,0);
		newCorner = (GameObject) Instantiate(roomDetailType.columnPrefabBase ,newPosition ,newCornerQuaternion);
		newCorner.transform.parent = roomArchitecture;
	
		newPosition = P(room.originX+room.sizeX-1, room.originY+room.sizeY-1,room.height);
		newCornerQuaternion = Quaternion.Euler(0,270,0);
		newCorner = (GameObject) Instantiate(roomDetailType.columnPrefabBase ,newPosition ,newCornerQuaternion);
		newCorner.transform.parent = roomArchitecture;
		
		newPosition = P(room.originX+room.sizeX-1, room.originY,room.height);
		newCornerQuaternion = Quaternion.identity;
		newCorner = (GameObject) Instantiate(roomDetailType.columnPrefabBase ,newPosition ,newCornerQuaternion);
		newCorner.transform.parent = roomArchitecture;
		
		for(int x = room.originX+1; x<=room.originX+room.sizeX-2;x++){
			newPosition = P(x, room.originY,room.height);
			newCornerQuaternion = Quaternion.Euler(0,0,0);
			newCorner = (GameObject) Instantiate(roomDetailType.columnPrefabTile ,newPosition ,newCornerQuaternion);
			newCorner.transform.parent = roomArchitecture;
			
			newPosition = P(x, room.originY+room.sizeY-1,room.height);
			newCornerQuaternion = Quaternion.Euler(0,180,0);
			newCorner = (GameObject) Instantiate(roomDetailType.columnPrefabTile ,newPosition ,newCornerQuaternion);
			newCorner.transform.parent = roomArchitecture;
		}
		
		for(int y = room.originY+1; y<=room.originY+room.sizeY-2;y++){
			newPosition = P(room.originX, y,room.height);
			newCornerQuaternion = Quaternion.Euler(0,90,0);
			newCorner = (GameObject) Instantiate(roomDetailType.columnPrefabTile ,newPosition ,newCornerQuaternion);
			newCorner.transform.parent = roomArchitecture;
			
			newPosition = P(room.originX+room.sizeX-1, y,room.height);
			newCornerQuaternion = Quaternion.Euler(0,270,0);
			newCorner = (GameObject) Instantiate(roomDetailType.columnPrefabTile ,newPosition ,newCornerQuaternion);
			newCorner.transform.parent = roomArchitecture;
		}
		
		for(int x = room.originX; x<=room.originX+room.sizeX-1;x++){
			for(int y = room.originY; y<=room.originY+room.sizeY-1;y++){
				newPosition = P(x, y,room.height);
				// A cell whose x and y differ in parity gets columnPrefabTop, and other cells get
				// ceilingBox, which gives a checkerboard; in the example above, (4,7) gets a top
				// and (4,6) gets a box.
				if ((((x%2 ==0) && (y%2 == 1)) || ((y%2 ==0) && (x%2 == 1)))) {
					newCorner = (GameObject) Instantiate(roomDetailType.columnPrefabTop ,newPosition ,Quaternion.identity);		
				} else {
					newCorner = (GameObject) Instantiate(roomDetailType.ceilingBox ,newPosition ,Quaternion.identity);		
				}
				newCorner.transform.parent = roomArchitecture;
			}
		}
       
	}
}
