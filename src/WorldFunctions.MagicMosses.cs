/*
 * Places decorative wall features on a dungeon floor: statue alcoves and corridor candles in
 * MakeAlcoveStatues, and magic moss patches in MakeMagicMosses. Both read the floor's tile grid
 * and per-floor grids held by the class (addEnvFeaturesGrid, upperGrid, noUpperWallGrid,
 * groundLevelGrid, slopeGrid). Alcoves and candles are written back as codes in
 * addEnvFeaturesGrid, and mosses are pushed as MossData records onto currentMagicMosses. Every
 * moss helper rejects walls that already carry an addEnvFeaturesGrid code, so mosses avoid alcoves
 * only when MakeAlcoveStatues runs before MakeMagicMosses. Room moss spots are vetted by
 * TestMossValidity, which relies on GroundWallPresent and UpperWallPresent, and all choices are
 * drawn from UnityEngine.Random.
 */
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
	/// <summary>
	/// Acts only on floor types 0 and 2. Each MasterRoom or Chasms room has an even chance of
	/// getting alcoves in every second tile of its surrounding walls, then type 0 floors also get
	/// random alcoves or candles along corridors.
	/// </summary>
	public virtual void MakeAlcoveStatues(Floor floor)
	{
		if (floor.typeIndex == 0 || floor.typeIndex == 2)
		{
			int num;
			int x;
			int y;
			bool[,] blockedTiles = null;
			bool isMasterRoom = default(bool);
			for (num = 0; num < floor.rooms.Length; num++)
			{
				if (floor.rooms[num].detailType.architectureType == ArchitectureType.MasterRoom || floor.rooms[num].detailType.architectureType == ArchitectureType.Chasms)
				{
					if (!(UnityEngine.Random.value >= 0.5f))
					{
						continue;
					}
					// Only MasterRoom rooms get the 20-23 codes, which also raise upperGrid and
					// set a noUpperWallGrid side code; chasm rooms get 10-13 and leave those grids
					// alone.
					isMasterRoom = ((floor.rooms[num].detailType.architectureType != ArchitectureType.MasterRoom) ? false : true);
					// Room-local mask indexed [x - originX, y - originY]; a true entry stops an
					// alcove in the wall tile directly outside that room tile.
					blockedTiles = new bool[floor.rooms[num].sizeX, floor.rooms[num].sizeY];
					y = 0;
					while (y < floor.rooms[num].lightWOIs.length)
					{
						// Marks room tiles that hold a light WOI as blocked. The four comparisons
						// keep the local index within 0..size-1, e.g. originX 10, sizeX 6: a light
						// at x 15 maps to 5 and is marked, one at x 16 maps to 6 and is ignored.
						if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(floor.rooms[num].lightWOIs[y], "position"), "x"), floor.rooms[num].originX), 0)) && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(floor.rooms[num].lightWOIs[y], "position"), "y"), floor.rooms[num].originY), 0)) && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(floor.rooms[num].lightWOIs[y], "position"), "x"), floor.rooms[num].originX), floor.rooms[num].sizeX)) && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(floor.rooms[num].lightWOIs[y], "position"), "y"), floor.rooms[num].originY), floor.rooms[num].sizeY)))
						{
							blockedTiles[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(floor.rooms[num].lightWOIs[y], "position"), "x"), floor.rooms[num].originX)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(floor.rooms[num].lightWOIs[y], "position"), "y"), floor.rooms[num].originY))] = true;
						}
						y++;
					}
					x = 0;
					while (x < floor.rooms[num].sizeX)
					{
						y = 0;
						while (y < floor.rooms[num].sizeY)
						{
							// masterGrid values above 2 and tiles that already carry an
							// environment feature also block.
							if (floor.rooms[num].masterGrid[x, y] > 2 || addEnvFeaturesGrid[floor.rooms[num].originX + x, floor.rooms[num].originY + y] != 0)
							{
								blockedTiles[x, y] = true;
							}
							y++;
						}
						// The top and bottom rows are also blocked when the wall tile just
						// outside, the spot an alcove would take, is already raised in upperGrid
						// or has any noUpperWallGrid code.
						blockedTiles[x, 0] = blockedTiles[x, 0] || upperGrid[floor.rooms[num].originX + x, floor.rooms[num].originY - 1] == 1 || noUpperWallGrid[floor.rooms[num].originX + x, floor.rooms[num].originY - 1] != 0;
						blockedTiles[x, floor.rooms[num].sizeY - 1] = blockedTiles[x, floor.rooms[num].sizeY - 1] || upperGrid[floor.rooms[num].originX + x, floor.rooms[num].originY + floor.rooms[num].sizeY] == 1 || noUpperWallGrid[floor.rooms[num].originX + x, floor.rooms[num].originY + floor.rooms[num].sizeY] != 0;
						x++;
					}
					y = 0;
					while (y < floor.rooms[num].sizeY)
					{
						// Same outside-wall check for the left and right columns.
						blockedTiles[0, y] = blockedTiles[0, y] || upperGrid[floor.rooms[num].originX - 1, floor.rooms[num].originY + y] == 1 || noUpperWallGrid[floor.rooms[num].originX - 1, floor.rooms[num].originY + y] != 0;
						blockedTiles[floor.rooms[num].sizeX - 1, y] = blockedTiles[floor.rooms[num].sizeX - 1, y] || upperGrid[floor.rooms[num].originX + floor.rooms[num].sizeX, floor.rooms[num].originY + y] == 1 || noUpperWallGrid[floor.rooms[num].originX + floor.rooms[num].sizeX, floor.rooms[num].originY + y] != 0;
						y++;
					}
					// Steps by 2 from originX+1 to originX+sizeX-2, so alcoves alternate with
					// plain wall and skip the corner columns; e.g. originX 10, sizeX 7 gives x =
					// 11, 13, 15.
					for (x = floor.rooms[num].originX + 1; x < floor.rooms[num].originX + floor.rooms[num].sizeX - 1; x += 2)
					{
						// Top wall row; y > 0 keeps off the grid's outer row, and the blockedTiles
						// index resolves to the room's first row.
						y = floor.rooms[num].originY - 1;
						if (y > 0 && addEnvFeaturesGrid[x, y] == 0 && noUpperWallGrid[x, y] == 0 && !blockedTiles[x - floor.rooms[num].originX, y - floor.rooms[num].originY + 1])
						{
							// Side codes: top 20/10, left 21/11, bottom 22/12, right 23/13; master
							// rooms also store side 1-4 in noUpperWallGrid in the same order.
							if (isMasterRoom)
							{
								addEnvFeaturesGrid[x, y] = 20;
								upperGrid[x, y] = 1;
								noUpperWallGrid[x, y] = 1;
							}
							else
							{
								addEnvFeaturesGrid[x, y] = 10;
							}
						}
						y = floor.rooms[num].originY + floor.rooms[num].sizeY;
						// Bottom wall row just below the room; the blockedTiles index resolves to
						// row sizeY-1.
						if (y < floor.grid.GetLength(1) - 1 && addEnvFeaturesGrid[x, y] == 0 && noUpperWallGrid[x, y] == 0 && !blockedTiles[x - floor.rooms[num].originX, y - floor.rooms[num].originY - 1])
						{
							if (isMasterRoom)
							{
								addEnvFeaturesGrid[x, y] = 22;
								upperGrid[x, y] = 1;
								noUpperWallGrid[x, y] = 3;
							}
							else
							{
								addEnvFeaturesGrid[x, y] = 12;
							}
						}
					}
					// Left and right walls, again every second tile, excluding the corner rows.
					for (y = floor.rooms[num].originY + 1; y < floor.rooms[num].originY + floor.rooms[num].sizeY - 1; y += 2)
					{
						x = floor.rooms[num].originX - 1;
						if (x > 0 && addEnvFeaturesGrid[x, y] == 0 && noUpperWallGrid[x, y] == 0 && !blockedTiles[x - floor.rooms[num].originX + 1, y - floor.rooms[num].originY])
						{
							if (isMasterRoom)
							{
								addEnvFeaturesGrid[x, y] = 21;
								upperGrid[x, y] = 1;
								noUpperWallGrid[x, y] = 2;
							}
							else
							{
								addEnvFeaturesGrid[x, y] = 11;
							}
						}
						x = floor.rooms[num].originX + floor.rooms[num].sizeX;
						if (x < floor.grid.GetLength(0) - 1 && addEnvFeaturesGrid[x, y] == 0 && noUpperWallGrid[x, y] == 0 && !blockedTiles[x - floor.rooms[num].originX - 1, y - floor.rooms[num].originY])
						{
							if (isMasterRoom)
							{
								addEnvFeaturesGrid[x, y] = 23;
								upperGrid[x, y] = 1;
								noUpperWallGrid[x, y] = 4;
							}
							else
							{
								addEnvFeaturesGrid[x, y] = 13;
							}
						}
					}
				}
			}
			// Maps direction index i to (i + 2) mod 4; corridor alcove codes store this opposite
			// index rather than num.
			int[] oppositeDirs = new int[4] { 2, 3, 0, 1 };
			if (floor.typeIndex == 0)
			{
				// Corridor pass for type 0 only: interior tiles coded 2 or 6 that are flat and are
				// not the quest face position.
				for (x = 1; x < floor.grid.GetLength(0) - 1; x++)
				{
					for (y = 1; y < floor.grid.GetLength(1) - 1; y++)
					{
						if (floor.grid[x, y] != 2 && floor.grid[x, y] != 6)
						{
							continue;
						}
						if (slopeGrid[x, y] != 0)
						{
							continue;
						}
						if (currentIsQuestFaceFloor && x == currentQuestFacePosition.x && y == currentQuestFacePosition.y)
						{
							continue;
						}
						for (num = 0; num < 4; num++)
						{
							// Neighbours on the outer border are skipped.
							if ((float)(x + dirIncs[num].x) == 0f || (float)(x + dirIncs[num].x) == (float)(floor.grid.GetLength(0) - 1))
							{
								continue;
							}
							if ((float)(y + dirIncs[num].y) == 0f || (float)(y + dirIncs[num].y) == (float)(floor.grid.GetLength(0) - 1))
							{
								continue;
							}
							if (addEnvFeaturesGrid[(int)(float)(x + dirIncs[num].x), (int)(float)(y + dirIncs[num].y)] != 0)
							{
								continue;
							}
							if (floor.secretPassageGrid[(int)(float)(x + dirIncs[num].x), (int)(float)(y + dirIncs[num].y)] != 0)
							{
								continue;
							}
							if (floor.secretEntrance.x == (float)(x + dirIncs[num].x) && floor.secretEntrance.y == (float)(y + dirIncs[num].y))
							{
								continue;
							}
							// The neighbour must be a plain wall (code 4) with no feature, no
							// secret passage and not the secret entrance.
							if (floor.grid[(int)(float)(x + dirIncs[num].x), (int)(float)(y + dirIncs[num].y)] != 4)
							{
								continue;
							}
							// On raised corridor tiles (ground level 1) an alcove needs a wall
							// with no noUpperWallGrid code and gets a 20-range code plus a raised
							// upperGrid; elsewhere it gets a 10-range code, and a failed roll
							// falls through to the candle test.
							if (groundLevelGrid[x, y] == 1)
							{
								// Random.value is rolled only when the wall check passes, and a
								// failed roll here places nothing: raised tiles never get candles.
								if (noUpperWallGrid[(int)(float)(x + dirIncs[num].x), (int)(float)(y + dirIncs[num].y)] == 0 && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "corridorAlcoveRate"))))
								{
									addEnvFeaturesGrid[(int)(float)(x + dirIncs[num].x), (int)(float)(y + dirIncs[num].y)] = 20 + oppositeDirs[num];
									upperGrid[(int)(float)(x + dirIncs[num].x), (int)(float)(y + dirIncs[num].y)] = 1;
								}
							}
							else if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "corridorAlcoveRate"))))
							{
								addEnvFeaturesGrid[(int)(float)(x + dirIncs[num].x), (int)(float)(y + dirIncs[num].y)] = 10 + oppositeDirs[num];
							}
							else
							{
								// A candle needs no cLightGrid entry on this tile or any of its
								// four neighbours.
								if (floor.cLightGrid[x, y] != 0)
								{
									continue;
								}
								if (floor.cLightGrid[x + 1, y] != 0)
								{
									continue;
								}
								if (floor.cLightGrid[x - 1, y] != 0)
								{
									continue;
								}
								if (floor.cLightGrid[x, y + 1] != 0)
								{
									continue;
								}
								if (floor.cLightGrid[x, y - 1] != 0)
								{
									continue;
								}
								if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "corridorCandleRate"))))
								{
									// The candle code 3..6 is written on the corridor tile itself
									// and records the direction index of the wall it faces.
									addEnvFeaturesGrid[x, y] = 3 + num;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Type 1 floors get no moss. Non-Special rooms of the listed architecture types get room moss;
	/// then type 0 floors try small moss beside every corridor tile, and type 2 floors try full
	/// corridor moss on a sparse lattice of tiles.
	/// </summary>
	public virtual void MakeMagicMosses(Floor floor)
	{
		if (floor.typeIndex == 1)
		{
			return;
		}
		Room room = null;
		int roomIndex;
		for (roomIndex = 0; roomIndex < floor.rooms.Length; roomIndex++)
		{
			room = floor.rooms[roomIndex];
			if (room.type != RoomType.Special)
			{
				if (room.detailType.architectureType == ArchitectureType.MasterRoom || room.detailType.architectureType == ArchitectureType.Arcade || room.detailType.architectureType == ArchitectureType.Library || room.detailType.architectureType == ArchitectureType.Study || room.detailType.architectureType == ArchitectureType.Chasms || room.detailType.architectureType == ArchitectureType.BubbleRoom)
				{
					// Library rooms get moss only when the first element of auxArray[0] equals 0.
					if (!(room.detailType.architectureType != ArchitectureType.Library) && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[1] { 0 }), 0))
					{
						continue;
					}
					MakeMagicMossesForRoom(floor, room);
				}
			}
		}
		int x = default(int);
		int y = default(int);
		if (floor.typeIndex == 0)
		{
			for (x = 1; x < floor.grid.GetLength(0); x++)
			{
				for (y = 1; y < floor.grid.GetLength(1); y++)
				{
					if (floor.grid[x, y] == 6 || floor.grid[x, y] == 2)
					{
						MakeMagicMossSmallForCorridorTile(floor, x, y);
					}
				}
			}
		}
		if (floor.typeIndex != 2)
		{
			return;
		}
		// Stepping by 3 on both axes samples tiles (1,1), (1,4), (4,1) and so on, so at most one
		// tile in nine starts a corridor moss check.
		for (x = 1; x < floor.grid.GetLength(0); x += 3)
		{
			for (y = 1; y < floor.grid.GetLength(1); y += 3)
			{
				if (floor.grid[x, y] == 2 || floor.grid[x, y] == 6)
				{
					MakeMagicMossesForCorridorTile(floor, x, y);
				}
			}
		}
	}

	/// <summary>
	/// Skips sloped tiles and negative ground levels. Each of the four genDirs neighbours that is a
	/// usable wall gets a small moss with a 20% chance, rotated by the matching genOris angle.
	/// </summary>
	public virtual void MakeMagicMossSmallForCorridorTile(Floor floor, int x, int y)
	{
		if (slopeGrid[x, y] != 0 || groundLevelGrid[x, y] < 0)
		{
			return;
		}
		// noUpperWallGrid codes meaning the upper wall is open toward direction i: the single side
		// code, or the axis code 5/6 that matches its parity as in UpperWallPresent.
		int[] counterDirCodes = new int[4] { 3, 4, 1, 2 };
		int[] axisWallCodes = new int[4] { 5, 6, 5, 6 };
		int dirIndex = default(int);
		MossData mossData = null;
		float mossScale = default(float);
		for (dirIndex = 0; dirIndex < 4; dirIndex++)
		{
			// Rejects the neighbour unless it is a plain wall with no window, is not the secret
			// entrance, has no feature, and, for raised tiles, is neither raised nor open on this
			// side; the 0.2 roll is reached only after every other test passes.
			if (floor.grid[(int)(float)(x + genDirs[dirIndex].x), (int)(float)(y + genDirs[dirIndex].y)] != 4 || WindowHere((int)(float)(x + genDirs[dirIndex].x), (int)(float)(y + genDirs[dirIndex].y)) != 0 || ((floor.secretEntrance.x == (float)(x + genDirs[dirIndex].x) && floor.secretEntrance.y == (float)(y + genDirs[dirIndex].y)) || (groundLevelGrid[x, y] == 1 && (upperGrid[(int)(float)(x + genDirs[dirIndex].x), (int)(float)(y + genDirs[dirIndex].y)] != 0 || noUpperWallGrid[(int)(float)(x + genDirs[dirIndex].x), (int)(float)(y + genDirs[dirIndex].y)] == counterDirCodes[dirIndex] || noUpperWallGrid[(int)(float)(x + genDirs[dirIndex].x), (int)(float)(y + genDirs[dirIndex].y)] == axisWallCodes[dirIndex])) || addEnvFeaturesGrid[(int)(float)(x + genDirs[dirIndex].x), (int)(float)(y + genDirs[dirIndex].y)] != 0) || UnityEngine.Random.value >= 0.2f)
			{
				continue;
			}
			mossData = new MossData();
			mossData.isSmall = true;
			// Random.Range with floats may return either bound.
			mossData.structTexCutoff = UnityEngine.Random.Range(smallMossCOMinMax.x, smallMossCOMinMax.y);
			mossData.position = P(x, y, groundLevelGrid[x, y]);
			Quaternion rotation = Quaternion.Euler(0f, genOris[dirIndex], 0f);
			MossData mossData2 = mossData;
			mossData2.rotation = rotation;
			mossData.subRotation = 0f;
			// One scale is used for both UV axes to keep the texture unstretched, while the UV
			// offsets are random.
			mossScale = UnityEngine.Random.Range(1.1f, 1.35f);
			mossData.uV = new Vector4(mossScale, mossScale, UnityEngine.Random.value, UnityEngine.Random.value);
			// The integer Range excludes its upper bound, so the index stays within
			// magicMossSuperalphas.
			mossData.superalphaIndex = UnityEngine.Random.Range(0, magicMossSuperalphas.Length);
			currentMagicMosses.Push(mossData);
		}
	}

	/// <summary>
	/// For each of four directions, walks three tiles from the start along stepDirs and checks the
	/// wall on the side given by wallSideDirs. If all three tiles are corridor with an unbroken,
	/// window-free, closed wall, one moss is placed on the start tile facing mossAngles[i]. E.g. i
	/// = 0 checks tiles (x, y..y+2) against walls at x-1, angle 270.
	/// </summary>
	public virtual void MakeMagicMossesForCorridorTile(Floor floor, int startX, int startY)
	{
		Vector2[] stepDirs = new Vector2[4]
		{
			new Vector2(0f, 1f),
			new Vector2(1f, 0f),
			new Vector2(0f, -1f),
			new Vector2(-1f, 0f)
		};
		Vector2[] wallSideDirs = new Vector2[4]
		{
			new Vector2(-1f, 0f),
			new Vector2(0f, 1f),
			new Vector2(1f, 0f),
			new Vector2(0f, -1f)
		};
		int[] mossAngles = new int[4] { 270, 0, 90, 180 };
		int step = default(int);
		int tileX = default(int);
		int tileY = default(int);
		bool blocked = default(bool);
		int wallX = default(int);
		int wallY = default(int);
		// Same open-side codes as in MakeMagicMossSmallForCorridorTile.
		int[] counterDirCodes = new int[4] { 3, 4, 1, 2 };
		int[] axisWallCodes = new int[4] { 5, 6, 5, 6 };
		Array mossSpots = new Array();
		for (int i = 0; i < 4; i++)
		{
			blocked = false;
			for (step = 0; step < 3; step++)
			{
				tileX = (int)(float)(startX + step * stepDirs[i].x);
				tileY = (int)(float)(startY + step * stepDirs[i].y);
				wallX = (int)(float)(tileX + wallSideDirs[i].x);
				wallY = (int)(float)(tileY + wallSideDirs[i].y);
				if (floor.grid[tileX, tileY] != 6 && floor.grid[tileX, tileY] != 2)
				{
					blocked = true;
					break;
				}
				if (floor.grid[wallX, wallY] != 4)
				{
					blocked = true;
					break;
				}
				if (noUpperWallGrid[wallX, wallY] == counterDirCodes[i] || noUpperWallGrid[wallX, wallY] == axisWallCodes[i])
				{
					blocked = true;
					break;
				}
				if (WindowHere(wallX, wallY) != 0)
				{
					blocked = true;
					break;
				}
			}
			// A single failing step abandons that direction; the run of three only qualifies the
			// start tile.
			if (!blocked)
			{
				// Packs x, y, rotation angle and ground level; they are read back later by
				// component name.
				mossSpots.Push(new Vector4(startX, startY, mossAngles[i], groundLevelGrid[startX, startY]));
			}
		}
		MossData mossData = null;
		for (int j = 0; j < mossSpots.length; j++)
		{
			mossData = new MossData();
			// x, y and w are unboxed as int, z as a float angle.
			mossData.position = P(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(mossSpots[j], "x")), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(mossSpots[j], "y")), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(mossSpots[j], "w")));
			Quaternion rotation = Quaternion.Euler(0f, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(mossSpots[j], "z")), 0f);
			MossData mossData2 = mossData;
			mossData2.rotation = rotation;
			// Corridor moss gets no tilt.
			mossData.subRotation = 0f;
			float mossScale = UnityEngine.Random.Range(1.1f, 1.35f);
			mossData.uV = new Vector4(mossScale, mossScale, UnityEngine.Random.value, UnityEngine.Random.value);
			mossData.superalphaIndex = UnityEngine.Random.Range(0, magicMossSuperalphas.Length);
			currentMagicMosses.Push(mossData);
		}
	}

	/// <summary>
	/// Collects candidate spots along each of the room's four edges with TestMossValidity, picks
	/// one at random per edge, trims the set by room size, then pushes a MossData for each
	/// remaining spot.
	/// </summary>
	public virtual void MakeMagicMossesForRoom(Floor floor, Room room)
	{
		Array maxYSpots = new Array();
		Array maxXSpots = new Array();
		Array minYSpots = new Array();
		Array minXSpots = new Array();
		int x = default(int);
		int y = default(int);
		int mossLevel = default(int);
		// Type 2 floors use no tilt and the smaller corridor-moss scale range.
		float subRotationScale = 1f;
		Vector2 scaleRange = new Vector2(1.5f, 2.1f);
		if (floor.typeIndex == 2)
		{
			subRotationScale = 0f;
			scaleRange = new Vector2(1.1f, 1.35f);
		}
		// The min-Y edge checks walls at x, x-1, x-2 in row originY-1, so x starts at originX+2 to
		// keep all three wall tiles beside the room.
		for (x = room.originX + 2; x < room.originX + room.sizeX; x++)
		{
			y = room.originY;
			mossLevel = TestMossValidity(floor, x, y, -1, 0);
			if (mossLevel >= 0)
			{
				minYSpots.Push(new Vector4(x, y, 180f, mossLevel));
			}
		}
		// The max-Y edge checks x, x+1, x+2, so x stops at originX+sizeX-3.
		for (x = room.originX; x < room.originX + room.sizeX - 2; x++)
		{
			y = room.originY + room.sizeY - 1;
			mossLevel = TestMossValidity(floor, x, y, 1, 0);
			if (mossLevel >= 0)
			{
				maxYSpots.Push(new Vector4(x, y, 0f, mossLevel));
			}
		}
		// The min-X edge checks y, y+1, y+2 in column originX-1.
		for (y = room.originY; y < room.originY + room.sizeY - 2; y++)
		{
			x = room.originX;
			mossLevel = TestMossValidity(floor, x, y, 0, 1);
			if (mossLevel >= 0)
			{
				minXSpots.Push(new Vector4(x, y, 270f, mossLevel));
			}
		}
		// The max-X edge checks y, y-1, y-2, so y starts at originY+2.
		for (y = room.originY + 2; y < room.originY + room.sizeY; y++)
		{
			x = room.originX + room.sizeX - 1;
			mossLevel = TestMossValidity(floor, x, y, 0, -1);
			if (mossLevel >= 0)
			{
				maxXSpots.Push(new Vector4(x, y, 90f, mossLevel));
			}
		}
		Array chosenSpots = new Array();
		// Edges are pushed in order max-Y, max-X, min-Y, min-X, so each Pop below drops the last
		// of these present.
		if (maxYSpots.length > 0)
		{
			chosenSpots.Push(maxYSpots[UnityEngine.Random.Range(0, maxYSpots.length)]);
		}
		if (maxXSpots.length > 0)
		{
			chosenSpots.Push(maxXSpots[UnityEngine.Random.Range(0, maxXSpots.length)]);
		}
		if (minYSpots.length > 0)
		{
			chosenSpots.Push(minYSpots[UnityEngine.Random.Range(0, minYSpots.length)]);
		}
		if (minXSpots.length > 0)
		{
			chosenSpots.Push(minXSpots[UnityEngine.Random.Range(0, minXSpots.length)]);
		}
		if (chosenSpots.length == 0)
		{
			return;
		}
		MossData mossData = null;
		float randomValue = UnityEngine.Random.value;
		// For rooms with sizeX + sizeY above 6 and three or more spots: four spots always become
		// three, three spots become two or stay three with equal chance. Smaller rooms or fewer
		// spots are capped at two.
		if (room.sizeX + room.sizeY > 6 && chosenSpots.length > 2)
		{
			if (!(randomValue >= 0.5f))
			{
				chosenSpots.Pop();
			}
			else if (chosenSpots.length > 3)
			{
				chosenSpots.Pop();
			}
		}
		else
		{
			while (chosenSpots.length > 2)
			{
				chosenSpots.Pop();
			}
		}
		for (int i = 0; i < chosenSpots.length; i++)
		{
			mossData = new MossData();
			mossData.position = P(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(chosenSpots[i], "x")), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(chosenSpots[i], "y")), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(chosenSpots[i], "w")));
			Quaternion rotation = Quaternion.Euler(0f, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(chosenSpots[i], "z")), 0f);
			MossData mossData2 = mossData;
			mossData2.rotation = rotation;
			// Tilts up to ±8.5 degrees, or none when subRotationScale is 0.
			mossData.subRotation = UnityEngine.Random.Range(-8.5f, 8.5f) * subRotationScale;
			// randomValue is reused for the scale.
			randomValue = UnityEngine.Random.Range(scaleRange.x, scaleRange.y);
			mossData.uV = new Vector4(randomValue, randomValue, UnityEngine.Random.value, UnityEngine.Random.value);
			mossData.superalphaIndex = UnityEngine.Random.Range(0, magicMossSuperalphas.Length);
			currentMagicMosses.Push(mossData);
		}
	}

	/// <summary>
	/// Returns -1 if any of the three wall tiles beside the edge spot, stepping by (incX, incY),
	/// has a window, an open upper wall or a feature. Otherwise returns 0, or 1 + levelOffset when
	/// any tile lacks its ground wall. Any incX other than 0 or 1 is treated as -1.
	/// </summary>
	public virtual int TestMossValidity(Floor floor, int x, int y, int incX, int incY)
	{
		Vector2 wallOffset = default(Vector2);
		Vector2 wallPos = default(Vector2);
		int mossLevel = 0;
		int counterDir = default(int);
		if (incX == 0)
		{
			if (incY == 1)
			{
				wallOffset = new Vector2(-1f, 0f);
				counterDir = 2;
			}
			else
			{
				wallOffset = new Vector2(1f, 0f);
				counterDir = 4;
			}
		}
		else if (incX == 1)
		{
			wallOffset = new Vector2(0f, 1f);
			counterDir = 3;
		}
		else
		{
			wallOffset = new Vector2(0f, -1f);
			counterDir = 1;
		}
		// On type 2 floors the offset makes the missing-ground-wall result 0, so every valid spot
		// there returns 0.
		int levelOffset = 0;
		if (floor.typeIndex == 2)
		{
			levelOffset = -1;
		}
		wallPos = new Vector2((float)x + wallOffset.x, (float)y + wallOffset.y);
		// A missing ground wall does not reject the spot, it only raises the moss level; the later
		// checks reject.
		if (!GroundWallPresent(floor, (int)wallPos.x, (int)wallPos.y, counterDir))
		{
			mossLevel = 1 + levelOffset;
		}
		if (WindowHere((int)wallPos.x, (int)wallPos.y) != 0)
		{
			return -1;
		}
		if (!UpperWallPresent((int)wallPos.x, (int)wallPos.y, counterDir))
		{
			return -1;
		}
		if (addEnvFeaturesGrid[(int)wallPos.x, (int)wallPos.y] != 0)
		{
			return -1;
		}
		// Second wall tile, one step along the edge.
		wallPos = new Vector2((float)x + wallOffset.x + (float)incX, (float)y + wallOffset.y + (float)incY);
		if (!GroundWallPresent(floor, (int)wallPos.x, (int)wallPos.y, counterDir))
		{
			mossLevel = 1 + levelOffset;
		}
		if (WindowHere((int)wallPos.x, (int)wallPos.y) != 0)
		{
			return -1;
		}
		if (!UpperWallPresent((int)wallPos.x, (int)wallPos.y, counterDir))
		{
			return -1;
		}
		if (addEnvFeaturesGrid[(int)wallPos.x, (int)wallPos.y] != 0)
		{
			return -1;
		}
		// Third wall tile, two steps along the edge.
		wallPos = new Vector2((float)x + wallOffset.x + (float)(incX * 2), (float)y + wallOffset.y + (float)(incY * 2));
		if (!GroundWallPresent(floor, (int)wallPos.x, (int)wallPos.y, counterDir))
		{
			mossLevel = 1 + levelOffset;
		}
		if (WindowHere((int)wallPos.x, (int)wallPos.y) != 0)
		{
			return -1;
		}
		if (!UpperWallPresent((int)wallPos.x, (int)wallPos.y, counterDir))
		{
			return -1;
		}
		if (addEnvFeaturesGrid[(int)wallPos.x, (int)wallPos.y] != 0)
		{
			return -1;
		}
		return mossLevel;
	}

	/// <summary>
	/// False for grid codes 5 or 7, the secret entrance, or a secretPassageGrid value of counterDir
	/// or 6 + counterDir; true otherwise.
	/// </summary>
	public virtual bool GroundWallPresent(Floor floor, int x, int y, int counterDir)
	{
		if (floor.grid[x, y] == 5)
		{
			return false;
		}
		if (floor.grid[x, y] == 7)
		{
			return false;
		}
		if (x == floor.secretEntrance.x && y == floor.secretEntrance.y)
		{
			return false;
		}
		if (floor.secretPassageGrid[x, y] == counterDir)
		{
			return false;
		}
		if (floor.secretPassageGrid[x, y] == 6 + counterDir)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The upper wall is absent when noUpperWallGrid equals counterDir, when it is 5 and counterDir
	/// is odd (1 or 3), when it is 6 and counterDir is even (2 or 4), or when a window is here.
	/// </summary>
	public virtual bool UpperWallPresent(int x, int y, int counterDir)
	{
		if (noUpperWallGrid[x, y] == counterDir)
		{
			return false;
		}
		if (noUpperWallGrid[x, y] == 5 && counterDir % 2 == 1)
		{
			return false;
		}
		if (noUpperWallGrid[x, y] == 6 && counterDir % 2 == 0)
		{
			return false;
		}
		if (WindowHere(x, y) != 0)
		{
			return false;
		}
		return true;
	}
}
