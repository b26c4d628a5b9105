/*
 * Builds the boundary geometry of a dungeon floor from the shared integer grids (groundLevelGrid,
 * heightGrid, upperGrid, slopeGrid, windowRows, addEnvFeaturesGrid and the floor's own grids).
 * ConstructOuterWalls walks the four edges and stacks wall, window and secret-passage pieces in
 * columns up to a computed height. ConstructPerimeters scans every interior cell and dispatches on
 * the cell code: it raises heightGrid for code 4 cells, builds doors, stairs, floor planes, the
 * secret entrance, environment features and optional highlight squares, and places the quest face
 * banner last. GetSecretPassageGO turns a secretPassageGrid code into an oriented piece for both
 * builders, and GetQFBannerPrefab picks a banner variant from the cells behind and in front of the
 * quest face position.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public partial class WorldFunctions : MonoBehaviour {

    /// <summary>
    /// For each of the four walls, maps positions along the wall to an edge cell and its inward
    /// neighbour through WindowRowsToGrid and WindowRowsAdjacentToGrid. It places one ground-level
    /// piece per cell (wall, window, secret passage or a lowered special plane) and then stacks
    /// pieces at each height above ground up to a computed top. Every piece on one wall shares one
    /// yaw, and every piece is parented under perimeterBoxes.
    /// </summary>
    public virtual void ConstructOuterWalls(Floor floor) {
        GameObject go = null;
        Vector3 pos = dungeonOrigin.position;
        Quaternion rotation;
        rotation = default(Quaternion);
        Vector2 gridPos;
        gridPos = default(Vector2);
        Vector2 gridPosAdjacent;
        gridPosAdjacent = default(Vector2);
        // The yaw starts at 270 and is advanced by 90 with wrap at the end of each wall pass, so
        // walls 0, 1, 2 and 3 get yaws 270, 0, 90 and 180.
        int ori = 270;
        int upper;
        upper = default(int);
        Room room= null;
        // Holds the code this wall uses in noUpperWallGrid; a cell whose noUpperWallGrid entry
        // equals it has its upper wall pieces suppressed on floors with typeIndex above 0.
        int noUpperWallOri;
        noUpperWallOri = default(int);
        
        // Exactly four passes, one per side, matching the four noUpperWallOri cases and the four
        // 90-degree steps of ori.
        for (int wall = 0; wall < 4; wall++)
        {
            // Wall index to noUpperWallOri code: 0 gives 2, 1 gives 3, 2 gives 4, 3 gives 1.
            int _switch1;
            _switch1 = (wall);
            if (_switch1 == 0) {
                noUpperWallOri = 2;
            } else if (_switch1 == 1) {
                noUpperWallOri = 3;
            } else if (_switch1 == 2) {
                noUpperWallOri = 4;
            } else if (_switch1 == 3) {
                noUpperWallOri = 1;
            }

            // Built once per wall from the current ori, so every piece placed in this pass faces
            // the same way.
            rotation = Quaternion.Euler((((float)(0))), (((float)(ori))),
               (((float)(0))));
            // Positions 0 and the last position are skipped. The same bound, taken from the grid's
            // second dimension, is used for all four walls.
            for (int wallPos = 1; (wallPos < (floor.grid.GetLength(1) - 1)); 
                wallPos++) {
                
                // gridPos is the edge cell that receives pieces, and gridPosAdjacent is the cell
                // next to it that decides whether anything is built.
                gridPos = WindowRowsToGrid(wall, wallPos);
                gridPosAdjacent = WindowRowsAdjacentToGrid(wall, wallPos);
                // An adjacent cell of 0 means nothing is placed at this position, neither at
                // ground level nor in the column above.
                if ((floor.grid[(int)gridPosAdjacent.x, (int)gridPosAdjacent[1]
                        ] == 0)) {
                    continue;
                }
                // Case for a cell with a raised upper level that starts exactly at ground level.
                // It gets a lowered special plane instead of a ground wall, plus an optional
                // collider-less wall.
                if (((upperGrid[(int)gridPos.x, (int)gridPos[1]] > 0) 
                            && (groundLevelGrid[(int)gridPos.x,
                            (int)gridPos[1]] == upperGrid[
                            (int)gridPos.x, (int)gridPos[1]
                            ]))) {
                    // P's third argument is one below the cell's ground level, so the special
                    // plane sits under the raised ground.
                    pos = (P(((int)(gridPos.x)),
                        ((int)(gridPos[1])), (groundLevelGrid[
                        (int)gridPos.x, (int)gridPos[1]] 
                        - 1)));
                    go = ((GameObject)(Instantiate(
                        activeFloor.type.specialFloorPlane[7]
                        , pos, rotation)));
                    go.transform.parent = perimeterBoxes.transform;
                    // Only on floors with typeIndex other than 0, and only when the cell's
                    // noUpperWallGrid entry is not this wall's own code.
                    if (((floor.typeIndex != 0) 
                                && (noUpperWallGrid[(
                                (int)gridPos.x),
                                (int)gridPos[1]]
                                != noUpperWallOri))) {
                        pos = (P(((int)(gridPos.x)),
                            ((int)(gridPos[1])), groundLevelGrid[(
                            (int)gridPos.x), (int)gridPos[1]]));
                        // This wall piece has its Collider disabled, so it shows a wall face at
                        // ground level without blocking movement; GetComponent must find a
                        // Collider on the prefab.
                        go = ((GameObject)(Instantiate(
                            activeFloor.type.outerWallPrefabs[0]
                            , pos, rotation)));
                        ((Collider)(go.GetComponent(
                            typeof(Collider)))).enabled = false;
                        go.transform.parent = perimeterBoxes.transform;
                    }
                }
                else {
                    // Normal case: every ground-level piece in this branch uses P's third argument
                    // equal to the cell's ground level.
                    pos = (P(((int)(gridPos.x)),
                        ((int)(gridPos[1])), groundLevelGrid[(
                        (int)gridPos.x), (int)gridPos[1]]));
                    // Code 0 means no secret passage, so the wall or window choice applies; any
                    // other code is built by GetSecretPassageGO.
                    if (((int)(floor.secretPassageGrid[(
                            (int)gridPos.x), (int)gridPos[1]]) == 0))
                    {
                        // A solid wall replaces a window when windowRows is below 1, when it is 2
                        // on a typeIndex 1 floor, when the cell has a slope, or when it has an
                        // upper level. For example, windowRows 1 on a sloped cell yields
                        // outerWallPrefabs[0], not a window.
                        if (((windowRows[wallPos, wall] < 1) || ((((windowRows[
                                        wallPos, wall] == 2) 
                                            && (floor.typeIndex == 1)) 
                                            || ((((int)(slopeGrid[(int)gridPos.x,
                                            (int)gridPos[1]]) != 0) 
                                            || (upperGrid[(int)gridPos.x,
                                            (int)gridPos[1]] > 0)))))))
                        {
                            go = ((GameObject)(Instantiate(
                            activeFloor.type.outerWallPrefabs[0],
                            pos, rotation)));
                            go.transform.parent = perimeterBoxes.transform;
                        }
                        else if ((windowRows[wallPos, wall] == 1)) {
                            go = ((GameObject)(Instantiate(
                            activeFloor.type.windowPrefabs[0], pos,
                            rotation)));
                            go.transform.parent = perimeterBoxes.transform;
                        }
                        else if (((windowRows[wallPos, wall] 
                                    == 2) && (floor.typeIndex != 1))) {
                            go = ((GameObject)(Instantiate(
                            activeFloor.type.windowPrefabs[1],
                            pos, rotation)));
                            go.transform.parent = perimeterBoxes.transform;
                        }
                    }
                    else {
                        // The passage piece is parented here, and a floor plane is laid at the
                        // cell's ground level so the opening has a floor.
                        go = GetSecretPassageGO(floor, (int)gridPos.x,
                            (int)gridPos[1]);
                        go.transform.parent = perimeterBoxes.transform;
                        MakeFloorPlane(floor, (int)gridPos.x, (int)gridPos[1],
                            groundLevelGrid[(int)gridPos.x,
                            (int)gridPos[1]]);
                    }
                }
                // Column top, exclusive: at least one level above ground, or heightGrid if that is
                // higher. Floor type 2 forces at least two levels above ground, and a slope adds
                // one more. Example: heightGrid 1, ground 0, typeIndex 2, slope nonzero gives
                // max(1,1)=1, then max(1,2)=2, then 3, so the loop below runs for h = 1 and 2.
                upper = Mathf.Max(heightGrid[(int)gridPos.x,
                    (int)gridPos[1]], (groundLevelGrid[
                    (int)gridPos.x, (int)gridPos[1]] + 1));
                if ((floor.typeIndex == 2)) {
                    upper = Mathf.Max(upper, (
                        groundLevelGrid[(int)gridPos.x,
                        (int)gridPos[1]] + 2));
                }
                if (((int)(slopeGrid[(int)gridPos.x, (int)gridPos[1]]
                        ) != 0)) {
                    upper++;
                }
                // Starts one above ground because the ground-level piece was placed above. If
                // upper is not above ground+1, no stacked pieces are made.
                for (int h = (groundLevelGrid[(int)gridPos.x,
                        (int)gridPos[1]] + 1); (h < upper); h++) {
                    // The first level above ground of a flat cell is treated as window space when
                    // windowRows is 2, or when windowRows is 1 on a typeIndex 2 floor. That level
                    // gets no ordinary wall.
                    if ((((windowRows[wallPos, wall] == 2) 
                                && ((h == (groundLevelGrid[(
                                (int)gridPos.x), (int)gridPos[1]]
                                + 1))
                                && ((int)(slopeGrid[(
                                (int)gridPos.x), (int)gridPos[1]])
                                == 0)))
                                || (((windowRows[
                                wallPos, wall] == 1) 
                                && ((h == (groundLevelGrid[
                                (int)gridPos.x, (int)gridPos[1]]
                                + 1)) 
                                && ((floor.typeIndex == 2) 
                                && ((int)(slopeGrid[(
                                (int)gridPos.x), (int)gridPos[1]])
                                == 0)))))))
                    {
                        // Within that window space, a piece is made only on typeIndex 1 cells
                        // without an upper level. There windowRows 2 had a solid ground wall, so
                        // the window is placed one level up instead. In every other case the level
                        // stays empty.
                        if (((upperGrid[(int)gridPos.x,
                                (int)gridPos[1]] == 0) 
                        && (floor.typeIndex == 1)))
                        {
                            pos = (P((
                            (int)gridPos.x), (int)gridPos[1], h));
                            go = ((GameObject)(Instantiate(
                            activeFloor.type.windowPrefabs[1],
                            pos, rotation)));
                            go.transform.parent = perimeterBoxes.transform;
                        }
                    }
                    else if (((upperGrid[(int)gridPos.x, (int)gridPos[1]] != h) 
                                    || (((floor.typeIndex > 0) 
                                    && (noUpperWallGrid[(int)gridPos.x,
                                    (int)gridPos[1]] != noUpperWallOri))))) {
                        pos = (P(((int)(gridPos.x)),
                            ((int)(gridPos[1])), h));
                        // On typeIndex 2 floors, an adjacent room cell (code 3) lying inside its
                        // room's rectangle gets outerWallPrefabs[2] if the room is a Library whose
                        // auxArray[0][0] is positive, and outerWallPrefabs[1] otherwise. Non-room
                        // neighbours also get outerWallPrefabs[1].
                        if ((floor.typeIndex == 2)) {
                            if ((floor.grid[(int)gridPosAdjacent.x, (int)
                                    gridPosAdjacent[1]] == 3))
                            {
                                    // floor.indexGrid gives the index into floor.rooms of the room
                                    // that owns the adjacent cell.
                                    room = floor.rooms[
                                    floor.indexGrid[(int)gridPosAdjacent.x,
                                    (int)gridPosAdjacent[1]]];
                                    // Bounds test with origin inclusive and origin plus size
                                    // exclusive. For example, originX 3 and sizeX 4 accept x from
                                    // 3 to 6.
                                    if (!((gridPosAdjacent.x 
                                            < room.originX) 
                                            || ((gridPosAdjacent.x >=
                                            (room.originX + room.sizeX)) 
                                            || ((gridPosAdjacent[1] <
                                            room.originY) 
                                            || (gridPosAdjacent[1] >= 
                                            (room.originY + room.sizeY)))))) {
                                        // auxArray[0] must be an IList, and its first element must
                                        // be convertible to double, for this test to run.
                                        if ((room.detailType.architectureType
                                                == ArchitectureType.Library) 
                                                && (Convert.ToDouble(((IList)room.auxArray[0])[0]) > 0)) {
                                            go = ((GameObject)(Instantiate(
                                            activeFloor.type.outerWallPrefabs[2],
                                            pos, rotation)));
                                        }
                                        else {
                                            go = ((GameObject)(Instantiate(
                                            activeFloor.type.outerWallPrefabs[1],
                                            pos, rotation)));
                                        }
                                    }
                            }
                            else {
                                go = ((GameObject)(Instantiate(
                                activeFloor.type.outerWallPrefabs[1],
                                pos, rotation)));
                            }
                        }
                        else {
                            go = ((GameObject)(Instantiate(
                            activeFloor.type.outerWallPrefabs[1], pos,
                            rotation)));
                        }
                        go.transform.parent = perimeterBoxes.transform;
                        // Next to a room cell (code 3), a second outerWallPrefabs[1] is placed at
                        // the same position and yaw as the piece just made, on every floor type.
                        if ((floor.grid[(int)gridPosAdjacent.x,
                                (int)gridPosAdjacent[1]] == 3)) {
                            go = ((GameObject)(Instantiate(
                            activeFloor.type.outerWallPrefabs[1],
                            pos, rotation)));
                            go.transform.parent = perimeterBoxes.transform;
                        }
                    }
                }
            }
            // Mathf.Repeat wraps 360 back to 0, keeping ori in the 270, 0, 90, 180 sequence.
            ori = ((int)(Mathf.Repeat(((float)((ori + 90))),
                ((float)(360)))));
        }
    }

    /// <summary>
    /// Maps the secretPassageGrid code at (x, y) to a piece, with P's third argument 0. Codes 1 to
    /// 4 use secretPassagePrefabs[0] at yaw 180, 270, 0 and 90, each with a matching wall
    /// light-culling collider. Codes 5 and 6 use secretPassagePrefabs[1] at yaw 270 and 0 with an
    /// unrotated generic culling box. Codes 7 to 10 use secretPassagePrefabs[2] at yaw 180, 270, 0
    /// and 90 with no culling object. Any other code returns null. The caller must parent the
    /// returned object; culling objects and the companion piece are parented here.
    /// </summary>
    public virtual GameObject GetSecretPassageGO(Floor floor, int x,
        int y) {
        GameObject go = null;
        GameObject go2 = null;
        GameObject go3 = null;
        Vector3 pos = P(x, y, 0);
        int secPassType = floor.secretPassageGrid[x, y];
        if ((secPassType == 1)) {
            go = ((GameObject)(Instantiate(floor.type.secretPassagePrefabs[0],
                    pos, Quaternion.Euler((float)0, (float)180, (float)0))));
            go3 = ((GameObject)(Instantiate(lightCullingWallNPrefab, pos,
                    Quaternion.Euler((float)0, (float)180, (float)0))));
            // Light-culling objects go under additionalLightCullingColls rather than under the
            // returned piece, so reparenting the returned object does not move them.
            go3.transform.parent = additionalLightCullingColls;
        }
        else if ((secPassType == 2)) {
            go = ((GameObject)(Instantiate(floor.type.secretPassagePrefabs[0],
                    pos, Quaternion.Euler((float)0, (float)270, (float)0))));
            go3 = ((GameObject)(Instantiate(lightCullingWallNPrefab, pos,
                    Quaternion.Euler((float)0, (float)270, (float)0))));
            go3.transform.parent = additionalLightCullingColls;
        }
        else if ((secPassType == 3)) {
            go = ((GameObject)(Instantiate(floor.type.secretPassagePrefabs[
                    0], pos, Quaternion.identity)));
            go3 = ((GameObject)(Instantiate(lightCullingWallNPrefab, pos,
                    Quaternion.identity)));
            go3.transform.parent = additionalLightCullingColls;
        }
        else if ((secPassType == 4)) {
            go = ((GameObject)(Instantiate(floor.type.secretPassagePrefabs[0],
                    pos, Quaternion.Euler((float)0, (float)90, (float)0))));
            go3 = ((GameObject)(Instantiate(lightCullingWallNPrefab, pos,
                    Quaternion.Euler((float)0, (float)90, (float)0))));
            go3.transform.parent = additionalLightCullingColls;
        }
        else if ((secPassType == 5)) {
            go = ((GameObject)(Instantiate(floor.type.secretPassagePrefabs[1],
                    pos, Quaternion.Euler((float)0, (float)270, (float)0))));
            go3 = ((GameObject)(Instantiate(lightCullingBoxGenericPrefab,
                    pos, Quaternion.identity)));
            go3.transform.parent = additionalLightCullingColls;
        }
        else if ((secPassType == 6)) {
            go = ((GameObject)(Instantiate(floor.type.secretPassagePrefabs[
                    1], pos, Quaternion.identity)));
            go3 = ((GameObject)(Instantiate(lightCullingBoxGenericPrefab,
                    pos, Quaternion.identity)));
            go3.transform.parent = additionalLightCullingColls;
        }
        else if ((secPassType == 7)) {
            go = ((GameObject)(Instantiate(
                    floor.type.secretPassagePrefabs[2], pos,
                    Quaternion.Euler((float)0, (float)180, (float)0))));
        }
        else if ((secPassType == 8)) {
            go = ((GameObject)(Instantiate(
                    floor.type.secretPassagePrefabs[2], pos,
                    Quaternion.Euler((float)0, (float)270, (float)0))));
        }
        else if ((secPassType == 9)) {
            go = ((GameObject)(Instantiate(
                    floor.type.secretPassagePrefabs[2], pos,
                    Quaternion.identity)));
        }
        else if ((secPassType == 10)) {
            go = ((GameObject)(Instantiate(
                    floor.type.secretPassagePrefabs[2], pos,
                    Quaternion.Euler((float)0, (float)90, (float)0))));
        }
        // Codes 7 and 9 look at their x-axis neighbours. The first neighbour that is not a code 4
        // cell, or that holds a secret entrance, gets a secretPassagePrefabs[8] facing it, with
        // x+1 checked before x-1. Example: grid[x+1,y] is 4 with no entrance and grid[x-1,y] is 5,
        // giving yaw 270. If both neighbours are plain code 4 cells, no companion is made.
        if (((floor.secretPassageGrid[x, y] == 7) 
                        || (floor.secretPassageGrid[x, y] == 9)))
        {
            if (((floor.grid[(x + 1), y] != 4) 
                            || SecretEntranceHere((x + 1), y, floor))) {
                go2 = ((GameObject)(Instantiate(
                        floor.type.secretPassagePrefabs[8], pos,
                        Quaternion.Euler((float)0, (float)90, (float)0))));
            }
            else if (((floor.grid[(x - 1), y] != 4) 
                        || SecretEntranceHere((x - 1), y, floor))) {
                go2 = ((GameObject)(Instantiate(
                        floor.type.secretPassagePrefabs[8], pos,
                        Quaternion.Euler((float)0, (float)270, (float)0))));
            }
        }
        else if (((floor.secretPassageGrid[x, y] == 8) 
                    || (floor.secretPassageGrid[x, y] == 10))) {
            if (((floor.grid[x, (y + 1)] != 4) 
                            || SecretEntranceHere(x, (y + 1), floor))) {
                go2 = ((GameObject)(Instantiate(
                        floor.type.secretPassagePrefabs[8], pos,
                        Quaternion.identity)));
            }
            else if (((floor.grid[x, (y - 1)] != 4) 
                        || SecretEntranceHere(x, (y - 1), floor))) {
                go2 = ((GameObject)(Instantiate(
                        floor.type.secretPassagePrefabs[8], pos,
                        Quaternion.Euler((float)0, (float)180, (float)0))));
            }
        }
        // Unity's implicit bool on an Object is false when the reference is null, so this runs
        // only when a companion was made; the companion is not returned.
        if (((bool)(go2))) {
            go2.transform.parent = roomArchitecture;
        }
        return go;
    }

    /// <summary>
    /// Scans the interior cells x from 1 to width-2 and y from 1 to height-2, and dispatches on the
    /// cell code. Code 4 is handled as wall mass or the secret entrance. Codes 5 and 7 build doors,
    /// code 6 builds stairs and a corridor ceiling, and codes 3, 5, 6, 7 and 10 receive floor
    /// pieces. After the scan the quest face banner is placed, if any.
    /// </summary>
    public virtual void ConstructPerimeters(Floor floor, WorldParameters
        worldParameters) {
        GameObject go = null;
        Vector3 pos = dungeonOrigin.position;
        GameObject corridorPrefab= null;
        Room room= null;
        int[] adjacentTiles= null;
        int incX;
        incX = default(int);
        int incY;
        incY = default(int);
        int numAdjRooms;
        numAdjRooms = default(int);
        GameObject propPrefab= null;
        int orientation_;
        orientation_ = default(int);
        Quaternion rotation;
        rotation = default(Quaternion);
        int orientation;
        orientation = default(int);
        for (int x = 1; (x < (floor.grid.GetLength(0) - 1)); x++) {
            for (int y = 1; (y < (floor.grid.GetLength(1) - 1)); y++) {
                // Code 4 cell; the secret-entrance block below and the wall block after it are
                // independent checks.
                if ((floor.grid[x, y] == 4)) {
                    // Secret entrance cell: marked -5 in mapTilesAux, floored, and given an open
                    // or closed entrance prefab chosen by secretEntranceOpen, indexed by
                    // currentSecretEntranceZ and yawed by secretEntrance.z. The result is stored
                    // in activeSecretEntrance.
                    if (((floor.secretEntrance.x == x) 
                                    && (floor.secretEntrance.y == y))) {
                        mapTilesAux[x, y] = -5;
                        // A raised ground level gets specialFloorPlane[6] with P's third argument
                        // one below ground, under the floor plane made next.
                        if ((groundLevelGrid[x, y] > 0)) {
                            pos = P(x, y, (groundLevelGrid[x, y] - 1));
                            go = ((GameObject)(Instantiate(
                            floor.type.specialFloorPlane[6],
                            pos, Quaternion.identity)));
                            go.transform.parent = floorBoxes.transform;
                        }
                        MakeFloorPlane(floor, x, y, groundLevelGrid[x, y]);
                        pos = P(x, y, currentSecretEntranceZ);
                        if ((floor.secretEntranceOpen)) {
                            go = ((GameObject)(Instantiate(
                            floor.type.secretEntranceOpenPrefab[
                            currentSecretEntranceZ],
                            pos, Quaternion.Euler((float)0,
                            floor.secretEntrance.z, (float)0))));
                        }
                        else {
                            go = ((GameObject)(Instantiate(
                            floor.type.secretEntrancePrefab[
                            currentSecretEntranceZ],
                            pos, Quaternion.Euler((float)0,
                            floor.secretEntrance.z, (float)0))));
                        }
                        go.transform.parent = floorBoxes.transform;
                        activeSecretEntrance = go;
                        // Side pieces only on typeIndex above 0 and when dontMakeWallsForSE is
                        // false. When currentSecretEntranceZ is 1, two secretPassagePrefabs[11]
                        // are placed at yaw z+90 and z-90; otherwise one secretPassagePrefabs[13]
                        // is placed at yaw z.
                        if (((floor.typeIndex > 0) && !(dontMakeWallsForSE)))
                        {
                            if ((currentSecretEntranceZ == 1))
                            {
                                go = ((GameObject)(Instantiate(
                                    floor.type.secretPassagePrefabs[11],
                                    pos,
                                    Quaternion.Euler((float)0,
                                    (floor.secretEntrance.z + 90),
                                    (float)0))));
                                go.transform.parent = floorBoxes.transform;
                                go = ((GameObject)(Instantiate(
                                    floor.type.secretPassagePrefabs[11],
                                    pos,
                                    Quaternion.Euler((float)0,
                                    (floor.secretEntrance.z - 90),
                                    (float)0))));
                                go.transform.parent = floorBoxes.transform;
                            }
                            else {
                                go = ((GameObject)(Instantiate(
                                    floor.type.secretPassagePrefabs[13],
                                    pos, Quaternion.Euler((float)0,
                                    floor.secretEntrance.z, (float)0))));
                                go.transform.parent = floorBoxes.transform;
                            }
                        }
                        // The arch faces opposite the entrance (yaw z+180) and goes under
                        // roomArchitecture, not floorBoxes.
                        if (!(dontMakeWallsForSE)) {
                            go = ((GameObject)(Instantiate(
                            floor.type.simpleArchPrefab, pos,
                            Quaternion.Euler((float)0,
                            (floor.secretEntrance.z + 180), (float)0))));
                            go.transform.parent = roomArchitecture;
                        }
                    }
                    // The remaining wall handling runs for every code 4 cell for which
                    // IsSecretEntrance with last argument 0 returns false.
                    if (!(IsSecretEntrance(floor, x, y, 0))) {
                        // Height is raised only when it is still below 1, so cells already set are
                        // left alone. It gets +1, another +1 on typeIndex 2 if still below 2, and
                        // +1 more for a slope or a raised ground. Example: 0 on typeIndex 2 with
                        // ground 1 goes 1, 2, 3.
                        if ((heightGrid[x, y] < 1)) {
                            heightGrid[x, y]++;
                            if (((floor.typeIndex == 2) 
                                && (heightGrid[x, y] < 2)))
                            {
                                heightGrid[x, y]++;
                            }
                            if ((slopeGrid[x, y] > 0) || (groundLevelGrid[x, y] > 0)) {
                                heightGrid[x, y]++;
                            }
                        }
                        pos = P(x, y, 0);
                        // Without a secret passage the cell's feature code decides its content.
                        // Values of 0 or below, and 20 to 23, get a wallBoxBottom, with 20 to 23
                        // also getting feature prefab 5 with P's third argument 1. Values 10 to 13
                        // get feature prefab 5 with P's third argument 0 and no wallBoxBottom.
                        // Other values place nothing here.
                        if ((floor.secretPassageGrid[x, y] == 0)) {
                            if ((addEnvFeaturesGrid[x, y] <= 0) 
                                        || ((addEnvFeaturesGrid[x, y] >= 20)
                                        && (addEnvFeaturesGrid[x, y] <= 23))) {
                                if (((addEnvFeaturesGrid[x, y] >= 20) 
                                            && (addEnvFeaturesGrid[x, y] <= 23))) {
                                    pos = P(x, y, 1);
                                    orientation_ = DirectionToOrientation((addEnvFeaturesGrid[x, y] - 20));
                                    go = ((GameObject)(Instantiate(
                                    floor.type.addEnvFeaturePrefabs[5], pos,
                                    Quaternion.Euler((float)0,
                                    (float)orientation_, (float)0))));
                                    go.transform.parent = perimeterBoxes.transform;
                                }
                                // Feature values of -10 or lower suppress the wallBoxBottom, so
                                // such cells stay open at base level.
                                if ((addEnvFeaturesGrid[x, y] > -10)) {
                                    pos = P(x, y, 0);
                                    go = ((GameObject)(Instantiate(
                                    floor.type.wallBoxBottom, pos,
                                    Quaternion.identity)));
                                    go.transform.parent = perimeterBoxes.transform;
                                }
                            }
                            else if (((addEnvFeaturesGrid[x, y] >= 10) 
                                        && (addEnvFeaturesGrid[x, y] <= 13))) {
                                pos = P(x, y, 0);
                                orientation_ = DirectionToOrientation((addEnvFeaturesGrid[x, y] - 10));
                                go = ((GameObject)(Instantiate(
                                floor.type.addEnvFeaturePrefabs[5], pos,
                                Quaternion.Euler((float)0,
                                (float)orientation_, (float)0))));
                                go.transform.parent = perimeterBoxes.transform;
                            }
                        }
                        else {
                            // Only codes 1 to 10 yield an object from GetSecretPassageGO, so
                            // parenting and the extra feature piece are guarded by the code 10
                            // limit.
                            go = GetSecretPassageGO(floor, x, y);
                            if ((floor.secretPassageGrid[x, y] <= 10)) {
                                go.transform.parent = perimeterBoxes.transform;
                                if ((addEnvFeaturesGrid[x, y] >= 20) 
                                            && (addEnvFeaturesGrid[x, y] <= 23))
                                {
                                    pos = P(x, y, 1);
                                    orientation_ = DirectionToOrientation((addEnvFeaturesGrid[x, y] - 20));
                                    go = ((GameObject)(Instantiate(
                                    floor.type.addEnvFeaturePrefabs[5],
                                    pos, Quaternion.Euler((float)0,
                                    (float)orientation_, (float)0))));
                                    go.transform.parent = perimeterBoxes.transform;
                                }
                            }
                            // Floor plane choice: code 100 gets none, code 110 gets one at the
                            // cell's ground level, and any other code gets one at level 0.
                            if ((floor.secretPassageGrid[x, y] != 100)) {
                                if ((floor.secretPassageGrid[x, y] != 110)) {
                                    MakeFloorPlane(floor, x, y, 0);
                                }
                                else {
                                    MakeFloorPlane(floor, x, y, groundLevelGrid[x, y]);
                                }
                            }
                        }
                    }
                }
                else {
                    if ((floor.grid[x, y] == 5)) {
                        // Door cells have height set outright to 1, or 2 on typeIndex 2,
                        // overwriting any earlier value before ConstructDoor runs; the second
                        // argument is 0 here and 1 for code 7.
                        heightGrid[x, y] = 1;
                        if (((floor.typeIndex == 2) 
                                    && (heightGrid[x, y] < 2))) {
                            heightGrid[x, y]++;
                        }
                        ConstructDoor(floor, 0, x, y);
                    }
                    else if ((floor.grid[x, y] == 7)) {
                        // A code 7 cell at dontPutLockedDoorHere's coordinates gets no height
                        // change and no door, but still receives floor pieces below.
                        if (((dontPutLockedDoorHere.x != x) 
                                        || (dontPutLockedDoorHere.y != y)))
                        {
                            heightGrid[x, y] = 1;
                            if (((floor.typeIndex == 2) 
                                    && (heightGrid[x, y] < 2))) {
                                heightGrid[x, y]++;
                            }
                            ConstructDoor(floor, 1, x, y);
                        }
                    }
                    else if ((floor.grid[x, y] == 6)) {
                        ConstructStairs(floor, x, y);
                        ConstructCorridorCeiling(floor, x, y,
                            worldParameters);
                    }
                    // Cell codes that get a floor: stairs 6, doors 5 and 7, rooms 3 and code 10.
                    if (((floor.grid[x, y] == 6) || 
                        ((floor.grid[x, y] == 5) 
                        || ((floor.grid[x, y] == 3) 
                        || ((floor.grid[x, y] == 10) || 
                        (floor.grid[x, y] == 7))))))
                    {
                        pos = P(x, y, 0);
                        bool isFallingCeiling = false;
                        // Room cells pick a floor from the room's architecture type. A Cave gets a
                        // lowered specialFloorPlane[0] on typeIndex above 0 and a normal plane on
                        // typeIndex 0. A FallingCeiling room gets a lowered specialFloorPlane[5],
                        // and a CeremonialChamber gets none here. All other rooms get a normal
                        // plane at ground level.
                        if ((floor.grid[x, y] == 3)) {
                            room = floor.rooms[floor.indexGrid[x, y]];
                            if ((room.detailType.architectureType 
                                    == ArchitectureType.Cave)) {
                                if ((floor.typeIndex > 0)) {
                                    corridorPrefab = floor.type.specialFloorPlane[0];
                                    // The 270-degree turn about x lays the plane flat, and the
                                    // next lines drop it by half of boxSize.
                                    rotation = Quaternion.Euler((float)270, (float)0, (float)0);
                                    go = ((GameObject)(Instantiate(corridorPrefab,
                                        pos, rotation)));
                                    Vector3 lowered = go.transform.position;
                                    // boxSize is read as a property of globalGameControls at
                                    // runtime and converted to float, so that object must expose
                                    // it.
                                    lowered.y = (lowered.y - (Convert.ToSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")) / 2));
                                    go.transform.position = lowered;
                                    go.transform.parent = floorBoxes.transform;
                                }
                                else {
                                    MakeFloorPlane(floor, x, y,
                                        groundLevelGrid[x, y]);
                                }
                                isFallingCeiling = true;
                            }
                            else if ((room.detailType.architectureType
                                    == ArchitectureType.FallingCeiling)) {
                                isFallingCeiling = true;
                                corridorPrefab = floor.type.
                                specialFloorPlane[5];
                                rotation = Quaternion.Euler((float)270, (float)0, (float)0);
                                go = ((GameObject)(Instantiate(corridorPrefab,
                                    pos, rotation)));
                                Vector3 lowered = go.transform.position;
                                lowered.y = (lowered.y - (Convert.ToSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")) / 2));
                                go.transform.position = lowered;
                                go.transform.parent = floorBoxes.transform;
                            }
                            else if ((room.detailType.architectureType
                                    == ArchitectureType.CeremonialChamber)) {
                                isFallingCeiling = true;
                            }
                            if (!(isFallingCeiling)) {
                                MakeFloorPlane(floor, x, y, groundLevelGrid[x, y]);
                            }
                            // Room features 30 to 33: 30 and 31 use feature prefab 9, and 32 and
                            // 33 use feature prefab 10. The odd codes place the same piece 100
                            // units higher in world y.
                            if ((addEnvFeaturesGrid[x, y] == 30)) {
                                go = ((GameObject)(Instantiate(
                                floor.type.addEnvFeaturePrefabs[9], pos,
                                Quaternion.identity)));
                                go.transform.parent = floorBoxes.transform;
                            }
                            else if ((addEnvFeaturesGrid[x, y] == 31)) {
                                go = ((GameObject)(Instantiate(
                                floor.type.addEnvFeaturePrefabs[9],
                                pos + new Vector3(0, 100, 0), Quaternion.identity)));
                                go.transform.parent = floorBoxes.transform;
                            }
                            else if ((addEnvFeaturesGrid[x, y] == 32)) {
                                go = ((GameObject)(Instantiate(
                                floor.type.addEnvFeaturePrefabs[10], pos,
                                Quaternion.identity)));
                                go.transform.parent = floorBoxes.transform;
                            }
                            else if ((addEnvFeaturesGrid[x, y] == 33)) {
                                go = ((GameObject)(Instantiate(
                                floor.type.addEnvFeaturePrefabs[10],
                                pos + new Vector3(0, 100, 0), Quaternion.identity)));
                                go.transform.parent = floorBoxes.transform;
                            }
                        }
                        else {
                            // On typeIndex above 0, door cells get a specialFloorPlane[1] turned
                            // toward each adjacent Cave room cell. AdjacentTiles index 0, 1, 2 and
                            // 3 map to the offsets (0,1), (1,0), (0,-1) and (-1,0).
                            if ((floor.typeIndex > 0)) {
                                if (((floor.grid[x, y] == 5) 
                                            || ((floor.grid[x, y] == 7) 
                                            || ((floor.secretEntrance.x == x)
                                            && (floor.secretEntrance.y == y))))) {
                                    adjacentTiles = AdjacentTiles(floor, x, y);
                                    numAdjRooms = 0;
                                    corridorPrefab = floor.type.specialFloorPlane[1];
                                    for (int i = 0; (i < adjacentTiles.Length); 
                                        i++) {
                                        if ((adjacentTiles[i] == 3)) {
                                            int _switch2 = i;
                                            if (_switch2 == 0) {
                                                incX = 0;
                                                incY = 1;
                                            } else if (_switch2 == 1) {
                                                incX = 1;
                                                incY = 0;
                                            } else if (_switch2 == 2) {
                                                incX = 0;
                                                incY = -1;
                                            } else if (_switch2 == 3) {
                                                incX = -1;
                                                incY = 0;
                                            }
                                            room = floor.rooms[
                                            floor.indexGrid[(x + incX),
                                            (y + incY)]];
                                            if ((room.detailType.architectureType
                                                    == ArchitectureType.Cave)) {
                                                orientation = IncsToOrientation(incX, incY);
                                                rotation = Quaternion.Euler((float)0, (float)orientation, (float)0);
                                                numAdjRooms++;
                                                go = ((GameObject)(Instantiate(corridorPrefab,
                                                        pos, rotation)));
                                                go.transform.parent = floorBoxes.transform;
                                            }
                                        }
                                    }
                                    // With two or more cave neighbours, one extra piece is added
                                    // facing opposite the last cave found. Example: caves at
                                    // indices 0 and 2 give pieces toward both, then one at the
                                    // index 2 orientation plus 180, wrapped into 0 to 360.
                                    if ((numAdjRooms > 1)) {
                                        rotation = Quaternion.Euler((float)0,
                                                Mathf.Repeat((float)(orientation + 180), (float)360),
                                                (float)0);
                                        go = ((GameObject)(Instantiate(corridorPrefab,
                                            pos, rotation)));
                                        go.transform.parent = floorBoxes.transform;
                                    }
                                }
                            }
                            if ((groundLevelGrid[x, y] > 0)) {
                                pos = P(x, y, (groundLevelGrid[x, y] - 1));
                                corridorPrefab = floor.type.specialFloorPlane[6];
                                rotation = Quaternion.identity;
                                go = ((GameObject)(Instantiate(corridorPrefab,
                                        pos, rotation)));
                                go.transform.parent = floorBoxes.transform;
                            }
                            MakeFloorPlane(floor, x, y, groundLevelGrid[x, y]);
                        }
                        // Feature codes 3 to 6 become corridor lights at ground level, with yaw
                        // from genOris[code-3]. Cells with both coordinates even get feature
                        // prefab 6, and others get prefab 7. Example: code 5 at (4,6) gives prefab
                        // 6 with genOris[2].
                        if (((addEnvFeaturesGrid[x, y] >= 3) 
                                    && (addEnvFeaturesGrid[x, y] <= 6))) {
                            pos = P(x, y, groundLevelGrid[x, y]);
                            if ((((x % 2) == 0) 
                                        && ((y % 2) == 0))) {
                                go = ((GameObject)(Instantiate(
                                floor.type.addEnvFeaturePrefabs[6],
                                pos, Quaternion.Euler((float)0,
                                (float)genOris[(addEnvFeaturesGrid[x, y] - 3)], (float)0))));
                            }
                            else {
                                go = ((GameObject)(Instantiate(
                                    floor.type.addEnvFeaturePrefabs[7],
                                    pos, Quaternion.Euler((float)0,
                                    (float)genOris[(addEnvFeaturesGrid[x, y] - 3)], (float)0))));
                            }
                            go.transform.parent = corridorLights;
                        }
                    }
                    // Highlight squares are placed only when hightlightsOn is set. Stair cells and
                    // room, door and code 10 cells are coloured by their system number. Example:
                    // corridorSystemGrid 2 with currentSystemIndex 5 gives Lerp t = 2/4 = 0.5;
                    // Color.Lerp clamps t to the range 0 to 1.
                    if (hightlightsOn) {
                        if ((corridorSystemGrid[x, y] > 0)) {
                            if ((floor.grid[x, y] == 6)) {
                                pos = P(x, y, 7);
                                go = ((GameObject)(Instantiate(testSquare,
                                        pos, Quaternion.identity)));
                                go.renderer.material.color = Color.Lerp(highlightColor1, highlightColor2,
                                    ((float)corridorSystemGrid[x, y] / (float)(currentSystemIndex - 1)));
                                go.transform.parent = perimeterBoxes.transform;
                            }
                            else if (((floor.grid[x, y] == 3) 
                                    || ((floor.grid[x, y] == 5) || 
                                    (floor.grid[x, y] == 10)))) {
                                pos = P(x, y, 7);
                                go = ((GameObject)(Instantiate(testSquare,
                                        pos, Quaternion.identity)));
                                go.renderer.material.color = Color.Lerp(highlightColor3, highlightColor4,
                                    ((float)corridorSystemGrid[x, y] / (float)(currentRoomSystem - 1)));
                                go.transform.parent = perimeterBoxes.transform;
                            }
                        }
                        // Cells whose code equals hightlight3 get a testSquare3 with P's third
                        // argument 8, one above the system squares.
                        if ((floor.grid[x, y] == (int)hightlight3)) {
                            pos = P(x, y, 8);
                            go = ((GameObject)(Instantiate(testSquare3, pos,
                                    Quaternion.identity)));
                            go.transform.parent = perimeterBoxes.transform;
                        }
                    }
                }
            }
        }
        // Runs once after the scan; a negative x in currentQuestFacePosition means no quest face.
        // The banner and traps[8] share the position at ground level and yaw z, and both go under
        // roomArchitecture.
        if ((currentIsQuestFaceFloor && !(currentQuestFacePosition.x < 0))) {
            propPrefab = GetQFBannerPrefab(floor);
            pos = P((int)currentQuestFacePosition.x,
                (int)currentQuestFacePosition.y,
                groundLevelGrid[(int)currentQuestFacePosition.x,
                (int)currentQuestFacePosition.y]);
            go = ((GameObject)(Instantiate(propPrefab, pos, Quaternion.Euler((float)0,
                    currentQuestFacePosition.z, (float)0))));
            go.transform.parent = roomArchitecture;
            propPrefab = floor.type.traps[8].prefab;
            go = ((GameObject)(Instantiate(propPrefab, pos, Quaternion.Euler((float)0,
                    currentQuestFacePosition.z, (float)0))));
            go.transform.parent = roomArchitecture;
        }
    }

    /// <summary>
    /// Picks a banner by testing the cell behind and the cell in front of the quest face for code
    /// 4. Neither being 4 gives banner 0, only the front gives 3, only the back gives 2, and both
    /// give 1. Example: orientation index 0 at (5,5) checks back (4,5) and front (6,5).
    /// </summary>
    public virtual GameObject GetQFBannerPrefab(Floor floor) {
        Vector3 qp = currentQuestFacePosition;
        int ori = OrientationToIndex(((int)(qp.z)));
        // Back offsets per orientation index: 0 is x-1, 1 is y+1, 2 is x+1, 3 is y-1.
        // AdjTilesFront holds the opposite cell for each index, so both tables must keep this
        // index order.
        Vector2[] AdjTilesBack = new Vector2[] { new Vector2(((float)((qp.x - 1))),
                qp.y), new Vector2(qp.x, ((float)((qp.y + 1)))), new Vector2(((float)((qp.x + 1))),
                qp.y), new Vector2(qp.x, ((float)((qp.y - 1)))) };
        Vector2[] AdjTilesFront = new Vector2[] { new Vector2(((float)((qp.x + 1))),
                qp.y), new Vector2(qp.x, ((float)((qp.y - 1)))), new Vector2(((float)((qp.x - 1))),
                qp.y), new Vector2(qp.x, ((float)((qp.y + 1)))) };
        return ((floor.grid[(int)AdjTilesBack[ori].x, (int)AdjTilesBack[
                        ori].y] != 4) ?
                ((floor.grid[(int)AdjTilesFront[ori].x, (int)AdjTilesFront[
                        ori].y] != 4) ? floor.type.questFaceBannerPrefabs[0] :
                        floor.type.questFaceBannerPrefabs[3]) :
                ((floor.grid[(int)AdjTilesFront[ori].x, (int)AdjTilesFront[
                        ori].y] != 4) ? floor.type.questFaceBannerPrefabs[2] :
                        floor.type.questFaceBannerPrefabs[1]));
    }

}
