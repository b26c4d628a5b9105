/*
 * Moves the player between floors: Interact calls FloorUp or FloorDown, chosen by up, on the
 * WorldFunctions that Start finds on the GlobalFunctions object.
 */
using System;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

[Serializable]
public class UseStairs : MonoBehaviour
{
    public virtual void Start()
    {
        globalFunctions = GameObject.Find("GlobalFunctions");
        worldFunctions = (WorldFunctions)(globalFunctions.GetComponent(typeof(WorldFunctions)));
    }

    public virtual void Interact()
    {
        if (up)
        {
            UnityRuntimeServices.Invoke(worldFunctions, "FloorUp", new object[]{}, typeof(MonoBehaviour));
        } else
        {
            UnityRuntimeServices.Invoke(worldFunctions, "FloorDown", new object[]{}, typeof(MonoBehaviour));
        }
    }

    private Component worldFunctions;
    private GameObject globalFunctions;
    /// <summary>
    /// Set per staircase; true goes up a floor and false goes down.
    /// </summary>
    public bool up;
}
