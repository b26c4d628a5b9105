/*
 * Applies an exterminator proc once to each enemy whose main damage collider touches this trigger,
 * on both enter and stay.
 */
using UnityEngine;

[System.Serializable]
public class ExterminatorFireProc : MonoBehaviour
{
	UnityScript.Lang.Array damagedThese;

	public virtual void OnTriggerEnter(Collider other)
	{
		Trigger(other);
	}
	
	public virtual void OnTriggerStay(Collider other)
	{
		Trigger(other);
	}

	public virtual void Awake()
	{
		damagedThese = new UnityScript.Lang.Array();
	}
	
	public virtual void Trigger(Collider other)
	{
		// Only colliders on layer 16 that carry the main damage tag count.
		if (other.gameObject.layer == 16 && other.gameObject.CompareTag("nmeDmgCollMain"))
		{
			int iDs = System.Convert.ToInt32(((EnemyColliderScript)other.gameObject.GetComponent(typeof(EnemyColliderScript))).enemyGeneralBehaviour.instance.iD);
			// Ids already hit are kept for the life of this component, so repeated stay events
			// skip those enemies.
			for (int i = 0; i < damagedThese.length; i++)
			{
				if (iDs == (int)damagedThese[i])
					return;
			}
			damagedThese.Push(iDs);
			((EnemyColliderScript)other.gameObject.GetComponent(typeof(EnemyColliderScript))).enemyGeneralBehaviour.TakeExterminatorProc(transform.forward);
		}
	}
}
