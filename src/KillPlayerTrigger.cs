/*
 * Kills whatever stays in this trigger. A layer-16 collider gets Die(0, false) invoked by
 * reflection on its EnemyColliderScript's enemyGeneralBehaviour. Anything else calls Die on the
 * CharacterData fetched from GlobalFunctions in Start.
 */
using UnityEngine;
using System.Reflection;

[System.Serializable]
public class KillPlayerTrigger : MonoBehaviour {


	private CharacterData cD;
	public void Start () {
		cD = ((GameObject.Find("GlobalFunctions").GetComponent(typeof(CharacterData))) as CharacterData);
	}

	public void OnTriggerStay (Collider other) {
		if (other.gameObject.layer == 16) {
			var enemyThatIsFalling = ((other.gameObject.GetComponent(typeof(EnemyColliderScript))) as EnemyColliderScript).enemyGeneralBehaviour;
			enemyThatIsFalling.GetType().InvokeMember("Die", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, enemyThatIsFalling, new object[] { 0, false });
		} else {
			cD.Die();
			// Removing this component keeps later frames from calling Die again.
			Destroy(this);
		}
	}

}
