/*
 * DealDamage damages eGB through TakeSpectralBladesDmg, skipping a missing target. On Start,
 * audioPrefab plays after a random delay of 0 to 0.1 seconds.
 */
using UnityEngine;
using System.Collections;
public class SpectralBladesScript : MonoBehaviour
{
	public EnemyGeneralBehaviour eGB;
	public GameObject audioPrefab;

	public virtual void DealDamage ()
	{
		if (eGB) eGB.TakeSpectralBladesDmg();
	}

	public virtual void Start ()
	{
		StartCoroutine(PlaySoundRandomDelay());
	}

	public virtual IEnumerator PlaySoundRandomDelay ()
	{
		yield return new WaitForSeconds(Random.Range(0, 0.1f));
		GameObject gO;
		gO = (GameObject)Instantiate(audioPrefab, transform.position, Quaternion.identity);
		// Unlike DealDamage, this step has no check, so eGB must be set before the delay ends.
		gO.transform.parent = eGB.transform;
	}
}
