/*
 * Ties a placed object to its record in WorldFunctions.activeFloor, found by roomIndex and
 * wOIIndex, which must be set before any method here runs. The Set methods mark that record used
 * or give it a new empty GameObject placed at this object's position and under its parent. The
 * Corridor variants read roomIndex as an index into corridors instead of rooms. The trigger
 * helpers read the record's triggeredWOIs; each Vector3 in it names a target, in rooms[x] when x
 * is not negative and otherwise in corridors[y], with z as the instance index.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class ChestBaseScript : MonoBehaviour
{
    public virtual void Start()
    {
        worldFunctions = (WorldFunctions)(GameObject.Find("GlobalFunctions").GetComponent(typeof(WorldFunctions)));
    }

    public virtual void SetUsed()
    {
        // Sets the record's used property by name at runtime, so the record found at these indices
        // must have a writable used member.
        RuntimeServices.SetProperty(WorldFunctions.activeFloor.rooms[roomIndex].worldObjectInstances[wOIIndex], "used", true);
    }

    public virtual void SetUsedCorridor()
    {
        RuntimeServices.SetProperty(WorldFunctions.activeFloor.corridors[roomIndex].worldObjectInstances[wOIIndex], "used", true);
    }

    public virtual void SetNewGOToo()
    {
        // The record's gameObject is replaced by a new empty object. Its position is copied first
        // and its parent set second; assigning Transform.parent keeps the world position by
        // default, so the copied position holds.
        RuntimeServices.SetProperty(WorldFunctions.activeFloor.rooms[roomIndex].worldObjectInstances[wOIIndex], "gameObject", new GameObject());
        Vector3 selfPos = transform.position;
        RuntimeServices.SetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.rooms[roomIndex].worldObjectInstances[wOIIndex], "gameObject"), "transform"), "position", selfPos);
        Transform selfParent = transform.parent;
        RuntimeServices.SetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.rooms[roomIndex].worldObjectInstances[wOIIndex], "gameObject"), "transform"), "parent", selfParent);
    }

    public virtual void SetNewGOTooCorridor()
    {
        RuntimeServices.SetProperty(WorldFunctions.activeFloor.corridors[roomIndex].worldObjectInstances[wOIIndex], "gameObject", new GameObject());
        Vector3 selfPos = transform.position;
        RuntimeServices.SetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.corridors[roomIndex].worldObjectInstances[wOIIndex], "gameObject"), "transform"), "position", selfPos);
        Transform selfParent = transform.parent;
        RuntimeServices.SetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.corridors[roomIndex].worldObjectInstances[wOIIndex], "gameObject"), "transform"), "parent", selfParent);
    }

    public virtual void TriggerWOIs()
    {
        // The list is always taken from the rooms record, even when the targets it names sit in
        // corridors.
        Vector3[] temp = (Vector3[])RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.rooms[roomIndex].worldObjectInstances[wOIIndex], "triggeredWOIs"), typeof(Vector3[]));
        for (int i = 0; i < Extensions.get_length(temp); i++)
        {
            // Example: (2, 0, 4) selects rooms[2].worldObjectInstances[4], while (-1, 3, 0)
            // selects corridors[3].worldObjectInstances[0]. Each component is cut to an int before
            // indexing.
            if (!(temp[i].x < 0))
            {
                // Each target's gameObject must carry a RemoteTriggerScript, whose Trigger method
                // is then called by name.
                UnityRuntimeServices.Invoke(UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.rooms[(int)temp[i].x].worldObjectInstances[(int)temp[i].z], "gameObject"), "GetComponent", new object[]{typeof(RemoteTriggerScript)}, typeof(MonoBehaviour)), "Trigger", new object[]{}, typeof(MonoBehaviour));
            } else
            {
                UnityRuntimeServices.Invoke(UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.corridors[(int)temp[i].y].worldObjectInstances[(int)temp[i].z], "gameObject"), "GetComponent", new object[]{typeof(RemoteTriggerScript)}, typeof(MonoBehaviour)), "Trigger", new object[]{}, typeof(MonoBehaviour));
            }
        }
    }

    public virtual Array GetTriggeredObjects()
    {
        // Collects one gameObject per entry, in the order of triggeredWOIs, using the same
        // rooms-or-corridors encoding as TriggerWOIs.
        Array temp0 = new Array();
        Vector3[] temp = (Vector3[])RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.rooms[roomIndex].worldObjectInstances[wOIIndex], "triggeredWOIs"), typeof(Vector3[]));
        for (int i = 0; i < Extensions.get_length(temp); i++)
        {
            if (!(temp[i].x < 0))
            {
                temp0.Push(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.rooms[(int)temp[i].x].worldObjectInstances[(int)temp[i].z], "gameObject"));
            } else
            {
                temp0.Push(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.corridors[(int)temp[i].y].worldObjectInstances[(int)temp[i].z], "gameObject"));
            }
        }

        return temp0;
    }

    public virtual GameObject GetSingleTriggeredObject()
    {
        Vector3[] temp = (Vector3[])RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.rooms[roomIndex].worldObjectInstances[wOIIndex], "triggeredWOIs"), typeof(Vector3[]));
        GameObject gO;
        // Only the first entry is read, so an empty triggeredWOIs makes temp[0] throw.
        if (!(temp[0].x < 0))
        {
            gO = (GameObject)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.rooms[(int)temp[0].x].worldObjectInstances[(int)temp[0].z], "gameObject"), typeof(GameObject));
        } else
        {
            gO = (GameObject)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(WorldFunctions.activeFloor.corridors[(int)temp[0].y].worldObjectInstances[(int)temp[0].z], "gameObject"), typeof(GameObject));
        }

        return gO;
    }

    private WorldFunctions worldFunctions;
    /// <summary>
    /// Index of this object's record within worldObjectInstances of the room or corridor chosen by
    /// roomIndex.
    /// </summary>
    public int wOIIndex;
    public int roomIndex;
}
