/*
 * Turns enemy weapon collisions, projectile hits and simple hit positions into directional
 * screen-edge hit effects, and forwards valid enemy weapon hits to CharacterData.TakeMeleeHit.
 * Each hit position is mapped to a side from 1 to 4. That side's shader float on takeDmgFXRenderer
 * is animated by one coroutine per side, and repeat hits restart that coroutine. Start resolves
 * characterData, and SetItemArrays must be called before a non-zombie weapon hit arrives because
 * the weapon item is looked up there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerDamageColliderScript : MonoBehaviour {
	public GameObject globalFunctions;
	private CharacterData characterData;
	public GameObject player;
	private CameraSway cameraSway;
	public GameObject particleSystemTop;
	public GameObject particleSystemBottom;
	public GameObject particleSystemLeft;
	public GameObject particleSystemRight;
	private ItemArrays itemArrays;
	public Renderer takeDmgFXRenderer;
	private float takeDmgGfxTime = 0.5f;
	/// <summary>
	/// Shader float names are indexed by side minus one, so sides 1 to 4 select these entries in
	/// order.
	/// </summary>
	private string[] floatStrings = {"_Top", "_Bottom", "_Left", "_Right"};
	/// <summary>
	/// Per-side state is indexed by side minus one. It holds whether an animation is running, its
	/// elapsed time and its current shader value.
	/// </summary>
	private bool[] sideActive = new bool[4];
	private float[] tBySide = new float[4];
	public AnimationCurve takeHitGfxCurve;
	private float[] currentBySide = new float[4];
	private float maxKnockback = 80;
	/// <summary>
	/// Maps a horizontal angle in degrees to a side number for ranged hits. The curve output is
	/// rounded to the nearest int.
	/// </summary>
	public AnimationCurve angleToSideCurve;
	
	void Awake () {
	}
	
	public void SetItemArrays (ItemArrays iA) {
		itemArrays = iA;
	}
	void Start () {
		characterData = globalFunctions.GetComponent (typeof(CharacterData)) as CharacterData;
		cameraSway = player.GetComponent (typeof(CameraSway)) as CameraSway;
	}
	
	public void TakeDmgGfx (int side) {
		StartCoroutine (TakeDmgGfxActual (side));
	}
	
	/// <summary>
	/// Side must be 1 to 4. If that side is already animating, zeroing its timer and value restarts
	/// the running loop instead of starting a second coroutine.
	/// </summary>
	public IEnumerator TakeDmgGfxActual (int side) {
		if (sideActive [side - 1]) {
			tBySide [side - 1] = 0;
			currentBySide [side - 1] = 0;
			yield break;	
		}
		sideActive [side - 1]  = true;
		string floatString = floatStrings [side - 1];
		currentBySide [side - 1] = 0;
		tBySide [side - 1] = 0;
		while (tBySide [side - 1] < takeDmgGfxTime) {
			// Mathf.Lerp clamps its t of 10 to 1, so the value is set straight to the curve sample
			// at elapsed/0.5. For example, 0.25 seconds samples the curve at 0.5.
			currentBySide [side - 1] = Mathf.Lerp (currentBySide [side - 1], takeHitGfxCurve.Evaluate (Mathf.Clamp01 (tBySide [side - 1]/takeDmgGfxTime)), 10);
			takeDmgFXRenderer.material.SetFloat (floatString, currentBySide [side - 1]);	
			// Time advances after the frame wait, so the first frame samples the curve at 0.
			yield return new WaitForEndOfFrame ();
			tBySide [side - 1] = tBySide [side - 1] + Time.deltaTime;
		}
		// Zeroing the float and clearing the flag lets the next hit on this side start a fresh
		// coroutine.
		takeDmgFXRenderer.material.SetFloat (floatString, 0);
		sideActive [side - 1]  = false;
	}
	
	/// <summary>
	/// Both enter and stay route here. The hitThisSwing flag set after a hit keeps a sustained
	/// contact from hitting more than once per swing.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		DoCollision (collision);
	}
	
	void OnCollisionStay(Collision collision) {
		DoCollision (collision);
	}
	
	public void DoCollision (Collision collision) {
		ContactPoint cp;
		cp = new ContactPoint ();
		Vector3 contactPoint;
		// Falls back to the other object's position when the collision reports no contact points.
		if (collision.contacts.Length > 0) {
			cp = collision.contacts [0];
			contactPoint = cp.point;
		} else {
			contactPoint = collision.gameObject.transform.position;
		}
		float angle =  0;
		int side = 0;
		// Only layer 8 objects tagged enemyWeapons count. The owning orc must not have hit this
		// swing yet and must be neither parrying nor being parried.
		if (collision.gameObject.layer == 8 && collision.gameObject.tag == "enemyWeapons" && !((OrcWeaponColliderScript)collision.gameObject.GetComponent (typeof(OrcWeaponColliderScript))).orcCombatBehaviour.hitThisSwing && !((OrcWeaponColliderScript)collision.gameObject.GetComponent (typeof(OrcWeaponColliderScript))).orcCombatBehaviour.parrying  && !((OrcWeaponColliderScript) collision.gameObject.GetComponent (typeof(OrcWeaponColliderScript))).orcCombatBehaviour.takingParry) {
			// Angle of the contact from the camera's up axis in the view plane, from 0 to 180.
			// Contacts with negative local x are mirrored to 180-360, so the angle runs clockwise
			// around the screen.
			angle = Vector3.Angle (Vector3.up, new Vector3 (Camera.main.transform.InverseTransformPoint (contactPoint).x, Camera.main.transform.InverseTransformPoint (contactPoint).y, 0));
			if (Camera.main.transform.InverseTransformPoint (contactPoint).x < 0) {
				angle = 360 - angle;
			}
			// Quarters centred on up, right, down and left give sides 1, 3, 2 and 4. For example,
			// a contact right of centre gives 90 and side 3, and one left of centre gives 270 and
			// side 4.
			if (angle < 45 || angle > 315) {
				side = 1;
			} else if (angle >= 45 && angle < 135) {
				side = 3;
			} else if (angle >= 135 && angle < 225) {
				side = 2;
			} else  {
				side = 4;
			}
			TakeDmgGfx (side);
			bool isZombie = ((OrcWeaponColliderScript) collision.gameObject.GetComponent (typeof(OrcWeaponColliderScript))).enemyGeneralBehaviour.isZombie;
			EnemyInstance eI = ((OrcWeaponColliderScript) collision.gameObject.GetComponent (typeof(OrcWeaponColliderScript))).enemyGeneralBehaviour.instance;
			float knockback = eI.knockback;
			if (knockback > maxKnockback) {
				knockback = maxKnockback;	
			}
			float dmg;
			int enemyType = 0;
			Item weaponItem;
			// Zombies skip the weapon lookup, so enemyType stays 0 for them. Other enemies take
			// enemyType from their weapon item.
			if (isZombie) {
				dmg = eI.baseDmg;
			} else {
				weaponItem = (Item)itemArrays.FindWorldItem (eI.weaponID);
				enemyType = weaponItem.type;
				dmg = eI.baseDmg;
			}
			bool crit = false;
			// A roll from 0 to 1 below critChance multiplies damage by the enemy type's crit
			// multiplier.
			if (Random.Range (0, 1f) < eI.critChance) {
				crit = true;
				dmg *= eI.enemyType.critMultiplier;
			}
			// The extra multiplier comes after the crit. For example, base 10 with crit 2 and
			// extra 1.5 gives 30.
			dmg = dmg * ((OrcWeaponColliderScript) collision.gameObject.GetComponent (typeof(OrcWeaponColliderScript))).enemyGeneralBehaviour.GetExtraDmgMulti ();
			// After the hit is passed on, the swing is flagged so further contacts from it are
			// ignored.
			characterData.TakeMeleeHit (dmg, crit, enemyType, false, ((OrcWeaponColliderScript) collision.gameObject.GetComponent (typeof(OrcWeaponColliderScript))).enemyGeneralBehaviour, contactPoint);
			((OrcWeaponColliderScript) collision.gameObject.GetComponent (typeof(OrcWeaponColliderScript))).orcCombatBehaviour.hitThisSwing = true;
		}
	}
	/// <summary>
	/// Works in the player's horizontal plane. The unsigned angle from forward, 0 to 180, is turned
	/// into a side by the curve, and side 2 becomes side 4 when the hit has negative local x.
	/// </summary>
	public void DoProjectileHitFX (Vector3 pos) {
		float angle = 0;
		int side;
		Vector3 relativePos = player.transform.InverseTransformPoint (pos);
		// Dropping the height keeps the angle purely horizontal.
		relativePos.y = 0;
		angle = Vector3.Angle (Vector3.forward, relativePos);
		side = AngleToSideForRanged (angle);
		if (side == 2) {
			if (relativePos.x < 0) {
				side = 4;	
			}
		}
		TakeDmgGfx (side);
	}
	/// <summary>
	/// Uses the same clockwise screen-angle mapping as DoCollision, but applies no damage.
	/// </summary>
	public void SimpleMeleeHitGFX (Vector3 position) {
		float angle = Vector3.Angle (Vector3.up, new Vector3 (Camera.main.transform.InverseTransformPoint (position).x, Camera.main.transform.InverseTransformPoint (position).y, 0));
		if (Camera.main.transform.InverseTransformPoint (position).x < 0) {
			angle = 360 - angle;
		}
		int side;
		if (angle < 45 || angle > 315) {
			side = 1;
		} else if (angle >= 45 && angle < 135) {
			side = 3;
		} else if (angle >= 135 && angle < 225) {
			side = 2;
		} else {
			side = 4;
		}
		// A bottom result for a point behind the camera, with negative local z, becomes side 1.
		if (side == 2) {
			if (Camera.main.transform.InverseTransformPoint (position).z < 0) {
				side = 1;	
			}
		}
		TakeDmgGfx (side);
	}
	public int AngleToSideForRanged (float angle) {
		return Mathf.RoundToInt (angleToSideCurve.Evaluate (angle));
	}
}
