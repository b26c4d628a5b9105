using UnityEngine;
using System;
using System.Collections;

public partial class WorldFunctions : MonoBehaviour 
{
	public virtual Quaternion GetCatwalkStairsRotation(Vector2[,] extraGrid, int x, int y)
	{
		int num = (int)(extraGrid[x, y].x / (float)10);
		return (!(x + 1 < extraGrid.GetLength(0) && (float)num < extraGrid[x + 1, y].x)) ? ((!(x - 1 >= 0 && (float)num < extraGrid[x - 1, y].x)) ? ((!(y + 1 < extraGrid.GetLength(1) && (float)num < extraGrid[x, y + 1].x)) ? ((y - 1 >= 0 && (float)num < extraGrid[x, y - 1].x) ? Quaternion.Euler(0f, (float)180, 0f) : Quaternion.Euler(0f, (float)45, 0f)) : Quaternion.Euler(0f, (float)0, 0f)) : Quaternion.Euler(0f, (float)270, 0f)) : Quaternion.Euler(0f, (float)90, 0f);
	}
	
	public virtual void ConstructLightsFromChildrenInGO(Room room, GameObject gO)
	{
		GameObject[] child = ((PointToChildren)gO.GetComponent(typeof(PointToChildren))).things;
		for (int i = 0; i < room.lightWOIs.length; i++)
		{
			WorldObjectInstance lightWOI = (WorldObjectInstance)room.lightWOIs[i];
			lightWOI.gameObject = (GameObject)UnityEngine.Object.Instantiate(lightWOI.worldObject.prefab, child[i].transform.position, child[i].transform.rotation);
			lightWOI.gameObject.transform.parent = worldLights.transform;
			if (lightWOI.gameObject.GetComponent(typeof(PointToChild)))
			{
				((RangeSpazOut)((PointToChild)lightWOI.gameObject.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(RangeSpazOut))).SetBaseRange(roomLightsBaseRange);
			}
		}
		UnityEngine.Object.Destroy((PointToChildren)gO.GetComponent(typeof(PointToChildren)));
	}
	
	public virtual void ConstructCellar(Room room)
	{
		GameObject gameObject = null;
		Vector3 pos = default(Vector3);
		GameObject gameObject2 = null;
		if (room.sizeX + room.sizeY == 8)
		{
			if (room.sizeX == 3)
			{
				gameObject2 = room.detailType.columnPrefabTile;
			}
			else
			{
				gameObject2 = room.detailType.columnPrefabTop;
			}
		}
		else if (room.sizeX + room.sizeY == 10)
		{
			gameObject2 = room.detailType.columnPrefabHTile;
		}
		else
		{
			gameObject2 = room.detailType.columnPrefabBase;
		}
		pos = P(room.originX, room.originY, 0);
		gameObject = (GameObject)UnityEngine.Object.Instantiate(gameObject2, pos, Quaternion.identity);
		gameObject.transform.parent = roomArchitecture;
		ConstructLightsFromChildrenInGO(room, gameObject);
	}
	
	public virtual void ConstructCorridorLights(Floor floor)
	{
		Vector3 position = default(Vector3);
		Quaternion rotation = default(Quaternion);
		int num = 0;
		for (int i = 1; i < floor.corridorLights.length; i++)
		{
			WorldObjectInstance corridorLight = (WorldObjectInstance)floor.corridorLights[i];
			num = (int)((float)corridorLight.position.z + groundLevelGrid[(int)corridorLight.position.x, (int)corridorLight.position.y]);
			position = P((int)corridorLight.position.x, (int)corridorLight.position.y, num);
			position.y = position.y - globalGameControls.corridorLightYDecrease;
			if (slopeGrid[(int)corridorLight.position.x, (int)corridorLight.position.y] == 11)
			{
				position.y = position.y + (float)80;
			}
			else if (slopeGrid[(int)corridorLight.position.x, (int)corridorLight.position.y] > 0 && slopeGrid[(int)corridorLight.position.x, (int)corridorLight.position.y] < 10)
			{
				position.y = position.y + (float)30;
			}
			rotation = corridorLight.rotation;
			corridorLight.gameObject = (GameObject)UnityEngine.Object.Instantiate(corridorLight.worldObject.prefab, position, rotation);
			corridorLight.gameObject.transform.parent = corridorLights;
		}
	}
	
	public virtual void ConstructCorridorCeiling(Floor floor, int tileX, int tileY, WorldParameters worldParameters)
	{
		if (slopeGrid[tileX, tileY] != 0 && slopeGrid[tileX, tileY] != 10)
		{
			return;
		}
		bool[] tileDirectionFlags = GetTileDirectionFlags(floor, tileX, tileY);
		RoomDetailType roomDetailType = floor.type.corridorDetailTypes[worldParameters.corridorDetailTypeIndex];
		GameObject columnPrefabBase = roomDetailType.columnPrefabBase;
		GameObject columnPrefabTile = roomDetailType.columnPrefabTile;
		GameObject columnPrefabTop = roomDetailType.columnPrefabTop;
		GameObject columnPrefabHTile = roomDetailType.columnPrefabHTile;
		GameObject gameObject = columnPrefabHTile;
		bool flag = tileDirectionFlags[0];
		bool flag2 = tileDirectionFlags[1];
		bool flag3 = tileDirectionFlags[2];
		bool flag4 = tileDirectionFlags[3];
		int num = 0;
		for (int i = 0; i < 1; i++)
		{
			if (flag && flag2 && flag3 && flag4)
			{
				gameObject = columnPrefabHTile;
				break;
			}
			if (flag && flag2 && flag3 && !flag4)
			{
				gameObject = columnPrefabTop;
				num = 90;
				break;
			}
			if (flag && flag2 && !flag3 && flag4)
			{
				gameObject = columnPrefabTop;
				num = 0;
				break;
			}
			if (flag && !flag2 && flag3 && flag4)
			{
				gameObject = columnPrefabTop;
				num = 270;
				break;
			}
			if (!flag && flag2 && flag3 && flag4)
			{
				gameObject = columnPrefabTop;
				num = 180;
				break;
			}
			if (flag && flag2 && !flag3 && !flag4)
			{
				gameObject = columnPrefabTile;
				num = 0;
				break;
			}
			if (flag && !flag2 && flag3 && !flag4)
			{
				gameObject = columnPrefabBase;
				num = 0;
				break;
			}
			if (!flag && flag2 && flag3 && !flag4)
			{
				gameObject = columnPrefabTile;
				num = 90;
				break;
			}
			if (flag && !flag2 && !flag3 && !flag4)
			{
				gameObject = columnPrefabBase;
				num = 0;
				if (groundLevelGrid[tileX, tileY - 1] > 0)
				{
					heightGrid[tileX, tileY - 1] = heightGrid[tileX, tileY - 1] + (groundLevelGrid[tileX, tileY - 1] + 2);
				}
				else
				{
					heightGrid[tileX, tileY - 1] = 2;
				}
				break;
			}
			if (!flag && flag2 && !flag3 && !flag4)
			{
				gameObject = columnPrefabBase;
				num = 90;
				if (groundLevelGrid[tileX - 1, tileY] > 0)
				{
					heightGrid[tileX - 1, tileY] = heightGrid[tileX - 1, tileY] + (groundLevelGrid[tileX - 1, tileY] + 2);
				}
				else
				{
					heightGrid[tileX - 1, tileY] = 2;
				}
				break;
			}
			if (!flag && flag2 && flag3 && flag4)
			{
				gameObject = columnPrefabTop;
				num = 180;
				break;
			}
			if (!flag && !flag2 && flag3 && flag4)
			{
				gameObject = columnPrefabTile;
				num = 180;
				break;
			}
			if (!flag && flag2 && !flag3 && flag4)
			{
				gameObject = columnPrefabBase;
				num = 90;
				break;
			}
			if (!flag && !flag2 && !flag3 && flag4)
			{
				gameObject = columnPrefabBase;
				num = 270;
				if (groundLevelGrid[tileX + 1, tileY] != 0)
				{
					heightGrid[tileX + 1, tileY] = heightGrid[tileX + 1, tileY] + (groundLevelGrid[tileX + 1, tileY] + 2);
				}
				else
				{
					heightGrid[tileX + 1, tileY] = 2;
				}
				break;
			}
			if (!flag && !flag2 && flag3 && !flag4)
			{
				gameObject = columnPrefabBase;
				num = 180;
				if (groundLevelGrid[tileX, tileY + 1] != 0)
				{
					heightGrid[tileX, tileY + 1] = heightGrid[tileX, tileY + 1] + (groundLevelGrid[tileX, tileY + 1] + 2);
				}
				else
				{
					heightGrid[tileX, tileY + 1] = 2;
				}
				break;
			}
			if (flag && !flag2 && !flag3 && flag4)
			{
				gameObject = columnPrefabTile;
				num = 270;
				break;
			}
			if (!flag && !flag2 && !flag3 && !flag4)
			{
				gameObject = columnPrefabHTile;
				break;
			}
		}
		Vector3 position = P(tileX, tileY, 1 + groundLevelGrid[tileX, tileY]);
		GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, position, Quaternion.Euler(0f, (float)num, 0f));
		gameObject2.transform.parent = perimeterBoxes.transform;
	}
	
	public virtual bool[] GetTileDirectionFlags(Floor floor, int tileX, int tileY)
	{
		bool[] array = new bool[4];
		if (floor.grid[tileX, tileY + 1] == 2 || floor.grid[tileX, tileY + 1] == 6 || floor.grid[tileX, tileY + 1] == 5)
		{
			array[0] = true;
		}
		if (floor.grid[tileX + 1, tileY] == 2 || floor.grid[tileX + 1, tileY] == 6 || floor.grid[tileX + 1, tileY] == 5)
		{
			array[1] = true;
		}
		if (floor.grid[tileX, tileY - 1] == 2 || floor.grid[tileX, tileY - 1] == 6 || floor.grid[tileX, tileY - 1] == 5)
		{
			array[2] = true;
		}
		if (floor.grid[tileX - 1, tileY] == 2 || floor.grid[tileX - 1, tileY] == 6 || floor.grid[tileX - 1, tileY] == 5)
		{
			array[3] = true;
		}
		return array;
	}
	
	public virtual void ConstructDoor(Floor floor, int doorType, int x, int y)
	{
		int num = 0;
		int[] array = AdjacentTiles(floor, x, y);
		bool flag = false;
		int i = default(int);
		for (i = 0; i < 1; i++)
		{
			if (array[0] == 3)
			{
				num = 180;
				break;
			}
			if (array[1] == 3)
			{
				num = 270;
				break;
			}
			if (array[2] == 3)
			{
				num = 0;
				break;
			}
			if (array[3] == 3)
			{
				num = 90;
				break;
			}
		}
		int j = default(int);
		for (j = 0; j < 1; j++)
		{
			if (array[0] == 10)
			{
				num = 0;
				flag = true;
				break;
			}
			if (array[1] == 10)
			{
				num = 90;
				flag = true;
				break;
			}
			if (array[2] == 10)
			{
				num = 180;
				flag = true;
				break;
			}
			if (array[3] == 10)
			{
				num = 270;
				flag = true;
				break;
			}
		}
		Vector3 a = P(x, y, 0);
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(floor.type.doorPrefabs[doorType], a, Quaternion.Euler(0f, (float)num, 0f));
		gameObject.transform.parent = roomArchitecture.transform;
		GameObject gameObject2;
		if (!flag)
		{
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(floor.type.simpleArchPrefab, a, Quaternion.Euler(0f, (float)num, 0f));
			gameObject2.transform.parent = roomArchitecture.transform;
		}
		int lDIndex = default(int);
		DoorInteractionStandard doorInteractionStandard = null;
		doorInteractionStandard = (DoorInteractionStandard)((PointToChild)gameObject.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(DoorInteractionStandard));
		if (doorType == 1)
		{
			for (int k = 0; k < floor.lockedDoors.length; k++)
			{
				if (((Vector3)floor.lockedDoors[k]).x == x && ((Vector3)floor.lockedDoors[k]).y == y)
				{
					lDIndex = k;
				}
			}
			doorInteractionStandard.lDIndex = lDIndex;
			doorInteractionStandard.lockLevel = (int)((Vector3)floor.lockedDoors[lDIndex]).z;
			mapTilesAux[x, y] = -3;
		}
		else
		{
			mapTilesAux[x, y] = -1;
		}
		doorInteractionStandard.gridX = x;
		doorInteractionStandard.gridY = y;
		if (floor.doorOpenGrid[x, y])
		{
			doorInteractionStandard.SetOpen();
		}
		if (floor.typeIndex == 1)
		{
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(floor.type.secretPassagePrefabs[13], a, Quaternion.Euler(0f, (float)num, 0f));
			gameObject2.transform.parent = perimeterBoxes.transform;
		}
	}
	
	public virtual void AddNewFloor()
	{
		GenerateNewFloor(activeWorld.parameters, activeWorld.floors.length, 0);
		activeWorld.floors.Push(generatedFloor);
	}
	
	public virtual IEnumerator GenerateNewWorld(WorldParameters worldParameters)
	{
		previousPlayerFloor = -1;
		floorLoaded = false;
		World newWorld = new World();
		newWorld.parameters = worldParameters;
		newWorld.floors = new UnityScript.Lang.Array();
		activeWorld = newWorld;
		GenerateNewFloor(worldParameters, 0, 0);
		newWorld.floors.Push(generatedFloor);
		yield return new WaitForEndOfFrame();
		StartCoroutine(LoadWorld(newWorld));
	}
	
	public virtual int FloorTypeIndex(int floorNumber, int height, int depthBracket)
	{
		int num = floorNumber;
		int num2 = height;
		print((((((((object)("HEIGHT " + height)) + " , floorNumber ")) + floorNumber) + " , depthBracket ") + depthBracket));
		if (depthBracket == -1)
		{
			num2 = Mathf.RoundToInt(globalGameControls.worldInfiniteReferenceHeight);
			num = floorNumber % num2;
		}
		int num3 = default(int);
		if (height == 1)
		{
			num3 = 0;
		}
		else
		{
			int num4 = worldArrays.floorTypes.Length;
			if (depthBracket == -1)
			{
				num3 = Mathf.FloorToInt((float)(num / Mathf.Max(1, num2 / num4)));
			}
			else if (floorNumber < height)
			{
				num3 = Mathf.FloorToInt((float)(floorNumber / Mathf.Max(1, height / num4)));
			}
			else
			{
				num3 = num4 - 1;
			}
		}
		num3 = Mathf.Clamp(num3, 0, 2);
		return num3;
	}
	
	public virtual int GetMapTilesAux(int x, int y)
	{
		return mapTilesAux[x, y];
	}
}
