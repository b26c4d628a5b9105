/*
 * Removes its object at spawn with probability chance; a chance of 0 never removes it.
 */
using UnityEngine;

[System.Serializable]
public class MaybeDestroyRightAway : MonoBehaviour
{
	public float chance = 0.5f;
	
	public virtual void Start()
	{
		if (Random.value < chance)
			Destroy(this.gameObject);
	}
}
