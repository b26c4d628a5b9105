using UnityEngine;
using System.Collections;

// The frost over the screen while the player is frozen: grows in, stays for the freeze time, thaws out,
// then switches its object off.
[System.Serializable]
public class ScreenFreezeFX : MonoBehaviour
{
	public Renderer frostRenderer;
	public float freezeInTime = 0.3f;
	public float thawTime = 0.5f;
	[System.NonSerialized]
	public float amount;

	public virtual IEnumerator FreezeUp(float freezeTime)
	{
		float t = 0;
		while (t < freezeInTime)
		{
			SetAmount(t / freezeInTime);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		SetAmount(1);
		// The hold is what remains after the grow-in and the thaw, never below zero. A 2 s freeze
		// holds full frost for 2 - 0.3 - 0.5 = 1.2 s.
		yield return new WaitForSeconds(Mathf.Max(freezeTime - freezeInTime - thawTime, 0));
		t = 0;
		while (t < thawTime)
		{
			SetAmount(1 - t / thawTime);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		SetAmount(0);
		// The object switches itself off at the end, so it must be activated again before the next
		// FreezeUp.
		gameObject.SetActive(false);
	}

	public virtual void SetAmount(float a)
	{
		amount = a;
		if (frostRenderer) frostRenderer.material.SetFloat("_Amount", a);
	}
}
