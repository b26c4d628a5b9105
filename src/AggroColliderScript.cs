using UnityEngine;

// A trigger box that WorldFunctions.CreateAggroCollider lays over a sentry's or mage's room:
// when the player walks into the room, the enemy it belongs to is aggroed.
[System.Serializable]
public class AggroColliderScript : MonoBehaviour
{
	public EnemyGeneralBehaviour eGBToAggro;

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == 9 && eGBToAggro) //Player
			eGBToAggro.InstaAggro();
	}
}
