/*
 * Builds parts of a grid-based floor layout by writing into grids shared across this class:
 * upperGrid, ancGrid, groundLevelGrid, slopeGrid, addEnvFeaturesGrid and the Floor's grid,
 * indexGrid and secretPassageGrid. Line setters stamp a value along a straight run of tiles. Test
 * methods check a tile and the room covering it and return the room's arrayIndex or -1. Builders
 * choose random layouts for board shafts, ceremonial chambers and cell blocks, and store them in
 * room fields or in arrays the caller passes in. The secret passage builder also queues tiles in
 * tilesToClearInTheEnd and sets hasSecretPassageAlready.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
    /// <summary>
    /// Writes height into upperGrid for every tile from (originX, originY) to (endX, endY), with
    /// both ends included.
    /// </summary>
    public virtual void SetUpperGridLine(int originX, int originY, int endX, int endY, int height, int floorTypeIndex)
    {
        // Each axis of the step is clamped to -1, 0 or 1, so a run is walked one tile at a time
        // towards the end point.
        var direction = new Vector2(Mathf.Clamp(endX - originX, -1, 1), Mathf.Clamp(endY - originY, -1, 1));
        // Counts the ends as well. Example: origin (2,5) and end (2,8) give direction (0,1) and
        // tileLength 4, which covers tiles (2,5), (2,6), (2,7) and (2,8).
        var tileLength = Mathf.Abs(endX - originX) + Mathf.Abs(endY - originY) + 1;
        // With floorTypeIndex 0 the outer-edge test is skipped, so a run along the border gets no
        // ClearWindow calls.
        if (floorTypeIndex != 0)
        {
            // True when both ends sit on the same outer edge of upperGrid: column 0, row 0, the
            // last column or the last row.
            if (originX == 0 && endX == 0 || originY == 0 && endY == 0 || originX == upperGrid.GetLength(0) - 1 && endX == upperGrid.GetLength(0) - 1 || originY == upperGrid.GetLength(1) - 1 && endY == upperGrid.GetLength(1) - 1)
            {
                MonoBehaviour.print("__________________________CLEARING UPPER LINE FOR MMD or fd OUTER WALL");
                for (var i = 0; i < tileLength; i++)
                {
                    upperGrid[(int) (originX + direction.x * i), (int) (originY + direction.y * i)] = height;
                    // ClearWindow runs on the same tile right after its height is written, for
                    // edge runs only.
                    ClearWindow((int) (originX + direction.x * i), (int) (originY + direction.y * i));
                }
                // Returns early so the plain loop below does not write the same edge tiles a
                // second time.
                return;
            }
            for (var j = 0; j < tileLength; j++)
                    upperGrid[(int) (originX + direction.x * j), (int) (originY + direction.y * j)] = height;
        }
        else
        {
            for (var k = 0; k < tileLength; k++)
                upperGrid[(int) (originX + direction.x * k), (int) (originY + direction.y * k)] = height;
        }
    }

    /// <summary>
    /// Uses the same stepping as SetUpperGridLine, but writes a bool into ancGrid and has no edge
    /// case.
    /// </summary>
    public virtual void SetAncGridLine(int originX, int originY, int endX, int endY, bool state)
    {
        var direction = new Vector2(Mathf.Clamp(endX - originX, -1, 1), Mathf.Clamp(endY - originY, -1, 1));
        var tileLength = Mathf.Abs(endX - originX) + Mathf.Abs(endY - originY) + 1;

        for (var k = 0; k < tileLength; k++)
                ancGrid[(int) (originX + direction.x * k), (int) (originY + direction.y * k)] = state;
    }

    /// <summary>
    /// Pushes a board shaft description into array in this order: the entry rotation, a 0 or 1 for
    /// the first turn, one value from 0 to 3 for each level from 2 to height, and then the final
    /// exit rotation. Returns false without pushing anything when no corner is free.
    /// </summary>
    public virtual bool CreateBoardShaft(Floor floor, Room room, int height, UnityScript.Lang.Array array,
        bool entrancesDontMatter)
    {
        var newRotation = 0;
        var needsSpAccess = false;

        int boardExitRotation = 0;

        // When entrancesDontMatter is true the corner search is skipped, so the rotation stays 0
        // and needsSpAccess stays false.
        if (!entrancesDontMatter)
        {
            //choose corner

            if (!(EntranceNear(room.originX, room.originY + 2, floor) ||
                  TileIsNearSecretEntrance(floor, room.originX, room.originY + 2)))
            {
                // Corners are tried in the order (0,+2), (+2,+2), (+2,0), (0,0) from the room
                // origin. The first corner with no entrance or secret entrance near it gives
                // rotation 0, 90, 180 or 270.
                newRotation = 0;

                // needsSpAccess is set when the next corner in that cycle is also free of
                // entrances.
                if (!(EntranceNear(room.originX + 2, room.originY + 2, floor) ||
                      TileIsNearSecretEntrance(floor, room.originX + 2, room.originY + 2)))
                    needsSpAccess = true;
            }
            else if (!(EntranceNear(room.originX + 2, room.originY + 2, floor) ||
                       TileIsNearSecretEntrance(floor, room.originX + 2, room.originY + 2)))
            {
                newRotation = 90;

                if (!(EntranceNear(room.originX + 2, room.originY, floor) ||
                      TileIsNearSecretEntrance(floor, room.originX + 2, room.originY)))
                    needsSpAccess = true;
            }
            else if (!(EntranceNear(room.originX + 2, room.originY, floor) ||
                       TileIsNearSecretEntrance(floor, room.originX + 2, room.originY)))
            {
                newRotation = 180;

                if (!(EntranceNear(room.originX, room.originY, floor) ||
                      TileIsNearSecretEntrance(floor, room.originX, room.originY)))
                    needsSpAccess = true;
            }
            else if (!(EntranceNear(room.originX, room.originY, floor) ||
                       TileIsNearSecretEntrance(floor, room.originX, room.originY)))
            {
                newRotation = 270;

                if (!(EntranceNear(room.originX, room.originY + 2, floor) ||
                      TileIsNearSecretEntrance(floor, room.originX, room.originY + 2)))
                    needsSpAccess = true;
            }
            else
            {
                // All four corners are blocked, so a shared flag asks for the whole floor to be
                // generated again.
                rerollFloorGlobal = true;
                MonoBehaviour.print(
                    "TRIED CREATING BOARD SHAFT BUT FOUND ENTRANCES IN ALL CORNERS! REROLLING ENTIRE FLOOR LOL");
                return false;
            }
        }

        boardExitRotation = newRotation;

        // The entry rotation is pushed before boardExitRotation is changed by the turns below.
        array.Push(newRotation);

        // With needsSpAccess there is an even chance of pushing 0 and turning 90 or pushing 1 and
        // turning 180. Without it, the code always pushes 0 and turns 90.
        if (needsSpAccess)
            if (UnityEngine.Random.value < 0.5f)
            {
                array.Push(0);
                // Mathf.Repeat wraps the angle into the range 0 up to 360, so 270 + 90 becomes 0.
                boardExitRotation = (int) Mathf.Repeat(boardExitRotation + 90, 360);
            }
            else
            {
                array.Push(1);
                boardExitRotation = (int) Mathf.Repeat(boardExitRotation + 180, 360);
            }
        else
        {
            array.Push(0);
            boardExitRotation = (int) Mathf.Repeat(boardExitRotation + 90, 360);
        }

        var randomVal = 0;

        // Adds one random turn for each level above the first. When height is below 2 the loop
        // does not run.
        for (var k = 2; k < height + 1; k++)
        {
            randomVal = UnityEngine.Random.Range(0, 4);

            // Range(0, 4) gives 0 to 3, so a 180 turn has a 1 in 4 chance and a 90 turn has a 3 in
            // 4 chance. Example: entry 90 with no special access gives 180. Rolls 1 and then 3 at
            // height 3 give 270 and then 90, so the last value pushed is 90.
            if (randomVal != 3) boardExitRotation = (int) Mathf.Repeat(boardExitRotation + 90, 360);
            else boardExitRotation = (int) Mathf.Repeat(boardExitRotation + 180, 360);

            array.Push(randomVal);
        }

        array.Push(boardExitRotation);

        return true;
    }

    /// <summary>
    /// Checks whether a sizeX by sizeY block starting at (x, y) fits inside floor.grid and covers
    /// only free tiles.
    /// </summary>
    public virtual bool IsRoomForSideShaft(Floor floor, int x, int y, int sizeX, int sizeY)
    {
        // Column 0 and row 0 are rejected as a start, as is any start outside the grid.
        if (x >= floor.grid.GetLength(0) || x <= 0)
        {
            return false;
        }

        if (y >= floor.grid.GetLength(1) || y <= 0)
        {
            return false;
        }

        // The far corner of the block must also lie inside the grid, so no tile lookup below can
        // go out of range.
        if (x + sizeX - 1 >= floor.grid.GetLength(0))
        {
            return false;
        }

        if (y + sizeY - 1 >= floor.grid.GetLength(1))
        {
            return false;
        }

        Room room = null;

        for (var xx = 0; xx < sizeX; xx++)
        for (var yy = 0; yy < sizeY; yy++)
        {
            // A tile is blocked if it already has an upper level, ground level or slope, or if its
            // floor.grid value is 10.
            if (upperGrid[x + xx, y + yy] > 0)
            {
                return false;
            }

            if (groundLevelGrid[x + xx, y + yy] > 0)
            {
                return false;
            }

            if (slopeGrid[x + xx, y + yy] > 0)
            {
                return false;
            }

            if (floor.grid[x + xx, y + yy] == 10)
            {
                return false;
            }

            // Tiles of type 3 are allowed only when the room that owns them, found through
            // indexGrid, has Cave architecture.
            if (floor.grid[x + xx, y + yy] == 3)
            {
                room = floor.rooms[floor.indexGrid[x + xx, y + yy]];

                if (room.detailType.architectureType != ArchitectureType.Cave)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the arrayIndex of a room that starts exactly at (x, y), is 3 by 5 when longNotWide
    /// is true or 5 by 3 when it is false, and has TortureChamber or MiniMaze architecture. Any
    /// other case returns -1.
    /// </summary>
    public virtual int Is3x5GrateroomableHere(Floor floor, int x, int y, bool longNotWide)
    {
        if (x >= floor.grid.GetLength(0) || x <= 0)
        {
            return -1;
        }

        if (y >= floor.grid.GetLength(1) || y <= 0)
        {
            return -1;
        }

        // Only the origin tile's upperGrid value is checked, not the rest of the room.
        if ((int) upperGrid[x, y] > 0)
        {
            return -1;
        }

        if (floor.grid[x, y] == 3)
        {
            var room = floor.rooms[floor.indexGrid[x, y]];

            // Rooms with any of these four skull variants are rejected.
            if (room.gameplayVariant == Variant.MageAndSkulls || room.gameplayVariant == Variant.MeleeAndSkulls || room.gameplayVariant == Variant.TurretsAndSkulls || room.gameplayVariant == Variant.SkullsOnly)
            {
                return -1;
            }

            // (x, y) must be the room's origin, so a room is found only from its corner tile and
            // never from its inner tiles.
            if (room.originX != x || room.originY != y)
            {
                return -1;
            }

            if (room.sizeX + room.sizeY != 8)
            {
                return -1;
            }

            if (longNotWide)
            {
                if (room.sizeX != 3 || room.sizeY != 5)
                {
                    return -1;
                }
            }
            else
            {
                if (room.sizeX != 5 || room.sizeY != 3)
                {
                    return -1;
                }
            }

            return room.detailType.architectureType == ArchitectureType.TortureChamber || room.detailType.architectureType == ArchitectureType.MiniMaze ? room.arrayIndex : -1;
        }

        return -1;
    }

    /// <summary>
    /// Returns a room's arrayIndex when (x, y) is its origin and it qualifies as a spikes enclave.
    /// Otherwise returns -1.
    /// </summary>
    public virtual int Is3x3EnclaveSpikesRoomHere(Floor floor, int x, int y)
    {
        if (x >= floor.grid.GetLength(0) || x <= 0)
        {
            return -1;
        }

        if (y >= floor.grid.GetLength(1) || y <= 0)
        {
            return -1;
        }

        if (floor.grid[x, y] == 3)
        {
            var room = floor.rooms[floor.indexGrid[x, y]];
            
            if (room.originX != x || room.originY != y)
            {
                return -1;
            }

            // Qualifies when the architecture is SpikesRoom, sizeX + sizeY is 6, auxArray is null
            // or empty, and targetWalkerThrough is true. Only the sum of the sizes is tested.
            return room.detailType.architectureType == ArchitectureType.SpikesRoom &&
                   room.sizeX + room.sizeY == 6
                ? room.auxArray != null && (int) room.auxArray.length > 0 ? -1 :
                room.targetWalkerThrough ? room.arrayIndex : -1
                : -1;
        }
        
        return -1;
    }

    /// <summary>
    /// Fills room.miniMaze with random flags whose layout depends on the room's size sum. Returns
    /// (2, 2) for rooms whose sum is neither 8 nor 6, and (-1, -1) in every other case.
    /// </summary>
    public virtual Vector2 CreateCeremonialChamber(Floor floor, Room room, bool isTreasureRoom)
    {
        var hasWater = false;
        var xy = new Vector2(-1, -1);
        
        if (room.sizeX + room.sizeY == 8)
        {
            // The rate is read by property name from globalGameControls through the Boo runtime,
            // then compared with Random.value. The flag is true with a probability equal to that
            // rate.
            hasWater = RuntimeServices.UnboxBoolean(RuntimeServices.InvokeBinaryOperator("op_LessThan",
                UnityEngine.Random.value, UnityRuntimeServices.GetProperty(globalGameControls, "cCLaneIsWaterRate")));
            // For a size sum of 8, miniMaze is 1 by 4. Slots 0 to 2 hold a lava spout flag for
            // each lane tile, and slot 3 holds the water flag.
            room.miniMaze = (bool[,]) System.Array.CreateInstance(typeof(bool), 1, 4);
            room.miniMaze[0, 3] = hasWater;
            
            for (var j = 0; j < 3; j++)
            {
                if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan",
                        UnityEngine.Random.value, UnityRuntimeServices.GetProperty(globalGameControls, "cCLaneLavaSpoutRate"))))
                {
                    room.miniMaze[0, j] = true;

                    // Each spout also puts a 2 into objectGrid on the room's middle line, one cell
                    // per lane step: the lane runs along y when sizeX is 3 and along x otherwise.
                    if (room.sizeX == 3) room.objectGrid[1, 1 + j] = 2;
                    else room.objectGrid[1 + j, 1] = 2;
                }
                else
                    room.miniMaze[0, j] = false;
            }
        }
        else if (room.sizeY + room.sizeX == 6)
        {
            hasWater = RuntimeServices.UnboxBoolean(RuntimeServices.InvokeBinaryOperator("op_LessThan",
                UnityEngine.Random.value, UnityRuntimeServices.GetProperty(globalGameControls, "cCSmallIsWaterRate")));
            // For a size sum of 6, miniMaze is 1 by 1 and holds only the water flag.
            room.miniMaze = (bool[,]) System.Array.CreateInstance(typeof(bool), 1, 1);
            room.miniMaze[0, 0] = hasWater;
        }
        else
        {
            hasWater = RuntimeServices.UnboxBoolean(RuntimeServices.InvokeBinaryOperator("op_LessThan",
                UnityEngine.Random.value, UnityRuntimeServices.GetProperty(globalGameControls, "cCBigIsWaterRate")));
            // For larger rooms miniMaze is 2 by 3. Slot [0,2] is the water flag, the 2 by 2 block
            // [0..1, 0..1] holds screen flags, and [1,2] marks a treasure room.
            room.miniMaze = (bool[,]) System.Array.CreateInstance(typeof(bool), 2, 3);
            room.miniMaze[0, 2] = hasWater;
            // Counts the screen flags set so far. Each further flag needs the count to be below 4.
            var thingy = 0;
            
            // In a treasure room no screen flags are rolled, so the 2 by 2 block stays false.
            for (var m = 0; m < 2; m++)
            for (var n = 0; n < 2; n++)
                if (!isTreasureRoom)
                {
                    room.miniMaze[m, n] = RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan",
                        UnityEngine.Random.value, UnityRuntimeServices.GetProperty(globalGameControls, "cCScreenRate")))
                        ? thingy < 4
                        : false;
                    if (room.miniMaze[m, n]) thingy++;
                }

            if (isTreasureRoom) room.miniMaze[1, 2] = true;
            xy = new Vector2(2, 2);
        }
        
        return xy;
    }

    /// <summary>
    /// Carves a secret passage that starts from a tile of value 4 next to (exitX, exitY). The
    /// passage runs straight through value-4 tiles, perpendicular to the exit side, and ends beside
    /// a tile of another room. On success it records the passage in secretPassageGrid and queues
    /// both openings in tilesToClearInTheEnd. Returns false when no route or room is found.
    /// </summary>
    public virtual bool CreateSecretPassageCellBlock(int exitX, int exitY, Floor floor)
    {
        // Remembers which room the exit tile belongs to, so that the passage cannot lead back into
        // that same room.
        var exitRoom = floor.indexGrid[exitX, exitY];
        
        Vector2 actualExit;
        Vector4 actualEntrance;
        
        var entrances = new UnityScript.Lang.Array();
        var directions = new UnityScript.Lang.Array();

        // Each candidate is stored as (x, y, code, rotation). The neighbour above the exit gets
        // (9, 0), the one to the right (10, 90), the one below (7, 180) and the one to the left
        // (8, 270).
        MonoBehaviour.print("Attempting to create a secret passage (CellBlock)");
        

        //start with all potential entrances, and pick one at random.
        if (floor.grid[exitX, exitY + 1] == 4) //4 is CellBlock exactly. Let's double check.
            entrances.Push(new Vector4(exitX, exitY + 1, 9, 0));
        if (floor.grid[exitX + 1, exitY] == 4)
            entrances.Push(new Vector4(exitX + 1, exitY, 10, 90));
        if (floor.grid[exitX, exitY - 1] == 4)
            entrances.Push(new Vector4(exitX, exitY - 1, 7, 180));
        if (floor.grid[exitX - 1, exitY] == 4)
            entrances.Push(new Vector4(exitX - 1, exitY, 8, 270));

        // Picks one candidate at random. The code expects at least one of the four neighbours to
        // have value 4, and expects those neighbours to lie inside the grid.
        actualEntrance = (Vector4) entrances[UnityEngine.Random.Range(0, entrances.length)];

        //start by checking if it's even possible to create a tunnel from this point.
        if (actualEntrance.y < floor.grid.GetLength(1) - 1 &&
            floor.grid[(int) actualEntrance.x, (int) actualEntrance.y + 1] == 4 &&
            actualEntrance.z != 9 && actualEntrance.z != 7)
            directions.Push(new Vector2(0, 1));
        // Only directions perpendicular to the line from exit to entrance are kept. Codes 9 and 7
        // rule out vertical moves, and codes 8 and 10 rule out horizontal moves. This leaves at
        // most two directions, which matches the two slots in options.
        if (actualEntrance.x < floor.grid.GetLength(0) - 1 &&
            floor.grid[(int) actualEntrance.x + 1, (int) actualEntrance.y] == 4 &&
            actualEntrance.z != 8 && actualEntrance.z != 10)
            directions.Push(new Vector2(1, 0));

        if (actualEntrance.y > 0 && floor.grid[(int) actualEntrance.x, (int) actualEntrance.y - 1] == 4 &&
            actualEntrance.z != 9 && actualEntrance.z != 7)
            directions.Push(new Vector2(0, -1));
        if (actualEntrance.x > 0 && floor.grid[(int) actualEntrance.x - 1, (int) actualEntrance.y] == 4 &&
            actualEntrance.z != 8 && actualEntrance.z != 10)
            directions.Push(new Vector2(-1, 0));

        //if none of those cases return true, we can't create the tunnel from this spot. Skip the rest of this code.
        if ((int) directions.length == 0)
            return false;

        int entLimit;
        int i;
        int xx, yy;
        // options[i] collects (tunnel tile x, tunnel tile y, room tile x, room tile y) for each
        // possible end point along directions[i].
        var options = new UnityScript.Lang.Array[]
            {new UnityScript.Lang.Array(), new UnityScript.Lang.Array()};
        var tunnelPath = new UnityScript.Lang.Array[] {new UnityScript.Lang.Array(), new UnityScript.Lang.Array()};

        // Swaps x and y of the first direction to get the axis across the tunnel. Both kept
        // directions lie on the same axis, so this cross axis serves for either of them.
        Vector2 secondaryDirection = new Vector2(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(directions[0], "y")), RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(directions[0], "x")));

        for (i = 0; i < directions.length; i++)
        {
            entLimit = 100;
            
            if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(directions[i], "x"), 0) &&
                RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(directions[i], "y"), 0))
            {
                MonoBehaviour.print("Something went wrong when attempting to create a secret passage.");
                return false;
            }
            
            // Walks up to 99 tiles out from the entrance. The walk stops when it reaches the grid
            // border, when the next tile is not 4, or when upperGrid at the current tile is 1.
            for (var j = 1; j < entLimit; j++)
            {
                xx = RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Addition", actualEntrance.x,
                    RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(directions[i], "x"), j)));
                yy = RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Addition", actualEntrance.y,
                    RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(directions[i], "y"), j)));

                if (xx > 0 && xx < floor.grid.GetLength(0) - 1 && yy > 0 && yy < floor.grid.GetLength(1) - 1)
                {
                    if ((int) floor.grid[
                            RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Addition", xx,
                                UnityRuntimeServices.GetProperty(directions[i], "x"))),
                            RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Addition", yy,
                                UnityRuntimeServices.GetProperty(directions[i], "y")))] == 4 &&
                        (int) upperGrid[xx, yy] != 1)
                    {
                        // A tile on either side of the tunnel, across its axis, becomes an end
                        // option when it is a room tile (value 3) of another room and
                        // TileWorksForSPEntrance accepts it.
                        if (floor.grid[(int) (xx + secondaryDirection.x), (int) (yy + secondaryDirection.y)] == 3 &&
                            floor.indexGrid[(int) (xx + secondaryDirection.x), (int) (yy + secondaryDirection.y)] !=
                            exitRoom && TileWorksForSPEntrance(floor, (int) (xx + secondaryDirection.x),
                                (int) (yy + secondaryDirection.y)))
                            options[i].Push(new Vector4(xx, yy, xx + secondaryDirection.x,
                                yy + secondaryDirection.y));

                        if (floor.grid[(int) (xx - secondaryDirection.x), (int) (yy - secondaryDirection.y)] == 3 &&
                            floor.indexGrid[(int) (xx - secondaryDirection.x), (int) (yy - secondaryDirection.y)] !=
                            exitRoom && TileWorksForSPEntrance(floor, (int) (xx - secondaryDirection.x),
                                (int) (yy - secondaryDirection.y)))
                            options[i].Push(new Vector4(xx, yy, xx - secondaryDirection.x,
                                yy - secondaryDirection.y));

                        tunnelPath[i].Push(new Vector2(xx, yy)); 
                    }
                    else break;
                }
                else break;
            }
        }

         Vector4 chosenEntrance = new Vector4();

        var possible0 = options[0].length > 0;
        var possible1 = options[1].length > 0;

        var chosenDirection = 0;

        Vector2 chosenDirectionVector = Vector2.zero;

        // When both directions have options, the direction is picked first with even odds and then
        // an option within it. The direction is not weighted by how many options it has.
        if (possible0 && possible1)
        {
            chosenDirection = UnityEngine.Random.Range(0, 2);
            chosenEntrance = (Vector4) options[chosenDirection][UnityEngine.Random.Range(0, options[chosenDirection].length)];
        }
        else if (possible0)
        {
            chosenEntrance = (Vector4) options[0][UnityEngine.Random.Range(0, options[0].length)];
        }
        else if (possible1)
        {
            chosenEntrance = (Vector4) options[1][UnityEngine.Random.Range(0, options[1].length)];
        }
        else return false;


        //determine which direction was chose for this. Since these are 2D, it's pretty simple.
        if (chosenEntrance.x != actualEntrance.x)
        {
            if (chosenEntrance.x > actualEntrance.x)
                chosenDirectionVector = new Vector2(1, 0);
            else chosenDirectionVector = new Vector2(-1, 0);
        }
        else
        {
            if (chosenEntrance.y > actualEntrance.y)
                chosenDirectionVector = new Vector2(0, 1);
            else chosenDirectionVector = new Vector2(0, -1);
        }


        if (chosenDirectionVector.x == 0 && chosenDirectionVector.y == 0)
        {
            print("no actual direction");
            return false;
        }

        // The first passage tile keeps the code of its side (9, 10, 7 or 8).
        floor.secretPassageGrid[(int) actualEntrance.x, (int) actualEntrance.y] = (int) actualEntrance.z;

        var actualCheckX = -1;
        var actualCheckY = -1;
        var safeguardCounter = 0;
        
        // Fills each tile strictly between the entrance and the chosen end: 6 for a horizontal run
        // and 5 for a vertical one. The counter limit of 210 and the bound of 100 make the loop
        // exit if the end tile is never reached.
        if (chosenDirectionVector.x != 0)
        {
            actualCheckY = (int) actualEntrance.y;
            actualCheckX = (int) (actualEntrance.x + chosenDirectionVector.x);
            while (Mathf.Abs(actualCheckX) < 100 && (actualCheckX != chosenEntrance.x || actualCheckY != chosenEntrance.y))
            {
                safeguardCounter++;
                if (safeguardCounter > 210)
                {
                    MonoBehaviour.print("CreateSecretPassageCellBlock almost did an infinite loop - xs: " + actualCheckX +
                                        " | ys: " + actualCheckY + "  ,  exitActual: " + actualEntrance +
                                        "  ,  actualEntrance: " + chosenEntrance + "  ,  actualDirection: " + chosenDirectionVector);

                    return false;
                }

                if (actualCheckX < 0 || actualCheckX > floor.grid.GetLength(0))
                {
                    print("end of grid x");
                    return false;
                }
                
                floor.secretPassageGrid[actualCheckX, actualCheckY] = 6;

                actualCheckX += (int) chosenDirectionVector.x;
            }
        }
        else
        {
            actualCheckX = (int) actualEntrance.x;
            actualCheckY = (int) (actualEntrance.y + chosenDirectionVector.y);
            while (Mathf.Abs(actualCheckY) < 100 && (actualCheckX != chosenEntrance.x || actualCheckY != chosenEntrance.y))
            {
                safeguardCounter++;
                if (safeguardCounter > 210)
                {
                    MonoBehaviour.print("CreateSecretPassageCellBlock almost did an infinite loop - xs: " + actualCheckX +
                                        " | ys: " + actualCheckY + "  ,  exitActual: " + actualEntrance +
                                        "  ,  actualEntrance: " + chosenEntrance + "  ,  actualDirection: " + chosenDirectionVector);

                    return false;
                }

                if (actualCheckY < 0 || actualCheckY > floor.grid.GetLength(1))
                {
                    print("end of grid y");
                    return false;
                }
                
                floor.secretPassageGrid[actualCheckX, actualCheckY] = 5;

                actualCheckY += (int) chosenDirectionVector.y;
            }
        }

        actualExit =
            new Vector2( chosenEntrance.z,chosenEntrance.w);

        // Marks the end tile by the side its room tile lies on and queues the room tile for
        // clearing. The room to +x gives 2 and 270, to -x gives 4 and 90, to +y gives 1 and 180,
        // and to -y gives 3 and 0.
        if (chosenEntrance.z != chosenEntrance.x)
        {
            if (chosenEntrance.z > chosenEntrance.x)
            {
                floor.secretPassageGrid[(int) chosenEntrance.x, (int) chosenEntrance.y] = 2;
                tilesToClearInTheEnd.Push(new Vector3(actualExit.x, actualExit.y, 270)); //rot 270
            }
            else
            {
                floor.secretPassageGrid[(int) chosenEntrance.x, (int) chosenEntrance.y] = 4;
                tilesToClearInTheEnd.Push(new Vector3(actualExit.x, actualExit.y, 90));
            }
        }
        else
        {
            if (chosenEntrance.w > chosenEntrance.y)
            {
                floor.secretPassageGrid[(int) chosenEntrance.x, (int) chosenEntrance.y] = 1;
                tilesToClearInTheEnd.Push(new Vector3(actualExit.x, actualExit.y, 180));
            }
            else
            {
                floor.secretPassageGrid[(int) chosenEntrance.x, (int) chosenEntrance.y] = 3;
                tilesToClearInTheEnd.Push(new Vector3(actualExit.x, actualExit.y, 0));
            }
        }

        // The exit tile is queued with the entrance's rotation and then marked 11. Example: with
        // the exit at (10,10) and a 4 at (11,10), the entrance is (11,10,10,90). Walking up with
        // an end at (11,13) next to room tile (12,13) writes 10, 5, 5 and 2 up the column, and
        // queues (12,13,270) and (10,10,90).
        tilesToClearInTheEnd.Push(new Vector3(exitX, exitY, actualEntrance.w));

        floor.secretPassageGrid[exitX, exitY] = 11;

        hasSecretPassageAlready = true;

        MonoBehaviour.print("Made secret passage.");

        // Flags the room entered at the far end, not the exit room.
        floor.rooms[(int) floor.indexGrid[(int) chosenEntrance.z, (int) chosenEntrance.w]].hasSecretOpenings = true;
        
        return true;
    }
    
    /// <summary>
    /// Decides by the room's architecture whether tile (x, y) may hold a secret passage opening.
    /// </summary>
    public virtual bool TileWorksForSPEntrance(Floor floor, int x, int y)
    {
        var room = floor.rooms[floor.indexGrid[x, y]];

        // Caves never accept an opening. Chasms accept one only where groundLevelGrid is 0. Altar
        // rooms accept one only where both absolute x and y are odd.
        if (room.detailType.architectureType == ArchitectureType.Cave)
            return false;
        if (room.detailType.architectureType == ArchitectureType.Chasms)
            return groundLevelGrid[x, y] == 0;
        if (room.detailType.architectureType == ArchitectureType.AltarRoom)
            return x % 2 == 1 && y % 2 == 1;
        // Master rooms need the tile's offset from the room origin to be in range, and both
        // masterGrid and masterStairsGrid to be 0 at that offset.
        if (room.detailType.architectureType == ArchitectureType.MasterRoom)
            return (x - room.originX >= 0 && x - room.originX <= room.sizeX &&
                    y - room.originY >= 0 && y - room.originY <= room.sizeY) &&
                   room.masterGrid[x - room.originX, y - room.originY] == 0 &&
                   room.masterStairsGrid[x - room.originX, y - room.originY] == 0;

        return true;
    }

    /// <summary>
    /// Lays out a cell block on the room's left and right columns. It pairs some adjacent cells in
    /// room.extraGrid, marks door positions in objectGrid, and returns the local position of one
    /// door. A door in the second cell of a pair is preferred.
    /// </summary>
    public virtual Vector2 CreateCellBlock(Floor floor, Room room, int[,] objectGrid)
    {
        // Both grids use room-local coordinates with the same size as the room. extraGrid starts
        // at (0,0), so x <= 0 means a cell is not yet paired.
        room.extraGrid = (Vector2[,]) System.Array.CreateInstance(typeof(Vector2), room.sizeX, room.sizeY);
        room.miniMaze = (bool[,]) System.Array.CreateInstance(typeof(bool), room.sizeX, room.sizeY);

        var doorSpawnTend = UnityEngine.Random.Range(0, Mathf.RoundToInt(room.sizeY * 0.666f));

        var xx = 0;
        // Each eligible pair forms with a 30% chance.
        var chanceToLock = 0.3f;

        // Only inner rows are visited, so the y - 1 and y + 1 cells used below stay inside the
        // room.
        for (var y = room.originY + 1; y < room.originY + room.sizeY - 1; y++)
        {
            xx = room.originX;
            if (!EntranceNear(xx, y, floor))
            {
                if (room.extraGrid[xx - room.originX, y - room.originY].x <= 0)
                {
                    if (!EntranceNear(xx, y - 1, floor))
                    {
                        if (room.extraGrid[xx - room.originX, y - 1 - room.originY].x <= 0)
                        {
                            if ((float) UnityEngine.Random.value < chanceToLock)
                            {
                                // A pair stores x = 1 in one cell and x = 2 in the other. The y
                                // value in each cell is the row offset to its partner: -1 points
                                // down and +1 points up.
                                room.extraGrid[xx - room.originX, y - room.originY] = new Vector2(1, -1);
                                room.extraGrid[xx - room.originX, y - 1 - room.originY] = new Vector2(2, 1);
                            }
                        }
                    }
                    else if (!EntranceNear(xx, y + 1, floor))
                    {
                        if (room.extraGrid[xx - room.originX, y - 1 - room.originY].x <= 0)
                        {
                            if ((float) UnityEngine.Random.value < chanceToLock)
                            {
                                room.extraGrid[xx - room.originX, y - room.originY] = new Vector2(1, 1);
                                room.extraGrid[xx - room.originX, y + 1 - room.originY] = new Vector2(2, -1);
                            }
                        }
                    }
                }
            }

            // Repeats the same pairing on the rightmost column.
            xx = room.originX + room.sizeX - 1;
            
            if (!EntranceNear(xx, y, floor))
            {
                if (room.extraGrid[xx - room.originX, y - room.originY].x <= 0)
                {
                    if (!EntranceNear(xx, y - 1, floor))
                    {
                        if (room.extraGrid[xx - room.originX, y - 1 - room.originY].x <= 0)
                        {
                            if ((float) UnityEngine.Random.value < chanceToLock)
                            {
                                room.extraGrid[xx - room.originX, y - room.originY] = new Vector2(1, -1);
                                room.extraGrid[xx - room.originX, y - 1 - room.originY] = new Vector2(2, 1);
                            }
                        }
                    }
                    else if (!EntranceNear(xx, y + 1, floor))
                    {
                        if (room.extraGrid[xx - room.originX, y - 1 - room.originY].x <= 0)
                        {
                            if ((float) UnityEngine.Random.value < chanceToLock)
                            {
                                room.extraGrid[xx - room.originX, y - room.originY] = new Vector2(1, 1);
                                room.extraGrid[xx - room.originX, y + 1 - room.originY] = new Vector2(2, -1);
                            }
                        }
                    }
                }
            }
        }
        
        var availableDoorsShift = new UnityScript.Lang.Array();
        
        // Every row of both side columns that has no nearby entrance and whose addEnvFeaturesGrid
        // is not -1 gets a door (objectGrid value 2) and becomes a candidate.
        for (var i = 0; i < room.sizeY; i++)
        {
            if (!EntranceNear(room.originX, room.originY + i, floor) &&
                addEnvFeaturesGrid[room.originX, room.originY + i] != -1)
            {
                objectGrid[0, i] = 2;
                availableDoorsShift.Push(new Vector2(0, i));
            }
            
            if (!EntranceNear(room.originX + room.sizeX - 1, room.originY + i, floor) &&
                addEnvFeaturesGrid[room.originX + room.sizeX - 1, room.originY + i] != -1)
            {
                objectGrid[room.sizeX - 1, i] = 2;
                availableDoorsShift.Push(new Vector2(room.sizeX - 1, i));
            }
        }
        
        var downgradedAvailableDoors = new UnityScript.Lang.Array();

        // Keeps only the candidates that are the second cell of a pair (extraGrid.x equal to 2).
        for (var v = 0; v < availableDoorsShift.length; v++)
        {
            if (room.extraGrid[
                RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(availableDoorsShift[v], "x")),
                RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(availableDoorsShift[v], "y"))].x == 2)
            {
                downgradedAvailableDoors.Push(availableDoorsShift[v]);
            }
        }

        // Picks at random from the second cells if there are any, and otherwise from all
        // candidates. The code expects at least one candidate.
        return downgradedAvailableDoors.length > 0
            ? (Vector2) downgradedAvailableDoors[UnityEngine.Random.Range(0, downgradedAvailableDoors.length)]
            : (Vector2) availableDoorsShift[UnityEngine.Random.Range(0, availableDoorsShift.length)];
    }

    
    /// <summary>
    /// Given a local cell, returns its paired partner by following the stored y offset. An offset
    /// of 1 gives the cell above, and any other offset gives the cell below. An unpaired cell is
    /// returned as it is.
    /// </summary>
    public virtual Vector2 GetCellDoorToBeLocked(Room room, Vector2 pRE)
    {
        return room.extraGrid[(int) pRE.x, (int) pRE.y].x > 0
            ? (int) room.extraGrid[(int) pRE.x, (int) pRE.y].y != 1
                ? new Vector2(pRE.x, pRE.y - 1)
                : new Vector2(pRE.x, pRE.y + 1)
            : pRE;
    }

    /// <summary>
    /// Returns cobweb spots as (local x, local y, rotation). Inner grid points get both 0 and 90,
    /// the x = 0 edge gets 0, and the y = 0 edge gets 90. A 3 by 3 room yields 8 + 2 + 2 = 12
    /// entries.
    /// </summary>
    public virtual UnityScript.Lang.Array GetCobwebLocations(Room room)
    {
        var positions = new UnityScript.Lang.Array();

        for (var x = 1; x < room.sizeX; x++)
        for (var y = 1; y < room.sizeY; y++)
        {
            positions.Push(new Vector3(x, y, 0));
            positions.Push(new Vector3(x, y, 90));
        }

        for (var y2 = 1; y2 < room.sizeY; y2++) positions.Push(new Vector3(0, y2, 0));

        for (var x2 = 1; x2 < room.sizeX; x2++) positions.Push(new Vector3(x2, 0, 90));

        return positions;
    }

    /// <summary>
    /// Faces an altar towards a random neighbouring tile of type 3 or 5: +y gives 0, +x gives 90,
    /// -y gives 180 and -x gives 270. The tile must not be on the grid border, and at least one
    /// neighbour must match.
    /// </summary>
    public virtual Quaternion GetAltarRotation(Floor floor, int x, int y)
    {
        var choices = new UnityScript.Lang.Array();
        if ((int) floor.grid[x, y + 1] == 3 || (int) floor.grid[x, y + 1] == 5) choices.Push(0);
        if ((int) floor.grid[x + 1, y] == 3 || (int) floor.grid[x + 1, y] == 5) choices.Push(90);
        if ((int) floor.grid[x, y - 1] == 3 || (int) floor.grid[x, y - 1] == 5) choices.Push(180);
        if ((int) floor.grid[x - 1, y] == 3 || (int) floor.grid[x - 1, y] == 5) choices.Push(270);

        // Turns the chosen angle into a rotation about the Y axis only.
        return Quaternion.Euler(0, RuntimeServices.UnboxSingle(choices[UnityEngine.Random.Range(0, choices.length)]), 0);
    }
}
