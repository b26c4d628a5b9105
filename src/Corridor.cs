/*
 * Holds one corridor of a generated floor: its grid extent, lights, placed objects, enemy markers
 * and links to neighbouring rooms and corridors. Neighbours are stored twice, as index Arrays that
 * Clone copies and as object Arrays that SetAdjacents rebuilds from a Floor's rooms and corridors
 * arrays. After cloning, the object lists stay empty until SetAdjacents runs on the finished
 * floor. SetDetailType likewise resolves detailTypeIndex against the floor's type.
 */
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class Corridor : object {
	
	public int arrayIndex;
	
	public int systemIndex;
	
	public Vector2[] colliderPositions;
	
	public int originX;
	public int originY;
	public int endX;
	public int endY;
	
	public int length;
	public int height;
	
	public Vector2[] directions; //coverage
	
	public Array lights;
	
	public Array adjacentRooms;
	public Array adjacentRoomIndices;
	
	public Array adjacentCorridors;
	public Array adjacentCorridorIndices;
	
	public RoomDetailType detailType; //same thing as roomDetailtype, taken from floorType
	public int detailTypeIndex;
	
	public Array worldObjectInstances;
	public Array worldNMEMarkers;
	public Array lightWOIs;
	
	public bool charted;
	
	public bool exitWalkerThrough;
	public int exitWalkerThroughAmount;
	public bool targetWalkerThrough;
	
	public GameObject baseGO;
	
	/// <summary>
	/// Builds a copy that shares baseGO, detailType and the entries of lights, but gets fresh
	/// Vector2 arrays and a Clone of every world object instance, enemy marker and light instance.
	/// colliderPositions is read without a null check, so it must be set. The other arrays and
	/// Arrays stay null in the copy when they are null here.
	/// </summary>
	public virtual Corridor Clone(Floor floor,Component enemyArrays) {
		Corridor newC = new Corridor();
		newC.systemIndex = this.systemIndex;
		newC.arrayIndex = this.arrayIndex;
		newC.colliderPositions = new Vector2[ this.colliderPositions.Length ];
		for(int i = 0 ; i < newC.colliderPositions.Length ; i++){
			newC.colliderPositions[i] = this.colliderPositions[i];
		}
		newC.originX = this.originX;
		newC.originY = this.originY;
		newC.endX = this.endX;
		newC.endY = this.endY;
		newC.length = this.length;
		newC.height = this.height;
		
		if(directions != null){
			newC.directions = new Vector2[ this.directions.Length ];
			for(int i = 0 ; i < this.directions.Length ; i++){
				newC.directions[i] = this.directions[i];
			}
		}
		
		if(this.lights != null){
			newC.lights = new Array();
			for(int i = 0; i < this.lights.length ; i++){
				newC.lights.Push(this.lights[i]);
			}
		}
		
		if(adjacentCorridorIndices != null){
			// Left empty here; Floor.Clone fills it by calling SetAdjacents after all its rooms
			// and corridors are cloned.
			newC.adjacentCorridors = new Array();
			newC.adjacentCorridorIndices = new Array();
		
			for(int i = 0 ; i < adjacentCorridorIndices.length ; i++){
				newC.adjacentCorridorIndices.Push(adjacentCorridorIndices[i]);
			}
		}
		
		if(adjacentRoomIndices != null){
			newC.adjacentRooms = new Array();
			newC.adjacentRoomIndices = new Array();
		
			for(int i = 0 ; i < adjacentRoomIndices.length ; i++){
				newC.adjacentRoomIndices.Push(adjacentRoomIndices[i]);
			}
		}
		
		
		newC.detailType = this.detailType;
		newC.detailTypeIndex = this.detailTypeIndex;
		
		if(this.worldObjectInstances != null){
			newC.worldObjectInstances = new Array();
			for(int i = 0; i < this.worldObjectInstances.length ; i++){
				newC.worldObjectInstances.Push((this.worldObjectInstances[i] as WorldObjectInstance).Clone());
			}
		}
		
		if(this.worldNMEMarkers != null){
			newC.worldNMEMarkers = new Array();
			for(int i = 0; i < this.worldNMEMarkers.length ; i++){
				// Unlike the other instances, markers are cloned with the floor being built and
				// enemyArrays passed through.
				newC.worldNMEMarkers.Push((this.worldNMEMarkers[i] as WorldNMEMarker).Clone(floor,enemyArrays));
			}
		}
		
		if(this.lightWOIs != null){
			newC.lightWOIs = new Array();
			for(int i = 0; i < this.lightWOIs.length ; i++){
				newC.lightWOIs.Push((this.lightWOIs[i] as WorldObjectInstance).Clone());
			}
		}
		
		newC.charted = this.charted;
		
		newC.baseGO = this.baseGO;
		
		
		newC.exitWalkerThrough = this.exitWalkerThrough;
		newC.exitWalkerThroughAmount = this.exitWalkerThroughAmount;
		newC.targetWalkerThrough = this.targetWalkerThrough;
		
		
		
		
		newC.charted = this.charted;
		return newC;
	}
	
	/// <summary>
	/// Replaces adjacentCorridors with the corridors at the stored indices. Each entry is unboxed
	/// with (int), so the Array must hold ints, and an index outside floor.corridors throws.
	/// adjacentCorridorIndices must be non-null.
	/// </summary>
	public virtual void  SetAdjacentCorridors( Floor floor  ) {
		
		//fill it for playmode
		adjacentCorridors = new Array();
		for(int j = 0 ; j < adjacentCorridorIndices.length ; j++){
			adjacentCorridors.Push( floor.corridors[(int)adjacentCorridorIndices[j]]);
		}

	}
	
	public virtual void  SetAdjacentRooms( Floor floor  ) {
		//fill it for playmode
		adjacentRooms = new Array();
		for(int j = 0 ; j < adjacentRoomIndices.length ; j++){
			adjacentRooms.Push( floor.rooms[(int)adjacentRoomIndices[j]]);
		}
			
	}
	
	public virtual void  SetAdjacents( Floor floor  ) {
		SetAdjacentCorridors(floor);
		SetAdjacentRooms(floor);
	}
	
	
	/// <summary>
	/// Looks the detail type up by index in the floor type's corridorDetailTypes, e.g. index 2
	/// gives its third entry. floor.type must already be set, as Floor.SetFloorType does.
	/// </summary>
	public virtual void SetDetailType( Floor floor ){
		detailType = floor.type.corridorDetailTypes[detailTypeIndex];
	}
	
}
