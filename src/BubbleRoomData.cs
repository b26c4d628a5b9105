/*
 * Holds per-corner room settings as parallel arrays indexed by corner, plus one room-wide noFloor
 * flag. Clone gives a copy with new arrays of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class BubbleRoomData
{
    public int[] cornerTypes;

    public bool[] areRoundCorners;

    public Vector2[] cornerExtents;

    public int[] cornerHeight;

    public bool[] cornerStairs;

    public bool noFloor;

    public bool[] cornerHasAccess;

    public BubbleRoomData()
    {
    }

    /// <summary>
    /// Copies exactly four entries from each array into new four-element arrays. Every source array
    /// must be non-null and hold at least four elements, or indexing throws. Entries past index 3
    /// are dropped from the copy.
    /// </summary>
    public virtual BubbleRoomData Clone()
    {
        BubbleRoomData data = new BubbleRoomData();
        data.cornerTypes = new int[4];
        for (int i = 0; i < 4; i++)
            data.cornerTypes[i] = cornerTypes[i];
        data.areRoundCorners = new bool[4];
        for (int i = 0; i < 4; i++)
        {
            data.areRoundCorners[i] = areRoundCorners[i];
        }
        data.cornerExtents = new Vector2[4];
        for (int i = 0; i < 4; i++)
        {
            data.cornerExtents[i] = cornerExtents[i];
        }
        data.cornerHeight = new int[4];
        for (int i = 0; i < 4; i++)
            data.cornerHeight[i] = cornerHeight[i];
        data.cornerStairs = new bool[4];
        for (int i = 0; i < 4; i++)
        {
            data.cornerStairs[i] = cornerStairs[i];
        }
        data.cornerHasAccess = new bool[4];
        for (int i = 0; i < 4; i++)
        {
            data.cornerHasAccess[i] = cornerHasAccess[i];
        }
        data.noFloor = noFloor;
        return data;
    }
}
