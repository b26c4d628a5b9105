using System;
using UnityEngine;

// Sits on an enemy corpse: a character who can (a skill or their race) consumes the corpse by interacting
// with it. The corpse's marker is then marked consumed, so the corpse is not spawned again.
[Serializable]
public class ConsumeScript : MonoBehaviour
{
	public WorldNMEMarker marker;
	public GameObject baseObject;
	public GameObject[] particlesPrefabs;
	private CharacterData cD;

	public virtual void Start()
	{
		cD = (CharacterData)GameObject.Find("GlobalFunctions").GetComponent(typeof(CharacterData));
	}

	public virtual void Interact()
	{
		if (!cD.CanConsumeCorpse()) return;
		// A negative effect index becomes 0, and one past the prefab list is capped at the last
		// prefab below.
		int whichParticles = Mathf.Max(cD.BodyDisposalEffects(transform.position), 0);
		if (marker != null) marker.consumed = true;
		if (particlesPrefabs != null && particlesPrefabs.Length > 0)
			Instantiate(particlesPrefabs[Mathf.Min(whichParticles, particlesPrefabs.Length - 1)], transform.position, transform.rotation);
		// When baseObject is set, that is what gets destroyed; otherwise this object.
		if (baseObject) Destroy(baseObject);
		else Destroy(gameObject);
	}
}
