/*
 * On Interact, spawns one randomized item through the ItemFunctions on globalFunctions, which must
 * be assigned before Start runs.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Random = UnityEngine.Random;

[Serializable]
public class SpawnRandomComponent : MonoBehaviour
{
    public virtual void Start()
    {
        itemFunctions = (ItemFunctions)(globalFunctions.GetComponent(typeof(ItemFunctions)));
    }

    public virtual void Interact()
    {
        // Offsets x by 30 to 130 and z by 0 to -100, leaving y unchanged; for example, draws of 50
        // and 20 move the spot by (50, 0, -20).
        pos = transform.position + new Vector3(Random.Range(30f, 130f), 0, -Random.Range(0f, 100f));
        // The integer Random.Range excludes its upper bound, so the componentTypes index runs from
        // 0 to length - 1 and the second argument runs from 1 to 4. CreateRandomized builds the
        // item, and Spawn places it at pos.
        UnityRuntimeServices.Invoke(itemFunctions, "Spawn", new object[]{pos, UnityRuntimeServices.Invoke(itemFunctions, "CreateRandomized", new object[]{RuntimeServices.GetSlice(itemFunctions, "componentTypes", new object[]{Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(itemFunctions, "componentTypes"), "length")))}), Random.Range(1, 5)}, typeof(MonoBehaviour))}, typeof(MonoBehaviour));
    }

    public GameObject globalFunctions;
    private Component itemFunctions;
    private Vector3 pos;
}
