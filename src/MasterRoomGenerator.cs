/*
 * Generates a terraced room layout and builds its geometry. It makes a small grid of integer
 * heights from curve-shaped Perlin noise, may cut pits or a bridged chasm, and adds stairs until
 * every flat region can be reached. Startus does the generation and retries with fresh noise when
 * connection fails. In real mode it stores the result on the Room, and for combined rooms also in
 * the shared superMasterGrid. ConstructMasterRoomStuff or its combo variant later turn those grids
 * into blocks, edges, rails, stairs and bridges through MakeBoxes and MakeStairs. Setting doIt
 * makes the next Update run a 5x5 preview instead.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class MasterRoomGenerator : MonoBehaviour {
	
	/// <summary>
	/// Enables the pit step; when off, no cell is set to -10 by this class.
	/// </summary>
	public bool doPits = false;
	
	/// <summary>
	/// Chance per generation attempt that pits are added when doPits is set, compared against
	/// Random.value.
	/// </summary>
	public float hasPitsRate = 0.3f;
	
	/// <summary>
	/// Once pits are added, chance of one straight bridged chasm instead of corner holes; needs at
	/// least one candidate row or column.
	/// </summary>
	public float hasChasmIfPossibleRate = 0.5f;
	
	/// <summary>
	/// Spawned under each hole cell in preview mode only.
	/// </summary>
	public GameObject testMarkerTilePrefab;
	
	/// <summary>
	/// When set, Startus colours every area with a marker and MakeStairs adds a from/to marker per
	/// stair.
	/// </summary>
	public bool debug;
	
	/// <summary>
	/// Working height map in half-block steps: each unit is 50 world units, two units fill one
	/// 100-unit block. The pit step writes -10, and any negative cell is skipped by noise, area and
	/// stair passes. MakeAccess reads this field, so it only makes sense on the grid Startus last
	/// built.
	/// </summary>
	private int[,] grid;
	/// <summary>
	/// Per-cell stairs codes. 1 to 4 put a stair on the lower cell, climbing toward
	/// directionIncs[code-1]. Negative codes mark a bridge cell in a chasm: the tens digit is its
	/// height in full blocks, and an odd ones digit spans along y, an even one along x.
	/// </summary>
	private int[,] stairsGrid;
	
	/// <summary>
	/// Noise heights are curve value times levels+1, floored, so a curve output below 1 yields at
	/// most levels; e.g. 0.7 * 5 = 3.5 gives 3.
	/// </summary>
	public int levels=4;
	private float scale=1;
	public AnimationCurve curve;
	
	/// <summary>
	/// Startus reads this flag to pick preview mode, so calls on the real path must see it false.
	/// </summary>
	public bool doIt = true;
	
	private bool testMode;
	
	/// <summary>
	/// Direction order used throughout: 0 is +y, 1 is +x, 2 is -y, 3 is -x. Stairs codes, candidate
	/// vectors and oriByDir all index by it.
	/// </summary>
	private Vector2[] directionIncs = {new Vector2(0,1),new Vector2(1,0),new Vector2(0,-1),new Vector2(-1,0)};
	
	/// <summary>
	/// State for AccumulateConnectedAreas; the array must be allocated with one slot per area
	/// before that method runs.
	/// </summary>
	private int amountOfConnectedAreas=0;
	private bool[] connectedTheseAreas;
	
	public GameObject markerPrefab;
	
	/// <summary>
	/// One colour per area label, rebuilt at random on every debug run.
	/// </summary>
	public Color[] markerColors;
	
	public GameObject[] stairsPrefabsByDirection;
	/// <summary>
	/// Indexed by stairs code minus one, matching the stair prefab order.
	/// </summary>
	public GameObject[] stairsMarkerPrefabs;
	
	/// <summary>
	/// Supplies the floor queries: entrance and secret-entrance proximity, no-rail flags and floor
	/// planes.
	/// </summary>
	public WorldFunctions worldFunctions;
	/// <summary>
	/// Parent for all spawned architecture; preview mode clears it before building.
	/// </summary>
	public Transform roomArchitecture;
	
	/// <summary>
	/// Prefab list used by MakeBoxes and MakeStairs in preview mode; real mode indexes the detail
	/// type's list the same way. Layout: 0 full block, 1 full block for level exactly 2, 2 half
	/// block, 3 floor plane, 4 edge, 5-6 even and 7-8 odd fringe corners. 9-10 and 11-14 are
	/// even-level rails and platform rails, 15-16 and 17-20 the odd-level ones, 21-24 stairs by
	/// code and 25 the bridge.
	/// </summary>
	public GameObject[] additionalPrefabs;
	
	public GameObject full;
	public GameObject fullBottom;
	public GameObject half;
	public GameObject floorPlane;
	public GameObject fringe;
	public GameObject fringePost;
	public GameObject fringePostNoPost;
	
	public GameObject platformFringePost;
	public GameObject platformFringePostNoPost;
	
	public GameObject[] rails;
	
	public GameObject[] railsHalfByDir;
	
	public GameObject[] platformRails;
	
	public GameObject[] platformRailsHalfByDir;
	
	/// <summary>
	/// Yaw in degrees per direction index; a bridge picks its entry with the ones digit of its code
	/// minus one.
	/// </summary>
	private int[] oriByDir = {0,90,180,270};
	
		
	
	// Use this for initialization
	public void Start () {
	}
		
	
	// Update is called once per frame
	public void Update () {
		// Runs a single preview; clearing doIt after the call keeps it from repeating every frame.
		if(doIt)
		{
			Startus(null, null);
			doIt = false;
		}
	
	}
	
	/// <summary>
	/// Returns true when the layout is stored or was already computed for a combo. Returns false
	/// when attempts run out, and also after a preview build. Real mode dereferences both floor and
	/// room, so only preview mode tolerates nulls.
	/// </summary>
	public bool Startus(Floor floor, Room room)
	{
		// Update still holds doIt as true while this runs, which is what selects preview mode.
		if(doIt)
			testMode = true;
		else
			testMode = false;
		
		// Removes debug markers from an earlier run; Unity defers Destroy until the end of the
		// frame.
		foreach(Transform t in transform)
		{
			Destroy(t.gameObject);
		}
		
		int gridX=0;
		int gridY=0;
		
		int oX=0;
		int oY=0;
		
		Room otherR = null;
		
		bool specialSituation = false;
		bool stillNeedsToDoSpecialSituation = false;
		
		// Local cells on the room's inner border that face a floor.grid value of 3 just outside.
		// At least one must end up at height connectorArea, or the attempt is retried.
		Array needToHaveConnectorHereHandledEarlier = new Array();
		
		int connectorArea = 0;
		
		// Floor coordinates of grid cell (0,0), used to translate grid cells for entrance checks.
		int comboSysOriginX = testMode ? 0 : room.originX;
		int comboSysOriginY = testMode ? 0 : room.originY;
		
		
		
		if(testMode){
			gridX = 5;
			gridY = 5;
			foreach(Transform t in roomArchitecture)
			{
				Destroy(t.gameObject);
			}
		}
		else if(room.comboPartners.length > 0){
			if(room.masterGrid != null)							//this combo has already been calculated
				return true;
			specialSituation = true;
			// Grows to the far corner of the union of the room and all partners. E.g. a room at x
			// 10 of size 4 with a partner at 14 of size 3 gives oX = max(13, 16) = 16.
			oX = room.originX + room.sizeX - 1;
			oY = room.originY + room.sizeY - 1;
			for(int i = 0; i < room.comboPartners.length; i++)
			{
				if(floor.rooms[(int)(room.comboPartners[i])].detailType.architectureType != ArchitectureType.MasterRoom)
					stillNeedsToDoSpecialSituation = true;
				oX = Mathf.Max(oX, floor.rooms[(int)(room.comboPartners[i])].originX + floor.rooms[(int)(room.comboPartners[i])].sizeX - 1);
				oY = Mathf.Max(oY, floor.rooms[(int)(room.comboPartners[i])].originY + floor.rooms[(int)(room.comboPartners[i])].sizeY - 1);
			}
			
			// With any partner that isn't a MasterRoom, only this room's own rectangle is
			// generated.
			if(stillNeedsToDoSpecialSituation)
			{
				gridX = room.sizeX;
				gridY = room.sizeY;
				
				if(floor.rooms[(int)(room.comboPartners[0])].detailType.architectureType != ArchitectureType.BubbleRoom)
				{
					for (int x = room.originX; x < room.originX + room.sizeX; x++)
					{
						int y = room.originY + room.sizeY;
						// Maps a 3 outside the +y border to the inside cell next to it; origin 10,
						// size 4 checks floor y 14 and records local y 3.
						if(floor.grid[x,y] == 3)
							needToHaveConnectorHereHandledEarlier.Push(new Vector2(x-room.originX,y-1-room.originY));
						y = room.originY - 1;
						if(floor.grid[x,y] == 3)
							needToHaveConnectorHereHandledEarlier.Push(new Vector2(x-room.originX,y+1-room.originY));
						
					}
					for (int y = room.originY; y < room.originY + room.sizeY; y++)
					{
						int x = room.originX + room.sizeX;
						if(floor.grid[x,y] == 3)
							needToHaveConnectorHereHandledEarlier.Push(new Vector2(x-1-room.originX,y-room.originY));
					
						x = room.originX - 1;
						if(floor.grid[x,y] == 3)
							needToHaveConnectorHereHandledEarlier.Push(new Vector2(x+1-room.originX,y-room.originY));
					}
					
					// A Library partner requires the connector cell to sit at height 2 instead of
					// 0.
					if(floor.rooms[(int)(room.comboPartners[0])].detailType.architectureType == ArchitectureType.Library)
						connectorArea = 2;
				}
			}
			else{
				// All partners are MasterRooms, so one grid covers the whole combo. E.g. combo
				// origin 10 and oX 16 gives gridX = 7.
				comboSysOriginX = room.comboSystemOriginX;
				comboSysOriginY = room.comboSystemOriginY;
				gridX = oX - comboSysOriginX + 1;
				gridY = oY - comboSysOriginY + 1;
			}
		}
		else
		{
			gridX = room.sizeX;
			gridY = room.sizeY;
		}
		
		Vector2 perlinNoiseShift = Vector2.zero;
		
		bool debugLock = true;
		int debugCounter = 0;
		// Each pass is one full attempt with fresh noise. A continue or a failed connection phase
		// leaves debugLock true, so the loop tries again; the counter reaching 200 counts as
		// failure.
		for(debugCounter = 0; debugCounter < 200 && debugLock != false; debugCounter++)
		{
		stairsGrid = new int[gridX,gridY];
		grid = new int[gridX,gridY];
		
		// A grid wider than the room is a combined grid. It is seeded from superMasterGrid so
		// negative cells there stay as masks, while other cells are overwritten by the noise
		// below.
		if(!testMode && gridX+gridY > room.sizeX + room.sizeY)
		{
			for (int x = 0; x < gridX; x++)
			{
				for (int y = 0; y < gridY; y++)
					grid[x,y] = room.superMasterGrid[x,y];
			}
		}
		
			
		int summ = 0;
		
		
		// A random offset into the noise field gives each attempt a different terrain.
		perlinNoiseShift = new Vector2(Random.Range(0,99999),Random.Range(0,99999));
		
		
		int amOfP = 0;
		int lowestH = 9999;
		for (int x = 0; x < gridX; x++)
		{
			for (int y = 0; y < gridY; y++)
			{
				if(grid[x,y] < 0)
					continue;
				
				// Dividing by the grid size samples about one noise unit across the grid, so the
				// terrain shape doesn't scale with room size.
				grid[x,y] = Mathf.FloorToInt(curve.Evaluate(Mathf.PerlinNoise((float)(x + perlinNoiseShift.x)/gridX, (float)(y + perlinNoiseShift.y)/gridY)) * scale * (float)(levels+1));
				
				summ += grid[x,y];
				lowestH = Mathf.Min(grid[x,y],lowestH);
				amOfP++;
			}
		}
		// Shifts heights so the lowest floor is 0; e.g. heights 2..4 become 0..2.
		if(lowestH != 0)
		{
			print("lowestHeight for masterRoom is "+lowestH+", reducing overall height");
			summ = 0;
			for (int x = 0; x < gridX; x++)
			{
				for (int y = 0; y < gridY; y++)
				{
					if(grid[x,y] < 0)
						continue;
					grid[x,y] = Mathf.Max(grid[x,y] - lowestH,0);
					summ += grid[x,y];
				}
			}
		}
		
		float avDifficultyHere = (float)summ / (float)amOfP;
		
		// Average height above the threshold lowers every cell by one, above the second by two,
		// floored at 0. E.g. an average of 2.0 drops by 1 and 3.0 by 2.
		float reductionTresh = 1.6f;
		float reductionTresh2 = 2.8f;
		// A combo whose first partner is also a MasterRoom allows a slightly higher average.
		if(!testMode && room.comboPartners.length > 0)
			if(floor.rooms[(int)(room.comboPartners[0])].detailType.architectureType == ArchitectureType.MasterRoom)
			{
				reductionTresh = 1.8f;
				reductionTresh2 = 2.9f;
				print(":::::::::double master room: "+new Vector2(room.originX,room.originY)+" ::: ratio "+avDifficultyHere);
			}
		
		if(avDifficultyHere > reductionTresh)
		{
			int reductionAmount = 1;
			if(avDifficultyHere > reductionTresh2)
				reductionAmount = 2;
			
			for (int x = 0; x < gridX; x++)
			{
				for (int y = 0; y < gridY; y++)
				{
					if(grid[x,y] < 0)
						continue;
					grid[x,y] = Mathf.Max(grid[x,y] - reductionAmount,0);
				}
			}
		}
		
		
		
		if(!testMode)
		{
			
			// Samples every second cell in both axes. Near a door or secret entrance a cell is
			// forced to 0, and MakeAccess lowers a path of cells around it.
			for (int x = 0; x < gridX; x+=2) {
				for (int z = 0; z < gridY; z+=2) {
					
					if(grid[x,z] < 0)
						continue;
					
					if(worldFunctions.EntranceNear(comboSysOriginX+x,comboSysOriginY+z,floor) || worldFunctions.TileIsNearSecretEntrance(floor,comboSysOriginX+x,comboSysOriginY+z))
					if(grid[x,z] != 0)
					{
						grid[x,z] = 0;
						// Called with level 0, so neighbours become a rising 1, 2, 3 chain until
						// one already lies within a step.
						MakeAccess(x,z, grid[x,z]);
					}
				}
			}
		}
		// Either a straight chasm with a bridge or up to two rectangular holes cut in from the
		// corners.
		if(doPits && Random.value < hasPitsRate)
		{
			
			Vector2 moveDir;
			Array possiblePositions = new Array();
			Array possiblePositionDirs = new Array();
			Vector4 tempPosVec4 = new Vector4();
			for(int x = 1; x < gridX-1; x++)
			{
				for(int y = 1; y < gridY-1; y++)
				{
					// Only interior cells at height 0 or 2 can host a bridge, whose code then
					// records height 0 or 1 block.
					if(grid[x,y] == 0 || grid[x,y] == 2)
					{
						// Equal heights above and below mean a chasm along this row can be bridged
						// at (x, y) in the y direction.
						if(grid[x,y+1] == grid[x,y] && grid[x,y-1] == grid[x,y])
						{
							// Integer Random.Range excludes its maximum: the start column is 0 or
							// 1 and the end sizeX-2 or sizeX-1.
							tempPosVec4.x = Random.Range(0,2);
							tempPosVec4.z = Random.Range(room.sizeX-2,(int)room.sizeX);
							if(!testMode){
								// A doorway or connector beside either end of the row pulls that
								// end in by one, so the door keeps floor in front of it.
								if(worldFunctions.EntSecEntOrUpEntHere(comboSysOriginX-1,comboSysOriginY+y,1,floor) || floor.grid[comboSysOriginX-1,comboSysOriginY+y] == 3)
									tempPosVec4.x = 1;
								if(worldFunctions.EntSecEntOrUpEntHere(comboSysOriginX+room.sizeX,comboSysOriginY+y,3,floor) || floor.grid[comboSysOriginX+room.sizeX,comboSysOriginY+y] == 3)
									tempPosVec4.z = room.sizeX-2;
							}
							// Candidate layout is start x, start y, end x, end y; a row has equal
							// y values.
							possiblePositions.Push(new Vector4(tempPosVec4.x,y,tempPosVec4.z,(float)y));
							// Bridge code is the ones digit minus height * 5. A height-0 cell
							// gives -1 or -3; height 2 gives -11 or -13, whose tens digit is one
							// block.
							if(tempPosVec4.x < x)
								possiblePositionDirs.Push(new Vector3((float)x,(float)y,(float)-1-grid[x,y] * 5));
							else
								possiblePositionDirs.Push(new Vector3((float)x,(float)y,(float)-3-grid[x,y] * 5));
						}
						// Equal heights left and right allow a chasm down this column with an
						// even-coded bridge.
						if(grid[x+1,y] == grid[x,y] && grid[x-1,y] == grid[x,y])
						{
							tempPosVec4.y = Random.Range(0,2);
							tempPosVec4.w = Random.Range(room.sizeY-2,(int)room.sizeY);
							if(!testMode){
								if(worldFunctions.EntSecEntOrUpEntHere(comboSysOriginX+x,comboSysOriginY-1,1,floor) || floor.grid[comboSysOriginX+x,comboSysOriginY-1] == 3)
									tempPosVec4.y = 1;
								if(worldFunctions.EntSecEntOrUpEntHere(comboSysOriginX+x,comboSysOriginY+room.sizeY,3,floor) || floor.grid[comboSysOriginX+x,comboSysOriginY+room.sizeY] == 3)
									tempPosVec4.w = room.sizeY-2;
							}
							possiblePositions.Push(new Vector4((float)x,tempPosVec4.y,(float)x,tempPosVec4.w));
							if(tempPosVec4.y > y)
								possiblePositionDirs.Push(new Vector3((float)x,(float)y,(float)-2-grid[x,y] * 5));
							else
								possiblePositionDirs.Push(new Vector3((float)x,(float)y,(float)-4-grid[x,y] * 5));
						}
					}
				}
			}
			
			if(possiblePositions.length > 0 && Random.value < hasChasmIfPossibleRate)
			{
				//decide on possible position
				int randomPosIndex = Random.Range(0,possiblePositions.length);
				tempPosVec4 = (Vector4)possiblePositions[randomPosIndex];
				
				int length = 0;
				// Differing x ends mean a row chasm; otherwise the chasm runs along y.
				if(tempPosVec4.x != tempPosVec4.z)
				{
					moveDir = new Vector2(1,0);
					length = (int)(tempPosVec4.z - tempPosVec4.x + 1);
				}
				else
				{
					moveDir = new Vector2(0,1);
					length = (int)(tempPosVec4.w - tempPosVec4.y + 1);
				}
				
				for(int i = 0; i < length; i++)
					grid[(int)(tempPosVec4.x+moveDir.x*i),(int)(tempPosVec4.y+moveDir.y*i)] = -10;
				
				// Only the chosen bridge cell gets a code, so PaintArea and PaintSystem can hop
				// the chasm there.
				stairsGrid[(int)((Vector3)possiblePositionDirs[randomPosIndex]).x,(int)((Vector3)possiblePositionDirs[randomPosIndex]).y] = (int)((Vector3)possiblePositionDirs[randomPosIndex]).z;
			}
			else
			{
				Array availableCorners = new Array();
				// Corner order matches the inward steps in directions, so index i walks from
				// corner i into the room.
				Vector2[] corners = {new Vector2(0,0),new Vector2(0,gridY-1),new Vector2(gridX-1,gridY-1),new Vector2(gridX-1,0)};
				
				for(int i = 0; i < 4; i++)
				{
					if(!testMode){
						if(grid[(int)corners[i].x,(int)corners[i].y] < 0)			//prevent walls going over stairs
							continue;
						if(worldFunctions.EntranceNear((int)(comboSysOriginX+corners[i].x),(int)(comboSysOriginY+corners[i].y),floor) || worldFunctions.TileIsNearSecretEntrance(floor,(int)(comboSysOriginX+corners[i].x),(int)(comboSysOriginY+corners[i].y)))	//prevent walls going over doors and secret entrances
							continue;
					}
					availableCorners.Push(i);
				}
				
				
				
				// One or two holes; grids with gridX + gridY below 10 get one. A lone hole on a
				// larger grid gets halfUp, allowing one more cell per side.
				int amountOfHoles = Random.Range(1,3);
				int halfUp = 0;
				if(gridX + gridY < 10)
					amountOfHoles = 1;
				else if(amountOfHoles == 1)
					halfUp = 1;
				Vector2[] directions = {new Vector2(1,1),new Vector2(1,-1),new Vector2(-1,-1),new Vector2(-1,1)};
				
				int hLength;
				int wLength;
				int choiceIndex;
				for(int a = 0; a < amountOfHoles && availableCorners.length > 0; a++)
				{
					choiceIndex = Random.Range(0,availableCorners.length);
					
					moveDir = directions[(int)availableCorners[choiceIndex]];
					// Max is exclusive: sizeX 6 gives 1 or 2 cells, or up to 3 with halfUp.
					hLength = Random.Range(1,Mathf.CeilToInt((float)room.sizeX * 0.5f)+halfUp);
					wLength = Random.Range(1,Mathf.CeilToInt((float)room.sizeY * 0.5f)+halfUp);
					
					// Bumps a 1x1 hole to 2x1.
					if(hLength+wLength == 2)
						hLength = 2;
					
					// In combos a hole never spans the whole room width or depth.
					if(specialSituation)
					{
						hLength = Mathf.Min(room.sizeX-1,hLength);
						wLength = Mathf.Min(room.sizeY-1,wLength);
					}
					
					// Each side length is cut at the first edge cell near an entrance. It can drop
					// to 0, in which case no cells are removed.
					if(!testMode){
						int i = 0;
						for(int ii = (int)corners[(int)availableCorners[choiceIndex]].x; i < hLength; i++, ii = (int)(ii+moveDir.x))
						{
							if(worldFunctions.EntranceNear((int)(comboSysOriginX+ii),(int)(comboSysOriginY+corners[(int)availableCorners[choiceIndex]].y),floor) || worldFunctions.TileIsNearSecretEntrance(floor, (int)(comboSysOriginX+ii),(int)(comboSysOriginY+corners[(int)availableCorners[choiceIndex]].y)))
							{
								break;
							}
						}
						hLength = i;
						int j = 0;
						for(int jj = (int)corners[(int)availableCorners[choiceIndex]].y; j < wLength; j++, jj = (int)(jj+moveDir.y))
						{
							if(worldFunctions.EntranceNear((int)(comboSysOriginX+corners[(int)availableCorners[choiceIndex]].x),(int)(comboSysOriginY+jj),floor) || worldFunctions.TileIsNearSecretEntrance(floor, (int)(comboSysOriginX+corners[(int)availableCorners[choiceIndex]].x),(int)(comboSysOriginY+jj)))
							{
								break;
							}
						}
						wLength = j;
					}
					
					
					int iii = (int)corners[(int)availableCorners[choiceIndex]].x;
					for(int i = 0; i < hLength; i++, iii = (int)(iii+moveDir.x))
					{
						int jjj = (int)corners[(int)availableCorners[choiceIndex]].y;
						for(int j = 0; j < wLength; j++, jjj = (int)(jjj+moveDir.y))
						{
							grid[iii,jjj] = -10;
						}
					}
					// Removing the used corner makes a second hole start from another corner.
					availableCorners.RemoveAt(choiceIndex);
				}
			}
	
		}
		
		bool aux;
		
		// When no recorded connector cell has the required height, the outside connector can't be
		// reached and the attempt starts over.
		if(needToHaveConnectorHereHandledEarlier.length > 0)
		{
			aux = true;
			for (int i = 0; i < needToHaveConnectorHereHandledEarlier.length; i++)
			{
				if(grid[(int)((Vector2)needToHaveConnectorHereHandledEarlier[i]).x,(int)((Vector2)needToHaveConnectorHereHandledEarlier[i]).y] == connectorArea)
				{
					aux = false;
					break;
				}
			}
			
			if(aux)
			{
				print(":::::::: CONNECTOR NOT REACHABLE for room with origin "+new Vector2(room.originX,room.originY));
				debugLock = true;
				// The continue still advances debugCounter, so failed connector checks use up
				// attempts.
				continue;
			}
		}
		
		// Labels flat regions of equal height starting at 1, with bridges joining both sides; 0
		// means unvisited. currentArea ends one past the last label.
		int[,] areaGrid = new int[gridX,gridY];
		int currentArea = 1;
		for (int x = 0; x < gridX; x++)
		{
			for (int y = 0; y < gridY; y++)
			{
				if(areaGrid[x,y] == 0 && grid[x,y] >= 0)
				{
					PaintArea(currentArea,grid[x,y],x,y,grid,areaGrid,stairsGrid);
					currentArea++;
				}
			}
		}
		
		
		if(debug)
		{
			markerColors = new Color[currentArea+1];
			for (int i = 0; i < markerColors.Length; i++)
			{
				markerColors[i] = new Color(Random.value,Random.value,Random.value,1);
			}
			for (int x = 0; x < gridX; x++)
			{
				for (int y = 0; y < gridY; y++)
				{
					MakeMarker(x,y,Mathf.Max(grid[x,y],0),areaGrid[x,y]);
				}
			}	
		}
		
		// Adjacency list per area label; index 0 stays empty because labels start at 1.
		Array[] connectedAreasByArea = new Array[currentArea];
		for (int i = 0; i < connectedAreasByArea.Length; i++) {
			connectedAreasByArea[i] = new Array();
		}
		Array possibleDirections = new Array();
		bool canGo = false;
		
		Vector4 chosenDir = new Vector4();
		
		bool validated = false;
		int cycleHelper = 0;
		
		int tempCurAr = 0;
		// System id per cell: cells joined by equal height, stairs or bridges share an id. All
		// cells are 0 on the first pass.
		int[,] tempAreaSyG = new int[grid.GetLength(0),grid.GetLength(1)];
		
		// Pass cycleHelper lets any area with at most cycleHelper links seek another. Passes stop
		// when the whole grid is one system or after twice the array length, e.g. 8 passes for 3
		// areas.
		for(cycleHelper = 0; cycleHelper < connectedAreasByArea.Length*2 && !validated; cycleHelper++)
		{
			
			for (int x = 0; x < gridX; x++)
			{
				for (int y = 0; y < gridY; y++)
				{
					if(grid[x,y] < 0)
						continue;
						
					currentArea = areaGrid[x,y];
					int currentHeight = grid[x,y];
					int currentSystem = tempAreaSyG[x,y];
					
					
					if(connectedAreasByArea[currentArea].length <= cycleHelper)
					{
					possibleDirections.Clear();
					
					//find possible directions
						for (int gridY2 = y+1; gridY2 < areaGrid.GetLength(1); gridY2++)
						{
							if(grid[x,gridY2-1] != currentHeight)
							{
								if(areaGrid[x,gridY2] != currentArea)
									break;
								continue;
							}
							if(areaGrid[x,gridY2] != currentArea && grid[x,gridY2] == currentHeight+1 && stairsGrid[x,gridY2-1] == 0)
							{
								canGo = false;
								
								// After the first pass a link is only useful if it reaches a
								// different system.
								if(cycleHelper == 0 || tempAreaSyG[x,gridY2] != currentSystem)
								{
									canGo = true;
								}
								if(canGo)
								{
									//make sure path isn't already taken
									for (int i = 0; i < connectedAreasByArea[currentArea].length; i++) {
										if((int)connectedAreasByArea[currentArea][i] == areaGrid[x,gridY2])
											canGo = false;
									}
									// Also rejects the spot when the cell beside it holds an
									// x-direction bridge code -2 or -12.
									if(canGo && stairsGrid[x,gridY2-1] == 0 && stairsGrid[Mathf.Clamp(x + 1,0,gridX-1),gridY2-1] != -2 && stairsGrid[Mathf.Clamp(x + 1,0,gridX-1),gridY2-1] != -12)
										possibleDirections.Push(new Vector4(x,gridY2-1,0,(float)areaGrid[x,gridY2]));
								}
							}
						}
						// Same search along +x.
						for (int gridX2 = x+1; gridX2 < areaGrid.GetLength(0); gridX2++)
						{
							if(grid[gridX2-1,y] != currentHeight)
							{
								if(areaGrid[gridX2,y] != currentArea)
									break;
								continue;
							}
							if(areaGrid[gridX2,y] != currentArea && grid[gridX2,y] == currentHeight+1)
							{
								canGo = false;
								if(cycleHelper == 0 || tempAreaSyG[gridX2,y] != currentSystem)
								{
									canGo = true;
								}
								if(canGo)
								{
									//make sure path isn't already taken
									for (int i = 0; i < connectedAreasByArea[currentArea].length; i++) {
										if((int)connectedAreasByArea[currentArea][i] == areaGrid[gridX2,y])
											canGo = false;
									}
									if(canGo && stairsGrid[gridX2-1,y] == 0 && stairsGrid[gridX2-1,Mathf.Clamp(y + 1,0,gridY-1)] != -3 && stairsGrid[gridX2-1,Mathf.Clamp(y + 1,0,gridY-1)] != -13)
										possibleDirections.Push(new Vector4(gridX2-1,y,1,(float)areaGrid[gridX2,y]));
								}
							}
						}
						// Same search along -y.
						for (int gridY2 = y-1; gridY2 >= 0; gridY2--)
						{
							if(grid[x,gridY2+1] != currentHeight)
							{
								if(areaGrid[x,gridY2] != currentArea)
									break;
								continue;
							}
							if(areaGrid[x,gridY2] != currentArea && grid[x,gridY2] == currentHeight+1 && stairsGrid[x,gridY2+1] == 0)
							{
								canGo = false;
								if(cycleHelper == 0 || tempAreaSyG[x,gridY2] != currentSystem)
								{
									canGo = true;
								}
								if(canGo)
								{
									//make sure path isn't already taken
									for (int i = 0; i < connectedAreasByArea[currentArea].length; i++) {
										if((int)connectedAreasByArea[currentArea][i] == areaGrid[x,gridY2])
											canGo = false;
									}
									if(canGo && stairsGrid[x,gridY2+1] == 0 && stairsGrid[Mathf.Clamp(x - 1,0,gridX-1),gridY2+1] != -4 && stairsGrid[Mathf.Clamp(x - 1,0,gridX-1),gridY2+1] != -14)
										possibleDirections.Push(new Vector4(x,gridY2+1,2,(float)areaGrid[x,gridY2]));
								}
							}
						}
						// Same search along -x.
						for (int gridX2 = x-1; gridX2 >= 0; gridX2--)
						{
							if(grid[gridX2+1,y] != currentHeight)
							{
								if(areaGrid[gridX2,y] != currentArea)
									break;
								continue;
							}
							if(areaGrid[gridX2,y] != currentArea && grid[gridX2,y] == currentHeight+1 && stairsGrid[gridX2+1,y] == 0)
							{
								canGo = false;
								if(cycleHelper == 0 || tempAreaSyG[gridX2,y] != currentSystem)
								{
									canGo = true;
								}
								if(canGo)
								{
									//make sure path isn't already taken
									for (int i = 0; i < connectedAreasByArea[currentArea].length; i++) {
										if((int)connectedAreasByArea[currentArea][i] == areaGrid[gridX2,y])
											canGo = false;
									}
									if(canGo && stairsGrid[gridX2+1,y] == 0 && stairsGrid[gridX2+1,Mathf.Clamp(y - 1,0,gridY-1)] != -1 && stairsGrid[gridX2+1,Mathf.Clamp(y - 1,0,gridY-1)] != -11)
										possibleDirections.Push(new Vector4(gridX2+1,y,3,(float)areaGrid[gridX2,y]));
								}
							}
						}
						
						
						
						//if there is anything possible, pick a path and make it so
						if(possibleDirections.length > 0)
						{
							chosenDir = (Vector4)possibleDirections[Random.Range(0,possibleDirections.length)];
							
							// Stores direction plus one, so 0 keeps meaning no stair; e.g. a +x
							// stair is stored as 2.
							stairsGrid[(int)chosenDir.x,(int)chosenDir.y] = (int)(chosenDir.z+1);
							// Recorded on both areas so neither picks the same pair again.
							connectedAreasByArea[currentArea].Push((int)chosenDir.w);
							connectedAreasByArea[(int)chosenDir.w].Push(currentArea);
							// Merges the target's system right away, so later cells in this pass
							// see them as joined and don't add a redundant stair.
							if(tempAreaSyG[(int)(chosenDir.x + directionIncs[(int)chosenDir.z].x),(int)(chosenDir.y + directionIncs[(int)chosenDir.z].y)] != currentSystem)
								PaintSystem(currentSystem,(int)(chosenDir.x + directionIncs[(int)chosenDir.z].x),(int)(chosenDir.y + directionIncs[(int)chosenDir.z].y),grid,stairsGrid,tempAreaSyG);
							
							if(testMode)
								MakeStairs(grid,stairsGrid,(int)chosenDir.x,(int)chosenDir.y,gameObject.transform.position,null,currentArea,(int)chosenDir.w);
						}
					}
				}
			}
			// Recomputes systems from scratch to check whether everything is connected.
			tempAreaSyG = new int[grid.GetLength(0),grid.GetLength(1)];
			tempCurAr = 1;
			for (int x = 0; x < grid.GetLength(0); x++) {
				for (int y = 0; y < grid.GetLength(1); y++) {
					if(grid[x,y] < 0)
						continue;
					if(tempAreaSyG[x,y] == 0)
					{
						PaintSystem(tempCurAr,x,y,grid,stairsGrid,tempAreaSyG);
						tempCurAr++;
					}
				}
			}
			// tempCurAr starts at 1 and increments per system, so 2 means exactly one system.
			if(tempCurAr == 2)
			{
				validated = true;
				break;
			}

		}
		// Hitting the pass limit means the areas stayed split, so the whole attempt is redone.
		if(cycleHelper >= connectedAreasByArea.Length*2)
		{
			print(":::::::: CYCLES "+(cycleHelper-1)+" :::: retrying");
			debugLock = true;
		}
		
		else
			debugLock = false;
		}
		
		if(debugCounter >= 200)
		{
			return false;
		}
		else
		{
			// Preview mode builds geometry directly and then reaches the final return false.
			if(testMode)
				for (int x = 0; x < gridX; x++)
				{
					for (int y = 0; y < gridY; y++)
					{
						MakeBoxes(x,y,grid[x,y],grid,stairsGrid,gameObject.transform.position,null,null,null);
					}
				}
			else
			{
				// Room height is at least 3: each cell needs ceil(h / 2) blocks, frHeight starts
				// at 2 and one is added.
				int frHeight = 2;
				if(gridX+gridY > room.sizeX + room.sizeY)
				{
					room.masterGrid = new int[room.sizeX,room.sizeY];
					room.masterStairsGrid = new int[room.sizeX,room.sizeY];
					int heightT = 0;
					for (int x = 0; x < gridX; x++)
					{
						for (int y = 0; y < gridY; y++)
						{
							// E.g. height 5 needs ceil(2.5) = 3 blocks, giving room height 4.
							heightT = Mathf.Max(Mathf.CeilToInt((float)grid[x,y] / 2f),0);
							if(heightT > frHeight)
								frHeight = heightT;
							room.superMasterGrid[x,y] = grid[x,y];
							room.superMasterStairsGrid[x,y] = stairsGrid[x,y];
						}
					}
					room.height = frHeight + 1;
					if(room.comboPartners.length > 0)
					{
						// All partners share the room height so combined walls line up.
						for(int i2 = 0; i2 < room.comboPartners.length; i2++)
							floor.rooms[(int)(room.comboPartners[i2])].height = room.height;
					}
					for (int x = 0; x < room.sizeX; x++)
					{
						for (int y = 0; y < room.sizeY; y++)
						{
							// Cuts this room's window out of the combo grid by its offset from the
							// combo origin. E.g. origin 12 with combo origin 10 reads columns 2
							// onward.
							room.masterGrid[x,y] = room.superMasterGrid[x + room.originX - room.comboSystemOriginX,y + room.originY - room.comboSystemOriginY];
							room.masterStairsGrid[x,y] = room.superMasterStairsGrid[x + room.originX - room.comboSystemOriginX,y + room.originY - room.comboSystemOriginY];
						}
					}
				}
				else
				{
					room.masterGrid = new int[gridX,gridY];
					room.masterStairsGrid = new int[gridX,gridY];
					int heightT = 0;
					for (int x = 0; x < gridX; x++)
					{
						for (int y = 0; y < gridY; y++)
						{
							heightT = Mathf.Max(Mathf.CeilToInt((float)grid[x,y] / 2f),0);
							if(heightT > frHeight)
								frHeight = heightT;
							room.masterGrid[x,y] = grid[x,y];
							room.masterStairsGrid[x,y] = stairsGrid[x,y];
						}
					}
					room.height = frHeight + 1;
					// Keeps the shared combo grid in step with this room's result.
					if(room.superMasterGrid != null)
					{
						for (int x = 0; x < room.sizeX; x++)
						{
							for (int y = 0; y < room.sizeY; y++)
							{
								room.superMasterGrid[x + room.originX - room.comboSystemOriginX,y + room.originY - room.comboSystemOriginY] = room.masterGrid[x,y];
								room.superMasterStairsGrid[x + room.originX - room.comboSystemOriginX,y + room.originY - room.comboSystemOriginY] = room.masterStairsGrid[x,y];
							}
						}
					}
				}
				if(room.comboPartners.length > 0)
				{
					for(int i2 = 0; i2 < room.comboPartners.length; i2++)
					{
						otherR = floor.rooms[(int)(room.comboPartners[i2])];
						// Raises both rooms to the larger height, so heights only grow.
						room.height = Mathf.Max(room.height,otherR.height);
						otherR.height = room.height;
						if(room.superMasterGrid != null)
						{
							if(otherR.detailType.architectureType == ArchitectureType.MasterRoom)
							{
								
								// Filling a partner MasterRoom's masterGrid here is what makes
								// that partner's own Startus call return early.
								otherR.masterGrid = new int[otherR.sizeX,otherR.sizeY];
								otherR.masterStairsGrid = new int[otherR.sizeX,otherR.sizeY];
								
								for (int x = 0; x < otherR.sizeX; x++)
								{
									for (int y = 0; y < otherR.sizeY; y++)
									{
										// Logs the offset, origins and grid size when the offset
										// falls outside superMasterGrid.
										if(x + otherR.originX - room.comboSystemOriginX < 0 || x + otherR.originX - room.comboSystemOriginX >= room.superMasterGrid.GetLength(0) || y + otherR.originY - room.comboSystemOriginY < 0 || y + otherR.originY - room.comboSystemOriginY >= room.superMasterGrid.GetLength(1))
											print(" :::::::::::::::  SATAN "+new Vector2(x + otherR.originX - room.comboSystemOriginX,y + otherR.originY - room.comboSystemOriginY)+" :::::: otherR.origin "+new Vector2(otherR.originX,otherR.originY)+" :: comboSysOr "+new Vector2(room.comboSystemOriginX,room.comboSystemOriginY)+" :: sMG size "+new Vector2(room.superMasterGrid.GetLength(0),room.superMasterGrid.GetLength(1))+" :: x,y "+new Vector2(x,y));
										otherR.masterGrid[x,y] = room.superMasterGrid[x + otherR.originX - room.comboSystemOriginX,y + otherR.originY - room.comboSystemOriginY];
										otherR.masterStairsGrid[x,y] = room.superMasterStairsGrid[x + otherR.originX - room.comboSystemOriginX,y + otherR.originY - room.comboSystemOriginY];
									}
								}
							}
						}
					}
				}
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Recursively lowers neighbours into a stair chain from level cL. Returns true once any
	/// neighbour is at cL or cL+1, stopping at the first success. Lower or negative neighbours are
	/// skipped, and higher ones are set to cL+1 and recursed from. It works on the grid field.
	/// </summary>
	public bool MakeAccess(int x, int y, int cL)
	{
		int csx = 0;
		int csy = 0;
		for (int dir = 0; dir < 4; dir++) {
			csx = (int)(x + directionIncs[dir].x);
			csy = (int)(y + directionIncs[dir].y);
			
			if(csx < 0 || csy < 0 || csx >= grid.GetLength (0) || csy >= grid.GetLength(1))
			{
				continue;
			}
			
			
			if(grid[csx,csy] == cL+1 || grid[csx,csy] == cL)
				return true;
			
			if(grid[csx,csy] < cL)
				continue;
			
			
			grid[csx,csy] = cL+1;
			
			if(MakeAccess(csx,csy,cL+1))
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Flood fill giving every cell of equal height reachable from (x, y) the label currentArea. A
	/// neighbour of another height is entered only when it is a bridge spanning that direction: the
	/// bridge cell is labelled and the fill resumes on its far side.
	/// </summary>
	public void PaintArea(int currentArea, int areaHeight, int x, int y, int[,] grid, int[,] areaGrid, int[,] stairsGridAct)
	{
		areaGrid[x,y] = currentArea;

		// Clamp maps an off-grid neighbour to the cell itself, which is already labelled, so edges
		// stop the fill.
		if(areaGrid[x,Mathf.Clamp(y+1,0,areaGrid.GetLength(1)-1)] == 0)
		if(grid[x,Mathf.Clamp(y+1,0,areaGrid.GetLength(1)-1)] == areaHeight)	//up to me?
			PaintArea(currentArea,areaHeight,x,Mathf.Clamp(y+1,0,areaGrid.GetLength(1)-1),grid,areaGrid,stairsGridAct);
		else
		if(stairsGridAct[x,Mathf.Clamp(y+1,0,areaGrid.GetLength(1)-1)] < 0)
		{
			int valueN = stairsGridAct[x,Mathf.Clamp(y+1,0,areaGrid.GetLength(1)-1)];
			// Odd bridge codes span along y, so only they are crossed vertically.
			if(valueN == -1 || valueN == -11 || valueN == -3 || valueN == -13)
			{
				areaGrid[x,Mathf.Clamp(y+1,0,areaGrid.GetLength(1)-1)] = currentArea;
				PaintArea(currentArea,areaHeight,x,Mathf.Clamp(y+2,0,areaGrid.GetLength(1)-1),grid,areaGrid,stairsGridAct);
			}
		}
		
		if(areaGrid[Mathf.Clamp(x+1,0,areaGrid.GetLength(0)-1),y] == 0)
		if(grid[Mathf.Clamp(x+1,0,areaGrid.GetLength(0)-1),y] == areaHeight)	//right to me?
			PaintArea(currentArea,areaHeight,Mathf.Clamp(x+1,0,areaGrid.GetLength(0)-1),y,grid,areaGrid,stairsGridAct);
		else
		if(stairsGridAct[Mathf.Clamp(x+1,0,areaGrid.GetLength(0)-1),y] < 0)
		{
			int valueN = stairsGridAct[Mathf.Clamp(x+1,0,areaGrid.GetLength(0)-1),y];
			// Even bridge codes span along x.
			if(valueN == -2 || valueN == -12 || valueN == -4 || valueN == -14)
			{
				areaGrid[Mathf.Clamp(x+1,0,areaGrid.GetLength(0)-1),y] = currentArea;
				PaintArea(currentArea,areaHeight,Mathf.Clamp(x+2,0,areaGrid.GetLength(0)-1),y,grid,areaGrid,stairsGridAct);
			}
		}
			
		if(areaGrid[x,Mathf.Clamp(y-1,0,areaGrid.GetLength(1)-1)] == 0)
		if(grid[x,Mathf.Clamp(y-1,0,areaGrid.GetLength(1)-1)] == areaHeight)	//down to me?
			PaintArea(currentArea,areaHeight,x,Mathf.Clamp(y-1,0,areaGrid.GetLength(1)-1),grid,areaGrid,stairsGridAct);
		else
		if(stairsGridAct[x,Mathf.Clamp(y-1,0,areaGrid.GetLength(1)-1)] < 0)
		{
			int valueN = stairsGridAct[x,Mathf.Clamp(y-1,0,areaGrid.GetLength(1)-1)];
			if(valueN == -1 || valueN == -11 || valueN == -3 || valueN == -13)
			{
				areaGrid[x,Mathf.Clamp(y-1,0,areaGrid.GetLength(1)-1)] = currentArea;
				PaintArea(currentArea,areaHeight,x,Mathf.Clamp(y-2,0,areaGrid.GetLength(1)-1),grid,areaGrid,stairsGridAct);
			}
		}
		
		if(areaGrid[Mathf.Clamp(x-1,0,areaGrid.GetLength(0)-1),y] == 0)
		if(grid[Mathf.Clamp(x-1,0,areaGrid.GetLength(0)-1),y] == areaHeight)	//left to me?
			PaintArea(currentArea,areaHeight,Mathf.Clamp(x-1,0,areaGrid.GetLength(0)-1),y,grid,areaGrid,stairsGridAct);
		else
		if(stairsGridAct[Mathf.Clamp(x-1,0,areaGrid.GetLength(0)-1),y] < 0)
		{
			int valueN = stairsGridAct[Mathf.Clamp(x-1,0,areaGrid.GetLength(0)-1),y];
			if(valueN == -2 || valueN == -12 || valueN == -4 || valueN == -14)
			{
				areaGrid[Mathf.Clamp(x-1,0,areaGrid.GetLength(0)-1),y] = currentArea;
				PaintArea(currentArea,areaHeight,Mathf.Clamp(x-2,0,areaGrid.GetLength(0)-1),y,grid,areaGrid,stairsGridAct);
			}
		}
	}
	
	/// <summary>
	/// Depth-first walk over the area links, marking each reachable area once and counting it in
	/// amountOfConnectedAreas.
	/// </summary>
	public void AccumulateConnectedAreas(int area, Array[] connectedAreasByArea)
	{
		connectedTheseAreas[area] = true;
		amountOfConnectedAreas ++;
		for (int i = 0; i < connectedAreasByArea[area].length; i++) {
			if(!connectedTheseAreas[(int)(connectedAreasByArea[area][i])])
			{
				AccumulateConnectedAreas((int)(connectedAreasByArea[area][i]),connectedAreasByArea);
			}
		}
	}
	
	/// <summary>
	/// Flood fill of a system id over cells reachable on foot. It moves to neighbours at equal
	/// height, onto stairs that climb back toward this cell and over bridges of matching parity.
	/// Last, it follows the stair on the current cell, so stairs connect both ways.
	/// </summary>
	public void PaintSystem(int currentSystem, int x, int y, int[,] grid, int[,] stairsGrid, int[,] areaSystemGrid)
	{
		areaSystemGrid[x,y] = currentSystem;
		
		if(areaSystemGrid[x,Mathf.Clamp(y+1,0,grid.GetLength(1)-1)] != currentSystem)
		if(grid[x,Mathf.Clamp(y+1,0,grid.GetLength(1)-1)] == grid[x,y])	//up to me?
			PaintSystem(currentSystem,x,Mathf.Clamp(y+1,0,grid.GetLength(1)-1),grid,stairsGrid,areaSystemGrid);
		else
		if(stairsGrid[x,Mathf.Clamp(y+1,0,grid.GetLength(1)-1)] == 3)
			PaintSystem(currentSystem,x,Mathf.Clamp(y+1,0,grid.GetLength(1)-1),grid,stairsGrid, areaSystemGrid);
		else
		if(stairsGrid[x,Mathf.Clamp(y+1,0,grid.GetLength(1)-1)] < 0 && Mathf.Abs(stairsGrid[x,Mathf.Clamp(y+1,0,grid.GetLength(1)-1)]) % 2 == 1)
		{
			areaSystemGrid[x,Mathf.Clamp(y+1,0,grid.GetLength(1)-1)] = currentSystem;
			PaintSystem(currentSystem,x,Mathf.Clamp(y+2,0,grid.GetLength(1)-1),grid,stairsGrid,areaSystemGrid);
		}
		
		if(areaSystemGrid[Mathf.Clamp(x+1,0,grid.GetLength(0)-1),y] != currentSystem)
		if(grid[Mathf.Clamp(x+1,0,grid.GetLength(0)-1),y] == grid[x,y])	//right to me?
			PaintSystem(currentSystem,Mathf.Clamp(x+1,0,grid.GetLength(0)-1),y,grid,stairsGrid, areaSystemGrid);
		else
		if(stairsGrid[Mathf.Clamp(x+1,0,grid.GetLength(0)-1),y] == 4)
			PaintSystem(currentSystem,Mathf.Clamp(x+1,0,grid.GetLength(0)-1),y,grid,stairsGrid, areaSystemGrid);
		else
		if(stairsGrid[Mathf.Clamp(x+1,0,grid.GetLength(0)-1),y] < 0 && Mathf.Abs(stairsGrid[Mathf.Clamp(x+1,0,grid.GetLength(0)-1),y]) % 2 == 0)
		{
			areaSystemGrid[Mathf.Clamp(x+1,0,grid.GetLength(0)-1),y] = currentSystem;
			PaintSystem(currentSystem,Mathf.Clamp(x+2,0,grid.GetLength(0)-1),y,grid,stairsGrid,areaSystemGrid);
		}
		
		
		if(areaSystemGrid[x,Mathf.Clamp(y-1,0,grid.GetLength(1)-1)] != currentSystem)
		if(grid[x,Mathf.Clamp(y-1,0,grid.GetLength(1)-1)] == grid[x,y])	//down to me?
			PaintSystem(currentSystem,x,Mathf.Clamp(y-1,0,grid.GetLength(1)-1),grid,stairsGrid, areaSystemGrid);
		else
		if(stairsGrid[x,Mathf.Clamp(y-1,0,grid.GetLength(1)-1)] == 1)
			PaintSystem(currentSystem,x,Mathf.Clamp(y-1,0,grid.GetLength(1)-1),grid,stairsGrid, areaSystemGrid);
		else
		if(stairsGrid[x,Mathf.Clamp(y-1,0,grid.GetLength(1)-1)] < 0 && Mathf.Abs(stairsGrid[x,Mathf.Clamp(y-1,0,grid.GetLength(1)-1)]) % 2 == 1)
		{
			areaSystemGrid[x,Mathf.Clamp(y-1,0,grid.GetLength(1)-1)] = currentSystem;
			PaintSystem(currentSystem,x,Mathf.Clamp(y-2,0,grid.GetLength(1)-1),grid,stairsGrid,areaSystemGrid);
		}
		
		if(areaSystemGrid[Mathf.Clamp(x-1,0,grid.GetLength(0)-1),y] != currentSystem)
		if(grid[Mathf.Clamp(x-1,0,grid.GetLength(0)-1),y] == grid[x,y])	//left to me?
			PaintSystem(currentSystem,Mathf.Clamp(x-1,0,grid.GetLength(0)-1),y,grid,stairsGrid,areaSystemGrid);
		else
		if(stairsGrid[Mathf.Clamp(x-1,0,grid.GetLength(0)-1),y] == 2)
			PaintSystem(currentSystem,Mathf.Clamp(x-1,0,grid.GetLength(0)-1),y,grid,stairsGrid,areaSystemGrid);
		else
		if(stairsGrid[Mathf.Clamp(x-1,0,grid.GetLength(0)-1),y] < 0 && Mathf.Abs(stairsGrid[Mathf.Clamp(x-1,0,grid.GetLength(0)-1),y]) % 2 == 0)
		{
			areaSystemGrid[Mathf.Clamp(x-1,0,grid.GetLength(0)-1),y] = currentSystem;
			PaintSystem(currentSystem,Mathf.Clamp(x-2,0,grid.GetLength(0)-1),y,grid,stairsGrid,areaSystemGrid);
		}
		
		//connectors!
		if(stairsGrid[x,y] > 0 && areaSystemGrid[(int)(x+directionIncs[stairsGrid[x,y]-1].x),(int)(y+directionIncs[stairsGrid[x,y]-1].y)] != currentSystem)
			PaintSystem(currentSystem,(int)(x+directionIncs[stairsGrid[x,y]-1].x),(int)(y+directionIncs[stairsGrid[x,y]-1].y),grid,stairsGrid, areaSystemGrid);
	}
	
	/// <summary>
	/// Places a debug marker at the cell; height z is halved, so z 3 stands 150 units up. It needs
	/// markerColors to have a slot for area.
	/// </summary>
	public void MakeMarker(int x, int y, int z, int area)
	{
		GameObject marker = markerPrefab;
		Vector3 loc = gameObject.transform.position + new Vector3(x,(float)z / 2,y) * 100;
		
		GameObject total = (GameObject)Instantiate(marker,loc,Quaternion.identity);
		total.transform.parent = gameObject.transform;
		
		total.transform.Find("m").renderer.material.SetColor("_Color",markerColors[area]);
	}
	
	/// <summary>
	/// Spawns the stair prefab for codes 1 to 4 only; zero, bridge codes and larger values are
	/// skipped.
	/// </summary>
	public void MakeStairs(int[,] gridActual, int[,] stairsGridActual, int x, int y, Vector3 worldOrigin, GameObject[] prefabs, int fromArea, int toArea)
	{
		if(stairsGridActual[x,y] <= 0)
			return;
		
		if(stairsGridActual[x,y] > 4)
			return;
		
		GameObject[] choosePrefabs = prefabs;
		if(testMode)
			choosePrefabs = additionalPrefabs;
		// Stair prefabs sit at 21 to 24 in code order; code 2 uses index 22.
		GameObject pr = choosePrefabs[21+stairsGridActual[x,y]-1];
		
		// Stands on the lower cell's surface; height 3 gives 150 units.
		Vector3 loc = worldOrigin + new Vector3(x,(float)gridActual[x,y] / 2,y) * 100;
		
		GameObject total = (GameObject)Instantiate(pr,loc,Quaternion.identity);
		total.transform.parent = roomArchitecture;
		
		if(debug)
		{
			pr = stairsMarkerPrefabs[stairsGridActual[x,y]-1];
			loc = worldOrigin + new Vector3(x,(float)gridActual[x,y] / 2,y) * 100;
			
			total = (GameObject)Instantiate(pr,loc,Quaternion.identity);
			total.transform.parent = roomArchitecture;
			
			total.transform.Find("from").renderer.material.SetColor("_Color",markerColors[fromArea]);
			total.transform.Find("to").renderer.material.SetColor("_Color",markerColors[toArea]);
		}
	}
	
	/// <summary>
	/// Builds one room's architecture from its stored masterGrid and masterStairsGrid using the
	/// detail type's prefab list.
	/// </summary>
	public void ConstructMasterRoomStuff(Vector3 worldOrigin, Room room, Floor floor, RoomDetailType referenceDetailType)
	{
		int gridX=0;
		int gridY=0;
		
		gridX = room.masterGrid.GetLength(0);
		gridY = room.masterGrid.GetLength(1);
		
		for (int x = 0; x < gridX; x++)
		{
			for (int y = 0; y < gridY; y++)
			{
				MakeBoxes(x,y,room.masterGrid[x,y],room.masterGrid,room.masterStairsGrid,worldOrigin,referenceDetailType.additionalPrefabs,floor,room);
				// The area arguments only colour debug markers, so fixed values are enough here.
				MakeStairs(room.masterGrid,room.masterStairsGrid,x,y,worldOrigin,referenceDetailType.additionalPrefabs,1,1);
			}
		}
	}
	
	/// <summary>
	/// Same build over the whole combined grid, placed from the combo's world origin.
	/// </summary>
	public void ConstructMasterRoomStuffForCombo(Vector3 worldOrigin, Room room, Floor floor, RoomDetailType referenceDetailType)
	{
		int gridX=0;
		int gridY=0;
		
		gridX = room.superMasterGrid.GetLength(0);
		gridY = room.superMasterGrid.GetLength(1);
		
		for (int x = 0; x < gridX; x++)
		{
			for (int y = 0; y < gridY; y++)
			{
				MakeBoxes(x,y,room.superMasterGrid[x,y],room.superMasterGrid,room.superMasterStairsGrid,worldOrigin,referenceDetailType.additionalPrefabs,floor,room);
				MakeStairs(room.superMasterGrid,room.superMasterStairsGrid,x,y,worldOrigin,referenceDetailType.additionalPrefabs,1,1);
			}
		}
	}
	
	/// <summary>
	/// Builds one cell: stacked full blocks plus a half block for odd heights, then edges where
	/// neighbours drop a full block. It also adds corner fringes, rails toward lower cells,
	/// platform rails beside incoming stairs, and bridges over holes. Cells are 100 units wide and
	/// each level 50 high.
	/// </summary>
	public void MakeBoxes(int x, int y, int level, int[,] gridActual, int[,] stairsGridActual, Vector3 worldOrigin, GameObject[] prefabs, Floor floor, Room room)
	{
		GameObject total = null;
		GameObject[] choosePrefabs = prefabs;
		int type = 0;
		if(testMode)
			choosePrefabs = additionalPrefabs;
		else
			type = floor.typeIndex;
		if(level < 0)
		{
			if(testMode)
			{
				total = (GameObject)Instantiate(testMarkerTilePrefab,worldOrigin + new Vector3(x,0,y) * 100,Quaternion.identity);
				total.transform.parent = roomArchitecture;
			}
			if(stairsGridActual[x,y] < 0)
			{
				// Height is the code's tens digit in blocks, rotation its ones digit; e.g. -13
				// stands at 100 units turned 180 degrees.
				total = (GameObject)Instantiate(choosePrefabs[25],worldOrigin + new Vector3(x,Mathf.FloorToInt((float)Mathf.Abs(stairsGridActual[x,y])/10),y) * 100,Quaternion.Euler(0,oriByDir[(Mathf.Abs(stairsGridActual[x,y])%10)-1],0));
				total.transform.parent = roomArchitecture;
			}
		}
		else
		{
			if(stairsGridActual[x,y] == 32 || stairsGridActual[x,y] == 31)			//these are used as windows for the marking of the doors!!!
				return;
			
			// Floor coordinates of cell (0,0), used for floor-plane and no-rail queries; combined
			// grids use the combo origin.
			int xC = testMode ? 0 : room.originX;
			int zC = testMode ? 0 : room.originY;
			
			if(!testMode && room.superMasterGrid != null)
			{
				xC = room.comboSystemOriginX;
				zC = room.comboSystemOriginY;
			}
			
			GameObject fullLocal = choosePrefabs[0];
		
			if(level == 2)
				fullLocal = choosePrefabs[1];
			
			// Height rounded down to a whole block pair; level 5 gives 4.
			int half0 = level - level % 2;
			int[] neighbours = new int[4];//z+1,x+1,z-1,x-1
			
			int half = half0;
			// Floor type 2 compares neighbours at their exact height; others round them down to
			// even.
			if(type == 2)
			{
				half = level;
				if(y < gridActual.GetLength(1)-1)
					neighbours[0] = gridActual[x,y+1];
				if(x < gridActual.GetLength(0)-1)
					neighbours[1] = gridActual[x+1,y];
				if(y > 0)
					neighbours[2] = gridActual[x,y-1];
				if(x > 0)
					neighbours[3] = gridActual[x-1,y];
			}
			else
			{
				if(testMode)
				{
					// The preview grid is always 5x5, so 4 is its last index.
					if(y < 4)
						neighbours[0] = gridActual[x,y+1] - gridActual[x,y+1] % 2;
					if(x < 4)
						neighbours[1] = gridActual[x+1,y] - gridActual[x+1,y] % 2;
				}
				else
				{
					if(y < gridActual.GetLength(1)-1)
						neighbours[0] = gridActual[x,y+1] - gridActual[x,y+1] % 2;
					if(x < gridActual.GetLength(0)-1)
						neighbours[1] = gridActual[x+1,y] - gridActual[x+1,y] % 2;
				}
				if(y > 0)
					neighbours[2] = gridActual[x,y-1] - gridActual[x,y-1] % 2;
				if(x > 0)
					neighbours[3] = gridActual[x-1,y] - gridActual[x-1,y] % 2;
			}
			
			int half2 = 0;
			// One full block per two levels; level 5 places blocks at 0 and 100, then a half block
			// at 200.
			for(half2 = 0; half2 < level - level % 2; half2+=2)
			{
				total = (GameObject)Instantiate(fullLocal,worldOrigin + new Vector3(x,half2/2,y) * 100,Quaternion.identity);
				total.transform.parent = roomArchitecture;
			}
			
			if(type != 2)
			{
				for (half2 = 0; half2 < level % 2; half2++) {
							// Turns odd half blocks 90 degrees when exactly one of x and y is odd,
							// giving a checkerboard.
							total = (GameObject)Instantiate(choosePrefabs[2],worldOrigin + new Vector3(x,(level-1)/2,y) * 100,Quaternion.Euler(0,Mathf.Repeat((float)(x%2+y%2),2) * 90,0));
							total.transform.parent = roomArchitecture;
				}
			}
			else
			{
				for (half2 = 0; half2 < level % 2; half2++) {
							total = (GameObject)Instantiate(choosePrefabs[2],worldOrigin + new Vector3(x,(level-1)/2,y) * 100,Quaternion.identity);
							total.transform.parent = roomArchitecture;
				}
			}
			
			// Odd heights use the second fringe pair, which fits the half block on top.
			GameObject fringeLocalFirst = choosePrefabs[5];
			GameObject fringeLocalSecond = choosePrefabs[6];		//fringeCornerIn
			if(half0 != level)
			{
				fringeLocalSecond = choosePrefabs[8];
				fringeLocalFirst = choosePrefabs[7];
			}
			
			// Cells with at least one full block get a floor plane on top of the stack.
			if(half0 != 0)
			{
				if(testMode){
					total = (GameObject)Instantiate(choosePrefabs[3],worldOrigin + new Vector3(x,(level-level%2)/2,y) * 100,Quaternion.identity);
					total.transform.parent = roomArchitecture;
				}
				else
				{
					worldFunctions.MakeFloorPlane(floor,xC+x,zC+y,(level-level%2)/2);
				}
			}
				
			// Edges face each side whose neighbour is lower than this cell's rounded height; cells
			// holding -5 get neither edges nor rails.
			if(y+1 < gridActual.GetLength(1))
			if(gridActual[x,y+1] < half && gridActual[x,y+1] != -5)
			{
				total = (GameObject)Instantiate(choosePrefabs[4],worldOrigin + new Vector3(x,half0/2,y) * 100,Quaternion.identity);
				total.transform.parent = roomArchitecture;
				//half
				if(x+1 < gridActual.GetLength(0) && gridActual[x+1,y] < half && gridActual[x+1,y] != -5)
				{
					total = (GameObject)Instantiate(fringeLocalFirst,worldOrigin + new Vector3(x,half0/2,y) * 100,Quaternion.identity);
					total.transform.parent = roomArchitecture;
				}
				if(x-1 >= 0 && gridActual[x-1,y] < half && gridActual[x-1,y] != -5)
				{
					total = (GameObject)Instantiate(fringeLocalFirst,worldOrigin + new Vector3(x,half0/2,y) * 100,Quaternion.Euler(0,270,0));
					total.transform.parent = roomArchitecture;
				}
			}
			else{
				// Inner corner: the side neighbour is level with this cell but the diagonal beyond
				// it is lower.
				if(x+1 < gridActual.GetLength(0) && neighbours[1] == half && gridActual[x+1,y+1] < half && gridActual[x+1,y+1] != -5)
				{
					total = (GameObject)Instantiate(fringeLocalSecond,worldOrigin + new Vector3(x,half0/2,y) * 100,Quaternion.identity);
					total.transform.parent = roomArchitecture;
				}
				if(x-1 >= 0 && neighbours[3] == half && gridActual[x-1,y+1] < half && gridActual[x-1,y+1] != -5)
				{
					total = (GameObject)Instantiate(fringeLocalSecond,worldOrigin + new Vector3(x,half0/2,y) * 100,Quaternion.Euler(0,270,0));
					total.transform.parent = roomArchitecture;
				}

			}
			if(x+1 < gridActual.GetLength(0) && gridActual[x+1,y] < half && gridActual[x+1,y] != -5)
			{
				total = (GameObject)Instantiate(choosePrefabs[4],worldOrigin + new Vector3(x,half0/2,y) * 100,Quaternion.Euler(0,90,0));
				total.transform.parent = roomArchitecture;
			}
			if(y-1 >= 0)
			if(gridActual[x,y-1] < half && gridActual[x,y-1] != -5)
			{
				total = (GameObject)Instantiate(choosePrefabs[4],worldOrigin + new Vector3(x,half0/2,y) * 100,Quaternion.Euler(0,180,0));
				total.transform.parent = roomArchitecture;
				//half
				if(x+1 < gridActual.GetLength(0) && gridActual[x+1,y] < half && gridActual[x+1,y] != -5)
				{
					total = (GameObject)Instantiate(fringeLocalFirst,worldOrigin + new Vector3(x,half0/2,y) * 100,Quaternion.Euler(0,90,0));
					total.transform.parent = roomArchitecture;
				}
				if(x-1 >= 0 && gridActual[x-1,y] < half && gridActual[x-1,y] != -5)
				{
					total = (GameObject)Instantiate(fringeLocalFirst,worldOrigin + new Vector3(x,half0/2,y) * 100,Quaternion.Euler(0,180,0));
					total.transform.parent = roomArchitecture;
				}
			}
			else{
				if(x+1 < gridActual.GetLength(0) && neighbours[1] == half && gridActual[x+1,y-1] < half && gridActual[x+1,y-1] != -5)
				{
					total = (GameObject)Instantiate(fringeLocalSecond,worldOrigin + new Vector3(x,half0/2,y) * 100,Quaternion.Euler(0,90,0));
					total.transform.parent = roomArchitecture;
				}
				if(x-1 >= 0 && neighbours[3] == half && gridActual[x-1,y-1] < half && gridActual[x-1,y-1] != -5)
				{
					total = (GameObject)Instantiate(fringeLocalSecond,worldOrigin + new Vector3(x,half0/2,y) * 100,Quaternion.Euler(0,180,0));
					total.transform.parent = roomArchitecture;
				}
			}
			if(x-1 >= 0 && gridActual[x-1,y] < half0 && gridActual[x-1,y] != -5)
			{
				total = (GameObject)Instantiate(choosePrefabs[4],worldOrigin + new Vector3(x,half0/2,y) * 100,Quaternion.Euler(0,270,0));
				total.transform.parent = roomArchitecture;
			}
			
			// Odd heights switch to the rail set for half-block tops.
			int railOffset = 9;
			int platformRailOffset = 11;
			if(level % 2 == 1)
			{
				railOffset = 15;
				platformRailOffset = 17;
			}
			
			
			// A stair climbing into this cell from +y gets a platform rail instead of a normal
			// one.
			if(y+1 < gridActual.GetLength(1))
			if(stairsGridActual[x,y+1] == 3)
			{
				total = (GameObject)Instantiate(choosePrefabs[platformRailOffset+0],worldOrigin + new Vector3((float)(x * 100),(float)(level * 50),(float)(y * 100)),Quaternion.identity);
				total.transform.parent = roomArchitecture;
			}
			else if(gridActual[x,y+1] != -5)
			if(testMode || !worldFunctions.GetNoRailGridAt(xC+x,zC+y+1,2))
			if(gridActual[x,y+1] < level)
			if(stairsGridActual[x,y+1] >= 0 || Mathf.Abs(stairsGridActual[x,y+1]) % 2 != 1)
			{
				// Rail variant alternates in a checkerboard, so neighbouring rails differ.
				total = (GameObject)Instantiate(choosePrefabs[(int)(railOffset+Mathf.Repeat((float)(x%2+y%2),2))],worldOrigin + new Vector3((float)(x * 100),(float)(level * 50),(float)(y * 100)),Quaternion.identity);
				total.transform.parent = roomArchitecture;
				// On non-zero floor types, a stair on the diagonal cell gets a fringe piece
				// closing the rail end; type 2 odd heights sit 50 units lower.
				if(x+1 < gridActual.GetLength(0))
				if(type != 0 && stairsGridActual[x+1,y+1] == 3)
				{
					if(type == 2 && level != half0)
						total = (GameObject)Instantiate(fringeLocalFirst,worldOrigin + new Vector3((float)(x * 100),(float)((level-1) * 50),(float)(y * 100)),Quaternion.identity);
					else
						total = (GameObject)Instantiate(fringeLocalFirst,worldOrigin + new Vector3((float)(x * 100),(float)(level * 50),(float)(y * 100)),Quaternion.identity);
					total.transform.parent = roomArchitecture;
				}
			}
			
			// Same rail logic for the +x side, where x-spanning bridges have even codes.
			if(x+1 < gridActual.GetLength(0))
			if(stairsGridActual[x+1,y] == 4)
			{
				total = (GameObject)Instantiate(choosePrefabs[platformRailOffset+1],worldOrigin + new Vector3((float)(x * 100),(float)(level * 50),(float)(y * 100)),Quaternion.identity);
				total.transform.parent = roomArchitecture;
			}
			else if(gridActual[x+1,y] != -5)
			if(testMode || !worldFunctions.GetNoRailGridAt(xC+x+1,zC+y,3))
			if(gridActual[x+1,y] < level)
			if(stairsGridActual[x+1,y] >= 0 || Mathf.Abs(stairsGridActual[x+1,y]) % 2 != 0)
			{
				total = (GameObject)Instantiate(choosePrefabs[(int)(railOffset+Mathf.Repeat((float)(x%2+y%2+1),2))],worldOrigin + new Vector3((float)(x * 100),(float)(level * 50),(float)(y * 100)),Quaternion.Euler(0,90,0));
				total.transform.parent = roomArchitecture;
				if(y+1 < gridActual.GetLength(1))
				if(type != 0 && stairsGridActual[x+1,y+1] == 4)
				{
					if(type == 2 && level != half0)
						total = (GameObject)Instantiate(fringeLocalFirst,worldOrigin + new Vector3((float)(x * 100),(float)((level-1) * 50),(float)(y * 100)),Quaternion.identity);
					else
						total = (GameObject)Instantiate(fringeLocalFirst,worldOrigin + new Vector3((float)(x * 100),(float)(level * 50),(float)(y * 100)),Quaternion.identity);
					total.transform.parent = roomArchitecture;
				}
			}
			
			// Same rail logic for the -y side.
			if(y-1 >= 0)
			if(stairsGridActual[x,y-1] == 1)
			{
				total = (GameObject)Instantiate(choosePrefabs[platformRailOffset+2],worldOrigin + new Vector3((float)(x * 100),(float)(level * 50),(float)(y * 100)),Quaternion.identity);
				total.transform.parent = roomArchitecture;
			}
			else if(gridActual[x,y-1] != -5)
			if(testMode || !worldFunctions.GetNoRailGridAt(xC+x,zC+y-1,0))
			if(gridActual[x,y-1] < level)
			if(stairsGridActual[x,y-1] >= 0 || Mathf.Abs(stairsGridActual[x,y-1]) % 2 != 1)
			{
				total = (GameObject)Instantiate(choosePrefabs[(int)(railOffset+Mathf.Repeat((float)(x%2+y%2),2))],worldOrigin + new Vector3((float)(x * 100),(float)(level * 50),(float)(y * 100)),Quaternion.Euler(0,180,0));
				total.transform.parent = roomArchitecture;
				if(x-1 >= 0)
				if(type != 0 && stairsGridActual[x-1,y-1] == 1)
				{
				if(type == 2 && level != half0)
				{
					total = (GameObject)Instantiate(fringeLocalFirst,worldOrigin + new Vector3((float)(x * 100),(float)((level-1) * 50),(float)(y * 100)),Quaternion.Euler(0,180,0));
					total.transform.parent = roomArchitecture;
				}
				else{
					total = (GameObject)Instantiate(fringeLocalFirst,worldOrigin + new Vector3((float)(x * 100),(float)(level * 50),(float)(y * 100)),Quaternion.Euler(0,180,0));
					total.transform.parent = roomArchitecture;
				}}
			}
			
			// Same rail logic for the -x side.
			if(x-1 >= 0)
			if(stairsGridActual[x-1,y] == 2)
			{
				total = (GameObject)Instantiate(choosePrefabs[platformRailOffset+3],worldOrigin + new Vector3((float)(x * 100),(float)(level * 50),(float)(y * 100)),Quaternion.identity);
				total.transform.parent = roomArchitecture;
			}
			else if(gridActual[x-1,y] != -5)
			if(testMode || !worldFunctions.GetNoRailGridAt(xC+x-1,zC+y,1))
			if(gridActual[x-1,y] < level)
			if(stairsGridActual[x-1,y] >= 0 || Mathf.Abs(stairsGridActual[x-1,y]) % 2 != 0)
			{
				total = (GameObject)Instantiate(choosePrefabs[(int)(railOffset+Mathf.Repeat((float)(x%2+y%2+1),2))],worldOrigin + new Vector3((float)(x * 100),(float)(level * 50),(float)(y * 100)),Quaternion.Euler(0,270,0));
				total.transform.parent = roomArchitecture;
				if(y-1 >= 0)
				if(type != 0 && stairsGridActual[x-1,y-1] == 2)
				{
					if(type == 2 && level != half0)
						total = (GameObject)Instantiate(fringeLocalFirst,worldOrigin + new Vector3((float)(x * 100),(float)((level-1) * 50),(float)(y * 100)),Quaternion.Euler(0,180,0));
					else
						total = (GameObject)Instantiate(fringeLocalFirst,worldOrigin + new Vector3((float)(x * 100),(float)(level * 50),(float)(y * 100)),Quaternion.Euler(0,180,0));
					total.transform.parent = roomArchitecture;
				}
			}
	
		}
	}
}
