/*
 * Applies melee and ranged hits to an enemy: it subtracts HP, rolls burn and freeze effects, picks
 * death or knockback, plays hit animations and sounds, and spawns floating damage text and blood
 * spatters. Collaborators held as loose objects (character data, global controls, message text,
 * combat behaviour, legacy animator) are reached by member name through the small reflection
 * helpers at the top. Melee hits are gated by hitCounter, so only the first melee hit lands until
 * that counter is back at zero. Ice damage from ranged hits is summed over a frame and shown once
 * by SetTookIceDmgTrue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Runtime;
using System.Collections.Generic;

public partial class EnemyGeneralBehaviour : MonoBehaviour
{
	/// <summary>
	/// Calls a method by name at run time through the UnityScript runtime, so the target's type
	/// only needs a matching member when the call is made.
	/// </summary>
	static object InvokeOn(object target, string methodName, params object[] args)
	{
		return UnityScript.Lang.UnityRuntimeServices.Invoke(target, methodName, args, typeof(MonoBehaviour));
	}
	
	/// <summary>
	/// Converts the returned object with Convert.ToSingle, so the named method must return
	/// something convertible to float.
	/// </summary>
	static float InvokeFloat(object target, string methodName)
	{
		return Convert.ToSingle(InvokeOn(target, methodName));
	}
	
	/// <summary>
	/// Reads a field or property by name at run time; GetFloat below converts the result the same
	/// way InvokeFloat does.
	/// </summary>
	static object GetMember(object target, string memberName)
	{
		return UnityScript.Lang.UnityRuntimeServices.GetProperty(target, memberName);
	}
	
	static float GetFloat(object target, string memberName)
	{
		return Convert.ToSingle(GetMember(target, memberName));
	}
	
	/// <summary>
	/// Writes a member by name through the Boo runtime; it is used here to raise takingHit on the
	/// combat behaviour.
	/// </summary>
	static void SetMember(object target, string memberName, object value)
	{
		Boo.Lang.Runtime.RuntimeServices.SetProperty(target, memberName, value);
	}
	
	/// <summary>
	/// Handles a melee body hit. Each entry of dmgData.dmg is scaled by the stealth modifier and
	/// subtracted from HP, with burn or freeze rolls per entry. The enemy then dies or is knocked
	/// back and plays its hit animation. Text, procs and lifesteal follow, and hitCounter is raised
	/// last. dmg, type and crit must each have at least one element, and crit needs as many as are
	/// shown as text.
	/// </summary>
	public virtual void TakeMeleeHitSpecial(Vector3 position, DmgData dmgData)
	{
		if (hitCounter == 0 && dying == false)
		{
			StopSidestep();
			// An enemy that is ignoring the hit while attacking keeps its parry; otherwise both
			// its own parry and the combat behaviour's parry are stopped.
			if (instance.enemyType.parrier)
			{
				if (ignoringHit == false || attacking == false)
				{
					StopParry();
					InvokeOn(orcCombatBehaviour, "StopParry");
				}
			}
			hitRecoveryTimer = 0;
			SetCurrentHitRecovery(true, false);
			SetArrayIndex();
			
			// The stealth modifier is applied to the HP loss only; the numbers shown as text below
			// are the unscaled dmgData values.
			float stealthMod = StealthHitModifier();
			for (int i=0;i<dmgData.dmg.Length;i++)
			{
				AddHP(-dmgData.dmg[i] * stealthMod);
				// Type 5 entries roll the freeze chance and type 3 entries roll the burn chance,
				// each once per entry, using a fresh Random.value for every roll.
				if (dmgData.type[i] == 5)
				{
					if (UnityEngine.Random.value < InvokeFloat(characterData, "GetFreezeChance"))
					{
						Freeze();
					}
				}
				else if (dmgData.type[i] == 3)
				{
					if (UnityEngine.Random.value < InvokeFloat(characterData, "GetBurnChance"))
					{
						SetOnFire(InvokeFloat(characterData, "GetBurnDuration"), InvokeFloat(characterData, "GetBurnDmgMelee"));
					}
				}
			}
			// Only the first damage type picks the impact sound, even when several types are
			// present.
			PlaySoundTakeMeleeHit(dmgData.type[0]);
			float _knockback = dmgData.knockback;
			// Example: base knockback 4 plus a runAttackExtraKnockback of 2 gives 6 for a
			// sprinting attack.
			if (dmgData.sprinting) {_knockback = _knockback + GetFloat(globalGameControls, "runAttackExtraKnockback");}
			if (instance.hP <= 0) {Die(_knockback, false);}
			else
			{
				PlaySoundTakeDmg();
				// The coroutine gets a per-step amount and the total; with 6 total and
				// baseKnockbackSteps 3, the step amount is 2.
				StartCoroutine(Knockback(_knockback/baseKnockbackSteps, _knockback));
				PossiblyIgnoreHit(false);
				if (ignoringHit == false || attacking == false)
				{
					// Under Mecanim the attack flag is cleared here, before the hit trigger, so
					// the interrupted attack does not continue.
					if (useMechanim) {if (attacking == true) {attacking = false;}}
					if (isBlob)
					{
						if (exploding == false)
						{
							InvokeOn(anim, "SetSwitchOneShot", new object[] {"takeBodyHit", "idle"});
						}
					}
					else if (useMechanim) {animat.SetTrigger("TakeHit");}
					else {InvokeOn(anim, "SetPlayOneShot", new object[] {"takeBodyHit", "idle"});}
					if (isOrc || isZombie)
					{
						// takingHit is raised only when the hit was not ignored, even if the
						// animation above still played because the enemy was not attacking.
						if (ignoringHit == false) {SetMember(orcCombatBehaviour, "takingHit", true);}
					}
				}
			}
			
			Vector3 screenTextOrigin = GetScreenTextOrigin();
			// Entry 0 is drawn at the origin with one decimal. Entries 1 to 3 are drawn only when
			// greater than zero.
			InvokeOn(messageText, "SpawnJumpingText", new object[] {new Vector2(screenTextOrigin.x, screenTextOrigin.y), 0.001f, dmgData.dmg[0].ToString("#0.0"), 1, dmgData.crit[0], 120});
			if (dmgData.dmg.Length > 1)
			{
				// Screen.height/12 is integer division; at 1080 pixels it is 90, so entry 1 sits
				// 90 below, entry 2 sits 90 above and entry 3 sits 180 above the origin.
				if (dmgData.dmg[1] > 0) {InvokeOn(messageText, "SpawnJumpingText", new object[] {new Vector2(screenTextOrigin.x, screenTextOrigin.y - (Screen.height/12)), 0.001f, dmgData.dmg[1].ToString("#0.0"), 3, dmgData.crit[1], 120});}
				if (dmgData.dmg.Length > 2 && dmgData.dmg[2] > 0) {InvokeOn(messageText, "SpawnJumpingText", new object[] {new Vector2(screenTextOrigin.x, screenTextOrigin.y + (Screen.height/12)), 0.001f, dmgData.dmg[2].ToString("#0.0"), 4, dmgData.crit[2], 120});}
				if (dmgData.dmg.Length > 3 && dmgData.dmg[3] > 0) {InvokeOn(messageText, "SpawnJumpingText", new object[] {new Vector2(screenTextOrigin.x, screenTextOrigin.y + (Screen.height/12)*2), 0.001f, dmgData.dmg[3].ToString("#0.0"), 5, dmgData.crit[3], 120});}
			}
			if (dmgData.sprinting) {InvokeOn(messageText, "SpawnRisingText", new object[] {new Vector2(screenTextOrigin.x, screenTextOrigin.y + (Screen.height*0.05f)), "SPRINT BONUS", 1, false, 60});}
			// The procs and lifesteal run after death has been decided, so they still run on the
			// killing hit.
			DoChanceOnHitProcsMelee(dmgData);
			DoLifestealHere(dmgData);
			InvokeOn(characterData, "StopCounterBuff");
			DoTakeHitThings();
			DoTakeMeleeHitStuff();
			// Further melee hits are rejected by the check at the top until hitCounter returns to
			// zero.
			hitCounter = hitCounter + 1;
		}
	}
	
	/// <summary>
	/// Handles a melee headshot. It follows the body-hit flow, but it multiplies damage by the
	/// active character's meleeHeadshotMultiplier, may kill headless, shows FACE! and uses a larger
	/// text spacing.
	/// </summary>
	public virtual void TakeMeleeHeadshotSpecial(Vector3 position, DmgData dmgData)
	{
		if (hitCounter == 0 && dying == false)
		{
			StopSidestep();
			if (instance.enemyType.parrier)
			{
				if (ignoringHit == false || attacking == false)
				{
					StopParry();
					InvokeOn(orcCombatBehaviour, "StopParry");
				}
			}
			hitRecoveryTimer = 0;
			SetCurrentHitRecovery(true, false);
			SetArrayIndex();
			
			float stealthMod = StealthHitModifier();
			for (int i=0;i<dmgData.dmg.Length;i++)
			{
				// The dmg array is overwritten in place with multiplied values. The text, procs
				// and lifesteal below, and any other holder of this array, see the scaled numbers.
				// Example: 10 with multiplier 1.5 and stealth 2 becomes 30.
				dmgData.dmg[i] = dmgData.dmg[i] * GetFloat(GetMember(characterData, "activeCharacter"), "meleeHeadshotMultiplier");
				dmgData.dmg[i] *= stealthMod;
				AddHP(-dmgData.dmg[i]);
				if (dmgData.type[i] == 5)
				{
					if (UnityEngine.Random.value < InvokeFloat(characterData, "GetFreezeChance"))
					{
						Freeze();
					}
				}
				else if (dmgData.type[i] == 3)
				{
					if (UnityEngine.Random.value < InvokeFloat(characterData, "GetBurnChance"))
					{
						SetOnFire(InvokeFloat(characterData, "GetBurnDuration"), InvokeFloat(characterData, "GetBurnDmgMelee"));
					}
				}
			}
			PlaySoundTakeMeleeHit(dmgData.type[0]);
			float _knockback = dmgData.knockback;
			if (dmgData.sprinting) {_knockback = _knockback + GetFloat(globalGameControls, "runAttackExtraKnockback");}
			// Decapitatable enemy types die through DieHeadless; all others use the normal death.
			if (instance.hP <= 0) {if (instance.enemyType.decapitatable) {DieHeadless(_knockback);} else {Die(_knockback, false);}}
			else
			{
				PlaySoundTakeDmg();
				StartCoroutine(Knockback(_knockback/baseKnockbackSteps, _knockback));
				PossiblyIgnoreHit(false);
				if (ignoringHit == false || attacking == false)
				{
					if (useMechanim) {if (attacking == true) {attacking = false;}}
					if (isOrc || isZombie)
					{
						if (useMechanim) {animat.SetTrigger("TakeHeadshot");}
						else {InvokeOn(anim, "SetPlayOneShot", new object[] {"takeHeadshotMiddle", "idle"});}
						SetMember(orcCombatBehaviour, "takingHit", true);
					}
					else if (isBlob)
					{
						if (exploding == false)
						{
							InvokeOn(anim, "SetSwitchOneShot", new object[] {"takeBodyHit", "idle"});
						}
					}
					else if (useMechanim) {animat.SetTrigger("TakeHeadshot");}
					else {InvokeOn(anim, "SetPlayOneShot", new object[] {"takeBodyHit", "idle"});}
				}
			}
			
			Vector3 screenTextOrigin = GetScreenTextOrigin();
			// The primary number uses two decimals here; the secondary entries are spaced by
			// Screen.height/10, which is 108 at 1080 pixels.
			InvokeOn(messageText, "SpawnRisingText", new object[] {new Vector2(screenTextOrigin.x, screenTextOrigin.y), "FACE!", 1, true, 50});
			InvokeOn(messageText, "SpawnJumpingText", new object[] {new Vector2(screenTextOrigin.x, screenTextOrigin.y), 0.001f, dmgData.dmg[0].ToString("#0.00"), 1, dmgData.crit[0], 120});
			if (dmgData.dmg.Length > 1)
			{
				if (dmgData.dmg[1] > 0) {InvokeOn(messageText, "SpawnJumpingText", new object[] {new Vector2(screenTextOrigin.x, screenTextOrigin.y - (Screen.height/10)), 0.001f, dmgData.dmg[1].ToString("#0.0"), 3, dmgData.crit[1], 120});}
				if (dmgData.dmg.Length > 2 && dmgData.dmg[2] > 0) {InvokeOn(messageText, "SpawnJumpingText", new object[] {new Vector2(screenTextOrigin.x, screenTextOrigin.y + (Screen.height/10)), 0.001f, dmgData.dmg[2].ToString("#0.0"), 4, dmgData.crit[2], 120});}
				if (dmgData.dmg.Length > 3 && dmgData.dmg[3] > 0) {InvokeOn(messageText, "SpawnJumpingText", new object[] {new Vector2(screenTextOrigin.x, screenTextOrigin.y + (Screen.height/10)*2), 0.001f, dmgData.dmg[3].ToString("#0.0"), 5, dmgData.crit[3], 120});}
			}
			if (dmgData.sprinting) {InvokeOn(messageText, "SpawnRisingText", new object[] {new Vector2(screenTextOrigin.x, screenTextOrigin.y + (Screen.height*0.05f)), "SPRINT BONUS", 1, false, 60});}
			DoChanceOnHitProcsMelee(dmgData);
			DoLifestealHere(dmgData);
			InvokeOn(characterData, "StopCounterBuff");
			DoTakeHitThings();
			DoTakeMeleeHitStuff();
			hitCounter = hitCounter + 1;
		}
	}
	
	/// <summary>
	/// Keeps at most maxBloodSpatters spatters alive as a ring buffer. The object in the next slot
	/// is destroyed before that slot is reused. Example: with 3 slots, the fourth spatter replaces
	/// the first and the index wraps back to 0.
	/// </summary>
	public virtual void SpawnBloodSpatter(Vector3 position, Vector3 direction)
	{
		if (bloodSpatters[bloodSpatterIndex] != null)
		{
			Destroy(bloodSpatters[bloodSpatterIndex]);
		}
		bloodSpatters[bloodSpatterIndex] = (GameObject) Instantiate(instance.enemyType.bloodSpatterPrefab, position, Quaternion.identity);
		bloodSpatters[bloodSpatterIndex].transform.LookAt(position + direction);
		bloodSpatterIndex = bloodSpatterIndex + 1;
		if (bloodSpatterIndex >= maxBloodSpatters) {bloodSpatterIndex = 0;}
	}
	
	/// <summary>
	/// A hit that was not ignored cancels the attack and, for non-shooters with a combat behaviour,
	/// returns each armed hand to idle and stops the swing.
	/// </summary>
	public virtual void DoTakeHitThings()
	{
		if (stunned) {LookAt(player.transform);}
		if (ignoringHit == false)
		{
			attacking = false;
			if (orcCombatBehaviour != null && instance.enemyType.shooter == false)
			{
				if (armedRight) {InvokeOn(orcCombatBehaviour, "GoBackToIdleRight");}
				if (armedLeft) {InvokeOn(orcCombatBehaviour, "GoBackToIdleLeft");}
				InvokeOn(orcCombatBehaviour, "SetSwinging", false);
			}
		}
		if (jumpStructure != null) {StartCoroutine(DoTakeHitJump());}
		if (shieldBearer) {ShieldDown();}
	}
	
	/// <summary>
	/// The doingTakeHitJump flag keeps a second hit from starting an overlapping jump. The height
	/// is reset to 0 before the jump starts and again after it ends.
	/// </summary>
	public virtual IEnumerator DoTakeHitJump()
	{
		if (doingTakeHitJump) {yield break;}
		doingTakeHitJump = true;
		jumpStructure.localPosition = new Vector3(jumpStructure.localPosition.x, 0, jumpStructure.localPosition.z);
		float timeDone = 0;
		while (timeDone < GetFloat(globalGameControls, "nMETakeHitJumpTime"))
		{
			// Height is the curve sampled at the normalized elapsed time times takeHitJumpHeight.
			// Example: with a jump time of 0.5, at 0.25 seconds the curve is evaluated at 0.5.
			// Both values are re-read on every frame.
			jumpStructure.localPosition = new Vector3(jumpStructure.localPosition.x, Convert.ToSingle(InvokeOn(GetMember(globalGameControls, "nMETakeHitJumpCurve"), "Evaluate", timeDone/GetFloat(globalGameControls, "nMETakeHitJumpTime"))) * takeHitJumpHeight, jumpStructure.localPosition.z);
			yield return new WaitForEndOfFrame();
			timeDone += Time.deltaTime;
		}
		jumpStructure.localPosition = new Vector3(jumpStructure.localPosition.x, 0, jumpStructure.localPosition.z);
		doingTakeHitJump = false;
	}
	
	/// <summary>
	/// Only the first call in a frame passes the flag check. That call waits for the end of the
	/// frame, shows one text with the summed ice damage and the last crit flag, then clears the
	/// totals. Later calls in the same frame do nothing.
	/// </summary>
	public virtual IEnumerator SetTookIceDmgTrue()
	{
		if (tookIceDmgThisFrame == false)
		{
			tookIceDmgThisFrame = true;
			yield return new WaitForEndOfFrame();
			tookIceDmgThisFrame = false;
			Vector3 screenPoint = Camera.main.WorldToScreenPoint(GetHeadPos());
			Vector2 screenPosition = new Vector2(screenPoint.x, screenPoint.y);
			InvokeOn(messageText, "SpawnJumpingText", new object[] {screenPosition, 0.001f, iceDmgTakenThisFrame.ToString("#0.0"), 4, iceDmgCritThisFrame, 200});
			iceDmgTakenThisFrame = 0;
			iceDmgCritThisFrame = false;
		}
	}
	
	/// <summary>
	/// Handles a ranged body hit. Only the first damage entry is used; it is subtracted from HP
	/// before the type-specific text, spatter and effect rolls. userangedRecovery is stored so the
	/// recovery logic can tell a ranged stagger apart.
	/// </summary>
	public virtual void TakeRangedHit(Vector3 position, Vector3 normal, DmgData dmgData, bool userangedRecovery)
	{
		if (dying == false)
		{
			StopSidestep();
			DoGeneralTakeHitStuff();
			StartCoroutine(StartAggro());
			if (instance.enemyType.parrier) 
			{
				StopParry();
				InvokeOn(orcCombatBehaviour, "StopParry");
			}
			hitRecoveryTimer = 0;
			SetCurrentHitRecovery(false, false);
			rangedRecovery = userangedRecovery;
			SetArrayIndex();
			AddHP(-dmgData.dmg[0]);
			Vector2 screenShotPosition = new Vector2();
			Vector3 screenPoint = Camera.main.WorldToScreenPoint(position);
			screenShotPosition = new Vector2(screenPoint.x, screenPoint.y);
			// Types 0, 2 and 5 also spawn a blood spatter along the surface normal. Type 5 shows
			// no text here, because its damage is only accumulated.
			if (dmgData.type[0] == 0) {
				InvokeOn(messageText, "SpawnJumpingText", new object[] {screenShotPosition, 0.001f, dmgData.dmg[0].ToString("#0.0"), 1, dmgData.crit[0], 200});
				SpawnBloodSpatter(position, normal);}
			else if (dmgData.type[0] == 1) {InvokeOn(messageText, "SpawnJumpingText", new object[] {screenShotPosition, 0.001f, dmgData.dmg[0].ToString("#0.0"), 1, dmgData.crit[0], 200});}
			else if (dmgData.type[0] == 2) {
				InvokeOn(messageText, "SpawnJumpingText", new object[] {screenShotPosition, 0.001f, dmgData.dmg[0].ToString("#0.0"), 6, dmgData.crit[0], 200});
				SpawnBloodSpatter(position, normal);}
			else if (dmgData.type[0] == 3)
			{
				InvokeOn(messageText, "SpawnJumpingText", new object[] {screenShotPosition, 0.001f, dmgData.dmg[0].ToString("#0.0"), 3, dmgData.crit[0], 200});
				if (UnityEngine.Random.value < InvokeFloat(characterData, "GetBurnChance")) {SetOnFire(InvokeFloat(characterData, "GetBurnDuration"), InvokeFloat(characterData, "GetBurnDmg"));}
			}
			else if (dmgData.type[0] == 4) {InvokeOn(messageText, "SpawnJumpingText", new object[] {screenShotPosition, 0.001f, dmgData.dmg[0].ToString("#0.0"), 5, dmgData.crit[0], 200});}
			else if (dmgData.type[0] == 5)
			{iceDmgTakenThisFrame += dmgData.dmg[0]; iceDmgCritThisFrame = dmgData.crit[0]; SpawnBloodSpatter(position, normal);
				// The flag is still false for the first ice hit of a frame, because the batching
				// coroutine starts only at the end of this method. Example: pellets of 2, 3 and 4
				// in one frame give one freeze roll, one knockback and a single text reading 9.0.
				if (tookIceDmgThisFrame == false && UnityEngine.Random.value < InvokeFloat(characterData, "GetFreezeChance")) {Freeze();}
			}
			if (instance.hP <= 0)
			{
				// Type 3 or a directed knockback pushes from the hit point, flattened to the
				// enemy's own height, and also reports quest event 2.
				if (dmgData.type[0] == 3 || dmgData.directedKnockback)
				{
					TriggerPlayerQuest(2);
					directedDie(dmgData.knockback, new Vector3(position.x, transform.position.y, position.z));
				}
				else {Die(dmgData.knockback, dmgData.spiked);}
			} 
			else
			{
				PlaySoundTakeDmg();
				if (dmgData.type[0] == 3 || dmgData.directedKnockback)
				{
					StartCoroutine(directedKnockback(dmgData.knockback/baseKnockbackSteps, dmgData.knockback, new Vector3(position.x, transform.position.y, position.z)));
				}
				else if (dmgData.type[0] == 5)
				{
					// Only the first ice hit of a frame knocks back, matching the single freeze
					// roll.
					if (tookIceDmgThisFrame == false) {StartCoroutine(Knockback(dmgData.knockback/baseKnockbackSteps, dmgData.knockback));}
				}
				else {StartCoroutine(Knockback(dmgData.knockback/baseKnockbackSteps, dmgData.knockback));}
				if (isBlob)
				{
					if (exploding == false)
					{
						InvokeOn(anim, "SetSwitchOneShot", new object[] {"takeBodyHit", "idle"});
					}
				}
				else if (useMechanim) {animat.SetTrigger("TakeHit");}
				else {InvokeOn(anim, "SetPlayOneShot", new object[] {"takeBodyHit", "idle"});}
				if (isOrc || isZombie) {SetMember(orcCombatBehaviour, "takingHit", true);}
			}
			// Started after the freeze and knockback checks, so the current hit still saw the flag
			// as false.
			if (dmgData.type[0] == 5) {StartCoroutine(SetTookIceDmgTrue());}
			DoTakeHitThings();
		}
	}
	/// <summary>
	/// Handles a ranged headshot. The first damage entry is scaled by the same
	/// meleeHeadshotMultiplier and shown as text. HP is reduced only after the type branches, and
	/// death always uses the normal Die.
	/// </summary>
	public virtual void TakeRangedHeadshot(Vector3 position, Vector3 normal, DmgData dmgData)
	{
		if (dying == false)
		{
			MaybeTellArmStop();
			StopSidestep();
			DoGeneralTakeHitStuff();
			StartCoroutine(StartAggro());
			if (instance.enemyType.parrier) 
			{
				StopParry();
				InvokeOn(orcCombatBehaviour, "StopParry");
			}
			hitRecoveryTimer = 0;
			SetCurrentHitRecovery(false, false);
			SetArrayIndex();
			float damage;
			// Example: dmg[0] of 8 with a multiplier of 2 gives 16 for both the text and the HP
			// loss. The ice total below adds the unscaled value.
			damage = dmgData.dmg[0] * GetFloat(GetMember(characterData, "activeCharacter"), "meleeHeadshotMultiplier");
			Vector2 screenShotPosition = new Vector2();
			Vector3 screenPoint = Camera.main.WorldToScreenPoint(position);
			screenShotPosition = new Vector2(screenPoint.x, screenPoint.y);
			if (dmgData.type[0] == 0) {
				InvokeOn(messageText, "SpawnJumpingText", new object[] {screenShotPosition, 0.001f, damage.ToString("#0.0"), 1, dmgData.crit[0], 200});
				SpawnBloodSpatter(position, normal);}
			else if (dmgData.type[0] == 1) {InvokeOn(messageText, "SpawnJumpingText", new object[] {screenShotPosition, 0.001f, damage.ToString("#0.0"), 1, dmgData.crit[0], 200});}
			else if (dmgData.type[0] == 2) {
				InvokeOn(messageText, "SpawnJumpingText", new object[] {screenShotPosition, 0.001f, damage.ToString("#0.0"), 6, dmgData.crit[0], 200});
				SpawnBloodSpatter(position, normal);}
			else if (dmgData.type[0] == 4) {InvokeOn(messageText, "SpawnJumpingText", new object[] {screenShotPosition, 0.001f, damage.ToString("#0.0"), 5, dmgData.crit[0], 200});}
			else if (dmgData.type[0] == 5)
			{iceDmgTakenThisFrame += dmgData.dmg[0]; iceDmgCritThisFrame = dmgData.crit[0]; SpawnBloodSpatter(position, normal);
				if (tookIceDmgThisFrame == false && UnityEngine.Random.value < InvokeFloat(characterData, "GetFreezeChance")) {Freeze();}
			}
			AddHP(-damage);
			if (instance.hP <= 0) {Die(dmgData.knockback, false);}
			else
			{
				PlaySoundTakeDmg();
				if (dmgData.type[0] == 5)
				{
					if (tookIceDmgThisFrame == false) {StartCoroutine(Knockback(dmgData.knockback/baseKnockbackSteps, dmgData.knockback));}
				}
				else {StartCoroutine(Knockback(dmgData.knockback/baseKnockbackSteps, dmgData.knockback));}
				// Orcs and zombies play a dedicated headshot animation; other enemies use the
				// body-hit one unless they run under Mecanim.
				if (isOrc || isZombie) {if (useMechanim) {animat.SetTrigger("TakeHeadshot");} else {InvokeOn(anim, "SetPlayOneShot", new object[] {"takeHeadshotMiddle", "idle"});}}
				else if (isBlob)
				{
					if (exploding == false)
					{
						InvokeOn(anim, "SetSwitchOneShot", new object[] {"takeBodyHit", "idle"});
					}
				}
				else if (useMechanim) {animat.SetTrigger("TakeHeadshot");}
				else {InvokeOn(anim, "SetPlayOneShot", new object[] {"takeBodyHit", "idle"});}
				if (isOrc || isZombie) {SetMember(orcCombatBehaviour, "takingHit", true);}
			}
			if (dmgData.type[0] == 5) {StartCoroutine(SetTookIceDmgTrue());}
			DoTakeHitThings();
		}
	}
	
	/// <summary>
	/// Picks a random take-damage vocal; Random.Range with int bounds excludes the upper bound, so
	/// the index stays inside the array. Nothing plays when the array is empty.
	/// </summary>
	public virtual void PlaySoundTakeDmg()
	{
		if (instance.enemyType.sounds.takeDmgVocals.Length > 0)
		{
			AudioClip clip = null;
			clip = instance.enemyType.sounds.takeDmgVocals[UnityEngine.Random.Range(0, instance.enemyType.sounds.takeDmgVocals.Length)];
			// Blobs get a random pitch between 0.8 and 1.2. Every other enemy resets it to 1,
			// because the shared vocals source would otherwise keep the last pitch.
			if (isBlob) {vocalsAudioSource.pitch = UnityEngine.Random.Range(0.8f, 1.2f);}
			else {vocalsAudioSource.pitch = 1;}
			vocalsAudioSource.Stop();
			vocalsAudioSource.PlayOneShot(clip);
		}
	}
}
