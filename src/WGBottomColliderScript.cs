/*
 * Handles bodies hitting this collider. Layer-15 objects not tagged crps move 25 units below the
 * Player's current position. Layer-14 objects whose rigidbody uses gravity are destroyed.
 */
using UnityEngine;

[System.Serializable]
public class WGBottomColliderScript : MonoBehaviour {


	private Transform playerTransform;
	public void Start () {
		playerTransform = GameObject.Find("Player").transform;
	}
	
	public void OnCollisionEnter (Collision c) {
		if (c.transform.gameObject.layer == 15) {
			if (((c.rigidbody).gameObject.CompareTag("crps")))
				return;
			c.transform.position = playerTransform.position - Vector3.up * 25;
		} else if (c.gameObject.layer == 14) {
			// Without this check, reading useGravity below would throw on collisions that have no
			// rigidbody.
			if ((!(bool )c.rigidbody))
				return;
			if ((c.rigidbody).useGravity)
				Destroy(c.gameObject);
		}
	}
}
