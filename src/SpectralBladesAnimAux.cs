/*
 * Passes DealDamage on to spectralBladesScript and, on GetDestroyed, destroys baseObject rather
 * than itself.
 */
using UnityEngine;
public class SpectralBladesAnimAux : MonoBehaviour
{
	public GameObject baseObject;
	public SpectralBladesScript spectralBladesScript;

	public virtual void DealDamage ()
	{
		spectralBladesScript.DealDamage();
	}

	public virtual void GetDestroyed ()
	{
		Destroy(baseObject);
	}
}
