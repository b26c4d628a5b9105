using UnityEngine;
using System.Collections;

// Where Ava stands in the ending: EnterBossArea walks her to bossAreaSpot in walkTime seconds.
[System.Serializable]
public class AvaPosAndRot : MonoBehaviour {
	public Transform bossAreaSpot;
	public float walkTime = 2;
	
	public virtual IEnumerator EnterBossArea () {
		Vector3 startPos = transform.position;
		Quaternion startRot = transform.rotation;
		float t = 0;
		while (t < walkTime) {
			transform.position = Vector3.Lerp(startPos, bossAreaSpot.position, t / walkTime);
			transform.rotation = Quaternion.Slerp(startRot, bossAreaSpot.rotation, t / walkTime);
			yield return null;
			// Time is added after the yield, so the first frame starts exactly at startPos.
			t += Time.deltaTime;
		}
		// The loop ends before t reaches walkTime, so this snap finishes the walk. A walkTime of 0
		// skips the loop and she jumps there at once.
		transform.position = bossAreaSpot.position;
		transform.rotation = bossAreaSpot.rotation;
	}
}
