/*
 * Runs the arm's melee charge, swing and parry sequences as Unity coroutines that poll input each
 * frame and steer an Animator through triggers and bools. StartSSAnimatActual reads the movement
 * axes to pick a charge variant and starts the matching charge timers. It then waits for Attack
 * release or Block, and follows the swing until the animator is back in its ready state.
 * StartSimpleSwing is a staged variant: it moves from light to medium to heavy as the charged
 * flags on globalGameControls turn true, then times colliders, trails and sounds against the
 * current clip. State passes between coroutines through fields and globalGameControls properties,
 * and most methods rely on the references Initiate caches.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class ArmMove : MonoBehaviour
{
	/// <summary>
	/// Runs one whole charge, release and swing. While a swing is in progress, a second start does
	/// nothing. simpleSwingsRunning goes up once here and down once on each of the three exits:
	/// Block cancel, early abort and normal end.
	/// </summary>
	public virtual System.Collections.IEnumerator StartSSAnimatActual()
	{
		if (!this.simpleSwingInProgress)
		{
			this.pressedButtonToSwing = true;
			this.simpleSwingsRunning++;
			this.simpleSwingInProgress = true;
			runningStaticAnim = true;
			this.sweepsThisSwing = 0;
			this.setCursorPosition();
			this.cursorGameObject.SetActive(true);
			UnityRuntimeServices.Invoke(this.armSway, "Reset", new object[0], typeof(MonoBehaviour));
			UnityRuntimeServices.Invoke(this.armSway, "ResetPosition", new object[0], typeof(MonoBehaviour));
			this.whiteDotInMiddle.SetActive(true);
			this.cursorGameObject.renderer.enabled = false;
			RuntimeServices.SetProperty(this.globalGameControls, "noAttack", true);
			UnityRuntimeServices.Invoke(this.globalGameControls, "BreakHintSwing", new object[0], typeof(MonoBehaviour));
			// All four charged flags are cleared before charging starts, so a charge left from an
			// earlier swing cannot fire ChargeHeavySwing in the hold loop below.
			RuntimeServices.SetProperty(this.globalGameControls, "swingCharged", false);
			RuntimeServices.SetProperty(this.globalGameControls, "mediumSwingCharged", false);
			RuntimeServices.SetProperty(this.globalGameControls, "whirlwindCharged", false);
			RuntimeServices.SetProperty(this.globalGameControls, "superlungeCharged", false);
			this.dontBeDoingSimpleSwingAnymore = false;
			this.animator.ResetTrigger("ChargeHeavySwing");
			this.animator.ResetTrigger("ChargeBreak");
			this.charging = false;
			this.chargeBreak = true;
			this.mediumChargeBreak = true;
			this.isInChargeAnimation = true;
			bool inMeleeReadyAnimation = false;
			this.StopDoingSwing();
			targeting = true;
			// ssstage records the chosen direction: 200 neutral, 201 right, 202 left, 203 back.
			// Every branch below overwrites this 0. The swing loop compares ssstage between
			// frames, and 203 later selects the lunge collider coroutine.
			this.ssstage = 0;
			string triggerNameCharge = null;
			bool notPushing = false;
			bool pushingRight = false;
			bool pushingLeft = false;
			bool pushingBack = false;
			this.currentTakeParryAnimName = "takeParryTop";
			this.animator.SetBool("PushingRight", false);
			this.animator.SetBool("PushingLeft", false);
			this.animator.SetBool("PushingBack", false);
			// Horizontal input takes priority. Any nonzero Horizontal picks right (positive) or
			// left (negative). Only when Horizontal is exactly 0 does a negative Vertical pick the
			// back variant; anything else is neutral.
			if (Input.GetAxis("Horizontal") != 0)
			{
				this.animator.SetBool("NotPushing", false);
				notPushing = false;
				if (!(Input.GetAxis("Horizontal") <= 0))
				{
					this.animator.SetBool("PushingRight", true);
					pushingRight = true;
					this.currentTakeParryAnimName = "takeParryRight";
					this.ssstage = 201;
				}
				else
				{
					this.animator.SetBool("PushingLeft", true);
					pushingLeft = true;
					this.currentTakeParryAnimName = "takeParryLeft";
					this.ssstage = 202;
				}
			}
			else if (!(Input.GetAxis("Vertical") >= 0))
			{
				this.animator.SetBool("PushingBack", true);
				this.animator.SetBool("NotPushing", false);
				pushingBack = true;
				// Only the back direction starts the superlunge/whirlwind charge, and only neutral
				// starts Charge() below. ChargeMedium is started for every direction further down.
				this.StartCoroutine_Auto(this.ChargeSuperlungeOrWhirlwind());
				this.ssstage = 203;
			}
			else
			{
				this.animator.SetBool("NotPushing", true);
				notPushing = true;
				this.StartCoroutine_Auto(this.Charge());
				this.ssstage = 200;
			}
			// Slot types 1 and 16 share the longsword trigger, 2 maps to the axe and 3 to the
			// mace. StartSimpleSwing uses the same mapping.
			object meleeWeaponSlotType = UnityRuntimeServices.GetProperty(this.inventory, "meleeWeaponSlotType");
			if (RuntimeServices.EqualityOperator(meleeWeaponSlotType, 1) || RuntimeServices.EqualityOperator(meleeWeaponSlotType, 16))
			{
				triggerNameCharge = "StartChargeLongsword";
			}
			else if (RuntimeServices.EqualityOperator(meleeWeaponSlotType, 2))
			{
				triggerNameCharge = "StartChargeAxe";
			}
			else if (RuntimeServices.EqualityOperator(meleeWeaponSlotType, 3))
			{
				triggerNameCharge = "StartChargeMace";
			}
			// The character's melee speed multiplier is applied to the animator before the charge
			// trigger fires, so the charge clip and the swing that follows both play at that rate.
			this.animator.speed = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(this.characterData, "GetSimpleMeleeSpeedMulti", new object[0], typeof(MonoBehaviour)));
			targeting = true;
			this.StartCoroutine_Auto(this.ChargeMedium());
			this.animator.SetTrigger(triggerNameCharge);
			this.isInMeleeReadyAnimation = false;
			this.isInChargedState = false;
			this.animator.SetBool("LetGoOfButton", false);
			this.animator.SetBool("DontGoToReadyNow", true);
			// Hold phase, one pass per frame. This method only ever sets these two flags false
			// (Attack released or Block), so isInChargedState can only become true through other
			// code running between frames.
			while (this.isInChargeAnimation || this.isInChargedState)
			{
				// Parsed as (swingCharged and neutral) or (whirlwindCharged and back) or
				// (superlungeCharged and back). It is re-checked each frame, so the heavy trigger
				// fires as soon as the matching charge timer finishes while the button is still
				// held.
				if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "swingCharged")) && notPushing != false || (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "whirlwindCharged")) && pushingBack != false || RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "superlungeCharged")) && pushingBack != false))
				{
					this.animator.SetTrigger("ChargeHeavySwing");
				}
				// Block cancels the charge at any point in the hold. It clears the medium and
				// heavy flags and raises both break flags, which ChargeMedium polls to stop early.
				// It then unwinds the same state as the normal exit and ends the coroutine without
				// swinging.
				if (Input.GetButton("Block"))
				{
					this.justCanceledCharge = true;
					bool breakAttack = true;
					RuntimeServices.SetProperty(this.globalGameControls, "mediumSwingCharged", false);
					RuntimeServices.SetProperty(this.globalGameControls, "swingCharged", false);
					if (this.charging)
					{
						this.charging = false;
						this.chargeBreak = true;
						this.ClearChargeDots();
					}
					if (this.mediumCharging)
					{
						this.mediumCharging = false;
						this.mediumChargeBreak = true;
					}
					this.chargeBreak = true;
					this.animator.SetTrigger("ChargeBreak");
					this.animator.SetBool("DontGoToReadyNow", false);
					this.isInChargeAnimation = false;
					this.isInChargedState = false;
					this.simpleSwingInProgress = false;
					this.simpleSwingsRunning--;
					targeting = false;
					runningStaticAnim = false;
					this.isInMeleeReadyAnimation = true;
					this.firstSwingDone = true;
					this.ResetStates();
					yield break;
				}
				// Releasing Attack clears both loop flags, so the loop ends after this frame's
				// yield. LetGoOfButton tells the animator to leave the charge state.
				if (!Input.GetButton("Attack"))
				{
					this.animator.SetBool("LetGoOfButton", true);
					this.isInChargeAnimation = false;
					this.isInChargedState = false;
					this.justStoppedCharging = true;
				}
				yield return new WaitForEndOfFrame();
				// Set again after each wait, so a clear made elsewhere during the frame does not
				// stick while this coroutine still owns the swing.
				this.simpleSwingInProgress = true;
			}
			this.animator.ResetTrigger("StartChargeMace");
			this.animator.ResetTrigger("StartChargeAxe");
			this.animator.ResetTrigger("StartChargeLongsword");
			this.animator.SetBool("LetGoOfButton", true);
			this.simpleSwingInProgress = true;
			this.swingingForEnemyCollScript = true;
			targeting = false;
			// The back (203) variant gets the lunge collider coroutine; every other direction gets
			// DoExtraColliderThingForOthers.
			if (this.ssstage == 203)
			{
				this.StartCoroutine_Auto(this.StartLungeExtraColliderThing());
			}
			else
			{
				this.StartCoroutine_Auto(this.DoExtraColliderThingForOthers());
			}
			if (this.isInChargedState && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "swingCharged")))
			{
				RuntimeServices.SetProperty(this.globalGameControls, "mediumSwingCharged", true);
			}
			this.whiteDotInMiddle.SetActive(false);
			bool wasRightSwing = false;
			int prevSSStage = this.ssstage;
			float t;
			t = default(float);
			t = 0;
			// Swing phase. It runs until layer 0 sits in a state tagged with
			// meleeReadyActualTagHash and is not mid-transition, or until any of the three phase
			// flags turns true.
			while (!this.isInMeleeReadyAnimation && !this.isInChargeAnimation && !this.isInChargedState && (this.animator.GetCurrentAnimatorStateInfo(0).tagHash != this.meleeReadyActualTagHash || this.animator.IsInTransition(0)))
			{
				// Within this loop, isRightSwing and ssstage change only through other code. When
				// either differs from last frame, a new swing segment has begun: the connection
				// swing flag is reset and any hit from the previous segment is charged against the
				// weapon.
				if (this.isRightSwing != wasRightSwing || prevSSStage != this.ssstage)
				{
					this.swingingForEnemyCollScript = true;
					this.SetDoingConnectionSwing(false);
					this.DecEnchChargeIfHit();
				}
				// Holding Attack while a connection swing is allowed chains into it.
				// swingingForEnemyCollScript is lowered for its duration.
				if (this.canDoConnectionSwing && Input.GetButton("Attack"))
				{
					this.swingingForEnemyCollScript = false;
					this.SetDoingConnectionSwing(true);
				}
				this.StartCoroutine_Auto(this.DoExtraColliderThingForOthers());
				// Parsed as (dontBeDoingSimpleSwingAnymore and no connection swing) or sheathing.
				// Sheathing therefore aborts even during a connection swing.
				if (this.dontBeDoingSimpleSwingAnymore && !this.doingConnectionSwing || this.sheathing)
				{
					this.simpleSwingInProgress = false;
					this.simpleSwingsRunning--;
					this.animator.SetBool("DontGoToReadyNow", false);
					this.whiteDotInMiddle.SetActive(true);
					this.SetTrailRenderersEnabled(false);
					targeting = false;
					this.chargeBreak = true;
					runningStaticAnim = false;
					this.firstSwingDone = true;
					this.swingingForEnemyCollScript = false;
					this.DecEnchChargeIfHit();
					this.ResetStates();
					this.isInMeleeReadyAnimation = true;
					yield break;
				}
				// Recorded after the abort check and before the yield, so next frame's comparison
				// above sees exactly one frame of change.
				wasRightSwing = this.isRightSwing;
				prevSSStage = this.ssstage;
				yield return new WaitForEndOfFrame();
				this.simpleSwingInProgress = true;
				this.justStoppedCharging = false;
				t += Time.deltaTime;
			}
			// Normal end. This mirrors the abort branch, releasing targeting, the static-animation
			// lock and the swing counter before marking the arm ready.
			this.simpleSwingInProgress = false;
			this.simpleSwingsRunning--;
			runningStaticAnim = false;
			targeting = false;
			this.whiteDotInMiddle.SetActive(true);
			this.chargeBreak = true;
			this.firstSwingDone = true;
			this.DecEnchChargeIfHit();
			this.swingingForEnemyCollScript = false;
			this.ResetStates();
			this.isInMeleeReadyAnimation = true;
		}
	}
	
	/// <summary>
	/// Charges one use of the equipped weapon's limited enchantment, but only if the swing hit
	/// someone. It is called from several exit points of a single swing.
	/// </summary>
	public virtual void DecEnchChargeIfHit()
	{
		if (this.hitSomeoneThisSwing)
		{
			object item = UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(this.globalGameControls, "inventory"), "GetEquippedWeaponItem", new object[0], typeof(MonoBehaviour));
			if (!(item is Item))
			{
				item = RuntimeServices.Coerce(item, typeof(Item));
			}
			Item weaponItem = (Item)item;
			if (!RuntimeServices.EqualityOperator(weaponItem, null) && weaponItem != null)
			{
				// Floored at zero, for example 3 becomes 2, and 0 stays 0.
				weaponItem.enchLimited = Mathf.Max(weaponItem.enchLimited - 1, 0);
				if (RuntimeServices.ToBool(UnityRuntimeServices.Invoke(this.characterData, "HasCrumblingWeapon", new object[0], typeof(MonoBehaviour))) && RuntimeServices.ToBool(UnityRuntimeServices.Invoke(this.characterData, "CrumblingWeaponDecay", new object[]{weaponItem}, typeof(MonoBehaviour))))
				{
				}
				UnityRuntimeServices.Invoke(this.characterData, "ExterminateIfHas", new object[0], typeof(MonoBehaviour));
			}
			else
			{
				// If no Item is equipped, the hit cannot be charged to anything, so the arm
				// sheathes instead.
				this.Sheathe();
			}
		}
		// Cleared in every case, so a second call in the same swing (the exit paths above call it
		// again) charges nothing more.
		this.hitSomeoneThisSwing = false;
	}
	
	public virtual void ChargeSwingAgainIfButtonDown()
	{
	}
	
	/// <summary>
	/// Staged swing. It holds in the charge while the button is down, moving from stage 1 (light)
	/// to 2 (medium) to 3 (heavy). It then plays the swing, timing the hit window against the
	/// current clip, and finally sets the alternation and chaining flags for the next call.
	/// </summary>
	public virtual System.Collections.IEnumerator StartSimpleSwing()
	{
		UnityRuntimeServices.Invoke(this.armSway, "Reset", new object[0], typeof(MonoBehaviour));
		this.whiteDotInMiddle.SetActive(true);
		this.cursorGameObject.renderer.enabled = false;
		RuntimeServices.SetProperty(this.globalGameControls, "noAttack", true);
		runningStaticAnim = true;
		targeting = true;
		this.simpleSwingInProgress = true;
		int stage = 1;
		bool left = false;
		ArmAngles[] animation = null;
		AnimationCurve graph = null;
		// A connection swing, or the swing that follows a right swing, starts already released and
		// so skips the charge wait below.
		if (this.doConnectionSwing || this.justDidRightSwing)
		{
			this.sSLetGoOfButton = true;
			this.animator.SetTrigger("LetGoOfButton");
		}
		else
		{
			this.sSLetGoOfButton = false;
			this.animator.ResetTrigger("LetGoOfButton");
		}
		this.animator.SetBool("DoConnectionSwing", this.doConnectionSwing);
		// Scaled by the x of the runtime multiplier and truncated. For example, 20 steps times 1.5
		// gives 30.
		int initStepsActual = (int)(this.sSInitialSteps * this.GetSSRuntimeMulti().x);
		string triggerNameCharge = null;
		object meleeWeaponSlotType = UnityRuntimeServices.GetProperty(this.inventory, "meleeWeaponSlotType");
		if (RuntimeServices.EqualityOperator(meleeWeaponSlotType, 1) || RuntimeServices.EqualityOperator(meleeWeaponSlotType, 16))
		{
			triggerNameCharge = "StartChargeLongsword";
		}
		else if (RuntimeServices.EqualityOperator(meleeWeaponSlotType, 2))
		{
			triggerNameCharge = "StartChargeAxe";
		}
		else if (RuntimeServices.EqualityOperator(meleeWeaponSlotType, 3))
		{
			triggerNameCharge = "StartChargeMace";
		}
		// Light swings alternate. After a right swing (type 0) this call becomes a left swing
		// (type 1) and does not start a medium charge.
		if (this.justDidRightSwing)
		{
			left = true;
			simpleSwingType = 1;
		}
		else
		{
			simpleSwingType = 0;
			if (!this.doConnectionSwing)
			{
				this.StartCoroutine_Auto(this.ChargeMedium());
				this.animator.SetTrigger(triggerNameCharge);
			}
			else
			{
				this.sSLetGoOfButton = true;
				this.animator.SetTrigger("LetGoOfButton");
			}
		}
		object inventoryMeleeWeaponSlotType = UnityRuntimeServices.GetProperty(this.inventory, "meleeWeaponSlotType");
		// Every slot type except 2 flips the weapon for a left swing. Stage 2 flips it back.
		if (!RuntimeServices.EqualityOperator(inventoryMeleeWeaponSlotType, 2))
		{
			if (left)
			{
				this.FlipWeaponToRight();
			}
		}
		bool breakAttack = false;
		float timeBeenCharging = 0;
		int pleaseChargeHeavySwing = 0;
		// This loop ends only when sSLetGoOfButton is true or Block is pressed. Within this method
		// the flag is only set before the loop, so a charging swing depends on other code to set
		// it.
		while (!this.sSLetGoOfButton)
		{
			yield return new WaitForEndOfFrame();
			timeBeenCharging += Time.deltaTime;
			if (stage == 1 && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "mediumSwingCharged")))
			{
				stage = 2;
				simpleSwingType = 2;
				this.FlipWeaponBackToNormal();
				if (!this.doConnectionSwing && pleaseChargeHeavySwing == 0)
				{
					pleaseChargeHeavySwing = 1;
				}
			}
			// pleaseChargeHeavySwing goes 0 (none), then 1 (requested at stage 2), then 2
			// (started). The heavy Charge() waits until the player is not moving to or playing the
			// running animation, and the value 2 keeps it from starting twice.
			if (pleaseChargeHeavySwing == 1 && !this.moveToRunning && !this.runningAnim)
			{
				pleaseChargeHeavySwing = 2;
				this.StartCoroutine_Auto(this.Charge());
			}
			// Stage 3 needs stage 2 first, so the heavy flag is ignored until the medium flag has
			// been seen.
			if (stage == 2 && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "swingCharged")))
			{
				stage = 3;
				animation = this.animationSimpleHeavy;
				graph = this.simpleHeavyAnimGraph;
				simpleSwingType = 3;
				this.FlipWeaponBackToNormal();
				initStepsActual = (int)(this.sSInitialSteps * this.GetSSRuntimeMulti().x);
				this.animator.SetTrigger("ChargeHeavySwing");
			}
			if (Input.GetButton("Block"))
			{
				breakAttack = true;
				RuntimeServices.SetProperty(this.globalGameControls, "mediumSwingCharged", false);
				RuntimeServices.SetProperty(this.globalGameControls, "swingCharged", false);
				if (this.charging)
				{
					this.charging = false;
					this.chargeBreak = true;
					this.ClearChargeDots();
				}
				if (this.mediumCharging)
				{
					this.mediumCharging = false;
					this.mediumChargeBreak = true;
				}
				this.animator.SetTrigger("ChargeBreak");
				targeting = false;
				break;
			}
		}
		this.animator.SetTrigger("LetGoOfButton");
		yield return new WaitForEndOfFrame();
		// Block skips the whole swing and goes straight to the shared cleanup below.
		if (!breakAttack)
		{
			if (stage == 1 && !this.doConnectionSwing)
			{
				initStepsActual = (int)(this.sSInitialSteps * this.GetSSRuntimeMulti().x);
				// A quick release shortens the light swing's start. For example, 30 steps after
				// 0.25 s of a 1.0 s medium charge gives 30 × 0.75 = 22.5, truncated to 22.
				// Charging for the full time or longer clamps it to 0.
				initStepsActual = (int)(initStepsActual * Mathf.Clamp01(1 - timeBeenCharging / this.GetMediumChargeAnimTime()));
			}
			// Stage 1 uses the base runtime times the multiplier's y, stage 2 uses the medium
			// runtime, and stage 3 keeps the base runtime.
			float runtimeActual = this.simpleSwingRuntime;
			if (stage == 1)
			{
				runtimeActual = this.simpleSwingRuntime * this.GetSSRuntimeMulti().y;
			}
			else if (stage == 2)
			{
				runtimeActual = this.GetSSMediumRuntime();
			}
			this.whiteDotInMiddle.SetActive(false);
			print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this.animator.GetNextAnimatorStateInfo(0).nameHash, "         "), Animator.StringToHash("Base.armAnim_MediumSwing-Longsword")));
			print(this.animator.GetNextAnimatorStateInfo(0).normalizedTime % 1 * this.animator.GetNextAnimatorStateInfo(0).length);
			// The charged flags are copied into fields here; the cleanup after the swing uses
			// these copies to decide which globalGameControls flags to clear.
			if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.characterData, "stamSupercharged")))
			{
				this.superchargeSwing = true;
			}
			else
			{
				this.superchargeSwing = false;
			}
			if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "swingCharged")))
			{
				this.chargeSwing = true;
			}
			else
			{
				this.chargeSwing = false;
			}
			if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "mediumSwingCharged")))
			{
				this.mediumChargeSwing = true;
			}
			else
			{
				this.mediumChargeSwing = false;
			}
			targeting = false;
			this.beenSwingingForABit = false;
			this.setCursorPosition();
			this.SetTrailRenderersEnabled(false);
			if (this.charging)
			{
				this.charging = false;
				this.chargeBreak = true;
				this.ClearChargeDots();
			}
			if (this.mediumCharging)
			{
				this.mediumCharging = false;
				this.mediumChargeBreak = true;
			}
			this.runTimer = 0;
			float playbackTime;
			playbackTime = default(float);
			print(RuntimeServices.op_Addition("animator.GetCurrentAnimatorStateInfo(0).length = ", this.animator.GetCurrentAnimatorStateInfo(0).length));
			float t = 0;
			// Runs until t reaches the seconds already played in the current loop of the layer 0
			// clip. For example, with a length of 1.2 s and normalizedTime of 2.5, the limit is
			// 0.5 × 1.2 = 0.6 s.
			while (t < this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1 * this.animator.GetCurrentAnimatorStateInfo(0).length)
			{
				playbackTime = this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1 * this.animator.GetCurrentAnimatorStateInfo(0).length;
				// Fires on the frame where t falls strictly within half a frame of
				// GetSwingStartTime divided by playbackTime. With deltaTime 0.02 and a quotient of
				// 0.3, that window is 0.29 to 0.31. This is where trails, the weapon collider and
				// the attack sound switch on.
				if (!(t <= this.GetSwingStartTime(simpleSwingType) / playbackTime - Time.deltaTime * 0.5f) && !(t >= this.GetSwingStartTime(simpleSwingType) / playbackTime + Time.deltaTime * 0.5f))
				{
					this.sweepsThisSwing = 0;
					swinging = true;
					this.SetTrailRenderersEnabled(true);
					this.SetActiveWeaponCollider();
					this.swingingFrameCounter = 0;
					// Light swings with slot type 1 pass true to PlayAttackSound; other light
					// swings and all medium and heavy swings pass false.
					if (stage < 2)
					{
						object inventoryMeleeWeaponSlotType2 = UnityRuntimeServices.GetProperty(this.inventory, "meleeWeaponSlotType");
						if (!RuntimeServices.EqualityOperator(inventoryMeleeWeaponSlotType2, 1))
						{
							this.PlayAttackSound(false);
						}
						else
						{
							this.PlayAttackSound(true);
						}
					}
					else
					{
						this.PlayAttackSound(false);
					}
				}
				// Same half-frame window around the end time. Setting swingingFrameCounter past
				// swingingFrames closes the hit window.
				if (!(t <= this.GetSwingEndTime(simpleSwingType) / playbackTime - Time.deltaTime * 0.5f) && !(t >= this.GetSwingEndTime(simpleSwingType) / playbackTime + Time.deltaTime * 0.5f))
				{
					swinging = false;
					this.SetTrailRenderersEnabled(false);
					this.swingingFrameCounter = this.swingingFrames + 1;
				}
				// By operator precedence the target is playbackTime minus
				// (GetSwingingForAbitInSeconds / playbackTime). Reaching it ends any pending
				// connection swing and marks the swing as long enough.
				if (!(t <= playbackTime - this.GetSwingingForAbitInSeconds() / playbackTime - Time.deltaTime * 0.5f) && !(t >= playbackTime - this.GetSwingingForAbitInSeconds() / playbackTime + Time.deltaTime * 0.5f))
				{
					this.doConnectionSwing = false;
					this.beenSwingingForABit = true;
				}
				yield return new WaitForEndOfFrame();
				t += Time.deltaTime;
			}
			// Repeated after the loop in case the end window was never hit, so the collider window
			// and trails are always closed.
			this.swingingFrameCounter = this.swingingFrames + 1;
			this.SetTrailRenderersEnabled(false);
			swinging = false;
			if (this.superchargeSwing)
			{
				RuntimeServices.SetProperty(this.characterData, "stamSupercharged", false);
				this.superchargeSwing = false;
			}
			// Only light swings set lastSwingTimer and the alternation flags. Type 0 sets
			// justDidRightSwing, which makes the next call a left swing. Type 1 sets
			// justDidLeftSwing, so the next call is a right swing again. Medium and heavy swings
			// clear both.
			if (simpleSwingType < 2)
			{
				this.lastSwingTimer = this.lastSwingConnectionTime;
				if (simpleSwingType == 0)
				{
					this.justDidRightSwing = true;
					this.justDidLeftSwing = false;
				}
				else
				{
					this.justDidLeftSwing = true;
					this.justDidRightSwing = false;
				}
			}
			else
			{
				this.justDidRightSwing = false;
				this.justDidLeftSwing = false;
			}
		}
		this.whiteDotInMiddle.SetActive(true);
		this.cursorGameObject.SetActive(false);
		this.whiteDotInMiddle.SetActive(true);
		this.FlipWeaponBackToNormal();
		if (this.chargeSwing)
		{
			RuntimeServices.SetProperty(this.globalGameControls, "swingCharged", false);
			this.chargeSwing = false;
		}
		if (this.mediumChargeSwing)
		{
			RuntimeServices.SetProperty(this.globalGameControls, "mediumSwingCharged", false);
			this.mediumChargeSwing = false;
		}
		// A click during a light swing queues a connection swing for the next call and releases
		// noAttack so it can start. In every other case the pending flags are cleared.
		if (!this.doConnectionSwing && this.clickedWhileSwinging && (this.justDidRightSwing || this.justDidLeftSwing))
		{
			this.clickedWhileSwinging = false;
			this.doConnectionSwing = true;
			runningStaticAnim = false;
			RuntimeServices.SetProperty(this.globalGameControls, "noAttack", false);
		}
		else
		{
			if (this.justDidRightSwing || this.justDidLeftSwing)
			{
				runningStaticAnim = false;
				RuntimeServices.SetProperty(this.globalGameControls, "noAttack", false);
			}
			this.clickedWhileSwinging = false;
			this.doConnectionSwing = false;
			if (!this.justDidRightSwing && !this.justDidLeftSwing)
			{
				runningStaticAnim = false;
				RuntimeServices.SetProperty(this.globalGameControls, "noAttack", false);
			}
		}
		this.simpleSwingInProgress = false;
	}
	
	/// <summary>
	/// Enters the parry pose. It re-enables mouse look, blocks attacks and moves the arm to
	/// anglesSimpleParry over simpleParrySteps. StopSimpleParry undoes the attack lock and returns
	/// the arm to ready.
	/// </summary>
	public virtual void StartSimpleParry()
	{
		UnityRuntimeServices.Invoke(this.keyboardInterface, "EnableMouseLook", new object[0], typeof(MonoBehaviour));
		this.whiteDotInMiddle.SetActive(false);
		targeting = false;
		RuntimeServices.SetProperty(this.globalGameControls, "noAttack", true);
		this.parrying = true;
		this.simpleSwingInProgress = false;
		this.crossfading = false;
		this.StartCoroutine(this.MoveTo(this.anglesSimpleParry, (float)this.simpleParrySteps));
	}
	
	/// <summary>
	/// Breaks the start-parry hint two seconds after the first call, and only when hints are shown.
	/// Nothing in this method resets waitingToBreakHint, so later calls stop at the check above.
	/// </summary>
	public virtual System.Collections.IEnumerator WaitThenBreakHintParry()
	{
		if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "showHints")))
		{
			yield break;
		}
		if (this.waitingToBreakHint)
		{
			yield break;
		}
		this.waitingToBreakHint = true;
		float t = 0;
		while (t < 2)
		{
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		UnityRuntimeServices.Invoke(this.globalGameControls, "BreakHint", new object[]{HintBreak.StartParry}, typeof(MonoBehaviour));
	}
	
	public virtual void StopSimpleParry()
	{
		this.parrying = false;
		RuntimeServices.SetProperty(this.globalGameControls, "noAttack", false);
		this.setCursorPosition();
		this.StartCoroutine(this.BackToReady());
		this.cursorGameObject.SetActive(false);
		this.whiteDotInMiddle.SetActive(true);
		this.FlipWeaponBackToNormal();
	}
	
	public virtual void SetHeavySwingCharged()
	{
		RuntimeServices.SetProperty(this.globalGameControls, "swingCharged", true);
	}
	
	/// <summary>
	/// For slot types 1 and 16 this charges a superlunge, and for any other slot type a whirlwind,
	/// each only if characterData allows it. The full charge time always runs; the charge succeeds
	/// only if the arm is in the charged state at the end.
	/// </summary>
	public virtual System.Collections.IEnumerator ChargeSuperlungeOrWhirlwind()
	{
		if (!this.charging && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "whirlwindCharged")) && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "superlungeCharged")))
		{
			float t;
			t = default(float);
			float chargeTime;
			chargeTime = default(float);
			if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.inventory, "meleeWeaponSlotType"), 1) || RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.inventory, "meleeWeaponSlotType"), 16))
			{
				if (RuntimeServices.ToBool(UnityRuntimeServices.Invoke(this.characterData, "CanSuperlunge", new object[0], typeof(MonoBehaviour))))
				{
					this.chargeBreak = false;
					this.charging = true;
					chargeTime = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(this.characterData, "GetSuperlungeChargeTime", new object[0], typeof(MonoBehaviour)));
					t = 0;
					while (t < chargeTime)
					{
						yield return new WaitForEndOfFrame();
						t += Time.deltaTime;
					}
					// Letting go before the wait ends leaves isInChargedState false, which turns
					// the finished wait into a break. The charged flag is then cleared and no
					// particles are shown.
					if (!this.isInChargedState)
					{
						this.chargeBreak = true;
					}
					if (!this.chargeBreak)
					{
						this.PlayChargeSwingSound();
						RuntimeServices.SetProperty(this.globalGameControls, "superlungeCharged", true);
						UnityRuntimeServices.Invoke(this.inventory, "SetFireParticlesActive", new object[]{true}, typeof(MonoBehaviour));
					}
					else
					{
						RuntimeServices.SetProperty(this.globalGameControls, "superlungeCharged", false);
						yield break;
					}
				}
			}
			else
			{
				if (RuntimeServices.ToBool(UnityRuntimeServices.Invoke(this.characterData, "CanWhirlwind", new object[0], typeof(MonoBehaviour))))
				{
					this.chargeBreak = false;
					this.charging = true;
					chargeTime = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(this.characterData, "GetWhirlwindChargeTime", new object[0], typeof(MonoBehaviour)));
					t = 0;
					while (t < chargeTime)
					{
						yield return new WaitForEndOfFrame();
						t += Time.deltaTime;
					}
					if (!this.isInChargedState)
					{
						this.chargeBreak = true;
					}
					if (!this.chargeBreak)
					{
						this.PlayChargeSwingSound();
						RuntimeServices.SetProperty(this.globalGameControls, "whirlwindCharged", true);
						UnityRuntimeServices.Invoke(this.inventory, "SetIceParticlesActive", new object[]{true}, typeof(MonoBehaviour));
					}
					else
					{
						RuntimeServices.SetProperty(this.globalGameControls, "whirlwindCharged", false);
						yield break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sets mediumSwingCharged after baseSwingMediumChargeTime times the medium charge animation
	/// time. Unlike the superlunge timer, this one exits early as soon as mediumChargeBreak is
	/// raised, for example by Block.
	/// </summary>
	public virtual System.Collections.IEnumerator ChargeMedium()
	{
		if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "mediumSwingCharged")))
		{
			this.mediumChargeBreak = false;
			this.mediumCharging = true;
			float t = 0;
			// The comparison uses runtime operator calls because baseSwingMediumChargeTime is read
			// by name as an object.
			while (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", t, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(this.globalGameControls, "baseSwingMediumChargeTime"), this.GetMediumChargeAnimTime()))) && !this.mediumChargeBreak)
			{
				yield return new WaitForEndOfFrame();
				t += Time.deltaTime;
			}
			if (!this.mediumChargeBreak)
			{
				RuntimeServices.SetProperty(this.globalGameControls, "mediumSwingCharged", true);
			}
		}
	}
	
	/// <summary>
	/// Hides every charge dot; an empty array leaves nothing to do.
	/// </summary>
	public virtual void ClearChargeDots()
	{
		for (int i = 0; i < chargeDots.Length; i++)
		{
			chargeDots[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Caches the components the other methods use, prepares the angle sets and smoothed
	/// animations, hides the charge dots, trails and cursor, then starts in the sheathed state.
	/// </summary>
	public virtual void Initiate()
	{
		this.inventory = (Inventory)globalFunctions.GetComponent(typeof(Inventory));
		this.armSway = (ArmSway)GetComponent(typeof(ArmSway));
		this.magicShooter = (MagicShooter)GetComponent(typeof(MagicShooter));
		this.staminaGraphics = (StaminaGraphics)staminaBar.GetComponent(typeof(StaminaGraphics));
		this.keyboardInterface = (KeyboardInterface)hUD.GetComponent(typeof(KeyboardInterface));
		this.MakeRightAngles(this.anglesMeleeMiddle);
		this.MakeRightAngles(this.anglesMeleeReady);
		this.MakeRightAngles(this.anglesMeleeSheathed);
		this.MakeRightAngles(this.anglesMeleeLeft);
		this.MakeRightAngles(this.anglesMeleeRight);
		this.MakeRightAngles(this.anglesMeleeTop);
		this.MakeRightAngles(this.anglesMeleeBottom);
		this.MakeRightAngles(this.anglesMeleeTopLeft);
		this.MakeRightAngles(this.anglesMeleeTopRight);
		this.MakeRightAngles(this.anglesMeleeBottomLeft);
		this.MakeRightAngles(this.anglesMeleeBottomRight);
		this.MakeRightAngles(this.anglesMeleeMiddle);
		this.MakeRightAngles(this.anglesTakingParry);
		this.characterData = (CharacterData)globalFunctions.GetComponent(typeof(CharacterData));
		this.globalGameControls = (GlobalGameControls)globalFunctions.GetComponent(typeof(GlobalGameControls));
		this.cameraSway = (CameraSway)player.GetComponent(typeof(CameraSway));
		this.animationSimpleSwingMChargeAxe = this.SmoothOutAnimation(this.animationSimpleSwingMChargeAxe, 0.5f);
		this.animationSimpleSwingMChargeMace = this.SmoothOutAnimation(this.animationSimpleSwingMChargeMace, 0.5f);
		this.animationSimpleSwingBMace = this.SmoothOutAnimation(this.animationSimpleSwingBMace, 0.5f);
		this.animationSimpleSwingMMace = this.SmoothOutAnimation(this.animationSimpleSwingMMace, 0.5f);
		this.animator = (Animator)this.upperArmStructure.GetComponent(typeof(Animator));
		this.ClearChargeDots();
		this.SetTrailRenderersEnabled(false);
		// The cursor's local position is saved before it is hidden, so later cursor placement can
		// start from it.
		this.cursorStartPosition = this.cursorGameObject.transform.localPosition;
		this.cursorGameObject.SetActive(false);
		this.StartCoroutine_Auto(this.StartSheathe());
	}

}
