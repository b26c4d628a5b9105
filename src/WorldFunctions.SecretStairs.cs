/*
 * Finds tiles on a floor grid for secret stairs, upper-level passages and fuseboxes, and keeps the
 * quest face's facing angle in step with free neighbouring cells. The searches read floor.grid
 * alongside this class's shared grids (ancGrid, upperGrid, groundLevelGrid, secretPassageGrid,
 * addEnvFeaturesGrid, noUpperWallGrid). Where a cell holds 6 or 3, they follow floor.indexGrid
 * into floor.corridors or floor.rooms and compare walker-through flags. Several searches gather
 * candidates in a UnityScript Array and pick one with UnityEngine.Random.Range, returning an all
 * -1 vector or an empty Array when nothing fits. Orientations are the values 0, 90, 180 or 270
 * built by IncsToOrientation from a one-tile step, and TrySecretStairs may write
 * addEnvFeaturesGrid while it searches.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
    /// <summary>
    /// When the quest face currently points at occupiedOrientation, turns it toward the first
    /// neighbouring cell holding 4. Sides are tried in the order +y (0), +x (90), -y (180), -x
    /// (270), and the occupied side is skipped, with 360 treated like 0. If no other side
    /// qualifies, or the face points elsewhere, z is left unchanged. Neighbours are read without
    /// bounds checks, so the face must not sit on the grid's outer rim. Example: a face at (4,6)
    /// facing 0 with grid[5,6]==4 turns to 90.
    /// </summary>
    public virtual void RotateQuestFaceIfNeedBe(Floor floor, int occupiedOrientation)
    {
        // Position x and y are truncated to grid indices, while z holds the facing angle used
        // later by SetRotationForQuestFaceWOI.
        int questFaceX = (int) this.currentQuestFacePosition.x;
        int questFaceY = (int) this.currentQuestFacePosition.y;
        // The float angle is compared with the int directly, so only an exact match triggers a
        // turn.
        if (this.currentQuestFacePosition.z == occupiedOrientation)
        {
            if ((floor.grid[questFaceX, questFaceY + 1] == 4) && ((occupiedOrientation != 0) && (occupiedOrientation != 360)))
            {
                this.currentQuestFacePosition.z = 0;
            }
            else if ((floor.grid[questFaceX + 1, questFaceY] == 4) && (occupiedOrientation != 90))
            {
                this.currentQuestFacePosition.z = 90;
            }
            else if ((floor.grid[questFaceX, questFaceY - 1] == 4) && (occupiedOrientation != 180))
            {
                this.currentQuestFacePosition.z = 180;
            }
            else if ((floor.grid[questFaceX - 1, questFaceY] == 4) && (occupiedOrientation != 270))
            {
                this.currentQuestFacePosition.z = 270;
            }
        }
    }

    /// <summary>
    /// Copies the stored angle onto questFaceWOI as a rotation about the Y axis. A change made by
    /// RotateQuestFaceIfNeedBe shows on the object only after this runs. Nothing happens when
    /// questFaceWOI is null, which is checked both by reference and by the runtime equality
    /// operator.
    /// </summary>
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

    /// <summary>
    /// Looks for a straight three-tile run starting at (x,y) for a secret staircase, plus an exit
    /// beside its far end. Returns (dx, dy, side): the run's step, and which perpendicular side (-1
    /// or 1) holds the exit. On failure it returns (-1,-1,-1). A found result always has a zero in
    /// x or y, which tells it apart from the miss value. Exits into other rooms or corridors win,
    /// and a same-room exit is used only when no other exists. eWT and tWT must match the target's
    /// walker-through flags unless eWTtWTIrrelevant is set.
    /// </summary>
    public virtual Vector3 TrySecretStairs(Floor floor, Room thisRoom, int x, int y, bool eWT, bool tWT, bool eWTtWTIrrelevant)
    {
        Vector3 notFound = new Vector3(-1f, -1f, -1f);
        // Start tiles on the grid's outer rim are rejected outright, which also keeps the one-step
        // neighbour reads below inside the array.
        if ((x == 0) || (x == (floor.grid.GetLength(0) - 1)))
        {
            return notFound;
        }
        if ((y == 0) || (y == (floor.grid.GetLength(1) - 1)))
        {
            return notFound;
        }
        Array directions = new Array();
        // Only sides whose adjacent cell holds 4 and is unmarked in ancGrid become candidate
        // directions, so at most four are collected.
        if ((((x - 1) >= 0) && (floor.grid[x - 1, y] == 4)) && !this.ancGrid[x - 1, y])
        {
            directions.Push(new Vector2(-1f, 0f));
        }
        if ((((y - 1) >= 0) && (floor.grid[x, y - 1] == 4)) && !this.ancGrid[x, y - 1])
        {
            directions.Push(new Vector2(0f, -1f));
        }
        if (((x + 1) < floor.grid.GetLength(0)) && (floor.grid[x + 1, y] == 4))
        {
            if (!this.ancGrid[x + 1, y])
            {
                directions.Push(new Vector2(1f, 0f));
            }
        }
        if (((y + 1) < floor.grid.GetLength(1)) && (floor.grid[x, y + 1] == 4))
        {
            if (!this.ancGrid[x, y + 1])
            {
                directions.Push(new Vector2(0f, 1f));
            }
        }
        Array candidates = new Array();
        Array sameRoomCandidates = new Array();
        bool blocked = new bool();
        Corridor corridor = null;
        Room room = null;
        Vector2 exitTile = new Vector2();
        Vector2 direction = new Vector2();
        int index = 0;
        while (index < directions.length)
        {
            blocked = false;
            direction = (Vector2) directions[index];
            int index2 = 0;
            // Tiles at distance 0, 1 and 2 along the direction must all be in bounds, unmarked in
            // ancGrid, hold 4, and be 0 in both upperGrid and secretPassageGrid. The start tile
            // itself is checked at distance 0.
            while (index2 <= 2)
            {
                if (blocked)
                {
                    break;
                }
                if (!(((float) (x + (direction.x * index2))) < ((float) floor.grid.GetLength(0))))
                {
                    blocked = true;
                    break;
                }
                if (!((((float) (x + (direction.x * index2))) >= 0f)))
                {
                    blocked = true;
                    break;
                }
                if (!(((float) (y + (direction.y * index2))) < ((float) floor.grid.GetLength(1))))
                {
                    blocked = true;
                    break;
                }
                if (!((((float) (y + (direction.y * index2))) >= 0f)))
                {
                    blocked = true;
                    break;
                }
                if (this.ancGrid[(int) (x + (direction.x * index2)), (int) (y + (direction.y * index2))])
                {
                    blocked = true;
                    break;
                }
                if (floor.grid[(int) (x + (direction.x * index2)), (int) (y + (direction.y * index2))] != 4)
                {
                    blocked = true;
                    break;
                }
                if (this.upperGrid[(int) (x + (direction.x * index2)), (int) (y + (direction.y * index2))] != 0)
                {
                    blocked = true;
                    break;
                }
                if (floor.secretPassageGrid[(int) (x + (direction.x * index2)), (int) (y + (direction.y * index2))] != 0)
                {
                    blocked = true;
                    break;
                }
                index2++;
            }
            if (!blocked)
            {
                // Tries both perpendicular neighbours of the run's far end. Example: with
                // (x,y)=(5,7) and direction (1,0), the run is (5,7),(6,7),(7,7), and exitTile is
                // (7,6) for i=-1 and (7,8) for i=1.
                for (int i = -1; i <= 1; i += 2)
                {
                    // The perpendicular offset swaps the step components: direction.y shifts x and
                    // direction.x shifts y, each scaled by i.
                    exitTile = new Vector3((float) (x + (direction.x * 2)) + (direction.y * i), (float) (y + (direction.y * 2)) + (direction.x * i));
                    if (!(exitTile.x < 0f))
                    {
                        if (!(exitTile.y < 0f))
                        {
                            if (!(exitTile.x >= floor.grid.GetLength(0)))
                            {
                                if (((float) exitTile.y) < floor.grid.GetLength(1))
                                {
                                    // A cell holding 6 is looked up through indexGrid in
                                    // floor.corridors, and it qualifies only where groundLevelGrid
                                    // is 0 at that cell.
                                    if (floor.grid[(int) exitTile.x, (int) exitTile.y] == 6)
                                    {
                                        corridor = floor.corridors[floor.indexGrid[(int) exitTile.x, (int) exitTile.y]];
                                        if (!(this.groundLevelGrid[(int) exitTile.x, (int) exitTile.y] != 0))
                                        {
                                            if (((corridor.exitWalkerThrough == eWT) && (corridor.targetWalkerThrough == tWT)) || eWTtWTIrrelevant)
                                            {
                                                candidates.Push(new Vector3(direction.x, direction.y, (float) i));
                                            }
                                        }
                                    }
                                    else if (floor.grid[(int) exitTile.x, (int) exitTile.y] == 3)
                                    {
                                        // A cell holding 3 is looked up in floor.rooms. Rooms
                                        // other than thisRoom feed the main candidates, and
                                        // thisRoom itself feeds the fallback list.
                                        room = floor.rooms[floor.indexGrid[(int) exitTile.x, (int) exitTile.y]];
                                        if (!RuntimeServices.EqualityOperator(room, thisRoom))
                                        {
                                            // Cave and AltarRoom rooms never receive a stair exit.
                                            if ((room.detailType.architectureType != ArchitectureType.Cave) && (room.detailType.architectureType != ArchitectureType.AltarRoom))
                                            {
                                                if (room.detailType.architectureType == ArchitectureType.CellBlock)
                                                {
                                                    // A CellBlock exit tile claims its
                                                    // addEnvFeaturesGrid cell by setting it to -1 as
                                                    // soon as it is listed, even if this candidate is
                                                    // not the one picked later. A cell already at -1 is
                                                    // skipped through continue, which moves on to the
                                                    // other side i.
                                                    if ((this.addEnvFeaturesGrid[(int) exitTile.x, (int) exitTile.y] != -1))
                                                    {
                                                        this.addEnvFeaturesGrid[(int) exitTile.x, (int) exitTile.y] = -1;
                                                    }
                                                    else
                                                    {
                                                        continue;
                                                    }
                                                }
                                                if (((room.exitWalkerThrough == eWT) && (room.targetWalkerThrough == tWT)) || eWTtWTIrrelevant)
                                                {
                                                    // With a masterGrid, the exit cell, converted to
                                                    // room-local coordinates, must hold 0. Without one,
                                                    // any cell of the room is accepted.
                                                    if ((room.masterGrid != null))
                                                    {
                                                        if ((room.masterGrid[(int) (exitTile.x - room.originX), (int) (exitTile.y - room.originY)] == 0))
                                                        {
                                                            candidates.Push(new Vector3(direction.x, direction.y, (float) i));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        candidates.Push(new Vector3(direction.x, direction.y, (float) i));
                                                    }
                                                }
                                            }
                                        }
                                        else if (((room.exitWalkerThrough == eWT) && (room.targetWalkerThrough == tWT)) || eWTtWTIrrelevant)
                                        {
                                            // Exits back into thisRoom pass only the
                                            // walker-through test and are kept apart as a
                                            // fallback.
                                            sameRoomCandidates.Push(new Vector3(direction.x, direction.y, (float) i));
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
        // Picks uniformly from other-room and corridor candidates if any exist, otherwise from
        // same-room ones, otherwise returns the miss value.
        return candidates.length <= 0 ? sameRoomCandidates.length <= 0 ? notFound : (Vector3) sameRoomCandidates[UnityEngine.Random.Range(0, sameRoomCandidates.length)] : (Vector3) candidates[UnityEngine.Random.Range(0, candidates.length)];
    }

    /// <summary>
    /// Lists cells holding 4 that lie one tile outside the room, sampled at every second column and
    /// row from the origin. Each entry is (x, y, dx, dy), where (dx, dy) points back into the room.
    /// Row originY-1 gets (0,1), row originY+sizeY gets (0,-1), column originX-1 gets (1,0) and
    /// column originX+sizeX gets (-1,0). These reads have no bounds checks, so the room needs at
    /// least one tile of margin on every side. Example: originX 4 and sizeX 5 sample columns 4, 6
    /// and 8.
    /// </summary>
    public virtual Array GetRoomPerimeterTiles(Floor floor, Room room)
    {
        Array perimeterTiles = new Array();
        for (int i = room.originX; i < (room.originX + room.sizeX); i += 2)
        {
            if (floor.grid[i, room.originY - 1] == 4)
            {
                perimeterTiles.Push(new Vector4((float) i, (float) (room.originY - 1), 0f, 1f));
            }
            if (floor.grid[i, room.originY + room.sizeY] == 4)
            {
                perimeterTiles.Push(new Vector4((float) i, (float) (room.originY + room.sizeY), 0f, -1f));
            }
        }
        for (int j = room.originY; j < (room.originY + room.sizeY); j += 2)
        {
            if (floor.grid[room.originX - 1, j] == 4)
            {
                perimeterTiles.Push(new Vector4((float) (room.originX - 1), (float) j, 1f, 0f));
            }
            if (floor.grid[room.originX + room.sizeX, j] == 4)
            {
                perimeterTiles.Push(new Vector4((float) (room.originX + room.sizeX), (float) j, -1f, 0f));
            }
        }
        return perimeterTiles;
    }

    /// <summary>
    /// Walks outward from (startX, startY) in each direction whose first step passes
    /// TileWorksForUpperPassage, tile by tile, until a tile fails or an exit is found. Each
    /// direction keeps at most one passage (x, y, orientation, length): the last tile walked, the
    /// IncsToOrientation angle from it toward the exit, and the tile count. One passage is then
    /// picked at random. Returns (-1,-1,-1,-1) when the start is marked in ancGrid, has a nonzero
    /// upperGrid value, or no direction yields an exit.
    /// </summary>
    public virtual Vector4 TryUpperPassage(Floor floor, int startX, int startY, int level, bool eWT, bool tWT, bool eWTtWTIrrelevant)
    {
        Vector4 chosenPassage = new Vector4(-1f, -1f, -1f, -1f);
        // The first dimension's size serves as both the walk limit and the upper bound in the
        // side-exit checks below.
        int length = floor.grid.GetLength(0);
        if (this.ancGrid[startX, startY])
        {
            return chosenPassage;
        }
        if ((this.upperGrid[startX, startY] != 0))
        {
            return chosenPassage;
        }
        Array directions = new Array();
        if (this.TileWorksForUpperPassage(floor, startX - 1, startY, level))
        {
            directions.Push(new Vector2(-1f, 0f));
        }
        if (this.TileWorksForUpperPassage(floor, startX, startY - 1, level))
        {
            directions.Push(new Vector2(0f, -1f));
        }
        if (this.TileWorksForUpperPassage(floor, startX + 1, startY, level))
        {
            directions.Push(new Vector2(1f, 0f));
        }
        if (this.TileWorksForUpperPassage(floor, startX, startY + 1, level))
        {
            directions.Push(new Vector2(0f, 1f));
        }
        Vector2 direction = new Vector2();
        bool stopSearch = new bool();
        Vector4 passage = new Vector4();
        Array passages = new Array();
        int index = 0;
        while (index < directions.length)
        {
            direction = (Vector2) directions[index];
            stopSearch = false;
            passage = new Vector4(-1f, -1f, -1f, -1f);
            int index2 = 0;
            // index2 is the distance from the start, and the start tile itself is tested at index2
            // 0, so it must pass TileWorksForUpperPassage too.
            while (index2 < length)
            {
                if (stopSearch)
                {
                    break;
                }
                // A failing tile ends this direction with no passage, since any exit found at an
                // earlier tile would already have ended the walk.
                if (!(this.TileWorksForUpperPassage(floor, (int) (startX + (direction.x * index2)), (int) (startY + (direction.y * index2)), level) ? true : false))
                {
                    stopSearch = true;
                    break;
                }
                // The first exit test looks at the +perpendicular side (x+dy, y+dx). Example:
                // direction (1,0) from (3,5) at index2 2 tests (5,6), and IncsToOrientation(0,1)
                // gives orientation 0.
                if (!(((startX + (direction.x * index2)) + direction.y) >= length))
                {
                    if (!(((startY + (direction.y * index2)) + direction.x) >= length))
                    {
                        if (this.UpperPassageWorkingExit(floor, (int) ((startX + (direction.x * index2)) + direction.y), (int) ((startY + (direction.y * index2)) + direction.x), level, eWT, tWT, eWTtWTIrrelevant))
                        {
                            // The w component counts tiles walked, so an exit found beside the
                            // start gives length 1.
                            passage = new Vector4(startX + (direction.x * index2), startY + (direction.y * index2), this.IncsToOrientation((int) direction.y, (int) direction.x), index2 + 1);
                            stopSearch = true;
                            break;
                        }
                    }
                }
                // The second exit test looks at the opposite side (x-dy, y-dx), and the <= 0
                // checks keep coordinate 0 out of it. For the example above it tests (5,4), with
                // orientation 180.
                if (!(((startX + (direction.x * index2)) - direction.y) <= 0))
                {
                    if (!(((startY + (direction.y * index2)) - direction.x) <= 0))
                    {
                        if (this.UpperPassageWorkingExit(floor, (int) ((startX + (direction.x * index2)) - direction.y), (int) ((startY + (direction.y * index2)) - direction.x), level, eWT, tWT, eWTtWTIrrelevant))
                        {
                            passage = new Vector4(startX + (direction.x * index2), startY + (direction.y * index2), this.IncsToOrientation((int) (-direction.y), (int) (-direction.x)), index2 + 1);
                            stopSearch = true;
                            break;
                        }
                    }
                }
                // The third exit test looks at the tile straight ahead at index2+1, using the
                // step's own orientation, for example 90 for direction (1,0).
                if (!(((startX + (direction.x * index2)) + direction.x) <= 0))
                {
                    if (!(((startY + (direction.y * index2)) + direction.y) <= 0))
                    {
                        if (this.UpperPassageWorkingExit(floor, (int) (startX + (direction.x * (index2 + 1))), (int) (startY + (direction.y * (index2 + 1))), level, eWT, tWT, eWTtWTIrrelevant))
                        {
                            passage = new Vector4(startX + (direction.x * index2), startY + (direction.y * index2), this.IncsToOrientation((int) direction.x, (int) direction.y), index2 + 1);
                            break;
                        }
                    }
                }
                index2++;
            }
            // A passage x of -1 means this direction found no exit.
            if (passage.x >= 0)
            {
                passages.Push(new Vector4(passage.x, passage.y, passage.z, passage.w));
            }
            index++;
        }
        if (passages.length > 0)
        {
            int index3 = UnityEngine.Random.Range(0, passages.length);
            // Reads the chosen boxed Vector4's components back through runtime property lookup,
            // giving the same values that were pushed into passages.
            chosenPassage = new Vector4(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(passages[index3], "x")), RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(passages[index3], "y")), RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(passages[index3], "z")), RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(passages[index3], "w")));
        }
        return chosenPassage;
    }

    /// <summary>
    /// Accepts (x,y) as a passage exit only when it is in bounds, holds 6, and its corridor's
    /// walker-through flags match or eWTtWTIrrelevant is set. When groundLevelGrid there already
    /// equals level the answer is true. Otherwise the answer is whatever CreateUpperCorridor
    /// returns for that tile with -1.
    /// </summary>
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

    /// <summary>
    /// A tile can carry an upper passage only when it is in bounds, holds 4, has a 0 in
    /// secretPassageGrid, does not already hold this level in upperGrid, and is unmarked in
    /// ancGrid.
    /// </summary>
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

    /// <summary>
    /// Turns a one-tile step into an angle: -x gives 270, +x gives 90, +y gives 0 and -y gives 180.
    /// incX wins when both components are nonzero. (0,0) falls into the incY &lt; 1 case and gives
    /// 180.
    /// </summary>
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

    /// <summary>
    /// Maps direction indices 0 to 3 onto 0, 90, 180 and 270, and any other value returns 45.
    /// </summary>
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

    /// <summary>
    /// Lists cells holding 6 that lie two tiles outside the room, sampled at every second column
    /// and row from the origin, whose in-between tile is unmarked in ancGrid. Each entry is (x, y,
    /// dx, dy), with (dx, dy) pointing back toward the room. The &gt; 0 tests keep row and column 0
    /// out, and the far sides are checked against the grid size. Example: originY 6 checks row 4
    /// against ancGrid row 5, and with sizeY 4 it also checks row 11 against ancGrid row 10.
    /// </summary>
    public virtual Array GetSurroundingCorridorTiles(Floor floor, Room room, bool exitWalkerThrough, bool targetWalkerThrough, bool eWTtWTIrrelevant)
    {
        Array corridorTiles = new Array();
        Corridor corridor = null;
        for (int i = room.originX; i < (room.originX + room.sizeX); i += 2)
        {
            int tileY = room.originY - 2;
            if (((tileY > 0) && (floor.grid[i, tileY] == 6)) && !this.ancGrid[i, tileY + 1])
            {
                corridor = floor.corridors[floor.indexGrid[i, tileY]];
                if (((corridor.targetWalkerThrough == targetWalkerThrough) && (corridor.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                {
                    corridorTiles.Push(new Vector4((float) i, (float) tileY, 0f, 1f));
                }
            }
            tileY = (room.originY + room.sizeY) + 1;
            if (((tileY < floor.grid.GetLength(1)) && (floor.grid[i, tileY] == 6)) && !this.ancGrid[i, tileY - 1])
            {
                corridor = floor.corridors[floor.indexGrid[i, tileY]];
                if (((corridor.targetWalkerThrough == targetWalkerThrough) && (corridor.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                {
                    corridorTiles.Push(new Vector4((float) i, (float) tileY, 0f, -1f));
                }
            }
        }
        for (int j = room.originY; j < (room.originY + room.sizeY); j += 2)
        {
            int tileX = room.originX - 2;
            if (((tileX > 0) && (floor.grid[tileX, j] == 6)) && !this.ancGrid[tileX + 1, j])
            {
                corridor = floor.corridors[floor.indexGrid[tileX, j]];
                if (((corridor.targetWalkerThrough == targetWalkerThrough) && (corridor.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                {
                    corridorTiles.Push(new Vector4((float) tileX, (float) j, 1f, 0f));
                }
            }
            tileX = (room.originX + room.sizeX) + 1;
            if (((tileX < floor.grid.GetLength(0)) && (floor.grid[tileX, j] == 6)) && !this.ancGrid[tileX - 1, j])
            {
                corridor = floor.corridors[floor.indexGrid[tileX, j]];
                if (((corridor.targetWalkerThrough == targetWalkerThrough) && (corridor.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                {
                    corridorTiles.Push(new Vector4((float) tileX, (float) j, -1f, 0f));
                }
            }
        }
        return corridorTiles;
    }

    /// <summary>
    /// Uses the same sampling as GetSurroundingCorridorTiles, but the cell two tiles out must hold
    /// 3. It must also belong to a MasterRoom whose masterGrid is set and which grants level-1
    /// access at that tile through MasterRoomHasAccess. Because level 1 is asked for, only a
    /// masterGrid value of 2 passes. Entries are (x, y, dx, dy) pointing back toward the room.
    /// </summary>
    public virtual Array GetSurroundingRoomTilesWithUpperAccess(Floor floor, Room room, bool exitWalkerThrough, bool targetWalkerThrough, bool eWTtWTIrrelevant)
    {
        Array roomTiles = new Array();
        Room adjacentRoom = null;
        for (int i = room.originX; i < (room.originX + room.sizeX); i += 2)
        {
            int tileY = room.originY - 2;
            if (((tileY > 0) && (floor.grid[i, tileY] == 3)) && !this.ancGrid[i, tileY + 1])
            {
                adjacentRoom = floor.rooms[floor.indexGrid[i, tileY]];
                if (adjacentRoom.detailType.architectureType == ArchitectureType.MasterRoom)
                {
                    if ((adjacentRoom.masterGrid != null) && this.MasterRoomHasAccess(adjacentRoom, i, tileY, 1))
                    {
                        if (((adjacentRoom.targetWalkerThrough == targetWalkerThrough) && (adjacentRoom.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                        {
                            roomTiles.Push(new Vector4((float) i, (float) tileY, 0f, 1f));
                        }
                    }
                }
            }
            tileY = (room.originY + room.sizeY) + 1;
            if (((tileY < floor.grid.GetLength(1)) && (floor.grid[i, tileY] == 3)) && !this.ancGrid[i, tileY - 1])
            {
                adjacentRoom = floor.rooms[floor.indexGrid[i, tileY]];
                if (adjacentRoom.detailType.architectureType == ArchitectureType.MasterRoom)
                {
                    if ((adjacentRoom.masterGrid != null) && this.MasterRoomHasAccess(adjacentRoom, i, tileY, 1))
                    {
                        if (((adjacentRoom.targetWalkerThrough == targetWalkerThrough) && (adjacentRoom.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                        {
                            roomTiles.Push(new Vector4((float) i, (float) tileY, 0f, -1f));
                        }
                    }
                }
            }
        }
        for (int j = room.originY; j < (room.originY + room.sizeY); j += 2)
        {
            int tileX = room.originX - 2;
            if (((tileX > 0) && (floor.grid[tileX, j] == 3)) && !this.ancGrid[tileX + 1, j])
            {
                adjacentRoom = floor.rooms[floor.indexGrid[tileX, j]];
                if (adjacentRoom.detailType.architectureType == ArchitectureType.MasterRoom)
                {
                    if ((adjacentRoom.masterGrid != null) && this.MasterRoomHasAccess(adjacentRoom, tileX, j, 1))
                    {
                        if (((adjacentRoom.targetWalkerThrough == targetWalkerThrough) && (adjacentRoom.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                        {
                            roomTiles.Push(new Vector4((float) tileX, (float) j, 1f, 0f));
                        }
                    }
                }
            }
            tileX = (room.originX + room.sizeX) + 1;
            if (((tileX < floor.grid.GetLength(0)) && (floor.grid[tileX, j] == 3)) && !this.ancGrid[tileX - 1, j])
            {
                adjacentRoom = floor.rooms[floor.indexGrid[tileX, j]];
                if (adjacentRoom.detailType.architectureType == ArchitectureType.MasterRoom)
                {
                    if ((adjacentRoom.masterGrid != null) && this.MasterRoomHasAccess(adjacentRoom, tileX, j, 1))
                    {
                        if (((adjacentRoom.targetWalkerThrough == targetWalkerThrough) && (adjacentRoom.exitWalkerThrough == exitWalkerThrough)) || eWTtWTIrrelevant)
                        {
                            roomTiles.Push(new Vector4((float) tileX, (float) j, -1f, 0f));
                        }
                    }
                }
            }
        }
        return roomTiles;
    }

    /// <summary>
    /// Decides whether a room-local masterGrid cell admits the given level. A null masterGrid means
    /// open access. Negative offsets, or offsets greater than sizeX or sizeY, are refused. Odd
    /// values are refused, 0 admits only level 0, and any other even value v admits level v/2.
    /// Examples: 0 with level 0 is true, 4 with level 2 is true, 4 with level 1 is false, and 5 is
    /// refused.
    /// </summary>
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

    /// <summary>
    /// Picks a fusebox spot at one of the room's square corners, next to a cell holding 4 just
    /// outside the room. Corners are taken in the order (max x, max y), (max x, min y), (min x, min
    /// y), (min x, max y), each paired with the diagonal step pointing into the room. Returns an
    /// empty Array when nothing fits. Otherwise it returns two entries: P for the chosen tile and
    /// height, and (x, y, orientation).
    /// </summary>
    public virtual Array GetBubbleRoomFuseboxPosition(Floor floor, Room room)
    {
        Array result = new Array();
        BubbleRoomData bubbleRoomData = room.bubbleRoomData;
        Array candidates = new Array();
        Vector2[] corners = new Vector2[] { new Vector2((float) ((room.originX + room.sizeX) - 1), (float) ((room.originY + room.sizeY) - 1)), new Vector2((float) ((room.originX + room.sizeX) - 1), (float) room.originY), new Vector2((float) room.originX, (float) room.originY), new Vector2((float) room.originX, (float) ((room.originY + room.sizeY) - 1)) };
        Vector2[] inwardDirections = new Vector2[] { new Vector2(-1f, -1f), new Vector2(-1f, 1f), new Vector2(1f, 1f), new Vector2(1f, -1f) };
        int x = 0;
        int y = 0;
        for (int i = 0; i < 4; i++)
        {
            // Round corners are never used.
            if (bubbleRoomData.areRoundCorners[i])
            {
                continue;
            }
            // A corner at height 1 with access yields height-1 candidates, whose outside neighbour
            // must have 0 in noUpperWallGrid. The branch ends with continue, so the height-0
            // checks below run only for the other corners.
            if ((bubbleRoomData.cornerHeight[i] == 1) && bubbleRoomData.cornerHasAccess[i])
            {
                // Example for corner 0 at (maxX, maxY) with inward (-1,-1): this checks (maxX+1,
                // maxY) and stores the corner with orientation 90, facing the checked tile.
                x = (int) (corners[i].x - inwardDirections[i].x);
                y = (int) corners[i].y;
                if ((floor.grid[x, y] == 4) && (this.noUpperWallGrid[x, y] == 0))
                {
                    candidates.Push(new Vector4(corners[i].x, corners[i].y, 1f, (float) this.IncsToOrientation((int) (-inwardDirections[i].x), 0)));
                }
                x = (int) corners[i].x;
                y = (int) (corners[i].y - inwardDirections[i].y);
                if ((floor.grid[x, y] == 4) && (this.noUpperWallGrid[x, y] == 0))
                {
                    candidates.Push(new Vector4(corners[i].x, corners[i].y, 1f, (float) this.IncsToOrientation(0, (int) (-inwardDirections[i].y))));
                }
                // This check and the next one move one tile inward along the wall, storing
                // (maxX-1, maxY) or (maxX, maxY-1) for corner 0 while testing the outside tile
                // beside that spot.
                x = (int) (corners[i].x + inwardDirections[i].x);
                y = (int) (corners[i].y - inwardDirections[i].y);
                if ((floor.grid[x, y] == 4) && (this.noUpperWallGrid[x, y] == 0))
                {
                    candidates.Push(new Vector4(corners[i].x + inwardDirections[i].x, corners[i].y, 1f, (float) this.IncsToOrientation(0, (int) (-inwardDirections[i].y))));
                }
                x = (int) (corners[i].x - inwardDirections[i].x);
                y = (int) (corners[i].y + inwardDirections[i].y);
                if ((floor.grid[x, y] == 4) && (this.noUpperWallGrid[x, y] == 0))
                {
                    candidates.Push(new Vector4(corners[i].x, corners[i].y + inwardDirections[i].y, 1f, (float) this.IncsToOrientation((int) (-inwardDirections[i].x), 0)));
                }
                continue;
            }
            // Height-0 candidates test the same four outside tiles in a different order. They
            // require EntOrSecEntHere to be false there instead of checking noUpperWallGrid.
            x = (int) (corners[i].x - inwardDirections[i].x);
            y = (int) corners[i].y;
            if ((floor.grid[x, y] == 4) && !this.EntOrSecEntHere(x, y, floor))
            {
                candidates.Push(new Vector4(corners[i].x, corners[i].y, 0f, (float) this.IncsToOrientation((int) (-inwardDirections[i].x), 0)));
            }
            x = (int) (corners[i].x - inwardDirections[i].x);
            y = (int) (corners[i].y + inwardDirections[i].y);
            if ((floor.grid[x, y] == 4) && !this.EntOrSecEntHere(x, y, floor))
            {
                candidates.Push(new Vector4(corners[i].x, corners[i].y + inwardDirections[i].y, 0f, (float) this.IncsToOrientation((int) (-inwardDirections[i].x), 0)));
            }
            x = (int) corners[i].x;
            y = (int) (corners[i].y - inwardDirections[i].y);
            if ((floor.grid[x, y] == 4) && !this.EntOrSecEntHere(x, y, floor))
            {
                candidates.Push(new Vector4(corners[i].x, corners[i].y, 0f, (float) this.IncsToOrientation(0, (int) (-inwardDirections[i].y))));
            }
            x = (int) (corners[i].x + inwardDirections[i].x);
            y = (int) (corners[i].y - inwardDirections[i].y);
            if ((floor.grid[x, y] == 4) && !this.EntOrSecEntHere(x, y, floor))
            {
                candidates.Push(new Vector4(corners[i].x + inwardDirections[i].x, corners[i].y, 0f, (float) this.IncsToOrientation(0, (int) (-inwardDirections[i].y))));
            }
        }
        if (candidates.length == 0)
        {
            return result;
        }
        // Candidates at both heights share one uniform draw.
        Vector4 chosen = (Vector4) candidates[UnityEngine.Random.Range(0, candidates.length)];
        result.Push(this.P((int) chosen.x, (int) chosen.y, (int) chosen.z));
        // The second entry carries the chosen tile, with the orientation in z in place of the
        // height.
        result.Push(new Vector3(chosen.x, chosen.y, chosen.w));
        return result;
    }

    /// <summary>
    /// Builds four spots, one at the middle of each room side, each shifted by half of
    /// globalGameControls.boxSize along x or z and tagged in w with an orientation (180, 0, 270,
    /// 90). It then removes random entries until amount remain. An amount of 4 or more keeps all
    /// four, and 0 or less empties the list. Example: amount 1 removes three entries.
    /// </summary>
    public virtual Array GetSpikesRoomFancyFuseboxPositions(Room room, int amount)
    {
        Array positions = new Array();
        // room.sizeX / 2 is integer division before the cast, so sizeX 7 gives column originX + 3.
        Vector3 position = this.P(room.originX + Mathf.FloorToInt((float) (room.sizeX / 2)), room.originY, 1);
        // boxSize is read and multiplied through the runtime's late-bound property and operator
        // calls, then unboxed back to a float.
        position.x = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", position.x, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(this.globalGameControls, "boxSize"), 0.5f)));
        positions.Push(new Vector4(position.x, position.y, position.z, 180f));
        position = this.P(room.originX + Mathf.FloorToInt((float) (room.sizeX / 2)), (room.originY + room.sizeY) - 1, 1);
        position.x = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", position.x, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(this.globalGameControls, "boxSize"), 0.5f)));
        positions.Push(new Vector4(position.x, position.y, position.z, 0f));
        position = this.P(room.originX, room.originY + Mathf.FloorToInt((float) (room.sizeY / 2)), 1);
        position.z = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", position.z, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(this.globalGameControls, "boxSize"), 0.5f)));
        positions.Push(new Vector4(position.x, position.y, position.z, 270f));
        position = this.P((room.originX + room.sizeX) - 1, room.originY + Mathf.FloorToInt((float) (room.sizeY / 2)), 1);
        position.z = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", position.z, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(this.globalGameControls, "boxSize"), 0.5f)));
        positions.Push(new Vector4(position.x, position.y, position.z, 90f));
        int i = 0;
        // removeCount is negative when amount exceeds 4, so the loop body never runs, and the
        // length check stops the loop once the list is empty.
        int removeCount = positions.length - amount;
        while ((i < removeCount) && (positions.length > 0))
        {
            int index = UnityEngine.Random.Range(0, positions.length);
            positions.RemoveAt(index);
            i++;
        }
        return positions;
    }
}
