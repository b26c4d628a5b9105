/*
 * Builds the scene objects for a generated floor: ceiling columns over corridor tiles, corridor
 * and room lights, cellar pieces and doors, each placed through P and parented under a shared
 * container object. Corridor ceilings read the four neighbours' grid codes through
 * GetTileDirectionFlags to pick a prefab and rotation, and dead ends also raise heightGrid on the
 * closed neighbour. Doors take their rotation from AdjacentTiles and write a marker into
 * mapTilesAux, which GetMapTilesAux reads back. GenerateNewWorld creates a world holding its first
 * floor, waits for the end of the frame and then starts LoadWorld; AddNewFloor appends later
 * floors.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class WorldFunctions : MonoBehaviour 
{
	public virtual Quaternion GetCatwalkStairsRotation(Vector2[,] extraGrid, int x, int y)
	{
		// Truncates the tile's value divided by 10 to a level, so 23 gives level 2.
		int stairsLevel = (int)(extraGrid[x, y].x / (float)10);
		// Checks +x, -x, +y, -y in that order, and the first neighbour whose raw value exceeds the
		// level decides the rotation (90, 270, 0 or 180 degrees); with none it is 45. Example:
		// level 2 with a +x neighbour of 5 gives 90 degrees.
		return (!(x + 1 < extraGrid.GetLength(0) && (float)stairsLevel < extraGrid[x + 1, y].x)) ? ((!(x - 1 >= 0 && (float)stairsLevel < extraGrid[x - 1, y].x)) ? ((!(y + 1 < extraGrid.GetLength(1) && (float)stairsLevel < extraGrid[x, y + 1].x)) ? ((y - 1 >= 0 && (float)stairsLevel < extraGrid[x, y - 1].x) ? Quaternion.Euler(0f, (float)180, 0f) : Quaternion.Euler(0f, (float)45, 0f)) : Quaternion.Euler(0f, (float)0, 0f)) : Quaternion.Euler(0f, (float)270, 0f)) : Quaternion.Euler(0f, (float)90, 0f);
	}
	
	public virtual void ConstructLightsFromChildrenInGO(Room room, GameObject gO)
	{
		// Light i is placed at child i, so things needs at least as many entries as
		// room.lightWOIs.
		GameObject[] child = ((PointToChildren)gO.GetComponent(typeof(PointToChildren))).things;
		for (int i = 0; i < room.lightWOIs.length; i++)
		{
			WorldObjectInstance lightWOI = (WorldObjectInstance)room.lightWOIs[i];
			lightWOI.gameObject = (GameObject)UnityEngine.Object.Instantiate(lightWOI.worldObject.prefab, child[i].transform.position, child[i].transform.rotation);
			lightWOI.gameObject.transform.parent = worldLights.transform;
			// Lights with a PointToChild target get the shared room base range pushed into that
			// target's RangeSpazOut.
			if (lightWOI.gameObject.GetComponent(typeof(PointToChild)))
			{
				((RangeSpazOut)((PointToChild)lightWOI.gameObject.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(RangeSpazOut))).SetBaseRange(roomLightsBaseRange);
			}
		}
		// Only the PointToChildren component is removed once the positions are used; the
		// instantiated object stays.
		UnityEngine.Object.Destroy((PointToChildren)gO.GetComponent(typeof(PointToChildren)));
	}
	
	public virtual void ConstructCellar(Room room)
	{
		GameObject cellar = null;
		Vector3 pos = default(Vector3);
		GameObject cellarPrefab = null;
		// The prefab is chosen by the sum of the room sides: 8 with sizeX 3 (3 by 5) uses the tile
		// column, any other 8 (such as 4 by 4) uses the top, 10 uses the H tile and every other
		// size uses the base.
		if (room.sizeX + room.sizeY == 8)
		{
			if (room.sizeX == 3)
			{
				cellarPrefab = room.detailType.columnPrefabTile;
			}
			else
			{
				cellarPrefab = room.detailType.columnPrefabTop;
			}
		}
		else if (room.sizeX + room.sizeY == 10)
		{
			cellarPrefab = room.detailType.columnPrefabHTile;
		}
		else
		{
			cellarPrefab = room.detailType.columnPrefabBase;
		}
		pos = P(room.originX, room.originY, 0);
		cellar = (GameObject)UnityEngine.Object.Instantiate(cellarPrefab, pos, Quaternion.identity);
		cellar.transform.parent = roomArchitecture;
		// The new cellar's children serve as the light anchors for this room.
		ConstructLightsFromChildrenInGO(room, cellar);
	}
	
	public virtual void ConstructCorridorLights(Floor floor)
	{
		Vector3 position = default(Vector3);
		Quaternion rotation = default(Quaternion);
		int lightLevel = 0;
		// The loop starts at index 1, so the first entry of corridorLights gets no object.
		for (int i = 1; i < floor.corridorLights.length; i++)
		{
			WorldObjectInstance corridorLight = (WorldObjectInstance)floor.corridorLights[i];
			// The light's height is its own z plus the ground level of its tile, truncated: z 1 on
			// ground 2 gives level 3.
			lightLevel = (int)((float)corridorLight.position.z + groundLevelGrid[(int)corridorLight.position.x, (int)corridorLight.position.y]);
			position = P((int)corridorLight.position.x, (int)corridorLight.position.y, lightLevel);
			position.y = position.y - globalGameControls.corridorLightYDecrease;
			// Slope code 11 lifts the light by 80, codes 1 to 9 by 30, and any other code leaves
			// it unchanged.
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
		// Only tiles with slope code 0 or 10 get a ceiling column.
		if (slopeGrid[tileX, tileY] != 0 && slopeGrid[tileX, tileY] != 10)
		{
			return;
		}
		// The flags read tileX and tileY plus or minus one, so the tile must have all four
		// neighbours inside the grid.
		bool[] tileDirectionFlags = GetTileDirectionFlags(floor, tileX, tileY);
		RoomDetailType roomDetailType = floor.type.corridorDetailTypes[worldParameters.corridorDetailTypeIndex];
		GameObject columnPrefabBase = roomDetailType.columnPrefabBase;
		GameObject columnPrefabTile = roomDetailType.columnPrefabTile;
		GameObject columnPrefabTop = roomDetailType.columnPrefabTop;
		GameObject columnPrefabHTile = roomDetailType.columnPrefabHTile;
		GameObject columnPrefab = columnPrefabHTile;
		bool corridorAtPlusY = tileDirectionFlags[0];
		bool corridorAtPlusX = tileDirectionFlags[1];
		bool corridorAtMinusY = tileDirectionFlags[2];
		bool corridorAtMinusX = tileDirectionFlags[3];
		int yRotation = 0;
		// A single-pass loop lets each break skip every later pattern, so the first matching
		// pattern wins.
		for (int i = 0; i < 1; i++)
		{
			if (corridorAtPlusY && corridorAtPlusX && corridorAtMinusY && corridorAtMinusX)
			{
				columnPrefab = columnPrefabHTile;
				break;
			}
			if (corridorAtPlusY && corridorAtPlusX && corridorAtMinusY && !corridorAtMinusX)
			{
				columnPrefab = columnPrefabTop;
				yRotation = 90;
				break;
			}
			if (corridorAtPlusY && corridorAtPlusX && !corridorAtMinusY && corridorAtMinusX)
			{
				columnPrefab = columnPrefabTop;
				yRotation = 0;
				break;
			}
			if (corridorAtPlusY && !corridorAtPlusX && corridorAtMinusY && corridorAtMinusX)
			{
				columnPrefab = columnPrefabTop;
				yRotation = 270;
				break;
			}
			if (!corridorAtPlusY && corridorAtPlusX && corridorAtMinusY && corridorAtMinusX)
			{
				columnPrefab = columnPrefabTop;
				yRotation = 180;
				break;
			}
			if (corridorAtPlusY && corridorAtPlusX && !corridorAtMinusY && !corridorAtMinusX)
			{
				columnPrefab = columnPrefabTile;
				yRotation = 0;
				break;
			}
			if (corridorAtPlusY && !corridorAtPlusX && corridorAtMinusY && !corridorAtMinusX)
			{
				columnPrefab = columnPrefabBase;
				yRotation = 0;
				break;
			}
			if (!corridorAtPlusY && corridorAtPlusX && corridorAtMinusY && !corridorAtMinusX)
			{
				columnPrefab = columnPrefabTile;
				yRotation = 90;
				break;
			}
			// Dead end open only toward +Y: the opposite neighbour at -Y gets its height raised by
			// its ground level plus 2 when that level is positive, or set to 2 otherwise. Example:
			// height 3 on ground 1 becomes 6.
			if (corridorAtPlusY && !corridorAtPlusX && !corridorAtMinusY && !corridorAtMinusX)
			{
				columnPrefab = columnPrefabBase;
				yRotation = 0;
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
			if (!corridorAtPlusY && corridorAtPlusX && !corridorAtMinusY && !corridorAtMinusX)
			{
				columnPrefab = columnPrefabBase;
				yRotation = 90;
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
			if (!corridorAtPlusY && corridorAtPlusX && corridorAtMinusY && corridorAtMinusX)
			{
				columnPrefab = columnPrefabTop;
				yRotation = 180;
				break;
			}
			if (!corridorAtPlusY && !corridorAtPlusX && corridorAtMinusY && corridorAtMinusX)
			{
				columnPrefab = columnPrefabTile;
				yRotation = 180;
				break;
			}
			if (!corridorAtPlusY && corridorAtPlusX && !corridorAtMinusY && corridorAtMinusX)
			{
				columnPrefab = columnPrefabBase;
				yRotation = 90;
				break;
			}
			// Dead end open only toward -X; here any nonzero ground level at +X takes the additive
			// branch.
			if (!corridorAtPlusY && !corridorAtPlusX && !corridorAtMinusY && corridorAtMinusX)
			{
				columnPrefab = columnPrefabBase;
				yRotation = 270;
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
			if (!corridorAtPlusY && !corridorAtPlusX && corridorAtMinusY && !corridorAtMinusX)
			{
				columnPrefab = columnPrefabBase;
				yRotation = 180;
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
			if (corridorAtPlusY && !corridorAtPlusX && !corridorAtMinusY && corridorAtMinusX)
			{
				columnPrefab = columnPrefabTile;
				yRotation = 270;
				break;
			}
			if (!corridorAtPlusY && !corridorAtPlusX && !corridorAtMinusY && !corridorAtMinusX)
			{
				columnPrefab = columnPrefabHTile;
				break;
			}
		}
		// The column sits one level above the tile's ground level.
		Vector3 position = P(tileX, tileY, 1 + groundLevelGrid[tileX, tileY]);
		GameObject ceilingColumn = (GameObject)UnityEngine.Object.Instantiate(columnPrefab, position, Quaternion.Euler(0f, (float)yRotation, 0f));
		ceilingColumn.transform.parent = perimeterBoxes.transform;
	}
	
	public virtual bool[] GetTileDirectionFlags(Floor floor, int tileX, int tileY)
	{
		// Flags are ordered +Y, +X, -Y, -X, and a flag is true when that neighbour's grid code is
		// 2, 5 or 6.
		bool[] directionFlags = new bool[4];
		if (floor.grid[tileX, tileY + 1] == 2 || floor.grid[tileX, tileY + 1] == 6 || floor.grid[tileX, tileY + 1] == 5)
		{
			directionFlags[0] = true;
		}
		if (floor.grid[tileX + 1, tileY] == 2 || floor.grid[tileX + 1, tileY] == 6 || floor.grid[tileX + 1, tileY] == 5)
		{
			directionFlags[1] = true;
		}
		if (floor.grid[tileX, tileY - 1] == 2 || floor.grid[tileX, tileY - 1] == 6 || floor.grid[tileX, tileY - 1] == 5)
		{
			directionFlags[2] = true;
		}
		if (floor.grid[tileX - 1, tileY] == 2 || floor.grid[tileX - 1, tileY] == 6 || floor.grid[tileX - 1, tileY] == 5)
		{
			directionFlags[3] = true;
		}
		return directionFlags;
	}
	
	public virtual void ConstructDoor(Floor floor, int doorType, int x, int y)
	{
		int yRotation = 0;
		// Rotation is set in two passes over the four adjacent codes, and the second pass
		// overrides the first.
		int[] adjacentTileTypes = AdjacentTiles(floor, x, y);
		bool skipSimpleArch = false;
		int i = default(int);
		// The first entry equal to 3, checked from index 0 to 3, gives 180, 270, 0 or 90 degrees.
		for (i = 0; i < 1; i++)
		{
			if (adjacentTileTypes[0] == 3)
			{
				yRotation = 180;
				break;
			}
			if (adjacentTileTypes[1] == 3)
			{
				yRotation = 270;
				break;
			}
			if (adjacentTileTypes[2] == 3)
			{
				yRotation = 0;
				break;
			}
			if (adjacentTileTypes[3] == 3)
			{
				yRotation = 90;
				break;
			}
		}
		int j = default(int);
		// An entry equal to 10 replaces the rotation with 0, 90, 180 or 270 and suppresses the
		// simple arch.
		for (j = 0; j < 1; j++)
		{
			if (adjacentTileTypes[0] == 10)
			{
				yRotation = 0;
				skipSimpleArch = true;
				break;
			}
			if (adjacentTileTypes[1] == 10)
			{
				yRotation = 90;
				skipSimpleArch = true;
				break;
			}
			if (adjacentTileTypes[2] == 10)
			{
				yRotation = 180;
				skipSimpleArch = true;
				break;
			}
			if (adjacentTileTypes[3] == 10)
			{
				yRotation = 270;
				skipSimpleArch = true;
				break;
			}
		}
		Vector3 doorPosition = P(x, y, 0);
		GameObject door = (GameObject)UnityEngine.Object.Instantiate(floor.type.doorPrefabs[doorType], doorPosition, Quaternion.Euler(0f, (float)yRotation, 0f));
		door.transform.parent = roomArchitecture.transform;
		GameObject extraPiece;
		if (!skipSimpleArch)
		{
			extraPiece = (GameObject)UnityEngine.Object.Instantiate(floor.type.simpleArchPrefab, doorPosition, Quaternion.Euler(0f, (float)yRotation, 0f));
			extraPiece.transform.parent = roomArchitecture.transform;
		}
		int lDIndex = default(int);
		DoorInteractionStandard doorInteractionStandard = null;
		// The door prefab must carry a PointToChild whose target holds a DoorInteractionStandard;
		// the lock index, grid cell and open state are written there.
		doorInteractionStandard = (DoorInteractionStandard)((PointToChild)door.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(DoorInteractionStandard));
		if (doorType == 1)
		{
			// The last locked door matching x and y wins; with no match, lDIndex stays 0 and the
			// first locked door's data is used.
			for (int k = 0; k < floor.lockedDoors.length; k++)
			{
				if (((Vector3)floor.lockedDoors[k]).x == x && ((Vector3)floor.lockedDoors[k]).y == y)
				{
					lDIndex = k;
				}
			}
			doorInteractionStandard.lDIndex = lDIndex;
			doorInteractionStandard.lockLevel = (int)((Vector3)floor.lockedDoors[lDIndex]).z;
			// Locked doors mark their cell with -3 and other doors with -1; GetMapTilesAux returns
			// these markers.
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
		// Floors of type index 1 also get element 13 of secretPassagePrefabs at the door, with the
		// same rotation.
		if (floor.typeIndex == 1)
		{
			extraPiece = (GameObject)UnityEngine.Object.Instantiate(floor.type.secretPassagePrefabs[13], doorPosition, Quaternion.Euler(0f, (float)yRotation, 0f));
			extraPiece.transform.parent = perimeterBoxes.transform;
		}
	}
	
	public virtual void AddNewFloor()
	{
		// GenerateNewFloor leaves its result in generatedFloor, which must be pushed before the
		// next generation; the current floor count becomes the new floor's number.
		GenerateNewFloor(activeWorld.parameters, activeWorld.floors.length, 0);
		activeWorld.floors.Push(generatedFloor);
	}
	
	public virtual IEnumerator GenerateNewWorld(WorldParameters worldParameters)
	{
		// Clears the previous floor and the loaded flag, and makes the new world active before its
		// first floor is generated.
		previousPlayerFloor = -1;
		floorLoaded = false;
		World newWorld = new World();
		newWorld.parameters = worldParameters;
		newWorld.floors = new UnityScript.Lang.Array();
		activeWorld = newWorld;
		GenerateNewFloor(worldParameters, 0, 0);
		newWorld.floors.Push(generatedFloor);
		// Waits one frame end after generating floor 0 before loading the world.
		yield return new WaitForEndOfFrame();
		StartCoroutine(LoadWorld(newWorld));
	}
	
	public virtual int FloorTypeIndex(int floorNumber, int height, int depthBracket)
	{
		int effectiveFloorNumber = floorNumber;
		int effectiveHeight = height;
		print((((((((object)("HEIGHT " + height)) + " , floorNumber ")) + floorNumber) + " , depthBracket ") + depthBracket));
		// Depth bracket -1 wraps the floor number by the rounded reference height from the global
		// game controls.
		if (depthBracket == -1)
		{
			effectiveHeight = Mathf.RoundToInt(globalGameControls.worldInfiniteReferenceHeight);
			effectiveFloorNumber = floorNumber % effectiveHeight;
		}
		int floorTypeIndex = default(int);
		// A height of 1 always yields type 0, even in the wrapping mode, because this test uses
		// the raw height.
		if (height == 1)
		{
			floorTypeIndex = 0;
		}
		else
		{
			int floorTypeCount = worldArrays.floorTypes.Length;
			if (depthBracket == -1)
			{
				// Floors are split into bands of height divided by type count, using integer
				// division before the float cast. Example: reference height 12, 3 types, floor 14
				// wraps to 2, the band size is 4, and the type is 0.
				floorTypeIndex = Mathf.FloorToInt((float)(effectiveFloorNumber / Mathf.Max(1, effectiveHeight / floorTypeCount)));
			}
			else if (floorNumber < height)
			{
				// Example: height 9 with 3 types puts floor 7 in band 7 / 3 = 2; floors at or
				// beyond the height take the last type.
				floorTypeIndex = Mathf.FloorToInt((float)(floorNumber / Mathf.Max(1, height / floorTypeCount)));
			}
			else
			{
				floorTypeIndex = floorTypeCount - 1;
			}
		}
		// The result is clamped to the range 0 to 2, whatever the number of floor types.
		floorTypeIndex = Mathf.Clamp(floorTypeIndex, 0, 2);
		return floorTypeIndex;
	}
	
	public virtual int GetMapTilesAux(int x, int y)
	{
		// Returns the door marker written by ConstructDoor, -3 or -1 for door cells.
		return mapTilesAux[x, y];
	}
}
