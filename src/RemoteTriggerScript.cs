using UnityEngine;

// Sits on a world object that another one switches from afar (a world object instance's triggeredWOIs,
// ChestBaseScript.TriggerWOIs): Trigger switches it off once (a turret whose fusebox is broken, a gate that opens).
[System.Serializable]
public class RemoteTriggerScript : MonoBehaviour
{
	public bool triggered;

	public virtual void Trigger()
	{
		// triggered stays true, so a later call does nothing even if the object is active again.
		if (triggered)
			return;
		triggered = true;
		gameObject.SetActive(false);
	}
}
