/*
 * Picks rectangular room footprints on a floor's grid and turns them into Room objects. The origin
 * finders scan odd grid cells and ask CheckForObstructions to claim a 3- or 5-cell block growing
 * in a given direction. They collect each claim as a Vector4 (originX, originY, sizeX, sizeY),
 * shifted so the origin is the block's lowest corner. The shared auxGrid carries state between the
 * calls: MakeGreenLineOrigins always resets it from floor.grid, MakeOuterOrigins resets it only on
 * request, and MakeRemainingOrigins never does, while each successful claim writes 3 into it so
 * later searches avoid those cells. The remaining methods build rooms from footprints, check
 * library rooms' corners and populate every room in a fixed order of passes.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

public partial class WorldFunctions : MonoBehaviour
{
    /// <summary>
    /// Resets auxGrid, then at each odd cell where GreenLineNear is true, tries to claim a block
    /// growing +x+y, then +x−y, then −x−y, then −x+y, and keeps the first that fits.
    /// </summary>
    public virtual UnityScript.Lang.Array MakeGreenLineOrigins(
        Floor floor, 
        WorldParameters worldParameters
    ) {
        UnityScript.Lang.Array origins = new UnityScript.Lang.Array();
        int j;
        j = default(int);
        int i = 0;
        // Copies floor.grid into auxGrid so that claims written by earlier runs are cleared before
        // this scan starts.
        for (; i < auxGrid.GetLength(0); i++)
        {
            j = 0;
            for (; j < auxGrid.GetLength(1); j++) auxGrid[i, j] = floor.grid[i, j];
        }
        // Dimension 0 bounds both loops, so the second dimension is scanned only up to the first
        // dimension's last index.
        int maxIndex = auxGrid.GetLength(0) - 1;
        UnityEngine.Vector2 roomSize;
        roomSize = default(UnityEngine.Vector2);
        i = 1;
        for (; i < maxIndex; i += 2)
        {
            j = 1;
            // Cells away from a change in dualGrid are skipped here, so this pass only places
            // rooms that border such a line.
            for (; j < maxIndex; j += 2) if (GreenLineNear(i, j, maxIndex - 1)) {
                roomSize = CheckForObstructions(
                    floor, 
                    i, 
                    j, 
                    worldParameters.roomSizeMin, 
                    new int[] {
                        1, 
                        1
                    }
                );
                // A size with x <= 0 is the (-1, -1) failure result of CheckForObstructions, so
                // the next direction is tried.
                if (!(roomSize.x <= 0)) origins.Push(new UnityEngine.Vector4((float)i, (float)j, roomSize.x, roomSize.y)); else {
                    roomSize = CheckForObstructions(
                        floor, 
                        i, 
                        j, 
                        worldParameters.roomSizeMin, 
                        new int[] {
                            1, 
                            -1
                        }
                    );
                    // Growing toward −y, the claimed block ends at j, so the origin moves down by
                    // size−1: for j = 9 and a height of 5 the stored origin y is 5, covering rows
                    // 5 to 9.
                    if (!(roomSize.x <= 0)) origins.Push(new UnityEngine.Vector4((float)i, (float)j - roomSize.y + 1f, roomSize.x, roomSize.y)); else {
                        roomSize = CheckForObstructions(
                            floor, 
                            i, 
                            j, 
                            worldParameters.roomSizeMin, 
                            new int[] {
                                -1, 
                                -1
                            }
                        );
                        // Both axes grew negatively, so both coordinates are shifted to the
                        // block's lowest corner, as in the −y case.
                        if (!(roomSize.x <= 0)) origins.Push(new UnityEngine.Vector4((float)i - roomSize.x + 1f, (float)j - roomSize.y + 1f, roomSize.x, roomSize.y)); else {
                            roomSize = CheckForObstructions(
                                floor, 
                                i, 
                                j, 
                                worldParameters.roomSizeMin, 
                                new int[] {
                                    -1, 
                                    1
                                }
                            );
                            // The last direction to try; if it fails too, this cell gives no
                            // origin.
                            if (!(roomSize.x <= 0)) origins.Push(new UnityEngine.Vector4((float)i - roomSize.x + 1f, (float)j, roomSize.x, roomSize.y));
                        }
                    }
                }
            }
        }
        return origins;
    }

    
    /// <summary>
    /// True when any dualGrid cell one or two steps away along either axis differs from the value
    /// at (x, y), meaning (x, y) lies within two cells of a change in dualGrid.
    /// </summary>
    public virtual bool GreenLineNear(
        int x, 
        int y, 
        int gridLength
    ) {
        // Neighbour indices are clamped to [1, gridLength], so near an edge the neighbour may be
        // the cell itself and always matches: at y = 1 both y−1 and y−2 clamp to 1.
        return (dualGrid[x, UnityEngine.Mathf.Clamp(y + 1, 1, gridLength)] == dualGrid[x, y] ? (dualGrid[x, UnityEngine.Mathf.Clamp(y + 2, 1, gridLength)] == dualGrid[x, y] ? (dualGrid[x, UnityEngine.Mathf.Clamp(y - 1, 1, gridLength)] == dualGrid[x, y] ? (dualGrid[x, UnityEngine.Mathf.Clamp(y - 2, 1, gridLength)] == dualGrid[x, y] ? (dualGrid[UnityEngine.Mathf.Clamp(x + 1, 1, gridLength), y] == dualGrid[x, y] ? (dualGrid[UnityEngine.Mathf.Clamp(x + 2, 1, gridLength), y] == dualGrid[x, y] ? (dualGrid[UnityEngine.Mathf.Clamp(x - 1, 1, gridLength), y] == dualGrid[x, y] ? (dualGrid[UnityEngine.Mathf.Clamp(x - 2, 1, gridLength), y] == dualGrid[x, y] ? 0 : 1) : 1) : 1) : 1) : 1) : 1) : 1) : 1) != 0;
    }

    
    /// <summary>
    /// Tries to claim rooms along the four outer bands of the grid, growing inward from each side
    /// and skipping each candidate at random.
    /// </summary>
    public virtual UnityScript.Lang.Array MakeOuterOrigins(
        Floor floor,
        WorldParameters worldParameters,
        bool clearAuxGrid
    ) {
        UnityScript.Lang.Array origins = new UnityScript.Lang.Array();
        int x;
        int j;
        // Without the reset, claims already in auxGrid stay in place and block this pass.
        if (clearAuxGrid)
        {
            x = 0;
            for (; x < auxGrid.GetLength(0); x++)
            {
                j = 0;
                for (; j < auxGrid.GetLength(1); j++) auxGrid[x, j] = floor.grid[x, j];
            }
        }
        // Random.value <= 0.2 skips a candidate, so about one in five edge positions is never
        // tried.
        float skipChance = 0.2f;
        UnityEngine.Vector2 roomSize;
        roomSize = default(UnityEngine.Vector2);
        x = 1;
        j = 1;
        // The bound leaves room for a minimum-sized room: with 21 columns and roomSizeMin 3, j
        // runs 1, 3, …, 15.
        for (; j < auxGrid.GetLength(1) - worldParameters.roomSizeMin - 1; j += 2) if (!(UnityEngine.Random.value <= skipChance)) {
            roomSize = CheckForObstructions(
                floor, 
                x, 
                j, 
                worldParameters.roomSizeMin, 
                new int[] {
                    1, 
                    1
                }
            );
            if (!(roomSize.x <= 0)) origins.Push(new UnityEngine.Vector4((float)x, (float)j, roomSize.x, roomSize.y));
        }
        // The second-to-last column, growing toward −x, so the origin is moved back by sizeX−1
        // when a room is stored.
        x = auxGrid.GetLength(0) - 2;
        j = 1;
        for (; j < auxGrid.GetLength(1) - worldParameters.roomSizeMin - 1; j += 2) if (!(UnityEngine.Random.value <= skipChance)) {
            roomSize = CheckForObstructions(
                floor, 
                x, 
                j, 
                worldParameters.roomSizeMin, 
                new int[] {
                    -1, 
                    1
                }
            );
            if (!(roomSize.x <= 0)) origins.Push(new UnityEngine.Vector4((float)x - roomSize.x + 1f, (float)j, roomSize.x, roomSize.y));
        }
        j = 1;
        x = 1;
        // The first row, growing +x and +y; cells already claimed by the column passes fail at
        // once because auxGrid is non-zero there.
        for (; x < auxGrid.GetLength(0) - worldParameters.roomSizeMin - 1; x += 2) if (!(UnityEngine.Random.value <= skipChance)) {
            roomSize = CheckForObstructions(
                floor, 
                x, 
                j, 
                worldParameters.roomSizeMin, 
                new int[] {
                    1, 
                    1
                }
            );
            if (!(roomSize.x <= 0)) origins.Push(new UnityEngine.Vector4((float)x, (float)j, roomSize.x, roomSize.y));
        }
        // The second-to-last row, growing toward −y, so stored origins move down by sizeY−1.
        j = auxGrid.GetLength(1) - 2;
        x = 1;
        for (; x < auxGrid.GetLength(0) - worldParameters.roomSizeMin - 1; x += 2) if (!(UnityEngine.Random.value <= skipChance)) {
            roomSize = CheckForObstructions(
                floor, 
                x, 
                j, 
                worldParameters.roomSizeMin, 
                new int[] {
                    1, 
                    -1
                }
            );
            if (!(roomSize.x <= 0)) origins.Push(new UnityEngine.Vector4((float)x, (float)j - roomSize.y + 1f, roomSize.x, roomSize.y));
        }
        return origins;
    }

    
    /// <summary>
    /// Fills whatever is left: every odd cell not yet claimed in auxGrid is tried in +x+y
    /// direction, with no reset and no random skip.
    /// </summary>
    public virtual UnityScript.Lang.Array MakeRemainingOrigins(
        Floor floor,
        WorldParameters worldParameters
    ) {
        UnityScript.Lang.Array origins = new UnityScript.Lang.Array();
        int j;
        j = default(int);
        int y;
        y = default(int);
        UnityEngine.Vector2 roomSize;
        roomSize = default(UnityEngine.Vector2);
        j = 1;
        // Both loops step by 2, so only odd coordinates become origins, matching the odd cells
        // that CheckForObstructions samples.
        for (; j < auxGrid.GetLength(0) - worldParameters.roomSizeMin - 1; j += 2)
        {
            y = 1;
            for (; y < auxGrid.GetLength(1) - worldParameters.roomSizeMin - 1; y += 2) {
                roomSize = CheckForObstructions(
                    floor, 
                    j, 
                    y, 
                    worldParameters.roomSizeMin, 
                    new int[] {
                        1, 
                        1
                    }
                );
                if (!(roomSize.x <= 0)) origins.Push(new UnityEngine.Vector4((float)j, (float)y, roomSize.x, roomSize.y));
            }
        }
        return origins;
    }

    
    /// <summary>
    /// Returns the size of a block claimed from (x, y) in direction incs, or (-1, -1) when no block
    /// fits; on success every cell of the block is set to 3 in auxGrid.
    /// </summary>
    public virtual UnityEngine.Vector2 CheckForObstructions(
        Floor floor, 
        int x, 
        int y, 
        int sizeMin, 
        int[] incs
    ) {
        // An origin that is already non-zero in auxGrid (claimed or not free in the copied floor
        // grid) can't start a room.
        if (auxGrid[x, y] != 0) {
            return new UnityEngine.Vector2(-1f, -1f);
        }
        // Every sampled cell must share this dualGrid value, so a room never spans a change in
        // dualGrid.
        bool originDualValue = dualGrid[x, y];
        bool[] sizeFits = new bool[] {
            true, 
            true, 
            true, 
            true
        };
        // Options are indexed together with sizeOptionsY: 0 = 3×3, 1 = 3×5, 2 = 5×3, 3 = 5×5.
        int[] sizeOptionsX = new int[] {
            3, 
            3, 
            5, 
            5
        };
        int[] sizeOptionsY = new int[] {
            3, 
            5, 
            3, 
            5
        };
        UnityScript.Lang.Array fittingSizes = new UnityScript.Lang.Array();
        int i = 0;
        int j;
        int yOffset;
        for (; i < 4; i++)
        {
            j = 0;
            // Only even offsets are sampled (0 and 2 for size 3, 0, 2 and 4 for size 5), so with
            // an odd origin just the odd cells inside the block are checked.
            for (; j < sizeOptionsX[i] && sizeFits[i]; j += 2) {
                yOffset = 0;
                for (; yOffset < sizeOptionsY[i]; yOffset += 2) {
                    // A sampled cell beyond the last index or at index 0 or below rules the option
                    // out, so a block never touches the outer row or column.
                    if (x + j * incs[0] > auxGrid.GetLength(0) - 1) {
                        sizeFits[i] = false;
                        break;
                    }
                    if (y + yOffset * incs[1] > auxGrid.GetLength(1) - 1) {
                        sizeFits[i] = false;
                        break;
                    }
                    if (x + j * incs[0] <= 0) {
                        sizeFits[i] = false;
                        break;
                    }
                    if (y + yOffset * incs[1] <= 0) {
                        sizeFits[i] = false;
                        break;
                    }
                    // The first failing cell ends the inner loop, and the check after it ends the
                    // outer loop, so the scan stops at the first obstruction.
                    if (auxGrid[x + j * incs[0], y + yOffset * incs[1]] != 0) {
                        sizeFits[i] = false;
                        break;
                    }
                    if (auxGrid[x + j * incs[0], y + yOffset * incs[1]] == 3) {
                        sizeFits[i] = false;
                        break;
                    }
                    if (auxGrid[x + j * incs[0], y + yOffset * incs[1]] == 10) {
                        sizeFits[i] = false;
                        break;
                    }
                    if (dualGrid[x + j * incs[0], y + yOffset * incs[1]] != originDualValue) {
                        sizeFits[i] = false;
                        break;
                    }
                }
                if (!sizeFits[i]) {
                    break;
                }
            }
            if (sizeFits[i]) fittingSizes.Push(i);
        }
        if (fittingSizes.length == 0) {
            return new UnityEngine.Vector2(-1f, -1f);
        }
        // Each fitting option gets a weight from the floor type: 3×3 uses bracket 0, 5×5 bracket
        // 2, and 3×5 and 5×3 share bracket 1, each taking half.
        UnityScript.Lang.Array weightedSizes = new UnityScript.Lang.Array();
        float sizeRate;
        sizeRate = default(float);
        i = 0;
        for (; i < fittingSizes.length; i++)
        {
            object sizeIndex = fittingSizes[i];
            // sizeRate keeps its previous value when no branch matches, but fittingSizes only ever
            // holds 0 to 3.
            if (RuntimeServices.EqualityOperator(sizeIndex, 0)) sizeRate = floor.type.roomSizeRatesBySizeBracket[0];
            else if (RuntimeServices.EqualityOperator(sizeIndex, 1) || RuntimeServices.EqualityOperator(sizeIndex, 2)) sizeRate = floor.type.roomSizeRatesBySizeBracket[1] / 2;
            else if (RuntimeServices.EqualityOperator(sizeIndex, 3)) sizeRate = floor.type.roomSizeRatesBySizeBracket[2];
            weightedSizes.Push(
                new UnityEngine.Vector2(
                    RuntimeServices.UnboxSingle(fittingSizes[i]), 
                    sizeRate
                )
            );
        }
        UnityEngine.Vector2[] sortedSizes = new UnityEngine.Vector2[weightedSizes.length];
        i = 0;
        for (; i < weightedSizes.length; i++)
        {
            sortedSizes[i] = (UnityEngine.Vector2)weightedSizes[i];
        }
        // The order produced by Vector2YCompare decides which weight is counted first in the walk
        // below.
        Array.Sort(
            sortedSizes, 
            new Comparison<UnityEngine.Vector2>(Vector2YCompare)
        );
        float cumulativeRate = 0f;
        // One roll per claim picks an option by walking cumulative weights from the end of the
        // sorted array.
        float roll = UnityEngine.Random.value;
        int chosenSize;
        chosenSize = default(int);
        // E.g. if the array ends with (3, 0.3) preceded by (0, 0.5), a roll of 0.6 fails against
        // 0.3 but passes at 0.8, choosing index 0. If the roll is at or above the sum of all
        // weights, chosenSize stays 0, a 3×3 block.
        i = sortedSizes.Length - 1;
        for (; i >= 0; i--)
        {
            cumulativeRate += sortedSizes[i].y;
            if (!(roll >= cumulativeRate)) {
                chosenSize = (int)sortedSizes[i].x;
                break;
            }
        }
        // Unlike the fit check, this marks every cell of the block, odd and even, so later claims
        // can't overlap it.
        j = 0;
        for (; j < sizeOptionsX[chosenSize]; j++)
        {
            yOffset = 0;
            for (; yOffset < sizeOptionsY[chosenSize]; yOffset++)
            {
                // Reports a cell that an earlier claim has already marked with 3, logging this
                // claim's origin and the overlapping cell.
                if (auxGrid[x + j * incs[0], y + yOffset * incs[1]] == 3) {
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
                            y + yOffset * incs[1]
                        )
                    );
                }
                auxGrid[x + j * incs[0], y + yOffset * incs[1]] = 3;
            }
        }
        // The size is returned in grid cells, unsigned; callers use incs to shift the origin for
        // negative directions.
        return new UnityEngine.Vector2(sizeOptionsX[chosenSize], sizeOptionsY[chosenSize]);
    }

    
    /// <summary>
    /// Builds a Room for a claimed footprint, choosing its detail type at random by size, except
    /// for one altar room per qualifying floor.
    /// </summary>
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
        bool isAltarRoom = false;
        // Only the first 3×3 room on an altar floor of type index 0 becomes the altar room;
        // setting floor.altarSet stops any later room from qualifying.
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
            isAltarRoom = true;
            floor.altarSet = true;
            // Marks the altar room's 3×3 cells in floorPlaneGrid.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++) floorPlaneGrid[originX + i, originY + j] = true;
            }
        }
        if (!isAltarRoom) {
            int sizeBracket;
            sizeBracket = default(int);
            int sizeSum = sizeX + sizeY;
            // The bracket comes from the sum of the sides: 3+3 = 6 gives 0, 3+5 or 5+3 = 8 gives
            // 1, 5+5 = 10 gives 2; any other sum keeps bracket 0.
            if (sizeSum == 6) sizeBracket = 0; else if (sizeSum == 8) sizeBracket = 1; else if (sizeSum == 10) sizeBracket = 2;
            room.detailTypeIndex = GetRandomRoomDetailTypeIndex(floor.typeIndex, sizeBracket);
            room.detailType = floor.type.roomDetailTypes[room.detailTypeIndex];
        }
        room.type = RoomType.Room;
        // The range is widened by 0.499 on each side so rounding yields every integer from
        // minHeight to maxHeight with nearly equal chance: for 2 to 4 the range is 1.501 to 4.499,
        // rounding to 2, 3 or 4.
        room.height = Mathf.RoundToInt(
            UnityEngine.Random.Range(
                room.detailType.minHeight - 0.499f, 
                room.detailType.maxHeight + 0.499f
            )
        );
        room.charted = false;
        // The collections start empty so later passes can push objects, lights, neighbours and
        // combo partners into them.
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

    
    /// <summary>
    /// Same as GenerateNewRoom but with the caller's detail type index and no altar or size-bracket
    /// logic.
    /// </summary>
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

    
    /// <summary>
    /// Returns false as soon as one library room marked 2 at auxArray[0][0] has all four corners
    /// blocked; otherwise true, including when there are no such rooms. Rooms checked before an
    /// early false keep the corner code already written.
    /// </summary>
    public virtual bool CheckLibraryRoundCornersStillWork(
        Floor floor
    ) {
        Room room = null;
        for (int i = 0; i < floor.rooms.Length; i++) {
            room = floor.rooms[i];
            if (room.detailType.architectureType != ArchitectureType.Library) {
                continue;
            }
            // Reads element 0 of auxArray[0]; library rooms without the value 2 there are skipped.
            if (!RuntimeServices.EqualityOperator(
                    RuntimeServices.GetSlice(room.auxArray[0], string.Empty, new object[] {
                        0
                    }), 
                    2
                )
            ) {
                continue;
            }
            // Corners are checked in the order (0,0), (2,0), (2,2), (0,2) from the origin, which
            // assumes a 3×3 room; each blocked corner lowers the count.
            int workingCorners = 4;
            bool cornerAssigned = false;
            // A corner is blocked if an entrance is near it or if noUpperWallGrid holds one of the
            // listed values in the cell just outside it on either side.
            if (EntranceNear(room.originX, room.originY, floor) || noUpperWallGrid[
                    room.originX - 1, 
                    room.originY
                ] == 2 || noUpperWallGrid[room.originX - 1, room.originY] == 6 || noUpperWallGrid[
                    room.originX, 
                    room.originY - 1
                ] == 1 || noUpperWallGrid[room.originX, room.originY - 1] == 5) --workingCorners; else {
                // The first working corner in the check order stores its code (0, 3, 2 or 1) at
                // auxArray[0][18]; later working corners leave it unchanged.
                cornerAssigned = true;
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
                ] == 1 || noUpperWallGrid[room.originX + 2, room.originY - 1] == 5) --workingCorners; else if (!cornerAssigned) {
                cornerAssigned = true;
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
                ] == 3 || noUpperWallGrid[room.originX + 2, room.originY + 3] == 5) --workingCorners; else if (!cornerAssigned) {
                cornerAssigned = true;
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
                ] == 3 || noUpperWallGrid[room.originX, room.originY + 3] == 5) --workingCorners; else if (!cornerAssigned) {
                cornerAssigned = true;
                RuntimeServices.SetSlice(room.auxArray[0], string.Empty, new object[] {
                    18, 
                    1
                });
            }
            // A room left with no working corner makes the whole floor fail.
            if (workingCorners <= 0) {
                return false;
            }
        }
        return true;
    }

    
    /// <summary>
    /// Populates all rooms in passes: master and chasm rooms, then combo copies for chasm rooms,
    /// bubble rooms, extra features, and finally objects and enemies.
    /// </summary>
    public virtual void AddObjectsAndEnemiesToAllRooms(
        Floor floor,
        WorldParameters worldParameters
    ) {
        UnityScript.Lang.Array chasmRoomIndices = new UnityScript.Lang.Array();
        int i;
        i = default(int);
        i = 0;
        // Chasm room indices are kept so the combo copy below only visits rooms built by
        // CreateChasms.
        for (; i < floor.rooms.Length; i++) if (floor.rooms[i].type == RoomType.Room) if (floor.rooms[i].detailType.architectureType == ArchitectureType.MasterRoom) CreateMasterRoom(floor, floor.rooms[i]); else if (floor.rooms[i].detailType.architectureType == ArchitectureType.Chasms) {
            chasmRoomIndices.Push(i);
            CreateChasms(floor, floor.rooms[i]);
        }
        Room room = null;
        int localX;
        localX = default(int);
        int localY;
        localY = default(int);
        i = 0;
        for (; i < chasmRoomIndices.length; i++)
        {
            room = floor.rooms[RuntimeServices.UnboxInt32(chasmRoomIndices[i])];
            // The copy runs after every chasm room has been created, so each room's masterGrid is
            // complete first.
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
                localX = 0;
                for (; localX < room.sizeX; localX++)
                {
                    localY = 0;
                    for (; localY < room.sizeY; localY++)
                    {
                        // Local cells are moved into the combo system's frame: with room origin
                        // (10,4) and combo origin (7,4), local (0,0) lands at (3,0).
                        room.superMasterGrid[
                            localX + room.originX - room.comboSystemOriginX, 
                            localY + room.originY - room.comboSystemOriginY
                        ] = room.masterGrid[localX, localY];
                        room.superMasterStairsGrid[
                            localX + room.originX - room.comboSystemOriginX, 
                            localY + room.originY - room.comboSystemOriginY
                        ] = room.masterStairsGrid[localX, localY];
                    }
                }
                // The room is raised to at least the height of its first combo partner.
                room.height = Mathf.Max(
                    room.height, 
                    floor.rooms[
                        RuntimeServices.UnboxInt32(room.comboPartners[0])
                    ].height
                );
            }
        }
        // Bubble rooms are built after the chasm and master passes, and their lights are
        // rearranged right after each is created.
        i = 0;
        for (; i < floor.rooms.Length; i++)
        {
            room = floor.rooms[i];
            if (room.type == RoomType.Room && room.detailType.architectureType == ArchitectureType.BubbleRoom) {
                CreateBubbleRoom(floor, room);
                RearrangeRoomLightsForBubbleRoomMaybe(floor, room);
            }
        }
        i = 0;
        for (; i < floor.rooms.Length; i++) if (floor.rooms[i].type == RoomType.Room) {
            room = floor.rooms[i];
            // Extra features go only into rooms that have a masterGrid and are not Cellar, Library
            // or Study rooms.
            if (room.masterGrid != null && room.detailType.architectureType != ArchitectureType.Cellar && room.detailType.architectureType != ArchitectureType.Library && room.detailType.architectureType != ArchitectureType.Study) AddExtraFeaturesToMasterGrid(floor, room);
        }
        i = 0;
        // Objects and enemies come last, after every grid change above has been made.
        for (; i < floor.rooms.Length; i++) if (floor.rooms[i].type == RoomType.Room) AddObjectsAndEnemiesToRoom(floor, floor.rooms[i], worldParameters);
    }

}
