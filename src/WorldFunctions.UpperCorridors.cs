using UnityEngine;

using UnityScript;
using UnityScript.Lang;
using Boo.Lang;

public partial class WorldFunctions : MonoBehaviour
{
	/// <summary>
	/// For each non-special room, entrance cells (5) on the ring just outside it are grouped by
	/// what lies one cell further out. A corridor (6) is grouped by its systemIndex and a room (3)
	/// by that room's index. In each group the first entrance found is kept and the rest are
	/// removed. Both the ring cell and the one beyond are indexed, so rooms need a two-cell margin
	/// to the grid edge.
	/// </summary>
	public virtual void RemoveRedundantEntrancesFromAllRooms(Floor floor){
		Room r;
		Corridor c;
		int i;
		int j;
		Array clusteredEntrances;
		Array clusteredEntrancesWithConnections;
		Vector3 entrance;
		for (var x = 0; x < floor.rooms.Length; x++){
			clusteredEntrances	= new Array();
			// There is one slot more than corridorSystemIndices.length, so systemIndex may equal
			// that length.
			for (j = 0; j < (corridorSystemIndices.length + 1); j++){
				clusteredEntrances.Push(new Array());
			}
			clusteredEntrancesWithConnections = new Array();
			for (var k = 0; k < floor.rooms.Length; k++){
				clusteredEntrancesWithConnections.Push(new Array());
			}
			r = floor.rooms[x];
			if (r.type != RoomType.Special){//Unique rooms will not have their entrances removed			
				//Top and bottom
				for (i = r.originX; i < r.originX + r.sizeX; i += 2){//Loop through across the top of the room, skipping every other location
					j = r.originY - 1;
					if (floor.grid[i, j] == 5){
						if (floor.grid[i, j - 1] == 6){
							c 								= floor.corridors[floor.indexGrid[i, j - 1]];
							((Array)clusteredEntrances[c.systemIndex]).Push(new Vector3(i, j, 2));
						} else if (floor.grid[i, j - 1] == 3){
							((Array)clusteredEntrancesWithConnections[floor.indexGrid[i, j - 1]]).Push(new Vector3(i, j, 2));
						}

					}
					j = r.originY + r.sizeY;
					if (floor.grid[i, j] == 5){
						if (floor.grid[i, j + 1] == 6){
							c 								= floor.corridors[floor.indexGrid[i, j + 1]];
							((Array)clusteredEntrances[c.systemIndex]).Push(new Vector3(i, j, 0));
						} else if (floor.grid[i, j + 1] == 3){
							((Array)clusteredEntrancesWithConnections[floor.indexGrid[i, j + 1]]).Push(new Vector3(i, j, 0));
						}
					}
				}
				
				//Sides
				for (j = r.originY; j < r.originY + r.sizeY; j += 2){
					i = r.originX - 1;
					if (floor.grid[i, j] == 5){
						if (floor.grid[i - 1, j] == 6){
							c 								= floor.corridors[floor.indexGrid[i - 1, j]];
							((Array)clusteredEntrances[c.systemIndex]).Push(new Vector3(i, j, 3));
						} else if (floor.grid[i - 1, j] == 3){
							((Array)clusteredEntrancesWithConnections[floor.indexGrid[i - 1, j]]).Push(new Vector3(i, j, 3));
						}
					}
					i = r.originX + r.sizeX;
					if (floor.grid[i, j] == 5){
						if (floor.grid[i + 1, j] == 6){
							c 								= floor.corridors[floor.indexGrid[i + 1, j]];
							((Array)clusteredEntrances[c.systemIndex]).Push(new Vector3(i, j, 1));
						} else if (floor.grid[i + 1, j] == 3){
							((Array)clusteredEntrancesWithConnections[floor.indexGrid[i + 1, j]]).Push(new Vector3(i, j, 1));
						}
					}
				}
				
				//Now iterate through our arrays and decide which entrances to remove
				for (i = 0; i < clusteredEntrances.length; i++){
					// Discovery order decides which entrance survives: the top and bottom scan
					// comes before the sides, each in rising coordinate.
					if (((Array)clusteredEntrances[i]).length > 1){
						for (j = 1; j < ((Array)clusteredEntrances[i]).length; j++){
							entrance = (Vector3)((Array)clusteredEntrances[i])[j];
							RemoveEntrance(floor, (int)entrance.x, (int)entrance.y, r);
						}
					}
				}
				for (i = 0; i < clusteredEntrancesWithConnections.length; i++){
					if (((Array)clusteredEntrancesWithConnections[i]).length > 1){
						for (j = 1; j < ((Array)clusteredEntrancesWithConnections[i]).length; j++){
							entrance = (Vector3)((Array)clusteredEntrancesWithConnections[i])[j];
							RemoveEntrance(floor, (int)entrance.x, (int)entrance.y, floor.rooms[i]);
						}
					}
				}
			}
		}
	}
	
	public virtual void MakeRandomUpperCorridors(Floor floor){
		for (var i = 1; i < (floor.grid.GetLength(0) - 1); i++){
			for (var j = 1; j < (floor.grid.GetLength(1) - 1); j++){
				// -1 matches no direction, so all four are crawled.
				if (groundLevelGrid[i, j] == 0) CreateUpperCorridor(floor, i, j, -1);
			}
		}
	}
	
	public virtual bool CreateUpperCorridor(Floor floor, int originX, int originY, int skipThisDirection){
		if (!(floor.grid[originX, originY] == 6 && !EntranceNear(originX, originY, floor) && slopeGrid[originX, originY] == 0)) return false;//Check that origin is corridor and also that there's no entrance close enough that this upper corridor section could not reach the ground level around it
		var newLevel = groundLevelGrid[originX, originY];
		var maxD = floor.grid.GetLength(0) - 1;
		var d = new Vector2[4];
		var reachesGround = false;
		var maxL = 100;//Max length to prevent endless loops
		int x;
		int y;
		int[] incs;
		Vector3 slopeCreation;
		var possibleSlopeCreations = new Array();//Where do we want to push slopes?
		var cantContinue = new bool[4];
		Array dirs;
		int[] adjGrid;
		for (var i = 0; i < 4; i++){//Check each possible direction
			if (i == skipThisDirection){
				cantContinue[i] = true;
				continue;
			}
			incs 					= DirectionIncs(i);
			slopeCreation 			= new Vector3(-1, -1, -1);
			//Create a crawling sort of algorithm to try to find new ground level.
			reachesGround 			= false;
			var od = i;
			var original			= i;
			var lastD				= i;
			x 						= originX;//To compact the below code
			y						= originY;
			for (var j = 0; j < maxL && !reachesGround; j++){
				x += incs[0];
				y += incs[1];
				// The bounds use GetLength(0) for both axes, so the grid is taken as square.
				if (x == 0 || x >= maxD || y == 0 || y >= maxD){//If we reach an end of the grid, we resort to making upper corridor regardless.
					cantContinue[i] = true;
					reachesGround = true;
					break;
				}
				// Only the grid edge, a wall, a found slope or a dead end boxed in by walls close
				// a direction. Every other stop leaves it open, and one open direction makes the
				// method return false.
				if (floor.grid[x, y] == 4){
					cantContinue[i] = true;
					reachesGround = true;
					break;
				} else if (floor.grid[x, y] == 5){//If we can go into another vacant corridor, we immediately stop this operation
					reachesGround = true;
					break;
				} else if (floor.grid[x, y] == 7){//If we can go into a special feature then we never want to do it, because it is probably a reward/fiddly thing and we'd then have to check for and remove it
					reachesGround = true;
					break;
				} else if (slopeGrid[x, y] != 0){//If we bump into a corridor with anything occupying the slopeGrid, then we don't let people make these upperCorridors go into them for simplicity's sake
					reachesGround = true;
					break;
				} else if (groundLevelGrid[x, y] != newLevel){//If we find ground, we've added our stepped corridor wherever we want it
					reachesGround = true;
					break;
				} else if (upperGrid[x, y] != 0){//If this point already has an upper corridor then we obviously shouldn't add to it
					reachesGround = true;
					break;
				} else if(floor.secretPassageGrid[x, y] == 115){
					reachesGround = true;
					break;
				} else {//Find our options
					dirs = DirectionsUpperCorridor(floor, x, y, newLevel, od);
					// A slope is recorded only while the last three headings match, that is on a
					// straight run, and only from the third step out onward. Each later qualifying
					// step overwrites it, so the furthest straight cell wins. For example, at j =
					// 2 the crawl is three cells out, the slope goes two cells out and d[i] one
					// cell out.
					if (od == original && lastD == original && j > 1 && floor.grid[x, y] == 6){
						slopeCreation = new Vector3((x - incs[0]), (y - incs[1]), InverseDirection(od));
						d[i] = new Vector2((x - incs[0] * 2), (y - incs[1] * 2));
					}
					if (dirs.length == 0){
						reachesGround = true;
						adjGrid = AdjacentTiles(floor, x, y);
						var onlyWalls = true;
						for (var k = 0; k < 4; k++){
							// The cell the crawl came from is not part of the wall test.
							if (k == InverseDirection(od)) continue;
							if (adjGrid[k] != 4) onlyWalls = false;//If we hit a connector outside the room, or a secret passage or locked door etc, we can't make this wall of the room a spiral upper corridor
						}
						if (onlyWalls) cantContinue[i] = true;
						break;//We break the crawling algorithm which leads to the room check below, concluding that this wall is full and should be an upperCorridor base. If we don't break we hit null on the next iteration
					} else if (EntranceNear(x, y, floor)){//We do this after incs to ensure that both directions at least are qualified before permitting it
						//We give up the uppercorridor proposition this time, because there is an entrance too close
						reachesGround = true;
						break;
					} else if (dirs.length == 1){
						incs = DirectionIncs((int)dirs[0]);
						// The heading history shifts on every single-option step, even when the
						// direction stays the same. So lastD, original and od always hold the last
						// three headings.
						lastD = original;
						original = od;
						od = (int)dirs[0];
					} else {
						//We give up the uppercorridor proposition this time, because there are two possible exits to take from here
						reachesGround = true;
						break;
					}
				}
			}//End for J
			if (slopeCreation.x >= 0){//If we found that a valid upper corridor gap was obtained with a slope creation
				cantContinue[i] = true;
				possibleSlopeCreations.Push(slopeCreation);
			} else {
				d[i] = new Vector2(-1, -1);//Clear it out because it's untrue
			}
		}//End for i
		
		// Nothing has been written to any grid before this point, so returning false here leaves
		// the floor untouched.
		for (var i = 0; i < 4; i++){
			if (!cantContinue[i]){
				return false;
			}
		}
		if (possibleSlopeCreations.length == 0) return false;
		
		// The origin and any walls (4) beside it go up one level; the retrace below does the same
		// for each cell it raises.
		groundLevelGrid[originX, originY] 	+= 1;
		if (floor.grid[originX, originY + 1] == 4) groundLevelGrid[originX, originY + 1] = newLevel + 1;
		if (floor.grid[originX + 1, originY] == 4) groundLevelGrid[originX + 1, originY] = newLevel + 1;
		if (floor.grid[originX, originY - 1] == 4) groundLevelGrid[originX, originY - 1] = newLevel + 1;
		if (floor.grid[originX - 1, originY] == 4) groundLevelGrid[originX - 1, originY] = newLevel + 1;
		
		for (var i = 0; i < 4; i++){//Recap the steps taken above until we reach the prominent corner associated with this direction
			x 		= originX;
			y 		= originY;
			incs 	= DirectionIncs(i);
			reachesGround 	= false;
			var od			= i;
			for (var j = 0; j < maxL && !reachesGround; j++){
				x += incs[0];
				y += incs[1];
				if (floor.grid[x, y] != 6) break;
				// For directions without a slope, d[i] is (-1, -1) and never matches, so those
				// retraces end only at a non-corridor cell or a dead end. With a slope, raising
				// stops just before d[i], the cell on the origin side of the slope.
				if (x == d[i].x && y == d[i].y) break;//Here's the important difference; we stop increasing upwards at the point of divergence which then becomes the ladder position left below
				groundLevelGrid[x, y] = newLevel + 1;
				if (floor.grid[x, y + 1] == 4) groundLevelGrid[x, y + 1] = newLevel + 1;
				if (floor.grid[x + 1, y] == 4) groundLevelGrid[x + 1, y] = newLevel + 1;
				if (floor.grid[x, y - 1] == 4) groundLevelGrid[x, y - 1] = newLevel + 1;
				if (floor.grid[x - 1, y] == 4) groundLevelGrid[x - 1, y] = newLevel + 1;
				
				dirs = DirectionsUpperCorridor(floor, x, y, newLevel, od);
				if (dirs.length == 0) break;
				incs = DirectionIncs((int)dirs[0]);
				od = (int)dirs[0];
			}
		}
		
		for (var i = 0; i < possibleSlopeCreations.length; i++){
			var slope = (Vector3)possibleSlopeCreations[i];
			var sx = (int)slope.x;
			var sy = (int)slope.y;
			var dir = (int)slope.z;
			// The direction is stored plus one so that 0 still means no slope, which every
			// slopeGrid check relies on. Directions 0..3 become 1..4.
			slopeGrid[sx, sy] = (dir + 1);
			incs = DirectionIncs(dir);
			slopeGrid[(sx + incs[0]), (sy + incs[1])] = 11;//1 unit higher instance
			
			slopeGrid[(sx - incs[0]), (sy - incs[1])] = 10;//1 unit lower instance
			
			// For axis-aligned incs these are the two cells beside the slope. For example, incs
			// (0, 1) gives (sx - 1, sy) and (sx + 1, sy).
			slopeGrid[(sx - incs[1]), (sy - incs[0])] = 10;
			slopeGrid[(sx + incs[1]), (sy + incs[0])] = 10;
			
			slopeGrid[(sx + incs[0] * 2), (sy + incs[1] * 2)] = 10;
			
			//Add the second row to finish the stairwell off
			if(incs[0] == 0){
				slopeGrid[(sx - incs[1]), (sy + incs[1])] = 10;
				slopeGrid[(sx + incs[1]), (sy + incs[1])] = 10;
			} else {
				slopeGrid[(sx + incs[0]), (sy - incs[0])] = 10;
				slopeGrid[(sx + incs[0]), (sy + incs[0])] = 10;
			}
		}
		return true;
	}
	
	public virtual Array DirectionsUpperCorridor(Floor floor, int originX, int originY, int level, int previous){
		var a = new Array();
		// Output 0 is +y, 1 is +x, 2 is -y and 3 is -x. The reverse of previous is excluded, and
		// only same-level corridor cells free of slopes and upper corridors count.
		if (previous != 2 && floor.grid[originX, originY + 1] == 6 && groundLevelGrid[originX, originY + 1] == level && slopeGrid[originX, originY + 1] == 0 && upperGrid[originX, originY + 1] == 0) a.Push(0);
		if (previous != 3 && floor.grid[originX + 1, originY] == 6 && groundLevelGrid[originX + 1, originY] == level && slopeGrid[originX + 1, originY] == 0 && upperGrid[originX + 1, originY] == 0) a.Push(1);
		if (previous != 0 && floor.grid[originX, originY - 1] == 6 && groundLevelGrid[originX, originY - 1] == level && slopeGrid[originX, originY - 1] == 0 && upperGrid[originX, originY - 1] == 0) a.Push(2);
		if (previous != 1 && floor.grid[originX - 1, originY] == 6 && groundLevelGrid[originX - 1, originY] == level && slopeGrid[originX - 1, originY] == 0 && upperGrid[originX - 1, originY] == 0) a.Push(3);
		return a;
	}
	
	/// <summary>
	/// Out-of-range input, including -1, yields 0.
	/// </summary>
	public virtual int InverseDirection(int dir){
		switch(dir){
			case 0: return 2;
			case 1: return 3;
			case 2: return 0;
			case 3: return 1;
			default: return 0;
		}
	}
	
	public virtual void CreateSpikeRows(Floor floor){
		var minL = 5; //Minimum length of tile row
		var cantDo = false;
		Vector4 d;
		int c;
		var l = new Array();
		
		for (var j = 1; j < (floor.grid.GetLength(0) - 1); j++){
			for (var k = 1; k < (floor.grid.GetLength(1) - 1); k++){
				// Cells already spiked are skipped here and end every run below, so rows never
				// overlap.
				if (floor.grid[j, k] != 6 || auxGrid[j, k] == 10 || slopeGrid[j, k] != 0) continue;
				l.Clear();
				/****We failsafe here, not allowing spikes to be arranged where they'd collide with anything else yet****/
				cantDo = false;
				// c ends as the count of usable cells starting with this one, capped at 20. For
				// example, four corridor cells and then a wall give c = 4, which is below minL, so
				// that direction is not offered.
				for (c = 0; c < 20 && !cantDo; c++){//Prevent massive spike rows which eat your whole level up; and along your entire corridor lol
					if (floor.grid[j, k + c] != 6) {
						cantDo = true;
						break;
					}
					if (auxGrid[j, k + c] == 10) {
						cantDo = true;
						break;
					}
					if (slopeGrid[j, k + c] != 0) {
						cantDo = true;
						break;
					}
				}
				// The fields are x step, y step, length and direction index.
				if (c >= minL) l.Push(new Vector4(0, 1, c, 0));
				cantDo = false;
				for (c = 0; c < 20 && !cantDo; c++){
					if (floor.grid[j + c, k] != 6) {
						cantDo = true;
						break;
					}
					if (auxGrid[j + c, k] == 10) {
						cantDo = true;
						break;
					}
					if (slopeGrid[j + c, k] != 0) {
						cantDo = true;
						break;
					}
				}
				if (c >= minL) l.Push(new Vector4(1, 0, c, 1));
				cantDo = false;
				for (c = 0; c < 20 && !cantDo; c++){
					if (floor.grid[j, k - c] != 6) {
						cantDo = true;
						break;
					}
					if (auxGrid[j, k - c] == 10) {
						cantDo = true;
						break;
					}
					if (slopeGrid[j, k - c] != 0) {
						cantDo = true;
						break;
					}
				}
				if (c >= minL) l.Push(new Vector4(0, -1, c, 2));
				cantDo = false;
				for (c = 0; c < 20 && !cantDo; c++){
					if (floor.grid[j - c, k] != 6) {
						cantDo = true;
						break;
					}
					if (auxGrid[j - c, k] == 10) {
						cantDo = true;
						break;
					}
					if (slopeGrid[j - c, k] != 0) {
						cantDo = true;
						break;
					}
				}
				if (c >= minL) l.Push(new Vector4(-1, 0, c, 3));
								
				// At most one row starts at each cell.
				if (l.length > 0 && Random.value < ((dynamic)globalGameControls).spikeRowRate){
					d = (Vector4)l[Random.Range(0, l.length)];
					for (c = 0; c < d.z; c++){
						auxGrid[(int)(j + c * d.x), (int)(k + c * d.y)] = 10;
						addEnvFeaturesGrid[(int)(j + c * d.x), (int)(k + c * d.y)] = -1;//Prevent spike rows from becoming guarded
					}
					// The entry is stored as start x, start y, direction index, length.
					spikesTileRows.Push(new Vector4(j, k, d.w, d.z));
				}				
			}
		}
	}
	
	/// <summary>
	/// This is WindowRowsToGrid moved one cell inward.
	/// </summary>
	public virtual Vector2 WindowRowsAdjacentToGrid(int row, int i){
		switch (row){
			case 0: return new Vector2(1, i);
			case 1: return new Vector2(i, windowRows.GetLength(0) - 2);
			case 2: return new Vector2(windowRows.GetLength(0) - 2, i);
			case 3: return new Vector2(i, 1);
			default: return new Vector2();
		}
	}
	
		/// <summary>
		/// For border cells this is the inverse of GridToWindowRows, with the order swapped: (x, y)
		/// here versus (index, row) there. For example, with side 20, row 2 and index 5 give (19,
		/// 5), which maps back to (5, 2).
		/// </summary>
		public virtual Vector2 WindowRowsToGrid(int row, int i){
		switch (row){
			case 0: return new Vector2(0, i);
			case 1: return new Vector2(i, windowRows.GetLength(0) - 1);
			case 2: return new Vector2(windowRows.GetLength(0) - 1, i);
			case 3: return new Vector2(i, 0);
			default: return new Vector2();
		}
	}
	
	public virtual bool WindowNear(Floor floor, int x, int y){
		return WindowHere((x - 1), y) > 0 || WindowHere(x, (y + 1)) > 0 || WindowHere(x + 1, y) > 0 || WindowHere(x, (y - 1)) > 0;
	}
	
	public virtual int WindowHere(int x, int y){
		var incs = GridToWindowRows(x, y);
		return windowRows[(int)incs.x, (int)incs.y];
	}
	
	/// <summary>
	/// This returns (index along row, row). x == 0 gives row 0, the last x gives row 2, y == 0
	/// gives row 3 and anything else gives row 1, so only border cells map to meaningful slots.
	/// </summary>
	public virtual Vector2 GridToWindowRows(int x, int y){//The windows start in the row above and run around anticlockwise
		int r;//floor.floorSizeX - 1 is the x/y coordinate on the end by which to compare x and y to determine windowage
		int i;
		if (x == 0){
			r		= 0;
			i 		= y;
		} else if (x == windowRows.GetLength(0) - 1){
			r		= 2;
			i		= y;
		} else {
			i		= x;
			if (y == 0) r = 3;
			else r	= 1;
		}
		return new Vector2(i, r);
	}
	
	public virtual void ClearNearestWindow(int x, int y, int[] incs, bool allDirections){
		Vector2 inc;
		if (allDirections){
			inc = GridToWindowRows((x - 1), y);
			windowRows[(int)inc.x, (int)inc.y] = 0;
			
			inc = GridToWindowRows(x, (y + 1));
			windowRows[(int)inc.x, (int)inc.y] = 0;
			
			inc = GridToWindowRows((x + 1), y);
			windowRows[(int)inc.x, (int)inc.y] = 0;
			
			inc = GridToWindowRows(x, (y - 1));
			windowRows[(int)inc.x, (int)inc.y] = 0;
			
			
		} else {
			inc = GridToWindowRows(x + incs[0], y + incs[1]);
			windowRows[(int)inc.x, (int)inc.y] = 0;
		}
	}
	
	public virtual void ClearWindow(int x, int y){
		Vector2 inc;
		inc = GridToWindowRows(x, y);
		windowRows[(int)inc.x, (int)inc.y] = 0;
	}
	
	public virtual void MakeWindows(Floor floor){
		var n = windowRows.GetLength(0);
		var i = 3;
		var skip = new bool[]{true, true, true, true};//1 window per detailPoint, but on the section before it in anticlockwise order, starting on the row above it
		var start = 1;
		// Rows open by floor number: floor 0 none, 1–2 row 1, 3–4 rows 0 and 1, 5–7 all but row 2,
		// 8 and up all rows.
		if (floor.number > 0){
			skip = new bool[]{true, false, true, true};
			if (floor.number >= 3){
				skip = new bool[]{false, false, true, true};
				if (floor.number >= 5){
					skip = new bool[]{false, false, true, false};
					if (floor.number >= 8) skip = new bool[]{false, false, false, false};
				}
			}
		}
		
		for (var j = 0; j < 4; j++){
			if (skip[j]) continue;
			// Windows go only at multiples of 3, never at the corners. For example, with side 20
			// they go at k = 3, 6, ..., 18.
			for (var k = start; k < (n - 1); k++){
				if (k % i == 0) PossiblyAddWindow(floor, j, k);
			}
		}
	}
	
	public virtual void PossiblyAddWindow(Floor floor, int row, int i){
		var x = 0;
		var y = 0;
		int[] incs = null;
		var n = windowRows.GetLength(0);
		int a;
		var rot = 0;
		Room r;
		
		switch (row){
			case 0:
				x 		= 0;
				y 		= i;
				incs 	= new int[]{1, 0};
				rot		= 270;
				break;
			case 1:
				x 		= i;
				y 		= n - 1;
				incs 	= new int[]{0, -1};
				rot		= 0;
				break;
			case 2:
				x 		= n - 1;
				y 		= i;
				incs 	= new int[]{-1, 0};
				rot		= 90;
				break;
			case 3:
				x 		= i;
				y 		= 0;
				incs 	= new int[]{0, 1};
				rot		= 180;
				break;
		}
		
		if (upperGrid[x, y] > 0) return;//No windows on top of ladders etc		
		a 		= 1;
		bool occupied;
		if (floor.grid[x + incs[0], y + incs[1]] == 6){
			// No window goes where the quest face sits at this cell with this rotation.
			if (currentQuestFacePosition.x != (x + incs[0]) || currentQuestFacePosition.y != (y + incs[1]) || currentQuestFacePosition.z != rot){
				if (floor.cLightGrid[(x + incs[0]), (y + incs[1])] == 0){//For extreme roomwide light modes like this, an additional higher priority/order variable could be used in case the present objects conflict with the chosen window; but that would be extreme, especially when these rooms ordinarily (on each floor) get to have plenty of windows anyway
					windowRows[i, row] = 1;
				} else if (floor.cLightGrid[Mathf.Clamp(x + incs[1], 1, n - 2), Mathf.Clamp(y + incs[0], 1, n - 2)] == 0){//Clamp ensures that the window grid spot being checked is inside room, for index safety				
					if (floor.grid[Mathf.Clamp(x + incs[1], 1, n - 2), Mathf.Clamp(y + incs[0], 1, n - 2)] == 6) windowRows[i + incs[1] + incs[0], row] = 1;
				} else if (floor.cLightGrid[Mathf.Clamp(x - incs[1], 1, n - 2), Mathf.Clamp(y - incs[0], 1, n - 2)] == 0){
					if (floor.grid[Mathf.Clamp(x - incs[1], 1, n - 2), Mathf.Clamp(y - incs[0], 1, n - 2)] == 6) windowRows[i - incs[1] - incs[0], row] = 1;
				}
			}
		} else if (floor.grid[(x + incs[0]), (y + incs[1])] == 3){
			r = floor.rooms[floor.indexGrid[x + incs[0], y + incs[1]]];
			occupied = false;
			for (var j = 0; j < r.lightWOIs.length; j++){
				if (((dynamic)r.lightWOIs[j]).position.x == (x + incs[0]) && ((dynamic)r.lightWOIs[j]).position.y == (y + incs[1])) occupied = true;
			}
			// A light at the inward room cell blocks the window. A type of -1 leaves the slot
			// unchanged.
			if (!occupied){
				a = GetWindowType(r.detailType.architectureType);
				if (a > 0) windowRows[i, row] = a;
			}
		}
	}
	
	public virtual int GetWindowType(ArchitectureType archType){
		switch (archType){
			case ArchitectureType.Arcade: return 2;
			case ArchitectureType.Cellar: return 1;//No view from cellars
			case ArchitectureType.TortureChamber: return 2;
			case ArchitectureType.MiniMaze: return 2;//Internal windows lol
			default: return -1;
		}
	}
}
