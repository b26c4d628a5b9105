/*
 * Judges items that land in the altar's trigger and answers with notices, punishment or spawned
 * rewards. Start finds GlobalGameControls, then Initiate waits half a second and caches
 * messageText, characterData and itemFunctions from it; every other method reaches these by name
 * at runtime. OnTriggerEnter sorts a layer-15 Pickupable by its item's type and tier. Type 25 is
 * refused and pushed back out. Type 19 goes to PotionReward or Punish, and other items go to
 * Decurse, Punish or Reward. The reward coroutines spawn at spawner, facing spawner.forward, and
 * switch the altar's own collider off for downtime seconds.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

[Serializable]
public class Altar : MonoBehaviour
{
    public Altar()
    {
        // Seconds the altar's collider stays disabled after a reward or decurse before it accepts
        // another item.
        downtime = 0.75f;
    }

    public virtual void Start()
    {
        // A GameObject named GlobalFunctions must exist when Start runs; otherwise Find returns
        // null and the GetComponent call throws.
        globalGameControls = ((GlobalGameControls)(GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls))));

        StartCoroutine(Initiate());
    }

    public virtual IEnumerator Initiate()
    {
        // Until this wait ends, messageText, characterData and itemFunctions are still unset, so
        // anything that uses them earlier reaches null components.
        yield return new WaitForSeconds(0.5f);
        messageText = (Component)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(globalGameControls, "messageText"), typeof(Component));
        characterData = (Component)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(globalGameControls, "characterData"), typeof(Component));
        itemFunctions = (Component)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(globalGameControls, "itemFunctions"), typeof(Component));
    }

    public virtual void Interact()
    {
        UnityRuntimeServices.Invoke(messageText, "SpawnNoticeText", new object[]{"PLACE AN ITEM ON THE ALTAR AND AWAIT JUDGEMENT.", ((int)200)}, typeof(MonoBehaviour));
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        // Only objects on layer 15 that carry a Pickupable are judged; anything else entering the
        // trigger is ignored here.
        if (other.gameObject.layer == 15 && other.gameObject.GetComponent(typeof(Pickupable)))
        {
            Component otherPickupScript = (Pickupable)other.gameObject.GetComponent(typeof(Pickupable));
            Item otherItem = (Item)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(otherPickupScript, "item"), typeof(Item));
            // Type 25 items are never consumed: they get a notice and an impulse back out along
            // spawner.forward.
            if (otherItem.type != 25)
            {
                if (otherItem.type == 19)
                {
                    Instantiate(despawnParticles, other.transform.position, Quaternion.identity);
                    // Tier 1 is punished; any other tier starts PotionReward with that tier, so
                    // tier 3, for example, asks for a potion of tier 2.
                    if (otherItem.tier == 1)
                    {
                        Punish();
                    } else
                    {
                        StartCoroutine(PotionReward(otherItem.tier));
                    }

                    // The item is removed after the reaction has started; StartCoroutine runs each
                    // reward up to its first yield before this line.
                    UnityRuntimeServices.Invoke(otherPickupScript, "RemoveThis", new object[]{}, typeof(MonoBehaviour));
                } else
                {
                    Instantiate(despawnParticles, other.transform.position, Quaternion.identity);
                    // An item whose first skill has x 5 and y 10 goes to Decurse instead and is
                    // not removed, because Decurse moves and relaunches that same object.
                    if (otherItem.skills != null && otherItem.skills.length > 0 && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(otherItem.skills[0], "x"), 5) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(otherItem.skills[0], "y"), 10))
                    {
                        StartCoroutine(Decurse(other.gameObject));
                    } else
                    {
                        // Only tier 1 leads to Punish; tier 5 and every other tier reach Reward,
                        // and Reward itself branches on the tier.
                        if (otherItem.tier == 1 || otherItem.tier == 5)
                        {
                            if (otherItem.tier == 5)
                            {
                                StartCoroutine(Reward(otherItem.tier));
                            } else
                            {
                                Punish();
                            }
                        } else
                        {
                            StartCoroutine(Reward(otherItem.tier));
                        }

                        UnityRuntimeServices.Invoke(otherPickupScript, "RemoveThis", new object[]{}, typeof(MonoBehaviour));
                    }
                }
            } else
            {
                // Guarded because messageText is still null during the first half second after
                // Start.
                if (messageText)
                {
                    UnityRuntimeServices.Invoke(messageText, "SpawnNoticeText", new object[]{"YOU WILL NEED THIS.", ((int)120)}, typeof(MonoBehaviour));
                }

                // Impulse of 70 along the spawner's facing, applied to the rigidbody of whatever
                // GetGO returns from the item's Pickupable.
                Vector3 pushForward = spawner.forward;
                pushForward *= 70;
                UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.Invoke(otherPickupScript, "GetGO", new object[]{}, typeof(MonoBehaviour)), "rigidbody"), "AddForce", new object[]{pushForward, ForceMode.Impulse}, typeof(MonoBehaviour));
            }
        }
    }

    public virtual void OnTriggerStay(Collider other)
    {
        // Restarts objects that came to rest inside the trigger, so refused items cannot stay on
        // the altar; only gravity-enabled layer-15 rigidbodies are affected.
        if (other.rigidbody && other.gameObject.layer == 15 && other.rigidbody.useGravity)
        {
            // A squared speed under 0.1 means a speed below about 0.32 units per second.
            if (other.rigidbody.velocity.sqrMagnitude < 0.1f)
            {
                other.rigidbody.AddForce(spawner.forward * 70, ForceMode.Impulse);
            }
        }
    }

    /// <summary>
    /// Punish shows a notice and calls ReceiveJudgement; the caller removes the item.
    /// </summary>
    public virtual void Punish()
    {
        UnityRuntimeServices.Invoke(messageText, "SpawnNoticeText", new object[]{"YOU ARE PUNISHED FOR YOUR INSOLENCE.", ((int)200)}, typeof(MonoBehaviour));
        UnityRuntimeServices.Invoke(characterData, "ReceiveJudgement", new object[]{}, typeof(MonoBehaviour));
    }

    public virtual IEnumerator Reward(int tier)
    {
        // With its own collider off, the altar gets no further trigger events until downtime
        // passes and the coroutine turns it back on.
        gameObject.collider.enabled = false;

        UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(globalGameControls, "invulAudioSource"), "PlayOneShot", new object[]{UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "altarGong")}, typeof(MonoBehaviour));

        // Tier 2 spawns a random potion, and tier 5 spawns a cluster with arguments 3 and 2. Any
        // other tier gets a single spawn with tier minus one, so tier 4 passes 3.
        if (tier == 2)
        {
            UnityRuntimeServices.Invoke(messageText, "SpawnNoticeText", new object[]{"YOU ARE REWARDED FOR YOUR DEVOTION.", ((int)200)}, typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke(itemFunctions, "SpawnRandomPotion", new object[]{spawner.position, spawner.forward}, typeof(MonoBehaviour));
        } else if (tier == 5)
        {
            UnityRuntimeServices.Invoke(messageText, "SpawnNoticeText", new object[]{"YOU ARE REWARDED GREATLY FOR YOUR DEVOTION.", ((int)200)}, typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke(itemFunctions, "SpawnRandomCluster", new object[]{spawner.position, spawner.forward, ((int)3), ((int)2)}, typeof(MonoBehaviour));
        } else
        {
            UnityRuntimeServices.Invoke(messageText, "SpawnNoticeText", new object[]{"YOU ARE REWARDED FOR YOUR DEVOTION.", ((int)200)}, typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke(itemFunctions, "SpawnRandomSingle", new object[]{spawner.position, spawner.forward, ((int)2), ((int)(tier - 1))}, typeof(MonoBehaviour));
        }

        yield return new WaitForSeconds(downtime);
        gameObject.collider.enabled = true;
    }

    public virtual IEnumerator Decurse(GameObject other)
    {
        UnityRuntimeServices.Invoke(messageText, "SpawnNoticeText", new object[]{"YOUR REQUEST HAS BEEN GRANTED.", ((int)200)}, typeof(MonoBehaviour));
        gameObject.collider.enabled = false;

        UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(globalGameControls, "invulAudioSource"), "PlayOneShot", new object[]{UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "blessedWeaponProc")}, typeof(MonoBehaviour));

        // The item is read again from the object's Pickupable; damageMin and damageMax take
        // accuracy and recoil, cut to whole numbers by the int casts.
        Item otherItem = ((Pickupable)other.GetComponent(typeof(Pickupable))).item;
        otherItem.damageMin = ((int)otherItem.accuracy);
        otherItem.damageMax = ((int)otherItem.recoil);
        // Setting y to 12 means the skill no longer matches the x 5, y 10 test in OnTriggerEnter,
        // so the same item is not decursed twice.
        RuntimeServices.SetProperty(otherItem.skills[0], "y", 12);
        // The collider's grandparent is moved to the spawner and thrown with an impulse of 150, so
        // that grandparent must exist and have a rigidbody.
        other.transform.parent.parent.position = spawner.position;
        other.transform.parent.parent.gameObject.rigidbody.AddForce(spawner.forward * 150, ForceMode.Impulse);

        yield return new WaitForSeconds(downtime);
        gameObject.collider.enabled = true;
    }

    public virtual IEnumerator PotionReward(int tier)
    {
        gameObject.collider.enabled = false;

        UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(globalGameControls, "invulAudioSource"), "PlayOneShot", new object[]{UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "altarGong")}, typeof(MonoBehaviour));

        UnityRuntimeServices.Invoke(messageText, "SpawnNoticeText", new object[]{"YOU ARE REWARDED FOR YOUR DEVOTION.", ((int)200)}, typeof(MonoBehaviour));
        // The tier passed on is one below the item's tier; for example, tier 2 asks for a potion
        // of tier 1.
        UnityRuntimeServices.Invoke(itemFunctions, "SpawnRandomPotionOfTier", new object[]{((int)(tier - 1)), spawner.position, spawner.forward}, typeof(MonoBehaviour));

        yield return new WaitForSeconds(downtime);
        gameObject.collider.enabled = true;
    }

    private float downtime;
    public GameObject despawnParticles;
    private Component globalGameControls;
    private Component messageText;
    private Component itemFunctions;
    private Component characterData;
    /// <summary>
    /// Supplies the position and the facing for every spawn and push this altar makes.
    /// </summary>
    public Transform spawner;
}
