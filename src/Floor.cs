using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class Floor : object {
	
	//the wayward son derives from floorType but has the information of an actual map. it gets plugged into a PlayerData class each time the transition into a new part of the
	//dungeon is made
	
	//SAVE VERSION 5 ADDITIONS:
	
	public int seed;
	public bool exitVerified;
	
	public int typeIndex;
	public FloorType type; //derives his overall structure from the type 
	
	//seed holds the rest of the variation needed to reconstruct floors so everything's accounted for.
	
	//some little things can be different each time, so to keep the reconstruction seed from being too specific there are a few options available
	
	//last, save a reference to the enemy instantiate and individual world objects to the codeScripts of the gameController, as rooms and corridors can themselves access
	//these and pass it to their objectInstances to enable playmode object behavior
	
	//SAVE VERSION 7 ADDITIONS:
	
	//new activation system so that each room has a number of references
	
	//walls: adjacent rooms if present, corridors, and items (through the objects grid)
	//enemies, mainly, but also items (if inactive) have a corridor / room index and this is set for them at creation
	//items that are active (player dropped or thrown items) just float outside
	//when a room is done, entering or leaving a corridor, the content of each adjacent room and corridor is disabled and saved back in the array
	//when a room activates, its adjacent content is reenabled - order does matter - this does assume that every wall is always active
	//items get rewritten as soon as the target array is changed in Functions 
	
	//additionally keep a first clone of each floor so the game can get back to its initial state. also write down the initial amount of chests per floor
	
	public Room[] rooms;
	public Corridor[] corridors;
	
	public int[,] cLightGrid;
	public Array corridorLights;
	
	public int[,] grid;
	public int[,] indexGrid;
	
	public bool[,] mapGrid;
	
	//items holds  the dropped stuff and the currently spawned stuff
	public Array worldItems; //all worldObjectInstances
	public int worldItemCount;
	
	//enemies hold the currently spawned enemies
	public Array worldEnemies;
	public int worldEnemyCount;
	
	
	public bool bossFloor;
	public bool startFloor;
	public bool endFloor;
	
	public int number;
	
	public int playerStartX;
	public int playerStartY;
	
	public int playerStartDownX;
	public int playerStartDownY;
	
	public Array deadEnds; //the complete, unfiltered deadends of the floor
	
	public Array lockedDoors; //all locked exits and the key index needed to open it
	
	
	public bool exitLocked;
	
	public Vector2[] nMESpawnRates;//updated when a new nME is spawned 
	
	public Vector3 savePos;
	
	public Vector3 secretEntrance;
	public Vector2 secretSwitch;
	public bool secretEntranceOpen;
	public int[,] secretPassageGrid;
	
	public bool[,] doorOpenGrid;
	
	public bool isAltarFloor;
	public bool altarSet;
	
	public Array shopItems;
	public bool shopInitialized;
	
	public int braziersLit;
	public int brazierAmount;
	
	public bool goldenTongueUsed;
	
	public Vector2 questAndState;
	
	/// <summary>
	/// Copy of the whole floor, as kept for its first state. Grids and the item, enemy, light and
	/// shop lists are rebuilt with cloned entries. type, deadEnds and lockedDoors entries are
	/// shared. Every field is carried over.
	/// </summary>
	public virtual Floor Clone(EnemyType[] nmeTypes,Component enemyArrays) {
		Floor f = new Floor();
		f.seed = seed;
		f.exitVerified = exitVerified;
		f.typeIndex = typeIndex;
		f.type = type;
		f.number = number;
		
		// cLightGrid, grid, indexGrid, mapGrid, doorOpenGrid and secretPassageGrid must be
		// non-null. Each new array takes its size from the grid it copies.
		f.cLightGrid = new int[ cLightGrid.GetLength(0), cLightGrid.GetLength(1) ];
		for(int j = 0 ; j < cLightGrid.GetLength(0) ; j++){
			for(int k = 0 ; k < cLightGrid.GetLength(1) ; k++){
				f.cLightGrid[j,k] = cLightGrid[j,k];
			}
		}
		
		// A null corridorLights stays null in the copy. A null slot is pushed as null, so the
		// indices of the other lights keep lining up.
		if(corridorLights != null){
			f.corridorLights = new Array();
			for(int i = 0; i < corridorLights.length ; i++){
				if(corridorLights[i] != null){
					f.corridorLights.Push((corridorLights[i] as WorldObjectInstance).Clone());
				} else {
					f.corridorLights.Push(null);
				}
			}
		}
		
		f.grid = new int[ grid.GetLength(0), grid.GetLength(1) ];
		for(int j = 0 ; j < grid.GetLength(0) ; j++){
			for(int k = 0 ; k < grid.GetLength(1) ; k++){
				f.grid[j,k] = grid[j,k];
			}
		}
		
		f.indexGrid = new int[ indexGrid.GetLength(0), indexGrid.GetLength(1) ];
		for(int j = 0 ; j < indexGrid.GetLength(0) ; j++){
			for(int k = 0 ; k < indexGrid.GetLength(1) ; k++){
				f.indexGrid[j,k] = indexGrid[j,k];
			}
		}
		
		f.mapGrid = new bool[ mapGrid.GetLength(0), mapGrid.GetLength(1) ];
		for(int j = 0 ; j < mapGrid.GetLength(0) ; j++){
			for(int k = 0 ; k < mapGrid.GetLength(1) ; k++){
				f.mapGrid[j,k] = mapGrid[j,k];
			}
		}
		
		f.doorOpenGrid = new bool[ doorOpenGrid.GetLength(0), doorOpenGrid.GetLength(1) ];
		for(int j = 0 ; j < indexGrid.GetLength(0) ; j++){
			for(int k = 0 ; k < indexGrid.GetLength(1) ; k++){
				f.doorOpenGrid[j,k] = doorOpenGrid[j,k];
			}
		}
		
		f.secretPassageGrid = new int[ secretPassageGrid.GetLength(0), secretPassageGrid.GetLength(1) ];
		for(int j = 0 ; j < indexGrid.GetLength(0) ; j++){
			for(int k = 0 ; k < indexGrid.GetLength(1) ; k++){
				f.secretPassageGrid[j,k] = secretPassageGrid[j,k];
			}
		}
		
		f.secretSwitch = secretSwitch;
		f.secretEntranceOpen = secretEntranceOpen;
		
		// worldItems and worldEnemies must be non-null, and so must every entry, since each is
		// cast and cloned without a check.
		f.worldItems = new Array();
		for(int i = 0; i < worldItems.length ; i++){
			f.worldItems.Push((worldItems[i] as WorldObjectInstance).Clone());
		}
		f.worldItemCount = worldItemCount;
		
		f.worldEnemies = new Array();
		for(int i = 0; i < worldEnemies.length ; i++){
			// Each enemy re-resolves its type through nmeTypes and enemyArrays rather than keep
			// the old reference.
			f.worldEnemies.Push((worldEnemies[i] as EnemyInstance).Clone(nmeTypes,enemyArrays));
		}
		f.worldEnemyCount = worldEnemyCount;
		
		f.rooms = new Room[ rooms.Length ];
		for(int i = 0 ; i < rooms.Length ; i++){
			// Rooms and corridors are cloned against the new floor f, so they refer to it and not
			// to this one.
			f.rooms[i] = rooms[i].Clone(f,enemyArrays);
		}
		f.corridors = new Corridor[ corridors.Length ];
		for(int i = 0 ; i < corridors.Length ; i++){
			f.corridors[i] = corridors[i].Clone(f,enemyArrays);
		}
		
		f.bossFloor = bossFloor;
		f.startFloor = startFloor;
		f.endFloor = endFloor;
		

		
		f.playerStartX = playerStartX;
		f.playerStartY = playerStartY;
		f.playerStartDownX = playerStartDownX;
		f.playerStartDownY = playerStartDownY;
		// A null list stays null; entries are pushed as they are, not cloned.
		if(deadEnds != null){
			f.deadEnds = new Array();
			for(int i = 0; i < deadEnds.length ; i++){
				f.deadEnds.Push(deadEnds[i]);
			}
		}
		
		if(lockedDoors != null){
			f.lockedDoors = new Array();
			for(int i = 0; i < lockedDoors.length ; i++){
				f.lockedDoors.Push(lockedDoors[i]);
			}
		}
		
		f.exitLocked = exitLocked;
		
		
		// nMESpawnRates must be non-null. Vector2 entries are copied by value.
		f.nMESpawnRates = new Vector2[ nMESpawnRates.Length ];
		for(int i = 0 ; i < nMESpawnRates.Length ; i++){
			f.nMESpawnRates[i] = nMESpawnRates[i];
		}
		
		f.savePos = savePos;
		
		//just being a little redundant
		for(int i = 0 ; i < f.rooms.Length ; i++){
			f.rooms[i].SetAdjacents(f);
		}
		for(int i = 0 ; i < f.corridors.Length ; i++){
			f.corridors[i].SetAdjacents(f);
		}
		
		f.secretEntrance = secretEntrance;
		
		f.isAltarFloor = isAltarFloor;
		f.altarSet = altarSet;
		
		// A null shopItems stays null in the copy; present items are cloned one by one.
		if(shopItems != null){
			f.shopItems = new Array();
			for(int i = 0; i < shopItems.length ; i++){
				f.shopItems.Push((shopItems[i] as WorldObjectInstance).Clone());
			}
		}
		f.shopInitialized = shopInitialized;
		
		f.braziersLit = braziersLit;
		f.brazierAmount = brazierAmount;
		
		f.questAndState = questAndState;
		
		f.goldenTongueUsed = goldenTongueUsed;
		
		return f;
	}
	
	/// <summary>
	/// typeIndex must be a valid index into targetArray. Only the type reference is set here.
	/// </summary>
	public virtual void  SetFloorType( FloorType[] targetArray  ) {
		
		//for a floor in a sequence of floors, the proper floortype needs to be found
		type = targetArray[ typeIndex ];
		
	}
	
} // Floor class ends
