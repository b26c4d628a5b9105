/*
 * Describes a kind of room or corridor furnishing for the generator. It covers which world objects
 * may appear per size class, their densities and probabilities, enemy density and allowed enemy
 * types, architecture prefabs, height limits, light placement and an optional fixed size and
 * entrance. It holds data only; Room.SetDetailType and Corridor.SetDetailType pick an instance of
 * it from a FloorType.
 */
using UnityEngine;
using System;

[System.Serializable]
public class RoomDetailType : object {
	
	public string name;
	
	public float[] ratesBySizeBracket;
	public WorldObject[] objectsSmall;
	public WorldObject[] objectsMedium;
	public WorldObject[] objectsLarge;
	public WorldObject[] objectsWall;
	public float wOsLargePerSquare;
	public float wOsMediumPerSquare;
	public float wOsSmallProbability;
	public float wOsWallPerSquare;
	public float universalSmallProb;
	public float universalLargeProb;
	public float universalMediumProb;
	public float nMEsPerSquare;
	
	public ArchitectureType architectureType;
		
		public GameObject columnPrefabBase;
		public GameObject columnPrefabTile;
		public GameObject columnPrefabTop;
		public GameObject columnPrefabHTile;
		public GameObject ceilingBox;
		
		public GameObject basePrefab;
		
		public GameObject[] additionalPrefabs;

		public int minHeight;
		public int maxHeight;
		
	
	public Vector3[] fixedLightPositions;
	public float[] fixedLightYRotations;
	public int lightType;
	public bool dontGenerateLights;
	
	public bool dontPlaceWOIs;
	
	public Variant[] gameplayVariants;
	
	
	
	public int fixedSizeX;
	public int fixedSizeY;
	public int fixedEntranceX;
	public int fixedEntranceY;
	
	public SpecialRoomType specialRoomType;
	
	public Vector2[] allowedNMETypes;
	
	public bool canHaveCasualUpperAccess;
	

} // RoomDetailType class ends
