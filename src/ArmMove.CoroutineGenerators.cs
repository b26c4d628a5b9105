/*
 * Melee-swing coroutines for ArmMove. Each nested generator takes the ArmMove in its constructor,
 * and its GetEnumerator yields wait objects that Unity steps through once the owner starts it with
 * StartCoroutine_Auto. The generators talk to each other only through shared state: owner fields,
 * the static flags runningStaticAnim, targeting, swinging and simpleSwingType, and properties on
 * globalGameControls and characterData that are read and written by name at runtime. The swing
 * generators start Charge and the other charge coroutines, then poll the flags those coroutines
 * set (swingCharged, mediumSwingCharged and the rest). They stop a running charge by setting
 * chargeBreak.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
public partial class ArmMove : MonoBehaviour
{
    internal sealed partial class StartSSAnimatActualGenerator : GenericGenerator<WaitForEndOfFrame>
    {
        /// <summary>
        /// The ArmMove whose fields, animator and child objects this enumerator reads and writes.
        /// The constructor sets it once.
        /// </summary>
        internal ArmMove owner;

        public StartSSAnimatActualGenerator(ArmMove self_)
        {
            owner = self_;
        }

        public override IEnumerator<WaitForEndOfFrame> GetEnumerator()
        {
            // Re-entry guard. If a swing is already in progress, this yields once and ends before
            // touching any state, so a second start cannot raise simpleSwingsRunning twice.
            if (owner.simpleSwingInProgress)
            {
                yield return null;
                yield break;
            }

            owner.pressedButtonToSwing = true;
            // Counts running swings. Each of the three exits below lowers it by one: the Block
            // cancel, the interrupted swing and the normal end. It stays balanced as long as the
            // enumerator runs to one of those exits.
            owner.simpleSwingsRunning = owner.simpleSwingsRunning + 1;
            owner.simpleSwingInProgress = true;
            ArmMove.runningStaticAnim = true;
            owner.sweepsThisSwing = 0;
            owner.setCursorPosition();
            owner.cursorGameObject.SetActive(true);
            // Reset and ResetPosition are looked up by name on armSway when this runs, through
            // late binding. Renaming them on the target is not caught by the compiler.
            UnityRuntimeServices.Invoke(
                owner.armSway,
                "Reset",
                new object[] {  },
                typeof(MonoBehaviour));

            UnityRuntimeServices.Invoke(
                owner.armSway,
                "ResetPosition",
                new object[] {  },
                typeof(MonoBehaviour));

            owner.whiteDotInMiddle.SetActive(true);
            owner.cursorGameObject.renderer.enabled = false;
            // Sets the property by name on globalGameControls. The four charge flags below are
            // also cleared here, so a charge left over from an earlier swing cannot carry into
            // this one.
            RuntimeServices.SetProperty(
                owner.globalGameControls,
                "noAttack",
                true);

            UnityRuntimeServices.Invoke(
                owner.globalGameControls,
                "BreakHintSwing",
                new object[] {  },
                typeof(MonoBehaviour));

            RuntimeServices.SetProperty(
                owner.globalGameControls,
                "swingCharged",
                false);

            RuntimeServices.SetProperty(
                owner.globalGameControls,
                "mediumSwingCharged",
                false);

            RuntimeServices.SetProperty(
                owner.globalGameControls,
                "whirlwindCharged",
                false);

            RuntimeServices.SetProperty(
                owner.globalGameControls,
                "superlungeCharged",
                false);

            owner.dontBeDoingSimpleSwingAnymore = false;
            // Animator triggers stay set until an animation consumes them or they are reset.
            // Clearing these stops a trigger left from a previous swing from firing a transition
            // as soon as this one starts.
            owner.animator.ResetTrigger("ChargeHeavySwing");
            owner.animator.ResetTrigger("ChargeBreak");
            owner.charging = false;
            // Setting chargeBreak to true makes any Charge dot loop that is still running stop at
            // its next check. A Charge started below sets it back to false for itself.
            owner.chargeBreak = true;
            owner.mediumChargeBreak = true;
            // Keeps the charge-phase loop below running until releasing Attack or pressing Block
            // clears it.
            owner.isInChargeAnimation = true;
            owner.StopDoingSwing();
            ArmMove.targeting = true;
            owner.ssstage = 0;
            string chargeTrigger = null;
            bool notPushing = false;
            bool pushingBack = false;
            // Top is the default direction. The input branch below replaces it for sideways
            // pushes.
            owner.currentTakeParryAnimName = "takeParryTop";
            owner.animator.SetBool(
                "PushingRight",
                false);

            owner.animator.SetBool(
                "PushingLeft",
                false);

            owner.animator.SetBool(
                "PushingBack",
                false);

            // Horizontal input outranks vertical. For example, Horizontal 0.4 gives PushingRight
            // and stage 201, and -0.4 gives PushingLeft and stage 202. With Horizontal 0 and
            // Vertical -1, the stage is 203 and ChargeSuperlungeOrWhirlwind starts. Any other
            // input gives stage 200 and starts Charge. Sideways pushes start no direction-specific
            // charge.
            if (Input.GetAxis("Horizontal") != 0)
            {
                owner.animator.SetBool(
                    "NotPushing",
                    false);

                notPushing = false;
                // This branch is taken only for a positive horizontal axis.
                if (!(Input.GetAxis("Horizontal") <= 0))
                {
                    owner.animator.SetBool(
                        "PushingRight",
                        true);

                    owner.currentTakeParryAnimName = "takeParryRight";
                    owner.ssstage = 201;
                }
                else
                {
                    owner.animator.SetBool(
                        "PushingLeft",
                        true);

                    owner.currentTakeParryAnimName = "takeParryLeft";
                    owner.ssstage = 202;
                }
            }
            else if (!(Input.GetAxis("Vertical") >= 0))
            {
                owner.animator.SetBool(
                    "PushingBack",
                    true);

                owner.animator.SetBool(
                    "NotPushing",
                    false);

                pushingBack = true;
                owner.StartCoroutine_Auto(owner.ChargeSuperlungeOrWhirlwind());
                owner.ssstage = 203;
            }
            else
            {
                owner.animator.SetBool(
                    "NotPushing",
                    true);

                notPushing = true;
                owner.StartCoroutine_Auto(owner.Charge());
                owner.ssstage = 200;
            }
            // Slot type 1 or 16 picks the longsword charge trigger, 2 the axe and 3 the mace. Any
            // other value leaves chargeTrigger null.
            object weaponSlotType = UnityRuntimeServices.GetProperty(owner.inventory, "meleeWeaponSlotType");
            if (RuntimeServices.EqualityOperator(weaponSlotType, 1) || RuntimeServices.EqualityOperator(weaponSlotType, 16))
            {
                chargeTrigger = "StartChargeLongsword";
            }
            else if (RuntimeServices.EqualityOperator(weaponSlotType, 2))
            {
                chargeTrigger = "StartChargeAxe";
            }
            else if (RuntimeServices.EqualityOperator(weaponSlotType, 3))
            {
                chargeTrigger = "StartChargeMace";
            }
            owner.animator.speed = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(
                    owner.characterData,
                    "GetSimpleMeleeSpeedMulti",
                    new object[] {  },
                    typeof(MonoBehaviour)));

            ArmMove.targeting = true;
            // ChargeMedium starts for every direction and runs alongside any coroutine started
            // above.
            owner.StartCoroutine_Auto(owner.ChargeMedium());
            owner.animator.SetTrigger(chargeTrigger);
            owner.isInMeleeReadyAnimation = false;
            owner.isInChargedState = false;
            owner.animator.SetBool(
                "LetGoOfButton",
                false);

            // DontGoToReadyNow is set false again on the Block-cancel exit and on the
            // interrupted-swing exit.
            owner.animator.SetBool(
                "DontGoToReadyNow",
                true);

            // Charge phase. Runs once per frame until isInChargeAnimation and isInChargedState are
            // both false.
            while (owner.isInChargeAnimation || owner.isInChargedState)
            {
                // A centred push fires ChargeHeavySwing once swingCharged is set. A back push
                // fires it on whirlwindCharged or superlungeCharged. A sideways push never fires
                // it here. The trigger is set again on every frame the condition holds.
                if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                            owner.globalGameControls,
                            "swingCharged")) && notPushing || (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                            owner.globalGameControls,
                            "whirlwindCharged")) && pushingBack || RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                            owner.globalGameControls,
                            "superlungeCharged")) && pushingBack))
                {
                    owner.animator.SetTrigger("ChargeHeavySwing");
                }

                // Block is checked before Attack release, so on a frame with both, the charge is
                // cancelled. This exit clears the charge flags, stops any running charge and
                // lowers the swing counter. It then ends the enumerator without playing a swing.
                if (Input.GetButton("Block"))
                {
                    owner.justCanceledCharge = true;
                    RuntimeServices.SetProperty(
                        owner.globalGameControls,
                        "mediumSwingCharged",
                        false);

                    RuntimeServices.SetProperty(
                        owner.globalGameControls,
                        "swingCharged",
                        false);

                    if (owner.charging)
                    {
                        owner.charging = false;
                        owner.chargeBreak = true;
                        owner.ClearChargeDots();
                    }

                    if (owner.mediumCharging)
                    {
                        owner.mediumCharging = false;
                        owner.mediumChargeBreak = true;
                    }

                    owner.chargeBreak = true;
                    owner.animator.SetTrigger("ChargeBreak");
                    owner.animator.SetBool(
                        "DontGoToReadyNow",
                        false);

                    owner.isInChargeAnimation = false;
                    owner.isInChargedState = false;
                    owner.simpleSwingInProgress = false;
                    owner.simpleSwingsRunning = owner.simpleSwingsRunning - 1;
                    ArmMove.targeting = false;
                    ArmMove.runningStaticAnim = false;
                    owner.isInMeleeReadyAnimation = true;
                    owner.firstSwingDone = true;
                    owner.ResetStates();
                    yield break;
                }

                // Releasing Attack clears both loop flags, so the loop ends after this frame's
                // wait. justStoppedCharging stays true until the swing phase clears it after its
                // first frame.
                if (!Input.GetButton("Attack"))
                {
                    owner.animator.SetBool(
                        "LetGoOfButton",
                        true);

                    owner.isInChargeAnimation = false;
                    owner.isInChargedState = false;
                    owner.justStoppedCharging = true;
                }

                yield return new WaitForEndOfFrame();
                // Set again after every wait, so the guard at the top still holds if the flag was
                // changed while this enumerator was suspended.
                owner.simpleSwingInProgress = true;
            }

            // Unused start-charge triggers are cleared, so they cannot start another charge after
            // the swing.
            owner.animator.ResetTrigger("StartChargeMace");
            owner.animator.ResetTrigger("StartChargeAxe");
            owner.animator.ResetTrigger("StartChargeLongsword");
            owner.animator.SetBool(
                "LetGoOfButton",
                true);

            owner.simpleSwingInProgress = true;
            owner.swingingForEnemyCollScript = true;
            ArmMove.targeting = false;
            // Stage 203 (a back push) gets the lunge collider coroutine. Every other stage gets
            // DoExtraColliderThingForOthers.
            if (owner.ssstage == 203)
            {
                owner.StartCoroutine_Auto(owner.StartLungeExtraColliderThing());
            }
            else
            {
                owner.StartCoroutine_Auto(owner.DoExtraColliderThingForOthers());
            }

            if (owner.isInChargedState && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                        owner.globalGameControls,
                        "swingCharged")))
            {
                RuntimeServices.SetProperty(
                    owner.globalGameControls,
                    "mediumSwingCharged",
                    true);
            }

            owner.whiteDotInMiddle.SetActive(false);
            bool wasRightSwing = false;
            // Change detection for the swing loop. wasRightSwing starts false, so if isRightSwing
            // is already true on the first pass, the change branch runs at once.
            int lastStage = owner.ssstage;
            // Swing phase. Runs while none of the ready, charge or charged flags is set and
            // animator layer 0 is not settled in the state tagged meleeReadyActualTagHash.
            // Reaching that state while still in a transition keeps the loop going until the
            // transition finishes.
            while (!owner.isInMeleeReadyAnimation && !owner.isInChargeAnimation && !owner.isInChargedState && (owner.animator.GetCurrentAnimatorStateInfo(0).tagHash != owner.meleeReadyActualTagHash || owner.animator.IsInTransition(0)))
            {
                // A change of swing side or stage counts as a new sweep. Enemy collision is turned
                // back on, the connection swing is cleared and DecEnchChargeIfHit runs.
                if (owner.isRightSwing != wasRightSwing || lastStage != owner.ssstage)
                {
                    owner.swingingForEnemyCollScript = true;
                    owner.SetDoingConnectionSwing(false);
                    owner.DecEnchChargeIfHit();
                }

                // Runs after the change check, so on a change frame with Attack held the
                // connection swing is set again in the same pass.
                if (owner.canDoConnectionSwing && Input.GetButton("Attack"))
                {
                    owner.swingingForEnemyCollScript = false;
                    owner.SetDoingConnectionSwing(true);
                }

                // A new collider coroutine starts on every pass of this loop, in addition to the
                // one started before it.
                owner.StartCoroutine_Auto(owner.DoExtraColliderThingForOthers());
                // Reads as (stop requested and not in a connection swing) or sheathing. Sheathing
                // ends the swing even during a connection swing.
                if (owner.dontBeDoingSimpleSwingAnymore && !owner.doingConnectionSwing || owner.sheathing)
                {
                    owner.simpleSwingInProgress = false;
                    owner.simpleSwingsRunning = owner.simpleSwingsRunning - 1;
                    owner.animator.SetBool(
                        "DontGoToReadyNow",
                        false);

                    owner.whiteDotInMiddle.SetActive(true);
                    owner.SetTrailRenderersEnabled(false);
                    ArmMove.targeting = false;
                    owner.chargeBreak = true;
                    ArmMove.runningStaticAnim = false;
                    owner.firstSwingDone = true;
                    owner.swingingForEnemyCollScript = false;
                    owner.DecEnchChargeIfHit();
                    owner.ResetStates();
                    owner.isInMeleeReadyAnimation = true;
                    yield break;
                }

                // Saved after the checks, so the next pass compares against this frame's values.
                wasRightSwing = owner.isRightSwing;
                lastStage = owner.ssstage;
                yield return new WaitForEndOfFrame();
                owner.simpleSwingInProgress = true;
                owner.justStoppedCharging = false;
            }

            // Normal end, reached once the animator is settled in the ready-tagged state. It does
            // the same bookkeeping as the interrupted exit.
            owner.simpleSwingInProgress = false;
            owner.simpleSwingsRunning = owner.simpleSwingsRunning - 1;
            ArmMove.runningStaticAnim = false;
            ArmMove.targeting = false;
            owner.whiteDotInMiddle.SetActive(true);
            owner.chargeBreak = true;
            owner.firstSwingDone = true;
            owner.DecEnchChargeIfHit();
            owner.swingingForEnemyCollScript = false;
            owner.ResetStates();
            owner.isInMeleeReadyAnimation = true;
            yield return null;
        }
    }
    [System.Serializable]
    internal sealed class StartSimpleSwingGenerator : GenericGenerator<WaitForEndOfFrame>
    {
        internal ArmMove owner;
        
        /// <summary>
        /// Plays one simple swing. The Attack hold is tracked first, to raise the swing level. Then
        /// the animation is followed frame by frame, with the hit, sound and trail windows, before
        /// the next swing in the chain is set up.
        /// </summary>
        public StartSimpleSwingGenerator(ArmMove self_)
        {
            owner = self_;
        }
        
        public override IEnumerator<WaitForEndOfFrame> GetEnumerator()
        {
            UnityRuntimeServices.Invoke(
                owner.armSway,
                "Reset",
                new object[] {  },
                typeof(MonoBehaviour));

            owner.whiteDotInMiddle.SetActive(true);
            owner.cursorGameObject.renderer.enabled = false;
            RuntimeServices.SetProperty(
                owner.globalGameControls,
                "noAttack",
                true);

            ArmMove.runningStaticAnim = true;
            ArmMove.targeting = true;
            owner.simpleSwingInProgress = true;
            int swingLevel = 1;
            bool secondSwing = false;
            // When sSLetGoOfButton starts true, the hold loop below is skipped. Nothing inside
            // that loop sets it, so apart from Block the loop ends only when the flag is set
            // outside this enumerator.
            if (owner.doConnectionSwing || owner.justDidRightSwing)
            {
                owner.sSLetGoOfButton = true;
                owner.animator.SetTrigger("LetGoOfButton");
            }
            else
            {
                owner.sSLetGoOfButton = false;
                owner.animator.ResetTrigger("LetGoOfButton");
            }

            owner.animator.SetBool(
                "DoConnectionSwing",
                owner.doConnectionSwing);

            int initialSteps = (int)(owner.sSInitialSteps * owner.GetSSRuntimeMulti().x);
            string chargeTrigger = null;
            // Same weapon-slot mapping as in the directional swing. Slots other than 1, 16, 2 and
            // 3 leave chargeTrigger null.
            object weaponSlotType = UnityRuntimeServices.GetProperty(owner.inventory, "meleeWeaponSlotType");
            if (RuntimeServices.EqualityOperator(weaponSlotType, 1) || RuntimeServices.EqualityOperator(weaponSlotType, 16))
            {
                chargeTrigger = "StartChargeLongsword";
            }
            else if (RuntimeServices.EqualityOperator(weaponSlotType, 2))
            {
                chargeTrigger = "StartChargeAxe";
            }
            else if (RuntimeServices.EqualityOperator(weaponSlotType, 3))
            {
                chargeTrigger = "StartChargeMace";
            }

            // After a right swing, this call plays the second swing, type 1. Otherwise it is type
            // 0. A fresh swing starts ChargeMedium and the weapon's charge animation. A connection
            // swing skips charging and releases at once.
            if (owner.justDidRightSwing)
            {
                secondSwing = true;
                ArmMove.simpleSwingType = 1;
            }
            else
            {
                ArmMove.simpleSwingType = 0;
                if (!owner.doConnectionSwing)
                {
                    owner.StartCoroutine_Auto(owner.ChargeMedium());
                    owner.animator.SetTrigger(chargeTrigger);
                }
                else
                {
                    owner.sSLetGoOfButton = true;
                    owner.animator.SetTrigger("LetGoOfButton");
                }
            }

            // The second swing flips the weapon to the right for every slot except 2.
            if (!RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(owner.inventory, "meleeWeaponSlotType"), 2) && secondSwing)
            {
                owner.FlipWeaponToRight();
            }

            bool cancelled = false;
            float heldTime = 0;
            int chargeStage = 0;
            // Hold loop. Each frame, the level goes from 1 to 2 when mediumSwingCharged is set,
            // and from 2 to 3 when swingCharged is set. The checks run in order, so if both flags
            // are already true the level jumps from 1 to 3 in a single pass.
            while (!owner.sSLetGoOfButton)
            {
                yield return new WaitForEndOfFrame();
                heldTime += Time.deltaTime;
                if (swingLevel == 1 && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                            owner.globalGameControls,
                            "mediumSwingCharged")))
                {
                    swingLevel = 2;
                    ArmMove.simpleSwingType = 2;
                    owner.FlipWeaponBackToNormal();
                    // chargeStage goes 0, then 1, then 2, so Charge starts at most once per swing.
                    // It starts only after the medium charge, and only while the character is not
                    // running.
                    if (!owner.doConnectionSwing && chargeStage == 0)
                    {
                        chargeStage = 1;
                    }
                }

                if (chargeStage == 1 && !owner.moveToRunning && !owner.runningAnim)
                {
                    chargeStage = 2;
                    owner.StartCoroutine_Auto(owner.Charge());
                }

                if (swingLevel == 2 && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                            owner.globalGameControls,
                            "swingCharged")))
                {
                    swingLevel = 3;
                    ArmMove.simpleSwingType = 3;
                    owner.FlipWeaponBackToNormal();
                    initialSteps = (int)(owner.sSInitialSteps * owner.GetSSRuntimeMulti().x);
                    owner.animator.SetTrigger("ChargeHeavySwing");
                }

                // Block sets cancelled and breaks out. The timed swing below is skipped, but the
                // cleanup after it still runs.
                if (Input.GetButton("Block"))
                {
                    cancelled = true;
                    RuntimeServices.SetProperty(
                        owner.globalGameControls,
                        "mediumSwingCharged",
                        false);

                    RuntimeServices.SetProperty(
                        owner.globalGameControls,
                        "swingCharged",
                        false);

                    if (owner.charging)
                    {
                        owner.charging = false;
                        owner.chargeBreak = true;
                        owner.ClearChargeDots();
                    }

                    if (owner.mediumCharging)
                    {
                        owner.mediumCharging = false;
                        owner.mediumChargeBreak = true;
                    }

                    owner.animator.SetTrigger("ChargeBreak");
                    ArmMove.targeting = false;
                    break;
                }
            }

            // Fired on both the release path and the cancel path. The one-frame wait gives the
            // animator time to act on it before its state is read.
            owner.animator.SetTrigger("LetGoOfButton");
            yield return new WaitForEndOfFrame();

            if (!cancelled)
            {
                if (swingLevel == 1 && !owner.doConnectionSwing)
                {
                    initialSteps = (int)(owner.sSInitialSteps * owner.GetSSRuntimeMulti().x);
                    initialSteps = (int)(initialSteps * Mathf.Clamp01(1 - heldTime / owner.GetMediumChargeAnimTime()));
                }

                float swingRuntime = owner.simpleSwingRuntime;
                if (swingLevel == 1)
                {
                    swingRuntime = owner.simpleSwingRuntime * owner.GetSSRuntimeMulti().y;
                }
                else if (swingLevel == 2)
                {
                    swingRuntime = owner.GetSSMediumRuntime();
                }

                owner.whiteDotInMiddle.SetActive(false);
                // Logs the next state's name hash next to the hash of the named medium-swing
                // state. The following line logs the elapsed seconds in that next state.
                MonoBehaviour.print(RuntimeServices.Coerce(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                owner.animator.GetNextAnimatorStateInfo(0).nameHash,
                                "         "),
                            Animator.StringToHash("Base.armAnim_MediumSwing-Longsword")),
                        typeof(string)));

                MonoBehaviour.print((owner.animator.GetNextAnimatorStateInfo(0).normalizedTime % 1 * owner.animator.GetNextAnimatorStateInfo(0).length));

                // Copies the supercharge and charge flags at release, so that after the swing only
                // the flags that were active when it started are cleared.
                if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                            owner.characterData,
                            "stamSupercharged")))
                {
                    owner.superchargeSwing = true;
                }
                else
                {
                    owner.superchargeSwing = false;
                }

                if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                            owner.globalGameControls,
                            "swingCharged")))
                {
                    owner.chargeSwing = true;
                }
                else
                {
                    owner.chargeSwing = false;
                }

                if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                            owner.globalGameControls,
                            "mediumSwingCharged")))
                {
                    owner.mediumChargeSwing = true;
                }
                else
                {
                    owner.mediumChargeSwing = false;
                }

                ArmMove.targeting = false;
                owner.beenSwingingForABit = false;
                owner.setCursorPosition();
                owner.SetTrailRenderersEnabled(false);
                // Stops any charge still running, so no more dots light or charge flags change
                // during the swing.
                if (owner.charging)
                {
                    owner.charging = false;
                    owner.chargeBreak = true;
                    owner.ClearChargeDots();
                }

                if (owner.mediumCharging)
                {
                    owner.mediumCharging = false;
                    owner.mediumChargeBreak = true;
                }

                owner.runTimer = 0;
                float animLength = default(float);
                MonoBehaviour.print(RuntimeServices.Coerce(
                        RuntimeServices.op_Addition(
                            "animator.GetCurrentAnimatorStateInfo(0).length = ",
                            owner.animator.GetCurrentAnimatorStateInfo(0).length),
                        typeof(string)));

                float swingTime = 0;
                // swingTime grows by deltaTime after each wait. The bound is the current state's
                // elapsed seconds (normalizedTime % 1 × length), read again on every pass. Each
                // event below fires when swingTime lands within half a frame of its target. For
                // example, a start time of 0.3 with animLength 1.5 gives a target of 0.2. At 50
                // fps the window is 0.19 to 0.21.
                while (swingTime < owner.animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1 * owner.animator.GetCurrentAnimatorStateInfo(0).length)
                {
                    animLength = (owner.animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1 * owner.animator.GetCurrentAnimatorStateInfo(0).length);
                    if (swingTime > owner.GetSwingStartTime(ArmMove.simpleSwingType) / animLength - Time.deltaTime * 0.5f && swingTime < owner.GetSwingStartTime(ArmMove.simpleSwingType) / animLength + Time.deltaTime * 0.5f)
                    {
                        owner.sweepsThisSwing = 0;
                        ArmMove.swinging = true;
                        owner.SetTrailRenderersEnabled(true);
                        owner.SetActiveWeaponCollider();
                        owner.swingingFrameCounter = 0;
                        // Levels 1 and 2 pass true to PlayAttackSound only for slot 1. Level 3
                        // always passes false.
                        if (swingLevel < 2)
                        {
                            if (!RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(owner.inventory, "meleeWeaponSlotType"), 1))
                            {
                                owner.PlayAttackSound(false);
                            }
                            else
                            {
                                owner.PlayAttackSound(true);
                            }
                        }
                        else
                        {
                            owner.PlayAttackSound(false);
                        }
                    }

                    if (swingTime > owner.GetSwingEndTime(ArmMove.simpleSwingType) / animLength - Time.deltaTime * 0.5f && swingTime < owner.GetSwingEndTime(ArmMove.simpleSwingType) / animLength + Time.deltaTime * 0.5f)
                    {
                        ArmMove.swinging = false;
                        owner.SetTrailRenderersEnabled(false);
                        // Pushing the counter past swingingFrames marks the swing's frames as
                        // over.
                        owner.swingingFrameCounter = owner.swingingFrames + 1;
                    }

                    // The target is animLength minus GetSwingingForAbitInSeconds()/animLength. For
                    // example, 1.5 - 0.3/1.5 = 1.3. Reaching it ends any connection swing and sets
                    // beenSwingingForABit.
                    if (swingTime > animLength - owner.GetSwingingForAbitInSeconds() / animLength - Time.deltaTime * 0.5f && swingTime < animLength - owner.GetSwingingForAbitInSeconds() / animLength + Time.deltaTime * 0.5f)
                    {
                        owner.doConnectionSwing = false;
                        owner.beenSwingingForABit = true;
                    }

                    yield return new WaitForEndOfFrame();
                    swingTime += Time.deltaTime;
                }

                // Repeats the end-window state after the loop, so trails and swinging are off even
                // if the end window was never hit.
                owner.swingingFrameCounter = owner.swingingFrames + 1;
                owner.SetTrailRenderersEnabled(false);
                ArmMove.swinging = false;
                // A stamina supercharge is used up by one swing.
                if (owner.superchargeSwing)
                {
                    RuntimeServices.SetProperty(
                        owner.characterData,
                        "stamSupercharged",
                        false);

                    owner.superchargeSwing = false;
                }

                // Types 0 and 1 set up the chain. Type 0 sets justDidRightSwing, so the next call
                // plays type 1. Type 1 sets justDidLeftSwing, so the call after that starts at
                // type 0 again. Charged types 2 and 3 clear both flags.
                if (ArmMove.simpleSwingType < 2)
                {
                    owner.lastSwingTimer = owner.lastSwingConnectionTime;
                    if (ArmMove.simpleSwingType == 0)
                    {
                        owner.justDidRightSwing = true;
                        owner.justDidLeftSwing = false;
                    }
                    else
                    {
                        owner.justDidLeftSwing = true;
                        owner.justDidRightSwing = false;
                    }
                }
                else
                {
                    owner.justDidRightSwing = false;
                    owner.justDidLeftSwing = false;
                }
            }

            // Runs after both a finished swing and a cancelled one.
            owner.whiteDotInMiddle.SetActive(true);
            owner.cursorGameObject.SetActive(false);
            owner.whiteDotInMiddle.SetActive(true);
            owner.FlipWeaponBackToNormal();
            if (owner.chargeSwing)
            {
                RuntimeServices.SetProperty(
                    owner.globalGameControls,
                    "swingCharged",
                    false);

                owner.chargeSwing = false;
            }

            if (owner.mediumChargeSwing)
            {
                RuntimeServices.SetProperty(
                    owner.globalGameControls,
                    "mediumSwingCharged",
                    false);

                owner.mediumChargeSwing = false;
            }

            // A click during a type 0 or type 1 swing queues a connection swing. The next call
            // then skips the hold loop. Every path through this if/else ends with
            // runningStaticAnim false and noAttack false.
            if (!owner.doConnectionSwing && owner.clickedWhileSwinging && (owner.justDidRightSwing || owner.justDidLeftSwing))
            {
                owner.clickedWhileSwinging = false;
                owner.doConnectionSwing = true;
                ArmMove.runningStaticAnim = false;
                RuntimeServices.SetProperty(
                    owner.globalGameControls,
                    "noAttack",
                    false);
            }
            else
            {
                if (owner.justDidRightSwing || owner.justDidLeftSwing)
                {
                    ArmMove.runningStaticAnim = false;
                    RuntimeServices.SetProperty(
                        owner.globalGameControls,
                        "noAttack",
                        false);

                }

                owner.clickedWhileSwinging = false;
                owner.doConnectionSwing = false;
                if (!owner.justDidRightSwing && !owner.justDidLeftSwing)
                {
                    ArmMove.runningStaticAnim = false;
                    RuntimeServices.SetProperty(
                        owner.globalGameControls,
                        "noAttack",
                        false);

                }
            }

            // Clearing the guard lets the next swing start.
            owner.simpleSwingInProgress = false;
            yield return null;
        }
    }
    [System.Serializable]
    internal sealed class ChargeGenerator : GenericGenerator<WaitForSeconds>
    {
        internal ArmMove owner;
        
        /// <summary>
        /// Fills the charge dots over the character's charge time. It then sets swingCharged,
        /// unless chargeBreak was raised in the meantime, for example by a swing that starts or
        /// cancels.
        /// </summary>
        public ChargeGenerator(ArmMove self_)
        {
            owner = self_;
        }
        
        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            // Stops at once if a charge is already running, a full charge is already held, or the
            // character cannot charge.
            if (owner.charging || RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                        owner.globalGameControls,
                        "swingCharged")) || !RuntimeServices.ToBool(UnityRuntimeServices.Invoke(
                        owner.characterData,
                        "CanChargeSwing",
                        new object[] {  },
                        typeof(MonoBehaviour))))
            {
                yield return null;
                yield break;
            }

            // Cleared here so that only a chargeBreak set after this point cancels this charge.
            owner.chargeBreak = false;
            owner.charging = true;
            float chargeTime = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(
                        owner.characterData,
                        "GetSwingChargeTime",
                        new object[] {  },
                        typeof(MonoBehaviour)));

            // Example: a charge time of 1.2 s with 4 dots gives 0.3 s per dot. The loop checks
            // chargeBreak before each dot. An empty chargeDots array divides by zero in float,
            // giving infinity or NaN rather than an exception, and the loop then does not run.
            float dotInterval = chargeTime / owner.chargeDots.Length;
            for (int dot = 0; dot < owner.chargeDots.Length && !owner.chargeBreak; dot++)
            {
                if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                            owner.globalGameControls,
                            "simpleAttacks")))
                {
                    // In simpleAttacks mode the dots stay hidden, but the full wait still happens.
                    owner.chargeDots[dot].SetActive(true);
                }

                yield return new WaitForSeconds(dotInterval);
            }

            if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                        owner.globalGameControls,
                        "simpleAttacks")))
            {
                // In simpleAttacks mode, directional stages 201 to 204, and any charge ending
                // outside the charged state, are cancelled instead of completing.
                if (owner.ssstage == 201 || owner.ssstage == 202 || owner.ssstage == 203 || owner.ssstage == 204)
                {
                    owner.chargeBreak = true;
                }

                if (!owner.isInChargedState)
                {
                    owner.chargeBreak = true;
                }
            }

            // On success the sound plays, swingCharged is set, and outside simpleAttacks the
            // cursor switches to 1. A broken charge sets swingCharged false instead.
            if (!owner.chargeBreak)
            {
                owner.PlayChargeSwingSound();
                RuntimeServices.SetProperty(
                    owner.globalGameControls,
                    "swingCharged",
                    true);

                if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(
                            owner.globalGameControls,
                            "simpleAttacks")))
                {
                    owner.setCursor(1);
                }
            }
            else
            {
                RuntimeServices.SetProperty(
                    owner.globalGameControls,
                    "swingCharged",
                    false);

            }

            // The dots are cleared on both the success path and the broken path.
            owner.ClearChargeDots();
            yield return null;
        }
    }
    [System.Serializable]
    internal sealed partial class jz : GenericGenerator<WaitForEndOfFrame>
    {
        internal ArmMove owner;
        
        public jz(ArmMove self_)
        {
            owner = self_;
        }
        
        /// <summary>
        /// Returns a new ka enumerator built around the same owner.
        /// </summary>
        public override IEnumerator<WaitForEndOfFrame> GetEnumerator()
        {
            return new ka(owner);
        }

        [System.Serializable]
        internal sealed partial class ka : GenericGeneratorEnumerator<WaitForEndOfFrame>, IEnumerator
        {
            internal float bjv;
            internal float bjw;
            internal ArmMove owner;

            public ka(ArmMove self_)
            {
                owner = self_;
            }
        }
    }
}
