using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

// The enemy database (the DB-NMEArrays object): the premade enemy types, indexed by typeIndex, and the
// rare gold blob; and the lookups of a live enemy's place in the active floor's worldEnemies.
[Serializable]
public class EnemyArrays : MonoBehaviour
{
    public EnemyType[] enemyTypesPremade;
    public EnemyType goldBlob;

    public virtual int FindEnemyIndex(int iD)
    {
        return this.ArrayFindItem(WorldFunctions.activeFloor.worldEnemies, iD);
    }

    /// <summary>
    /// Linear scan comparing each element's iD by name. A miss, or an empty array, returns 0, the
    /// same result as a match at index 0.
    /// </summary>
    public virtual int ArrayFindItem(UnityScript.Lang.Array array, int iD)
    {
        int index = 0;
        while (index <= array.length - 1)
        {
            if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(array[index], "iD"), iD))
            {
                return index;
            }
            index++;
        }
        return 0;
    }
}
