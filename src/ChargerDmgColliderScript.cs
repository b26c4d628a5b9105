using UnityEngine;

// A charging enemy's front: running into the player while charging hits the player once per charge;
// running into anything else is the charger's collision (a wall stops and stuns it).
[System.Serializable]
public class ChargerDmgColliderScript : MonoBehaviour
{
	public EnemyGeneralBehaviour enemyGeneralBehaviour;
	public bool didDmgToPlayer;

	public virtual void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.layer == 9)
		{
			if (!didDmgToPlayer)
			{
				// The flag is set only here, so later hits do nothing until something else clears
				// it.
				didDmgToPlayer = true;
				enemyGeneralBehaviour.DealSimpleDamage();
			}
		}
		else
		{
			enemyGeneralBehaviour.ChargerCollide(collision);
		}
	}
}
