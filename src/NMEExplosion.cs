/// <summary>
/// Applies a one-shot blast on start: it spawns an effect and collects colliders in a sphere, then
/// acts by layer. It pushes gravity rigidbodies, damages destructible physics objects, hurts the
/// player if a ray reaches them, and sends deadly hits to non-head enemy colliders. Only
/// dmgData.dmg[0] and knockback are read.
/// </summary>
[System.Serializable]
public class NMEExplosion : UnityEngine.MonoBehaviour
{
	private bool exploded = false;
	public DmgData dmgData;
	public float radius;
	private float physicsForceMultiplier;
	public bool slightlyLowerPos;
	public bool getGenericDmgData;
	private float multiplier;
	public UnityEngine.GameObject explosionFXPrefab;
	private UnityEngine.Component characterData;
	private int layerMaskPlayer;
	/// <summary>
	/// Stops the player being damaged more than once when several of their layer-9 colliders fall
	/// inside the sphere.
	/// </summary>
	private bool hitPlayerAlready = false;

	public NMEExplosion()
	{
		// Scales knockback into physics force; knockback 2 gives an explosion force of 100.
		this.physicsForceMultiplier = 50L;
		// Bits 9 and 14 (mask 16896): the player ray stops at either layer, so layer-14 objects in
		// between block the damage.
		this.layerMaskPlayer = (1 << 9) | (1 << 14);
	}

	public virtual void Start()
	{
		// Must run before the loop, which reads dmgData.dmg[0] and knockback.
		if (getGenericDmgData)
		{
			MakeDmgData();
		}
		UnityEngine.Object.Instantiate(this.explosionFXPrefab, this.transform.position, UnityEngine.Quaternion.identity);
		// Vector3 is a struct, so lowering this copy by 25 units moves only the blast centre, not
		// the object.
		UnityEngine.Vector3 enemyPos = this.transform.position;
		if (slightlyLowerPos)
			enemyPos.y -= 25;
		UnityEngine.Collider[] targets = UnityEngine.Physics.OverlapSphere(enemyPos, radius);
		PhysicsObjectBehaviour physicsObject = null;
		foreach (var target in targets)
		{
			if (!target)
				continue;
			if (target.gameObject.layer == 14)
			{
				// Radius 0 applies full force regardless of distance; 3 is the upward modifier
				// that lifts objects.
				if (target.GetComponent<UnityEngine.Rigidbody>() && target.GetComponent<UnityEngine.Rigidbody>().useGravity)
					target.GetComponent<UnityEngine.Rigidbody>().AddExplosionForce(dmgData.knockback * physicsForceMultiplier, enemyPos, 0, 3);
				if ((target.transform.gameObject.GetComponent(typeof(PhysicsObjectBehaviour)) as PhysicsObjectBehaviour))
				{
					physicsObject = target.transform.gameObject.GetComponent(typeof(PhysicsObjectBehaviour)) as PhysicsObjectBehaviour;
					if (physicsObject.destructible)
						physicsObject.TakeDmg(dmgData.dmg[0]);
				}
				else if (target.GetComponent<UnityEngine.Rigidbody>() && (target.GetComponent<UnityEngine.Rigidbody>().gameObject.GetComponent(typeof(PhysicsObjectBehaviour)) as PhysicsObjectBehaviour))
				{
					physicsObject = target.GetComponent<UnityEngine.Rigidbody>().gameObject.GetComponent(typeof(PhysicsObjectBehaviour)) as PhysicsObjectBehaviour;
					if (physicsObject.destructible)
						physicsObject.TakeDmg(dmgData.dmg[0]);
				}
			}
			else if (target.GetComponent<UnityEngine.Rigidbody>() && (target.GetComponent<UnityEngine.Rigidbody>().gameObject.GetComponent(typeof(PhysicsObjectBehaviour)) as PhysicsObjectBehaviour))
			{
				physicsObject = target.GetComponent<UnityEngine.Rigidbody>().gameObject.GetComponent(typeof(PhysicsObjectBehaviour)) as PhysicsObjectBehaviour;
				if (physicsObject.destructible)
					physicsObject.TakeDmg(dmgData.dmg[0]);
			}
			if (target.gameObject.layer == 9)
			{
				if (!hitPlayerAlready)
				{
					UnityEngine.RaycastHit hit = new UnityEngine.RaycastHit();
					// Only the first hit along the ray counts, and it must be on the player layer
					// rather than a layer-14 obstacle.
					if (UnityEngine.Physics.Raycast(enemyPos, (target.gameObject.transform.position - enemyPos).normalized, out hit, radius, layerMaskPlayer) && hit.collider.gameObject.layer == 9)
					{
						if (hit.collider.gameObject.GetComponent(typeof(PlayerDamageColliderScript)) as PlayerDamageColliderScript)
						{
							hitPlayerAlready = true;
							characterData = UnityEngine.GameObject.Find("GlobalFunctions").GetComponent(typeof(CharacterData)) as CharacterData;
							UnityScript.Lang.UnityRuntimeServices.Invoke(characterData, "TakeExplosionDamage", new object[] { enemyPos, dmgData }, typeof(UnityEngine.MonoBehaviour));
						}
					}
				}
			}
			else if (target.gameObject.layer == 16)
			{
				// Head colliders are skipped; body colliders pass their own position to the enemy.
				if (!(target.gameObject.GetComponent(typeof(EnemyColliderScript)) as EnemyColliderScript).head)
					UnityScript.Lang.UnityRuntimeServices.Invoke((target.gameObject.GetComponent(typeof(EnemyColliderScript)) as EnemyColliderScript).enemyGeneralBehaviour, "TakeDeadlyRangedHit", new object[] { target.gameObject.transform.position, dmgData }, typeof(UnityEngine.MonoBehaviour));
			}
		}
		// Removes only this component; the GameObject and spawned effect remain.
		UnityEngine.Object.Destroy(this);
	}

	public virtual void MakeDmgData()
	{
		// Builds single-entry arrays: type 3, no crit, damage from the global curve at the base
		// barrel explosion value.
		dmgData = new DmgData();
		dmgData.dmg = new float[1];
		dmgData.crit = new bool[1];
		dmgData.type = new int[1];
		dmgData.type[0] = 3;
		dmgData.crit[0] = false;
		GlobalGameControls globalGameControlsScript = UnityEngine.GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls)) as GlobalGameControls;
		dmgData.dmg[0] = globalGameControlsScript.GetCurveAt(globalGameControlsScript.baseBarrelExplosionDmg);
		dmgData.knockback = globalGameControlsScript.baseBarrelExplosionKnockback;
	}
}
