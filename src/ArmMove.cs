/*
 * Drives a first-person arm that holds either a melee weapon or a wand. It reads the Attack, Block
 * and Run buttons each frame, starts swings, parries, charges, shots and sight zooms, and moves
 * the arm between poses. The integer sheathed is the hub of this state: Update branches on it,
 * each draw or holster entry point checks it before starting its coroutine, and those coroutines
 * set it to 0 while moving and to the final value once the pose is reached. Poses are ArmAngles
 * written straight to four joint transforms by SetAngles and blended frame by frame by MoveTo and
 * ReboundTo. Update turns the Animator off during parries, wand states and MoveTo blends so it
 * does not overwrite those hand-set poses. The helpers at the end scale the inspector durations by
 * weapon type and by the character's melee speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class ArmMove : MonoBehaviour {
    // scene references (set in the inspector)
    public GameObject globalFunctions;
    public GameObject player;
    public GameObject hUD;
    public GameObject staminaBar;
    public GameObject upperArmStructure;
    public Transform upperArm;
    public Transform forearm;
    public Transform hand;
    public Transform weapon;
    public Transform weaponFlipper;
    /// <summary>
    /// Enabled for the hit window by StartDoingSwing and disabled by StopDoingSwing; every entry
    /// must be assigned or the loop throws.
    /// </summary>
    public TrailRenderer[] trailRenderers;
    /// <summary>
    /// Indexed by the weapon index from GetWTIndex (0 to 3); SetActiveWeaponCollider keeps exactly
    /// the matching entry active.
    /// </summary>
    public GameObject[] weaponColliders;
    public GameObject cursorGameObject;
    /// <summary>
    /// Indexed by setCursor's type argument, so it needs at least as many entries as the highest
    /// type passed.
    /// </summary>
    public Texture2D[] cursorTextures;
    public GameObject whiteDotInMiddle;
    public GameObject rangedReticule;
    public GameObject altRangedReticule;
    /// <summary>
    /// When set and altRangedReticule is assigned, the wand uses the alternative reticule instead
    /// of rangedReticule.
    /// </summary>
    public bool altReticuleOn;
    public GameObject[] chargeDots;
    public AudioSource weaponAudioSource;
    public AudioSource vocalsAudioSource;
    public Camera handsCam;

    // arm poses
    public ArmAngles anglesMeleeMiddle;
    public ArmAngles anglesMeleeReady;
    public ArmAngles anglesMeleeSheathed;
    public ArmAngles anglesMeleeLeft;
    public ArmAngles anglesMeleeRight;
    public ArmAngles anglesMeleeTop;
    public ArmAngles anglesMeleeBottom;
    public ArmAngles anglesMeleeTopLeft;
    public ArmAngles anglesMeleeTopRight;
    public ArmAngles anglesMeleeBottomLeft;
    public ArmAngles anglesMeleeBottomRight;
    public ArmAngles anglesTakingParry;
    public ArmAngles anglesSimpleParry;
    public ArmAngles anglesRangedHipfire;
    public ArmAngles anglesRangedHipfireRecoil;
    public ArmAngles anglesRangedSights;
    public ArmAngles anglesRangedSightsRecoil;
    /// <summary>
    /// Frame sequences for scripted swings; SmoothOutAnimation can soften such arrays without
    /// changing their first and last frames.
    /// </summary>
    public ArmAngles[] animationSimpleSwingMChargeAxe;
    public ArmAngles[] animationSimpleSwingMChargeMace;
    public ArmAngles[] animationSimpleSwingBMace;
    public ArmAngles[] animationSimpleSwingMMace;
    public ArmAngles[] animationSimpleHeavy;
    public AnimationCurve simpleHeavyAnimGraph;

    // timings
    public float ironSightsFOVSpeed = 2;
    /// <summary>
    /// Fraction of the way back to the rest pose that ReboundTo covers each frame; 0.2 returns the
    /// arm in 5 frames.
    /// </summary>
    public float recoilSpeed = 0.2f;
    public int simpleParrySteps = 6;
    /// <summary>
    /// Base frame count for drawing and putting away; GetSheatheSteps divides it by the character's
    /// sheathe speed.
    /// </summary>
    public float sheatheSteps = 100;
    public int sSInitialSteps = 6;
    public float simpleSwingRuntime = 0.4f;
    public int swingingFrames = 12;
    public float lastSwingConnectionTime = 0.4f;
    public float runTimerOverhang = 0.5f;
    public float lungeSoundDelay = 0.2f;
    public float lungeDuration = 0.3f;
    public float lungeSpeed = 400;
    public float whirlwindDuration = 0.6f;
    public float pWhackDistFromCam = 30;
    public float pWhackBaseForce = 50;
    /// <summary>
    /// Per-swing-type start and end of the hit window in seconds before speed scaling; swing types
    /// beyond the last entry reuse it (see GetSwingStartTime).
    /// </summary>
    public float[] swingStartTimes = new float[]{0.1f, 0.1f, 0.2f, 0.3f};
    public float[] swingEndTimes = new float[]{0.3f, 0.3f, 0.45f, 0.6f};
    public float swingingForABitTime = 0.15f;

    // state
    [System.NonSerialized]
    public static bool targeting;
    [System.NonSerialized]
    public static bool swinging;
    [System.NonSerialized]
    public static bool runningStaticAnim;
    [System.NonSerialized]
    public static int simpleSwingType;
    /// <summary>
    /// Draw state, encoded as described in the section comment above StartSheathe; starts at 1,
    /// with nothing in hand.
    /// </summary>
    public int sheathed = 1;
    public int ssstage;
    public bool parrying;
    public bool takingParry;
    public bool takeParryPushback;
    public bool hitSomeoneThisSwing;
    public bool swingingForEnemyCollScript;
    public bool runAttack;
    public bool sheathing;
    public bool unsheathing;
    public bool holsterAndUnsheathing;
    public bool moveToRunning;
    public bool runningAnim;
    public bool rebounding;
    public bool crossfading;
    public bool justTookBlockBreaker;
    public bool isInMeleeReadyAnimation;
    public bool isInChargeAnimation;
    public bool isInChargedState;
    public bool isRightSwing;
    public bool simpleSwingInProgress;
    public bool dontBeDoingSimpleSwingAnymore;
    public bool canDoConnectionSwing;
    public bool doingConnectionSwing;
    public bool doConnectionSwing;
    public bool clickedWhileSwinging;
    public bool justDidLeftSwing;
    public bool justDidRightSwing;
    public bool firstSwingDone;
    public bool charging;
    public bool chargeBreak;
    public bool mediumCharging;
    public bool mediumChargeBreak;
    public bool justStoppedCharging;
    public bool justCanceledCharge;
    public bool pressedButtonToSwing;
    public bool superchargeSwing;
    public bool chargeSwing;
    public bool mediumChargeSwing;
    public bool beenSwingingForABit;
    public bool sSLetGoOfButton;
    public bool waitingToBreakHint;
    public string currentTakeParryAnimName = "takeParryTop";
    private bool failsafeButtonPressed;
    private bool previousFrameTargeting;
    private int takeParryPushbackFrames;
    /// <summary>
    /// Stored at the end of each active Update frame.
    /// </summary>
    private Vector3 previousMousePosition;
    private float swingingFrameCounter;
    /// <summary>
    /// Counts down in Update; on reaching zero it clears justDidLeftSwing and justDidRightSwing.
    /// </summary>
    private float lastSwingTimer;
    /// <summary>
    /// Seconds Run has been held at speed; 0 means idle, and it is reset to 0 when the run attack
    /// charges, when speed drops or when Run is released.
    /// </summary>
    private float runTimer;
    /// <summary>
    /// Seconds runAttack has stayed true since the run ended; once above runTimerOverhang it clears
    /// runAttack.
    /// </summary>
    private float runOverhang;
    /// <summary>
    /// -1 means no previous stage recorded; ResetStates sets it back to -1.
    /// </summary>
    private int ssstagePrev = -1;
    private int simpleSwingsRunning;
    private int sweepsThisSwing;
    private int reboundCount;
    /// <summary>
    /// FOV to return to when leaving the sights; GoToIronSights records the camera's real value
    /// before zooming, so 60 only applies if that has not happened yet.
    /// </summary>
    private float normalFOV = 60;
    private Vector3 cursorStartPosition;
    /// <summary>
    /// Hashed once so LateUpdate compares integers against the state's tagHash instead of hashing
    /// the tag string every frame.
    /// </summary>
    private int meleeReadyActualTagHash = Animator.StringToHash("MeleeReadyActual");

    // components found by Initiate
    private GlobalGameControls globalGameControls;
    private CharacterData characterData;
    private MagicShooter magicShooter;
    private Inventory inventory;
    private ArmSway armSway;
    private StaminaGraphics staminaGraphics;
    private KeyboardInterface keyboardInterface;
    private CameraSway cameraSway;
    private Animator animator;

    public virtual void FixedUpdate ()
    {
        // The Attack and Block state is sampled only while sheathed is 0 (the first test adds
        // nothing once sheathed == 0 holds); in every other state the last sampled value is kept.
        if (GlobalGameControls.inGameControls && !GlobalGameControls.noAttack) {
            if ((sheathed != -1 || justTookBlockBreaker) && sheathed == 0) {
                if (Input.GetButton ("Attack") || Input.GetButton ("Block"))
                    failsafeButtonPressed = true;
                else
                    failsafeButtonPressed = false;
            }
        }
        // Snapshot of the static targeting flag per physics step.
        previousFrameTargeting = targeting;
    
    }
    public virtual void Update ()
    {
        if (GlobalGameControls.inGameControls && !GlobalGameControls.noAttack) {
            // Wand at the hip. Block zooms to the sights or fires the alternative shot when
            // nothing can be grabbed (max grab weight 0 or less), and grabs otherwise; Attack
            // fires a normal shot.
            if (sheathed == -2) { // Gun hipfire
                if (Input.GetButtonDown ("Block")) {
                    if (characterData.GetMaxGrabWeight () <= 0) {
                        if (characterData.CanAltFireball ())
                            magicShooter.StartCoroutine (magicShooter.StartShot (true));
                        else
                            StartCoroutine (GoToIronSights ());
                    } else
                        magicShooter.GrabObject ();
                } else if (Input.GetButtonDown ("Attack"))
                    magicShooter.StartCoroutine (magicShooter.StartShot (false));
            } else if (sheathed == -3) { // Gun sights
                // At the sights, Block returns to the hip and Attack still fires.
                if (Input.GetButtonDown ("Block"))
                    StartCoroutine (GoBackToHipfire ());
                else if (Input.GetButtonDown ("Attack"))
                    magicShooter.StartCoroutine (magicShooter.StartShot (false));
            }

            // Melee input only while the weapon is drawn; after a block breaker, input waits until
            // a button is released (see the justTookBlockBreaker check further down).
            if ((sheathed == -1) && !justTookBlockBreaker) {
                if (globalGameControls.simpleAttacks) {
                    if (Input.GetButton ("Attack")) {
                        // A new swing needs a fresh press (pressedButtonToSwing is cleared only
                        // when Attack is up), no cancelled charge, the settled ready stance and no
                        // parry, swing or pushback in progress.
                        if (!pressedButtonToSwing && !justCanceledCharge && isInMeleeReadyAnimation && !parrying && !swinging && !takeParryPushback) {
                            // Dead characters cannot start a swing.
                            if (characterData.activeCharacter.hP > 0) {
                                if (takingParry)
                                    takingParry = false;
                                StartSimpleSwingAnimator ();
                            }
                        }
                    } else {
                        // Releasing Attack clears justCanceledCharge, so after a cancelled charge
                        // the button must go up once before the next swing can start.
                        justCanceledCharge = false;
                        // Every frame with Attack up while targeting is set starts another Charge
                        // coroutine; LateUpdate clears targeting once the ready stance is reached.
                        if (targeting)
                            StartCoroutine (Charge ());
                    }
                
                    if (parrying) {
                        setCursorPosition ();
                    }
                } else
                    RunAttack ();

                if (globalGameControls.simpleParrying) {
                    // The charge flags are cleared every frame unless a cancelled charge or a
                    // swing is still pending.
                    if (!justCanceledCharge && !simpleSwingInProgress) {
                        isInChargeAnimation = false;
                        isInChargedState = false;
                    }
                    // A parry starts only from the settled ready stance with no blend, swing,
                    // target or charge in progress; holding Block restarts it each frame these
                    // conditions hold.
                    if (Input.GetButton ("Block") && !moveToRunning && !swinging && !targeting && isInMeleeReadyAnimation && !isInChargeAnimation && !justCanceledCharge) {    // Parry simple input
                        // Any pushback left over from an earlier parry hit is dropped before the
                        // new parry starts.
                        takeParryPushbackFrames = 0;
                        takeParryPushback = false;
                        if (takingParry)
                            takingParry = false;
                    
                        StartSimpleParry ();
                        // Index 9 of hintsSeen is read as it stands: waitingToBreakHint is true
                        // while that entry is false.
                        waitingToBreakHint = !characterData.activeCharacter.hintsSeen [9];
                        StartCoroutine (WaitThenBreakHintParry ());
                        cursorGameObject.SetActive (true);
                        // The sway offset is zeroed so the parry pose and cursor start from the
                        // centre.
                        armSway.Reset ();
                        armSway.ResetPosition ();
                        setCursorPosition ();
                    
                    }
                }
            }
            // Cleared on the release of either button, so a player still holding both after the
            // breaker cannot parry again until letting one go.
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
            // Outside active controls, letting go of Block still ends a plain parry; a parry that
            // is taking a hit or being pushed back is left to finish.
            if ((Input.GetButtonUp ("Block")) && parrying && !swinging && !targeting && !takeParryPushback && !takingParry) {
                StopSimpleParry ();
                armSway.Reset ();
                armSway.ResetPosition ();
            }
        }
        // Runs even when game controls are off, so the run-attack and last-swing timers keep
        // counting.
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

        // Cleared whatever the controls state, so a swing started just before a menu opened does
        // not leave the press latched.
        if (!Input.GetButton ("Attack"))
            pressedButtonToSwing = false;
        if (GlobalGameControls.inGameControls) {
            // Stamina does not regenerate during a hit window.
            if (!swinging)
                characterData.UpdateStamina ();
            // The Animator is off during parries, both wand states, state 12 and MoveTo blends so
            // it does not overwrite the joints set by SetAngles; during a swing or a
            // holster-then-unsheathe it always stays on.
            if (!simpleSwingInProgress && !holsterAndUnsheathing && (parrying || takingParry || takeParryPushback || sheathed == -2 || sheathed == 12 || sheathed == -3 || moveToRunning)) {
                SetAnimatorActive (false);
                // Disabling also clears the sheathing and unsheathing flags, even when a draw
                // coroutine is still blending.
                unsheathing = false;
                sheathing = false;
            } else
                SetAnimatorActive (true);
        }
    }
    public virtual void LateUpdate ()
    {
        // LateUpdate runs after the Animator has been evaluated, so this reads the settled state
        // of the current frame; the ready flag is set only when layer 0 is fully in a state tagged
        // MeleeReadyActual with no transition, and reaching it ends any targeting.
        if (animator.enabled && animator.GetCurrentAnimatorStateInfo (0).tagHash == meleeReadyActualTagHash && !animator.IsInTransition (0) && !parrying && sheathed == -1 && !simpleSwingInProgress && !takingParry) { // No blending for the melee ready stance 
            isInMeleeReadyAnimation = true;
            targeting = false;
        }
    }

    /// <summary>
    /// Detects a run attack: Run must be held while moving at 30% or more of the maximum forward
    /// speed for runAttackChargeTime seconds, after which runAttack stays true until
    /// runTimerOverhang seconds after the run ends.
    /// </summary>
    public virtual void RunAttack ()
    {
        // Seeded with one frame's time so the non-zero value marks the timer as running; a new
        // press is ignored while it is already running.
        if (Input.GetButtonDown ("Run") && runTimer == 0) {
            runTimer = 0 + Time.deltaTime;
            runOverhang = 0;
        }
        
        if (Input.GetButton ("Run")) {

            // Squared magnitudes avoid a square root; with maxForwardSpeed 10 the threshold speed
            // is 3, so sqrMagnitude must reach 9.
            if (globalGameControls.characterMotor.movement.velocity.sqrMagnitude >= Mathf.Pow (globalGameControls.characterMotor.movement.maxForwardSpeed * 0.3f, 2.0f)) {
                
                if (runTimer > 0) {
                    if (runTimer >= globalGameControls.runAttackChargeTime) {
                        // runTimer drops back to 0 when charged, so it does not restart until Run
                        // is pressed again.
                        runAttack = true;
                        runTimer = 0;
                    } else {
                        runTimer += Time.deltaTime;
                    }
                }
            } else {
                // Slowing down while charged starts the overhang only once; a running overhang is
                // not restarted.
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
            // With the default 0.5 s, runAttack stays available for about half a second after the
            // run ends, then both are cleared; the timer still adds one frame, so the next check
            // starts above zero.
            if (runOverhang > runTimerOverhang) {
                runOverhang = 0;
                runAttack = false;
            }
            runOverhang += Time.deltaTime;
        }
    }
    /// <summary>
    /// Kicks the wand arm towards its recoil pose and eases it back, choosing the hipfire or sights
    /// pair of poses from the draw state.
    /// </summary>
    public virtual IEnumerator magicRecoil ()
    {
        // Current accuracy is used directly as the blend factor, and LerpAngle clamps it to 0..1:
        // 0.5 puts the kick halfway between the rest pose and the full recoil pose, 0 gives no
        // visible kick.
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
        
        // No recoil while the wand is being drawn or put away; rebounding then stays false.
        if (sheathed == 0)
            yield break;
        
        // Bumping the counter stops any ReboundTo still running from an earlier shot (it compares
        // its id to this counter), so only the newest recoil moves the arm.
        reboundCount++;
        yield return StartCoroutine (ReboundTo (recoilTo, recoilFrom, recoilSpeed));
        
        // Set only when this rebound completes; a newer shot that cancelled it has already set the
        // flag false.
        rebounding = true;
    }
    /// <summary>
    /// Zooms the main and hands cameras to the character's zoom FOV while blending the arm into the
    /// sights pose, then switches the draw state to -3.
    /// </summary>
    public virtual IEnumerator GoToIronSights ()
    {
        float zoomFOV = characterData.GetZoomFOV ();
        // Remembered so GoBackToHipfire can return to it.
        normalFOV = Camera.main.fieldOfView;
        
        globalGameControls.SetMouseSensToAim ();
			
        // Waits for any running pose blend, since MoveTo tracks only one blend at a time through
        // moveToRunning.
        while (moveToRunning) {
            yield return new WaitForEndOfFrame ();
        }

        StartCoroutine (MoveTo (anglesRangedSights, 10.0f / ironSightsFOVSpeed));

        // Steps once per physics step. For example, from 60 to a zoom of 45 at 2 per step the loop
        // ends at 44, and the check below snaps both cameras back to 45.
        while (Camera.main.fieldOfView > zoomFOV) {
            yield return new WaitForFixedUpdate ();
            Camera.main.fieldOfView = Camera.main.fieldOfView - ironSightsFOVSpeed;
            handsCam.fieldOfView = handsCam.fieldOfView - ironSightsFOVSpeed;
        }
        if (Camera.main.fieldOfView <= zoomFOV) {
            Camera.main.fieldOfView = zoomFOV;
            handsCam.fieldOfView = zoomFOV;
        }
        
        // The arm blend was started in parallel with the zoom, so this waits for it before fixing
        // the final pose.
        while (moveToRunning) {
            yield return new WaitForEndOfFrame ();
        }
        SetAngles (anglesRangedSights);
        
        sheathed = -3;
            
    }
    /// <summary>
    /// Mirror of GoToIronSights: restores the normal sensitivity and widens both cameras to the FOV
    /// recorded when entering the sights, then sets the draw state to -2.
    /// </summary>
    public virtual IEnumerator GoBackToHipfire ()
    {
        float zoomFOV = characterData.GetZoomFOV ();
        
        globalGameControls.SetMouseSensToNormal ();

        while (moveToRunning) {
            yield return new WaitForEndOfFrame ();
        }
        
        StartCoroutine (MoveTo (anglesRangedHipfire, 10.0f / ironSightsFOVSpeed));
        
        // Same overshoot-then-snap pattern as the zoom in, counting upwards.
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
    /// <summary>
    /// Handled only with the melee weapon drawn and no swing in progress; the flag set here stops
    /// melee input in Update until Attack or Block is released.
    /// </summary>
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
    /// <summary>
    /// Hides the arm at once with no put-away blend and marks the hands as empty.
    /// </summary>
    public virtual void DisableArm ()
    {
        SetAnimatorActive (false);
        sheathed = 1;
        upperArmStructure.SetActive (false);
    }
    /// <summary>
    /// Returns every combat flag to idle and clears the charge triggers and charged states;
    /// StartSheathe calls it once the arm reaches the put-away pose.
    /// </summary>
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
            // ChargeBreak is fired only when no swing is under way and the first swing has not
            // been done.
            if (!simpleSwingInProgress && !firstSwingDone)
                animator.SetTrigger ("ChargeBreak");
            // While putting away, the Sheathe trigger is kept so the put-away animation can still
            // play.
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
            GlobalGameControls.noAttack = false;
            // swinging was cleared above, so in this method the test depends only on
            // simpleAttacks.
            if (globalGameControls.simpleAttacks && !swinging) {
                GlobalGameControls.swingCharged = false;
                GlobalGameControls.mediumSwingCharged = false;
                GlobalGameControls.whirlwindCharged = false;
                GlobalGameControls.superlungeCharged = false;
                // chargeBreak is set only when no charge is running.
                if (!charging)
                    chargeBreak = true;
            }
        }
        clickedWhileSwinging = false;
        doConnectionSwing = false;
        sheathing = false;
        unsheathing = false;
    }
    /// <summary>
    /// Plays a random swing whoosh on the weapon source and, unless noVoice is set, a random attack
    /// shout chosen by health.
    /// </summary>
    public virtual void PlayAttackSound (bool noVoice)
    {
        AudioClip clip = null;
        if (!noVoice) {
            
            // Health as a fraction of maximum above the threshold picks the normal shouts; at or
            // below it the desperate ones are used.
            if (characterData.activeCharacter.hP / characterData.activeCharacter.maxHP > globalGameControls.desperateAttackSoundThreshold) {
                // Random.Range with integers excludes the upper bound, so any index of the array
                // can be chosen and none out of range.
                clip = characterData.activeCharacter.race.sounds.attack [Random.Range (0, characterData.activeCharacter.race.sounds.attack.Length)];
            } else {
                clip = characterData.activeCharacter.race.sounds.attackDesp [Random.Range (0, characterData.activeCharacter.race.sounds.attackDesp.Length)];
            }
            
            // Breathing is reset and looping turned off before the shout so it is not layered over
            // a looping breath.
            keyboardInterface.ResetHeavyBreathing ();
            vocalsAudioSource.loop = false;
            vocalsAudioSource.Stop ();
            vocalsAudioSource.PlayOneShot (clip);
        }
        clip = globalGameControls.sounds.swing [Random.Range (0, globalGameControls.sounds.swing.Length)];
        // Stopping first cuts off the previous clip so rapid swings do not stack; the pitch varies
        // by ±10% so repeats sound different.
        weaponAudioSource.Stop ();
        weaponAudioSource.pitch = Random.Range (0.9f, 1.1f);
        weaponAudioSource.PlayOneShot (clip);
    }
    public virtual void PlayClangSoundFullParry ()
    {
        AudioClip clip = null;	
        clip = globalGameControls.sounds.fullParryClang;
        weaponAudioSource.Stop ();
        // The full parry clang plays at or above normal pitch, 1.0 to 1.1, while the half parry
        // below uses 0.8 to 0.9.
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
    /// <summary>
    /// The voice is delayed by lungeSoundDelay, the same delay used for the lunge.
    /// </summary>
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
    /// <summary>
    /// Pushes physics props on layer 14 in front of the camera and returns whether any body was
    /// pushed.
    /// </summary>
    public virtual bool DoPhysicsWhack (bool isSackSmack)
    {
        float maxDist = 20;
        Vector2 mouseModifier = Vector2.zero;
        // By default the sphere is centred 30 units ahead of the camera with a radius of 20.
        float distFromCam = pWhackDistFromCam;

        float baseForce = pWhackBaseForce;
        // A sack smack keeps the defaults and pushes straight ahead; a swing adds its screen
        // direction and may change the sphere.
        if (!isSackSmack) {
            mouseModifier = GetSimpleSwingMouseDirection ();
            // Stages from 300 upwards use a 75-unit sphere centred on the camera itself.
            if (ssstage >= 300) {
                maxDist = 75.0f;
                distFromCam = 0;
            }
            if (inventory.meleeWeaponSlotType == 1) {
                // Slot type 1 pulls the sphere closer: 30 becomes 24.
                distFromCam *= 0.8f;
            }
        }

        Collider[] cols = null;

        Vector3 left = Camera.main.transform.position + Camera.main.transform.forward * distFromCam;
        // 1 << 14 is a mask with only bit 14 set, so only colliders on layer 14 are found.
        cols = Physics.OverlapSphere (left, maxDist, 1 << 14);

        mouseModifier *= 2.0f;

        // Built in camera space and turned into world space: a swing direction of (1, 0) gives (2,
        // 0, 50) locally, a push mostly forward with a sideways part.
        Vector3 pushDir = Camera.main.transform.TransformDirection (new Vector3 (mouseModifier.x, mouseModifier.y, baseForce));

        bool wasSuccessful = false;

        for (int i = 0; i < cols.Length; i++) {
            // Bodies without a rigidbody, floating bodies (no gravity) and kinematic bodies are
            // skipped.
            if (!cols [i].attachedRigidbody)
                continue;
            if (!cols [i].attachedRigidbody.useGravity)
                continue;
            if (cols [i].attachedRigidbody.isKinematic)
                continue;

            // Applied at the camera position rather than at the body, so an off-centre body also
            // receives spin; a body with several colliders in the sphere is pushed once per
            // collider.
            cols [i].attachedRigidbody.AddForceAtPosition (pushDir, Camera.main.transform.position, ForceMode.Impulse);
            wasSuccessful = true;
        }
        return wasSuccessful;
    }

    // ---- poses: the arm's joints are turned to ArmAngles (euler angles per joint) ----
    public virtual ArmAngles CurrentAngles ()
    {
        // localEulerAngles come back in 0..360 and are remapped below, so the pose blends from its
        // nearest equivalent angles.
        ArmAngles a = new ArmAngles ();
        a.upperArm = upperArm.localEulerAngles;
        a.forearm = forearm.localEulerAngles;
        a.hand = hand.localEulerAngles;
        a.weapon = weapon.localEulerAngles;
        MakeRightAngles (a);
        return a;
    }
    public virtual void SetAngles (ArmAngles a)
    {
        upperArm.localEulerAngles = a.upperArm;
        forearm.localEulerAngles = a.forearm;
        hand.localEulerAngles = a.hand;
        weapon.localEulerAngles = a.weapon;
    }
    // angles between -180 and 180, so that poses blend the short way round
    public virtual void MakeRightAngles (ArmAngles a)
    {
        a.upperArm = RightAngles (a.upperArm);
        a.forearm = RightAngles (a.forearm);
        a.hand = RightAngles (a.hand);
        a.weapon = RightAngles (a.weapon);
    }
    public virtual Vector3 RightAngles (Vector3 v)
    {
        // Mathf.Repeat wraps into 0..360 before the shift: 350 gives Repeat(530, 360) - 180 = -10,
        // and 180 maps to -180.
        return new Vector3 (Mathf.Repeat (v.x + 180, 360) - 180, Mathf.Repeat (v.y + 180, 360) - 180, Mathf.Repeat (v.z + 180, 360) - 180);
    }
    /// <summary>
    /// Builds a new pose blended joint by joint; neither input is changed.
    /// </summary>
    public virtual ArmAngles InterpolatedAngles (ArmAngles from, ArmAngles to, float t)
    {
        ArmAngles a = new ArmAngles ();
        a.upperArm = LerpAngles (from.upperArm, to.upperArm, t);
        a.forearm = LerpAngles (from.forearm, to.forearm, t);
        a.hand = LerpAngles (from.hand, to.hand, t);
        a.weapon = LerpAngles (from.weapon, to.weapon, t);
        return a;
    }
    public virtual Vector3 LerpAngles (Vector3 a, Vector3 b, float t)
    {
        // LerpAngle takes the shorter way round and clamps t to 0..1: from 350 to 10 at t = 0.5
        // gives 0, not 180.
        return new Vector3 (Mathf.LerpAngle (a.x, b.x, t), Mathf.LerpAngle (a.y, b.y, t), Mathf.LerpAngle (a.z, b.z, t));
    }
    // each frame of an animation drawn towards the mean of its neighbours by `amount`
    public virtual ArmAngles[] SmoothOutAnimation (ArmAngles[] frames, float amount)
    {
        // Arrays shorter than three frames have no inner frames and are returned as they are, the
        // same array object.
        if (frames == null || frames.Length < 3)
            return frames;
        ArmAngles[] smooth = new ArmAngles[frames.Length];
        // The end frames are the same ArmAngles objects as in the input, not copies.
        smooth [0] = frames [0];
        smooth [frames.Length - 1] = frames [frames.Length - 1];
        for (int i = 1; i < frames.Length - 1; i++) {
            // Neighbours are read from the input, so each smoothed frame is independent of the
            // others. For example, angles 0, 30 and 20 with amount 0.5 give the inner frame 30
            // blended halfway to 10, which is 20.
            ArmAngles mean = InterpolatedAngles (frames [i - 1], frames [i + 1], 0.5f);
            smooth [i] = InterpolatedAngles (frames [i], mean, amount);
        }
        return smooth;
    }
    // blends from the present pose to `target` over `steps` frames
    public virtual IEnumerator MoveTo (ArmAngles target, float steps)
    {
        // Only one flag for all blends, so callers that wait on it treat any blend as busy.
        moveToRunning = true;
        ArmAngles from = CurrentAngles ();
        // The start pose is captured once and each frame blends i / count from it, so the last
        // frame lands exactly on the target. For example, 100 sheathe steps at sheathe speed 2
        // round to 50 frames, and a fractional or zero count still gives at least one frame.
        int count = Mathf.Max (1, Mathf.RoundToInt (steps));
        for (int i = 1; i <= count; i++) {
            SetAngles (InterpolatedAngles (from, target, (float)i / count));
            yield return new WaitForEndOfFrame ();
        }
        moveToRunning = false;
    }
    // jumps to `to` (the recoil) and eases back to `from`, `speed` of the way each frame
    public virtual IEnumerator ReboundTo (ArmAngles to, ArmAngles from, float speed)
    {
        SetAngles (to);
        // Remembers the rebound number at the start; when magicRecoil starts a newer rebound the
        // counter changes and this one stops, leaving the arm to the newer one.
        int id = reboundCount;
        float t = 0;
        while (t < 1) {
            yield return new WaitForEndOfFrame ();
            if (id != reboundCount)
                yield break;
            // The step is at least 0.01, so a zero or negative speed still ends (after 100
            // frames); t is capped at 1 so the last frame rests exactly on `from`.
            t = Mathf.Min (t + Mathf.Max (speed, 0.01f), 1);
            SetAngles (InterpolatedAngles (to, from, t));
        }
    }
    public virtual IEnumerator BackToReady ()
    {
        // Uses the parry step count, so returning to the ready pose takes 6 frames by default.
        yield return StartCoroutine (MoveTo (anglesMeleeReady, (float)simpleParrySteps));
        isInMeleeReadyAnimation = true;
    }

    // ---- drawing and putting away: sheathed 1 = hands empty, 0 = on the way, -1 = melee weapon drawn,
    // -2 = wand at the hip, -3 = wand at the sights, 12 = swapping the wand for the melee weapon ----
    public virtual float GetSheatheSteps ()
    {
        // A higher sheathe speed gives fewer frames: 100 / 2 = 50.
        return sheatheSteps / characterData.GetSheatheSpeed ();
    }
    public virtual IEnumerator StartSheathe ()
    {
        // The state becomes 0 first so Sheathe and the other entry points, which need a settled
        // value, reject new requests during the blend.
        sheathed = 0;
        sheathing = true;
        if (animator)
            animator.SetTrigger ("Sheathe");
        yield return StartCoroutine (MoveTo (anglesMeleeSheathed, GetSheatheSteps ()));
        // Flags are reset only after the pose is reached; sheathing is still true here, so
        // ResetStates keeps the Sheathe trigger, and sheathing is cleared at the end of that call.
        ResetStates ();
        SetAnimatorActive (false);
        upperArmStructure.SetActive (false);
        sheathed = 1;
    }
    public virtual void Sheathe ()
    {
        if (sheathed == -1)
            StartCoroutine (StartSheathe ());
    }
    public virtual IEnumerator StartUnsheathe ()
    {
        sheathed = 0;
        unsheathing = true;
        // The arm is shown and the Animator enabled before the blend so the Unsheathe trigger can
        // be received.
        upperArmStructure.SetActive (true);
        SetAnimatorActive (true);
        animator.SetTrigger ("Unsheathe");
        yield return StartCoroutine (MoveTo (anglesMeleeReady, GetSheatheSteps ()));
        unsheathing = false;
        // Marked ready straight away so the first swing does not wait for LateUpdate to find the
        // ready state.
        isInMeleeReadyAnimation = true;
        sheathed = -1;
    }
    public virtual void Unsheathe ()
    {
        if (sheathed == 1)
            StartCoroutine (StartUnsheathe ());
    }
    public virtual IEnumerator StartHolsterWand ()
    {
        // From the sights the zoom is undone first; that leaves the state at -2 briefly before it
        // is set to 0 below.
        if (sheathed == -3)
            yield return StartCoroutine (GoBackToHipfire ());
        sheathed = 0;
        // Anything held is dropped and the load effect stopped before the arm lowers.
        magicShooter.DropObjectIfHolding ();
        magicShooter.BreakLoadFX ();
        SetRangedReticuleActive (false);
        yield return StartCoroutine (MoveTo (anglesMeleeSheathed, GetSheatheSteps ()));
        upperArmStructure.SetActive (false);
        sheathed = 1;
    }
    public virtual void HolsterWand ()
    {
        if (sheathed == -2 || sheathed == -3)
            StartCoroutine (StartHolsterWand ());
    }
    public virtual IEnumerator StartDrawWand ()
    {
        sheathed = 0;
        upperArmStructure.SetActive (true);
        // The wand pose is hand-set, so the Animator stays off.
        SetAnimatorActive (false);
        yield return StartCoroutine (MoveTo (anglesRangedHipfire, GetSheatheSteps ()));
        // Set again after the blend so the final pose is exact even if the blend was disturbed.
        SetAngles (anglesRangedHipfire);
        SetRangedReticuleActive (true);
        magicShooter.ResumeLoadFX ();
        sheathed = -2;
    }
    public virtual void DrawWand ()
    {
        if (sheathed == 1)
            StartCoroutine (StartDrawWand ());
    }
    public virtual IEnumerator StartSheatheAndDraw ()
    {
        yield return StartCoroutine (StartSheathe ());
        // StartSheathe finished at 1; returning to 0 at once keeps the entry points locked before
        // the draw starts.
        sheathed = 0;
        yield return StartCoroutine (StartDrawWand ());
    }
    public virtual void SheatheAndDraw ()
    {
        if (sheathed == -1)
            StartCoroutine (StartSheatheAndDraw ());
    }
    public virtual IEnumerator StartHolsterAndUnsheathe ()
    {
        // While this flag is set, Update keeps the Animator enabled through both stages.
        holsterAndUnsheathing = true;
        yield return StartCoroutine (StartHolsterWand ());
        // Between the two stages the state is held at 12 so no other draw or holster call starts
        // in between.
        sheathed = 12;
        yield return StartCoroutine (StartUnsheathe ());
        holsterAndUnsheathing = false;
    }
    public virtual void HolsterAndUnsheathe ()
    {
        if (sheathed == -2 || sheathed == -3) {
            StartCoroutine (StartHolsterAndUnsheathe ());
            // StartCoroutine runs the coroutine up to its first yield before returning, so this
            // overwrites the value it set there; 12 is accepted by none of the entry points'
            // checks, so a second request does nothing, and the coroutine writes new values at
            // later stages.
            sheathed = 12;
        }
    }

    // ---- reticule and cursor ----
    public virtual void SetRangedReticuleActive (bool state)
    {
        // The alternative reticule is used only when switched on and assigned; in either case the
        // centre dot shows only while the ranged reticule is hidden.
        if (altReticuleOn && altRangedReticule)
            altRangedReticule.SetActive (state);
        else
            rangedReticule.SetActive (state);
        whiteDotInMiddle.SetActive (!state);
    }
    public virtual void SetBackToDotReticule ()
    {
        rangedReticule.SetActive (false);
        if (altRangedReticule)
            altRangedReticule.SetActive (false);
        cursorGameObject.SetActive (false);
        whiteDotInMiddle.SetActive (true);
    }
    public virtual void setCursorPosition ()
    {
        // Returns the parry cursor to the place recorded in cursorStartPosition.
        cursorGameObject.transform.localPosition = cursorStartPosition;
    }
    // 0 = plain cursor, 1 = the swing is charged
    public virtual void setCursor (int type)
    {
        cursorGameObject.renderer.material.mainTexture = cursorTextures [type];
    }

    // ---- the simple swing ----
    public virtual IEnumerator Charge ()
    {
        // Returns the enumerator of a ChargeGenerator built on this component, so Charge can be
        // started with StartCoroutine like the other coroutines here.
        return new ChargeGenerator (this).GetEnumerator ();
    }
    public virtual void StartSimpleSwingAnimator ()
    {
        StartCoroutine (StartSSAnimatActual ());
    }
    // the swing clips' animation events: the blade's hit window opens here and closes in StopDoingSwing
    public virtual void StartDoingSwing ()
    {
        // Resetting the sweep count lets SwingSweepTest push props again in this swing.
        sweepsThisSwing = 0;
        swinging = true;
        SetTrailRenderersEnabled (true);
        // Only the collider of the weapon in hand is active for the hit window.
        SetActiveWeaponCollider ();
        swingingFrameCounter = 0;
        PlayAttackSound (false);
    }
    public virtual void StopDoingSwing ()
    {
        swinging = false;
        SetTrailRenderersEnabled (false);
        // Puts the counter past swingingFrames (12 gives 13), marking the window as over.
        swingingFrameCounter = swingingFrames + 1;
    }
    public virtual void SetDoingConnectionSwing (bool state)
    {
        // The field and the Animator parameter are always set together so they cannot disagree.
        doingConnectionSwing = state;
        animator.SetBool ("DoConnectionSwing", state);
    }
    public virtual void SetJustCanceledChargeTrue ()
    {
        justCanceledCharge = true;
    }
    public virtual void FlipWeaponToRight ()
    {
        Vector3 scale = weaponFlipper.localScale;
        // Negative x scale mirrors the weapon; using Abs makes both flips idempotent, so calling
        // one twice does not undo it.
        scale.x = -Mathf.Abs (scale.x);
        weaponFlipper.localScale = scale;
    }
    public virtual void FlipWeaponBackToNormal ()
    {
        Vector3 scale = weaponFlipper.localScale;
        scale.x = Mathf.Abs (scale.x);
        weaponFlipper.localScale = scale;
    }
    public virtual void SetTrailRenderersEnabled (bool state)
    {
        for (int i = 0; i < trailRenderers.Length; i++)
            trailRenderers [i].enabled = state;
    }
    // the hit collider of the weapon in hand is the active one
    public virtual void SetActiveWeaponCollider ()
    {
        // An axe, for example, maps to index 2, leaving only weaponColliders[2] active.
        int index = GetWTIndex ();
        for (int i = 0; i < weaponColliders.Length; i++)
            weaponColliders [i].SetActive (i == index);
    }
    // physics props are whacked once per swing
    public virtual void SwingSweepTest ()
    {
        // Only the first call after StartDoingSwing pushes props; later calls in the same swing
        // only count.
        if (sweepsThisSwing == 0)
            DoPhysicsWhack (false);
        sweepsThisSwing++;
    }
    // the lunge (sword) or whirlwind (other weapons) released after a charge pulling back
    public virtual IEnumerator StartLungeExtraColliderThing ()
    {
        // A charged lunge is checked first and wins over a charged whirlwind; without either, one
        // sweep test runs.
        if (GlobalGameControls.superlungeCharged) {
            characterData.SetLungeCooldown ();
            PlayLungeSound ();
            GlobalGameControls.lungeDmgActive = true;
            Vector3 direction = player.transform.forward;
            // Flattened to the ground plane so looking up or down does not lift the push; looking
            // straight up or down leaves a zero vector and so no push.
            direction.y = 0;
            StartCoroutine (characterData.StartPlayerPush (direction.normalized, lungeDuration, lungeSpeed));
            // The lunge damage flag stays on for exactly the push duration, after which the charge
            // is spent.
            yield return new WaitForSeconds (lungeDuration);
            GlobalGameControls.lungeDmgActive = false;
            GlobalGameControls.superlungeCharged = false;
            inventory.SetFireAndIceActiveAsNeeded ();
        } else if (GlobalGameControls.whirlwindCharged) {
            characterData.SetWhirlwindCooldown ();
            StartCoroutine (PlayWhirlwindSound ());
            // The whirlwind damage flag stays on for whirlwindDuration.
            GlobalGameControls.whirlwindDmgActive = true;
            yield return new WaitForSeconds (whirlwindDuration);
            GlobalGameControls.whirlwindDmgActive = false;
            GlobalGameControls.whirlwindCharged = false;
            inventory.SetFireAndIceActiveAsNeeded ();
        } else {
            yield return StartCoroutine (DoExtraColliderThingForOthers ());
        }
    }
    // while the swing's hit window is open, props in front of the weapon are pushed
    public virtual IEnumerator DoExtraColliderThingForOthers ()
    {
        // The sweep runs only inside a hit window, then the coroutine waits one frame.
        if (swinging)
            SwingSweepTest ();
        yield return new WaitForEndOfFrame ();
    }
    public virtual void StartPPHalfParry ()
    {
        PlayClangSoundHalfParry ();
        cameraSway.StartShake ();
        // Snaps to the pose of taking a parry and eases back to the parry pose, in 5 frames at the
        // default recoil speed.
        StartCoroutine (ReboundTo (anglesTakingParry, anglesSimpleParry, recoilSpeed));
    }
    // the direction the swing cuts across the screen
    public virtual Vector2 GetSimpleSwingMouseDirection ()
    {
        // Checked in order: whirlwind, stages 204, 201 and 202, then the swing type; types 0 and
        // unknown values cut to the right (1, 0), type 1 to the left, and 2 and above use the
        // heavy direction.
        if (GlobalGameControls.whirlwindCharged || GlobalGameControls.whirlwindDmgActive)
            return globalGameControls.whirlwindMouseDirection;
        if (ssstage == 204)
            return globalGameControls.sSHookMouseDirection;
        if (ssstage == 201)
            return new Vector2 (1, 0);
        if (ssstage == 202)
            return new Vector2 (-1, 0);
        if (simpleSwingType >= 2)
            return globalGameControls.sSHeavyMouseDirection;
        if (simpleSwingType == 1)
            return new Vector2 (-1, 0);
        return new Vector2 (1, 0);
    }
    public virtual bool GetIsLightSwing ()
    {
        // Types 0 and 1, and any negative value, count as light.
        return simpleSwingType < 2;
    }

    // ---- weapon types: 0 shortsword, 1 longsword, 2 axe, 3 mace ----
    public virtual int ItemTypeToIndex (int type)
    {
        // Any type not listed falls back to index 0.
        switch (type) {
        case ItemType.sword:
        case ItemType.upgradedSword:
            return 0;
        case ItemType.staff:
        case ItemType.wideStaff:
            return 1;
        case ItemType.axe:
        case ItemType.upgradedAxe:
            return 2;
        case ItemType.spear:
        case ItemType.upgradedSpear:
            return 3;
        }
        return 0;
    }
    public virtual int GetWTIndex ()
    {
        return ItemTypeToIndex (inventory.meleeWeaponSlotType);
    }
    public virtual float GetBaseSwingSpeed (int wTIndex)
    {
        // Any index other than 0, 1 or 2 uses the mace speed.
        switch (wTIndex) {
        case 0:
            return globalGameControls.baseSwingSpeedShortsword;
        case 1:
            return globalGameControls.baseSwingSpeedLongsword;
        case 2:
            return globalGameControls.baseSwingSpeedAxe;
        }
        return globalGameControls.baseSwingSpeedMace;
    }
    public virtual float GetMediumChargeAnimTime ()
    {
        switch (GetWTIndex ()) {
        case 0:
            return globalGameControls.baseSwingChargeAnimationTimeShortsword;
        case 1:
            return globalGameControls.baseSwingChargeAnimationTimeLongsword;
        case 2:
            return globalGameControls.baseSwingChargeAnimationTimeAxe;
        }
        return globalGameControls.baseSwingChargeAnimationTimeMace;
    }
    // x: multiplier of the initial steps, y: of the runtime (slower weapons and slower players take longer)
    public virtual Vector2 GetSSRuntimeMulti ()
    {
        // Both components are the same value: a base speed of 1.2 with a melee speed multiplier of
        // 1.5 gives 0.8, so a faster character shortens every scaled duration.
        float multi = GetBaseSwingSpeed (GetWTIndex ()) / characterData.GetMeleeSpeedMulti ();
        return new Vector2 (multi, multi);
    }
    public virtual float GetSSMediumRuntime ()
    {
        return simpleSwingRuntime * GetSSRuntimeMulti ().y * globalGameControls.heavySwingVirtualRuntimeMulti;
    }
    public virtual float GetSwingStartTime (int swingType)
    {
        // The swing type is clamped to the table, so -1 reads the first entry and 5 reads the
        // last: 0.3 × multiplier.
        return swingStartTimes [Mathf.Clamp (swingType, 0, swingStartTimes.Length - 1)] * GetSSRuntimeMulti ().y;
    }
    public virtual float GetSwingEndTime (int swingType)
    {
        return swingEndTimes [Mathf.Clamp (swingType, 0, swingEndTimes.Length - 1)] * GetSSRuntimeMulti ().y;
    }
    public virtual float GetSwingingForAbitInSeconds ()
    {
        return swingingForABitTime * GetSSRuntimeMulti ().y;
    }
    // seconds a light swing takes with the player's weapon (type -1) or with a weapon of the given type
    public virtual float GetSSRuntimeSecondsTotal (int type)
    {
        // -1 means the player's own weapon and speed: with 6 initial steps, a physics step of 0.02
        // and a runtime of 0.4, the base is 0.12 + 0.4 = 0.52 s, or about 0.42 s at a multiplier
        // of 0.8.
        if (type == -1)
            return (sSInitialSteps * Time.fixedDeltaTime + simpleSwingRuntime) * GetSSRuntimeMulti ().y;
        return GetStandardSSRuntimeTotal (type);
    }
    // the same for a weapon of that type without the player's speed bonuses (enemies' attack intervals)
    public virtual float GetStandardSSRuntimeTotal (int type)
    {
        // Uses only the weapon's base swing speed, leaving out the character's melee speed
        // multiplier.
        return (sSInitialSteps * Time.fixedDeltaTime + simpleSwingRuntime) * GetBaseSwingSpeed (ItemTypeToIndex (type));
    }
}
