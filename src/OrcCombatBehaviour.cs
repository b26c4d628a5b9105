/*
 * Each swing is a coroutine that turns on one side's weapon colliders through SetSwinging and then
 * ends in one of two ways: its time runs out, and it clears the swing and tells
 * EnemyGeneralBehaviour the attack is over, or other code sets swinging false first (taking a
 * parry, dodging, getting spiked, going back to idle). A swing lasts the enemy instance's
 * attackTime divided by EnemyGeneralBehaviour's attack speed multiplier, so eGB has to be found in
 * Awake before any swing starts. The other methods mostly set Animator triggers, and where two
 * triggers of a pair could be pending they reset the opposite one.
 */
using System;
using System.Collections;
using UnityEngine;

// An armed enemy's arms: swings (the weapon colliders hurt the player only while a swing is on), parries,
// taking a parry, and the arm animations that go with running, idling, dodging, using things and spellcasting.
[Serializable]
public class OrcCombatBehaviour : MonoBehaviour
{
	public Animator armAnimat;
	public bool swinging;
	public bool parrying;
	public bool takingParry;
	public bool takingHit;
	public bool hitThisSwing;

	/// <summary>
	/// Found on this same object in Awake; every swing, parry and collider change goes through it.
	/// </summary>
	private EnemyGeneralBehaviour eGB;
	/// <summary>
	/// Decides which side's colliders SetSwinging turns on, so Swing sets it before calling
	/// SetSwinging(true).
	/// </summary>
	private bool swingingLeft;

	public virtual void Awake()
	{
		eGB = (EnemyGeneralBehaviour)GetComponent(typeof(EnemyGeneralBehaviour));
	}

	public virtual void RandomizedRightSwing()
	{
		// For example, an attackTime of 1.2 with a multiplier of 1.5 gives a 0.8 second swing.
		StartCoroutine(Swing(false, eGB.instance.attackTime / eGB.GetAttackSpeedMulti()));
	}

	public virtual void RandomizedLeftSwing()
	{
		StartCoroutine(Swing(true, eGB.instance.attackTime / eGB.GetAttackSpeedMulti()));
	}

	public virtual void MechanimSwing(bool left, float speed, float superMulti)
	{
		// Only the animation speed uses speed * superMulti; the collider window below still uses
		// attackTime / GetAttackSpeedMulti alone.
		armAnimat.SetFloat("attackSpeedMulti", speed * superMulti);
		StartCoroutine(Swing(left, eGB.instance.attackTime / eGB.GetAttackSpeedMulti()));
	}

	public virtual IEnumerator Swing(bool left, float swingTime)
	{
		swingingLeft = left;
		// Cleared at the start of every swing; nothing in this class sets it back to true.
		hitThisSwing = false;
		armAnimat.SetTrigger(left ? "SwingLeft" : "SwingRight");
		SetSwinging(true);
		float t = 0;
		// Checking swinging as well as the time lets an interrupted swing notice within a frame.
		while (t < swingTime && swinging)
		{
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		// When interrupted, the coroutine leaves the colliders and the attacking state as the
		// interrupting code left them.
		if (!swinging)
		{
			yield break;
		}
		SetSwinging(false);
		eGB.SetAttacking(false);
	}

	public virtual void SetSwinging(bool state)
	{
		swinging = state;
		// During a swing only one side's colliders are on; a state of false turns both sides off.
		SetWeaponCollidersEnabled(eGB.weaponColliderObjects, state && !swingingLeft);
		SetWeaponCollidersEnabled(eGB.weaponColliderObjectsL, state && swingingLeft);
	}

	public virtual void SetWeaponCollidersEnabled(GameObject[] weaponColliders, bool state)
	{
		for (int i = 0; i < weaponColliders.Length; i++)
		{
			// Each entry must carry a collider, read through the legacy collider property.
			weaponColliders[i].collider.enabled = state;
		}
	}

	// The player parried this swing: the swing is over and the arms recoil for the block recovery time.
	public virtual void takeParry(Vector3 pos, bool left)
	{
		// The colliders go off first so the parried swing cannot still hit the player.
		SetSwinging(false);
		takingParry = true;
		armAnimat.SetTrigger("TakeParry");
		eGB.TakeParryProcs(pos, left);
		eGB.SetAttacking(false);
		// After blockRecovery seconds, takingParry is cleared and the arms go back to idle, which
		// turns the colliders off again.
		StartCoroutine(StopTakingParryAfter(eGB.instance.blockRecovery));
	}

	public virtual IEnumerator StopTakingParryAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		takingParry = false;
		GoBackToIdle();
	}

	public virtual void StartParryPushback(Vector3 pos)
	{
		armAnimat.SetTrigger("ParryPushback");
		eGB.SpawnSoundTakeParry();
		// The player is pushed along the normalized line from pos to the player, at the instance's
		// blockBreakerPushSpeed.
		Vector3 direction = (EnemyGeneralBehaviour.characterData.player.transform.position - pos).normalized;
		EnemyGeneralBehaviour.characterData.TakeBlockBreaker(direction, eGB.instance.blockBreakerPushSpeed);
	}

	public virtual void StartParry()
	{
		parrying = true;
		// Resetting the opposite trigger keeps a pending StopParry from firing right after the
		// parry starts, and StopParry does the same in reverse.
		armAnimat.ResetTrigger("StopParry");
		armAnimat.SetTrigger("StartParry");
	}

	public virtual void StopParry()
	{
		parrying = false;
		armAnimat.ResetTrigger("StartParry");
		armAnimat.SetTrigger("StopParry");
	}

	public virtual void GoIdleUnarmedLeft()
	{
		armAnimat.ResetTrigger("RunUnarmedLeft");
		armAnimat.SetTrigger("IdleUnarmedLeft");
	}

	public virtual void GoRunUnarmedLeft()
	{
		armAnimat.ResetTrigger("IdleUnarmedLeft");
		armAnimat.SetTrigger("RunUnarmedLeft");
	}

	public virtual void GoBackToIdleRight()
	{
		armAnimat.SetTrigger("GoBackToIdleRight");
	}

	public virtual void GoBackToIdleLeft()
	{
		armAnimat.SetTrigger("GoBackToIdleLeft");
	}

	public virtual void GoBackToIdle()
	{
		SetSwinging(false);
		armAnimat.SetTrigger("GoBackToIdle");
	}

	/// <summary>
	/// Clears any idle or unarmed run trigger still pending, so none of them fires later.
	/// </summary>
	public virtual void ResetIdleTriggers()
	{
		armAnimat.ResetTrigger("GoBackToIdle");
		armAnimat.ResetTrigger("GoBackToIdleRight");
		armAnimat.ResetTrigger("GoBackToIdleLeft");
		armAnimat.ResetTrigger("IdleUnarmedLeft");
		armAnimat.ResetTrigger("RunUnarmedLeft");
	}

	public virtual void DoDodge()
	{
		SetSwinging(false);
		armAnimat.SetTrigger("Dodge");
	}

	public virtual void GetSpiked()
	{
		SetSwinging(false);
		armAnimat.SetTrigger("GetSpiked");
	}

	public virtual void StartSpellcast()
	{
		armAnimat.SetTrigger("StartSpellcast");
	}

	public virtual void MechanimStartShot()
	{
		armAnimat.SetTrigger("StartShot");
	}

	public virtual void UpdateWandCharge(float amount)
	{
		armAnimat.SetFloat("shotCharge", amount);
	}

	public virtual void MechanimUse(bool leftHand)
	{
		armAnimat.SetBool("useLeft", leftHand);
		armAnimat.SetTrigger("Use");
	}

	public virtual void CancelMechanimUse()
	{
		armAnimat.ResetTrigger("Use");
		armAnimat.SetTrigger("CancelUse");
	}
}
