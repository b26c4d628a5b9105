using System;
using UnityEngine;

// The bomb a bomber skull drops: it falls to the floor (or onto the player) and bursts into an acid puddle.
[Serializable]
public class SkullAcidBomb : MonoBehaviour
{
    public WorldFunctions worldFunctions;

    public GameObject acidPuddlePrefab;

    public float fallSpeed = 300f;

    private float groundY;

    private bool burst;

    public virtual void Start()
    {
        // worldFunctions must be set before Start runs; SkullBehaviour sets it right after
        // Instantiate. The ground height is fixed here, at spawn.
        groundY = worldFunctions.GetWorldGroundY(transform.position);
    }

    public virtual void Update()
    {
        transform.position = transform.position + Vector3.down * fallSpeed * Time.deltaTime;
        if (transform.position.y <= groundY)
        {
            Burst();
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 9)
        {
            Burst();
        }
    }

    public virtual void Burst()
    {
        // Guards against bursting twice, for example when the bomb falls below ground and touches
        // the player in the same frame.
        if (burst)
        {
            return;
        }
        burst = true;
        // The puddle is placed at ground height rather than at the bomb, so a burst on the player
        // still lands on the floor. It gets a random turn about Y.
        GameObject puddle = (GameObject)Instantiate(acidPuddlePrefab, new Vector3(transform.position.x, groundY, transform.position.z), Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0));
        puddle.transform.parent = transform.parent;
        Destroy(gameObject);
    }
}
