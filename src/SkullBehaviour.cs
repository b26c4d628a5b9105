/*
 * Runs a flying skull enemy through a wait, move and attack cycle driven by Update. A wait timer
 * counts up to maxWait, and then StopWait picks a destination. MoveTo stores that destination,
 * MoveTowards steps the CharacterController toward it, and EndMove starts the next wait. The
 * isStuka, isRanged, isBomber and isReloader flags choose how Attack behaves. Attacks spend
 * charges through AddCharges, which sends a reloader to its station, or into useless mode, when it
 * runs dry. Start has to run first, because it fills instance, player, reloadStation, room and the
 * movement bounds.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;

using UnityEngine;
using UnityScript.Lang;
using Random = UnityEngine.Random;

[Serializable]
public class SkullBehaviour : MonoBehaviour
{
    /// <summary>
    /// Shots or dives left. AddCharges spends and refills it, and reaching zero sends a reloader to
    /// reload or into useless mode.
    /// </summary>
    public int charges = 3;

    public int maxCharges = 3;

    public GameObject stukaPlayerHitParticlesPrefab;

    public GameObject projectilePrefab;

    public GameObject[] deathParticlePrefabs;

    public Animator animat;

    public GameObject meleeCollider;

    public bool isReloader;

    public bool isRanged;

    public bool isStuka;

    public bool isBomber;

    /// <summary>
    /// Values 0, 1, 2 and 3 ask SpawnProjectile for 1, 3, 5 and 12 projectiles, and any other value
    /// gives 1.
    /// </summary>
    public int projectilePattern;

    public GameObject reloadStation;

    public EnemyInstance instance;

    public EnemyGeneralBehaviour eGB;

    private CharacterController charCont;

    private GlobalGameControls gGC;

    private Transform player;

    public AudioSource loopAudio;

    public AudioSource otherAudio;

    public Transform muzzleTransform;

    public ParticleSystem backingParticles;

    private Room room;

    /// <summary>
    /// Set only by UselessModeEngage and never cleared in this class. While it is set, Update skips
    /// aggro and attack starts, Attack returns at once, and destinations sit 50 units lower.
    /// </summary>
    private bool uselessMode;

    private bool moving;

    private UnityEngine.Vector3 currentDestination;

    private bool reloading;

    private float attackTimer;

    private bool attacking;

    /// <summary>
    /// Box the skull picks destinations inside. Start builds it from the room, or around the spawn
    /// point when there is no room.
    /// </summary>
    private UnityEngine.Bounds mBounds;

    /// <summary>
    /// Seconds spent waiting so far. A value of -1 means not waiting, and 0 or more makes Update
    /// count up toward maxWait.
    /// </summary>
    private float waiting = -1f;

    private float maxWait = 1f;

    private int safetyDistance = 20;

    /// <summary>
    /// MoveTo copies safetyDistance into this, or lowers it to 5 for a bomber with charges left,
    /// and MoveTowards stops once within it.
    /// </summary>
    private int safetyDistanceActual = 20;

    /// <summary>
    /// Set when a dive has spent the last charge, so that the next StopWait backs off instead of
    /// wandering.
    /// </summary>
    private bool justStukaed;

    private float extraSpeedMulti = 1f;

    /// <summary>
    /// Re-entry guard for SpawnProjectile.
    /// </summary>
    private bool spawningProjectiles;

    /// <summary>
    /// Set by every refill and cleared by EndMove or StopWait. While it is set, a bomber skips its
    /// drop and StopWait backs off.
    /// </summary>
    private bool justReloaded;

    public virtual void Start()
    {
        instance = eGB.instance;
        charCont = (CharacterController)GetComponent(typeof(CharacterController));
        gGC = (GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls));
        player = GameObject.Find("Player").transform;
        // Both lookups are dynamic calls on worldFunctions with this position, and their results
        // are coerced to GameObject and Room.
        reloadStation = (GameObject)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(gGC.worldFunctions, "GetMyReloadStation", new object[] { transform.position }, typeof(MonoBehaviour)), typeof(GameObject));
        room = (Room)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(gGC.worldFunctions, "GetMyRoom", new object[] { transform.position }, typeof(MonoBehaviour)), typeof(Room));
        // Without a room there are no room bounds, so a box half a cell wide around the spawn
        // point keeps movement local.
        if (RuntimeServices.EqualityOperator(room, null))
        {
            print(RuntimeServices.op_Addition(gameObject.name, " couldn't set movement bounds, because not in a room! Setting emergency bounds..."));
            SetEmergencyBounds();
        }
        else
        {
            SetBounds(room, gGC.dungeonOrigin.position);
        }

        Debug.DrawLine(mBounds.min, mBounds.max, Color.green, 100);
        // A random first wait between 0 and maxWait staggers skulls that start at the same time.
        FirstWait();
    }

    public virtual void FirstWait()
    {
        waiting = Random.Range(0f, maxWait);
    }

    public virtual void Update()
    {
        // Movement and the wait countdown run before the useless check, so a useless skull keeps
        // wandering.
        if (moving)
        {
            MoveTowards(currentDestination);
        }
        else if (waiting >= 0)
        {
            waiting += Time.deltaTime;
            if (waiting > maxWait)
            {
                StopWait();
            }
        }

        if (uselessMode)
            return;

        // On first sight the group is aggroed, and the attack timer starts at 0.75 to 0.95 of
        // attackInterval. The first attack therefore comes after 0.05 to 0.25 of an interval.
        if (instance.aggro == 0 && eGB.PlayerInSight())
        {
            eGB.GroupAggro();
            eGB.Aggro();
            attackTimer = ((0.85f + Random.Range(-0.1f, 0.1f)) * instance.attackInterval);
        }

        if (attacking)
            return;

        if (!reloading)
        {
            // Attacks start here only at aggro 10. Bombers never start attacks here; StopWait
            // attacks for them while they hold charges.
            if (instance.aggro != 10)
            {
                return;
            }

            if (isBomber)
            {
                return;
            }

            // Once the timer reaches the interval, an Attack starts. Attack resets the timer only
            // after passing its early exits, so a blocked attempt is retried on the next frame.
            if (!(attackTimer < instance.attackInterval))
            {
                StartCoroutine(Attack());
            }
            else
            {
                attackTimer += Time.deltaTime;
            }
        }
        else if (isReloader && charges == 0 && !reloadStation.CompareTag("rldSttn"))
        {
            UselessModeEngage();
        }
    }

    /// <summary>
    /// The box is centred on the room's middle cell: originX 4 with sizeX 5 gives x floor(6.5) = 6.
    /// It is sizeX minus 0.25 cells wide, scaled by boxSize and offset from the dungeon origin. Its
    /// height is room.height minus 1, raised 0.5 in master rooms, and lowered 0.5 with a thin 0.1
    /// box in mini mazes.
    /// </summary>
    public virtual void SetBounds(Room room, UnityEngine.Vector3 dungeonOrigin)
    {
        float mY = room.height - 1;
        float mH = 0.7f;
        if (room.detailType.architectureType == ArchitectureType.MasterRoom)
        {
            mY += 0.5f;
        }
        if (room.detailType.architectureType == ArchitectureType.MiniMaze)
        {
            mY -= 0.5f;
            mH = 0.1f;
        }
        mBounds = new UnityEngine.Bounds(dungeonOrigin + new UnityEngine.Vector3((float)Mathf.FloorToInt(room.originX + UnityBuiltins.parseFloat(room.sizeX) / 2f), mY, (float)Mathf.FloorToInt(room.originY + UnityBuiltins.parseFloat(room.sizeY) / 2f)) * gGC.boxSize, (new UnityEngine.Vector3(UnityBuiltins.parseFloat(room.sizeX) - 0.25f, mH, UnityBuiltins.parseFloat(room.sizeY) - 0.25f)) * gGC.boxSize);
    }

    public virtual void SetEmergencyBounds()
    {
        mBounds = new UnityEngine.Bounds(transform.position, (new UnityEngine.Vector3(0.5f, 0.5f, 0.5f)) * gGC.boxSize);
    }

    /// <summary>
    /// The step is extraSpeedMulti times the enemy's total speed per second. The move ends when the
    /// skull arrives within safetyDistanceActual, or when the controller reports zero velocity
    /// after a step, meaning it is blocked.
    /// </summary>
    public virtual void MoveTowards(UnityEngine.Vector3 position)
    {
        if (!((transform.position - position).sqrMagnitude < Mathf.Pow(safetyDistanceActual, 2)))
        {
            if (!attacking && !eGB.takingHit)
            {
                // The idle trigger is set on every moving frame unless an attack or hit animation
                // owns the animator.
                animat.SetTrigger("GoBackToIdle");
            }
            charCont.Move(((extraSpeedMulti * eGB.GetMovementSpeedTotal()) * (position - transform.position).normalized) * Time.deltaTime);
            if (charCont.velocity.sqrMagnitude == 0)
            {
                EndMove();
            }
        }
        else
        {
            EndMove();
        }
    }

    public virtual void EndMove()
    {
        bool move = false;
        loopAudio.pitch = 1f;
        // A dive that spent the last charge is ended here. The skull refills if it is ranged, then
        // coasts 30 units straight ahead at half speed; this is the only path that leaves moving
        // true.
        if (attacking && isStuka && charges <= 0)
        {
            StopAttack();
            justStukaed = true;
            if (isRanged)
            {
                AddCharges(maxCharges);
            }
            MoveTo(transform.TransformPoint(UnityEngine.Vector3.forward * 30f), 0.5f);
            move = true;
        }
        else
        {
            if (!eGB.takingHit && !eGB.beingKnockedBack)
            {
                animat.SetTrigger("GoBackToIdle");
            }

            // Arriving while reloading means the skull has reached the station. Otherwise any
            // justReloaded flag left from the last refill is cleared.
            if (reloading)
            {
                Reload();
            }
            else if (justReloaded)
            {
                justReloaded = false;
            }
        }

        moving = move;
        // Every path restarts the wait. While moving is still true, Update ignores the timer until
        // the next EndMove.
        StartWait();
    }

    public virtual void MoveTo(UnityEngine.Vector3 dest, float speedMulti)
    {
        currentDestination = dest;
        moving = true;
        safetyDistanceActual = safetyDistance;
        if (isBomber && charges > 0)
        {
            safetyDistanceActual = 5;
        }
        // The speed multiplier is scaled by atkTimeMulti, clamped to 0.5 to 1.5. For example,
        // speedMulti 1 with atkTimeMulti 2 gives 1.5, and speedMulti 5 with 0.3 gives 2.5.
        extraSpeedMulti = speedMulti * Mathf.Clamp(instance.atkTimeMulti, 0.5f, 1.5f);
        transform.LookAt(dest);
        // Cancels any wait so that Update only moves.
        waiting = -1;
    }

    /// <summary>
    /// Pushes the skull along dir by distance over time seconds; 50 units in 0.3 s is about 167
    /// units per second. A knockback or hit abandons the push without StopWait, and finishing it
    /// calls StopWait to choose the next move.
    /// </summary>
    public virtual IEnumerator Scoot(UnityEngine.Vector3 dir, float distance, float time)
    {
        attacking = false;
        eGB.SetAttackBoxActive(false);
        moving = false;
        float speed = distance / time;
        float t = 0;

        while (t < time)
        {
            if (eGB.beingKnockedBack || eGB.takingHit)
            {
                yield break;
            }

            charCont.Move(((dir * speed) * Time.deltaTime));
            yield return new UnityEngine.WaitForEndOfFrame();
            t += Time.deltaTime;
        }

        StopWait();
    }

    public virtual void Die()
    {
        int dropCount = default(int);
        UnityEngine.GameObject particles = null;
        // An empty ranged or bomber skull spawns only the first death prefab, and any other skull
        // spawns the first two. The array needs at least two entries.
        if ((isRanged && charges <= 0) || (isBomber && charges <= 0))
        {
            dropCount = 1;
        }
        else
        {
            dropCount = 2;
        }

        for (int i = 0; i < dropCount; i++)
        {
            particles = (GameObject)Instantiate(deathParticlePrefabs[i], transform.position, Quaternion.identity);
            particles.transform.parent = transform.parent;
        }

        eGB.DropLoot();
        eGB.SetArrayIndex();
        // The death pose is copied to the world marker before the object is destroyed.
        instance.worldNMEMarker.position = transform.position;
        instance.worldNMEMarker.eulerAngles = transform.eulerAngles;
        instance.worldNMEMarker.dead = true;
        instance.worldNMEMarker.headless = false;
        Destroy(gameObject);
    }

    public virtual UnityEngine.Vector3 GetRandomDestination()
    {
        UnityEngine.Vector3 destination;
        // While reloading, the destination is the station. In useless mode this clears reloading,
        // while a useless reloader that is not reloading sets it, so its moves alternate between
        // the station and elsewhere.
        if (reloading)
        {
            if (uselessMode)
            {
                reloading = false;
            }
            destination = reloadStation.transform.position;
        }
        else
        {
            if (uselessMode && isReloader)
            {
                reloading = true;
            }
            
            destination = default(UnityEngine.Vector3);
            Vector3 madeUpVector = Vector3.forward;
            Vector3 dirToPlayer;
            Vector3 tempPlayerPos;
            // Aims for a point across the room from the player. dirToPlayer runs from the player's
            // floor position to the bounds centre, madeUpVector becomes a perpendicular unit
            // vector scaled by a random integer from -200 to 199 and offset from the centre, and
            // the destination lies 300 units from the player toward that point. It is clamped to
            // the bounds at a random height.
            if (isRanged)
            {
                tempPlayerPos = new Vector3(mBounds.center.x, mBounds.min.y, mBounds.center.z);
                Vector3 temp = new Vector3(player.position.x, mBounds.min.y, player.position.z);
                dirToPlayer = tempPlayerPos - temp;
                Vector3.OrthoNormalize(ref dirToPlayer, ref madeUpVector);
                madeUpVector *= Random.Range(-200, 200);
                madeUpVector += tempPlayerPos;
                temp += (madeUpVector - temp).normalized * 300f;
                temp.x = Mathf.Clamp(temp.x, mBounds.min.x, mBounds.max.x);
                temp.y = Random.Range(mBounds.min.y, mBounds.max.y);
                temp.z = Mathf.Clamp(temp.z, mBounds.min.z, mBounds.max.z);
                if (uselessMode)
                {
                    // Fifty units below min.y takes a useless skull out of the normal height band.
                    temp.y -= 50;
                }

                destination = temp;
            }
            else if (isBomber)
            {
                // A random point in the bounds supplies the height. Its x and z come from a
                // grid-snapped copy in useless mode, or from GetBomberTarget for the room
                // otherwise.
                Vector3 temp = new UnityEngine.Vector3(Random.Range(UnityBuiltins.parseFloat(mBounds.min.x), UnityBuiltins.parseFloat(mBounds.max.x)), Random.Range(UnityBuiltins.parseFloat(mBounds.min.y), UnityBuiltins.parseFloat(mBounds.max.y)), Random.Range(UnityBuiltins.parseFloat(mBounds.min.z), UnityBuiltins.parseFloat(mBounds.max.z)));
                if (uselessMode)
                {
                    var rand = UnityRuntimeServices.Invoke(gGC.worldFunctions, "GetSnappedToGrid", new object[] { temp }, typeof(MonoBehaviour));
                    temp.x = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(rand, "x"));
                    temp.z = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(rand, "z"));
                    temp.y -= 50;
                }
                else
                {
                    var rand = UnityRuntimeServices.Invoke(gGC.worldFunctions, "GetBomberTarget", new object[] { room }, typeof(MonoBehaviour));
                    temp.x = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(rand, "x"));
                    temp.z = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(rand, "z"));
                }

                destination = temp;
            }
            else
            {
                Vector3 temp = new UnityEngine.Vector3(Random.Range(UnityBuiltins.parseFloat(mBounds.min.x), UnityBuiltins.parseFloat(mBounds.max.x)), Random.Range(UnityBuiltins.parseFloat(mBounds.min.y), UnityBuiltins.parseFloat(mBounds.max.y)), Random.Range(UnityBuiltins.parseFloat(mBounds.min.z), UnityBuiltins.parseFloat(mBounds.max.z)));
                destination = temp;
            }
        }

        return destination;
    }

    public virtual UnityEngine.Vector3 GetDestinationBackUp()
    {
        UnityEngine.Vector3 temp = default(UnityEngine.Vector3);
        // Starts at the player's floor position and moves up to 100 units toward the bounds
        // centre.
        temp = new UnityEngine.Vector3(player.position.x, mBounds.min.y, player.position.z);
        temp = UnityEngine.Vector3.MoveTowards(temp, mBounds.center, 100f);
        // Only in a room with combo partners, and only when Raycast from the skull, with this
        // point passed as the direction, hits within 16384 units, is the retreat point rebuilt.
        if (!(room == null) && room.comboPartners.length > 0 && Physics.Raycast(transform.position, temp, 16384))
        {
            // The skull's position is clamped into the bounds and pushed 100 more units along that
            // offset. A skull already inside the bounds gives a zero offset and stays where it is.
            temp = new UnityEngine.Vector3(Mathf.Clamp(transform.position.x, mBounds.min.x, mBounds.max.x), Mathf.Clamp(transform.position.y, mBounds.min.y, mBounds.max.y), Mathf.Clamp(transform.position.z, mBounds.min.z, mBounds.max.z));
            temp += (temp - transform.position).normalized * 100f;
            if (Physics.Raycast(transform.position, temp, 16384))
            {
                // If the second ray also hits, the point is pulled up to 150 units toward the
                // centre.
                temp = UnityEngine.Vector3.MoveTowards(temp, mBounds.center, 150f);
            }
        }

        return temp;
    }

    public virtual IEnumerator Attack()
    {
        // No attack starts while moving, being hit, already attacking or in useless mode.
        if (moving)
            yield break;

        if (eGB.takingHit)
            yield break;

        if (attacking)
            yield break;

        if (uselessMode)
            yield break;

        animat.ResetTrigger("Attack");
        animat.ResetTrigger("GoBackToIdle");
        waiting = -1;
        attackTimer = 0;
        float t = 0;
        attacking = true;
        // An empty stuka dives. It checks reachability, plays the attack animation and sound, and
        // winds up for one second. It then flies at 5 times speed at the player's position with
        // the attack box on, and EndMove finishes the dive.
        if (isStuka && charges <= 0)
        {
            if (!eGB.PlayerReachable())
            {
                attacking = false;
                StopWait();
                yield break;
            }

            animat.SetTrigger("Attack");
            otherAudio.PlayOneShot(instance.enemyType.attackSounds[0]);
            transform.LookAt(player);
            while (t < 1f)
            {
                // TakeHit, StopAttack, BreakAttack, DealMeleeDamage and Scoot clear attacking,
                // which ends the wind-up without a dive.
                if (!attacking)
                {
                    yield break;
                }

                t += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            loopAudio.pitch = 1.1f;
            MoveTo(player.position, 5f);
            eGB.SetAttackBoxActive(true);
        }
        else if (isBomber)
        {
            // A bomber drops one bomb per call and spends a charge. An empty reloader, or a bomber
            // right after a refill, picks a new move instead.
            if ((isReloader && charges == 0) || justReloaded)
            {
                attacking = false;
                StopWait();
                yield break;
            }

            SpawnProjectile(true);
            otherAudio.PlayOneShot(instance.enemyType.attackSounds[0]);
            attacking = false;
            AddCharges(-1);
        }
        else if (isRanged)
        {
            // A ranged shot needs line of sight and a charge. After the one-second Shoot wind-up
            // it fires, spends a charge and starts a new wait.
            if (!eGB.PlayerInSight())
            {
                attacking = false;
                StopWait();
                yield break;
            }

            if (isReloader && charges == 0)
            {
                attacking = false;
                StopWait();
                yield break;
            }

            transform.LookAt(((UnityEngine.Component)player).transform);
            otherAudio.PlayOneShot(instance.enemyType.attackSounds[1]);
            animat.SetTrigger("Shoot");
            while (t < 1f)
            {
                if (!attacking)
                {
                    yield break;
                }

                t += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            SpawnProjectile(false);
            AddCharges(-1);
            attacking = false;
            StartWait();
        }
    }

    public virtual void StopAttack()
    {
        attacking = false;
        eGB.SetAttackBoxActive(false);
        animat.SetTrigger("GoBackToIdle");
    }

    public virtual void DealMeleeDamage()
    {
        attacking = false;
        moving = false;
        animat.SetTrigger("GoBackToIdle");

        // The hit particles spawn at the main camera, rotated to face from the player toward the
        // skull. The skull is then knocked back 50 units over 0.3 s.
        Instantiate(stukaPlayerHitParticlesPrefab, Camera.main.transform.position, Quaternion.LookRotation(transform.position - player.position));
        StartCoroutine(Scoot(-transform.forward, 50, 0.3f));
        //break attack, then push back a bit
    }

    public virtual void TakeHit()
    {
        // Cuts off any attack and the sound playing now, picks a random damage sound from the full
        // array, and restarts the wait.
        attacking = false;
        eGB.SetAttackBoxActive(false);
        if (otherAudio.isPlaying)
        {
            otherAudio.Stop();
        }

        otherAudio.PlayOneShot(instance.enemyType.damageSounds[Random.Range(0, instance.enemyType.damageSounds.Length)]);
        StartWait();
    }

    public virtual void SpawnProjectile(bool isBomb)
    {
        if (spawningProjectiles)
            return;

        spawningProjectiles = true;
        UnityEngine.Vector3 spawnPosition = default(UnityEngine.Vector3);
        UnityEngine.Quaternion projSpawnRot = default(UnityEngine.Quaternion);
        if (isBomb)
        {
            // Bombs spawn 17.9 units below the skull, and shots spawn at the muzzle.
            spawnPosition = transform.position + UnityEngine.Vector3.down * 17.9f;
            projSpawnRot = transform.rotation;
        }
        else
        {
            spawnPosition = muzzleTransform.position;
            projSpawnRot = transform.rotation;
        }

        NMEProjectilePayload payload = default(NMEProjectilePayload);
        DmgData data = default(DmgData);
        GameObject[] projectiles = null;
        int spawnCount = 1;
        int projPat = projectilePattern;
        if (projPat == 0)
        {
            spawnCount = 1;
        }
        else if (projPat == 1)
        {
            spawnCount = 3;
        }
        else if (projPat == 2)
        {
            spawnCount = 5;
        }
        else if (projPat == 3)
        {
            spawnCount = 12;
        }

        projectiles = new GameObject[spawnCount];
        // Offsets accumulate along transform.right. With a coneWidth of 10, pattern 2 spawns at 0,
        // 10, 0, 20 and 0, turned 0, 20, -20, 40 and -40 degrees. The loop stops at nine, the
        // length of both tables, so pattern 3 fills only nine of its twelve slots.
        float[] progSpawnMultis = new float[] { 0, 1, -1, 2, -2, 3, -3, 4, -4 };
        float[] rotAngles = new float[] { 0, 20, -20, 40, -40, 60, -60, 80, -80 };
        float coneWidth = 10f;

        for (int i = 0; i < spawnCount && i < progSpawnMultis.Length && i < rotAngles.Length; i++)
        {
            spawnPosition += (transform.right * progSpawnMultis[i]) * coneWidth;
            projectiles[i] = (GameObject)Instantiate(projectilePrefab, spawnPosition, projSpawnRot);
            projectiles[i].transform.parent = transform.parent;
            projectiles[i].transform.Rotate(new UnityEngine.Vector3(0f, rotAngles[i], 0f));
            if (!isBomb)
            {
                payload = (NMEProjectilePayload)projectiles[i].GetComponent(typeof(NMEProjectilePayload));
                data = new DmgData();
                data.dmg = new float[1];
                data.dmg[0] = instance.baseDmg;
                data.crit = new bool[1];
                data.type = new int[1];
                data.type[0] = instance.enemyType.rngdDmgTyp;
                // A roll below critChance crits and multiplies the damage by critMultiplier, so a
                // critChance of 0.2 crits about one shot in five.
                if (!(Random.Range(0, 1f) >= instance.critChance))
                {
                    data.crit[0] = true;
                    data.dmg[0] = data.dmg[0] * instance.enemyType.critMultiplier;
                }

                payload.dmgData = data;
                // The shot's speed is attackTime, applied along its rotated forward axis.
                projectiles[i].rigidbody.velocity = projectiles[i].transform.forward * instance.attackTime;
            }
            else
            {
                ((SkullAcidBomb)projectiles[i].GetComponent(typeof(SkullAcidBomb))).worldFunctions = (WorldFunctions)gGC.worldFunctions;
            }
        }

        spawningProjectiles = false;
    }

    /// <summary>
    /// Cancels the attack and the move, then restarts the wait so the cycle resumes after maxWait.
    /// </summary>
    public virtual void BreakAttack()
    {
        attacking = false;
        moving = false;
        eGB.SetAttackBoxActive(false);
        StartWait();
    }

    public virtual void StartWait()
    {
        waiting = 0;
    }

    public virtual void StopWait()
    {
        // While the skull is knocked back or hit, the wait timer is left above maxWait, so Update
        // retries on every frame.
        if (eGB.beingKnockedBack || eGB.takingHit)
        {
            return;
        }

        waiting = -1;
        // During an attack only the wait is cleared.
        if (attacking)
        {
            return;
        }

        // After a dive or a refill, the skull backs off to GetDestinationBackUp and stops any
        // attack sound.
        if (justStukaed || justReloaded)
        {
            if (otherAudio.isPlaying)
            {
                otherAudio.Stop();
            }

            justReloaded = false;
            justStukaed = false;
            MoveTo(GetDestinationBackUp(), 1f);
        }
        else
        {
            // A bomber with charges drops a bomb and then moves on at once. In useless mode the
            // skull wanders at double speed.
            if (isBomber && charges > 0)
            {
                StartCoroutine(Attack());
            }

            if (uselessMode)
            {
                MoveTo(GetRandomDestination(), 2f);
            }
            else
            {
                MoveTo(GetRandomDestination(), 1f);
            }
        }
    }

    public virtual void UselessModeEngage()
    {
        // Attacks stop for good, the backing particles are hidden and hP becomes 4.
        uselessMode = true;
        backingParticles.gameObject.SetActive(false);
        instance.hP = 4;
    }

    public virtual void Reload()
    {
        // Runs when the skull reaches the station. A station without the tag makes the skull
        // useless with a 0.3 s wait between moves; otherwise the station's reloadFX plays and the
        // charges refill to maxCharges.
        if (!reloadStation.CompareTag("rldSttn"))
        {
            UselessModeEngage();
            maxWait = 0.3f;
        }
        else
        {
            ((ParticleSystem)reloadStation.transform.Find("reloadFX").GetComponent(typeof(ParticleSystem))).Play();
            AddCharges(maxCharges);
        }
    }

    public virtual void AddCharges(int amount)
    {
        charges += amount;
        // A refill plays the particles, ends reloading and sets justReloaded, so the next StopWait
        // backs off.
        if (amount > 0)
        {
            backingParticles.Play();
            reloading = false;
            justReloaded = true;
        }
        else
        {
            // With no reloadStation object, the spend is undone unless the skull is both ranged
            // and stuka.
            if (!reloadStation)
            {
                if (!isRanged || !isStuka)
                {
                    charges -= amount;
                    return;
                }
            }

            // A reloader reaching zero, for example with 1 charge spending 1, sets reloading when
            // its station keeps the tag. The next destination is then the station, and Update
            // stops starting attacks.
            if (charges <= 0)
            {
                if (isReloader)
                {
                    backingParticles.Stop();
                    if (reloadStation.CompareTag("rldSttn"))
                    {
                        reloading = true;
                    }
                    else
                    {
                        UselessModeEngage();
                    }
                }
            }
        }
    }

    public virtual void Main()
    {
    }
}
