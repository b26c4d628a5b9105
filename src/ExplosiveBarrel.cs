using System;
using UnityEngine;

// A destructible object that bursts when broken: it sounds its hits, sets off what else is on it
// (a spider egg pops to acid) and leaves its explosion behind.
[Serializable]
public class ExplosiveBarrel : PhysicsObjectBehaviour
{
	public GameObject explosionPrefab;
	public AudioSource hitAudio;
	private AudioClip[] hitSounds;

	public virtual void SetHitSounds(AudioClip[] clips)
	{
		hitSounds = clips;
	}

	public override void TakeDmg(float dmg)
	{
		// Sounds play only while the barrel can still break and clips were set. A null or empty
		// list stays silent rather than indexing out of range.
		if (destructible && !broken && hitSounds != null && hitSounds.Length > 0)
		{
			hitAudio.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
			// The int form of Random.Range excludes the max, so any index from 0 to Length - 1 can
			// come up.
			hitAudio.PlayOneShot(hitSounds[UnityEngine.Random.Range(0, hitSounds.Length)]);
		}
		base.TakeDmg(dmg);
	}

	public override void Break()
	{
		// Sent before base.Break runs. With DontRequireReceiver, nothing is reported if no
		// component answers.
		gameObject.SendMessage("Trigger", SendMessageOptions.DontRequireReceiver);
		if (explosionPrefab)
		{
			GameObject explosionGO = (GameObject)Instantiate(explosionPrefab, transform.position, Quaternion.identity);
			// Takes the barrel's parent, so the explosion sits in the same part of the scene.
			explosionGO.transform.parent = transform.parent;
		}
		base.Break();
	}
}
