using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class ArmMove : MonoBehaviour {
    public virtual void FixedUpdate ()
    {
        if (globalGameControls.inGameControls && !globalGameControls.noAttack) {
            if ((sheathed != -1 || justTookBlockBreaker) && sheathed == 0) {
                if (Input.GetButton ("Attack") || Input.GetButton ("Block"))
                    failsafeButtonPressed = true;
                else
                    failsafeButtonPressed = false;
            }
        }
        previousFrameTargeting = targeting;
    
    }
    public virtual void Update ()
    {
        if (globalGameControls.inGameControls && !globalGameControls.noAttack) {
            if (sheathed == -2) { // Gun hipfire
                if (Input.GetButtonDown ("Block")) {
                    if (characterData.GetMaxGrabWeight () <= 0) {
                        if (characterData.CanAltFireball ())
                            magicShooter.StartShot (true);
                        else
                            StartCoroutine (GoToIronSights ());
                    } else
                        magicShooter.GrabObject ();
                } else if (Input.GetButtonDown ("Attack"))
                    magicShooter.StartShot (false);
            } else if (sheathed == -3) { // Gun sights
                if (Input.GetButtonDown ("Block"))
                    StartCoroutine (GoBackToHipfire ());
                else if (Input.GetButtonDown ("Attack"))
                    magicShooter.StartShot (false);
            }

            if ((sheathed == -1) && !justTookBlockBreaker) {
                if (globalGameControls.simpleAttacks) {
                    if (Input.GetButton ("Attack")) {
                        if (!pressedButtonToSwing && !justCanceledCharge && isInMeleeReadyAnimation && !parrying && !swinging && !takeParryPushback) {
                            if (characterData.activeCharacter.hP > 0) {
                                if (takingParry)
                                    takingParry = false;
                                StartSimpleSwingAnimator ();
                            }
                        }
                    } else {
                        justCanceledCharge = false;
                        if (targeting)
                            StartCoroutine (Charge ());
                    }
                
                    if (parrying) {
                        setCursorPosition ();
                    }
                } else
                    RunAttack ();

                if (globalGameControls.simpleParrying) {
                    if (!justCanceledCharge && !simpleSwingInProgress) {
                        isInChargeAnimation = false;
                        isInChargedState = false;
                    }
                    if (Input.GetButton ("Block") && !moveToRunning && !swinging && !targeting && isInMeleeReadyAnimation && !isInChargeAnimation && !justCanceledCharge) {    // Parry simple input
                        takeParryPushbackFrames = 0;
                        takeParryPushback = false;
                        if (takingParry)
                            takingParry = false;
                    
                        StartSimpleParry ();
                        waitingToBreakHint = !characterData.activeCharacter.hintsSeen [9];
                        StartCoroutine (WaitThenBreakHintParry ());
                        cursorGameObject.SetActive (true);
                        armSway.Reset ();
                        armSway.ResetPosition ();
                        setCursorPosition ();
                    
                    }
                }
            }
            if (justTookBlockBreaker) {
                if (Input.GetButtonUp ("Attack") || Input.GetButtonUp ("Block")) { // Toggle off flag as soon as player is ready to parry again
                    justTookBlockBreaker = false;
                }
            }
            previousMousePosition = Input.mousePosition;

        } else if (simpleSwingInProgress) {
            if (swinging) {
                swingingFrameCounter += Time.deltaTime;
                SwingSweepTest ();
            }
        } else { // Standby
            if ((Input.GetButtonUp ("Block")) && parrying && !swinging && !targeting && !takeParryPushback && !takingParry) {
                StopSimpleParry ();
                armSway.Reset ();
                armSway.ResetPosition ();
            }
        }
        if (globalGameControls.simpleAttacks && sheathed == -1) {
            RunAttack ();
            
            if (lastSwingTimer > 0) {
                lastSwingTimer -= Time.deltaTime;
                if (lastSwingTimer <= 0) {
                    lastSwingTimer = 0;
                    justDidLeftSwing = false;
                    justDidRightSwing = false;
                }
            }
        }

        if (!Input.GetButton ("Attack"))
            pressedButtonToSwing = false;
        if (globalGameControls.inGameControls) {
            if (!swinging)
                characterData.UpdateStamina ();
            if (!simpleSwingInProgress && !holsterAndUnsheathing && (parrying || takingParry || takeParryPushback || sheathed == -2 || sheathed == 12 || sheathed == -3 || moveToRunning)) {
                SetAnimatorActive (false);
                unsheathing = false;
                sheathing = false;
            } else
                SetAnimatorActive (true);
        }
    }
    public virtual void LateUpdate ()
    {
        if (animator.enabled && animator.GetCurrentAnimatorStateInfo (0).tagHash == meleeReadyActualTagHash && !animator.IsInTransition (0) && !parrying && sheathed == -1 && !simpleSwingInProgress && !takingParry) { // No blending for the melee ready stance 
            isInMeleeReadyAnimation = true;
            targeting = false;
        }
    }

    public virtual void RunAttack ()
    {
        if (Input.GetButtonDown ("Run") && runTimer == 0) {
            runTimer = 0 + Time.deltaTime;
            runOverhang = 0;
        }
        
        if (Input.GetButton ("Run")) {

            if (globalGameControls.characterMotor.movement.velocity.sqrMagnitude >= Mathf.Pow (globalGameControls.characterMotor.movement.maxForwardSpeed * 0.3f, 2.0f)) {
                
                if (runTimer > 0) {
                    if (runTimer >= globalGameControls.runAttackChargeTime) {
                        runAttack = true;
                        runTimer = 0;
                    } else {
                        runTimer += Time.deltaTime;
                    }
                }
            } else {
                if (runAttack && runOverhang == 0)
                    runOverhang = 0 + Time.deltaTime;
                runTimer = 0;
            }
        }
        if (Input.GetButtonUp ("Run")) {
            if (runAttack && runOverhang == 0)
                runOverhang = 0 + Time.deltaTime;
            runTimer = 0;
        }
        
        if (runOverhang > 0) {
            if (runOverhang > runTimerOverhang) {
                runOverhang = 0;
                runAttack = false;
            }
            runOverhang += Time.deltaTime;
        }
    }
    public virtual IEnumerator magicRecoil ()
    {
        float recoil = magicShooter.currentAccuracy;
        
        ArmAngles recoilToMax = null;
        ArmAngles recoilFrom = null;
        ArmAngles recoilTo = null;
        if (sheathed == -2) {
            recoilToMax = anglesRangedHipfireRecoil;
            recoilFrom = anglesRangedHipfire;
        } else {
            recoilToMax = anglesRangedSightsRecoil;
            recoilFrom = anglesRangedSights;
        }
        recoilTo = InterpolatedAngles (recoilFrom, recoilToMax, recoil);
        rebounding = false;
        
        if (sheathed == 0)
            yield break;
        
        StopAllCoroutines ();
        yield return StartCoroutine (ReboundTo (recoilTo, recoilFrom, recoilSpeed));
        
        rebounding = true;
    }
    public virtual IEnumerator GoToIronSights ()
    {
        float zoomFOV = characterData.GetZoomFOV ();
        normalFOV = Camera.main.fieldOfView;
        
        globalGameControls.SetMouseSensToAim ();
			
        while (moveToRunning) {
            yield return new WaitForEndOfFrame ();
        }

        StartCoroutine (MoveTo (anglesRangedSights, 10.0f / ironSightsFOVSpeed));

        while (Camera.main.fieldOfView > zoomFOV) {
            yield return new WaitForFixedUpdate ();
            Camera.main.fieldOfView = Camera.main.fieldOfView - ironSightsFOVSpeed;
            handsCam.fieldOfView = handsCam.fieldOfView - ironSightsFOVSpeed;
        }
        if (Camera.main.fieldOfView <= zoomFOV) {
            Camera.main.fieldOfView = zoomFOV;
            handsCam.fieldOfView = zoomFOV;
        }
        
        while (moveToRunning) {
            yield return new WaitForEndOfFrame ();
        }
        SetAngles (anglesRangedSights);
        
        sheathed = -3;
            
    }
    public virtual IEnumerator GoBackToHipfire ()
    {
        float zoomFOV = characterData.GetZoomFOV ();
        
        globalGameControls.SetMouseSensToNormal ();

        while (moveToRunning) {
            yield return new WaitForEndOfFrame ();
        }
        
        StartCoroutine (MoveTo (anglesRangedHipfire, 10.0f / ironSightsFOVSpeed));
        
        while (Camera.main.fieldOfView < normalFOV) {
            yield return new WaitForFixedUpdate ();
            Camera.main.fieldOfView = Camera.main.fieldOfView + ironSightsFOVSpeed;
            handsCam.fieldOfView = handsCam.fieldOfView + ironSightsFOVSpeed;
        }
        
        if (Camera.main.fieldOfView >= normalFOV) {
            Camera.main.fieldOfView = normalFOV;
            handsCam.fieldOfView = normalFOV;
        }

        while (moveToRunning) {
            yield return new WaitForEndOfFrame ();
        }
        
        SetAngles (anglesRangedHipfire);
        
        sheathed = -2;
    }

    public virtual void SetAnimatorActive (bool state)
    {
        animator.enabled = state;
    }
    public virtual void TakeBlockBreaker ()
    {
        if (!swinging && sheathed == -1) {
            if (!globalGameControls.simpleParrying)
                parrying = false;
            else if (parrying)
                StopSimpleParry ();
            justTookBlockBreaker = true;
        }
    }
    public virtual void DisableArm ()
    {
        SetAnimatorActive (false);
        sheathed = 1;
        upperArmStructure.SetActive (false);
    }
    public virtual void ResetStates ()
    {
        if (inventory)
            inventory.SetFireAndIceActiveAsNeeded ();
        hitSomeoneThisSwing = false;
        justStoppedCharging = false;
        swingingForEnemyCollScript = false;
        targeting = false;
        swinging = false;
        parrying = false;
        justTookBlockBreaker = false;
        takingParry = false;
        takeParryPushback = false;
        ssstagePrev = -1;
        if (animator) {
            if (!simpleSwingInProgress && !firstSwingDone)
                animator.SetTrigger ("ChargeBreak");
            if (!sheathing)
                animator.ResetTrigger ("Sheathe");
            animator.ResetTrigger ("StartChargeMace");
            animator.ResetTrigger ("StartChargeAxe");
            animator.ResetTrigger ("StartChargeLongsword");
            animator.SetBool ("DontGoToReadyNow", false);
        }
        simpleSwingInProgress = false;
        runningStaticAnim = false;
        if (globalGameControls) {
            globalGameControls.noAttack = false;
            if (globalGameControls.simpleAttacks && !swinging) {
                globalGameControls.swingCharged = false;
                globalGameControls.mediumSwingCharged = false;
                globalGameControls.whirlwindCharged = false;
                globalGameControls.superlungeCharged = false;
                if (!charging)
                    chargeBreak = true;
            }
        }
        clickedWhileSwinging = false;
        doConnectionSwing = false;
        sheathing = false;
        unsheathing = false;
    }
    public virtual void PlayAttackSound (bool noVoice)
    {
        AudioClip clip = null;
        if (!noVoice) {
            
            if (characterData.activeCharacter.hP / characterData.activeCharacter.maxHP > globalGameControls.desperateAttackSoundThreshold) {
                clip = characterData.activeCharacter.race.sounds.attack [Random.Range (0, characterData.activeCharacter.race.sounds.attack.Length)];
            } else {
                clip = characterData.activeCharacter.race.sounds.attackDesp [Random.Range (0, characterData.activeCharacter.race.sounds.attackDesp.Length)];
            }
            
            keyboardInterface.ResetHeavyBreathing ();
            vocalsAudioSource.loop = false;
            vocalsAudioSource.Stop ();
            vocalsAudioSource.PlayOneShot (clip);
        }
        clip = globalGameControls.sounds.swing [Random.Range (0, globalGameControls.sounds.swing.Length)];
        weaponAudioSource.Stop ();
        weaponAudioSource.pitch = Random.Range (0.9f, 1.1f);
        weaponAudioSource.PlayOneShot (clip);
    }
    public virtual void PlayClangSoundFullParry ()
    {
        AudioClip clip = null;	
        clip = globalGameControls.sounds.fullParryClang;
        weaponAudioSource.Stop ();
        weaponAudioSource.pitch = Random.Range (1.0f, 1.1f);
        weaponAudioSource.PlayOneShot (clip);
    }
    public virtual void PlayClangSoundHalfParry ()
    {
        AudioClip clip = null;	
        clip = globalGameControls.sounds.halfParryClang;
        weaponAudioSource.Stop ();
        weaponAudioSource.pitch = Random.Range (0.8f, 0.9f);
        weaponAudioSource.PlayOneShot (clip);
    }
    public virtual void PlayClangSound ()
    {
        AudioClip clip = null;
        clip = globalGameControls.sounds.clang [Random.Range (0, globalGameControls.sounds.clang.Length)];
        weaponAudioSource.Stop ();
        weaponAudioSource.pitch = Random.Range (0.8f, 1.2f);
        weaponAudioSource.PlayOneShot (clip);
    }
    public virtual void PlayLungeSound ()
    {
        AudioClip clip = null; 
        clip = characterData.activeCharacter.race.sounds.lunge [Random.Range (0, characterData.activeCharacter.race.sounds.lunge.Length)];
        keyboardInterface.ResetHeavyBreathing ();
        vocalsAudioSource.loop = false;
        vocalsAudioSource.Stop ();
        vocalsAudioSource.PlayOneShot (clip);
        clip = globalGameControls.sounds.fireSwoosh;
        weaponAudioSource.Stop ();
        weaponAudioSource.pitch = Random.Range (0.8f, 1.2f);
        weaponAudioSource.PlayOneShot (clip);
    }
    public virtual IEnumerator PlayWhirlwindSound ()
    {
        yield return new WaitForSeconds (lungeSoundDelay);
        AudioClip clip = null;	
        clip = characterData.activeCharacter.race.sounds.whirlwind [Random.Range (0, characterData.activeCharacter.race.sounds.whirlwind.Length)];
        keyboardInterface.ResetHeavyBreathing ();
        vocalsAudioSource.loop = false;
        vocalsAudioSource.Stop ();
        vocalsAudioSource.PlayOneShot (clip);
    }
    public virtual void PlayChargeSwingSound ()
    {
        AudioClip clip = null;
        clip = characterData.activeCharacter.race.sounds.chargeSwing [Random.Range (0, characterData.activeCharacter.race.sounds.chargeSwing.Length)];
        keyboardInterface.ResetHeavyBreathing ();
        vocalsAudioSource.loop = false;
        vocalsAudioSource.Stop ();
        vocalsAudioSource.PlayOneShot (clip);
    }
    public virtual bool DoPhysicsWhack (bool isSackSmack)
    {
        float maxDist = 20;
        Vector2 mouseModifier = Vector2.zero;
        float distFromCam = pWhackDistFromCam;

        float baseForce = pWhackBaseForce;
        if (!isSackSmack) {
            mouseModifier = GetSimpleSwingMouseDirection ();
            if (ssstage >= 300) {
                maxDist = 75.0f;
                distFromCam = 0;
            }
            if (inventory.meleeWeaponSlotType == 1) {
                distFromCam *= 0.8f;
            }
        }

        Collider[] cols = null;

        Vector3 left = Camera.main.transform.position + Camera.main.transform.forward * distFromCam;
        cols = Physics.OverlapSphere (left, maxDist, 1 << 14);

        mouseModifier *= 2.0f;

        Vector3 pushDir = Camera.main.transform.TransformDirection (new Vector3 (mouseModifier.x, mouseModifier.y, baseForce));

        bool wasSuccessful = false;

        for (int i = 0; i < cols.Length; i++) {
            if (!cols [i].attachedRigidbody)
                continue;
            if (!cols [i].attachedRigidbody.useGravity)
                continue;
            if (cols [i].attachedRigidbody.isKinematic)
                continue;

            cols [i].attachedRigidbody.AddForceAtPosition (pushDir, Camera.main.transform.position, ForceMode.Impulse);
            wasSuccessful = true;
        }
        return wasSuccessful;
    }
}
