/*
 * Hurts the player repeatedly while they stay inside this trigger. Enter and exit events on layer
 * 9 set a flag. Each trigger-stay step then calls TakeAcidTouchHit by name on the CharacterData
 * component that Start fetches.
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

    /// <summary>
    /// This runs for any collider that stays inside, so the flag decides whether a hit is sent, not
    /// the collider.
    /// </summary>
    public virtual void OnTriggerStay()
    {
        if (playerIsIn)
        {
            UnityRuntimeServices.Invoke(characterData, "TakeAcidTouchHit", new object[0], typeof(MonoBehaviour));
        }
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 9) //Player
            playerIsIn = false;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 9) //Player
            playerIsIn = true;
    }

    public virtual void Main()
    {
    }
}
