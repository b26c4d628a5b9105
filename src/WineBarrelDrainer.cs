using UnityEngine;

// A wine barrel (tag "WineBarrel"): every shot that goes into it opens a hole that spouts wine until the
// barrel has run dry.
[System.Serializable]
public class WineBarrelDrainer : MonoBehaviour
{
	public GameObject holePrefab;
	public float wineAmount = 1f;
	public float drainPerHolePerSecond = 0.05f;
	public int maxHoles = 8;

	private UnityScript.Lang.Array holes = new UnityScript.Lang.Array();

	public virtual void AddHole(Vector3 point, Vector3 normal)
	{
		if (wineAmount <= 0 || holes.length >= maxHoles)
		{
			return;
		}
		GameObject hole = (GameObject)Instantiate(holePrefab, point, Quaternion.LookRotation(normal));
		hole.transform.parent = transform;
		holes.Push(hole);
	}

	public virtual void Update()
	{
		if (holes.length == 0 || wineAmount <= 0)
		{
			return;
		}
		wineAmount -= drainPerHolePerSecond * holes.length * Time.deltaTime;
		if (wineAmount <= 0)
		{
			wineAmount = 0;
			for (int i = 0; i < holes.length; i++)
			{
				((ParticleSystem)((GameObject)holes[i]).GetComponentInChildren(typeof(ParticleSystem))).Stop();
			}
		}
	}
}
