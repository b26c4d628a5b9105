/*
 * A serializable bundle of prefabs, world objects and room detail types for one floor kind, with
 * no logic beyond a constructor; WorldObjectInstance.SetWorldObject reads several of these fields
 * by index.
 */
using System;
using UnityEngine;

[Serializable]
public class FloorType
{
    public string name;

    public float[] roomSizeRatesBySizeBracket;

    public RoomDetailType bossRoomDetailType;

    public GameObject simpleArchPrefab;

    /// <summary>
    /// SetWorldObject returns this whenever wOType is 1, ignoring worldObjectIndex.
    /// </summary>
    public WorldObject standardChest;

    /// <summary>
    /// SetWorldObject picks this for a small, non-universal object in a Cell room, but only when
    /// worldObjectIndex is 0.
    /// </summary>
    public WorldObject playerStartChest;

    public RoomDetailType[] roomDetailTypes;

    public RoomDetailType[] specialRoomDetailTypes;

    public RoomDetailType[] corridorDetailTypes;

    public WorldObject[] lightWorldObjects;

    /// <summary>
    /// The four universal arrays serve size brackets 0, 1, 2 and 3 in SetWorldObject when an
    /// instance is flagged universal, indexed by worldObjectIndex.
    /// </summary>
    public WorldObject[] smallWOsUniversal;

    public WorldObject[] mediumWOsUniversal;

    public WorldObject[] largeWOsUniversal;

    public WorldObject[] wallWOsUniversal;

    /// <summary>
    /// Indexed by worldObjectIndex for wOType 2, and shrines likewise for wOType 3.
    /// </summary>
    public WorldObject[] traps;

    public WorldObject[] shrines;

    public GameObject[] doorPrefabs;

    public GameObject[] secretEntrancePrefab;

    public GameObject[] secretEntranceOpenPrefab;

    public GameObject wallBox;

    public GameObject wallBoxBottom;

    public GameObject[] wallBoxes;

    public GameObject floorBox;

    public GameObject floorPlane;

    public RoomDetailType[] stairsUps;

    public RoomDetailType[] stairsDowns;

    public RoomDetailType stairsOut;

    public RoomDetailType smithy;

    public RoomDetailType shop;

    public GameObject saveConsole;

    public GameObject[] specialFloorPlane;

    public GameObject stairs;

    public GameObject challengeGate;

    public GameObject[] secretPassagePrefabs;

    public GameObject[] questFaceBannerPrefabs;

    public GameObject[] windowPrefabs;

    public GameObject[] outerWallPrefabs;

    public GameObject bossMapPrefab;

    public RoomDetailType altarRoomDetailType;

    public GameObject itemHatchPrefab;

    public GameObject[] addEnvFeaturePrefabs;

    public GameObject[] comboCeilingPrefabs;

    public FloorType()
    {
    }
}
