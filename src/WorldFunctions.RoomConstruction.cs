/*
 * Builds the scene objects for one room of a floor from its layout data. ConstructRoom creates the
 * room's root and two child holders, places waterspouts and positioned lights, spawns world object
 * instances and enemy bounds while temporary wall colliders exist, and adds challenge gates. It
 * then hands off to a builder chosen by the room's architecture type and, on floors with a type
 * index above 0, lays edge pieces along each side. The lights get their GameObjects before the
 * builders run, and the AltarRoom branch reads the first light's GameObject afterwards. Besides
 * the room object, it reads and writes grids and collections held on this partial class, such as
 * addEnvFeaturesGrid, upperGrid, noUpperWallGrid, skullReloadStationsByRoom and unspawnedMarkers.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
    /// <summary>
    /// Turns one laid-out Room into GameObjects and stores references back on the room and its
    /// instances: baseGO, the switchoffables and switchonables holders, each light's and world
    /// object's gameObject, each enemy marker's boundsObject, and the challenge gates in
    /// connectedScripts. Most placement is done with P from grid cells taken from the room's origin
    /// and size. An MMBoss special room returns right after ConstructSpecial and gets no edge
    /// pieces.
    /// </summary>
    public virtual void ConstructRoom(Floor floor, Room room)
    {
        // The middle cell uses integer division, so even sizes round toward the origin: originX 4
        // with sizeX 5 gives 4 + 2 = 6, and with sizeX 4 gives 4 + 3/2 = 5.
        room.middlePosition = P(room.originX + (room.sizeX - 1) / 2, room.originY + (room.sizeY - 1) / 2, 0);
        room.baseGO = (GameObject) UnityEngine.Object.Instantiate(emptyGO, room.middlePosition, Quaternion.identity);
        // The name encodes index, size, origin and type, such as
        // "Room_ind-3_size-5-4_at_[4,7]_type=" followed by room.type. Two rooms with the same
        // index, size, origin and type would get the same name.
        room.baseGO.name = (((((((((((("Room_ind-" + room.arrayIndex) + "_size-") + room.sizeX) + "-") + room.sizeY) + "_at_[") + room.originX) + ",") + room.originY) + "]_type=") + room.type));
        // Setting transform.parent keeps the world pose that Instantiate gave, so the root stays
        // at middlePosition under the rooms holder.
        room.baseGO.transform.parent = rooms;
        // switchoffables and switchonables are empty children of the room root at the same spot.
        // Further down, sub objects spawned for carrier world objects are parented under
        // switchoffables.
        room.switchoffables = (GameObject) UnityEngine.Object.Instantiate(emptyGO, room.middlePosition, Quaternion.identity);
        room.switchoffables.transform.parent = room.baseGO.transform;
        room.switchoffables.name = ("switchoffables_room" + room.arrayIndex);
        room.switchonables = (GameObject) UnityEngine.Object.Instantiate(emptyGO, room.middlePosition, Quaternion.identity);
        room.switchonables.transform.parent = room.baseGO.transform;
        room.switchonables.name = ("switchonables_room" + room.arrayIndex);
        GameObject someGO = null;
        Vector3 somePosi = new Vector3();
        Quaternion someQuat = new Quaternion();
        GameObject edgePiecePrefab = null;
        int i = 0;
        int i2 = 0;
        Vector4 incVector = new Vector4();
        // Waterspouts are only built on floors with type index 0. Every cell inside the room
        // rectangle is scanned, and each cell whose addEnvFeaturesGrid value lies from 40 through
        // 47 gets one ConstructWaterspout call.
        if (floor.typeIndex == 0)
        {
            i = room.originX;
            while (i < (room.originX + room.sizeX))
            {
                i2 = room.originY;
                while (i2 < (room.originY + room.sizeY))
                {
                    if (((addEnvFeaturesGrid[i, i2] >= 40) && (addEnvFeaturesGrid[i, i2] <= 47)))
                        ConstructWaterspout(floor, room, i, i2);
                    i2++;
                }
                i++;
            }
        }
        Vector3 somePoz = new Vector3();
        Quaternion someQ = new Quaternion();
        int lastRowY = 0;
        int lightIndex;
        float[] heightOffsetByFloorType;
        object stairsCorner;
        UnityScript.Lang.Array wallColliders;
        int woiIndex;
        int nmeMarkerIndex;
        int boundsMarkerIndex;
        UnityScript.Lang.Array entrances;
        int entranceIndex;
        ArchitectureType architectureType;
        float lightHeight;
        Transform lightTransform;
        Vector3 lightPosition;
        Vector3 lightAngles;
        // Cellar rooms skip all light placement, so their lightWOIs entries get no gameObject
        // here.
        if (room.detailType.architectureType != ArchitectureType.Cellar)
        {
            lightIndex = 0;
            // Each pass picks a position and rotation for one light, instantiates its prefab,
            // adjusts its height for some room types, and reparents it under worldLights. For
            // CellBlock rooms the loop can stop early.
            while (lightIndex < room.lightWOIs.length)
            {
                // Default position is P of the light's stored grid x and y at layer 0. The
                // branches below replace or offset it.
                somePoz = P(
                    RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "x")),
                    RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "y")),
                    0);
                if (room.detailType.architectureType == ArchitectureType.CellBlock)
                {
                    // CellBlock rooms whose sizes add to 10 take each light's pose from the
                    // cellBlockLargeLightPosis table. Its x and y are added to the origin position
                    // as X and Z, and its z is used as the yaw. An entry (a, b, c) gives
                    // P(originX, originY, 0) + (a, 0, b) with yaw c.
                    if ((room.sizeX + room.sizeY) == 10)
                    {
                        // Only the first two lights are instantiated in this layout. The third
                        // gets a bare new GameObject and the loop ends, so any later entries are
                        // not given a gameObject by this method.
                        if (lightIndex > 1)
                        {
                            RuntimeServices.SetProperty(room.lightWOIs[lightIndex], "gameObject", new GameObject());
                            break;
                        }
                        somePoz = (P(room.originX, room.originY, 0) + new Vector3(cellBlockLargeLightPosis[lightIndex].x, (float) 0, cellBlockLargeLightPosis[lightIndex].y));
                        someQ = Quaternion.Euler(0, cellBlockLargeLightPosis[lightIndex].z, 0);
                    }
                    else
                    {
                        // For sizes adding to 8, the longer side picks the table. The W table is
                        // used when sizeX is larger, otherwise the N table. Table offsets are
                        // added to the origin and cast to int before P, so fractional parts are
                        // dropped, and then cellBlockLightDisplacement is added.
                        if ((room.sizeX + room.sizeY) == 8)
                        {
                            if (lightIndex > 1)
                            {
                                RuntimeServices.SetProperty(room.lightWOIs[lightIndex], "gameObject", new GameObject());
                                break;
                            }
                            if (room.sizeX > room.sizeY)
                                somePoz = (P(
                                    ((int) (room.originX + cellBlockLongWLightGridPosis[lightIndex].x)),
                                    ((int) (room.originY + cellBlockLongWLightGridPosis[lightIndex].y)),
                                    0) + cellBlockLightDisplacement);
                            else
                                somePoz = (P(
                                    ((int) (room.originX + cellBlockLongNLightGridPosis[lightIndex].x)),
                                    ((int) (room.originY + cellBlockLongNLightGridPosis[lightIndex].y)),
                                    0) + cellBlockLightDisplacement);
                        }
                        else
                        {
                            // Other CellBlock sizes keep the light's own grid position and only
                            // add the shared displacement.
                            somePoz += cellBlockLightDisplacement;
                        }
                        // Every light in a CellBlock room that reaches this point is turned to yaw
                        // 270.
                        someQ = Quaternion.Euler(0, 270, 0);
                    }
                }
                else
                {
                    // Non-CellBlock lights use their stored rotation. In Chasms rooms a light is
                    // raised by 50 when its cell's addEnvFeaturesGrid value is 40 or more.
                    someQ = (Quaternion) UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "rotation");
                    if ((room.detailType.architectureType == ArchitectureType.Chasms) &&
                        (addEnvFeaturesGrid[
                            RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "x")),
                            RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "y"))] >= 40))
                        somePoz.y += 50;
                }
                // Spikes rooms whose sizes add to 6 adjust only the first light. In the annexed
                // room (index equal to annexedRoomIndex) it is raised by 50. Otherwise it is moved
                // 86.4 back along Z.
                if ((room.detailType.architectureType == ArchitectureType.SpikesRoom) && ((room.sizeX + room.sizeY) == 6))
                {
                    // The following else-if chain means Study and combo-room adjustments never
                    // apply to a small spikes room, and combo adjustments never apply to a Study.
                    if (lightIndex == 0)
                        if (room.arrayIndex == annexedRoomIndex)
                            somePoz.y += 50;
                        else
                            somePoz.z -= 86.4f;
                }
                else if (room.detailType.architectureType == ArchitectureType.Study)
                {
                    // In a Study, a light gets an extra 60 of height when auxArray[0] element 11
                    // is 1 and elements 0 and 1 match the light's x and y. Every Study light also
                    // gets 25, so a matching light ends up 85 higher.
                    if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[0], String.Empty, new object[] {11}), 1) &&
                        RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[0], String.Empty, new object[] {0}),
                            UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "x")) &&
                        RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[0], String.Empty, new object[] {1}),
                            UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "y")))
                        somePoz.y += 60;
                    somePoz.y += 25;
                }
                else if (room.comboPartners != null)
                {
                    // For a room with combo partners, a light inside this room's rectangle is
                    // raised 50 when its local masterGrid cell is above 0. If that cell is not
                    // above 0, the light is still raised 50 in a BubbleRoom. A light outside the
                    // rectangle is raised 70 when its superMasterGrid cell is above 0, where the
                    // cell is measured from the combo system's origin. A non-null but empty
                    // partner list only raises BubbleRoom lights by 50.
                    if (room.comboPartners.length > 0)
                    {
                        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual",
                                UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "x"), room.originX)) &&
                            RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual",
                                UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "y"), room.originY)) &&
                            RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan",
                                UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "x"), (room.originX + room.sizeX))) &&
                            RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan",
                                UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "y"), (room.originY + room.sizeY))))
                        {
                            // Inside-room lights of a combo room are left unchanged when
                            // masterGrid is null, even in a BubbleRoom.
                            if (room.masterGrid != null)
                            {
                                if (room.masterGrid[
                                    RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Subtraction",
                                        UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "x"), room.originX)),
                                    RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Subtraction",
                                        UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "y"), room.originY))] > 0)
                                    somePoz.y += 50;
                                else if (room.detailType.architectureType == ArchitectureType.BubbleRoom)
                                    somePoz.y += 50;
                            }
                        }
                        else if (room.superMasterGrid != null && (room.superMasterGrid[
                            RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Subtraction",
                                UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "x"), room.comboSystemOriginX)),
                            RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Subtraction",
                                UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "y"), room.comboSystemOriginY))] > 0)) somePoz.y += 70;
                    }
                    else if (room.detailType.architectureType == ArchitectureType.BubbleRoom)
                        somePoz.y += 50;
                }
                // The light prefab is instantiated at the chosen pose, and the result is stored
                // back on the light instance. Everything below reaches the light through that
                // stored gameObject.
                RuntimeServices.SetProperty(room.lightWOIs[lightIndex], "gameObject",
                    UnityEngine.Object.Instantiate(
                        (UnityEngine.Object) UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "worldObject"), "prefab"),
                        somePoz, someQ));
                // lightTransform is reused for all later height and parent changes of this light,
                // and for the first light in the AltarRoom branch further down.
                lightTransform = (Transform) UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "gameObject"), "transform");
                if (room.detailType.architectureType == ArchitectureType.MasterRoom)
                {
                    // The offsets are indexed by floor.typeIndex, so this branch expects a type
                    // index from 0 to 2. Any other value throws IndexOutOfRangeException.
                    heightOffsetByFloorType = new float[] {-25f, -25f, 0f};
                    // Rooms taller than 2 levels choose the light height per cell. Lower rooms use
                    // the same formula as the upper-opening case.
                    if (room.height > 2)
                    {
                        if (UpperOpeningNear(floor, room,
                            RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "x")),
                            RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "y"))))
                        {
                            // Near an upper opening the light goes to the top level. With the
                            // dungeon origin at y 0, height 3 and floor type 0, this gives 0 +
                            // 2·100 − 25 = 175.
                            lightHeight = dungeonOrigin.position.y + ((room.height - 1) * 100) + heightOffsetByFloorType[floor.typeIndex];
                            lightPosition = lightTransform.position;
                            lightPosition.y = lightHeight;
                            lightTransform.position = lightPosition;
                        }
                        else if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual",
                                     RuntimeServices.InvokeBinaryOperator("op_Subtraction",
                                         UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "x"), room.originX),
                                     0)) &&
                                 RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual",
                                     RuntimeServices.InvokeBinaryOperator("op_Subtraction",
                                         UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "y"), room.originY),
                                     0)) &&
                                 RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan",
                                     RuntimeServices.InvokeBinaryOperator("op_Subtraction",
                                         UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "x"), room.originX),
                                     room.sizeX)) &&
                                 RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan",
                                     RuntimeServices.InvokeBinaryOperator("op_Subtraction",
                                         UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "y"), room.originY),
                                     room.sizeY)))
                        {
                            // Inside the room the light height is the larger of 100 plus the
                            // offset and that cell's masterGrid value times 50 plus the offset.
                            // With floor type 0 and a masterGrid value of 3: max(75, 125) = 125. A
                            // light outside the rectangle that is not near an opening keeps its
                            // height.
                            lightHeight = dungeonOrigin.position.y +
                                  Mathf.Max(100 + heightOffsetByFloorType[floor.typeIndex],
                                      room.masterGrid[
                                          RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Subtraction",
                                              UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "x"), room.originX)),
                                          RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Subtraction",
                                              UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "position"), "y"), room.originY))] * 50 +
                                      heightOffsetByFloorType[floor.typeIndex]);
                            lightPosition = lightTransform.position;
                            lightPosition.y = lightHeight;
                            lightTransform.position = lightPosition;
                        }
                    }
                    else
                    {
                        // For height 2 on floor type 2 this gives the dungeon origin's y + 100 +
                        // 0.
                        lightHeight = dungeonOrigin.position.y + ((room.height - 1) * 100) + heightOffsetByFloorType[floor.typeIndex];
                        lightPosition = lightTransform.position;
                        lightPosition.y = lightHeight;
                        lightTransform.position = lightPosition;
                    }
                }
                // Reparenting keeps the world pose computed above, so moving lights under
                // worldLights does not shift them.
                lightTransform.parent = worldLights.transform;
                if (room.detailType.architectureType == ArchitectureType.Library)
                {
                    // A Library whose auxArray[0] element 0 is 2 places its light by element 18.
                    // Values 0 to 3 name a corner of the room, and a negative value means there
                    // are no stairs. The corner cells used (origin and origin + 2) assume a 3-by-3
                    // footprint.
                    if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(room.auxArray[0], String.Empty, new object[] {0}), 2))
                    {
                        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual",
                            RuntimeServices.GetSlice(room.auxArray[0], String.Empty, new object[] {18}), 0)))
                        {
                            // A helper object at the room root is rotated per corner. It is only
                            // used to turn the fixed local offset below and is destroyed once the
                            // light has its world pose.
                            someGO = new GameObject();
                            someGO.transform.parent = room.baseGO.transform;
                            someGO.transform.localPosition = Vector3.zero;
                            stairsCorner = RuntimeServices.GetSlice(room.auxArray[0], String.Empty, new object[] {18});
                            if (RuntimeServices.EqualityOperator(stairsCorner, 0))
                            {
                                someGO.transform.rotation = Quaternion.Euler(0, 180, 0);
                                i = room.originX;
                                i2 = room.originY;
                                // incVector holds two unit steps per corner, (x, y) and (z, w),
                                // each pointing out of the room from the corner cell. Corner 0 is
                                // the origin cell with steps (−1, 0) and (0, −1).
                                incVector = new Vector4(-1, 0, 0, -1);
                            }
                            else if (RuntimeServices.EqualityOperator(stairsCorner, 1))
                            {
                                someGO.transform.rotation = Quaternion.Euler(0, 270, 0);
                                i = room.originX;
                                i2 = (room.originY + 2);
                                incVector = new Vector4(-1, 0, 0, 1);
                            }
                            else if (RuntimeServices.EqualityOperator(stairsCorner, 2))
                            {
                                someGO.transform.rotation = Quaternion.Euler(0, 0, 0);
                                i = (room.originX + 2);
                                i2 = (room.originY + 2);
                                incVector = new Vector4(1, 0, 0, 1);
                            }
                            else if (RuntimeServices.EqualityOperator(stairsCorner, 3))
                            {
                                someGO.transform.rotation = Quaternion.Euler(0, 90, 0);
                                i = (room.originX + 2);
                                i2 = room.originY;
                                incVector = new Vector4(1, 0, 0, -1);
                            }
                            // When a connector tile is near the corner cell, the light instance's
                            // position is rewritten to that cell at layer 1. The light is placed
                            // at P of that cell, 20 lower.
                            if (ConnectorTileNear(floor, i, i2))
                            {
                                RuntimeServices.SetProperty(room.lightWOIs[lightIndex], "position", new Vector3(i, i2, 1));
                                somePosi = P(i, i2, 1);
                                lightTransform.position = somePosi;
                                lightPosition = lightTransform.position;
                                lightPosition.y -= 20;
                                lightTransform.position = lightPosition;
                                // Orientation follows the step that does not hit a grid value of
                                // 3. At corner 0, if the cell at (originX − 1, originY) is 3, the
                                // yaw comes from IncsToOrientation(0, −1). Otherwise it comes from
                                // IncsToOrientation(−1, 0).
                                if (floor.grid[(int) (i + incVector.x), (int) (i2 + incVector.y)] == 3)
                                {
                                    someQ = Quaternion.Euler(0, IncsToOrientation((int) incVector.z, (int) incVector.w), 0);
                                    lightTransform.rotation = someQ;
                                }
                                else
                                {
                                    someQ = Quaternion.Euler(0, IncsToOrientation((int) incVector.x, (int) incVector.y), 0);
                                    lightTransform.rotation = someQ;
                                }
                            }
                            else
                            {
                                // Without a connector, the light takes a fixed local pose under
                                // the rotated helper, so the same offset turns with the stairs
                                // corner. Reparenting to worldLights afterwards keeps that world
                                // pose.
                                lightTransform.parent = someGO.transform;
                                lightTransform.localPosition = new Vector3(70.16306f, 39.89999f, 69.9091f);
                                lightAngles = lightTransform.localEulerAngles;
                                lightAngles.y = 45.1493f;
                                lightTransform.localEulerAngles = lightAngles;
                                lightTransform.parent = worldLights.transform;
                                UnityEngine.Object.Destroy(someGO);
                            }
                        }
                        else
                        {
                            MonoBehaviour.print("Light placement: UpperRound has no stairs");
                            // Without stairs, upperGrid values of 1 next to each corner are tested
                            // in order: the origin corner, then (originX, originY + 2), then
                            // (originX + 2, originY + 2). The first match wins, and the corner
                            // (originX + 2, originY) is the fallback. The light sits 70 inward
                            // along Z from the chosen corner and 50 up, at yaw 270 on the originX
                            // side and yaw 90 on the originX + 2 side.
                            if ((upperGrid[room.originX - 1, room.originY] == 1) ||
                                (upperGrid[room.originX, room.originY - 1] == 1))
                            {
                                somePoz = P(room.originX, room.originY, 0);
                                somePoz.z += 70;
                                someQ = Quaternion.Euler(0, 270, 0);
                            }
                            else if ((upperGrid[room.originX - 1, room.originY + 2] == 1) ||
                                     (upperGrid[room.originX, room.originY + 3] == 1))
                            {
                                somePoz = P(room.originX, (room.originY + 2), 0);
                                somePoz.z -= 70;
                                someQ = Quaternion.Euler(0, 270, 0);
                            }
                            else if ((upperGrid[(room.originX + 2), (room.originY + 3)] == 1) ||
                                     (upperGrid[(room.originX + 3), (room.originY + 2)] == 1))
                            {
                                somePoz = P((room.originX + 2), (room.originY + 2), 0);
                                somePoz.z -= 70;
                                someQ = Quaternion.Euler(0, 90, 0);
                            }
                            else
                            {
                                somePoz = P((room.originX + 2), room.originY, 0);
                                somePoz.z += 70;
                                someQ = Quaternion.Euler(0, 90, 0);
                            }
                            somePoz.y += 50;
                            lightTransform.position = somePoz;
                            lightTransform.rotation = someQ;
                        }
                    }
                    else
                    {
                        // Libraries whose auxArray[0] element 0 is not 2 just raise the light by
                        // 55.
                        lightPosition = lightTransform.position;
                        lightPosition.y += 55;
                        lightTransform.position = lightPosition;
                    }
                }
                // When the light object has a PointToChild, the RangeSpazOut on its thing gets
                // roomLightsBaseRange as base range.
                if (RuntimeServices.ToBool(UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "gameObject"),
                        "GetComponent", new object[] {typeof(PointToChild)}, typeof(MonoBehaviour))))
                    UnityRuntimeServices.Invoke(
                        UnityRuntimeServices.Invoke(
                            UnityRuntimeServices.GetProperty(
                                UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(room.lightWOIs[lightIndex], "gameObject"), "GetComponent",
                                    new object[] {typeof(PointToChild)}, typeof(MonoBehaviour)), "thing"), "GetComponent",
                            new object[] {typeof(RangeSpazOut)}, typeof(MonoBehaviour)), "SetBaseRange",
                        new object[] {roomLightsBaseRange}, typeof(MonoBehaviour));
                lightIndex++;
            }
        }
        // The collider list is created for every room but filled only for non-special rooms and
        // MMBoss special rooms. Only non-special rooms have their colliders destroyed further
        // down, so MMBoss rooms keep theirs.
        wallColliders = new UnityScript.Lang.Array();
        if ((room.type != RoomType.Special) ||
            ((room.detailType.specialRoomType == SpecialRoomType.MMBoss) && (room.type == RoomType.Special)))
        {
            MakeWallColliders(room, wallColliders);
            // Every world object instance gets a GameObject under the room root, named after its
            // world object with "_" and its index.
            for (woiIndex = 0; woiIndex < room.worldObjectInstances.length; woiIndex++)
            {
                somePosi = ((Vector3) UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "position"));
                someQuat = ((Quaternion) UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "rotation"));
                // Unused instances get the full prefab. If that prefab's PointToChild thing has a
                // SecretSwitchBrazier, the brazier is given back its instance. Used instances get
                // the world object's emptyPrefab, or emptyGO when none is set, so later lookups
                // through gameObject still find an object.
                if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "used")))
                {
                    someGO = (GameObject) UnityEngine.Object.Instantiate(
                        (UnityEngine.Object) UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "worldObject"), "prefab"),
                        somePosi, someQuat);
                    if ((PointToChild) someGO.GetComponent(typeof(PointToChild)) &&
                        (SecretSwitchBrazier) ((PointToChild) someGO.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(SecretSwitchBrazier)))
                        ((SecretSwitchBrazier) ((PointToChild) someGO.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(SecretSwitchBrazier))).worldObjectInstance =
                            (WorldObjectInstance) room.worldObjectInstances[woiIndex];
                }
                else
                {
                    if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                        UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "worldObject"), "emptyPrefab")))
                        someGO = (GameObject) UnityEngine.Object.Instantiate(
                            (UnityEngine.Object) UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "worldObject"), "emptyPrefab"),
                            somePosi, someQuat);
                    else
                        someGO = (GameObject) UnityEngine.Object.Instantiate(emptyGO, somePosi, someQuat);
                }
                RuntimeServices.SetProperty(room.worldObjectInstances[woiIndex], "gameObject", someGO);
                someGO.transform.parent = room.baseGO.transform;
                someGO.name = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "worldObject"), "name") + "_" + woiIndex;
                // Only one-time-use objects that are still unused are wired up here. A Cobweb
                // receives its instance index and the room index, in its corridorIndex field.
                // Otherwise a WOIHolder, if present, receives the instance itself.
                if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                        UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "worldObject"), "oneTimeUse")) &&
                    !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "used")))
                {
                    if (someGO.GetComponent(typeof(Cobweb)))
                    {
                        ((Cobweb) someGO.GetComponent(typeof(Cobweb))).wOIIndex = woiIndex;
                        ((Cobweb) someGO.GetComponent(typeof(Cobweb))).corridorIndex = room.arrayIndex;
                    }
                    else
                    {
                        if (someGO.GetComponent(typeof(WOIHolder)))
                            ((WOIHolder) someGO.GetComponent(typeof(WOIHolder))).wOI =
                                (WorldObjectInstance) room.worldObjectInstances[woiIndex];
                    }

                    // Objects tagged rldSttn are recorded per room in skullReloadStationsByRoom. A
                    // later one in the same room replaces an earlier one.
                    if (someGO.CompareTag("rldSttn"))
                    {
                        skullReloadStationsByRoom[room.arrayIndex] = someGO;
                        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "used")))
                            someGO.tag = "";
                    }
                }
                // Chests are given their instance and room indices whether or not the instance is
                // used.
                if (someGO.GetComponent(typeof(ChestBaseScript)))
                {
                    ((ChestBaseScript) someGO.GetComponent(typeof(ChestBaseScript))).wOIIndex = woiIndex;
                    ((ChestBaseScript) someGO.GetComponent(typeof(ChestBaseScript))).roomIndex = room.arrayIndex;
                }
                // Carrier world objects in size brackets 1, 2 or 5 spawn their sub objects under
                // switchoffables, used or not.
                if (RuntimeServices.EqualityOperator(
                        UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "worldObject"), "sizeBracket"), 2) ||
                    RuntimeServices.EqualityOperator(
                        UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "worldObject"), "sizeBracket"), 1) ||
                    RuntimeServices.EqualityOperator(
                        UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "worldObject"), "sizeBracket"), 5))
                    if (RuntimeServices.ToBool(
                        UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.worldObjectInstances[woiIndex], "worldObject"), "carrier")))
                        SpawnSubObjects((WorldObjectInstance) room.worldObjectInstances[woiIndex],
                            room.switchoffables.transform);
            }
        }
        // Each living enemy marker gets its enemy type's bounds prefab at the marker's pose,
        // parented under that type's worldParent, and is queued in unspawnedMarkers. Dead markers
        // are skipped and not queued.
        for (nmeMarkerIndex = 0; nmeMarkerIndex < room.worldNMEMarkers.length; nmeMarkerIndex++)
        {
            if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(room.worldNMEMarkers[nmeMarkerIndex], "dead")))
            {
                somePosi = ((Vector3) UnityRuntimeServices.GetProperty(room.worldNMEMarkers[nmeMarkerIndex], "position"));
                someQuat = Quaternion.Euler(
                    ((Vector3) UnityRuntimeServices.GetProperty(room.worldNMEMarkers[nmeMarkerIndex], "eulerAngles")));
                someGO = (GameObject) UnityEngine.Object.Instantiate(
                    (UnityEngine.Object) UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.worldNMEMarkers[nmeMarkerIndex], "enemyType"), "boundsPrefab"),
                    somePosi, someQuat);
                RuntimeServices.SetProperty(room.worldNMEMarkers[nmeMarkerIndex], "boundsObject", someGO);
                // The marker's position is set to the instantiated bounds object's position before
                // that object is destroyed below, so the value kept on the marker is the one read
                // here.
                RuntimeServices.SetProperty(room.worldNMEMarkers[nmeMarkerIndex], "position", someGO.transform.position);
                someGO.transform.parent = (Transform) UnityRuntimeServices.GetProperty(
                    UnityRuntimeServices.GetProperty(room.worldNMEMarkers[nmeMarkerIndex], "enemyType"), "worldParent");
                unspawnedMarkers.Push(room.worldNMEMarkers[nmeMarkerIndex]);
            }
        }
        // Every marker's boundsObject is destroyed, including ones set by earlier calls. Unity's
        // Destroy takes effect at the end of the frame, so the objects still exist for the rest of
        // this method.
        for (boundsMarkerIndex = 0; boundsMarkerIndex < room.worldNMEMarkers.length; boundsMarkerIndex++)
        {
            UnityEngine.Object.Destroy((UnityEngine.Object) UnityRuntimeServices.GetProperty(room.worldNMEMarkers[boundsMarkerIndex],
                "boundsObject"));
        }
        // Wall colliders are removed only after the world objects and enemy bounds above have been
        // instantiated.
        if (room.type != RoomType.Special)
            DestroyWallColliders(wallColliders);
        RaiseRoomWalls(room);
        // Challenge rooms get one gate per actual entrance. Its position is P at layer 0 when the
        // entrance cell's floor.grid value is 5, otherwise at layer 1. Its yaw is the entrance's z
        // plus 180.
        if (room.challengeRoomLevel > 0)
        {
            entrances = GetEntrancesActual(floor, room);
            // connectedScripts has one slot per entrance, filled only for levels other than 2. At
            // level 2 each gate is opened at once and its slot stays null.
            room.connectedScripts = new UnityEngine.Component[entrances.length];
            for (entranceIndex = 0; entranceIndex < entrances.length; entranceIndex++)
            {
                if (floor.grid[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(entrances[entranceIndex], "x")), RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(entrances[entranceIndex], "y"))] == 5)
                    somePosi = P(RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(entrances[entranceIndex], "x")),
                        RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(entrances[entranceIndex], "y")), 0);
                else
                    somePosi = P(RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(entrances[entranceIndex], "x")),
                        RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(entrances[entranceIndex], "y")), 1);
                someQuat = Quaternion.Euler(0,
                    RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition",
                        UnityRuntimeServices.GetProperty(entrances[entranceIndex], "z"), 180)), 0);
                someGO = (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) floor.type.challengeGate,
                    somePosi, someQuat);
                someGO.transform.parent = room.baseGO.transform;
                if (room.challengeRoomLevel == 2)
                    ((ChallengeRoomGate) someGO.GetComponent(typeof(ChallengeRoomGate))).SetOpen();
                else
                    room.connectedScripts[entranceIndex] = someGO.GetComponent(typeof(ChallengeRoomGate));
            }
        }
        // Exactly one architecture builder runs, chosen by type, after walls are raised. Types
        // with no branch here, and rooms using none of them, get no extra build step.
        architectureType = room.detailType.architectureType;
        if (architectureType == ArchitectureType.Arcade)
            ConstructArcade(floor, room);
        else if (architectureType == ArchitectureType.Special)
        {
            // MMBoss special rooms return here, so edge pieces are never built for them.
            ConstructSpecial(floor, room);
            if (room.detailType.specialRoomType == SpecialRoomType.MMBoss)
                return;
        }
        else if (architectureType == ArchitectureType.Cellar)
        {
            ConstructCellar(room);
            // Cellar and TortureChamber rooms that have a masterGrid also run
            // ConstructMasterRoomStuff. It gets roomDetailTypes entry 5 for cellars and entry 7
            // for torture chambers.
            if (room.masterGrid != null)
                masterRoomGenerator.ConstructMasterRoomStuff(P(room.originX, room.originY, 0), room, floor,
                    floor.type.roomDetailTypes[5]);
        }
        else if (architectureType == ArchitectureType.TortureChamber)
        {
            ConstructTortureChamber(room);
            if (room.masterGrid != null)
                masterRoomGenerator.ConstructMasterRoomStuff(P(room.originX, room.originY, 0), room, floor,
                    floor.type.roomDetailTypes[7]);
        }
        else if (architectureType == ArchitectureType.Study)
            ConstructStudy(floor, room);
        else if (architectureType == ArchitectureType.MiniMaze)
        {
            // MiniMaze first runs the torture chamber build and then its own on the same room.
            ConstructTortureChamber(room);
            ConstructMiniMaze(room);
        }
        else if (architectureType == ArchitectureType.Cave)
            ConstructCave(floor, room);
        else if (architectureType == ArchitectureType.CellBlock)
            ConstructCellBlock(floor, room);
        else if (architectureType == ArchitectureType.FallingCeiling)
            ConstructFallingCeiling(floor, room);
        else if (architectureType == ArchitectureType.CeremonialChamber)
            ConstructCeremonialChamber(floor, room);
        else if (architectureType == ArchitectureType.SpikesRoom)
        {
            // Spikes rooms whose sizes add to 6 use the 3-by-3 builder; other sizes use the large
            // builder.
            if ((room.sizeX + room.sizeY) == 6)
                ConstructSpikesRoom3x3(floor, room);
            else
                ConstructSpikesRoomLarge(floor, room);
        }
        else if (architectureType == ArchitectureType.Library)
            ConstructLibrary(floor, room);
        else if (architectureType == ArchitectureType.AltarRoom)
        {
            // After ConstructAltarRoom, the first light is raised by 100. This relies on the light
            // loop above having set lightWOIs[0].gameObject.
            ConstructAltarRoom(floor, room);
            lightTransform = (Transform) UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(room.lightWOIs[0], "gameObject"), "transform");
            lightPosition = lightTransform.position;
            lightPosition.y += 100;
            lightTransform.position = lightPosition;
        }
        else if (architectureType == ArchitectureType.MasterRoom) ConstructMasterRoom(floor, room);
        else if (architectureType == ArchitectureType.Chasms) ConstructMasterRoom(floor, room);
        else if (architectureType == ArchitectureType.ArtSecRoomDungeon) ConstructArtSecRoom(floor, room);
        else if (architectureType == ArchitectureType.BubbleRoom) ConstructBubbleRoom(floor, room);
        // Edge pieces are only laid on floors with a type index above 0. Libraries whose
        // auxArray[0] element 0 is above 0 use secretPassagePrefabs entry 10, and every other room
        // uses entry 11.
        if (floor.typeIndex > 0)
        {
            if ((room.detailType.architectureType == ArchitectureType.Library) &&
                RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan",
                    RuntimeServices.GetSlice(room.auxArray[0], String.Empty, new object[] {((int) 0)}), 0)))
                edgePiecePrefab = ((GameObject) floor.type.secretPassagePrefabs[10]);
            else
                edgePiecePrefab = ((GameObject) floor.type.secretPassagePrefabs[11]);
            // The side past the room's last row is handled only while that row stays short of the
            // grid's last two rows. For originY 4 and sizeY 3, lastRowY is 6 and row 7 is tested.
            if (room.originY + room.sizeY - 1 < floor.grid.GetLength(1) - 2)
            {
                lastRowY = room.originY + room.sizeY - 1;
                someQuat = Quaternion.identity;
                i = room.originX;
                while (i < (room.originX + room.sizeX))
                {
                    // noUpperWallGrid values 3 and 5 suppress a piece on this side. When the outer
                    // cell is not 3, one piece goes on the room's own edge cell. When it is 3,
                    // pieces go on the outer cell at yaw 270 or 90 wherever the cell beside it
                    // along X is not 3.
                    if (noUpperWallGrid[i, (lastRowY + 1)] != 3 && noUpperWallGrid[i, (lastRowY + 1)] != 5)
                        if (floor.grid[i, (lastRowY + 1)] != 3)
                        {
                            somePosi = P(i, lastRowY, 1);
                            someGO = (GameObject) UnityEngine.Object.Instantiate(edgePiecePrefab, somePosi, someQuat);
                            someGO.transform.parent = roomArchitecture;
                        }
                        else
                        {
                            somePosi = P(i, (lastRowY + 1), 1);
                            if (floor.grid[(i - 1), (lastRowY + 1)] != 3)
                            {
                                someGO = (GameObject) UnityEngine.Object.Instantiate(edgePiecePrefab, somePosi, Quaternion.Euler(0, 270, 0));
                                someGO.transform.parent = roomArchitecture;
                            }

                            if (floor.grid[(i + 1), (lastRowY + 1)] != 3)
                            {
                                someGO = (GameObject) UnityEngine.Object.Instantiate(edgePiecePrefab, somePosi, Quaternion.Euler(0, 90, 0));
                                someGO.transform.parent = roomArchitecture;
                            }
                        }

                    i++;
                }
            }
            // The side past the last column mirrors the row case at yaw 90. It is suppressed by
            // noUpperWallGrid values 4 and 6, and the pieces on a cell of value 3 face identity or
            // 180 along Y.
            if (room.originX + room.sizeX - 1 < floor.grid.GetLength(0) - 2)
            {
                i = room.originX + room.sizeX - 1;
                someQuat = Quaternion.Euler(0, 90, 0);
                i2 = room.originY;
                while (i2 < (room.originY + room.sizeY))
                {
                    if (noUpperWallGrid[(i + 1), i2] != 4 && noUpperWallGrid[(i + 1), i2] != 6)
                        if (floor.grid[(i + 1), i2] != 3)
                        {
                            somePosi = P(i, i2, 1);
                            someGO = (GameObject) UnityEngine.Object.Instantiate(edgePiecePrefab, somePosi, someQuat);
                            someGO.transform.parent = roomArchitecture;
                        }
                        else
                        {
                            somePosi = P((i + 1), i2, 1);
                            if (floor.grid[(i + 1), (i2 + 1)] != 3)
                            {
                                someGO = (GameObject) UnityEngine.Object.Instantiate(edgePiecePrefab, somePosi, Quaternion.identity);
                                someGO.transform.parent = roomArchitecture;
                            }

                            if (floor.grid[(i + 1), (i2 - 1)] != 3)
                            {
                                someGO = (GameObject) UnityEngine.Object.Instantiate(edgePiecePrefab, somePosi, Quaternion.Euler(0, 180, 0));
                                someGO.transform.parent = roomArchitecture;
                            }
                        }

                    i2++;
                }
            }
            // The origin row is skipped for rooms starting at Y 1. Values below 1 would index
            // below zero. Pieces face yaw 180 and are suppressed by noUpperWallGrid values 1 and
            // 5.
            if (room.originY != 1)
            {
                i2 = room.originY;
                someQuat = Quaternion.Euler(0, 180, 0);
                i = room.originX;
                while (i < (room.originX + room.sizeX))
                {
                    if (noUpperWallGrid[i, (i2 - 1)] != 1 && noUpperWallGrid[i, (i2 - 1)] != 5)
                        if (floor.grid[i, (i2 - 1)] != 3)
                        {
                            somePosi = P(i, i2, 1);
                            someGO = (GameObject) UnityEngine.Object.Instantiate(edgePiecePrefab, somePosi, someQuat);
                            someGO.transform.parent = roomArchitecture;
                        }
                        else
                        {
                            somePosi = P(i, (i2 - 1), 1);
                            if (floor.grid[(i - 1), (i2 - 1)] != 3)
                            {
                                someGO = (GameObject) UnityEngine.Object.Instantiate(edgePiecePrefab, somePosi, Quaternion.Euler(0, 270, 0));
                                someGO.transform.parent = roomArchitecture;
                            }

                            if (floor.grid[(i + 1), (i2 - 1)] != 3)
                            {
                                someGO = (GameObject) UnityEngine.Object.Instantiate(edgePiecePrefab, somePosi, Quaternion.Euler(0, 90, 0));
                                someGO.transform.parent = roomArchitecture;
                            }
                        }

                    i++;
                }
            }
            // The origin column is skipped for rooms starting at X 1, and smaller origins would
            // index below zero. Pieces face yaw 270 and are suppressed by noUpperWallGrid values 2
            // and 6.
            if (room.originX != 1)
            {
                i = room.originX;
                someQuat = Quaternion.Euler(0, 270, 0);
                i2 = room.originY;
                while (i2 < (room.originY + room.sizeY))
                {
                    if (noUpperWallGrid[(i - 1), i2] != 2 && noUpperWallGrid[(i - 1), i2] != 6)
                        if (floor.grid[(i - 1), i2] != 3)
                        {
                            somePosi = P(i, i2, 1);
                            someGO = (GameObject) UnityEngine.Object.Instantiate(edgePiecePrefab, somePosi, someQuat);
                            someGO.transform.parent = roomArchitecture;
                        }
                        else
                        {
                            somePosi = P((i - 1), i2, 1);
                            // As on the last-column side, a cell of value 3 gets pieces at
                            // identity and 180 wherever the neighbour along Y is not 3. These
                            // checks read one cell beyond the room's first and last rows.
                            if (floor.grid[(i - 1), (i2 + 1)] != 3)
                            {
                                someGO = (GameObject) UnityEngine.Object.Instantiate(edgePiecePrefab, somePosi, Quaternion.identity);
                                someGO.transform.parent = roomArchitecture;
                            }

                            if (floor.grid[(i - 1), (i2 - 1)] != 3)
                            {
                                someGO = (GameObject) UnityEngine.Object.Instantiate(edgePiecePrefab, somePosi, Quaternion.Euler(0, 180, 0));
                                someGO.transform.parent = roomArchitecture;
                            }
                        }

                    i2++;
                }
            }
        }
    }
}
