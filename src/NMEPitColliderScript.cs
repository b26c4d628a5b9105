/*
 * Passes a layer-16 collider's presence in this trigger on to the enemyGeneralBehaviour held by
 * its EnemyColliderScript, calling public methods by name through reflection. While the collider
 * stays, PitColliderStay gets this object's BoxCollider each physics step. When it leaves,
 * PitColliderExit is called with no arguments.
 */
using UnityEngine;
using System.Reflection;

[System.Serializable]
public class NMEPitColliderScript : MonoBehaviour {

	public void Start () {
	
	}
	
	public void Update () {
	
	}
	
	public void OnTriggerStay (Collider other) {
		if(other.gameObject.layer == 16)
		{	
			var enemyThatIsFalling = ((other.gameObject.GetComponent(typeof(EnemyColliderScript))) as EnemyColliderScript).enemyGeneralBehaviour;
			// InvokeMember looks the method up on the runtime type, so any behaviour with a public
			// instance PitColliderStay that accepts a BoxCollider works here.
			enemyThatIsFalling.GetType().InvokeMember("PitColliderStay", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, enemyThatIsFalling, new object[] { GetComponent(typeof(BoxCollider)) as BoxCollider });
		}
	}
	
	public void OnTriggerExit (Collider other) {
		if(other.gameObject.layer == 16)
		{
			var enemyThatIsFalling = ((other.gameObject.GetComponent(typeof(EnemyColliderScript))) as EnemyColliderScript).enemyGeneralBehaviour;
			enemyThatIsFalling.GetType().InvokeMember("PitColliderExit", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, enemyThatIsFalling, new object[0]);
		}

	}
}
