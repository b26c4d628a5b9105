/*
 * Finds where a floor's enclave, the rooms and corridors flood-marked with targetWalkerThrough,
 * can be joined to the part the exit walk reached (exitWalkerThrough). It also places the save
 * console, the item hatch and the prisoner chute on tiles that face a wall. ConnectedEnclave picks
 * a room the exit walk never reached and marks everything linked to it through TargetWalkerRoom
 * and TargetWalkerCorridor. AnnexEnclave then looks for a cell between a marked area and an
 * exit-reached room or corridor and returns it as x, z and a facing angle. The placement methods
 * draw tiles with GetRandomTile and ask WallOrientation for a usable facing. All of them read and
 * write the component's shared grids (slopeGrid, groundLevelGrid, noUpperWallGrid,
 * addEnvFeaturesGrid, mapTilesAux).
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

public partial class WorldFunctions : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Returns the cell that joins an enclave area to an exit-reached neighbour as (x, z, angle),
    /// or (-1, -1, -1) when none qualifies. The first pass walks the walls of each marked room. The
    /// second pass runs only if the first found nothing and starts from marked corridor cells. The
    /// angle points from the marked side toward the neighbour: 0 for +z, 90 for +x, 180 for -z, 270
    /// for -x. Both walker flags must already be set before this is called.
    /// </summary>
    public virtual Vector3 AnnexEnclave(Floor floor)
    {
        Vector3 newPos = new Vector3();
        bool success = false;
        int indx = 0;
        Room currentRoom = null;
        bool passesMiniMaze = false;
        bool passage = false;

        // The loop stops once success is set, but only after both wall loops of the current room
        // have run. A match from the side-wall loop can therefore replace one found on the top or
        // bottom walls of the same room.
        for (int i = 0; i < floor.rooms.Length && !success; i += 1)
        {
            currentRoom = floor.rooms[i];
            // Library rooms whose auxArray[0] has element 0 equal to 2 are passed over here, and
            // the same test rules them out as neighbours below. The element is read through the
            // Boo runtime's late-bound indexing because auxArray holds untyped values.
            if (currentRoom.detailType.architectureType == ArchitectureType.Library && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(currentRoom.auxArray[0], string.Empty, new object[] { 0 }), 2))
            {
            }
            else if (currentRoom.targetWalkerThrough && currentRoom.type != RoomType.Special && currentRoom.detailType.architectureType != ArchitectureType.FallingCeiling)
            {
                // Only marked rooms that are neither Special nor FallingCeiling get here. For Cave
                // rooms, passage copies the miniMaze value at the edge tile, and a true value
                // blocks a join into a room but not into a corridor.
                passesMiniMaze = false;
                if (currentRoom.detailType.architectureType == ArchitectureType.Cave) passesMiniMaze = true;
                // Steps two tiles at a time along the top and bottom walls, so with originX 5 and
                // sizeX 6 the columns tried are 5, 7 and 9. The cell one row outside (originY - 1)
                // is the candidate wall cell, and the cell two rows out is what lies beyond it.
                for (int x = currentRoom.originX; x < currentRoom.originX + currentRoom.sizeX; x += 2)
                {
                    // The outside cell must hold no secret passage (a value of 0 or below), and
                    // the room's own edge tile must not carry object value 100.
                    if (floor.secretPassageGrid[x, currentRoom.originY - 1] <= 0 && currentRoom.objectGrid[x-currentRoom.originX, 0] != 100)
                    {
                        passage = false;
                        if (passesMiniMaze)
                        {
                            passage = true;
                            if (!currentRoom.miniMaze[x-currentRoom.originX, 0]) passage = false;
                        }
                        // Requires originY - 2 to be at least 1, which keeps the row two cells out
                        // inside the grid.
                        if (currentRoom.originY - 2 > 0)
                        {

                            // When the room has a masterGrid, a non-zero entry at the edge tile
                            // blocks this side. Without a masterGrid nothing is blocked here.
                            bool active = false;
                            if (currentRoom.masterGrid != null)
                            {
                                active = true;
                                if (currentRoom.masterGrid[x-currentRoom.originX, 0] == 0) active = false;
                            }
                            if (!active)
                            {
                                if (floor.grid[x, currentRoom.originY - 2] == 3)//a room
                                {
                                    indx = floor.indexGrid[x, currentRoom.originY - 2];

                                    // A neighbouring room qualifies only if all of these hold: the
                                    // exit walk reached it, the Cave maze does not block this
                                    // tile, its facing edge tile (its last row, since it lies
                                    // below) has no object value 100, it is not a Library with the
                                    // aux value 2, and MasterRoomHasAccess allows the cell two
                                    // rows out at level 0.
                                    if (floor.rooms[indx].exitWalkerThrough && !passage && floor.rooms[indx].objectGrid[x - floor.rooms[indx].originX, floor.rooms[indx].sizeY-1] != 100)
                                            if (floor.rooms[indx].detailType.architectureType != ArchitectureType.Library || !RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(floor.rooms[indx].auxArray[0], string.Empty, new object[] { 0 }), 2))
                                                if (MasterRoomHasAccess(floor.rooms[indx],x, currentRoom.originY - 2, 0))
                                    {
                                                {
                                                    success = true;
                                                    // The result is the cell between the two rooms,
                                                    // facing 180 toward -z. The break leaves only the
                                                    // column loop.
                                                    newPos = new Vector3(x, currentRoom.originY - 1, 180);
                                                    break;
                                                }
                                    }
                                }
                                else
                            if (floor.grid[x, currentRoom.originY - 2] == 6)//a corridor
                                {
                                    indx = floor.indexGrid[x, currentRoom.originY - 2];
                                    // A corridor neighbour must have been reached by the exit
                                    // walk. RoomHasAccessToLevel must also accept the room's edge
                                    // tile and the corridor cell at that cell's ground level,
                                    // which can only pass when that level is 0. The Cave maze flag
                                    // is not consulted on this branch.
                                    if (floor.corridors[indx].exitWalkerThrough && RoomHasAccessToLevel(currentRoom, x, currentRoom.originY, groundLevelGrid[x, currentRoom.originY - 2], x, currentRoom.originY - 2))
                                    {
                                        success = true;
                                        newPos = new Vector3(x, currentRoom.originY - 1, 180);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Mirror test on the far wall. The cell at row originY + sizeY is the
                    // candidate, the room's last row is its edge tile, and the neighbour's first
                    // row is the facing edge.
                    if (floor.secretPassageGrid[x, currentRoom.originY + currentRoom.sizeY] <= 0 && currentRoom.objectGrid[x - currentRoom.originX, currentRoom.sizeY-1] != 100)
                    {
                        passage = false;
                        if (passesMiniMaze)
                        {
                            passage = true;
                            if (!currentRoom.miniMaze[x - currentRoom.originX, currentRoom.sizeY - 1]) passage = false;
                        }
                        // Keeps the cell two rows past the far edge below the grid's height.
                        if (currentRoom.originY + currentRoom.sizeY + 1 < floor.grid.GetLength(1))
                        {
                            bool active = false;
                            if (currentRoom.masterGrid != null)
                            {
                                active = true;
                                if (currentRoom.masterGrid[x - currentRoom.originX, currentRoom.sizeY - 1] == 0) active = false;
                            }
                            if (!active)
                            {
                                if (floor.grid[x, currentRoom.originY + currentRoom.sizeY + 1] == 3)//a room
                                {
                                    indx = floor.indexGrid[x, currentRoom.originY + currentRoom.sizeY + 1];

                                    if (floor.rooms[indx].exitWalkerThrough && !passage && floor.rooms[indx].objectGrid[x - floor.rooms[indx].originX, 0] != 100)
                                        if (floor.rooms[indx].detailType.architectureType != ArchitectureType.Library || !RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(floor.rooms[indx].auxArray[0], string.Empty, new object[] { 0 }), 2))
                                            if (MasterRoomHasAccess(floor.rooms[indx],x, currentRoom.originY + currentRoom.sizeY + 1, 0))
                                {
                                                {
                                                    success = true;
                                                    // Facing 0 toward +z, on row originY + sizeY just
                                                    // outside the room.
                                                    newPos = new Vector3(x, currentRoom.originY + currentRoom.sizeY, 0);
                                                    break;
                                                }
                                    }
                                }
                                else
                                if (floor.grid[x, currentRoom.originY + currentRoom.sizeY + 1] == 6)//a corridor
                                {
                                    indx = floor.indexGrid[x, currentRoom.originY + currentRoom.sizeY + 1];
                                    // The room tile passed is the last row, originY + sizeY - 1,
                                    // which matches the edge tile checked above.
                                    if (floor.corridors[indx].exitWalkerThrough && RoomHasAccessToLevel(currentRoom, x, currentRoom.originY + currentRoom.sizeY-1, groundLevelGrid[x, currentRoom.originY + currentRoom.sizeY + 1], x, currentRoom.originY + currentRoom.sizeY + 1))
                                    {
                                        success = true;
                                        newPos = new Vector3(x, currentRoom.originY + currentRoom.sizeY, 0);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Repeats the same checks for the left and right walls, stepping z by 2 and using
                // column originX - 1 or originX + sizeX as the candidate cell. This loop does not
                // test success, so it runs even after the column loop above found a cell.
                for (int z = currentRoom.originY; z < currentRoom.originY + currentRoom.sizeY; z += 2)
                {
                    if (floor.secretPassageGrid[currentRoom.originX - 1, z] <= 0 && currentRoom.objectGrid[0, z - currentRoom.originY] != 100)
                    {
                        passage = false;
                        if (passesMiniMaze)
                        {
                            passage = true;
                            if (!currentRoom.miniMaze[0, z - currentRoom.originY]) passage = false;
                        }
                        // Requires originX - 2 to be at least 1.
                        if (currentRoom.originX - 2 > 0)
                        {
                            bool active = false;
                            if (currentRoom.masterGrid != null)
                            {
                                active = true;
                                if (currentRoom.masterGrid[0, z - currentRoom.originY] == 0) active = false;
                            }
                            if (!active)
                            {
                                if (floor.grid[currentRoom.originX - 2, z] == 3)//a room
                                {
                                    indx = floor.indexGrid[currentRoom.originX - 2, z];

                                    // For a room to the left, the facing edge is that room's last
                                    // column, sizeX - 1.
                                    if (floor.rooms[indx].exitWalkerThrough && !passage && floor.rooms[indx].objectGrid[floor.rooms[indx].sizeX-1, z - floor.rooms[indx].originY] != 100)
                                        if (floor.rooms[indx].detailType.architectureType != ArchitectureType.Library || !RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(floor.rooms[indx].auxArray[0], string.Empty, new object[] { 0 }), 2))
                                            if (MasterRoomHasAccess(floor.rooms[indx],currentRoom.originX - 2, z, 0))
                                {
                                                {
                                                    success = true;
                                                    // Facing 270 toward -x.
                                                    newPos = new Vector3(currentRoom.originX - 1, z, 270);
                                                    break;
                                                }
                                    }
                                }
                                else
                                if (floor.grid[currentRoom.originX - 2, z] == 6)//a corridor
                                {
                                    indx = floor.indexGrid[currentRoom.originX - 2, z];
                                    if (floor.corridors[indx].exitWalkerThrough && RoomHasAccessToLevel(currentRoom, currentRoom.originX, z, groundLevelGrid[currentRoom.originX - 2, z], currentRoom.originX - 2, z))
                                    {
                                        success = true;
                                        newPos = new Vector3(currentRoom.originX - 1, z, 270);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (floor.secretPassageGrid[currentRoom.originX + currentRoom.sizeX, z] <= 0 && currentRoom.objectGrid[currentRoom.sizeX-1, z - currentRoom.originY] != 100)
                    {
                        passage = false;
                        if (passesMiniMaze)
                        {
                            passage = true;
                            if (!currentRoom.miniMaze[currentRoom.sizeX - 1, z - currentRoom.originY]) passage = false;
                        }
                        // Keeps the cell two columns past the right edge inside the grid's width.
                        if (currentRoom.originX + currentRoom.sizeX + 1 < floor.grid.GetLength(0))
                        {
                            bool active = false;
                            if (currentRoom.masterGrid != null)
                            {
                                active = true;
                                if (currentRoom.masterGrid[currentRoom.sizeX - 1, z - currentRoom.originY] == 0) active = false;
                            }
                            if (!active)
                            {
                                if (floor.grid[currentRoom.originX + currentRoom.sizeX + 1, z] == 3)//a room
                                {
                                    indx = floor.indexGrid[currentRoom.originX + currentRoom.sizeX + 1, z];

                                    // For a room to the right, the facing edge is that room's
                                    // first column.
                                    if (floor.rooms[indx].exitWalkerThrough && !passage && floor.rooms[indx].objectGrid[0, z - floor.rooms[indx].originY] != 100)
                                        if (floor.rooms[indx].detailType.architectureType != ArchitectureType.Library || !RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(floor.rooms[indx].auxArray[0], string.Empty, new object[] { 0 }), 2))
                                            if (MasterRoomHasAccess(floor.rooms[indx],currentRoom.originX + currentRoom.sizeX + 1, z, 0))
                                {
                                                {
                                                    success = true;
                                                    // Facing 90 toward +x.
                                                    newPos = new Vector3(currentRoom.originX + currentRoom.sizeX, z, 90);
                                                    break;
                                                }
                                    }
                                }
                                else
                                if (floor.grid[currentRoom.originX + currentRoom.sizeX + 1, z] == 6)//a corridor
                                {
                                    indx = floor.indexGrid[currentRoom.originX + currentRoom.sizeX + 1, z];
                                    if (floor.corridors[indx].exitWalkerThrough && RoomHasAccessToLevel(currentRoom, currentRoom.originX + currentRoom.sizeX-1, z, groundLevelGrid[currentRoom.originX + currentRoom.sizeX + 1, z], currentRoom.originX + currentRoom.sizeX + 1, z))
                                    {
                                        success = true;
                                        newPos = new Vector3(currentRoom.originX + currentRoom.sizeX, z, 90);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Second pass, entered with success still false only when no room wall produced a join. It
        // tests cells with odd x and odd z, such as (1,1) and (1,3). Even rows and columns are
        // read only as the middle cell of a join.
        int lvl = 0;
        for (int x= 1; x < floor.grid.GetLength(0) && !success; x += 2)
        {
            for (int z = 1; z < floor.grid.GetLength(1) && !success; z += 2)
            {
                // Cells coded 6 or 2 are looked up in floor.corridors through indexGrid. lvl is
                // that cell's ground level and is passed to RoomHasAccessToLevel, so only level-0
                // corridor cells can produce a join.
                if ((floor.grid[x, z] == 6) || (floor.grid[x, z] == 2))
                {
                    lvl = groundLevelGrid[x, z];
                    indx = floor.indexGrid[x, z];
                    if (floor.corridors[indx].targetWalkerThrough)//means it's root
                    {

                        // Each direction needs a code-4 cell without a secret passage next to the
                        // corridor, and an exit-reached room cell two away. The four checks are
                        // not chained with else, so when several pass, the later one overwrites
                        // newPos. They run in the order +z, +x, -z, -x.
                        if (z + 2 < floor.grid.GetLength(1))
                            if (floor.secretPassageGrid[x, z + 1] <= 0 && floor.grid[x, z + 1] == 4 && floor.grid[x, z + 2] == 3)
                                if (floor.rooms[floor.indexGrid[x, z + 2]].exitWalkerThrough && RoomHasAccessToLevel(floor.rooms[floor.indexGrid[x, z + 2]], x, z + 2, lvl, x, z))
                                {
                                    success = true;
                                    // The joining cell is at z + 1, facing 0.
                                    newPos = new Vector3(x, z + 1, 0);
                                }

                        if (x + 2 < floor.grid.GetLength(0))
                            if (floor.secretPassageGrid[x + 1, z] <= 0 && floor.grid[x + 1, z] == 4 && floor.grid[x + 2, z] == 3)
                                if (floor.rooms[floor.indexGrid[x + 2, z]].exitWalkerThrough && RoomHasAccessToLevel(floor.rooms[floor.indexGrid[x + 2, z]], x + 2, z, lvl, x, z))
                                {
                                    success = true;
                                    newPos = new Vector3(x + 1, z, 90);
                                }

                        // Since z starts at 1, this needs z of 3 or more, so the first row of
                        // corridor cells never looks toward -z.
                        if (z - 2 > 0)
                            if (floor.secretPassageGrid[x, z - 1] <= 0 && floor.grid[x, z - 1] == 4 && floor.grid[x, z - 2] == 3)
                                if (floor.rooms[floor.indexGrid[x, z - 2]].exitWalkerThrough && RoomHasAccessToLevel(floor.rooms[floor.indexGrid[x, z - 2]], x, z - 2, lvl, x, z))
                                {
                                    success = true;
                                    newPos = new Vector3(x, z - 1, 180);
                                }

                        if (x - 2 > 0)
                            if (floor.secretPassageGrid[x - 1, z] <= 0 && floor.grid[x - 1, z] == 4 && floor.grid[x - 2, z] == 3)
                                if (floor.rooms[floor.indexGrid[x - 2, z]].exitWalkerThrough && RoomHasAccessToLevel(floor.rooms[floor.indexGrid[x - 2, z]], x - 2, z, lvl, x, z))
                                {
                                    success = true;
                                    newPos = new Vector3(x - 1, z, 270);
                                }
                    }
                }
            }
        }
        // (-1, -1, -1) is the no-join marker. A found position always has an angle of 0, 90, 180
        // or 270.
        return success ? newPos : new Vector3(-1, -1, -1);
    }
    /// <summary>
    /// Decides whether room tile (x, y) can connect to the target cell at the given ground level.
    /// Any level other than 0 returns false straight away.
    /// </summary>
    public virtual bool RoomHasAccessToLevel(Room room, int x, int y, int groundLevel, int targetX, int targetY)
    {
        int caseSwitch = groundLevel;
        int absolutelyVitalSwitch;
        // The checks run in order and the first failing one gives false. The target cell's slope
        // must be 0 or 10, (x, y) must lie in the room's box, the masterGrid test must pass when a
        // masterGrid exists, and the tile must not carry object value 100.
        if (caseSwitch == 0)
        {
            //if absolutelyVitalSwitch options(possibilities), it equals 0, if not 1
            if (slopeGrid[targetX, targetY] != 0 && slopeGrid[targetX, targetY] != 10)
            {
                absolutelyVitalSwitch = 0;
            }
            else if (x-room.originX < 0 || x-room.originX > room.sizeX || y-room.originY < 0 || y-room.originY > room.sizeY)
            {
                // The bound uses > rather than >=, so local offsets 0 through sizeX and 0 through
                // sizeY pass. With originX 4 and sizeX 6, any x from 4 to 10 is accepted.
                absolutelyVitalSwitch = 0;
            }
            else if (room.masterGrid != null && MasterRoomHasAccess(room,x, y, groundLevel) == false)
            {
                // MasterRoomHasAccess receives the caller's groundLevel, which is always 0 at this
                // point.
                absolutelyVitalSwitch = 0;
            }
            else if (room.objectGrid != null && room.objectGrid[x-room.originX, y-room.originY] == 100)
            {
                absolutelyVitalSwitch = 0;
            }
            else
            {
                absolutelyVitalSwitch = 1;
            }
        }
        else
        {
            absolutelyVitalSwitch = 0;
        }
        return absolutelyVitalSwitch != 0;
    }
    /// <summary>
    /// Picks a room that is not Special and has exitWalkerThroughAmount 0, then flood-marks its
    /// enclave. Returns true only when such a room existed and, afterwards, every room and corridor
    /// carries exitWalkerThrough or targetWalkerThrough. With no such room it returns false without
    /// marking anything.
    /// </summary>
    public virtual bool ConnectedEnclave(Floor floor, WorldParameters worldParameters)
    {
        Room currentRoom = null;
        bool success = false;
        for (int i = 0; i < floor.rooms.Length; i += 1)
        {
            // The loop does not stop at the first match, so among several candidates the one with
            // the highest index is painted.
            if (floor.rooms[i].exitWalkerThroughAmount == 0 && floor.rooms[i].type != RoomType.Special)
            {
                currentRoom = floor.rooms[i];
                success = true;
            }
        }
        if (success) PaintEnclaveRooms(floor, worldParameters, currentRoom);
        // Any room or corridor with neither flag means part of the floor is reached by neither
        // walk, which makes the result false.
        for (int i = 0; i < floor.rooms.Length; i += 1)
        {
            if (!floor.rooms[i].exitWalkerThrough && !floor.rooms[i].targetWalkerThrough) success = false;
        }
        for (int i = 0; i < floor.corridors.Length; i += 1)
        {
            if (!floor.corridors[i].exitWalkerThrough && !floor.corridors[i].targetWalkerThrough) success = false;
        }
        return success;
    }
    /// <summary>
    /// Entry point for the enclave flood fill; it starts the room-side recursion from startRoom.
    /// </summary>
    public virtual void PaintEnclaveRooms(Floor floor, WorldParameters worldParameters, Room startRoom)
    {
        TargetWalkerRoom(floor, worldParameters, startRoom);
    }
    /// <summary>
    /// Depth-first flood fill over the adjacency lists, alternating with TargetWalkerCorridor. Each
    /// neighbour is flagged before the recursive call, so one reached again through a cycle is
    /// skipped and the walk ends. Recursion depth grows with the longest chain of still-unflagged
    /// neighbours.
    /// </summary>
    public virtual void TargetWalkerRoom(Floor floor, WorldParameters worldParameters, Room startRoom)
    {
        startRoom.targetWalkerThrough = true;
        // The adjacency lists are UnityScript Arrays of boxed ints, hence the lower-case length
        // and UnboxInt32.
        for (int i = 0; i < startRoom.adjacentRoomIndices.length; i += 1)
        {
            if (!floor.rooms[RuntimeServices.UnboxInt32(startRoom.adjacentRoomIndices[i])].targetWalkerThrough)
            {
                floor.rooms[RuntimeServices.UnboxInt32(startRoom.adjacentRoomIndices[i])].targetWalkerThrough = true;
                TargetWalkerRoom(floor, worldParameters, floor.rooms[RuntimeServices.UnboxInt32(startRoom.adjacentRoomIndices[i])]);
            }
        }
        for (int i = 0; i < startRoom.adjacentCorridorIndices.length; i += 1)
        {
            if (!floor.corridors[RuntimeServices.UnboxInt32(startRoom.adjacentCorridorIndices[i])].targetWalkerThrough)
            {
                floor.corridors[RuntimeServices.UnboxInt32(startRoom.adjacentCorridorIndices[i])].targetWalkerThrough = true;
                TargetWalkerCorridor(floor, worldParameters,floor.corridors[RuntimeServices.UnboxInt32(startRoom.adjacentCorridorIndices[i])]);
            }
        }
    }
    /// <summary>
    /// Mirror of TargetWalkerRoom starting from a corridor. The parameter named startRoom is a
    /// Corridor here.
    /// </summary>
    public virtual void TargetWalkerCorridor(Floor floor, WorldParameters worldParameters, Corridor startRoom)
    {
        startRoom.targetWalkerThrough = true;
        for (int i = 0; i < startRoom.adjacentRoomIndices.length; i += 1)
        {
            if (!floor.rooms[RuntimeServices.UnboxInt32(startRoom.adjacentRoomIndices[i])].targetWalkerThrough)
            {
                floor.rooms[RuntimeServices.UnboxInt32(startRoom.adjacentRoomIndices[i])].targetWalkerThrough = true;
                TargetWalkerRoom(floor, worldParameters, floor.rooms[RuntimeServices.UnboxInt32(startRoom.adjacentRoomIndices[i])]);
            }
        }
        for (int i = 0; i < startRoom.adjacentCorridorIndices.length; i += 1)
        {
            if (!floor.corridors[RuntimeServices.UnboxInt32(startRoom.adjacentCorridorIndices[i])].targetWalkerThrough)
            {
                floor.corridors[RuntimeServices.UnboxInt32(startRoom.adjacentCorridorIndices[i])].targetWalkerThrough = true;
                TargetWalkerCorridor(floor, worldParameters, floor.corridors[RuntimeServices.UnboxInt32(startRoom.adjacentCorridorIndices[i])]);
            }
        }
    }
    /// <summary>
    /// Counts the rooms and corridors whose exitWalkerThroughAmount is 0, logs the total and
    /// returns it. A floor with no rooms or corridors gives 0.
    /// </summary>
    public virtual int Unreachables(Floor floor)
    {
        int amount = 0;
        for (int i = 0; i < floor.rooms.Length; i += 1)
        {
            if (floor.rooms[i].exitWalkerThroughAmount == 0)
            {
                amount += 1;
            }
        }
        for (int i = 0; i < floor.corridors.Length; i += 1)
        {
            if (floor.corridors[i].exitWalkerThroughAmount == 0)
            {
                amount += 1;
            }
        }
        print("unreachables = " + amount);
        return amount;
    }
    /// <summary>
    /// Rewrites to code 8 every room cell (3) and corridor cell (6) whose owner was not reached by
    /// the exit walk. Only codes 6 and 3 are touched; all other codes, including 2, stay as they
    /// are.
    /// </summary>
    public virtual void InvalidateUnreachables(Floor floor)
    {
        for (int x = 0; x < floor.grid.GetLength(0); x += 1)
        {
            for (int y = 0; y < floor.grid.GetLength(1); y += 1)
            {
                if (floor.grid[x, y] == 6)
                {
                    if (floor.corridors[floor.indexGrid[x, y]].exitWalkerThrough == false)
                        floor.grid[x, y] = 8;
                }
                else
            if (floor.grid[x, y] == 3)
                {
                    if (floor.rooms[floor.indexGrid[x, y]].exitWalkerThrough == false)
                        floor.grid[x, y] = 8;
                }
            }
        }
    }
    /// <summary>
    /// True only when the secret entrance is one of the four orthogonal neighbours of (x, y); the
    /// tile itself and diagonal tiles give false. For (5, 5), an entrance at (5, 6) or (4, 5) gives
    /// true, and one at (6, 6) gives false.
    /// </summary>
    public virtual bool TileIsNearSecretEntrance(Floor floor, int x, int y)
    {
        bool success = false;
        if (x == floor.secretEntrance.x && (y + 1 == floor.secretEntrance.y)) success = true;
        if (x + 1 == floor.secretEntrance.x && (y == floor.secretEntrance.y)) success = true;
        if ((x == floor.secretEntrance.x) && (y - 1 == floor.secretEntrance.y)) success = true;
        if ((x - 1 == floor.secretEntrance.x) && (y == floor.secretEntrance.y)) success = true;
        return success;
    }
    /// <summary>
    /// Returns a tile whose grid code equals the RoomType's integer value and whose slope is 0 or
    /// 10. Returns (-1, -1) after 1000 failed tries.
    /// </summary>
    public virtual Vector2 GetRandomTile(Floor floor, RoomType rT)
    {
        Vector2 found = new Vector2();
        int X = 0;
        int Z = 0;
        for (int j = 0; j < 1000; j += 1)
        {
            // Random.Range with ints excludes the upper bound, so X and Z are always valid
            // indices.
            X = UnityEngine.Random.Range(0, floor.grid.GetLength(0));
            Z = UnityEngine.Random.Range(0, floor.grid.GetLength(1));
            if (floor.grid[X, Z] == (int)rT && (slopeGrid[X, Z] == 0 || slopeGrid[X, Z] == 10))
            {
                return new Vector2(X, Z);
            }
            else
            {
                // When the drawn tile fails, the scans search row Z leftward then rightward from
                // X, then column X downward then upward, and return the first hit. A try fails
                // only when neither that row nor that column holds a match.
                for (int xx = X; xx >= 0; xx -= 1)
                {
                    if (floor.grid[xx, Z] == (int)rT && (slopeGrid[xx, Z] == 0 || slopeGrid[xx, Z] == 10))
                    {
                        return new Vector2(xx, Z);
                    }
                }
                for (int xx = X; xx < floor.grid.GetLength(0); xx += 1)
                {
                    if (floor.grid[xx, Z] == (int)rT && (slopeGrid[xx, Z] == 0 || slopeGrid[xx, Z] == 10))
                    {
                        return new Vector2(xx, Z);
                    }
                }
                for (int zz = Z; zz >= 0; zz -= 1)
                {
                    if (floor.grid[X, zz] == (int)rT && (slopeGrid[X, zz] == 0 || slopeGrid[X, zz] == 10))
                    {
                        return new Vector2(X, zz);
                    }
                }
                for (int zz = Z; zz < floor.grid.GetLength(1); zz += 1)
                {
                    if (floor.grid[X, zz] == (int)rT && (slopeGrid[X, zz] == 0 || slopeGrid[X, zz] == 10))
                    {
                        return new Vector2(X, zz);
                    }
                }
            }
        }
        // Reached only when all 1000 tries failed. The callers here detect this by testing x >= 0.
        print("Could not find any " + rT + " tiles in floor.grid.");
        return new Vector2(-1, -1);
    }
    /// <summary>
    /// Places the save console on a random CorridorMapped tile that has a usable wall facing,
    /// storing x, z and the angle in floor.savePos. Up to 300 tiles are tried. It returns false at
    /// once if GetRandomTile finds no tile, and also after 300 tries without a fit.
    /// </summary>
    public virtual bool SetSaveConsolePos(Floor floor)
    {
        int X = 0;
        int Z = 0;
        float OR = 0.0f;
        int maxPoss = 300;
        Vector2 rTi = new Vector2();
        for (int i = 0; i < maxPoss; i += 1)
        {
            rTi = GetRandomTile(floor, RoomType.CorridorMapped);
            if (rTi.x >= 0)
            {
                X = (int)rTi.x;
                Z = (int)rTi.y;
                OR = WallOrientation(floor, X, Z);
                // A negative orientation means no wall fits, and the loop just draws again. A tile
                // marked -1 in addEnvFeaturesGrid is refused as well.
                if (OR >= 0)
                {
                    if (addEnvFeaturesGrid[X, Z] == -1) { continue; }
                    floor.savePos.x = X;
                    floor.savePos.y = Z;
                    floor.savePos.z = OR;
                    print("savePos : " + new Vector2(X, Z));
                    return true;
                }
            }
            else return false;
        }
        return false;
    }
    /// <summary>
    /// Chooses the item hatch location and stores it in currentItemHatchPos as x, z and angle.
    /// Floor 0 gets no hatch, (-1, -1, -1), and still counts as success.
    /// </summary>
    public virtual bool SetItemHatchPos(Floor floor)
    {
        if (floor.number == 0)
        {
            currentItemHatchPos = new Vector3(-1, -1, -1);
            return true;
        }
        else if (RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "permadeath"))
            || RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "saveLoad"), "GetActiveIsPermadeath", new object[0], typeof(MonoBehaviour))))
        {
            // With permadeath active, read late-bound from
            // characterData.activeCharacter.permadeath or from saveLoad.GetActiveIsPermadeath(),
            // even-numbered floors get no hatch. They place a prisoner chute instead and return
            // that result, while odd floors fall through to the normal hatch search.
            if (floor.number % 2 == 0)
            {
                currentItemHatchPos = new Vector3(-1, -1, -1);
                return SetPrisonerChutePos(floor);
            }
        }
        int X = 0;
        int Z = 0;
        float OR = 0.0f;
        int maxPoss = 300;
        Vector2 rTi = new Vector2();
        int[] incs = null;
        // Each draw must pass every check below or the next draw is taken. As in
        // SetSaveConsolePos, an empty GetRandomTile result ends the search with false.
        for (int i = 0; i < maxPoss; i += 1)
        {
            rTi = GetRandomTile(floor, RoomType.CorridorMapped);
            if (rTi.x >= 0)
            {
                X = (int)rTi.x;
                Z = (int)rTi.y;
                OR = WallOrientation(floor, X, Z);
                if (OR >= 0)
                {
                    // incs holds the x and z steps that OrientationIncs gives for the angle. The
                    // cell at that offset must have no window and no environment feature.
                    incs = OrientationIncs((int)OR);
                    if (WindowHere(X + incs[0], Z + incs[1]) != 0) { continue; }
                    if (addEnvFeaturesGrid[X + incs[0], Z + incs[1]] != 0) { continue; }
                    // Compares with floor.savePos as it currently stands, so the save console must
                    // already be placed for this exclusion to work. A tile and angle matching
                    // currentQuestFacePosition are refused the same way.
                    if (X == floor.savePos.x && Z == floor.savePos.y) { continue; }
                    if (addEnvFeaturesGrid[X, Z] == -1) { continue; }
                    if (OR == currentQuestFacePosition.z && X == currentQuestFacePosition.x && Z == currentQuestFacePosition.y) { continue; }
                    currentItemHatchPos.x = X;
                    currentItemHatchPos.y = Z;
                    currentItemHatchPos.z = OR;
                    // Marks the chosen tile in mapTilesAux with -17.
                    mapTilesAux[X, Z] = -17;
                    return true;
                }
            }
            else return false;
        }
        return false;
    }
    /// <summary>
    /// Places the prisoner chute in the wall cell just outside a suitable room. Candidate rooms are
    /// gathered first and then tried in random order. The chute position, its angle and three grid
    /// marks are written for the first room whose wall has a fitting tile. Returns false, with
    /// currentPrisonerChutePos at (-1, -1, -1), when no room or tile fits.
    /// </summary>
    public virtual bool SetPrisonerChutePos(Floor floor)
    {
        int X = 0;
        int Z = 0;
        float OR = 0.0f;
        Vector4 coondss = new Vector4(-1, -1, -1, -1);
        UnityScript.Lang.Array roomsIndeces = new UnityScript.Lang.Array();
        Room currentRoom = null;
        // Starts at index 1, so floor.rooms[0] is never a candidate. Special rooms are skipped as
        // well.
        for (int i = 1; i < floor.rooms.Length; i += 1)
        {
            currentRoom = floor.rooms[i];
            if (currentRoom.type == RoomType.Special) continue;
            // floor.typeIndex selects which architecture types are allowed: one list for 0,
            // another for 1, and a third for any other value.
            if (floor.typeIndex == 0)
            {
                if (currentRoom.detailType.architectureType != ArchitectureType.Arcade
                    && currentRoom.detailType.architectureType != ArchitectureType.Cellar
                    && currentRoom.detailType.architectureType != ArchitectureType.Cave
                    && currentRoom.detailType.architectureType != ArchitectureType.MasterRoom
                    && currentRoom.detailType.architectureType != ArchitectureType.Chasms) continue;
            }
            else if (floor.typeIndex == 1)
            {
                if (currentRoom.detailType.architectureType != ArchitectureType.MasterRoom
                    && currentRoom.detailType.architectureType != ArchitectureType.Chasms
                    && currentRoom.detailType.architectureType != ArchitectureType.Cave
                    && currentRoom.detailType.architectureType != ArchitectureType.TortureChamber
                    && currentRoom.detailType.architectureType != ArchitectureType.CeremonialChamber) continue;
            }
            else
            {
                if (currentRoom.detailType.architectureType != ArchitectureType.MasterRoom
                    && currentRoom.detailType.architectureType != ArchitectureType.Chasms
                    && currentRoom.detailType.architectureType != ArchitectureType.Library
                    && currentRoom.detailType.architectureType != ArchitectureType.Study) continue;
            }

            roomsIndeces.Push(i);
        }
        if (roomsIndeces.length == 0)
        {
            currentPrisonerChutePos = new Vector3(-1, -1, -1);
            return false;
        }
        else
        {
            int iAmount = roomsIndeces.length;
            int rNum = 0;
            Vector2 incos = new Vector2();
            // Each pass takes a random remaining index. That index is removed with RemoveAt only
            // if its room had no fitting tile, so no room is tried twice. The loop ends after a
            // hit or when the list is empty.
            for (int iRoomsAmount = 0; iRoomsAmount < iAmount && roomsIndeces.length>0; iRoomsAmount += 1)
            {
                rNum = UnityEngine.Random.Range(0, roomsIndeces.length);
                currentRoom = floor.rooms[RuntimeServices.UnboxInt32(roomsIndeces[rNum])];
                //poss. 1
                for (int x = 0; x < currentRoom.sizeX; x += 1)
                {
                    // Poss. 1 walks the room's columns, testing the last row against the cell at
                    // +z and the first row against the cell at -z. The +z side is tried only when
                    // originY + sizeY is below height - 1, and the -z side only when originY is
                    // above 1. The first fit breaks the column loop.
                    if (currentRoom.originY + currentRoom.sizeY < floor.grid.GetLength(1) - 1)
                    {
                        Z = currentRoom.sizeY - 1;
                        incos = new Vector2(0, 1);
                        if (TileIsCoolForPrisonerChuteInWall(floor, currentRoom, x, Z, incos))
                        {
                            // coondss keeps the edge tile's world position in x and y and the
                            // outward step in z and w.
                            coondss = new Vector4(currentRoom.originX + x, currentRoom.originY + Z, incos.x, incos.y);
                            break;
                        }
                    }
                    if (currentRoom.originY > 1)
                    {
                        Z = 0;
                        incos = new Vector2(0, -1);
                        if (TileIsCoolForPrisonerChuteInWall(floor, currentRoom, x, Z, incos))
                        {
                            coondss = new Vector4(currentRoom.originX + x, currentRoom.originY + Z, incos.x, incos.y);
                            break;
                        }
                    }
                }
                //if it isn't poss. 1, then it's poss. 2
                if (coondss.x >= 0)
                {
                    break;

                }
                // Poss. 2 does the same down the rows: the last column steps +x and the first
                // column steps -x. These are guarded by the grid's width and by originX being
                // above 1.
                for (int z = 0; z < currentRoom.sizeY; z += 1)
                {
                    if (currentRoom.originX + currentRoom.sizeX < floor.grid.GetLength(0) - 1)
                    {
                        X = currentRoom.sizeX - 1;
                        incos = new Vector2(1, 0);
                        if (TileIsCoolForPrisonerChuteInWall(floor, currentRoom, X, z, incos))
                        {
                            coondss = new Vector4(currentRoom.originX + X, currentRoom.originY + z, incos.x, incos.y);
                            break;
                        }
                    }
                    if (currentRoom.originX > 1)
                    {
                        X = 0;
                        incos = new Vector2(-1, 0);
                        if (TileIsCoolForPrisonerChuteInWall(floor, currentRoom, X, z, incos))
                        {
                            coondss = new Vector4(currentRoom.originX + X, currentRoom.originY + z, incos.x, incos.y);
                            break;
                        }
                    }
                }
                if (coondss.x >= 0)
                {
                    break;

                }

                roomsIndeces.RemoveAt(rNum);
            }
            if (coondss.x >= 0)
            {
                // The chute sits one step outward from the edge tile, so edge (12, 7) with step
                // (0, 1) gives (12, 8). IncsToOrientation turns the step into the angle.
                currentPrisonerChutePos.x = coondss.x + coondss.z;
                currentPrisonerChutePos.y = coondss.y + coondss.w;
                currentPrisonerChutePos.z = IncsToOrientation((int)coondss.z, (int)coondss.w);
                // That cell is marked -10 in addEnvFeaturesGrid and groundLevelGrid and -18 in
                // mapTilesAux. A later TileIsCoolForPrisonerChuteInWall call refuses it, because
                // that method needs addEnvFeaturesGrid to be 0 there.
                addEnvFeaturesGrid[(int)(coondss.x + coondss.z), (int)(coondss.y + coondss.w)] = -10;
                groundLevelGrid[(int)(coondss.x + coondss.z), (int)(coondss.y + coondss.w)] = -10;
                mapTilesAux[(int)(coondss.x + coondss.z), (int)(coondss.y + coondss.w)] = -18;
                print("_____________________PRISONER CHUTE POS " + currentPrisonerChutePos);
                return true;
            }
            else
            {
                currentPrisonerChutePos = new Vector3(-1, -1, -1);
                return false;
            }
        }
    }
    /// <summary>
    /// Tests whether room-local edge tile (x, y) can host the chute in the cell one step along
    /// incos. That outward cell must hold code 4; any other code gives false.
    /// </summary>
    public virtual bool TileIsCoolForPrisonerChuteInWall(Floor floor, Room room, int x, int y, Vector2 incos)
    {
        int caseSwitch = floor.grid[(int)(room.originX + x + incos.x), (int)(room.originY + y + incos.y)];
        int absolutelyVitalSwitch;
        if (caseSwitch == 4)
        {
            //if absolutelyVitalSwitch options(possibilities), it equals 0, if not 1
            if (room.originX + x + incos.x == floor.secretEntrance.x &&
                      room.originY + y + incos.y == floor.secretEntrance.y)
            {
                // The outward cell must not be the floor's secret entrance.
                absolutelyVitalSwitch = 0;
            }
            else if (room.detailType.architectureType == ArchitectureType.Cave && room.miniMaze[x, y])
            {
                // In a Cave room, a tile that is set in its miniMaze is refused.
                absolutelyVitalSwitch = 0;
            }
            else if (room.objectGrid[x, y] <= 1 &&
                        groundLevelGrid[room.originX + x, room.originY + y] == 0 &&
                        addEnvFeaturesGrid[(int)(room.originX + x + incos.x), (int)(room.originY + y + incos.y)] == 0 &&
                        floor.secretPassageGrid[(int)(room.originX + x + incos.x), (int)(room.originY + y + incos.y)] == 0 &&
                        noUpperWallGrid[(int)(room.originX + x + incos.x), (int)(room.originY + y + incos.y)] == 0)
            {
                // Reached when the edge tile's object value is 1 or less and its ground level is
                // 0, and the outward cell has no environment feature, no secret passage and a zero
                // noUpperWallGrid entry. If a masterGrid exists, it must also be 0 at the tile.
                if (room.masterGrid == null)
                    absolutelyVitalSwitch = 1;
                else if (room.masterGrid[x, y] != 0)
                    absolutelyVitalSwitch = 0;
                else
                    absolutelyVitalSwitch = 1;
            }
            else
            {
                absolutelyVitalSwitch = 0;
            }
        }
        else
        {
            absolutelyVitalSwitch = 0;
        }
        return absolutelyVitalSwitch != 0;

    }
    /// <summary>
    /// Returns the first usable wall facing of tile (x, y) as 0, 90, 180 or 270, or -1 when none
    /// fits. The facings are tried in that order for the cells at y+1, x+1, y-1 and x-1.
    /// </summary>
    public virtual float WallOrientation(Floor floor, int x, int y)
    {
        float oR = -1.0f;
        int[] adjTiles = null;
        // The code pairs adjTiles[0] through [3] with the cells at y+1, x+1, y-1 and x-1, in that
        // order.
        adjTiles = AdjacentTiles(floor, x, y);
        bool[] adjWalls = new bool[4];
        // noUpperWallGrid can block a side only on ground level 1. Values 3 or 5 above block 0, 4
        // or 6 to the right block 90, 1 or 5 below block 180, and 2 or 6 to the left block 270. On
        // any other level all four sides stay open.
        if (groundLevelGrid[x, y] == 1)
        {
            adjWalls[0] = noUpperWallGrid[x, y + 1] == 3 || noUpperWallGrid[x, y + 1] == 5;
            adjWalls[1] = noUpperWallGrid[x + 1, y] == 4 || noUpperWallGrid[x + 1, y] == 6;
            adjWalls[2] = noUpperWallGrid[x, y - 1] == 1 || noUpperWallGrid[x, y - 1] == 5;
            adjWalls[3] = noUpperWallGrid[x - 1, y] == 2 || noUpperWallGrid[x - 1, y] == 6;
        }
        if (!adjWalls[0])
        {
            // A side is usable when its neighbour holds code 4, its secretPassageGrid entry is not
            // 110, and it is not the secret entrance cell.
            if (adjTiles[0] == 4)
            {
                if (floor.secretPassageGrid[x, y + 1] != 110)
                {
                    if (y + 1 != floor.secretEntrance.y || x != floor.secretEntrance.x)
                    {
                        oR = 0;
                        return oR;
                    }
                }
            }
        }
        if (!adjWalls[1])
        {
            if (adjTiles[1] == 4)
            {
                if (floor.secretPassageGrid[x + 1, y] != 110)
                {
                    if (y != floor.secretEntrance.y || x + 1 != floor.secretEntrance.x)
                    {
                        oR = 90;
                        return oR;
                    }
                }
            }
        }
        if (!adjWalls[2])
        {
            if (adjTiles[2] == 4)
            {
                if (floor.secretPassageGrid[x, y - 1] != 110)
                {
                    if (y - 1 != floor.secretEntrance.y || x != floor.secretEntrance.x)
                    {
                        oR = 180;
                        return oR;
                    }
                }
            }
        }
        // This last side sets oR without returning early. The result is the same, because the
        // method returns right after.
        if (!adjWalls[3])
        {

            if (adjTiles[3] == 4)
            {

                if (floor.secretPassageGrid[x - 1, y] != 110)
                {
                    if (y != floor.secretEntrance.y || x - 1 != floor.secretEntrance.x)
                        oR = 270;
                }
            }
        }
        return oR;
    }
}
