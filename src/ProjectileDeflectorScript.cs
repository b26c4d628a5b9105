/*
 * Decides how the active character deflects an enemy projectile, based on skill level
 * skills[0].y[5] and stages 1 and 2 of skill 5 in tree 0. Trigger returns true whenever that level
 * is above zero, even if nothing is deflected, and false otherwise. A deflected projectile is
 * either thrown straight back or sent off in a random mostly-forward direction. Either way it
 * triggers quest 8 and spawns the projectile's splash prefab. Awake resolves shared components, so
 * globalFunctions must already be assigned.
 */
using UnityEngine;

public class ProjectileDeflectorScript : MonoBehaviour {
	
	
	public GameObject globalFunctions;
	private CharacterData characterData;
	public GameObject databases;
	private GlobalGameControls globalGameControls;
	private ArmMove armMove;
	GameObject player;

	void Awake () {
		characterData = globalFunctions.GetComponent (typeof(CharacterData)) as CharacterData;
		globalGameControls = globalFunctions.GetComponent (typeof(GlobalGameControls)) as GlobalGameControls;
		armMove = globalGameControls.armStructure.GetComponent(typeof(ArmMove)) as ArmMove;
		player = globalGameControls.player;
	}
	public bool Trigger (GameObject other)
	{
		if (characterData.activeCharacter.skills [0].y [5] > 0) {
			bool super = false;
			// Stage 1 gives a chance of a straight throw-back while swinging, and stage 2 gives
			// one while parrying. Each chance is value 0 of that stage at the current level, and
			// the parry roll counts only if the swing roll did not succeed.
			if (characterData.activeCharacter.skills [0].y [5] >= globalGameControls.skillArrays.trees [0].skills [5].stages [1].minSkillLevel) {
				if (ArmMove.swinging  && Random.value < globalGameControls.skillArrays.trees[0].skills[5].stages[1].GetValue(characterData.activeCharacter.skills [0].y [5], 0)) {
					ThrowBack (other);
					super = true;
				}
				if (characterData.activeCharacter.skills [0].y [5] >= globalGameControls.skillArrays.trees [0].skills [5].stages [2].minSkillLevel && armMove.parrying && Random.value < globalGameControls.skillArrays.trees[0].skills[5].stages[2].GetValue(characterData.activeCharacter.skills [0].y [5], 0) && !super) {
					ThrowBack (other);
					super = true;	
				}
			}
			// Without a throw-back, a swing or parry still deflects at random. With neither, the
			// projectile is untouched, yet true is still returned.
			if (!super) {
				if (ArmMove.swinging || armMove.parrying) {
					DeflectToRandom (other);
				}
			}
			return (true);
		} else {
			return (false);
		}
		
	}
	
	public void ThrowBack (GameObject gO) {
		gO.rigidbody.velocity = gO.rigidbody.velocity * -1;
		characterData.TriggerQuest (8);
		Instantiate(((NMEProjectilePayload)gO.GetComponent(typeof(NMEProjectilePayload))).splashPrefab, gO.transform.position, Quaternion.Inverse (gO.transform.rotation));
	}
	public void DeflectToRandom (GameObject gO) {
		gO.rigidbody.velocity = gO.rigidbody.velocity * -1;
		Vector3 newDir = new Vector3 ();
		// The random vector has z between 0.9 and 1 before normalizing, so in player space it
		// points mostly forward. The reversed velocity's speed is then kept along it.
		newDir = player.transform.TransformDirection (new Vector3 (Random.Range (-1f, 1f),Random.Range (-1f, 1f),Random.Range (0.9f,1f)).normalized);
		characterData.TriggerQuest (8);
		gO.rigidbody.velocity = gO.rigidbody.velocity.magnitude * newDir;
		Instantiate(((NMEProjectilePayload)gO.GetComponent(typeof(NMEProjectilePayload))).splashPrefab, gO.transform.position, Quaternion.Inverse (gO.transform.rotation));
	}

}
