using System.Collections;
using UnityEngine;

// The wand of a ranged armed enemy: the shot charges up (the charge shows on the wand and the arms), then
// the enemy fires at where the player is and the attack is over.
[System.Serializable]
public class RangedFX : MonoBehaviour
{
	public EnemyGeneralBehaviour enemyGeneralBehaviour;
	public ParticleSystem chargeParticles;
	public float chargeTime = 1f;

	private Transform player;

	public virtual void Start()
	{
		player = GameObject.Find("Player").transform;
	}

	public virtual void StartChargedShot()
	{
		StartCoroutine(ChargedShot());
	}

	public virtual IEnumerator ChargedShot()
	{
		chargeParticles.Play();
		float t = 0;
		while (t < chargeTime)
		{
			// An interrupted charge resets the wand and never fires; SetAttacking(false) is not
			// called on this path.
			if (enemyGeneralBehaviour.dying || enemyGeneralBehaviour.takingHit)
			{
				chargeParticles.Stop();
				enemyGeneralBehaviour.UpdateWandCharge(0);
				yield break;
			}
			enemyGeneralBehaviour.UpdateWandCharge(t / chargeTime);
			yield return new WaitForEndOfFrame();
			// Time is added after the yield, so the first frame shows a charge of 0.
			t += Time.deltaTime;
		}
		chargeParticles.Stop();
		enemyGeneralBehaviour.UpdateWandCharge(0);
		// Aims at where the player is once charging ends, not where he was when it began.
		enemyGeneralBehaviour.Fire(player.position);
		enemyGeneralBehaviour.SetAttacking(false);
	}
}
