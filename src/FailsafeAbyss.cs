/*
 * While any collider on layer 9 stays in this trigger, PutPlayerOnStartPos is called on wF every
 * physics step.
 */
using UnityEngine;

[System.Serializable]
public class FailsafeAbyss : MonoBehaviour {

	public WorldFunctions wF;

	public void OnTriggerStay (Collider other) {
		if (other.gameObject.layer == 9)
			wF.PutPlayerOnStartPos();
	}
}
