using System;
using UnityEngine;

// The pressure plate of a trap (tag "trapTrigger"): stepping on it, by the player or an enemy, sets the trap off.
[Serializable]
public class TrapTrigger : MonoBehaviour
{
	public GameObject trap;

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == 9) Trigger();
	}

	public virtual void Trigger()
	{
		trap.SendMessage("Trigger");
	}
}
