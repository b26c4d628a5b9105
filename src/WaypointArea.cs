/*
 * Trigger volume that reports which room a player or enemy is in. While a collider stays inside,
 * the player's character data or the enemy's behaviour receives roomIndex. On exit, the player is
 * set to -1 and the enemy is reset.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WaypointArea : MonoBehaviour {
	
	/// <summary>
	/// The default -1 is the same value the player receives on leaving a trigger.
	/// </summary>
	public int roomIndex = -1;
	
	private GlobalGameControls globalGameControls;
	
	public virtual void Start () {
		globalGameControls = GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls)) as GlobalGameControls;
	}
	
	/// <summary>
	/// Runs every physics step while a collider is inside. Layer 9 counts as the player, and any
	/// other collider must carry an EnemyColliderScript. Head colliders are skipped, and the enemy
	/// method is called by name.
	/// </summary>
	public virtual void OnTriggerStay( Collider other  ) {
	if(other.gameObject.layer == 9){//Player
		globalGameControls.characterData.SetWaypointArea(roomIndex);
	}else{ //Enemy
		Component enemy = (other.gameObject.GetComponent(typeof(EnemyColliderScript)) as EnemyColliderScript).enemyGeneralBehaviour;
		
		if((other.gameObject.GetComponent(typeof(EnemyColliderScript)) as EnemyColliderScript).head == false){ //setting waypoint area for every non-head enemy collider
			UnityScript.Lang.UnityRuntimeServices.Invoke(enemy, "SetWaypointArea", new object[]{roomIndex, GetComponent(typeof(Collider)) as Collider}, typeof(MonoBehaviour));
		}
		
	}
	
	}


	public virtual void OnTriggerExit( Collider other  ) {
	if(other.gameObject.layer == 9){//Player
		globalGameControls.characterData.SetWaypointArea(-1);
	} else {
		Component enemy = (other.gameObject.GetComponent(typeof(EnemyColliderScript)) as EnemyColliderScript).enemyGeneralBehaviour;
		
		if((other.gameObject.GetComponent(typeof(EnemyColliderScript)) as EnemyColliderScript).head == false){ //setting waypoint area for every non-head enemy collider
			UnityScript.Lang.UnityRuntimeServices.Invoke(enemy, "ResetWaypointArea", new object[0], typeof(MonoBehaviour));
		}
		
	}
	

	}
	
	public virtual void Main () {
	}
}
