/*
 * Builds parts of the level geometry for particular room kinds by instantiating prefabs and
 * parenting them under roomArchitecture or perimeterBoxes. It also keeps the shared tile grids up
 * to date. ConstructAltarRoom writes marker codes into mapTilesAux. RaiseRoomWalls lifts
 * heightGrid around a room, and ConstructRoomWalls later reads heightGrid, groundLevelGrid and
 * upperGrid to stack wall boxes, so a raise only shows up if it runs before the walls are built.
 * ConstructMMBossRoom lays one lowered floor plane and then hands off to
 * MoveRoomLightsAccordingToMarkers to line up the room's lights.
 */
using Boo.Lang.Runtime;
using System.Collections;
using System.Collections.Generic;

public partial class WorldFunctions : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Supplies the per-tile material property blocks that ConstructAltarRoom applies to its eight
	/// ring pieces, so it must be assigned before an altar room is built.
	/// </summary>
	public FloorMaker floorMaker;
	
	/// <summary>
	/// Builds an entrance at tile (x, y) on level 1: a floor plane, a door and an arch, all facing
	/// eulerY. On floors whose typeIndex is not 0 it also adds a side piece on each flank whose
	/// noUpperWallGrid cell is 0.
	/// </summary>
	public virtual void ConstructUpperEntrance(
	    int x,
	    int y,
	    int eulerY,
	    Floor floor
	)
	{
		// Marks the tile in mapTilesAux with -1 before anything is placed on it.
		mapTilesAux[x, y] = -1;
		UnityEngine.GameObject gO = null;
		UnityEngine.Vector3 pos = default(UnityEngine.Vector3);
		UnityEngine.GameObject prefab = null;
		UnityEngine.Quaternion quaternion = UnityEngine.Quaternion.identity;
		pos = P(x, y, 1);
		gO = MakeFloorPlane(floor, x, y, 1);
		gO.transform.parent = roomArchitecture;
		int[] incs;
		// Lifts the plane 0.1 above the height that MakeFloorPlane gave it.
		float vY = gO.transform.position.y + 0.1f;
		UnityEngine.Vector3 vec = gO.transform.position;
		vec.y = vY;
		gO.transform.position = vec;
		// The door (doorPrefabs[2]) and the simple arch share the same position and rotation, so
		// they stack on the one tile.
		prefab = floor.type.doorPrefabs[2];
		quaternion = UnityEngine.Quaternion.Euler(0, eulerY, 0);
		gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, pos, quaternion)));
		gO.transform.parent = roomArchitecture;
		prefab = floor.type.simpleArchPrefab;
		gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, pos, quaternion)));
		gO.transform.parent = roomArchitecture;
		// Floors with typeIndex 0 get no side pieces at all.
		if(floor.typeIndex != 0)
		{
			prefab = floor.type.secretPassagePrefabs[11];
			// The neighbour cells use the OrientationIncs components swapped, (x ∓ incs[1], y ∓
			// incs[0]), so both side cells must lie inside noUpperWallGrid.
			incs = OrientationIncs(eulerY);
			if(noUpperWallGrid[x - incs[1], y - incs[0]] == 0)
			{
				// The left and right pieces use the same prefab, turned +90 and -90 degrees from
				// the entrance.
				quaternion = UnityEngine.Quaternion.Euler(0, eulerY + 90, 0);
				gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, pos, quaternion)));
				gO.transform.parent = roomArchitecture;
			}
			if(noUpperWallGrid[x + incs[1], y + incs[0]] == 0)
			{
				quaternion = UnityEngine.Quaternion.Euler(0, eulerY - 90, 0);
				gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, pos, quaternion)));
				gO.transform.parent = roomArchitecture;
			}
		}
	}
	
	/// <summary>
	/// Fills an altar room that is laid out on a 3×3 tile block. Each corner gets either a normal
	/// pedestal, which is marked in mapTilesAux, or an alternate piece when an entrance, secret
	/// entrance or secret-passage entrance is nearby. The method then adds filler pieces, the
	/// central altar and eight ring pieces tinted per tile.
	/// </summary>
	public virtual void ConstructAltarRoom(
	    Floor floor,
	    Room room
	)
	{
		// Every piece is placed at the centre tile (origin + 1, level 0) and only turned in
		// 90-degree steps, so each prefab must carry its own offset from the centre.
		UnityEngine.Vector3 floorPos = P(room.originX + 1, room.originY + 1, 0);
		UnityEngine.GameObject prefab = null;
		UnityEngine.GameObject gO = null;
		prefab = room.detailType.additionalPrefabs[0];
		gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.identity)));
		gO.transform.parent = roomArchitecture;
		// These are the corners of the room rectangle, and vecs points from each corner inward.
		// For a 3×3 room, coords are exactly the four tiles tested below, in the order
		// (ox+2,oy+2), (ox+2,oy), (ox,oy), (ox,oy+2).
		UnityEngine.Vector2[] coords = new UnityEngine.Vector2[]{new UnityEngine.Vector2(((float) room.originX + room.sizeX - 1), ((float) room.originY + room.sizeY - 1)), new UnityEngine.Vector2(((float) room.originX + room.sizeX - 1), ((float) room.originY)), new UnityEngine.Vector2(((float) room.originX), ((float) room.originY)), new UnityEngine.Vector2(((float) room.originX), ((float) room.originY + room.sizeY - 1))};
		UnityEngine.Vector2[] vecs = new UnityEngine.Vector2[]{new UnityEngine.Vector2(((float) -1), ((float) -1)), new UnityEngine.Vector2(((float) -1), ((float) 1)), new UnityEngine.Vector2(((float) 1), ((float) 1)), new UnityEngine.Vector2(((float) 1), ((float) -1))};
		// Records which corners, taken in the order of the four tests below (rotations 0, 90, 180,
		// 270), received the alternate piece instead of a pedestal.
		bool[] nextPedestalIsAlt = new bool[4];
		// Corner (ox, oy+2), rotation 0, is a pedestal only when none of the three proximity
		// checks finds anything.
		if(
		    !(EntranceNear(room.originX, (room.originY + 2), floor)) 
		    && !(TileIsNearSecretEntrance(floor, room.originX, (room.originY + 2))) 
		    && !(SecretPassageEntranceNear(floor, room.originX, (room.originY + 2)))
		)
		{
			prefab = room.detailType.additionalPrefabs[1];
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.identity)));
			gO.transform.parent = roomArchitecture;
			// A second copy of the pedestal is placed 100 units straight above the first.
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, (floorPos + (UnityEngine.Vector3.up * ((float) 100))), UnityEngine.Quaternion.identity)));
			gO.transform.parent = roomArchitecture;
			// Each corner gets its own code (17, 14, 15 or 16), and the pairing loop below treats
			// any value of 14 or more as a pedestal.
			mapTilesAux[room.originX, (room.originY + 2)] = 17;
		}
		else
		{
			// Alternate corners leave mapTilesAux unchanged, so the pairing loop below skips them.
			prefab = room.detailType.additionalPrefabs[2];
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.identity)));
			gO.transform.parent = roomArchitecture;
			nextPedestalIsAlt[0] = true;
		}
		// Corner (ox+2, oy+2), rotation 90.
		if(
		    !(EntranceNear(room.originX + 2, (room.originY + 2), floor)) 
		    && !(TileIsNearSecretEntrance(floor, (room.originX + 2), (room.originY + 2))) 
		    && !(SecretPassageEntranceNear(floor, (room.originX + 2), (room.originY + 2)))
		)
		{
			prefab = room.detailType.additionalPrefabs[1];
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.Euler(0, 90, 0))));
			gO.transform.parent = roomArchitecture;
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, (floorPos + (UnityEngine.Vector3.up * ((float) 100))), UnityEngine.Quaternion.Euler(0, 90, 0))));
			gO.transform.parent = roomArchitecture;
			mapTilesAux[(room.originX + 2), (room.originY + 2)] = 14;
		}
		else
		{
			prefab = room.detailType.additionalPrefabs[2];
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.Euler(0, 90, 0))));
			gO.transform.parent = roomArchitecture;
			nextPedestalIsAlt[1] = true;
		}
		// Corner (ox+2, oy), rotation 180.
		if(
		    !(EntranceNear((room.originX + 2), room.originY, floor)) 
		    && !(TileIsNearSecretEntrance(floor, (room.originX + 2), room.originY)) 
		    && !(SecretPassageEntranceNear(floor, (room.originX + 2), room.originY))
		)
		{
			prefab = room.detailType.additionalPrefabs[1];
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.Euler(0, 180, 0))));
			gO.transform.parent = roomArchitecture;
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, (floorPos + (UnityEngine.Vector3.up * ((float) 100))), UnityEngine.Quaternion.Euler(0, 180, 0))));
			gO.transform.parent = roomArchitecture;
			mapTilesAux[(room.originX + 2), room.originY] = 15;
		}
		else
		{
			prefab = room.detailType.additionalPrefabs[2];
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.Euler(0, 180, 0))));
			gO.transform.parent = roomArchitecture;
			nextPedestalIsAlt[2] = true;
		}
		// Corner (ox, oy), rotation 270.
		if(
		    !(EntranceNear(room.originX, room.originY, floor)) 
		    && !(TileIsNearSecretEntrance(floor, room.originX, room.originY)) 
		    && !(SecretPassageEntranceNear(floor, room.originX, room.originY))
		)
		{
			prefab = room.detailType.additionalPrefabs[1];
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.Euler(0, 270, 0))));
			gO.transform.parent = roomArchitecture;
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, (floorPos + (UnityEngine.Vector3.up * ((float) 100))), UnityEngine.Quaternion.Euler(0, 270, 0))));
			gO.transform.parent = roomArchitecture;
			mapTilesAux[room.originX, room.originY] = 16;
		}
		else
		{
			prefab = room.detailType.additionalPrefabs[2];
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.Euler(0, 270, 0))));
			gO.transform.parent = roomArchitecture;
			nextPedestalIsAlt[3] = true;
		}
		// For each pedestal corner, the loop looks two tiles inward along x and along y, and if a
		// pedestal is there too it sets the edge tile between them to 1. For example, with
		// pedestals at (ox+2,oy+2) and (ox,oy+2), the tile (ox+1,oy+2) becomes 1.
		int i = 0;
		while(i < 4)
		{
			if(mapTilesAux[((int) coords[i].x), ((int) coords[i].y)] >= 14)
			{
				// The x pair. The middle tile may be written twice, once from each end, always
				// with the same value 1.
				if(mapTilesAux[(((int) coords[i].x) + (2 * ((int) vecs[i].x))), ((int) coords[i].y)] >= 14)
				{
					mapTilesAux[(((int) coords[i].x) + ((int) vecs[i].x)), ((int) coords[i].y)] = 1;
                }
				// The y pair, handled the same way as the x pair.
				if(mapTilesAux[((int) coords[i].x), (((int) coords[i].y) + (2 * ((int) vecs[i].y)))] >= 14) 
				{
					mapTilesAux[((int) coords[i].x), (((int) coords[i].y) + ((int) vecs[i].y))] = 1;
                }
			}
			i++;
		}
		// A filler piece goes on each side next to an alternate corner, one per rotation. If only
		// the rotation-90 corner is alternate, it is placed at rotations 0 and 90.
		prefab = room.detailType.additionalPrefabs[5];
		if((nextPedestalIsAlt[0]) || (nextPedestalIsAlt[1]))
		{
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.identity)));
			gO.transform.parent = roomArchitecture;
		}
		if((nextPedestalIsAlt[1]) || (nextPedestalIsAlt[2]))
		{
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.Euler(0, 90, 0))));
			gO.transform.parent = roomArchitecture;
		}
		if((nextPedestalIsAlt[2]) || (nextPedestalIsAlt[3]))
		{
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.Euler(0, 180, 0))));
			gO.transform.parent = roomArchitecture;
		}
		if((nextPedestalIsAlt[3]) || (nextPedestalIsAlt[0]))
		{
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.Euler(0, 270, 0))));
			gO.transform.parent = roomArchitecture;
		}
		// add altar stuff
		if(RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[0], "", new object[]{0}), 3))
		{
			prefab = room.detailType.additionalPrefabs[4];
		}
		else
		{
			prefab = room.detailType.additionalPrefabs[3];
		}
		gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.identity)));
		gO.transform.parent = roomArchitecture;
		// These are the eight tiles around the centre (1,1) of the 3×3 block, each entry matched
		// to the ring prefab with the same index.
		UnityEngine.Vector2[] vecs2 = new UnityEngine.Vector2[]{new UnityEngine.Vector2(((float) 1), ((float) 2)), new UnityEngine.Vector2(((float) 2), ((float) 2)), new UnityEngine.Vector2(((float) 2), ((float) 1)), new UnityEngine.Vector2(((float) 2), ((float) 0)), new UnityEngine.Vector2(((float) 1), ((float) 0)), new UnityEngine.Vector2(((float) 0), ((float) 0)), new UnityEngine.Vector2(((float) 0), ((float) 1)), new UnityEngine.Vector2(((float) 0), ((float) 2))};
		// An empty object at the centre groups the ring pieces under roomArchitecture.
		UnityEngine.GameObject xGO = new UnityEngine.GameObject();
		xGO.transform.parent = roomArchitecture;
		xGO.transform.position = floorPos;
		
		i = 0;
		while(i < 8)
		{
			// Ring pieces come from additionalPrefabs[6] to [13], so the list needs at least 14
			// entries.
			gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(room.detailType.additionalPrefabs[6 + i], floorPos, UnityEngine.Quaternion.identity)));
			gO.transform.parent = xGO.transform;
			// Each ring prefab needs a child named "m" with a Renderer, which takes the property
			// block of the matching tile (origin + vecs2[i]).
			UnityEngine.Renderer renderer = gO.transform.Find("m").GetComponent(typeof(UnityEngine.Renderer)) as UnityEngine.Renderer;
			
			((UnityEngine.Renderer) (renderer)).SetPropertyBlock(((UnityEngine.MaterialPropertyBlock) (floorMaker.GetMPBForTile(((int) (room.originX + vecs2[i].x)), ((int) (room.originY + vecs2[i].y))))));
			i++;
		}
		return;
	}
	
	/// <summary>
	/// Reports whether a secret-passage entrance sits next to (x, y). Each of the four neighbours
	/// is tested against its own code: 3 above, 4 to the right, 1 below and 2 to the left.
	/// </summary>
	public virtual bool SecretPassageEntranceNear(
	    Floor floor,
	    int x,
	    int y
	)
	{
		// Reads one cell on every side of (x, y), so the tile must lie at least one cell inside
		// secretPassageGrid.
		return ((floor.secretPassageGrid[x, (y + 1)] == 3) || (floor.secretPassageGrid[(x + 1), y] == 4) || (floor.secretPassageGrid[x, (y - 1)] == 1) || (floor.secretPassageGrid[(x - 1), y] == 2));
	}
	
	/// <summary>
	/// Lays a single floor plane at the room origin, turned 270 degrees about X and lowered by half
	/// a box, then moves the room's lights to the markers in baseGO.
	/// </summary>
	public virtual void ConstructMMBossRoom(
	    Floor floor,
	    Room room,
	    UnityEngine.GameObject baseGO
	)
	{
		UnityEngine.Vector3 floorPos = P(room.originX, room.originY, 1);
		UnityEngine.GameObject prefab = floor.type.floorPlane;
		UnityEngine.GameObject gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(prefab, floorPos, UnityEngine.Quaternion.Euler(((float) 270), ((float) 0), ((float) 0)))));
		gO.transform.parent = roomArchitecture;
		// Reads boxSize late-bound from globalGameControls and subtracts half of it. For example,
		// with boxSize 4 the plane drops by 2 and then rises by 0.1.
		object newY = RuntimeServices.InvokeBinaryOperator("op_Subtraction", gO.transform.position.y, RuntimeServices.InvokeBinaryOperator("op_Division", UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"), 2));
		UnityEngine.Vector3 vec = gO.transform.position;
		vec.y = RuntimeServices.UnboxSingle(newY);
		gO.transform.position = vec;
		gO.transform.position = gO.transform.position + new UnityEngine.Vector3(0, 0.1f, 0);
		MoveRoomLightsAccordingToMarkers(room, baseGO);
		return;
	}
	
	/// <summary>
	/// Copies the position and rotation of each child of baseGO's "lm" object onto the light at the
	/// same index in room.lightWOIs.
	/// </summary>
	public virtual void MoveRoomLightsAccordingToMarkers(
	    Room room,
	    UnityEngine.GameObject baseGO
	)
	{
		// baseGO must have a child named "lm", since its children are enumerated next.
		UnityEngine.Transform markers = ((UnityEngine.Transform) (((UnityEngine.Transform) (baseGO.transform.Find("lm")))));
		int i = 0;
		UnityEngine.Transform marker;
		// Enumerating a Transform visits its direct children in order, which fixes which marker is
		// paired with which light.
		IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(markers);
		while(enumerator.MoveNext())
		{
			marker = ((UnityEngine.Transform) (RuntimeServices.Coerce(enumerator.Current, typeof(UnityEngine.Transform))));
			UnityEngine.Vector3 markerPos = marker.position;
			// The i-th marker is paired with lightWOIs[i], so lightWOIs must hold at least as many
			// entries as there are markers.
			object o = room.lightWOIs[i];
			object o_0 = UnityScript.Lang.UnityRuntimeServices.GetProperty(o, "gameObject");
			object o_1 = UnityScript.Lang.UnityRuntimeServices.GetProperty(o_0, "transform");
			RuntimeServices.SetProperty(o_1, "position", ((UnityEngine.Vector3) (((UnityEngine.Vector3) (markerPos)))));
			// Writes the changed transform back through the late-bound chain, as the UnityScript
			// runtime does after a member of a value reached by property is assigned.
			UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[]{new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(o_0, "transform", o_1), new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(o, "gameObject", o_0)});
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, marker);
			UnityEngine.Quaternion quaternion = marker.rotation;
			object o_2 = room.lightWOIs[i];
			object o_3 = UnityScript.Lang.UnityRuntimeServices.GetProperty(o_2, "gameObject");
			object o_4 = UnityScript.Lang.UnityRuntimeServices.GetProperty(o_3, "transform");
			RuntimeServices.SetProperty(o_4, "rotation", ((UnityEngine.Quaternion) (((UnityEngine.Quaternion) (quaternion)))));
			UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[]{new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(o_3, "transform", o_4), new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(o_2, "gameObject", o_3)});
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, marker);
			i += 1;
		}
	}
	
	/// <summary>
	/// Raises heightGrid to at least the room height on the ring of tiles one step outside the
	/// room, skipping cells whose activeFloor.grid code is 10. It never lowers a cell.
	/// </summary>
	public virtual void RaiseRoomWalls(Room room)
	{
		int maxHeight = room.height;
		// A SpikesRoom whose sizeX + sizeY is 6 (for example 3×3) gets walls one level higher.
		if((room.detailType.architectureType == ArchitectureType.SpikesRoom) && (room.sizeX + room.sizeY == 6)) 
		{
			maxHeight++;
		}
		// Visits the rows just below and just above the room, corners included, from originX-1 to
		// originX+sizeX.
		for(
		    int i = room.originX - 1;
		    i <= room.originX + room.sizeX;
		    i++
		)
		{
			// Cells with grid code 10 keep their height.
			if(activeFloor.grid[i, room.originY - 1] != 10)
			{
				// Counting up from the current value amounts to max(height, maxHeight). With
				// maxHeight 3, a cell at 1 becomes 3, while a cell at 5 stays at 5.
				for(
				    int j = heightGrid[i, room.originY - 1];
				    j < maxHeight;
				    j++
				)
				{
					heightGrid[i, room.originY - 1] = heightGrid[i, room.originY - 1] + 1;
				}
			}
			if(activeFloor.grid[i, room.originY + room.sizeY] != 10)
			{
				for(
				    int j = heightGrid[i, room.originY + room.sizeY];
				    j < maxHeight;
				    j++
				)
				{
					heightGrid[i, room.originY + room.sizeY] = heightGrid[i, room.originY + room.sizeY] + 1;
				}
			}
		}
		// Visits the columns on the left and right. The corners were already raised by the row
		// pass, so their inner loops do nothing here.
		for(
		    int i = room.originY - 1;
		    i <= room.originY + room.sizeY;
		    i++
		)
		{
			if(activeFloor.grid[room.originX - 1, i] != 10)
			{
				for(
				    int j = heightGrid[room.originX - 1, i];
				    j < maxHeight;
				    j++
				)
				{
					heightGrid[room.originX - 1, i] = heightGrid[room.originX - 1, i] + 1;
				}
			}
			if(activeFloor.grid[room.originX + room.sizeX, i] != 10)
			{
				for(
				    int j = heightGrid[room.originX + room.sizeX, i];
				    j < maxHeight;
				    j++
				)
				{
					heightGrid[room.originX + room.sizeX, i] = heightGrid[room.originX + room.sizeX, i] + 1;
				}
			}
		}
	}
	
	/// <summary>
	/// Stacks wall boxes on every inner grid cell, except cells with floor.grid code 6 or 3. Levels
	/// run from 1 up to just below max(ground level + 1, heightGrid), and any level equal to the
	/// cell's upperGrid value is left out.
	/// </summary>
	public virtual void ConstructRoomWalls(Floor floor)
	{
		UnityEngine.GameObject gO = null;
		UnityEngine.Vector3 pos = default(UnityEngine.Vector3);
		int temp = default(int);
		// Stopping one short of the last index, and starting at 1, leaves the outer border of
		// cells untouched.
		int gridX = (heightGrid.GetLength(0) - 1);
		int gridY = (heightGrid.GetLength(1) - 1);
		// In a boss room, rows 1 to 9 are the only ones processed.
		if(doingBossRoom) 
		{
			gridY = 10;
		}
		for(int i = 1; i < gridX; i++)
		{
			for(int j = 1; j < gridY; j++)
			{
				if(floor.grid[i, j] == 6)
				{
					continue;
				}
				if(floor.grid[i, j] == 3)
				{
					continue;
				}
				// With ground level 0 and height 3, temp is 3, so boxes go on levels 1 and 2.
				temp = UnityEngine.Mathf.Max((groundLevelGrid[i, j] + 1), heightGrid[i, j]);
				for(int k = 1; k < temp; k++)
				{
					// A level equal to the upperGrid value is left open.
					if(upperGrid[i, j] != k)
					{
						pos = P(i, j, k);
						// Clamp01(k - 1) gives wallBoxes[0] for level 1 and wallBoxes[1] for every
						// higher level. The box set comes from activeFloor, not from the floor
						// argument.
						gO = ((UnityEngine.GameObject) (UnityEngine.GameObject.Instantiate(activeFloor.type.wallBoxes[((int) UnityEngine.Mathf.Clamp01(((float) (k - 1))))], pos, UnityEngine.Quaternion.identity)));
						gO.transform.parent = perimeterBoxes.transform;
					}
				}
			}
		}
	}
}
