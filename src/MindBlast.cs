/*
 * Counts fuse seconds of frame time from Awake, then spawns the explosion and blood-splash prefabs
 * at this position. It passes radius and dmgData to the explosion's FireballExplosion and destroys
 * the parent object.
 */
using UnityEngine;
using System.Collections;
public class MindBlast : MonoBehaviour
{
	public GameObject explosionPrefab;
	public GameObject bloodSplashPrefab;
	public DmgData dmgData;
	public float radius = 100;
	public float fuse = 2.0f;
	public virtual void Awake ()
	{
		StartCoroutine(TimedExplosion());
	}

	public virtual IEnumerator TimedExplosion ()
	{
		float t = 0;
		while (t < fuse) {
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}

		GameObject gO;
		gO = (GameObject)Instantiate(explosionPrefab, transform.position, transform.rotation);
		Instantiate(bloodSplashPrefab, transform.position, transform.rotation);
		// The prefab's scale is relative to a radius of 100: radius 50 halves it and radius 200
		// doubles it.
		gO.transform.localScale *= (radius / 100);
		FireballExplosion fireballExplosion = (FireballExplosion)gO.GetComponent(typeof(FireballExplosion));
		fireballExplosion.radius = radius;
		fireballExplosion.dmgData = dmgData;
		Destroy(transform.parent.gameObject);
	}
}
