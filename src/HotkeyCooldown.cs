/*
 * Drives a hotkey's cooldown overlay, then flashes and disables itself when the remaining time
 * runs out.
 */
using UnityEngine;

[System.Serializable]
public class HotkeyCooldown : MonoBehaviour
{
	float cD = 0;
	float cDCurrent = 0;
	public Renderer r;
	public Animator animat;

	public virtual void SetCooldown(float newCD, float newCurrentCD)
	{
		cD = newCD;
		cDCurrent = newCurrentCD;
	}

	public virtual void Update()
	{
		if (cDCurrent > 0)
		{
			// Example: cD 10 with 4 seconds left sets _CD to 0.4.
			r.material.SetFloat("_CD", Mathf.Clamp01(cDCurrent/cD));
			cDCurrent -= Time.deltaTime;
		}
		else
		{
			animat.SetTrigger("tFlash");
			// SetCooldown does not enable the component again.
			this.enabled = false;
		}
	}
}
