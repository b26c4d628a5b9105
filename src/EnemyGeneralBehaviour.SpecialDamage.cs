/*
 * Applies special damage sources to an enemy: instant-kill hazards, spikes, traps, sack smacks,
 * lunges, whirlwinds and typed elemental damage. It also handles collision reactions and player
 * pushing, charger wall hits, acid puddles, fainting and death. Most lethal sources build a
 * one-entry DmgData sized to the current hP and route it through TakeRangedHit, so they share the
 * normal hit pipeline. State flags carry information between steps: spikedThisKnockback,
 * gettingSpikedToDeathRightNow and deadParentObject are written before a hit and read later by
 * TakeSpikeDamage or Die. The dying flag guards most entry points, so work is skipped once death
 * or fainting has begun. Other components are reached by name through the dynamic helpers.
 */
using System;
using UnityEngine;

public partial class EnemyGeneralBehaviour : MonoBehaviour
{
	/// <summary>
	/// Invokes a method by its string name at runtime and returns the result as object for the
	/// caller to cast, so renaming the target method breaks the call without any compile error.
	/// </summary>
	private static object CallDynamic(object target, string methodName, params object[] args)
	{
		return UnityScript.Lang.UnityRuntimeServices.Invoke(target, methodName, args, typeof(MonoBehaviour));
	}

	/// <summary>
	/// Reads a property by string name at runtime; like CallDynamic, a wrong name only shows up
	/// when the line executes.
	/// </summary>
	private static object GetDynamicProperty(object target, string propertyName)
	{
		return UnityScript.Lang.UnityRuntimeServices.GetProperty(target, propertyName);
	}

	/// <summary>
	/// Writes a property by string name using the Boo runtime rather than the UnityScript helper
	/// used for reads.
	/// </summary>
	private static void SetDynamicProperty(object target, string propertyName, object value)
	{
		Boo.Lang.Runtime.RuntimeServices.SetProperty(target, propertyName, value);
	}

	/// <summary>
	/// Instant kill used for superLethal contacts. Setting spikedThisKnockback first makes
	/// TakeSpikeDamage ignore spikes for the rest of this knockback, so spikes cannot add a second
	/// lethal hit.
	/// </summary>
	public virtual void TakeDeadlyDmg(Vector3 pos, Vector3 normal)
	{
		if ((!dying)) {
			StopSidestep();
			DmgData dmgData = (DmgData)null;
			spikedThisKnockback = true;
			dmgData = new DmgData();
			dmgData.dmg = new float[1];
			dmgData.type = new int[1];
			dmgData.crit = new bool[1];
			dmgData.knockback = 0;
			dmgData.crit[0] = false;
			dmgData.type[0] = 0;
			// Damage equals the remaining health at build time, so with hP 37.5 the hit carries
			// exactly 37.5.
			dmgData.dmg[0] = instance.hP;
			dmgData.spiked = false;
			TakeRangedHit(pos, normal, dmgData, false);
		}
	}

	/// <summary>
	/// DmgData is a reference type, so lethalDmgData is the caller's own object and its dmg[0] is
	/// overwritten with the current hP.
	/// </summary>
	public virtual void TakeDeadlyRangedHit(Vector3 pos, DmgData dmgData)
	{
		DmgData lethalDmgData = dmgData;
		lethalDmgData.dmg[0] = instance.hP;
		dyingFromDeadlyRanged = true;
		// Stores a vector toward the hit point scaled by ten times the knockback: knockback 3
		// gives length 30.
		deadlyRangedKnockbackDir = dmgData.knockback * (pos - transform.position).normalized * (float)10;
		TakeRangedHit(pos, (pos - transform.position).normalized, lethalDmgData, true);
	}

	public virtual void TakeSackSmack(Vector3 position)
	{
		// The damage is fetched before the dying check, so it is requested even for an enemy that
		// then ignores the hit.
		DmgData dmgData = (DmgData)CallDynamic(characterData, "GetSackSmackDmg");
		if ((!dying)) {
			// A raised shield blocks the smack completely and pushes back toward a point 30 units
			// in front of the enemy.
			if ((shieldBearer && shieldIsUp)) {
				CallDynamic(orcCombatBehaviour, "StartParryPushback", transform.position + transform.forward * (float)30);
			} else {
				// Knockback-immune enemies take no damage from a smack and instead trigger speech
				// 6.
				if ((immuneToKnockbackWhenEngaged && !disengaged)) CallDynamic(globalGameControls, "DoKingsSpeech", 6); else {
					if ((immuneToKnockback || stuck)) CallDynamic(globalGameControls, "DoKingsSpeech", 6); else {
						MaybeTellArmStop();
						Vector3 headPos = GetHeadPos();

						StopSidestep();
						StartCoroutine(StartAggro());
						if (instance.enemyType.parrier) {
							StopParry();
							CallDynamic(orcCombatBehaviour, "StopParry");
						}
						// Resets hit recovery with both flags true and rangedRecovery cleared;
						// TakeSpecificDamage uses the opposite settings.
						hitRecoveryTimer = 0;
						SetCurrentHitRecovery(true, true);
						rangedRecovery = false;
						SetArrayIndex();
						AddHP(-dmgData.dmg[0]);
						Vector2 spawnPos = default(Vector2);
						Vector3 v = Camera.main.WorldToScreenPoint(headPos);
						spawnPos = new Vector2(v.x, v.y);
						// Zero or negative damage shows no floating number, but HP has already
						// been adjusted.
						if ((0 < dmgData.dmg[0]))
							CallDynamic(messageText, "SpawnJumpingText", new object[6] {
								spawnPos,
								0.001f,
								dmgData.dmg[0].ToString("#0.0"),
								(int)1,
								dmgData.crit[0],
								(int)200
							});
						if ((instance.hP <= 0)) {
							// Type 3 damage dies or is knocked back relative to the head position;
							// other types use the undirected versions.
							if ((dmgData.type[0] == 3)) {
								directedDie(dmgData.knockback, headPos);
							} else {
							Die(dmgData.knockback, dmgData.spiked);
						}
					} else {
							PlaySoundTakeDmg();
						if ((dmgData.type[0] == 3)) {
							// The first argument is per-step knockback: knockback 20 with
							// baseKnockbackSteps 5 gives 4 per step.
							StartCoroutine(directedKnockback(dmgData.knockback / baseKnockbackSteps, dmgData.knockback, headPos));
						} else {
							StartCoroutine(Knockback(dmgData.knockback / baseKnockbackSteps, dmgData.knockback));
						}
							// Exploding blobs skip the hit animation so it does not interrupt the
							// explosion.
							if ((isBlob)) {
								if ((!exploding)) {
								if ((useMechanim)) animat.SetTrigger("TakeHit"); else CallDynamic(anim, "SetSwitchOneShot", new object[2] {
									"takeBodyHit",
									"idle"
								});
							}
						} else {
							if ((useMechanim)) animat.SetTrigger("TakeHit"); else CallDynamic(anim, "SetPlayOneShot", new object[2] {
								"takeBodyHit",
								"idle"
							});
						}
							// Orcs and zombies also flag their combat component so it reacts to
							// the hit.
							if ((isOrc || isZombie)) SetDynamicProperty(orcCombatBehaviour, "takingHit", true);
						ignoringHit = false;
						takingHit = true;
						DoTakeHitThings();
					}
					}
				}
			}
		}
	}

	public virtual void TakeLunge(Vector3 position)
	{
		// The lunge hit direction is the camera's backward vector in world space, so knockback
		// points away from the camera's view.
		DmgData dmgData = (DmgData)CallDynamic(characterData, "GetLungeDmg");
		TakeRangedHit(position, Camera.main.transform.TransformDirection(-Vector3.forward), dmgData, false);
		PlaySoundTakeMeleeHit(0);
	}

	public virtual void TakeLungeHeadshot(Vector3 position)
	{
		// Same as TakeLunge but routed through the headshot path.
		DmgData dmgData = (DmgData)CallDynamic(characterData, "GetLungeDmg");
		TakeRangedHeadshot(position, Camera.main.transform.TransformDirection(-Vector3.forward), dmgData);
		PlaySoundTakeMeleeHit(0);
	}

	public virtual void TakeWhirlwind(Vector3 position)
	{
		// Whirlwind hits are converted to screen coordinates because the melee special path takes
		// a screen point.
		DmgData dmgData = (DmgData)CallDynamic(characterData, "GetWhirlwindDmg");
		TakeMeleeHitSpecial(Camera.main.WorldToScreenPoint(position), dmgData);
	}

	public virtual void TakeWhirlwindHeadshot(Vector3 position)
	{
		DmgData dmgData = (DmgData)CallDynamic(characterData, "GetWhirlwindDmg");
		TakeMeleeHeadshotSpecial(Camera.main.WorldToScreenPoint(position), dmgData);
	}

	/// <summary>
	/// Spikes only hurt an enemy that is being knocked back, backing off or charging, and only once
	/// per knockback; a standing enemy touching spikes takes nothing here.
	/// </summary>
	public virtual void TakeSpikeDamage(Vector3 pos, Vector3 normal)
	{
		if ((!spikedThisKnockback && !dying)) {
			if ((beingKnockedBack || backingOff || charging)) {
				if ((charging)) {
					// A charging enemy of typeID 7 hitting spikes completes quest 6.
					if ((instance.enemyType.typeID == 7)) TriggerPlayerQuest(6);
				} else {
					if ((beingKnockedBack)) {
						// The spike direction is recorded only for knockback deaths; Die uses it
						// to orient the spiked corpse.
						gettingSpikedToDeathRightNow = true;
						gettingSpikedDirection = -normal;
					}
				}
				StopSidestep();
				DmgData dmgData = (DmgData)null;
				spikedThisKnockback = true;
				dmgData = new DmgData();
				dmgData.dmg = new float[1];
				dmgData.type = new int[1];
				dmgData.crit = new bool[1];
				dmgData.knockback = 0;
				dmgData.crit[0] = false;
				dmgData.type[0] = 0;
				dmgData.dmg[0] = instance.hP;
				// spiked true makes Die skip the death knockback and spawn the spiked prefab.
				dmgData.spiked = true;
				TakeRangedHit(pos, normal, dmgData, false);
				Vector2 spawnPos = default(Vector2);
				Vector3 v = Camera.main.WorldToScreenPoint(pos);
				// The label rises from 5% of screen height above the contact point, which is 54
				// pixels at a 1080-pixel-high screen.
				spawnPos = new Vector2(v.x, v.y + ((float)Screen.height * 0.05f));
				CallDynamic(messageText, "SpawnRisingText", new object[5] {
					spawnPos,
					"SPIKED!",
					(int)1,
					false,
					(int)60
				});
				TriggerPlayerQuest(1);
			}
		}
	}

	public virtual void TakeSpikeTrapDamage(Vector3 pos, Vector3 normal, GameObject parentObject)
	{
		// Trap kills are flagged as critical, and they also block further spike damage during this
		// knockback.
		if (!dying) {
			DmgData dmgData = (DmgData)null;
			spikedThisKnockback = true;
			dmgData = new DmgData();
			dmgData.dmg = new float[1];
			dmgData.type = new int[1];
			dmgData.crit = new bool[1];
			dmgData.knockback = 0;
			dmgData.crit[0] = true;
			dmgData.type[0] = 0;
			dmgData.dmg[0] = instance.hP;
			TriggerPlayerQuest(5);
			TakeRangedHit(pos, normal, dmgData, false);
			// Stores the trap object; Die uses it as the parent of a spiked corpse instead of the
			// enemy's own parent.
			deadParentObject = parentObject;
		}
	}

	/// <summary>
	/// Unlike the spike trap, the swing blade does not set spikedThisKnockback and plays the melee
	/// hit sound.
	/// </summary>
	public virtual void TakeSwingBladeDamage(Vector3 pos, Vector3 normal)
	{
		if (!dying) {
			DmgData dmgData = (DmgData)null;
			dmgData = new DmgData();
			dmgData.dmg = new float[1];
			dmgData.type = new int[1];
			dmgData.crit = new bool[1];
			dmgData.knockback = 0;
			dmgData.crit[0] = true;
			dmgData.type[0] = 0;
			dmgData.dmg[0] = instance.hP;
			TriggerPlayerQuest(5);
			TakeRangedHit(pos, normal, dmgData, false);
			PlaySoundTakeMeleeHit(0);
		}
	}

	/// <summary>
	/// Applies damage whose type selects the text style and side effect: 0 blood, 1 text only, 2
	/// and 4 different text styles, 3 a burn roll, and 5 ice. Any other type only changes HP.
	/// </summary>
	public virtual void TakeSpecificDamage(Vector3 position, Vector3 knockbackDirection, Vector3 normal, DmgData dmgData)
	{
		if ((!dying)) {
			StopSidestep();
			StartCoroutine(StartAggro());
			if (instance.enemyType.parrier) {
				StopParry();
				CallDynamic(orcCombatBehaviour, "StopParry");
			}
			hitRecoveryTimer = 0;
			SetCurrentHitRecovery(false, false);
			rangedRecovery = true;
			SetArrayIndex();
			AddHP(-dmgData.dmg[0]);
			Vector2 spawnPos = default(Vector2);
			Vector3 v = Camera.main.WorldToScreenPoint(position);
			spawnPos = new Vector2(v.x, v.y);
			// Each case passes a different text style number (1, 6, 3 or 5) to SpawnJumpingText.
			int typeID = dmgData.type[0];
			switch (typeID) {
				case 0:
					CallDynamic(messageText, "SpawnJumpingText", new object[6] {
						spawnPos,
						0.001f,
						dmgData.dmg[0].ToString("#0.0"),
						(int)1,
						dmgData.crit[0],
						(int)200
					});
					SpawnBloodSpatter(position, normal);
					break;
				case 1:
					CallDynamic(messageText, "SpawnJumpingText", new object[6] {
						spawnPos,
						0.001f,
						dmgData.dmg[0].ToString("#0.0"),
						(int)1,
						dmgData.crit[0],
						(int)200
					});
					break;
				case 2:
					CallDynamic(messageText, "SpawnJumpingText", new object[6] {
						spawnPos,
						0.001f,
						dmgData.dmg[0].ToString("#0.0"),
						(int)6,
						dmgData.crit[0],
						(int)200
					});
					SpawnBloodSpatter(position, normal);
					break;
				case 3:
					CallDynamic(messageText, "SpawnJumpingText", new object[6] {
						spawnPos,
						0.001f,
						dmgData.dmg[0].ToString("#0.0"),
						(int)3,
						dmgData.crit[0],
						(int)200
					});
					// Random.value lies in 0..1, so a burn chance of 0.25 ignites about one hit in
					// four.
					if ((UnityEngine.Random.value < Convert.ToSingle(CallDynamic(characterData, "GetBurnChance")))) SetOnFire(Convert.ToSingle(CallDynamic(characterData, "GetBurnDuration")), Convert.ToSingle(CallDynamic(characterData, "GetBurnDmg")));
					break;
				case 4:
					CallDynamic(messageText, "SpawnJumpingText", new object[6] {
						spawnPos,
						0.001f,
						dmgData.dmg[0].ToString("#0.0"),
						(int)5,
						dmgData.crit[0],
						(int)200
					});
					break;
				case 5:
					// Ice damage shows no text here; it is summed per frame along with the latest
					// crit flag.
					iceDmgTakenThisFrame += dmgData.dmg[0];
					iceDmgCritThisFrame = dmgData.crit[0];
					SpawnBloodSpatter(position, normal);
					// The freeze roll happens only on the first ice hit before tookIceDmgThisFrame
					// is set, which the coroutine at the end of this method does.
					if ((!tookIceDmgThisFrame && UnityEngine.Random.value < Convert.ToSingle(CallDynamic(characterData, "GetFreezeChance")))) Freeze();
					break;
			}
			if ((instance.hP <= 0)) {
				// On death this path calls both the directed death and Die.
				directedDie(dmgData.knockback, position);
				Die(dmgData.knockback, dmgData.spiked);
			} else {
				PlaySoundTakeDmg();
				StartCoroutine(directedKnockback(dmgData.knockback / baseKnockbackSteps, dmgData.knockback, position));
				if ((isBlob)) {
					if ((!exploding)) CallDynamic(anim, "SetSwitchOneShot", new object[2] {
						"takeBodyHit",
						"idle"
					});
				} else {
					if ((useMechanim)) {
						animat.SetTrigger("TakeHit");
						MaybeTellArmStop();
					} else CallDynamic(anim, "SetPlayOneShot", new object[2] {
						"takeBodyHit",
						"idle"
					});
				}
				if ((isOrc || isZombie)) SetDynamicProperty(orcCombatBehaviour, "takingHit", true);
			}
			if ((dmgData.type[0] == 5)) StartCoroutine(SetTookIceDmgTrue());
		}
	}

	/// <summary>
	/// Unity calls this when the CharacterController touches a collider during a move. The tag
	/// decides the reaction, and then touched non-spike rigidbodies may be shoved.
	/// </summary>
	public virtual void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if ((hit.gameObject.CompareTag("spikes"))) {
			if ((!backingOff)) {
				// Enemies that survive spikes run a coroutine instead of taking lethal spike
				// damage; backing off ignores spikes entirely.
				if ((survivesSpikes)) StartCoroutine(GetSpikedAlive(hit.point, hit.normal)); else TakeSpikeDamage(hit.point, hit.normal);
			}
		} else {
			if ((hit.gameObject.CompareTag("trapTrigger"))) {
				// Enemies of typeID 1 do not set off trap triggers.
				if ((instance.enemyType.typeID != 1)) ((TrapTrigger)hit.gameObject.GetComponent(typeof(TrapTrigger))).Trigger();
			} else {
				if ((hit.gameObject.CompareTag("cobweb"))) {
					// A zero multiplier scales every later push move in GetPushed to nothing while
					// the enemy is stuck.
					immobilizationMultiplier = 0;
					objectStuckTo = hit.gameObject;
				} else {
					if ((hit.gameObject.CompareTag("superLethal"))) {
						TriggerPlayerQuest(5);
						TakeDeadlyDmg(hit.point, hit.normal);
					}
				}
			}
			// Only an aggroed enemy pushes physics objects.
			if ((instance.aggro == 0)) return;
			Rigidbody attachedRigidbody = hit.collider.attachedRigidbody;
			if ((attachedRigidbody == null || attachedRigidbody.isKinematic || !attachedRigidbody.useGravity)) return;
			// Mostly downward contacts (y below -0.3), such as standing on an object, do not shove
			// it.
			if (!((double)hit.moveDirection.y < (double)-0.3f)) {
				float x = hit.moveDirection.x;
				float flatY = 0;
				Vector3 moveDirection = hit.moveDirection;
				Vector3 pushDirection = new Vector3(x, flatY, moveDirection.z);
				// Heavier objects get less push: force 10 and mass 4 give 12, and mass 12 gives a
				// negative value that is clamped to 0.
				float pushForce = (Convert.ToSingle(GetDynamicProperty(globalGameControls, "playerPhysicsForce")) - attachedRigidbody.mass) * (float)2;
				if ((pushForce < 0)) pushForce = 0;
				if ((instance.enemyType.prowler && instance.aggro == 0)) pushForce = 0;
				attachedRigidbody.velocity = pushDirection * pushForce;
				if ((!dying && (PhysicsSound)(object)attachedRigidbody.gameObject.GetComponent(typeof(PhysicsSound)))) {
					pSoundOfObjBeingPushed = (PhysicsSound)(object)attachedRigidbody.gameObject.GetComponent(typeof(PhysicsSound));
					StartCoroutine(pSoundOfObjBeingPushed.DoPushSound());
				}
				// Shoving another enemy on layer 13 makes it aggro immediately.
				if ((hit.gameObject.layer == 13 && (EnemyGeneralBehaviour)(object)hit.gameObject.GetComponent(typeof(EnemyGeneralBehaviour))))
					((EnemyGeneralBehaviour)(object)hit.gameObject.GetComponent(typeof(EnemyGeneralBehaviour))).InstaAggro();
			}
		}
	}

	/// <summary>
	/// Records a push only when v is 90 degrees or more from the enemy's facing. The stored vector
	/// is horizontal and points away from the player: with pushSpeed 5 and multiplier 2 its length
	/// is 10.
	/// </summary>
	public virtual void SetPushVector(Vector3 v)
	{
		if ((isSkull)) return;
		if ((dying)) return;
		if (Vector3.Angle(v, transform.forward) >= 90) {
			beingPushed = true;
			Vector3 awayFromPlayer = (transform.position - player.transform.position).normalized;
			pushVector = new Vector3(awayFromPlayer.x, (float)0, awayFromPlayer.z) * pushSpeed * pushSpeedMulti;
			StartCoroutine(StartAggro());
		}
	}

	public virtual void ResetPushVector()
	{
		beingPushed = false;
		pushVector = Vector3.zero;
	}

	/// <summary>
	/// Consumes the stored push once, and only while the player's controller is moving faster than
	/// 0.1 units per second (squared speed above 0.01).
	/// </summary>
	public virtual void GetPushed()
	{
		if ((!beingPushed)) return;
		if ((beingKnockedBack)) return;
		if ((lunging)) return;
		if ((backingOff)) return;
		if ((dying)) return;
		if (((CharacterController)player.GetComponent(typeof(CharacterController))).velocity.sqrMagnitude > 0.01f) {
			// Colliders are made kinematic only for the duration of the move and then restored.
			SetCollidersKinematic(true);
			// Flyers use Move, which ignores gravity, so downwardForce is added only for grounded
			// SimpleMove.
			if ((flying)) characterController.Move(pushVector * immobilizationMultiplier * simpleMoveMultiLol); else characterController.SimpleMove(pushVector * immobilizationMultiplier + downwardForce);
			ResetPushVector();
			SetCollidersKinematic(false);
		}
	}

	/// <summary>
	/// During a charge, this decides between sliding along a static surface and crashing into it.
	/// Surfaces with a rigidbody that uses gravity, and other CharacterControllers, are ignored.
	/// </summary>
	public virtual void ChargerCollide(Collision collision)
	{
		if ((charging)) {
			Collider collider = collision.collider;
			Rigidbody attachedRigidbody = collider.attachedRigidbody;
			if ((!attachedRigidbody || !attachedRigidbody.useGravity)) {
				if ((!(CharacterController)(object)collider.gameObject.GetComponent(typeof(CharacterController)))) {
					RaycastHit hitInfo = default(RaycastHit);
					// Casts from the enemy toward the first contact point, up to 500 units, to get
					// the surface normal.
					if ((collider.Raycast(new Ray(transform.position, (collision.contacts[0].point - transform.position).normalized), out hitInfo, (float)500))) {
						Vector3 deflectDirection;
						float wallAngle = default(float);
						Vector3 normal = hitInfo.normal;
						float x = normal.x;
						float flatY = 0;
						normal = hitInfo.normal;
						Vector3 wallNormal = new Vector3(x, flatY, normal.z);
						// The normal is flattened to the horizontal plane and compared with the
						// enemy's backward direction, so 0 degrees means a head-on hit.
						wallAngle = Vector3.Angle(wallNormal, -transform.forward);
						// A glancing hit above chargerMaxCollideAngle deflects: at 60 degrees with
						// a maximum of 45, the charger turns to run along the wall.
						if (wallAngle > chargerMaxCollideAngle) {
							deflectDirection = Vector3.Cross(wallNormal, Vector3.up).normalized;
							// Of the two wall tangents, keeps the one closer to the current facing
							// so the charger continues roughly forward.
							if (!(Vector3.Angle(deflectDirection, transform.forward) <= Vector3.Angle(-deflectDirection, transform.forward))) deflectDirection = -deflectDirection;
							Debug.DrawRay(hitInfo.point, deflectDirection, Color.blue, (float)300);
							Debug.DrawRay(hitInfo.point, wallNormal, Color.white, (float)300);
							currentMoveInDir = deflectDirection;
							LookInDirection(currentMoveInDir);
						}
						else if ((collider.gameObject.CompareTag("spikes"))) TakeSpikeDamage(hitInfo.point, -transform.forward);
						else StartCoroutine(CollideWithWall());
					} else print ("raycast missed lol");
				}
			}
		}
	}

	public virtual void SpawnAcidPuddle()
	{
		Vector3 position = transform.position;
		// The puddle sits 50 to 55 units above the ground height reported by worldFunctions.
		position.y = Convert.ToSingle(CallDynamic(worldFunctions, "GetWorldGroundY", transform.position)) + 50f + UnityEngine.Random.Range((float)0, 5f);
		// The integer overload of Random.Range excludes 360, so the yaw is 0 to 359 degrees.
		Quaternion rotation = Quaternion.Euler((float)0, (float)UnityEngine.Random.Range(0, 360), (float)0);
		GameObject gameObject = null;
		gameObject = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)dropThisOnStep, position, rotation);
		// Parented as a sibling of the enemy, so destroying the enemy object does not destroy the
		// puddle.
		gameObject.transform.parent = transform.parent;
	}

	/// <summary>
	/// Ends the enemy without a corpse or knockback. It marks it dying and dead, drops loot, and
	/// plays the Faint trigger, but does not destroy the object.
	/// </summary>
	public virtual void Faint()
	{
		if ((dying)) return;
		takingSimpleParry = false;
		parrying = false;
		attacking = false;
		ignoringHit = false;
		dying = true;
		instance.dead = true;
		// For a boss, this also reparents the shadow beam anchor, empties and hides the HP bar,
		// and plays the curse-broken sound.
		if ((isBoss)) {
			CallDynamic(globalGameControls, "ReparentShadowBeamAnchor", transform.parent);
			bossHPBarScript.GoTo((float)0);
			bossHPBarScript.Disappear();
			AudioClip audioClip = (AudioClip)GetDynamicProperty(GetDynamicProperty(globalGameControls, "sounds"), "curseBroken");
			SpawnAudioSource(audioClip);
		}
		DropLoot();
		ResetAnimatTriggers();
		animat.SetTrigger("Faint");
	}

	/// <summary>
	/// Clears pending Animator triggers so a queued hit or attack cannot play after the Faint or
	/// death animation.
	/// </summary>
	public virtual void ResetAnimatTriggers()
	{
		animat.ResetTrigger("GoBackToIdle");
		animat.ResetTrigger("TakeHit");
		animat.ResetTrigger("TakeHeadshot");
		animat.ResetTrigger("GetSpiked");
		animat.ResetTrigger("Attack");
		animat.ResetTrigger("StartRun");
		animat.ResetTrigger("Stop");
		animat.ResetTrigger("Use");
		animat.ResetTrigger("CancelUse");
		animat.ResetTrigger("StartParry");
		animat.ResetTrigger("StopParry");
		animat.ResetTrigger("StartSpellcast");
		animat.ResetTrigger("StartShot");
		animat.ResetTrigger("Dodge");
	}

	/// <summary>
	/// Runs once per enemy because of the dying guard. It releases player lock-on, then either
	/// delegates to the skull, replaces the enemy with a corpse prefab, or plays the death
	/// animation.
	/// </summary>
	public virtual void Die(float knockback, bool spiked)
	{
		if ((!dying)) {
			DoDeathProcs();
			PlaySoundDie();
			StopSidestep();
			if ((isOrc || isZombie)) CallDynamic(orcCombatBehaviour, "StopAllCoroutines");
			// Lock-on is released if it targets either of the first two collider objects or the
			// enemy itself, so colliderObjects needs at least two entries.
			if ((GetDynamicProperty(keyboardInterface, "lockOnTarget") == (object)colliderObjects[0].transform || GetDynamicProperty(keyboardInterface, "lockOnTarget") == (object)colliderObjects[1].transform || GetDynamicProperty(keyboardInterface, "lockOnTarget") == (object)transform)) CallDynamic(keyboardInterface, "LockOff");
			takingSimpleParry = false;
			parrying = false;
			attacking = false;
			ignoringHit = false;
			dying = true;
			instance.dead = true;
			// The weapon position is captured before the corpse swap can destroy this object.
			if ((instance.enemyType.weaponWielder)) weaponDropPosition = weaponObjects[0].transform.position;
			if ((isSkull)) {
				skullBehaviour.Die();
			} else {
				if ((isOrc || isZombie)) orcArmStructure.SetActive(false);
				SetArrayIndex();
				// The death knockback adds to the hit's knockback: 10 plus 5 gives 15, split by
				// baseKnockbackSteps.
				if ((!spiked)) StartCoroutine(Knockback((deathKnockbackStrength + knockback) / baseKnockbackSteps, deathKnockbackStrength + knockback));
				DropLoot();
				instance.worldNMEMarker.position = transform.position;
				instance.worldNMEMarker.eulerAngles = transform.eulerAngles;
				instance.worldNMEMarker.dead = true;
				instance.worldNMEMarker.headless = false;
				GameObject gameObject = null;
				// TypeID 1 and blobs are replaced by a dead prefab. Except for rare mobs, the
				// prefab's ConsumeScript is linked to the world marker, and then this object is
				// destroyed.
				if ((instance.enemyType.typeID == 1 || isBlob)) {
					gameObject = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)instance.enemyType.deadStandardPrefab, transform.position, transform.rotation);
					gameObject.transform.parent = transform.parent;
					if ((isBlob)) UnityEngine.Object.Instantiate((UnityEngine.Object)deathSplash, colliderObjects[0].transform.position, colliderObjects[0].transform.rotation);
					if ((!isRareMob)) {
						if ((instance.enemyType.typeID == 1)) ((ConsumeScript)(object)gameObject.GetComponent(typeof(ConsumeScript))).marker = instance.worldNMEMarker;
						else ((ConsumeScript)(object)((Transform)gameObject.transform.Find("Collider")).gameObject.GetComponent(typeof(ConsumeScript))).marker = instance.worldNMEMarker;
					}
					UnityEngine.Object.Destroy((UnityEngine.Object)this.gameObject);
				} else {
					// Spiked deaths swap in a head prefab while charging, or a spiked corpse
					// otherwise. The corpse faces along the recorded spike normal when the enemy
					// was knocked into the spikes.
					if ((spiked && (bool)(instance.enemyType.spikedPrefab))) {
						if ((charging)) gameObject = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)instance.enemyType.headPrefab, transform.position, transform.rotation);
						else {
							if ((gettingSpikedToDeathRightNow)) gameObject = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)instance.enemyType.spikedPrefab, transform.position, Quaternion.LookRotation(-gettingSpikedDirection.normalized, Vector3.up));
							else gameObject = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)instance.enemyType.spikedPrefab, transform.position, transform.rotation);
						}
						if ((bool)(deadParentObject)) gameObject.transform.parent = deadParentObject.transform; else gameObject.transform.parent = transform.parent;
						UnityEngine.Object.Destroy((UnityEngine.Object)this.gameObject);
					} else DoDieAnimation(false);
				}
			}
		}
	}
}
