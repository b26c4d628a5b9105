/*
 * Begins the spider boss fight when anything enters or stays in this room's trigger. It destroys
 * the trigger collider, starts the boss's FallBackDown coroutine, plays the door sound, then
 * drives doorIn's local y rotation to 0 over 0.33 seconds.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections;

[Serializable]
public class SpiderBossRoom : MonoBehaviour
{
	public SpiderBossBehaviour sBB;

	public Collider coll;

	public Transform doorIn;

	public AudioSource doorInAudio;

	private bool alreadyGoing;

	public SpiderBossRoom()
	{
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		StartBoss();
	}

	public virtual void OnTriggerStay(Collider other)
	{
		StartBoss();
	}

	public virtual void StartBoss()
	{
		StartCoroutine_Auto(StartBossActual());
	}

	public virtual IEnumerator StartBossActual() {
		UnityEngine.Object.Destroy(coll);
		// Destroy only takes effect at the end of the frame, so enter and stay can both start this
		// coroutine. alreadyGoing makes every run after the first do nothing past the Destroy
		// call.
		if (!alreadyGoing) {
			alreadyGoing = true;
			StartCoroutine_Auto(sBB.FallBackDown(true));
			doorInAudio.Play();
			float startAngle = doorIn.localEulerAngles.y;
			float t = default(float);
			float time = 0.33f;
			for (t = 0; t < time; t += UnityEngine.Time.deltaTime)
			{
				Vector3 c = doorIn.localEulerAngles;
				// Each frame starts again from the stored startAngle rather than the current
				// angle. The step limit t/time grows from 0 toward 1.
				c.y = Mathf.MoveTowards(startAngle, 0, t / time);
				doorIn.localEulerAngles = c;
				yield return new WaitForEndOfFrame();
			}
			Vector3 e = doorIn.localEulerAngles;
			// Setting y to 0 after the loop leaves the door at exactly 0 even when the last frame
			// stopped short of the full time.
			e.y = 0;
			doorIn.localEulerAngles = e;
		}
	}

	public virtual void Main()
	{
	}
}
