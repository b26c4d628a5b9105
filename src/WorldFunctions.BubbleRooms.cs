/*
 * Carves the four corners of a rectangular room into raised blocks, pits or half pits, records the
 * per-corner choices in a BubbleRoomData, and places pillars and shrine objects around them.
 * CreateBubbleRoom writes room-local grids (masterGrid, masterStairsGrid, objectGrid, extraGrid),
 * indexed by floor position minus the room origin, and reads the surrounding floor grid for
 * connector cells of value 3 and for entrances. When the room has combo partners, it also reads
 * and writes superMasterGrid and superMasterStairsGrid, indexed by floor position minus the combo
 * system origin, so that levels meet at the connectors. The steps run in a fixed order: corner
 * types and extents decide access and stairs, those decide stair codes and pillar spots, and the
 * room grids are copied into the combo and ground-level grids before pillars are placed.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class WorldFunctions : MonoBehaviour
{
	/// <summary>
	/// Replaces the room's masterGrid, masterStairsGrid, objectGrid and extraGrid on every call and
	/// assigns room.bubbleRoomData only at the very end. The room needs at least one floor cell on
	/// every side, and a combo room needs one more combo-grid cell beyond that; otherwise the edge
	/// scans index out of range.
	/// </summary>
	public void CreateBubbleRoom (Floor floor, Room room)
	{
		// Holds the per-corner results until they are stored on the room at the end.
		BubbleRoomData roomData = new BubbleRoomData ();
		room.masterGrid = new int[room.sizeX, room.sizeY];
		room.masterStairsGrid = new int[room.sizeX, room.sizeY];
		room.objectGrid = new int[room.sizeX, room.sizeY];
		
		// Each per-corner array is indexed by the corner numbering of cornerPositions below.
		roomData.cornerTypes = new int[4];
		roomData.areRoundCorners = new bool[4];
		roomData.cornerExtents = new Vector2[4];
		roomData.cornerHeight = new int[4];
		roomData.cornerStairs = new bool[4];
		roomData.cornerHasAccess = new bool[4];
		
		int xI = 0;
		int yI = 0;
		int xH = 0;
		int yH = 0;

		// Corner 0 is (max x, max y), 1 is (max x, min y), 2 is (min x, min y) and 3 is (min x,
		// max y), all in floor coordinates. Consecutive indices are adjacent corners, so (i+1)%4
		// and i-1 are neighbours and (i+2)%4 is the opposite corner.
		Vector2[] cornerPositions = new Vector2[] {new Vector2(room.originX+(room.sizeX-1), room.originY+(room.sizeY-1)), new Vector2(room.originX+(room.sizeX-1), room.originY),
										new Vector2(room.originX, room.originY), new Vector2(room.originX, room.originY+(room.sizeY-1))};
			
		// The unit step from each corner into the room on both axes. Corner 0 steps by (-1,-1), so
		// corner + incs*k walks diagonally inward.
		Vector2[] incs = new Vector2[] {new Vector2(-1,-1), new Vector2(-1,1), new Vector2(1,1), new Vector2(1,-1)};
		// Two outward steps per corner, packed as (x,y) and (z,w): the first crosses the
		// horizontal wall and the second the vertical wall. For example, corner 0 uses (0,1) and
		// (1,0).
		Vector4[] wallIncs = new Vector4[] {new Vector4(0,1,1,0), new Vector4(0,-1,1,0), new Vector4(0,-1,-1,0), new Vector4(0,1,-1,0)};
		bool[] hasCorner = new bool[4];
		
		// extraGrid.y marks claimed cells: 1 for raised cells, and -5 for sunk or reserved cells.
		// extraGrid.x receives cornerPriorities values. A new grid is all zero, and every corner
		// test treats 0 as free.
		room.extraGrid = new Vector2[room.sizeX, room.sizeY];
			
		int x;
		int y;
		int i;
		int j;
		
		// Sixteen values, read four at a time from index i*4. Each value goes to one cell of a
		// corner's 2x2 block, in the order the fill loops visit the cells (x outer, y inner).
		int[] cornerPriorities = new int[] {0, 1, 3, 2, 0, 7, 9, 8, 0, 12, 11, 10, 0, 6, 5, 4};
		// Room-local cells just inside a connector whose far side in the combo grid is 2. A corner
		// that covers one of these cells is forced to type 2 or 3.
		bool[,] occupiedSpaces = new bool[room.sizeX, room.sizeY];
		// Starts at -1 when no connector is seen. It becomes 2 if any connector's far side is 2;
		// otherwise it becomes 0 when a far side is 0 or has a negative stairs value.
		int comboRoomStairs = -1;
		// Holds the smallest non-negative superMasterGrid value found beyond any connector; 1000
		// means none was found.
		int comboRoomStairsDir = 1000;
		
		// Each entry is (floor x, floor y, outward dx, outward dy) for a connector cell just
		// outside the room. Subtracting (dx,dy) gives the room's edge cell, and adding it gives
		// the cell beyond, in the partner room.
		List<Vector4> stairsFoundSpaces = new List<Vector4>();
		
		if (room.comboPartners.length > 0)
		{
			print("::-.- ROOM COMBOSYSTEMORIGIN "+new Vector2(room.comboSystemOriginX, room.comboSystemOriginY)+" ::: ROOM ORIGIN "+new Vector2(room.originX, room.originY));
		
			int tempGetStairsInt;
			int tempGetStairsDir;
		
			for (x = 0; x < room.sizeX; x ++)
			{
				y = -1;
				// The combo lookups read one step further out than the connector, hence the extra
				// -1 on the y index.
				if (floor.grid[x+room.originX, y+room.originY] == 3)
				{
					stairsFoundSpaces.Add(new Vector4(room.originX+x, room.originY+y, 0, -1));
					
					tempGetStairsInt = room.superMasterGrid[x+room.originX-room.comboSystemOriginX, y+room.originY-room.comboSystemOriginY-1];
					tempGetStairsDir = room.superMasterStairsGrid[x+room.originX-room.comboSystemOriginX, y+room.originY-room.comboSystemOriginY-1];
					if (tempGetStairsInt >= 0)
						comboRoomStairsDir = Mathf.Min(comboRoomStairsDir, tempGetStairsInt);
					
					// A far side of 2 marks the room cell just inside the connector (y+1 is row
					// 0), so a corner covering it must be raised.
					if (tempGetStairsInt == 2)
					{
						occupiedSpaces[x, y+1] = true;
						comboRoomStairs = 2;
					}
					else if (tempGetStairsInt == 0 || tempGetStairsDir < 0)
						comboRoomStairs = Mathf.Max(comboRoomStairs, 0);
				}

				// The same test on the row above the room: the far side is at y+1, and the inner
				// cell is row sizeY-1.
				y = room.sizeY;
				if (floor.grid[x+room.originX, y+room.originY] == 3)
				{
					stairsFoundSpaces.Add(new Vector4(room.originX+x, room.originY+y, 0, 1));

					tempGetStairsInt = room.superMasterGrid[x+room.originX-room.comboSystemOriginX, y+room.originY-room.comboSystemOriginY+1];
					tempGetStairsDir = room.superMasterStairsGrid[x+room.originX-room.comboSystemOriginX, y+room.originY-room.comboSystemOriginY+1];
					if (tempGetStairsInt >= 0)
						comboRoomStairsDir = Mathf.Min(comboRoomStairsDir, tempGetStairsInt);
						
					if (tempGetStairsInt == 2)
					{
						occupiedSpaces[x, y-1] = true;
						comboRoomStairs = 2;
					}
					else if (tempGetStairsInt == 0 || tempGetStairsDir < 0)
						comboRoomStairs = Mathf.Max(comboRoomStairs, 0);
				}
			}
			// The same scan on the columns left and right of the room, with the outward step along
			// x.
			for (y = 0; y < room.sizeY; y ++)
			{
				x = -1;
				if (floor.grid[x+room.originX, y+room.originY] == 3)
				{
					stairsFoundSpaces.Add(new Vector4(room.originX+x, room.originY+y, -1, 0));

					tempGetStairsInt = room.superMasterGrid[x+room.originX-room.comboSystemOriginX-1, y+room.originY-room.comboSystemOriginY];
					tempGetStairsDir = room.superMasterStairsGrid[x+room.originX-room.comboSystemOriginX-1, y+room.originY-room.comboSystemOriginY];
					if (tempGetStairsInt >= 0)
						comboRoomStairsDir = Mathf.Min(comboRoomStairsDir, tempGetStairsInt);
						
					if (tempGetStairsInt == 2)
					{
						occupiedSpaces[x+1, y] = true;
						comboRoomStairs = 2;
					}
					else if (tempGetStairsInt == 0 || tempGetStairsDir < 0)
						comboRoomStairs = Mathf.Max(comboRoomStairs, 0);
				}

				x = room.sizeX;
				if (floor.grid[x+room.originX, y+room.originY] == 3)
				{
					stairsFoundSpaces.Add(new Vector4(room.originX+x, room.originY+y, 1, 0));

					tempGetStairsInt = room.superMasterGrid[x+room.originX-room.comboSystemOriginX+1, y+room.originY-room.comboSystemOriginY];
					tempGetStairsDir = room.superMasterStairsGrid[x+room.originX-room.comboSystemOriginX+1, y+room.originY-room.comboSystemOriginY];
					if (tempGetStairsInt >= 0)
						comboRoomStairsDir = Mathf.Min(comboRoomStairsDir, tempGetStairsInt);
						
					if (tempGetStairsInt == 2)
					{
						occupiedSpaces[x-1, y] = true;
						comboRoomStairs = 2;
					}
					else if (tempGetStairsInt == 0 || tempGetStairsDir < 0)
						comboRoomStairs = Mathf.Max(comboRoomStairs, 0);
				}
			}
		}
	
		// Draws 0..3 without repeats into shuffleArray, giving a random order for processing the
		// corners. The order matters because each corner claims extraGrid cells that later corners
		// test.
		int[] shuffleArray = new int[4];
		List<int> shuffleList = new List<int>();
		shuffleList.Add(0);
		shuffleList.Add(1);
		shuffleList.Add(2);
		shuffleList.Add(3);
		
		int tempShuffleInt;
		
		for (i = 0; i < 4; i ++)
		{
			tempShuffleInt = Random.Range(0, shuffleList.Count);
			shuffleArray[i] = shuffleList[tempShuffleInt];
			shuffleList.RemoveAt(tempShuffleInt);
		}
		

		// i is the corner index; j is only its position in the shuffled order.
		for (j = 0; j < 4; j ++)
		{
			i = shuffleArray[j];
			// An entrance just outside either wall at the corner rules out raised blocks and pits;
			// only types 7, 6 or 1 are possible here.
			if (EntOrSecEntHere((int)(cornerPositions[i].x + wallIncs[i].x), (int)(cornerPositions[i].y + wallIncs[i].y), floor)
			|| EntOrSecEntHere((int)(cornerPositions[i].x + wallIncs[i].z), (int)(cornerPositions[i].y + wallIncs[i].w), floor))
			{
				// Random.value < 0.8 and an unclaimed diagonal cell give type 7 or 6. Otherwise
				// the corner becomes plain type 1.
				if (!(Random.value >= 0.8f) && room.extraGrid[(int)(cornerPositions[i].x + incs[i].x - room.originX), (int)(cornerPositions[i].y + incs[i].y - room.originY)].y == 0)
				{
					// Type 7 is possible only when floor.typeIndex is 0. It gets height 1 and
					// marks both edge neighbours of the corner with extraGrid.y = 1.
					if (!(Random.value >= 0.5f) && floor.typeIndex == 0)
					{
						roomData.cornerTypes[i] = 7;
						roomData.cornerHeight[i] = 1;
						
						room.extraGrid[(int)(cornerPositions[i].x + incs[i].x - room.originX), (int)(cornerPositions[i].y - room.originY)].y = 1;
						room.extraGrid[(int)(cornerPositions[i].x - room.originX), (int)(cornerPositions[i].y + incs[i].y - room.originY)].y = 1;
					}
					else
						roomData.cornerTypes[i] = 6;
					// Claims the diagonal cell with -5 for both types 7 and 6, so later corners
					// treat it as taken.
					room.extraGrid[(int)(cornerPositions[i].x + incs[i].x - room.originX), (int)(cornerPositions[i].y + incs[i].y - room.originY)].y = -5;
				}
				else
					roomData.cornerTypes[i] = 1;
			}
			else
			{
				// If another corner already claimed the diagonal cell, this corner keeps its
				// default type 0 and skips all further setup. The +2 lookup below needs the room
				// to be at least 3 cells on each axis.
				if (room.extraGrid[(int)(cornerPositions[i].x + incs[i].x - room.originX), (int)(cornerPositions[i].y + incs[i].y - room.originY)].y != 0)
					continue;
				
				if (room.extraGrid[(int)(cornerPositions[i].x + incs[i].x*2 - room.originX), (int)(cornerPositions[i].y + incs[i].y*2 - room.originY)].y != 0)
				{
					roomData.cornerTypes[i] = 1;
					continue;
				}
				
				//if corner is removed from a Pit, then we must also not allow lots of empty space which could be platformed
				if (floor.typeIndex == 2)
				{
					if (room.sizeX > 3 && room.extraGrid[(int)(cornerPositions[i].x + incs[i].x*3 - room.originX), (int)(cornerPositions[i].y - room.originY)].y != 0)
					{
						roomData.cornerTypes[i] = 1;
						continue;
					}
					if (room.sizeY > 3 && room.extraGrid[(int)(cornerPositions[i].x - room.originX), (int)(cornerPositions[i].y + incs[i].y*3 - room.originY)].y != 0)
					{
						roomData.cornerTypes[i] = 1;
						continue;
					}
				}

				// One candidate type is picked uniformly, so each added option lowers the odds of
				// the others.
				List<int> cornerOptions = new List<int>();
				cornerOptions.Add(Corner.RoundPlatform);
				cornerOptions.Add(Corner.RectPlatform);
				
				// In a combo room, a pit and a round corner are allowed only if none of the four
				// outside cells flanking the corner is a connector.
				if (room.comboPartners.length > 0)
				{
					if (floor.grid[(int)cornerPositions[i].x, (int)(cornerPositions[i].y + wallIncs[i].y)] != 3
					&& floor.grid[(int)(cornerPositions[i].x + incs[i].x), (int)(cornerPositions[i].y + wallIncs[i].y)] != 3
					&& floor.grid[(int)(cornerPositions[i].x + wallIncs[i].z), (int)cornerPositions[i].y] != 3
					&& floor.grid[(int)(cornerPositions[i].x + wallIncs[i].z), (int)(cornerPositions[i].y + incs[i].y)] != 3)
					{
						roomData.areRoundCorners[i] = (Random.value < 0.5f);
						
						cornerOptions.Add(Corner.RectPit);
						
						hasCorner[i] = true;
					}
				}
				else
				{
					roomData.areRoundCorners[i] = (Random.value < 0.5f);
					hasCorner[i] = true;
					cornerOptions.Add(Corner.RectPit);
				}
				
				xH = 2;
				yH = 2;
				
				if (room.sizeX > 3 && room.extraGrid[(int)(cornerPositions[i].x + incs[i].x*3 - room.originX),
				(int)(cornerPositions[i].y - room.originY)].y != 0)
					xH = 2;
				if (room.sizeY > 3 && room.extraGrid[(int)(cornerPositions[i].x - room.originX),
				(int)(cornerPositions[i].y + incs[i].y*3 - room.originY)].y != 0)
					yH = 2;
				
				// On floors with typeIndex 2, the block can grow to 3 cells along an axis longer
				// than 3. It is cut back to 2 when an entrance lies outside the wall at the second
				// cell from the corner.
				if (floor.typeIndex == 2)
				{
					if (room.sizeX > 3)
					{
						xH = 3;
						if (EntOrSecEntHere((int)(cornerPositions[i].x + incs[i].x*3), (int)(cornerPositions[i].y + wallIncs[i].y), floor))
						{
							xH = 3;
						}
						if (EntOrSecEntHere((int)(cornerPositions[i].x + incs[i].x*2), (int)(cornerPositions[i].y + wallIncs[i].y), floor))
						{
							xH = 2;
						}
					}
					if (room.sizeY > 3)
					{
						yH = 3;
						if (EntOrSecEntHere((int)(cornerPositions[i].x + wallIncs[i].z), (int)(cornerPositions[i].y + incs[i].y*3), floor))
						{
							yH = 3;
						}
						if (EntOrSecEntHere((int)(cornerPositions[i].x + wallIncs[i].z), (int)(cornerPositions[i].y + incs[i].y*2), floor))
						{
							yH = 2;
						}
					}

					
					// Lowers yH to the first claimed row met in any column, so the xH by yH block
					// avoids earlier claims. For example, a claim at (0,1) gives yH = 1. The next
					// loop then cuts xH back at the first column that still holds a claim.
					for (x = 0; x < xH; x ++)
					{
						for (y = 0; y < yH; y ++)
						{
							if (room.extraGrid[(int)(cornerPositions[i].x + incs[i].x*x - room.originX),
							(int)(cornerPositions[i].y + incs[i].y*y - room.originY)].y != 0)
							{
								yH = y;
								break;
							}
						}
					}
					
					for (x = 0; x < xH; x ++)
					{
						for (y = 0; y < yH; y ++)
						{
							if (room.extraGrid[(int)(cornerPositions[i].x + incs[i].x*x - room.originX),
							(int)(cornerPositions[i].y + incs[i].y*y - room.originY)].y != 0)
							{
								xH = x;
								break;
							}
						}
					}
					
					// Keeps at least one row and one column of the room outside the block.
					xH = Mathf.Min(xH, room.sizeX-1);
					yH = Mathf.Min(yH, room.sizeY-1);
					
					//	rarely, pit corners can be variable sizes
					if (xH > 2 || yH > 2)
						cornerOptions.Add(Corner.RoundPlatformVariable);
				}
				
				// The pick can still be overridden below when a connector needs a raised cell
				// here.
				roomData.cornerTypes[i] = cornerOptions[Random.Range(0, cornerOptions.Count)];
				
				// A raised connector cell at the corner or next to it along either wall forces a
				// raised type: 3 with 30% chance, otherwise 2.
				if (occupiedSpaces[(int)(cornerPositions[i].x - room.originX), (int)(cornerPositions[i].y - room.originY)]
				|| occupiedSpaces[(int)(cornerPositions[i].x + incs[i].x - room.originX), (int)(cornerPositions[i].y - room.originY)]
				|| occupiedSpaces[(int)(cornerPositions[i].x - room.originX), (int)(cornerPositions[i].y + incs[i].y - room.originY)])
				{
					if (!(Random.value >= 0.3f))
						roomData.cornerTypes[i] = 3;
					else
						roomData.cornerTypes[i] = 2;
				}
				
				// The defaults give a raised 2x2 block with extraGrid.y = 1 and masterGrid = 2.
				// Type 5 instead sinks its cells by -5, which writes masterGrid = -10.
				int cornerExtentXInc = 1;
				int cornerExtentAMin = 2;
				int cornerExtentBMin = 2;
				
				if (roomData.cornerTypes[i] == 5)
				{
					cornerExtentAMin = 1;
					cornerExtentBMin = 1;
					cornerExtentXInc = -5;
					xH = 2;
					yH = 2;
				}
				// Only types 5, 9 and 10 get random extents. Int Random.Range excludes its upper
				// bound, so a minimum of 2 with xH = 3 yields 2 or 3.
				if (roomData.cornerTypes[i] == 5 || roomData.cornerTypes[i] == 9 || roomData.cornerTypes[i] == 10)
				{
					roomData.cornerExtents[i].x = Random.Range(cornerExtentAMin, xH+1);
					roomData.cornerExtents[i].y = Random.Range(cornerExtentBMin, yH+1);
				}
				else
				{
					roomData.cornerExtents[i].x = 2;
					roomData.cornerExtents[i].y = 2;
				}
				
				// Only type 2 advances chasmI. Type 2 always has 2x2 extents, so it uses exactly
				// this corner's four cornerPriorities entries.
				int chasmI = i*4;
				for (xI = 0; xI < roomData.cornerExtents[i].x; xI ++)
				{
					for (yI = 0; yI < roomData.cornerExtents[i].y; yI ++)
					{
						// Claims every cell of the extents rectangle, so later corners see it.
						room.extraGrid[(int)(cornerPositions[i].x + incs[i].x*xI - room.originX), (int)(cornerPositions[i].y + incs[i].y*yI - room.originY)].y = cornerExtentXInc;
						room.masterGrid[(int)(cornerPositions[i].x + incs[i].x*xI - room.originX), (int)(cornerPositions[i].y + incs[i].y*yI - room.originY)] = cornerExtentXInc*2;
						
						if (roomData.cornerTypes[i] == 2)
						{
							room.extraGrid[(int)(cornerPositions[i].x + incs[i].x*xI - room.originX), (int)(cornerPositions[i].y + incs[i].y*yI - room.originY)].x = cornerPriorities[chasmI];
							
							room.objectGrid[(int)(cornerPositions[i].x + incs[i].x*xI - room.originX), (int)(cornerPositions[i].y + incs[i].y*yI - room.originY)] = 100;
							
							chasmI ++;
						}
						else if (roomData.cornerTypes[i] == 3)
						{
							room.masterGrid[(int)(cornerPositions[i].x + incs[i].x*xI - room.originX), (int)(cornerPositions[i].y + incs[i].y*yI - room.originY)] = 2;
						}
					}
				}
				
				// Round corners also mark the corner cell itself in objectGrid with 100.
				if (roomData.areRoundCorners[i])
				{
					room.objectGrid[(int)(cornerPositions[i].x - room.originX), (int)(cornerPositions[i].y - room.originY)] = 100;
				}
				
				// The 2x2 block here sits at the far inner end of the extents. For example,
				// extents (3,2) at corner 2 start at corner x+1 and cover columns x+1..x+2 and
				// rows y..y+1.
				if (roomData.cornerTypes[i] == 9)
				{
					x = (int)(cornerPositions[i].x + incs[i].x*(roomData.cornerExtents[i].x - 1 - 1));
					y = (int)(cornerPositions[i].y + incs[i].y*(roomData.cornerExtents[i].y - 1 - 1));
					
					chasmI = i*4;
					for (xI = 0; xI < 2; xI ++)
					{
						for (yI = 0; yI < 2; yI ++)
						{
							room.extraGrid[(int)(x + incs[i].x*xI - room.originX), (int)(y + incs[i].y*yI - room.originY)].x = cornerPriorities[chasmI];
							room.objectGrid[(int)(x + incs[i].x*xI - room.originX), (int)(y + incs[i].y*yI - room.originY)] = 100;
							
							chasmI ++;
						}
					}
				}
				
				// This is 1 for raised corners and -5 for type 5. Corners skipped earlier keep
				// height 0, except type 7, which was set to 1.
				roomData.cornerHeight[i] = cornerExtentXInc;
			}
		}

		// For combo rooms, decides which connectors get stair or pit values in the combo grids,
		// and whether a ramp is cut into this room.
		bool generateStairsGrid = false;
		if (room.comboPartners.length > 0)
		{
			generateStairsGrid = false;
			// A Library partner forces raised connectors, whatever the scan found.
			if (floor.rooms[(int)room.comboPartners[0]].detailType.architectureType == ArchitectureType.Library)
			{
				comboRoomStairs = 2;
				generateStairsGrid = true;
			}
			else if (comboRoomStairs >= 0)
			{
				// Writes comboRoomStairs onto each connector, except where both its far side and
				// its inner edge cell are at 0.
				for (i = 0; i < stairsFoundSpaces.Count; i ++)
				{
					if (room.superMasterGrid[(int)(stairsFoundSpaces[i].x + stairsFoundSpaces[i].z - room.comboSystemOriginX),
					(int)(stairsFoundSpaces[i].y + stairsFoundSpaces[i].w - room.comboSystemOriginY)] == 0
					&& room.masterGrid[(int)(stairsFoundSpaces[i].x - stairsFoundSpaces[i].z - room.originX),
					(int)(stairsFoundSpaces[i].y - stairsFoundSpaces[i].w - room.originY)] == 0)
					{
						continue;
					}
					
					room.superMasterGrid[(int)(stairsFoundSpaces[i].x - room.comboSystemOriginX),
					(int)(stairsFoundSpaces[i].y - room.comboSystemOriginY)] = comboRoomStairs;
				}
				
				if (comboRoomStairs == 2)
					generateStairsGrid = true;
			}
			else if (comboRoomStairsDir == 1)
			{
				print("BAUTANAU ramdas");
				// When 1 is the lowest far-side value, only the first connector facing a 1 gets a
				// direction, stored as IncsToDirection of its outward step plus 1.
				for (i = 0; i < stairsFoundSpaces.Count; i ++)
				{
					if (room.superMasterGrid[(int)(stairsFoundSpaces[i].x + stairsFoundSpaces[i].z - room.comboSystemOriginX),
					(int)(stairsFoundSpaces[i].y + stairsFoundSpaces[i].w - room.comboSystemOriginY)] == 1)
					{
						room.superMasterStairsGrid[(int)(stairsFoundSpaces[i].x - room.comboSystemOriginX),
						(int)(stairsFoundSpaces[i].y - room.comboSystemOriginY)] = IncsToDirection((int)stairsFoundSpaces[i].z,
						(int)stairsFoundSpaces[i].w)+1;
						print("BAUTANAU binfate");
						break;
					}
				}
			}
			else if (comboRoomStairsDir == 3)
			{
				// When 3 is the lowest far-side value, every connector is set to 2, and then the
				// first one facing a 3 gets a direction.
				for (i = 0; i < stairsFoundSpaces.Count; i ++)
				{
					room.superMasterGrid[(int)(stairsFoundSpaces[i].x - room.comboSystemOriginX),
					(int)(stairsFoundSpaces[i].y - room.comboSystemOriginY)] = 2;
				}
				for (i = 0; i < stairsFoundSpaces.Count; i ++)
				{
					if (room.superMasterGrid[(int)(stairsFoundSpaces[i].x + stairsFoundSpaces[i].z - room.comboSystemOriginX),
					(int)(stairsFoundSpaces[i].y + stairsFoundSpaces[i].w - room.comboSystemOriginY)] == 3)
					{
						room.superMasterStairsGrid[(int)(stairsFoundSpaces[i].x - room.comboSystemOriginX),
						(int)(stairsFoundSpaces[i].y - room.comboSystemOriginY)] = IncsToDirection((int)stairsFoundSpaces[i].z,
						(int)stairsFoundSpaces[i].w)+1;
						break;
					}
				}
				generateStairsGrid = true;
			}
			else
			{
				// Reached when the lowest far-side value is 4 or more, or is 1000 because none was
				// found. Only the 4 case edits connectors, but a ramp is requested in both cases.
				if (comboRoomStairsDir == 4)
				{
					// The first connector facing a 4 becomes 3, and its list index is kept. The
					// index stays 0 when no connector faces a 4.
					int indexPitFound = 0;
					for (i = 0; i < stairsFoundSpaces.Count; i ++)
					{
						if (room.superMasterGrid[(int)(stairsFoundSpaces[i].x + stairsFoundSpaces[i].z - room.comboSystemOriginX),
						(int)(stairsFoundSpaces[i].y + stairsFoundSpaces[i].w - room.comboSystemOriginY)] == 4)
						{
							room.superMasterGrid[(int)(stairsFoundSpaces[i].x - room.comboSystemOriginX),
							(int)(stairsFoundSpaces[i].y - room.comboSystemOriginY)] = 3;
							indexPitFound = i;
							
							break;
						}
					}
					
					// Connectors at 3 get an outward direction. All others become 2, and those
					// next to the pit connector in list order (index ±1) get a direction from
					// their own cell toward it.
					for (i = 0; i < stairsFoundSpaces.Count; i ++)
					{
						if (room.superMasterGrid[(int)(stairsFoundSpaces[i].x - room.comboSystemOriginX),
						(int)(stairsFoundSpaces[i].y - room.comboSystemOriginY)] == 3)
						{
							room.superMasterStairsGrid[(int)(stairsFoundSpaces[i].x - room.comboSystemOriginX),
							(int)(stairsFoundSpaces[i].y - room.comboSystemOriginY)] = IncsToDirection((int)stairsFoundSpaces[i].z,
							(int)stairsFoundSpaces[i].w)+1;
							continue;
						}
						
						room.superMasterGrid[(int)(stairsFoundSpaces[i].x - room.comboSystemOriginX),
						(int)(stairsFoundSpaces[i].y - room.comboSystemOriginY)] = 2;
							
						if (indexPitFound == i + 1 || indexPitFound == i - 1)
							room.superMasterStairsGrid[(int)(stairsFoundSpaces[i].x - room.comboSystemOriginX),
							(int)(stairsFoundSpaces[i].y - room.comboSystemOriginY)] = IncsToDirection((int)(stairsFoundSpaces[indexPitFound].x - stairsFoundSpaces[i].x),
							(int)(stairsFoundSpaces[indexPitFound].y - stairsFoundSpaces[i].y))+1;
					}
				}
				generateStairsGrid = true;
			}
			
			// A ramp would collide with a raised corner, so the request is dropped if any
			// connector's inner edge cell has masterGrid 2.
			if (generateStairsGrid)
			{
				for (i = 0; i < stairsFoundSpaces.Count; i ++)
				{
					if (room.masterGrid[(int)(stairsFoundSpaces[i].x - stairsFoundSpaces[i].z - room.originX),
					(int)(stairsFoundSpaces[i].y - stairsFoundSpaces[i].w - room.originY)] == 2)
					{
						generateStairsGrid = false;
						break;
					}
				}
			}
			
			if (generateStairsGrid)
			{
				if (stairsFoundSpaces.Count > 0)
				{
				print(":::: IT ACTUALLY HAPPENED :::");
				// Uses the second connector found, or the first when there is only one.
				Vector4 firstCombosFound = stairsFoundSpaces[Mathf.Min(stairsFoundSpaces.Count-1, 1)];
				
				// The connector's combo value n sets the ramp length. If the cell n steps inward
				// isn't raised, cells 1..n inward get n-1 down to 0, each with the outward
				// direction. For example, n = 2 writes 1 and then 0.
				int lengthGridIncs = room.superMasterGrid[(int)(firstCombosFound.x - room.comboSystemOriginX),
				(int)(firstCombosFound.y - room.comboSystemOriginY)];
				int newLengthGridIncs = lengthGridIncs;
				
				print("mG.length("+room.masterGrid.GetLength(0)+","+room.masterGrid.GetLength(1)+") - lenga "+newLengthGridIncs+" - tl"+firstCombosFound+" - tH"+lengthGridIncs);
				
				if (room.masterGrid[(int)(firstCombosFound.x - firstCombosFound.z*newLengthGridIncs - room.originX),
				(int)(firstCombosFound.y - firstCombosFound.w*newLengthGridIncs - room.originY)] != 2)
				{
					for (i = 0; i < newLengthGridIncs; i ++)
					{
						lengthGridIncs --;
					
						room.masterGrid[(int)(firstCombosFound.x - firstCombosFound.z*(i+1) - room.originX),
						(int)(firstCombosFound.y - firstCombosFound.w*(i+1) - room.originY)] = Mathf.Max(lengthGridIncs, 0);
						
						room.masterStairsGrid[(int)(firstCombosFound.x - firstCombosFound.z*(i+1) - room.originX),
						(int)(firstCombosFound.y - firstCombosFound.w*(i+1) - room.originY)] = IncsToDirection((int)firstCombosFound.z,
						(int)firstCombosFound.w)+1;
					}
				}
				else
				{
					// When the ramp's last cell is raised, no ramp is written; only the edge cell
					// loses rails in directions 0 to 3.
					SetNoRailGridAt((int)(firstCombosFound.x - firstCombosFound.z), (int)(firstCombosFound.y - firstCombosFound.w), 0);
					SetNoRailGridAt((int)(firstCombosFound.x - firstCombosFound.z), (int)(firstCombosFound.y - firstCombosFound.w), 1);
					SetNoRailGridAt((int)(firstCombosFound.x - firstCombosFound.z), (int)(firstCombosFound.y - firstCombosFound.w), 2);
					SetNoRailGridAt((int)(firstCombosFound.x - firstCombosFound.z), (int)(firstCombosFound.y - firstCombosFound.w), 3);
				}
				}
			}
		}
		
		// Corners run from 3 down to 0, so among several qualifying raised corners, the highest
		// index gets the stairs.
		bool stairsNearby = false;
		for (i = 3; i >= 0; i --)
		{
			if (roomData.cornerTypes[i] == 1)
				continue;
			
			if (roomData.cornerHeight[i] == 1)
			{
				// The first height-1 corner that isn't type 7 gets stairs and gives access to both
				// neighbours, with Mathf.Repeat wrapping 0-1 to 3. It also gives access to the
				// opposite corner when the cell just past its extents on the diagonal has
				// extraGrid.y of 1.
				if (!stairsNearby && roomData.cornerTypes[i] != 7)
				{
					stairsNearby = true;
					
					roomData.cornerHasAccess[i] = true;
					roomData.cornerHasAccess[(i+1)%4] = true;
					roomData.cornerHasAccess[(int)Mathf.Repeat(i-1, 4)] = true;
						
					if (room.extraGrid[(int)(cornerPositions[i].x + roomData.cornerExtents[i].x*incs[i].x - room.originX),
					(int)(cornerPositions[i].y + roomData.cornerExtents[i].y*incs[i].y - room.originY)].y == 1)
						roomData.cornerHasAccess[(i+2)%4] = true;
						
					roomData.cornerStairs[i] = true;
				}
				else if (roomData.cornerHasAccess[i])
				{
					roomData.cornerHasAccess[(i+1)%4] = true;
					roomData.cornerHasAccess[(int)Mathf.Repeat(i-1, 4)] = true;
						
					if (room.extraGrid[(int)(cornerPositions[i].x + roomData.cornerExtents[i].x*incs[i].x - room.originX),
					(int)(cornerPositions[i].y + roomData.cornerExtents[i].y*incs[i].y - room.originY)].y == 1)
						roomData.cornerHasAccess[(i+2)%4] = true;
				}
			}

			// A type 2 corner gets code 32 on the corner cell and both edge neighbours, and its
			// diagonal cell drops from 2 to 0.
			if (roomData.cornerTypes[i] == 2)
			{
				room.masterStairsGrid[(int)(cornerPositions[i].x - room.originX),
				(int)(cornerPositions[i].y - room.originY)] = 32;
					
				room.masterStairsGrid[(int)(cornerPositions[i].x + incs[i].x - room.originX),
				(int)(cornerPositions[i].y - room.originY)] = 32;
					
				room.masterStairsGrid[(int)(cornerPositions[i].x - room.originX),
				(int)(cornerPositions[i].y + incs[i].y - room.originY)] = 32;
					
				room.masterGrid[(int)(cornerPositions[i].x + incs[i].x - room.originX),
				(int)(cornerPositions[i].y + incs[i].y - room.originY)] = 0;
			}
			else if (roomData.cornerTypes[i] == 6)
			{
				// A half pit needs both edge neighbours at 0 and the cells two steps along each
				// wall unclaimed. It then sinks the diagonal cell and one random edge neighbour to
				// -10; otherwise the corner falls back to type 1.
				if (room.masterGrid[(int)(cornerPositions[i].x + incs[i].x - room.originX),
				(int)(cornerPositions[i].y - room.originY)] == 0 && room.masterGrid[(int)(cornerPositions[i].x - room.originX),
				(int)(cornerPositions[i].y + incs[i].y - room.originY)] == 0 && room.extraGrid[(int)(cornerPositions[i].x - room.originX),
				(int)(cornerPositions[i].y + incs[i].y*2 - room.originY)].y == 0 && room.extraGrid[(int)(cornerPositions[i].x + incs[i].x*2 - room.originX),
				(int)(cornerPositions[i].y - room.originY)].y == 0)
				{
					if (!(Random.value >= 0.5f))
						room.masterGrid[(int)(cornerPositions[i].x + incs[i].x - room.originX),
						(int)(cornerPositions[i].y - room.originY)] = -10;
					else
						room.masterGrid[(int)(cornerPositions[i].x - room.originX),
						(int)(cornerPositions[i].y + incs[i].y - room.originY)] = -10;
					
					room.masterGrid[(int)(cornerPositions[i].x + incs[i].x - room.originX),
					(int)(cornerPositions[i].y + incs[i].y - room.originY)] = -10;
				}
				else
				{
					roomData.cornerTypes[i] = 1;
					print(":::: NOT DOING HALF PIT BECAUSE STAIRS TO CONNECTOR");
				}
			}
			else if (roomData.cornerTypes[i] == 9)
			{
				// Type 9 gets the same codes as type 2, applied to its far 2x2 block.
				x = (int)(cornerPositions[i].x + incs[i].x*(roomData.cornerExtents[i].x - 1 - 1));
				y = (int)(cornerPositions[i].y + incs[i].y*(roomData.cornerExtents[i].y - 1 - 1));
	
				room.masterStairsGrid[x - room.originX,
				y - room.originY] = 32;
					
				room.masterStairsGrid[(int)(x + incs[i].x - room.originX),
				y - room.originY] = 32;
					
				room.masterStairsGrid[x - room.originX,
				(int)(y + incs[i].y - room.originY)] = 32;
					
				room.masterGrid[(int)(x + incs[i].x - room.originX),
				(int)(y + incs[i].y - room.originY)] = 0;
			}
		}

		// Any remaining height-1 corner without access, type 7 excluded, gets its own stairs.
		for (i = 3; i >= 0; i --)
		{
			if (roomData.cornerTypes[i] != 7 && roomData.cornerHeight[i] == 1 && !roomData.cornerHasAccess[i])
			{
				roomData.cornerStairs[i] = true;
			}
		}
		
		// For type 2 or 9 corners, writes corner-specific codes, anchored at the corner or at a
		// type 9 corner's far block. With stairs, the diagonal cell and two cells two steps in
		// along one wall get codes; without stairs, only the diagonal cell does.
		if (roomData.cornerTypes[0] == 2 || roomData.cornerTypes[0] == 9)
		{
			x = (int)cornerPositions[0].x;
			y = (int)cornerPositions[0].y;
				
			if (roomData.cornerTypes[0] == 9)
			{
				x = (int)(x + incs[0].x*(roomData.cornerExtents[0].x - 1 - 1));
				y = (int)(y + incs[0].y*(roomData.cornerExtents[0].y - 1 - 1));
			}
		
			if (roomData.cornerStairs[0])
			{
				// Corner 0 places its stair cells two steps in along x, on the corner row and the
				// row below.
				room.masterStairsGrid[x - 2 - room.originX,
				y - room.originY] = 8;
				
				room.masterStairsGrid[(int)(x + incs[0].x - room.originX),
				(int)(y + incs[0].y - room.originY)] = 15;
				
				room.masterStairsGrid[x - 2 - room.originX,
				y - 1 - room.originY] = 19;
			}
			else
			{
				room.masterStairsGrid[(int)(x + incs[0].x - room.originX),
				(int)(y + incs[0].y - room.originY)] = 19;
			}
		}
		
		if (roomData.cornerTypes[1] == 2 || roomData.cornerTypes[1] == 9)
		{
			x = (int)cornerPositions[1].x;
			y = (int)cornerPositions[1].y;
				
			if (roomData.cornerTypes[1] == 9)
			{
				x = (int)(x + incs[1].x*(roomData.cornerExtents[1].x - 1 - 1));
				y = (int)(y + incs[1].y*(roomData.cornerExtents[1].y - 1 - 1));
			}
		
			if (roomData.cornerStairs[1])
			{
				// Corner 1 places them two steps in along y.
				room.masterStairsGrid[x - room.originX,
				y + 2 - room.originY] = 9;
				
				room.masterStairsGrid[(int)(x + incs[1].x - room.originX),
				(int)(y + incs[1].y - room.originY)] = 16;
				
				room.masterStairsGrid[x - 1 - room.originX,
				y + 2 - room.originY] = 20;
			}
			else
			{
				room.masterStairsGrid[(int)(x + incs[1].x - room.originX),
				(int)(y + incs[1].y - room.originY)] = 20;
			}
		}
		
		if (roomData.cornerTypes[2] == 2 || roomData.cornerTypes[2] == 9)
		{
			x = (int)cornerPositions[2].x;
			y = (int)cornerPositions[2].y;
				
			if (roomData.cornerTypes[2] == 9)
			{
				x = (int)(x + incs[2].x*(roomData.cornerExtents[2].x - 1 - 1));
				y = (int)(y + incs[2].y*(roomData.cornerExtents[2].y - 1 - 1));
			}
		
			if (roomData.cornerStairs[2])
			{
				// Corner 2 places them two steps in along x, on the corner row and the row above.
				room.masterStairsGrid[x + 2 - room.originX,
				y - room.originY] = 6;
				
				room.masterStairsGrid[(int)(x + incs[2].x - room.originX),
				(int)(y + incs[2].y - room.originY)] = 17;
				
				room.masterStairsGrid[x + 2 - room.originX,
				y + 1 - room.originY] = 21;
			}
			else
			{
				room.masterStairsGrid[(int)(x + incs[2].x - room.originX),
				(int)(y + incs[2].y - room.originY)] = 21;
			}
		}
		
		if (roomData.cornerTypes[3] == 2 || roomData.cornerTypes[3] == 9)
		{
			x = (int)cornerPositions[3].x;
			y = (int)cornerPositions[3].y;
				
			if (roomData.cornerTypes[3] == 9)
			{
				x = (int)(x + incs[3].x*(roomData.cornerExtents[3].x - 1 - 1));
				y = (int)(y + incs[3].y*(roomData.cornerExtents[3].y - 1 - 1));
			}
		
			if (roomData.cornerStairs[3])
			{
				// Corner 3 places them two steps in along y.
				room.masterStairsGrid[x - room.originX,
				y - 2 - room.originY] = 7;
				
				room.masterStairsGrid[(int)(x + incs[3].x - room.originX),
				(int)(y + incs[3].y - room.originY)] = 18;
				
				room.masterStairsGrid[x + 1 - room.originX,
				y - 2 - room.originY] = 22;
			}
			else
			{
				room.masterStairsGrid[(int)(x + incs[3].x - room.originX),
				(int)(y + incs[3].y - room.originY)] = 22;
			}
		}
		
		List<Vector3> pillarSpaces = new List<Vector3>();
		Vector3 pillarPos;
		// Offset sizes for the candidate pillar spots around corner cells. All candidates are
		// collected first, and only some are built at the end.
		Vector2 pillarOffset = new Vector2(25, 35);
		// The stairs code written beside a type 3 corner that has stairs: 2 for corners 0 and 1,
		// and 4 for corners 2 and 3.
		int[] pillarExtentTypes = new int[] {2,2,4,4};
		
		//make PILLARS
			for (i = 0; i < 4; i ++)
			{
				// A type 3 corner with stairs lowers its diagonal cell to 1, facing outward along
				// x, and gives the next cell along x the corner's pillarExtentTypes code. Every
				// type 3 corner removes rails facing the corner at the cells two steps along each
				// wall.
				if (roomData.cornerTypes[i] == 3)
				{
					if (roomData.cornerStairs[i])
					{
						room.masterGrid[(int)(cornerPositions[i].x + incs[i].x - room.originX),
						(int)(cornerPositions[i].y + incs[i].y - room.originY)] = 1;
						
						room.masterStairsGrid[(int)(cornerPositions[i].x + incs[i].x - room.originX),
						(int)(cornerPositions[i].y + incs[i].y - room.originY)] = IncsToDirection((int)(-incs[i].x), 0)+1;
						
						room.masterStairsGrid[(int)(cornerPositions[i].x + incs[i].x*2 - room.originX),
						(int)(cornerPositions[i].y + incs[i].y - room.originY)] = pillarExtentTypes[i];
					}
					
					SetNoRailGridAt((int)(cornerPositions[i].x + incs[i].x*2), (int)cornerPositions[i].y, IncsToDirection((int)(-incs[i].x), 0));
					SetNoRailGridAt((int)cornerPositions[i].x, (int)(cornerPositions[i].y + incs[i].y*2), IncsToDirection(0, (int)(-incs[i].y)));
				}
				else if (roomData.cornerTypes[i] == 7 && roomData.cornerHasAccess[i])
				{
					// A type 7 corner with access adds two pillar candidates by its edge
					// neighbours. It also places up to three shrine objects, each with an
					// independent 43% chance.
					x = (int)cornerPositions[i].x;
					y = (int)cornerPositions[i].y;
					
					//row step
					pillarSpaces.Add(P(x, (int)(y+incs[i].y), 1)
					 + new Vector3(-pillarOffset.y*incs[i].x, 0, pillarOffset.x*incs[i].y));
					//column step
					pillarSpaces.Add(P((int)(x+incs[i].x), y, 1)
					 + new Vector3(pillarOffset.x*incs[i].x, 0, -pillarOffset.y*incs[i].y));
					
					if (!(Random.value >= 0.43f))
					{
						pillarPos = P(x, y, 1) + new Vector3(-30*incs[i].x, -23, -30*incs[i].y);
						
						AddWorldObjectInstance(room, pillarPos, Quaternion.identity, floor.type.shrines[14],
						14, true, new Vector2(-1, -1), null);
					}
					if (!(Random.value >= 0.43f))
					{
						pillarPos = P(x, y, 1) + new Vector3(8.2f*incs[i].x, -23, -30*incs[i].y);
						
						AddWorldObjectInstance(room, pillarPos, Quaternion.identity, floor.type.shrines[14],
						14, true, new Vector2(-1, -1), null);
					}
					if (!(Random.value >= 0.43f))
					{
						pillarPos = P(x, y, 1) + new Vector3(9.6f*incs[i].x, -23, 19.8f*incs[i].y);
						
						AddWorldObjectInstance(room, pillarPos, Quaternion.identity, floor.type.shrines[14],
						14, true, new Vector2(-1, -1), null);
					}
				}
			}
			
			//sync masterGrid to superMasterGrid position -worldspace- not room space
			if (room.superMasterGrid != null)
			{
				// This runs after all grid edits, so the combo grids receive the final values; the
				// pillar step below changes no grid.
				for (x = 0; x < room.sizeX; x ++)
				{
					for (y = 0; y < room.sizeY; y ++)
					{
						room.superMasterGrid[x+room.originX-room.comboSystemOriginX,
						y+room.originY-room.comboSystemOriginY] = room.masterGrid[x,y];
						
						room.superMasterStairsGrid[x+room.originX-room.comboSystemOriginX,
						y+room.originY-room.comboSystemOriginY] = room.masterStairsGrid[x,y];
					
						// Cells below 0, or every cell when noFloor is set, are written as -10 in
						// the combo grid and in groundLevelGrid, in floor coordinates.
						if (room.masterGrid[x, y] < 0 || roomData.noFloor)
						{
							room.superMasterGrid[x+room.originX-room.comboSystemOriginX, y+room.originY-room.comboSystemOriginY] = -10;
							groundLevelGrid[x + room.originX, y + room.originY] = -10;
						}
					}
				}
			}
			else
			{
				// Without a combo grid, only groundLevelGrid is updated.
				for (x = 0; x < room.sizeX; x ++)
				{
					for (y = 0; y < room.sizeY; y ++)
					{
						if (room.masterGrid[x, y] < 0 || roomData.noFloor)
							groundLevelGrid[x + room.originX, y + room.originY] = -10;
					}
				}
			}

		//place pillars
		for (i = 0; i < 4; i ++)
		{
			if (roomData.cornerTypes[i] == 7)
			{
				continue;
			}
			
			// Only height-1 corners, type 7 excluded, add candidates. Square corners add spots
			// along walls whose outside cell is neither a connector nor 1 in upperGrid; round
			// corners add three fixed spots.
			if (roomData.cornerHeight[i] == 1)
			{
				x = (int)cornerPositions[i].x;
				y = (int)cornerPositions[i].y;
				
				if (!roomData.areRoundCorners[i])
				{
					if (floor.grid[x, (int)(y - incs[i].y)] != 3 && upperGrid[x, (int)(y - incs[i].y)] != 1)
						pillarSpaces.Add(P(x, y, 1) + new Vector3(pillarOffset.x*incs[i].y, 0,
						 -pillarOffset.y*incs[i].y));
					
					if (floor.grid[(int)(x - incs[i].x), y] != 3 && upperGrid[(int)(x - incs[i].x), y] != 1)
						pillarSpaces.Add(P(x, y, 1) + new Vector3(-pillarOffset.y*incs[i].x, 0,
						 pillarOffset.x*incs[i].y));
					
					x = (int)(cornerPositions[i].x + incs[i].x);
					y = (int)cornerPositions[i].y;
					
					if (floor.grid[x, (int)(y - incs[i].y)] != 3 && upperGrid[x, (int)(y - incs[i].y)] != 1)
					{
						pillarSpaces.Add(P(x, y, 1) + new Vector3(-pillarOffset.x, 0,
						 -pillarOffset.y*incs[i].y));

						pillarSpaces.Add(P(x, y, 1) + new Vector3(pillarOffset.x, 0,
						 -pillarOffset.y*incs[i].y));
					}
					
					x = (int)cornerPositions[i].x;
					y = (int)(cornerPositions[i].y + incs[i].y);
					
					if (floor.grid[(int)(x - incs[i].x), y] != 3 && upperGrid[(int)(x - incs[i].x), y] != 1)
					{
						pillarSpaces.Add(P(x, y, 1) + new Vector3(-pillarOffset.y*incs[i].x, 0,
						 -pillarOffset.x));

						pillarSpaces.Add(P(x, y, 1) + new Vector3(-pillarOffset.y*incs[i].x, 0,
						 pillarOffset.x));
					}
				}
				else
				{
					pillarSpaces.Add(P(x, y, 1) + new Vector3(pillarOffset.x*incs[i].x, 0,
					 pillarOffset.x*incs[i].y));

					pillarSpaces.Add(P(x, y, 1) + new Vector3(-18.9f*incs[i].x, 0,
					 79.8f*incs[i].y));
					
					pillarSpaces.Add(P(x, y, 1) + new Vector3(79.8f*incs[i].x, 0,
					 -18.9f*incs[i].y));
				}
			}
		}
		
		// Int Random.Range excludes its upper bound: 10 candidates give Range(3, 8), so 3 to 7
		// pillars. With 0 or 1 candidates, the count is 0.
		int pillarCount = Random.Range(Mathf.RoundToInt(pillarSpaces.Count*0.32f), Mathf.RoundToInt(pillarSpaces.Count*0.78f));
		int pillarIndex;
		// Each pick removes its candidate from the list, so each entry is used at most once.
		for (i = 0; i < pillarCount && pillarSpaces.Count > 0; i ++)
		{
			pillarIndex = Random.Range(0, pillarSpaces.Count);
			pillarPos = pillarSpaces[pillarIndex];
			
			AddWorldObjectInstance(room, pillarPos, Quaternion.identity, 
			floor.type.mediumWOsUniversal[2], 2, true, new Vector2(-1,-1), null);
		
			pillarSpaces.RemoveAt(pillarIndex);
		}

		// Stored last, once all grids are final.
		room.bubbleRoomData = roomData;
	}
}
