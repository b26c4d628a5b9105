/*
 * Records one enemy placement: type index, transform, state flags and a link to a live instance.
 * Clone rebuilds a marker against a given floor and enemy-array component, looking up the enemy
 * type again and, for born markers, the instance. SetEnemyTypeByArray looks the type up again from
 * a plain array.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class WorldNMEMarker
{
    public int typeIndex;

    public bool isRareMob;

    public EnemyType enemyType;

    public Vector3 position;

    public Vector3 eulerAngles;

    public int keyHolder;

    public GameObject boundsObject;

    public bool dead;

    public bool headless;

    public bool spiked;

    public bool consumed;

    public int bloodPoolIndex;

    public int nMEInstanceIndex;

    public EnemyInstance nMEInstance;

    public bool born;

    public int mageType;

    public int roomIndex;

    public WorldNMEMarker()
    {
    }

    public virtual WorldNMEMarker Clone(Floor floor, Component enemyArrays)
    {
        WorldNMEMarker marker = new WorldNMEMarker();
        marker.typeIndex = typeIndex;
        marker.isRareMob = isRareMob;
        marker.position = position;
        marker.eulerAngles = eulerAngles;
        marker.keyHolder = keyHolder;
        marker.boundsObject = boundsObject;
        marker.dead = dead;
        marker.headless = headless;
        marker.spiked = spiked;
        marker.consumed = consumed;
        marker.bloodPoolIndex = bloodPoolIndex;
        marker.born = born;
        marker.nMEInstanceIndex = nMEInstanceIndex;
        // For a born marker, the instance is fetched from floor.worldEnemies at nMEInstanceIndex.
        // That instance's worldNMEMarker property is then set to the new copy, so the enemy points
        // at the clone from now on. When born is false, nMEInstance stays null in the copy.
        if (born)
        {
            WorldNMEMarker worldNMEMarker = marker;
            object enemTmp = floor.worldEnemies[nMEInstanceIndex];
            if (!(enemTmp is EnemyInstance))
                enemTmp = RuntimeServices.Coerce(enemTmp, typeof(EnemyInstance));
            worldNMEMarker.nMEInstance = (EnemyInstance)enemTmp;
            RuntimeServices.SetProperty(floor.worldEnemies[nMEInstanceIndex], "worldNMEMarker", marker);
        }
        // The enemy type is looked up again rather than copied. A rare mob takes
        // enemyArrays.goldBlob, whatever its typeIndex; any other marker takes
        // enemyTypesPremade[typeIndex] from enemyArrays.
        if (!isRareMob)
        {
            WorldNMEMarker worldNMEMarker = marker;
            object enemTmp = RuntimeServices.GetSlice(enemyArrays, "enemyTypesPremade", new object[] { typeIndex });
            if (!(enemTmp is EnemyType))
                enemTmp = RuntimeServices.Coerce(enemTmp, typeof(EnemyType));
            worldNMEMarker.enemyType = (EnemyType)enemTmp;
        }
        else
        {
            WorldNMEMarker worldNMEMarker = marker;
            object enemTmp = UnityRuntimeServices.GetProperty(enemyArrays, "goldBlob");
            if (!(enemTmp is EnemyType))
                enemTmp = RuntimeServices.Coerce(enemTmp, typeof(EnemyType));
            worldNMEMarker.enemyType = (EnemyType)enemTmp;
        }
        marker.mageType = mageType;
        marker.roomIndex = roomIndex;
        return marker;
    }

    /// <summary>
    /// typeIndex must lie within targetArray's bounds. Unlike Clone, this ignores isRareMob.
    /// </summary>
    public virtual void SetEnemyTypeByArray(EnemyType[] targetArray)
    {
        enemyType = targetArray[typeIndex];
    }
}
