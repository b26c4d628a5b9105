/*
 * Applies a sack smack once per enemy while this collider touches enemy colliders on layer 16.
 * Struck enemy IDs are stored in nmesHit.
 */
using UnityEngine;

public class SackSmackColliderScript : MonoBehaviour {

	public UnityScript.Lang.Array nmesHit;
	
	void Awake () {
		nmesHit = new UnityScript.Lang.Array ();
	}

	void OnCollisionStay(Collision collision) {
		if (collision.gameObject.layer == 16) {
			EnemyColliderScript nME = ((EnemyColliderScript)collision.gameObject.GetComponent (typeof(EnemyColliderScript)));
			int enemyIdForCollider = nME.enemyGeneralBehaviour.instance.iD;
			bool hit = false;
			// This linear scan over stored IDs skips repeats. This class never clears the list, so
			// each enemy is smacked once for the component's lifetime.
			for (int i = 0; i < nmesHit.length; i++) {
				if (enemyIdForCollider.Equals (nmesHit [i])) hit = true;
			}
			if (!hit) {
				nME.enemyGeneralBehaviour.TakeSackSmack (collision.contacts [0].point);
				nmesHit.Push (nME.enemyGeneralBehaviour.instance.iD);
			}
		}
	}
}
