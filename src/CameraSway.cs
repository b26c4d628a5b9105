/*
 * Turns the movement axes into a local direction each frame, zero while in-game controls are off,
 * and hands the same vector to Steps. It also drives two camera rotators. Shake jitters
 * shakeRotator with strength that fades over shakeDuration. RecoilBob tips recoilRotator up, and
 * Update eases it back down. The shaking flag stops two shakes from running at once. ResetRotators
 * zeroes both rotators.
 */
using UnityEngine;
using System.Collections;

// Sits on the player. Reads the movement input (inputLocalDirection, in the player's own frame) and moves
// the camera's rotators: a shake when the player is hurt, a bob up and back down when a spell recoils.
[System.Serializable]
public class CameraSway : MonoBehaviour
{
	public Transform shakeRotator;
	public Transform recoilRotator;
	public float shakeDuration = 0.3f;
	public float shakeAngle = 4;
	public float maxRecoilAngle = 30;
	[System.NonSerialized]
	public Vector3 inputLocalDirection;
	private float recoilAngle;
	private float recoilRecovery;
	private bool shaking;

	public virtual void Update()
	{
		inputLocalDirection = GlobalGameControls.inGameControls ? new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) : Vector3.zero;
		Steps.inputLocalDirection = inputLocalDirection;
		if (recoilAngle > 0)
		{
			// The *60 makes recovery a fraction of maxRecoilAngle per 60 fps frame; recovery 0.1,
			// max 30, dt 1/60 gives 3 degrees a frame, so a full 30 degree bob is gone in 10
			// frames.
			recoilAngle = Mathf.Max(recoilAngle - recoilRecovery * maxRecoilAngle * Time.deltaTime * 60, 0);
			if (recoilRotator) recoilRotator.localEulerAngles = new Vector3(-recoilAngle, 0, 0);
		}
	}

	public virtual void StartShake()
	{
		if (!shaking) StartCoroutine(Shake());
	}

	public virtual IEnumerator Shake()
	{
		shaking = true;
		float t = 0;
		while (t < shakeDuration)
		{
			float strength = shakeAngle * (1 - t / shakeDuration);
			if (shakeRotator) shakeRotator.localEulerAngles = new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), Random.Range(-strength, strength));
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		if (shakeRotator) shakeRotator.localRotation = Quaternion.identity;
		shaking = false;
	}

	public virtual void RecoilBob(float amount, float recovery)
	{
		// Stacked recoils add up but stop at the cap: 20 degrees plus amount 0.5 times 30 gives
		// min(35, 30) = 30.
		recoilAngle = Mathf.Min(recoilAngle + amount * maxRecoilAngle, maxRecoilAngle);
		recoilRecovery = recovery;
		if (recoilRotator) recoilRotator.localEulerAngles = new Vector3(-recoilAngle, 0, 0);
	}

	public virtual void ResetRotators()
	{
		// Stopping coroutines can cut Shake off before its own flag reset, so shaking is cleared
		// here or StartShake would never run again.
		StopAllCoroutines();
		shaking = false;
		recoilAngle = 0;
		if (shakeRotator) shakeRotator.localRotation = Quaternion.identity;
		if (recoilRotator) recoilRotator.localRotation = Quaternion.identity;
	}
}
