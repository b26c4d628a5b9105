/*
 * Finds candidate cells inside a room for objects and wall fixtures, builds special rooms from
 * fixed detail types, and places lights around room perimeters. Each Eligible* method returns an
 * Array of Vector3 values. In each, x and y are room-local cell indices and z is a yaw in degrees:
 * in the wall methods, 0 is the far y edge, 90 the far x edge, 180 the y=0 edge and 270 the x=0
 * edge. Candidates are filtered against the room's object grid, the shared groundLevelGrid, and
 * window and entrance tests. Round libraries (auxArray[0][0] == 2) are sent to
 * EligibleWallPositionsLibraryRound, whose auxArray[0][18] value also picks the offset in
 * PushPowerWOIPosOptionalUpperRound. GenerateAllRoomLights walks the floor's ordinary rooms and
 * calls GenerateRoomLights, which spaces lights along each perimeter and records their instance
 * indices in the room's lights array.
 */
using System;

public partial class WorldFunctions : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Returns cells of objectGrid where an object may stand, as Vector3(x, y, yaw). A cell is kept
    /// only if all of these hold: it is on ground level; it is not claimed by the master grids
    /// (unless this is the master room); it is not a cave maze wall; its object code is not 2, 4,
    /// 100 or 88; and AdjacentTiles reports no neighbour of type 5 or 7. Edge cells get a yaw for
    /// their edge and interior cells get -360.
    /// </summary>
    public virtual UnityScript.Lang.Array EligiblePositions(Floor floor, int originX, int originY, int[,] objectGrid, Room room)
    {
        UnityScript.Lang.Array positions = new UnityScript.Lang.Array();
        
        int[] adjacentTiles = null;
        bool adjacentPowerBool = default(bool);
        int myRot = default(int);

        // The scan bounds default to the whole object grid. minX and minY are inclusive starts;
        // sizeX and sizeY are exclusive ends.
        var sizeX = objectGrid.GetLength(0);
        var sizeY = objectGrid.GetLength(1);
        var minX = 0;
        var minY = 0;

        if (room.detailType.architectureType == ArchitectureType.Library) 
        {
            // A round library (auxArray[0][0] == 2) narrows the scan to the single cell (1,1),
            // because x and y both run from 1 to below 2.
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice((object) room.auxArray[0], string.Empty, new object[] { (object) 0 }), (object) 2)) 
            {
                minX = 1;
                sizeX = 2;
                minY = 1;
                sizeY = 2;
            }
        } 
        else if (room.detailType.architectureType == ArchitectureType.CellBlock) 
        {
            // Cell blocks drop the first and last columns, so x runs from 1 to the objectGrid
            // width minus 2, while y keeps its full range.
            minX = 1;
            sizeX--;
        }

        for (int xIndex = minX; xIndex < sizeX; xIndex++)
        {
            for (int yIndex = minY; yIndex < sizeY; yIndex++)
            {
                // groundLevelGrid is indexed in floor coordinates, so room.originX and
                // room.originY are added. A negative value means the cell is skipped.
                if (groundLevelGrid[room.originX + xIndex, room.originY + yIndex] < 0)
                {
                    continue;
                }

                // Cells with a value above zero in masterGrid or masterStairsGrid are skipped,
                // except when this room is the MasterRoom itself.
                if (room.masterGrid != null) 
                {
                    if (room.detailType.architectureType != ArchitectureType.MasterRoom) 
                    {
                        if (room.masterGrid[xIndex, yIndex] > 0) 
                        {
                            continue;
                        }
                        if (room.masterStairsGrid[xIndex, yIndex] > 0) 
                        {
                            continue;
                        }
                    }
                }

                // In caves, cells flagged true in miniMaze are skipped.
                if (room.detailType.architectureType == ArchitectureType.Cave) 
                {
                    if (room.miniMaze[xIndex, yIndex]) 
                    {
                        continue;
                    }
                }

                // Object codes 2, 4, 100 and 88 in objectGrid each exclude the cell.
                if (objectGrid[xIndex, yIndex] != 2)
                {
                    if (objectGrid[xIndex, yIndex] != 4)
                    {
                        if (objectGrid[xIndex, yIndex] != 100)
                        {
                            if (objectGrid[xIndex, yIndex] != 88)
                            {
                                adjacentPowerBool = false;
                                // AdjacentTiles is called with the originX and originY parameters,
                                // not the room's origin. Any neighbouring tile value of 5 or 7
                                // rejects the cell.
                                adjacentTiles = AdjacentTiles(floor, originX + xIndex, originY + yIndex);
                                for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array)adjacentTiles); i++) if (adjacentTiles[i] == 5 || adjacentTiles[i] == 7) adjacentPowerBool = true;
                                if (!adjacentPowerBool)
                                {
                                    // The edge tests run in this order, so a corner takes the
                                    // first yaw that matches: (0,0) and (0, last y) get 270, (last
                                    // x, 0) gets 180, and (last x, last y) gets 0. The tests use
                                    // the full objectGrid size, not the narrowed scan bounds.
                                    if (xIndex == 0)
                                    {
                                        myRot = 270;
                                    }
                                    else if (yIndex == 0)
                                    {
                                        myRot = 180;
                                    }
                                    else if (yIndex == objectGrid.GetLength(1) - 1)
                                    {
                                        myRot = 0;
                                    }
                                    else if (xIndex == objectGrid.GetLength(0) - 1)
                                    {
                                        myRot = 90;
                                    }
                                    else
                                    {
                                        // -360 marks a cell that touches no edge of the object
                                        // grid.
                                        myRot = -360;
                                    }

                                    // z carries the yaw in degrees, not a height.
                                    positions.Push(new UnityEngine.Vector3(xIndex, yIndex, myRot));
                                }
                            }
                        }
                    }
                }
            }
        }

        return positions;
    }

    /// <summary>
    /// Adds one optional power world-object position for a round library's upper level to
    /// currentPowerWOIPosOptional. It adds nothing when auxArray[0][18] is negative.
    /// </summary>
    public virtual void PushPowerWOIPosOptionalUpperRound(Room room)
    {
        if (Boo.Lang.Runtime.RuntimeServices.ToBool(
            Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator(
                "op_LessThan",
                Boo.Lang.Runtime.RuntimeServices.GetSlice((object)room.auxArray[0], string.Empty, new object[] { (object)18 }),
                (object)0))) return;

        UnityEngine.Vector3 position;
        position = default(UnityEngine.Vector3);

        // Starts from the position that P gives for the room origin at level 1, then adds the
        // fixed offset chosen by auxArray[0][18]. Index 2, for example, adds (79.9, 0, 203.7).
        position = P(room.originX, room.originY, 1);
        UnityEngine.Vector3[] posDif = 
        {
            new UnityEngine.Vector3(122.1f, (float) 0, -2.5f), 
            new UnityEngine.Vector3(-2.2f, (float) 0, 84.6f), 
            new UnityEngine.Vector3(79.9f, (float) 0, 203.7f),
            new UnityEngine.Vector3(203.7f, (float) 0, 123.8f)
        };

        position += posDif[Boo.Lang.Runtime.RuntimeServices.UnboxInt32((object)Boo.Lang.Runtime.RuntimeServices.GetSlice((object) room.auxArray[0], string.Empty, new object[] { (object) 18 }))];
        // The fourth component holds room.arrayIndex alongside the x, y and z of the position.
        currentPowerWOIPosOptional.Push(new UnityEngine.Vector4(position.x, position.y, position.z, (float) room.arrayIndex));
    }


    /// <summary>
    /// Lists upper-level placement cells only for a library whose auxArray[0][0] is 1; every other
    /// room, round libraries included, gets an empty Array. Non-corner edge cells get yaw 0 on y=0,
    /// 180 on the far y edge, 90 on x=0 and 270 on the far x edge. These are the reverse of the
    /// wall methods' yaws. A 4x3 room gives 4 + 2 = 6 positions, or 10 with cornersToo.
    /// </summary>
    public virtual UnityScript.Lang.Array EligibleUpperPositions(Floor floor, Room room, bool cornersToo)
    {
        UnityScript.Lang.Array result = new UnityScript.Lang.Array();

        if (room.detailType.architectureType != ArchitectureType.Library) 
        {
            return result;
        }

        int i = default(int);
        int j = default(int);

        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice((object) room.auxArray[0], string.Empty, new object[] { (object) 0 }), (object) 1)) 
        {
        {
            i = 1;

            for (; i < room.sizeX - 1; i++) 
            {
                result.Push(new UnityEngine.Vector3((float) i, (float) 0, (float) 0));
                result.Push(new UnityEngine.Vector3((float) i, (float) (room.sizeY - 1), (float) 180));
            }

            j = 1;

            for (; j < room.sizeY - 1; j++) 
            {
                result.Push(new UnityEngine.Vector3((float) 0, (float) j, (float) 90));
                result.Push(new UnityEngine.Vector3((float) (room.sizeX - 1), (float) j, (float) 270));
            }

            if (cornersToo) 
            {
                // Corner cells get diagonal yaws: 45 at (0,0), 135 at (0, far y), 225 at the far
                // corner and 315 at (far x, 0).
                result.Push(new UnityEngine.Vector3((float) 0, (float) 0, (float) 45));
                result.Push(new UnityEngine.Vector3((float) 0, (float) (room.sizeY - 1), (float) 135));
                result.Push(new UnityEngine.Vector3((float) (room.sizeX - 1), (float) (room.sizeY - 1), (float) 225));
                result.Push(new UnityEngine.Vector3((float) (room.sizeX - 1), (float) 0, (float) 315));
            }
        }
        }
        return result;
    }


    /// <summary>
    /// Works like the wall scan, but with a switch per side: s enables the y=0 edge (yaw 180), n
    /// the far y edge (0), w the x=0 edge (270) and e the far x edge (90). Round libraries ignore
    /// the switches and notEntrances, and return EligibleWallPositionsLibraryRound instead.
    /// </summary>
    public virtual UnityScript.Lang.Array EligibleWallPositionsSelective(bool notEntrances, Floor floor, Room room, bool n, bool e, bool s, bool w)
    {
        UnityScript.Lang.Array result = new UnityScript.Lang.Array();

        int dir = default(int);
        int x = room.originX;
        int y = room.originY;

        UnityScript.Lang.Array wallPositions;

        if (room.detailType.architectureType == ArchitectureType.Library && Boo.Lang.Runtime.RuntimeServices.EqualityOperator((object) Boo.Lang.Runtime.RuntimeServices.GetSlice((object) room.auxArray[0], string.Empty, new object[] { (object) 0 }), (object) 2)) 
        {
            wallPositions =  EligibleWallPositionsLibraryRound(floor, room);
        }
        else
        {
            for (int xIndex = 0; xIndex < room.sizeX; xIndex++)
            {
                // Each check looks at the cell just outside the room on that side. A cell needs
                // all of these: no window there, an edge object code other than 88 or 2, the side
                // switch on, and, when notEntrances is true, no entrance in that outside cell.
                if (WindowHere(x + xIndex, y - 1) == 0)
                {
                    if (room.objectGrid[xIndex, 0] != 88)
                    {
                        if (room.objectGrid[xIndex, 0] != 2)
                        {
                            if (s)
                            {
                                if (!notEntrances || !EntranceHere(room.originX + xIndex, room.originY - 1, floor))
                                {
                                    dir = 180;
                                    // Corner cells can be listed twice, once for each wall they
                                    // touch. For example, (0,0) appears here with yaw 180 and
                                    // again with 270 in the y loop when both s and w are set.
                                    result.Push(new UnityEngine.Vector3((float)xIndex, (float)0, (float)dir));
                                }
                            }
                        }
                    }
                }

                if (WindowHere(x + xIndex, y + room.sizeY) == 0)
                {
                    if (room.objectGrid[xIndex, room.sizeY - 1] != 88)
                    {
                        if (room.objectGrid[xIndex, room.sizeY - 1] != 2)
                        {
                            if (n)
                            {
                                if (!notEntrances || !EntranceHere(room.originX + xIndex, room.originY + room.sizeY, floor))
                                {
                                    dir = 0;
                                    result.Push(new UnityEngine.Vector3((float)xIndex, (float)(room.sizeY - 1), (float)dir));
                                }
                            }
                        }
                    }
                }
            }

            // The x=0 and far x edges are scanned over every y, corners included, so results come
            // grouped as south/north pairs per x, then west/east pairs per y.
            for (int yIndex = 0; yIndex < room.sizeY; yIndex++)
            {
                if (WindowHere(x - 1, y + yIndex) == 0)
                {
                    if (room.objectGrid[0, yIndex] != 88)
                    {
                        if (room.objectGrid[0, yIndex] != 2)
                        {
                            if (w)
                            {
                                if (!notEntrances || !EntranceHere(room.originX - 1, room.originY + yIndex, floor))
                                {
                                    dir = 270;
                                    result.Push(new UnityEngine.Vector3((float)0, (float)yIndex, (float)dir));
                                }
                            }
                        }
                    }
                }


                if (WindowHere(x + room.sizeX, y + yIndex) == 0)
                {
                    if (room.objectGrid[room.sizeX - 1, yIndex] != 88)
                    {
                        if (room.objectGrid[room.sizeX - 1, yIndex] != 2)
                        {
                            if (e)
                            {
                                if (!notEntrances || !EntranceHere(room.originX + room.sizeX, room.originY + yIndex, floor))
                                {
                                    dir = 90;
                                    result.Push(new UnityEngine.Vector3((float)(room.sizeX - 1), (float)yIndex, (float)dir));
                                }
                            }
                        }
                    }
                }
            }

            wallPositions = result;
        }
        

        return wallPositions;
    }

    /// <summary>
    /// Returns wall-adjacent cells as Vector3(x, y, yaw), scanning with the sizeX and sizeY
    /// arguments rather than room.sizeX and room.sizeY. A side cell qualifies when all of these
    /// hold: the outside neighbour has a floor.grid value other than 3, no window, and no entrance
    /// or secondary entrance; the edge cell's objectGrid code is not 88 or 100; and the edge cell
    /// is on ground level.
    /// </summary>
    public virtual UnityScript.Lang.Array EligibleWallPositions(Floor floor, Room room, int sizeX, int sizeY, bool onlyEven)
    {
        UnityScript.Lang.Array result = new UnityScript.Lang.Array();

        int dir = default(int);
        int x = room.originX;
        int y = room.originY;

        UnityScript.Lang.Array wallPositions;

        if (room.detailType.architectureType == ArchitectureType.Library && Boo.Lang.Runtime.RuntimeServices.EqualityOperator((object) Boo.Lang.Runtime.RuntimeServices.GetSlice((object) room.auxArray[0], string.Empty, new object[] { (object) 0 }), (object) 2)) 
        {
            wallPositions = EligibleWallPositionsLibraryRound(floor, room);
        }
        else
        {
            int minVar = 0;
            int intVar = 1;

            // With onlyEven, the scan starts at 1 and steps by 2 while below size - 1, which skips
            // both corners. sizeX 7 gives 1, 3, 5, and sizeX 6 gives 1, 3. Without it, every index
            // from 0 to size - 1 is tried.
            if (onlyEven)
            {
                minVar = 1;
                intVar = 2;
            }

            int i;

            // When the room has a masterGrid, each side applies the plain branch's tests plus one
            // more condition.
            if (room.masterGrid != null)
            {
                i = minVar;

                while (i < sizeX - minVar)
                {
                    if (floor.grid[x + i, y - 1] != 3 && WindowHere(x + i, y - 1) == 0)
                    {
                        if (room.objectGrid[i, 0] != 88 && room.objectGrid[i, 0] != 100)
                        {
                            // groundLevelGrid is tested on the room's own edge cell, while
                            // floor.grid, windows and entrances are tested on the neighbour
                            // outside the wall.
                            if (groundLevelGrid[x + i, y] >= 0)
                            {
                                if (!EntOrSecEntHere(x + i, y - 1, floor))
                                {
                                    // && binds tighter than ||. The cell passes if its masterGrid
                                    // value is not 2, or if the outside cell has an upperGrid
                                    // value other than 1 and a noUpperWallGrid value outside this
                                    // side's pair. The pairs are {1,5} for y=0, {3,5} for the far
                                    // y edge, {2,6} for x=0 and {4,6} for the far x edge.
                                    if (room.masterGrid[i, 0] != 2 || upperGrid[x + i, y - 1] != 1 && noUpperWallGrid[x + i, y - 1] != 1 && noUpperWallGrid[x + i, y - 1] != 5)
                                    {
                                        dir = 180;
                                        result.Push(new UnityEngine.Vector3((float)i, (float)0, (float)dir));
                                    }
                                }
                            }
                        }
                    }

                    if (floor.grid[x + i, y + sizeY] != 3 && WindowHere(x + i, y + sizeY) == 0)
                    {
                        if (room.objectGrid[i, sizeY - 1] != 88 && room.objectGrid[i, sizeY - 1] != 100)
                        {
                            if (groundLevelGrid[x + i, y + sizeY - 1] >= 0)
                            {
                                if (!EntOrSecEntHere(x + i, y + sizeY, floor))
                                {
                                    if (room.masterGrid[i, sizeY - 1] != 2 || upperGrid[x + i, y + sizeY] != 1 && noUpperWallGrid[x + i, y + sizeY] != 3 && noUpperWallGrid[x + i, y + sizeY] != 5)
                                    {
                                        dir = 0;
                                        result.Push(new UnityEngine.Vector3((float)i, (float)(sizeY - 1), (float)dir));
                                    }
                                }
                            }
                        }
                    }

                    i += intVar;
                }

                int j = minVar;
                while (j < sizeY - minVar)
                {
                    if (floor.grid[x - 1, y + j] != 3 && WindowHere(x - 1, y + j) == 0)
                    {
                        if (room.objectGrid[0, j] != 88 && room.objectGrid[0, j] != 100)
                        {
                            if (groundLevelGrid[x, y + j] >= 0)
                            {
                                if (!EntOrSecEntHere(x - 1, y + j, floor))
                                {
                                    if (room.masterGrid[0, j] != 2 || upperGrid[x - 1, y + j] != 1 && noUpperWallGrid[x - 1, y + j] != 2 && noUpperWallGrid[x - 1, y + j] != 6)
                                    {
                                        dir = 270;
                                        result.Push(new UnityEngine.Vector3((float)0, (float)j, (float)dir));
                                    }
                                }
                            }
                        }
                    }

                    if (floor.grid[x + sizeX, y + j] != 3 && WindowHere(x + sizeX, y + j) == 0)
                    {
                        if (room.objectGrid[sizeX - 1, j] != 88 && room.objectGrid[sizeX - 1, j] != 100)
                        {
                            if (groundLevelGrid[x + sizeX - 1, y + j] >= 0)
                            {
                                if (!EntOrSecEntHere(x + sizeX, y + j, floor))
                                {
                                    if (room.masterGrid[sizeX - 1, j] != 2 || upperGrid[x + sizeX, y + j] != 1 && noUpperWallGrid[x + sizeX, y + j] != 4 && noUpperWallGrid[x + sizeX, y + j] != 6)
                                    {
                                        dir = 90;
                                        result.Push(new UnityEngine.Vector3((float)(sizeX - 1), (float)j, (float)dir));
                                    }
                                }
                            }
                        }
                    }

                    j += intVar;
                }

                wallPositions = result;
            }
            else
            {
                // Without a masterGrid, the four side checks are the ones above minus the
                // masterGrid and upper-wall condition.
                i = minVar;
                while (i < sizeX - minVar)
                {
                    if (floor.grid[x + i, y - 1] != 3 && WindowHere(x + i, y - 1) == 0)
                    {
                        if (room.objectGrid[i, 0] != 88 && room.objectGrid[i,0] != 100)
                        {
                            if (groundLevelGrid[x + i, y] >= 0)
                            {
                                if (!EntOrSecEntHere(x + i, y - 1, floor))
                                {
                                    dir = 180;
                                    result.Push(new UnityEngine.Vector3((float)i, (float)0, (float)dir));
                                }
                            }
                        }
                    }

                    if (floor.grid[x + i, y + sizeY] != 3 && WindowHere(x + i, y + sizeY) == 0)
                    {
                        if (room.objectGrid[i, sizeY - 1] != 88 && room.objectGrid[i, sizeY - 1] != 100)
                        {
                            if (groundLevelGrid[x + i, y + sizeY - 1] >= 0)
                            {
                                if (!EntOrSecEntHere(x + i, y + sizeY, floor))
                                {
                                    dir = 0;
                                    result.Push(new UnityEngine.Vector3((float)i, (float)(sizeY - 1), (float)dir));
                                }
                            }
                        }
                    }
                    i += intVar;
                }

                int j = minVar;
                while (j < sizeY - minVar)
                {
                    if (floor.grid[x - 1, y + j] != 3  && WindowHere(x - 1, y + j) == 0)
                    {
                        if (room.objectGrid[0, j] != 88 && room.objectGrid[0, j] != 100 )
                        {
                            if (groundLevelGrid[x, y + j] >= 0)
                            {
                                if(!EntOrSecEntHere(x - 1, y + j, floor))
                                {
                                    dir = 270;
                                    result.Push(new UnityEngine.Vector3((float)0, (float)j, (float)dir));
                                }
                            }
                        }
                    }

                    if (floor.grid[x + sizeX, y + j] != 3 && WindowHere(x + sizeX, y + j) == 0)
                    {
                        if (room.objectGrid[sizeX - 1, j] != 88 && room.objectGrid[sizeX - 1, j] != 100 )
                        {
                            if (groundLevelGrid[x + sizeX - 1, y + j] >= 0)
                            {
                                if (!EntOrSecEntHere(x + sizeX, y + j, floor))
                                {
                                    dir = 90;
                                    result.Push(new UnityEngine.Vector3((float)(sizeX - 1), (float)j, (float)dir));
                                }
                            }
                        }
                    }
                    j += intVar;
                }

                wallPositions = result;
            }
        }

        return wallPositions;
    }

    /// <summary>
    /// Returns true when the room has no masterGrid, or when the room-local cell (x, y) holds 0 in
    /// it.
    /// </summary>
    public virtual bool MasterGridHereZero(Room room, int x, int y) => (room.masterGrid != null) ? room.masterGrid[x,y] == 0 : true;

    /// <summary>
    /// Computes wall positions for a round library, which this code treats as 3x3 with corners at
    /// local (0,0), (0,2), (2,2) and (2,0). auxArray[0][18] names one corner, 0 to 3, whose
    /// outer-wall checks are skipped. Any other value, such as a negative one, leaves all four
    /// corners checked.
    /// </summary>
    public virtual UnityScript.Lang.Array EligibleWallPositionsLibraryRound(Floor floor, Room room)
    {
        UnityScript.Lang.Array positions = new UnityScript.Lang.Array();

        // Each corner offers a slot on each of its two outer walls when the neighbouring
        // floor.grid cell holds 4. For example, corner (0,0) checks the cell at originX - 1 (yaw
        // 270) and the cell at originY - 1 (yaw 180).
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice((object) room.auxArray[0], string.Empty, new object[] { (object) 18 }), (object) 0)) 
        {
            if (floor.grid[room.originX - 1, room.originY] == 4) positions.Push(new UnityEngine.Vector3((float) 0, (float) 0, (float) 270));
            if (floor.grid[room.originX, room.originY - 1] == 4) positions.Push(new UnityEngine.Vector3((float) 0, (float) 0, (float) 180));
        }
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice((object) room.auxArray[0], string.Empty, new object[] { (object) 18 }), (object) 1)) 
        {
            if (floor.grid[room.originX - 1, room.originY + 2] == 4) positions.Push(new UnityEngine.Vector3((float) 0, (float) 2, (float) 270));
            if (floor.grid[room.originX, room.originY + 3] == 4) positions.Push(new UnityEngine.Vector3((float) 0, (float) 2, (float) 0));
        }
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice((object) room.auxArray[0], string.Empty, new object[] { (object) 18 }), (object) 2)) 
        {
            if (floor.grid[room.originX + 3, room.originY + 2] == 4) positions.Push(new UnityEngine.Vector3((float) 2, (float) 2, (float) 90));
            if (floor.grid[room.originX + 2, room.originY + 3] == 4) positions.Push(new UnityEngine.Vector3((float) 2, (float) 2, (float) 0));
        }
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice((object) room.auxArray[0], string.Empty, new object[] { (object) 18 }), (object) 3)) 
        {
            if (floor.grid[room.originX + 3, room.originY] == 4) positions.Push(new UnityEngine.Vector3((float) 2, (float) 0, (float) 90));
            if (floor.grid[room.originX + 2, room.originY - 1] == 4) positions.Push(new UnityEngine.Vector3((float) 2, (float) 0, (float) 180));
        }

        var x1 = room.originX;
        var y1 = room.originY;
        var x2 = room.originX;
        var y2 = room.originY + 2;
        var x3 = room.originX + 2;
        var y3 = room.originY + 2;
        var x4 = room.originX + 2;
        var y4 = room.originY;
        // EntranceNear is tested at each corner in floor coordinates.
        bool entNear1 = EntranceNear(x1, y1, floor);
        bool entNear2 = EntranceNear(x2, y2, floor);
        bool entNear3 = EntranceNear(x3, y3, floor);
        bool entNear4 = EntranceNear(x4, y4, floor);

        // When both corners along one side are near an entrance, the middle cell of that side is
        // added. That is (0,1) for x=0, (1,2) for the far y side, (2,1) for the far x side and
        // (1,0) for y=0.
        if (entNear1 && entNear2) 
        {
            positions.Push(new UnityEngine.Vector3((float)0, (float)1, (float)270));
        }
        if (entNear2 && entNear3) 
        {
            positions.Push(new UnityEngine.Vector3((float)1, (float)2, (float)0));
        }
        if (entNear3 && entNear4) 
        {
            positions.Push(new UnityEngine.Vector3((float)2, (float)1, (float)90));
        }
        if (entNear4 && entNear1) 
        {
            positions.Push(new UnityEngine.Vector3((float)1, (float)0, (float)180));
        }

        return positions;
    }

    /// <summary>
    /// Computes wall positions for a cave room: edge cells that are not miniMaze walls and have no
    /// entrance near the edge cell itself. Both loops stop one short of the size. As a result, the
    /// corner (sizeX - 1, sizeY - 1) is never returned, while (0,0) can be returned twice, with
    /// yaws 180 and 270.
    /// </summary>
    public virtual UnityScript.Lang.Array EligibleWallPositionsCave(Floor floor, Room room)
    {
        UnityScript.Lang.Array positions = new UnityScript.Lang.Array();

        for (int i = 0; i < room.sizeX - 1; i++) 
        {
            if (!room.miniMaze[i,0] && !EntranceNear(room.originX + i, room.originY, floor)) positions.Push(new UnityEngine.Vector3((float) i, (float) 0, (float) 180));
            if (!room.miniMaze[i,room.sizeY - 1] && !EntranceNear(room.originX + i, room.originY + room.sizeY - 1, floor)) positions.Push(new UnityEngine.Vector3((float) i, (float) (room.sizeY - 1), (float) 0));
        }

        for (int i = 0; i < room.sizeY - 1; i++) 
        {
            if (!room.miniMaze[0, i] && !EntranceNear(room.originX, room.originY + i, floor)) positions.Push(new UnityEngine.Vector3((float) 0, (float) i, (float) 270));
            if (!room.miniMaze[room.sizeX - 1,i] && !EntranceNear(room.originX + room.sizeX - 1, room.originY + i, floor)) positions.Push(new UnityEngine.Vector3((float) (room.sizeX - 1), (float) i, (float) 90));
        }

        return positions;
    }

    /// <summary>
    /// Returns edge cells at odd indices 1, 3 and so on below size - 1, so corners are never
    /// included; for sizeX 5, the x edges are tried at 1 and 3. A cell qualifies when its
    /// objectGrid code is not 2 or 4 and its groundLevelGrid value is non-negative. Caves also
    /// reject miniMaze walls. No window or entrance checks are made.
    /// </summary>
    public virtual UnityScript.Lang.Array EligibleWallPositionsMedium(Room room, int sizeX, int sizeY, int[,] objectGrid)
    {
        UnityScript.Lang.Array positions = new UnityScript.Lang.Array();

        int myRot = default(int);

        int i,j;
        UnityScript.Lang.Array wallPositions;

        // The cave branch differs from the other only by the extra miniMaze test on each cell.
        if (room.detailType.architectureType == ArchitectureType.Cave) 
        {
            i = 1;
            for (; i < (sizeX - 1); i += 2) 
            {
                if ((objectGrid[i, 0] != 2) && (objectGrid[i, 0] != 4) && groundLevelGrid[room.originX + i, room.originY] >= 0 && !room.miniMaze[i,0])
                {
                    myRot = 180;
                    positions.Push(new UnityEngine.Vector3(i, 0, myRot));
                }

                if ((objectGrid[i, sizeY - 1] != 2) && (objectGrid[i, sizeY - 1] != 4) && groundLevelGrid[room.originX + i, room.originY + sizeY - 1] >= 0 && !room.miniMaze[i,sizeY - 1])
                {
                    myRot = 0;
                    positions.Push(new UnityEngine.Vector3(i, sizeY - 1, myRot));
                }
            }

            j = 1;
            for (; j < (sizeY - 1); j += 2) 
            {
                if (objectGrid[0, j] != 2 && objectGrid[0, j] != 4 && groundLevelGrid[room.originX, room.originY + j] >= 0 && !room.miniMaze[0,j])
                {
                    myRot = 270;
                    positions.Push(new UnityEngine.Vector3(0, j, myRot));
                }

                if (objectGrid[sizeX - 1, j] != 2 && objectGrid[sizeX - 1, j] != 4 && groundLevelGrid[room.originX + sizeX - 1, room.originY + j] >= 0 && !room.miniMaze[sizeX - 1,j])
                {
                    myRot = 90;
                    positions.Push(new UnityEngine.Vector3(sizeX - 1, j, myRot));
                }
            }

            wallPositions = positions;
        }
        else 
        {
            i = 1;
            for (; i < (sizeX - 1); i += 2) 
            {
                if ((objectGrid[i, 0] != 2) && (objectGrid[i, 0] != 4) && groundLevelGrid[(room.originX + i), room.originY] >= 0)
                {
                    myRot = 180;
                    positions.Push(new UnityEngine.Vector3((float)i, (float)0, (float)myRot));
                }

                if ((objectGrid[i, sizeY - 1] != 2) && (objectGrid[i, sizeY - 1] != 4) && groundLevelGrid[room.originX + i, room.originY + sizeY - 1] >= 0)
                {
                    myRot = 0;
                    positions.Push(new UnityEngine.Vector3((float)i, (float)(sizeY - 1), (float)myRot));
                }
            }

            j = 1;
            for (; j < (sizeY - 1); j += 2) 
            {
                if (objectGrid[0, j] != 2 && objectGrid[0, j] != 4 && groundLevelGrid[room.originX, room.originY + j] >= 0)
                {
                    myRot = 270;
                    positions.Push(new UnityEngine.Vector3((float)0, (float)j, (float)myRot));
                }

                if (objectGrid[sizeX - 1, j] != 2 && objectGrid[sizeX - 1, j] != 4 && groundLevelGrid[room.originX + sizeX - 1, room.originY + j] >= 0)
                {
                    myRot = 90;
                    positions.Push(new UnityEngine.Vector3((float)(sizeX - 1), (float)j, (float)myRot));
                }
            }

            wallPositions = positions;
        }

        return wallPositions;
    }

    /// <summary>
    /// Builds a special Room at the given floor origin and chooses its detail type from
    /// specialRoomType: 2 and 3 pick a random stairs-up or stairs-down type, 1 picks the player
    /// cell, and 4 to 8 pick fixed types from floor.type. Size, height, a single entrance and the
    /// fixed lights all come from the chosen detail type.
    /// </summary>
    public virtual Room GenerateNewSpecialRoom(Floor floor, int originX, int originY, int specialRoomType, int index)
    {
        var room = new Room();

        room.originX = originX;
        room.originY = originY;
        room.charted = false;
        room.arrayIndex = index;
        // worldObjectInstances is created before the type switch, ahead of the player-cell branch
        // that calls AddWorldObjectInstance on this room.
        room.worldObjectInstances = new UnityScript.Lang.Array();

        room.specialRoomType = (SpecialRoomType) specialRoomType;
        int specialTypeIndex = specialRoomType;
        if (specialTypeIndex == 2) 
        {
            // Rounding a value from Range(-0.499, length - 0.501) gives an index from 0 to length
            // - 1, each with a nearly equal share. With 3 types, the range -0.499 to 2.499 rounds
            // to 0, 1 or 2.
            room.detailTypeIndex = UnityEngine.Mathf.RoundToInt(
                    UnityEngine.Random.Range(-0.499f,
                    UnityScript.Lang.Extensions.get_length((System.Array) floor.type.stairsUps) - 0.501f)
            );
            room.detailType = floor.type.stairsUps[room.detailTypeIndex];
        }
        else 
        {
            if (specialTypeIndex == 3) 
            {
                room.detailTypeIndex = UnityEngine.Mathf.RoundToInt(
                    UnityEngine.Random.Range(-0.499f, UnityScript.Lang.Extensions.get_length((System.Array)floor.type.stairsDowns) - 0.501f)
                );
                room.detailType = floor.type.stairsDowns[room.detailTypeIndex];
                // Stairs-down and player-cell rooms start charted; all other rooms keep the false
                // set above.
                room.charted = true;
            }
            else 
            {
                if (specialTypeIndex == 1) 
                {
                    room.detailType = worldArrays.playerCell;
                    room.charted = true;
                    AddWorldObjectInstance(room, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, floor.type.playerStartChest, 0, false, new UnityEngine.Vector2((float) 0, (float) 0), (UnityEngine.Vector3[]) null);
                }
                else 
                {
                    // Types 7 and 8 both use bossRoomDetailType.
                    if (specialTypeIndex == 4) room.detailType = floor.type.smithy; 
                    else if (specialTypeIndex == 5) room.detailType = floor.type.shop; 
                    else if (specialTypeIndex == 6) room.detailType = floor.type.stairsOut; 
                    else if (specialTypeIndex == 7) room.detailType = floor.type.bossRoomDetailType; 
                    else if (specialTypeIndex == 8) room.detailType = floor.type.bossRoomDetailType;
                }
            }
        }

        room.sizeX = room.detailType.fixedSizeX;
        room.sizeY = room.detailType.fixedSizeY;
        room.height = room.detailType.minHeight;
        room.type = RoomType.Special;

        room.entrances = new UnityScript.Lang.Array();
        int entranceDirection = default(int);
        // The entrance direction is 0 when the fixed entrance x lies before the last column of the
        // fixed size, and 1 otherwise.
        if (room.detailType.fixedEntranceX < room.detailType.fixedSizeX - 1) entranceDirection = 0; else entranceDirection = 1;
        // Each entrance is a Vector4 of floor x, floor y, direction and a zero fourth component.
        room.entrances.Push(new UnityEngine.Vector4((float) (room.detailType.fixedEntranceX + originX), (float) (room.detailType.fixedEntranceY + originY), (float) entranceDirection,  (float) 0));
        

        // On a floor with exitLocked, the same entrance cell is also added to lockedDoors, with 2
        // in z.
        if (floor.exitLocked) floor.lockedDoors.Push(new UnityEngine.Vector3((float) (room.detailType.fixedEntranceX + originX), (float) (room.detailType.fixedEntranceY + originY), (float) 2));
        
        room.adjacentCorridors = new UnityScript.Lang.Array();
        room.adjacentCorridorIndices = new UnityScript.Lang.Array();
        room.adjacentRooms = new UnityScript.Lang.Array();
        room.adjacentRoomIndices = new UnityScript.Lang.Array();
        room.worldNMEMarkers = new UnityScript.Lang.Array();
        room.lightWOIs = new UnityScript.Lang.Array();

        UnityEngine.Vector3 P = default(UnityEngine.Vector3);
        UnityEngine.Quaternion R = default(UnityEngine.Quaternion);
        float initialOrientation = default(float);

        // Fixed light positions are room-local in x and y and are shifted by the origin, while z
        // is kept as given. The yaw is the detail type's fixed rotation minus the light object's
        // own orientation, which passes through an int cast before parseFloat.
        for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array) room.detailType.fixedLightPositions); i++) 
        {
            P = room.detailType.fixedLightPositions[i];
            P.x = P.x + originX;
            P.y = P.y + originY;
            initialOrientation = UnityScript.Lang.UnityBuiltins.parseFloat((int)floor.type.lightWorldObjects[room.detailType.lightType].orientation);
            R = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0, room.detailType.fixedLightYRotations[i] - initialOrientation, 0));
            AddLightWOI(room, P, R, floor.type.lightWorldObjects[room.detailType.lightType], room.detailType.lightType);
        }
        return room;
    }

    /// <summary>
    /// Generates lights for each room of type Room whose detail type does not set
    /// dontGenerateLights. A SpikesRoom whose sizeX + sizeY differs from 6 gets lights regardless
    /// of that flag; one whose sizes sum to 6 follows the flag.
    /// </summary>
    public virtual void GenerateAllRoomLights(Floor floor, float lightsPerSquare)
    {
        bool dontGenerateLights = default(bool);

        for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array) floor.rooms); i++) if (floor.rooms[i].type == RoomType.Room) 
        {
            dontGenerateLights = floor.rooms[i].detailType.dontGenerateLights;
            if (floor.rooms[i].detailType.architectureType == ArchitectureType.SpikesRoom && floor.rooms[i].sizeX + floor.rooms[i].sizeY != 6) dontGenerateLights = false;
            if (!dontGenerateLights) GenerateRoomLights(floor, i, lightsPerSquare);
        }
    }

    /// <summary>
    /// Places numLights lights on the room's perimeter and stores each light's worldObjectInstances
    /// index in room.lights.
    /// </summary>
    public virtual void GenerateRoomLights(Floor floor, int roomIndex, float lightsPerSquare)
    {
        // The light count is area times lightsPerSquare, rounded, with a minimum of 1. A 6x4 room
        // at 0.1 gives round(2.4) = 2.
        int numLights = UnityEngine.Mathf.RoundToInt(floor.rooms[roomIndex].sizeX * floor.rooms[roomIndex].sizeY * lightsPerSquare);
        
        if (numLights <= 0) numLights = 1;
        floor.rooms[roomIndex].lights = new int[numLights];

        UnityEngine.Vector3 P = default(UnityEngine.Vector3);
        UnityEngine.Vector4 M = default(UnityEngine.Vector4);
        
        var pointsCount = (floor.rooms[roomIndex].sizeX + floor.rooms[roomIndex].sizeY) * 2;
        // pointsCount / numLights is integer division, so the spacing is truncated before
        // RoundToInt sees it. For example, 20 perimeter points over 3 lights gives 6, not 7.
        int lightDistance = UnityEngine.Mathf.RoundToInt((float) (pointsCount / numLights));

        int rotations = 0;
        UnityEngine.Quaternion R = default(UnityEngine.Quaternion);

        int WOS;
        int[] indicesToNull = null;
        Room currentRoom = floor.rooms[roomIndex];

        // Light i sits at distance i * lightDistance along the perimeter, walked from the origin:
        // up the x = originX side (yaw 270), along the far y side (0), down the far x side (90),
        // then along y = originY (180). Take the 6x4 room with 2 lights and spacing 10. Light 1,
        // at 10, lies past 4 but not past 10, giving x = originX + 10 - 4 - 1 = originX + 5 on the
        // far y side. Light 2, at 20, lies past 14, giving x = originX + 6 - (20 - 8 - 6) =
        // originX on the y = originY side.
        for (int i = 1; i <= numLights; i++) 
        {
            if (i * lightDistance > floor.rooms[roomIndex].sizeY) 
            {
                if (i * lightDistance > floor.rooms[roomIndex].sizeY + floor.rooms[roomIndex].sizeX) 
                {
                    if (i * lightDistance > floor.rooms[roomIndex].sizeY * 2 + floor.rooms[roomIndex].sizeX) 
                    {
                        if (i * lightDistance > floor.rooms[roomIndex].sizeY * 2 + floor.rooms[roomIndex].sizeX * 2) 
                        {
                            // Past the full perimeter, lightDistance itself is reduced by the
                            // perimeter length, and that reduced value stays in use for the
                            // remaining lights.
                            lightDistance-= (floor.rooms[roomIndex].sizeY * 2 + floor.rooms[roomIndex].sizeX * 2);

                            rotations = 270;
                            P.x = floor.rooms[roomIndex].originX;
                            P.y = floor.rooms[roomIndex].originY + lightDistance * i;
                        }
                        else 
                        {
                            rotations = 180;
                            P.y = floor.rooms[roomIndex].originY;
                            P.x = floor.rooms[roomIndex].originX + floor.rooms[roomIndex].sizeX - (lightDistance * i - floor.rooms[roomIndex].sizeY * 2 - floor.rooms[roomIndex].sizeX);
                        }
                    }
                    else 
                    {
                        rotations = 90;
                        P.x = floor.rooms[roomIndex].originX + floor.rooms[roomIndex].sizeX - 1;
                        P.y = floor.rooms[roomIndex].originY + floor.rooms[roomIndex].sizeY - (lightDistance * i - floor.rooms[roomIndex].sizeY - floor.rooms[roomIndex].sizeX);
                    }
                }
                else 
                {
                    rotations = 0;
                    P.y = floor.rooms[roomIndex].originY + floor.rooms[roomIndex].sizeY - 1;
                    P.x = floor.rooms[roomIndex].originX + lightDistance * i - floor.rooms[roomIndex].sizeY - 1;
                }
            }
            else 
            {
                rotations = 270;
                P.x = floor.rooms[roomIndex].originX;
                P.y = floor.rooms[roomIndex].originY + lightDistance * i;
            }

            // CheckIfEntranceAndMove returns the placement as a Vector4. Its x, y and z become the
            // light position and its w supplies the yaw below; the rotations value computed above
            // is only passed in.
            M = CheckIfEntranceAndMove(floor, P, rotations);
            P = new UnityEngine.Vector3((float) M.x, (float) M.y, (float) M.z);
            // Heights above globalGameControls.maxLightHeight, which is read through a runtime
            // property lookup, are clamped to it.
            if (Boo.Lang.Runtime.RuntimeServices.ToBool(
                Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator(
                    "op_GreaterThan",
                    (object)P.z,
                    UnityScript.Lang.UnityRuntimeServices.GetProperty(
                    (object)globalGameControls,
                    "maxLightHeight"))))
            {
                P.z = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(
                    UnityScript.Lang.UnityRuntimeServices.GetProperty(
                        (object)globalGameControls, 
                        "maxLightHeight"
                    )
                );
            }

            // Cave lights are lowered by a further 20, after the clamp, so they can end up below
            // maxLightHeight.
            if (currentRoom.detailType.architectureType == ArchitectureType.Cave) 
            {
                P.z = P.z - 20;
            }

            WOS = (int) floor.type.lightWorldObjects[floor.rooms[roomIndex].detailType.lightType].orientation;
            // The yaw is M.w minus the light object's own orientation.
            R = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3((float) 0, M.w - WOS, (float) 0));
            AddLightWOI(floor.rooms[roomIndex], P, R, floor.type.lightWorldObjects[floor.rooms[roomIndex].detailType.lightType], floor.rooms[roomIndex].detailType.lightType);
            // Right after AddLightWOI, the last index of worldObjectInstances is stored as light i
            // - 1's entry in room.lights.
            floor.rooms[roomIndex].lights[i - 1] = floor.rooms[roomIndex].worldObjectInstances.length - 1;
        }
    }
}
