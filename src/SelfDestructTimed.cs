using UnityEngine;

// Destroys its GameObject once it has been alive (enabled) for timeToLive seconds: projectile wakes
// (enabled when the projectile is gone), floor goop, short-lived effects.
[System.Serializable]
public class SelfDestructTimed : MonoBehaviour
{
	public float timeToLive = 1f;

	private float timeAlive;

	public virtual void Update()
	{
		// Time only counts while the component is enabled. A timeToLive of 0 destroys the object
		// on its first Update.
		timeAlive += Time.deltaTime;
		if (timeAlive >= timeToLive)
		{
			Destroy(gameObject);
		}
	}
}
