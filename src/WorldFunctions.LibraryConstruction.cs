/*
 * Builds the scene objects for one library room from the per-room settings in room.auxArray, which
 * are read through the two helpers at the end. "Kind" below means aux row 0 index 0. The method
 * picks a ceiling and may drop a joint floor passage. It then edits room.miniMaze for the edge
 * openings it finds in noUpperWallGrid and lays floor tiles only on cells left unmarked, so those
 * steps must stay in that order. Next come the columns listed in aux row 1, the center piece and
 * border pillars by kind, the corner and side pieces for kind 2, the passage pieces chosen by aux
 * row 0 index 1, and the shared combo master content once per combo group. Each object
 * instantiated here is positioned through P and parented under roomArchitecture.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour {

    public virtual void ConstructLibrary (Floor floor, Room room) {
        bool displayFloorPlane = false;
        GameObject newTrans = null;
        Vector3 position = Vector3.zero;
        Quaternion orientation = Quaternion.identity;
        GameObject tempTrans = null;
        int x = 0;
        int y = 0;
        // Both prints are console diagnostics. The value printed as the access type, aux row 0
        // index 1, later selects one of the four passage blocks near the end, and indices 3 and 4
        // give the entrance tile those blocks use.
        print("Room with origin ["+room.originX+","+room.originY+"] has upperFloor access type "+LibraryAuxValue(room,0,1));
        if (LibraryAuxValue(room,0,1) == 0) print("Room has standard upperAccess. EntranceTile is ["+LibraryAuxValue(room,0,3)+","+LibraryAuxValue(room,0,4)+"]");
        // A room with combo partners gets the combo ceiling. Otherwise kinds 0 and 1 get
        // ConstructStudyCeiling when aux row 1 holds no column pairs and ConstructRoofFlats when
        // it does. Any other kind, such as 2, gets no ceiling from this method.
        if (room.comboPartners.length == 0) {
            if (LibraryAuxValue(room,0,0) == 1 || LibraryAuxValue(room,0,0) == 0) if (LibraryAuxLength(room,1) == 0) ConstructStudyCeiling(floor,room); else ConstructRoofFlats(floor,room);
        } else ConstructComboRoomCeiling(floor,room);
        
        // The code up to the column section runs for kinds other than 2. It decides
        // displayFloorPlane, the joint passage cell, the miniMaze openings and the floor tiles.
        // Later branches read displayFloorPlane again.
        if (LibraryAuxValue(room,0,0) != 2) { //This means if it is not an outerRoom
            // The flag is raised by any of these: aux row 0 index 11 equal to 1, index 1 equal to
            // 4, or index 19 equal to 1.
            displayFloorPlane = (LibraryAuxValue(room,0,11) == 1 || LibraryAuxValue(room,0,1) == 4 || LibraryAuxValue(room,0,19) == 1);
            // A kind 1 room whose sizes add to 6 (3 by 3, for example) is kept from getting a
            // joint passage. The else branch below raises the flag again afterwards when index 1
            // is 4 or index 19 is 1. For such rooms the flag then only changes the later tile and
            // center-column choices, and index 11 alone leaves it false.
            if (LibraryAuxValue(room,0,0) == 1 && room.sizeX + room.sizeY == 6) displayFloorPlane = false;
            // (-1,-1) stands for no joint passage. Coordinates used here as array indices cannot
            // be negative, so every later comparison against it treats a cell as not the passage.
            Vector2 jointPassage = new Vector2(-1,-1);
            if (displayFloorPlane) {
                // Kind 1 puts the passage one cell right of the origin on the bottom row. Other
                // kinds spread it by arrayIndex: sizeX 5 and arrayIndex 7 give 7 % 2 = 1, so x =
                // originX + 2. The result stays between originX + 1 and originX + sizeX - 3. Size
                // 3 is handled separately so the modulo never divides by zero.
                if (LibraryAuxValue(room,0,0) == 1) jointPassage = new Vector2(room.originX + 1, room.originY); else {
                    if (room.sizeX == 3) jointPassage.x = room.originX + 1; else jointPassage.x = room.originX + 1 + room.arrayIndex % (room.sizeX - 3);
                    if (room.sizeY == 3) jointPassage.y = room.originY + 1; else jointPassage.y = room.originY + 1 + room.arrayIndex % (room.sizeY - 3);
                }
                
                // Marking the passage cell in room.miniMaze, in room-local coordinates, keeps the
                // floor tile loops below from putting a tile on it.
                room.miniMaze[(int)jointPassage.x - room.originX, (int)jointPassage.y - room.originY] = true;
                
                orientation = Quaternion.identity;
                position = P((int)jointPassage.x,(int)jointPassage.y,0);
                if (LibraryAuxValue(room,0,0) == 1) {
                    // Kind 1 uses prefab 29 for a 5 by 3 room and prefab 19 otherwise. It shifts
                    // the piece one boxSize along z after spawning and also marks local cell (1,1)
                    // so no tile lands there. Other kinds spawn prefab 19 unshifted.
                    if (room.sizeX == 5 && room.sizeY == 3) tempTrans = room.detailType.additionalPrefabs[29]; else tempTrans = room.detailType.additionalPrefabs[19];
                    newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                    newTrans.transform.position = newTrans.transform.position + new Vector3(0,0,globalGameControls.boxSize);
                    room.miniMaze[1,1] = true;
                } else {
                    tempTrans = room.detailType.additionalPrefabs[19];
                    newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                }
                
                newTrans.transform.parent = roomArchitecture;
            } else
                if (LibraryAuxValue(room,0,0) == 1 && room.sizeX + room.sizeY == 6)
                    if (LibraryAuxValue(room,0,1) == 4 || LibraryAuxValue(room,0,19) == 1) displayFloorPlane = true;
            
            // For kind 0 the next three steps cut openings. The top and bottom rows, then the side
            // columns between them, are tested against neighbouring noUpperWallGrid cells, and
            // where a listed value is found, edge pieces spawn and an inner miniMaze cell is
            // cleared. The grids are read one cell outside the room on every side, so the room
            // needs at least one cell of margin inside the grid.
            if (LibraryAuxValue(room,0,0) == 0) { //This means, if the room is a standard room
                // tempMiniMaze records, in local coordinates, each cell these steps clear, so the
                // row fill at the end of the block cannot pick those cells again.
                bool[,] tempMiniMaze = new bool[room.sizeX,room.sizeY];
                for (x = room.originX;x < room.originX + room.sizeX;x++) {
                    y = room.originY + room.sizeY - 1;
                    // Top row test: 3 or 5 above the cell, 2 or 6 to its left, or 4 or 6 to its
                    // right opens this column. Corner cells get prefab 14 plus 25 (left, turned
                    // 270) or 24 (right, unrotated); middle cells get 15 plus 26.
                    if (noUpperWallGrid[x,y+1] == 3 || noUpperWallGrid[x,y+1] == 5 || noUpperWallGrid[x-1,y] == 2 || noUpperWallGrid[x-1,y] == 6 || noUpperWallGrid[x+1,y] == 4 || noUpperWallGrid[x+1,y] == 6) {
                        position = P(x,y,1);
                        if (x == room.originX || x == room.originX + room.sizeX - 1) {
                            tempTrans = room.detailType.additionalPrefabs[14];
                            if (x == room.originX) {
                                orientation = Quaternion.Euler(0,270,0);
                                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                                newTrans.transform.parent = roomArchitecture;
                                tempTrans = room.detailType.additionalPrefabs[25];
                                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                                newTrans.transform.parent = roomArchitecture;
                                // Unless the joint passage sits directly below, the miniMaze cell
                                // one column inward is cleared. The row is clamped to sizeY - 2,
                                // so in a room 5 tall, local row 4 becomes row 3, the highest row
                                // the kind 0 tile loop reaches.
                                if (jointPassage.x != room.originX + 1 || jointPassage.y - 1 != y) {
                                    room.miniMaze[1,Mathf.Clamp(y - room.originY,0,room.sizeY-2)] = false;
                                    tempMiniMaze[1,Mathf.Clamp(y - room.originY,0,room.sizeY-2)] = true;
                                }
                            } else {
                                orientation = Quaternion.identity;
                                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                                newTrans.transform.parent = roomArchitecture;
                                tempTrans = room.detailType.additionalPrefabs[24];
                                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                                newTrans.transform.parent = roomArchitecture;
                                if (jointPassage.x != room.originX + room.sizeX - 2 || jointPassage.y - 1 != y) {
                                    room.miniMaze[room.sizeX-2,Mathf.Clamp(y - room.originY,0,room.sizeY-2)] = false;
                                    tempMiniMaze[room.sizeX-2,Mathf.Clamp(y - room.originY,0,room.sizeY-2)] = true;
                                }
                            }
                        } else {
                            // A middle cell clears its own column in the clamped row unless the
                            // joint passage is directly below it.
                            if (jointPassage.x != x || jointPassage.y - 1 != y) {
                                room.miniMaze[x-room.originX,Mathf.Clamp(y - room.originY,0,room.sizeY-2)] = false;
                                tempMiniMaze[x-room.originX,Mathf.Clamp(y - room.originY,0,room.sizeY-2)] = true;
                            }
                            tempTrans = room.detailType.additionalPrefabs[15];
                            orientation = Quaternion.identity;
                            newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                            newTrans.transform.parent = roomArchitecture;
                            tempTrans = room.detailType.additionalPrefabs[26];
                            newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                            newTrans.transform.parent = roomArchitecture;
                            // Diagnostic print of the upperGrid and noUpperWallGrid values just
                            // above this middle cell.
                            print("UpperGrid["+x+","+(y+1)+"] = "+upperGrid[x,y+1]+" , noUpperWallGrid["+x+","+(y+1)+"] = "+noUpperWallGrid[x,y+1]);
                        }
                    }
                    
                    // The bottom row uses the mirrored test, 1 or 5 below instead of 3 or 5 above.
                    // Its left corner turns 180 with prefab 24, its right corner 90 with prefab
                    // 25, and middle cells 180 with 15 and 26. Local row 0 needs no clamping.
                    y = room.originY;
                    if (noUpperWallGrid[x,y-1] == 1 || noUpperWallGrid[x,y-1] == 5 || noUpperWallGrid[x-1,y] == 2 || noUpperWallGrid[x-1,y] == 6 || noUpperWallGrid[x+1,y] == 4 || noUpperWallGrid[x+1,y] == 6) {
                        position = P(x,y,1);
                        if (x == room.originX || x == room.originX + room.sizeX - 1) {
                            tempTrans = room.detailType.additionalPrefabs[14];
                            if (x == room.originX) {
                                orientation = Quaternion.Euler(0,180,0);
                                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                                newTrans.transform.parent = roomArchitecture;
                                tempTrans = room.detailType.additionalPrefabs[24];
                                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                                newTrans.transform.parent = roomArchitecture;
                                if (jointPassage.x != room.originX + 1 || jointPassage.y - 1 != y) {
                                    room.miniMaze[1,Mathf.Clamp(y - room.originY,0,room.sizeY-2)] = false;
                                    tempMiniMaze[1,Mathf.Clamp(y - room.originY,0,room.sizeY-2)] = true;
                                }
                            } else {
                                orientation = Quaternion.Euler(0,90,0);
                                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                                newTrans.transform.parent = roomArchitecture;
                                tempTrans = room.detailType.additionalPrefabs[25];
                                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                                newTrans.transform.parent = roomArchitecture;
                                if (jointPassage.x != room.originX + room.sizeX - 2 || jointPassage.y - 1 != y) {
                                    room.miniMaze[room.sizeX-2,Mathf.Clamp(y - room.originY,0,room.sizeY-2)] = false;
                                    tempMiniMaze[room.sizeX-2,Mathf.Clamp(y - room.originY,0,room.sizeY-2)] = true;
                                }
                            }
                        } else {
                            if (jointPassage.x != x || jointPassage.y + 1 != y) {
                                room.miniMaze[x-room.originX,Mathf.Clamp(y - room.originY,0,room.sizeY-2)] = false;
                                tempMiniMaze[x-room.originX,Mathf.Clamp(y - room.originY,0,room.sizeY-2)] = true;
                            }
                            tempTrans = room.detailType.additionalPrefabs[15];
                            orientation = Quaternion.Euler(0,180,0);
                            newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                            newTrans.transform.parent = roomArchitecture;
                            tempTrans = room.detailType.additionalPrefabs[26];
                            newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                            newTrans.transform.parent = roomArchitecture;
                        }
                    }
                }
                
                // Rows strictly between top and bottom test only the side neighbours, since the
                // corner rows were handled above. A 4 or 6 to the right opens the right edge, and
                // a 2 or 6 to the left opens the left edge.
                for (y = room.originY + 1; y < room.originY + room.sizeY - 1;y++) {
                    x = room.originX + room.sizeX - 1;
                    if (noUpperWallGrid[x+1,y] == 4 || noUpperWallGrid[x+1,y] == 6) {
                        position = P(x,y,1);
                        // On the right edge the edge cell itself is marked, and the cell one step
                        // inward is cleared unless it holds the joint passage. Prefab 15 turned 90
                        // and prefab 27 turned 180 are spawned.
                        room.miniMaze[x-room.originX,y-room.originY] = true;
                        if (jointPassage.x != x - 1 || jointPassage.y != y) {
                            room.miniMaze[x-room.originX-1,y-room.originY] = false;
                            tempMiniMaze[x-room.originX-1,y-room.originY] = true;
                        }
                        tempTrans = room.detailType.additionalPrefabs[15];
                        orientation = Quaternion.Euler(0,90,0);
                        newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                        newTrans.transform.parent = roomArchitecture;
                        tempTrans = room.detailType.additionalPrefabs[27];
                        orientation = Quaternion.Euler(0,180,0);
                        newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                        newTrans.transform.parent = roomArchitecture;
                    }
                    
                    x = room.originX;
                    if (noUpperWallGrid[x-1,y] == 2 || noUpperWallGrid[x-1,y] == 6) {
                        position = P(x,y,1);
                        // The left edge works on local row y - originY - 1. It marks column 0
                        // there and clears column 1 unless the joint passage is at that cell, then
                        // spawns prefab 15 turned 270 and prefab 27 unrotated.
                        room.miniMaze[x-room.originX,y-room.originY-1] = true;
                        if (jointPassage.x != x + 1 || jointPassage.y != y - 1) {
                            room.miniMaze[x-room.originX+1,y-room.originY-1] = false;
                            tempMiniMaze[x-room.originX+1,y-room.originY-1] = true;
                        }
                        tempTrans = room.detailType.additionalPrefabs[15];
                        orientation = Quaternion.Euler(0,270,0);
                        newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                        newTrans.transform.parent = roomArchitecture;
                        tempTrans = room.detailType.additionalPrefabs[27];
                        orientation = Quaternion.identity;
                        newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                        newTrans.transform.parent = roomArchitecture;
                    }
                }
                
                // Row fill for each local row below the top one. The first loop breaks as soon as
                // the row has a marked cell other than the joint passage. Only when it runs to the
                // end (x == sizeX) is the first cell that is neither the passage nor recorded in
                // tempMiniMaze marked; the break exits the inner loop only. For example, a row
                // with nothing marked and nothing cleared gets local (0, y) marked, so no tile is
                // placed there.
                for (y = 0;y < room.sizeY - 1;y++) {
                    for (x = 0;x < room.sizeX;x++) if (room.miniMaze[x,y] && (jointPassage.x != x + room.originX || jointPassage.y != y + room.originY)) break;
                    if (x == room.sizeX) for (x = 0;x < room.sizeX;x++) if (jointPassage.x != x + room.originX || jointPassage.y != y + room.originY) if (!tempMiniMaze[x,y]) {
                        room.miniMaze[x,y] = true;
                        break;
                    }
                }
            }
            
            
            // Prefab 17 is the floor tile. zeroChange trims that many columns from each side,
            // spaceTranslate drops rows from the top, and tempTranslate shifts each tile along z;
            // all three stay 0 for kinds other than 1.
            tempTrans = room.detailType.additionalPrefabs[17];
            int spaceTranslate = 0;
            float tempTranslate = 0;
            int zeroChange = 0;
            // Kind 1 sets zeroChange to 1, and its else branch drops two rows at the top and
            // shifts tiles by one boxSize along z.
            if (LibraryAuxValue(room,0,0) == 1) {
                zeroChange = 1;
                if (room.sizeX == 5 && room.sizeX == 3) {
                    spaceTranslate = -1;
                    tempTranslate = globalGameControls.boxSize/2;
                } else {
                    spaceTranslate = -2;
                    tempTranslate = globalGameControls.boxSize;
                }
            }
            
            orientation = Quaternion.identity;
            // A kind 1 room whose sizes add to 6, with the flag still false, gets one tile at
            // local (1,0) shifted half a boxSize. A kind 1 room of 5 by 3 gets tiles along its
            // bottom row. Every other room goes through the general grid loop.
            if (LibraryAuxValue(room,0,0) == 1 && room.sizeX + room.sizeY == 6 && !displayFloorPlane) {
                position = P(room.originX + 1,room.originY,0);
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.position = newTrans.transform.position + new Vector3(0,0,globalGameControls.boxSize/2);
                newTrans.transform.parent = roomArchitecture;
            } else
                if (LibraryAuxValue(room,0,0) == 1 && room.sizeX == 5 && room.sizeY == 3) {
                    zeroChange = 1;
                    if (displayFloorPlane) zeroChange = 2;
                    // zeroChange becomes 2 when the flag is set, because the joint passage then
                    // holds local (1,0); x runs 2 to 3 instead of 1 to 3. Each tile sits on the
                    // bottom world row, shifted half a boxSize, but is skipped when miniMaze marks
                    // the same column in local row 1.
                    for (x=zeroChange;x<4;x++) {
                        if (!room.miniMaze[x,1]) {
                            position = P(x + room.originX,room.originY,0);
                            newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                            newTrans.transform.position = newTrans.transform.position + new Vector3(0,0,globalGameControls.boxSize/2);
                            newTrans.transform.parent = roomArchitecture;
                        }
                    }
                } else {
                    bool singleFloorTile = false;
                    // A kind 1 room of 3 by 5 whose index 1 is 4 or index 19 is 1 gets a single
                    // tile at local (1,1), and the grid loop is skipped for it.
                    if (LibraryAuxValue(room,0,0) == 1)
                        if (LibraryAuxValue(room,0,1) == 4 || LibraryAuxValue(room,0,19) == 1)
                            if (room.sizeX == 3 && room.sizeY == 5) {
                                position = P(room.originX + 1,room.originY + 1,0);
                                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                                newTrans.transform.position = newTrans.transform.position + new Vector3(0,0,tempTranslate);
                                newTrans.transform.parent = roomArchitecture;
                                singleFloorTile = true;
                            }
                    if (!singleFloorTile)
                    for (x=zeroChange;x<room.sizeX-zeroChange;x++) {
                        // x runs from zeroChange to sizeX - zeroChange - 1, and y from 0 to sizeY
                        // - 2 + spaceTranslate, skipping cells marked in miniMaze. For kind 0 in a
                        // 5 by 4 room that covers every column over local rows 0 to 2. For a kind
                        // 1 room of 3 by 7 it covers column 1 over rows 0 to 3.
                        for (y=0;y<room.sizeY-1+spaceTranslate;y++) {
                            if (!room.miniMaze[x,y]) {
                                position = P(x + room.originX,y + room.originY,0);
                                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                                newTrans.transform.position = newTrans.transform.position + new Vector3(0,0,tempTranslate);
                                newTrans.transform.parent = roomArchitecture;
                            }
                        }
                    }
                }
        }
        
        //Adding rest of pillars and borders.
        System.Collections.Generic.List<Vector3> columnPositions = new System.Collections.Generic.List<Vector3>();
        // Aux row 1 is a flat list of column cells read two entries at a time as x, y pairs, so
        // its length is expected to be even. Aux row 3 gives one rotation per pair and must have
        // at least as many entries as there are pairs. Each column cell is marked in miniMaze only
        // after the tiles were laid, and nothing later in this method reads miniMaze.
        for (x = 0;x < LibraryAuxLength(room,1);x = x + 2) columnPositions.Add(new Vector3(LibraryAuxValue(room,1,x),LibraryAuxValue(room,1,x+1),0));
        bool changedAccess = false;
        for (x = 0;x < columnPositions.Count;x++) {
            columnPositions[x] = new Vector3(columnPositions[x].x,columnPositions[x].y,LibraryAuxValue(room,3,x));
            room.miniMaze[(int)columnPositions[x].x - room.originX,(int)columnPositions[x].y - room.originY] = true;
            // When index 16 is positive, each column uses prefab 23 instead of basePrefab, and a
            // kind 2 room has its kind entry rewritten to 1 in auxArray. From then on this call
            // treats the room as kind 1: the center-column block runs, the kind 2 block is
            // skipped, and changedAccess skips the border pillars and floor planes. The rewrite
            // stays in room.auxArray after return.
            if (LibraryAuxValue(room,0,16) > 0) {
                if (LibraryAuxValue(room,0,0) == 2) {
                    ((IList)room.auxArray[0])[0] = 1;
                    changedAccess = true;
                }
                newTrans = room.detailType.additionalPrefabs[23];
            } else newTrans = room.detailType.basePrefab;
            position = P((int)columnPositions[x].x,(int)columnPositions[x].y, 1);
            orientation = Quaternion.Euler(0,columnPositions[x].z,0);
            newTrans = (GameObject)Instantiate(newTrans,position,orientation);
            newTrans.transform.parent = roomArchitecture;
        }
        if (LibraryAuxValue(room,0,0) == 1){
            // sizeX / 2 is already integer division, so FloorToInt changes nothing; a 5 by 3 room
            // centers at local (2,1). The piece turns 90 degrees when the room is wider than it is
            // deep.
            position = P(room.originX + Mathf.FloorToInt(room.sizeX / 2),room.originY + Mathf.FloorToInt(room.sizeY / 2),0);
            if (room.sizeX > room.sizeY) orientation = Quaternion.Euler(0,90,0); else orientation = Quaternion.identity;
            // Each else pairs with the nearest open if. A size sum of 6 picks columnPrefabBase or
            // columnPrefabTile, a sum of 10 picks additional prefab 20 or 21, and any other sum
            // picks columnPrefabTop or columnPrefabHTile; the second of each pair is used when
            // displayFloorPlane is set.
            if (room.sizeX + room.sizeY == 6)
                if (!displayFloorPlane) newTrans = room.detailType.columnPrefabBase; else newTrans = room.detailType.columnPrefabTile;
                else
                    if (room.sizeX + room.sizeY == 10)
                        if (!displayFloorPlane) newTrans = room.detailType.additionalPrefabs[20]; else newTrans = room.detailType.additionalPrefabs[21];
                        else
                            if (!displayFloorPlane) newTrans = room.detailType.columnPrefabTop; else newTrans = room.detailType.columnPrefabHTile;
            newTrans = (GameObject)Instantiate(newTrans,position,orientation);
            newTrans.transform.parent = roomArchitecture;
            
            //This code is for making the floors, the pillars, and their orientation
            if (!changedAccess) {
                bool skipLoop = false;
                bool skipColumn = false;
                bool displayRepeated = false;
                // displayRepeated is set when there is more than one column pair or index 16
                // equals 1, and it suppresses every border pillar below while floor planes are
                // still placed. jointPassageDoor is the first column pair, and its cell never gets
                // a border pillar.
                if (LibraryAuxLength(room,1) > 2 || LibraryAuxValue(room,0,16) == 1) displayRepeated = true;
                Vector2 jointPassageDoor = new Vector2(-1,-1);
                if (LibraryAuxLength(room,1) > 0)jointPassageDoor = new Vector2(LibraryAuxValue(room,1,0),LibraryAuxValue(room,1,1));
                // With columns present, the inner if sets the thinning. A value of 2 in auxGrid
                // just below or just above the room sets skipLoop, which thins the side edges;
                // otherwise skipColumn thins the bottom and top edges. With no columns, neither
                // flag is set.
                if (LibraryAuxLength(room,1) != 0)   
                    if (auxGrid[room.originX,room.originY - 1] == 2
                        || auxGrid[room.originX,room.originY + room.sizeY] == 2)   skipLoop = true; else    skipColumn = true;
                        
                // The bottom and top edges exclude the corners, which the side loop below covers,
                // so corners are not doubled. Every edge cell gets a floor plane turned
                // (270,180,0) and lowered by half a boxSize.
                for (x = room.originX;x < room.originX + room.sizeX;x++) {
                    if (x != room.originX && x != room.originX + room.sizeX - 1) {
                        y = room.originY;
                        orientation = Quaternion.Euler(0,180,0);
                        position = P(x,y,1);
                        // A bottom pillar (prefab 16) needs all of these: displayRepeated is off;
                        // the cell below is neither 5 nor 1 in noUpperWallGrid and not 3 in
                        // floor.grid; the cell is 2 in auxGrid whenever columns exist; and it is
                        // not jointPassageDoor. With skipColumn its offset from originX must also
                        // be even, so originX 10 keeps x 12 and drops x 11.
                        if (!displayRepeated && noUpperWallGrid[x,y - 1]!=5 && noUpperWallGrid[x,y - 1]!=1 && floor.grid[x,y - 1] != 3) if (LibraryAuxLength(room,1) == 0 || (LibraryAuxLength(room,1) > 0 && auxGrid[x,y] == 2)) if (!skipColumn || (skipColumn && (x - room.originX)%2==0)) if (x != jointPassageDoor.x || y != jointPassageDoor.y) {
                            tempTrans = room.detailType.additionalPrefabs[16];
                            newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                            newTrans.transform.parent = roomArchitecture;
                        }
                        tempTrans = floor.type.floorPlane;
                        newTrans = (GameObject)Instantiate(tempTrans,position,Quaternion.Euler(270,180,0));
                        newTrans.transform.parent = roomArchitecture;
                        newTrans.transform.position = newTrans.transform.position - new Vector3(0,globalGameControls.boxSize/2,0);
                    }
                    if (x != room.originX && x != room.originX + room.sizeX - 1) {
                        y = room.originY + room.sizeY - 1;
                        orientation = Quaternion.identity;
                        position = P(x,y,1);
                        // The top edge repeats these tests against the cell above, rejecting 5 or
                        // 3, with no rotation.
                        if (!displayRepeated && noUpperWallGrid[x,y + 1]!=5 && noUpperWallGrid[x,y + 1]!=3 && floor.grid[x,y + 1] != 3) if (LibraryAuxLength(room,1) == 0 || (LibraryAuxLength(room,1) > 0 && auxGrid[x,y] == 2)) if (!skipColumn || (skipColumn && (x - room.originX)%2==0)) if (x != jointPassageDoor.x || y != jointPassageDoor.y) {
                            tempTrans = room.detailType.additionalPrefabs[16];
                            newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                            newTrans.transform.parent = roomArchitecture;
                        }
                        tempTrans = floor.type.floorPlane;
                        newTrans = (GameObject)Instantiate(tempTrans,position,Quaternion.Euler(270,180,0));
                        newTrans.transform.parent = roomArchitecture;
                        newTrans.transform.position = newTrans.transform.position - new Vector3(0,globalGameControls.boxSize/2,0);
                    }
                }
                // The side edges run over the full height, corners included. They reject 6 or 2 on
                // the left and 6 or 4 on the right, and skipLoop keeps only even offsets from
                // originY.
                for (y = room.originY;y < room.originY + room.sizeY;y++) {
                    x = room.originX;
                    orientation = Quaternion.Euler(0,270,0);
                    position = P(x,y,1);
                    if (!displayRepeated && noUpperWallGrid[x-1,y]!=6 && noUpperWallGrid[x-1,y]!=2 && floor.grid[x - 1,y] != 3)
        
                        if (LibraryAuxLength(room,1) == 0 || (LibraryAuxLength(room,1) > 0 && auxGrid[x,y] == 2))
                            if (!skipLoop || (skipLoop && (y - room.originY)%2==0))
                                if (x != jointPassageDoor.x || y != jointPassageDoor.y) {
                                    tempTrans = room.detailType.additionalPrefabs[16];
                                    newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                                    newTrans.transform.parent = roomArchitecture;
                                }
                    tempTrans = floor.type.floorPlane;
                    newTrans = (GameObject)Instantiate(tempTrans,position,Quaternion.Euler(270,180,0));
                    newTrans.transform.parent = roomArchitecture;
                    newTrans.transform.position = newTrans.transform.position - new Vector3(0,globalGameControls.boxSize/2,0);
                    x = room.originX + room.sizeX - 1;
                    orientation = Quaternion.Euler(0,90,0);
                    position = P(x,y,1);
                    if (!displayRepeated && noUpperWallGrid[x+1,y]!=6 && noUpperWallGrid[x+1,y]!=4 && floor.grid[x + 1,y] != 3)
                        if (LibraryAuxLength(room,1) == 0 || (LibraryAuxLength(room,1) > 0 && auxGrid[x,y] == 2))
                            if (!skipLoop || (skipLoop && (y - room.originY)%2==0))
                                if (x != jointPassageDoor.x || y != jointPassageDoor.y) {
                                    tempTrans = room.detailType.additionalPrefabs[16];
                                    newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                                    newTrans.transform.parent = roomArchitecture;
                                }
                    tempTrans = floor.type.floorPlane;
                    newTrans = (GameObject)Instantiate(tempTrans,position,Quaternion.Euler(270,180,0));
                    newTrans.transform.parent = roomArchitecture;
                    newTrans.transform.position = newTrans.transform.position - new Vector3(0,globalGameControls.boxSize/2,0);
                }
            }
        }
        
        //Here the side columns wich hold passages and walls are displayed.
        if (LibraryAuxValue(room,0,0) == 2) {
            // This block is reached only when index 16 did not rewrite the kind. All offsets are
            // fixed at 0 to 3 from the origin, so the room is treated as a 3 by 3 block whose
            // outside neighbours lie at -1 and +3. Every piece spawns at the center cell and
            // differs only in rotation.
            position = P(room.originX + Mathf.FloorToInt(room.sizeX / 2),room.originY + Mathf.FloorToInt(room.sizeY / 2),0);
            // det holds one flag per corner, in the local order (0,0), (0,2), (2,2), (2,0). A flag
            // is true when either outside neighbour of that corner is 3 in floor.grid.
            bool[] det = new bool[] {floor.grid[room.originX-1,room.originY]==3 || floor.grid[room.originX,room.originY-1]==3,floor.grid[room.originX-1,room.originY+2]==3 || floor.grid[room.originX,room.originY+3]==3,floor.grid[room.originX+3,room.originY+2]==3 || floor.grid[room.originX+2,room.originY+3]==3,floor.grid[room.originX+3,room.originY]==3 || floor.grid[room.originX+2,room.originY-1]==3};
            UnityScript.Lang.Array orient = new UnityScript.Lang.Array();
            // orient lists 180, 270, 0 and 90 in det's corner order. Index 18, when 0 or more,
            // picks a corner: it gets prefab 30 if its det flag is set, else prefab 12, at that
            // corner's angle, and the angle is removed. Each remaining angle gets prefab 13 turned
            // 90 more. With index 18 equal to 1, 270 is used and 90, 0 and 180 are popped, giving
            // 180, 90 and 270. A negative index puts prefab 13 at all four angles.
            orient.Push(180);orient.Push(270);orient.Push(0);orient.Push(90);
            if (LibraryAuxValue(room,0,18) >= 0) {
                orientation = Quaternion.Euler(0,(int)orient[(int)LibraryAuxValue(room,0,18)],0);
                orient.RemoveAt((int)LibraryAuxValue(room,0,18));
                if (det[(int)LibraryAuxValue(room,0,18)])  tempTrans = room.detailType.additionalPrefabs[30]; else tempTrans = room.detailType.additionalPrefabs[12];
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
            }
            tempTrans = room.detailType.additionalPrefabs[13];
            while (orient.length > 0) {
                orientation = Quaternion.Euler(0,(int)orient.Pop() + 90,0);
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
            }
            
            // Prefab 7 goes on each corner not selected by index 18 that has no entrance,
            // connector tile or secret entrance beside it. The corner cell in mapTilesAux is then
            // set to 16, 17, 14 or 15 according to the corner.
            tempTrans = room.detailType.additionalPrefabs[7];
            
            if (!EntranceNear(room.originX,room.originY,floor) && LibraryAuxValue(room,0,18) != 0 && !ConnectorTileNear(floor,room.originX,room.originY) && !IsSecretEntrance(floor,room.originX - 1,room.originY,0) && !IsSecretEntrance(floor,room.originX,room.originY - 1,0)) {
                orientation = Quaternion.Euler(0,270,0);
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
                mapTilesAux[room.originX,room.originY] = 16;
            }
            
            if (!EntranceNear(room.originX,room.originY + 2,floor) && LibraryAuxValue(room,0,18) != 1 && !ConnectorTileNear(floor,room.originX,room.originY + 2) && !IsSecretEntrance(floor,room.originX - 1,room.originY + 2,0) && !IsSecretEntrance(floor,room.originX,room.originY + 3,0)) {
                orientation = Quaternion.identity;
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
                mapTilesAux[room.originX,room.originY + 2] = 17;
            }
            
            if (!EntranceNear(room.originX + 2,room.originY + 2,floor) && LibraryAuxValue(room,0,18) != 2 && !ConnectorTileNear(floor,room.originX + 2,room.originY + 2) && !IsSecretEntrance(floor,room.originX + 3,room.originY + 2,0) && !IsSecretEntrance(floor,room.originX + 2,room.originY + 3,0)) {
                orientation = Quaternion.Euler(0,90,0);
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
                mapTilesAux[room.originX + 2,room.originY + 2] = 14;
            }
            
            if (!EntranceNear(room.originX + 2,room.originY,floor) && LibraryAuxValue(room,0,18) != 3 && !ConnectorTileNear(floor,room.originX + 2,room.originY) && !IsSecretEntrance(floor,room.originX + 2,room.originY - 1,0) && !IsSecretEntrance(floor,room.originX + 3,room.originY,0)) {
                orientation = Quaternion.Euler(0,180,0);
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
                mapTilesAux[room.originX + 2,room.originY] = 15;
            }
            
            // For each corner holding 14 or more in mapTilesAux, including values written before
            // this call, the corners two cells away along x and along y are checked. Where that
            // corner is also 14 or more, the cell between them is set to 1. For the origin corner,
            // with modifier (1,1), 14 or more at (originX + 2, originY) sets (originX + 1,
            // originY) to 1.
            Vector2[] centers = new Vector2[] {new Vector2(room.originX + room.sizeX - 1,room.originY + room.sizeY - 1),new Vector2(room.originX + room.sizeX - 1,room.originY),new Vector2(room.originX,room.originY),new Vector2(room.originX,room.originY + room.sizeY - 1)};
            Vector2[] centerModif = new Vector2[] {new Vector2(-1,-1),new Vector2(-1,1),new Vector2(1,1),new Vector2(1,-1)};
            for (x=0;x<4;x++)
                if (mapTilesAux[(int)centers[x].x,(int)centers[x].y] >= 14) {
                    if (mapTilesAux[(int)(centers[x].x + 2 * centerModif[x].x),(int)centers[x].y] >= 14) mapTilesAux[(int)(centers[x].x + centerModif[x].x),(int)centers[x].y] = 1;
                    if (mapTilesAux[(int)centers[x].x,(int)(centers[x].y + 2 * centerModif[x].y)] >= 14) mapTilesAux[(int)centers[x].x,(int)(centers[x].y + centerModif[x].y)] = 1;
                }
            
            // Prefab 8 is added in each of the four directions not selected by index 18. The
            // outside cells checked for that direction must hold none of the listed
            // noUpperWallGrid values, and its two floor.grid neighbours must not be 3.
            tempTrans = room.detailType.additionalPrefabs[8];
            if (noUpperWallGrid[room.originX - 1,room.originY]!= 2 && noUpperWallGrid[room.originX - 1,room.originY]!= 6 && LibraryAuxValue(room,0,18) != 0 && noUpperWallGrid[room.originX - 1,room.originY + 1]!= 2 && noUpperWallGrid[room.originX - 1,room.originY + 1]!= 6 && noUpperWallGrid[room.originX + 1,room.originY - 1]!= 1 && noUpperWallGrid[room.originX + 1,room.originY - 1]!= 5 && noUpperWallGrid[room.originX,room.originY - 1]!= 1 && noUpperWallGrid[room.originX,room.originY - 1]!= 5 && floor.grid[room.originX - 1,room.originY] != 3 && floor.grid[room.originX,room.originY - 1] != 3) {
                orientation = Quaternion.Euler(0,270,0);
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
            }
            if (noUpperWallGrid[room.originX - 1,room.originY + 1]!= 2 && noUpperWallGrid[room.originX - 1,room.originY + 1]!= 6 && LibraryAuxValue(room,0,18) != 1 && noUpperWallGrid[room.originX - 1,room.originY + 2]!= 2 && noUpperWallGrid[room.originX - 1,room.originY + 2]!= 6 && noUpperWallGrid[room.originX + 1,room.originY + 3]!= 3 && noUpperWallGrid[room.originX + 1,room.originY + 3]!= 5 && noUpperWallGrid[room.originX,room.originY + 3]!= 3 && noUpperWallGrid[room.originX,room.originY + 3]!= 5 && floor.grid[room.originX,room.originY + 3] != 3 && floor.grid[room.originX - 1,room.originY + 2] != 3) {
                orientation = Quaternion.identity;
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
            }
            if (noUpperWallGrid[room.originX + 1,room.originY + 3]!= 3 && noUpperWallGrid[room.originX + 1,room.originY + 3]!= 5 && LibraryAuxValue(room,0,18) != 2 && noUpperWallGrid[room.originX + 2,room.originY + 3]!= 3 && noUpperWallGrid[room.originX + 2,room.originY + 3]!= 5 && noUpperWallGrid[room.originX + 3,room.originY + 1]!= 4 && noUpperWallGrid[room.originX + 3,room.originY + 1]!= 6 && noUpperWallGrid[room.originX + 3,room.originY + 2]!= 4 && noUpperWallGrid[room.originX + 3,room.originY + 2]!= 6 && floor.grid[room.originX + 3,room.originY + 2] != 3 && floor.grid[room.originX + 2,room.originY + 3] != 3) {
                orientation = Quaternion.Euler(0,90,0);
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
            }
            if (noUpperWallGrid[room.originX + 1,room.originY - 1]!= 1 && noUpperWallGrid[room.originX + 1,room.originY - 1]!= 5 && LibraryAuxValue(room,0,18) != 3 && noUpperWallGrid[room.originX + 2,room.originY - 1]!= 1 && noUpperWallGrid[room.originX + 2,room.originY - 1]!= 5 && noUpperWallGrid[room.originX + 3,room.originY - 0]!= 4 && noUpperWallGrid[room.originX + 3,room.originY - 0]!= 6 && noUpperWallGrid[room.originX + 3,room.originY + 1]!= 4 && noUpperWallGrid[room.originX + 3,room.originY + 1]!= 6 && floor.grid[room.originX + 2,room.originY - 1] != 3 && floor.grid[room.originX + 3,room.originY - 0] != 3) {
                orientation = Quaternion.Euler(0,180,0);
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
            }
            
            // MasterRooms should be loaded if no partners exist. Additionally for combo system, no columns should be added if array is empty.
            if (LibraryAuxLength(room,1) == 0 && room.comboPartners.length == 0) {
                tempTrans = room.detailType.additionalPrefabs[11];
                orientation = Quaternion.identity;
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
            }
        }
        
        //This is for the secret passages leading downwards.
        if (LibraryAuxValue(room,0,1) == 0) {
            // Mode 0 of index 1: the entrance tile is set to -1 in mapTilesAux. It gets door
            // prefab 5, then secret passage prefab 15 for kind 0 or 16 otherwise, both turned by
            // index 7 plus 180. Its floor plane is lowered by boxSize / 2 - 0.1, which leaves it
            // 0.1 above the planes lowered by a full half boxSize.
            tempTrans = floor.type.doorPrefabs[5];
            mapTilesAux[(int)LibraryAuxValue(room,0,3),(int)LibraryAuxValue(room,0,4)] = -1;
            position = P((int)LibraryAuxValue(room,0,3),(int)LibraryAuxValue(room,0,4),1);
            orientation = Quaternion.Euler(0,LibraryAuxValue(room,0,7) + 180,0);
            newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
            newTrans.transform.parent = roomArchitecture;
            if (LibraryAuxValue(room,0,0) == 0) tempTrans = floor.type.secretPassagePrefabs[15]; else tempTrans = floor.type.secretPassagePrefabs[16];
            orientation = Quaternion.Euler(0,LibraryAuxValue(room,0,7) + 180,0);
            newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
            newTrans.transform.parent = roomArchitecture;
            tempTrans = floor.type.floorPlane;
            newTrans = (GameObject)Instantiate(tempTrans,position,Quaternion.Euler(270,180,0));
            newTrans.transform.parent = roomArchitecture;
            newTrans.transform.position = newTrans.transform.position - new Vector3(0,globalGameControls.boxSize/2 - 0.1f,0);
        }
        
        //This is for the secret passages leading upwards.
        if (LibraryAuxValue(room,0,1) == 1) {
            // Mode 1 places door prefab 4 for kind 0 or 3 otherwise, except when the tile is
            // floor.secretEntrance and currentSecretEntranceZ is 1. It then always adds the floor
            // plane. Finally it passes ConstructUpperPassage the entrance tile, the cell at
            // indices 12 and 13, index 7 plus 180, and indices 14 and 15.
            position = P((int)LibraryAuxValue(room,0,3),(int)LibraryAuxValue(room,0,4),1);
            orientation = Quaternion.Euler(0,LibraryAuxValue(room,0,7),0);
            if (!(floor.secretEntrance.x == LibraryAuxValue(room,0,3) && floor.secretEntrance.y == LibraryAuxValue(room,0,4)) || currentSecretEntranceZ != 1) {
                if (LibraryAuxValue(room,0,0) == 0) tempTrans = floor.type.doorPrefabs[4]; else tempTrans = floor.type.doorPrefabs[3];
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
            }
            tempTrans = floor.type.floorPlane;
            newTrans = (GameObject)Instantiate(tempTrans,position,Quaternion.Euler(270,180,0));
            newTrans.transform.parent = roomArchitecture;
            newTrans.transform.position = newTrans.transform.position - new Vector3(0,globalGameControls.boxSize/2 - 0.1f,0);
            ConstructUpperPassage(floor,new Vector2(LibraryAuxValue(room,0,3),LibraryAuxValue(room,0,4)),new Vector2(LibraryAuxValue(room,0,12),LibraryAuxValue(room,0,13)),(int)LibraryAuxValue(room,0,7) + 180,(int)LibraryAuxValue(room,0,14),(int)LibraryAuxValue(room,0,15),1);
        }
        
        //This is for the double secret passages allowing to pass through mazes.
        if (LibraryAuxValue(room,0,1) == 2) {
            // Mode 2 builds two ends: the entrance tile and the tile two steps along the direction
            // in indices 5 and 6. Each end skips its door when it is floor.secretEntrance. The
            // entrance door is prefab 6 for kind 0, else 5, and secret passage prefab 14 is added
            // either way.
            mapTilesAux[(int)LibraryAuxValue(room,0,3),(int)LibraryAuxValue(room,0,4)] = -1;
            position = P((int)LibraryAuxValue(room,0,3),(int)LibraryAuxValue(room,0,4),1);
            orientation = Quaternion.Euler(0,LibraryAuxValue(room,0,7) ,0);
            if (LibraryAuxValue(room,0,3) != floor.secretEntrance.x || LibraryAuxValue(room,0,4) != floor.secretEntrance.y)
            {
                if (LibraryAuxValue(room,0,0) == 0) tempTrans = floor.type.doorPrefabs[6]; else tempTrans = floor.type.doorPrefabs[5];
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
            }
            
            tempTrans = floor.type.secretPassagePrefabs[14];
            newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
            newTrans.transform.parent = roomArchitecture;
            
            tempTrans = floor.type.floorPlane;
            newTrans = (GameObject)Instantiate(tempTrans,position,Quaternion.Euler(270,180,0));
            newTrans.transform.parent = roomArchitecture;
            newTrans.transform.position = newTrans.transform.position - new Vector3(0,globalGameControls.boxSize/2 - 0.1f,0);
            // With entrance (10,4) and direction (1,0), the far end is at (12,4), turned by index
            // 7 plus 180. Its door depends on the kind of the room found through floor.indexGrid
            // three steps out, (13,4) here, so that cell must hold a valid index into floor.rooms.
            position = P((int)(LibraryAuxValue(room,0,3) + LibraryAuxValue(room,0,5) * 2),(int)(LibraryAuxValue(room,0,4) + LibraryAuxValue(room,0,6) * 2),1);
            orientation = Quaternion.Euler(0,LibraryAuxValue(room,0,7) + 180,0);
            if (!((LibraryAuxValue(room,0,3) + LibraryAuxValue(room,0,5) * 2) == floor.secretEntrance.x && (LibraryAuxValue(room,0,4) + LibraryAuxValue(room,0,6) * 2) == floor.secretEntrance.y)) {
                if (LibraryAuxValue(floor.rooms[floor.indexGrid[(int)(LibraryAuxValue(room,0,3) + LibraryAuxValue(room,0,5) * 3),(int)(LibraryAuxValue(room,0,4) + LibraryAuxValue(room,0,6) * 3)]],0,0) == 0) tempTrans = floor.type.doorPrefabs[6]; else tempTrans = floor.type.doorPrefabs[5];
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
            }
            
            tempTrans = floor.type.floorPlane;
            newTrans = (GameObject)Instantiate(tempTrans,position,Quaternion.Euler(270,180,0));
            newTrans.transform.parent = roomArchitecture;
            newTrans.transform.position = newTrans.transform.position - new Vector3(0,globalGameControls.boxSize/2 - 0.1f,0);
        }
        
        //This is for the double secret passages allowing to pass back to the maze
        if (LibraryAuxValue(room,0,1) == 3) {
            // Mode 3 uses only the entrance tile. Unless that tile is floor.secretEntrance, it
            // gets secret passage prefab 15 or 16 by this room's kind. It also gets a door chosen
            // by the kind of the room one step along indices 5 and 6, both turned by index 7 plus
            // 180.
            mapTilesAux[(int)LibraryAuxValue(room,0,3),(int)LibraryAuxValue(room,0,4)] = -1;
            position = P((int)LibraryAuxValue(room,0,3),(int)LibraryAuxValue(room,0,4),1);
            if (LibraryAuxValue(room,0,3) != floor.secretEntrance.x || LibraryAuxValue(room,0,4) != floor.secretEntrance.y)
            {
                if (LibraryAuxValue(room,0,0) == 0) tempTrans = floor.type.secretPassagePrefabs[15]; else tempTrans = floor.type.secretPassagePrefabs[16];
                orientation = Quaternion.Euler(0,(LibraryAuxValue(room,0,7)+180),0);
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
                if (LibraryAuxValue(floor.rooms[floor.indexGrid[(int)(LibraryAuxValue(room,0,3) + LibraryAuxValue(room,0,5)),(int)(LibraryAuxValue(room,0,4) + LibraryAuxValue(room,0,6))]],0,0) == 0) tempTrans = floor.type.doorPrefabs[6]; else tempTrans = floor.type.doorPrefabs[5];
                newTrans = (GameObject)Instantiate(tempTrans,position,orientation);
                newTrans.transform.parent = roomArchitecture;
            }
            
            tempTrans = floor.type.floorPlane;
            newTrans = (GameObject)Instantiate(tempTrans,position,Quaternion.Euler(270,180,0));
            newTrans.transform.parent = roomArchitecture;
            newTrans.transform.position = newTrans.transform.position - new Vector3(0,globalGameControls.boxSize/2 - 0.1f,0);
        }
        
        // Combo master content is built once per combo group. The first member that reaches this
        // point builds it at the combo system origin with room detail type 3, then flags itself
        // and every partner, so their own calls skip this step. Partner entries are converted with
        // Convert.ToInt32 and must be valid indices into comboMasterStuffDone.
        if (room.superMasterGrid != null && comboMasterStuffDone[room.arrayIndex] == false) {
            masterRoomGenerator.ConstructMasterRoomStuffForCombo(P(room.comboSystemOriginX,room.comboSystemOriginY,0),room,floor,floor.type.roomDetailTypes[3]);
            comboMasterStuffDone[room.arrayIndex] = true;
            for (x = 0;x < room.comboPartners.length;x++) comboMasterStuffDone[System.Convert.ToInt32(room.comboPartners[x])] = true;
        }
    }

    /// <summary>
    /// Reads entry index of aux row row as a float through Convert.ToSingle, so stored integers,
    /// floats or numeric strings all work. The row object must implement IList, or the cast throws.
    /// </summary>
    private static float LibraryAuxValue (Room room, int row, int index) {
        return System.Convert.ToSingle(((IList)room.auxArray[row])[index]);
    }

    /// <summary>
    /// Counts the entries in aux row row. ConstructLibrary uses it to test whether aux row 1 holds
    /// any column pairs and to bound the loop over them.
    /// </summary>
    private static int LibraryAuxLength (Room room, int row) {
        return ((IList)room.auxArray[row]).Count;
    }
}
