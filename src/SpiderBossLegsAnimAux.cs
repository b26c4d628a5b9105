/*
 * Plays the spider boss's footstep sounds, one method per leg named by side and position, each
 * bound to its own AudioSource. Before each play it sets a fresh random pitch between 0.8 and 1.2,
 * so repeated steps differ slightly.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class SpiderBossLegsAnimAux : MonoBehaviour
{
	/// <summary>
	/// aS needs at least eight sources, in this order: right front, right middle-front, right
	/// middle-back and right back, then the same four on the left. A shorter array throws when a
	/// later leg's method runs.
	/// </summary>
	public AudioSource[] aS;

	private Vector2 pitchMinMax;

	public SpiderBossLegsAnimAux()
	{
		pitchMinMax = new Vector2(0.8f, 1.2f);
	}

	public virtual void StepSoundRightFront()
	{
		// The float overload of Random.Range can return any value from 0.8 to 1.2, both ends
		// included.
		aS[0].pitch = UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
		aS[0].Play();
	}

	public virtual void StepSoundRightMiddleFront()
	{
		aS[1].pitch = UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
		aS[1].Play();
	}

	public virtual void StepSoundRightMiddleBack()
	{
		aS[2].pitch = UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
		aS[2].Play();
	}

	public virtual void StepSoundRightBack()
	{
		aS[3].pitch = UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
		aS[3].Play();
	}

	public virtual void StepSoundLeftFront()
	{
		aS[4].pitch = UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
		aS[4].Play();
	}

	public virtual void StepSoundLeftMiddleFront()
	{
		aS[5].pitch = UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
		aS[5].Play();
	}

	public virtual void StepSoundLeftMiddleBack()
	{
		aS[6].pitch = UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
		aS[6].Play();
	}

	public virtual void StepSoundLeftBack()
	{
		aS[7].pitch = UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
		aS[7].Play();
	}

	public virtual void Nothing()
	{
	}

	public virtual void Main()
	{
	}
}
