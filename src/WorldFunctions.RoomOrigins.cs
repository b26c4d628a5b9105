using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

public partial class WorldFunctions : MonoBehaviour
{
    public virtual UnityScript.Lang.Array MakeGreenLineOrigins(
        Floor floor, 
        WorldParameters worldParameters
    ) {
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        int j;
        j = default(int);
        int i = 0;
        for (; i < auxGrid.GetLength(0); i++)
        {
            j = 0;
            for (; j < auxGrid.GetLength(1); j++) auxGrid[i, j] = floor.grid[i, j];
        }
        int num = auxGrid.GetLength(0) - 1;
        UnityEngine.Vector2 vector;
        vector = default(UnityEngine.Vector2);
        i = 1;
        for (; i < num; i += 2)
        {
            j = 1;
            for (; j < num; j += 2) if (GreenLineNear(i, j, num - 1)) {
                vector = CheckForObstructions(
                    floor, 
                    i, 
                    j, 
                    worldParameters.roomSizeMin, 
                    new int[] {
                        1, 
                        1
                    }
                );
                if (!(vector.x <= 0)) array.Push(new UnityEngine.Vector4((float)i, (float)j, vector.x, vector.y)); else {
                    vector = CheckForObstructions(
                        floor, 
                        i, 
                        j, 
                        worldParameters.roomSizeMin, 
                        new int[] {
                            1, 
                            -1
                        }
                    );
                    if (!(vector.x <= 0)) array.Push(new UnityEngine.Vector4((float)i, (float)j - vector.y + 1f, vector.x, vector.y)); else {
                        vector = CheckForObstructions(
                            floor, 
                            i, 
                            j, 
                            worldParameters.roomSizeMin, 
                            new int[] {
                                -1, 
                                -1
                            }
                        );
                        if (!(vector.x <= 0)) array.Push(new UnityEngine.Vector4((float)i - vector.x + 1f, (float)j - vector.y + 1f, vector.x, vector.y)); else {
                            vector = CheckForObstructions(
                                floor, 
                                i, 
                                j, 
                                worldParameters.roomSizeMin, 
                                new int[] {
                                    -1, 
                                    1
                                }
                            );
                            if (!(vector.x <= 0)) array.Push(new UnityEngine.Vector4((float)i - vector.x + 1f, (float)j, vector.x, vector.y));
                        }
                    }
                }
            }
        }
        return array;
    }

    
    public virtual bool GreenLineNear(
        int x, 
        int y, 
        int gridLength
    ) {
        return (dualGrid[x, UnityEngine.Mathf.Clamp(y + 1, 1, gridLength)] == dualGrid[x, y] ? (dualGrid[x, UnityEngine.Mathf.Clamp(y + 2, 1, gridLength)] == dualGrid[x, y] ? (dualGrid[x, UnityEngine.Mathf.Clamp(y - 1, 1, gridLength)] == dualGrid[x, y] ? (dualGrid[x, UnityEngine.Mathf.Clamp(y - 2, 1, gridLength)] == dualGrid[x, y] ? (dualGrid[UnityEngine.Mathf.Clamp(x + 1, 1, gridLength), y] == dualGrid[x, y] ? (dualGrid[UnityEngine.Mathf.Clamp(x + 2, 1, gridLength), y] == dualGrid[x, y] ? (dualGrid[UnityEngine.Mathf.Clamp(x - 1, 1, gridLength), y] == dualGrid[x, y] ? (dualGrid[UnityEngine.Mathf.Clamp(x - 2, 1, gridLength), y] == dualGrid[x, y] ? 0 : 1) : 1) : 1) : 1) : 1) : 1) : 1) : 1) != 0;
    }

    
    public virtual UnityScript.Lang.Array MakeOuterOrigins(
        Floor floor,
        WorldParameters worldParameters,
        bool clearAuxGrid
    ) {
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        int num;
        int j;
        if (clearAuxGrid)
        {
            num = 0;
            for (; num < auxGrid.GetLength(0); num++)
            {
                j = 0;
                for (; j < auxGrid.GetLength(1); j++) auxGrid[num, j] = floor.grid[num, j];
            }
        }
        float single = 0.2f;
        UnityEngine.Vector2 vector;
        vector = default(UnityEngine.Vector2);
        num = 1;
        j = 1;
        for (; j < auxGrid.GetLength(1) - worldParameters.roomSizeMin - 1; j += 2) if (!(UnityEngine.Random.value <= single)) {
            vector = CheckForObstructions(
                floor, 
                num, 
                j, 
                worldParameters.roomSizeMin, 
                new int[] {
                    1, 
                    1
                }
            );
            if (!(vector.x <= 0)) array.Push(new UnityEngine.Vector4((float)num, (float)j, vector.x, vector.y));
        }
        num = auxGrid.GetLength(0) - 2;
        j = 1;
        for (; j < auxGrid.GetLength(1) - worldParameters.roomSizeMin - 1; j += 2) if (!(UnityEngine.Random.value <= single)) {
            vector = CheckForObstructions(
                floor, 
                num, 
                j, 
                worldParameters.roomSizeMin, 
                new int[] {
                    -1, 
                    1
                }
            );
            if (!(vector.x <= 0)) array.Push(new UnityEngine.Vector4((float)num - vector.x + 1f, (float)j, vector.x, vector.y));
        }
        j = 1;
        num = 1;
        for (; num < auxGrid.GetLength(0) - worldParameters.roomSizeMin - 1; num += 2) if (!(UnityEngine.Random.value <= single)) {
            vector = CheckForObstructions(
                floor, 
                num, 
                j, 
                worldParameters.roomSizeMin, 
                new int[] {
                    1, 
                    1
                }
            );
            if (!(vector.x <= 0)) array.Push(new UnityEngine.Vector4((float)num, (float)j, vector.x, vector.y));
        }
        j = auxGrid.GetLength(1) - 2;
        num = 1;
        for (; num < auxGrid.GetLength(0) - worldParameters.roomSizeMin - 1; num += 2) if (!(UnityEngine.Random.value <= single)) {
            vector = CheckForObstructions(
                floor, 
                num, 
                j, 
                worldParameters.roomSizeMin, 
                new int[] {
                    1, 
                    -1
                }
            );
            if (!(vector.x <= 0)) array.Push(new UnityEngine.Vector4((float)num, (float)j - vector.y + 1f, vector.x, vector.y));
        }
        return array;
    }

    
    public virtual UnityScript.Lang.Array MakeRemainingOrigins(
        Floor floor,
        WorldParameters worldParameters
    ) {
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        int j;
        j = default(int);
        int num;
        num = default(int);
        UnityEngine.Vector2 vector;
        vector = default(UnityEngine.Vector2);
        j = 1;
        for (; j < auxGrid.GetLength(0) - worldParameters.roomSizeMin - 1; j += 2)
        {
            num = 1;
            for (; num < auxGrid.GetLength(1) - worldParameters.roomSizeMin - 1; num += 2) {
                vector = CheckForObstructions(
                    floor, 
                    j, 
                    num, 
                    worldParameters.roomSizeMin, 
                    new int[] {
                        1, 
                        1
                    }
                );
                if (!(vector.x <= 0)) array.Push(new UnityEngine.Vector4((float)j, (float)num, vector.x, vector.y));
            }
        }
        return array;
    }

    
    public virtual UnityEngine.Vector2 CheckForObstructions(
        Floor floor, 
        int x, 
        int y, 
        int sizeMin, 
        int[] incs
    ) {
        if (auxGrid[x, y] != 0) {
            return new UnityEngine.Vector2(-1f, -1f);
        }
        bool flag = dualGrid[x, y];
        bool[] array = new bool[] {
            true, 
            true, 
            true, 
            true
        };
        int[] array2 = new int[] {
            3, 
            3, 
            5, 
            5
        };
        int[] array3 = new int[] {
            3, 
            5, 
            3, 
            5
        };
        UnityScript.Lang.Array array4 = new UnityScript.Lang.Array();
        int i = 0;
        int j;
        int num;
        for (; i < 4; i++)
        {
            j = 0;
            for (; j < array2[i] && array[i]; j += 2) {
                num = 0;
                for (; num < array3[i]; num += 2) {
                    if (x + j * incs[0] > auxGrid.GetLength(0) - 1) {
                        array[i] = false;
                        break;
                    }
                    if (y + num * incs[1] > auxGrid.GetLength(1) - 1) {
                        array[i] = false;
                        break;
                    }
                    if (x + j * incs[0] <= 0) {
                        array[i] = false;
                        break;
                    }
                    if (y + num * incs[1] <= 0) {
                        array[i] = false;
                        break;
                    }
                    if (auxGrid[x + j * incs[0], y + num * incs[1]] != 0) {
                        array[i] = false;
                        break;
                    }
                    if (auxGrid[x + j * incs[0], y + num * incs[1]] == 3) {
                        array[i] = false;
                        break;
                    }
                    if (auxGrid[x + j * incs[0], y + num * incs[1]] == 10) {
                        array[i] = false;
                        break;
                    }
                    if (dualGrid[x + j * incs[0], y + num * incs[1]] != flag) {
                        array[i] = false;
                        break;
                    }
                }
                if (!array[i]) {
                    break;
                }
            }
            if (array[i]) array4.Push(i);
        }
        if (array4.length == 0) {
            return new UnityEngine.Vector2(-1f, -1f);
        }
        UnityScript.Lang.Array array5 = new UnityScript.Lang.Array();
        float num2;
        num2 = default(float);
        i = 0;
        for (; i < array4.length; i++)
        {
            object obj = array4[i];
            if (RuntimeServices.EqualityOperator(obj, 0)) num2 = floor.type.roomSizeRatesBySizeBracket[0];
            else if (RuntimeServices.EqualityOperator(obj, 1) || RuntimeServices.EqualityOperator(obj, 2)) num2 = floor.type.roomSizeRatesBySizeBracket[1] / 2;
            else if (RuntimeServices.EqualityOperator(obj, 3)) num2 = floor.type.roomSizeRatesBySizeBracket[2];
            array5.Push(
                new UnityEngine.Vector2(
                    RuntimeServices.UnboxSingle(array4[i]), 
                    num2
                )
            );
        }
        UnityEngine.Vector2[] array6 = new UnityEngine.Vector2[array5.length];
        i = 0;
        for (; i < array5.length; i++)
        {
            array6[i] = (UnityEngine.Vector2)array5[i];
        }
        Array.Sort(
            array6, 
            new Comparison<UnityEngine.Vector2>(Vector2YCompare)
        );
        float num3 = 0f;
        float single = UnityEngine.Random.value;
        int num4;
        num4 = default(int);
        i = array6.Length - 1;
        for (; i >= 0; i--)
        {
            num3 += array6[i].y;
            if (!(single >= num3)) {
                num4 = (int)array6[i].x;
                break;
            }
        }
        j = 0;
        for (; j < array2[num4]; j++)
        {
            num = 0;
            for (; num < array3[num4]; num++)
            {
                if (auxGrid[x + j * incs[0], y + num * incs[1]] == 3) {
                    print(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition("startet at: x = ", x), 
                                " , y = "
                            ), 
                            y
                        )
                    );
                    print(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition(
                                    "Is already Room: ", 
                                    x + j * incs[0]
                                ), 
                                ","
                            ), 
                            y + num * incs[1]
                        )
                    );
                }
                auxGrid[x + j * incs[0], y + num * incs[1]] = 3;
            }
        }
        return new UnityEngine.Vector2(array2[num4], array3[num4]);
    }

    
    public virtual Room GenerateNewRoom(
        Floor floor,
        int originX,
        int originY,
        int sizeX,
        int sizeY,
        int index,
        WorldParameters worldParameters
    ) {
        Room room = new Room();
        room.originX = originX;
        room.originY = originY;
        room.sizeX = sizeX;
        room.sizeY = sizeY;
        bool flag = false;
        if (floor.isAltarFloor && floor.typeIndex == 0 && !floor.altarSet && sizeX == 3 && sizeY == 3) {
            print(
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition("setting altar room, origin = ", originX), 
                        ","
                    ), 
                    originY
                )
            );
            room.detailTypeIndex = -1;
            room.detailType = floor.type.altarRoomDetailType;
            flag = true;
            floor.altarSet = true;
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++) floorPlaneGrid[originX + i, originY + j] = true;
            }
        }
        if (!flag) {
            int num;
            num = default(int);
            int num2 = sizeX + sizeY;
            if (num2 == 6) num = 0; else if (num2 == 8) num = 1; else if (num2 == 10) num = 2;
            room.detailTypeIndex = GetRandomRoomDetailTypeIndex(floor.typeIndex, num);
            room.detailType = floor.type.roomDetailTypes[room.detailTypeIndex];
        }
        room.type = RoomType.Room;
        room.height = Mathf.RoundToInt(
            UnityEngine.Random.Range(
                room.detailType.minHeight - 0.499f, 
                room.detailType.maxHeight + 0.499f
            )
        );
        room.charted = false;
        room.worldObjectInstances = new UnityScript.Lang.Array();
        room.lightWOIs = new UnityScript.Lang.Array();
        room.adjacentCorridors = new UnityScript.Lang.Array();
        room.adjacentCorridorIndices = new UnityScript.Lang.Array();
        room.adjacentRooms = new UnityScript.Lang.Array();
        room.adjacentRoomIndices = new UnityScript.Lang.Array();
        room.arrayIndex = index;
        room.worldNMEMarkers = new UnityScript.Lang.Array();
        room.comboPartners = new UnityScript.Lang.Array();
        return room;
    }

    
    public virtual Room GenerateNewRoomSpecific(
        Floor floor, 
        int originX, 
        int originY, 
        int sizeX, 
        int sizeY, 
        int index,
        WorldParameters worldParameters,
        int detailTypeIndex
    ) {
        Room room = new Room();
        room.originX = originX;
        room.originY = originY;
        room.sizeX = sizeX;
        room.sizeY = sizeY;
        room.detailTypeIndex = detailTypeIndex;
        room.detailType = floor.type.roomDetailTypes[detailTypeIndex];
        room.type = RoomType.Room;
        room.height = Mathf.RoundToInt(
            UnityEngine.Random.Range(
                room.detailType.minHeight - 0.499f, 
                room.detailType.maxHeight + 0.499f
            )
        );
        room.charted = false;
        room.worldObjectInstances = new UnityScript.Lang.Array();
        room.lightWOIs = new UnityScript.Lang.Array();
        room.adjacentCorridors = new UnityScript.Lang.Array();
        room.adjacentCorridorIndices = new UnityScript.Lang.Array();
        room.adjacentRooms = new UnityScript.Lang.Array();
        room.adjacentRoomIndices = new UnityScript.Lang.Array();
        room.arrayIndex = index;
        room.worldNMEMarkers = new UnityScript.Lang.Array();
        room.comboPartners = new UnityScript.Lang.Array();
        return room;
    }

    
    public virtual bool CheckLibraryRoundCornersStillWork(
        Floor floor
    ) {
        Room room = null;
        for (int i = 0; i < floor.rooms.Length; i++) {
            room = floor.rooms[i];
            if (room.detailType.architectureType != ArchitectureType.Library) {
                continue;
            }
            if (!RuntimeServices.EqualityOperator(
                    RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] {
                        0
                    }), 
                    2
                )
            ) {
                continue;
            }
            int num2 = 4;
            bool flag = false;
            if (EntranceNear(room.originX, room.originY, floor) || noUpperWallGrid[
                    room.originX - 1, 
                    room.originY
                ] == 2 || noUpperWallGrid[room.originX - 1, room.originY] == 6 || noUpperWallGrid[
                    room.originX, 
                    room.originY - 1
                ] == 1 || noUpperWallGrid[room.originX, room.originY - 1] == 5) --num2; else {
                flag = true;
                RuntimeServices.SetSlice(room.auxArray[0], string.Empty, new object[] {
                    18, 
                    0
                });
            }
            if (EntranceNear(room.originX + 2, room.originY, floor) || noUpperWallGrid[
                    room.originX + 3, 
                    room.originY
                ] == 4 || noUpperWallGrid[room.originX + 3, room.originY] == 6 || noUpperWallGrid[
                    room.originX + 2, 
                    room.originY - 1
                ] == 1 || noUpperWallGrid[room.originX + 2, room.originY - 1] == 5) --num2; else if (!flag) {
                flag = true;
                RuntimeServices.SetSlice(room.auxArray[0], string.Empty, new object[] {
                    18, 
                    3
                });
            }
            if (EntranceNear(room.originX + 2, room.originY + 2, floor) || noUpperWallGrid[
                    room.originX + 3, 
                    room.originY + 2
                ] == 4 || noUpperWallGrid[
                    room.originX + 3, 
                    room.originY + 2
                ] == 6 || noUpperWallGrid[
                    room.originX + 2, 
                    room.originY + 3
                ] == 3 || noUpperWallGrid[room.originX + 2, room.originY + 3] == 5) --num2; else if (!flag) {
                flag = true;
                RuntimeServices.SetSlice(room.auxArray[0], string.Empty, new object[] {
                    18, 
                    2
                });
            }
            if (EntranceNear(room.originX, room.originY + 2, floor) || noUpperWallGrid[
                    room.originX - 1, 
                    room.originY + 2
                ] == 2 || noUpperWallGrid[room.originX - 1, room.originY + 2] == 6 || noUpperWallGrid[
                    room.originX, 
                    room.originY + 3
                ] == 3 || noUpperWallGrid[room.originX, room.originY + 3] == 5) --num2; else if (!flag) {
                flag = true;
                RuntimeServices.SetSlice(room.auxArray[0], string.Empty, new object[] {
                    18, 
                    1
                });
            }
            if (num2 <= 0) {
                return false;
            }
        }
        return true;
    }

    
    public virtual void AddObjectsAndEnemiesToAllRooms(
        Floor floor,
        WorldParameters worldParameters
    ) {
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        int num;
        num = default(int);
        num = 0;
        for (; num < floor.rooms.Length; num++) if (floor.rooms[num].type == RoomType.Room) if (floor.rooms[num].detailType.architectureType == ArchitectureType.MasterRoom) CreateMasterRoom(floor, floor.rooms[num]); else if (floor.rooms[num].detailType.architectureType == ArchitectureType.Chasms) {
            array.Push(num);
            CreateChasms(floor, floor.rooms[num]);
        }
        Room room = null;
        int num2;
        num2 = default(int);
        int num3;
        num3 = default(int);
        num = 0;
        for (; num < array.length; num++)
        {
            room = floor.rooms[RuntimeServices.UnboxInt32(array[num])];
            if (room.comboPartners.length > 0) {
                print(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                ":::: comboSystemOrigin = ", 
                                new UnityEngine.Vector2(
                                    room.comboSystemOriginX, 
                                    room.comboSystemOriginY
                                )
                            ), 
                            "  :: room origin "
                        ), 
                        new UnityEngine.Vector2(room.originX, room.originY)
                    )
                );
                num2 = 0;
                for (; num2 < room.sizeX; num2++)
                {
                    num3 = 0;
                    for (; num3 < room.sizeY; num3++)
                    {
                        room.superMasterGrid[
                            num2 + room.originX - room.comboSystemOriginX, 
                            num3 + room.originY - room.comboSystemOriginY
                        ] = room.masterGrid[num2, num3];
                        room.superMasterStairsGrid[
                            num2 + room.originX - room.comboSystemOriginX, 
                            num3 + room.originY - room.comboSystemOriginY
                        ] = room.masterStairsGrid[num2, num3];
                    }
                }
                room.height = Mathf.Max(
                    room.height, 
                    floor.rooms[
                        RuntimeServices.UnboxInt32(room.comboPartners[0])
                    ].height
                );
            }
        }
        num = 0;
        for (; num < floor.rooms.Length; num++)
        {
            room = floor.rooms[num];
            if (room.type == RoomType.Room && room.detailType.architectureType == ArchitectureType.BubbleRoom) {
                CreateBubbleRoom(floor, room);
                RearrangeRoomLightsForBubbleRoomMaybe(floor, room);
            }
        }
        num = 0;
        for (; num < floor.rooms.Length; num++) if (floor.rooms[num].type == RoomType.Room) {
            room = floor.rooms[num];
            if (room.masterGrid != null && room.detailType.architectureType != ArchitectureType.Cellar && room.detailType.architectureType != ArchitectureType.Library && room.detailType.architectureType != ArchitectureType.Study) AddExtraFeaturesToMasterGrid(floor, room);
        }
        num = 0;
        for (; num < floor.rooms.Length; num++) if (floor.rooms[num].type == RoomType.Room) AddObjectsAndEnemiesToRoom(floor, floor.rooms[num], worldParameters);
    }

}
