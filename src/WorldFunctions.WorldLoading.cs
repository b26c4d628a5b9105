/*
 * Loads a World's active floor into the scene, writes live object and enemy transforms back into
 * the floor data, and tears the scene down again. LoadSavedWorld drives LoadWorld, which picks or
 * regenerates the floor and then hands off to LoadActiveFloor. MakeNewFloorBecauseError replaces
 * the floor with a freshly generated one and loads it the same way. ClearOutGOs and
 * ClearOutWorldEnemies destroy what loading built, and RevertToEmpty runs both and then resets
 * activeWorld, activeFloor and the floorGenerated/floorLoaded flags. Many calls go through the
 * UnityScript runtime by member name (GetProperty, SetProperty and Invoke on globalGameControls,
 * characterData and others), so a misspelled or renamed member there fails only at run time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
    /// <summary>
    /// Spawns one aggroColliderPrefab instance sized to the whole room that contains pos, and hands
    /// it eGB so the collider knows which enemy to aggro.
    /// </summary>
    public virtual void CreateAggroCollider(Vector3 pos, EnemyGeneralBehaviour eGB)
    {
        Vector3 ele = WorldToGrid(pos);
        // Only grid cells holding 3 go on; any other value returns without spawning anything. The
        // x and y from WorldToGrid are cast to int, which truncates toward zero.
        if (activeFloor.grid[(int)ele.x, (int)ele.y] != 3)
        {
            return;
        }
        Room value = null;
        // indexGrid gives the index of this cell's room in activeFloor.rooms.
        value = activeFloor.rooms[activeFloor.indexGrid[(int)ele.x, (int)ele.y]];
        Vector3 value2 = default(Vector3);
        // This is the room's center cell in grid units: the origin plus half the size, rounded
        // down. For example, originX 4 and sizeX 5 give 4 + floor(2.5) = 6. With an even size the
        // result leans to the upper half: sizeX 4 from origin 4 also gives 6.
        value2.x = (float)(value.originX + Mathf.FloorToInt((float)UnityBuiltins.parseFloat(value.sizeX) / 2f));
        value2.y = (float)(value.originY + Mathf.FloorToInt((float)UnityBuiltins.parseFloat(value.sizeY) / 2f));
        // The grid center goes through P with a third argument of 0, and the result replaces
        // value2.
        value2 = P((int)value2.x, (int)value2.y, 0);
        // The y value is raised by half of boxSize, which is read by name from globalGameControls.
        // For example, boxSize 2 adds 1 to the height P returned.
        value2.y = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", value2.y, RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"), 2f)));
        var prefab = UnityRuntimeServices.GetProperty(globalGameControls, "aggroColliderPrefab");
        // The late-bound property comes back as object. Coerce converts it when it is not already
        // a UnityEngine.Object, so the cast for Instantiate holds. The same pattern guards the
        // cast of the spawned instance.
        if (!(prefab is UnityEngine.Object))
        {
            prefab = RuntimeServices.Coerce(prefab, typeof(UnityEngine.Object));
        }
        object instOffsetCenterHeigthCol = UnityEngine.Object.Instantiate((UnityEngine.Object)prefab, value2, Quaternion.identity);
        if (!(instOffsetCenterHeigthCol is GameObject))
        {
            instOffsetCenterHeigthCol = RuntimeServices.Coerce(instOffsetCenterHeigthCol, typeof(GameObject));
        }
        GameObject instOffsetCenterHeigthCol1 = (GameObject)instOffsetCenterHeigthCol;
        // Parenting under roomArchitecture means the next ClearOutGOs destroys this collider along
        // with the rest of that container's children.
        instOffsetCenterHeigthCol1.transform.parent = roomArchitecture;
        ((AggroColliderScript)instOffsetCenterHeigthCol1.GetComponent(typeof(AggroColliderScript))).eGBToAggro = eGB;
        ((BoxCollider)instOffsetCenterHeigthCol1.GetComponent(typeof(BoxCollider))).size = new UnityEngine.Vector3(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", value.sizeX, UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"))), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", 2, UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"))), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", value.sizeY, UnityRuntimeServices.GetProperty(globalGameControls, "boxSize"))));
    }

    /// <summary>
    /// Returns to an unloaded state. ClearOutWorldEnemies reads activeFloor, so both clears must
    /// run before activeFloor is set to null; after that it would do nothing.
    /// </summary>
    public virtual void RevertToEmpty()
    {
        ClearOutGOs();
        ClearOutWorldEnemies();
        activeFloor = null;
        activeWorld = null;
        floorGenerated = false;
        floorLoaded = false;
    }

    /// <summary>
    /// This coroutine shows the loading screen, loads world through LoadWorld and then places the
    /// player. floorGenerated is set before loading, but floorLoaded becomes true only at the very
    /// end, so anything polling floorLoaded sees false for the whole load.
    /// </summary>
    public virtual IEnumerator LoadSavedWorld(World world, Vector3 playerPos)
    {
        UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(globalGameControls, "loadingScreen"), "SetActive", new object[1] { true },
            typeof(MonoBehaviour));
        UnityRuntimeServices.Invoke(globalGameControls, "timedLoadingScreenRuntime", new object[0],
            typeof(MonoBehaviour));
        floorGenerated = true;
        floorLoaded = false;
        // mustMakeNewFloorForOldSavegame is still set while LoadWorld runs, and that flag is what
        // makes LoadWorld generate a fresh floor. It is cleared only after that coroutine
        // finishes.
        yield return (object)StartCoroutine_Auto(LoadWorld(world));
        // When a new floor was generated for an old savegame, the saved playerPos is not applied.
        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls, "mustMakeNewFloorForOldSavegame")))
        {
            RuntimeServices.SetProperty(globalGameControls, "mustMakeNewFloorForOldSavegame", false);
        }
        else
        {
            SetPlayerPosition(playerPos);
        }
        // This stores one below the loaded floor's number. MakeNewFloorBecauseError adds 1 back,
        // so after this load it would rebuild the same floor number. For example, loading floor 3
        // stores 2.
        previousPlayerFloor = activeFloor.number - 1;
        floorLoaded = true;
    }

    /// <summary>
    /// Spawns the world items first and then fills the shop. Both calls go by name: one through
    /// itemFunctions, the other through globalGameControls.inventory.
    /// </summary>
    public virtual void LoadWorldItems()
    {
        UnityRuntimeServices.Invoke(itemFunctions, "SpawnAllWorldItems", new object[0],
            typeof(MonoBehaviour));
        UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(globalGameControls, "inventory"), "PopulateShop", new object[0],
            typeof(MonoBehaviour));
    }

    /// <summary>
    /// Destroys the GameObject of each entry in activeFloor.worldEnemies, and does nothing when no
    /// floor is active. Object.Destroy takes effect at the end of the frame, so these objects still
    /// exist for the rest of the current frame.
    /// </summary>
    public virtual void ClearOutWorldEnemies()
    {
        if (activeFloor != null)
        {
            for (int j = 0; j < activeFloor.worldEnemies.length; j++)
            {
                var instOffsetCenterHeigthCol = UnityRuntimeServices.GetProperty(activeFloor.worldEnemies[j], "gameObject");
                if (!(instOffsetCenterHeigthCol is UnityEngine.Object))
                {
                    instOffsetCenterHeigthCol = RuntimeServices.Coerce(instOffsetCenterHeigthCol, typeof(UnityEngine.Object));
                }
                UnityEngine.Object.Destroy((UnityEngine.Object)instOffsetCenterHeigthCol);
            }
        }
    }

    /// <summary>
    /// Empties twelve scene containers by destroying every direct child GameObject; the containers
    /// themselves stay for the next floor. Walking a Transform's children while destroying them
    /// works because Unity defers the actual destruction to the end of the frame, so the child list
    /// does not shrink during the loop.
    /// </summary>
    public virtual void ClearOutGOs()
    {
        // perimeterBoxes, floorBoxes, worldLights and worldEnemies are walked through their
        // transform; the other eight containers are enumerated directly.
        IEnumerator enumerator1 = UnityRuntimeServices.GetEnumerator(this.perimeterBoxes.transform);
        while (enumerator1.MoveNext())
        {
            var boxObj1 = enumerator1.Current;
            // A yielded item is coerced to Transform when the runtime hands back a plain object.
            // Every container loop below repeats this pattern.
            if (!(boxObj1 is Transform))
            {
                boxObj1 = RuntimeServices.Coerce(boxObj1, typeof(Transform));
            }
            Transform box1 = (Transform)boxObj1;
            UnityEngine.Object.Destroy(((Component)box1).gameObject);
            UnityRuntimeServices.Update(enumerator1, box1);
        }
        IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(this.floorBoxes.transform);
        while (enumerator2.MoveNext())
        {
            var boxObj2 = enumerator2.Current;
            if (!(boxObj2 is Transform))
            {
                boxObj2 = RuntimeServices.Coerce(boxObj2, typeof(Transform));
            }
            Transform box2 = (Transform)boxObj2;
            UnityEngine.Object.Destroy(((Component)box2).gameObject);
            UnityRuntimeServices.Update(enumerator2, box2);
        }
        IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(corridorColliders);
        while (enumerator3.MoveNext())
        {
            var tranObj1 = enumerator3.Current;
            if (!(tranObj1 is Transform))
            {
                tranObj1 = RuntimeServices.Coerce(tranObj1, typeof(Transform));
            }
            Transform tran1 = (Transform)tranObj1;
            UnityEngine.Object.Destroy(((Component)tran1).gameObject);
            UnityRuntimeServices.Update(enumerator3, tran1);
        }
        IEnumerator enumerator4 = UnityRuntimeServices.GetEnumerator(roomColliders);
        while (enumerator4.MoveNext())
        {
            var tranObj2 = enumerator4.Current;
            if (!(tranObj2 is Transform))
            {
                tranObj2 = RuntimeServices.Coerce(tranObj2, typeof(Transform));
            }
            Transform tran2 = (Transform)tranObj2;
            UnityEngine.Object.Destroy(((Component)tran2).gameObject);
            UnityRuntimeServices.Update(enumerator4, tran2);
        }
        // The children of roomArchitecture include the aggro colliders placed by
        // CreateAggroCollider.
        IEnumerator enumerator5 = UnityRuntimeServices.GetEnumerator(roomArchitecture);
        while (enumerator5.MoveNext())
        {
            var tranObj3 = enumerator5.Current;
            if (!(tranObj3 is Transform))
            {
                tranObj3 = RuntimeServices.Coerce(tranObj3, typeof(Transform));
            }
            Transform tran3 = (Transform)tranObj3;
            UnityEngine.Object.Destroy(((Component)tran3).gameObject);
            UnityRuntimeServices.Update(enumerator5, tran3);
        }
        IEnumerator enumerator6 = UnityRuntimeServices.GetEnumerator(corridorLights);
        while (enumerator6.MoveNext())
        {
            var tranObj4 = enumerator6.Current;
            if (!(tranObj4 is Transform))
            {
                tranObj4 = RuntimeServices.Coerce(tranObj4, typeof(Transform));
            }
            Transform tran4 = (Transform)tranObj4;
            UnityEngine.Object.Destroy(((Component)tran4).gameObject);
            UnityRuntimeServices.Update(enumerator6, tran4);
        }
        IEnumerator enumerator7 = UnityRuntimeServices.GetEnumerator(worldLights.transform);
        while (enumerator7.MoveNext())
        {
            var tranObj5 = enumerator7.Current;
            if (!(tranObj5 is Transform))
            {
                tranObj5 = RuntimeServices.Coerce(tranObj5, typeof(Transform));
            }
            Transform tran5 = (Transform)tranObj5;
            UnityEngine.Object.Destroy(((Component)tran5).gameObject);
            UnityRuntimeServices.Update(enumerator7, tran5);
        }
        IEnumerator enumerator8 = UnityRuntimeServices.GetEnumerator(rooms);
        while (enumerator8.MoveNext())
        {
            var tranObj6 = enumerator8.Current;
            if (!(tranObj6 is Transform))
            {
                tranObj6 = RuntimeServices.Coerce(tranObj6, typeof(Transform));
            }
            Transform tran6 = (Transform)tranObj6;
            UnityEngine.Object.Destroy(((Component)tran6).gameObject);
            UnityRuntimeServices.Update(enumerator8, tran6);
        }
        IEnumerator enumerator9 = UnityRuntimeServices.GetEnumerator(worldItemObjects);
        while (enumerator9.MoveNext())
        {
            var tranObj7 = enumerator9.Current;
            if (!(tranObj7 is Transform))
            {
                tranObj7 = RuntimeServices.Coerce(tranObj7, typeof(Transform));
            }
            Transform tran7 = (Transform)tranObj7;
            UnityEngine.Object.Destroy(((Component)tran7).gameObject);
            UnityRuntimeServices.Update(enumerator9, tran7);
        }
        IEnumerator enumerator10 = UnityRuntimeServices.GetEnumerator(corridors);
        while (enumerator10.MoveNext())
        {
            var tranObj8 = enumerator10.Current;
            if (!(tranObj8 is Transform))
            {
                tranObj8 = RuntimeServices.Coerce(tranObj8, typeof(Transform));
            }
            Transform tran8 = (Transform)tranObj8;
            UnityEngine.Object.Destroy(((Component)tran8).gameObject);
            UnityRuntimeServices.Update(enumerator10, tran8);
        }

        // This is the scene container named worldEnemies. The enemies listed on activeFloor are
        // destroyed separately by ClearOutWorldEnemies.
        IEnumerator enumerator11 = UnityRuntimeServices.GetEnumerator(worldEnemies.transform);
        while (enumerator11.MoveNext())
        {
            var tranObj10 = enumerator11.Current;
            if (!(tranObj10 is Transform))
            {
                tranObj10 = RuntimeServices.Coerce(tranObj10, typeof(Transform));
            }
            Transform tran10 = (Transform)tranObj10;
            UnityEngine.Object.Destroy(((Component)tran10).gameObject);
            UnityRuntimeServices.Update(enumerator11, tran10);
        }

        IEnumerator enumerator12 = UnityRuntimeServices.GetEnumerator(additionalLightCullingColls);
        while (enumerator12.MoveNext())
        {
            var tranObj11 = enumerator12.Current;
            if (!(tranObj11 is Transform))
            {
                tranObj11 = RuntimeServices.Coerce(tranObj11, typeof(Transform));
            }
            Transform tran11 = (Transform)tranObj11;
            UnityEngine.Object.Destroy(((Component)tran11).gameObject);
            UnityRuntimeServices.Update(enumerator12, tran11);
        }
    }

    /// <summary>
    /// Copies the live position and rotation of each world object instance back into its record,
    /// first for every room and then for every corridor of activeFloor. Instances whose gameObject
    /// reads as false keep their stored values. activeFloor must be set before calling.
    /// </summary>
    public virtual void WriteWOIPositions()
    {
        for (int i = 0; i < Extensions.get_length(activeFloor.rooms); i++)
        {
            for (int j = 0; j < activeFloor.rooms[i].worldObjectInstances.length; j++)
            {
                // This truthiness test skips instances that have no spawned gameObject, so their
                // transform is never read.
                if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(activeFloor.rooms[i].worldObjectInstances[j], "gameObject")))
                {
                    RuntimeServices.SetProperty(activeFloor.rooms[i].worldObjectInstances[j], "position", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(activeFloor.rooms[i].worldObjectInstances[j], "gameObject"), "transform"), "position"));
                    RuntimeServices.SetProperty(activeFloor.rooms[i].worldObjectInstances[j], "rotation", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(activeFloor.rooms[i].worldObjectInstances[j], "gameObject"), "transform"), "rotation"));
                }
            }
        }

        for (int k = 0; k < Extensions.get_length(activeFloor.corridors); k++)
        {
            for (int l = 0; l < activeFloor.corridors[k].worldObjectInstances.length; l++)
            {
                if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(activeFloor.corridors[k].worldObjectInstances[l], "gameObject")))
                {
                    RuntimeServices.SetProperty(activeFloor.corridors[k].worldObjectInstances[l], "position", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(activeFloor.corridors[k].worldObjectInstances[l], "gameObject"), "transform"), "position"));
                    RuntimeServices.SetProperty(activeFloor.corridors[k].worldObjectInstances[l], "rotation", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(activeFloor.corridors[k].worldObjectInstances[l], "gameObject"), "transform"), "rotation"));
                }
            }
        }
    }

    /// <summary>
    /// Does the same write-back for enemy markers, storing position and eulerAngles. A marker is
    /// skipped when it is dead, when its nMEInstance reads false, or when that instance's
    /// gameObject reads false.
    /// </summary>
    public virtual void WriteNMEPositions()
    {
        for (int i = 0; i < Extensions.get_length(activeFloor.rooms); i++)
        {
            for (int j = 0; j < activeFloor.rooms[i].worldNMEMarkers.length; j++)
            {
                // The && chain stops at the first failing test, so gameObject is never read from a
                // missing nMEInstance.
                if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(activeFloor.rooms[i].worldNMEMarkers[j], "dead")) && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(activeFloor.rooms[i].worldNMEMarkers[j], "nMEInstance")) && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(activeFloor.rooms[i].worldNMEMarkers[j], "nMEInstance"), "gameObject")))
                {
                    RuntimeServices.SetProperty(activeFloor.rooms[i].worldNMEMarkers[j], "position", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(activeFloor.rooms[i].worldNMEMarkers[j], "nMEInstance"), "gameObject"), "transform"), "position"));
                    RuntimeServices.SetProperty(activeFloor.rooms[i].worldNMEMarkers[j], "eulerAngles", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(activeFloor.rooms[i].worldNMEMarkers[j], "nMEInstance"), "gameObject"), "transform"), "eulerAngles"));
                }
            }
        }

        for (int k = 0; k < Extensions.get_length(activeFloor.corridors); k++)
        {
            for (int l = 0; l < activeFloor.corridors[k].worldNMEMarkers.length; l++)
            {
                if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(activeFloor.corridors[k].worldNMEMarkers[l], "dead")) && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(activeFloor.corridors[k].worldNMEMarkers[l], "nMEInstance")) && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(activeFloor.corridors[k].worldNMEMarkers[l], "nMEInstance"), "gameObject")))
                {
                    RuntimeServices.SetProperty(activeFloor.corridors[k].worldNMEMarkers[l], "position", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(activeFloor.corridors[k].worldNMEMarkers[l], "nMEInstance"), "gameObject"), "transform"), "position"));
                    RuntimeServices.SetProperty(activeFloor.corridors[k].worldNMEMarkers[l], "eulerAngles", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(activeFloor.corridors[k].worldNMEMarkers[l], "nMEInstance"), "gameObject"), "transform"), "eulerAngles"));
                }
            }
        }
    }

    /// <summary>
    /// Makes world the active world, makes sure generatedFloor matches the character's current
    /// floor, and then loads that floor.
    /// </summary>
    public virtual IEnumerator LoadWorld(World world)
    {
        activeWorld = world;
        // On the old-savegame path, a new floor is generated with seed argument 0 for the
        // character's floor index. It overwrites the saved entry in floors, and
        // previousPlayerFloor is set one below; for example, floor 2 gives 1.
        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls,
                    "mustMakeNewFloorForOldSavegame")))
        {
            print("~~Generating new floor for old savegame~~");
            GenerateNewFloor(activeWorld.parameters, RuntimeServices.UnboxInt32((object)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "floor")), 0);
            activeWorld.floors[RuntimeServices.UnboxInt32((object)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "floor"))] = (object)generatedFloor;
            previousPlayerFloor = RuntimeServices.UnboxInt32((object)RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "floor"), 1));
            // The coroutine yields until the end of the frame before loading the replacement
            // floor.
            yield return (object)new WaitForEndOfFrame();
        }
        else if (activeWorld.floors[characterData.activeCharacter.floor] != generatedFloor)
        {
            // the layout's grids are the generator's (not saved): made again from the seed; the floor itself is the saved one
            GenerateNewFloor(activeWorld.parameters, characterData.activeCharacter.floor, ((Floor)activeWorld.floors[characterData.activeCharacter.floor]).seed);
        }
        // This runs after either branch. When the stored floor already is generatedFloor, nothing
        // is regenerated and the floor is loaded as it is.
        yield return (object)StartCoroutine_Auto(LoadActiveFloor(ascending: true));
    }

    /// <summary>
    /// Replaces the current floor with a freshly generated one (seed argument 0) and loads it. The
    /// floor number comes from previousPlayerFloor when that is -1 or more; otherwise it comes from
    /// the character's floor.
    /// </summary>
    public virtual IEnumerator MakeNewFloorBecauseError(bool doingDeathRestart)
    {
        print(">>Generating new floor because error<< floor = " + UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "floor") + ", deathrestart = " + doingDeathRestart);
        int flAct = RuntimeServices.UnboxInt32((object)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "floor"));
        // For example, previousPlayerFloor 2 gives floor 3 and -1 gives floor 0, while
        // startingNewGame or a death restart forces floor 0.
        if (previousPlayerFloor >= -1)
        {
            flAct = previousPlayerFloor + 1;
            print("PREVIOUS FLOOR WAS " + previousPlayerFloor + " , NEW FLOOR IS THEREFOR " + flAct);
            if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls,
                        "startingNewGame")) || doingDeathRestart)
            {
                flAct = 0;
                print("STARTING NEW GAME OR DOING DEATH RESTART. FLOOR NUMBER IS 0");
            }
        }
        else if (flAct > 0 || !doingDeathRestart && flAct == 0)
        {
            // This branch is reached when previousPlayerFloor is below -1 and the character's
            // floor is above 0, or is 0 without a death restart. It advances one floor unless a
            // new game is starting; for example, floor 2 becomes 3. A negative floor, or 0 on a
            // death restart, is used unchanged.
            if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls,
                        "startingNewGame")))
            {
                flAct++;
            }
        }
        GenerateNewFloor(activeWorld.parameters, flAct, 0);
        // The new floor is stored at the character's current floor index clamped to at least 0,
        // not at flAct. An empty floors list gets it appended instead.
        if (activeWorld.floors.length > 0)
        {
            activeWorld.floors[Mathf.Max(RuntimeServices.UnboxInt32((object)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "floor")), 0)] = (object)generatedFloor;
        }
        else
        {
            activeWorld.floors.Push(generatedFloor);
        }
        yield return (object)new WaitForEndOfFrame();
        yield return (object)StartCoroutine_Auto(LoadActiveFloor(ascending: true));
    }

    /// <summary>
    /// This plain void entry point starts MakeNewFloorBecauseError as a coroutine and returns.
    /// StartCoroutine runs the coroutine up to its first yield right away, so the floor is
    /// generated and stored before this returns, while LoadActiveFloor runs in later frames.
    /// </summary>
    public virtual void MakeNewFloorBecauseErrorExtra(bool doingDeathRestart)
    {
        StartCoroutine_Auto(MakeNewFloorBecauseError(doingDeathRestart));
    }

    /// <summary>
    /// Moves the player to playerStartPosition in three separate writes of transform.position, in
    /// the order x, z, then y. The y value is set 6.9405 above the stored start height.
    /// </summary>
    public virtual void PutPlayerOnStartPos()
    {
        var x = player.transform.position;
        x.x = (float)(object)playerStartPosition.x;
        player.transform.position = x;
        var z = player.transform.position;
        z.z = (float)(object)playerStartPosition.z;
        player.transform.position = z;

        var y = player.transform.position;
        y.y = (float)(object)(playerStartPosition.y + 6.9405f);
        player.transform.position = y;
    }
}
