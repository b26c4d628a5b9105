/*
 * Turns weapon contacts on one enemy collider into damage calls and blood spatter effects. Awake
 * gathers the arm, the weapon points and global settings, and Start picks the enemy's behaviour
 * component. Collision callbacks, Collide and the DoTake methods then check a shared
 * once-per-swing flag and a local cooldown before spawning spatters and calling the damage method
 * by name. FixedUpdate counts the cooldowns back to zero, and Update clears the shared flag
 * whenever a new swing begins.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class EnemyColliderScript : MonoBehaviour
{
	/// <summary>
	/// Taken from the global controls in Awake; its ArmMove component is cached in armMove.
	/// </summary>
	private GameObject armStructure;
	private Component armMove;
	/// <summary>
	/// Only element 0 is used, for heavy slash and whirlwind spatters.
	/// </summary>
	public GameObject[] bloodSpatters;
	public GameObject bloodSpatterNoSlash;
	public GameObject bloodSpatterBlunt;
	public GameObject bloodSpatter;
	/// <summary>
	/// Index into the global bloodSpattersLight list, used when the arm reports a light swing.
	/// </summary>
	public int bloodSpatterType;
	/// <summary>
	/// Selects the headshot variants of each damage call, and makes Update skip the swing-edge
	/// reset.
	/// </summary>
	public bool head;
	/// <summary>
	/// Cap on live spatter objects in the spatters queue; the oldest is destroyed to make room.
	/// </summary>
	public int maxSpatters = 5;
	/// <summary>
	/// Held as dynamic, so every member is reached by name at run time and either behaviour type
	/// chosen in Start works.
	/// </summary>
	public dynamic enemyGeneralBehaviour;
	public GameObject enemyBaseObject;
	/// <summary>
	/// Positions of active weapon points become the spatter and damage position, through
	/// superPoint.
	/// </summary>
	private GameObject[] weaponPoints;
	private Component globalGameControls;
	private Vector2 previousMousePosition = Vector2.zero;
	private Vector2 previousMouseDirection = Vector2.zero;
	/// <summary>
	/// FIFO of spawned spatter objects: Push adds the newest at the end, and Shift drops index 0
	/// after it is destroyed.
	/// </summary>
	private UnityScript.Lang.Array spatters;
	/// <summary>
	/// Hit cooldown: 0 means ready; a hit sets it to 1 and FixedUpdate counts it up until it passes
	/// interval.
	/// </summary>
	private float restrainCounter;
	private float interval = 10;
	/// <summary>
	/// Keeps the last active weapon point found; if none is active it keeps its old value, which
	/// starts at zero.
	/// </summary>
	private Vector3 superPoint;
	/// <summary>
	/// Separate cooldown for lunge and whirlwind damage, counted against specialInterval.
	/// </summary>
	private float specialRestrain;
	private float specialInterval = 30;
	/// <summary>
	/// Swing state from the previous Update, used to detect the frame a swing starts.
	/// </summary>
	private bool previousFrameSwinging;
	public virtual void  Awake()
	{
		// Runs before Start, so armMove and globalGameControls are ready when any collision
		// callback uses them.
		globalGameControls = ((GlobalGameControls) (GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls))));
		armStructure = (GameObject) UnityRuntimeServices.GetProperty(globalGameControls, "armStructure");
		weaponPoints = (GameObject[]) UnityRuntimeServices.GetProperty(globalGameControls, "weaponPoints");
		armMove = ((ArmMove) (((GameObject) armStructure).GetComponent(typeof(ArmMove))));
		spatters = new UnityScript.Lang.Array();
	}
	
	public virtual void  Start()
	{
		// Prefers EnemyGeneralBehaviour on the base object and falls back to SpiderBossBehaviour
		// when it is missing.
		if (((EnemyGeneralBehaviour) (enemyBaseObject.GetComponent(typeof(EnemyGeneralBehaviour)))))
			enemyGeneralBehaviour = ((EnemyGeneralBehaviour) (enemyBaseObject.GetComponent(typeof(EnemyGeneralBehaviour))));
		else
			enemyGeneralBehaviour = ((SpiderBossBehaviour) (enemyBaseObject.GetComponent(typeof(SpiderBossBehaviour))));
	}
	
	
	/// <summary>
	/// Raw mouse motion for this frame. When simple attacks are on, callers replace it with the
	/// arm's stored swing direction.
	/// </summary>
	public virtual Vector2 MouseDirection()
	{
		var x = Input.GetAxis("Mouse X");
		var y = Input.GetAxis("Mouse Y");
		return new Vector2(x, y);
	}
	
	
	/// <summary>
	/// Also spawns the character data's crumbling weapon effect at the same pose. The new spatter
	/// is returned but not queued; callers push it into spatters.
	/// </summary>
	public virtual GameObject MakeSpatterSlash(Vector3 pos, Quaternion rot)
	{
		UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(globalGameControls, "characterData"), "MakeCrumblingWeaponSpatter", new object[]{pos, rot}, typeof(MonoBehaviour));
		GameObject instatiatedObj;
		// Light swings take the prefab matching bloodSpatterType from the global list; all other
		// swings use bloodSpatters[0].
		if (RuntimeServices.ToBool(UnityRuntimeServices.Invoke(armMove, "GetIsLightSwing", new object[]{}, typeof(MonoBehaviour))))
		{
			instatiatedObj = ((GameObject) (GameObject.Instantiate((UnityEngine.Object) RuntimeServices.GetSlice(globalGameControls, "bloodSpattersLight", new object[]{bloodSpatterType}), pos, rot)));
		}
		else
		{
			instatiatedObj = ((GameObject) (GameObject.Instantiate(((UnityEngine.Object) this.bloodSpatters[0]), pos, rot)));
		}
		return instatiatedObj;
	}
	
	public virtual void  OnCollisionEnter(Collision collision)
	{
		DoTakeHit(collision);
	}
	
	/// <summary>
	/// Stab hit with no slash direction: the spatter faces along the surface normal, and the same
	/// cooldown and per-swing flag gate it.
	/// </summary>
	public virtual void  DoTakeLungeStab(Vector3 pos, Vector3 normal)
	{
		if (restrainCounter == 0 && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(enemyGeneralBehaviour, "tookAHitThisSwing")))
		{
			restrainCounter += 1;
			RuntimeServices.SetProperty(enemyGeneralBehaviour, "tookAHitThisSwing", true);
			if (!this.head)
				UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "TakeMeleeHit", new object[]{Camera.main.WorldToScreenPoint(pos)}, typeof(MonoBehaviour));
			else
			{
				// A head hit on a raised shield ends here, before any damage or spatter and after
				// the cooldown and flag are already set.
				if (RuntimeServices.ToBool(UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "IsShieldBearerAndShieldIsUp", new object[]{}, typeof(MonoBehaviour))))
					return;
				
				UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "TakeMeleeHeadshot", new object[]{Camera.main.WorldToScreenPoint(pos)}, typeof(MonoBehaviour));
			}
			
			var quaternion = Quaternion.FromToRotation(Vector3.forward, normal);
			spatters.Push(((GameObject) (GameObject.Instantiate(((UnityEngine.Object) this.bloodSpatterNoSlash), pos, quaternion))));
			// Trims after pushing, so with maxSpatters 5 the fifth spatter at once evicts the
			// first and leaves 4.
			if (spatters.length >= this.maxSpatters)
			{
				UnityEngine.Object.Destroy((UnityEngine.Object) spatters[0]);
				spatters.Shift();
			}
		}
	}
	
	/// <summary>
	/// Hit reported by an extra raycast. A parrying enemy gets the parry call and no damage, and
	/// both branches start the cooldown and set the per-swing flag.
	/// </summary>
	public virtual void  DoTakeExtraRaycastHit(Vector3 pos, Vector3 normal)
	{
		if (restrainCounter == 0 && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(enemyGeneralBehaviour, "tookAHitThisSwing")))
			if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(enemyGeneralBehaviour, "parrying")))
			{
				UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "DoExtraordinaryParry", new object[]{pos}, typeof(MonoBehaviour));
				restrainCounter += 1;
				RuntimeServices.SetProperty(enemyGeneralBehaviour, "tookAHitThisSwing", true);
			}
			else
			{
				this.MakeSpatter(pos);
				if (!this.head)
					UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "TakeMeleeHit", new object[]{Camera.main.WorldToScreenPoint(pos)}, typeof(MonoBehaviour));
				else
					UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "TakeMeleeHeadshot", new object[]{Camera.main.WorldToScreenPoint(pos)}, typeof(MonoBehaviour));
				
				restrainCounter += 1;
				RuntimeServices.SetProperty(enemyGeneralBehaviour, "tookAHitThisSwing", true);
			}
	}
	
	/// <summary>
	/// Spawns a slash spatter at point and turns it toward point moved one unit along the swing
	/// direction in x and y, with that offset treated as camera space. Unlike the other spawn
	/// paths, it does not trim the queue here.
	/// </summary>
	public virtual void  MakeSpatter(Vector3 point)
	{
		var mouseDirection = (Vector2) UnityRuntimeServices.Invoke(armMove, "GetSimpleSwingMouseDirection", new object[]{}, typeof(MonoBehaviour));
		Vector3 v;
		if (mouseDirection.magnitude == 0)
			v = point;
		else
			v = new Vector3((point + (Vector3) (mouseDirection / mouseDirection.magnitude)).x,
				(point + (Vector3) (mouseDirection / mouseDirection.magnitude)).y, point.z);
		
		var quaternion = Quaternion.FromToRotation(Vector3.forward, v);
		spatters.Push(this.MakeSpatterSlash(point, quaternion));
		
		GameObject lookAt = new GameObject();
		v = Camera.main.transform.TransformPoint(v);
		lookAt.transform.position = v;
		// Vector2.Angle gives an unsigned 0 to 180 degrees, so the sign comes from y. For example,
		// (0,1) gives 90, which becomes -90, which is -π/2 radians.
		var angle = Vector2.Angle(mouseDirection, new Vector2(1, 0));
		if (mouseDirection.y > 0)
			angle *= -1;
		
		((ParticleSystem) ((GameObject) spatters[spatters.length - 1]).transform.Find("Directional1").GetComponent(typeof(ParticleSystem))).startRotation = angle * Mathf.Deg2Rad;
		((ParticleSystem) ((GameObject) spatters[spatters.length - 1]).transform.Find("Directional2").GetComponent(typeof(ParticleSystem))).startRotation = angle * Mathf.Deg2Rad;
		((GameObject) spatters[spatters.length - 1]).transform.LookAt(lookAt.transform);
		// The helper object exists only as a LookAt target; Destroy removes it at the end of the
		// frame.
		UnityEngine.Object.Destroy(lookAt);
	}
	
	/// <summary>
	/// Main melee path. Four things must all hold: the cooldown is idle, the other object is on
	/// layer 17, the arm is swinging, and the enemy has taken no hit this swing. The enemy must
	/// also report line of sight to the first contact point.
	/// </summary>
	public virtual void  DoTakeHit(Collision collision)
	{
		if (restrainCounter == 0 && collision.gameObject.layer == 17 &&
			RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(armMove, "swinging")) &&
			!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(enemyGeneralBehaviour, "tookAHitThisSwing")))
		{
			var contactPoint = collision.contacts[0];
			if (RuntimeServices.ToBool(UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "PlayerHasLOS", new object[]{contactPoint.point}, typeof(MonoBehaviour))))
			{
				var MouseDirectionScreenSpace = this.MouseDirection();
				float a;
				if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls, "simpleAttacks")))
					MouseDirectionScreenSpace = (Vector2) UnityRuntimeServices.Invoke(armMove, "GetSimpleSwingMouseDirection", new object[]{}, typeof(MonoBehaviour));
				
				var normal = contactPoint.normal;
				var cursor = Vector3.zero;
				var arrayIndexer = weaponPoints;
				// The loop keeps the last active weapon point in array order, not the first.
				for (var i = 0; i < ((System.Array)arrayIndexer).GetLength(0); i++)
				{
					if (arrayIndexer[i].activeInHierarchy)
						this.superPoint = arrayIndexer[i].transform.position;
				}
				
				// Moves the weapon point into camera-local space, so the swing offset below is
				// added in screen-aligned x and y.
				cursor = Camera.main.transform.InverseTransformPoint(superPoint);
				normal = Vector3.Lerp(normal, Camera.main.transform.position, (1 - (Vector3.Distance(Camera.main.transform.position, cursor) / Mathf.Abs(Vector3.Distance(Camera.main.transform.position, contactPoint.normal)))));
				Vector3 v;
				// A zero mouse delta would divide by zero, so the cursor is used unchanged. For
				// example, cursor (0,0,2) with mouse (3,4) gives unit (0.6,0.8) and v =
				// (0.6,0.8,2).
				if (MouseDirectionScreenSpace.magnitude == 0)
					v = cursor;
				else
					v = new Vector3((cursor + (Vector3) (MouseDirectionScreenSpace / (float) MouseDirectionScreenSpace.magnitude)).x, (cursor + (Vector3) (MouseDirectionScreenSpace / (float) MouseDirectionScreenSpace.magnitude)).y, cursor.z);
				
				var quaternion = Quaternion.FromToRotation(Vector3.forward, v);
				var position = this.superPoint;
				// Trims before pushing, so with maxSpatters 5 the queue holds at most 5 after the
				// new spatter is added.
				if (spatters.length >= this.maxSpatters)
				{
					UnityEngine.Object.Destroy((UnityEngine.Object) spatters[0]);
					spatters.Shift();
				}
				
				// At these two ssstage values the plain no-slash spatter is used, with no particle
				// rotation or LookAt.
				if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 203) || RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 401))
					spatters.Push((GameObject) UnityEngine.Object.Instantiate(((UnityEngine.Object) bloodSpatterNoSlash), position, quaternion));
				else
				{
					spatters.Push(this.MakeSpatterSlash(position, quaternion));
					var go = new GameObject();
					go.transform.position = Camera.main.transform.TransformPoint(v);
					a = Vector2.Angle(MouseDirectionScreenSpace, new Vector2(1, 0));
					if (MouseDirectionScreenSpace.y > 0)
						a *= -1;
					
					((ParticleSystem) ((GameObject) spatters[spatters.length - 1]).transform.Find("Directional1").GetComponent(typeof(ParticleSystem))).startRotation = a * Mathf.Deg2Rad;
					((ParticleSystem) ((GameObject) spatters[spatters.length - 1]).transform.Find("Directional2").GetComponent(typeof(ParticleSystem))).startRotation = a * Mathf.Deg2Rad;
					((GameObject) spatters[spatters.length - 1]).transform.LookAt(go.transform);
					UnityEngine.Object.Destroy(go);
				}
				
				// Damage is reported at the weapon point's screen position, not at the contact
				// point.
				if (!this.head)
					UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "TakeMeleeHit", new object[]{Camera.main.WorldToScreenPoint(position)}, typeof(MonoBehaviour));
				else
					UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "TakeMeleeHeadshot", new object[]{Camera.main.WorldToScreenPoint(position)}, typeof(MonoBehaviour));
				
				// Starts the cooldown and marks the swing as used, so later contacts in this swing
				// are ignored until Update clears the flag.
				restrainCounter += 1;
				RuntimeServices.SetProperty(enemyGeneralBehaviour, "tookAHitThisSwing", true);
			}
		}
	}
	
	/// <summary>
	/// Retries the normal hit on each contact frame, then applies lunge or whirlwind damage on the
	/// specialRestrain cooldown, independently of the swing flag.
	/// </summary>
	public virtual void  OnCollisionStay(Collision collision)
	{
		DoTakeHit(collision);
		if (specialRestrain == 0 && collision.gameObject.layer == 17)
		{
			var arrayIndexer = weaponPoints;
			for (var i = 0; i < ((System.Array)arrayIndexer).GetLength(0); i++)
			{
				if (arrayIndexer[i].activeInHierarchy)
					this.superPoint = arrayIndexer[i].transform.position;
			}
			
			// Lunge damage wins when both lunge and whirlwind are active; whirlwind is checked
			// only when lunge is off.
			if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls, "lungeDmgActive")))
			{
				if (!this.head)
					UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "TakeLunge", new object[]{superPoint}, typeof(MonoBehaviour));
				else
					UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "TakeLungeHeadshot", new object[]{superPoint}, typeof(MonoBehaviour));
				
				specialRestrain += 1;
			}
			else if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls, "whirlwindDmgActive")))
			{
				
				if (spatters.length >= this.maxSpatters)
				{
					UnityEngine.Object.Destroy((UnityEngine.Object) spatters[0]);
					spatters.Shift();
				}
				
				// Whirlwind spatters face along the first contact normal. Both particle systems
				// then start at π radians (180 degrees) instead of following a mouse angle.
				spatters.Push(((GameObject) (GameObject.Instantiate(((UnityEngine.Object) this.bloodSpatters[0]), superPoint, Quaternion.FromToRotation(Vector3.forward, collision.contacts[0].normal)))));
				((ParticleSystem) ((GameObject) spatters[spatters.length - 1]).transform.Find("Directional1").GetComponent(typeof(ParticleSystem))).startRotation = (float) 3.14159274101257;
				((ParticleSystem) ((GameObject) spatters[spatters.length - 1]).transform.Find("Directional2").GetComponent(typeof(ParticleSystem))).startRotation = (float) 3.14159274101257;
				if (!this.head)
					UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "TakeWhirlwind", new object[]{superPoint}, typeof(MonoBehaviour));
				else
					UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "TakeWhirlwindHeadshot", new object[]{superPoint}, typeof(MonoBehaviour));
				
				specialRestrain += 1;
			}
		}
	}
	
	/// <summary>
	/// Raycast version of DoTakeHit. It has a parry branch like DoTakeExtraRaycastHit but no
	/// line-of-sight or layer check, and it uses hit.point and hit.normal in place of the contact.
	/// </summary>
	public virtual void  Collide(RaycastHit hit)
	{
		// The same three gates as DoTakeHit: idle cooldown, the arm swinging, and no hit yet this
		// swing.
		if (restrainCounter == 0 && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(armMove, "swinging")) && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(enemyGeneralBehaviour, "tookAHitThisSwing")))
			if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(enemyGeneralBehaviour, "parrying")))
			{
				UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "DoExtraordinaryParry", new object[]{hit.point}, typeof(MonoBehaviour));
				restrainCounter += 1;
				RuntimeServices.SetProperty(enemyGeneralBehaviour, "tookAHitThisSwing", true);
			}
			else
			{
				var MouseDirectionScreenSpace = this.MouseDirection();
				if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls, "simpleAttacks")))
					MouseDirectionScreenSpace = (Vector2) UnityRuntimeServices.Invoke(armMove, "GetSimpleSwingMouseDirection", new object[]{}, typeof(MonoBehaviour));
				
				var normal = hit.normal;
				var cursor = Vector3.zero;
				var arrayIndexer = weaponPoints;
				for (var i = 0; i < ((System.Array)arrayIndexer).GetLength(0); i++)
				{
					if (arrayIndexer[i].activeInHierarchy)
						this.superPoint = arrayIndexer[i].transform.position;
				}
				
				cursor = Camera.main.transform.InverseTransformPoint(superPoint);
				normal = Vector3.Lerp(normal, Camera.main.transform.position, (1 - (Vector3.Distance(Camera.main.transform.position, cursor) / Mathf.Abs(Vector3.Distance(Camera.main.transform.position, hit.normal)))));
				Vector3 v;
				if (MouseDirectionScreenSpace.magnitude == 0)
					v = cursor;
				else
					v = new Vector3((cursor + (Vector3) (MouseDirectionScreenSpace / (float) MouseDirectionScreenSpace.magnitude)).x, (cursor + (Vector3) (MouseDirectionScreenSpace / (float) MouseDirectionScreenSpace.magnitude)).y, cursor.z);
				
				var quaternion = Quaternion.FromToRotation(Vector3.forward, v);
				var position = this.superPoint;
				if (spatters.length >= this.maxSpatters)
				{
					UnityEngine.Object.Destroy((UnityEngine.Object) spatters[0]);
					spatters.Shift();
				}
				
				if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 203) || RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 401))
					spatters.Push((GameObject) UnityEngine.Object.Instantiate(((UnityEngine.Object) bloodSpatterNoSlash), position, quaternion));
				else
				{
					spatters.Push(this.MakeSpatterSlash(position, quaternion));
					var go = new GameObject();
					go.transform.position = Camera.main.transform.TransformPoint(v);
					var a = Vector2.Angle(MouseDirectionScreenSpace, new Vector2(1, 0));
					if (MouseDirectionScreenSpace.y > 0)
						a *= -1;
					
					((ParticleSystem) ((GameObject) spatters[spatters.length - 1]).transform.Find("Directional1").GetComponent(typeof(ParticleSystem))).startRotation = a * Mathf.Deg2Rad;
					((ParticleSystem) ((GameObject) spatters[spatters.length - 1]).transform.Find("Directional2").GetComponent(typeof(ParticleSystem))).startRotation = a * Mathf.Deg2Rad;
					((GameObject) spatters[spatters.length - 1]).transform.LookAt(go.transform);
					UnityEngine.Object.Destroy(go);
				}
				
				if (!this.head)
					UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "TakeMeleeHit", new object[]{Camera.main.WorldToScreenPoint(position)}, typeof(MonoBehaviour));
				else
					UnityRuntimeServices.Invoke(enemyGeneralBehaviour, "TakeMeleeHeadshot", new object[]{Camera.main.WorldToScreenPoint(position)}, typeof(MonoBehaviour));
				
				restrainCounter += 1;
				RuntimeServices.SetProperty(enemyGeneralBehaviour, "tookAHitThisSwing", true);
			}
	}
	
	/// <summary>
	/// Cooldowns run in physics steps. A hit sets 1, the steps raise it to 2 through 10, and the
	/// tenth step reaches 11 and resets it, so the collider is blocked for 10 FixedUpdates.
	/// specialRestrain works the same way over 30.
	/// </summary>
	public virtual void  FixedUpdate()
	{
		if (!(restrainCounter <= 0))
		{
			restrainCounter += 1;
			if (!(restrainCounter <= interval))
				restrainCounter = 0;
		}
		
		if (!(specialRestrain <= 0))
		{
			specialRestrain += 1;
			if (!(specialRestrain <= specialInterval))
				specialRestrain = 0;
		}
	}
	
	public virtual void  Update()
	{
		// Head colliders never clear the shared flag; only non-head instances reset it here.
		if (head)
			return ;
		
		// On the first frame the arm reports a swing, the enemy may be hit again. This is a
		// rising-edge check, so a held swing does not keep clearing the flag.
		if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(armMove, "swingingForEnemyCollScript")) && !this.previousFrameSwinging)
			RuntimeServices.SetProperty(enemyGeneralBehaviour, "tookAHitThisSwing", false);
		
		// Read every frame, including while not swinging, so the next swing start is seen as a
		// change.
		previousFrameSwinging = RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(armMove, "swingingForEnemyCollScript"));
	}
	
	public virtual void  Main() { }
}
