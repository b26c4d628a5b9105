/*
 * Places randomly chosen wall paintings along the edges of study rooms and of tall master or
 * bubble rooms, chooses a bed spot against a study wall, and lays out a roof beam that spans from
 * one room into the room beyond it. The painting methods first mark the wall cells that are
 * blocked by a light or by the entry beam, then walk each of the four walls and push painting
 * records into the shared currentPaintings list. They skip cells that face a window, and in
 * AddRoomPaintings also cells that face a grid value of 3. SetRoof writes into the shared auxGrid,
 * addEnvFeaturesGrid and roofBeamsToConstruct, and sets up the second room before its climbing
 * cabinets are repositioned.
 */
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
    //--------------------------------------------
	//                  Paintings
    //--------------------------------------------
    public virtual void AddStudyPaintings(Room room)
    {
    	// Random.Range with int bounds excludes the maximum, so each painting gets index 0, 1 or
    	// 2.
    	int NumPaintings = 3;

        //Check for walls with lights, so we then don't paint there
        bool[] UpAlight = new bool[room.sizeY]; //we LEAVE a position in false if there is NO light there, so we CAN PAINT THERE
        // Arrays along the left and right walls are indexed by row, so they have sizeY entries;
        // the top and bottom wall arrays are indexed by column and have sizeX entries.
        bool[] RiAlight = new bool[room.sizeY];
        bool[] DowAlight = new bool[room.sizeX];
        bool[] LeAlight = new bool[room.sizeX];

        // Each light writes into the flag for its wall, in room-local coordinates. The flag
        // becomes true only if the light sits on that wall's edge row or column. The value is
        // assigned rather than OR-ed, so a later light in the same slot that is off the edge
        // resets the flag to false.
        for (var l = 0; l < room.lightWOIs.length; l++)
        {
            dynamic lightWOI = room.lightWOIs[l];
            // The yaw is cast to int, so only exact 0, 90, 180 and 270 match; any other angle
            // leaves every flag untouched.
            var rotationTemp = (int)lightWOI.rotation.eulerAngles.y;
            // If Rotation is 0, row is sizeY - 1
            if (rotationTemp == 0) //W
                DowAlight[(int)(lightWOI.position.x-room.originX)] = (lightWOI.position.y-room.originY) == (room.sizeY - 1);
            else if (rotationTemp == 90) //D  //Vertical is sizeX - 1
                RiAlight[(int)(lightWOI.position.y-room.originY)] = (lightWOI.position.x-room.originX) == (room.sizeX - 1);
            else if (rotationTemp == 180) //E   //Row is 0
                LeAlight[(int)(lightWOI.position.x-room.originX)] = (lightWOI.position.y-room.originY) == 0;
            else if (rotationTemp == 270) //A //Vertical is 0
                UpAlight[(int)(lightWOI.position.y-room.originY)] = (lightWOI.position.x-room.originX) == 0;
        }

        // Element 11 of the first aux entry flags an entry beam, and elements 0 and 1 hold its
        // world x and y.
        dynamic entryBeam = room.auxArray[0];
        if (entryBeam[11] == 1) //Beamup on auxArray0
        {
            // Each of the four lines marks the beam's column or row as blocked only when the beam
            // lies on that wall's edge, and the OR keeps any true already set by a light. For
            // example, a beam at (originX+2, originY) sets LeAlight[2].
            DowAlight[(int)(entryBeam[0] - room.originX)] = (entryBeam[1] == (room.originY + room.sizeY - 1)) || DowAlight[(int)(entryBeam[0] - room.originX)];

            LeAlight[(int)(entryBeam[0] - room.originX)] = (entryBeam[1] == room.originY) || LeAlight[(int)(entryBeam[0] - room.originX)];

            RiAlight[(int)(entryBeam[1] - room.originY)] = (entryBeam[0] == (room.originX + room.sizeX - 1)) || RiAlight[(int)(entryBeam[1] - room.originY)];

            UpAlight[(int)(entryBeam[1] - room.originY)] = (entryBeam[0] == room.originX) || UpAlight[(int)(entryBeam[1] - room.originY)];

        }

        // pt is only a scratch object, because a clone of it is what gets stored.
        PaintingData pt = null;

        for (var i = 0; i < room.sizeX; i++) //I don't want a painting next to a window
        {
            // WindowHere is probed one cell past the top edge (originY+sizeY), which is outside
            // the room, while the painting goes on the inside edge row.
            if (DowAlight[i] == false && WindowHere(room.originX + i, room.originY + room.sizeY) == 0
                && Random.value < ((dynamic)globalGameControls).studyUpperPaintingRate)
            {
                pt = new PaintingData();
                // The third argument of P is 0, so study paintings always sit at the base level,
                // unlike AddRoomPaintings.
                pt.worldPos = P(room.originX + i, room.originY + room.sizeY - 1, 0);
                pt.orientation = 0;
                pt.index = Random.Range(0, NumPaintings);
                // A clone is pushed, so later changes to pt do not affect stored entries.
                currentPaintings.Push(pt.Clone());
            }
        }

        for (var i = 0; i < room.sizeY; i++)
        {
            // Right wall: the window check is at x = originX+sizeX, the painting at the last
            // inside column, facing 90.
            if (RiAlight[i] == false && WindowHere(room.originX + room.sizeX, room.originY + i) == 0
                && Random.value < ((dynamic)globalGameControls).studyUpperPaintingRate)
            {
                pt = new PaintingData();
                pt.worldPos = P(room.originX + room.sizeX - 1, room.originY + i, 0);
                pt.orientation = 90;
                pt.index = Random.Range(0, NumPaintings);
                currentPaintings.Push(pt.Clone());
            }

        }

        for (var i = 0; i < room.sizeX; i++)
        {
            // Bottom wall: the window check is one row below originY, the painting on row originY,
            // facing 180.
            if (LeAlight[i] == false && WindowHere(room.originX + i, room.originY - 1) == 0
                && Random.value < ((dynamic)globalGameControls).studyUpperPaintingRate)
            {
                pt = new PaintingData();
                pt.worldPos = P(room.originX + i, room.originY, 0);
                pt.orientation = 180;

                pt.index = Random.Range(0, NumPaintings);
                currentPaintings.Push(pt.Clone());
            }
        }

        for (var i = 0; i < room.sizeY; i++)
        {
            // Left wall: the window check is one column left of originX, the painting on column
            // originX, facing 270.
            if (UpAlight[i] == false && WindowHere(room.originX - 1, room.originY + i) == 0
                && Random.value < ((dynamic)globalGameControls).studyUpperPaintingRate)
            {
                pt = new PaintingData();
                pt.worldPos = P(room.originX, room.originY + i, 0);
                pt.orientation = 270;
                pt.index = Random.Range(0, NumPaintings);
                currentPaintings.Push(pt.Clone());
            }
        }

    }

    //--------------------------------------------
	//          Additional Object Funcitons
    //--------------------------------------------

    public virtual void MakeAdditionalPaintings(Floor floor)
    {
        // Only floors whose typeIndex is 2 get these extra paintings; any other floor returns at
        // once.
        if(floor.typeIndex != 2) return;

        for (var room_ = 0; room_ < floor.rooms.Length; room_++)
        {
            // Master rooms always qualify, but bubble rooms need a height of at least 3.
            if (floor.rooms[room_].detailType.architectureType == ArchitectureType.MasterRoom
                || (floor.rooms[room_].detailType.architectureType == ArchitectureType.BubbleRoom && floor.rooms[room_].height >= 3))
            {
                AddRoomPaintings(floor, floor.rooms[room_]);
            }
        }


    }

    public virtual void AddRoomPaintings(Floor floor, Room room)
    {

        // Indices run from 0 to 2, the same as in AddStudyPaintings.
        int NumPaintings = 3;

        //Check for walls with lights, so we then don't paint there
        bool[] UpAlight = new bool[room.sizeY]; //we LEAVE a position in false if there is NO light there, so we CAN PAINT THERE
        bool[] RiAlight = new bool[room.sizeY];
        bool[] DowAlight = new bool[room.sizeX];
        bool[] LeAlight = new bool[room.sizeX];

        // Unlike the study version, a light is used only when its local position falls inside
        // 0..sizeX-1 by 0..sizeY-1. Lights outside the room are ignored, which keeps the array
        // indices in range.
        for (var l = 0; l < room.lightWOIs.length; l++)
        {
            dynamic lightWOI = room.lightWOIs[l];
            //ONLY IF INSIDE!
            if((lightWOI.position.x-room.originX) >= 0 && (lightWOI.position.y-room.originY) >= 0
                && (lightWOI.position.x-room.originX) < room.sizeX
                && (lightWOI.position.y-room.originY) < room.sizeY)
            {
                var rotationTemp = (int)lightWOI.rotation.eulerAngles.y;
                // If Rotation is 0, row is sizeY - 1
                if (rotationTemp == 0) //W
                    DowAlight[(int)(lightWOI.position.x-room.originX)] = (lightWOI.position.y-room.originY) == (room.sizeY - 1);
                else if (rotationTemp == 90) //D  //Vertical is sizeX - 1
                    RiAlight[(int)(lightWOI.position.y-room.originY)] = (lightWOI.position.x-room.originX) == (room.sizeX - 1);
                else if (rotationTemp == 180) //E   //Row is 0
                    LeAlight[(int)(lightWOI.position.x-room.originX)] = (lightWOI.position.y-room.originY) == 0;
                else if (rotationTemp == 270) //A //Vertical is 0
                    UpAlight[(int)(lightWOI.position.y-room.originY)] = (lightWOI.position.x-room.originX) == 0;
            }
        }

        // For master or bubble rooms the paintings are lifted to room.height - 2. A height of 3
        // gives level 1, and any other room type stays at 0.
        int height = 0;
        if(room.detailType.architectureType == ArchitectureType.MasterRoom || room.detailType.architectureType == ArchitectureType.BubbleRoom)
            height = room.height - 2;

        PaintingData pt = null;

        for (var i = 0; i < room.sizeX; i++)
        {
            // floor.grid is read at the same outside cell as WindowHere, and a value of 3 there
            // blocks the painting.
            if (DowAlight[i] == false && WindowHere(room.originX + i, room.originY + room.sizeY) == 0
                && floor.grid[room.originX + i, room.originY + room.sizeY] != 3 //Omitiendo paintings for the gates
                && Random.value < ((dynamic)globalGameControls).studyUpperPaintingRate)
            {
                pt = new PaintingData();
                // The painting uses the inside top row, lifted to the computed height.
                pt.worldPos = P(room.originX + i, room.originY + room.sizeY - 1, height);
                pt.orientation = 0;
                pt.index = Random.Range(0, NumPaintings);
                currentPaintings.Push(pt.Clone());
            }
        }

        for (var i = 0; i < room.sizeY; i++)
        {
            if (RiAlight[i] == false && WindowHere(room.originX + room.sizeX, room.originY + i) == 0
                && floor.grid[room.originX + room.sizeX, room.originY + i] != 3 //Omitiendo paintings for the gates
                && Random.value < ((dynamic)globalGameControls).studyUpperPaintingRate)
            {
                pt = new PaintingData();
                pt.worldPos = P(room.originX + room.sizeX - 1, room.originY + i, height);
                pt.orientation = 90;
                pt.index = Random.Range(0, NumPaintings);
                currentPaintings.Push(pt.Clone());
            }

        }

        for (var i = 0; i < room.sizeX; i++)
        {
            if (LeAlight[i] == false && WindowHere(room.originX + i, room.originY - 1) == 0
                && floor.grid[room.originX + i, room.originY - 1] != 3 //Omitiendo paintings for the gates
                && Random.value < ((dynamic)globalGameControls).studyUpperPaintingRate)
            {
                pt = new PaintingData();
                pt.worldPos = P(room.originX + i, room.originY, height);
                pt.orientation = 180;
                pt.index = Random.Range(0, NumPaintings);
                currentPaintings.Push(pt.Clone());
            }
        }

        for (var i = 0; i < room.sizeY; i++)
        {
            if (UpAlight[i] == false && WindowHere(room.originX - 1, room.originY + i) == 0
                && floor.grid[room.originX - 1, room.originY + i] != 3 //Omitiendo paintings for the gates
                && Random.value < ((dynamic)globalGameControls).studyUpperPaintingRate)
            {
                pt = new PaintingData();
                pt.worldPos = P(room.originX, room.originY + i, height);
                pt.orientation = 270;
                pt.index = Random.Range(0, NumPaintings);
                currentPaintings.Push(pt.Clone());
            }
        }


    }

    //--------------------------------------------
    //              Other Actions
    //--------------------------------------------

    public virtual Vector3 GetStudyBedPosition(Floor floor, Room room)
    {
        // (-1,-1,-1) is returned when no wall cell qualifies.
        Vector3 spawnPos = new Vector3(-1, -1, -1);
        // The candidates come from EligibleWallPositions as room-local (x, y) pairs that index
        // miniMaze.
        Array eligibleWalls = EligibleWallPositions(floor, room, room.sizeX, room.sizeY, true);

        Array finalArray = new Array();
        int ew;
        Vector2 entryP;
        // When there is no entry beam, (-1,-1) never equals a real world cell, so the distance
        // check below never rejects a spot.
        entryP = new Vector2(-1, -1); //By default nowhere, which means set nothing under it
        if (((dynamic)room.auxArray[0])[11] == 1)
            entryP = new Vector2((float)((dynamic)room.auxArray[0])[0], (float)((dynamic)room.auxArray[0])[1]); //Ensure there's not a bed under the window


        for (ew = 0; ew < eligibleWalls.length; ew++)
        {
            var i = (int)((dynamic)eligibleWalls[ew]).x;
            var j = (int)((dynamic)eligibleWalls[ew]).y;
            // Each neighbour test compares against this cell's miniMaze value, so the bed needs a
            // straight run of the same wall type.
            var wType = room.miniMaze[i, j];

            // If the cell has neighbours above and below, it is treated as part of a wall that
            // runs along y. The check then looks at the side neighbour toward the room interior:
            // i+1 when i is at column 0 (facing 270), otherwise i-1 (facing 90).
            if (j + 1 < room.sizeY && j - 1 >= 0)
            {
                if (room.miniMaze[i,j+1] == wType && room.miniMaze[i,j-1] == wType)
                {
                    if(i - 1 < 0)
                    {
                        if(room.miniMaze[i+1,j]==wType)
                            finalArray.Push(new Vector3(room.originX + i, room.originY + j, 270));
                    }
                    else
                    {
                        if(room.miniMaze[i-1,j]==wType)
                            finalArray.Push(new Vector3(room.originX + i, room.originY + j, 90));
                    }
                }
            }
            else if ((room.miniMaze[i+1,j] == wType && room.miniMaze[i-1,j] == wType))
            {
                // This is the horizontal case with matching x neighbours. Row 0 checks j+1 and
                // faces 180, and any other row checks j-1 and faces 0.
                if(j - 1 < 0)
                {
                    if(room.miniMaze[i,j+1]==wType)
                        finalArray.Push(new Vector3(room.originX + i, room.originY + j, 180));
                }
                else
                {
                    if(room.miniMaze[i,j-1]==wType)
                        finalArray.Push(new Vector3(room.originX + i, room.originY + j, 0));
                }
            }
        }

        // Each stored Vector3 holds world x, world y and the orientation as z.
        if (finalArray.length > 0)
        {
            var pos = 0;
            // Up to 100 random picks are tried, stopping at the first whose x and y both differ
            // from the entry beam. If none passes, the last pick is used anyway.
            for(var r_=0;r_<100;r_++)
            {
                pos = Random.Range(0, finalArray.length);
                if (((Vector3)finalArray[pos]).x != entryP.x && ((Vector3)finalArray[pos]).y != entryP.y)
                {
                    break;
                }
            }
            spawnPos = (Vector3)finalArray[pos];
        }

        return spawnPos;
    }

    public virtual void SetRoof(Vector3 roofEntry, Room room, Floor floor)
    {
        //x------------v Column/xs that will be set over the climbing cabinets
        //u0_______u1_v Initials of the beam
        //|         |
        //c0_______c1 Ends of the beam
        Vector2 u;
        Vector2 c;
        Room room2 = null; //To initialize on library
        int colLength = 0;

        // roofEntry.x and roofEntry.y hold the unit direction of the beam (-1, 0 or 1), and
        // roofEntry.z holds the fixed column or row it runs along.
        print("ROOFENTRY = " + roofEntry);

        // Two possible roof positions o.o
        if (roofEntry.x == 0) //Up-Down Direction (Left-Right)
        {
            // If the direction has x = 0, the beam runs along y. Going up, it starts at this
            // room's bottom row; going down, it starts at its top row.
            if (roofEntry.y > 0) //Up
            {
                u = new Vector2(roofEntry.z, (float)room.originY);
                // The index grid is sampled one cell beyond the cell just past this room's edge,
                // because the rooms are one cell apart.
                room2 = floor.rooms[floor.indexGrid[(int)roofEntry.z, (room.originY + room.sizeY+1)]];
            }
            else //Down
            {
                u = new Vector2(roofEntry.z, (float)(room.originY + room.sizeY - 1));
                room2 = floor.rooms[floor.indexGrid[(int)roofEntry.z, (int)(room.originY - 2)]];
            }
            // The length covers both rooms plus the one-cell gap. For example, sizeY 4 and
            // room2.sizeY 5 give 10 cells.
            colLength = room2.sizeY + room.sizeY + 1;
        }
        else
        {
            if (roofEntry.x > 0) //Right
            {
                u = new Vector2((float)room.originX, roofEntry.z);
                room2 = floor.rooms[floor.indexGrid[(room.originX + room.sizeX+1), (int)roofEntry.z]];
            }
            else //Left
            {
                u = new Vector2((float)(room.originX + room.sizeX - 1), roofEntry.z);
                room2 = floor.rooms[floor.indexGrid[(int)(room.originX - 2), (int)roofEntry.z]];
            }
            colLength = room2.sizeX + room.sizeX + 1;
        }
        // c is the last cell, colLength-1 steps from u. With u=(6,3), direction (0,1) and length
        // 10, c is (6,12).
        c = new Vector2(u.x + roofEntry.x * (colLength - 1), u.y + roofEntry.y * (colLength - 1));

        //Change Auxilirary grid positions values to 2
        for (var i = 0; i < colLength; i++)
        {
            // The centre cell and its two side neighbours are all set to 2, so the beam is three
            // cells wide. The sideways offset swaps the direction's x and y.
            auxGrid[(int)(u.x + (i * roofEntry.x)), (int)(u.y + (i * roofEntry.y))] = 2;
            auxGrid[(int)(u.x + (i * roofEntry.x) + roofEntry.y), (int)(u.y + (i * roofEntry.y) + roofEntry.x)] = 2;
            auxGrid[(int)(u.x + (i * roofEntry.x) - roofEntry.y), (int)(u.y + (i * roofEntry.y) - roofEntry.x)] = 2;
            //Avoid having roof over the environment features
            if(floor.grid[(int)(u.x + (i * roofEntry.x)), (int)(u.y + (i * roofEntry.y))] == 4)
            {
                // Where the centre cell has a grid value of 4, all three cells get -1 in
                // addEnvFeaturesGrid.
                addEnvFeaturesGrid[(int)(u.x + (i * roofEntry.x)), (int)(u.y + (i * roofEntry.y))] = -1;
                addEnvFeaturesGrid[(int)(u.x + (i * roofEntry.x) + roofEntry.y), (int)(u.y + (i * roofEntry.y) + roofEntry.x)] = -1;
                addEnvFeaturesGrid[(int)(u.x + (i * roofEntry.x) - roofEntry.y), (int)(u.y + (i * roofEntry.y) - roofEntry.x)] = -1;
            }
        }

        //ADD INFO ON ROOM EQUAL TO THE OTHER ROOM (because it's an exception, only one room has to check for climbing cabinets and stuff)
        //If room is library, initialize it
        if (room2.detailType.architectureType == ArchitectureType.Library)
        {
            // A library room2 is initialised, and then its first aux entry is checked.
            InitializeLibrary(room2);

            //if it has windows in either of the extended walls, deny roundness
            if (((dynamic)room2.auxArray[0])[0] == -1)
            {
                // When element 0 of the first aux entry is -1, elements 17 and 2 are set to 1 so
                // that the room is not made round.
                print("---------Told room with index " + room2.arrayIndex + " to not be upperRound");
                ((dynamic)room2.auxArray[0])[17] = 1; //Set it so it knows to not be round
                ((dynamic)room2.auxArray[0])[2] = 1;
            }
        }
        else //If it's study, make it be the bigger one and hollow it out!
        {
            print("Initializing Study... Why tho?");
            // Any room2 that is not a library is initialised as a study.
            InitializeStudy(room2);
        }

        //Add info of the roof und roof orientation in the room that will paint for the cabinets
        ((dynamic)room2.auxArray[1]).Push(c.x);
        ((dynamic)room2.auxArray[1]).Push(c.y);
        ((dynamic)room2.auxArray[3]).Push(IncsToOrientation((int)roofEntry.x, (int)roofEntry.y));

        // This runs after the beam end point has been pushed to auxArray[1] and its orientation to
        // auxArray[3], so both are present when it repositions room2's cabinets.
        RepositionClimbingCabinets(floor, room2);

        //Finally, add the BeamMF
        //Beam MF "x" "u.x" "c.x" "u.y" "c.y" and the roofType already comes
        roofBeamsToConstruct.Push(new Vector4(u.x, u.y, c.x, c.y));

    }

}
