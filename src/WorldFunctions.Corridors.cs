/*
 * Turns chains of floor-grid tiles holding 2 into corridor records by walking them step by step,
 * and places corridor lights along the way. Each visited tile is relabelled 6, so later walks and
 * scans never start on it or re-enter it. WalkerDirections chooses each next step, AdjacentTiles
 * reads the four neighbours used to aim a light, and DirectionIncs and OrientationIncsVector2 turn
 * direction codes and angles into grid offsets. Other helpers pick odd-aligned random room origins
 * and sizes, test a candidate placement against the grid, pair origins that face each other across
 * a one-tile gap, and set regions of the shared bool grid dualGrid to true. The state these
 * methods share is floor.grid, floor.indexGrid, floor.cLightGrid, addEnvFeaturesGrid and dualGrid.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

public partial class WorldFunctions : MonoBehaviour {

    /// <summary>
    /// Builds one corridor per entry of corridorSystemIndices, using corridorSystemGrid to decide
    /// which 2-tiles belong to each system. It first scans the system's tiles to fill indexGrid,
    /// origin, end and length. It then walks them in up to 100 passes until the total number of
    /// steps reaches that length.
    /// </summary>
    public virtual Corridor[] SetCorridorsBySystems(Floor floor)
    {
        Corridor[] corridorArray = new Corridor[corridorSystemIndices.length];
        int corridorAssignedSystem;
        corridorAssignedSystem = default(int);
        int corridorLength;
        corridorLength = default(int);
        int originIterX;
        originIterX = default(int);
        int originIterY;
        originIterY = default(int);
        int[] directions;
        directions = null;
        int newDirectionIncX;
        newDirectionIncX = 0;
        int newDirectionIncY;
        newDirectionIncY = 0;
        Vector3 lightPos;
        lightPos = default(Vector3);
        Quaternion lightRot;
        lightRot = default(Quaternion);
        int lightWPOrientation;
        lightWPOrientation = 0;
        int lightOrientation;
        lightOrientation = default(int);
        int cLightSpacing;
        // The spacing is read through a late-bound property and unboxed. It must be non-zero,
        // because it is used as the divisor of a % below and a zero divisor throws
        // DivideByZeroException.
        cLightSpacing = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(globalGameControls, "corridorLightSpacing"));
        int counter;
        counter = default(int);
        int[] adjacentTiles;
        adjacentTiles = null;
        int original_lastIncX;
        original_lastIncX = default(int);
        int original_lastIncY;
        original_lastIncY = default(int);
        float lightOrderPos;
        lightOrderPos = default(float);
        // Declared outside the corridor loop and never reset, so the light spacing carries on
        // across walks and across corridors.
        int lightCounter;
        lightCounter = default(int);
        Vector2 orientationVector;
        orientationVector = default(Vector2);
        for(int corridorArrayIndex = 0; (corridorArrayIndex < UnityScript.Lang.Extensions.get_length(corridorArray)); corridorArrayIndex++) {
            corridorAssignedSystem = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(corridorSystemIndices[corridorArrayIndex]);
            corridorArray[corridorArrayIndex] = new Corridor();
            corridorArray[corridorArrayIndex].systemIndex = corridorAssignedSystem;
            corridorArray[corridorArrayIndex].arrayIndex = corridorArrayIndex;
            // The integer overload of Random.Range excludes its upper bound, so the index falls in
            // 0..n-1. The floor type needs at least one corridor detail type, otherwise the lookup
            // on the next line has no element to read.
            corridorArray[corridorArrayIndex].detailTypeIndex = UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(floor.type.corridorDetailTypes));
            corridorArray[corridorArrayIndex].detailType = floor.type.corridorDetailTypes[corridorArray[corridorArrayIndex].detailTypeIndex];
            // Adding 1 makes maxHeight reachable, because the integer Range excludes its upper
            // bound.
            corridorArray[corridorArrayIndex].height = UnityEngine.Random.Range(corridorArray[corridorArrayIndex].detailType.minHeight, (corridorArray[corridorArrayIndex].detailType.maxHeight + 1));
            corridorArray[corridorArrayIndex].charted = false;
            corridorArray[corridorArrayIndex].worldObjectInstances = new Array();
            corridorArray[corridorArrayIndex].lightWOIs = new Array();
            corridorArray[corridorArrayIndex].lights = new Array();
            corridorArray[corridorArrayIndex].adjacentCorridors = new Array();
            corridorArray[corridorArrayIndex].adjacentCorridorIndices = new Array();
            corridorArray[corridorArrayIndex].adjacentRooms = new Array();
            corridorArray[corridorArrayIndex].adjacentRoomIndices = new Array();
            corridorArray[corridorArrayIndex].worldNMEMarkers = new Array();
            corridorArray[corridorArrayIndex].colliderPositions = new Vector2[0];
            corridorArray[corridorArrayIndex].directions = new Vector2[0];
            corridorLength = 0;
            // Scans only the interior, with x as the outer loop and y as the inner one. The origin
            // is the first matching tile in that order and the end is the last one. For example,
            // matches at (3,5), (3,6) and (4,5) give origin (3,5), end (4,5) and length 3.
            for(originIterX = 1; (originIterX < (floor.grid.GetLength(0) - 1)); originIterX++) {
                for(originIterY = 1; (originIterY < (floor.grid.GetLength(1) - 1)); originIterY++) {
                    if (((floor.grid[originIterX, originIterY] == 2) && (corridorSystemGrid[originIterX, originIterY] == corridorAssignedSystem))) {
                        // Every tile of the system gets this corridor's index here, before any
                        // walking, so tiles reached by any pass are already indexed.
                        floor.indexGrid[originIterX, originIterY] = corridorArrayIndex;
                        if ((corridorLength == 0)) {
                            corridorArray[corridorArrayIndex].originX = originIterX;
                            corridorArray[corridorArrayIndex].originY = originIterY;
                        }
                        corridorArray[corridorArrayIndex].endX = originIterX;
                        corridorArray[corridorArrayIndex].endY = originIterY;
                        corridorLength++;
                    }
                }
            }
            corridorArray[corridorArrayIndex].length = corridorLength;
            counter = 0;
            // counter totals the steps over all passes. The loop stops once it reaches the tile
            // count, or after 100 passes, whichever comes first.
            for(int mazeIter = 0; ((mazeIter < 100) && (counter < corridorLength)); mazeIter++) {
                // The rescan leaves originIterX and originIterY on the last tile, in scan order,
                // that still holds 2, since walked tiles are now 6. If no tile matches, they keep
                // their values from the previous pass.
                for(int originIterX2 = 1; (originIterX2 < (floor.grid.GetLength(0) - 1)); originIterX2++) {
                    for(int originIterY2 = 1; (originIterY2 < (floor.grid.GetLength(1) - 1)); originIterY2++) {
                        if (((floor.grid[originIterX2, originIterY2] == 2) && (corridorSystemGrid[originIterX2, originIterY2] == corridorAssignedSystem))) {
                            originIterX = originIterX2;
                            originIterY = originIterY2;
                        }
                    }
                }
                // With a last step of (0,0), no candidate equals its reverse, so nothing is
                // excluded and the first open neighbour is chosen.
                directions = this.WalkerDirections(floor, originIterX, originIterY, 0, 0);
                if ((UnityScript.Lang.Extensions.get_length(directions) > 0)) {
                    newDirectionIncX = directions[0];
                    newDirectionIncY = directions[1];
                }
                // Only the reverse of this first step is excluded for the rest of the walk.
                // Stepping back onto the previous tile is prevented anyway, because that tile has
                // already been set to 6.
                original_lastIncX = newDirectionIncX;
                original_lastIncY = newDirectionIncY;
                while (((UnityScript.Lang.Extensions.get_length(directions) > 0) && (counter < corridorLength))) {
                    counter++;
                    // The tile is marked before the walker leaves it. WalkerDirections only
                    // accepts tiles holding 2, so the walk cannot turn back onto it.
                    floor.grid[originIterX, originIterY] = 6;
                    originIterX = (originIterX + newDirectionIncX);
                    originIterY = (originIterY + newDirectionIncY);
                    adjacentTiles = this.AdjacentTiles(floor, originIterX, originIterY);
                    // The light goes on the tile just stepped onto. With a spacing of 4, counts 0,
                    // 4 and 8 place lights. The test on 1 only matters when the spacing is 1,
                    // where it skips the second step.
                    if (((lightCounter % cLightSpacing) == 0) && (lightCounter != 1))
                    {
                        lightPos.x = originIterX;
                        lightPos.y = originIterY;
                        lightPos.z = 0;
                        // Neighbours are checked in the order +y, +x, -y, -x, which gives the
                        // angles 0, 90, 180 and 270. The first neighbour holding 4 wins.
                        if ((adjacentTiles[0] == 4))
                        {
                            lightWPOrientation = 0;
                        }
                        else 
                        {
                            if ((adjacentTiles[1] == 4))
                            {
                                lightWPOrientation = 90;
                            }
                            else 
                            {
                                if ((adjacentTiles[2] == 4))
                                {
                                    lightWPOrientation = 180;
                                }
                                else 
                                {
                                    if ((adjacentTiles[3] == 4))
                                    {
                                        lightWPOrientation = 270;
                                    }
                                    else 
                                    {
                                        // No neighbour holds 4, so no light is placed at this
                                        // tile.
                                        lightWPOrientation = -1;
                                    }
                                }
                            }
                        }
                        if ((lightWPOrientation != -1))
                        {
                            lightOrientation = (int)floor.type.lightWorldObjects[corridorArray[corridorArrayIndex].detailType.lightType].orientation;
                            // The wall angle minus the light object's own orientation gives the
                            // yaw. For example, a wall at 90 and an object orientation of 90 give
                            // 0. If that yaw and tile equal currentQuestFacePosition, the light is
                            // turned a further 90 degrees.
                            lightOrderPos = (lightWPOrientation - lightOrientation);
                            if (((lightOrderPos == currentQuestFacePosition.z) && ((originIterX == currentQuestFacePosition.x) && (originIterY == currentQuestFacePosition.y))))
                            {
                                lightOrderPos = (lightOrderPos + 90);
                            }
                            lightRot = UnityEngine.Quaternion.Euler(new Vector3(0, lightOrderPos, 0));
                            // The world object passed is always lightWorldObjects[0], while the
                            // corridor's lightType index is passed separately. The orientation
                            // above, however, is read from the lightType entry.
                            this.AddWorldObjectInstanceToCLights(floor, lightPos, lightRot, floor.type.lightWorldObjects[0], corridorArray[corridorArrayIndex].detailType.lightType);
                            // Stores the last index of floor.corridorLights after the add, which
                            // links this tile to the light just added.
                            floor.cLightGrid[originIterX, originIterY] = floor.corridorLights.length - 1;
                            // C# % keeps the sign of its left operand. A yaw of -90 therefore
                            // stays -90, matches no case, and gives the zero vector, so the next
                            // line marks the light's own tile. A yaw of 450 becomes 90.
                            orientationVector = this.OrientationIncsVector2((int)(lightOrderPos % 360));
                            // Sets -1 in addEnvFeaturesGrid on the tile the light faces, or on its
                            // own tile when the offset is zero.
                            addEnvFeaturesGrid[(int)(originIterX + orientationVector.x), (int)(originIterY + orientationVector.y)] = -1;
                        }
                    }
                    // The next step is read from the tile just reached. If nothing is open, the
                    // array is empty and the while condition ends this pass.
                    directions = this.WalkerDirections(floor, originIterX, originIterY, original_lastIncX, original_lastIncY);
                    if ((UnityScript.Lang.Extensions.get_length(directions) > 0)) {
                        newDirectionIncX = directions[0];
                        newDirectionIncY = directions[1];
                    }
                    lightCounter++;
                }
                // The loop only marks the tiles it leaves, so the last tile is marked here. This
                // also takes a start tile out of the next rescan when a pass has no open neighbour
                // and makes no steps.
                floor.grid[originIterX, originIterY] = 6;
            }
        }
        return corridorArray;
    }

    /// <summary>
    /// Scans the interior with x as the outer loop and y as the inner one. Each tile still holding
    /// 2 starts a new walk, and walked tiles become 6 so they are not picked again. A walk stopped
    /// by maxCorridorLength leaves its remaining 2-tiles, and a later scan position starts another
    /// corridor on them.
    /// </summary>
    public virtual Corridor[] SetCorridors(Floor floor, WorldParameters worldParameters)
    {
        Array corridorArray = new Array();
        Corridor targetCorridor;
        targetCorridor = null;
        for(int originIter = 1; (originIter < (worldParameters.floorSizeX - 1)); originIter++)
        for(int originIter2 = 1; (originIter2 < (worldParameters.floorSizeY - 1)); originIter2++) {
            if ((floor.grid[originIter, originIter2] == 2)) {
            	// Passing the current count as arrayIndex makes each corridor's arrayIndex equal
            	// to its position in the returned array.
            	targetCorridor = this.WalkThroughCorridor(floor, worldParameters, originIter, originIter2, corridorArray, corridorArray.length);
            	corridorArray.Push(targetCorridor);
            }
        }
        // Copies the untyped Array into a typed array and coerces any element that is not already
        // a Corridor.
        Corridor[] return_array = new Corridor[corridorArray.length];
        for(int returnIndex = 0; (returnIndex < corridorArray.length); returnIndex++) {
            Corridor[] corridorArrayret = return_array;
            int item = returnIndex;
            object obj_ret = corridorArray[returnIndex];
            if (!(obj_ret is Corridor)) obj_ret = Boo.Lang.Runtime.RuntimeServices.Coerce(obj_ret, typeof(Corridor));
            corridorArrayret[item] = (Corridor)obj_ret;
        }
        return return_array;
    }

    /// <summary>
    /// Walks one corridor from (originX, originY) across tiles holding 2, setting each to 6 and
    /// writing arrayIndex into indexGrid. It records each step direction and every second tile for
    /// colliders, and places lights at the spacing set by corridorLightSpacing. The walk ends when
    /// no neighbour holds 2 or the step count passes maxCorridorLength.
    /// </summary>
    public virtual Corridor WalkThroughCorridor(Floor floor, WorldParameters worldParameters, int originX, int originY, Array corridorArray, int arrayIndex)
    {
        Corridor newCorridor;
        newCorridor = new Corridor();
        newCorridor.arrayIndex = arrayIndex;
        newCorridor.originX = originX;
        newCorridor.originY = originY;
        // Rounding a float range widened by just under half a unit gives each index 0..n-1. For
        // example, with n = 3 the range is -0.499 to 2.499, which rounds to 0, 1 or 2.
        newCorridor.detailTypeIndex = Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, Extensions.get_length(floor.type.corridorDetailTypes) - 0.5010f));
        newCorridor.detailType = floor.type.corridorDetailTypes[newCorridor.detailTypeIndex];
        // The same widening makes minHeight..maxHeight inclusive. For example, min 2 and max 4
        // give the range 1.501 to 4.499, which rounds to 2, 3 or 4.
        newCorridor.height = Mathf.RoundToInt(UnityEngine.Random.Range(newCorridor.detailType.minHeight - 0.499f, newCorridor.detailType.maxHeight + 0.499f));
        newCorridor.charted = false;
        newCorridor.worldObjectInstances = new Array();
        newCorridor.lightWOIs = new Array();
        newCorridor.lights = new Array();
        newCorridor.adjacentCorridors = new Array();
        newCorridor.adjacentCorridorIndices = new Array();
        newCorridor.worldNMEMarkers = new Array();
        Array directions;
        directions = new Array();
        int[] walkerDirections;
        walkerDirections = null;
        int directionIncX;
        directionIncX = 0;
        int directionIncY;
        directionIncY = 0;
        int iterX;
        iterX = originX;
        int iterY;
        iterY = originY;
        Vector3 lightPos;
        lightPos = default(Vector3);
        Quaternion lightRot;
        lightRot = default(Quaternion);
        int lightWPOrientation;
        lightWPOrientation = 0;
        int cLightSpacing;
        cLightSpacing = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(globalGameControls, "corridorLightSpacing"));
        // The first step is taken from the origin with nothing excluded. If no neighbour holds 2,
        // the while loop never runs and the corridor has length 0.
        walkerDirections = this.WalkerDirections(floor, iterX, iterY, 0, 0);
        if ((Extensions.get_length(walkerDirections) > 0)) {
            directionIncX = walkerDirections[0];
            directionIncY = walkerDirections[1];
        }
        int counter;
        counter = default(int);
        int[] adjacentTiles;
        adjacentTiles = null;
        // Holds the first step for the whole walk. Every later call to WalkerDirections excludes
        // only the reverse of this first step.
        int original_lastIncX;
        original_lastIncX = directionIncX;
        int original_lastIncY;
        original_lastIncY = directionIncY;
        float lightOrderPos;
        lightOrderPos = default(float);
        int wpOrientation;
        wpOrientation = 0;
        Array corridorAllPositions;
        corridorAllPositions = new Array();
        Vector2 vectorLoc;
        vectorLoc = default(Vector2);
        // The test runs before counter is incremented, so counts 0..maxCorridorLength are allowed.
        // That permits up to maxCorridorLength + 1 steps.
        while (((Extensions.get_length(walkerDirections) > 0) && (counter <= worldParameters.maxCorridorLength))) {
            floor.grid[iterX, iterY] = 6;
            floor.indexGrid[iterX, iterY] = arrayIndex;
            // The direction is pushed before moving, so directions[i] is the step from the i-th
            // tile to the next one.
            directions.Push(new Vector2(directionIncX, directionIncY));
            iterX = (iterX + directionIncX);
            iterY = (iterY + directionIncY);
            adjacentTiles = this.AdjacentTiles(floor, iterX, iterY);
            // counter holds the step just taken, minus one. Counts 1, 3 and 5 therefore record the
            // tiles 2, 4 and 6 steps from the origin.
            if (((counter % 2) == 1)) {
                corridorAllPositions.Push(new Vector2(iterX, iterY));
            }
            // Same rule as in SetCorridorsBySystems, but driven by this corridor's own step count.
            // The origin's first step (count 0) therefore always tests for a light.
            if (((counter % cLightSpacing) == 0) && (counter != 1))
            {
                lightPos.x = iterX;
                lightPos.y = iterY;
                lightPos.z = 0;
                if ((adjacentTiles[0] == 4))
                {
                    lightWPOrientation = 0;
                }
                else 
                {
                    if ((adjacentTiles[1] == 4))
                    {
                        lightWPOrientation = 90;
                    }
                    else 
                    {
                        if ((adjacentTiles[2] == 4))
                        {
                            lightWPOrientation = 180;
                        }
                        else 
                        {
                            if ((adjacentTiles[3] == 4))
                            {
                                lightWPOrientation = 270;
                            }
                            else 
                            {
                                lightWPOrientation = -1;
                            }
                        }
                    }
                }
                if ((lightWPOrientation != -1))
                {
                    wpOrientation = (int)floor.type.lightWorldObjects[newCorridor.detailType.lightType].orientation;
                    lightOrderPos = (lightWPOrientation - wpOrientation);
                    // When the yaw and tile equal currentQuestFacePosition, the light is rotated a
                    // further 90 degrees.
                    if (((lightOrderPos == currentQuestFacePosition.z) && ((iterX == currentQuestFacePosition.x) && (iterY == currentQuestFacePosition.y))))
                    {
                        lightOrderPos = (lightOrderPos + 90);
                    }
                    lightRot = UnityEngine.Quaternion.Euler(new Vector3(0, lightOrderPos, 0));
                    this.AddWorldObjectInstanceToCLights(floor, lightPos, lightRot, floor.type.lightWorldObjects[0], newCorridor.detailType.lightType);
                    floor.cLightGrid[iterX, iterY] = floor.corridorLights.length - 1;
                    vectorLoc = this.OrientationIncsVector2((int)(lightOrderPos % 360));
                    addEnvFeaturesGrid[(int)(iterX + vectorLoc.x), (int)(iterY + vectorLoc.y)] = -1;
                }
            }
            walkerDirections = this.WalkerDirections(floor, iterX, iterY, original_lastIncX, original_lastIncY);
            if ((Extensions.get_length(walkerDirections) > 0)) {
                directionIncX = walkerDirections[0];
                directionIncY = walkerDirections[1];
            }
            counter++;
        }
        // The tile where the walk stopped is marked and indexed here, because the loop only
        // handles the tiles it leaves.
        floor.grid[iterX, iterY] = 6;
        floor.indexGrid[iterX, iterY] = arrayIndex;
        newCorridor.endX = iterX;
        newCorridor.endY = iterY;
        // The length is the number of steps taken, which is one less than the number of tiles
        // marked.
        newCorridor.length = counter;
        // The collected positions and directions are copied into typed arrays by casting each
        // element.
        newCorridor.colliderPositions = new Vector2[corridorAllPositions.length];
        for(int posIter = 0; (posIter < corridorAllPositions.length); posIter++) {
            newCorridor.colliderPositions[posIter] = ((Vector2)corridorAllPositions[posIter]);
        }
        newCorridor.directions = new Vector2[directions.length];
        for(int dirIter = 0; (dirIter < directions.length); dirIter++) {
            newCorridor.directions[dirIter] = ((Vector2)directions[dirIter]);
        }
        newCorridor.adjacentRooms = new Array();
        newCorridor.adjacentRoomIndices = new Array();
        return newCorridor;
    }

    /// <summary>
    /// Returns the step {dx, dy} to the first neighbour holding 2, in the order +y, +x, -y, -x,
    /// skipping the reverse of (lastIncX, lastIncY). It returns an empty array if no neighbour
    /// qualifies. There is no bounds check, so the origin must be at least one tile inside the
    /// grid.
    /// </summary>
    public virtual int[] WalkerDirections(Floor floor, int originX, int originY, int lastIncX, int lastIncY)
    {
        Array directions = new Array();
        if ((floor.grid[originX, (originY + 1)] == 2)) directions.Push((object)0);
        if ((floor.grid[(originX + 1), originY] == 2)) directions.Push((object)1);
        if ((floor.grid[originX, (originY - 1)] == 2)) directions.Push((object)2);
        if ((floor.grid[(originX - 1), originY] == 2)) directions.Push((object)3);
        int[] directionIncs = null;
        if ((directions.length > 0)) {
            for(int directionIter = 0; (directionIter < directions.length); directionIter++) {
                directionIncs = this.DirectionIncs(RuntimeServices.UnboxInt32(directions[directionIter]));
                // Only one code can equal the reversed step, so at most one candidate is removed.
                // A last step of (0,0) removes none.
                if (((directionIncs[0] == -lastIncX) && (directionIncs[1] == -lastIncY))) {
                    directions.RemoveAt(directionIter);
                }
            }
            if ((directions.length > 0))
            {
                // When several neighbours are open, the earliest code wins. For example, open +x
                // and -y neighbours give {1, 0}.
                directionIncs = this.DirectionIncs(RuntimeServices.UnboxInt32(directions[0]));
            }
            else 
            {
                directionIncs = new int[0];
            }
        }
        else 
        {
            directionIncs = new int[0];
        }
        return (int[])directionIncs;
    }

    /// <summary>
    /// Same neighbour test, but it accepts tiles holding 6 or 5. It returns the remaining direction
    /// codes themselves rather than a step, so the caller receives every open direction.
    /// </summary>
    public virtual Array WalkerDirectionsMapped(Floor floor, WorldParameters worldParameters, int originX, int originY, int lastIncX, int lastIncY)
    {
        Array directions = new Array();
        if (((floor.grid[originX, (originY + 1)] == 6) || (floor.grid[originX, (originY + 1)] == 5))) directions.Push((object)0);
        if (((floor.grid[(originX + 1), originY] == 6) || (floor.grid[(originX + 1), originY] == 5))) directions.Push((object)1);
        if (((floor.grid[originX, (originY - 1)] == 6) || (floor.grid[originX, (originY - 1)] == 5))) directions.Push((object)2);
        if (((floor.grid[(originX - 1), originY] == 6) || (floor.grid[(originX - 1), originY] == 5))) directions.Push((object)3);
        int[] directionIncs = null;
        if ((directions.length > 0)) {
            for(int directionIter = 0; (directionIter < directions.length); directionIter++) {
                directionIncs = this.DirectionIncs(RuntimeServices.UnboxInt32(directions[directionIter]));
                if (((directionIncs[0] == -lastIncX) && (directionIncs[1] == -lastIncY))) {
                    directions.RemoveAt(directionIter);
                }
            }
        }
        return directions;
    }

    /// <summary>
    /// Returns the four neighbour values in the order +y, +x, -y, -x. These match direction codes 0
    /// to 3 and the angles 0, 90, 180 and 270. There is no bounds check.
    /// </summary>
    public virtual int[] AdjacentTiles(Floor floor, int x, int y)
    {
        int[] adjacentArray;
        adjacentArray = new int[4];
        adjacentArray[0] = (int)floor.grid[x, (y + 1)];
        adjacentArray[1] = (int)floor.grid[(x + 1), y];
        adjacentArray[2] = (int)floor.grid[x, (y - 1)];
        adjacentArray[3] = (int)floor.grid[(x - 1), y];
        return adjacentArray;
    }

    /// <summary>
    /// Same neighbour order as AdjacentTiles, read from any int grid passed in.
    /// </summary>
    public virtual int[] AdjacentTilesOnGrid(int[,] grid, int x, int y)
    {
        int[] adjacentArray;
        adjacentArray = new int[4];
        adjacentArray[0] = grid[x, (y + 1)];
        adjacentArray[1] = grid[(x + 1), y];
        adjacentArray[2] = grid[x, (y - 1)];
        adjacentArray[3] = grid[(x - 1), y];
        return adjacentArray;
    }

    /// <summary>
    /// Maps direction codes 0 to 3 to the steps +y, +x, -y, -x. Any other code returns null.
    /// </summary>
    public virtual int[] DirectionIncs(int direction)
    {
        int switchVal = direction;
        return (switchVal == 0) ? new int[] { 0, 1 } : (switchVal == 1) ? new int[] { 1, 0 } : (switchVal == 2) ? new int[] { 0, -1 } : (switchVal == 3) ? new int[] { -1, 0 } : null;
    }

    /// <summary>
    /// Maps angles to steps, with 0 and 360 both giving +y. Any other value returns null.
    /// </summary>
    public virtual int[] OrientationIncs(int orientation)
    {
        int switchVal = orientation;
        return (switchVal == 360 || switchVal == 0) ? new int[] { 0, 1 } : (switchVal == 90) ? new int[] { 1, 0 } : (switchVal == 180) ? new int[] { 0, -1 } : (switchVal == 270) ? new int[] { -1, 0 } : null;
    }
    /// <summary>
    /// Vector form of OrientationIncs. Any unlisted angle, including negatives such as -90 and
    /// values like 45, returns the zero vector.
    /// </summary>
    public virtual Vector2 OrientationIncsVector2(int or)
    {
        int switchVal = or;
        Vector2 v = default(Vector2);
        return (switchVal == 360 || switchVal == 0) ? new Vector2(0, 1) : (switchVal == 90) ? new Vector2(1, 0) : (switchVal == 180) ? new Vector2(0, -1) : (switchVal == 270) ? new Vector2(-1, 0) : v;
    }
    /// <summary>
    /// Linear search of every room's entrances, which are read through late-bound x and y. The
    /// first room in array order with an entrance at the tile is returned, or null if none has one.
    /// </summary>
    public virtual Room FindRoomByEntranceTile(Floor floor, int tileX, int tileY)
    {
        int roomIter = 0;
        int entranceIter;
        while ((roomIter < UnityScript.Lang.Extensions.get_length(floor.rooms))) {
            entranceIter = 0;
            while ((entranceIter < floor.rooms[roomIter].entrances.length)) {
                if (((RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.rooms[roomIter].entrances[entranceIter], "x"), tileX) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(floor.rooms[roomIter].entrances[entranceIter], "y"), tileY)))) {
                    return floor.rooms[roomIter];
                }
                entranceIter++;
            }
            roomIter++;
        }
        return null;
    }

    /// <summary>
    /// Adds adjacentCorridor only if an equal entry is not already present, and keeps
    /// adjacentCorridors and adjacentCorridorIndices in step. Only targetCorridor gains the link,
    /// not the other corridor.
    /// </summary>
    public virtual void SetAdjacentCorridorForCorridor(Corridor targetCorridor, Corridor adjacentCorridor)
    {
        bool found;
        found = false;
        for(int adjCorridorRemIter = 0; (adjCorridorRemIter < targetCorridor.adjacentCorridors.length); adjCorridorRemIter++) {
            if (RuntimeServices.EqualityOperator(targetCorridor.adjacentCorridors[adjCorridorRemIter], adjacentCorridor)) found = true;
        }
        if (!(found)) {
            targetCorridor.adjacentCorridors.Push(adjacentCorridor);
            targetCorridor.adjacentCorridorIndices.Push(adjacentCorridor.arrayIndex);
        }
    }

    /// <summary>
    /// Returns the first corridor whose origin or end is at the tile, checking each corridor's
    /// origin before its end. It returns null for an empty array or when nothing matches.
    /// </summary>
    public virtual Corridor FindCorridorByStartOrEnd(Array corridorArray, int tileX, int tileY)
    {
        if ((corridorArray.length > 0)) {
            for(int adjCorridorCheckIter = 0; (adjCorridorCheckIter < corridorArray.length); adjCorridorCheckIter++) {
                if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(corridorArray[adjCorridorCheckIter], "originX"), tileX) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(corridorArray[adjCorridorCheckIter], "originY"), tileY)) {
                    object obj_ret = corridorArray[adjCorridorCheckIter];
                    if (!(obj_ret is Corridor)) obj_ret = Boo.Lang.Runtime.RuntimeServices.Coerce(obj_ret, typeof(Corridor));
                    return (Corridor)obj_ret;
                }
                if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(corridorArray[adjCorridorCheckIter], "endX"), tileX) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(corridorArray[adjCorridorCheckIter], "endY"), tileY)) {
                    object obj_ret = corridorArray[adjCorridorCheckIter];
                    if (!(obj_ret is Corridor)) obj_ret = Boo.Lang.Runtime.RuntimeServices.Coerce(obj_ret, typeof(Corridor));
                    return (Corridor)obj_ret;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// A negative fixedSizeX makes both axes use roomSizeMin, and fixedSizeY is not tested. Each
    /// coordinate is rounded from a float range and then made odd, so origins sit on odd cells
    /// only.
    /// </summary>
    public virtual int[] RandomOrigin(WorldParameters worldParameters, int fixedSizeX, int fixedSizeY)
    {
        int[] origin;
        origin = new int[2];
        int sizeX;
        sizeX = fixedSizeX;
        int sizeY;
        sizeY = fixedSizeY;
        if ((fixedSizeX < 0)) {
            sizeX = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(worldParameters, "roomSizeMin"));
            sizeY = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(worldParameters, "roomSizeMin"));
        }
        // Example with floorSizeX = 41 and sizeX = 5: the range 0.501 to 34.499 rounds to 1..34,
        // and an even result such as 34 becomes 35. The largest origin plus the size is then 40,
        // which is floorSizeX - 1.
        origin[0] = Mathf.RoundToInt(UnityEngine.Random.Range(0.5010f, ((worldParameters.floorSizeX - sizeX) - 1.5010f)));
        if (((origin[0] % 2) != 1)) {
            origin[0] = (origin[0] + 1);
        }
        origin[1] = Mathf.RoundToInt(UnityEngine.Random.Range(0.5010f, ((worldParameters.floorSizeY - sizeY) - 1.5010f)));
        if (((origin[1] % 2) != 1)) {
            origin[1] = (origin[1] + 1);
        }
        return origin;
    }

    /// <summary>
    /// Draws random origins until the start cell holds 0 and the area checked below is clear and
    /// inside the floor. It allows up to maxOriginRetries + 1 tries. On failure it returns
    /// origin[0] = -1, which callers must check before using the origin.
    /// </summary>
    public virtual int[] MakeProperOrigin(Floor floor, WorldParameters worldParameters, System.Object fixedSizeX, System.Object fixedSizeY, bool special)
    {
        int[] origin;
        origin = this.RandomOrigin(worldParameters, RuntimeServices.UnboxInt32(fixedSizeX), RuntimeServices.UnboxInt32(fixedSizeY));
        bool maxed;
        maxed = false;
        bool break_this_loop;
        break_this_loop = default(bool);
        int sizeX;
        sizeX = RuntimeServices.UnboxInt32(fixedSizeX);
        int sizeY;
        sizeY = RuntimeServices.UnboxInt32(fixedSizeY);
        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", fixedSizeX, (object)0))) {
            sizeX = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(worldParameters, "roomSizeMin"));
            sizeY = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(worldParameters, "roomSizeMin"));
        }
        // Each pass tests the current origin. A rejected origin is replaced by a new random one
        // for the next pass.
        for(int recursionIter = 0; (recursionIter <= maxOriginRetries); recursionIter++) {
            break_this_loop = false;
            if ((floor.grid[origin[0], origin[1]] != 0)) break_this_loop = true;
            // Starts at origin + 1 on both axes, so apart from the origin cell itself, the first
            // row and first column of the rectangle are not checked here.
            for(int iterX = (origin[0] + 1); ((iterX < (origin[0] + sizeX)) && !(break_this_loop)); iterX++) {
                for(int iterY = (origin[1] + 1); ((iterY < (origin[1] + sizeY)) && !(break_this_loop)); iterY++) {
                    // Any cell reaching the last row or column of the floor rejects the origin,
                    // which keeps the area off the outer border.
                    if (((iterX < (worldParameters.floorSizeX - 1)) && (iterY < (worldParameters.floorSizeY - 1)))) {
                        if ((floor.grid[iterX, iterY] != 0)) break_this_loop = true;
                    }
                    else {
                        break_this_loop = true;
                    }
                }
            }
            // In special mode, and only when both coordinates are at least 3, the origin is also
            // rejected if the row just below or the column just to the left holds 4 or 5 anywhere
            // along the rectangle's span.
            if ((special && (((origin[0] - 3) >= 0) && ((origin[1] - 3) >= 0)))) {
                for(int iterX2 = origin[0]; (iterX2 < (origin[0] + sizeX)); iterX2++) {
                    if (((floor.grid[iterX2, (origin[1] - 1)] == 4) || (floor.grid[iterX2, (origin[1] - 1)] == 5))) break_this_loop = true;
                }
                for(int iterY2 = origin[1]; (iterY2 < (origin[1] + sizeY)); iterY2++) {
                    if (((floor.grid[(origin[0] - 1), iterY2] == 4) || (floor.grid[(origin[0] - 1), iterY2] == 5))) break_this_loop = true;
                }
            }
            if (break_this_loop) {
                origin = this.RandomOrigin(worldParameters, RuntimeServices.UnboxInt32(fixedSizeX), RuntimeServices.UnboxInt32(fixedSizeY));
                // On the last allowed pass the origin has already been redrawn, so the -1 sentinel
                // sits beside a fresh random origin[1].
                if ((recursionIter == maxOriginRetries)) {
                    maxed = true;
                    break;
                }
            }
            else {
                break;
            }
        }
        if (maxed) origin[0] = -1;
        return origin;
    }

    /// <summary>
    /// Returns a random odd width and height, both between roomSizeMin and roomSizeMax.
    /// </summary>
    public virtual int[] RandomSize(WorldParameters worldParameters)
    {
        int[] size;
        size = new int[2];
        // Example with min 5 and max 11: the range 4.501 to 10.499 rounds to 5..10, and even
        // results are raised by 1, so sizes come out as 5, 7, 9 or 11.
        size[0] = Mathf.RoundToInt(UnityEngine.Random.Range((worldParameters.roomSizeMin - 0.499f), (worldParameters.roomSizeMax - 0.5010f)));
        if (((size[0] % 2) != 1)) {
            size[0] = (size[0] + 1);
        }
        size[1] = Mathf.RoundToInt(UnityEngine.Random.Range((worldParameters.roomSizeMin - 0.499f), (worldParameters.roomSizeMax - 0.5010f)));
        if (((size[1] % 2) != 1)) {
            size[1] = (size[1] + 1);
        }
        return size;
    }

    /// <summary>
    /// Pairs origins, stored as Vector4 (x, y, z, w), that lie in different dualGrid regions and
    /// face each other across a one-tile gap. Each pair is moved out of origins and appended to
    /// primeOrigins as consecutive entries A then B, which changes the passed array.
    /// </summary>
    public virtual Array ExtractPrimeOrigins(Floor floor, Array origins)
    {
        Array primeOrigins;
        primeOrigins = new Array();
        Vector4 originA;
        originA = default(Vector4);
        bool skipOrigin;
        skipOrigin = default(bool);
        Vector4 originB;
        originB = default(Vector4);
        int tempOriginsLength;
        tempOriginsLength = origins.length;
        // tempOriginsLength caps the outer loop at the starting count. Removals also shorten
        // origins, and after a pair is taken the index is stepped back so the next element is not
        // skipped.
        for(int originAIter = 0; ((originAIter < origins.length) && (originAIter < tempOriginsLength)); originAIter++) {
            originA = ((Vector4)origins[originAIter]);
            skipOrigin = false;
            for(int originBIter = 0; (originBIter < origins.length); originBIter++) {
                // Only candidates whose dualGrid cell differs from A's are considered, meaning one
                // origin is in a true region and the other in a false one.
                if ((dualGrid[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(origins[originBIter], "x")), RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(origins[originBIter], "y"))] != dualGrid[(int)(originA.x), (int)(originA.y)])) {
                    // X test, traced as written: A.x ≤ B.x + B.z - 1 and A.x + A.z - 1 ≤ B.x, plus
                    // a y gap of exactly one. Example: A = (5, 10, 3, 3) and B = (7, 6, 3, 3) give
                    // 5 ≤ 9, 7 ≤ 7 and 10 = 6 + 3 + 1, so they pair.
                    if ((RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", (object)(originA.x), RuntimeServices.InvokeBinaryOperator("op_Subtraction", (object)RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(origins[originBIter], "x"), UnityRuntimeServices.GetProperty(origins[originBIter], "z")), (object)1))) && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", (object)((originA.x + originA.z) - 1), UnityRuntimeServices.GetProperty(origins[originBIter], "x"))))) if ((RuntimeServices.EqualityOperator(originA.y, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(origins[originBIter], "y"), UnityRuntimeServices.GetProperty(origins[originBIter], "w")), (object)1)) || RuntimeServices.EqualityOperator((object)((originA.y + originA.w) + 1), UnityRuntimeServices.GetProperty(origins[originBIter], "y")))) skipOrigin = true;
                    // The same test with the axes swapped: y spans compared and an x gap of
                    // exactly one.
                    if ((RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", (object)(originA.y), RuntimeServices.InvokeBinaryOperator("op_Subtraction", (object)RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(origins[originBIter], "y"), UnityRuntimeServices.GetProperty(origins[originBIter], "w")), (object)1))) && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", (object)((originA.y + originA.w) - 1), UnityRuntimeServices.GetProperty(origins[originBIter], "y"))))) if ((RuntimeServices.EqualityOperator((object)(originA.x), RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(origins[originBIter], "x"), UnityRuntimeServices.GetProperty(origins[originBIter], "z")), (object)1)) || RuntimeServices.EqualityOperator((object)((originA.x + originA.z) + 1), UnityRuntimeServices.GetProperty(origins[originBIter], "x")))) skipOrigin = true;
                    // A is removed by index. B is then found again by matching x and y, because
                    // removing A may have shifted B's position.
                    if (skipOrigin) {
                        originB = ((Vector4)origins[originBIter]);
                        primeOrigins.Push(originA);
                        origins.RemoveAt(originAIter);
                        originAIter--;
                        primeOrigins.Push(originB);
                        for(int originBIterOrig = 0; (originBIterOrig < origins.length); originBIterOrig++) {
                            if (RuntimeServices.EqualityOperator((object)UnityRuntimeServices.GetProperty(origins[originBIterOrig], "x"), (object)originB.x) && RuntimeServices.EqualityOperator((object)UnityRuntimeServices.GetProperty(origins[originBIterOrig], "y"), (object)originB.y)) {
                                origins.RemoveAt(originBIterOrig);
                                break;
                            }
                        }
                        break;
                    }
                }
                if (skipOrigin) break;
            }
        }
        // Logs how many entries were collected, which is twice the number of pairs.
        UnityEngine.MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.op_Addition("primeOrigins.length = ", (object)(primeOrigins.length)));
        return primeOrigins;
    }

    /// <summary>
    /// Sets dualGrid true from a random odd start cell through to the grid's far corner. Along the
    /// way it also sets the rectangles of rooms met there. Cells are indexed in floor.grid and
    /// indexGrid with dualGrid's dimensions, so floor.grid must be at least as large as dualGrid.
    /// </summary>
    public virtual void MakeDualGridFromRooms(Floor floor)
    {
        Room temp_room = null;
        // The integer Range gives 11..15 and evens are raised, so the start row is 11, 13 or 15.
        int temp_oy = UnityEngine.Random.Range(11, 16);
        if ((temp_oy % 2) == 0) temp_oy++;
        // The range 1..11 raised to odd gives the start columns 1, 3, 5, 7, 9 or 11.
        int temp2_ox = UnityEngine.Random.Range(1, 12);
        if ((temp2_ox % 2) == 0) temp2_ox++;
        for(int iterX = temp2_ox; (iterX < dualGrid.GetLength(0)); iterX++) {
                for(int iterY = temp_oy; (iterY < dualGrid.GetLength(1)); iterY++) {
                    dualGrid[iterX, iterY] = true;
                    // A 3-tile marks its room's rectangle, and a 10-tile marks the rectangle grown
                    // by 2. A 0-tile looks for a 10 two cells left, then two below, then two
                    // diagonally, with clamping keeping the look inside 1..length-2. The first hit
                    // marks that room's grown rectangle.
                    if ((floor.grid[iterX, iterY] == 3)) {
                        temp_room = floor.rooms[floor.indexGrid[iterX, iterY]];
                        this.DualGridMakeTrue(temp_room.originX, temp_room.originY, temp_room.sizeX, temp_room.sizeY);
                    }
                    else if ((floor.grid[iterX, iterY] == 10)) {
                        temp_room = floor.rooms[floor.indexGrid[iterX, iterY]];
                        this.DualGridMakeTrue(temp_room.originX, temp_room.originY, (temp_room.sizeX + 2), (temp_room.sizeY + 2));
                    }
                    else if ((floor.grid[iterX, iterY] == 0))
                    if ((floor.grid[Mathf.Clamp((iterX - 2), 1, (floor.grid.GetLength(0) - 2)), iterY] == 10)) {
                        temp_room = floor.rooms[floor.indexGrid[Mathf.Clamp((iterX - 2), 1, (floor.grid.GetLength(0) - 2)), iterY]];
                        this.DualGridMakeTrue(temp_room.originX, temp_room.originY, (temp_room.sizeX + 2), (temp_room.sizeY + 2));
                    }
                    else if ((floor.grid[iterX, Mathf.Clamp((iterY - 2), 1, (floor.grid.GetLength(1) - 2))] == 10)) {
                        temp_room = floor.rooms[floor.indexGrid[iterX, Mathf.Clamp((iterY - 2), 1, (floor.grid.GetLength(1) - 2))]];
                        this.DualGridMakeTrue(temp_room.originX, temp_room.originY, (temp_room.sizeX + 2), (temp_room.sizeY + 2));
                    }
                    else if ((floor.grid[Mathf.Clamp((iterX - 2), 1, (floor.grid.GetLength(0) - 2)), Mathf.Clamp((iterY - 2), 1, (floor.grid.GetLength(1) - 2))] == 10)) {
                        temp_room = floor.rooms[floor.indexGrid[Mathf.Clamp((iterX - 2), 1, (floor.grid.GetLength(0) - 2)), Mathf.Clamp((iterY - 2), 1, (floor.grid.GetLength(1) - 2))]];
                        this.DualGridMakeTrue(temp_room.originX, temp_room.originY, (temp_room.sizeX + 2), (temp_room.sizeY + 2));
                    }
                }
        }
    }

    /// <summary>
    /// Returns true for a 3-tile, a 10-tile, or a 0-tile with a 10 two cells left, below or
    /// diagonally. These are the same tests, in the same order, that MakeDualGridFromRooms uses.
    /// </summary>
    public virtual bool RoomOrProtectedSpecial(Floor floor, int x, int y)
    {
        if ((floor.grid[x, y] == 3)) {
            return true;
        } else if ((floor.grid[x, y] == 10)) {
            return true;
        } else if ((floor.grid[x, y] == 0)) {
            if ((floor.grid[Mathf.Clamp((x - 2), 1, (floor.grid.GetLength(0) - 2)), y] == 10)) {
                return true;
            } else if ((floor.grid[x, Mathf.Clamp((y - 2), 1, (floor.grid.GetLength(1) - 2))] == 10)) {
                return true;
            } else if ((floor.grid[Mathf.Clamp((x - 2), 1, (floor.grid.GetLength(0) - 2)), Mathf.Clamp((y - 2), 1, (floor.grid.GetLength(1) - 2))] == 10)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets a sizeX by sizeY rectangle of dualGrid true. Cell indices are clamped, so any part
    /// lying outside the grid lands on the edge cells.
    /// </summary>
    public virtual void DualGridMakeTrue(int x, int y, int sizeX, int sizeY)
    {
        // If the rectangle's origin cell is already true, nothing is marked.
        if (dualGrid[x, y]) return;
        int counter;
        counter = 0;
        for(int iterSizeX = x; (iterSizeX < (x + sizeX)); iterSizeX++) {
            for(int iterSizeY = y; (iterSizeY < (y + sizeY)); iterSizeY++) {
                counter++;
                // Stops after 300 cells and logs. A 15 by 20 rectangle fits exactly, but a larger
                // one is only partly marked.
                if ((counter > 300)) {
                    UnityEngine.MonoBehaviour.print("DualGridMakeTrue infinite loop");
                    return;
                }
                dualGrid[Mathf.Clamp(iterSizeX, 0, (dualGrid.GetLength(0) - 1)), Mathf.Clamp(iterSizeY, 0, (dualGrid.GetLength(1) - 1))] = true;
            }
        }
    }

    /// <summary>
    /// For each column x..x+breadth-1, sets every cell from y down to row 0 true. Indices are
    /// clamped, and the 300-cell cap counts across all columns. For example, y = 99 fills only 3
    /// full columns of 100 cells each.
    /// </summary>
    public virtual void SetDualGrid(int x, int y, int breadth)
    {
        int counter;
        counter = 0;
        for(int iterX = x; (iterX < (x + breadth)); iterX++) {
            for(int iterY = y; (iterY >= 0); iterY--) {
                counter++;
                if ((counter > 300)) {
                    UnityEngine.MonoBehaviour.print("SetDualGrid infinite loop");
                    return;
                }
                dualGrid[Mathf.Clamp(iterX, 0, (dualGrid.GetLength(0) - 1)), Mathf.Clamp(iterY, 0, (dualGrid.GetLength(1) - 1))] = true;
            }
        }
    }
}
