/*
 * Describes one placed world object by category and index, plus its transform, nested sub-objects
 * and triggered positions. Clone copies it, cloning nested sub-objects in turn while sharing asset
 * and scene references. SetWorldObject turns the stored wOType, sizeBracket, universal flag and
 * worldObjectIndex back into a WorldObject reference. It looks that reference up in the floor
 * type, or in the room's or corridor's detail type.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class WorldObjectInstance
{
    public WorldObject worldObject;

    public int worldObjectIndex;

    public int wOType;

    public int sizeBracket;

    public bool universal;

    public GameObject gameObject;

    public Vector2 gridPos;

    public Vector3 position;

    public Quaternion rotation;

    public Array subObjects;

    public bool used;

    public Vector3[] triggeredWOIs;

    public WorldObjectInstance()
    {
    }

    public virtual WorldObjectInstance Clone()
    {
        WorldObjectInstance instance = new WorldObjectInstance();
        instance.worldObject = worldObject;
        instance.worldObjectIndex = worldObjectIndex;
        instance.wOType = wOType;
        instance.sizeBracket = sizeBracket;
        instance.universal = universal;
        // worldObject and gameObject are assigned by reference, so both instances point at the
        // same objects.
        instance.gameObject = gameObject;
        instance.gridPos = gridPos;
        instance.position = position;
        instance.rotation = rotation;
        // A null subObjects stays null in the copy. Otherwise each element has its parameterless
        // Clone invoked by name, so every element must provide one.
        if (subObjects != null)
        {
            instance.subObjects = new Array();
            for (int i = 0; i < subObjects.length; i++)
                instance.subObjects.Push(UnityRuntimeServices.Invoke(subObjects[i], "Clone", new object[0], typeof(MonoBehaviour)));
        }
        instance.used = used;
        if (triggeredWOIs != null)
        {
            // Vector3 is a struct, so this new array is fully independent of the source.
            instance.triggeredWOIs = new Vector3[triggeredWOIs.Length];
            for (int i = 0; i < triggeredWOIs.Length; i++)
            {
                instance.triggeredWOIs[i] = triggeredWOIs[i];
            }
        }
        return instance;
    }

    public virtual void SetWorldObject(Floor floor, Room room, Corridor corridor)
    {
        // wOType picks the source: 0 means a size-bracketed object, 1 the floor's standardChest, 2
        // traps[worldObjectIndex], and 3 shrines[worldObjectIndex]. Any other wOType, or a bracket
        // outside 0 to 3, leaves worldObject unchanged.
        if (wOType == 0)
        {
            int bracket = sizeBracket;
            // Brackets 0 to 3 map to small, medium, large and wall arrays. Universal objects come
            // from the floor type; otherwise the room's detail type is used when room is non-null,
            // else the corridor's. So corridor must be non-null whenever room is null.
            if (bracket == 0)
            {
                if (universal)
                {
                    worldObject = floor.type.smallWOsUniversal[worldObjectIndex];
                }
                else if (!RuntimeServices.EqualityOperator(room, null))
                {
                    // Logs on every non-universal small object placed in a room, which requires
                    // room.detailType to be non-null.
                    Debug.Log(RuntimeServices.op_Addition("room.detailType.name = ", room.detailType.name));
                    // In a Cell room only index 0 maps to playerStartChest; any other index leaves
                    // worldObject as it was.
                    if (room.specialRoomType == SpecialRoomType.Cell)
                    {
                        if (worldObjectIndex == 0)
                            worldObject = floor.type.playerStartChest;
                    }
                    else
                        worldObject = room.detailType.objectsSmall[worldObjectIndex];
                }
                else
                    worldObject = corridor.detailType.objectsSmall[worldObjectIndex];
            }
            else if (bracket == 1)
            {
                if (universal)
                {
                    worldObject = floor.type.mediumWOsUniversal[worldObjectIndex];
                }
                else if (!RuntimeServices.EqualityOperator(room, null))
                    worldObject = room.detailType.objectsMedium[worldObjectIndex];
                else
                    worldObject = corridor.detailType.objectsMedium[worldObjectIndex];
            }
            else if (bracket == 2)
            {
                if (universal)
                {
                    worldObject = floor.type.largeWOsUniversal[worldObjectIndex];
                }
                else if (!RuntimeServices.EqualityOperator(room, null))
                    worldObject = room.detailType.objectsLarge[worldObjectIndex];
                else
                    worldObject = corridor.detailType.objectsLarge[worldObjectIndex];
            }
            else if (bracket == 3)
            {
                if (universal)
                {
                    worldObject = floor.type.wallWOsUniversal[worldObjectIndex];
                }
                else if (!RuntimeServices.EqualityOperator(room, null))
                    worldObject = room.detailType.objectsWall[worldObjectIndex];
                else
                    worldObject = corridor.detailType.objectsWall[worldObjectIndex];
            }
        }
        else if (wOType == 1)
            worldObject = floor.type.standardChest;
        else if (wOType == 2)
            worldObject = floor.type.traps[worldObjectIndex];
        else if (wOType == 3)
            worldObject = floor.type.shrines[worldObjectIndex];
    }
}
