/*
 * Builds a dungeon floor's scene objects from its grids: floor tiles, corner pieces next to gaps,
 * corridor contents and waterspouts. It also answers carpet-placement and neighbour queries about
 * tiles. Grid cells become world positions through P, which reads the size of one grid cell,
 * boxSize, from globalGameControls at run time. Tile choice depends on the floor's typeIndex,
 * addEnvFeaturesGrid and whether floorMaker holds a material property block for the cell. Every
 * instance is parented under a shared container: floorBoxes, the corridor's baseGO, or the room's
 * switch groups.
 */
using System;
using System.Runtime;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

public partial class WorldFunctions : MonoBehaviour {
    /// <summary>
    /// Grid x goes to world x and grid y to world z, while level z goes to world y, each times
    /// boxSize added to dungeonOrigin. For example, with boxSize 2, cell (3,5) on level 1 lands at
    /// origin + (6, 2, 10).
    /// </summary>
    public virtual Vector3 P(int x, int y, int z) { return new Vector3(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", dungeonOrigin.position.x, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"), x))), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", dungeonOrigin.position.y, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"), z))), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", dungeonOrigin.position.z, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"), y)))); }
    public virtual GameObject MakeFloorPlane(Floor floor, int x, int y, int z) {
        // Cells already flagged in floorPlaneGrid return null, and so do cells whose ground level
        // is -10.
        if (floorPlaneGrid[x, y] == false) {
            if (groundLevelGrid[x, y] == -10) { return null; }
            GameObject floorPlaneTile = null;
            GameObject prefabToUse = null;
            Vector3 myPos = new Vector3();
            Quaternion myRot = new Quaternion();
            myPos = P(x, y, z);
            if (floor.typeIndex < 2) {  //normal floors and corridors
                // Feature values 1 and 2 select addEnvFeaturePrefabs[0] or [1]. That feature is
                // spawned under the special plane [9] and parented at once, because the
                // floorPlaneTile variable is reused for the plane, and only the plane is returned.
                if (this.addEnvFeaturesGrid[x, y] == 1 || this.addEnvFeaturesGrid[x, y] == 2) {
                    prefabToUse = floor.type.specialFloorPlane[9];
                    floorPlaneTile = (GameObject) Instantiate(floor.type.addEnvFeaturePrefabs[this.addEnvFeaturesGrid[x, y] - 1], myPos, Quaternion.identity);
                    floorPlaneTile.transform.parent = this.floorBoxes.transform;
                } else { prefabToUse = floor.type.specialFloorPlane[8]; }
                myRot = Quaternion.identity;
                floorPlaneTile = (GameObject) Instantiate(prefabToUse, myPos, myRot);
                ((Renderer) floorPlaneTile.GetComponent(typeof(Renderer))).SetPropertyBlock(this.floorMaker.GetMPBForTile(x, y));
            } else if (this.floorMaker.HasMPBForTile(x, y)) { //below floors with a floor modifier tile
                prefabToUse = floor.type.specialFloorPlane[8];
                myRot = Quaternion.identity;
                floorPlaneTile = (GameObject) Instantiate(prefabToUse, myPos, myRot);
                ((Renderer) floorPlaneTile.GetComponent(typeof(Renderer))).SetPropertyBlock(this.floorMaker.GetMPBForTile(x, y));
            } else { //below floors with no floor modifier
                prefabToUse = floor.type.floorPlane;
                floorPlaneTile = (GameObject) Instantiate(prefabToUse, myPos, Quaternion.Euler(((float) 270), ((float) 180), ((float) 0)));
                // The plain plane is spawned at the cell position and then moved down by half a
                // cell. Its rotation is Euler(270,180,0) rather than identity.
                float newYpos = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", floorPlaneTile.transform.position.y, RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"), 2)));
                Vector3 floorPlaneTiletransformPosition = floorPlaneTile.transform.position;
                floorPlaneTiletransformPosition.y = newYpos;
                floorPlaneTile.transform.position = floorPlaneTiletransformPosition;
            }
            // All branches reach this point with a tile, so each returned plane is a child of
            // floorBoxes.
            floorPlaneTile.transform.parent = this.floorBoxes.transform;
            return floorPlaneTile;
        } else {
            return null;
        }
    }


    /// <summary>
    /// Places one floor piece for a bubble corner. A designation above 0 picks specialFloorPlane[12
    /// + designation] at level 0, so designation 1 gives [13] and 2 gives [14]. Designation 0
    /// places an ordinary tile at level 1.
    /// </summary>
    public virtual void MakeFloorPlaneForBubbleCorner(Floor floor, int x, int y, int designation) {
        GameObject t = null;
        GameObject inst = null;
        object place = null;
        if (floor.typeIndex == 2) {    //below floors
            if (designation > 0) {    //tile is the only tile to the left of the left side of a gap's extension (designation == 1) or right side
                place = this.P(x, y, 0);
                t = floor.type.specialFloorPlane[(12 + designation)];
                inst = (GameObject) Instantiate(t, ((Vector3) place), Quaternion.identity);
                inst.transform.parent = this.floorBoxes.transform;
            } else {    //normal below floor tile
                place = this.P(x, y, 1);
                // Same three-way choice as the below-floor branches of MakeFloorPlane: a tinted
                // [8] tile if floorMaker has a block for the cell, otherwise the rotated plain
                // plane lowered by half a cell.
                if (this.floorMaker.HasMPBForTile(x, y)) { //below floors with a floor modifier tile
                    t = floor.type.specialFloorPlane[8];
                    inst = (GameObject) Instantiate(t, ((Vector3) place), Quaternion.identity);
                    ((Renderer) inst.GetComponent(typeof(Renderer))).SetPropertyBlock(this.floorMaker.GetMPBForTile(x, y));
                    inst.transform.parent = this.floorBoxes.transform;
                } else { //below floors with no floor modifier
                    t = floor.type.floorPlane;
                    inst = (GameObject) Instantiate(t, ((Vector3) place), Quaternion.Euler(((float) 270), ((float) 180), ((float) 0)));
                    float newYpos = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", inst.transform.position.y, RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"), 2)));
                    Vector3 instTransformPosition = inst.transform.position;
                    instTransformPosition.y = newYpos;
                    inst.transform.position = instTransformPosition;
                    inst.transform.parent = this.floorBoxes.transform;
                }
            }
        } else {    //corridors
            if (designation > 0) {
                t = floor.type.specialFloorPlane[(12 + designation)];
                place = this.P(x, y, 0);
            } else {
                t = floor.type.specialFloorPlane[8];
                place = this.P(x, y, 1);
            }
            inst = (GameObject) Instantiate(t, ((Vector3) place), Quaternion.identity);
            ((Renderer) inst.GetComponent(typeof(Renderer))).SetPropertyBlock(this.floorMaker.GetMPBForTile(x, y));
            inst.transform.parent = this.floorBoxes.transform;
        }
    }
    /// <summary>
    /// True only if (x,y) lies inside floor.grid, its value is 2 or 6, its ground level equals
    /// groundLevel, and slopeGrid is 0. The bounds tests come first, so the array reads never see
    /// an out-of-range index.
    /// </summary>
    public virtual bool CorridorTileStillWorksForCarpet(Floor floor, int x, int y, int groundLevel) { return (x < 0 ? 0 : x >= floor.grid.GetLength(0) ? 0 : y >= floor.grid.GetLength(1) ? 0 : y < 0 ? 0 : floor.grid[x, y] != 2 && floor.grid[x, y] != 6 ? 0 : this.groundLevelGrid[x, y] != groundLevel ? 0 : this.slopeGrid[x, y] != 0 ? 0 : 1) != 0; }
    /// <summary>
    /// Returns the cell's ground level for an unsloped tile whose grid value is 2 or 6, and -1000
    /// otherwise. No bounds check is made, so callers must pass in-range coordinates.
    /// </summary>
    public virtual int CorridorTileWorksForCarpet(Floor floor, int x, int y) {
        return floor.grid[x, y] == 2 || floor.grid[x, y] == 6 ? slopeGrid[x, y] == 0 ? this.groundLevelGrid[x, y] : -1000 : -1000;
    }
    /// <summary>
    /// Converts to room-local indices by subtracting the room origin. Returns masterGrid for a grid
    /// value of 3 without master stairs, and otherwise -1000.
    /// </summary>
    public virtual int MasterRoomTileWorksForCarpet(Floor floor, Room room, int x, int y) { return floor.grid[x, y] == 3 && room.masterStairsGrid[x - room.originX, y - room.originY] == 0 ? room.masterGrid[x - room.originX, y - room.originY] : -1000; }
    /// <summary>
    /// True only inside the room rectangle, with no master stairs, and with a masterGrid value
    /// equal to mRGLevel. The rectangle tests guard the local-index reads.
    /// </summary>
    public virtual bool MasterRoomTileStillWorksForCarpet(Floor floor, Room room, int x, int y, int mRGLevel) { return (x < room.originX ? 0 : y < room.originY ? 0 : x >= room.originX + room.sizeX ? 0 : y >= room.originY + room.sizeY ? 0 : room.masterStairsGrid[x - room.originX, y - room.originY] == 0 ? room.masterGrid[x - room.originX, y - room.originY] == mRGLevel ? 1 : 0 : 0) != 0; }
    public virtual void ConstructCorridor(Floor floor, Corridor corridor) {
        // The corridor root is an empty object at the corridor origin on level 0; every world
        // object below is parented to it.
        corridor.baseGO = (GameObject) Instantiate(emptyGO, P(corridor.originX, corridor.originY, 0), Quaternion.identity);
        corridor.baseGO.name = "Corridor - length: " + corridor.length + "_at_[" + corridor.originX + "," + corridor.originY + "]";
        corridor.baseGO.transform.parent = this.corridors;
        GameObject worldObjectGO = null;
        Vector3 worldObjectLoc = new Vector3();
        Quaternion worldObjectRot = new Quaternion();
        for (int i = 0; i < corridor.worldObjectInstances.length; i++) {
            worldObjectLoc = ((Vector3) UnityRuntimeServices.GetProperty(corridor.worldObjectInstances[i], "position"));
            worldObjectRot = ((Quaternion) UnityRuntimeServices.GetProperty(corridor.worldObjectInstances[i], "rotation"));
            // An unused instance gets its real prefab. A used one gets the worldObject's
            // emptyPrefab if it has one, and otherwise a bare emptyGO, so the slot keeps a
            // placeholder object either way.
            if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(corridor.worldObjectInstances[i], "used")) == false) {
                worldObjectGO = (GameObject) ((UnityEngine.Object) Instantiate((UnityEngine.Object) UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(corridor.worldObjectInstances[i], "worldObject"), "prefab"), worldObjectLoc, worldObjectRot));
            } else if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(corridor.worldObjectInstances[i], "worldObject"), "emptyPrefab"))) {
                worldObjectGO = (GameObject) ((UnityEngine.Object) Instantiate((UnityEngine.Object) UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(corridor.worldObjectInstances[i], "worldObject"), "emptyPrefab"), worldObjectLoc, worldObjectRot));
            } else {
                worldObjectGO = ((GameObject) Instantiate(emptyGO, worldObjectLoc, worldObjectRot));
            }
            // The spawned object is written back into the instance record, linking the data to the
            // scene object.
            RuntimeServices.SetProperty(corridor.worldObjectInstances[i], "gameObject", worldObjectGO);
            worldObjectGO.transform.parent = corridor.baseGO.transform;
            GameObject t = worldObjectGO;
            // Names are the world object's name plus "_" plus the loop index. For example, at i =
            // 3 a world object named N gives "N_3".
            object index = RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(corridor.worldObjectInstances[i], "worldObject"), "name"), "_"), i);
            if (!(index is string)) index = RuntimeServices.Coerce(index, typeof(string));
            t.name = (string) index;
            // Only unused one-time objects are linked back. A Cobweb stores the instance index and
            // corridor index, and a WOIHolder otherwise stores the instance itself.
            if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(corridor.worldObjectInstances[i], "worldObject"), "oneTimeUse")) && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(corridor.worldObjectInstances[i], "used")) == false) {
                if ((bool) ((UnityEngine.Object) ((Cobweb) worldObjectGO.GetComponent(typeof(Cobweb))))) {
                    ((Cobweb) worldObjectGO.GetComponent(typeof(Cobweb))).wOIIndex = i;
                    ((Cobweb) worldObjectGO.GetComponent(typeof(Cobweb))).corridorIndex = corridor.arrayIndex;
                } else if ((bool) ((UnityEngine.Object) ((WOIHolder) worldObjectGO.GetComponent(typeof(WOIHolder))))) {
                    WOIHolder woiHolder = (WOIHolder) worldObjectGO.GetComponent(typeof(WOIHolder));
                    object woi = corridor.worldObjectInstances[i];
                    if (!(woi is WorldObjectInstance)) woi = RuntimeServices.Coerce(woi, typeof(WorldObjectInstance));
                    woiHolder.wOI = (WorldObjectInstance) woi;
                }
            }
            // Chests store the corridor's arrayIndex in their roomIndex field, whether or not the
            // object is one-time.
            if ((bool) ((UnityEngine.Object) ((ChestBaseScript) worldObjectGO.GetComponent(typeof(ChestBaseScript))))) {
                ((ChestBaseScript) worldObjectGO.GetComponent(typeof(ChestBaseScript))).wOIIndex = i;
                ((ChestBaseScript) worldObjectGO.GetComponent(typeof(ChestBaseScript))).roomIndex = corridor.arrayIndex;
            }
        }
        // Enemy markers are only queued on unspawnedMarkers here; nothing is spawned in this
        // method.
        for (int i = 0; i < corridor.worldNMEMarkers.length; i++) { unspawnedMarkers.Push(corridor.worldNMEMarkers[i]); }
    }
    public virtual GameObject GetMyReloadStation(Vector3 worldPos) {
        // The float grid coordinates are cast to int, which truncates toward zero. The cell's
        // indexGrid value then selects the reload station.
        Vector3 gridPos = WorldToGrid(worldPos);
        return skullReloadStationsByRoom[activeFloor.indexGrid[((int) gridPos.x), ((int) gridPos.y)]];
    }

    public virtual Room GetMyRoom(Vector3 worldPos) {
        Vector3 gridPos = WorldToGrid(worldPos);
        // Only cells with grid value 3 map to a room; any other cell gives null instead of a rooms
        // lookup.
        return activeFloor.grid[((int) gridPos.x), ((int) gridPos.y)] != 3 ? null : activeFloor.rooms[activeFloor.indexGrid[((int) gridPos.x), ((int) gridPos.y)]];
    }
    /// <summary>
    /// Tests only the sides a tile shares with the room edge. The left neighbour counts at value 2
    /// or 6, the right at 4 or 6, below at 1 or 5 and above at 3 or 5. The x and y tests are
    /// separate, so a corner tile checks two sides. With sizeX of 1, only the left side is tested.
    /// </summary>
    public virtual bool UpperOpeningNear(Floor floor, Room room, int x, int y) {
        if (x == room.originX) {
            if (noUpperWallGrid[x - 1, y] == 2) { return true; } else if (noUpperWallGrid[x - 1, y] == 6) { return true; }
        } else if (x == room.originX + room.sizeX - 1) {
            if (noUpperWallGrid[x + 1, y] == 4) { return true; } else if (noUpperWallGrid[x + 1, y] == 6) { return true; }
        }
        if (y == room.originY) {
            if (noUpperWallGrid[x, y - 1] == 1) { return true; } else if (noUpperWallGrid[x, y - 1] == 5) { return true; }
        } else if (y == room.originY + room.sizeY - 1) {
            if (noUpperWallGrid[x, y + 1] == 3) { return true; } else if (noUpperWallGrid[x, y + 1] == 5) { return true; }
        }
        return false;
    }

    /// <summary>
    /// Counts the four orthogonal neighbours with grid value 3 and is true only for 3 or 4 of them.
    /// It reads x±1 and y±1 without bounds checks, so border cells cannot be passed.
    /// </summary>
    public virtual bool ConnectorTileNear(Floor floor, int x, int y) {
        int connectorTileCount = 0;
        if (floor.grid[x + 1, y] == 3) { connectorTileCount += 1; }
        if (floor.grid[x, y + 1] == 3) { connectorTileCount += 1; }
        if (floor.grid[x - 1, y] == 3) { connectorTileCount += 1; }
        if (floor.grid[x, y - 1] == 3) { connectorTileCount += 1; }

        return connectorTileCount > 2;
    }

    public virtual void ConstructWaterspout(Floor floor, Room room, int x, int y) {
        GameObject instance = null;
        Quaternion myRot = new Quaternion();
        GameObject switchonPrefab = null;
        // Feature values 40–43 pick prefabs 11 and 13 and rotate by genOris[value - 40]; higher
        // values pick 12 and 14 with genOris[value - 44]. For example, 42 uses genOris[2] and 45
        // uses genOris[1].
        if (this.addEnvFeaturesGrid[x, y] < 44) {
            instance = floor.type.addEnvFeaturePrefabs[11];
            myRot = Quaternion.Euler(((float) 0), ((float) this.genOris[this.addEnvFeaturesGrid[x, y] - 40]), ((float) 0));
            switchonPrefab = floor.type.addEnvFeaturePrefabs[13];
        } else {
            instance = floor.type.addEnvFeaturePrefabs[12];
            myRot = Quaternion.Euler(((float) 0), ((float) this.genOris[this.addEnvFeaturesGrid[x, y] - 44]), ((float) 0));
            switchonPrefab = floor.type.addEnvFeaturePrefabs[14];
        }
        Vector3 myPos = P(x, y, 0);
        // Both the off and on versions are placed at the same spot and rotation. They go under the
        // room's switchoffables and switchonables groups, so the room can toggle between them.
        instance = (GameObject) Instantiate(instance, 	myPos, myRot);
        instance.transform.parent = room.switchoffables.transform;
        instance = (GameObject) Instantiate(switchonPrefab, myPos, myRot);
        instance.transform.parent = room.switchonables.transform;
    }
}
