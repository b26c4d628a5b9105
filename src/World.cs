/*
 * Holds a list of floors and the world parameters. Clone copies both, calling each floor's Clone
 * through late binding.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class World
{
    public Array floors;

    public WorldParameters parameters;

    public World()
    {
    }

    public virtual World Clone(EnemyType[] nmeTypes, Component enemyArrays)
    {
        World world = new World();
        world.floors = new Array();
        // Null slots are pushed as nulls, so floor indices match between original and copy. Each
        // non-null floor gets Clone(nmeTypes, enemyArrays) invoked by name at runtime.
        for (int i = 0; i < floors.length; i++)
            if (!RuntimeServices.EqualityOperator(floors[i], null))
                world.floors.Push(UnityRuntimeServices.Invoke(floors[i], "Clone", new object[2]
                {
                        nmeTypes,
                        enemyArrays
                }, typeof(MonoBehaviour)));
            else
                world.floors.Push(null);
        // parameters must be non-null here.
        world.parameters = parameters.Clone();
        return world;
    }
}
