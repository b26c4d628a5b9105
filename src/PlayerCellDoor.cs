/*
 * Releases the broom to fall once the door spins faster than 1 rad/s, then removes this watcher.
 */
using UnityEngine;

[System.Serializable]
public class PlayerCellDoor : MonoBehaviour
{
	public Rigidbody broomRB;
	public Rigidbody thisRB;

	public virtual void Update()
	{
		if (thisRB.angularVelocity.sqrMagnitude > 1)
		{
			broomRB.isKinematic = false;
			broomRB.useGravity = true;
			Destroy(this);
		}
	}
}
