/*
 * Movement, evasion, parry and hit-resolution routines for one enemy, sharing state flags such as
 * moving, sidestepping, backingOff, parrying and attackTimer. Per-frame callers drive MoveTowards,
 * Sidestep, Backoff and MoveInDirection, while MoveTo, StartSidestep, StartBackoff and StartParry
 * set up the state those loops read. Arriving at a destination advances the waypoint or path list
 * and may start an immediate attack through MaybeAttackRightAfterMoving. Animation goes either
 * through a Mecanim animator (useMechanim) or the legacy anim sets, and orc arm changes are
 * forwarded to orcCombatBehaviour. Coroutines time short windows such as the blessed heal lockout,
 * parry recovery, dodge cooldown and the two-second attack-after-moving timer.
 */
using System;
using UnityEngine;
using System.Collections;

public partial class EnemyGeneralBehaviour : MonoBehaviour
{
	/// <summary>
	/// Sets the same frame rate on the active animation and on every animation of the active set,
	/// then calls SetAnimationFrameTime so the new rate takes effect.
	/// </summary>
	public virtual void  changeAnimSetFPS ( int   newFPS  )
	{
		anim.activeAnimation.fps = newFPS;
		for (int i = 0; i < anim.activeAnimationSet.animations.Length; i++) {
			anim.activeAnimationSet.animations[ i ].fps = newFPS;
		}
		anim.SetAnimationFrameTime ();
	}

	/// <summary>
	/// Heals every enemy found near the player, then the player, with a strength that drops by one
	/// on each proc. Once blessedWeaponDimRet reaches 0, procs stop.
	/// </summary>
	public virtual void  ProcBlessedWeapon ()
	{
		if (!characterData.HasBlessedWeapon ()) {
			return ;
		}
		if (blessedWeaponDimRet <= 0) {
			return ;
		}
		Collider[] cH = Physics.OverlapSphere (player.transform.position, 200, 65536);
		// With exactly one collider in range, nothing is healed and the counter is kept.
		if (cH.Length == 1) {
			return ;
		}
		EnemyGeneralBehaviour nGB = null;
		for (int i = 0; i < cH.Length; i++) {
			// Each collider found on this mask is expected to carry an EnemyColliderScript that
			// leads back to its enemy.
			nGB = ((cH[ i ].transform.gameObject.GetComponent (typeof( EnemyColliderScript )) as EnemyColliderScript)).enemyGeneralBehaviour;
			nGB.ReceiveBlessedHeal (blessedWeaponDimRet);
		}
		characterData.ReceiveBlessedHeal (blessedWeaponDimRet);
		// Diminishing returns: with a counter of 3 the next heal uses 3/3 of the multiplier, then
		// 2/3, then 1/3, then procs end.
		blessedWeaponDimRet--;
	}

	/// <summary>
	/// receivingBlessedHeal locks out overlapping heals, so a second proc within the 0.3 s window
	/// is ignored.
	/// </summary>
	public virtual void  ReceiveBlessedHeal ( int   dimRet  )
	{
		if (receivingBlessedHeal) {
			return ;
		}
		receivingBlessedHeal = true;
		StartCoroutine_Auto (ReceiveBlessedHealActual (dimRet));
	}

	public virtual IEnumerator ReceiveBlessedHealActual ( int   dimRet  )
	{
		// Heal is a share of max HP scaled by dimRet/3, e.g. maxHP 90, multiplier 0.5, dimRet 3
		// gives 45 HP, and dimRet 1 gives 15.
		float hP = instance.maxHP * characterData.GetBlessedHealMultiForNMEs () * (dimRet / 3.0f);
		AddHP (hP);
		// The particle prefab is instantiated only once and parented to the enemy; the first
		// child's ParticleSystem is cached and replayed on later heals.
		if (!blessedHealParticles) {
			GameObject gO = (GameObject ) UnityEngine.Object.Instantiate (globalGameControls.blessedHealParticlesPrefab, transform.position, transform.rotation);
			gO.transform.parent = transform;
			foreach (Transform child in gO.transform) {
				blessedHealParticles = (child.gameObject.GetComponent (typeof( ParticleSystem )) as ParticleSystem);
				break;
			}
		}
		blessedHealParticles.Play ();
		yield return new WaitForSeconds (0.3f);
		receivingBlessedHeal = false;
	}

	/// <summary>
	/// Orcs handle parries through their combat behaviour; other enemies use the simple timed parry
	/// reaction.
	/// </summary>
	public virtual void  TakeHalfParry ( Vector3  pos  )
	{
		if (orcCombatBehaviour) {
			orcCombatBehaviour.takeParry (pos, swingingLeft);
		}  else {
			StartCoroutine_Auto (TakeSimpleParry ());
		}
	}

	/// <summary>
	/// takingSimpleParry stays set for blockRecovery seconds; CanSidestep, ShouldBackoff and
	/// MaybeAttackRightAfterMoving all refuse to act while it is set.
	/// </summary>
	public virtual IEnumerator TakeSimpleParry ()
	{
		takingSimpleParry = true;
		if (!isBlob) {
			if (useMechanim) {
				animat.SetTrigger ("TakeParry");
				MaybeTellArmStop ();
			}  else {
				anim.SetPlayOneShot ("takeParry", "idle");
			}
			PlaySoundTakeParry ();
		}
		if (isSkull) {
			skullBehaviour.DealMeleeDamage ();
		}
		// When the window ends it also clears the orc's takingParry flag so the orc can act again.
		yield return new WaitForSeconds (instance.blockRecovery);
		takingSimpleParry = false;
		if (orcCombatBehaviour) {
			orcCombatBehaviour.takingParry = false;
		}
	}

	public virtual void  DealSimpleDamage ()
	{
		// A block-breaker hit uses damage type 1, scales base damage by the type's block-breaker
		// multiplier and pushes the player along the direction from this enemy to the player;
		// other hits use the type's normal damage type.
		float actualBaseDmg = 0;
		int rngdType = 0;
		if (nextIsBlockBreaker) {
			rngdType = 1;
			actualBaseDmg = instance.baseDmg * instance.enemyType.blockBreakerDmgMulti;
			Vector3 bBv = (player.transform.position - transform.position).normalized;
			characterData.TakeBlockBreaker (bBv, instance.blockBreakerPushSpeed);
		} else {
			rngdType = instance.enemyType.rngdDmgTyp;
			actualBaseDmg = instance.baseDmg;
		}
		bool finisher = false;
		// Skulls apply damage and thorn retaliation directly; others go through TakeMeleeHit,
		// which receives the attacker and its position.
		if (isSkull) {
			skullBehaviour.DealMeleeDamage ();
			characterData.TakeDmg (actualBaseDmg * GetExtraDmgMulti (), finisher, rngdType);
			characterData.MaybeDoThornDamage (this, actualBaseDmg * GetExtraDmgMulti ());
		}  else {
			characterData.TakeMeleeHit (actualBaseDmg * GetExtraDmgMulti (), finisher, rngdType, nextIsBlockBreaker, this, transform.position);
		}
		if (instance.enemyType.typeID == 18) {
			characterData.PoisonPlayer ();
		}
	}

	public virtual void  CounterAttack ()
	{
		attackTimer = 0;
	}

	/// <summary>
	/// Entries that are null are skipped. MoveTo, StartSidestep and StartBackoff set colliders
	/// kinematic; StopMoving, StopSidestep, StopBackoff and the end of a sidestep release them.
	/// </summary>
	public virtual void  SetCollidersKinematic ( bool   state  )
	{
		for (int i = 0; i < colliderObjects.Length; i++) {
			if (colliderObjects[ i ]) {
				colliderObjects[ i ].rigidbody.isKinematic = state;
			}
		}
	}

	public virtual void  SetWeaponCollidersActive ( bool   state  )
	{
	}

	/// <summary>
	/// Base speed times the temporary speed multiplier times the immobilization factor, e.g. 6 *
	/// 1.5 * 0.5 = 4.5.
	/// </summary>
	public virtual float GetMovementSpeedTotal ()
	{
		return instance.movementSpeed * movementSpeedMulti * immobilizationMultiplier;
	}

	/// <summary>
	/// Called every frame toward the current destination. Squared distances are compared to avoid a
	/// square root, e.g. a safety distance of 3 means the enemy keeps moving while the squared
	/// distance is at least 9.
	/// </summary>
	public virtual void  MoveTowards ( Vector3  position  )
	{
		if ((transform.position - position).sqrMagnitude >= Mathf.Pow (safetyDistanceActual, 2)) {
			if (useMechanim) {
				animat.ResetTrigger ("Attack");
				animat.ResetTrigger ("BlockBreaker");
				animat.SetTrigger ("StartRun");
				MaybeTellArmRun ();
			}  else if ((anim.activeAnimationSet.name != "run") && instance.enemyType.typeID != 1 && !isBlob) {
				anim.SwitchSet ("run");
			}
			// The pointer object is turned toward the target only to get a forward direction; y is
			// zeroed so movement stays horizontal.
			pointer.transform.LookAt (position);
			speedVector = pointer.transform.TransformDirection (Vector3.forward) * instance.movementSpeed * movementSpeedMulti;
			speedVector.y = 0;
			// Flying enemies use Move, which takes a displacement and applies no gravity, so it is
			// scaled by simpleMoveMultiLol; grounded ones use SimpleMove, which takes a velocity
			// and applies gravity, plus downwardForce.
			if (flying) {
				characterController.Move (speedVector * immobilizationMultiplier * simpleMoveMultiLol);
			}  else {
				characterController.SimpleMove (speedVector * immobilizationMultiplier + downwardForce);
			}
		} else if (instance.enemyType.prowler && instance.aggro == 0) {
			if ((transform.position - position).sqrMagnitude >= Mathf.Pow (safetyDistanceActual, 2)) {
				if (useMechanim) {
					animat.ResetTrigger ("Attack");
					animat.ResetTrigger ("BlockBreaker");
					animat.SetTrigger ("StartRun");
					MaybeTellArmRun ();
				}  else if ((anim.activeAnimationSet.name != "run") && instance.enemyType.typeID != 1 && !isBlob) {
					anim.SwitchSet ("run");
				}
				pointer.transform.LookAt (position);
				speedVector = pointer.transform.TransformDirection (Vector3.forward) * instance.movementSpeed * movementSpeedMulti;
				speedVector.y = 0;
				if (flying) {
					characterController.Move (speedVector * immobilizationMultiplier * simpleMoveMultiLol);
				}  else {
					characterController.SimpleMove (speedVector * immobilizationMultiplier + downwardForce);
				}
			} else { //enemy is not far from destination
				// Arrival handling: the reached waypoint or path node is consumed before the next
				// target is chosen from the head of the remaining list.
				if (doingPathfinding) {
					if (waypointPath.length > 0) {
						ReachWaypoint ();
					}
				}  else if (trackingPlayer && path.length > 0) {
					path.Shift ();
					pathWaypointsToCheck--;
				}
				//elegir objetivo
				if (doingPathfinding) {
					if (waypointPath.length > 0) {
						MoveTo ((Vector3) waypointPath[ 0 ]);
					}  else {
						doingPathfinding = false;
					}
				}  else {
					StopMoving ();
					if (path.length > 0) {
						MoveTo ((Vector3) path[ 0 ]);
					}  else {
						trackingPlayer = false;
					}
				}	
			}
		} else { //distance to safety is smaller than safety distance
			//enemy is not far from destination
			if (doingPathfinding) {
				if (waypointPath.length > 0) {
					ReachWaypoint ();
				}
			}  else if (trackingPlayer) {
				if (path.length > 0) {
					path.Shift ();
					pathWaypointsToCheck--;
				}
			}  else if (prevVeloSqrMag > 0) {
				MaybeAttackRightAfterMoving ();
			}
			//elegir objetivo
			if (doingPathfinding) {
				if (waypointPath.length > 0) {
					MoveTo ((Vector3) waypointPath[ 0 ]);
				}  else {
					doingPathfinding = false;
				}
			}  else {
				StopMoving ();
				if (path.length > 0) {
					MoveTo ((Vector3) path[ 0 ]);
				}  else {
					trackingPlayer = false;
				}
			}
		}
		// Stored for the next call, so the attack-after-moving check runs only on the first frame
		// after the enemy stops.
		prevVeloSqrMag = characterController.velocity.sqrMagnitude;
	}

	/// <summary>
	/// True only with aggro, the player in sight, a nonzero attack timer, the attack-after-moving
	/// timer running and the player moving away; StoppingDistanceMulti uses this to halve the
	/// stopping distance.
	/// </summary>
	public virtual bool IsChasingPlayerAndShouldKeepGoing ()
	{
		if (instance.aggro == 0) {
			return false;
		} else if (!PlayerInSight ()) {
			return false;
		} else if (attackTimer == 0) {
			return false;
		} else {
			print ("aramtimerrunngin " + aRAMTimerRunning);
			return (aRAMTimerRunning) ? PlayerIsMovingAwayFromThis () : false;
		}
	}

	public virtual bool PlayerIsMovingAwayFromThis ()
	{
		// The player must move at speed 1 or more, and its velocity must differ from this enemy's
		// facing by more than 20 degrees.
		if ((player.GetComponent (typeof( CharacterController )) as CharacterController).velocity.sqrMagnitude >= 1.0f) {
			return Vector3.Angle ((player.GetComponent (typeof( CharacterController )) as CharacterController).velocity.normalized, transform.forward) > 20.0f;
		}
		return false;
	}

	public virtual float StoppingDistanceMulti ()
	{
		float multi = 0;
		if (IsChasingPlayerAndShouldKeepGoing ()) {
			print ("should keep going " + UnityEngine.Time.time);
			multi = 0.5f;
		} else {
			multi = 1;
		}
		return multi;
	}

	public virtual void  MoveInDirection ( Vector3  direction  )
	{
		// Scaling by deltaTime/fixedDeltaTime makes the per-call step track frame time, e.g. a
		// 1/30 s frame with a 1/50 s fixed step gives a factor of about 1.67.
		float speedMulti = instance.movementSpeed * movementSpeedMulti * (Time.deltaTime / Time.fixedDeltaTime); //Added last part to normalize enemy speed with changes in game speed
		speedVector = direction * speedMulti;
		speedVector.y = 0;
		characterController.SimpleMove (speedVector * immobilizationMultiplier + downwardForce);
		// Charge failsafe: counting only runs while chargeFailsafeCounter is nonzero. At 2 the
		// position is compared with posBefore, and moving less than 1 unit counts as hitting a
		// wall; the counter then passes 2, posBefore is refreshed and the counter goes back to 0.
		if (charging) {
			if (chargeFailsafeCounter == 2) {
				if ((posBefore - transform.position).sqrMagnitude < 1.0f) {
					print ("Collided with wall because not moving");
					StartCoroutine_Auto (CollideWithWall ());
				}
			}
			if (chargeFailsafeCounter > 0) {
				chargeFailsafeCounter++;
				if (chargeFailsafeCounter > 2) {
					posBefore = transform.position;
					chargeFailsafeCounter = 0;
				}
			}
		}
	}

	/// <summary>
	/// Only a Mecanim, non-boss, non-mage orc whose left hand is empty and who is not ambidextrous
	/// switches its left arm to the unarmed run pose, and only when not attacking, parrying or
	/// sidestepping.
	/// </summary>
	public virtual void  MaybeTellArmRun ()
	{
		if (!useMechanim) {
			return ;
		}
		if (!isOrc) {
			return ;
		}
		if (isBoss) {
			return ;
		}
		if (ambidextrous) {
			return ;
		}
		if (armedLeft) {
			return ;
		}
		if (attacking) {
			return ;
		}
		if (parrying) {
			return ;
		}
		if (sidestepping) {
			return ;
		}
		if (isMage) {
			return ;
		}
		orcCombatBehaviour.GoRunUnarmedLeft ();
	}

	/// <summary>
	/// Same filter as MaybeTellArmRun without the action checks; switches the left arm back to the
	/// unarmed idle pose.
	/// </summary>
	public virtual void  MaybeTellArmStop ()
	{
		if (!useMechanim) {
			return ;
		}
		if (!isOrc) {
			return ;
		}
		if (isBoss) {
			return ;
		}
		if (ambidextrous) {
			return ;
		}
		if (armedLeft) {
			return ;
		}
		if (isMage) {
			return ;
		}
		orcCombatBehaviour.GoIdleUnarmedLeft ();
	}

	/// <summary>
	/// Releases kinematic colliders and plays the stop or idle animation, then uses the desired
	/// object if the enemy was walking to one.
	/// </summary>
	public virtual void  StopMoving ()
	{
		moving = false;
		SetCollidersKinematic (false);
		if (useMechanim) {
			animat.ResetTrigger ("Dodge");
			animat.ResetTrigger ("StartRun");
			animat.SetTrigger ("Stop");
			MaybeTellArmStop ();
		}  else if ((anim.activeAnimationSet.name == "run") && instance.enemyType.typeID != 1 && !isBlob) {
			anim.SwitchSet ("idle");
		}
		if (wantingToUseSomething) {
			if (desiredObject != null) {
				UseObject (desiredObject);
			}
		}
	}

	/// <summary>
	/// Returns true when this call started an immediate attack. If any precondition fails it
	/// returns true only when the two-second timer is not running. The stop position is recorded on
	/// both paths.
	/// </summary>
	public virtual bool MaybeAttackRightAfterMoving ()
	{
		bool lol = false;
		if (!aRAMTimerRunning) { //timer isnt running
			if (PlayerInAttackRangeOrSlightlyFarther () && PlayerInSight ()) { //Player is somewhat close AND In sight
				if (!isBlob) {
					if (!disengaged) {
						if (!takingSimpleParry) {
							if (!parrying || shieldBearer) {
								if (instance.aggro == 10) {
									if (!attacking) {
										if (!isCharger) {
											if (!isSentry) {
												if (!instance.enemyType.shooter) {
													// The threshold is squared, so 200 means roughly 14
													// units travelled since the previous stop; a dodger
													// with its dodge on cooldown uses 0, so any movement
													// is enough.
													if (isDodger && !dodgeReady) {
														mARAMMinDistActual = 0;
													}  else {
														mARAMMinDistActual = 200;
													}
													if ((previousStopPosition - transform.position).sqrMagnitude > mARAMMinDistActual) {
														if (orcCombatBehaviour) {
															// Orcs that are mid-swing or reacting to a parry do
															// not get the immediate attack.
															if (!(orcCombatBehaviour.swinging || orcCombatBehaviour.takingParry)) {
																// Zeroing attackTimer and starting the two-second
																// timer keeps this from firing again on the next
																// stop.
																attackTimer = 0;
																lol = true;
																StartCoroutine_Auto (StartARAMTimer ());
															}
														}  else { //not orc, attack right away
															attackTimer = 0;
															lol = true;
															StartCoroutine_Auto (StartARAMTimer ());
														}
													}
													previousStopPosition = transform.position;
													return lol;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		lol = !aRAMTimerRunning;
		previousStopPosition = transform.position;
		return lol;
	}

	/// <summary>
	/// Counts two seconds of frame time at the end of each frame, during which
	/// MaybeAttackRightAfterMoving does not trigger again.
	/// </summary>
	public virtual IEnumerator StartARAMTimer ()
	{
		aRAMTimerRunning = true;
		float t = 0;
		while (t < 2) {
			yield return new WaitForEndOfFrame ();
			t += Time.deltaTime;
		}
		aRAMTimerRunning = false;
	}

	/// <summary>
	/// Ignored while a dodger is backing off or the enemy is stuck. Otherwise it cancels a
	/// sidestep, marks the enemy as moving and chooses how close it must get before MoveTowards
	/// treats the target as reached.
	/// </summary>
	public virtual void  MoveTo ( Vector3  position  )
	{
		if (backingOff && isDodger) {
			return ;
		}
		if (stuck) {
			return ;
		}
		StopSidestep ();
		SetCollidersKinematic (true);
		moving = true;
		currentDestination = position;
		// Parriers without shields drop their guard when they start moving.
		if (instance.enemyType.parrier && !shieldBearer) {
			StopParry ();
		}
		// These types face the target directly; pitch and roll are zeroed one after the other so
		// they stay upright.
		if ((instance.enemyType.typeID == 1) || isBlob || isZombie || hasAllRunAnims) {
			transform.LookAt (position);
			Vector3 e = transform.eulerAngles;
			e.x = 0;
			transform.eulerAngles = e;
			e = transform.eulerAngles;
			e.z = 0;
			transform.eulerAngles = e;
		}
		if (instance.aggro != 0 && !disengaged) {
			// In the player's waypoint area the enemy stops at 90% of attack range if the player
			// is reachable (range 10 gives 9), otherwise at 5 units. In another area it uses 90%
			// if the player is in sight, else the default safety distance. Without aggro, an enemy
			// heading for an object stops at useDistance.
			if (characterData.GetWaypointArea() == waypointArea) {
				if (PlayerReachable ()) {
					safetyDistanceActual = instance.enemyType.attackRange * 0.9f;
				}  else {
					safetyDistanceActual = 5;
				}
			}  else if (PlayerInSight ()) {
				safetyDistanceActual = instance.enemyType.attackRange * 0.9f;
			}  else {
				safetyDistanceActual = safetyDistance;
			}
		}  else if (wantingToUseSomething) {
			safetyDistanceActual = useDistance;
		}
	}

	/// <summary>
	/// A forward ray within interaction range triggers Interact only on objects tagged "use" whose
	/// name marks them as a door collider or door model.
	/// </summary>
	public virtual void  OpenDoorIfInTheWay ()
	{
		interactionRay = new Ray (transform.position, transform.forward);
		GameObject tGO = null;
		if (Physics.Raycast (interactionRay, out interactionHit,  globalGameControls.interactionRange, wGMask)) {
			tGO = interactionHit.transform.gameObject;
			if (tGO.CompareTag ("use")) {
				if (tGO.name == "door_collider" || tGO.name == "door_model") {
					(tGO.GetComponent (typeof( InteractionHandler )) as InteractionHandler).Interact ();
				}
			}
		}
	}

	public virtual void  StartSidestep ()
	{
		MaybeTellArmStop ();
		SetCollidersKinematic (true);
		sidestepping = true;
		sidesteptime = 0;
		// Picks a side at random with even odds; true means right, in both the animation and
		// Sidestep's direction.
		sidestepside = (UnityEngine.Random.value < 0.5f);
		if (isOrc) {
			if (useMechanim) {
				if (sidestepside) {
					animat.SetTrigger ("SidestepRight");
				}  else {
					animat.SetTrigger ("SidestepLeft");
				}
			}  else if (sidestepside) {
				anim.SetPlayOneShot ("sidestepRight", "idle");
			}  else {
				anim.SetPlayOneShot ("sidestepLeft", "idle");
			}
		}
	}

	public virtual void  StopSidestep ()
	{
		if (isSkull) {
			skullBehaviour.StopAttack ();
		}
		// A dodger's backoff keeps running through a sidestep cancel unless it is attacking,
		// taking a hit or dying; every other enemy's backoff is stopped.
		if (!isDodger || (isDodger && (attacking || takingHit || dying))) {
			StopBackoff ();
		}
		sidestepping = false;
		SetCollidersKinematic (false);
		sidesteptime = 0;
	}

	public virtual bool CanSidestep ()
	{
		if (isSidestepper) {
			// A sidestep is allowed only if it ends before the next attack, e.g. timer 1.2 plus
			// duration 0.5 is 1.7, below an interval of 2, so it passes.
			if (!((attackTimer + sidestepduration) >= currentAttackInterval)) {
				if (!sidestepping) {
					if (!backingOff) {
						if (!parrying) {
							if (!takingHit) {
								if (!takingSimpleParry) {
									if (!dying) {
										if (!attacking) {
											// After all state checks pass, the sidestep still
											// happens only with probability sidestepRate on each
											// call.
											if (playerInRange == 3) {
												if (instance.aggro == 10) {
													if (!beingKnockedBack) {
														if (isOrc || isSidestepper) {
															if (characterData.activeCharacter.hP > 0) {
																if (isOrc) {
																	if (!orcCombatBehaviour.takingParry) {
																		if (UnityEngine.Random.value < sidestepRate) {
																			return true;
																		}
																	}
																}  else if (UnityEngine.Random.value < sidestepRate) {
																	return true;
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Per frame: moves sideways at sidestepSpeed per second. pushVector is added and then reset,
	/// so each push applies once.
	/// </summary>
	public virtual void  Sidestep ()
	{
		if (sidesteptime < sidestepduration) {
			sidesteptime += Time.deltaTime;
			Vector3 sideVector = new Vector3 ();
			if (sidestepside) {
				sideVector = transform.TransformDirection (Vector3.right);
			}  else {
				sideVector = transform.TransformDirection (Vector3.left);
			}
			float sidestepsSpeedMulti = sidestepSpeed * Time.deltaTime; //Multipliyng by time.deltatime anyway for constant speed
			sideVector *= sidestepsSpeedMulti;
			if (flying) {
				characterController.Move (sideVector * simpleMoveMultiLol + pushVector);
			}  else {
				characterController.SimpleMove (sideVector + downwardForce + pushVector);
			}
			ResetPushVector ();
		}  else {
			SetCollidersKinematic (false);
		}
	}

	public virtual void  StartBackoff ()
	{
		if (isDodger) {
			animat.SetTrigger ("Dodge");
			orcCombatBehaviour.DoDodge ();
		}
		SetCollidersKinematic (true);
		backingOff = true;
		backofftime = 0;
		if (isDodger) {
			PlaySoundDodge ();
			moving = false;
			StartCoroutine_Auto (StartDodgeCooldown ());
			// A dodger's direction is captured once here, so the dodge keeps going straight back
			// even if the enemy turns; other enemies recompute backwards every frame in Backoff.
			currentBackoffVector = -transform.forward.normalized;
		}
	}

	public virtual void  StopBackoff ()
	{
		backingOff = false;
		SetCollidersKinematic (false);
		backofftime = 0;
	}

	public virtual void  Backoff ()
	{
		if (backofftime < backoffduration) {
			backofftime += Time.deltaTime;
			if (isDodger) {
				// Dodge speed is shaped by a curve evaluated at progress from 0 to 1, e.g. halfway
				// through the duration reads the curve at 0.5.
				characterController.SimpleMove (currentBackoffVector * dodgeSpeed * Time.deltaTime * globalGameControls.nMEDodgeCurve.Evaluate (backofftime / backoffduration));
			}  else {
				Vector3 noma = new Vector3 ();
				noma = -transform.forward;
				noma.y = 0;
				// Non-dodgers back off at four times sidestep speed.
				float sidestepsSpeedMulti = sidestepSpeed * 4 * Time.deltaTime;
				noma *= sidestepsSpeedMulti;
				if (flying) {
					characterController.Move (noma * simpleMoveMultiLol);
				}  else {
					characterController.SimpleMove (noma + downwardForce);
				}
			}
		}  else {
			// Only dodgers clear backingOff when the time runs out; other enemies just release
			// their colliders.
			if (isDodger) {
				StopBackoff ();
			}  else {
				SetCollidersKinematic (false);
			}
		}
	}

	public virtual IEnumerator StartDodgeCooldown ()
	{
		dodgeReady = false;
		yield return new WaitForSeconds (dodgeCooldown);
		dodgeReady = true;
	}

	/// <summary>
	/// All enemies share the state checks. A dodger that is standing still with its dodge ready
	/// backs off whenever the player has a charged swing. Other enemies need the player within 40%
	/// of attack range (range 10 gives 4), nothing on the mask within minBackoffDistance behind
	/// them, the player alive and a roll under backoffRate.
	/// </summary>
	public virtual bool ShouldBackoff ()
	{
		if 
		(isBackoffer &&
		!sidestepping &&
		!backingOff &&
		!parrying &&
		!takingHit &&
		!takingSimpleParry &&
		!dying &&
		!attacking &&
		(playerInRange == 3) &&
		(instance.aggro == 10) &&
		!((attackTimer + backoffduration) >= currentAttackInterval)
		) { //common conditions
			if (isDodger) {
				if (dodgeReady && !moving) {
					return GlobalGameControls.swingCharged || GlobalGameControls.mediumSwingCharged;
				}
			}  else {
				if (!((player.transform.position - transform.position).sqrMagnitude >= Mathf.Pow (instance.enemyType.attackRange * 0.4f, 2))) {
					if (!Physics.Raycast (transform.position, -transform.forward, minBackoffDistance, 16384)) {
						if (!beingKnockedBack) {
							if (characterData.activeCharacter.hP > 0) {
								if (UnityEngine.Random.value < backoffRate) {
									return true;
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Tries up to 40 random horizontal directions, capsule-casting the character's volume along
	/// each and cutting the distance at any hit. The first offset longer than 5 units is returned
	/// as a world position. If none qualifies, the last candidate offset is still turned into a
	/// world position.
	/// </summary>
	public virtual Vector3 FindRandomDestination ()
	{
		//Without SR: välj en random punkt med maximall distance och kolla om vi sikta
		bool isSomethingInTheWay = false;
		Vector3 destinationToReach = transform.position;
		Vector3 directionToGo = new Vector3 ();
		RaycastHit possibleObjectHit;
		float possibleProwlDistance;
		Vector3 p1;
		Vector3 p2;
		int i = 0;
		while (isSomethingInTheWay == false && i < 40) {
			destinationToReach = Vector3.zero;
			directionToGo = Vector3.zero;
			directionToGo.x = UnityEngine.Random.Range (-1.0f, 1.0f);
			directionToGo.z = UnityEngine.Random.Range (-1.0f, 1.0f);
			possibleProwlDistance = UnityEngine.Random.Range (minProwlDistance, maxProwlDistance);
			//Raycast der
			p1 = transform.position + characterController.center + Vector3.up * (-characterController.height * 0.5f); 
			p2 = p1 + Vector3.up * characterController.height;	
			if (Physics.CapsuleCast (p1, p2, characterController.radius, directionToGo, out possibleObjectHit, possibleProwlDistance, 24576)) {
				destinationToReach = directionToGo * possibleObjectHit.distance;
			}  else {
				destinationToReach = directionToGo * possibleProwlDistance;
			}
			i++;
			if (destinationToReach.sqrMagnitude > 5.0f * 5.0f) {
				destinationToReach += transform.position;
				isSomethingInTheWay = true;
			}
		}
		return isSomethingInTheWay ? destinationToReach : destinationToReach + transform.position;
	}

	/// <summary>
	/// Orcs that are mid-swing cannot start a parry. Otherwise any sidestep is cancelled and the
	/// block collider is enabled.
	/// </summary>
	public virtual void  StartParry ()
	{
		consideringStopParry = 0;
		consideringParry = 0;
		if (orcCombatBehaviour) {
			if (orcCombatBehaviour.swinging) { //orc cant parry because he is swinging
				return ;
			}
		}
		StopSidestep ();
		parrying = true;
		blockCollider.enabled = true;
		if (isOrc || isZombie) {
			orcCombatBehaviour.StartParry ();
		}
	}

	/// <summary>
	/// Unlike StopParry, this runs even when not parrying and does not notify the orc or restore a
	/// shield bearer's speed.
	/// </summary>
	public virtual void  CancelParry ()
	{
		consideringParry = 0;
		parrying = false;
		blockCollider.enabled = false;
	}

	/// <summary>
	/// Does nothing unless parrying. A shield bearer gets its base movement speed back and its
	/// shield is lowered.
	/// </summary>
	public virtual void  StopParry ()
	{
		if (parrying) {
			consideringParry = 0;
			consideringStopParry = 0;
			parrying = false;
			blockCollider.enabled = false;
			if (isOrc || isZombie) {
				orcCombatBehaviour.StopParry ();
			}
			if (shieldBearer) { //turn off shield
				instance.movementSpeed = instBaseMovSpd;
				shieldIsUp = false;
			}
		}
	}

	public virtual IEnumerator StopParryingAfterThis ()
	{
		// Hold time is afterParryTime with ±20% jitter, scaled by the player's melee damage
		// multiplier, e.g. 1 s * 1.1 * 1.5 = 1.65 s.
		float afterParryTimeActual = afterParryTime * UnityEngine.Random.Range (0.8f, 1.2f) * characterData.GetBasicMeleeDmgMulti ();
		waitingToStopParry = true;
		float t = 0;
		while (t < afterParryTimeActual) {
			// If the parry has already ended, the coroutine exits and does not call StopParry a
			// second time.
			if (!parrying) {
				waitingToStopParry = false;
				yield break ;
			}
			yield return new WaitForEndOfFrame ();
			t += Time.deltaTime;
		}
		waitingToStopParry = false;
		if (!parrying) {
			yield break ;
		}
		StopParry ();
	}
}
