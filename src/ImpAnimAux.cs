using UnityEngine;

// Animation helper of an animated (Mechanim) enemy: keeps the enemy's world marker and, when the death
// animation is over, puts the corpse in the enemy's place.
[System.Serializable]
public class ImpAnimAux : MonoBehaviour
{
	public EnemyGeneralBehaviour enemyGeneralBehaviour;

	private WorldNMEMarker marker;

	/// <summary>
	/// Needs to run before Die, or the corpse's ConsumeScript gets a null marker.
	/// </summary>
	public virtual void SetMarker(WorldNMEMarker newMarker)
	{
		marker = newMarker;
	}

	public virtual void Die()
	{
		Transform enemyTransform = enemyGeneralBehaviour.transform;
		GameObject corpseGO = (GameObject)Instantiate(enemyGeneralBehaviour.instance.enemyType.deadStandardPrefab, enemyTransform.position, enemyTransform.rotation);
		corpseGO.transform.parent = enemyTransform.parent;
		// The ConsumeScript sits either on the corpse or on the object its PointToChild names.
		if ((ConsumeScript)corpseGO.GetComponent(typeof(ConsumeScript)))
		{
			((ConsumeScript)corpseGO.GetComponent(typeof(ConsumeScript))).marker = marker;
		}
		else if ((PointToChild)corpseGO.GetComponent(typeof(PointToChild)))
		{
			((ConsumeScript)((PointToChild)corpseGO.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(ConsumeScript))).marker = marker;
		}
		enemyGeneralBehaviour.TellCorpseVelocity(corpseGO);
		Destroy(enemyGeneralBehaviour.gameObject);
	}
}
