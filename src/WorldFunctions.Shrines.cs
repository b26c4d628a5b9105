/*
 * Builds shrine, altar, pit and scenery features into a room's grids during world generation, and
 * hands corridor cells off for object and enemy placement. AddExtraFeaturesToMasterGrid does
 * nothing for Library and Study rooms. On floor type 2 it first runs an extra pass for bubble
 * rooms that places paired shrine objects. A second pass then turns qualifying flat, even-height
 * cells into a blood altar, a -10 pit, a scenery feature or a cluster of shrine statues. The
 * usedGrid array is shared by both passes, so cells claimed by the first pass are skipped by the
 * second. AddObjectsAndEnemiesToAllCorridors scans the floor and calls
 * AddObjectsAndEnemiesToCorridor once per qualifying corridor cell.
 */
using UnityEngine;

//=================================================================================

public partial class WorldFunctions : MonoBehaviour {
	
	//-----------------------------------------------------------------------------
	
	public virtual void AddExtraFeaturesToMasterGrid(Floor floor, Room room){
		// Data fields:
		int a;
		int c;
		
		int d;
		int e;
		int f;
		int g;
		
		int h;
		int i;
		
		// m is the room's own masterGrid array, so writing -10 into m changes the room directly;
		// half of a cell's value is used as its height offset.
		int[,] m = room.masterGrid;
		
		Vector3 n;
		
		WorldObject r = null;
		WorldObjectInstance s = null;
		WorldObject t = null;
		
		// These small objects supply the random sub-objects; the bubble-room branch replaces them
		// with the floor's universal small objects.
		WorldObject[] v = floor.type.roomDetailTypes[2].objectsSmall;
		
		bool w;
		
		//=============================================
		
		if(room.detailType.architectureType==ArchitectureType.Library) return;
		if(room.detailType.architectureType==ArchitectureType.Study) return;
			
		//---------------------------------------------
		
		bool[,] usedGrid = new bool[m.GetLength(0),m.GetLength(1)];
		
		// This shrine-pair pass runs only on floor type index 2 in bubble rooms.
		if(floor.typeIndex==2 && room.detailType.architectureType==ArchitectureType.BubbleRoom){
			v = floor.type.smallWOsUniversal;
		
			// Both loops leave out the border rows and columns, so every a±1 and c±1 index stays
			// inside the grid.
			for(a=1; a<m.GetLength(0)-1; a++){
				for(c=1; c<m.GetLength(1)-1; c++){
					// The cell and the one below it must hold stairs code 0, 31 or 32.
					if(room.masterStairsGrid[a,c]!=0 && room.masterStairsGrid[a,c]!=31 && room.masterStairsGrid[a,c]!=32) continue;
					if(room.masterStairsGrid[a+1,c]!=0 && room.masterStairsGrid[a+1,c]!=31 && room.masterStairsGrid[a+1,c]!=32) continue;
					
					i = m[a,c];
					// The left and right neighbours and all three cells in row a+1 must match
					// height i, and none may hold code 5, which marks an occupied cell.
					if(m[a,(c+1)]!=i || room.masterStairsGrid[a,(c+1)]==5) continue;
					if(m[a,(c-1)]!=i || room.masterStairsGrid[a,(c-1)]==5) continue;
					if(m[(a+1),c]!=i || room.masterStairsGrid[(a+1),c]==5) continue;
					if(m[(a+1),(c+1)]!=i || room.masterStairsGrid[(a+1),(c+1)]==5) continue;
					if(m[(a+1),(c-1)]!=i || room.masterStairsGrid[(a+1),(c-1)]==5) continue;
					if(room.masterStairsGrid[a,(c+1)]==3 || room.masterStairsGrid[a,(c+1)]==4) continue;
					
					if(Random.value<0.66f){
						usedGrid[a,c] = true;
						
						// Cell (a,c) gets 41 and (a+1,c) gets 43. The super grid is indexed by
						// adding origin minus comboSystemOrigin, so a=3, originX=10 and
						// comboSystemOriginX=8 give index 5.
						room.masterStairsGrid[a,c] = 41;	
						if(room.superMasterStairsGrid!=null)
							room.superMasterStairsGrid[(a + room.originX - room.comboSystemOriginX),(c + room.originY - room.comboSystemOriginY)] = 41;
						
						room.masterStairsGrid[a+1,c] = 43;
						if(room.superMasterStairsGrid!=null)
							room.superMasterStairsGrid[(a+1 + room.originX - room.comboSystemOriginX),(c + room.originY - room.comboSystemOriginY)] = 43;
						
						n = P((a + room.originX), (c + room.originY), 0);
						n.y += (float)room.masterGrid[a,c] / 2.0f;
						
						// If the cell to the left took a shrine earlier in this pass, shrine 18 is
						// placed; otherwise shrine 19 is placed.
						if(usedGrid[a,c-1]){
							h = 18;
							r = floor.type.shrines[h];
							
							AddWorldObjectInstance(
								room,
								n,
								Quaternion.identity,
								r,
								h,
								true,
								new Vector2(room.originX+a,room.originY+c),
								null
							);
						
						}
						else{
							h = 19;
							r = floor.type.shrines[h];
							
							AddWorldObjectInstance(
								room,
								n,
								Quaternion.identity,
								r,
								h,
								true,
								new Vector2(room.originX+a,room.originY+c),
								null
							);
						}
						
						// Each marker of the new shrine gets a sub-object with probability 0.34.
						// Its position.x stores the marker index, not a coordinate. The sub-object
						// is pushed onto the most recently added instance, which is the shrine
						// just placed.
						for(d=0; d<r.sOMarkerAmount; d++){
							if(Random.value>=0.66f){
								s = new WorldObjectInstance();
								s.sizeBracket = 0;
								
								h = Random.Range(0,v.Length);
								
								t = v[h];
								
								s.rotation = Quaternion.Euler(0,Random.Range(0,360),0);
								s.position = new Vector3(d,0,0);
								s.worldObject = t;
								s.worldObjectIndex = h;
								
								((dynamic)room.worldObjectInstances[room.worldObjectInstances.length-1]).subObjects.Push(s);
							}
						}
					}
				}
			}
		}
		
		for(a=1; a<m.GetLength(0)-1; a++){
			for(c=1; c<m.GetLength(1)-1; c++){
				// Cells already claimed by the bubble-room pass are skipped.
				if(usedGrid[a,c]) continue;
			
				if(room.extraGrid!=null && room.extraGrid[a,c].y==-5) continue;
			
				// Only cells with an even value qualify, so i/2 below is always a whole height.
				if(m[a,c]%2!=0) continue;
				
				i = m[a,c];
				// The whole 3x3 neighbourhood must match height i with no code 5. The four
				// orthogonal neighbours must also not be in usedGrid.
				if(m[a,(c+1)]!=i || room.masterStairsGrid[a,(c+1)]==5 || usedGrid[a,(c+1)]) continue;
				if(m[a,(c-1)]!=i || room.masterStairsGrid[a,(c-1)]==5 || usedGrid[a,(c-1)]) continue;
				if(m[(a+1),c]!=i || room.masterStairsGrid[(a+1),c]==5 || usedGrid[(a+1),c]) continue;
				if(m[(a+1),(c+1)]!=i || room.masterStairsGrid[(a+1),(c+1)]==5) continue;
				if(m[(a+1),(c-1)]!=i || room.masterStairsGrid[(a+1),(c-1)]==5) continue;
				if(m[(a-1),(c-1)]!=i || room.masterStairsGrid[(a-1),(c-1)]==5) continue;
				if(m[(a-1),c]!=i || room.masterStairsGrid[(a-1),c]==5 || usedGrid[(a-1),c]) continue;
				if(m[(a-1),(c+1)]!=i || room.masterStairsGrid[(a-1),(c+1)]==5) continue;
				
				//---------------------------------------------
			
				if(Random.value < 0.4f || floor.typeIndex!=0){
				// Because altarSet is set here, each floor gets at most one altar.
				if(floor.isAltarFloor && floor.altarSet==false && Random.value<0.4f){
					//Blood Altar:
					floor.altarSet = true;
					
					n = P((room.originX + a),(room.originY + c),0);
					// The height offset is scaled by 100, so a cell value of 4 lifts the altar by
					// 200.
					n.y = n.y + (100 * ((float)room.masterGrid[a,c] / 2.0f));
					
					h = 3;
					// Shrine 3 is the default. Shrine 13 is used when the floor number has reached
					// bloodAltarMinFloor and a random roll falls below bloodAltarRate.
					if(((dynamic)globalGameControls).bloodAltarMinFloor <= floor.number && Random.value < ((dynamic)globalGameControls).bloodAltarRate) h = 13;
					
					r = floor.type.shrines[h];
					
					AddWorldObjectInstance(
						room,
						n,
						Quaternion.Euler(0,Random.value * 360,0),
						r,
						h,
						true,
						new Vector2(room.originX+a,room.originY+c),
						null
					);
					
					// objectGrid is created at room size the first time something needs it.
					if(room.objectGrid==null)
						room.objectGrid = new int[room.sizeX,room.sizeY];
					room.objectGrid[a,c] = 4;
					// Setting code 5 makes later cells that border this one fail the neighbour
					// checks above.
					room.masterStairsGrid[a,c] = 5;
					if(room.superMasterStairsGrid!=null)
						room.superMasterStairsGrid[(a + room.originX - room.comboSystemOriginX),(c + room.originY - room.comboSystemOriginY)] = 5;
				}
				else{
					// The cell becomes a -10 pit in the room grid, the world ground grid and the
					// super grid, and gets a random rail setting from 0 to 3.
					m[a,c] = -10;
					groundLevelGrid[(a + room.originX),(c + room.originY)] = -10;
					if(room.superMasterGrid!=null)
						room.superMasterGrid[(a + room.originX - room.comboSystemOriginX),(c + room.originY - room.comboSystemOriginY)] = -10;
					SetNoRailGridAt((a + room.originX),(c + room.originY),Random.Range(0,4));
				}
				}
				else{
					// w becomes true when any orthogonal neighbour is marked -5 in extraGrid,
					// which blocks scenery here.
					w = false;
					if(room.extraGrid!=null)
						if(room.extraGrid[a,(c+1)].y==-5 || room.extraGrid[a,(c-1)].y==-5 || room.extraGrid[(a+1),c].y==-5 || room.extraGrid[(a-1),c].y==-5)
							w = true;
					
					if(Random.value < 0.3f && w==false){
						//Scenery Object:
						addEnvFeaturesGrid[(a + room.originX),(c + room.originY)] = (32 + (i/2));
						room.masterStairsGrid[a,c] = 5;
						if(room.superMasterStairsGrid!=null)
							room.superMasterStairsGrid[(a + room.originX - room.comboSystemOriginX),(c + room.originY - room.comboSystemOriginY)] = 5;
						
						if(room.detailType.architectureType==ArchitectureType.MasterRoom){
							if(room.objectGrid==null)
								room.objectGrid = new int[room.sizeX,room.sizeY];
							room.objectGrid[a,c] = 2;
						}
					}
					else{
						//Shrine Statues:
						
						room.masterStairsGrid[a,c] = 5;
						if(room.superMasterStairsGrid!=null)
							room.superMasterStairsGrid[(a + room.originX - room.comboSystemOriginX),(c + room.originY - room.comboSystemOriginY)] = 5;
						
						if(room.objectGrid==null)
							room.objectGrid = new int[room.sizeX,room.sizeY];
						room.objectGrid[a,c] = 2;
						
						// Statue cells get code 30 plus the height, so a cell value of 6 gives 33.
						addEnvFeaturesGrid[(a + room.originX),(c + room.originY)] = (30 + (i/2));
						
						n = P((a + room.originX),(c + room.originY),(i/2));
						
						// Random.Range with ints excludes the upper bound, so 1 to 3 copies of
						// shrine 20 are stacked.
						f = Random.Range(1,4);
						for(d=0; d<f; d++){
							AddWorldObjectInstance(
								room,
								n,
								Quaternion.Euler(0,Random.Range(0,360),0),
								floor.type.shrines[20],
								20,
								true,
								new Vector2(a + room.originX,c + room.originY),
								null
							);
						}
						
						f = Random.Range(1,4);
						g = Random.Range(0,360);
						// The 1 to 3 shrines of type 18 or 19 start at a random angle, and each
						// next one turns by 60 to 120 degrees.
						for(d=0; d<f; d++){
							r = floor.type.shrines[(18 + Random.Range(0,2))];	
							
							AddWorldObjectInstance(
								room,
								n,
								Quaternion.Euler(0,g,0),
								r,
								20,
								true,
								new Vector2(a + room.originX,c + room.originY),
								null
							);
							
							g += Random.Range(60,121);
							
							for(e=0; e<r.sOMarkerAmount; e++){
								if(Random.value>=0.666f){
									s = new WorldObjectInstance();
									s.sizeBracket = 0;
									
									// Only the first three entries of v are picked from here.
									h = Random.Range(0,3);
									
									t = v[h];
									
									s.rotation = Quaternion.identity;
									s.position = new Vector3(e,0,0);
									s.worldObject = t;
									s.worldObjectIndex = h;
									
									((dynamic)room.worldObjectInstances[room.worldObjectInstances.length-1]).subObjects.Push(s);
								}
							}
						}
					}
				}
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	
	public virtual void AddObjectsAndEnemiesToAllCorridors(Floor floor, WorldParameters worldParameters){
		int a = 0;
		
		// Border cells of the floor are not scanned.
		for(int x = 1; x < worldParameters.floorSizeX - 1; x++){
			for(int y = 1; y < worldParameters.floorSizeY - 1; y++){
				// A cell qualifies when its floor grid value is 6 and its slope is 0. indexGrid
				// supplies the index of the corridor it belongs to, so a corridor is visited once
				// for every such cell.
				if(floor.grid[x,y]==6 && slopeGrid[x,y]==0){
					a = floor.indexGrid[x,y];
					
					AddObjectsAndEnemiesToCorridor(
						floor,
						floor.corridors[a],
						worldParameters,
						x,
						y
					);
				}
			}
		}
	}
}
