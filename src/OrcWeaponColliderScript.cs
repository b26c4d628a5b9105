using UnityEngine;

// On an armed enemy's weapon (layer 8, tag "enemyWeapons"): tells the player's damage collider whose swing this is.
public class OrcWeaponColliderScript : MonoBehaviour {
	public GameObject enemyBaseObject;
	public EnemyGeneralBehaviour enemyGeneralBehaviour;
	public OrcCombatBehaviour orcCombatBehaviour;

	void Awake () {
		// Both are read from enemyBaseObject on Awake, which replaces inspector values. The
		// player's damage collider reads both.
		enemyGeneralBehaviour = enemyBaseObject.GetComponent (typeof(EnemyGeneralBehaviour)) as EnemyGeneralBehaviour;
		orcCombatBehaviour = enemyBaseObject.GetComponent (typeof(OrcCombatBehaviour)) as OrcCombatBehaviour;
	}
}
