/*
 * Draws a minimap of the active dungeon floor by creating one child GameObject per mapped grid
 * cell under tilesParent and keeping it in gOGrid. BuildMap picks each cell's prefab from
 * floor.grid codes and WorldFunctions.GetMapTilesAux values, and GetTilePrefab shapes wall tiles
 * from the walkability of their neighbours, returning the rotation through the shared
 * currentOrientation field. Tiles start hidden unless floor.mapGrid marks them charted;
 * ChartMapTile later reveals 3x3 blocks and whole rooms as the player explores. Secret entrance
 * and switch positions recorded before BuildMap become hidden icons that ActivateSecretIcons
 * shows, together with the special-location tiles. Start must run before any of this, because it
 * caches the WorldFunctions and GlobalGameControls components that the other methods call.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Minimap : MonoBehaviour
{
    public GameObject mapGO;
    /// <summary>
    /// Scaled and moved by SetMapSize to switch between zoom levels.
    /// </summary>
    public GameObject mapActual;
    /// <summary>
    /// Indexed by zoom level in SetMapSize; the zoom level is clamped to 0..2, so this array and
    /// positions each need at least three entries.
    /// </summary>
    public Vector3[] scalings ;
    public Vector3[] positions;
    /// <summary>
    /// Parent of every tile. Tiles sit at local position (i,j,0) with unit scale, so one local unit
    /// equals one grid cell. ClearMap destroys all of its children.
    /// </summary>
    public Transform tilesParent;
    /// <summary>
    /// Moved and rotated by UpdateIndicator.
    /// </summary>
    public GameObject playerIndicator;

    public GameObject tpfI;
    public GameObject tpfII;
    public GameObject tpfL;
    public GameObject tpfO;
    public GameObject tpfU;
    /// <summary>
    /// Corner pieces selected by aux values 10-13 (2x2) and 14-17 (15x15) instead of by neighbour
    /// count.
    /// </summary>
    public GameObject tpf2x2CircCorner;
    public GameObject tpf15x15CircCorner;
    public GameObject tpfStairsUp;
    public GameObject tpfStairsDown;
    public GameObject tpfDoorLocked;
    public GameObject tpfDoor;
    public GameObject tpfSmithy;
    public GameObject tpfSmithyAnvil;
    public GameObject tpfShop;
    public GameObject tpfSave;
    public GameObject tpfSilverKey;
    public GameObject tpfItemHatch;
    public GameObject tpfPrisonerChute;

    /// <summary>
    /// Holds the secret icons. BuildMap hides it and ActivateSecretIcons shows it.
    /// </summary>
    public GameObject secretIconsParent;
    public GameObject secretSwitchIconPrefab;
    public GameObject secretEntranceIconPrefab;

    /// <summary>
    /// Fetched in Start from this GameObject. It supplies the aux tile codes, WorldToGrid, the
    /// boss-room flag and StartChallengeRoom.
    /// </summary>
    private WorldFunctions worldFunctions;
    private GlobalGameControls gGC;

    /// <summary>
    /// One flag per entry of floor.rooms, reset by every BuildMap. It stops ChartMapTile from
    /// recursing over the same room twice.
    /// </summary>
    private bool[] roomsCharted;
    /// <summary>
    /// This and the other special positions use (-1,-1) to mean absent. ActivateSecretIcons only
    /// touches one whose x is at least 0.
    /// </summary>
    private Vector2 currentItemHatchPos;
    private Vector2 currentPrisonerChutePos;
    /// <summary>
    /// Offset from a smithy room's door cell to the cell that gets the anvil icon, indexed by
    /// floor.typeIndex, so typeIndex must be 0..2. For example, with typeIndex 0 a door at (10,10)
    /// puts the anvil at (11,8).
    /// </summary>
    private Vector2[] smithyFromHereByFloorType = {new Vector2(1,-2), new Vector2(-2,-1), new Vector2(-1,0)};
    /// <summary>
    /// Same dimensions as floor.mapGrid. A slot is null where no icon was built, and later
    /// placements overwrite the slot's reference.
    /// </summary>
    private GameObject[,] gOGrid;
    /// <summary>
    /// Set by AddSecretEntranceIcon. BuildMap spawns an icon only when x &gt; 0 and then sets x to
    /// -1, so each recorded entrance is used by only one build.
    /// </summary>
    private Vector2 currentSecretEntrancePos;
    /// <summary>
    /// Boxed Vector2 values that BuildMap unboxes; it clears the list once their icons exist.
    /// </summary>
    private ArrayList currentSecretSwitchPosis;
    /// <summary>
    /// Not reset by BuildMap, unlike the other positions; ActivateSecretIcons reads it with no
    /// sentinel check.
    /// </summary>
    private Vector2 currentStairsUpPos;
    private Vector2 currentShopPos;
    private Vector2 currentSmithyPos;
    /// <summary>
    /// Output of GetTilePrefab read by BuildMap as the tile's z rotation, so GetTilePrefab must run
    /// right before the matching Instantiate. GetTilePrefab leaves it unchanged when it returns
    /// null for aux 1.
    /// </summary>
    private int currentOrientation;
    /// <summary>
    /// Maps a direction index 0-3 to degrees; GetTilePrefab indexes it with aux minus 10 or minus
    /// 14.
    /// </summary>
    private int[] dirToOri = {0,90,180,270};
    public ParticleSystem mapSecretParticles;

    private Vector2 currentSilverKeyPosition = new Vector2(-1,-1);
    /// <summary>
    /// At most one silver key icon exists; MakeSilverKeyIconActual exits early while this is set.
    /// After Destroy it tests false, following Unity's object equality rules.
    /// </summary>
    private GameObject currentSilverKeyIcon;
    /// <summary>
    /// Scratch room reference reused across ChartMapTile calls, including its recursive ones.
    /// </summary>
    private Room room;

    /// <summary>
    /// Zoom index, starting at the middle of the clamped range 0..2.
    /// </summary>
    private int currentSize = 1;
    public GameObject floorNumberGO;

    /// <summary>
    /// Both components must be on this GameObject. Most other methods use worldFunctions without a
    /// null check.
    /// </summary>
    public void Start()
    {
        gGC = GetComponent<GlobalGameControls>();
        worldFunctions = GetComponent<WorldFunctions>();

    }
    /// <summary>
    /// Destroy is deferred to the end of the frame, so the old children stay until then. The
    /// inventory's minimap marker is also hidden.
    /// </summary>
    public virtual void ClearMap()
    {
        foreach(Transform child in tilesParent)
            Destroy(child.gameObject);

        foreach(Transform child in secretIconsParent.transform)
            Destroy(child.gameObject);

        GlobalGameControls.inventory.minimapMarker.SetActive(false);
    }
    /// <summary>
    /// Rebuilds the whole map from scratch. Which tiles show comes from floor.mapGrid, which
    /// persists on the floor, so charted areas survive a rebuild.
    /// </summary>
    public virtual void BuildMap(Floor floor)
    {
        ClearMap();
        // floor.number is zero-based. SetFloorNumber hides the label when the shown value is below
        // 2, which is the first floor.
        SetFloorNumber(floor.number+1);
        // Room flags restart with each build, while mapGrid does not, so ChartMapTile can chart a
        // room again after a rebuild.
        roomsCharted = new bool[floor.rooms.Length];


        print("BUILDING MAP");
        GameObject prefab = null;
        // Sized from mapGrid, but the loop also indexes floor.grid, indexGrid and the aux tiles
        // with the same bounds, so those grids must be at least as large.
        gOGrid = new GameObject[floor.mapGrid.GetLength(0),floor.mapGrid.GetLength(1)];

        // A boss floor shows one whole-map prefab at the origin, always active, instead of
        // per-cell tiles.
        if(worldFunctions.doingBossRoom)
        {
            prefab = WorldFunctions.activeFloor.type.bossMapPrefab;
            gOGrid[0,0] = (GameObject)Instantiate(prefab, Vector3.zero,Quaternion.identity);
            gOGrid[0,0].transform.parent = tilesParent;
            gOGrid[0,0].transform.localPosition = Vector3.zero;
            gOGrid[0,0].transform.localScale = Vector3.one;
            gOGrid[0,0].SetActive(true);
        }
        else
        {
            GameObject smithySpawned = null;
            Vector2 smithyFromHere = smithyFromHereByFloorType[floor.typeIndex];


            // Sentinels reset for this build; a position stays (-1,-1) when its icon type does not
            // appear on the floor.
            currentShopPos = new Vector2(-1, -1);
            currentSmithyPos = new Vector2(-1, -1);
            currentSilverKeyPosition = new Vector2(-1, -1);
            currentItemHatchPos = new Vector2(-1, -1);
            currentPrisonerChutePos = new Vector2(-1, -1);

            // For each cell, only the first matching branch runs: wall (grid 4 or cave wall),
            // locked door (aux -3), door (aux -1), grid 10 stairs, then item hatch (aux -17).
            for(int i = 0; i < gOGrid.GetLength(0); i ++)
            {
                for(int j = 0; j <  gOGrid.GetLength(1); j ++)
                {
                    // GetTilePrefab can return null, for aux 1 or for a cell closed on all four
                    // sides, and such a cell gets no tile.
                    if(floor.grid[i,j] == 4 || IsCaveWall(i,j)) {
                        prefab = GetTilePrefab(i,j);
                        if(prefab != null)
                        {
                            // The z angle comes from the currentOrientation that GetTilePrefab
                            // just set.
                            gOGrid[i,j] = (GameObject)Instantiate(prefab, Vector3.zero,Quaternion.Euler(0,180, currentOrientation));
                            gOGrid[i,j].transform.parent = tilesParent;
                            gOGrid[i,j].transform.localPosition = new Vector3(i,j,0);
                            gOGrid[i,j].transform.localScale = Vector3.one;
                            // Uncharted cells are built hidden; ChartMapTile activates them later.
                            gOGrid[i,j].SetActive(floor.mapGrid[i,j]);
                            // A wall cell with aux -18 also gets a prisoner chute icon.
                            if(worldFunctions.GetMapTilesAux(i,j) == -18)
                            {
                                prefab = tpfPrisonerChute;
                                smithySpawned = (GameObject)Instantiate(prefab, Vector3.zero,Quaternion.Euler(0,180,0));
                                smithySpawned.transform.parent = tilesParent;
                                smithySpawned.transform.localPosition = new Vector3(i,j,0);
                                smithySpawned.transform.localScale = Vector3.one;
                                // Reparenting keeps the world position already set, so the icon
                                // stays on cell (i,j) but now shows and hides with the wall tile.
                                // gOGrid does not reference the chute itself.
                                smithySpawned.transform.parent = gOGrid[i,j].transform;
                                currentPrisonerChutePos = new Vector2(i, j);
                                gOGrid[i,j].SetActive(floor.mapGrid[i,j]);
                            }
                        }
                    }

                    else if (worldFunctions.GetMapTilesAux(i,j) == -3)
                    {
                        prefab = tpfDoorLocked;
                        gOGrid[i,j] = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.Euler(0,180,0));
                        gOGrid[i,j].transform.parent = tilesParent;
                        gOGrid[i,j].transform.localPosition = new Vector3(i,j,0);
                        gOGrid[i,j].transform.localScale = Vector3.one;
                        gOGrid[i,j].SetActive(floor.mapGrid[i,j]);
                    }

                    else if (worldFunctions.GetMapTilesAux(i,j) == -1)
                    {
                        prefab = tpfDoor;
                        gOGrid[i,j] = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.Euler(0,180,0));
                        gOGrid[i,j].transform.parent = tilesParent;
                        gOGrid[i,j].transform.localPosition = new Vector3(i,j,0);
                        gOGrid[i,j].transform.localScale = Vector3.one;
                        gOGrid[i,j].SetActive(floor.mapGrid[i,j]);

                        // The door's room comes from indexGrid. A smithy puts the anvil icon at
                        // the door plus the floor-type offset, and that gOGrid slot then refers to
                        // the anvil.
                        if(floor.rooms[floor.indexGrid[i,j]].detailType.specialRoomType == SpecialRoomType.Smithy)
                        {
                            prefab = tpfSmithyAnvil;
                            gOGrid[(int)(i + smithyFromHere.x),(int)(j + smithyFromHere.y)] = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.Euler(0,180,0));
                            gOGrid[(int)(i + smithyFromHere.x),(int)(j + smithyFromHere.y)].transform.parent = tilesParent;
                            gOGrid[(int)(i + smithyFromHere.x),(int)(j + smithyFromHere.y)].transform.localPosition = new Vector3(i+ smithyFromHere.x,j+ smithyFromHere.y,0);
                            gOGrid[(int)(i + smithyFromHere.x),(int)(j + smithyFromHere.y)].transform.localScale = Vector3.one;
                            gOGrid[(int)(i + smithyFromHere.x),(int)(j + smithyFromHere.y)].SetActive(floor.mapGrid[(int)(i + smithyFromHere.x),(int)(j + smithyFromHere.y)]);
                            currentSmithyPos = new Vector2(i + smithyFromHere.x,j + smithyFromHere.y);
                        }
                        else if(floor.rooms[floor.indexGrid[i,j]].detailType.specialRoomType == SpecialRoomType.Shop)
                        {
                            // The shop icon goes one cell to the left of the door, which needs i
                            // >= 1.
                            prefab = tpfShop;
                            gOGrid[i -1,j] = (GameObject)Instantiate(prefab, Vector3.zero,Quaternion.Euler(0,180,0));
                            gOGrid[i -1,j].transform.parent = tilesParent;
                            gOGrid[i -1,j].transform.localPosition = new Vector3(i - 1,j,0);
                            gOGrid[i -1,j].transform.localScale = Vector3.one;
                            gOGrid[i -1,j].SetActive(floor.mapGrid[i - 1,j]);
                            currentShopPos = new Vector2(i -1,j);
                        }
                    }

                    else if(floor.grid[i,j] == 10)
                    {
                        // Grid 10 cells get an icon only for stairs-up or stairs-down rooms; other
                        // grid 10 cells get nothing.
                        if(floor.rooms[floor.indexGrid[i,j]].detailType.specialRoomType == SpecialRoomType.StairsUp)
                        {
                            prefab = tpfStairsUp;
                            gOGrid[i,j] = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.Euler(0,180,0));
                            gOGrid[i,j].transform.parent = tilesParent;
                            gOGrid[i,j].transform.localPosition = new Vector3(i,j,0);
                            gOGrid[i,j].transform.localScale = Vector3.one;
                            gOGrid[i,j].SetActive(floor.mapGrid[i,j]);

                            // Remembered so that ActivateSecretIcons can reveal the up stairs.
                            currentStairsUpPos = new Vector2(i,j);
                        }
                        else if(floor.rooms[floor.indexGrid[i,j]].detailType.specialRoomType == SpecialRoomType.StairsDown)
                        {
                            prefab = tpfStairsDown;
                            gOGrid[i,j] = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.Euler(0,180,0));
                            gOGrid[i,j].transform.parent = tilesParent;
                            gOGrid[i,j].transform.localPosition = new Vector3(i,j,0);
                            gOGrid[i,j].transform.localScale = Vector3.one;
                            gOGrid[i,j].SetActive(floor.mapGrid[i,j]);
                        }
                    }

                    else if(worldFunctions.GetMapTilesAux(i,j) == -17)
                    {
                        prefab = tpfItemHatch;
                        gOGrid[i,j] = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.Euler(0,180,0));
                        gOGrid[i,j].transform.parent = tilesParent;
                        gOGrid[i,j].transform.localPosition = new Vector3(i,j,0);
                        gOGrid[i,j].transform.localScale = Vector3.one;
                        // Remembered so that ActivateSecretIcons can reveal the hatch.
                        currentItemHatchPos = new Vector2(i, j);
                        gOGrid[i,j].SetActive(floor.mapGrid[i,j]);
                    }
                }
            }
            // A save position with x == 0 counts as no save point on this floor.
            if(floor.savePos.x != 0)
            {
                prefab = tpfSave;
                // The save icon is placed after the loop, so it replaces whatever the loop stored
                // in that slot.
                gOGrid[(int)floor.savePos.x,(int)floor.savePos.y] = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.Euler(0,180,0));
                gOGrid[(int)floor.savePos.x,(int)floor.savePos.y].transform.parent = tilesParent;
                gOGrid[(int)floor.savePos.x,(int)floor.savePos.y].transform.localPosition = new Vector3(floor.savePos.x,floor.savePos.y,0);
                gOGrid[(int)floor.savePos.x,(int)floor.savePos.y].transform.localScale = Vector3.one;
                gOGrid[(int)floor.savePos.x,(int)floor.savePos.y].SetActive(floor.mapGrid[(int)floor.savePos.x,(int)floor.savePos.y]);
            }

            GameObject secretIconSpawned = null;
            // Only a positive x counts as a recorded entrance, which covers both the -1 sentinel
            // and the default zero vector.
            if(currentSecretEntrancePos.x > 0)
            {
                prefab = secretEntranceIconPrefab;
                secretIconSpawned = (GameObject)Instantiate(prefab, Vector3.zero,Quaternion.Euler(0,180,0));
                secretIconSpawned.transform.parent = secretIconsParent.transform;
                secretIconSpawned.transform.localPosition = new Vector3(currentSecretEntrancePos.x,currentSecretEntrancePos.y,0);
                secretIconSpawned.transform.localScale = Vector3.one;
            }

            if(currentSecretSwitchPosis != null)
            {
                prefab = secretSwitchIconPrefab;
                for(int i =0; i < currentSecretSwitchPosis.Count; i ++)
                {
                    secretIconSpawned = (GameObject)Instantiate(prefab, Vector3.zero,Quaternion.Euler(0,180,0));
                    secretIconSpawned.transform.parent = secretIconsParent.transform;
                    secretIconSpawned.transform.localPosition = new Vector3(((Vector2)currentSecretSwitchPosis[i]).x,((Vector2)currentSecretSwitchPosis[i]).y,0);
                    secretIconSpawned.transform.localScale = Vector3.one;
                }
                // Clearing the list means a later rebuild spawns these switch icons again only if
                // they are added again.
                currentSecretSwitchPosis.Clear();
            }
            currentSecretEntrancePos.x = -1;
            // Secret icons stay hidden until ActivateSecretIcons.
            secretIconsParent.SetActive(false);
        }

    }
    /// <summary>
    /// Only grid code 3 can be a cave wall. In Cave rooms the room's miniMaze decides, indexed by
    /// the cell's offset from the room origin. In other rooms aux 10-17 (corners) or aux 1 decides.
    /// </summary>
    public virtual bool IsCaveWall(int x, int y)
    {
        Floor floor = WorldFunctions.activeFloor;
            if(floor.grid[x,y] == 3)
                if(floor.rooms[floor.indexGrid[x,y]].detailType.architectureType == ArchitectureType.Cave)
                {
                    if(floor.rooms[floor.indexGrid[x,y]].miniMaze[x - floor.rooms[floor.indexGrid[x,y]].originX,y - floor.rooms[floor.indexGrid[x,y]].originY])
                        return true;
                }
                else if(worldFunctions.GetMapTilesAux(x,y) >= 10 && worldFunctions.GetMapTilesAux(x,y) <= 17
                       || worldFunctions.GetMapTilesAux(x,y) == 1)
                {
                    return true;
                }
            return false;
    }
    public virtual GameObject GetTilePrefab(int x, int y)
    {
        // Aux -1 always gets a plain door at rotation 0.
        if(worldFunctions.GetMapTilesAux(x,y) == -1)
        {
            currentOrientation = 0;
            return tpfDoor;
        }
        else if(worldFunctions.GetMapTilesAux(x,y) == 1)
        {
            // Aux 1 counts as wall in IsCaveWall but gets no tile.
            return null;
        }
        else
        {
            int angle = 0;
            GameObject prefabFinal = null;
            if(worldFunctions.GetMapTilesAux(x,y) >= 10 && worldFunctions.GetMapTilesAux(x,y) <= 13)
            {
                prefabFinal  = tpf2x2CircCorner;
                // C# % keeps the sign, so aux 10 gives (0-90)%360 = -90 degrees, and aux 12 gives
                // 180-90 = 90.
                currentOrientation = (dirToOri[worldFunctions.GetMapTilesAux(x,y) - 10] - 90) % 360;
                return prefabFinal;
            }
            else if(worldFunctions.GetMapTilesAux(x,y) >= 14 && worldFunctions.GetMapTilesAux(x,y) <= 17)
            {
                prefabFinal  = tpf15x15CircCorner;
                currentOrientation = (dirToOri[worldFunctions.GetMapTilesAux(x,y) - 14] - 90) % 360;
                return prefabFinal;
            }
            else
            {
                // Counts orthogonal neighbours that are not walkable; Walkable returns false
                // outside the grid, so edge cells count their outer sides as walls.
                int numNeighbors = 0;
                bool above = false;
                bool right = false;
                bool below = false;
                bool left = false;
                if(!Walkable(x,y + 1)) {numNeighbors ++; above = true;}
                if(!Walkable(x + 1,y)) {numNeighbors ++; right = true;}
                if(!Walkable(x,y - 1)) {numNeighbors ++; below = true;}
                if(!Walkable(x - 1,y)) {numNeighbors ++; left = true;}

                // Sets the base prefab by count. The blocks below assign the same prefabs again,
                // choose L for adjacent pairs and set the angle.
                switch(numNeighbors)
                {
                    case(0):
                        prefabFinal = tpfO;
                        break;
                    case(1):
                        prefabFinal = tpfU;
                        break;
                    case(2):
                        prefabFinal = tpfII;
                        break;
                    case(3):
                        prefabFinal = tpfI;
                        break;
                    case(4):
                        prefabFinal = null;
                        break;
                }
                if(numNeighbors == 0)
                    prefabFinal = tpfO;

                // The U turns by which single side is blocked: below 0, right 270, above 180, left
                // 90.
                if(numNeighbors == 1)
                {
                    prefabFinal = tpfU;
                    if(right)
                        angle = 270;
                    if(above)
                        angle = 180;
                    if(left)
                        angle = 90;
                }

                // Adjacent pairs give L (above+right 270, above+left 180, right+below 0,
                // below+left 90). Opposite pairs give II (above+below 0, right+left 90).
                if(numNeighbors == 2)
                {
                    if(above)
                    {
                        if(right)
                        {
                            prefabFinal = tpfL;
                            angle = 270;
                        }
                         else if(below)
                             prefabFinal = tpfII;
                         else if(left)
                         {
                           prefabFinal = tpfL;
                           angle = 180;
                         }
                    }
                    else if(right)
                    {
                        if(below)
                          prefabFinal = tpfL;
                        else if(left)
                        {
                            prefabFinal = tpfII;
                            angle = 90;
                        }
                    }
                    else if(below)
                    {
                        if(left)
                        {
                            prefabFinal = tpfL;
                            angle = 90;
                        }
                    }
                }

                // Angle follows the one open side: right 90, below 180, left 270, above 0.
                if(numNeighbors == 3)
                {
                    prefabFinal = tpfI;
                    if(!right)
                      angle = 90;
                    else if(!below)
                        angle = 180;
                    else if(!left)
                        angle = 270;
                }

                // A cell closed on all four sides gets no tile.
                if(numNeighbors == 4)
                    prefabFinal = null;


                currentOrientation = angle;
                return prefabFinal;

            }
        }
    }
    /// <summary>
    /// Packs the eight neighbours' walkability into one byte, going clockwise from upper-left (128)
    /// to left (1). For example, with only up and right walkable the result is 64|16 = 80.
    /// </summary>
    public virtual int GetFlags(int x, int y)
    {
        int walkableFlags = 0;

        int upperLeftFlag = 0;
        if(Walkable(x -1,y + 1))
            upperLeftFlag = 128;

        int upFlag = 0;
        if(Walkable(x,y + 1))
            upFlag = 64;

        int upperRightFlag = 0;
        if(Walkable(x + 1,y + 1))
            upperRightFlag = 32;

        int rightFlag = 0;
        if(Walkable(x + 1,y))
            rightFlag = 16;

        int lowerRightFlag = 0;
        if(Walkable(x + 1,y - 1))
            lowerRightFlag = 8;

        int downFlag = 0;
        if(Walkable(x,y - 1))
            downFlag = 4;

        int lowerLeftFlag = 0;
        if(Walkable(x - 1,y - 1))
            lowerLeftFlag = 2;

        int leftFlag = 0;
        if(Walkable(x - 1,y))
            leftFlag = 1;

        walkableFlags = upperLeftFlag | upFlag | upperRightFlag
             | rightFlag | lowerRightFlag | downFlag
             | lowerLeftFlag | leftFlag;

        return walkableFlags;
    }
    /// <summary>
    /// Out-of-range cells are never walkable. Grid codes 3, 5, 6, 7 and 10 and aux -1 doors are
    /// walkable, except that a grid 3 cell fails the same wall test as IsCaveWall.
    /// </summary>
    public virtual bool Walkable(int x, int y)
    {
        Floor floor = WorldFunctions.activeFloor;

            if(x >= floor.grid.GetLength(0) || x < 0)
                  return false;
            else if(y >= floor.grid.GetLength(1) || y < 0)
                  return false;
             else if(floor.grid[x,y] == 6 || floor.grid[x,y] == 5 || floor.grid[x,y] == 3
                 || floor.grid[x,y] == 10 || floor.grid[x, y] == 7
                 || worldFunctions.GetMapTilesAux(x,y) == -1)
             {
                 // The braces bind the else-if to the Cave check, so non-cave rooms are judged by
                 // aux alone.
                 if(floor.grid[x,y] == 3)
                     if(floor.rooms[floor.indexGrid[x,y]].detailType.architectureType == ArchitectureType.Cave)
                     {
                         if(floor.rooms[floor.indexGrid[x,y]].miniMaze[x - floor.rooms[floor.indexGrid[x,y]].originX,y - floor.rooms[floor.indexGrid[x,y]].originY])
                             return false;
                     }
                     else if(worldFunctions.GetMapTilesAux(x,y) >= 10 && worldFunctions.GetMapTilesAux(x,y) <= 17
                            || worldFunctions.GetMapTilesAux(x,y) == 1)
                     {
                         return false;
                     }
                return true;
             }
             else
                return false;

    }

    /// <summary>
    /// The list is created on first use; the icons themselves appear only at the next BuildMap.
    /// </summary>
    public virtual void AddSecretSwitchIcon(int x, int y)
    {
        if(currentSecretSwitchPosis == null)
            currentSecretSwitchPosis = new ArrayList();
        currentSecretSwitchPosis.Add(new Vector2(x,y));
    }
    /// <summary>
    /// Only one entrance is kept; each call replaces the previous one.
    /// </summary>
    public virtual void AddSecretEntranceIcon(int x, int y)
    {
        currentSecretEntrancePos = new Vector2(x,y);
    }
    /// <summary>
    /// Drops pending secrets so the next BuildMap spawns none.
    /// </summary>
    public virtual void ClearSecretEntranceAndSwitch()
    {
        if(currentSecretSwitchPosis != null)
             currentSecretSwitchPosis.Clear();
        currentSecretEntrancePos = new Vector2(-1,-1);
    }
    /// <summary>
    /// Shows the secret icons and forces the special-location tiles visible even in uncharted
    /// cells. It relies on a previous non-boss BuildMap having filled gOGrid and
    /// currentStairsUpPos.
    /// </summary>
    public virtual void ActivateSecretIcons()
    {
        secretIconsParent.SetActive(true);
        gOGrid[(int)currentStairsUpPos.x,(int)currentStairsUpPos.y].SetActive(true);

        if(currentSmithyPos.x >= 0)
            gOGrid[(int)currentSmithyPos.x,(int)currentSmithyPos.y].SetActive(true);
        if(currentShopPos.x >= 0)
            gOGrid[(int)currentShopPos.x,(int)currentShopPos.y].SetActive(true);
        if(currentSilverKeyPosition.x >= 0)
            gOGrid[(int)currentSilverKeyPosition.x,(int)currentSilverKeyPosition.y].SetActive(true);
        if(currentItemHatchPos.x >= 0)
            gOGrid[(int)currentItemHatchPos.x,(int)currentItemHatchPos.y].SetActive(true);
        if(currentPrisonerChutePos.x >= 0)
            gOGrid[(int)currentPrisonerChutePos.x,(int)currentPrisonerChutePos.y].SetActive(true);

        // The 100 is passed through to SpawnNoticeText unchanged.
        GlobalGameControls.messageText.SpawnNoticeText("YOUR MAP HAS BEEN UPDATED.", 100);
        mapSecretParticles.Play();
    }
    public virtual void MakeSilverKeyIcon(Vector3 worldPos)
    {
        // Runs as a coroutine so it can be called before the first BuildMap has created gOGrid.
        StartCoroutine(MakeSilverKeyIconActual(worldPos));
    }

    public virtual IEnumerator MakeSilverKeyIconActual(Vector3 worldPos)
    {
        if(currentSilverKeyIcon) yield break;
        // Waits frame by frame until BuildMap has allocated the grid.
        while(gOGrid == null)
             yield return new WaitForEndOfFrame();
        Vector3 gridPos = worldFunctions.WorldToGrid(worldPos);
        gridPos.z = 0;
        if(gridPos.x < 0 || gridPos.x > gOGrid.GetLength(0) || gridPos.y < 0 || gridPos.y > gOGrid.GetLength(1))
            yield break;

        GameObject prefab = tpfSilverKey;
       // The 270 z rotation is fixed and does not come from GetTilePrefab.
       currentSilverKeyIcon = (GameObject)Instantiate(prefab, Vector3.zero,Quaternion.Euler(0,180, 270));
       // Stored in gOGrid so that ChartMapTile reveals it together with its cell.
       gOGrid[(int)gridPos.x,(int)gridPos.y] = currentSilverKeyIcon;
       gOGrid[(int)gridPos.x,(int)gridPos.y].transform.parent = tilesParent;
       gOGrid[(int)gridPos.x,(int)gridPos.y].transform.localPosition = gridPos;
       gOGrid[(int)gridPos.x,(int)gridPos.y].transform.localScale = Vector3.one;

       currentSilverKeyPosition = new Vector2(gridPos.x,gridPos.y);
       Floor floor = WorldFunctions.activeFloor;
       // Visible at once only if the cell is already charted.
       gOGrid[(int)gridPos.x,(int)gridPos.y].SetActive(floor.mapGrid[(int)gridPos.x,(int)gridPos.y]);
    }
    public virtual void DestroySilverKeyIcon()
    {
        // The stored gOGrid slot keeps the destroyed object, which then tests false in
        // ChartMapTile's checks.
        if(!currentSilverKeyIcon) return;
        if(currentSilverKeyPosition.x >= 0)
        {
            currentSilverKeyPosition = new Vector2(-1,-1);
            Destroy(currentSilverKeyIcon);
        }
    }
    /// <summary>
    /// Reveals the 3x3 block around a cell, and for room cells the whole room. roomCharting is true
    /// for recursive calls, which keeps those from starting a room sweep of their own.
    /// </summary>
    public virtual void ChartMapTile(int xInit, int yInit, Floor floor, bool roomCharting)
    {
        // Clamping to 1..length-2 keeps every neighbour index in range. With length 20, xInit 0
        // becomes 1 and xInit 25 becomes 18.
        int x = Mathf.Clamp(xInit,1,floor.mapGrid.GetLength(0) - 2);
        int y = Mathf.Clamp(yInit,1,floor.mapGrid.GetLength(1) - 2);
        // Uncharted cell: marks all nine cells charted and activates whichever of them have tiles.
        if(!floor.mapGrid[x,y])
        {
            floor.mapGrid[x,y] = true;
            floor.mapGrid[x - 1 ,y + 1] = true;
            floor.mapGrid[x ,y + 1] = true;
            floor.mapGrid[x + 1,y + 1] = true;
            floor.mapGrid[x + 1,y] = true;
            floor.mapGrid[x + 1,y - 1] = true;
            floor.mapGrid[x,y - 1] = true;
            floor.mapGrid[x - 1,y  - 1] = true;
            floor.mapGrid[x - 1,y] = true;

            if(gOGrid[x,y])
                gOGrid[x,y].SetActive(true);
            if(gOGrid[x - 1 ,y + 1])
                gOGrid[x - 1 ,y + 1].SetActive(true);
            if(gOGrid[x ,y + 1])
                gOGrid[x ,y + 1].SetActive(true);
            if(gOGrid[x + 1,y + 1])
                gOGrid[x + 1,y + 1].SetActive(true);
            if(gOGrid[x + 1,y])
                gOGrid[x + 1,y].SetActive(true);
            if(gOGrid[x + 1,y - 1])
                gOGrid[x + 1,y - 1].SetActive(true);
            if(gOGrid[x,y - 1])
                gOGrid[x,y - 1].SetActive(true);
            if(gOGrid[x - 1,y - 1])
                gOGrid[x - 1,y - 1].SetActive(true);
            if(gOGrid[x - 1,y])
                gOGrid[x - 1,y].SetActive(true);

            // On a player visit to a grid 3 or 10 cell, charts every cell of its room once, then
            // starts the room's challenge if its level is 1.
            if(!roomCharting)
                if(floor.grid[x,y] == 3 || floor.grid[x,y] == 10)
                {
                    room = floor.rooms[floor.indexGrid[x,y]];
                    if(!roomsCharted[floor.indexGrid[x,y]])
                    {
                        for(int i = 0; i < room.sizeX; i ++)
                            for(int j = 0; j < room.sizeY; j ++)
                                ChartMapTile(room.originX + i, room.originY + j,floor, true);
                        roomsCharted[floor.indexGrid[x,y]] = true;

                    }
                    if(room.challengeRoomLevel == 1)
                        worldFunctions.StartChallengeRoom(floor.indexGrid[x,y]);
                }
        }
        //for rooms
         else if(floor.grid[x,y] == 5)
         {
             // An already-charted grid 5 cell still charts its room if the room's flag is unset,
             // as after a rebuild.
             room = floor.rooms[floor.indexGrid[x,y]];
             if(!roomsCharted[floor.indexGrid[x,y]])
             {
                 for(int i = 0; i < room.sizeX; i ++)
                     for(int j = 0; j < room.sizeY; j ++)
                         ChartMapTile(room.originX + i, room.originY + j,floor, true);
                 roomsCharted[floor.indexGrid[x,y]] = true;

             }
         }
        else if(floor.grid[x,y] == 3 && !roomCharting && floor.rooms[floor.indexGrid[x,y]].challengeRoomLevel == 1)
                    worldFunctions.StartChallengeRoom(floor.indexGrid[x,y]);
    }

    /// <summary>
    /// World x and z become map x and y; the local z of the indicator is kept. The angle becomes
    /// its z rotation.
    /// </summary>
    public virtual void UpdateIndicator(Vector3 pos, float angle)
    {
        Vector3 indicatorPos = playerIndicator.transform.localPosition;
        indicatorPos.x = pos.x;
        indicatorPos.y = pos.z;
        playerIndicator.transform.localPosition = indicatorPos;
        Vector3 indicatorAngles = playerIndicator.transform.localEulerAngles;
        indicatorAngles.z = angle;
        playerIndicator.transform.localEulerAngles = indicatorAngles;
    }
    public virtual void SetMapSize(int size)
    {
        // size must be a valid index into both scalings and positions.
        mapActual.transform.localScale = scalings[size];
        mapActual.transform.localPosition = positions[size];
    }
    public virtual void IncreaseMapSize()
    {
        // Clamped, so increasing at level 2 leaves the zoom at 2.
        currentSize = Mathf.Clamp(currentSize + 1,0,2);
        SetMapSize(currentSize);
    }
    public virtual void DecreaseMapSize()
    {
        currentSize = Mathf.Clamp(currentSize - 1,0,2);
        SetMapSize(currentSize);
    }
    public virtual void SetFloorNumber(int number)
    {
        // Values below 2 hide the label; larger values are clamped to 65 before the texture
        // lookup.
        if(number >= 2)
        {
            floorNumberGO.SetActive(true);
            Vector2 newUV = NumberToTexUV(Mathf.Clamp(number,2,65));
            floorNumberGO.renderer.material.mainTextureOffset = new Vector2(newUV.x, newUV.y);
        }
        else
            floorNumberGO.SetActive(false);
    }
    /// <summary>
    /// Maps 2..65 onto 64 cells of 1/8 by 1/8 in texture offset space: the column is (number-2)%8
    /// and the row steps down every 8 values. For example, 2 gives (0, 0.875), 9 gives (0.875,
    /// 0.875), 10 gives (0, 0.75) and 65 gives (0.875, 0).
    /// </summary>
    public virtual Vector2 NumberToTexUV(int number)
    {
        Vector2 ret = new Vector2();
        float n = (float)number - 2;
        ret.x = 0.125f * Mathf.RoundToInt(n % 8);
        ret.y = Mathf.Clamp(1 - (0.125f * (Mathf.CeilToInt((float)(number - 1)/8f))),0,0.875f);
        return ret;
    }

}
