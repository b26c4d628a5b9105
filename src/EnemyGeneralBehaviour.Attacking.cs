/*
 * Runs an enemy's detection of the player, its aggro state, alerts to nearby enemies, ranged
 * shots, the charger's charge and wall stun, and the choice of which attack to play. Sight and
 * range checks feed the aggro coroutines. StartAggro moves instance.aggro from 0 to 5 during a
 * countdown and then to 10 through Aggro, calling GroupAggro halfway so that nearby idle enemies
 * run StartAggroNoGroup, which alerts no one further. Attack sets attacking and schedules its end
 * through SetNotAttackingAfterSeconds and StartForceLookAtTimer. Aggro and InstaAggro call
 * IncAggroedNMEs on characterData, and UnAggro calls DecAggroedNMEs.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;
public partial class EnemyGeneralBehaviour : MonoBehaviour {
    /// <summary>
    /// Compares squared distances, so no square root is taken, and uses the enemy's own height for
    /// the player so only horizontal distance counts. Example: attackRange 5 gives a limit of (6)^2
    /// = 36, so this is true while the player is under 6 units away on the ground plane.
    /// </summary>
    public virtual bool PlayerInAttackRangeOrSlightlyFarther() {
        float distance = (transform.position - new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z)).sqrMagnitude;
        return distance < Mathf.Pow(instance.enemyType.attackRange * 1.2f, 2);
    }
    /// <summary>
    /// True only when the ray's first hit within sightRange and layerMask is on layer 9, and the
    /// player lies inside the angle from the enemy's forward. Anything in layerMask that the ray
    /// reaches first blocks sight.
    /// </summary>
    public virtual bool PlayerInSight() {
        if (blind) return false;
        bool inSight = false;
        Vector3 eyePosition;
        eyePosition = default(Vector3);
        // Blobs and pouncers look from the head transform's origin and so need no BoxCollider.
        // Every other enemy adds the head BoxCollider's center to that origin.
        if (!isBlob && !pouncer) eyePosition = headColliderObject.transform.position + ((BoxCollider)headColliderObject.GetComponent(typeof(BoxCollider))).center; else eyePosition = headColliderObject.transform.position;
        Vector3 direction = player.transform.position - eyePosition;
        float sightAngle = instance.enemyType.sightRadius;
        // Once playerInRange reaches 2, the cone widens to 140 degrees off forward whatever
        // sightRadius is. Vector3.Angle returns 0 to 180, so only players nearly behind are
        // missed.
        if (playerInRange >= 2) sightAngle = 140;
        RaycastHit hit;
        hit = default(RaycastHit);
        // The angle is measured from the body's position, not the eye, and isn't flattened, so
        // height difference adds to it.
        if (Physics.Raycast(eyePosition, direction, out hit, instance.enemyType.sightRange, layerMask) && hit.collider.gameObject.layer == 9 && !(Vector3.Angle(transform.forward, player.transform.position - transform.position) >= sightAngle)) inSight = true;
        return inSight;
    }
    /// <summary>
    /// Casts from hitPos toward the main camera with a fixed mask and range 10000, and is true only
    /// if the first hit is on layer 9. The nested ternary just turns that result into a bool.
    /// </summary>
    public virtual bool PlayerHasLOS(Vector3 hitPos) {
        Vector3 direction = Camera.main.transform.position - hitPos;
        RaycastHit hit;
        hit = default(RaycastHit);
        return (Physics.Raycast(hitPos, direction, out hit, 10000, 16896) ? hit.collider.gameObject.layer == 9 ? 1 : 0 : 0) != 0;
    }
    /// <summary>
    /// Acts only from aggro 0. Setting 5 at once keeps repeated calls during the countdown from
    /// starting a second one.
    /// </summary>
    public virtual System.Collections.IEnumerator StartAggro() {
        if (instance.aggro == 0) {
            instance.aggro = 5;
            lookAtPlayer = true;
            {
                int total = 0;
                while (total < startAggroFrames) {
                    yield return new WaitForFixedUpdate();
                    // Fires once at the rounded midpoint. Example: startAggroFrames 10 makes total
                    // equal 5 after the sixth physics step, so GroupAggro runs then and Aggro
                    // after the tenth. With 0 frames the loop is skipped, Aggro runs at once and
                    // no group alert happens.
                    if (total == Mathf.RoundToInt(startAggroFrames * 0.5f)) GroupAggro();
                    total++;
                }
            }
            Aggro();
        }
    }
    /// <summary>
    /// Same countdown without GroupAggro. GroupAggro starts this on the enemies it alerts, so
    /// alerts spread only one step from the enemy that saw the player.
    /// </summary>
    public virtual System.Collections.IEnumerator StartAggroNoGroup() {
        if (instance.aggro == 0) {
            instance.aggro = 5;
            lookAtPlayer = true;
            {
                int total_1 = 0;
                while (total_1 < startAggroFrames) {
                    yield return new WaitForFixedUpdate();
                    total_1++;
                }
            }
            Aggro();
        }
    }
    /// <summary>
    /// Skips the countdown and the group alert, and does nothing unless aggro is still 0.
    /// </summary>
    public virtual void InstaAggro() {
        if (instance.aggro != 0) return;
        lookAtPlayer = true;
        instance.aggro = 10;
        trackingFinished = true;
        UnityRuntimeServices.Invoke(characterData, "IncAggroedNMEs", new object[0], typeof(MonoBehaviour));
    }
    /// <summary>
    /// Has no aggro guard, so each call raises the counter on characterData again.
    /// </summary>
    public virtual void Aggro() {
        lookAtPlayer = true;
        instance.aggro = 10;
        trackingFinished = true;
        UnityRuntimeServices.Invoke(characterData, "IncAggroedNMEs", new object[0], typeof(MonoBehaviour));
    }
    /// <summary>
    /// Each guard keeps the enemy aggroed: while it is attacking, while disengaged, while a
    /// non-blob shares a non-negative waypoint area with the character, and while a sentry has
    /// playerInRange of 1 or more. Only past all of them is the state reset and the counter
    /// lowered.
    /// </summary>
    public virtual void UnAggro() {
        if (attacking) return;
        if (disengaged) return;
        if (RuntimeServices.EqualityOperator(waypointArea, UnityRuntimeServices.GetProperty(characterData, "waypointArea")) && waypointArea >= 0 && !isBlob) return;
        if (isSentry && playerInRange >= 1) return;
        doingPathfinding = false;
        lookAtPlayer = false;
        instance.aggro = 0;
        attacking = false;
        ignoringHit = false;
        UnityRuntimeServices.Invoke(characterData, "DecAggroedNMEs", new object[0], typeof(MonoBehaviour));
    }
    /// <summary>
    /// Scans enemy colliders within nMECallRadius and collects other enemies that are still at
    /// aggro 0. Coroutines start only after the scan, so the aggro values read during the scan come
    /// from before any alert.
    /// </summary>
    public virtual void GroupAggro() {
        ArrayList enemiesToAggro = new ArrayList();
        Collider[] nMEColliders = Physics.OverlapSphere(transform.position, RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(globalGameControls, "nMECallRadius")), nmesLayerMask);
        Component ec = null;
        Vector3 toTarget;
        toTarget = default(Vector3);
        RaycastHit hit;
        hit = default(RaycastHit);
        {
            int i = 0;
            for (; i < nMEColliders.Length; i++) if ((EnemyColliderScript)nMEColliders[i].GetComponent(typeof(EnemyColliderScript))) {
                ec = (EnemyColliderScript)nMEColliders[i].GetComponent(typeof(EnemyColliderScript));
                // Skips this enemy's own colliders, enemies already past aggro 0, and colliders
                // flagged head.
                if (!RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"), this) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"), "instance"), "aggro"), 0) && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(ec, "head"))) {
                    toTarget = (nMEColliders[i].transform.position - transform.position).normalized;
                    // Passes if a ray toward the other enemy hits something within the call
                    // radius, or if that enemy is within 200 units (40000 squared) and
                    // IsInSameRoom reports the same room.
                    if (Physics.Raycast(transform.position, toTarget, out hit, RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(globalGameControls, "nMECallRadius")), 134299648) || (nMEColliders[i].transform.position - transform.position).sqrMagnitude < 40000 && RuntimeServices.ToBool(UnityRuntimeServices.Invoke(worldFunctions, "IsInSameRoom", new object[] {
                        ec.transform.position,
                        transform.position
                    }, typeof(MonoBehaviour)))) {
                        // The first hit must be that very collider, meaning nothing else on the
                        // mask lies between the two enemies.
                        if (hit.collider == nMEColliders[i]) {
                            // Second test from the player's side: the ray from the player toward
                            // the other enemy must hit it first. Enemies marked noGroupAggro are
                            // never alerted here.
                            toTarget = (nMEColliders[i].transform.position - player.transform.position).normalized;
                            if (Physics.Raycast(player.transform.position, toTarget, out hit, RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(globalGameControls, "nMECallRadius")), 134299648) || RuntimeServices.ToBool(UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"), "IsInSameWPAreaAsPlayer", new object[0], typeof(MonoBehaviour)))) {
                                if (hit.collider == nMEColliders[i] && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"), "noGroupAggro"))) {
                                    UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"), "GivePlayerLocation", new object[0], typeof(MonoBehaviour));
                                    enemiesToAggro.Add(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"));
                                }
                            } else if (isMage || isSentry) if (waypointArea >= 0 && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"), "noGroupAggro"))) {
                                UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"), "GivePlayerLocation", new object[0], typeof(MonoBehaviour));
                                enemiesToAggro.Add(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"));
                            }
                        }
                    } else if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"), "isMage"))) if (RuntimeServices.ToBool(UnityRuntimeServices.Invoke(worldFunctions, "IsInSameRoom", new object[] {
                        ec.transform.position,
                        transform.position
                    }, typeof(MonoBehaviour)))) {
                        print(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"), "gameObject"), "name") + " IS IN SAME ROOM");
                        UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"), "GivePlayerLocation", new object[0], typeof(MonoBehaviour));
                        enemiesToAggro.Add(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"));
                    } else print(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(ec, "enemyGeneralBehaviour"), "gameObject"), "name") + " is NOT in same room");
                }
            }
        }
        {
            int i_1 = 0;
            for (; i_1 < enemiesToAggro.Count; i_1++) UnityRuntimeServices.Invoke(enemiesToAggro[i_1], "StartAggroNoGroup", new object[0], typeof(MonoBehaviour));
        }
    }
    /// <summary>
    /// Stores a snapshot of the player's position taken at call time, which later movement does not
    /// update.
    /// </summary>
    public virtual void GivePlayerLocation() {
        lastKnownPlayerPosition = player.transform.position;
    }
    /// <summary>
    /// A negative own waypointArea always gives false, even if characterData holds the same
    /// negative value.
    /// </summary>
    public virtual bool IsInSameWPAreaAsPlayer() {
        bool expression = (waypointArea >= 0);
        if (expression) {
            expression = RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(characterData, "waypointArea"), waypointArea);
        }
        return expression;
    }
    /// <summary>
    /// Spawns the shot at the muzzle with identity rotation and gives it one-element damage arrays:
    /// baseDmg times GetExtraDmgMulti, no crit, and the ranged damage type.
    /// </summary>
    public virtual void Fire(Vector3 target) {
        GameObject ts = null;
        ts = (GameObject)Instantiate(instance.enemyType.shotPrefab, muzzleTransform.position, Quaternion.identity);
        Component nmeP = (NMEProjectilePayload)ts.GetComponent(typeof(NMEProjectilePayload));
        DmgData dmgD = new DmgData();
        dmgD.dmg = new float[] {
            instance.baseDmg * GetExtraDmgMulti()
        };
        dmgD.crit = new bool[] {
            false
        };
        dmgD.type = new int[] {
            instance.enemyType.rngdDmgTyp
        };
        RuntimeServices.SetProperty(nmeP, "dmgData", dmgD);
        Vector3 tgtn = (target - muzzleTransform.position).normalized;
        // Speed equals instance.attackTime along the normalized aim. Example: a target straight
        // ahead on +z with attackTime 20 gives velocity (0, 0, 20).
        ts.GetComponent<Rigidbody>().velocity = tgtn * instance.attackTime;
    }
    /// <summary>
    /// Polls once per frame until anim's currentFrame equals frame. If that frame is never reached,
    /// it stays suspended and nothing fires.
    /// </summary>
    public virtual System.Collections.IEnumerator FireOnCue(int frame) {
        while (!RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(anim, "currentFrame"), frame)) yield return new WaitForEndOfFrame();
        // Reads rngdTarget when the cue arrives, so the target set by Attack is used unless
        // something changed it in between.
        Fire(rngdTarget);
    }
    /// <summary>
    /// Sends the same charge amount to the animator parameter and to orcCombatBehaviour.
    /// </summary>
    public virtual void UpdateWandCharge(float amount) {
        animat.SetFloat("shotCharge", amount);
        UnityRuntimeServices.Invoke(orcCombatBehaviour, "UpdateWandCharge", new object[] { amount }, typeof(MonoBehaviour));
    }
    /// <summary>
    /// Three flags keep a new charge from starting during a windup, a stun or a charge. During the
    /// windup the block collider is on, and chargingCharge is true for baseAttackTime seconds.
    /// </summary>
    public virtual System.Collections.IEnumerator StartCharging() {
        if (!chargingCharge && !stunned && !charging) {
            PlaySoundAttack();
            chargingCharge = true;
            blockCollider.enabled = true;
            animat.SetTrigger("StartCharge");
            yield return new WaitForSeconds(instance.enemyType.baseAttackTime);
            gameObject.layer = 2;
            chargingCharge = false;
            animat.SetTrigger("StartRun");
            dmgCollider.enabled = true;
            ((ChargerDmgColliderScript)dmgCollider.gameObject.GetComponent(typeof(ChargerDmgColliderScript))).didDmgToPlayer = false;
            // Locks the run direction to the facing at this moment. posBefore and the failsafe
            // counter record where and how often charges began.
            currentMoveInDir = transform.forward;
            charging = true;
            chargeFailsafeCounter++;
            posBefore = transform.position;
        }
    }
    /// <summary>
    /// Ends a charge: the counter is reset, damage and block colliders are turned off, and the
    /// enemy is stunned for chargerStunTime before turning to face the player.
    /// </summary>
    public virtual System.Collections.IEnumerator CollideWithWall() {
        SpawnSoundTakeParry();
        chargeFailsafeCounter = 0;
        UnityRuntimeServices.Invoke(characterData, "DoScreenShake", new object[0], typeof(MonoBehaviour));
        gameObject.layer = 13;
        charging = false;
        dmgCollider.enabled = false;
        blockCollider.enabled = false;
        animat.SetTrigger("DoCollide");
        stunnedParticles.SetActive(true);
        // The knockback point lies one unit ahead along the charge direction from the current
        // position.
        StartCoroutine(directedKnockback(wallCollideKnockBackStrength, wallCollideKnockbackDistance, transform.position + currentMoveInDir));
        stunned = true;
        yield return new WaitForSeconds(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(globalGameControls, "chargerStunTime")));
        stunned = false;
        stunnedParticles.SetActive(false);
        animat.SetTrigger("StopStun");
        LookAt(player.transform);
    }
    /// <summary>
    /// Treats parameter as a playback speed between the thresholds, converts it to a clip length,
    /// and returns where that length falls between the two extreme lengths, scaled by the threshold
    /// span. With Attack's arguments (speeds 0.01 and 10 times the clip, thresholds 0.01 and 10),
    /// parameter 1 gives length = clip, so InverseLerp(100, 0.1, 1) = 99/99.9, and times 9.99 that
    /// is 9.9. InverseLerp clamps, so values outside the range stop at 0 or 9.99.
    /// </summary>
    public virtual float SpeedToLength(float parameter, float clipLength, float speedA, float speedB, float thresholdA, float thresholdB) {
        float lengthA = clipLength / speedA;
        float lengthB = clipLength / speedB;
        float a = (parameter - thresholdA) / (thresholdB - thresholdA);
        float speed = Mathf.Lerp(speedA, speedB, a);
        float length = clipLength / speed;
        return Mathf.InverseLerp(lengthA, lengthB, length) * (thresholdB - thresholdA);
    }
    /// <summary>
    /// Reverses SpeedToLength for the same arguments. Example: 9.9 gives a = 9.9/9.99, length lerps
    /// to 1 clip, speed equals the clip, InverseLerp gives 0.99/9.99, and scaled and offset by 0.01
    /// that returns 1.
    /// </summary>
    public virtual float LengthToSpeed(float parameter, float clipLength, float speedA, float speedB, float thresholdA, float thresholdB) {
        float lengthA = clipLength / speedA;
        float lengthB = clipLength / speedB;
        float a = parameter / (thresholdB - thresholdA);
        float length = Mathf.Lerp(lengthA, lengthB, a);
        float speed = clipLength / length;
        float speedPoint = Mathf.InverseLerp(speedA, speedB, speed);
        return speedPoint * (thresholdB - thresholdA) + thresholdA;
    }
    /// <summary>
    /// Pouncers never get this timer from here. Every other caller overwrites any timer that is
    /// still pending.
    /// </summary>
    public virtual void SetNotAttackingAfterSeconds(float seconds) {
        if (pouncer) return;
        setNotAttackingTimer = seconds;
    }
    /// <summary>
    /// fLATimerRunning allows only one timer at a time, and skulls, blobs and pouncers never force
    /// the look. Example: forceLookAtForThisMuchOfAttackTime 0.5 with atkTime 2 holds the look for
    /// about 1 second, or less if attacking turns false first.
    /// </summary>
    public virtual System.Collections.IEnumerator StartForceLookAtTimer(float atkTime) {
        if (fLATimerRunning) yield break;
        if (isSkull) yield break;
        if (isBlob) yield break;
        if (pouncer) yield break;
        fLATimerRunning = true;
        attackForceLookAtTime = forceLookAtForThisMuchOfAttackTime * atkTime;
        SetForceLookAtPlayer(true);
        float t = 0;
        while (!(t >= attackForceLookAtTime) && attacking) {
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime;
        }
        SetForceLookAtPlayer(false);
        fLATimerRunning = false;
    }
    public virtual void Attack() {
        // Does nothing while a restart from death is running.
        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "mainMenuFunctions"), "restartingFromDeath"))) return;
        if (mechanimArmSwinger && (bool)orcCombatBehaviour) {
            UnityRuntimeServices.Invoke(orcCombatBehaviour, "ResetIdleTriggers", new object[0], typeof(MonoBehaviour));
            if (shieldIsUp) ShieldDown();
        }
        if (isMage) {
            // On a mage's block breaker turn the spellcast replaces the attack. The countdown is
            // refilled only if the player is in sight, and otherwise it is just lowered.
            if (nextIsBlockBreaker) {
                if (PlayerInSight()) attacksUntilSpellcast = GetAttacksUntilSpellcast();
                StartCoroutine(StartSpellcast());
                return;
            } else attacksUntilSpellcast--;
        }
        // && binds first, so this is (orc and not sentry) or zombie or arm swinger. In a valid
        // waypoint area such an enemy drops the attack when the player isn't reachable, before
        // attacking is set.
        if (isOrc && !isSentry || isZombie || mechanimArmSwinger) if (waypointArea >= 0 && !PlayerReachable()) return;
        MaybeTellArmStop();
        StartCoroutine(StartARAMTimer());
        float time;
        time = default(float);
        StopSidestep();
        if (lungesWhenAttacking) StartCoroutine(LungeStep());
        attacking = true;
        // Branches on body kind: orcs, zombies and arm swingers here, and other shooters from the
        // else if below. Inside, shooters, then block breakers, then normal swings are chosen.
        if (isOrc || isZombie || mechanimArmSwinger) if (instance.enemyType.shooter) {
            animat.SetTrigger("StartShot");
            UnityRuntimeServices.Invoke(orcCombatBehaviour, "MechanimStartShot", new object[0], typeof(MonoBehaviour));
            rangedFX.StartChargedShot();
        } else if (nextIsBlockBreaker) {
            if (useMechanim) {
                time = instance.blockBreakerTime;
                SetNotAttackingAfterSeconds(time);
                StartCoroutine(StartForceLookAtTimer(time));
                // The ratio attack time over clip time, times GetAttackSpeedMulti, is turned into
                // the animator's attackSpeedMulti through SpeedToLength. A ratio of 1 sets 9.9.
                actualAnimParam = SpeedToLength(time / blockBreakerAnimationAttackTime * GetAttackSpeedMulti(), blockBreakerAnimationAttackTime, 0.01f * blockBreakerAnimationAttackTime, 10 * blockBreakerAnimationAttackTime, 0.01f, 10);
                animat.SetFloat("attackSpeedMulti", actualAnimParam);
                animat.SetTrigger("BlockBreaker");
            } else print("nextIsBlockBreaker == true , but also isOrc || isZombie || mechanimArmSwinger and not useMechanim LOL?");
        } else {
            float leftRate = 0.5f;
            // Chooses left either by alternating or with a 50% chance. An empty right hand forces
            // left, an empty left hand forces right, and with both empty right wins because it is
            // checked last.
            if (alternatingLeftRight) swingingLeft = !swungLeftLastTime; else swingingLeft = UnityEngine.Random.value < leftRate;
            if (!armedRight) swingingLeft = true;
            if (!armedLeft) swingingLeft = false;
            swungLeftLastTime = swingingLeft;
            if (useMechanim) {
                time = instance.attackTime;
                SetNotAttackingAfterSeconds(time);
                StartCoroutine(StartForceLookAtTimer(time));
                actualAnimParam = SpeedToLength(time / animationAttackTime * GetAttackSpeedMulti(), animationAttackTime, 0.01f * animationAttackTime, 10 * animationAttackTime, 0.01f, 10);
                animat.SetFloat("attackSpeedMulti", actualAnimParam);
                animat.SetBool("swingingLeft", swingingLeft);
                animat.SetTrigger("Attack");
            }
            if (mechanimArmSwinger) {
                time = instance.attackTime;
                // Passes the side, the speed of clip time over attackTime with the multiplier
                // clamped to 0.001 to 2.6, and attackSpeedSupermulti divided by 1.5. Example: clip
                // 1, attackTime 2, multiplier 1 gives 0.5.
                UnityRuntimeServices.Invoke(orcCombatBehaviour, "MechanimSwing", new object[] { swingingLeft, animationAttackTime / time * Mathf.Clamp(GetAttackSpeedMulti(), 0.001f, 2.6f), attackSpeedSupermulti / 1.5f }, typeof(MonoBehaviour));
            } else {
                UnityRuntimeServices.Invoke(orcCombatBehaviour, "StopAllCoroutines", new object[0], typeof(MonoBehaviour));
                // Draws the side again with the global orcLeftSwingRate, or 0.5 for zombies, after
                // swungLeftLastTime has already stored the earlier choice.
                leftRate = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(globalGameControls, "orcLeftSwingRate"));
                if (isZombie) leftRate = 0.5f;
                StartCoroutine(StartForceLookAtTimer(instance.attackTime * GetAttackSpeedMulti()));
                swingingLeft = UnityEngine.Random.value < leftRate;
                if (!swingingLeft) UnityRuntimeServices.Invoke(orcCombatBehaviour, "RandomizedRightSwing", new object[0], typeof(MonoBehaviour)); else UnityRuntimeServices.Invoke(orcCombatBehaviour, "RandomizedLeftSwing", new object[0], typeof(MonoBehaviour));
            }
        } else if (instance.enemyType.shooter) {
            if (useMechanim) animat.SetTrigger("Attack"); else UnityRuntimeServices.Invoke(anim, "SetPlayOneShot", new object[] { "attack", "idle" }, typeof(MonoBehaviour));
            // Aims at the player's position lowered by targetingDisplacement, captured now. The
            // shot leaves when FireOnCue sees rngdFireFrame.
            rngdTarget = player.transform.position;
            rngdTarget.y = rngdTarget.y - targetingDisplacement;
            StartCoroutine(FireOnCue(instance.enemyType.rngdFireFrame));
        } else {
            int fps;
            fps = default(int);
            // Nested ifs: block-breaker types that aren't blobs take this turn or the normal
            // branch below. Other non-blobs go to the next else, and blobs go to the last one.
            if (!isBlob) if (instance.enemyType.blockBreaker) if (nextIsBlockBreaker) {
                if (useMechanim) {
                    time = instance.blockBreakerTime;
                    SetNotAttackingAfterSeconds(time);
                    // A block breaker forces the look for only half its time.
                    StartCoroutine(StartForceLookAtTimer(time * 0.5f));
                    actualAnimParam = SpeedToLength(time / animationAttackTime * GetAttackSpeedMulti(), animationAttackTime, 0.01f * animationAttackTime, 10 * animationAttackTime, 0.01f, 10);
                    animat.SetFloat("attackSpeedMulti", actualAnimParam);
                    animat.SetTrigger("BlockBreaker");
                } else {
                    UnityRuntimeServices.Invoke(anim, "SetPlayOneShot", new object[] { "blockBreaker", "idle" }, typeof(MonoBehaviour));
                    PlaySoundAttackSpecial();
                    time = instance.blockBreakerTime;
                    // Without Mecanim, the legacy clip's rate is set to frames divided by attack
                    // time so it spans that time. Example: 12 frames over 0.5 seconds is 24 fps.
                    fps = (int)Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(anim, "activeAnimation"), "frames"), time)));
                    changeAnimSetFPS(fps);
                    StartCoroutine(SimpleMeleeOnCue(instance.enemyType.blockBreakerFrame));
                }
            } else if (useMechanim) {
                time = instance.attackTime;
                SetNotAttackingAfterSeconds(time);
                StartCoroutine(StartForceLookAtTimer(time));
                actualAnimParam = SpeedToLength(time / animationAttackTime * GetAttackSpeedMulti(), animationAttackTime, 0.01f * animationAttackTime, 10 * animationAttackTime, 0.01f, 10);
                animat.SetFloat("attackSpeedMulti", actualAnimParam);
                animat.SetTrigger("Attack");
            } else {
                UnityRuntimeServices.Invoke(anim, "SetPlayOneShot", new object[] { "attack", "idle" }, typeof(MonoBehaviour));
                time = instance.attackTime;
                fps = (int)Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(anim, "activeAnimation"), "frames"), time)));
                changeAnimSetFPS(fps);
                // Melee hits here are cued on rngdFireFrame, just as shots are.
                StartCoroutine(SimpleMeleeOnCue(instance.enemyType.rngdFireFrame));
            } else {
                if (useMechanim) {
                    time = instance.attackTime;
                    SetNotAttackingAfterSeconds(time);
                    StartCoroutine(StartForceLookAtTimer(time));
                    actualAnimParam = SpeedToLength(time / animationAttackTime * GetAttackSpeedMulti(), animationAttackTime, 0.01f * animationAttackTime, 10 * animationAttackTime, 0.01f, 10);
                    animat.SetFloat("attackSpeedMulti", actualAnimParam);
                    animat.SetTrigger("Attack");
                    // With Mecanim, pouncers also start PounceAttack.
                    if (pouncer) StartCoroutine(PounceAttack());
                } else UnityRuntimeServices.Invoke(anim, "SetPlayOneShot", new object[] { "attack", "idle" }, typeof(MonoBehaviour));
                // Pouncers skip the frame-rate change and the melee cue, so in this branch
                // PounceAttack is their only hit logic.
                if (!pouncer) {
                    time = instance.attackTime;
                    fps = (int)Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(anim, "activeAnimation"), "frames"), time)));
                    changeAnimSetFPS(fps);
                    StartCoroutine(SimpleMeleeOnCue(instance.enemyType.rngdFireFrame));
                }
            } else {
                if (useMechanim) {
                    time = instance.attackTime;
                    SetNotAttackingAfterSeconds(time);
                    actualAnimParam = SpeedToLength(time / animationAttackTime * GetAttackSpeedMulti(), animationAttackTime, 0.01f * animationAttackTime, 10 * animationAttackTime, 0.01f, 10);
                    animat.SetFloat("attackSpeedMulti", actualAnimParam);
                    animat.SetTrigger("Attack");
                } else UnityRuntimeServices.Invoke(anim, "SetPlayOneShot", new object[] { "attack", "idle" }, typeof(MonoBehaviour));
                StartCoroutine(SimpleMeleeOnCue(instance.enemyType.rngdFireFrame));
            }
        }
        // Only the legacy animation path needs the cued attack sound.
        if (!useMechanim) StartCoroutine(AttackSoundOnCue());
        MaybeTellArmStop();
    }
    public virtual float GetExtraDmgMulti() {
        return spellDamageMulti;
    }
    /// <summary>
    /// Product of the four factors. Example: 1.2 × 1 × 1 × 1.5 = 1.8.
    /// </summary>
    public virtual float GetAttackSpeedMulti() {
        return attackSpeedRageMulti * instance.speedMultiplier * spellAttackSpeedMulti * attackSpeedSupermulti;
    }
    public virtual float GetRageAttackIntervalMulti() {
        // At rage 0, or when attack-speed rage is off, this returns spellAttackSpeedMulti.
        // Otherwise it returns 1 minus the decrease per level times the level, clamped to 0.4 to
        // 1, without the spell factor. Example: 0.1 per level gives 0.7 at level 3 and 0.4 from
        // level 6 on.
        return rageLevel != 0 ? canAttackSpeedRage ? Mathf.Clamp(1 - aSRIntervalMultiDecreasePerLevel * rageLevel, 0.4f, 1) : spellAttackSpeedMulti : spellAttackSpeedMulti;
    }
    public virtual float GetMoveSpeedRageMulti() {
        // Example: 0.15 per level at level 2 gives 1.3. Level 0 or rage switched off gives 1.
        return canMoveSpeedRage ? 1 + mSRMultiPerLevel * rageLevel : 1;
    }
    public virtual System.Collections.IEnumerator DoRageUpSound() {
        // Pitch rises 0.1 per rage level from 0.7, so level 3 plays at 1.0. It waits the clip's
        // length and then restores pitch 1.
        vocalsAudioSource.pitch = 0.7f + rageLevel * 0.1f;
        vocalsAudioSource.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "rageUp"));
        yield return new WaitForSeconds(RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "rageUp"), "length")));
        vocalsAudioSource.pitch = 1;
    }
}
