/*
 * Slides a corpse backward along its local forward axis by displacement units over displaceTime
 * seconds. At the same time it plays a random stab sound at a random pitch and removes the
 * AudioSource once the clip ends. Start launches both coroutines together.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;

using UnityEngine;
using UnityScript.Lang;
using Random = UnityEngine.Random;

[Serializable]
public class SpikedCorpseDisplacer : MonoBehaviour
{
    public float displacement = 2f;

    public float displaceTime = 0.5f;

    private AudioSource audioSource;

    public UnityEngine.Vector3 displaceDirection;

    public virtual void Start()
    {
        audioSource = (AudioSource)GetComponent(typeof(AudioSource));
        StartCoroutine(PlaySound());
        StartCoroutine(Displace());
    }

    public virtual IEnumerator Displace()
    {
        float t = default(float);
        t = 0f;
        while (t < displaceTime)
        {
            yield return new UnityEngine.WaitForEndOfFrame();
            // Each frame moves deltaTime divided by displaceTime of the total, so 2 units over 0.5
            // s is 4 units per second. The last frame can push slightly past the total.
            transform.Translate(-UnityEngine.Vector3.forward * (Time.deltaTime / displaceTime) * displacement);
            t += Time.deltaTime;
        }
    }

    public virtual IEnumerator PlaySound()
    {
        UnityEngine.Component gGC = (GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls));
        // The clip is picked at a random index from the stab array on the global sounds object,
        // found through dynamic property lookups.
        AudioClip clip = (AudioClip)RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(gGC, "sounds"), "stab", new object[] { Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(gGC, "sounds"), "stab"), "length"))) });
        audioSource.pitch = Random.Range(0.85f, 1.15f);
        audioSource.PlayOneShot(clip);
        yield return new WaitForSeconds(clip.length);
        Destroy(audioSource);
    }

    public virtual void Main()
    {
    }
}
