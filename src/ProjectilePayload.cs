/*
 * Resolves what a projectile does when it collides. Enemies on layer 16 take a ranged hit or
 * headshot with dmgData unless doesNoDamage is set. Any other object takes damage through
 * PhysicsObjectBehaviour or DestructibleUniversal where those allow it, then gets an impact effect
 * chosen by its collider's physic material and the damage type. Decals and effect lists come from
 * magicShooter, reached by member name through the UnityScript runtime. Contacts outside layers
 * 17, 11 and 9 detach the wake and destroy the projectile.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;
public class ProjectilePayload : MonoBehaviour
{
	public DmgData dmgData;
	public Component magicShooter;
	public PhysicMaterial materialStone;
	public PhysicMaterial materialWood;
	public PhysicMaterial materialBlackMarble;
	public PhysicMaterial materialWhiteMarble;
	public Vector3 projectedImpactPoint;
	public bool doesNoDamage;
	/// <summary>
	/// Lifts each impact effect 0.01 units off the hit surface along the contact normal.
	/// </summary>
	private float effectDisplacement = 0.01f;
	/// <summary>
	/// Set by TimedDestroy; while it is true, OnCollisionStay stops dealing enemy damage.
	/// </summary>
	private bool alreadyTiming;
	public GameObject wakeGO;
	public SelfDestructTimed wakeSelfDestruct;

	public virtual void OnCollisionEnter (Collision collision)
	{
		if (collision.gameObject.layer == 16) {	//hit enemy
			if (!doesNoDamage) {
				EnemyColliderScript enemyCollider = (EnemyColliderScript)collision.gameObject.GetComponent(typeof(EnemyColliderScript));
				if (enemyCollider.head) enemyCollider.enemyGeneralBehaviour.TakeRangedHeadshot(transform.position, transform.TransformDirection(Vector3.forward), dmgData);
				else enemyCollider.enemyGeneralBehaviour.TakeRangedHit(transform.position, transform.TransformDirection(Vector3.forward), dmgData, true);
			}
		} else {
			ContactPoint contact;
			contact = collision.contacts[0];
			// Integer Random.Range excludes its maximum, so each component is -1 or 0. The vector
			// serves as the up hint for LookRotation, varying the effect's roll around the surface
			// normal.
			Vector3 randomVector = new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), 0);
			
			var impactRotation = Quaternion.LookRotation(contact.normal, randomVector);
			
			int i;
			Vector3 impactPointV;
			object impacts;
			PhysicsObjectBehaviour pOB;
			// Damage goes to a PhysicsObjectBehaviour on the hit object or, failing that, on the
			// object that owns the hit rigidbody, so a child collider of a physics object still
			// passes damage to it.
			if (collision.gameObject.GetComponent(typeof(PhysicsObjectBehaviour))) {
				pOB = (PhysicsObjectBehaviour)collision.gameObject.GetComponent(typeof(PhysicsObjectBehaviour));
				if (pOB.destructible) pOB.TakeDmg(dmgData.dmg[0]);
			} else if (collision.rigidbody && collision.rigidbody.gameObject.GetComponent(typeof(PhysicsObjectBehaviour))) {
				pOB = (PhysicsObjectBehaviour)collision.rigidbody.gameObject.GetComponent(typeof(PhysicsObjectBehaviour));
				if (pOB.destructible) pOB.TakeDmg(dmgData.dmg[0]);
			}
			if (collision.gameObject.GetComponent(typeof(DestructibleUniversal))) {
				DestructibleUniversal dU = (DestructibleUniversal)collision.gameObject.GetComponent(typeof(DestructibleUniversal));
				if (dU.takeProjectileDamage) dU.TakeDmg(dmgData.dmg[0]);
			}
			// For a rigidbody hit, projectedImpactPoint is treated as local to the hit transform
			// and converted to world space; otherwise it is used as a world point directly.
			if (collision.rigidbody) impactPointV = collision.transform.TransformPoint(projectedImpactPoint);
			else impactPointV = projectedImpactPoint;
			
			//decals
			if (collision.collider.sharedMaterial == materialStone) {
				// SpawnDecal receives a surface number: stone 0, wood 1, black marble 2 and white
				// marble 3. Both marbles draw from impactsStone. Any material not matched here
				// skips the decal and spawns impactsMetal, indexed by damage type.
				UnityRuntimeServices.Invoke(magicShooter, "SpawnDecal", new object[] {impactPointV, contact.normal, dmgData.type[0], 0, collision.transform}, typeof(MonoBehaviour));
				impacts = RuntimeServices.GetSlice(magicShooter, "impactsStone", new object[] {dmgData.type[0]});
				// For damage types other than 2, a random index into the impact array is used;
				// type 2 takes magicShooter's chargeStage as the index instead.
				if (((int)dmgData.type[0]) != 2) i = Mathf.RoundToInt(Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(impacts, "array"), "length")) - 1));
				else i = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(magicShooter, "chargeStage"));
				Instantiate((Object)RuntimeServices.Coerce(RuntimeServices.GetSlice(impacts, "array", new object[] {i}), typeof(Object)), impactPointV + contact.normal * effectDisplacement, impactRotation);
			} else if (collision.collider.sharedMaterial == materialBlackMarble) {
				UnityRuntimeServices.Invoke(magicShooter, "SpawnDecal", new object[] {impactPointV, contact.normal, dmgData.type[0], 2, collision.transform}, typeof(MonoBehaviour));
				impacts = RuntimeServices.GetSlice(magicShooter, "impactsStone", new object[] {dmgData.type[0]});
				if (((int)dmgData.type[0]) != 2) i = Mathf.RoundToInt(Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(impacts, "array"), "length")) - 1));
				else i = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(magicShooter, "chargeStage"));
				Instantiate((Object)RuntimeServices.Coerce(RuntimeServices.GetSlice(impacts, "array", new object[] {i}), typeof(Object)), impactPointV + contact.normal * effectDisplacement, impactRotation);
			}else if (collision.collider.sharedMaterial == materialWhiteMarble) {
				UnityRuntimeServices.Invoke(magicShooter, "SpawnDecal", new object[] {impactPointV, contact.normal, dmgData.type[0], 3, collision.transform}, typeof(MonoBehaviour));
				impacts = RuntimeServices.GetSlice(magicShooter, "impactsStone", new object[] {dmgData.type[0]});
				if (((int)dmgData.type[0]) != 2) i = Mathf.RoundToInt(Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(impacts, "array"), "length")) - 1));
				else i = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(magicShooter, "chargeStage"));
				Instantiate((Object)RuntimeServices.Coerce(RuntimeServices.GetSlice(impacts, "array", new object[] {i}), typeof(Object)), impactPointV + contact.normal * effectDisplacement, impactRotation);
			} else if (collision.collider.sharedMaterial == materialWood) {
				UnityRuntimeServices.Invoke(magicShooter, "SpawnDecal", new object[] {impactPointV, contact.normal, dmgData.type[0], 1, collision.transform}, typeof(MonoBehaviour));
				impacts = RuntimeServices.GetSlice(magicShooter, "impactsWood", new object[] {dmgData.type[0]});
				if (((int)dmgData.type[0]) != 2) i = Mathf.RoundToInt(Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(impacts, "array"), "length")) - 1));
				else i = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(magicShooter, "chargeStage"));
				Instantiate((Object)RuntimeServices.Coerce(RuntimeServices.GetSlice(impacts, "array", new object[] {i}), typeof(Object)), impactPointV + contact.normal * effectDisplacement, impactRotation);
				if (collision.gameObject.tag == "WineBarrel") ((WineBarrelDrainer)collision.gameObject.GetComponent(typeof(WineBarrelDrainer))).AddHole(impactPointV, contact.normal);
			} else Instantiate((Object)RuntimeServices.Coerce(RuntimeServices.GetSlice(magicShooter, "impactsMetal", new object[] {dmgData.type[0]}), typeof(Object)), impactPointV + contact.normal * effectDisplacement, impactRotation);
		}
		// Contacts on layers 17, 11 and 9 let the projectile keep flying. Every other contact,
		// enemy hits included, ends it after the wake is detached.
		if (collision.gameObject.layer != 17 && collision.gameObject.layer != 11 && collision.gameObject.layer != 9) {	//not water/mstar/player
			DecoupleWake();
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Repeats enemy damage while a layer-16 contact persists, unless TimedDestroy has started or
	/// doesNoDamage is set. Unlike OnCollisionEnter, this path spawns no surface effects.
	/// </summary>
	public virtual void OnCollisionStay (Collision collision)
	{
		if (collision.gameObject.layer == 16 && !alreadyTiming && !doesNoDamage) {	//hit enemy
			EnemyColliderScript enemyCollider = (EnemyColliderScript)collision.gameObject.GetComponent(typeof(EnemyColliderScript));
			if (enemyCollider.head) enemyCollider.enemyGeneralBehaviour.TakeRangedHeadshot(transform.position, transform.TransformDirection(Vector3.forward), dmgData);
			else enemyCollider.enemyGeneralBehaviour.TakeRangedHit(transform.position, transform.TransformDirection(Vector3.forward), dmgData, true);
		}
		if (collision.gameObject.layer != 17 && collision.gameObject.layer != 11 && collision.gameObject.layer != 9) {	//not water/mstar/player
			DecoupleWake();
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Marks alreadyTiming so that OnCollisionStay stops damaging enemies, then destroys the object
	/// after 0.6 seconds of scaled game time.
	/// </summary>
	public virtual IEnumerator TimedDestroy ()
	{
		alreadyTiming = true;
		yield return new WaitForSeconds(0.6f);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Stops the wake's particles and reparents the wake to this object's parent, so it outlives
	/// this object's Destroy, then enables its SelfDestructTimed. wakeSelfDestruct must be set
	/// whenever wakeGO is.
	/// </summary>
	public virtual void DecoupleWake()
	{
		if (!wakeGO) return;
		((ParticleSystem)wakeGO.GetComponent(typeof(ParticleSystem))).Stop();
		wakeGO.transform.parent = transform.parent;
		wakeSelfDestruct.enabled = true;
	}
}
