/*
 * Builds upper-level wall pieces around corridor cells, places sub-objects on marker transforms,
 * creates and removes room boundary colliders, and instantiates special and secret-passage room
 * architecture. ConstructUpperWalls scans the interior of the floor grid for cells holding 6 and
 * passes each one to ConstructUpperWallsForCorridor. That method either hands the cell to
 * ConstructUpperWallsForLower or places up to four rotated wall prefabs, skipping sides blocked by
 * a neighbouring 6 cell, a noUpperWallGrid code or the grid's inner edge. MakeWallColliders pushes
 * four colliders onto a caller-owned array and DestroyWallColliders pops the last four, so one
 * room's colliders are removed only if nothing else was pushed in between.
 */
using System;
using System.Linq;
using UnityEngine;

public partial class WorldFunctions : MonoBehaviour {
    public virtual void ConstructUpperWalls(Floor floor) {
        // Both loops skip the outermost row and column, so the x±1 and y±1 neighbour reads in the
        // per-cell methods stay inside the grid.
        for (int i = 1; i < floor.grid.GetLength(0) - 1; i++) {
            for (int e = 1; e < floor.grid.GetLength(1) - 1; e++) {
                if (floor.grid[i, e] == 6) {
                    // A positive ground level selects the upper variant; zero or negative selects
                    // the lower one.
                    if (groundLevelGrid[i, e] > 0) {
                        ConstructUpperWallsForCorridor(floor, i, e, true);
                    }
                    else {
                        ConstructUpperWallsForCorridor(floor, i, e, false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Prefab 10 is the default for upper cells. Lower cells on a floor whose typeIndex is 1 go to
    /// ConstructUpperWallsForLower instead, and other lower cells use prefab 11 with the same side
    /// checks below.
    /// </summary>
    public virtual void ConstructUpperWallsForCorridor(Floor floor, int x, int y, bool forUpper) {
        GameObject wallToPlace = null;
        wallToPlace = floor.type.secretPassagePrefabs[10];
        if (!forUpper) {
            if (floor.typeIndex == 1) {
                ConstructUpperWallsForLower(floor, x, y);
                return;
            }
            else {
                wallToPlace = floor.type.secretPassagePrefabs[11];
            }
        }
        // Every wall for this cell shares this position; only the Y rotation differs per side.
        Vector3 pos = P(x, y, 1);
        Quaternion rot = new Quaternion();
        GameObject newGO = null;
        // The +y wall is skipped when that neighbour's noUpperWallGrid code is 3 or 5, when the
        // neighbour is also a 6 cell, or when y is the last interior column. For example, code 3
        // at [x, y+1] suppresses only this side, while 5 also suppresses the -y check below.
        if (noUpperWallGrid[x, y + 1] != 3 && noUpperWallGrid[x, y + 1] != 5 && floor.grid[x, y + 1] != 6 && y != floor.grid.GetLength(1) - 2) {
            rot = Quaternion.identity;
            newGO = (GameObject)Instantiate(wallToPlace, pos, rot);
            newGO.transform.parent = perimeterBoxes.transform;
        }
        // A 90 degree turn gives the +x side; codes 4 and 6 block it, and 6 is shared with the -x
        // check.
        if (noUpperWallGrid[x + 1, y] != 4 && noUpperWallGrid[x + 1, y] != 6 && floor.grid[x + 1, y] != 6 && x != floor.grid.GetLength(0) - 2) {
            rot = Quaternion.Euler(0, 90, 0);
            newGO = (GameObject)Instantiate(wallToPlace, pos, rot);
            newGO.transform.parent = perimeterBoxes.transform;
        }
        // The 180 degree piece covers -y; codes 1 and 5 block it, and y == 1 stops a wall facing
        // the first interior row.
        if (noUpperWallGrid[x, y - 1] != 1 && noUpperWallGrid[x, y - 1] != 5 && floor.grid[x, y - 1] != 6 && y != 1) {
            rot = Quaternion.Euler(0, 180, 0);
            newGO = (GameObject)Instantiate(wallToPlace, pos, rot);
            newGO.transform.parent = perimeterBoxes.transform;
        }
        // The 270 degree piece covers -x; codes 2 and 6 block it, and x == 1 is the matching edge
        // test.
        if (noUpperWallGrid[x - 1, y] != 2 && noUpperWallGrid[x - 1, y] != 6 && floor.grid[x - 1, y] != 6 && x != 1) {
            rot = Quaternion.Euler(0, 270, 0);
            newGO = (GameObject)Instantiate(wallToPlace, pos, rot);
            newGO.transform.parent = perimeterBoxes.transform;
        }
    }
    /// <summary>
    /// Only neighbouring 6 cells suppress a side here; noUpperWallGrid and the edge tests are not
    /// consulted, so cells next to the border still get walls facing it.
    /// </summary>
    public virtual void ConstructUpperWallsForLower(Floor floor, int x, int y) {
        GameObject wallToPlace = null;
        wallToPlace = floor.type.secretPassagePrefabs[11];
        Vector3 pos = P(x, y, 1);
        Quaternion rot = new Quaternion();
        GameObject newGO = null;
        if (floor.grid[x, y + 1] != 6) {
            rot = Quaternion.identity;
            newGO = (GameObject)Instantiate(wallToPlace, pos, rot);
            newGO.transform.parent = perimeterBoxes.transform;
        }
        if (floor.grid[x + 1, y] != 6) {
            rot = Quaternion.Euler(0, 90, 0);
            newGO = (GameObject)Instantiate(wallToPlace, pos, rot);
            newGO.transform.parent = perimeterBoxes.transform;
        }
        if (floor.grid[x, y - 1] != 6) {
            rot = Quaternion.Euler(0, 180, 0);
            newGO = (GameObject)Instantiate(wallToPlace, pos, rot);
            newGO.transform.parent = perimeterBoxes.transform;
        }
        if (floor.grid[x - 1, y] != 6) {
            rot = Quaternion.Euler(0, 270, 0);
            newGO = (GameObject)Instantiate(wallToPlace, pos, rot);
            newGO.transform.parent = perimeterBoxes.transform;
        }
    }
    /// <summary>
    /// Each sub-object picks the marker whose child index under "markers" equals its position.x and
    /// uses position.y as a height offset. For example, position (2, 0.5) uses the third marker
    /// raised by 0.5.
    /// </summary>
    public virtual void SpawnSubObjects(WorldObjectInstance worldObjectInstance, Transform parentT) {
        //this handles assigning the game objects from the markers to the places that they will be used
        GameObject goFSO = null;
        Vector3 sPos = new Vector3();
        Quaternion sRot = new Quaternion();
        Transform markers = worldObjectInstance.gameObject.transform.Find("markers");
        int count = 0;
        for (int i = 0; i < worldObjectInstance.subObjects.length; i++) {
            // count is the child index within markers, so it restarts for every sub-object.
            count = 0;
            WorldObjectInstance subObject = (WorldObjectInstance)worldObjectInstance.subObjects[i];
            foreach (Transform go in markers) {
                // if markers position is equal to where the go should be
                if (count == subObject.position.x) {
                    sPos = go.transform.position;
                    sPos.y = sPos.y + subObject.position.y;
                    sRot = subObject.rotation;
                    // Used sub-objects spawn their empty prefab and unused ones spawn the full
                    // prefab.
                    if (subObject.used) {
                        goFSO = (GameObject)Instantiate(subObject.worldObject.emptyPrefab, sPos, sRot);
                    }
                    else {
                        goFSO = (GameObject)Instantiate(subObject.worldObject.prefab, sPos, sRot);
                    }
                    subObject.gameObject = goFSO;
                    goFSO.transform.parent = parentT;
                    goFSO.name = worldObjectInstance.gameObject.name + "_subOb_" + subObject.worldObject.name + "_" + i;
                    // Unity delays Destroy until the end of the frame, so the marker stays in the
                    // hierarchy and later sub-objects in this call still see the same child
                    // indices.
                    Destroy(go.gameObject);
                    // Only unused one-time-use objects that carry a WOIHolder get a link back to
                    // their instance.
                    if (subObject.worldObject.oneTimeUse && !subObject.used && goFSO.GetComponent(typeof(WOIHolder))) {
                        ((WOIHolder)goFSO.GetComponent(typeof(WOIHolder))).wOI = subObject;
                    }
                }
                count++;
            }
        }
    }
    /// <summary>
    /// Places one collider a cell outside each of the room's four sides. With originX 4, sizeX 5,
    /// originY 2 and sizeY 3, the x-side colliders sit at cells (3, 3) and (9, 3), and the y-side
    /// ones at (6, 1) and (6, 5).
    /// </summary>
    public virtual void MakeWallColliders(Room room, UnityScript.Lang.Array boundsObjects) {
        Vector3 pos = new Vector3();
        GameObject boundsObject = null;
        Vector3 scale = new Vector3();
        //these all make the wall colliders (so the guests can't escape)
        //instantiate bounds wall on the minus x side
        pos = P(room.originX - 1, room.originY + (room.sizeY - 1) / 2, 0);//rotation does not matter
        // The collider is pushed first and then read back from the array's end, so it must stay
        // the last element until it is scaled.
        boundsObjects.Push((GameObject)Instantiate(boundsColliderPrefab, pos, Quaternion.identity));//rotaion does not matter
        boundsObject = (GameObject)boundsObjects[boundsObjects.length - 1];
        scale = boundsObject.transform.localScale;
        // The collider is stretched along z to span the room's Y length and thinned or thickened
        // across x by the shared multiplier.
        scale.z = scale.z * room.sizeY;
        scale.x = scale.x * wallCollidersThicknessMulti;
        boundsObject.transform.localScale = scale;
        //positive side
        pos = P(room.originX + room.sizeX, room.originY + (room.sizeY - 1) / 2, 0);//rotation does not matter
        boundsObjects.Push((GameObject)Instantiate(boundsColliderPrefab, pos, Quaternion.identity));//rotaion does not matter
        boundsObject = (GameObject)boundsObjects[boundsObjects.length - 1];
        scale = boundsObject.transform.localScale;
        scale.z = scale.z * room.sizeY;
        scale.x = scale.x * wallCollidersThicknessMulti;
        boundsObject.transform.localScale = scale;
        //minus y side
        pos = P(room.originX + (room.sizeX - 1) / 2, room.originY - 1, 0);//rotation does not matter
        boundsObjects.Push((GameObject)Instantiate(boundsColliderPrefab, pos, Quaternion.identity));//rotaion does not matter
        boundsObject = (GameObject)boundsObjects[boundsObjects.length - 1];
        scale = boundsObject.transform.localScale;
        // Y-side colliders swap axes: x is scaled by the room width and z by the thickness
        // multiplier.
        scale.x = scale.x * room.sizeX;
        scale.z = scale.z * wallCollidersThicknessMulti;
        boundsObject.transform.localScale = scale;
        //positive side
        pos = P(room.originX + (room.sizeX - 1) / 2, room.originY + room.sizeY, 0);//rotation does not matter
        boundsObjects.Push((GameObject)Instantiate(boundsColliderPrefab, pos, Quaternion.identity));//rotaion does not matter
        boundsObject = (GameObject)boundsObjects[boundsObjects.length - 1];
        scale = boundsObject.transform.localScale;
        scale.x = scale.x * room.sizeX;
        scale.z = scale.z * wallCollidersThicknessMulti;
        boundsObject.transform.localScale = scale;
    }
    /// <summary>
    /// Pops the four most recent entries, which are one room's colliders only if MakeWallColliders
    /// was the last call to push onto this array.
    /// </summary>
    public virtual void DestroyWallColliders(UnityScript.Lang.Array wallColliders) {
        Destroy((UnityEngine.Object)wallColliders.Pop());
        Destroy((UnityEngine.Object)wallColliders.Pop());
        Destroy((UnityEngine.Object)wallColliders.Pop());
        Destroy((UnityEngine.Object)wallColliders.Pop());
    }
    /// <summary>
    /// The base prefab sits at the room origin at that cell's ground level. SpiderBoss rooms load
    /// their base from Resources, and every other room uses the detail type's basePrefab.
    /// Afterwards Cell rooms get a chest, and MMBoss and SpiderBoss rooms are passed to their own
    /// builders.
    /// </summary>
    public virtual void ConstructSpecial(Floor floor, Room room) {
        GameObject baseGO = null;
        Vector3 pos = P(room.originX, room.originY, groundLevelGrid[room.originX, room.originY]);
        if (room.type == RoomType.Special) {
            if (room.detailType.specialRoomType == SpecialRoomType.SpiderBoss) {
                baseGO = (GameObject)Instantiate(((GameObject)Resources.Load("Prefabs/World/Dungeon/SpiderBossRoom/sBPrefab", typeof(GameObject))), pos, Quaternion.identity);
            }
            else {
                baseGO = (GameObject)Instantiate(room.detailType.basePrefab, pos, Quaternion.identity);
            }
        }
        else {
            baseGO = (GameObject)Instantiate(room.detailType.basePrefab, pos, Quaternion.identity);
        }
        baseGO.transform.parent = roomArchitecture;
        GameObject go = null;
        Transform markerT = null;
        Quaternion rot = new Quaternion();
        if (room.type == RoomType.Special) {
            if (room.detailType.specialRoomType == SpecialRoomType.Cell) {
                markerT = baseGO.transform.Find("playerChestMarker");
                pos = markerT.position;
                rot = markerT.rotation;
                // A Cell room keeps its chest as its first world object instance.
                WorldObjectInstance chestInstance = (WorldObjectInstance)room.worldObjectInstances[0];
                if (chestInstance.used) {
                    go = (GameObject)Instantiate((chestInstance.worldObject.emptyPrefab), pos, rot);
                }
                else {
                    // An unopened chest records instance index 0 and the room's array index on its
                    // script.
                    go = (GameObject)Instantiate((chestInstance.worldObject.prefab), pos, rot);
                    ((ChestBaseScript)go.GetComponent(typeof(ChestBaseScript))).wOIIndex = 0;
                    ((ChestBaseScript)go.GetComponent(typeof(ChestBaseScript))).roomIndex = room.arrayIndex;
                }
                chestInstance.gameObject = go;//here we need to update the gameObject reference on the DungeonCell which is this worldObjectInstance's parent
                go.transform.parent = baseGO.transform;
                go.name = "playerStartChest";
            }
            else if (room.detailType.specialRoomType == SpecialRoomType.MMBoss) {
                ConstructMMBossRoom(floor, room, baseGO);
            }
            else if (room.detailType.specialRoomType == SpecialRoomType.SpiderBoss) {
                ConstructSpiderBossRoom(floor, room, baseGO);
            }
        }
    }
    public virtual void ConstructSpiderBossRoom(Floor floor, Room room, GameObject baseGO) {
    }
    public virtual void ConstructArtSecRoom(Floor floor, Room room) {
        // The room is rotated by the angle derived from the floor's secret entrance and placed one
        // cell in from its origin on both axes.
        int orientationForRot = GetArtSecRoomOrientation(room, floor.secretEntrance);
        GameObject secPassRoom = (GameObject)Instantiate(room.detailType.basePrefab, P(room.originX + 1, room.originY + 1, 0), Quaternion.Euler(0, orientationForRot, 0));
        secPassRoom.transform.parent = roomArchitecture;
        // The room's first instance must already have a game object, which is moved onto the pose
        // of the PointToChild target.
        if (room.worldObjectInstances.length > 0) {
            Transform position = ((PointToChild)secPassRoom.GetComponent(typeof(PointToChild))).thing.transform;
            Vector3 pos = position.position;
            ((WorldObjectInstance)room.worldObjectInstances[0]).gameObject.transform.position = pos;
            Quaternion rot = position.rotation;
            ((WorldObjectInstance)room.worldObjectInstances[0]).gameObject.transform.rotation = rot;
        }
    }
}
