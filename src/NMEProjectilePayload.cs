/*
 * Handles an enemy projectile's trigger contacts, with OnTriggerEnter and OnTriggerStay both
 * routed to DoEet, which branches on the other object's layer. On layer 9 it damages the character
 * through CharacterData and destroys itself. On layer 14 it splashes and vanishes unless the
 * object is tagged SS. On layer 26 it lets ProjectileDeflectorScript.Trigger set detour, and once
 * detour is set a layer-16 contact deals skill-boosted damage to that enemy.
 */
using UnityEngine;
using UnityScript.Lang;
public class NMEProjectilePayload : MonoBehaviour
{
	public DmgData dmgData;
	public GameObject splashPrefab;
	public bool detour;
	private bool safetyStop;
	public Component auxScript;
	public GameObject wakeGO;
	public SelfDestructTimed wakeSelfDestruct;

	public virtual void OnTriggerStay (Collider other)
	{
		DoEet(other);
	}

	public virtual void OnTriggerEnter (Collider other)
	{
		DoEet(other);
	}

	public virtual void DoEet (Collider other)
	{
		if (other.gameObject.layer == 9) {	//hit char
			// safetyStop lets only the first hit deal damage, because Enter and Stay can both fire
			// before Destroy takes effect at the end of the frame.
			if (safetyStop) return;
			safetyStop = true;
			((CharacterData)GameObject.Find("GlobalFunctions").GetComponent(typeof(CharacterData))).TakeDmg(dmgData.dmg[0], false, dmgData.type[0]);
			if (other.gameObject.GetComponent(typeof(PlayerDamageColliderScript))) ((PlayerDamageColliderScript)other.gameObject.GetComponent(typeof(PlayerDamageColliderScript))).DoProjectileHitFX(transform.position);
			if (auxScript) UnityRuntimeServices.Invoke(auxScript, "Trigger", new object[0], typeof(MonoBehaviour));
			Destroy(gameObject);
		} else if (other.gameObject.layer == 14) {	//water
			if (!other.gameObject.CompareTag("SS")) {	//if entering water without being underwater
				Instantiate(splashPrefab, transform.position, Quaternion.Inverse(transform.rotation));
				Destroy(gameObject);
			}
		} else if (other.gameObject.layer == 26) {	//if we hit a deflector
			// detour latches. Once Trigger returns true, no later deflector is asked, and only
			// from then on can the layer-16 branch run.
			if (!detour) detour = ((ProjectileDeflectorScript)other.GetComponent(typeof(ProjectileDeflectorScript))).Trigger(gameObject);
		} else if (other.gameObject.layer == 16 && detour) {	//deflected bolt hits an enemy
			if (safetyStop) return;
			safetyStop = true;
			GlobalGameControls gGC = (GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls));
			// Scales the damage by 1 plus a skill stage value and writes the result back into
			// dmgData.dmg[0]; for example, a value of 0.5 turns 10 damage into 15.
			dmgData.dmg[0] = dmgData.dmg[0] * (1 + gGC.skillArrays.trees[0].skills[5].stages[3].GetValue(((int)((CharacterData)gGC.characterData).activeCharacter.skills[0].y[5]), 0));
			EnemyColliderScript enemyCollider = (EnemyColliderScript)other.GetComponent(typeof(EnemyColliderScript));
			if (enemyCollider.head) enemyCollider.enemyGeneralBehaviour.TakeRangedHeadshot(transform.position, transform.TransformDirection(Vector3.forward), dmgData);
			else enemyCollider.enemyGeneralBehaviour.TakeRangedHit(transform.position, transform.TransformDirection(Vector3.forward), dmgData, true);
			Instantiate(splashPrefab, transform.position, Quaternion.Inverse(transform.rotation));
			DecoupleWake();
			Destroy(gameObject);
		}
	}
	
	public virtual void DecoupleWake()
	{
		if (!wakeGO) return;
		((ParticleSystem)wakeGO.GetComponent(typeof(ParticleSystem))).Stop();
		wakeGO.transform.parent = transform.parent;
		wakeSelfDestruct.enabled = true;
	}
}
