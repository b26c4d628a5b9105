/*
 * A serializable record of a transform and extra placement values; the constructor starts
 * structTexCutoff at 0.125 rather than zero.
 */
using System;
using UnityEngine;

[Serializable]
public class MossData
{
    public Vector3 position;

    public Quaternion rotation;

    public float subRotation;

    public Vector4 uV;

    public int superalphaIndex;

    public bool isSmall;

    public float structTexCutoff;

    public MossData()
    {
        structTexCutoff = 0.125f;
    }
}
