/*
 * Decorates one corridor square during world generation. It rolls how many medium floor objects,
 * wall objects and monsters the square gets, then tries in turn a spike trap, shadow shooter,
 * pendulum, cobweb, tar puddle, corner pieces, a wall object, an explosive barrel, the medium
 * objects, an enemy marker and a cockroach entry. Several placements zero the floor or wall
 * counters, so the order of these steps decides what later steps can still add, and most
 * placements mark nearby cells of addEnvFeaturesGrid with -1. The helper methods scan floor.grid
 * around (x, y) for cells coded 4 or 6 and return Arrays of Orientation values, which the main
 * method picks from at random. Most tuning values are read from globalGameControls by property
 * name at runtime, so comparisons on them go through the Boo/UnityScript runtime services.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
    /// <summary>
    /// Every placement goes through AddWorldObjectInstanceToCorridor or AddNMEMarkerToCorridor. The
    /// method reads neighbours at x±1 and y±1, and the shadow-shooter scan reaches further, so (x,
    /// y) must sit far enough inside the grids for those indexes to exist.
    /// </summary>
    public virtual void AddObjectsAndEnemiesToCorridor(Floor floor, Corridor corridor, WorldParameters worldParameters, int x, int y)
    {
        int floorOnlyVars = 0;
        int wallOnlyVars = 0;
        int monstersInSquare = 0;
        int wallOnlyVarOrientationAux = default(int);
        WorldObject wo = null;
        Quaternion rotation = default(Quaternion);
        bool rotationAux = default(bool);
        int wallOnlyVarAux = default(int);
        int floorOnlyVarAux = default(int);
        float floorOnlyVarOrientationAux = default(float);
        // Ground level of this square, passed as the third argument to P for every placement
        // below.
        int z = groundLevelGrid[x, y];
        // Only squares with slope code 0 or 10 roll for medium objects, wall objects and monsters.
        // On other squares the counters stay at zero, although traps may still be placed later.
        if (slopeGrid[x, y] == 0 || slopeGrid[x, y] == 10)
        {
            // An auxGrid value of 10 blocks medium objects here. That leaves floorOnlyVars at 0,
            // so the monster roll below can still pass on such a square.
            if (auxGrid[x, y] != 10 && UnityEngine.Random.value < corridor.detailType.wOsMediumPerSquare)
            {
                floorOnlyVars++;
                // A rate above 1 can yield a second object. With wOsMediumPerSquare = 1.4, the
                // first roll always passes because Random.value never exceeds 1, and the second
                // passes when Random.value < 0.4.
                if (corridor.detailType.wOsMediumPerSquare > 1 && UnityEngine.Random.value < (corridor.detailType.wOsMediumPerSquare - 1))
                    floorOnlyVars++;
            }
            if (UnityEngine.Random.value < corridor.detailType.wOsWallPerSquare)
                wallOnlyVars++;
            // A monster is only rolled when no medium object was, so at this stage a square gets
            // one or the other, never both.
            if (UnityEngine.Random.value < corridor.detailType.nMEsPerSquare && floorOnlyVars == 0)
                monstersInSquare++;
        }
        // The quest-face square never receives a wall object.
        if (currentIsQuestFaceFloor && x == currentQuestFacePosition.x && y == currentQuestFacePosition.y)
            wallOnlyVars = 0;
        // Three conditions gate the spike trap: the rate roll, floor type index 0, and
        // floor.number at or above spikeTrapMinFloor. The dynamic comparison only runs when the
        // first two pass, and otherwise the boxed false is unboxed.
        bool createSpikeTrap = UnityEngine.Random.value < worldParameters.spikeTrapRate;
        if (createSpikeTrap)
        {
            createSpikeTrap = floor.typeIndex == 0;
        }
        object spikeTrapCondition = 
            (!createSpikeTrap ? 
                (object)createSpikeTrap : 
                RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", floor.number, 
                    UnityRuntimeServices.GetProperty(globalGameControls, "spikeTrapMinFloor")));
        bool createSpikeTrap2 = RuntimeServices.UnboxBoolean(spikeTrapCondition);
        // Computed whether or not the trap was rolled. It is empty unless two adjacent code-6
        // neighbours with flat slopes exist.
        Array validSpikeTrapOrientations = GetSpikeTrapOrientations(floor, x, y);
        Orientation orientation;
        Vector3 position;
        int[] orientationIncs;
        Orientation orientationCase;
        if (createSpikeTrap2 && validSpikeTrapOrientations.length > 0)
        {
            // Random.Range with int bounds excludes the maximum, so the index always falls in [0,
            // length).
            orientation = (Orientation)validSpikeTrapOrientations[UnityEngine.Random.Range(0, validSpikeTrapOrientations.length)];
            position = P(x, y, z);
            wo = floor.type.traps[0];
            // Orientation values are used directly as yaw degrees. The prefab's own orientation is
            // subtracted so that the model ends up facing the chosen direction.
            wallOnlyVarOrientationAux = (int)orientation - (int)wo.orientation;
            AddWorldObjectInstanceToCorridor(corridor, position, Quaternion.Euler(0, wallOnlyVarOrientationAux, 0), wo, 0, true, new Vector2(x, y));
            orientationIncs = OrientationIncs((int)orientation);
            // The cell one step behind the trap, against its orientation, is marked -1. The switch
            // below marks one side cell, chosen per orientation.
            addEnvFeaturesGrid[x - orientationIncs[0], y - orientationIncs[1]] = -1;
            orientationCase = orientation;
            if (orientationCase == Orientation.North)
                addEnvFeaturesGrid[x - 1, y] = -1;
            else if (orientationCase == Orientation.East)
                addEnvFeaturesGrid[x, y + 1] = -1;
            else if (orientationCase == Orientation.South)
                addEnvFeaturesGrid[x + 1, y] = -1;
            else if (orientationCase == Orientation.West)
                addEnvFeaturesGrid[x, y - 1] = -1;
            // The trap takes the square's floor, so no medium objects or explosive barrel are
            // added later. A monster already rolled is kept.
            floorOnlyVars = 0;
        }
        Vector2 floorOnlyVarAuxVector2 = default(Vector2);
        // The shadow shooter has no floor-type condition, only the rate and the
        // shadowShooterMinFloor threshold.
        bool createTrap = UnityEngine.Random.value < worldParameters.shadowShooterRate;
        object shadowShooterCondition = (!createTrap ? (object)createTrap : RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", floor.number, UnityRuntimeServices.GetProperty(globalGameControls, "shadowShooterMinFloor")));
        bool createShadowShooter = RuntimeServices.UnboxBoolean(shadowShooterCondition);
        Array validShadowShooterOrientations = null;
        // The corridor scan runs only when the roll passed. Otherwise an empty Array keeps the
        // length check below valid.
        if (createShadowShooter)
            validShadowShooterOrientations = GetShadowShooterOrientations(floor, x, y);
        else
            validShadowShooterOrientations = new Array();
        Orientation shadowShooterOrientation;
        if (createShadowShooter && validShadowShooterOrientations.length > 0)
        {
            shadowShooterOrientation = (Orientation)validShadowShooterOrientations[UnityEngine.Random.Range(0, validShadowShooterOrientations.length)];
            position = P(x, y, z);
            wo = floor.type.traps[1];
            wallOnlyVarOrientationAux = (int)shadowShooterOrientation - (int)wo.orientation;
            AddWorldObjectInstanceToCorridor(corridor, position, Quaternion.Euler(0, wallOnlyVarOrientationAux, 0), wo, 1, true, new Vector2(x, y));
            // The shooter takes both the floor and the wall slot of this square.
            floorOnlyVars = 0;
            wallOnlyVars = 0;
            // The yaw modulo 360 is turned into a grid step vector. The cell one step along it and
            // the square itself are both marked -1.
            floorOnlyVarAuxVector2 = OrientationIncsVector2(wallOnlyVarOrientationAux % 360);
            addEnvFeaturesGrid[(int)(x + floorOnlyVarAuxVector2.x), (int)(y + floorOnlyVarAuxVector2.y)] = -1;
            addEnvFeaturesGrid[x, y] = -1;
            // Receives the grid step for the same yaw the shooter was rotated by.
            ClearNearestWindow(x, y, OrientationIncs(wallOnlyVarOrientationAux), false);
        }
        // createTrap is reused for the pendulum, which needs floor type index 1, pendulumMinFloor,
        // and slope exactly 0. Squares with slope 10 are excluded, unlike for the other traps.
        createTrap = UnityEngine.Random.value < worldParameters.pendulumRate;
        if (createTrap)
        {
            createTrap = floor.typeIndex == 1;
        }
        object pendulumCondition = ((!createTrap) ? (object)createTrap : RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", floor.number, UnityRuntimeServices.GetProperty(globalGameControls, "pendulumMinFloor")));
        if (RuntimeServices.ToBool(pendulumCondition))
        {
            pendulumCondition = slopeGrid[x, y] == 0;
        }
        bool createPendulum = RuntimeServices.UnboxBoolean(pendulumCondition);
        Array validPendulumOrientations = GetPendulumOrientations(floor, x, y);
        Orientation pendulumOrientation;
        if (createPendulum && validPendulumOrientations.length > 0)
        {
            // Rounding a float drawn from [-0.499, length-0.501] gives each index about equal
            // weight. With length 2 the range is [-0.499, 1.499], which rounds to 0 or 1. traps[0]
            // is also the spike slot, but spikes need type index 0 and pendulums type 1.
            pendulumOrientation = (Orientation)validPendulumOrientations[UnityEngine.Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, validPendulumOrientations.length - 0.501f))];
            position = P(x, y, z);
            wo = floor.type.traps[0];
            wallOnlyVarOrientationAux = (int)pendulumOrientation - (int)wo.orientation;
            AddWorldObjectInstanceToCorridor(corridor, position, Quaternion.Euler(0, wallOnlyVarOrientationAux, 0), wo, 0, true, new Vector2(x, y));
            floorOnlyVars = 0;
            wallOnlyVars = 0;
        }
        // Cobweb chain: floor type index 0, a roll under cobwebRateCorridor, at least one pendulum
        // orientation, and slope 0. Because the floor types differ, a cobweb and a pendulum never
        // share a square.
        object cobwebCondition = floor.typeIndex == 0;
        if (RuntimeServices.ToBool(cobwebCondition))
        {
            cobwebCondition = RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityRuntimeServices.GetProperty(globalGameControls, "cobwebRateCorridor"));
        }
        if (RuntimeServices.ToBool(cobwebCondition))
        {
            cobwebCondition = validPendulumOrientations.length > 0;
        }
        if (RuntimeServices.ToBool(cobwebCondition))
        {
            cobwebCondition = slopeGrid[x, y] == 0;
        }
        Orientation cobwebOrientation;
        if (RuntimeServices.UnboxBoolean(cobwebCondition))
        {
            cobwebOrientation = (Orientation)validPendulumOrientations[UnityEngine.Random.Range(0, validPendulumOrientations.length)];
            position = P(x, y, z);
            wo = floor.type.traps[4];
            wallOnlyVarOrientationAux = (int)cobwebOrientation - (int)wo.orientation;
            AddWorldObjectInstanceToCorridor(corridor, position, Quaternion.Euler(0, wallOnlyVarOrientationAux, 0), wo, 0, true, new Vector2(x, y));
            floorOnlyVars = 0;
            floorOnlyVarAuxVector2 = OrientationIncsVector2(wallOnlyVarOrientationAux % 360);
            // Swapping the step components gives the perpendicular axis for unit steps: (1,0)
            // becomes (0,1). So this line and the next mark the two cells on either side of the
            // cobweb.
            addEnvFeaturesGrid[(int)(x + floorOnlyVarAuxVector2.y), (int)(y + floorOnlyVarAuxVector2.x)] = -1;
            addEnvFeaturesGrid[(int)(x - floorOnlyVarAuxVector2.y), (int)(y - floorOnlyVarAuxVector2.x)] = -1;
        }
        else if (validPendulumOrientations.length > 0 && slopeGrid[x, y] == 0 && floor.typeIndex == 0 && UnityEngine.Random.value < 0.7f)
        {
            // When no cobweb was placed but the same square shape qualifies, it is queued with a
            // 70% chance as (x, y, orientation, variant 0–2) in currentExtraCobwebs.
            currentExtraCobwebs.Push(new Vector4(x, y, (float)RuntimeServices.UnboxSingle(validPendulumOrientations[UnityEngine.Random.Range(0, validPendulumOrientations.length)]), UnityEngine.Random.Range(0, 3)));
        }
        // The tar puddle is excluded whenever the spike-trap or shadow-shooter condition passed,
        // even if no orientation let that trap be placed. It gets a random yaw and leaves the
        // counters unchanged.
        createTrap = UnityEngine.Random.value < worldParameters.tarPuddleRate;
        object tarPuddleCondition = (!createTrap ? (object)createTrap : RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", floor.number, UnityRuntimeServices.GetProperty(globalGameControls, "tarPuddleMinFloor")));
        if (RuntimeServices.ToBool(tarPuddleCondition))
        {
            tarPuddleCondition = !createSpikeTrap2;
        }
        if (RuntimeServices.ToBool(tarPuddleCondition))
        {
            tarPuddleCondition = !createShadowShooter;
        }
        if (RuntimeServices.ToBool(tarPuddleCondition))
        {
            tarPuddleCondition = slopeGrid[x, y] == 0 || slopeGrid[x, y] == 10;
        }
        if (RuntimeServices.UnboxBoolean(tarPuddleCondition))
        {
            position = P(x, y, z);
            wo = floor.type.traps[2];
            AddWorldObjectInstanceToCorridor(corridor, position, Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0), wo, 2, true, new Vector2(x, y));
        }
        Array validDirtyCornerTileOrientations = GetCornerOrientations(floor, x, y);
        // Corner pieces use objectsWall indexes 0 and 1, so at least two wall objects are
        // required.
        bool doDirtyCorners = corridor.detailType.objectsWall.Length > 1;
        if (doDirtyCorners)
        {
            doDirtyCorners = UnityEngine.Random.value < worldParameters.dirtyCornerRate;
        }
        if (doDirtyCorners)
        {
            doDirtyCorners = validDirtyCornerTileOrientations.length > 0;
        }
        bool twoCorners;
        int orientationNum;
        int cornerObjIndex;
        if (doDirtyCorners)
        {
            bool tryTwoCorners = UnityEngine.Random.value < 0.5f;
            if (tryTwoCorners)
            {
                // A second corner is only attempted when a second orientation exists to hold it.
                tryTwoCorners = validDirtyCornerTileOrientations.length > 1;
            }
            twoCorners = tryTwoCorners;
            orientationNum = UnityEngine.Random.Range(0, validDirtyCornerTileOrientations.length);
            // The int overload of Random.Range excludes its maximum, so this is always 0. The
            // first corner uses objectsWall[0], and a second corner uses objectsWall[1].
            cornerObjIndex = UnityEngine.Random.Range(0, 1);
            position = P(x, y, z);
            wo = corridor.detailType.objectsWall[cornerObjIndex];
            AddWorldObjectInstanceToCorridor(corridor, position, Quaternion.Euler(0f, RuntimeServices.UnboxSingle(validDirtyCornerTileOrientations[orientationNum]), 0f), wo, 3, false, new Vector2(x, y));
            if (twoCorners)
            {
                validDirtyCornerTileOrientations.RemoveAt(orientationNum);
                if (cornerObjIndex == 0)
                    cornerObjIndex = 1;
                else
                    cornerObjIndex = 0;
                wo = corridor.detailType.objectsWall[cornerObjIndex];
                AddWorldObjectInstanceToCorridor(corridor, position, Quaternion.Euler(0f, RuntimeServices.UnboxSingle(validDirtyCornerTileOrientations[0]), 0f), wo, 3, false, new Vector2(x, y));
            }
            // The square is marked -1 once it holds at least one corner piece.
            addEnvFeaturesGrid[x, y] = -1;
        }
        int[] adjacentTiles = null;
        // Indexes 0–3 of the result are read below as the neighbours at y+1, x+1, y-1 and x-1,
        // matching North, East, South and West.
        adjacentTiles = AdjacentTiles(floor, x, y);
        Array extraGridForWalls = new Array();
        // A side qualifies when the neighbour code is 4, WindowHere returns 0 there, and the
        // neighbour slope is 0 or 10. At ground level 1 the neighbour's noUpperWallGrid must also
        // avoid two codes per side: 3/5 north, 4/6 east, 1/5 south, 2/6 west.
        if (adjacentTiles[0] == 4 && WindowHere(x, y + 1) == 0)
        {
            if (slopeGrid[x, y + 1] == 0 || slopeGrid[x, y + 1] == 10)
            {
                if (groundLevelGrid[x, y] == 1)
                {
                    if (noUpperWallGrid[x, y + 1] != 3 && noUpperWallGrid[x, y + 1] != 5)
                        extraGridForWalls.Push(Orientation.North);
                }
                else
                    extraGridForWalls.Push(Orientation.North);
            }
        }
        if (adjacentTiles[1] == 4 && WindowHere(x + 1, y) == 0)
        {
            if (slopeGrid[x + 1, y] == 0 || slopeGrid[x + 1, y] == 10)
            {
                if (groundLevelGrid[x, y] == 1)
                {
                    if (noUpperWallGrid[x + 1, y] != 4 && noUpperWallGrid[x + 1, y] != 6)
                        extraGridForWalls.Push(Orientation.East);
                }
                else
                    extraGridForWalls.Push(Orientation.East);
            }
        }
        if (adjacentTiles[2] == 4 && WindowHere(x, y - 1) == 0)
        {
            if (slopeGrid[x, y - 1] == 0 || slopeGrid[x, y - 1] == 10)
            {
                if (groundLevelGrid[x, y] == 1)
                {
                    if (noUpperWallGrid[x, y - 1] != 1 && noUpperWallGrid[x, y - 1] != 5)
                        extraGridForWalls.Push(Orientation.South);
                }
                else
                    extraGridForWalls.Push(Orientation.South);
            }
        }
        if (adjacentTiles[3] == 4 && WindowHere(x - 1, y) == 0)
        {
            if (slopeGrid[x - 1, y] == 0 || slopeGrid[x - 1, y] == 10)
            {
                if (groundLevelGrid[x, y] == 1)
                {
                    if (noUpperWallGrid[x - 1, y] != 2 && noUpperWallGrid[x - 1, y] != 6)
                        extraGridForWalls.Push(Orientation.West);
                }
                else
                    extraGridForWalls.Push(Orientation.West);
            }
        }
        // A wall object needs both a rolled wall slot and at least one qualifying side. The side
        // is picked uniformly from those collected.
        if (wallOnlyVars > 0 && extraGridForWalls.length > 0)
        {
            Orientation wallOrientation = (Orientation)extraGridForWalls[UnityEngine.Random.Range(0, extraGridForWalls.length)];
            // With more than two wall objects, a universal one is chosen with probability
            // universalWOProbability. Otherwise a corridor-specific one is picked from index 2
            // upward, since 0 and 1 are the corner pieces. With two or fewer, it is always
            // universal.
            if (corridor.detailType.objectsWall.Length > 2)
            {
                if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityRuntimeServices.GetProperty(globalGameControls, "universalWOProbability"))))
                {
                    floorOnlyVarAux = UnityEngine.Random.Range(0, floor.type.wallWOsUniversal.Length);
                    wo = floor.type.wallWOsUniversal[floorOnlyVarAux];
                    rotationAux = true;
                }
                else
                {
                    floorOnlyVarAux = UnityEngine.Random.Range(2, corridor.detailType.objectsWall.Length);
                    wo = corridor.detailType.objectsWall[floorOnlyVarAux];
                    rotationAux = false;
                }
            }
            else
            {
                floorOnlyVarAux = UnityEngine.Random.Range(0, floor.type.wallWOsUniversal.Length);
                wo = floor.type.wallWOsUniversal[floorOnlyVarAux];
                rotationAux = true;
            }
            position = P(x, y, z);
            wallOnlyVarOrientationAux = (int)wallOrientation - (int)wo.orientation;
            // The chosen index and a flag telling universal objects (true) from corridor-specific
            // ones (false) are passed along with the instance.
            AddWorldObjectInstanceToCorridor(corridor, position, Quaternion.Euler(0, wallOnlyVarOrientationAux, 0), wo, floorOnlyVarAux, rotationAux, new Vector2(x, y));
            floorOnlyVarAuxVector2 = OrientationIncsVector2(wallOnlyVarOrientationAux % 360);
            // Marks the cell the wall object's yaw points to.
            addEnvFeaturesGrid[(int)(x + floorOnlyVarAuxVector2.x), (int)(y + floorOnlyVarAuxVector2.y)] = -1;
        }
        // When any medium objects were rolled, a roll under explosiveBarrelsInCorridorRate
        // replaces all of them with a single barrel from traps[9].
        if (floorOnlyVars != 0 && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value,
                    UnityRuntimeServices.GetProperty(globalGameControls, "explosiveBarrelsInCorridorRate"))))
        {
            position = P(x, y, z);
            wo = floor.type.traps[9];
            wallOnlyVarOrientationAux = UnityEngine.Random.Range(0, 360);
            AddWorldObjectInstanceToCorridor(corridor, position, Quaternion.Euler(0, wallOnlyVarOrientationAux, 0), wo, 9, true, new Vector2(x, y));
            floorOnlyVars = 0;
        }
        // Runs 0, 1 or 2 times, depending on the earlier rolls and any zeroing.
        for (int i = 0; i < floorOnlyVars; i++)
        {
            // With no corridor-specific medium objects, universal ones are always used. Otherwise
            // universalMediumProb decides between the two.
            if (corridor.detailType.objectsMedium.Length > 0)
            {
                if (UnityEngine.Random.value < corridor.detailType.universalMediumProb)
                {
                    // Same rounding scheme as the pendulum pick, giving an index from 0 to
                    // Length-1.
                    wallOnlyVarAux = UnityEngine.Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, floor.type.mediumWOsUniversal.Length - 0.501f));
                    wo = floor.type.mediumWOsUniversal[wallOnlyVarAux];
                    rotationAux = true;
                }
                else
                {
                    wallOnlyVarAux = UnityEngine.Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, corridor.detailType.objectsMedium.Length - 0.501f));
                    wo = corridor.detailType.objectsMedium[wallOnlyVarAux];
                    rotationAux = false;
                }
            }
            else
            {
                wallOnlyVarAux = UnityEngine.Mathf.RoundToInt(UnityEngine.Random.Range(-0.499f, floor.type.mediumWOsUniversal.Length - 0.501f));
                wo = floor.type.mediumWOsUniversal[wallOnlyVarAux];
                rotationAux = true;
            }
            position = P(x, y, z);
            // x and z are jittered by up to ±0.3 boxSize. y is raised by 1 to corridor.height-0.5
            // boxes. The arithmetic is dynamic because boxSize is read by name.
            position.x = (float)RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", position.x, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityEngine.Random.Range(-0.3f, 0.3f), UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"))));
            position.z = (float)RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", position.z, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityEngine.Random.Range(-0.3f, 0.3f), UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"))));
            position.y = (float)RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", position.y, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityEngine.Random.Range(1, corridor.height - 0.5f), UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"))));
            floorOnlyVarOrientationAux = UnityEngine.Random.Range(0, 360);
            rotation = Quaternion.Euler(0, floorOnlyVarOrientationAux, 0);
            AddWorldObjectInstanceToCorridor(corridor, position, rotation, wo, wallOnlyVarAux, rotationAux, new Vector2(x, y));
        }
        if (monstersInSquare > 0)
        {
            // The random yaw is passed to the marker as an Euler vector below.
            floorOnlyVarOrientationAux = UnityEngine.Random.Range(0, 360);
            position = P(x, y, z);
            // The enemy marker gets the same ±0.3 boxSize jitter on x and z, with no height
            // offset. Random.Range is invoked dynamically because its bounds come from boxSize.
            position.x = (float)RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", position.x, UnityRuntimeServices.Invoke(typeof(UnityEngine.Random), "Range", new object[2]
            {
                RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.InvokeUnaryOperator("op_UnaryNegation", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")), 0.3f),
                RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"), 0.3f)
            }, typeof(MonoBehaviour))));
            position.z = (float)RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", position.z, UnityRuntimeServices.Invoke(typeof(UnityEngine.Random), "Range", new object[2]
            {
                RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.InvokeUnaryOperator("op_UnaryNegation", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize")), 0.3f),
                RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"), 0.3f)
            }, typeof(MonoBehaviour))));
            int enemyType = default(int);
            // auxGrid value 10 asks for a specific type. Otherwise, on floor type index 1, a roll
            // under chargerCorridorRate selects type 7, and everything else gets a random type.
            // The charger roll consumes a random value on any floor type.
            if (auxGrid[x, y] == 10)
                enemyType = GetRandomSpecificNMEType(floor, true, false);
            else if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityRuntimeServices.GetProperty(globalGameControls, "chargerCorridorRate"))) && floor.typeIndex == 1)
                enemyType = 7;
            else
                enemyType = GetRandomNMEType(floor);
            // z is passed alongside the position, so the marker carries this square's ground
            // level.
            AddNMEMarkerToCorridor(corridor, position, new Vector3(0, floorOnlyVarOrientationAux, 0), true, null, enemyType, z);
        }
        // The cockroach roll is independent of everything else, including slope, and queues (x, y,
        // 92, 92) in currentCockroaches.
        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityRuntimeServices.GetProperty(globalGameControls, "corridorCockroachRate"))))
            currentCockroaches.Push(new Vector4(x, y, 92, 92));
    }

    /// <summary>
    /// Each pairing of one vertical and one horizontal code-4 neighbour adds one orientation, up to
    /// four. For example, code 4 at both y+1 and x+1 gives North, and at y-1 and x-1 gives South.
    /// </summary>
    public virtual Array GetCornerOrientations(Floor floor, int x, int y)
    {
        Array result = new Array();
        if (floor.grid[x, y + 1] == 4)
        {
            if (floor.grid[x + 1, y] == 4)
                result.Push(Orientation.North);
            if (floor.grid[x - 1, y] == 4)
                result.Push(Orientation.West);
        }
        if (floor.grid[x, y - 1] == 4)
        {
            if (floor.grid[x + 1, y] == 4)
                result.Push(Orientation.East);
            if (floor.grid[x - 1, y] == 4)
                result.Push(Orientation.South);
        }
        return result;
    }
    /// <summary>
    /// Same pairing scheme, but it needs code 6 with slope 0 or 10 on both neighbours. For example,
    /// x-1 and y-1 give North, and x+1 and y+1 give South.
    /// </summary>
    public virtual Array GetSpikeTrapOrientations(Floor floor, int x, int y)
    {
        Array result = new Array();
        if (floor.grid[x - 1, y] == 6 && (slopeGrid[x - 1, y] == 0 || slopeGrid[x - 1, y] == 10))
        {
            if (floor.grid[x, y - 1] == 6 && (slopeGrid[x, y - 1] == 0 || slopeGrid[x, y - 1] == 10))
                result.Push(Orientation.North);
            if (floor.grid[x, y + 1] == 6 && (slopeGrid[x, y + 1] == 0 || slopeGrid[x, y + 1] == 10))
                result.Push(Orientation.East);
        }
        if (floor.grid[x + 1, y] == 6 && (slopeGrid[x + 1, y] == 0 || slopeGrid[x + 1, y] == 10))
        {
            if (floor.grid[x, y + 1] == 6 && (slopeGrid[x, y + 1] == 0 || slopeGrid[x, y + 1] == 10))
                result.Push(Orientation.South);
            if (floor.grid[x, y - 1] == 6 && (slopeGrid[x, y - 1] == 0 || slopeGrid[x, y - 1] == 10))
                result.Push(Orientation.West);
        }
        return result;
    }
    /// <summary>
    /// East needs code 6 on both x neighbours and code 4 on both y neighbours. North needs the
    /// reverse. A cell cannot be coded both 4 and 6, so at most one orientation is returned.
    /// </summary>
    public virtual Array GetPendulumOrientations(Floor floor, int x, int y)
    {
        Array result = new Array();
        if (floor.grid[x - 1, y] == 6 && floor.grid[x + 1, y] == 6 && floor.grid[x, y + 1] == 4 && floor.grid[x, y - 1] == 4)
            result.Push(Orientation.East);
        if (floor.grid[x, y - 1] == 6 && floor.grid[x, y + 1] == 6 && floor.grid[x + 1, y] == 4 && floor.grid[x - 1, y] == 4)
            result.Push(Orientation.North);
        return result;
    }

    /// <summary>
    /// A side qualifies when its neighbour is code 4, is not floor.secretEntrance, and passes the
    /// same ground-level-1 noUpperWallGrid test as the wall-object sides. In addition, the cells
    /// running the opposite way must all be code 6 with slope other than 11 for
    /// shadowShooterMinCorridorLength steps.
    /// </summary>
    public virtual Array GetShadowShooterOrientations(Floor floor, int x, int y)
    {
        Array result = new Array();
        int x_aux = 0;
        int y_aux = 0;
        bool cond = false;
        if (floor.grid[x, y + 1] == 4)
        {
            if (floor.secretEntrance.x != x || floor.secretEntrance.y != y + 1)
            {
                // && binds tighter than ||, so the test passes when the ground level is not 1, or
                // when both of the neighbour's blocked codes are absent.
                if (groundLevelGrid[x, y] != 1 || noUpperWallGrid[x, y + 1] != 3 && noUpperWallGrid[x, y + 1] != 5)
                {
                    // Reset for each side, so that an earlier failure does not block later sides.
                    cond = true;
                    // With a minimum length of 3, the north side checks (x, y-1), (x, y-2) and (x,
                    // y-3). The bound is re-read from globalGameControls on each pass.
                    for (y_aux = 1; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator(
                                "op_LessThanOrEqual",
                                y_aux,
                                UnityRuntimeServices.GetProperty(globalGameControls, "shadowShooterMinCorridorLength")
                            )); y_aux++)
                        if (floor.grid[x, y - y_aux] != 6 || slopeGrid[x, y - y_aux] == 11)
                        {
                            cond = false;
                            break;
                        }

                    if (cond)
                        result.Push(Orientation.North);
                }
            }
        }
        if (floor.grid[x + 1, y] == 4)
        {
            if (floor.secretEntrance.x != x + 1 || floor.secretEntrance.y != y)
            {
                if (groundLevelGrid[x, y] != 1 || noUpperWallGrid[x + 1, y] != 4 && noUpperWallGrid[x + 1, y] != 6)
                {
                    cond = true;
                    for (x_aux = 1; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator(
                                "op_LessThanOrEqual",
                                x_aux,
                                UnityRuntimeServices.GetProperty(globalGameControls, "shadowShooterMinCorridorLength")
                            )); x_aux++)
                        if (floor.grid[x - x_aux, y] != 6 || slopeGrid[x - x_aux, y] == 11)
                        {
                            cond = false;
                            break;
                        }

                    if (cond)
                        result.Push(Orientation.East);
                }
            }
        }
        if (floor.grid[x, y - 1] == 4)
        {
            if (floor.secretEntrance.x != x || floor.secretEntrance.y != y - 1)
            {
                if (groundLevelGrid[x, y] != 1 || noUpperWallGrid[x, y - 1] != 1 && noUpperWallGrid[x, y - 1] != 5)
                {
                    cond = true;
                    for (y_aux = 1; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator(
                                "op_LessThanOrEqual",
                                y_aux,
                                UnityRuntimeServices.GetProperty(globalGameControls, "shadowShooterMinCorridorLength")
                            )); y_aux++)
                        if (floor.grid[x, y + y_aux] != 6 || slopeGrid[x, y + y_aux] == 11)
                        {
                            cond = false;
                            break;
                        }

                    if (cond)
                        result.Push(Orientation.South);
                }
            }
        }
        if (floor.grid[x - 1, y] == 4)
        {
            if (floor.secretEntrance.x != x - 1 || floor.secretEntrance.y != y)
            {
                if (groundLevelGrid[x, y] != 1 || noUpperWallGrid[x - 1, y] != 2 && noUpperWallGrid[x - 1, y] != 6)
                {
                    cond = true;
                    for (x_aux = 1; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator(
                                "op_LessThanOrEqual",
                                x_aux,
                                UnityRuntimeServices.GetProperty(globalGameControls, "shadowShooterMinCorridorLength")
                            )); x_aux++)
                        if (floor.grid[x + x_aux, y] != 6 || slopeGrid[x + x_aux, y] == 11)
                        {
                            cond = false;
                            break;
                        }

                    if (cond)
                        result.Push(Orientation.West);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// A room qualifies only when its layout and variant allow it and it has no combo partners.
    /// </summary>
    public virtual bool CanBeChallengeRoom(Floor floor, Room room)
    {
        return CanBeChallengeRoomActual(room) && room.comboPartners.length <= 0;
    }
    /// <summary>
    /// Returns false for SpikesRoom and CellBlock in every case. It also returns false for Chasms
    /// with the ranged or mage mixes listed, MiniMaze with skull variants when
    /// makeSpikesRoomSystemConditions is set, and Arcade with skull variants when extraGrid is
    /// non-null. Every other combination returns true.
    /// </summary>
    public virtual bool CanBeChallengeRoomActual(Room room)
    {
        return !(room.detailType.architectureType == ArchitectureType.SpikesRoom 
        || (room.detailType.architectureType == ArchitectureType.Chasms && (room.gameplayVariant == Variant.RangedOnly 
            || room.gameplayVariant == Variant.MageAndRanged || room.gameplayVariant == Variant.SentryAndRanged 
            || room.gameplayVariant == Variant.RangedAndSkulls || room.gameplayVariant == Variant.MageAndMixed)) 
        || room.detailType.architectureType == ArchitectureType.CellBlock 
        || (room.detailType.architectureType == ArchitectureType.MiniMaze && makeSpikesRoomSystemConditions 
            && (room.gameplayVariant == Variant.RangedAndSkulls || room.gameplayVariant == Variant.MageAndSkulls 
                || room.gameplayVariant == Variant.SkullsOnly || room.gameplayVariant == Variant.MeleeAndSkulls)) 
        || (room.detailType.architectureType == ArchitectureType.Arcade && (room.gameplayVariant == Variant.SkullsOnly 
            || room.gameplayVariant == Variant.MageAndSkulls || room.gameplayVariant == Variant.MeleeAndSkulls
            || room.gameplayVariant == Variant.RangedAndSkulls) && room.extraGrid != null));
    }
}
