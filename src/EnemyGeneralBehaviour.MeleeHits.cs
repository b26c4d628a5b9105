/*
 * Resolves a player's melee strike on this enemy, in normal and headshot forms, and supplies the
 * helpers those two paths share. A hit reads damage components from characterData, scales them,
 * and subtracts them from HP. It then rolls freeze or burn per component and shows floating
 * numbers at the head's screen position. Last it either kills the enemy or applies sideways
 * knockback and a hit animation, then runs on-hit procs and lifesteal. hitCounter and armMove's
 * hitSomeoneThisSwing are the shared state that keep a single swing from being handled twice or
 * chaining twice.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class EnemyGeneralBehaviour : MonoBehaviour
{
    public virtual void  DoExtraordinaryParry(global::UnityEngine.Vector3  pos)
    {
        // Unity's bool conversion is false for a null or destroyed component, so the parry is
        // passed on only while the block collider script is still alive.
        if (!(bool) blockCollScript) return;
        blockCollScript.DoExtraordinaryParry(pos);
    }

    /// <summary>
    /// Returns a damage multiplier of 1 unless the player is standing still or walking (not holding
    /// Run) and this enemy's aggro is under 10. In that case it returns the character's stealth
    /// multiplier, starts aggro and shows a "SNEAK ATTACK" label.
    /// </summary>
    public virtual global::System.Single  StealthHitModifier()
    {
        var  multiplier = 1;
        // The velocity threshold compares squared speed, so 0.1 corresponds to a speed of about
        // 0.316.
        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "characterMotor"), "movement"), "velocity"), "sqrMagnitude"), 0.1f)) || !Input.GetButton("Run"))
        {
            // Starting aggro here means a second sneak attack only pays out if aggro has not
            // reached 10 since.
            if (instance.aggro < 10)
            {
                multiplier = RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(characterData, "GetStealthHitMulti", new object[] {}, typeof(MonoBehaviour)));
                StartCoroutine_Auto(StartAggro());
                var  position = GetScreenTextOrigin();
                // Raised by 8% of the screen height above the head so it does not overlap the
                // damage numbers.
                UnityRuntimeServices.Invoke(messageText, "SpawnRisingText", new object[] {new Vector2(position.x, position.y + Screen.height*0.08f), "SNEAK ATTACK", 1, false, 80}, typeof(MonoBehaviour));
            }
        }

        return multiplier;
    }

    /// <summary>
    /// Sets how long the enemy stays in hit recovery, scaled from the enemy type's base
    /// hitRecovery. With ss set a melee hit always doubles it; otherwise the player's melee or
    /// ranged speed is the factor, e.g. melee speed 0.8 s and hitRecovery 1.5 give 1.2.
    /// </summary>
    public virtual void  SetCurrentHitRecovery(global::System.Boolean  melee, global::System.Boolean  ss)
    {
        if (melee)
        {
            if (ss) { currentHitRecovery = 2*instance.hitRecovery; }
            else    { currentHitRecovery = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.Invoke(characterData, "GetMeleeSpeedInSeconds", new object[] {}, typeof(MonoBehaviour)), instance.hitRecovery)); }
        }
        else
        { currentHitRecovery = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.Invoke(characterData, "GetRangedSpeed", new object[] {}, typeof(MonoBehaviour)), instance.hitRecovery)); }
    }

    /// <summary>
    /// Reactions shared by every hit type: a skull takes its own hit, a mage loses its spell, and a
    /// shield bearer lowers its shield.
    /// </summary>
    public virtual void  DoGeneralTakeHitStuff()
    {
        if (isSkull) skullBehaviour.TakeHit();
        if (isMage) StopSpellcast();
        if (shieldBearer) ShieldDown();
    }

    public virtual void  DoTakeMeleeHitStuff()
    {
        // Marks the current swing as having connected; DoChanceOnHitProcsMelee reads this flag, so
        // it must be set only after the procs run.
        RuntimeServices.SetProperty(armMove, "hitSomeoneThisSwing", true);
    }

    /// <summary>
    /// Headshot variant of TakeMeleeHit: each damage component is multiplied by the character's
    /// headshot multiplier, and a killing blow may decapitate.
    /// </summary>
    public virtual void  TakeMeleeHeadshot(global::UnityEngine.Vector3  position)
    {
        // hitCounter is incremented at the end of a handled hit, so any further call does nothing
        // until hitCounter is set back to zero; a dying enemy takes no hits.
        if (hitCounter == 0 && !(dying))
        {
            StopSidestep();
            DoGeneralTakeHitStuff();
            // A parrier drops its parry unless it is both ignoring the hit and mid-attack.
            if (instance.enemyType.parrier)
                if (!(ignoringHit) || !(attacking))
                {
                    StopParry();
                    UnityRuntimeServices.Invoke(orcCombatBehaviour, "StopParry", new object[] {}, typeof(MonoBehaviour));
                }

            // Restarting the timer before setting the recovery length begins a fresh recovery for
            // this hit.
            hitRecoveryTimer = 0;
            SetCurrentHitRecovery(true, false);
            DmgData dmgData = default(DmgData);
            var  rawDmg = UnityRuntimeServices.Invoke(characterData, "GetMeleeDmg", new object[] {}, typeof(MonoBehaviour));
            // The value comes back untyped through dynamic dispatch and is coerced so the cast to
            // DmgData succeeds.
            if (!((rawDmg) is DmgData)) rawDmg =  RuntimeServices.Coerce( rawDmg, typeof(DmgData));
            dmgData = (DmgData) rawDmg;
            // Called before StealthHitModifier, which may start aggro.
            SetArrayIndex();
            var  stealthHitModifier = StealthHitModifier();
            for (int i = 0; i < dmgData.dmg.Length; i++)
            {
                // Scaled values are written back into dmgData, so the text, lifesteal and chain
                // lightning below all see headshot and stealth damage. For example, 10 base,
                // multiplier 2 and stealth 3 give 60.
                dmgData.dmg[i] = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", dmgData.dmg[i], UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "meleeHeadshotMultiplier")));
                dmgData.dmg[i] = dmgData.dmg[i]*stealthHitModifier;
                AddHP(-dmgData.dmg[i]);
                // Type 5 components roll freeze and type 3 components roll burn, once per
                // component with the character's chances; other types only deal damage.
                if (dmgData.type[i] == 5)
                {
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityRuntimeServices.Invoke(characterData, "GetFreezeChance", new object[] {}, typeof(MonoBehaviour)))))
                        Freeze();
                }
                else if (dmgData.type[i] == 3)
                {
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityRuntimeServices.Invoke(characterData, "GetBurnChance", new object[] {}, typeof(MonoBehaviour)))))
                        SetOnFire(
                            RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(characterData, "GetBurnDuration", new object[] {}, typeof(MonoBehaviour))),
                            RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(characterData, "GetBurnDmgMelee", new object[] {}, typeof(MonoBehaviour))));
                }
            }

            var  textOrigin = GetScreenTextOrigin();
            // "FACE!" marks the headshot; the first component's number uses two decimals here,
            // while the extra components use one.
            UnityRuntimeServices.Invoke(messageText, "SpawnRisingText", new object[] {new Vector2(textOrigin.x, textOrigin.y), "FACE!", 1, true, 50}, typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke(messageText, "SpawnJumpingText", new object[] {new Vector2(textOrigin.x, textOrigin.y), 0.001f, dmgData.dmg[0].ToString("#0.00"), 1, dmgData.crit[0], 120}, typeof(MonoBehaviour));
            // Extra components appear only when positive, stacked one tenth of the screen height
            // apart. Screen.height is an int, so the step is truncated, e.g. 1080 gives 108
            // pixels.
            if (dmgData.dmg.Length > 1)
            {
                if (!(dmgData.dmg[1] <= 0)) UnityRuntimeServices.Invoke(messageText, "SpawnJumpingText", new object[] {new Vector2(textOrigin.x, textOrigin.y - Screen.height/10), 0.001f, dmgData.dmg[1].ToString("#0.0"), 3, dmgData.crit[1], 120}, typeof(MonoBehaviour));
                if (dmgData.dmg.Length > 2 && !(dmgData.dmg[2] <= 0)) UnityRuntimeServices.Invoke(messageText, "SpawnJumpingText", new object[] {new Vector2(textOrigin.x, textOrigin.y + Screen.height/10), 0.001f, dmgData.dmg[2].ToString("#0.0"), 4, dmgData.crit[2], 120}, typeof(MonoBehaviour));
                if (dmgData.dmg.Length > 3 && !(dmgData.dmg[3] <= 0)) UnityRuntimeServices.Invoke(messageText, "SpawnJumpingText", new object[] {new Vector2(textOrigin.x, textOrigin.y + Screen.height/10*2), 0.001f, dmgData.dmg[3].ToString("#0.0"), 5, dmgData.crit[3], 120}, typeof(MonoBehaviour));
            }

            var  knockback = dmgData.knockback;
            // A sprinting hit adds the global run-attack knockback on top of the weapon's own.
            if (dmgData.sprinting)
            {
                knockback = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", knockback, UnityRuntimeServices.GetProperty(globalGameControls, "runAttackExtraKnockback")));
                UnityRuntimeServices.Invoke(messageText, "SpawnRisingText", new object[] {new Vector2(textOrigin.x, textOrigin.y + Screen.height*0.05f), "SPRINT BONUS", 1, false, 60}, typeof(MonoBehaviour));
            }

            PlaySoundTakeMeleeHit(dmgData.type[0]);
            // HP at or below zero counts as a kill.
            if (!(instance.hP > 0))
            {
                if (instance.enemyType.decapitatable)
                {
                    // Base decapitation rate from global settings, raised by 0.55 on a crit, so a
                    // rate of 0.2 becomes 0.75.
                    var  decapitationChance = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(globalGameControls, "decapitationRate"));
                    if (dmgData.crit[0]) decapitationChance += 0.55f;
                    // No decapitation when the first component's type is 1 or the swing stage is
                    // 203, 300 or 401, whatever the roll.
                    if (((UnityEngine.Random.value <= decapitationChance) && dmgData.type[0] != 1 && !(RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 203)) && !(RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 300)) && !(RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 401)))) { DieHeadless(knockback); }
                    else { Die(knockback, false); }
                }
                else { Die(dmgData.knockback, false); }

                // Critical killing blows trigger global slow motion.
                if (dmgData.crit[0]) UnityRuntimeServices.Invoke(globalGameControls, "HitSlowMo", new object[] {}, typeof(MonoBehaviour));
            }
            else
            {
                PlaySoundTakeDmg();
                SideKnockback(knockback);
                // Must run before the check below, since it may set ignoringHit.
                PossiblyIgnoreHit(false);
                // An enemy that ignores the hit while attacking keeps its attack animation;
                // otherwise a hit reaction plays.
                if (!(ignoringHit) || !(attacking))
                {
                    // Mecanim enemies abandon their attack so the hit trigger is not overridden.
                    if (useMechanim && attacking) { attacking = false; }
                    if (isOrc || isZombie)
                    {
                        if (useMechanim) { animat.SetTrigger("TakeHeadshot"); }
                        else { UnityRuntimeServices.Invoke(anim, "SetPlayOneShot", new object[] {"takeHeadshotMiddle", "idle"}, typeof(MonoBehaviour)); }
                        RuntimeServices.SetProperty(orcCombatBehaviour, "takingHit", true);
                    }
                    else if (isBlob) { if (!(exploding)) UnityRuntimeServices.Invoke(anim, "SetSwitchOneShot", new object[] {"takeBodyHit", "idle"}, typeof(MonoBehaviour)); }
                    else if (useMechanim)    { animat.SetTrigger("TakeHit"); }
                    else
                    { UnityRuntimeServices.Invoke(anim, "SetPlayOneShot", new object[] {"takeBodyHit", "idle"}, typeof(MonoBehaviour)); }
                }
            }

            // Runs before DoTakeMeleeHitStuff so the procs still see hitSomeoneThisSwing as it was
            // before this enemy was struck.
            DoChanceOnHitProcsMelee(dmgData);
            DoLifestealHere(dmgData);
            UnityRuntimeServices.Invoke(characterData, "StopCounterBuff", new object[] {}, typeof(MonoBehaviour));
            DoTakeHitThings();
            DoTakeMeleeHitStuff();
            // Locks out further hits; see the guard at the top.
            hitCounter++;
        }
    }

    /// <summary>
    /// Screen-space anchor for floating text: the head box collider's centre offset is added to the
    /// head position. A blob uses the bare head position. The result holds pixel x and y, with
    /// depth from the camera in z.
    /// </summary>
    public virtual global::UnityEngine.Vector3  GetScreenTextOrigin()
    {
        Vector3 position = default(Vector3);
        if (!(isBlob))
        {
            position = headColliderObject.transform.position + ((BoxCollider) headColliderObject.GetComponent(typeof(BoxCollider))).center;
        }
        else { position = headColliderObject.transform.position; }

        position = Camera.main.WorldToScreenPoint(position);
        return position;
    }

    /// <summary>
    /// Runs every on-hit effect of a melee hit: a firewalking proc, at most one chain-lightning
    /// cast, the character's own melee procs, and a rage reaction if the enemy survived.
    /// </summary>
    public virtual void  DoChanceOnHitProcsMelee(global::DmgData  dmgData)
    {
        // Firewalking starts when the active character's first special modifier has a positive x
        // and the roll falls under x. It does not start if firewalking is already permanent. The
        // modifier's y is passed to StartFirewalking.
        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "specialModifiers", new object[] {0}), "x"), 0)) && !(RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "permanentFirewalking"))) && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "specialModifiers", new object[] {0}), "x")))) UnityRuntimeServices.Invoke(characterData, "StartFirewalking", new object[] {UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(characterData, "activeCharacter"), "specialModifiers", new object[] {0}), "y")}, typeof(MonoBehaviour));

        DmgData  chainDmg = default(DmgData);

        // A charged weapon always chains, but only from the first enemy struck in a swing, because
        // hitSomeoneThisSwing is still false at that point.
        if (RuntimeServices.ToBool(UnityRuntimeServices.Invoke(characterData, "HasChargedWeapon", new object[] {}, typeof(MonoBehaviour))))
        {
            if (!(RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(armMove, "hitSomeoneThisSwing"))))
            {
                chainDmg = new DmgData();
                chainDmg.dmg = new float[]{dmgData.dmg[0]};
                chainDmg.type = new int[]{4};
                chainDmg.crit = new bool[]{dmgData.crit[0]};
                // Lightning starts 20 units above this enemy and passes this enemy's iD, carrying
                // the first component's damage as type 4.
                UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(characterData, "magicShooter"), "ChainLightning", new object[] {this.transform.position + Vector3.up*20, instance.iD, chainDmg, UnityRuntimeServices.Invoke(characterData, "HasChargedWeapon", new object[] {}, typeof(MonoBehaviour))}, typeof(MonoBehaviour));
            }
        }
        else if (dmgData.dmg.Length > 3 && dmgData.type[3] == 4 && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityRuntimeServices.Invoke(characterData, "GetChainLightningChance", new object[] {}, typeof(MonoBehaviour)))))
        {
            chainDmg = new DmgData();
            chainDmg.dmg = new float[]{dmgData.dmg[3]};
            chainDmg.type = new int[]{4};
            chainDmg.crit = new bool[]{dmgData.crit[3]};
            UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(characterData, "magicShooter"), "ChainLightning", new object[] {this.transform.position + Vector3.up*20, instance.iD, chainDmg, UnityRuntimeServices.Invoke(characterData, "HasChargedWeapon", new object[] {}, typeof(MonoBehaviour))}, typeof(MonoBehaviour));
        }

        UnityRuntimeServices.Invoke(characterData, "DoChanceOnHitProcsMelee", new object[] {this, dmgData}, typeof(MonoBehaviour));
        // Rage is skipped once the enemy is dying, including when a proc above has just killed it.
        if (dying) return;
        if (isTakeHitRager)
        {
            TakeHitRage();
        }
    }

    /// <summary>
    /// Standard melee hit; differs from the headshot in damage scaling, text offsets, death
    /// handling and animation order.
    /// </summary>
    public virtual void  TakeMeleeHit(global::UnityEngine.Vector3  position)
    {
        if (hitCounter == 0 && !(dying))
        {
            // A parrying shield bearer blocks the stage-203 swing entirely; no damage is taken and
            // hitCounter is not incremented.
            if (shieldBearer && parrying && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 203)) { return; }

            StopSidestep();
            DoGeneralTakeHitStuff();
            if (instance.enemyType.parrier)
                if (!(ignoringHit) || !(attacking))
                {
                    StopParry();
                    UnityRuntimeServices.Invoke(orcCombatBehaviour, "StopParry", new object[] {}, typeof(MonoBehaviour));
                }

            hitRecoveryTimer = 0;
            SetCurrentHitRecovery(true, false);
            DmgData dmgData = default(DmgData);
            var  rawDmg = UnityRuntimeServices.Invoke(characterData, "GetMeleeDmg", new object[] {}, typeof(MonoBehaviour));
            if (!((rawDmg) is DmgData)) rawDmg =  RuntimeServices.Coerce( rawDmg, typeof(DmgData));
            dmgData = (DmgData) rawDmg;
            SetArrayIndex();
            var  stealthHitModifier = StealthHitModifier();
            for (int i = 0; i < dmgData.dmg.Length; i++)
            {
                // Here the stealth factor reduces HP only; dmgData keeps the unscaled values, so
                // text, lifesteal and procs show base damage.
                AddHP(-dmgData.dmg[i]*stealthHitModifier);
                if (dmgData.type[i] == 5)
                {
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityRuntimeServices.Invoke(characterData, "GetFreezeChance", new object[] {}, typeof(MonoBehaviour)))))
                        Freeze();
                }
                else if (dmgData.type[i] == 3)
                {
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityEngine.Random.value, UnityRuntimeServices.Invoke(characterData, "GetBurnChance", new object[] {}, typeof(MonoBehaviour)))))
                        SetOnFire(
                            RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(characterData, "GetBurnDuration", new object[] {}, typeof(MonoBehaviour))),
                            RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(characterData, "GetBurnDmgMelee", new object[] {}, typeof(MonoBehaviour))));
                }
            }

            var  textOrigin = GetScreenTextOrigin();
            UnityRuntimeServices.Invoke(messageText, "SpawnJumpingText", new object[] {new Vector2(textOrigin.x, textOrigin.y), 0.001f, dmgData.dmg[0].ToString("#0.0"), 1, dmgData.crit[0], 120}, typeof(MonoBehaviour));
            if (dmgData.dmg.Length > 1)
            {
                // Extra components are stacked one twelfth of the screen height apart, e.g. 1080 /
                // 12 = 90 pixels.
                if (!(dmgData.dmg[1] <= 0)) UnityRuntimeServices.Invoke(messageText, "SpawnJumpingText", new object[] {new Vector2(textOrigin.x, textOrigin.y - Screen.height/12), 0.001f, dmgData.dmg[1].ToString("#0.0"), 3, dmgData.crit[1], 120}, typeof(MonoBehaviour));
                if (dmgData.dmg.Length > 2 && !(dmgData.dmg[2] <= 0)) UnityRuntimeServices.Invoke(messageText, "SpawnJumpingText", new object[] {new Vector2(textOrigin.x, textOrigin.y + Screen.height/12), 0.001f, dmgData.dmg[2].ToString("#0.0"), 4, dmgData.crit[2], 120}, typeof(MonoBehaviour));
                if (dmgData.dmg.Length > 3 && !(dmgData.dmg[3] <= 0)) UnityRuntimeServices.Invoke(messageText, "SpawnJumpingText", new object[] {new Vector2(textOrigin.x, textOrigin.y + Screen.height/12*2), 0.001f, dmgData.dmg[3].ToString("#0.0"), 5, dmgData.crit[3], 120}, typeof(MonoBehaviour));
            }

            var  knockback = dmgData.knockback;
            if (dmgData.sprinting)
            {
                knockback = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", knockback, UnityRuntimeServices.GetProperty(globalGameControls, "runAttackExtraKnockback")));
                UnityRuntimeServices.Invoke(messageText, "SpawnRisingText", new object[] {new Vector2(textOrigin.x, textOrigin.y + Screen.height*0.05f), "SPRINT BONUS", 1, false, 60}, typeof(MonoBehaviour));
            }

            PlaySoundTakeMeleeHit(dmgData.type[0]);
            if (!(instance.hP > 0))
            {
                // Normal melee kills never decapitate.
                Die(knockback, false);
                if (dmgData.crit[0]) UnityRuntimeServices.Invoke(globalGameControls, "HitSlowMo", new object[] {}, typeof(MonoBehaviour));
            }
            else
            {
                PlaySoundTakeDmg();
                SideKnockback(knockback);
                PossiblyIgnoreHit(false);
                if (!(ignoringHit) || !(attacking))
                {
                    if (useMechanim && attacking) { attacking = false; }
                    if (isBlob) { if (!(exploding)) UnityRuntimeServices.Invoke(anim, "SetSwitchOneShot", new object[] {"takeBodyHit", "idle"}, typeof(MonoBehaviour)); }
                    else if (useMechanim)    { animat.SetTrigger("TakeHit"); }
                    else
                    { UnityRuntimeServices.Invoke(anim, "SetPlayOneShot", new object[] {"takeBodyHit", "idle"}, typeof(MonoBehaviour)); }
                    // Orcs and zombies get the hit animation above, but their combat script is
                    // flagged as taking a hit only when the hit is not ignored.
                    if (isOrc || isZombie) if (!(ignoringHit)) RuntimeServices.SetProperty(orcCombatBehaviour, "takingHit", true);
                }
            }

            DoChanceOnHitProcsMelee(dmgData);
            DoLifestealHere(dmgData);
            UnityRuntimeServices.Invoke(characterData, "StopCounterBuff", new object[] {}, typeof(MonoBehaviour));
            DoTakeHitThings();
            DoTakeMeleeHitStuff();
            hitCounter++;
        }
    }

    /// <summary>
    /// Decides whether the enemy shrugs off a hit. It acts only in simple-attack mode; otherwise
    /// object use is always cancelled and ignoringHit is left unchanged.
    /// </summary>
    public virtual void  PossiblyIgnoreHit(global::System.Boolean  special)
    {
        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls, "simpleAttacks")))
        {
            float  ignoreChance;
            ignoreChance = 0f;
            // For a non-special hit, swing stages below 10 set the ignore chance to 1; stages of
            // 200 or more keep 0. Stages in between and special hits also stay at 0.
            if (!special)
                if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityRuntimeServices.GetProperty(armMove, "ssstage"), 10)))
                    ignoreChance = 1;
                else if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", UnityRuntimeServices.GetProperty(armMove, "ssstage"), 200)))
                    ignoreChance = 0;

            // The hit is ignored when the roll falls below the chance, so a chance of 0 never
            // ignores. This method only ever sets ignoringHit to true.
            if (!(UnityEngine.Random.value >= ignoreChance))
            {
                ignoringHit = true;
                CancelObjectUse(true);
            }
        }
        else
        {
            CancelObjectUse(true);
        }
    }

    /// <summary>
    /// Pushes the enemy sideways in camera space. Enemies immune when engaged, fully immune or
    /// stuck return before anything moves.
    /// </summary>
    public virtual void  SideKnockback(global::System.Single  knockback)
    {
        float  sideBonus = 0;
        if (immuneToKnockbackWhenEngaged && !disengaged) return;
        if (immuneToKnockback || stuck) return;
        if (!(RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls, "simpleAttacks"))))
        {
            var  mouseX = Input.GetAxis("Mouse X");
            // Outside simple-attack mode only the mouse's sign counts: moving left gives 0, which
            // becomes -1 below, and otherwise 1.
            if (!(mouseX >= 0)) sideBonus = 0;
            else sideBonus = 1;
        }

        // A zero side value is treated as a push to the left (-1). This also gives the starting
        // value in simple-attack mode before the stage rules overwrite it.
        if (Mathf.Approximately(sideBonus, 0f)) sideBonus = -1;
        Vector3 point;
        point = default(Vector3);
        // In simple-attack mode the swing stage chooses the side: 300 and 400 push straight back,
        // and 200 pushes left (fully for weapon index 1 or 2, otherwise 0.7). 401 uses this
        // enemy's side relative to the player clamped to -1..1, and any other stage uses the
        // swing's mouse direction x.
        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(globalGameControls, "simpleAttacks")))
            if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 300)) { sideBonus = 0; }
            else if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 200))
            {if (RuntimeServices.EqualityOperator(UnityRuntimeServices.Invoke(armMove, "GetWTIndex", new object[] {}, typeof(MonoBehaviour)), 1) || RuntimeServices.EqualityOperator(UnityRuntimeServices.Invoke(armMove, "GetWTIndex", new object[] {}, typeof(MonoBehaviour)), 2))
            {sideBonus = -1;}
            else { sideBonus = -0.7f; }}
            else if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 400)) { sideBonus = 0; }
            else if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 401))
            { sideBonus = Mathf.Clamp(player.transform.InverseTransformPoint(this.transform.position).x, -1, 1); }
            else
            { sideBonus = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(UnityRuntimeServices.Invoke(armMove, "GetSimpleSwingMouseDirection", new object[] {}, typeof(MonoBehaviour)), "x")); }

        // The target is offset along the camera's x axis by -sideBonus times the displacement, so
        // sideBonus 1 with displacement 3 places it 3 units to the camera's left.
        point = Camera.main.transform.TransformPoint(new Vector3(-sideBonus*sideKnockbackDisplacement, 0f, 0f));
        // The knockback is split into steps, e.g. 10 over 5 base steps moves 2 per step toward the
        // point.
        StartCoroutine_Auto(directedKnockback(knockback/baseKnockbackSteps, knockback, point));
    }

    /// <summary>
    /// Sums every damage component and passes the total with the first component's crit flag to the
    /// character's lifesteal, e.g. 12 + 4 + 0 gives 16.
    /// </summary>
    public virtual void  DoLifestealHere(global::DmgData  dmgData)
    {
        float  totalDmg = 0;
        for (int i = 0; i < dmgData.dmg.Length; i++) { totalDmg += dmgData.dmg[i]; }

        UnityRuntimeServices.Invoke(characterData, "DoLifesteal", new object[] {totalDmg, dmgData.crit[0]}, typeof(MonoBehaviour));
    }
}
