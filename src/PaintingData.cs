/*
 * A serializable position, orientation and index triple; Clone copies all three value-type fields
 * into a new instance.
 */
using System;
using UnityEngine;

[Serializable]
public class PaintingData
{
    public Vector3 worldPos;

    public int orientation;

    public int index;

    public PaintingData()
    {
    }

    public virtual PaintingData Clone()
    {
        PaintingData data = new PaintingData();
        data.worldPos = worldPos;
        data.orientation = orientation;
        data.index = index;
        return data;
    }
}
