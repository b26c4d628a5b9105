/*
 * Passes a player's interaction on to the component in iScriptActual and then calls BreakHintUse
 * on the GlobalGameControls found in Awake.
 */
using System;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

[Serializable]
public class InteractionHandler : MonoBehaviour
{
    public virtual void Awake()
    {
        globalGameControls = ((GlobalGameControls)(GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls))));
    }

    public virtual void Interact()
    {
        // Called by name at runtime, so iScriptActual can be any component with a public Interact
        // method, such as Altar, UseStairs or SpawnRandomComponent.
        UnityRuntimeServices.Invoke(iScriptActual, "Interact", new object[]{}, typeof(MonoBehaviour));
        UnityRuntimeServices.Invoke(globalGameControls, "BreakHintUse", new object[]{}, typeof(MonoBehaviour));
    }

    public Component iScriptActual;
    private Component globalGameControls;
}
