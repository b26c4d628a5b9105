/*
 * Generates room interiors: cave layouts and mini mazes stored in room.miniMaze, plus helpers that
 * rotate, push or lift game objects until they clear others. Tuning rates are read by name from
 * globalGameControls through ControlValue. CreateCave consults the floor grid, where tile values 5
 * and 7 mark entrances, and writes 2 into objectGrid for every cell it fills.
 * CheckCaveGridValidity shares the caveCheckedGrid field with its recursive flood fill and
 * rebuilds it before each check. CreateMiniMaze drives GenerateMazePath, which walks a doubled
 * grid using MiniMazeDirections, DelveMazeWay and StillSoundMazeWay.
 */
using UnityEngine;
public partial class WorldFunctions : MonoBehaviour {
	/// <summary>
	/// Looks up a named property on globalGameControls through PropertyOf and converts it to float,
	/// so each rate is read afresh on every call.
	/// </summary>
	private float ControlValue(string name){
		return System.Convert.ToSingle(PropertyOf(globalGameControls, name));
	}
	/// <summary>
	/// Returns -1 for no shrine, otherwise 0, 1 or 2 by cumulative thresholds on a second roll.
	/// Example with hpShrineRate 0.3 and mpShrineRate 0.3: a roll of 0.45 is past 0.3 but under
	/// 0.6, giving 1, and a roll of 0.7 gives 2.
	/// </summary>
	public virtual int GetShrineHere (){
		int shrGot;
		if (Random.value < ControlValue("shrineRoomRate")) {
			float isHp = Random.value;
			if (isHp < ControlValue("hpShrineRate"))	shrGot=0;	
			else if (isHp < ControlValue("hpShrineRate")+ControlValue("mpShrineRate")) shrGot=1;
			else shrGot=2;
		}
		else shrGot=-1;
		return shrGot;
	}
	/// <summary>
	/// Rebuilds room.miniMaze at room size and grows strands of cells inward from free corners,
	/// then scatters single-cell islands. objectGrid and miniMaze use room-local coordinates, while
	/// floor lookups add room.originX and room.originY.
	/// </summary>
	public virtual void CreateCave (Floor floor, Room room, int[,] objectGrid){
		room.miniMaze = new bool[room.sizeX,room.sizeY];
		var directions = new UnityScript.Lang.Array();
		int[] sider = null;
		bool sideFree = true;	
		//bottom
		sider=AdjacentTiles(floor,room.originX,room.originY);
		// A corner is usable only if no adjacent tile holds 5 or 7 and its objectGrid cell is
		// empty. Usable corners push codes in a fixed order: 3 for bottom-left, 2 for
		// bottom-right, 1 for top-right and 0 for top-left.
		for(var suba = 0; suba < sider.Length; suba++)if(sider[suba]==5||sider[suba]==7){sideFree = false;break;}
		if(objectGrid[0,0]!=0)sideFree = false;
		if(sideFree)directions.Push(3);
		sideFree = true;
		//right
		sider=AdjacentTiles(floor,room.originX+room.sizeX-1,room.originY);
		for(var subas = 0; subas < sider.Length; subas++)if(sider[subas]==5||sider[subas]==7){sideFree = false;break;}
		if(objectGrid[room.sizeX-1,0]!=0)sideFree = false;
		if(sideFree)directions.Push(2);	
		sideFree = true;
		//top
		sider=AdjacentTiles(floor,room.originX+room.sizeX-1,room.originY+room.sizeY-1);
		for(var subasf = 0; subasf < sider.Length; subasf++)if(sider[subasf]==5||sider[subasf]==7){sideFree = false;break;}
		if(objectGrid[room.sizeX-1,room.sizeY-1]!=0)sideFree = false;
		if(sideFree)directions.Push(1);
		sideFree = true;		
		//left
		sider=AdjacentTiles(floor,room.originX,room.originY+room.sizeY-1);
		for(var subaff = 0; subaff < sider.Length; subaff++)if(sider[subaff]==5||sider[subaff]==7){sideFree = false;break;}
		if(objectGrid[0,room.sizeY-1]!=0)sideFree = false;
		if(sideFree)directions.Push(0);
		var directionsAmount = directions.length;
		var picked = 0;
		// The int overload of Random.Range excludes its maximum, so 1 to 4 paths are planned; a
		// room whose sides sum to 6 gets at least 2.
		var plannedAmountOfPaths = Random.Range(1,5);
		if( (room.sizeX+room.sizeY)==6 )plannedAmountOfPaths = Mathf.Clamp(plannedAmountOfPaths,2,4);
		var levels = new UnityScript.Lang.Array();
		// Because the test is <=, one more corner than planned can be used, and the loop also
		// stops when corners run out. Shift takes corners in push order.
		for (var amoFrom = 0; amoFrom <= plannedAmountOfPaths && amoFrom<directionsAmount; amoFrom++){
			picked = System.Convert.ToInt32(directions.Shift());
			switch(picked){
				case 0:
					// Each Vector4 packs (stepX, stepY, startX, startY): the starting corner and
					// the unit steps pointing back into the room.
					levels.Push(new Vector4(1,-1,0,room.sizeY-1)); 
					break;
				case 1:	//начинаем сверху-справа
					levels.Push(new Vector4(-1,-1,room.sizeX-1,room.sizeY-1));
					break;
				case 2:	//начинаем справа-снизу
					levels.Push(new Vector4(-1,1,room.sizeX-1,0));
					break;
				case 3:	//поднимаем слева-снизу
					levels.Push(new Vector4(1,1,0,0));
					break;
			}
		}
		// normMiniGrid receives only strand cells, so the island pass tests candidates against
		// strands but not against other islands.
		var normMiniGrid = new bool[room.miniMaze.GetLength(0), room.miniMaze.GetLength(1)]; 
		var k2=0;
		var len1=0;
		var len3=0;
		var infoHereX=0;
		var infoHereY=0;
		var infoLeft=0;
		// k2 carries the height reached by the previous column and is not reset between corners.
		var legForInf = false;
		var step = false;
		for(var i = 0; i<levels.length; i++){
			var level = (Vector4)levels[i];
			int stepX = (int)level.x, stepY = (int)level.y, startX = (int)level.z, startY = (int)level.w;
			len1=0;
			//слева
			for(var j = 0; j<room.sizeX; j++){
				if(!EntranceNear(room.originX+startX+stepX*j,room.originY+startY,floor)&&
					objectGrid[startX+stepX*j,startY]==0)len1++;
				else break;
			}
			len3=0;
			//справа
			for(var jd = 0; jd<room.sizeY-1; jd++){
				if(!EntranceNear(room.originX+startX,room.originY+startY+stepY*jd,floor)&&
					objectGrid[startX,startY+stepY*jd]==0){len3++;
				}
				else break;
				legForInf=false;
				if((startY+stepY*(jd+1))<room.miniMaze.GetLength(1)&&
					(startY+stepY*(jd+1))>0){
					if(room.miniMaze[startX, (startY+stepY*(jd+1))]){
						legForInf = true;
					}
				}
				if(legForInf)break;
			}
			
			// Sets how many columns get a strand. A len1 of 5 gives Random.Range(3,5), so 3 or 4
			// columns; a len1 of 0 gives 0, and no strands are grown.
			var rand = Random.Range(Mathf.RoundToInt(len1*0.6f),len1);
			//ну и клеим капельки
			infoLeft = startX;
			for(var j0 = 0; j0 < rand; j0++){
				// Each strand height is random below len3, and a zero is raised to 1 half the
				// time. infoHereX walks the y coordinate in this loop.
				infoHereY = Random.Range(0,len3);
				if(infoHereY==0&&Random.value<0.5f)infoHereY=1;//нет луж-соседок у стены
				infoHereX = startY;//реинициализация
				
				int j2;
				for(j2 = 0; j2 < infoHereY; j2++){
					step = false;
					// A cell is left unmarked when the next cell along the column is already set.
					// Past the previous column's height, it is also left unmarked when either
					// diagonal neighbour of that next cell is set.
					if((infoHereX+stepY)<room.miniMaze.GetLength(1)&&(infoHereX+stepY)>=0){
						if(room.miniMaze[infoLeft,(infoHereX+stepY)])step = true;
						if(j2>=k2){
							//в полшагах по крайней мере 1
							//до этого был путь
							if((infoLeft-1)>=0&&room.miniMaze[infoLeft-1,(infoHereX+stepY)])step = true;
							if((infoLeft+1)<room.miniMaze.GetLength(0)&&room.miniMaze[infoLeft+1,(infoHereX+stepY)])step = true;
						}
					}
					if(!step)
					{
						room.miniMaze[infoLeft,infoHereX]=true;
						normMiniGrid[infoLeft,infoHereX]=true;
						objectGrid[infoLeft,infoHereX]=2;	
					}
					infoHereX=(infoHereX+stepY);
				}
				k2 = j2;
				infoLeft=(infoLeft+stepX);
			}
		}
		
		// Only interior cells are tried, which keeps the unchecked x±1 and y±1 reads of the two
		// neighbour tests inside the array.
		for(var i2 = 1; i2 < normMiniGrid.GetLength(0)-1; i2++){
			for(var j1 = 1; j1 < normMiniGrid.GetLength(1)-1; j1++){
				// Every candidate first needs a roll under caveIslandRate. A cell with no strand
				// among all eight neighbours is kept outright. One whose only strand neighbours
				// are diagonal needs a second roll under semiFreeCaveIslandRate.
				if(Random.value<ControlValue("caveIslandRate")){
					if(FreeInBooleanGrid(i2,j1,normMiniGrid))
					{
						room.miniMaze[i2,j1]=true;
						objectGrid[i2,j1]=2;	
					}
					else if(SemiFreeInBooleanGrid(i2,j1,normMiniGrid)&&Random.value<ControlValue("semiFreeCaveIslandRate"))
					{
						room.miniMaze[i2,j1]=true;
						objectGrid[i2,j1]=2;
					}
				}
			}
		}
	}
	/// <summary>
	/// Flood-fills from the first false cell in scan order and checks that the reachable region
	/// holds at least amountOfFreeTiles cells. If every cell is true, the count stays 0.
	/// </summary>
	public virtual bool CheckCaveGridValidity (bool[,] g, int amountOfFreeTiles ){
		caveCheckedGrid = new bool[g.GetLength(0),g.GetLength(1)];
		var legroo = 0;
		bool stops = false;
		for(var i = 0; i < g.GetLength(0) && !stops; i++){
			for(var j = 0; j < g.GetLength(1); j++){
				if(g[i,j])continue;
				legroo+=CheckCaveTileRecursively(i,j,g);
				stops = true;
				break;
			}
		}
		print(" walkable: "+legroo+" ,of free tiles "+amountOfFreeTiles);
		return legroo >= amountOfFreeTiles;
	}
	/// <summary>
	/// Counts free cells reachable from (x,y) through all eight neighbours. Each cell is marked
	/// visited before its neighbours are tried, so no cell is counted twice, and blocked or visited
	/// cells add 0. Example: a 2x2 grid with one true cell returns 3 from any free corner.
	/// </summary>
	public virtual int CheckCaveTileRecursively(int x, int y, bool[,] g){
		int count = 0;
		int q;
		if(g[x,y] || caveCheckedGrid[x,y]){
			caveCheckedGrid[x,y] = true;
			q = count;
		}
		else{
			caveCheckedGrid[x,y] = true;
			count=1;
			if(y<g.GetLength(1)-1){
				count+=CheckCaveTileRecursively(x,y+1,g);
				if(x<g.GetLength(0)-1)count+=CheckCaveTileRecursively(x+1,y+1,g);
				if(x>0)count+=CheckCaveTileRecursively(x-1,y+1,g);
			}
			if(x<g.GetLength(0)-1)count+=CheckCaveTileRecursively(x+1,y,g);
			if(y>0){
				count+=CheckCaveTileRecursively(x,y-1,g);
				if(x<g.GetLength(0)-1)count+=CheckCaveTileRecursively(x+1,y-1,g);
				if(x>0)count+=CheckCaveTileRecursively(x-1,y-1,g);
			}
			if(x>0)count+=CheckCaveTileRecursively(x-1,y,g);
			q = count;
		}
		return q;
	}
	//существование свободных соседок в булевой клетке
	public virtual bool FreeInBooleanGrid(int x, int y, bool[,] grid){
		int q;
		if(grid[x-1,y+1])q=0;
		else if(grid[x ,y+1])q=0;
		else if(grid[x+1,y+1])q=0;
		else if(grid[x+1,y])q=0;
		else if(grid[x+1,y-1])q=0;
		else if(grid[x ,y-1])q=0;
		else if(grid[x-1,y-1])q=0;
		else if(grid[x-1,y])q=0;
		else q=1;
		return q!=0;
	}
	/// <summary>
	/// The same test limited to the four orthogonal neighbours, with the same interior-only
	/// requirement.
	/// </summary>
	public virtual bool SemiFreeInBooleanGrid(int x, int y, bool[,] grid){
		int q;
		if(grid[x ,y+1])q=0;
		else if(grid[x+1,y])q=0;
		else if(grid[x ,y-1])q=0;
		else if(grid[x-1,y])q=0;
		else q=1;
		return q!=0;
	}
	public virtual bool EntOrSecEntHere(int x, int y, Floor floor){
		bool hey = EntranceHere(x,y,floor);
		if (!hey){
			hey = SecretEntranceHere(x,y,floor);
		}
		return hey;
	}
	public virtual bool EntranceHere(int x, int y, Floor floor){
		bool hey = floor.grid[x,y]==5;
		if (!hey){
			hey = floor.grid[x,y]==7;
		}
		return hey;
	}
	/// <summary>
	/// Matches only when both coordinates equal floor.secretEntrance.
	/// </summary>
	public virtual bool SecretEntranceHere(int x, int y, Floor floor){
		bool hey = (x==floor.secretEntrance.x);
		if (hey){
			hey = (y==floor.secretEntrance.y);
		}
		return hey;
	}
	/// <summary>
	/// Besides entrances, this also matches a noUpperWallGrid value of wallToDir+1 or
	/// 6-(wallToDir+1)%2. Worked out: wallToDir 0 accepts 1 or 5, 1 accepts 2 or 6, 2 accepts 3 or
	/// 5, and 3 accepts 4 or 6.
	/// </summary>
	public virtual bool EntSecEntOrUpEntHere(int x, int y, int wallToDir, Floor floor){
		bool hey = EntranceHere(x,y,floor);
		if (!hey){
			hey = SecretEntranceHere(x,y,floor);
		}
		if (!hey){
			hey = (noUpperWallGrid[x,y]==wallToDir+1);
		}
		if (!hey){
			hey = (noUpperWallGrid[x,y]==6-(wallToDir+1)%2);
		}
		return hey;
	}
	/// <summary>
	/// Tiles on the floor's outer border return false; inside it, the result is true as soon as any
	/// adjacent tile holds 5 or 7.
	/// </summary>
	public virtual bool EntranceNear(int x, int y, Floor floor){
		if(y<floor.grid.GetLength(1)-1 && y>=1 && x<floor.grid.GetLength(0)-1 && x>=1){
			bool hey = false;
			var subN = AdjacentTiles(floor,x,y);
			for (var que = 0; que<subN.Length; que++)
				if(subN[que] == 5 || subN[que] == 7)
					return true;
			return hey;
		}
		return false;
	}
	/// <summary>
	/// Even coordinates are cells and odd ones are the passages between them, so a 3x2 room gives a
	/// 5x3 grid. The value -123 matches no direction code, so each start has no preferred first
	/// move.
	/// </summary>
	public virtual void CreateMiniMaze (Room room){
		room.miniMaze = new bool[room.sizeX*2-1,room.sizeY*2-1];
		for(var i = 0; i < room.miniMaze.GetLength(0); i+=2){
			for(var j = 0; j < room.miniMaze.GetLength(1); j+=2){
				GenerateMazePath(room,i,j,-123);
			}
		}
	}
	/// <summary>
	/// Recursive backtracker over codes 0 (+y), 1 (+x), 2 (-y) and 3 (-x). It carves toward one
	/// open cell and recurses there. It then retries the remaining directions whose target is still
	/// unmarked, because the deeper recursion may have reached them.
	/// </summary>
	public virtual void GenerateMazePath(Room room, int x, int y, int lastDirection){
		var directionss = MiniMazeDirections(room,x,y);
		if (directionss.length>0){
			room.miniMaze[x,y] = true;
			var bends = false;
			int idi;
			// If lastDirection is open, a roll above miniMazeBendiness keeps the path straight.
			// Otherwise that entry is overwritten with entry 0, which removes it from the random
			// pick unless it was entry 0 itself.
			for(idi=0; idi < directionss.length; idi++)
				if(System.Convert.ToInt32(directionss[idi])==lastDirection) //путь может быть прямым
					if(Random.value>ControlValue("miniMazeBendiness"))bends = true;
					else directionss[idi]=directionss[0];
			var directionn = lastDirection;
			if(!bends)directionn=System.Convert.ToInt32(directionss[Random.Range(0,directionss.length)]);
			
			int[] infoBack = null;
			infoBack = DelveMazeWay(room,x,y,directionn);
			// The next cell is two grid steps away, since DelveMazeWay returns a unit offset.
			GenerateMazePath(room,x+infoBack[0]*2, y+infoBack[1]*2, directionn);
			
			for(var idi1 = 0; idi1 < directionss.length; idi1++)
				if(StillSoundMazeWay(room,x,y,System.Convert.ToInt32(directionss[idi1]))){
					infoBack = DelveMazeWay(room,x,y,System.Convert.ToInt32(directionss[idi1]));
					GenerateMazePath(room,x+infoBack[0]*2, y+infoBack[1]*2, System.Convert.ToInt32(directionss[idi1]));
				}
		}
		else if(!room.miniMaze[x,y])room.miniMaze[x,y] = true;//контроль выхода из массива
	}
	/// <summary>
	/// Maps a direction to a unit offset, marks the cell, the passage and the next cell, and
	/// returns the offset. Example: direction 3 from (4,2) marks (4,2), (3,2) and (2,2) and returns
	/// {-1,0}.
	/// </summary>
	public virtual int[] DelveMazeWay(Room room, int x, int y, int direction){
		var smallwstep = 1;//blue
		if(direction==2 || direction==3)smallwstep = -1;//red
		var smalllenx = 0;
		var smalllen = 0;
		if(direction==0||direction==2)smalllen=smallwstep;//создаем маленький проход в право/лево
		else smalllenx=smallwstep;//вверх/вних
		for(var il=0; il<3; il++)room.miniMaze[x+smalllenx*il,y+smalllen*il]=true;//и сразу же его "протаиваем"
		var inforeturn = new int[2];
		inforeturn[0]=smalllenx;
		inforeturn[1]=smalllen;
		return inforeturn;
	}
	/// <summary>
	/// Uses DelveMazeWay's direction mapping and returns true when the cell two steps away is
	/// unmarked; it does no bounds check.
	/// </summary>
	public virtual bool StillSoundMazeWay(Room room, int x, int y, int direction){
		var smallwsteps = 1;//blue
		if(direction==2 || direction==3)smallwsteps = -1;//red
		var smalllensx = 0;
		var smallle = 0;
		if(direction==0||direction==2)smallle=smallwsteps;//создаем маленький проход в право/лево
		else smalllensx=smallwsteps;//вверх/вних
		return !room.miniMaze[x+smalllensx*2,y+smallle*2];
	}
	/// <summary>
	/// Lists, in the order 0, 1, 2, 3, each direction whose passage and next cell are both inside
	/// the grid and unmarked.
	/// </summary>
	public virtual UnityScript.Lang.Array MiniMazeDirections(Room room, int x, int y){
		//2x2(1x1) path
		var directions = new UnityScript.Lang.Array();
		if(y+1<room.miniMaze.GetLength(1) && y+2<room.miniMaze.GetLength(1))if(!room.miniMaze[x,y+1] && !room.miniMaze[x,y+2])directions.Push(0);
		if(x+1<room.miniMaze.GetLength(0) && x+2<room.miniMaze.GetLength(0))if(!room.miniMaze[x+1,y] && !room.miniMaze[x+2,y])directions.Push(1);
		if(y-1>=0 && y-2>=0)if(!room.miniMaze[x,y-1] && !room.miniMaze[x,y-2])directions.Push(2);
		if(x-1>=0 && x-2>=0)if(!room.miniMaze[x-1,y] && !room.miniMaze[x-2,y])directions.Push(3);
		return directions;
	}
	/// <summary>
	/// Turns currentBO about its vertical axis until it overlaps none of boundsObjects, or until
	/// the accumulated step passes 360. Returns the final yaw truncated to an int.
	/// </summary>
	public virtual int RotateObjectUntilFree (UnityScript.Lang.Array boundsObjects, GameObject currentBO, Room room) {
		bool foot=default;
		// Random.Range with int arguments returns -1 or 0, and 0 becomes 1, so the turn direction
		// is -1 or +1.
		int smallstep = Mathf.RoundToInt(Random.Range(-1,1));
		if(smallstep==0)smallstep=1;
		int cir=0;
		while(!foot && Mathf.Abs(cir)<=360){
			foot = true;
			for(var i3 = 0; i3 < boundsObjects.length; i3++)
				if(currentBO.collider.bounds.Intersects((Bounds)PropertyOf(PropertyOf(boundsObjects[i3],"collider"),"bounds")))foot = false;
			if(!foot){
				// cir grows on each pass and is added to the current angle, so the turns compound.
				// With an objectBCrotationStep of 15, the totals reached are 0, 15, 45, 90.
				var turnTo = currentBO.transform.eulerAngles.y+cir;
				var pos =currentBO.transform.eulerAngles;
				pos.y = turnTo;
				currentBO.transform.eulerAngles = pos;
			}
			else{foot = true;break;}
			cir=(int)(cir+smallstep*objectBCrotationStep);
		}
		return (int)currentBO.transform.eulerAngles.y;
	}
	//смещает в сторону,относительно коллайдера
	public virtual void MoveObjectUntilFree (Room room, GameObject gameObject, UnityScript.Lang.Array wallColliders, WorldObject worldObject) {
		if(!gameObject.collider)return;
		if(worldObject!=null){
			if(worldObject.wOType == WorldObjectType.Shrine) return;
			if(worldObject.wOType == WorldObjectType.Trap) return;
		}
		bool stunt =default;
		bool fiddy =default;
		bool cheeky=default;
		Vector3 veckk =default;
		float bumpStep = 1;
		var maxBoundIndex = 0;//"не руками" индекс выступающего объекта		
		Vector3 boundCentre=default;
		Vector3 advanceSmall=default;
		// All three flags start false, so at least one pass runs; the loop ends once a single pass
		// finds every check clear.
		for(var i = 0; i<=objectMoveRetries && (!stunt || !fiddy || !cheeky); i++){//retry until free
			stunt = true;
			for(var i1 =0; i1<room.worldObjectInstances.length; i1++){
				var instanceObject = PropertyOf(room.worldObjectInstances[i1],"gameObject") as GameObject;
				if(instanceObject && //обязательно,на случай закрепления в 1 проверку и уничтожения
					instanceObject.collider &&
					instanceObject!=gameObject) //паранойя
						if(gameObject.collider.bounds.Intersects(instanceObject.collider.bounds)){
							stunt = false;
							// When several objects overlap, the object is pushed away from the one
							// with the highest index.
							maxBoundIndex = i1;
						}
			}
			if(!stunt){
				boundCentre = (PropertyOf(room.worldObjectInstances[maxBoundIndex],"gameObject") as GameObject).collider.bounds.center;
				veckk = (gameObject.transform.position-boundCentre).normalized;
				advanceSmall = Vector3.zero;
				// Only x and z change, by objectMoveStep plus 0.001 times the unit direction away
				// from the other collider's centre.
				advanceSmall.x=(objectMoveStep+0.001f)*veckk.x*bumpStep;
				advanceSmall.z=(objectMoveStep+0.001f)*veckk.z*bumpStep;
				gameObject.transform.position+=advanceSmall;
			}
			cheeky = true;
			//проверка стен на них:
			if(worldObject==null || !worldObject.@fixed)
			for(var i2 = 0; i2 < wallColliders.length; i2++)
				if(gameObject.collider.bounds.Intersects((Bounds)PropertyOf(PropertyOf(wallColliders[i2],"collider"),"bounds")))cheeky = false;
			if(!cheeky){
				// Wall overlaps push the object toward room.middlePosition rather than directly
				// away from the wall.
				veckk = (room.middlePosition-gameObject.transform.position).normalized;
				advanceSmall = Vector3.zero;
				advanceSmall.x=(objectMoveStep+0.001f)*veckk.x*bumpStep;
				advanceSmall.z=(objectMoveStep+0.001f)*veckk.z*bumpStep;
				gameObject.transform.position+=advanceSmall;
			}
			fiddy = true;
			//for the  worldNMEMarkers
			if(worldObject==null)
			for(var i3 = 0; i3 < room.worldNMEMarkers.length; i3++){
				var markerObject = PropertyOf(room.worldNMEMarkers[i3],"boundsObject") as GameObject;
				if(markerObject &&
					markerObject.collider &&
					markerObject!=gameObject) //паранойя
						if(gameObject.collider.bounds.Intersects(markerObject.collider.bounds)){
							fiddy = false;
							maxBoundIndex = i3;
						}
			}
			if(!fiddy){
				var markerBounds = PropertyOf(room.worldNMEMarkers[maxBoundIndex],"boundsObject") as GameObject;
				boundCentre = markerBounds.transform.position+(Vector3)PropertyOf(markerBounds.collider,"center");
				veckk = (gameObject.transform.position-boundCentre).normalized;
				advanceSmall = Vector3.zero;
				advanceSmall.x=(objectMoveStep+0.001f)*veckk.x*bumpStep;
				advanceSmall.z=(objectMoveStep+0.001f)*veckk.z*bumpStep;
				gameObject.transform.position+=advanceSmall;
			}
			// When i equals objectMoveRetries/2, later pushes are halved; with 10 retries, that
			// happens at i == 5.
			if(i==objectMoveRetries/2)bumpStep=0.50f;
		}
	}
	public virtual Vector3 FindProperObjectPosition (UnityScript.Lang.Array boundsObjects, GameObject currentBO, Room room) {
		Vector3 initBox=default;
		return initBox;
	}
	/// <summary>
	/// Sets y so the collider sits on top of surfaceObject's bounds, or at dungeonOrigin's height
	/// minus boxSize when there is no surface. Example: extents 0.5 and centre 0.5 give an objY of
	/// 0, and a surface at y 2 with extents 1 gives 3.001.
	/// </summary>
	public virtual Vector3 MoveObjectToSurface (GameObject currentBO, object position, GameObject surfaceObject) {
		var objY = currentBO.collider.bounds.extents.y - currentBO.collider.bounds.center.y;
		// position must hold a Vector3; unboxing any other type throws InvalidCastException.
		Vector3 endP = (Vector3)position;
		if(surfaceObject!=null){
			endP.y = objY+surfaceObject.transform.position.y+surfaceObject.collider.bounds.extents.y;
			endP.y+=0.001f;
		}
		else{
			endP.y = objY+dungeonOrigin.position.y-ControlValue("boxSize");
			endP.y+=0.001f;//из-за отсутствия места размещения на полу в объекте
		}
		return endP;}
}
