/*
 * A serializable holder of three Vector2 arrays, with no logic.
 */
using System;
using UnityEngine;

[Serializable]
public class RoomDetailTypeRates
{
    public Vector2[] threeByThrees;

    public Vector2[] threeByFives;

    public Vector2[] fiveByFives;

    public RoomDetailTypeRates()
    {
    }
}
