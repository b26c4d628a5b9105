/*
 * While inGameControls is true, casts two rays each frame from the centre of the main camera's
 * view, up to range. The itemMask hit goes to static hitItem, and the hit against the inverted
 * layerMask goes to static hitObject, so other scripts can read the latest targets without a
 * reference. Interactable targets show the spinning gearDot, and others show staticDot. Pressing
 * Interact on an allowed target calls that target's InteractionHandler.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

[Serializable]
public class InteractionRaycast : MonoBehaviour
{
    public InteractionRaycast()
    {
        itemMask = 32772;
        itemPickupableSpriteMask = 4;
        // Awake inverts this with ~, so the ray actually tests the bitwise complement of this
        // value.
        layerMask = -16644064;
        gearDotSpeed = 20f;
        yesCan = true;
    }

    public virtual void Awake()
    {
        // GlobalGameControls must sit on this same GameObject. range is read only once here, so
        // later changes to interactionRange do not reach the rays.
        globalGameControls = (GlobalGameControls)(((Component)(this)).GetComponent(typeof(GlobalGameControls)));
        range = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(globalGameControls, "interactionRange"));
        layerMask = ~layerMask;
    }

    public virtual void Update()
    {
        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls, "inGameControls")))
        {
            // The screen centre is cut to whole pixels, and the same centre ray is built again
            // below for the interaction cast.
            itemRay = Camera.main.ScreenPointToRay(new Vector3(((int)(Screen.width / 2)), ((int)(Screen.height / 2)), 0));
            if (Physics.Raycast(itemRay, out itemRayHit, range, itemMask))
            {
                hitItem = itemRayHit.transform.gameObject;
            }
            else
            {
                hitItem = null;
            }

            interactionRay = Camera.main.ScreenPointToRay(new Vector3(((int)(Screen.width / 2)), ((int)(Screen.height / 2)), 0));
            if (Physics.Raycast(interactionRay, out interactionHit, range, layerMask))
            {
                hitObject = interactionHit.transform.gameObject;
                // A target counts as interactable when tagged use or on layer 15.
                if (hitObject.CompareTag("use") || hitObject.layer == 15)
                {
                    // For a target with a ConsumeScript, characterData's CanConsumeCorpse decides;
                    // every other interactable target is allowed.
                    if (((ConsumeScript)hitObject.GetComponent(typeof(ConsumeScript))))
                    {
                        yesCan = RuntimeServices.UnboxBoolean(UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(globalGameControls, "characterData"), "CanConsumeCorpse", new object[]{}, typeof(MonoBehaviour)));
                    } else
                    {
                        yesCan = true;
                    }

                    if (yesCan)
                    {
                        staticDot.SetActive(false);
                        gearDot.SetActive(true);
                        // Spins the gear by gearDotSpeed degrees per second about z; at 20, that
                        // is one degree every 0.05 seconds.
                        gearDot.transform.Rotate(0, 0, gearDotSpeed * Time.deltaTime);
                        // Needs the button pressed this frame and an InteractionHandler on the hit
                        // object; without a handler the gear still shows, but nothing is called.
                        if (Input.GetButtonDown("Interact") && ((InteractionHandler)hitObject.GetComponent(typeof(InteractionHandler))))
                        {
                            ((InteractionHandler)hitObject.GetComponent(typeof(InteractionHandler))).Interact();
                        }
                    } else
                    {
                        staticDot.SetActive(true);
                        gearDot.SetActive(false);
                    }
                } else
                {
                    staticDot.SetActive(true);
                    gearDot.SetActive(false);
                }
            } else
            {
                hitObject = null;
                // The dots are reset only while dot is active in the hierarchy; otherwise they
                // keep their previous state.
                if (dot.activeInHierarchy)
                {
                    staticDot.SetActive(true);
                    gearDot.SetActive(false);
                }
            }
        }
    }

    public virtual void MultiCast()
    {
        // Reuses the itemRay from the last Update and stores every hit on
        // itemPickupableSpriteMask; RaycastAll does not sort hits by distance.
        allHits = Physics.RaycastAll(itemRay, range, itemPickupableSpriteMask);
    }

    public virtual bool InRange()
    {
        // Compares the stored distance from the latest interaction ray with range.
        return interactionHit.distance <= range;
    }

    [NonSerialized]
    public static Ray interactionRay;
    [NonSerialized]
    public static RaycastHit interactionHit;
    [NonSerialized]
    public static Ray itemRay;
    [NonSerialized]
    public static RaycastHit itemRayHit;
    private int itemMask;
    private int itemPickupableSpriteMask;
    private int layerMask;
    private float range;
    public GameObject dot;
    public GameObject staticDot;
    public GameObject gearDot;
    public float gearDotSpeed;
    private Component globalGameControls;
    [NonSerialized]
    public static GameObject hitItem;
    [NonSerialized]
    public static GameObject hitObject;
    private int r;
    private bool yesCan;
    private int currentIndex;
    private RaycastHit[] allHits;
}
