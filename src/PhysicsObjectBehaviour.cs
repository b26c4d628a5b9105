using UnityEngine;

// A loose physics object (crate, barrel, pot). A destructible one takes damage from blows, shots and
// explosions and breaks into its broken version at zero hit points. A thrown one (by the kinetic grab)
// is being thrown until it hits something.
[System.Serializable]
public class PhysicsObjectBehaviour : MonoBehaviour
{
	public bool destructible;
	public float hP = 10f;
	public GameObject brokenPrefab;
	public bool beingThrown;

	protected bool broken;

	public virtual void TakeDmg(float dmg)
	{
		// After the first break, further damage before Destroy takes effect cannot break the
		// object again.
		if (!destructible || broken)
		{
			return;
		}
		hP -= dmg;
		// Example: 10 hP taking 4 per hit breaks on the third hit.
		if (hP <= 0)
		{
			Break();
		}
	}

	public virtual void Break()
	{
		broken = true;
		if (brokenPrefab)
		{
			GameObject brokenGO = (GameObject)Instantiate(brokenPrefab, transform.position, transform.rotation);
			// The broken version takes the same parent as the whole object.
			brokenGO.transform.parent = transform.parent;
		}
		Destroy(gameObject);
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		beingThrown = false;
	}
}
