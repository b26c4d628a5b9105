using System;
using System.Collections;
using UnityEngine;

// The scraping sound of a loose object while something pushes it: it plays while the object moves.
[Serializable]
public class PhysicsSound : MonoBehaviour
{
	public AudioSource pushAudio;
	public float minPushSpeed = 1f;

	private bool pushing;

	public virtual IEnumerator DoPushSound()
	{
		// Only one sound loop runs at a time; a call while it plays returns at once.
		if (pushing) yield break;
		pushing = true;
		pushAudio.loop = true;
		pushAudio.Play();
		// One physics step passes before the speed check, so the push has had time to move the
		// body.
		yield return new WaitForFixedUpdate();
		// Squared speeds are compared. The loop ends when the speed falls below minPushSpeed or
		// StopPushSound clears pushing.
		while (pushing && rigidbody.velocity.sqrMagnitude >= minPushSpeed * minPushSpeed)
		{
			yield return new WaitForFixedUpdate();
		}
		StopPushSound();
	}

	public virtual void StopPushSound()
	{
		pushing = false;
		pushAudio.Stop();
	}
}
