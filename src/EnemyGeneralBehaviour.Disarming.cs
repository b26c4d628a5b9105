/*
 * Drives an enemy's rage build-up, disarming on parry, re-arming from ground weapons or props,
 * being pinned on spikes, and several attack coroutines. A parry enters through TakeParryProcs,
 * which can raise rage and start Disarm; the dropped weapon later leads to
 * FindNewWeaponOrReengage, which scans for weapons and then chests and hands the nearest one to
 * MoveToObject. UseObject starts the use animation, and UseObjectCue finishes the pickup or
 * interaction before searching again or re-engaging. The flags disengaged, stuck,
 * alreadyUsingObject, wantingToUseSomething, armedLeft and armedRight are shared across these
 * methods and gate each step. Calls into globalGameControls, itemArrays and other helper objects
 * are made by member name through the runtime services.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityRuntimeServices = UnityScript.Lang.UnityRuntimeServices;

public partial class EnemyGeneralBehaviour : MonoBehaviour {

	/// <summary>
	/// Returns true only when rage is at, or just reached, maxRageLevel, and returns false while
	/// disengaged or at lower levels. With maxRageLevel 3 and rageLevel 2, the call raises it to 3,
	/// runs the max branch and returns true.
	/// </summary>
	public virtual bool Rage () {
		if(disengaged)
			return false;
		// Already enraged: report it without stacking more effects or multipliers.
		if(rageLevel == maxRageLevel)
			return true;
		GameObject newRageFX = null;
		rageLevel++;
		
		// The max level returns before the generic block, so it adds no multiplier. With
		// aSRAmountPerLevel 0.2 and max 3, levels 1 and 2 take attackSpeedRageMulti from 1 to 1.4,
		// and level 3 leaves it there.
		if(rageLevel >= maxRageLevel) {
			rageLevel = maxRageLevel;
			if(canAttackSpeedRage) {
				for(int i = 0; i < aSRFX.Length; i++)
					aSRFX[i].GetComponent<SetParticleAmount>().DoMaxIntensity();
				UnityRuntimeServices.Invoke(globalGameControls, "DoKingsSpeech", new object[] {1}, typeof(MonoBehaviour));
				UnityRuntimeServices.Invoke(globalGameControls, "DoKingsSpeech", new object[] {8}, typeof(MonoBehaviour));
				if(isBoss)
					magicAudio.Play();
			}
			newRageFX = (GameObject)GameObject.Instantiate((Object)RuntimeServices.GetSlice(globalGameControls, "nMEExtraParticlePrefabs", new object[] {1}),transform.position,transform.rotation);
			newRageFX.transform.parent = transform;
			return true;
		}
		
		//Generic Rage Effects
		if(canAttackSpeedRage) {
			attackSpeedRageMulti += aSRAmountPerLevel;

			// ResetRage deactivates these FX objects, so the first level switches them on and
			// later levels only raise their particle amount.
			if(rageLevel == 1) //only set on each once
				for(int i = 0; i < aSRFX.Length; i++)
					aSRFX[i].SetActive(true);
			else
				for(int i = 0; i < aSRFX.Length; i++)
					aSRFX[i].GetComponent<SetParticleAmount>().Increase();
			
			newRageFX = (GameObject)GameObject.Instantiate((Object)RuntimeServices.GetSlice(globalGameControls, "nMEExtraParticlePrefabs", new object[] {0}),transform.position,transform.rotation);
			// Parented so the effect follows the enemy as it moves.
			newRageFX.transform.parent = transform;
			StartCoroutine(DoRageUpSound());
			UnityRuntimeServices.Invoke(globalGameControls, "DoKingsSpeech", new object[] {5}, typeof(MonoBehaviour));
		}
		if(canDmgRage)
			dmgRageMulti+= dRAmountPerLevel;
		return false;
	}

	/// <summary>
	/// Multipliers return to 1, the neutral factor, and the FX are reset and hidden; Disengage
	/// calls this, so disengaging always clears rage.
	/// </summary>
	public virtual void ResetRage () {
		rageLevel = 0;
		attackSpeedRageMulti = 1;
		dmgRageMulti = 1;
		for(int i = 0; i < aSRFX.Length; i++) {
			aSRFX[i].GetComponent<SetParticleAmount>().Reset();
			aSRFX[i].SetActive(false);
		}
		
		magicAudio.Stop();

	}

	public virtual void TakeParryRage (Vector3 pos, bool left) {
		// Disarm starts only on the parry whose Rage call returns true, meaning it reached or was
		// already at the max.
		if(Rage())
			StartCoroutine(Disarm (left));
	}

	public virtual void TakeParryDisarm (Vector3 pos, bool left) {
		// Disarms only an already enraged enemy; it does not raise rage itself.
		if(rageLevel == maxRageLevel)
			StartCoroutine(Disarm (left));
	}

	public virtual void HitRage () {
		Rage();
	}
	public virtual void TakeHitRage () {
		Rage();
	}
	public virtual void TakeParryProcs (Vector3 pos , bool left) {
		ProcBlessedWeapon();
		// TakeParryRage runs first, so rage gained from this same parry counts when
		// TakeParryDisarm checks the level.
		if(isTakeParryRager)
			TakeParryRage(pos, left);
		if(canBeDisarmedWhenEnraged)
			TakeParryDisarm(pos, left);
	}
	public virtual void ParryProcs (Vector3 pos) {

	}
	public virtual void HitProcs (Vector3 pos) {
	
	}

	/// <summary>
	/// Picks weaponID for the left side and weapon2ID otherwise, spawns the ground prop, then drops
	/// a copy of that weapon one frame later. Afterwards it recomputes attackInterval as the base
	/// interval plus the arm-move total for the type of the item in instance.weaponID.
	/// </summary>
	public virtual IEnumerator Disarm (bool left) {
		GameObject groundWeapon = null;
		int weaponToDrop;
		if(left)
			weaponToDrop = instance.weaponID;
		else
			weaponToDrop = instance.weapon2ID;
		StartCoroutine((IEnumerator)RuntimeServices.Invoke(globalGameControls, "SpawnProp", new object[]{instance.enemyType.propGround, transform.position, Quaternion.identity}));
		// The prop is spawned before this check, so if either slot is 0 the prop still appears but
		// no weapon drops and the armed flags stay unchanged.
		if(instance.weaponID == 0 || instance.weapon2ID == 0)
			yield break;
		if(left) {
			yield return new WaitForEndOfFrame();
			groundWeapon = (GameObject)GameObject.Instantiate((Object)UnityRuntimeServices.Invoke(itemArrays, "GetUnEquipCopy", new object[] {instance.weaponID.ToString(), transform.position}, typeof(MonoBehaviour)),transform.position,transform.rotation);
			armedLeft = false;
			
		}
		else {
			yield return new WaitForEndOfFrame();
			groundWeapon = (GameObject)GameObject.Instantiate((Object)UnityRuntimeServices.Invoke(itemArrays, "GetUnEquipCopy", new object[] {instance.weapon2ID.ToString(), transform.position}, typeof(MonoBehaviour)),transform.position,transform.rotation);
			armedRight = false;
		}
		// The dropped copy goes under temporaryStorage and is told which item ID it represents.
		groundWeapon.transform.parent = (Transform)UnityRuntimeServices.GetProperty(globalGameControls, "temporaryStorage");
		groundWeapon.SendMessage("SetUnequippedItem", weaponToDrop);
		SetWeapon ();
		LookAt(player.transform);
		if(takingHit) {
			// Started by name, so it can later be stopped by name; it plays only when the disarm
			// lands during a hit.
			StartCoroutine("PlayDisarmAnim");
		}
		object droppedWeaponItem = UnityRuntimeServices.Invoke(itemArrays, "FindWorldItem", new object[] {instance.weaponID}, typeof(MonoBehaviour));
		object droppedArmMoveTotal = UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(globalGameControls, "armMove"), "GetStandardSSRuntimeTotal", new object[] {UnityRuntimeServices.GetProperty(droppedWeaponItem, "type")}, typeof(MonoBehaviour));
		instance.attackInterval = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", instance.enemyType.baseAttackInterval, droppedArmMoveTotal));
	}
	/// <summary>
	/// Callers store the new item ID in instance first, because the interval lookup reads
	/// instance.weaponID. It then marks the side armed and refreshes the weapon through SetWeapon.
	/// </summary>
	public virtual void Arm (bool left, int itemID) {
		object weaponItem = UnityRuntimeServices.Invoke(itemArrays, "FindWorldItem", new object[] {instance.weaponID}, typeof(MonoBehaviour));
		object armMoveTotal = UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(globalGameControls, "armMove"), "GetStandardSSRuntimeTotal", new object[] {UnityRuntimeServices.GetProperty(weaponItem, "type")}, typeof(MonoBehaviour));
		instance.attackInterval = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", instance.enemyType.baseAttackInterval, armMoveTotal));
		if(left)
			armedLeft = true;
		else
			armedRight = true;
		
		SetWeapon ();
	}

	public virtual void UseObject (GameObject gO) {
		print("USING OBJECT");
		// alreadyUsingObject blocks a second use until UseObjectCue or CancelObjectUse clears it.
		if(alreadyUsingObject) {
			print("already using object");
			return;
		}
		alreadyUsingObject = true;
		objectBeingUsed = gO;

		if(orcCombatBehaviour) {
			if(ambidextrous) {
				// An ambidextrous enemy passes true when either hand holds a weapon; others pass
				// only the right hand's state.
				UnityRuntimeServices.Invoke(orcCombatBehaviour, "MechanimUse", new object[] {!(!armedRight && !armedLeft)}, typeof(MonoBehaviour));
			}
			else
				UnityRuntimeServices.Invoke(orcCombatBehaviour, "MechanimUse", new object[] {armedRight}, typeof(MonoBehaviour));
		}
		animat.SetTrigger("Use");
		MaybeTellArmStop();
	}

	/// <summary>
	/// Completes the use stored by UseObject, unless the enemy is pinned or the object has gone. A
	/// Pickupable target is taken as a weapon, and an InteractionHandler target is interacted with.
	/// </summary>
	public virtual IEnumerator UseObjectCue () {
		print("USE OBJECT CUE");
		if(stuck)
			yield break;
		if(!objectBeingUsed || objectBeingUsed == null)
			yield break;
		alreadyUsingObject = false;
		GameObject gO = objectBeingUsed;
		//if gonna pick up a weapon off the ground
		if(gO.GetComponent<PointToChild>())
			if(gO.GetComponent<PointToChild>().thing.GetComponent<Pickupable>()) {
				// With both hands empty, the item fills weaponID and Arm(false) marks the right
				// hand armed. Otherwise it fills weapon2ID and Arm(true) marks the left hand
				// armed.
				if(!armedRight && !armedLeft) {
					instance.weaponID = gO.GetComponent<PointToChild>().thing.GetComponent<Pickupable>().itemID;
					// Flags the world item instance as notActuallyInWorld, since the ground object
					// is destroyed on the next line.
					RuntimeServices.SetProperty(UnityRuntimeServices.Invoke(itemArrays, "FindWorldItemInstance", new object[] {instance.weaponID}, typeof(MonoBehaviour)), "notActuallyInWorld", true);
					Arm (false, instance.weaponID);
					Destroy(gO);
				}
				else {
					instance.weapon2ID = gO.GetComponent<PointToChild>().thing.GetComponent<Pickupable>().itemID;
					RuntimeServices.SetProperty(UnityRuntimeServices.Invoke(itemArrays, "FindWorldItemInstance", new object[] {instance.weapon2ID}, typeof(MonoBehaviour)), "notActuallyInWorld", true);
					Arm (true, instance.weapon2ID);
					Destroy(gO);
				}
		
				objectBeingUsed = null;
				desiredObject = null;
				wantingToUseSomething = false;
				// With both hands armed the enemy resumes fighting; otherwise it waits 0.3 s and
				// searches for another weapon or a chest.
				if(armedLeft && armedRight)
					Reengage();
				else {
					yield return new WaitForSeconds(0.3f);
					FindNewWeaponOrReengage ();
		
				}
	
			}
			else if(gO.GetComponent<PointToChild>().thing.GetComponent<InteractionHandler>()) {
				(gO.GetComponent<PointToChild>().thing.GetComponent<InteractionHandler>()).Interact();
				wantingToOpenChestOrSomething = false;
				objectBeingUsed = null;
				desiredObject = null;
				wantingToUseSomething = false;
				// Request state is cleared before the one-second wait, so a new scan starts from a
				// clean slate.
				yield return new WaitForSeconds(1);
				FindNewWeaponOrReengage();
			}

	}
	/// <summary>
	/// Does nothing unless a use is pending. GetSpikedAlive passes false so a pinned enemy does not
	/// start a new search, and stuck blocks it too.
	/// </summary>
	public virtual void CancelObjectUse (bool findNew) {
		if(!wantingToUseSomething)
			return;
		objectBeingUsed = null;
		desiredObject = null;
		wantingToUseSomething = false;
		wantingToOpenChestOrSomething = false;
		alreadyUsingObject = false;
		if(orcCombatBehaviour) {
			print("Canceling Mechanim Use");
			UnityRuntimeServices.Invoke(orcCombatBehaviour, "CancelMechanimUse", new object[0], typeof(MonoBehaviour));
		}
		if(findNew && !stuck)
			FindNewWeaponOrReengage ();

	}
	public virtual void FindNewWeaponOrReengage () {
		// Chests are scanned only when no item is found. Each successful scan calls MoveToObject
		// itself, so only one target is set.
		if(!ScanForItems(true) && !ScanForChests()) {
			print("REENGAGING");
			Reengage();
		}
	}
	public virtual void MoveToObject (GameObject gO) {
		desiredObject = gO;
		wantingToUseSomething = true;
		MoveTo (gO.transform.position);
	}

	/// <summary>
	/// Collects colliders on itemsMask within scanDistance. Items behind wGMask geometry on the
	/// straight line are skipped, and the nearest valid one is chosen. With weapon true, only item
	/// types 1, 2, 3 and 16 that are not freeCrafted qualify; with weapon false, any Pickupable
	/// does.
	/// </summary>
	public virtual bool ScanForItems (bool weapon) {
		print("SCANNING FOR ITEMS");
		Collider[] colliders = null;
		colliders = Physics.OverlapSphere(transform.position,scanDistance,itemsMask);
		if(colliders.Length == 0) {
			print("no item colliders in sphere");
			return false;
		}
		GameObject closestItem = null;
		int itemTypeInt;
		float distanceToThisItem; 
		float distanceToClosestItem = 9999999; 
		bool validItem = false;
		for(int i = 0; i < colliders.Length; i++) {
			if(Physics.Raycast(transform.position,colliders[i].transform.position - transform.position, (colliders[i].transform.position - transform.position).magnitude,wGMask))
				continue;
			if(colliders[i].gameObject.GetComponent<PointToChild>() && colliders[i].gameObject.GetComponent<PointToChild>().thing.GetComponent<Pickupable>()) {
				validItem = false;
				if(weapon) {
					itemTypeInt = colliders[i].gameObject.GetComponent<PointToChild>().thing.GetComponent<Pickupable>().item.type;
					switch(itemTypeInt) {
						case 1:
						case 2:
						case 3:
						case 16:
						validItem = true;
						break;
					}
					if(colliders[i].gameObject.GetComponent<PointToChild>().thing.GetComponent<Pickupable>().item.freeCrafted)
						validItem = false;
				}
				else
					validItem = true;
				if(validItem) {
					// Squared distance keeps the same order as real distance without a square
					// root: items 3 and 4 units away give 9 and 16, so the first wins.
					distanceToThisItem = (colliders[i].gameObject.transform.position - transform.position).sqrMagnitude; 
					if(distanceToThisItem < distanceToClosestItem)
					{ 
						distanceToClosestItem = distanceToThisItem;
						closestItem = colliders[i].gameObject;
					}
				}
			}
		}
		if(closestItem == null) {
			print("no valid item objects in sphere");
			return false;
		} 
		MoveToObject(closestItem);
		return true;
	}
	/// <summary>
	/// Unlike ScanForItems, this has no line-of-sight check. It sets wantingToOpenChestOrSomething
	/// before moving so later code knows the target is a prop.
	/// </summary>
	public virtual bool ScanForChests ()  {
		Collider[] colliders = null;
		colliders = Physics.OverlapSphere(transform.position,scanDistance,propMask);
		if(colliders.Length == 0) {
			print("no chest colliders in sphere");
			return false;
		}
		GameObject closestItem = null;
		float distanceToThisItem; 
		float distanceToClosestItem = 9999999; 
		for(int i = 0; i < colliders.Length; i++) {
			if(colliders[i].gameObject.GetComponent<PointToChild>() && colliders[i].gameObject.GetComponent<PointToChild>().thing.GetComponent<OpenChest>()) {

				distanceToThisItem = (colliders[i].gameObject.transform.position - transform.position).sqrMagnitude; 
				if(distanceToThisItem < distanceToClosestItem)
				{ 
					distanceToClosestItem = distanceToThisItem;
					closestItem = colliders[i].gameObject;
				}
			}
		}
		if(closestItem == null) {
			print("no valid chest objects in sphere");
			return false;
		} 
		wantingToOpenChestOrSomething = true;
		MoveToObject(closestItem);
		print("found object: " + closestItem.name + " , moving...");
		return true;
	}

	public virtual void Disengage () {
		SetForceLookAtPlayer(false);
		// While disengaged, Rage returns false at once, so parries and hits build no rage until
		// Reengage.
		disengaged = true;
		ResetRage();
	}
	public virtual void Reengage () {
		disengaged = false;
	}

	/// <summary>
	/// Logs a frame counter each frame for checkTime seconds, plus a line whenever animator layer 0
	/// is in the Base.spiked state.
	/// </summary>
	public virtual IEnumerator TellMeState (float checkTime) {
		float timer = 0;
		int i = 0;
		print("START");
		while(timer < checkTime) {
			if(animat.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base.spiked"))
				print("IN SPIKED STATE");
			print(i);
			yield return new WaitForEndOfFrame();
			timer+= Time.deltaTime;
			i++;
		}
	}

	/// <summary>
	/// Pins the enemy to spikes. stuck is set first so repeat calls exit, and it stays true until
	/// GetReleased.
	/// </summary>
	public virtual IEnumerator GetSpikedAlive (Vector3 pos , Vector3 normal) {
		if(stuck)
			yield break;
		stuck = true;
		Disengage();
		CancelObjectUse(false);
		StopMoving ();
		LookAt(player.transform);
		UnityRuntimeServices.Invoke(globalGameControls, "DoKingsSpeech", new object[] {4}, typeof(MonoBehaviour));
		object sounds = UnityRuntimeServices.GetProperty(globalGameControls, "sounds");
		int stabCount = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "stab"), "length"));
		// Random.Range with ints excludes the maximum, so the index is 0 to stabCount-1.
		AudioClip clip = (AudioClip)RuntimeServices.GetSlice(sounds, "stab", new object[] {Random.Range(0,stabCount)});
		vocalsAudioSource.PlayOneShot(clip);
		StopSidestep();
		DmgData spikeDmg = null;
		this.spikedThisKnockback = true;
		spikeDmg = new DmgData();
		spikeDmg.dmg = new float[1];
		spikeDmg.type = new int[1];
		spikeDmg.crit = new bool[1];
		spikeDmg.knockback = 0;
		spikeDmg.crit[0] = false;
		spikeDmg.type[0] = 0;
		// A single-entry hit for 30% of max HP: maxHP 200 deals 60. Bosses take it without the
		// spiked flag.
		spikeDmg.dmg[0] = instance.maxHP * 0.3f;
		spikeDmg.spiked = !isBoss;
		TakeRangedHit(pos,normal,spikeDmg,false);
		Vector2 screenPosition = new Vector2();
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(pos);
		// Lifts the popup by 5% of screen height, which is 54 pixels at 1080.
		screenPosition = new Vector2(screenPoint.x, screenPoint.y + Screen.height * 0.05f);
		UnityRuntimeServices.Invoke(messageText, "SpawnRisingText", new object[] {screenPosition,"SPIKED!",1,false,60}, typeof(MonoBehaviour));
		// If the spike damage killed the enemy, the pin motion is skipped, and stuck is left true.
		if(dying)
			yield break;
	
		if(useMechanim) {
			// Waits a frame so the hit reaction from TakeRangedHit is set before triggers are
			// cleared and GetSpiked is set.
			yield return new WaitForEndOfFrame();
			ResetAnimatTriggers();
			animat.SetTrigger("GetSpiked");
			MaybeTellArmStop();

			if(isBoss)
				UnityRuntimeServices.Invoke(orcCombatBehaviour, "GetSpiked", new object[0], typeof(MonoBehaviour));
		}
		// Moves the body one controller radius out from the surface along the normal, setting x
		// and y but keeping z.
		Vector3 newPos = pos + (normal * characterController.radius);
		transform.position = new Vector3(newPos.x,transform.position.y,transform.position.z);
		transform.position = new Vector3(transform.position.x,newPos.y,transform.position.z);
		// The controller is disabled and colliders set kinematic so Translate can drive the body
		// into the surface. It moves at 50 units/s along -normal for 0.25 s, about 12.5 units.
		characterController.enabled = false;
		beingKnockedBack = false;
		SetCollidersKinematic(true);
		float timer = 0;
		while(timer < 0.25f) {
			transform.Translate(-normal * 50 * Time.deltaTime, Space.World);
			yield return new WaitForEndOfFrame();
			timer+= Time.deltaTime;
		}
		SetCollidersKinematic(false);
		characterController.enabled = true;
		yield return new WaitForSeconds(spikedTime);
		GetReleased(true);
	}

	/// <summary>
	/// Clears stuck first so object use and new searches work again. A missing weapon in either
	/// hand sends the enemy searching; with both hands armed it re-engages.
	/// </summary>
	public virtual void GetReleased (bool kickToo) {
		stuck = false;
		if(isBoss)
			UnityRuntimeServices.Invoke(orcCombatBehaviour, "GoBackToIdle", new object[0], typeof(MonoBehaviour));
		if(useMechanim) {
			animat.SetTrigger("GoBackToIdle");
			MaybeTellArmStop();
		}

		if(!armedLeft || !armedRight)
			FindNewWeaponOrReengage ();
		else
			Reengage();
	}

	/// <summary>
	/// Runs only once. It restores earshot to origRanges.y, makes the enemy able to see again, and
	/// shows the HP bar.
	/// </summary>
	public virtual void WakeUpBoss (bool interruptingSpeech) {
		if(bossAwake)
			return;
		bossAwake = true;
		if(interruptingSpeech)
			UnityRuntimeServices.Invoke(globalGameControls, "WakeUpBoss", new object[] {true}, typeof(MonoBehaviour));
		blind = false;
		instance.enemyType.earshotRange = origRanges.y;
		StartCoroutine(bossHPBarScript.Appear());
	}
	public virtual bool CanPushPlayerIntoSpikes () {

		// The boss kick zone flag wins outright; otherwise the first wGMask hit toward the player,
		// within pushPlayerIntoSpikesRange, must be tagged spikes.
		if(RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls, "playerInBossKickZone"))) {
			return true;
		}
		intoSpikesRay = new Ray(transform.position,player.transform.position - transform.position);
		GameObject hitObj = null;
		if(Physics.Raycast(intoSpikesRay,out intoSpikesHit,pushPlayerIntoSpikesRange,wGMask)) {
			hitObj = intoSpikesHit.transform.gameObject;
			if(hitObj.CompareTag("spikes"))
				return true;
		}
		return false;

	}
	public virtual void SetAttacking (bool state) {
		if(attacking == state)
			return;
		attacking = state;
		// Leaving the attack state also clears nextIsBlockBreaker; the early return skips this
		// when the state is unchanged.
		if(!state)
			nextIsBlockBreaker = false;

	}
	/// <summary>
	/// Affects only the first weapon collider object. Turning it on clears parried and dealtDmg,
	/// and turning it off sets both true.
	/// </summary>
	public virtual void SetAttackBoxActive (bool state) {
		if(weaponColliderObjects[0].activeInHierarchy == state)
			return;
		weaponColliderObjects[0].SetActive(state);
		RuntimeServices.SetProperty(attackBoxScript, "parried", !state);
		RuntimeServices.SetProperty(attackBoxScript, "dealtDmg", !state);
	}
	public virtual void SetForceLookAtPlayer (bool state) {
		forceLookAtPlayer = state;
	}
	/// <summary>
	/// Runs only during an attack and only one at a time. It idles for afterAttackIdleTime unless
	/// death, knockback or a hit cuts it short, then clears attacking directly and faces the
	/// player.
	/// </summary>
	public virtual IEnumerator StartAfterAttackIdle () {
		if(!attacking)
			yield break;
		if(doingAfterAttackIdle)
			yield break;
		doingAfterAttackIdle = true;
		float t = 0;
		while(t < afterAttackIdleTime && !dying && !beingKnockedBack && !takingHit) {
			yield return new WaitForEndOfFrame();
			t+= Time.deltaTime;
		}
		doingAfterAttackIdle = false;
		attacking = false;
		LookAt(player.transform);

	}
	/// <summary>
	/// Tracks the player for 0.34 s, holds for 0.34 s, then lunges for up to attackTime seconds.
	/// The lunge goes along the forward direction captured when the lunge starts, not the current
	/// facing.
	/// </summary>
	public virtual IEnumerator PounceAttack () {
		
		float lungeTime = instance.attackTime;
		Vector3 stepVector = new Vector3();
		lunging = true;
		float t = 0;
		animat.ResetTrigger("HitPlayer");
		animat.ResetTrigger("GoBackToIdle");
		forceLookAtPlayer = true;
		t = 0;
		while(t < 0.34f) {
			LookAt(player.transform);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		t = 0;
		while(t < 0.34f) {
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		SetAttackBoxActive(true);
		
		bool notGrounded = false;
		Vector3 fwd = transform.forward;

		Ray ray = new Ray();
		t = 0;
		while(t < lungeTime && !beingKnockedBack && !dying && !takingSimpleParry) {
			LookAt(player.transform);
			// The speeds are shaped by curves sampled at normalized time: with lungeTime 1 and t
			// 0.5, both curves are read at 0.5.
			stepVector = fwd * lungeStepSpeeds[0] * lungeStepCurves[0].Evaluate(t / lungeTime);
			stepVector.y = lungeStepSpeeds[1] * lungeStepCurves[1].Evaluate(t / lungeTime);
			characterController.Move((stepVector + downwardForce) * Time.deltaTime);
			yield return new WaitForEndOfFrame();

			// Ends the lunge as soon as the attack box has dealt damage or been parried, or the
			// enemy is hit.
			if(RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(attackBoxScript, "dealtDmg"))) {
				break;
			}

			if(RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(attackBoxScript, "parried"))) {
				break;
			}

			if(takingHit) {
				break;
			}

			// Checks for ground up to 24 units below. Ground seen in the first 20% of the lunge is
			// ignored, so take-off does not end it; once ground is lost, the lunge ends when
			// ground returns.
			ray = new Ray(transform.position,-Vector3.up);
			if(!notGrounded) {
				if(!Physics.Raycast(ray ,24,wGMask)) {
					notGrounded = true;
				}
				else {
					if(t > lungeTime * 0.2f) {
						animat.SetTrigger("HitPlayer");
						animat.SetTrigger("GoBackToIdle");
						yield return new WaitForEndOfFrame();
						break;
					}

				}
			}
			else {
				if(Physics.Raycast(ray ,24 , wGMask)) {
					animat.SetTrigger("HitPlayer");
					animat.SetTrigger("GoBackToIdle");
					yield return new WaitForEndOfFrame();
					break;
				}
			}
			t+= Time.deltaTime;
		} 

		// Read before SetAttackBoxActive(false), which would set parried to true.
		bool wasParried = RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(attackBoxScript, "parried"));
		SetAttackBoxActive(false);
		if(!wasParried) {
			animat.SetTrigger("HitPlayer");
			animat.SetTrigger("GoBackToIdle");
		}
		forceLookAtPlayer = false;
		t = 0;
		// After the lunge, keeps falling with downwardForce until ground is within 24 units or 1.4
		// s pass.
		while(t < 1.4f && !Physics.Raycast(ray,24,wGMask)) {
			characterController.Move(downwardForce * Time.deltaTime);
			yield return new WaitForEndOfFrame();
			t+= Time.deltaTime;
		}
		setNotAttackingTimer = -1;
		lunging = false;
		SetAttacking(false);
	}
	
	/// <summary>
	/// Waits for the animation to reach the given frame, quitting if the attack ends. It then
	/// enables the hitbox with cleared flags for two physics steps.
	/// </summary>
	public virtual IEnumerator SimpleMeleeOnCue (int frame) {
		while(RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityRuntimeServices.GetProperty(anim, "currentFrame"), frame))) {
			if(!attacking)
				yield break;
			yield return new WaitForEndOfFrame();
		}
		if(attacking) {
			weaponColliderObjects[0].SetActive(true);
			RuntimeServices.SetProperty(attackBoxScript, "parried", false);
			RuntimeServices.SetProperty(attackBoxScript, "dealtDmg", false);
			yield return new WaitForFixedUpdate();
			yield return new WaitForFixedUpdate();
			weaponColliderObjects[0].SetActive(false);
		}
	}

	/// <summary>
	/// Sound cues are indexed by frame minus one, so frame 3 reads soundCues[2]. A cue of 1 or more
	/// plays the attack sound, plus the swing sound for orcs and zombies, when the frame differs
	/// from previousAnimFrame.
	/// </summary>
	public virtual IEnumerator AttackSoundOnCue () {

		object cueCount = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(anim, "activeAnimationSet"), "soundCues"), "length");
		if(RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", cueCount, 0))) {
			while(RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", UnityRuntimeServices.GetProperty(anim, "currentFrame"), UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(anim, "activeAnimation"), "frames"))) && attacking) {
				object currentFrame = UnityRuntimeServices.GetProperty(anim, "currentFrame");
				object activeAnimationSet = UnityRuntimeServices.GetProperty(anim, "activeAnimationSet");
				object soundCueLength = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(activeAnimationSet, "soundCues"), "length");
				if(RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", currentFrame, soundCueLength))
					&& !RuntimeServices.EqualityOperator(currentFrame, previousAnimFrame)
					&& RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", RuntimeServices.GetSlice(activeAnimationSet, "soundCues", new object[] {RuntimeServices.InvokeBinaryOperator("op_Subtraction", currentFrame, 1)}), 1))) {
					PlaySoundAttack ();
					if(isOrc || isZombie)
						PlaySoundSwing ();
				}
				yield return new WaitForEndOfFrame();
			}	
		}
	}
}
