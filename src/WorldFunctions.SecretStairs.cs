using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
    public virtual void RotateQuestFaceIfNeedBe(Floor floor, int occupiedOrientation)
    {
        int num = (int) this.currentQuestFacePosition.x;
        int num2 = (int) this.currentQuestFacePosition.y;
        if (this.currentQuestFacePosition.z == occupiedOrientation)
        {
            if ((floor.grid[num, num2 + 1] == 4) && ((occupiedOrientation != 0) && (occupiedOrientation != 360)))
            {
                this.currentQuestFacePosition.z = 0;
            }
            else if ((floor.grid[num + 1, num2] == 4) && (occupiedOrientation != 90))
            {
                this.currentQuestFacePosition.z = 90;
            }
            else if ((floor.grid[num, num2 - 1] == 4) && (occupiedOrientation != 180))
            {
                this.currentQuestFacePosition.z = 180;
            }
            else if ((floor.grid[num - 1, num2] == 4) && (occupiedOrientation != 270))
            {
                this.currentQuestFacePosition.z = 270;
            }
        }
    }

    public virtual void SetRotationForQuestFaceWOI(Floor floor)
    {
        if (this.questFaceWOI != null)
        {
            if (!RuntimeServices.EqualityOperator(this.questFaceWOI, null))
            {
                this.questFaceWOI.rotation = Quaternion.Euler(0f, this.currentQuestFacePosition.z, 0f);
            }
        }
    }

    public virtual Vector3 TrySecretStairs(Floor floor, Room thisRoom, int x, int y, bool eWT, bool tWT, bool eWTtWTIrrelevant)
    {
        Vector3 vector = new Vector3(-1f, -1f, -1f);
        if ((x == 0) || (x == (floor.grid.GetLength(0) - 1)))
        {
            return vector;
        }
        if ((y == 0) || (y == (floor.grid.GetLength(1) - 1)))
        {
            return vector;
        }
        Array array = new Array();
        if ((((x - 1) >= 0) && (floor.grid[x - 1, y] == 4)) && !this.ancGrid[x - 1, y])
        {
            array.Push(new Vector2(-1f, 0f));
        }
        if ((((y - 1) >= 0) && (floor.grid[x, y - 1] == 4)) && !this.ancGrid[x, y - 1])
        {
            array.Push(new Vector2(0f, -1f));
        }
        if (((x + 1) < floor.grid.GetLength(0)) && (floor.grid[x + 1, y] == 4))
        {
            if (!this.ancGrid[x + 1, y])
            {
                array.Push(new Vector2(1f, 0f));
            }
        }
        if (((y + 1) < floor.grid.GetLength(1)) && (floor.grid[x, y + 1] == 4))
        {
            if (!this.ancGrid[x, y + 1])
            {
                array.Push(new Vector2(0f, 1f));
            }
        }
        Array array2 = new Array();
        Array array3 = new Array();
        bool flag = new bool();
        Corridor corridor = null;
        Room room = null;
        Vector2 vector2 = new Vector2();
        Vector2 vector3 = new Vector2();
        int index = 0;
        while (index < array.length)
        {
            flag = false;
            vector3 = (Vector2) array[index];
            int index2 = 0;
            while (index2 <= 2)
            {
                if (flag)
                {
                    break;
                }
                if (!(((float) (x + (vector3.x * index2))) < ((float) floor.grid.GetLength(0))))
                {
                    flag = true;
                    break;
                }
                if (!((((float) (x + (vector3.x * index2))) >= 0f)))
                {
                    flag = true;
                    break;
                }
                if (!(((float) (y + (vector3.y * index2))) < ((float) floor.grid.GetLength(1))))
                {
                    flag = true;
                    break;
                }
                if (!((((float) (y + (vector3.y * index2))) >= 0f)))
                {
                    flag = true;
                    break;
                }
                if (this.ancGrid[(int) (x + (vector3.x * index2)), (int) (y + (vector3.y * index2))])
                {
                    flag = true;
                    break;
                }
                if (floor.grid[(int) (x + (vector3.x * index2)), (int) (y + (vector3.y * index2))] != 4)
                {
                    flag = true;
                    break;
                }
                if (this.upperGrid[(int) (x + (vector3.x * index2)), (int) (y + (vector3.y * index2))] != 0)
                {
                    flag = true;
                    break;
                }
                if (floor.secretPassageGrid[(int) (x + (vector3.x * index2)), (int) (y + (vector3.y * index2))] != 0)
                {
                    flag = true;
                    break;
                }
                index2++;
            }
            if (!flag)
            {
                for (int i = -1; i <= 1; i += 2)
                {
                    vector2 = new Vector3((float) (x + (vector3.x * 2)) + (vector3.y * i), (float) (y + (vector3.y * 2)) + (vector3.x * i));
                    if (!(vector2.x < 0f))
                    {
                        if (!(vector2.y < 0f))
                        {
                            if (!(vector2.x >= floor.grid.GetLength(0)))
                            {
                                if (((float) vector2.y) < floor.grid.GetLength(1))
                                {
                                    if (floor.grid[(int) vector2.x, (int) vector2.y] == 6)
                                    {
                                        corridor = floor.corridors[floor.indexGrid[(int) vector2.x, (int) vector2.y]];
                                        if (!(this.groundLevelGrid[(int) vector2.x, (int) vector2.y] != 0))
                                        {
                                            if (((corridor.exitWalkerThrough == eWT) && (corridor.targetWalkerThrough == tWT)) || eWTtWTIrrelevant)
                                            {
                                                array2.Push(new Vector3(vector3.x, vector3.y, (float) i));
                                            }
                                        }
                                    }
                                    else if (floor.grid[(int) vector2.x, (int) vector2.y] == 3)
                                    {
                                        room = floor.rooms[floor.indexGrid[(int) vector2.x, (int) vector2.y]];
                                        if (!RuntimeServices.EqualityOperator(room, thisRoom))
                                        {
                                            if ((room.detailType.architectureType != ArchitectureType.Cave) && (room.detailType.architectureType != ArchitectureType.AltarRoom))
                                            {
                                                if (room.detailType.architectureType == ArchitectureType.CellBlock)
                                                {
                                                    if ((this.addEnvFeaturesGrid[(int) vector2.x, (int) vector2.y] != -1))
                                                    {
                                                        this.addEnvFeaturesGrid[(int) vector2.x, (int) vector2.y] = -1;
                                                    }
                                                    else
                                                    {
                                                        continue;
                                                    }
                                                }
                                                if (((room.exitWalkerThrough == eWT) && (room.targetWalkerThrough == tWT)) || eWTtWTIrrelevant)
                                                {
                                                    if ((room.masterGrid != null))
                                                    {
                                                        if ((room.masterGrid[(int) (vector2.x - room.originX), (int) (vector2.y - room.originY)] == 0))
                                                        {
                                                            array2.Push(new Vector3(vector3.x, vector3.y, (float) i));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        array2.Push(new Vector3(vector3.x, vector3.y, (float) i));
                                                    }
                                                }
                                            }
                                        }
                                        else if (((room.exitWalkerThrough == eWT) && (room.targetWalkerThrough == tWT)) || eWTtWTIrrelevant)
                                        {
                                            array3.Push(new Vector3(vector3.x, vector3.y, (float) i));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            index++;
        }
        return array2.length <= 0 ? array3.length <= 0 ? vector : (Vector3) array3[UnityEngine.Random.Range(0, array3.length)] : (Vector3) array2[UnityEngine.Random.Range(0, array2.length)];
    }

    public virtual Array GetRoomPerimeterTiles(Floor floor, Room room)
    {
        Array array = new Array();
        for (int i = room.originX; i < (room.originX + room.sizeX); i += 2)
        {
            if (floor.grid[i, room.originY - 1] == 4)
            {
                array.Push(new Vector4((float) i, (float) (room.originY - 1), 0f, 1f));
            }
            if (floor.grid[i, room.originY + room.sizeY] == 4)
            {
                array.Push(new Vector4((float) i, (float) (room.originY + room.sizeY), 0f, -1f));
            }
        }
        for (int j = room.originY; j < (room.originY + room.sizeY); j += 2)
        {
            if (floor.grid[room.originX - 1, j] == 4)
            {
                array.Push(new Vector4((float) (room.originX - 1), (float) j, 1f, 0f));
            }
            if (floor.grid[room.originX + room.sizeX, j] == 4)
            {
                array.Push(new Vector4((float) (room.originX + room.sizeX), (float) j, -1f, 0f));
            }
        }
        return array;
    }

    public virtual Vector4 TryUpperPassage(Floor floor, int startX, int startY, int level, bool eWT, bool tWT, bool eWTtWTIrrelevant)
    {
        Vector4 vector = new Vector4(-1f, -1f, -1f, -1f);
        int length = floor.grid.GetLength(0);
        if (this.ancGrid[startX, startY])
        {
            return vector;
        }
        if ((this.upperGrid[startX, startY] != 0))
        {
            return vector;
        }
        Array array = new Array();
        if (this.TileWorksForUpperPassage(floor, startX - 1, startY, level))
        {
            array.Push(new Vector2(-1f, 0f));
        }
        if (this.TileWorksForUpperPassage(floor, startX, startY - 1, level))
        {
            array.Push(new Vector2(0f, -1f));
        }
        if (this.TileWorksForUpperPassage(floor, startX + 1, startY, level))
        {
            array.Push(new Vector2(1f, 0f));
        }
        if (this.TileWorksForUpperPassage(floor, startX, startY + 1, level))
        {
            array.Push(new Vector2(0f, 1f));
        }
        Vector2 vector2 = new Vector2();
        bool flag = new bool();
        Vector4 vector3 = new Vector4();
        Array array2 = new Array();
        int index = 0;
        while (index < array.length)
        {
            vector2 = (Vector2) array[index];
            flag = false;
            vector3 = new Vector4(-1f, -1f, -1f, -1f);
            int index2 = 0;
            while (index2 < length)
            {
                if (flag)
                {
                    break;
                }
                if (!(this.TileWorksForUpperPassage(floor, (int) (startX + (vector2.x * index2)), (int) (startY + (vector2.y * index2)), level) ? true : false))
                {
                    flag = true;
                    break;
                }
                if (!(((startX + (vector2.x * index2)) + vector2.y) >= length))
                {
                    if (!(((startY + (vector2.y * index2)) + vector2.x) >= length))
                    {
                        if (this.UpperPassageWorkingExit(floor, (int) ((startX + (vector2.x * index2)) + vector2.y), (int) ((startY + (vector2.y * index2)) + vector2.x), level, eWT, tWT, eWTtWTIrrelevant))
                        {
                            vector3 = new Vector4(startX + (vector2.x * index2), startY + (vector2.y * index2), this.IncsToOrientation((int) vector2.y, (int) vector2.x), index2 + 1);
                            flag = true;
                            break;
                        }
                    }
                }
                if (!(((startX + (vector2.x * index2)) - vector2.y) <= 0))
                {
                    if (!(((startY + (vector2.y * index2)) - vector2.x) <= 0))
                    {
                        if (this.UpperPassageWorkingExit(floor, (int) ((startX + (vector2.x * index2)) - vector2.y), (int) ((startY + (vector2.y * index2)) - vector2.x), level, eWT, tWT, eWTtWTIrrelevant))
                        {
                            vector3 = new Vector4(startX + (vector2.x * index2), startY + (vector2.y * index2), this.IncsToOrientation((int) (-vector2.y), (int) (-vector2.x)), index2 + 1);
                            flag = true;
                            break;
                        }
                    }
                }
                if (!(((startX + (vector2.x * index2)) + vector2.x) <= 0))
                {
                    if (!(((startY + (vector2.y * index2)) + vector2.y) <= 0))
                    {
                        if (this.UpperPassageWorkingExit(floor, (int) (startX + (vector2.x * (index2 + 1))), (int) (startY + (vector2.y * (index2 + 1))), level, eWT, tWT, eWTtWTIrrelevant))
                        {
                            vector3 = new Vector4(startX + (vector2.x * index2), startY + (vector2.y * index2), this.IncsToOrientation((int) vector2.x, (int) vector2.y), index2 + 1);
                            break;
                        }
                    }
                }
                index2++;
            }
            if (vector3.x >= 0)
            {
                array2.Push(new Vector4(vector3.x, vector3.y, vector3.z, vector3.w));
            }
            index++;
        }
        if (array2.length > 0)
        {
            int index3 = UnityEngine.Random.Range(0, array2.length);
            vector = new Vector4(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(array2[index3], "x")), RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(array2[index3], "y")), RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(array2[index3], "z")), RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(array2[index3], "w")));
        }
        return vector;
    }

    public virtual bool UpperPassageWorkingExit(Floor floor, int x, int y, int level, bool eWT, bool tWT, bool eWTtWTIrrelevant)
    {
        Corridor corridor = null;
        if ((x < 0) || (y < 0))
        {
            return false;
        }
        if ((x >= floor.grid.GetLength(0)) || (y >= floor.grid.GetLength(1)))
        {
            return false;
        }
        if (floor.grid[x, y] == 6)
        {
            corridor = floor.corridors[floor.indexGrid[x, y]];
            if (((corridor.exitWalkerThrough == eWT) && (corridor.targetWalkerThrough == tWT)) || eWTtWTIrrelevant)
            {
                if (this.groundLevelGrid[x, y] != level)
                {
                    return this.CreateUpperCorridor(floor, x, y, -1);
                }
                return true;
            }
        }
        return false;
    }

    public virtual bool TileWorksForUpperPassage(Floor floor, int x, int y, int level)
    {
        if ((x < 0) || (x >= floor.grid.GetLength(0)))
        {
            return false;
        }
        if ((y < 0) || (y >= floor.grid.GetLength(1)))
        {
            return false;
        }
        if (floor.grid[x, y] != 4)
        {
            return false;
        }
        if (floor.secretPassageGrid[x, y] != 0)
        {
            return false;
        }
        if (this.upperGrid[x, y] == level)
        {
            return false;
        }
        if (this.ancGrid[x, y])
        {
            return false;
        }
        return true;
    }

    public virtual int IncsToOrientation(int incX, int incY)
    {
        if (incX != 0)
        {
            if (incX < 1)
            {
                return 270;
            }
            else
            {
                return 90;
            }
        }
        else if (incY < 1)
        {
            return 180;
        }
        else
        {
            return 0;
        }
    }

    public virtual int DirectionToOrientation(int dir)
    {
        int index = dir;
        switch (index)
        {
            case 0:
                return 0;
            case 1:
                return 90;
            case 2:
                return 180;
            case 3:
                return 270;
            default:
                return 45;
        }
    }

    public virtual Array GetSurroundingCorridorTiles(Floor floor, Room room, bool exitWalkerThrough, bool targetWalkerThrough, bool eWTtWTIrrelevant)
    {
        Array array = new Array();
        Corridor corridor = null;
        for (int i = room.originX; i < (room.originX + room.sizeX); i += 2)
        {
            int num2 = room.originY - 2;
            if (((num2 > 0) && (floor.grid[i, num2] == 6)) && !this.ancGrid[i, num2 + 1])
            {
                corridor = floor.corridors[floor.indexGrid[i, num2]];
                if (((corridor.targetWalkerThrough == targetWalkerThrough) && (corridor.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                {
                    array.Push(new Vector4((float) i, (float) num2, 0f, 1f));
                }
            }
            num2 = (room.originY + room.sizeY) + 1;
            if (((num2 < floor.grid.GetLength(1)) && (floor.grid[i, num2] == 6)) && !this.ancGrid[i, num2 - 1])
            {
                corridor = floor.corridors[floor.indexGrid[i, num2]];
                if (((corridor.targetWalkerThrough == targetWalkerThrough) && (corridor.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                {
                    array.Push(new Vector4((float) i, (float) num2, 0f, -1f));
                }
            }
        }
        for (int j = room.originY; j < (room.originY + room.sizeY); j += 2)
        {
            int num5 = room.originX - 2;
            if (((num5 > 0) && (floor.grid[num5, j] == 6)) && !this.ancGrid[num5 + 1, j])
            {
                corridor = floor.corridors[floor.indexGrid[num5, j]];
                if (((corridor.targetWalkerThrough == targetWalkerThrough) && (corridor.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                {
                    array.Push(new Vector4((float) num5, (float) j, 1f, 0f));
                }
            }
            num5 = (room.originX + room.sizeX) + 1;
            if (((num5 < floor.grid.GetLength(0)) && (floor.grid[num5, j] == 6)) && !this.ancGrid[num5 - 1, j])
            {
                corridor = floor.corridors[floor.indexGrid[num5, j]];
                if (((corridor.targetWalkerThrough == targetWalkerThrough) && (corridor.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                {
                    array.Push(new Vector4((float) num5, (float) j, -1f, 0f));
                }
            }
        }
        return array;
    }

    public virtual Array GetSurroundingRoomTilesWithUpperAccess(Floor floor, Room room, bool exitWalkerThrough, bool targetWalkerThrough, bool eWTtWTIrrelevant)
    {
        Array array = new Array();
        Room room2 = null;
        for (int i = room.originX; i < (room.originX + room.sizeX); i += 2)
        {
            int num2 = room.originY - 2;
            if (((num2 > 0) && (floor.grid[i, num2] == 3)) && !this.ancGrid[i, num2 + 1])
            {
                room2 = floor.rooms[floor.indexGrid[i, num2]];
                if (room2.detailType.architectureType == ArchitectureType.MasterRoom)
                {
                    if ((room2.masterGrid != null) && this.MasterRoomHasAccess(room2, i, num2, 1))
                    {
                        if (((room2.targetWalkerThrough == targetWalkerThrough) && (room2.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                        {
                            array.Push(new Vector4((float) i, (float) num2, 0f, 1f));
                        }
                    }
                }
            }
            num2 = (room.originY + room.sizeY) + 1;
            if (((num2 < floor.grid.GetLength(1)) && (floor.grid[i, num2] == 3)) && !this.ancGrid[i, num2 - 1])
            {
                room2 = floor.rooms[floor.indexGrid[i, num2]];
                if (room2.detailType.architectureType == ArchitectureType.MasterRoom)
                {
                    if ((room2.masterGrid != null) && this.MasterRoomHasAccess(room2, i, num2, 1))
                    {
                        if (((room2.targetWalkerThrough == targetWalkerThrough) && (room2.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                        {
                            array.Push(new Vector4((float) i, (float) num2, 0f, -1f));
                        }
                    }
                }
            }
        }
        for (int j = room.originY; j < (room.originY + room.sizeY); j += 2)
        {
            int num5 = room.originX - 2;
            if (((num5 > 0) && (floor.grid[num5, j] == 3)) && !this.ancGrid[num5 + 1, j])
            {
                room2 = floor.rooms[floor.indexGrid[num5, j]];
                if (room2.detailType.architectureType == ArchitectureType.MasterRoom)
                {
                    if ((room2.masterGrid != null) && this.MasterRoomHasAccess(room2, num5, j, 1))
                    {
                        if (((room2.targetWalkerThrough == targetWalkerThrough) && (room2.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                        {
                            array.Push(new Vector4((float) num5, (float) j, 1f, 0f));
                        }
                    }
                }
            }
            num5 = (room.originX + room.sizeX) + 1;
            if (((num5 < floor.grid.GetLength(0)) && (floor.grid[num5, j] == 3)) && !this.ancGrid[num5 - 1, j])
            {
                room2 = floor.rooms[floor.indexGrid[num5, j]];
                if (room2.detailType.architectureType == ArchitectureType.MasterRoom)
                {
                    if ((room2.masterGrid != null) && this.MasterRoomHasAccess(room2, num5, j, 1))
                    {
                        if (((room2.targetWalkerThrough == targetWalkerThrough) && (room2.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                        {
                            array.Push(new Vector4((float) num5, (float) j, -1f, 0f));
                        }
                    }
                }
            }
        }
        return array;
    }

    public virtual bool MasterRoomHasAccess(Room room, int x, int y, int level)
    {
        if (room.masterGrid == null)
        {
            return true;
        }
        if (((x - room.originX) < 0) || ((x - room.originX) > room.sizeX) || ((y - room.originY) < 0) || ((y - room.originY) > room.sizeY))
        {
            return false;
        }
        if ((room.masterGrid[x - room.originX, y - room.originY] % 2) == 1)
        {
            return false;
        }
        if (((room.masterGrid[x - room.originX, y - room.originY] == 0) && (level == 0)) || ((room.masterGrid[x - room.originX, y - room.originY] / 2) == level))
        {
            return true;
        }
        return false;
    }

    public virtual Array GetBubbleRoomFuseboxPosition(Floor floor, Room room)
    {
        Array array = new Array();
        BubbleRoomData bubbleRoomData = room.bubbleRoomData;
        Array array2 = new Array();
        Vector2[] vectorArray = new Vector2[] { new Vector2((float) ((room.originX + room.sizeX) - 1), (float) ((room.originY + room.sizeY) - 1)), new Vector2((float) ((room.originX + room.sizeX) - 1), (float) room.originY), new Vector2((float) room.originX, (float) room.originY), new Vector2((float) room.originX, (float) ((room.originY + room.sizeY) - 1)) };
        Vector2[] vectorArray2 = new Vector2[] { new Vector2(-1f, -1f), new Vector2(-1f, 1f), new Vector2(1f, 1f), new Vector2(1f, -1f) };
        int x = 0;
        int y = 0;
        for (int i = 0; i < 4; i++)
        {
            if (bubbleRoomData.areRoundCorners[i])
            {
                continue;
            }
            if ((bubbleRoomData.cornerHeight[i] == 1) && bubbleRoomData.cornerHasAccess[i])
            {
                x = (int) (vectorArray[i].x - vectorArray2[i].x);
                y = (int) vectorArray[i].y;
                if ((floor.grid[x, y] == 4) && (this.noUpperWallGrid[x, y] == 0))
                {
                    array2.Push(new Vector4(vectorArray[i].x, vectorArray[i].y, 1f, (float) this.IncsToOrientation((int) (-vectorArray2[i].x), 0)));
                }
                x = (int) vectorArray[i].x;
                y = (int) (vectorArray[i].y - vectorArray2[i].y);
                if ((floor.grid[x, y] == 4) && (this.noUpperWallGrid[x, y] == 0))
                {
                    array2.Push(new Vector4(vectorArray[i].x, vectorArray[i].y, 1f, (float) this.IncsToOrientation(0, (int) (-vectorArray2[i].y))));
                }
                x = (int) (vectorArray[i].x + vectorArray2[i].x);
                y = (int) (vectorArray[i].y - vectorArray2[i].y);
                if ((floor.grid[x, y] == 4) && (this.noUpperWallGrid[x, y] == 0))
                {
                    array2.Push(new Vector4(vectorArray[i].x + vectorArray2[i].x, vectorArray[i].y, 1f, (float) this.IncsToOrientation(0, (int) (-vectorArray2[i].y))));
                }
                x = (int) (vectorArray[i].x - vectorArray2[i].x);
                y = (int) (vectorArray[i].y + vectorArray2[i].y);
                if ((floor.grid[x, y] == 4) && (this.noUpperWallGrid[x, y] == 0))
                {
                    array2.Push(new Vector4(vectorArray[i].x, vectorArray[i].y + vectorArray2[i].y, 1f, (float) this.IncsToOrientation((int) (-vectorArray2[i].x), 0)));
                }
                continue;
            }
            x = (int) (vectorArray[i].x - vectorArray2[i].x);
            y = (int) vectorArray[i].y;
            if ((floor.grid[x, y] == 4) && !this.EntOrSecEntHere(x, y, floor))
            {
                array2.Push(new Vector4(vectorArray[i].x, vectorArray[i].y, 0f, (float) this.IncsToOrientation((int) (-vectorArray2[i].x), 0)));
            }
            x = (int) (vectorArray[i].x - vectorArray2[i].x);
            y = (int) (vectorArray[i].y + vectorArray2[i].y);
            if ((floor.grid[x, y] == 4) && !this.EntOrSecEntHere(x, y, floor))
            {
                array2.Push(new Vector4(vectorArray[i].x, vectorArray[i].y + vectorArray2[i].y, 0f, (float) this.IncsToOrientation((int) (-vectorArray2[i].x), 0)));
            }
            x = (int) vectorArray[i].x;
            y = (int) (vectorArray[i].y - vectorArray2[i].y);
            if ((floor.grid[x, y] == 4) && !this.EntOrSecEntHere(x, y, floor))
            {
                array2.Push(new Vector4(vectorArray[i].x, vectorArray[i].y, 0f, (float) this.IncsToOrientation(0, (int) (-vectorArray2[i].y))));
            }
            x = (int) (vectorArray[i].x + vectorArray2[i].x);
            y = (int) (vectorArray[i].y - vectorArray2[i].y);
            if ((floor.grid[x, y] == 4) && !this.EntOrSecEntHere(x, y, floor))
            {
                array2.Push(new Vector4(vectorArray[i].x + vectorArray2[i].x, vectorArray[i].y, 0f, (float) this.IncsToOrientation(0, (int) (-vectorArray2[i].y))));
            }
        }
        if (array2.length == 0)
        {
            return array;
        }
        Vector4 vector3 = (Vector4) array2[UnityEngine.Random.Range(0, array2.length)];
        array.Push(this.P((int) vector3.x, (int) vector3.y, (int) vector3.z));
        array.Push(new Vector3(vector3.x, vector3.y, vector3.w));
        return array;
    }

    public virtual Array GetSpikesRoomFancyFuseboxPositions(Room room, int amount)
    {
        Array array = new Array();
        Vector3 vector = this.P(room.originX + Mathf.FloorToInt((float) (room.sizeX / 2)), room.originY, 1);
        vector.x = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", vector.x, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(this.globalGameControls, "boxSize"), 0.5f)));
        array.Push(new Vector4(vector.x, vector.y, vector.z, 180f));
        vector = this.P(room.originX + Mathf.FloorToInt((float) (room.sizeX / 2)), (room.originY + room.sizeY) - 1, 1);
        vector.x = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", vector.x, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(this.globalGameControls, "boxSize"), 0.5f)));
        array.Push(new Vector4(vector.x, vector.y, vector.z, 0f));
        vector = this.P(room.originX, room.originY + Mathf.FloorToInt((float) (room.sizeY / 2)), 1);
        vector.z = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", vector.z, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(this.globalGameControls, "boxSize"), 0.5f)));
        array.Push(new Vector4(vector.x, vector.y, vector.z, 270f));
        vector = this.P((room.originX + room.sizeX) - 1, room.originY + Mathf.FloorToInt((float) (room.sizeY / 2)), 1);
        vector.z = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", vector.z, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(this.globalGameControls, "boxSize"), 0.5f)));
        array.Push(new Vector4(vector.x, vector.y, vector.z, 90f));
        int i = 0;
        int removeCount = array.length - amount;
        while ((i < removeCount) && (array.length > 0))
        {
            int index = UnityEngine.Random.Range(0, array.length);
            array.RemoveAt(index);
            i++;
        }
        return array;
    }
}
