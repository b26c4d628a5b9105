using System.Collections;
using UnityEngine;

// The wall piece of a secret entrance. WorldFunctions.OpenSecretEntrance runs Open(): the wall slides
// by openOffset over openTime seconds, then its colliders stop blocking the way.
[System.Serializable]
public class SecretEntranceBaseScript : MonoBehaviour
{
	public Vector3 openOffset = new Vector3(0, -100, 0);
	public float openTime = 2;
	public bool isOpen;

	public virtual IEnumerator Open()
	{
		// isOpen is set before the first yield, so an Open called during the slide returns at
		// once.
		if (isOpen)
			yield break;
		isOpen = true;
		Vector3 closedPosition = transform.localPosition;
		float t = 0;
		while (t < openTime)
		{
			transform.localPosition = Vector3.Lerp(closedPosition, closedPosition + openOffset, t / openTime);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		// The final position is set exactly, since the last frame of the loop can stop short of
		// the full offset.
		transform.localPosition = closedPosition + openOffset;
		foreach (Collider c in GetComponentsInChildren<Collider>())
			c.enabled = false;
	}
}
