/*
 * Runs the enemy's behaviour each frame and holds the state its coroutines and the other parts of
 * EnemyGeneralBehaviour read. Update ticks status effects and hit recovery, and it calls Think
 * only on AI ticks. Think refreshes playerInRange and playerInSight, starts aggro or prowling, and
 * picks sidesteps, backoffs and movement. Only at aggro 10 does Update go on to drive sidesteps,
 * backoffs, facing and the attack timer. Freeze writes scaled values derived from the stored
 * *Unfrozen baselines, and Unfreeze writes those baselines back. Mage spells set flags on other
 * enemies through SetUnderSpell, and StopSpellcast clears them again.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

// The members of EnemyGeneralBehaviour that the other parts call and no part held: the enemy's
// frame-by-frame brain (noticing the player, aggro, chasing, attacking, recovering), knockback, the
// status effects (frozen, burning, acid), the mage's spellcasting and the damage of the player's procs.
public partial class EnemyGeneralBehaviour : MonoBehaviour
{
	public virtual void Update()
	{
		// A dying enemy does nothing here, not even the status-effect countdowns.
		if (dying)
		{
			return;
		}
		// Status effects tick before the skull and stuck check, so freezes and burns still run out
		// on enemies that do nothing else.
		UpdateStatusEffects();
		if (isSkull || stuck)
		{
			return;
		}
		// The timer counts down only while it is zero or more, so its expiry ends the attack just
		// once each time something sets it: either through the after-attack idle coroutine or
		// directly.
		if (setNotAttackingTimer >= 0f)
		{
			setNotAttackingTimer -= Time.deltaTime;
			if (setNotAttackingTimer < 0f)
			{
				if (doesAfterAttackIdle)
				{
					StartCoroutine_Auto(StartAfterAttackIdle());
				}
				else
				{
					SetAttacking(false);
				}
			}
		}
		UpdateHitRecovery();
		if (attacking && !useMechanim && !isOrc && !isZombie && !mechanimArmSwinger && !anim.playingOneShot)
		{
			SetAttacking(false); // a sprite enemy's attack is over when its one-shot is
		}
		// playerInRange and playerInSight are refreshed only inside Think, so the attack logic
		// below reads the values from the last AI tick.
		if (aITick())
		{
			Think();
		}
		// Aggro values other than 10, including 0, stop here, so an enemy that has not fully
		// aggroed neither moves nor attacks from Update.
		if (instance.aggro != 10 || disengaged || dying)
		{
			return;
		}
		if (sidestepping)
		{
			if (sidesteptime < sidestepduration)
			{
				Sidestep();
			}
			else
			{
				StopSidestep();
			}
		}
		if (backingOff)
		{
			if (backofftime < backoffduration)
			{
				Backoff();
			}
			else
			{
				StopBackoff();
			}
		}
		// Without forceLookAtPlayer, the enemy turns to the player only while it stands idle: not
		// moving, attacking, dodging or being knocked back.
		if (forceLookAtPlayer || (lookAtPlayer && !moving && !attacking && !sidestepping && !backingOff && !beingKnockedBack))
		{
			LookAt(player.transform);
		}
		if (takingHit || takingSimpleParry || beingKnockedBack || stunned)
		{
			return;
		}
		// Chargers have their own attack cycle and never reach the ordinary attack timer.
		if (isCharger)
		{
			UpdateCharger();
			return;
		}
		// && binds tighter than ||, so only a parrying enemy without a shield is held back; a
		// shield bearer can attack while parrying.
		if (attacking || sidestepping || backingOff || parrying && !shieldBearer)
		{
			return;
		}
		// The timer fills up to the interval scaled by rage. For example, an interval of 2 with a
		// multiplier of 0.5 gives an attack after 1 s. Once full, it waits without resetting until
		// the player is at range 3 or a shooter sees them.
		if (attackTimer < currentAttackInterval * GetRageAttackIntervalMulti())
		{
			attackTimer += Time.deltaTime;
		}
		else if (playerInRange == 3 || (instance.enemyType.shooter && playerInSight))
		{
			attackTimer = 0f;
			// For a mage, the flag is set once attacksUntilSpellcast is zero or less. For other
			// enemies, it is set only for blockBreaker types while the player's armMove reports
			// parrying.
			if (isMage)
			{
				nextIsBlockBreaker = attacksUntilSpellcast <= 0;
			}
			else
			{
				nextIsBlockBreaker = instance.enemyType.blockBreaker && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(armMove, "parrying"));
			}
			Attack();
			// A new interval is drawn for each attack. With attackInterval 2 and variance 0.25, it
			// falls between 1.5 and 2.5.
			currentAttackInterval = instance.attackInterval * Random.Range(1f - globalGameControls.attackIntervalVariance, 1f + globalGameControls.attackIntervalVariance);
		}
	}

	// Every AI tick: where the player is, whether the enemy notices or loses the player, and where to go.
	public virtual void Think()
	{
		playerInRange = PlayerInRange();
		playerInSight = PlayerInSight();
		if (instance.aggro == 0)
		{
			// Aggro starts at range 2 or more, or at range 1 only when the player is also in
			// sight.
			if (!disengaged && (playerInRange >= 2 || (playerInRange == 1 && playerInSight)))
			{
				StartCoroutine_Auto(StartAggro());
			}
			else if (instance.enemyType.prowler && !moving)
			{
				// A prowler counts idle time in whole tick intervals and wanders to a random spot
				// once it reaches maxProwlIdleTime.
				prowlIdleTime += aITickInterval;
				if (prowlIdleTime >= maxProwlIdleTime)
				{
					prowlIdleTime = 0f;
					MoveTo(FindRandomDestination());
				}
			}
			return;
		}
		if (instance.aggro != 10)
		{
			return;
		}
		if (playerInRange >= 1 || playerInSight)
		{
			unAggroCounter = 0;
			// The last known position is kept only when waypointArea is negative, and at the
			// enemy's own height.
			if (waypointArea < 0)
			{
				lastKnownPlayerPosition = new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z);
			}
		}
		else
		{
			unAggroCounter++;
			// The enemy drops aggro after unAggroTicks + 1 ticks in a row without contact. For
			// example, with 10 it gives up on the 11th tick.
			if (unAggroCounter > unAggroTicks)
			{
				unAggroCounter = 0;
				UnAggro();
				return;
			}
		}
		if (disengaged || takingHit || beingKnockedBack || stunned)
		{
			return;
		}
		MaybeShieldUp();
		if (instance.enemyType.exploder && OughtToExplode())
		{
			StartCoroutine_Auto(InitiateExplosion());
			return;
		}
		// A parrier without a shield parries a swing only at range 3 and only with probability
		// simpleParryRate per tick.
		if (instance.enemyType.parrier && !shieldBearer && !parrying && !attacking && playerInRange == 3 && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(armMove, "swinging")) && Random.value < instance.simpleParryRate)
		{
			StartParry();
			StartCoroutine_Auto(StopParryingAfterThis());
		}
		// A sidestep takes priority: a backoff is started only when no sidestep is possible.
		if (CanSidestep())
		{
			StartSidestep();
		}
		else if (ShouldBackoff())
		{
			StartBackoff();
		}
		// Sentries and chargers never path toward the player; other enemies walk to the last known
		// position unless already at range 3.
		if (!isSentry && !isCharger && !attacking && !sidestepping && !backingOff && playerInRange != 3)
		{
			MoveTo(lastKnownPlayerPosition);
		}
	}

	public virtual void UpdateHitRecovery()
	{
		// While the recovery time runs, takingHit stays true unless the hit is being ignored. Once
		// it has elapsed, all three flags are cleared together, along with the orc behaviour's own
		// flag.
		if (hitRecoveryTimer < currentHitRecovery)
		{
			hitRecoveryTimer += Time.deltaTime;
			takingHit = !ignoringHit;
		}
		else if (takingHit || ignoringHit || rangedRecovery)
		{
			takingHit = false;
			ignoringHit = false;
			rangedRecovery = false;
			if (orcCombatBehaviour)
			{
				orcCombatBehaviour.takingHit = false;
			}
		}
	}

	public virtual void UpdateCharger()
	{
		if (charging)
		{
			MoveInDirection(currentMoveInDir);
		}
		else if (!chargingCharge)
		{
			// A charger's timer is not scaled by rage, and a charge needs only range 1 or more.
			if (attackTimer < currentAttackInterval)
			{
				attackTimer += Time.deltaTime;
			}
			else if (playerInRange >= 1)
			{
				attackTimer = 0f;
				LookAt(player.transform);
				StartCoroutine_Auto(StartCharging());
			}
		}
	}

	public virtual void UpdateStatusEffects()
	{
		if (currentFreezeDuration > 0f)
		{
			currentFreezeDuration -= Time.deltaTime;
			if (currentFreezeDuration <= 0f)
			{
				currentFreezeDuration = 0f;
				Unfreeze();
			}
		}
		if (currentBurnDuration > 0f)
		{
			// A tick fires when the remaining duration modulo burnInterval is below this frame's
			// delta, which is roughly once per interval boundary.
			if (currentBurnDuration % burnInterval < Time.deltaTime)
			{
				TakeBurnDmg();
				currentBurnIntervals -= 1f;
			}
			currentBurnDuration -= Time.deltaTime;
			if (currentBurnDuration <= 0f)
			{
				if (currentBurnIntervals > 0f && !dying)
				{
					// Intervals the frame timing skipped are paid in one last hit. For example, if
					// 1 of 4 intervals of 2 damage was missed, the final hit deals 2 × 1 = 2.
					currentBurnDamage *= currentBurnIntervals;
					TakeBurnDmg();
				}
				currentBurnDuration = 0f;
				StopBurning();
			}
		}
		if (underSpellHeal && !dying && instance.hP < instance.maxHP)
		{
			// Healing is capped at the missing HP, so hP never goes past maxHP.
			AddHP(Mathf.Min(spellHealAmountPerSecond * Time.deltaTime, instance.maxHP - instance.hP));
		}
	}

	// Pushed away from the player, over baseKnockbackSteps fixed steps.
	public virtual IEnumerator Knockback(float stepSize, float strength)
	{
		return directedKnockback(stepSize, strength, player.transform.position);
	}

	// Pushed away from fromPosition, stepSize a fixed step: strength in all.
	public virtual IEnumerator directedKnockback(float stepSize, float strength, Vector3 fromPosition)
	{
		// The immunity check applies only to living enemies; a dying one is always knocked back.
		if (!dying && (immuneToKnockback || (immuneToKnockbackWhenEngaged && !disengaged)))
		{
			yield break;
		}
		Vector3 direction = transform.position - fromPosition;
		direction.y = 0f;
		direction.Normalize();
		beingKnockedBack = true;
		int step = 0;
		// The push travels stepSize × baseKnockbackSteps in total, and it ends early if something
		// clears beingKnockedBack.
		while (step < baseKnockbackSteps && beingKnockedBack)
		{
			characterController.Move(direction * stepSize);
			yield return new WaitForFixedUpdate();
			step++;
		}
		beingKnockedBack = false;
		spikedThisKnockback = false;
		gettingSpikedToDeathRightNow = false;
	}

	// The step forward that goes with an attack.
	public virtual IEnumerator LungeStep()
	{
		lunging = true;
		// The lunge lasts a share of attackTime, and its speed follows the curve over normalized
		// time. A knockback, death or hit stops it.
		float lungeTime = instance.attackTime * lungeStepTimeMultis[0];
		Vector3 forward = transform.forward;
		float t = 0f;
		while (t < lungeTime && !beingKnockedBack && !dying && !takingHit)
		{
			characterController.SimpleMove(forward * lungeStepSpeeds[0] * lungeStepCurves[0].Evaluate(t / lungeTime));
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		lunging = false;
	}

	public virtual IEnumerator PlayDisarmAnim()
	{
		// The disarm animation waits until the hit reaction is over and is dropped if the enemy
		// dies meanwhile.
		while (takingHit && !dying)
		{
			yield return new WaitForEndOfFrame();
		}
		if (dying)
		{
			yield break;
		}
		if (useMechanim)
		{
			ResetAnimatTriggers();
			animat.SetTrigger("Disarmed");
		}
		if (isBoss)
		{
			globalGameControls.DoKingsSpeech(10);
		}
	}

	// Slowed by the player's frost: slower moves, longer attacks, intervals and block reaction.
	public virtual void Freeze()
	{
		float duration = characterData.GetFreezeDuration();
		float amount = characterData.GetFreezeAmount();
		// A negative component in overrideFreezeData means the character data's value is used.
		if (overrideFreezeData.x >= 0f)
		{
			duration = overrideFreezeData.x;
		}
		if (overrideFreezeData.y >= 0f)
		{
			amount = overrideFreezeData.y;
		}
		// Only the first freeze scales the stats, always from the unfrozen baselines, so
		// refreezing just refreshes the duration. For example, an amount of 0.3 gives speed × 0.7
		// and intervals × 1.3.
		if (currentFreezeDuration <= 0f)
		{
			instance.movementSpeed = movementSpeedUnfrozen * (1f - Mathf.Clamp01(amount));
			if (isOrc || isZombie)
			{
				instance.attackTime = attackTimeUnfrozen * (1f + amount);
			}
			instance.blockReaction = blockReactionUnfrozen * (1f + amount);
			instance.attackInterval = attackIntervalUnfrozen * (1f + amount);
			if (instance.enemyType.typeID == 1)
			{
				((curveRotationAnimation)leftWing.GetComponent(typeof(curveRotationAnimation))).speed = wingSpeedUnfrozen * (1f - Mathf.Clamp01(amount));
				((curveRotationAnimation)rightWing.GetComponent(typeof(curveRotationAnimation))).speed = wingSpeedUnfrozen * (1f - Mathf.Clamp01(amount));
			}
		}
		frozenParticles.SetActive(true);
		currentFreezeDuration = duration;
	}

	public virtual void Unfreeze()
	{
		instance.movementSpeed = movementSpeedUnfrozen;
		if (isOrc || isZombie)
		{
			instance.attackTime = attackTimeUnfrozen;
		}
		instance.blockReaction = blockReactionUnfrozen;
		instance.attackInterval = attackIntervalUnfrozen;
		if (instance.enemyType.typeID == 1)
		{
			((curveRotationAnimation)leftWing.GetComponent(typeof(curveRotationAnimation))).speed = wingSpeedUnfrozen;
			((curveRotationAnimation)rightWing.GetComponent(typeof(curveRotationAnimation))).speed = wingSpeedUnfrozen;
		}
		frozenParticles.SetActive(false);
	}

	public virtual void SetOnFire(float duration, float dmg)
	{
		burningParticles.SetActive(true);
		// A fire of duration 3 and damage 12 with an interval of 0.5 gives 6 intervals of 2 damage
		// each.
		currentBurnIntervals = duration / burnInterval;
		currentBurnDamage = dmg / currentBurnIntervals;
		currentBurnDuration = duration;
	}

	public virtual void TakeBurnDmg()
	{
		AddHP(-currentBurnDamage);
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(GetHeadPos());
		messageText.SpawnJumpingText(new Vector2(screenPoint.x, screenPoint.y), 0.001f, currentBurnDamage.ToString("#0.0"), 3, false, 100);
		// The negated test also treats a NaN hP as dead.
		if (!(instance.hP > 0f))
		{
			TriggerPlayerQuest(0);
			StopBurning();
			Die(0f, false);
		}
	}

	public virtual void StopBurning()
	{
		currentBurnDuration = 0f;
		burningParticles.SetActive(false);
	}

	// Damage that is no blow: acid (unless immune), floor spikes.
	public virtual void TakeAcidDmg(float dmg, int txtType, bool acid)
	{
		if (dying)
		{
			return;
		}
		if (acid)
		{
			if (immuneToAcid)
			{
				return;
			}
			// The sizzle plays only for acid; spike damage goes straight to aggro and HP loss.
			vocalsAudioSource.PlayOneShot(globalGameControls.sounds.acidSizzle[Random.Range(0, globalGameControls.sounds.acidSizzle.Length)]);
		}
		StartCoroutine_Auto(StartAggro());
		AddHP(-dmg);
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(GetHeadPos());
		messageText.SpawnJumpingText(new Vector2(screenPoint.x, screenPoint.y), 0.001f, dmg.ToString("#0.0"), txtType, false, 100);
		if (!(instance.hP > 0f))
		{
			Die(0f, false);
		}
		else
		{
			PlaySoundTakeDmg();
		}
	}

	public virtual void TakeThornDmg(float dmg)
	{
		if (dying)
		{
			return;
		}
		// Thorns land as a single sharp hit with no crit and no knockback, directed from the
		// player toward the enemy.
		DmgData dmgData = new DmgData();
		dmgData.dmg = new float[] { dmg };
		dmgData.type = new int[] { 0 };
		dmgData.crit = new bool[] { false };
		dmgData.knockback = 0f;
		TakeRangedHit(GetHeadPos(), (transform.position - player.transform.position).normalized, dmgData, false);
	}

	public virtual void TakeSpectralBladesDmg()
	{
		if (dying)
		{
			return;
		}
		DmgData dmgData = characterData.GetSpectralBladeDmg();
		dmgData.knockback = 0f;
		TakeRangedHit(transform.position, (transform.position - Camera.main.transform.position).normalized, dmgData, false);
	}

	public virtual void TakeExterminatorProc(Vector3 normal)
	{
		if (dying)
		{
			return;
		}
		TakeRangedHit(transform.position, normal, characterData.GetExterminatorDmg(), false);
	}

	// The kinetic blast pushes away from the player, harder the closer the enemy is within range.
	public virtual void TakeKineticBlast(float range)
	{
		if (dying)
		{
			return;
		}
		// For example, a range of 10 and a distance of 4 give closeness 0.6; with a force of 50
		// that is strength 30, split so the whole push travels 30.
		float closeness = Mathf.Clamp01(1f - (Camera.main.transform.position - transform.position).magnitude / range);
		float strength = characterData.GetKineticBlastForce() * closeness;
		StartCoroutine_Auto(StartAggro());
		StartCoroutine_Auto(directedKnockback(strength / baseKnockbackSteps, strength, Camera.main.transform.position));
	}

	// Mage types 0-2 enchant the enemies in their room (0 heals, 1 hastens, 2 strengthens); type 3 casts at the player.
	public virtual bool IsBufferMage()
	{
		return mageType >= 0 && mageType < 3;
	}

	public virtual Array GetSpelltargets()
	{
		Array targets = new Array();
		// Enemies that are dying are left out of the target list.
		Array inRoom = worldFunctions.GetEGBsInSameRoom(transform.position, this);
		for (int i = 0; i < inRoom.length; i++)
		{
			if (!((EnemyGeneralBehaviour)inRoom[i]).dying)
			{
				targets.Push(inRoom[i]);
			}
		}
		return targets;
	}

	public virtual bool CastSpell(Array targets)
	{
		if (IsBufferMage())
		{
			enchantedEGBs = targets;
			for (int i = 0; i < targets.length; i++)
			{
				((EnemyGeneralBehaviour)targets[i]).SetUnderSpell(mageType, true);
			}
			magicAudio.Play();
			// A buffer mage reports failure when its room had no living targets, while an
			// attacking mage always succeeds.
			return targets.length > 0;
		}
		Fire(player.transform.position);
		return true;
	}

	public virtual void SetUnderSpell(int spellType, bool state)
	{
		if (dying)
		{
			return;
		}
		if (!underSpellFX[spellType])
		{
			// Each spell's effect object is made once, on first use, parented to the enemy, and
			// then only switched on or off.
			underSpellFX[spellType] = (GameObject)Instantiate(globalGameControls.mageSpellFX[spellType], transform.position, transform.rotation);
			underSpellFX[spellType].transform.parent = transform;
		}
		underSpellFX[spellType].SetActive(state);
		switch (spellType)
		{
			case 0:
				underSpellHeal = state;
				healSpellAudio = (AudioSource)underSpellFX[spellType].GetComponent(typeof(AudioSource));
				if (!state)
				{
					healSpellAudio.Stop();
				}
				break;
			case 1:
				spellAttackSpeedMulti = state ? 1.5f : 1f;
				break;
			case 2:
				spellDamageMulti = state ? 1.5f : 1f;
				break;
		}
	}

	public virtual void StopSpellcast()
	{
		stoppingSpellcast = true;
		SetStaffFXActive(false);
		if (enchantedEGBs != null)
		{
			for (int i = 0; i < enchantedEGBs.length; i++)
			{
				// The Unity object test skips enchanted enemies that have been destroyed since the
				// spell began.
				if ((EnemyGeneralBehaviour)enchantedEGBs[i])
				{
					((EnemyGeneralBehaviour)enchantedEGBs[i]).SetUnderSpell(mageType, false);
				}
			}
			enchantedEGBs = null;
		}
		if (isMage)
		{
			SetAttacking(false);
		}
	}

	public virtual void MageGoInactive()
	{
		// Going inactive restarts the countdown to the next spellcast and clears any pending
		// block-breaker attack.
		attacksUntilSpellcast = GetAttacksUntilSpellcast();
		nextIsBlockBreaker = false;
		SetAttacking(false);
	}

	public virtual void SetStaffFXActive(bool state)
	{
		for (int i = 0; i < staffFX.Length; i++)
		{
			staffFX[i].SetActive(state);
		}
	}
}
