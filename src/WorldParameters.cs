/*
 * A serializable set of numeric settings and rates for a world. Its Clone copies each field into a
 * new instance. World.Clone calls it, so every cloned world gets its own parameters object.
 */
using System;

[Serializable]
public class WorldParameters
{
    public bool fixedHeight;

    public int height;

    public int depthBracket;

    public int floorSizeX;

    public int floorSizeY;

    public int roomSizeMin;

    public int roomSizeMax;

    public int roomHeightMax;

    public float lightsPerSquare;

    public float entrancesPerSquare;

    public int maxCorridorLength;

    public float corridorBendiness;

    public int specialRoomsMin;

    public int specialRoomsMax;

    public float roomNumberMultiplier;

    public float removeDeadEndiness;

    public int deadEndShorteningCycles;

    public int corridorDetailTypeIndex;

    public float wOsLargePerSquare;

    public float wOsMediumPerSquare;

    public float wOsSmallProbability;

    public float wOsWallPerSquare;

    public int typeIndex;

    public int smithyInterval;

    public int shopInterval;

    public float spikeTrapRate;

    public float chestRoomRate;

    public float shadowShooterRate;

    public float pendulumRate;

    public float tarPuddleRate;

    public float turretRoomRate;

    public float doubleTurretRate;

    public float cellBlockSecretPassageRate;

    public float dirtyCornerRate;

    public WorldParameters()
    {
    }

    /// <summary>
    /// All fields are value types, so the copy shares no state with the source. A field added to
    /// the class must also be copied here, or clones will hold its default value.
    /// </summary>
    public virtual WorldParameters Clone()
    {
        WorldParameters parameters = new WorldParameters();
        parameters.fixedHeight = fixedHeight;
        parameters.height = height;
        parameters.depthBracket = depthBracket;
        parameters.floorSizeX = floorSizeX;
        parameters.floorSizeY = floorSizeY;
        parameters.roomSizeMin = roomSizeMin;
        parameters.roomSizeMax = roomSizeMax;
        parameters.roomHeightMax = roomHeightMax;
        parameters.lightsPerSquare = lightsPerSquare;
        parameters.entrancesPerSquare = entrancesPerSquare;
        parameters.maxCorridorLength = maxCorridorLength;
        parameters.corridorBendiness = corridorBendiness;
        parameters.specialRoomsMin = specialRoomsMin;
        parameters.specialRoomsMax = specialRoomsMax;
        parameters.roomNumberMultiplier = roomNumberMultiplier;
        parameters.removeDeadEndiness = removeDeadEndiness;
        parameters.deadEndShorteningCycles = deadEndShorteningCycles;
        parameters.corridorDetailTypeIndex = corridorDetailTypeIndex;
        parameters.wOsLargePerSquare = wOsLargePerSquare;
        parameters.wOsMediumPerSquare = wOsMediumPerSquare;
        parameters.wOsSmallProbability = wOsSmallProbability;
        parameters.wOsWallPerSquare = wOsWallPerSquare;
        parameters.typeIndex = typeIndex;
        parameters.smithyInterval = smithyInterval;
        parameters.shopInterval = shopInterval;
        parameters.spikeTrapRate = spikeTrapRate;
        parameters.chestRoomRate = chestRoomRate;
        parameters.shadowShooterRate = shadowShooterRate;
        parameters.pendulumRate = pendulumRate;
        parameters.tarPuddleRate = tarPuddleRate;
        parameters.turretRoomRate = turretRoomRate;
        parameters.doubleTurretRate = doubleTurretRate;
        parameters.cellBlockSecretPassageRate = cellBlockSecretPassageRate;
        parameters.dirtyCornerRate = dirtyCornerRate;
        return parameters;
    }
}
