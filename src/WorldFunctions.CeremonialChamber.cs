using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
	public virtual void ConstructCeremonialChamber(Floor floor, Room room)
	{
		GameObject gameObject = null;
		GameObject gameObject2 = null;
		Vector3 vector = default(Vector3);
		Quaternion quaternion = default(Quaternion);
		if ((room.sizeX == 3 && room.sizeY == 5) || (room.sizeX == 5 && room.sizeY == 3))
		{
			bool flag = room.sizeX == 3;
			if (flag)
			{
				vector = P(room.originX, room.originY, 0);
				quaternion = Quaternion.identity;
			}
			else
			{
				vector = P(room.originX, room.originY + room.sizeY - 1, 0);
				quaternion = Quaternion.Euler(0f, 90f, 0f);
			}
			gameObject = room.detailType.ceilingBox;
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
			gameObject2.transform.parent = roomArchitecture;
			if (room.miniMaze[0, 3])
			{
				gameObject = room.detailType.columnPrefabHTile;
			}
			else
			{
				gameObject = room.detailType.columnPrefabTop;
			}
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
			gameObject2.transform.parent = roomArchitecture;
			for (int i = 0; i < 3; i++)
			{
				if (room.miniMaze[0, i])
				{
					gameObject = room.detailType.additionalPrefabs[8];
				}
				else
				{
					gameObject = room.detailType.additionalPrefabs[7];
				}
				if (flag)
				{
					quaternion = Quaternion.Euler(0f, 90f, 0f);
					vector = P(room.originX, room.originY + 1 + i, 0);
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
					gameObject2.transform.parent = roomArchitecture;
					quaternion = Quaternion.Euler(0f, 270f, 0f);
					vector = P(room.originX + room.sizeX - 1, room.originY + 1 + i, 0);
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
					gameObject2.transform.parent = roomArchitecture;
				}
				else
				{
					quaternion = Quaternion.Euler(0f, 0f, 0f);
					vector = P(room.originX + 1 + i, room.originY, 0);
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
					gameObject2.transform.parent = roomArchitecture;
					quaternion = Quaternion.Euler(0f, 180f, 0f);
					vector = P(room.originX + 1 + i, room.originY + room.sizeY - 1, 0);
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
					gameObject2.transform.parent = roomArchitecture;
				}
				if (flag)
				{
					vector = P(room.originX + 1, room.originY + 1 + i, 0);
					quaternion = Quaternion.Euler(0f, 270f, 0f);
				}
				else
				{
					vector = P(room.originX + 1 + i, room.originY + 1, 0);
					quaternion = Quaternion.identity;
				}
				if (room.miniMaze[0, i])
				{
					if (room.miniMaze[0, 3])
					{
						gameObject = room.detailType.additionalPrefabs[5];
					}
					else
					{
						gameObject = room.detailType.additionalPrefabs[4];
					}
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
					gameObject2.transform.parent = roomArchitecture;
				}
				else
				{
					gameObject = room.detailType.additionalPrefabs[2];
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
					gameObject2.transform.parent = roomArchitecture;
					gameObject = floor.type.floorPlane;
					vector.y -= Convert.ToSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"), 2));
					if (flag)
					{
						quaternion = Quaternion.Euler(270f, 0f, 0f);
					}
					else
					{
						quaternion = Quaternion.Euler(270f, 90f, 0f);
					}
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
					gameObject2.transform.parent = roomArchitecture;
				}
			}
		}
		else
		{
			vector = P(room.originX, room.originY, 0);
			quaternion = Quaternion.identity;
			if (room.sizeX == 3)
			{
				if (room.miniMaze[0, 0])
				{
					gameObject = room.detailType.columnPrefabTile;
				}
				else
				{
					gameObject = room.detailType.columnPrefabBase;
				}
				gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
				gameObject2.transform.parent = roomArchitecture;
			}
			else
			{
				if (room.miniMaze[0, 2])
				{
					gameObject = room.detailType.additionalPrefabs[0];
				}
				else
				{
					gameObject = room.detailType.basePrefab;
				}
				gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
				gameObject2.transform.parent = roomArchitecture;
				gameObject = room.detailType.additionalPrefabs[1];
				gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
				gameObject2.transform.parent = roomArchitecture;
				vector = P(room.originX + 2, room.originY + 2, 0);
				bool[] array = new bool[4];
				if (LockedCellOnTile(floor, room.originX + 2, room.originY + 2))
				{
					array[0] = true;
					array[1] = true;
					array[2] = false;
					array[3] = true;
					gameObject = room.detailType.additionalPrefabs[3];
					quaternion = Quaternion.Euler(0f, 270f, 0f);
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
					gameObject2.transform.parent = roomArchitecture;
					DoorInteractionSimple doorInteractionSimple = (DoorInteractionSimple)((PointToChild)gameObject2.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(DoorInteractionSimple));
					int lDIndex = -1;
					for (int j = 0; j < floor.lockedDoors.length; j++)
					{
						if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[j], "x"), room.originX + 2) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[j], "y"), room.originY + 2))
						{
							lDIndex = j;
						}
					}
					doorInteractionSimple.lDIndex = lDIndex;
					doorInteractionSimple.lockLevel = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(floor.lockedDoors[lDIndex], "z"));
					doorInteractionSimple.gridX = room.originX + 2;
					doorInteractionSimple.gridY = room.originY + 2;
					if (floor.doorOpenGrid[room.originX + 2, room.originY + 2])
					{
						doorInteractionSimple.SetOpen();
					}
				}
				else
				{
					array[0] = room.miniMaze[0, 0];
					array[1] = room.miniMaze[1, 0];
					array[2] = room.miniMaze[0, 1];
					array[3] = room.miniMaze[1, 1];
				}
				if (array[3])
				{
					gameObject = room.detailType.additionalPrefabs[6];
					quaternion = Quaternion.identity;
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
					gameObject2.transform.parent = roomArchitecture;
				}
				if (array[0])
				{
					gameObject = room.detailType.additionalPrefabs[6];
					quaternion = Quaternion.Euler(0f, 90f, 0f);
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
					gameObject2.transform.parent = roomArchitecture;
				}
				if (array[1])
				{
					gameObject = room.detailType.additionalPrefabs[6];
					quaternion = Quaternion.Euler(0f, 180f, 0f);
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
					gameObject2.transform.parent = roomArchitecture;
				}
				if (array[2])
				{
					gameObject = room.detailType.additionalPrefabs[6];
					quaternion = Quaternion.Euler(0f, 270f, 0f);
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, vector, quaternion);
					gameObject2.transform.parent = roomArchitecture;
				}
			}
		}
	}
	
	public virtual void ConstructCellBlock(Floor floor, Room room)
	{
		GameObject gameObject = null;
		GameObject gameObject2 = null;
		Vector3 vector = default(Vector3);
		Quaternion quaternion = default(Quaternion);
		int lockedDoorIndex = 0;
		int i;
		Component component = null;
		for (int j = room.originX + 1; j <= room.originX + room.sizeX - 1; j++)
		{
			for (i = room.originY + 1; i <= room.originY + room.sizeY - 1; i++)
			{
				vector = P(j, i, 0);
				gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabBase, vector, Quaternion.identity);
				gameObject2.transform.parent = roomArchitecture;
			}
			vector = P(j, room.originY, 0);
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[0], vector, Quaternion.identity);
			gameObject2.transform.parent = roomArchitecture;
			vector = P(j - 1, room.originY + room.sizeY - 1, 0);
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[0], vector, Quaternion.Euler(0f, 180f, 0f));
			gameObject2.transform.parent = roomArchitecture;
		}
		for (i = room.originY; i <= room.originY + room.sizeY - 2; i++)
		{
			vector = P(room.originX, i, 0);
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[0], vector, Quaternion.Euler(0f, 90f, 0f));
			gameObject2.transform.parent = roomArchitecture;
			vector = P(room.originX + room.sizeX - 1, i + 1, 0);
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[0], vector, Quaternion.Euler(0f, 270f, 0f));
			gameObject2.transform.parent = roomArchitecture;
		}
		vector = P(room.originX, room.originY, 0);
		gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[1], vector, Quaternion.identity);
		gameObject2.transform.parent = roomArchitecture;
		vector = P(room.originX, room.originY + room.sizeY - 1, 0);
		gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[1], vector, Quaternion.Euler(0f, 90f, 0f));
		gameObject2.transform.parent = roomArchitecture;
		vector = P(room.originX + room.sizeX - 1, room.originY + room.sizeY - 1, 0);
		gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[1], vector, Quaternion.Euler(0f, 180f, 0f));
		gameObject2.transform.parent = roomArchitecture;
		vector = P(room.originX + room.sizeX - 1, room.originY, 0);
		gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[1], vector, Quaternion.Euler(0f, 270f, 0f));
		gameObject2.transform.parent = roomArchitecture;
		bool flag = false;
		int k;
		for (i = room.originY; i < room.originY + room.sizeY; i++)
		{
			flag = false;
			int num = room.originX;
			if (i < room.originY + room.sizeY - 1)
			{
				if (room.extraGrid[num - room.originX, i - room.originY].y == 1)
				{
					flag = true;
				}
				if (!flag)
				{
					vector = P(num, i, 0);
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabTile, vector, Quaternion.identity);
					gameObject2.transform.parent = roomArchitecture;
				}
			}
			if (!EntranceNear(num, i, floor))
			{
				vector = P(num, i, 0);
				if (room.extraGrid[0, i - room.originY].x == 2)
				{
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabHTile, vector, Quaternion.identity);
					gameObject2.transform.parent = roomArchitecture;
				}
				else if (LockedCellOnTile(floor, num, i))
				{
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.basePrefab, vector, Quaternion.identity);
					gameObject2.transform.parent = roomArchitecture;
					component = (DoorInteractionSimple)((PointToChild)gameObject2.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(DoorInteractionSimple));
					for (k = 0; k < floor.lockedDoors.length; k++)
					{
						if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[k], "x"), num) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[k], "y"), i))
						{
							lockedDoorIndex = k;
						}
					}
					((DoorInteractionSimple)component).lDIndex = lockedDoorIndex;
					((DoorInteractionSimple)component).lockLevel = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(floor.lockedDoors[lockedDoorIndex], "z"));
					((DoorInteractionSimple)component).gridX = num;
					((DoorInteractionSimple)component).gridY = i;
					if (floor.doorOpenGrid[num, i])
					{
						((DoorInteractionSimple)component).SetOpen();
					}
				}
				else
				{
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabTop, vector, Quaternion.identity);
					gameObject2.transform.parent = roomArchitecture;
				}
				if (floor.secretPassageGrid[num - 1, i] != 110 && floor.secretPassageGrid[num - 1, i] != 8 && floor.secretPassageGrid[num - 1, i] != 11 && floor.secretPassageGrid[num - 1, i] != 2 && !SecretEntranceHere(num - 1, i, floor))
				{
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[2], vector, Quaternion.identity);
					gameObject2.transform.parent = roomArchitecture;
				}
			}
			flag = false;
			num = room.originX + room.sizeX - 1;
			if (i < room.originY + room.sizeY - 1)
			{
				if (room.extraGrid[num - room.originX, i - room.originY].y == 1)
				{
					flag = true;
				}
				if (!flag)
				{
					vector = P(num, i, 0);
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabTile, vector, Quaternion.identity);
					gameObject2.transform.parent = roomArchitecture;
				}
			}
			if (!EntranceNear(num, i, floor))
			{
				vector = P(num, i, 0);
				if (room.extraGrid[room.sizeX - 1, i - room.originY].x == 2)
				{
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabHTile, vector, Quaternion.Euler(0f, 180f, 0f));
					gameObject2.transform.parent = roomArchitecture;
				}
				else if (LockedCellOnTile(floor, num, i))
				{
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.basePrefab, vector, Quaternion.Euler(0f, 180f, 0f));
					gameObject2.transform.parent = roomArchitecture;
					component = (DoorInteractionSimple)((PointToChild)gameObject2.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(DoorInteractionSimple));
					for (k = 0; k < floor.lockedDoors.length; k++)
					{
						if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[k], "x"), num) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[k], "y"), i))
						{
							lockedDoorIndex = k;
						}
					}
					((DoorInteractionSimple)component).lDIndex = lockedDoorIndex;
					((DoorInteractionSimple)component).lockLevel = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(floor.lockedDoors[lockedDoorIndex], "z"));
					((DoorInteractionSimple)component).gridX = num;
					((DoorInteractionSimple)component).gridY = i;
					if (floor.doorOpenGrid[num, i])
					{
						((DoorInteractionSimple)component).SetOpen();
					}
				}
				else
				{
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.columnPrefabTop, vector, Quaternion.Euler(0f, 180f, 0f));
					gameObject2.transform.parent = roomArchitecture;
				}
				if (floor.secretPassageGrid[num + 1, i] != 110 && floor.secretPassageGrid[num + 1, i] != 10 && floor.secretPassageGrid[num + 1, i] != 11 && floor.secretPassageGrid[num + 1, i] != 4 && !SecretEntranceHere(num + 1, i, floor))
				{
					gameObject2 = (GameObject)UnityEngine.Object.Instantiate(room.detailType.additionalPrefabs[2], vector, Quaternion.Euler(0f, 180f, 0f));
					gameObject2.transform.parent = roomArchitecture;
				}
			}
		}
	}
	
	public virtual bool IsDoubleDoubleCell(Room room, int x, int y)
	{
		int result;
		if (room.miniMaze.GetLength(0) > 0 && room.miniMaze[x, y] && y + 1 < room.sizeY && room.miniMaze[x, y + 1])
		{
			print("Double double cell detected, constructing door.");
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}
	
	public virtual bool LockedCellOnTile(Floor floor, int x, int y)
	{
		for (int i = 0; i < floor.lockedDoors.length; i++)
		{
			if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[i], "x"), x) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[i], "y"), y))
			{
				return true;
			}
		}
		return false;
	}
	
	public virtual int GetDoorTileIsLocked(Floor floor, int x, int y)
	{
		for (int i = 0; i < floor.lockedDoors.length; i++)
		{
			if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[i], "x"), x) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.lockedDoors[i], "y"), y))
			{
				return RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(floor.lockedDoors[i], "z"));
			}
		}
		return 0;
	}
	
	public virtual bool IsSecretEntrance(Floor floor, int x, int y, int z)
	{
		return floor.secretEntrance.x == x && floor.secretEntrance.y == y && this.currentSecretEntranceZ == z;
	}
}
