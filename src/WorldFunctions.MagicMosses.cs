using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
	public virtual void MakeAlcoveStatues(Floor floor)
	{
		if (floor.typeIndex == 0 || floor.typeIndex == 2)
		{
			int num;
			int num2;
			int num3;
			bool[,] array = null;
			bool flag = default(bool);
			for (num = 0; num < floor.rooms.Length; num++)
			{
				if (floor.rooms[num].detailType.architectureType == ArchitectureType.MasterRoom || floor.rooms[num].detailType.architectureType == ArchitectureType.Chasms)
				{
					if (!(UnityEngine.Random.value >= 0.5f))
					{
						continue;
					}
					flag = ((floor.rooms[num].detailType.architectureType != ArchitectureType.MasterRoom) ? false : true);
					array = new bool[floor.rooms[num].sizeX, floor.rooms[num].sizeY];
					num3 = 0;
					while (num3 < floor.rooms[num].lightWOIs.length)
					{
						if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(floor.rooms[num].lightWOIs[num3], "position"), "x"), floor.rooms[num].originX), 0)) && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(floor.rooms[num].lightWOIs[num3], "position"), "y"), floor.rooms[num].originY), 0)) && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(floor.rooms[num].lightWOIs[num3], "position"), "x"), floor.rooms[num].originX), floor.rooms[num].sizeX)) && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(floor.rooms[num].lightWOIs[num3], "position"), "y"), floor.rooms[num].originY), floor.rooms[num].sizeY)))
						{
							array[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(floor.rooms[num].lightWOIs[num3], "position"), "x"), floor.rooms[num].originX)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(floor.rooms[num].lightWOIs[num3], "position"), "y"), floor.rooms[num].originY))] = true;
						}
						num3++;
					}
					num2 = 0;
					while (num2 < floor.rooms[num].sizeX)
					{
						num3 = 0;
						while (num3 < floor.rooms[num].sizeY)
						{
							if (floor.rooms[num].masterGrid[num2, num3] > 2 || addEnvFeaturesGrid[floor.rooms[num].originX + num2, floor.rooms[num].originY + num3] != 0)
							{
								array[num2, num3] = true;
							}
							num3++;
						}
						array[num2, 0] = array[num2, 0] || upperGrid[floor.rooms[num].originX + num2, floor.rooms[num].originY - 1] == 1 || noUpperWallGrid[floor.rooms[num].originX + num2, floor.rooms[num].originY - 1] != 0;
						array[num2, floor.rooms[num].sizeY - 1] = array[num2, floor.rooms[num].sizeY - 1] || upperGrid[floor.rooms[num].originX + num2, floor.rooms[num].originY + floor.rooms[num].sizeY] == 1 || noUpperWallGrid[floor.rooms[num].originX + num2, floor.rooms[num].originY + floor.rooms[num].sizeY] != 0;
						num2++;
					}
					num3 = 0;
					while (num3 < floor.rooms[num].sizeY)
					{
						array[0, num3] = array[0, num3] || upperGrid[floor.rooms[num].originX - 1, floor.rooms[num].originY + num3] == 1 || noUpperWallGrid[floor.rooms[num].originX - 1, floor.rooms[num].originY + num3] != 0;
						array[floor.rooms[num].sizeX - 1, num3] = array[floor.rooms[num].sizeX - 1, num3] || upperGrid[floor.rooms[num].originX + floor.rooms[num].sizeX, floor.rooms[num].originY + num3] == 1 || noUpperWallGrid[floor.rooms[num].originX + floor.rooms[num].sizeX, floor.rooms[num].originY + num3] != 0;
						num3++;
					}
					for (num2 = floor.rooms[num].originX + 1; num2 < floor.rooms[num].originX + floor.rooms[num].sizeX - 1; num2 += 2)
					{
						num3 = floor.rooms[num].originY - 1;
						if (num3 > 0 && addEnvFeaturesGrid[num2, num3] == 0 && noUpperWallGrid[num2, num3] == 0 && !array[num2 - floor.rooms[num].originX, num3 - floor.rooms[num].originY + 1])
						{
							if (flag)
							{
								addEnvFeaturesGrid[num2, num3] = 20;
								upperGrid[num2, num3] = 1;
								noUpperWallGrid[num2, num3] = 1;
							}
							else
							{
								addEnvFeaturesGrid[num2, num3] = 10;
							}
						}
						num3 = floor.rooms[num].originY + floor.rooms[num].sizeY;
						if (num3 < floor.grid.GetLength(1) - 1 && addEnvFeaturesGrid[num2, num3] == 0 && noUpperWallGrid[num2, num3] == 0 && !array[num2 - floor.rooms[num].originX, num3 - floor.rooms[num].originY - 1])
						{
							if (flag)
							{
								addEnvFeaturesGrid[num2, num3] = 22;
								upperGrid[num2, num3] = 1;
								noUpperWallGrid[num2, num3] = 3;
							}
							else
							{
								addEnvFeaturesGrid[num2, num3] = 12;
							}
						}
					}
					for (num3 = floor.rooms[num].originY + 1; num3 < floor.rooms[num].originY + floor.rooms[num].sizeY - 1; num3 += 2)
					{
						num2 = floor.rooms[num].originX - 1;
						if (num2 > 0 && addEnvFeaturesGrid[num2, num3] == 0 && noUpperWallGrid[num2, num3] == 0 && !array[num2 - floor.rooms[num].originX + 1, num3 - floor.rooms[num].originY])
						{
							if (flag)
							{
								addEnvFeaturesGrid[num2, num3] = 21;
								upperGrid[num2, num3] = 1;
								noUpperWallGrid[num2, num3] = 2;
							}
							else
							{
								addEnvFeaturesGrid[num2, num3] = 11;
							}
						}
						num2 = floor.rooms[num].originX + floor.rooms[num].sizeX;
						if (num2 < floor.grid.GetLength(0) - 1 && addEnvFeaturesGrid[num2, num3] == 0 && noUpperWallGrid[num2, num3] == 0 && !array[num2 - floor.rooms[num].originX - 1, num3 - floor.rooms[num].originY])
						{
							if (flag)
							{
								addEnvFeaturesGrid[num2, num3] = 23;
								upperGrid[num2, num3] = 1;
								noUpperWallGrid[num2, num3] = 4;
							}
							else
							{
								addEnvFeaturesGrid[num2, num3] = 13;
							}
						}
					}
				}
			}
			int[] array2 = new int[4] { 2, 3, 0, 1 };
			if (floor.typeIndex == 0)
			{
				for (num2 = 1; num2 < floor.grid.GetLength(0) - 1; num2++)
				{
					for (num3 = 1; num3 < floor.grid.GetLength(1) - 1; num3++)
					{
						if (floor.grid[num2, num3] != 2 && floor.grid[num2, num3] != 6)
						{
							continue;
						}
						if (slopeGrid[num2, num3] != 0)
						{
							continue;
						}
						if (currentIsQuestFaceFloor && num2 == currentQuestFacePosition.x && num3 == currentQuestFacePosition.y)
						{
							continue;
						}
						for (num = 0; num < 4; num++)
						{
							if ((float)(num2 + dirIncs[num].x) == 0f || (float)(num2 + dirIncs[num].x) == (float)(floor.grid.GetLength(0) - 1))
							{
								continue;
							}
							if ((float)(num3 + dirIncs[num].y) == 0f || (float)(num3 + dirIncs[num].y) == (float)(floor.grid.GetLength(0) - 1))
							{
								continue;
							}
							if (addEnvFeaturesGrid[(int)(float)(num2 + dirIncs[num].x), (int)(float)(num3 + dirIncs[num].y)] != 0)
							{
								continue;
							}
							if (floor.secretPassageGrid[(int)(float)(num2 + dirIncs[num].x), (int)(float)(num3 + dirIncs[num].y)] != 0)
							{
								continue;
							}
							if (floor.secretEntrance.x == (float)(num2 + dirIncs[num].x) && floor.secretEntrance.y == (float)(num3 + dirIncs[num].y))
							{
								continue;
							}
							if (floor.grid[(int)(float)(num2 + dirIncs[num].x), (int)(float)(num3 + dirIncs[num].y)] != 4)
							{
								continue;
							}
							if (groundLevelGrid[num2, num3] == 1)
							{
								if (noUpperWallGrid[(int)(float)(num2 + dirIncs[num].x), (int)(float)(num3 + dirIncs[num].y)] == 0 && Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "corridorAlcoveRate"))))
								{
									addEnvFeaturesGrid[(int)(float)(num2 + dirIncs[num].x), (int)(float)(num3 + dirIncs[num].y)] = 20 + array2[num];
									upperGrid[(int)(float)(num2 + dirIncs[num].x), (int)(float)(num3 + dirIncs[num].y)] = 1;
								}
							}
							else if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "corridorAlcoveRate"))))
							{
								addEnvFeaturesGrid[(int)(float)(num2 + dirIncs[num].x), (int)(float)(num3 + dirIncs[num].y)] = 10 + array2[num];
							}
							else
							{
								if (floor.cLightGrid[num2, num3] != 0)
								{
									continue;
								}
								if (floor.cLightGrid[num2 + 1, num3] != 0)
								{
									continue;
								}
								if (floor.cLightGrid[num2 - 1, num3] != 0)
								{
									continue;
								}
								if (floor.cLightGrid[num2, num3 + 1] != 0)
								{
									continue;
								}
								if (floor.cLightGrid[num2, num3 - 1] != 0)
								{
									continue;
								}
								if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "corridorCandleRate"))))
								{
									addEnvFeaturesGrid[num2, num3] = 3 + num;
								}
							}
						}
					}
				}
			}
		}
	}

	public virtual void MakeMagicMosses(Floor floor)
	{
		if (floor.typeIndex == 1)
		{
			return;
		}
		Room room = null;
		int num;
		for (num = 0; num < floor.rooms.Length; num++)
		{
			room = floor.rooms[num];
			if (room.type != RoomType.Special)
			{
				if (room.detailType.architectureType == ArchitectureType.MasterRoom || room.detailType.architectureType == ArchitectureType.Arcade || room.detailType.architectureType == ArchitectureType.Library || room.detailType.architectureType == ArchitectureType.Study || room.detailType.architectureType == ArchitectureType.Chasms || room.detailType.architectureType == ArchitectureType.BubbleRoom)
				{
					if (!(room.detailType.architectureType != ArchitectureType.Library) && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[1] { 0 }), 0))
					{
						continue;
					}
					MakeMagicMossesForRoom(floor, room);
				}
			}
		}
		int num2 = default(int);
		int num3 = default(int);
		if (floor.typeIndex == 0)
		{
			for (num2 = 1; num2 < floor.grid.GetLength(0); num2++)
			{
				for (num3 = 1; num3 < floor.grid.GetLength(1); num3++)
				{
					if (floor.grid[num2, num3] == 6 || floor.grid[num2, num3] == 2)
					{
						MakeMagicMossSmallForCorridorTile(floor, num2, num3);
					}
				}
			}
		}
		if (floor.typeIndex != 2)
		{
			return;
		}
		for (num2 = 1; num2 < floor.grid.GetLength(0); num2 += 3)
		{
			for (num3 = 1; num3 < floor.grid.GetLength(1); num3 += 3)
			{
				if (floor.grid[num2, num3] == 2 || floor.grid[num2, num3] == 6)
				{
					MakeMagicMossesForCorridorTile(floor, num2, num3);
				}
			}
		}
	}

	public virtual void MakeMagicMossSmallForCorridorTile(Floor floor, int x, int y)
	{
		if (slopeGrid[x, y] != 0 || groundLevelGrid[x, y] < 0)
		{
			return;
		}
		int[] array = new int[4] { 3, 4, 1, 2 };
		int[] array2 = new int[4] { 5, 6, 5, 6 };
		int num = default(int);
		MossData mossData = null;
		float num2 = default(float);
		for (num = 0; num < 4; num++)
		{
			if (floor.grid[(int)(float)(x + genDirs[num].x), (int)(float)(y + genDirs[num].y)] != 4 || WindowHere((int)(float)(x + genDirs[num].x), (int)(float)(y + genDirs[num].y)) != 0 || ((floor.secretEntrance.x == (float)(x + genDirs[num].x) && floor.secretEntrance.y == (float)(y + genDirs[num].y)) || (groundLevelGrid[x, y] == 1 && (upperGrid[(int)(float)(x + genDirs[num].x), (int)(float)(y + genDirs[num].y)] != 0 || noUpperWallGrid[(int)(float)(x + genDirs[num].x), (int)(float)(y + genDirs[num].y)] == array[num] || noUpperWallGrid[(int)(float)(x + genDirs[num].x), (int)(float)(y + genDirs[num].y)] == array2[num])) || addEnvFeaturesGrid[(int)(float)(x + genDirs[num].x), (int)(float)(y + genDirs[num].y)] != 0) || UnityEngine.Random.value >= 0.2f)
			{
				continue;
			}
			mossData = new MossData();
			mossData.isSmall = true;
			mossData.structTexCutoff = UnityEngine.Random.Range(smallMossCOMinMax.x, smallMossCOMinMax.y);
			mossData.position = P(x, y, groundLevelGrid[x, y]);
			Quaternion rotation = Quaternion.Euler(0f, genOris[num], 0f);
			MossData mossData2 = mossData;
			mossData2.rotation = rotation;
			mossData.subRotation = 0f;
			num2 = UnityEngine.Random.Range(1.1f, 1.35f);
			mossData.uV = new Vector4(num2, num2, UnityEngine.Random.value, UnityEngine.Random.value);
			mossData.superalphaIndex = UnityEngine.Random.Range(0, magicMossSuperalphas.Length);
			currentMagicMosses.Push(mossData);
		}
	}

	public virtual void MakeMagicMossesForCorridorTile(Floor floor, int startX, int startY)
	{
		Vector2[] array = new Vector2[4]
		{
			new Vector2(0f, 1f),
			new Vector2(1f, 0f),
			new Vector2(0f, -1f),
			new Vector2(-1f, 0f)
		};
		Vector2[] array2 = new Vector2[4]
		{
			new Vector2(-1f, 0f),
			new Vector2(0f, 1f),
			new Vector2(1f, 0f),
			new Vector2(0f, -1f)
		};
		int[] array3 = new int[4] { 270, 0, 90, 180 };
		int num = default(int);
		int num2 = default(int);
		int num3 = default(int);
		bool flag = default(bool);
		int num4 = default(int);
		int num5 = default(int);
		int[] array4 = new int[4] { 3, 4, 1, 2 };
		int[] array5 = new int[4] { 5, 6, 5, 6 };
		Array array6 = new Array();
		for (int i = 0; i < 4; i++)
		{
			flag = false;
			for (num = 0; num < 3; num++)
			{
				num2 = (int)(float)(startX + num * array[i].x);
				num3 = (int)(float)(startY + num * array[i].y);
				num4 = (int)(float)(num2 + array2[i].x);
				num5 = (int)(float)(num3 + array2[i].y);
				if (floor.grid[num2, num3] != 6 && floor.grid[num2, num3] != 2)
				{
					flag = true;
					break;
				}
				if (floor.grid[num4, num5] != 4)
				{
					flag = true;
					break;
				}
				if (noUpperWallGrid[num4, num5] == array4[i] || noUpperWallGrid[num4, num5] == array5[i])
				{
					flag = true;
					break;
				}
				if (WindowHere(num4, num5) != 0)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				array6.Push(new Vector4(startX, startY, array3[i], groundLevelGrid[startX, startY]));
			}
		}
		MossData mossData = null;
		for (int j = 0; j < array6.length; j++)
		{
			mossData = new MossData();
			mossData.position = P(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(array6[j], "x")), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(array6[j], "y")), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(array6[j], "w")));
			Quaternion rotation = Quaternion.Euler(0f, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(array6[j], "z")), 0f);
			MossData mossData2 = mossData;
			mossData2.rotation = rotation;
			mossData.subRotation = 0f;
			float num6 = UnityEngine.Random.Range(1.1f, 1.35f);
			mossData.uV = new Vector4(num6, num6, UnityEngine.Random.value, UnityEngine.Random.value);
			mossData.superalphaIndex = UnityEngine.Random.Range(0, magicMossSuperalphas.Length);
			currentMagicMosses.Push(mossData);
		}
	}

	public virtual void MakeMagicMossesForRoom(Floor floor, Room room)
	{
		Array array = new Array();
		Array array2 = new Array();
		Array array3 = new Array();
		Array array4 = new Array();
		int num = default(int);
		int num2 = default(int);
		int num3 = default(int);
		float num4 = 1f;
		Vector2 vector = new Vector2(1.5f, 2.1f);
		if (floor.typeIndex == 2)
		{
			num4 = 0f;
			vector = new Vector2(1.1f, 1.35f);
		}
		for (num = room.originX + 2; num < room.originX + room.sizeX; num++)
		{
			num2 = room.originY;
			num3 = TestMossValidity(floor, num, num2, -1, 0);
			if (num3 >= 0)
			{
				array3.Push(new Vector4(num, num2, 180f, num3));
			}
		}
		for (num = room.originX; num < room.originX + room.sizeX - 2; num++)
		{
			num2 = room.originY + room.sizeY - 1;
			num3 = TestMossValidity(floor, num, num2, 1, 0);
			if (num3 >= 0)
			{
				array.Push(new Vector4(num, num2, 0f, num3));
			}
		}
		for (num2 = room.originY; num2 < room.originY + room.sizeY - 2; num2++)
		{
			num = room.originX;
			num3 = TestMossValidity(floor, num, num2, 0, 1);
			if (num3 >= 0)
			{
				array4.Push(new Vector4(num, num2, 270f, num3));
			}
		}
		for (num2 = room.originY + 2; num2 < room.originY + room.sizeY; num2++)
		{
			num = room.originX + room.sizeX - 1;
			num3 = TestMossValidity(floor, num, num2, 0, -1);
			if (num3 >= 0)
			{
				array2.Push(new Vector4(num, num2, 90f, num3));
			}
		}
		Array array5 = new Array();
		if (array.length > 0)
		{
			array5.Push(array[UnityEngine.Random.Range(0, array.length)]);
		}
		if (array2.length > 0)
		{
			array5.Push(array2[UnityEngine.Random.Range(0, array2.length)]);
		}
		if (array3.length > 0)
		{
			array5.Push(array3[UnityEngine.Random.Range(0, array3.length)]);
		}
		if (array4.length > 0)
		{
			array5.Push(array4[UnityEngine.Random.Range(0, array4.length)]);
		}
		if (array5.length == 0)
		{
			return;
		}
		MossData mossData = null;
		float num5 = UnityEngine.Random.value;
		if (room.sizeX + room.sizeY > 6 && array5.length > 2)
		{
			if (!(num5 >= 0.5f))
			{
				array5.Pop();
			}
			else if (array5.length > 3)
			{
				array5.Pop();
			}
		}
		else
		{
			while (array5.length > 2)
			{
				array5.Pop();
			}
		}
		for (int i = 0; i < array5.length; i++)
		{
			mossData = new MossData();
			mossData.position = P(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(array5[i], "x")), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(array5[i], "y")), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(array5[i], "w")));
			Quaternion rotation = Quaternion.Euler(0f, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(array5[i], "z")), 0f);
			MossData mossData2 = mossData;
			mossData2.rotation = rotation;
			mossData.subRotation = UnityEngine.Random.Range(-8.5f, 8.5f) * num4;
			num5 = UnityEngine.Random.Range(vector.x, vector.y);
			mossData.uV = new Vector4(num5, num5, UnityEngine.Random.value, UnityEngine.Random.value);
			mossData.superalphaIndex = UnityEngine.Random.Range(0, magicMossSuperalphas.Length);
			currentMagicMosses.Push(mossData);
		}
	}

	public virtual int TestMossValidity(Floor floor, int x, int y, int incX, int incY)
	{
		Vector2 vector = default(Vector2);
		Vector2 vector2 = default(Vector2);
		int num = 0;
		int num3 = default(int);
		if (incX == 0)
		{
			if (incY == 1)
			{
				vector = new Vector2(-1f, 0f);
				num3 = 2;
			}
			else
			{
				vector = new Vector2(1f, 0f);
				num3 = 4;
			}
		}
		else if (incX == 1)
		{
			vector = new Vector2(0f, 1f);
			num3 = 3;
		}
		else
		{
			vector = new Vector2(0f, -1f);
			num3 = 1;
		}
		int num2 = 0;
		if (floor.typeIndex == 2)
		{
			num2 = -1;
		}
		vector2 = new Vector2((float)x + vector.x, (float)y + vector.y);
		if (!GroundWallPresent(floor, (int)vector2.x, (int)vector2.y, num3))
		{
			num = 1 + num2;
		}
		if (WindowHere((int)vector2.x, (int)vector2.y) != 0)
		{
			return -1;
		}
		if (!UpperWallPresent((int)vector2.x, (int)vector2.y, num3))
		{
			return -1;
		}
		if (addEnvFeaturesGrid[(int)vector2.x, (int)vector2.y] != 0)
		{
			return -1;
		}
		vector2 = new Vector2((float)x + vector.x + (float)incX, (float)y + vector.y + (float)incY);
		if (!GroundWallPresent(floor, (int)vector2.x, (int)vector2.y, num3))
		{
			num = 1 + num2;
		}
		if (WindowHere((int)vector2.x, (int)vector2.y) != 0)
		{
			return -1;
		}
		if (!UpperWallPresent((int)vector2.x, (int)vector2.y, num3))
		{
			return -1;
		}
		if (addEnvFeaturesGrid[(int)vector2.x, (int)vector2.y] != 0)
		{
			return -1;
		}
		vector2 = new Vector2((float)x + vector.x + (float)(incX * 2), (float)y + vector.y + (float)(incY * 2));
		if (!GroundWallPresent(floor, (int)vector2.x, (int)vector2.y, num3))
		{
			num = 1 + num2;
		}
		if (WindowHere((int)vector2.x, (int)vector2.y) != 0)
		{
			return -1;
		}
		if (!UpperWallPresent((int)vector2.x, (int)vector2.y, num3))
		{
			return -1;
		}
		if (addEnvFeaturesGrid[(int)vector2.x, (int)vector2.y] != 0)
		{
			return -1;
		}
		return num;
	}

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
