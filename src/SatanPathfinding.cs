/*
 * Builds the enemy navigation graph for a generated dungeon floor. For each room it instantiates
 * waypoint node prefabs at world positions taken from the room's grids, links pairs of nodes by
 * sending "AddNeighbor" in both directions, and adds a box-collider waypoint area tagged with a
 * room index. MakeAllWaypoints drives the whole pass, choosing per room between the grid-based
 * MakeWaypoints and the special builders for caves, ceremonial chambers and libraries. Every
 * builder parents its nodes under wPParent, and MakeWaypoints uses madeWPsForCombo so that rooms
 * joined as combo partners are built once from a combined grid. Each builder keeps a local wPGrid
 * mapping tile and sub-tile coordinates to nodes; links only reach nodes already made, which is
 * why loops run with X outer and Y inner and each node looks west and south.
 */
using System;
using UnityEngine;

[Serializable]
public class SatanPathfinding : MonoBehaviour {

	/// <summary>
	/// Parent of the "All_Waypoints" object and of the spawned pathfinder.
	/// </summary>
	public Transform roomArchitecture;
	/// <summary>
	/// Prefab expected to carry a WaypointNode; one is instantiated per waypoint.
	/// </summary>
	public GameObject waypointNodePrefab;
	/// <summary>
	/// Prefab expected to carry both a WaypointArea and a BoxCollider, since both area builders
	/// read these components from every instance.
	/// </summary>
	public GameObject waypointAreaPrefab;
	/// <summary>
	/// Prefab expected to carry a WaypointPathfinder; it is instantiated once at the end of
	/// MakeAllWaypoints.
	/// </summary>
	public GameObject waypointPathfinderPrefab;

	/// <summary>
	/// Created in MakeAllWaypoints and used as the parent of every node, so the builder methods
	/// need MakeAllWaypoints to have set it first.
	/// </summary>
	public GameObject wPParent;
	/// <summary>
	/// Added to the Y of every builder's basePos, so node heights sit this far from the grid
	/// heights; the area builders don't add it.
	/// </summary>
	private float addYForNMEToGround = -16.6f; //MAGIC NUMBER ALERT

	/// <summary>
	/// Indexed by room arrayIndex and reallocated on each MakeAllWaypoints call; MakeWaypoints sets
	/// it for a room and all of its combo partners so that a shared grid is built only once.
	/// </summary>
	private bool[] madeWPsForCombo;

	/// <summary>
	/// Sub-slot raised 35 units for stairs values 1 to 4, indexed by value-1: values 1 and 2 raise
	/// the NE slot (1,1), values 3 and 4 the SW slot (0,0).
	/// </summary>
	private Vector2[] stairsSubCoords = new Vector2[] { new Vector2(1, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(0, 0) };
	/// <summary>
	/// Bridge node offset indexed by |stairs value| % 10 - 1; for example, value -23 gives index 2
	/// and an offset of +25 on X.
	/// </summary>
	private Vector3[] bridgePosDisp = new Vector3[] {new Vector3(-25,0,0), new Vector3(0,0,25), new Vector3(25,0,0), new Vector3(0,0,-25)};
	/// <summary>
	/// Sub-slot on the tile west (even last digit) or south (odd last digit) that a bridge node
	/// links back to.
	/// </summary>
	private Vector2[] bridgeConnectSubCoords = new Vector2[] {new Vector2(0,1), new Vector2(1,1), new Vector2(1,1), new Vector2(1, 0)};
	/// <summary>
	/// Sub-slot on the tile north of a north-south bridge that links back to it; only odd digits,
	/// and so indices 0 and 2, are ever read.
	/// </summary>
	private Vector2[] connectBridgeSSubCoords = new Vector2[] {new Vector2(0,0), new Vector2(-1,-1), new Vector2(1,0), new Vector2(-1,-1)};
	/// <summary>
	/// Sub-slot on the tile east of an east-west bridge that links back to it; only even digits,
	/// and so indices 1 and 3, are ever read.
	/// </summary>
	private Vector2[] connectBridgeWSubCoords = new Vector2[] {new Vector2(-1,-1), new Vector2(0,1), new Vector2(-1,-1), new Vector2(0,0)};
	/// <summary>
	/// For round stairs values 15 to 18, indexed by value-15: xy is the tile offset for the bottom
	/// link and zw the tile offset for the top link.
	/// </summary>
	private Vector4[] connectRoundStairsToTile = new Vector4[] {new Vector4(-1, 1, 1, 0), new Vector4(1, 1, 0, -1), new Vector4(1, -1, -1, 0), new Vector4(-1, -1, 0, 1)};
	/// <summary>
	/// Matching sub-slots inside those tiles: xy for the bottom link, zw for the top link.
	/// </summary>
	private Vector4[] connectRoundStairsSubCoords = new Vector4[] {new Vector4(1, 0, 0, 0), new Vector4(0, 0, 0, 1), new Vector4(0, 1, 1, 1), new Vector4(1, 1, 1, 0)};
	/// <summary>
	/// Order in which the four round-stair nodes fill a tile's 2x2 block: SW, SE, NW, NE.
	/// </summary>
	private Vector2[] sc = new Vector2[] {new Vector2(0,0), new Vector2(1,0), new Vector2(0,1), new Vector2(1,1)};
	/// <summary>
	/// Offsets for the four round-stair nodes of value 15, in sc order. X and Z are added to the
	/// tile position, while Y replaces the grid height instead of adding to it.
	/// </summary>
	private Vector3[] roundStairsRelativeWPPosisNE = new Vector3[] {new Vector3(-52.0f, 27.6f, 54.6f), new Vector3(-29.1f, 62.9f, 12.8f), new Vector3(5.3f, 93.9f, -27.9f), new Vector3(63.9f, 103.3f, -58.6f)};
	/// <summary>
	/// Same use for value 16; the next two arrays serve values 17 and 18.
	/// </summary>
	private Vector3[] roundStairsRelativeWPPosisSE = new Vector3[] {new Vector3(55.9f, 27.6f, 59.0f), new Vector3(8.8f, 64.1f, 33.2f), new Vector3(-31.2f, 93.9f, -5.0f), new Vector3(-61.8f, 103.3f, -64.8f)};
	private Vector3[] roundStairsRelativeWPPosisSW = new Vector3[] {new Vector3(57.7f, 27.6f, -52.9f), new Vector3(32.8f, 62.9f, -8.0f), new Vector3(-8.9f, 93.9f, 30.4f), new Vector3(-64.4f, 103.3f, 61.7f)};
	private Vector3[] roundStairsRelativeWPPosisNW = new Vector3[] {new Vector3(-48.4f, 27.6f, -52.1f), new Vector3(-3.2f, 64.1f, -23.3f), new Vector3(36.9f, 97.2f, 17.9f), new Vector3(61.0f, 103.3f, 66.4f)};

	/// <summary>
	/// Runs one pass over floor.rooms. Rooms with a masterGrid go through MakeWaypoints and then
	/// get areas. Rooms without one are built only if they are Cave, CeremonialChamber or Library,
	/// and any other type gets neither nodes nor an area. The pathfinder is created last and
	/// receives the parent of all nodes.
	/// </summary>
	public virtual void MakeAllWaypoints(Floor floor, Transform dungeonOrigin){
		//MAKE NODES
		wPParent = new GameObject(); 
		wPParent.transform.parent = roomArchitecture;
		wPParent.name = "All_Waypoints";
		// Fresh flags on each call, so every room starts out unbuilt.
		madeWPsForCombo = new bool[floor.rooms.Length];
		
		for(int r = 0; r < floor.rooms.Length; r++){
			if(floor.rooms[r].masterGrid != null){
				// For the first room of a combo group reached here the flag is still false,
				// because MakeWaypoints below is what marks its partners. So only that first room
				// makes the connector area, toward its first partner.
				if(floor.rooms[r].comboPartners.length > 0 && !madeWPsForCombo[r]){
					MakeWaypointAreaForConnector(floor, floor.rooms[r], floor.rooms[(int)floor.rooms[r].comboPartners[0]], dungeonOrigin, -1);
				}
				
				// Returns at once for a room whose combo group was already built.
				MakeWaypoints(floor, floor.rooms[r], dungeonOrigin);
				
				// A Library with a masterGrid gets its upper area first. Its lower nodes and lower
				// area follow only when MakeWaypointsForLibrary accepts the room's auxArray code.
				if(floor.rooms[r].detailType.architectureType == ArchitectureType.Library){
					MakeWaypointArea(floor, floor.rooms[r], dungeonOrigin, 1); //UPPER AREA
					if(MakeWaypointsForLibrary(floor.rooms[r], dungeonOrigin)){
						MakeWaypointArea(floor, floor.rooms[r], dungeonOrigin, 0); //LOWER AREA
					}
				}else{
					MakeWaypointArea(floor, floor.rooms[r], dungeonOrigin, -1); //ONLY "FLOOR"
				}
			}else{
				//special rooms, no masterGrid
				if(floor.rooms[r].detailType.architectureType == ArchitectureType.Cave){
					MakeWaypointsForCave(floor.rooms[r], dungeonOrigin);
					MakeWaypointArea(floor, floor.rooms[r], dungeonOrigin, -1); //ONLY "FLOOR"
				}else if(floor.rooms[r].detailType.architectureType == ArchitectureType.CeremonialChamber){
					MakeWaypointsForCeremonialChamber(floor.rooms[r], dungeonOrigin);
					MakeWaypointArea(floor, floor.rooms[r], dungeonOrigin, -1); //ONLY "FLOOR"
				}else if(floor.rooms[r].detailType.architectureType == ArchitectureType.Library){
					// Without a masterGrid, the library's floor-level graph comes first, and the
					// upper ring is tried only if the lower graph was made.
					if(MakeWaypointsForLibrary(floor.rooms[r], dungeonOrigin)){
						MakeWaypointArea(floor, floor.rooms[r], dungeonOrigin, 0); //LOWER AREA
						if(MakeWaypointsForLibraryUpper(floor.rooms[r], dungeonOrigin)){
							MakeWaypointArea(floor, floor.rooms[r], dungeonOrigin, 1); //UPPER AREA
						}
					}
				}
			}
		}
		
		// Spawned at the dungeon origin after the room loop, so wPParent already holds every node
		// when it is handed over.
		GameObject WPPathfinderThing = (GameObject)GameObject.Instantiate(waypointPathfinderPrefab, dungeonOrigin.position, Quaternion.identity);
		WPPathfinderThing.GetComponent<WaypointPathfinder>().wPParent = wPParent.transform;
		WPPathfinderThing.name = "WAYPOINT_PATHFINDER";
		WPPathfinderThing.transform.parent = roomArchitecture.transform;
	}
	

	/// <summary>
	/// Builds a ring of nodes one level (100 units) up along the room's outer edge, and only when
	/// auxArray[0] starts with "1". Nodes sit on row 0, row sizeY-1, column 0 and column sizeX-1,
	/// and each links to the one before it. Example for a 4x3 room: the bottom and top rows hold
	/// four nodes each, row 1 has one node at each end, and the ten nodes form a closed ring.
	/// </summary>
	public virtual bool MakeWaypointsForLibraryUpper(Room room, Transform dungeonOrigin){
		// auxArray[0] is cast to string and only its first character is compared.
		if(((string)room.auxArray[0]).Substring(0,1) == "1"){ //1 is upper!
			Component[,] wPGrid = new Component[room.sizeX,room.sizeY];
			GameObject instastance = null;
			
			Vector3 basePos = dungeonOrigin.position + new Vector3(room.originX*100, addYForNMEToGround, room.originY*100);
			Vector3 actualPos = new Vector3();
			Component tempComp = null;
			
			// The corner nodes of column 0 are made first so that the row loop can link to them at
			// a-1.
			int a = 0;
			int b = 0;
			actualPos = basePos+new Vector3(a*100, 100, b*100);
			instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
			instastance.transform.parent = wPParent.transform;
			instastance.name = "LibraryUpper WP_["+(a+room.originX)+","+(b+room.originY)+"]";
			wPGrid[a,b] = instastance.GetComponent<WaypointNode>();
			tempComp = wPGrid[a,b];
			((WaypointNode)tempComp).position = actualPos;
	
			b = room.sizeY-1;
			actualPos = basePos+new Vector3(a*100, 100, b*100);
			instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
			instastance.transform.parent = wPParent.transform;
			instastance.name = "LibraryUpper WP_["+(a+room.originX)+","+(b+room.originY)+"]";
			wPGrid[a,b] = instastance.GetComponent<WaypointNode>(); 
			tempComp = wPGrid[a,b];
			((WaypointNode)tempComp).position = actualPos;
	
			// Each step builds the bottom and top node of column a and links each of them to its
			// western neighbor.
			for(a=1; a < room.sizeX; a++){
				b=0;
				actualPos = basePos+new Vector3(a*100, 100, b*100);
				instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
				instastance.transform.parent = wPParent.transform;
				instastance.name = "LibraryUpper WP_["+(a+room.originX)+","+(b+room.originY)+"]";
				wPGrid[a,b] = instastance.GetComponent<WaypointNode>(); 
				tempComp = wPGrid[a,b];
				((WaypointNode)tempComp).position = actualPos;
				wPGrid[a-1,b].SendMessage("AddNeighbor", tempComp);
				tempComp.SendMessage("AddNeighbor", wPGrid[a-1,b]);
	
				b = room.sizeY-1;
				actualPos = basePos+new Vector3(a*100, 100, b*100);
				instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
				instastance.transform.parent = wPParent.transform;
				instastance.name = "LibraryUpper WP_["+(a+room.originX)+","+(b+room.originY)+"]";
				wPGrid[a,b] = instastance.GetComponent<WaypointNode>(); 
				tempComp = wPGrid[a,b];
				((WaypointNode)tempComp).position = actualPos;
				wPGrid[a-1,b].SendMessage("AddNeighbor", tempComp);
				tempComp.SendMessage("AddNeighbor", wPGrid[a-1,b]);
			}
	
			// Side columns for the inner rows: row 1 links down to the bottom row, and each later
			// row links to the one before it.
			for(b=1; b < room.sizeY-1; b++){
				a=0;
				actualPos = basePos+new Vector3(a*100, 100, b*100);
				instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
				instastance.transform.parent = wPParent.transform;
				instastance.name = "LibraryUpper WP_["+(a+room.originX)+","+(b+room.originY)+"]";
				wPGrid[a,b] = instastance.GetComponent<WaypointNode>();
				tempComp = wPGrid[a,b];
				((WaypointNode)tempComp).position = actualPos;
				wPGrid[a,b-1].SendMessage("AddNeighbor", tempComp);
				tempComp.SendMessage("AddNeighbor", wPGrid[a,b-1]);
	
				a = room.sizeX-1;
				actualPos = basePos+new Vector3(a*100, 100, b*100);
				instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
				instastance.transform.parent = wPParent.transform;
				instastance.name = "LibraryUpper WP_["+(a+room.originX)+","+(b+room.originY)+"]";
				wPGrid[a,b] = instastance.GetComponent<WaypointNode>();
				tempComp = wPGrid[a,b];
				((WaypointNode)tempComp).position = actualPos;
				wPGrid[a,b-1].SendMessage("AddNeighbor", tempComp);
				tempComp.SendMessage("AddNeighbor", wPGrid[a,b-1]);
			}
			// The top corners were built in the row loop, so the two sides are closed here by
			// linking row sizeY-2 to row sizeY-1.
			tempComp = wPGrid[0,room.sizeY-1];
			wPGrid[0,room.sizeY-2].SendMessage("AddNeighbor", tempComp);
			tempComp.SendMessage("AddNeighbor", wPGrid[0,room.sizeY-2]);
			tempComp = wPGrid[room.sizeX-1,room.sizeY-1];
			wPGrid[room.sizeX-1,room.sizeY-2].SendMessage("AddNeighbor", tempComp);
			tempComp.SendMessage("AddNeighbor", wPGrid[room.sizeX-1,room.sizeY-2]);
			
			return true;
		} else {
			return false;
		}
	}


	/// <summary>
	/// Builds one node per tile at floor level unless auxArray[0] starts with "2". West neighbors
	/// are linked whenever both nodes exist, while south links need the room's miniMaze or the edge
	/// rules to allow them. The return value tells MakeAllWaypoints whether to add the lower area.
	/// </summary>
	public virtual bool MakeWaypointsForLibrary(Room room, Transform dungeonOrigin){
		if(((string)room.auxArray[0]).Substring(0,1) != "2"){
			Component[,] wPGrid = new Component[room.sizeX,room.sizeY];
			GameObject instastance = null;
			
			Vector3 basePos = dungeonOrigin.position + new Vector3(room.originX*100, addYForNMEToGround, room.originY*100);
			Vector3 actualPos = new Vector3();
			Component tempComp = null;
			int a=0, b=0;
			Vector2 keyPosition = new Vector2(-1,-1);

			// Code "0" picks the key tile from arrayIndex. With sizeX 5 and arrayIndex 7, x is 1 +
			// 7%2 = 2, and a side of exactly 3 gives 1. Every other code uses (1,1).
			if(((string)room.auxArray[0]).Substring(0,1) == "0"){
				if(room.sizeX == 3){
					keyPosition.x = 1;
				}else{
					keyPosition.x = 1 + room.arrayIndex%(room.sizeX-3);
				}
				if(room.sizeY == 3){
					keyPosition.y = 1;
				}else{
					keyPosition.y = 1 + room.arrayIndex%(room.sizeY-3);
				}
			}else{
				keyPosition = new Vector2(1,1);
			}

			// With code "1", rooms whose sizeX exceeds sizeY, or whose sides sum to 6, use
			// extraMaze, which drops some interior tiles. The else-if is reached only for square
			// rooms whose sides don't sum to 6, such as 4x4, and sets splitter so that rows from 2
			// up read miniMaze one row further south.
			int splitter = 0;
			bool extraMaze = false;
			if(((string)room.auxArray[0]).Substring(0,1) == "1"){
				if(room.sizeX > room.sizeY || room.sizeX+room.sizeY == 6){ //tall room or minimaze in the middle of small room, waypoints needs to be changed
					extraMaze = true;
				}else if(room.sizeY <= room.sizeX){
					splitter = -1; //next row needs to connect to splitter-row
				}
			}
			for(a=0; a<room.sizeX; a++){
				for(b=0; b<room.sizeY; b++){
					// Interior tiles are skipped when miniMaze is false there, and (1,1) is always
					// skipped; edge tiles are always built.
					if(extraMaze){
						if((room.miniMaze[a,b]==false || (a==1 && b==1)) && a > 0 && a < room.sizeX-1 && b > 0 && b < room.sizeY-1){
							continue;
						}
					}
					actualPos = basePos+new Vector3(a*100, 0, b*100);
					instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
					instastance.transform.parent = wPParent.transform;
					instastance.name = "Library WP_["+(a+room.originX)+","+(b+room.originY)+"]";
					wPGrid[a,b] = instastance.GetComponent<WaypointNode>();
					tempComp = wPGrid[a,b];
					((WaypointNode)tempComp).position = actualPos;
					// The truth test on a Unity object skips the link when that neighbor was
					// skipped and its slot left null.
					if(a > 0 && wPGrid[a-1,b]){
						wPGrid[a-1,b].SendMessage("AddNeighbor", tempComp);
						tempComp.SendMessage("AddNeighbor", wPGrid[a-1,b]);
					}
					// A south link needs miniMaze set on the tile to the south. For code "1", it
					// is also allowed when this tile is on an edge column, on row 1, or on the
					// last row.
					if(splitter == 0){
						if(b > 0 && (room.miniMaze[a,b-1] || (((string)room.auxArray[0]).Substring(0,1) == "1" && (a==0 || a==room.sizeX-1 || b==1 || b==room.sizeY-1)))){
							// No link runs from the key tile to the tile north of it; with key
							// (2,1), for example, tile (2,2) does not link south.
							if(a!=keyPosition.x || (b-1)!=keyPosition.y){
								if(wPGrid[a,b-1]){
									wPGrid[a,b-1].SendMessage("AddNeighbor", tempComp);
									tempComp.SendMessage("AddNeighbor", wPGrid[a,b-1]);
								}
							}
						}
					} else {
						// With splitter at -1, rows from 2 up test miniMaze two rows down (b-2)
						// but still link to the node directly south.
						if(b > 1){ //wide room or smaller room with mini maze
							if(room.miniMaze[a,(b-1+splitter)] || (((string)room.auxArray[0]).Substring(0,1) == "1" && (a==0 || a==room.sizeX-1 || b==1 || b==room.sizeY-1))){
								if(a!=keyPosition.x || (b-1)!=keyPosition.y){
									if(wPGrid[a,b-1]){
										wPGrid[a,b-1].SendMessage("AddNeighbor", tempComp);
										tempComp.SendMessage("AddNeighbor", wPGrid[a,b-1]);
									}
								}
							}
						} else if(b > 0){
							if(room.miniMaze[a,b-1] || (((string)room.auxArray[0]).Substring(0,1) == "1" && (a==0 || a==room.sizeX-1 || b==1 || b==room.sizeY-1))){
								if(a!=keyPosition.x || (b-1)!=keyPosition.y){
									if(wPGrid[a,b-1]){
										wPGrid[a,b-1].SendMessage("AddNeighbor", tempComp);
										tempComp.SendMessage("AddNeighbor", wPGrid[a,b-1]);
									}
								}
							}
						}
					}
				}
			}
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Builds nodes for a ceremonial chamber on a local sizeX by sizeY grid whose cells are either
	/// single, with one centered node, or multiple, with four nodes 35 units N, S, E and W of the
	/// center joined in a ring. wPGrid is doubled so each cell owns a 2x2 block: S at [2a,2b], W at
	/// [2a,2b+1], E at [2a+1,2b], N at [2a+1,2b+1], and a single node at [2a,2b]. Which cells are
	/// multiple depends only on sizeX+sizeY; for any other sum, all cells are single.
	/// </summary>
	public virtual void MakeWaypointsForCeremonialChamber(Room room, Transform dungeonOrigin){
		Component[,] wPGrid = new Component[room.sizeX*2,room.sizeY*2];
		GameObject instastance = null;
		
		Vector3 basePos = dungeonOrigin.position + new Vector3(room.originX*100, addYForNMEToGround, room.originY*100);
		Vector3 actualPos = new Vector3();
		Component tempComp = null;
		int a;
		int b;
		bool[,] miniMaze = new bool[room.sizeX, room.sizeY];
		bool deeperGoing = false;
		bool decide = false;
		int largeSide = room.sizeX+room.sizeY;
		// When the sides sum to 6, cell (1,1) is multiple only if room.miniMaze[0,0] is false.
		if(largeSide == 6){ // 1X1 big room with 4x4 aux tiles per standard tile
			miniMaze[1,1] = !room.miniMaze[0,0];
		}else if(largeSide == 8){ // 1x3
			// When the sides sum to 8, three cells along row 1 or column 1 copy
			// room.miniMaze[0,0..2].
			if(room.sizeX>room.sizeY){ //wide
				b=1;
				for(a=1; a<4; a++){
					miniMaze[a,b] = room.miniMaze[0,a-1];
				}
			}else{ //tall
				a=1;
				for(b=1;b<4; b++){
					miniMaze[a,b] = room.miniMaze[0,b-1];
				}
			}
		}else if(largeSide == 10){ // 2X2
			// When the sides sum to 10, cell (2,2) is marked, and decide makes the loop leave it
			// with no nodes and keeps single cells from linking toward it.
			miniMaze[2,2] = true;
			deeperGoing = room.miniMaze[1,2];
			decide = true;
		}
		for(a=0; a<miniMaze.GetLength(0); a++){
			for(b=0; b<miniMaze.GetLength(1); b++){
				if(miniMaze[a,b]){
					if(decide){
						continue;
					}
					actualPos = basePos+new Vector3(a*100, 0, b*100-35);
					instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
					instastance.transform.parent = wPParent.transform;
					instastance.name = "Ceremonial WP_["+(a+room.originX)+","+(b+room.originY)+"] Multiple S";
					wPGrid[a*2,b*2] = instastance.GetComponent<WaypointNode>();
					tempComp = wPGrid[a*2,b*2];
					((WaypointNode)tempComp).position = actualPos;
					// Links south to the N node of a multiple cell or to the node of a single
					// cell, which are the nodes stored at those slots.
					if(b > 0){
						if(miniMaze[a,b-1]){
							wPGrid[a*2+1,(b-1)*2+1].SendMessage("AddNeighbor", tempComp);
							tempComp.SendMessage("AddNeighbor", wPGrid[a*2+1,(b-1)*2+1]);
						}else{
							wPGrid[a*2,(b-1)*2].SendMessage("AddNeighbor", tempComp);
							tempComp.SendMessage("AddNeighbor", wPGrid[a*2,(b-1)*2]);
						}	
					}
					
					// W links to the E node of a multiple west cell or to the single west node.
					actualPos = basePos+new Vector3(a*100-35, 0, b*100);
					instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
					instastance.transform.parent = wPParent.transform;
					instastance.name = "Ceremonial WP_["+(a+room.originX)+","+(b+room.originY)+"] Multiple W";
					wPGrid[a*2,b*2+1] = instastance.GetComponent<WaypointNode>();
					tempComp = wPGrid[a*2,b*2+1];
					((WaypointNode)tempComp).position = actualPos;
					if(a>0){
						if(miniMaze[a-1,b]){
							wPGrid[(a-1)*2+1,b*2].SendMessage("AddNeighbor", tempComp);
							tempComp.SendMessage("AddNeighbor", wPGrid[(a-1)*2+1,b*2]);
						}else{
							wPGrid[(a-1)*2,b*2].SendMessage("AddNeighbor", tempComp);
							tempComp.SendMessage("AddNeighbor", wPGrid[(a-1)*2,b*2]);
						}	
					}
					
					actualPos = basePos+new Vector3(a*100, 0, b*100+35);
					instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
					instastance.transform.parent = wPParent.transform;
					instastance.name = "Ceremonial WP_["+(a+room.originX)+","+(b+room.originY)+"] Multiple N";
					wPGrid[a*2+1,b*2+1] = instastance.GetComponent<WaypointNode>();
					tempComp = wPGrid[a*2+1,b*2+1];
					((WaypointNode)tempComp).position = actualPos;
					
					actualPos = basePos+new Vector3(a*100+35, 0, b*100);
					instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
					instastance.transform.parent = wPParent.transform;
					instastance.name = "Ceremonial WP_["+(a+room.originX)+","+(b+room.originY)+"] Multiple E";
					wPGrid[a*2+1,b*2] = instastance.GetComponent<WaypointNode>();
					tempComp = wPGrid[a*2+1,b*2];
					((WaypointNode)tempComp).position = actualPos;
					
					// Closes the ring: S and N each link to W and E, but S doesn't link to N and W
					// doesn't link to E.
					tempComp = wPGrid[a*2,b*2];
					wPGrid[a*2,b*2+1].SendMessage("AddNeighbor", tempComp);
					tempComp.SendMessage("AddNeighbor", wPGrid[a*2,b*2+1]);
					wPGrid[a*2+1,b*2].SendMessage("AddNeighbor", tempComp);
					tempComp.SendMessage("AddNeighbor", wPGrid[a*2+1,b*2]);
					
					tempComp = wPGrid[a*2+1,b*2+1];
					wPGrid[a*2,b*2+1].SendMessage("AddNeighbor", tempComp);
					tempComp.SendMessage("AddNeighbor", wPGrid[a*2,b*2+1]);
					wPGrid[a*2+1,b*2].SendMessage("AddNeighbor", tempComp);
					tempComp.SendMessage("AddNeighbor", wPGrid[a*2+1,b*2]);
				}else{
					actualPos = basePos+new Vector3(a*100, 0, b*100);
					instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
					instastance.transform.parent = wPParent.transform;
					instastance.name = "Ceremonial WP_["+(a+room.originX)+","+(b+room.originY)+"] Single";
					wPGrid[a*2,b*2] = instastance.GetComponent<WaypointNode>();
					tempComp = wPGrid[a*2,b*2];
					((WaypointNode)tempComp).position = actualPos;
					// The links toward a multiple neighbor are skipped when decide is set, because
					// that cell has no nodes.
					if(a > 0){
						if(miniMaze[a-1,b]){
							if(!decide){
								wPGrid[(a-1)*2+1,b*2].SendMessage("AddNeighbor", tempComp);
								tempComp.SendMessage("AddNeighbor", wPGrid[(a-1)*2+1,b*2]);
							}
						}else{
							wPGrid[(a-1)*2,b*2].SendMessage("AddNeighbor", tempComp);
							tempComp.SendMessage("AddNeighbor", wPGrid[(a-1)*2,b*2]);
						}	
					}
					if(b > 0){
						if(miniMaze[a,b-1]){
							if(!decide){
								wPGrid[a*2+1,(b-1)*2+1].SendMessage("AddNeighbor", tempComp);
								tempComp.SendMessage("AddNeighbor", wPGrid[a*2+1,(b-1)*2+1]);
							}
						}else{
							wPGrid[a*2,(b-1)*2].SendMessage("AddNeighbor", tempComp);
							tempComp.SendMessage("AddNeighbor", wPGrid[a*2,(b-1)*2]);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Builds a cave graph from room.miniMaze, in which a true cell is solid and gets nothing. Each
	/// open cell gets four nodes 25 units from its center, stored in a 2x2 block of wPGrid, with c
	/// and d of -1 or +1 mapped to 0 or 1 by Clamp01(1+c). Each node links to the facing node of an
	/// open west or south cell, and then all four nodes of the cell are joined to each other.
	/// </summary>
	public virtual void MakeWaypointsForCave(Room room, Transform dungeonOrigin){
		Component[,] wPGrid = new Component[room.miniMaze.GetLength(0)*2,room.miniMaze.GetLength(1)*2];
		GameObject instastance = null;
		
		Vector3 basePos = dungeonOrigin.position + new Vector3(room.originX*100, addYForNMEToGround, room.originY*100);
		Vector3 actualPos = new Vector3();
		Component tempComp = null;
		int a, b, c, d, e, f;
		
		bool[,] miniMaze = room.miniMaze;
		
		for(a=0; a<miniMaze.GetLength(0); a++){
			for(b=0; b<miniMaze.GetLength(1); b++){
				if(room.miniMaze[a,b]){
					continue;
				}
				for(c=-1; c<=1; c+=2){
					for(d=-1; d<=1; d+=2){
						actualPos = basePos+new Vector3(a*100+25*c, 0, b*100+25*d);
						instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
						instastance.transform.parent = wPParent.transform;
						instastance.name = "Cave WP_["+(a+room.originX)+","+(b+room.originY)+"]-subCoords:["+c+","+d+"]";
						// Example: cell (3,2) with c=1 and d=-1 sits at X 325, Z 175 from basePos
						// and is stored at [7,4].
						wPGrid[(int)(a*2+Mathf.Clamp01(1+c)), (int)(b*2+Mathf.Clamp01(1+d))] = instastance.GetComponent<WaypointNode>();
						tempComp = wPGrid[(int)(a*2+Mathf.Clamp01(1+c)), (int)(b*2+Mathf.Clamp01(1+d))];
						((WaypointNode)tempComp).position = actualPos;
						// [a*2-1, ...] is the east column of the west cell, with the row chosen by
						// d.
						if(c<0 && a>0 && !room.miniMaze[a-1,b]){
							wPGrid[a*2-1, (int)(b*2+Mathf.Clamp01(1+d))].SendMessage("AddNeighbor", tempComp);
							tempComp.SendMessage("AddNeighbor", wPGrid[a*2-1, (int)(b*2+Mathf.Clamp01(1+d))]);
						}
						if(d<0 && b>0 && !room.miniMaze[a,b-1]){
							wPGrid[(int)(a*2+Mathf.Clamp01(1+c)),b*2-1].SendMessage("AddNeighbor", tempComp);
							tempComp.SendMessage("AddNeighbor", wPGrid[(int)(a*2+Mathf.Clamp01(1+c)), b*2-1]);
						}
					}	
				}
				// Each call adds only one direction, but every ordered pair is visited, so the
				// cross links end up mutual.
				for(c=0; c<=1; c++){
					for(d=0; d<=1; d++){
						tempComp = wPGrid[a*2+c, b*2+d];
						for(e=0; e<=1; e++){ // connect in the crosspattern (of this tile not crossing).. to better smooth the path..
							for(f=0; f<=1; f++){ // connect in the crosspattern (of this tile not crossing).. to better smooth the path..
								if(e!=c || f!=d){
									tempComp.SendMessage("AddNeighbor", wPGrid[a*2+e,b*2+f]);
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the object-grid value at a floor-grid cell, which MakeWaypoints compares with 2 to
	/// find doors. A room without combo partners reads its own objectGrid at local coordinates. A
	/// combo room reads only connector cells (floor grid 3), taking the value from the room that
	/// indexGrid names there when the cell lies inside that room's bounds. Every other case returns
	/// 0.
	/// </summary>
	public virtual int GetCorrectObjectGridHere(int gridX, int gridY, Floor floor, Room room){
		if(room.comboPartners.length == 0){
			return room.objectGrid[gridX-room.originX, gridY-room.originY];
		}else if(floor.grid[gridX, gridY] == 3){ //connectors
			Room otherRoom = floor.rooms[floor.indexGrid[gridX, gridY]];
			if(gridX < otherRoom.originX || gridY < otherRoom.originY || gridX > otherRoom.originX+otherRoom.sizeX-1 || gridY > otherRoom.originY+otherRoom.sizeY-1){
				return 0;
			}else{
				return otherRoom.objectGrid[gridX-otherRoom.originX, gridY-otherRoom.originY];
			}
		}else{
			return 0;
		}
	}
	
	/// <summary>
	/// Builds the main graph for a room, or for its whole combo group from superMasterGrid when
	/// that is set. A normal tile gets four nodes 25 units from its center in a 2x2 block: [2i,2j]
	/// SW, [2i+1,2j] SE, [2i,2j+1] NW, [2i+1,2j+1] NE, raised by grid height times 50. Bridge tiles
	/// get one node, and round stairs get four nodes in a second pass. Nodes link to the west and
	/// south tiles as they are made, and then inside the tile according to the stairs value.
	/// </summary>
	public virtual void MakeWaypoints(Floor floor, Room room, Transform dungeonOrigin){
		// The flag is set for this room and its partners before building, so later calls for any
		// of them return here.
		if(madeWPsForCombo[room.arrayIndex]){
			return;
		}else{
			madeWPsForCombo[room.arrayIndex] = true;
		}
		int roomIndex;
		for(roomIndex=0; roomIndex<room.comboPartners.length; roomIndex++){
			madeWPsForCombo[(int)room.comboPartners[roomIndex]] = true;
		}
		
		int[,] useThisGrid = room.masterGrid;
		int[,] useThisStairsGrid = room.masterStairsGrid;
		int useThisOriginX = room.originX;
		int useThisOriginY = room.originY;
		// The super grid spans the whole combo system, so the origin and the grid sizes switch to
		// it together.
		if(room.superMasterGrid != null){
			useThisGrid = room.superMasterGrid;
			useThisStairsGrid = room.superMasterStairsGrid;
			useThisOriginX = room.comboSystemOriginX;
			useThisOriginY = room.comboSystemOriginY;
		}
		Component[,] wPGrid = new Component[useThisGrid.GetLength(0)*2,useThisGrid.GetLength(1)*2];
		GameObject instastance = null;
		
		Vector3 basePos = dungeonOrigin.position + new Vector3(useThisOriginX*100, addYForNMEToGround, useThisOriginY*100);
		Vector3 actualPos = new Vector3();
		Component tempComp = null;
		
		int i;
		int j;
		int k;
		int a;
		float yShifter = 0;
		int b;
		int c;
		Vector2 sc1;
		Vector2 sc2;
		Vector2 sc3;
		
		for(i=0; i < useThisGrid.GetLength(0); i++){
			for(j=0; j < useThisGrid.GetLength(1); j++){
				// Door cells (object value 2) get no nodes, except in Chasms and BubbleRoom rooms.
				if(room.detailType.architectureType != ArchitectureType.Chasms && room.detailType.architectureType != ArchitectureType.BubbleRoom && GetCorrectObjectGridHere(useThisOriginX+i, useThisOriginY+j, floor, room) == 2){ //doors == 2
					continue;
				}
				if(useThisStairsGrid[i,j] >= 15 && useThisStairsGrid[i,j] <= 18){ //round stairs
					continue;
				}else if(useThisStairsGrid[i,j] == 5){ // GIANT STAIRCASE?!
					continue; //no low wp behind those stairs...
				}
				// A negative height with a negative stairs value is a bridge with a single node. A
				// negative height with a non-negative stairs value gets no node at all.
				if(useThisGrid[i,j] < 0){ //bridges
					if(useThisStairsGrid[i,j] < 0){ // bridge
						// Example: stairs -23 gives |s|/10 = 2 by integer division, so Y is 200
						// above basePos, and |s|%10 = 3 picks bridgePosDisp[2], which is +25 on X.
						// The height comes from the stairs value, not from the grid.
						actualPos = basePos+new Vector3(i*100, Mathf.FloorToInt(Mathf.Abs(useThisStairsGrid[i,j])/10)*100, j*100)+bridgePosDisp[Mathf.Abs(useThisStairsGrid[i,j])%10-1];
						instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
						instastance.transform.parent = wPParent.transform;
						instastance.name = "WP_["+(i+useThisOriginX)+","+(j+useThisOriginY)+"]-BridgeType:"+useThisStairsGrid[i,j];
						wPGrid[i*2, j*2] = instastance.GetComponent<WaypointNode>();
						tempComp = wPGrid[i*2, j*2];
						((WaypointNode)tempComp).position = actualPos;
						// An even last digit (2 or 4) links to the west tile's slot from
						// bridgeConnectSubCoords, and an odd digit links to the south tile's slot.
						// For -23 that is [2i+1, 2(j-1)+1], the NE node of the south tile.
						if(Mathf.Abs(useThisStairsGrid[i,j])%10%2==0){ //bridges in east-west direction
							sc1 = bridgeConnectSubCoords[Mathf.Abs(useThisStairsGrid[i,j])%10-1];
							if(wPGrid[(int)((i-1)*2+sc1.x), (int)(j*2+sc1.y)]){
								wPGrid[(int)((i-1)*2+sc1.x), (int)(j*2+sc1.y)].SendMessage("AddNeighbor", tempComp);
								tempComp.SendMessage("AddNeighbor", wPGrid[(int)((i-1)*2+sc1.x), (int)(j*2+sc1.y)]);
							}else{
								// With no node there, this only prints diagnostics, and the bridge
								// gets no link from this side.
								MonoBehaviour.print("CONNECTING BRIDGE WEST FAILED"+(Mathf.Abs(useThisStairsGrid[i,j])%10-1)+" grid["+(i+useThisOriginX)+","+(j+useThisOriginY)+"]"+" ::: roomgrid["+i+","+j+"]");
								MonoBehaviour.print("stairs grid to the west: "+useThisStairsGrid[i-1,j]);
								MonoBehaviour.print("OBJECT GRID to the west: "+this.GetCorrectObjectGridHere(useThisOriginX+i-1, useThisOriginY+j, floor, room));
							}
						}else{
							sc1 = bridgeConnectSubCoords[Mathf.Abs(useThisStairsGrid[i,j])%10-1];
							if(wPGrid[(int)(i*2+sc1.x), (int)((j-1)*2+sc1.y)]){
								wPGrid[(int)(i*2+sc1.x), (int)((j-1)*2+sc1.y)].SendMessage("AddNeighbor", tempComp);
								tempComp.SendMessage("AddNeighbor", wPGrid[(int)(i*2+sc1.x), (int)((j-1)*2+sc1.y)]);
							}else{
								MonoBehaviour.print("CONNECTING BRIDGE SOUTH FAILED "+(Mathf.Abs(useThisStairsGrid[i,j])%10-1));
							}
						}
					}
				}else{
					for(k=-1; k<=1; k+=2){
						for(a=-1; a<=1; a+=2){
							// These values leave out one or two corner nodes: 19 the NE, 20 the
							// SE, 21 the SW, 22 the NW, 40 both south, 41 both east, 42 both north
							// and 43 both west. The skipped slots stay null.
							if(useThisStairsGrid[i,j] > 18){ //stairs that may only be entered from chosen directions
								if(useThisStairsGrid[i,j] == 19 && k==1 && a==1){
									continue;
								}else if(useThisStairsGrid[i,j] == 20 && k==1 && a==-1){
									continue;
								}else if(useThisStairsGrid[i,j] == 21 && k==-1 && a==-1){
									continue;
								}else if(useThisStairsGrid[i,j] == 22 && k==-1 && a==1){
									continue;
								}else if(useThisStairsGrid[i,j] == 40 && a==-1){
									continue;
								}else if(useThisStairsGrid[i,j] == 41 && k==1){
									continue;
								}else if(useThisStairsGrid[i,j] == 42 && a==1){
									continue;
								}else if(useThisStairsGrid[i,j] == 43 && k==-1){
									continue;
								}
							}
							yShifter = 0;
							// Example: value 2 has stairsSubCoords (1,1), so only the node with
							// k=1 and a=1 (NE) gets +35.
							if(useThisStairsGrid[i,j] > 0 && useThisStairsGrid[i,j] < 5 && stairsSubCoords[useThisStairsGrid[i,j]-1].x == Mathf.Clamp01(1+k) && stairsSubCoords[useThisStairsGrid[i,j]-1].y == Mathf.Clamp01(1+a)){
								yShifter = 35;
							}
							// For k=1 and a=-1 on tile (3,2) at height 1, the node sits at (325,
							// 50, 175) from basePos plus any yShifter, and goes to wPGrid[7,4].
							actualPos = basePos+new Vector3(i*100+25*k, useThisGrid[i,j]*50+yShifter, j*100+25*a);
							instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
							instastance.transform.parent = wPParent.transform;
							instastance.name = "WP_["+(i+useThisOriginX)+","+(j+useThisOriginY)+"]-subCoords:["+k+","+a+"]";
							wPGrid[(int)(i*2+Mathf.Clamp01(1+k)), (int)(j*2+Mathf.Clamp01(1+a))] = instastance.GetComponent<WaypointNode>();
							tempComp = wPGrid[(int)(i*2+Mathf.Clamp01(1+k)), (int)(j*2+Mathf.Clamp01(1+a))];
							((WaypointNode)tempComp).position = actualPos;
							// Only the two western nodes look west, to the east column [2i-1] of
							// the west tile. That tile must not be a door (outside Chasms and
							// BubbleRoom), a bridge, a giant staircase or round stairs.
							if(k<0 && i>0){
								if((this.GetCorrectObjectGridHere(useThisOriginX+i-1, useThisOriginY+j, floor, room) != 2 || room.detailType.architectureType == ArchitectureType.Chasms || room.detailType.architectureType == ArchitectureType.BubbleRoom) && useThisStairsGrid[i-1,j] >= 0 && useThisStairsGrid[i-1,j] != 5 && !(useThisStairsGrid[i-1,j] >= 15 && useThisStairsGrid[i-1,j] <= 18)){ //z-level counts
									// A link is allowed in three cases: the west tile is stairs 2
									// and this is the north node; the heights match, except for a
									// west stairs 1 with the north node; or this tile is stairs 4
									// and this is the south node.
									if((useThisStairsGrid[i-1,j] == 2 && a > 0) || (useThisGrid[i-1,j] == useThisGrid[i,j] && (useThisStairsGrid[i-1,j] != 1 || a <= 0)) || (useThisStairsGrid[i,j] == 4 && a < 0)){
										// On stairs 3 at equal height the south-west node takes no
										// west link, and the north-west node below gets an extra
										// diagonal link to the west tile's SE node.
										if(!(useThisStairsGrid[i,j] == 3 && useThisGrid[i-1,j] == useThisGrid[i,j] && a<0)){ // stairchasm must not connect!
											if(wPGrid[i*2-1, (int)(j*2+Mathf.Clamp01(1+a))]){
												wPGrid[i*2-1, (int)(j*2+Mathf.Clamp01(1+a))].SendMessage("AddNeighbor", tempComp);
												tempComp.SendMessage("AddNeighbor", wPGrid[i*2-1, (int)(j*2+Mathf.Clamp01(1+a))]);
											}
											if(useThisStairsGrid[i,j] == 3 && useThisGrid[i-1,j] == useThisGrid[i,j] && wPGrid[i*2-1, j*2]){
												wPGrid[i*2-1, j*2].SendMessage("AddNeighbor", tempComp);
												tempComp.SendMessage("AddNeighbor", wPGrid[i*2-1, j*2]);
											}
										}
									}else if(useThisGrid[i-1,j] == useThisGrid[i,j] && useThisStairsGrid[i-1,j] == 1 && a > 0){//stairs west
										if(wPGrid[i*2-1, j*2]){
											wPGrid[i*2-1, j*2].SendMessage("AddNeighbor", tempComp);
											tempComp.SendMessage("AddNeighbor", wPGrid[i*2-1, j*2]);
										}
									}
								}
							}
							// South links mirror the west ones with the roles of stairs 1/2 and
							// 3/4 swapped, and reach the north row [2j-1] of the south tile.
							if(a<0 && j>0){
								if((this.GetCorrectObjectGridHere(useThisOriginX+i, useThisOriginY+j-1, floor, room) != 2 || room.detailType.architectureType == ArchitectureType.Chasms || room.detailType.architectureType == ArchitectureType.BubbleRoom) && useThisStairsGrid[i,j-1] >= 0 && useThisStairsGrid[i,j-1] != 5 && !(useThisStairsGrid[i,j-1] >= 15 && useThisStairsGrid[i,j-1] <= 18)){ // z-level counts
									// A link is allowed in three cases: the south tile is stairs 1
									// and this is an east node; the heights match, except for a
									// south stairs 2 with an east node; or this tile is stairs 3
									// and this is a west node.
									if((useThisStairsGrid[i,j-1] == 1 && k > 0) || (useThisGrid[i,j-1] == useThisGrid[i,j] && (useThisStairsGrid[i,j-1] != 2 || k <= 0)) || (useThisStairsGrid[i,j] == 3 && k < 0)){
										// On stairs 4 the south-west node takes no south link,
										// whatever the heights.
										if(!(useThisStairsGrid[i,j] == 4 && k < 0)){ // stairchasm must not connect!
											if(wPGrid[(int)(i*2+Mathf.Clamp01(1+k)), j*2-1]){
												wPGrid[(int)(i*2+Mathf.Clamp01(1+k)), j*2-1].SendMessage("AddNeighbor", tempComp);
												tempComp.SendMessage("AddNeighbor", wPGrid[(int)(i*2+Mathf.Clamp01(1+k)), j*2-1]);
											}
										}
									}else if(useThisGrid[i,j-1] == useThisGrid[i,j] && useThisStairsGrid[i,j-1] == 2 && k > 0){ //stairs south
										if(wPGrid[i*2, j*2-1]){
											wPGrid[i*2, j*2-1].SendMessage("AddNeighbor", tempComp);
											tempComp.SendMessage("AddNeighbor", wPGrid[i*2, j*2-1]);
										}
									}
								}
							}
						}
					}
					// Links back to a west bridge with an even digit. Its single node sits at
					// [2(i-1), 2j], and the slot on this tile comes from connectBridgeWSubCoords.
					if(i>0 && useThisStairsGrid[i-1,j]<0 && Mathf.Abs(useThisStairsGrid[i-1,j])%10%2==0){ //east-west bridge direction 
						sc3 = connectBridgeWSubCoords[Mathf.Abs(useThisStairsGrid[i-1,j])%10-1];
						tempComp = wPGrid[(int)(i*2+sc3.x), (int)(j*2+sc3.y)];
						wPGrid[(i-1)*2, j*2].SendMessage("AddNeighbor", tempComp);
						tempComp.SendMessage("AddNeighbor", wPGrid[(i-1)*2, j*2]);
					}
					// The same for a south bridge with an odd digit, using
					// connectBridgeSSubCoords.
					if(j>0 && useThisStairsGrid[i,j-1]<0 && Mathf.Abs(useThisStairsGrid[i,j-1])%10%2==1){ //north-south bridge direction
						sc2 = connectBridgeSSubCoords[Mathf.Abs(useThisStairsGrid[i,j-1])%10-1];
						tempComp = wPGrid[(int)(i*2+sc2.x), (int)(j*2+sc2.y)];
						wPGrid[i*2, (j-1)*2].SendMessage("AddNeighbor", tempComp);
						tempComp.SendMessage("AddNeighbor", wPGrid[i*2, (j-1)*2]);
					}
					// Flat tiles and values 31 and 32 join all four nodes to each other.
					if(useThisStairsGrid[i,j]==0 || useThisStairsGrid[i,j]==31 || useThisStairsGrid[i,j]==32){ // surface or short stairs, all the same
						for(k=0; k<=1; k++){
							for(a=0; a<=1; a++){
								tempComp = wPGrid[i*2+k, j*2+a];
								for(b=0; b<=1; b++){ // connect in the crosspattern (of this tile crossing).. to better smooth the path..
									for(c=0; c<=1; c++){ // connect in the crosspattern (of this tile crossing).. to better smooth the path..
										if(b!=k || c!=a){
											tempComp.SendMessage("AddNeighbor", wPGrid[i*2+b, j*2+c]);
										}
									}
								}
							}
						}
					}else{
						// The continue here only ends this tile early, since nothing else follows
						// in the loop body.
						if(useThisStairsGrid[i,j] < 0){ // negative stairs are either bridges or they are just useless (next tile is empty)
							continue;
						}else if(useThisStairsGrid[i,j] < 3){
							wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
							wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
							wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
							wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
							if(useThisStairsGrid[i,j]==1){ //connect far tile away from stairs to stairs descend
								wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
								wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
							}else{ // connect far tile away from stairs to stairs decend
								wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
								wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
							}
						}else if(useThisStairsGrid[i,j] < 5){
							wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
							wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
							wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
							wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]); 
							if(useThisStairsGrid[i,j]==3){ //connect far tile away from stairs to stairs descend
								wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
								wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
							}else{ // connect far tile away from stairs to stairs decend
								wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
								wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
							}
						}else{ // STAIRS ARE DANGEROUS BUT ACCESSIBLE
							// Values 6 to 9 each get three links forming a chain. Values 19 to 22
							// and 40 to 43 link only the nodes that were not skipped above. Any
							// other value reaching here gets no links inside the tile.
							switch(useThisStairsGrid[i,j]){
								case 6: // SOUTH (SE-corner is lowered to this height)
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
								break;
								case 7: // NORMAL SMALL STAIRS but like horisontally
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
								break;
								case 8: //EAST (SE-corner is raised to this height)
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
								break;
								case 9: //NORTH (SE-corner is equal in height)
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
								break;
								case 19: //NORTH East SE-corner edited
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
								break;
								case 20: //NORTH West SW-corner edited
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
								break;
								case 21: //SOUTH West NW-corner edited
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
								break;
								case 22: //SOUTH East NE-corner edited
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
								break;
									
								case 42: //SFALL SMALL NORTH ST-edited 
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
								break;
								case 43: //SFALL SMALL SOUTH ST-edited 
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
									wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
								break;
								case 40: //SFALL SMALL EAST ST-edited 
									wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
								break;
								case 41: //SFALL SMALL WEST ST-edited 
									wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
									wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
								break;
							}
						}
					}
				}
			}
		}
		
		// Second pass for round stairs (15 to 18), run after every ordinary tile exists so that
		// the end links can find their targets.
		Vector3[] posis1 = null;
		for(i=0; i < useThisGrid.GetLength(0); i++){
			for(j=0; j < useThisGrid.GetLength(1); j++){
				if(useThisStairsGrid[i,j]<15 || useThisStairsGrid[i,j]>18){ // check it's not one of round stairs
					continue;
				}
				switch(useThisStairsGrid[i,j]){
					case 15:
						posis1 = roundStairsRelativeWPPosisNE;
					break;
					case 16:
						posis1 = roundStairsRelativeWPPosisSE;
					break;
					case 17:
						posis1 = roundStairsRelativeWPPosisSW;
					break;
					case 18:
						posis1 = roundStairsRelativeWPPosisNW;
					break;
				}
				// Example for value 15: the bottom (SW) node links to tile (i-1, j+1) slot (1,0),
				// which is wPGrid[2i-1, 2j+2]. The top (NE) node links to tile (i+1, j) slot
				// (0,0), which is wPGrid[2i+2, 2j].
				Vector4 roundStairsConnectionRelationToOtherTile = connectRoundStairsToTile[useThisStairsGrid[i,j]-15];
				Vector4 roundStairsConnectionSubCoord = connectRoundStairsSubCoords[useThisStairsGrid[i,j]-15];
				for(a=0;a<4;a++){
					// Y comes straight from the offset table plus basePos, not from the tile's
					// grid height.
					actualPos = basePos+new Vector3(i*100+posis1[a].x, posis1[a].y, j*100+posis1[a].z);
					instastance = (GameObject)GameObject.Instantiate(waypointNodePrefab, actualPos, Quaternion.identity);
					instastance.transform.parent = wPParent.transform;
					instastance.name = "WP_(roundStairs)_["+(i+useThisOriginX)+","+(j+useThisOriginY)+"]-subCoords:["+int.Parse(sc[a].x.ToString())+","+int.Parse(sc[a].y.ToString())+"]";
					wPGrid[i*2+(int)sc[a].x, j*2+(int)sc[a].y] = instastance.GetComponent<WaypointNode>();
					tempComp = wPGrid[i*2+(int)sc[a].x, j*2+(int)sc[a].y];
					((WaypointNode)tempComp).position = actualPos;
				}
				sc1 = new Vector2((i+roundStairsConnectionRelationToOtherTile.x)*2+roundStairsConnectionSubCoord.x, (j+roundStairsConnectionRelationToOtherTile.y)*2+roundStairsConnectionSubCoord.y);
				if(wPGrid[(int)sc1.x, (int)sc1.y]){
					wPGrid[(int)sc1.x, (int)sc1.y].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
					wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[(int)sc1.x, (int)sc1.y]);
				}else{
					MonoBehaviour.print("ROUND STAIRS NO WP CONNECTION BOTTOM");
				}
				// Inside the stairs the nodes form one chain, SW-SE-NW-NE, running from the bottom
				// link to the top link.
				wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2]);
				wPGrid[i*2, j*2].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
				wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2]);
				wPGrid[i*2+1, j*2].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
				wPGrid[i*2, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
				wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[i*2, j*2+1]);
				sc1 = new Vector2((i+roundStairsConnectionRelationToOtherTile.z)*2+roundStairsConnectionSubCoord.z, (j+roundStairsConnectionRelationToOtherTile.w)*2+roundStairsConnectionSubCoord.w);
				if(wPGrid[(int)sc1.x, (int)sc1.y]){
					wPGrid[(int)sc1.x, (int)sc1.y].SendMessage("AddNeighbor", wPGrid[i*2+1, j*2+1]);
					wPGrid[i*2+1, j*2+1].SendMessage("AddNeighbor", wPGrid[(int)sc1.x, (int)sc1.y]);
				}else{
					MonoBehaviour.print("ROUND STAIRS NO WP CONNECTION TOP");
				}
			}
		}
	}
	
	/// <summary>
	/// Spawns one WaypointArea box for a room, centered on the room's middle tile and parented to
	/// room.baseGO. An onlyThisLevel of 0 or more makes a box 50 units tall at Y 100*level with a
	/// roomIndex of id+1000+level. A value of -1 spans the room's full height with the plain id.
	/// Example: level 1 with id 5 gives roomIndex 1006.
	/// </summary>
	public virtual void MakeWaypointArea(Floor floor, Room room, Transform dungeonOrigin, int onlyThisLevel){
		Vector3 actualPos = new Vector3();
		if(onlyThisLevel >= 0){
			// The center tile is origin + size/2 with integer division; for example, originX 4 and
			// sizeX 3 give tile 5, so X is 500.
			actualPos = new Vector3(100*(room.originX+Mathf.FloorToInt(room.sizeX/2)), 100*onlyThisLevel, 100*(room.originY+Mathf.FloorToInt(room.sizeY/2)));
		}else{
			actualPos = new Vector3(100*(room.originX+Mathf.FloorToInt(room.sizeX/2)), 100*Mathf.FloorToInt(room.height/2), 100*(room.originY+Mathf.FloorToInt(room.sizeY/2)));
		}
		// Unlike node positions, the area position gets no addYForNMEToGround offset.
		actualPos = actualPos + dungeonOrigin.position;
		GameObject instastance = (GameObject)GameObject.Instantiate(waypointAreaPrefab, actualPos, Quaternion.identity);
		instastance.name = "Waypoint Area - "+room.detailType.architectureType;
		instastance.transform.parent = room.baseGO.transform;
		int tempID = room.arrayIndex;
		// Combo rooms share the lowest arrayIndex among the room and its partners; room 4 with
		// partners 7 and 2 becomes 2. A Library partner resets the id to the room's own index and
		// stops the scan, and a Library's level-0 area always keeps its own index.
		if(room.detailType.architectureType != ArchitectureType.Library || onlyThisLevel != 0){ //library is different.. due to auto connect workbench etc
			for(int rm=0; rm<room.comboPartners.length; rm++){
				if(floor.rooms[(int)room.comboPartners[rm]].detailType.architectureType == ArchitectureType.Library){
					tempID = room.arrayIndex;
					break;
				}
				tempID = Mathf.Min((int)room.comboPartners[rm], tempID);
			}
		}
		BoxCollider tempCollider = (BoxCollider)instastance.GetComponent(typeof(BoxCollider));
		if(onlyThisLevel >= 0){
			((WaypointArea)instastance.GetComponent(typeof(WaypointArea))).roomIndex = tempID+1000+onlyThisLevel;
			tempCollider.size = new Vector3(room.sizeX*100,50,room.sizeY*100);
		}else{
			((WaypointArea)instastance.GetComponent(typeof(WaypointArea))).roomIndex = tempID;
			tempCollider.size = new Vector3(room.sizeX*100,room.height*100,room.sizeY*100);
		}
	}
	
	/// <summary>
	/// Spawns a WaypointArea over the connector strip between a room and a combo partner. It finds
	/// which side of the room has connector cells (floor grid 3) just outside it, then sizes the
	/// box to the overlap of the two rooms along that side, one tile deep. The id and height rules
	/// follow MakeWaypointArea, without its Library exception.
	/// </summary>
	public virtual void MakeWaypointAreaForConnector(Floor floor, Room room, Room otherRoom, Transform dungeonOrigin, int onlyThisLevel){
		Vector4 connectorGridDef = new Vector4(); //CAUTION: *100!
		int i;
		int j;
		int directionFromRoom = -1;
		// Checks the row just past the room's far Y edge (j = sizeY, direction 0, north) and the
		// row just before it (j = -1, direction 2, south).
		for(i=0; i<room.sizeX; i++){
			j=room.sizeY;
			if(floor.grid[i+room.originX, j+room.originY] == 3){
				directionFromRoom = 0;
				break;
			}
			j=-1;
			if(floor.grid[i+room.originX, j+room.originY] == 3){
				directionFromRoom = 2;
				break;
			}
		}
		// Then checks the columns east (direction 1) and west (direction 3). This loop runs even
		// after a hit above, so a connector found here replaces the earlier direction.
		for(j=0; j<room.sizeY; j++){
			i=room.sizeX;
			if(floor.grid[i+room.originX, j+room.originY] == 3){
				directionFromRoom = 1;
				break;
			}
			i=-1;
			if(floor.grid[i+room.originX, j+room.originY] == 3){
				directionFromRoom = 3;
				break;
			}
		}
		switch(directionFromRoom){
			// With no connector cell next to the room, it prints a message and makes no area.
			case -1:
				MonoBehaviour.print("::::COULD NOT FIND COMBO CONNECTION FOR WAYPOINTAREA");
			return;
			case 0:
				// x is the middle of the two rooms' overlap on X and z is its width. A room on X
				// 2..5 and a partner on 4..8 overlap from 4 to 6, giving width 2 and middle 4 + 1
				// = 5. y is the row just outside the room, and w is one tile.
				connectorGridDef.x = Mathf.FloorToInt((Mathf.Min(room.originX+room.sizeX, otherRoom.originX+otherRoom.sizeX)-Mathf.Max(room.originX, otherRoom.originX))/2)+Mathf.Max(room.originX, otherRoom.originX);
				connectorGridDef.y = room.originY+room.sizeY;
				connectorGridDef.z = Mathf.Min(room.originX+room.sizeX, otherRoom.originX+otherRoom.sizeX)-Mathf.Max(room.originX, otherRoom.originX);
				connectorGridDef.w = 1;
			break;
			case 1:
				// The same on the Y axis for an east connector, with z set to one tile.
				connectorGridDef.y = Mathf.FloorToInt((Mathf.Min(room.originY+room.sizeY, otherRoom.originY+otherRoom.sizeY)-Mathf.Max(room.originY, otherRoom.originY))/2)+Mathf.Max(room.originY, otherRoom.originY);
				connectorGridDef.x = room.originX+room.sizeX;
				connectorGridDef.w = Mathf.Min(room.originY+room.sizeY, otherRoom.originY+otherRoom.sizeY)-Mathf.Max(room.originY, otherRoom.originY);
				connectorGridDef.z = 1;
			break;
			case 2:
				connectorGridDef.x = Mathf.FloorToInt((Mathf.Min(room.originX+room.sizeX, otherRoom.originX+otherRoom.sizeX)-Mathf.Max(room.originX, otherRoom.originX))/2)+Mathf.Max(room.originX, otherRoom.originX);
				connectorGridDef.y = room.originY-1;
				connectorGridDef.z = Mathf.Min(room.originX+room.sizeX, otherRoom.originX+otherRoom.sizeX)-Mathf.Max(room.originX, otherRoom.originX);
				connectorGridDef.w = 1;
			break;
			case 3:
				connectorGridDef.y = Mathf.FloorToInt((Mathf.Min(room.originY+room.sizeY, otherRoom.originY+otherRoom.sizeY)-Mathf.Max(room.originY, otherRoom.originY))/2)+Mathf.Max(room.originY, otherRoom.originY);
				connectorGridDef.x = room.originX-1;
				connectorGridDef.w = Mathf.Min(room.originY+room.sizeY, otherRoom.originY+otherRoom.sizeY)-Mathf.Max(room.originY, otherRoom.originY);
				connectorGridDef.z = 1;
			break;
		}
		// The height comes from room, not from otherRoom.
		Vector3 actualPos = new Vector3();
		if(onlyThisLevel >= 0){
			actualPos = new Vector3(100*connectorGridDef.x, 100*onlyThisLevel, 100*connectorGridDef.y);
		}else{
			actualPos = new Vector3(100*connectorGridDef.x, 100*Mathf.FloorToInt(room.height/2), 100*connectorGridDef.y);
		}
		actualPos = actualPos + dungeonOrigin.position;
		GameObject instastance = (GameObject)GameObject.Instantiate(waypointAreaPrefab, actualPos, Quaternion.identity);
		instastance.name = "Waypoint Area for Connector - "+room.detailType.architectureType;
		instastance.transform.parent = room.baseGO.transform;
		int tempID = room.arrayIndex;
		for(int rm=0; rm<room.comboPartners.length; rm++){
			tempID = Mathf.Min((int)room.comboPartners[rm], tempID);
		}
		// The collider footprint is connectorGridDef z and w in tiles, times 100.
		BoxCollider tempCollider = (BoxCollider)instastance.GetComponent(typeof(BoxCollider));
		if(onlyThisLevel >= 0){
			((WaypointArea)instastance.GetComponent(typeof(WaypointArea))).roomIndex = tempID+1000+onlyThisLevel;
			tempCollider.size = new Vector3(connectorGridDef.z*100,50, connectorGridDef.w*100);
		}else{
			((WaypointArea)instastance.GetComponent(typeof(WaypointArea))).roomIndex = tempID;
			tempCollider.size = new Vector3(connectorGridDef.z*100,room.height*100, connectorGridDef.w*100);
		}
	}
}
