/*
 * While any collider is inside this trigger, each stay step calls TakeAcidTouchHit on the
 * CharacterData component of the GlobalFunctions object. Entering and exiting set and clear the
 * flag that gates the call. The handlers take no collider parameter, so any collider counts.
 */
using System;
using Boo.Lang.Runtime;

using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AcidTouch : MonoBehaviour
{
    private UnityEngine.Component characterData;

    private bool playerIsIn;

    public virtual void Start()
    {
        characterData = (CharacterData)GameObject.Find("GlobalFunctions").GetComponent(typeof(CharacterData));
    }

    public virtual void OnTriggerStay()
    {
        if (playerIsIn)
        {
            UnityRuntimeServices.Invoke(characterData, "TakeAcidTouchHit", new object[0], typeof(MonoBehaviour));
        }
    }

    public virtual void OnTriggerExit()
    {
        playerIsIn = false;
    }

    public virtual void OnTriggerEnter()
    {
        playerIsIn = true;
    }

    public virtual void Main()
    {
    }
}
