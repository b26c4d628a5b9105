using UnityEngine;

// An enemy's block collider while it parries: the player's blade meeting it is parried.
[System.Serializable]
public class OrcWeaponColliderBlockScript : MonoBehaviour
{
	public EnemyGeneralBehaviour enemyGeneralBehaviour;

	public GameObject parrySparksPrefab;

	/// <summary>
	/// This spawns sparks at the contact point, plays the full-parry clang and runs the enemy's
	/// parry effects.
	/// </summary>
	public virtual void DoExtraordinaryParry(Vector3 pos)
	{
		Instantiate(parrySparksPrefab, pos, Quaternion.identity);
		GlobalGameControls.armMove.PlayClangSoundFullParry();
		enemyGeneralBehaviour.ParryProcs(pos);
	}
}
