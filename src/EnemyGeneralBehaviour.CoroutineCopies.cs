/*
 * Coroutines that run an enemy's timed reactions: using an object it reached, being pinned by a
 * spike, its lunge attack, the idle after an attack, parry timing, attack sound cues, blessed
 * healing and parry stun. They work together through shared flags on the behaviour, such as stuck,
 * attacking, lunging, parrying, takingSimpleParry, dying and beingKnockedBack. Each coroutine sets
 * its flags on entry and clears them when its timed loop ends, and many loops read the others'
 * flags every frame to stop early. Being iterators, they run only when started as coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class EnemyGeneralBehaviour : MonoBehaviour
{
	IEnumerator KingsAttack(UnityEngine.GameObject atk){
		print("USE OBJECT CUE");

		// The atk argument is replaced by objectBeingUsed, so the value passed in is not used.
		if(!stuck && objectBeingUsed && objectBeingUsed != null){
			alreadyUsingObject = false;
				atk = objectBeingUsed;

				if(atk.GetComponent(typeof(PointToChild))){

					if(((PointToChild)atk.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(Pickupable))){

						// The first pickup fills the weaponID slot through Arm(false). If either
						// hand is already armed, it goes to weapon2ID through Arm(true). The world
						// instance is flagged notActuallyInWorld before its object is destroyed.
						if(!armedRight && !armedLeft){
							instance.weaponID = ((Pickupable)((PointToChild)atk.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(Pickupable))).itemID;
							itemArrays.FindWorldItemInstance(instance.weaponID).notActuallyInWorld = true;
							Arm(false, instance.weaponID);
							Destroy(atk);
						} else {
							instance.weapon2ID = ((Pickupable)((PointToChild)atk.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(Pickupable))).itemID;
							itemArrays.FindWorldItemInstance(instance.weapon2ID).notActuallyInWorld = true;
							Arm(true, instance.weapon2ID);
							Destroy(atk);
						}
						objectBeingUsed = null;
						desiredObject = null;

						wantingToUseSomething = false;

						// With both hands full the enemy re-engages at once; otherwise it waits
						// 0.3 s and then looks for another weapon.
						if(armedLeft && armedRight){
							Reengage();
						} else {
							yield return new WaitForSeconds(0.3f);
							FindNewWeaponOrReengage();
						}

					} else if(((PointToChild)atk.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(InteractionHandler))){
						((InteractionHandler)((PointToChild)atk.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(InteractionHandler))).Interact();
						// For an interactable such as a chest, the intent flags are cleared after
						// Interact, then it pauses 1 s before seeking a weapon or re-engaging.
						wantingToOpenChestOrSomething = false;

						objectBeingUsed = null;
						desiredObject = null;
						wantingToUseSomething = false;

						yield return new WaitForSeconds(1);
						FindNewWeaponOrReengage();


					}


				}
		}
	}
	IEnumerator TakeSpike(Vector3 pos, Vector3 normal){
		// The stuck guard makes a second spike a no-op while the first is still running.
		if(!stuck){
			stuck = true;

			Disengage();
			CancelObjectUse(false);

			StopMoving();
			LookAt(player.transform);

			globalGameControls.DoKingsSpeech(4);

			vocalsAudioSource.PlayOneShot((AudioClip)globalGameControls.sounds.stab[Random.Range(0, ((int)globalGameControls.sounds.stab.length))]);

			StopSidestep();

			DmgData dmgData = null;
			spikedThisKnockback = true;
			dmgData = new DmgData();
			dmgData.dmg = new float[1];
			dmgData.type = new int[1];
			dmgData.crit = new bool[1];

			dmgData.knockback = 0;
			dmgData.crit[0] = false;
			dmgData.type[0] = 0;
			// One damage entry of 30% of max HP with no knockback; for example, maxHP 200 gives
			// 60. Bosses take the damage but are not marked spiked.
			dmgData.dmg[0] = instance.maxHP * 0.3f;
			dmgData.spiked = !isBoss;

			TakeRangedHit(pos, normal,dmgData, false);

			Vector2 newTextPos;
			Vector3 textPosData;
			textPosData = Camera.main.WorldToScreenPoint(pos);
			// The text sits 5% of screen height above the hit's screen point, which is 54 px on a
			// 1080-high screen.
			newTextPos = new Vector2(textPosData.x, textPosData.y + (Screen.height * 0.05f));
		
	
			messageText.SpawnRisingText(newTextPos, "SPIKED!", 1, false, 60);

			// If the hit killed the enemy, the pin animation and movement are skipped.
			if(dying) yield break;

			if(useMechanim){
				yield return new WaitForEndOfFrame();
				ResetAnimatTriggers();
				animat.SetTrigger("GetSpiked");
				MaybeTellArmStop();
				if(isBoss) orcCombatBehaviour.GetSpiked();
			}

			// X and Y snap to a point one controller radius out along the normal from the spike
			// point; Z is kept.
			Vector3 attacksArePainful = pos + (normal * characterController.radius);

			Vector3 newPosition = transform.position;
			newPosition.x = attacksArePainful.x;
			transform.position = newPosition;
			newPosition = transform.position;
			newPosition.y = attacksArePainful.y;
			transform.position = newPosition;
			// The controller is disabled and the colliders are made kinematic so the translate
			// below is not blocked. The body then moves against the normal at 50 units/s for 0.25
			// s, about 12.5 units.
			characterController.enabled = false;
			beingKnockedBack = false;
			SetCollidersKinematic(true);

			for(float moveTime = 0; moveTime < 0.25f; moveTime += Time.deltaTime){
				transform.Translate(-normal * 50 * Time.deltaTime, Space.World);
				yield return new WaitForEndOfFrame();
			}

			SetCollidersKinematic(false);
			characterController.enabled = true;
			yield return new WaitForSeconds(spikedTime);
			GetReleased(true);

		}
	}
	IEnumerator KeepLookingAtPlayerAfterAttack(){
		if(attacking && !doingAfterAttackIdle){
			doingAfterAttackIdle =  true;
			// The idle ends early on death, knockback or a hit. Either way, attacking is cleared
			// and the enemy turns to the player. The doingAfterAttackIdle flag stops a second copy
			// from overlapping.
			for(float periodTime = 0; periodTime < afterAttackIdleTime && !dying && !beingKnockedBack && !takingHit; periodTime += Time.deltaTime){
				yield return new WaitForEndOfFrame();
			}
			doingAfterAttackIdle = false;

			attacking = false;
			LookAt(player.transform);
		}
	}
	IEnumerator WaitToStopParry(){
		// Example: afterParryTime 1, a roll of 1.1 and a multiplier of 1.5 give 1.65 s. If the
		// parry ends first, the coroutine exits without calling StopParry.
		var waitTime = afterParryTime * Random.Range(0.8f, 1.2f) * characterData.GetBasicMeleeDmgMulti();
		waitingToStopParry = true;
		for(float periodTime = 0;periodTime < waitTime;periodTime += Time.deltaTime){
			if(!parrying){
				waitingToStopParry = false;
				yield break;
			}
			yield return new WaitForEndOfFrame();	
		}
		waitingToStopParry = false;
		if(parrying){
			StopParry();
		}

	}
	IEnumerator Attack(){
		var atkRunTime = instance.attackTime;
		var moveVector = Vector3.zero;

		lunging = true;
		var time = 0.0f;

		animat.ResetTrigger("HitPlayer");
		animat.ResetTrigger("GoBackToIdle");

		forceLookAtPlayer = true;
		// Wind-up: the enemy tracks the player for 0.34 s, holds still for 0.34 s, and then
		// enables the attack box.
		for(time = 0;time < 0.34f;time += Time.deltaTime){
	 
			LookAt(player.transform);
 
			yield return new WaitForEndOfFrame();
		}
		time = 0;
		for(time = 0;time < 0.34f;time += Time.deltaTime){
 
			yield return new WaitForEndOfFrame();
		}

		SetAttackBoxActive(true);
		bool falling = false;
		// The direction is captured once, so the lunge path stays fixed even while LookAt keeps
		// turning the body.
		Vector3 forwardVector = transform.forward;

		Ray fallRay = default(Ray);
		var bloodDecalTestNumber = Random.Range(0, 99999);

		for(time = 0;time < atkRunTime && !beingKnockedBack && !dying && !takingSimpleParry;time += Time.deltaTime){ 
			LookAt(player.transform);
			// Curves are sampled at normalized time. Index 0 drives forward speed and index 1
			// drives vertical speed.
			moveVector = forwardVector * lungeStepSpeeds[0] * lungeStepCurves[0].Evaluate(time / atkRunTime);
			moveVector.y = lungeStepSpeeds[1] * lungeStepCurves[1].Evaluate(time / atkRunTime);
			characterController.Move((moveVector + downwardForce) * Time.deltaTime);
 			yield return new WaitForEndOfFrame();

			if(attackBoxScript.dealtDmg || attackBoxScript.parried || takingHit){
				break;
			}
			fallRay = new Ray(transform.position, -Vector3.up);
			// A 24-unit downward ray on wGMask checks for ground. Ground found after 20% of
			// atkRunTime (0.2 s for a 1 s attack) ends the lunge. With no ground, the lunge
			// continues until ground reappears.
			if(!falling){
				if(!Physics.Raycast(fallRay, 24, wGMask)) {
					falling = true;
				} else if(time > (atkRunTime * 0.2f)){

					animat.SetTrigger("HitPlayer");	
					animat.SetTrigger("GoBackToIdle");	
					yield return new WaitForEndOfFrame();
					break;
				}
			} else {
				if(Physics.Raycast(fallRay, 24, wGMask))  {
					animat.SetTrigger("HitPlayer");	
					animat.SetTrigger("GoBackToIdle");	
					yield return new WaitForEndOfFrame();
					break;
					
				}
			}
		}

		SetAttackBoxActive(false);
		// A parried lunge skips the return-to-idle triggers.
		if(!attackBoxScript.parried){
			animat.SetTrigger("HitPlayer");	
			animat.SetTrigger("GoBackToIdle");	
		}
		forceLookAtPlayer = false;

		// Downward force is applied for up to 1.4 s while the last probe ray finds no ground.
		for(time = 0;time < 1.4f && !Physics.Raycast(fallRay, 24, wGMask);time += Time.deltaTime){ 
			characterController.Move(downwardForce * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}

		setNotAttackingTimer = -1;
		lunging = false;
		SetAttacking(false);
	}
	IEnumerator PlaySoundOnFrame(){
		// Sound cues are indexed by frame minus one. A cue of 1 or more plays the attack sound,
		// and orcs and zombies also play a swing.
		if(!(anim.activeAnimationSet.soundCues.length > 0)){
			yield break;
		}
		while(anim.currentFrame <= anim.activeAnimation.frames && attacking){
			if(((anim.currentFrame <= anim.activeAnimationSet.soundCues.length) && (anim.currentFrame != previousAnimFrame)) && (anim.activeAnimationSet.soundCues[(anim.currentFrame - 1)] >= 1)){
				PlaySoundAttack();
				if(isOrc || isZombie) PlaySoundSwing();
 			}

			yield return new WaitForEndOfFrame();	
		}
	}
	IEnumerator PlayBlessedHealParticles(int dimRet){
		// The heal is maxHP × multiplier × dimRet/3; for example, 90 × 1 × 2/3 = 60. Float
		// division keeps dimRet 1 at one third instead of zero.
		var blessedHeal = instance.maxHP * characterData.GetBlessedHealMultiForNMEs() * (dimRet / 3.0f);
		AddHP(blessedHeal);
		// The particle clone is created on the first heal, parented to the enemy, and the first
		// child's ParticleSystem is cached; later heals reuse it.
		if(!blessedHealParticles)
		{
			var blessedHealParticlesPrefab = globalGameControls.blessedHealParticlesPrefab;

			var blessedHealParticlesPrefabClone = (GameObject)Instantiate(blessedHealParticlesPrefab, transform.position, transform.rotation);
			blessedHealParticlesPrefabClone.transform.parent = transform;
			foreach(Transform child in blessedHealParticlesPrefabClone.transform){
				blessedHealParticles = (ParticleSystem)child.gameObject.GetComponent(typeof(ParticleSystem));
				break;
			}
		}
		blessedHealParticles.Play();
		yield return new WaitForSeconds(.3f);
		receivingBlessedHeal = false;
	}
	IEnumerator WaitBeforeTakingParryStun(){
		// The Attack lunge loop stops while this flag is set. Blobs skip the stun animation and
		// sound, and skulls deal melee damage when parried.
		takingSimpleParry = true;
		if(!isBlob){
			if(useMechanim){
				animat.SetTrigger("TakeParry");
				MaybeTellArmStop();
			} else	anim.SetPlayOneShot("takeParry", "idle");	
			PlaySoundTakeParry();
		}

		if(isSkull) skullBehaviour.DealMeleeDamage();
		yield return new WaitForSeconds(instance.blockRecovery);

		takingSimpleParry = false;
		if(orcCombatBehaviour) orcCombatBehaviour.takingParry = false;
	}
}
