/*
 * Holds one room of a generated floor: footprint, lights, entrances, placed objects, enemy
 * markers, several optional grids and links to neighbouring rooms and corridors. As with
 * corridors, Clone copies neighbour indices only and leaves the object lists empty. Floor.Clone
 * then calls SetAdjacents once every room and corridor of the new floor exists. SetDetailType
 * picks the room's detail type from the floor type, the world arrays or the altar entry, depending
 * on specialRoomType and detailTypeIndex.
 */
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class Room : object {
	
	public int arrayIndex;
	public int originX;
	public int originY;
	public int sizeX;
	public int sizeY;
	public int height;
	public int[] lights;
	
	public Array entrances;
	
	public Array adjacentCorridors;
	public Array adjacentCorridorIndices;
	public Array adjacentRooms;
	public Array adjacentRoomIndices;
	
	public RoomType type;
	public RoomDetailType detailType;
	public int detailTypeIndex;
	public SpecialRoomType specialRoomType;
	
	public Array worldObjectInstances;
	public Array worldNMEMarkers;
	public Array lightWOIs;
	
	public bool charted;
	public Vector3 middlePosition;
	public GameObject baseGO;
	
	public bool exitWalkerThrough;
	public bool targetWalkerThrough;
	public int exitWalkerThroughAmount;
	
	public int systemIndex;
	
	public int treasureLevel;
	
	public bool[,] miniMaze;
	
	public int[,] objectGrid;
	
	public int challengeRoomLevel;
	
	public Component[] connectedScripts;
	
	public Array auxArray;
	
	public Vector2[,] extraGrid;
	
	public int[,] masterGrid;
	public int[,] masterStairsGrid;
	
	public int comboSystemOriginX;
	public int comboSystemOriginY;
	public int[,] superMasterGrid;
	public int[,] superMasterStairsGrid;
	
	public Variant gameplayVariant;
	
	public Array comboPartners;
	
	public bool isGrateRoom;
	
	public bool hasSecretOpenings;
	
	public BubbleRoomData bubbleRoomData;
	
	public bool active;
	
	public GameObject switchoffables;
	public GameObject switchonables;
	
	/// <summary>
	/// Produces a copy for a floor being cloned. Value fields are copied, and grids are copied cell
	/// by cell into new arrays. World object, light and marker instances and bubbleRoomData are
	/// cloned through their own Clone. type, detailType, gameplayVariant, baseGO and the two switch
	/// objects are assigned directly. entrances must be non-null, since it is read without a check.
	/// </summary>
	public virtual Room Clone(Floor floor,Component enemyArrays) {
		Room newRoom = new Room();
		newRoom.arrayIndex = this.arrayIndex;
		newRoom.systemIndex = this.systemIndex;
		newRoom.originX = this.originX;
		newRoom.originY = this.originY;
		newRoom.sizeX = this.sizeX;
		newRoom.sizeY = this.sizeY;
		newRoom.height = this.height;
		newRoom.specialRoomType = this.specialRoomType;
		// A null lights array becomes an empty one in the copy, so the copy loop below runs zero
		// times and the clone's lights is never null.
		if(this.lights != null){
			newRoom.lights = new int[this.lights.Length];
		} else {
			newRoom.lights = new int[0];
		}
		for(int i = 0; i < newRoom.lights.Length; i++){
			newRoom.lights[i] = this.lights[i];
		}
		
		newRoom.entrances = new Array();
		for(int i = 0; i < this.entrances.length ; i++){
			newRoom.entrances.Push(this.entrances[i]);
		}
		
		if(this.adjacentCorridorIndices != null){
			// Filled later by SetAdjacentCorridors, which needs the clone's floor to hold every
			// corridor first.
			newRoom.adjacentCorridors = new Array();
			newRoom.adjacentCorridorIndices = new Array();
			
			for(int i = 0; i < this.adjacentCorridorIndices.length ; i++){
				newRoom.adjacentCorridorIndices.Push(this.adjacentCorridorIndices[i]);
			}
		}
		
		if(this.adjacentRoomIndices != null){
			newRoom.adjacentRooms = new Array();
			newRoom.adjacentRoomIndices = new Array();
			
			for(int i = 0; i < this.adjacentRoomIndices.length ; i++){
				newRoom.adjacentRoomIndices.Push(this.adjacentRoomIndices[i]);
			}
		}
		
		newRoom.type = this.type;
		newRoom.detailType = this.detailType;
		newRoom.detailTypeIndex = this.detailTypeIndex;
		
		if(this.worldObjectInstances != null){
			newRoom.worldObjectInstances = new Array();
			for(int i = 0; i < this.worldObjectInstances.length ; i++){
				newRoom.worldObjectInstances.Push((this.worldObjectInstances[i] as WorldObjectInstance).Clone());
			}
		}
		
		if(this.worldNMEMarkers != null){
			newRoom.worldNMEMarkers = new Array();
			for(int i = 0; i < this.worldNMEMarkers.length ; i++){
				newRoom.worldNMEMarkers.Push((this.worldNMEMarkers[i] as WorldNMEMarker).Clone(floor,enemyArrays));
			}
		}
		
		if(this.lightWOIs != null){
			newRoom.lightWOIs = new Array();
			for(int i = 0; i < this.lightWOIs.length ; i++){
				newRoom.lightWOIs.Push((this.lightWOIs[i] as WorldObjectInstance).Clone());
			}
		}
		
		if( miniMaze != null ){
			newRoom.miniMaze = new bool[ miniMaze.GetLength(0) ,miniMaze.GetLength(1) ];
			for( int i = 0 ; i < miniMaze.GetLength(0) ; i++ ){
				for( int j = 0 ; j < miniMaze.GetLength(1) ; j++ ){
					newRoom.miniMaze[ i , j ] = miniMaze[ i , j ];
				}
			}
		}
		
		if(objectGrid != null){
		newRoom.objectGrid = new int[ objectGrid.GetLength(0) ,objectGrid.GetLength(1) ];
		for( int i = 0 ; i < objectGrid.GetLength(0) ; i++ ){
				for( int j = 0 ; j < objectGrid.GetLength(1) ; j++ ){
					newRoom.objectGrid[ i , j ] = objectGrid[ i , j ];
				}
			}
		}
		
		newRoom.charted = this.charted;
		newRoom.middlePosition = this.middlePosition;
		newRoom.baseGO = this.baseGO;
		
		newRoom.exitWalkerThrough = this.exitWalkerThrough;
		newRoom.exitWalkerThroughAmount = this.exitWalkerThroughAmount;
		newRoom.targetWalkerThrough = this.targetWalkerThrough;
		newRoom.treasureLevel = this.treasureLevel;
		newRoom.challengeRoomLevel = this.challengeRoomLevel;
		
		// An empty auxArray is treated like null and leaves the clone's auxArray null. Nesting is
		// copied one level deep: each inner Array is new, but its elements are pushed as they are,
		// e.g. [[a,b],[c]] becomes two new Arrays holding the same a, b and c.
		if(this.auxArray != null && this.auxArray.length > 0){
			newRoom.auxArray = new Array();
			for(int i = 0 ; i < this.auxArray.length ; i++){
				newRoom.auxArray.Push(new Array());
				for(int j = 0 ; j < (this.auxArray[i] as Array).length ; j++){
					(newRoom.auxArray[i] as Array).Push((this.auxArray[i] as Array)[j]);
				}
			}
		}
		
		if(this.extraGrid != null){
			newRoom.extraGrid = new Vector2[ extraGrid.GetLength(0) ,extraGrid.GetLength(1) ];
			for( int i = 0 ; i < extraGrid.GetLength(0) ; i++ ){
				for( int j = 0 ; j < extraGrid.GetLength(1) ; j++ ){
					newRoom.extraGrid[ i , j ] = extraGrid[ i , j ];
				}
			}
		}
		
		if(this.masterGrid != null){
			newRoom.masterGrid = new int[ masterGrid.GetLength(0) ,masterGrid.GetLength(1) ];
			for( int i = 0 ; i < masterGrid.GetLength(0) ; i++ ){
				for( int j = 0 ; j < masterGrid.GetLength(1) ; j++ ){
					newRoom.masterGrid[ i , j ] = masterGrid[ i , j ];
				}
			}
		}
		
		if(this.masterStairsGrid != null){
			newRoom.masterStairsGrid = new int[ masterStairsGrid.GetLength(0) ,masterStairsGrid.GetLength(1) ];
			for( int i = 0 ; i < masterStairsGrid.GetLength(0) ; i++ ){
				for( int j = 0 ; j < masterStairsGrid.GetLength(1) ; j++ ){
					newRoom.masterStairsGrid[ i , j ] = masterStairsGrid[ i , j ];
				}
			}
		}
		
		if(this.superMasterGrid != null){
			newRoom.superMasterGrid = new int[ superMasterGrid.GetLength(0) ,superMasterGrid.GetLength(1) ];
			for( int i = 0 ; i < superMasterGrid.GetLength(0) ; i++ ){
				for( int j = 0 ; j < superMasterGrid.GetLength(1) ; j++ ){
					newRoom.superMasterGrid[ i , j ] = superMasterGrid[ i , j ];
				}
			}
		}
		
		if(this.superMasterStairsGrid != null){
			newRoom.superMasterStairsGrid = new int[ superMasterStairsGrid.GetLength(0) ,superMasterStairsGrid.GetLength(1) ];
			for( int i = 0 ; i < superMasterStairsGrid.GetLength(0) ; i++ ){
				for( int j = 0 ; j < superMasterStairsGrid.GetLength(1) ; j++ ){
					newRoom.superMasterStairsGrid[ i , j ] = superMasterStairsGrid[ i , j ];
				}
			}
		}
		
		newRoom.comboSystemOriginX = comboSystemOriginX;
		newRoom.comboSystemOriginY = comboSystemOriginY;
		
		newRoom.gameplayVariant = this.gameplayVariant;
		
		if(this.comboPartners != null){
			newRoom.comboPartners = new Array();
			
			for(int i = 0; i < this.comboPartners.length ; i++){
				newRoom.comboPartners.Push(this.comboPartners[i]);
			}
		}
		
		newRoom.active = this.active;
		newRoom.isGrateRoom = this.isGrateRoom;
		
		// Unity's object truth test is false for null and for destroyed objects, so in both cases
		// the clone's field stays null.
		if(switchoffables){
			newRoom.switchoffables = switchoffables;
		}
		if(switchonables){
			newRoom.switchonables = switchonables;
		}
		
		newRoom.hasSecretOpenings = this.hasSecretOpenings;
		
		// bubbleRoomData is cloned rather than shared; a null one stays null.
		if(this.bubbleRoomData != null){
			newRoom.bubbleRoomData = this.bubbleRoomData.Clone();
		}
		
		
		return newRoom;
	}
	
	
	/// <summary>
	/// Rebuilds adjacentCorridors from floor.corridors at each stored index. Each index is unboxed
	/// with (int), adjacentCorridorIndices must be non-null, and an out-of-range index throws.
	/// </summary>
	public virtual void  SetAdjacentCorridors( Floor floor  ) {
		
		//fill it for playmode
		adjacentCorridors = new Array();
		for(int j = 0 ; j < adjacentCorridorIndices.length ; j++){
			adjacentCorridors.Push( floor.corridors[(int)adjacentCorridorIndices[j]]);
		}

	}
	
	/// <summary>
	/// Same as SetAdjacentCorridors, but indexes floor.rooms with adjacentRoomIndices.
	/// </summary>
	public virtual void  SetAdjacentRooms( Floor floor  ) {
		//fill it for playmode
		adjacentRooms = new Array();
		for(int j = 0 ; j < adjacentRoomIndices.length ; j++){
			adjacentRooms.Push( floor.rooms[(int)adjacentRoomIndices[j]]);
		}
			
	}
	
	/// <summary>
	/// Corridors are resolved before rooms. Neither step depends on the other, but both need the
	/// floor's rooms and corridors arrays complete.
	/// </summary>
	public virtual void  SetAdjacents( Floor floor  ) {
		SetAdjacentCorridors(floor);
		SetAdjacentRooms(floor);
	}
	
	
	/// <summary>
	/// Chooses detailType in two branches. For a special room, stairs up and down index their
	/// floor-type arrays by detailTypeIndex, and the cell comes from worldArrays.playerCell.
	/// Smithy, shop and stairs-out each have one fixed entry, and a special type with no case
	/// leaves detailType as it was. For an ordinary room, detailTypeIndex -1 selects the floor
	/// type's altar detail type, and any other value indexes roomDetailTypes, e.g. 0 gives its
	/// first entry.
	/// </summary>
	public virtual void SetDetailType(Floor floor, WorldArrays worldArrays){
		
		if(specialRoomType != SpecialRoomType.None){
			
			switch (specialRoomType){
				case (SpecialRoomType.StairsUp):
				detailType = floor.type.stairsUps[detailTypeIndex];
				break;
				case (SpecialRoomType.StairsDown):
				detailType = floor.type.stairsDowns[detailTypeIndex];
				break;
				case (SpecialRoomType.Cell):
				detailType = worldArrays.playerCell;
				break;
				case (SpecialRoomType.Smithy):
				detailType = floor.type.smithy;
				break;
				case (SpecialRoomType.Shop):
				detailType = floor.type.shop;
				break;
				case (SpecialRoomType.StairsOut):
				detailType = floor.type.stairsOut;
				break;
			}
			
			
		} else {
			// -1 marks the altar room, so it must be checked before indexing, where it would
			// throw.
			if(detailTypeIndex == -1){
				detailType = floor.type.altarRoomDetailType;
			} else {
				detailType = floor.type.roomDetailTypes[detailTypeIndex];
			}
		}
		
			
		
		
	}
} // Room class ends
