using System;
using UnityEngine;

// A breakable prop (its colliders carry DestructibleForCollider): blows, shots (when it takes projectile
// damage) and hard physical hits take its hit points, and at zero it is replaced by its broken version.
[Serializable]
public class DestructibleUniversal : MonoBehaviour
{
    public float hP = 10f;
    public bool takeProjectileDamage = true;
    public float physicsHitDmgMulti = 0.01f;
    public GameObject brokenPrefab;
    public AudioClip[] hitSounds = new AudioClip[0];
    public AudioSource audioSource;

    private bool broken;

    public virtual void TakeDmg(float dmg)
    {
        // After breaking, further hits are ignored, so Break and its broken copy happen only once.
        if (broken)
        {
            return;
        }
        if (hitSounds.Length > 0)
        {
            // audioSource must be set whenever hit sounds are given.
            audioSource.PlayOneShot(hitSounds[UnityEngine.Random.Range(0, hitSounds.Length)]);
        }
        hP -= dmg;
        if (hP <= 0)
        {
            Break();
        }
    }

    public virtual void TakePhysicsHit(float sqrVelocity)
    {
        // The argument is the squared speed: at the default 0.01, a hit at speed 20 (400) does 4
        // damage.
        TakeDmg(sqrVelocity * physicsHitDmgMulti);
    }

    public virtual void Break()
    {
        broken = true;
        GameObject brokenGO = (GameObject)Instantiate(brokenPrefab, transform.position, transform.rotation);
        // The broken version takes this object's place under the same parent.
        brokenGO.transform.parent = transform.parent;
        Destroy(gameObject);
    }
}
