/*
 * Computes melee and parry numbers for the active character and runs the parry counter buff. Each
 * multiplier starts at 1 and is scaled by stat bonuses, racial skills, and skill tree values.
 * Those values are read late-bound from skillArrays by tree, skill and stage, then through
 * GetValue with the skill level and a column index. DrainStamina stores GetMeleeSpeed's result in
 * activeMeleeSpeed, and GetParryStamBonus reads that stored value, so the bonus reflects the speed
 * at the last drain. ParryBonus starts the CounterBuff coroutine, which runs while
 * stamSupercharged is set; StopCounterBuff clears that flag.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class CharacterData : MonoBehaviour
{
	/// <summary>
	/// Applies the same first three factors as GetMeleeSpeedMulti but leaves out the tree 5
	/// penalties and playerFreezeAttackSpeedMulti. For example, meleeSpd 0.1 with neither skill
	/// condition met returns 1.1.
	/// </summary>
	public virtual float GetSSSpeedMulti()
	{
		float single = 1f;
		single = 1f + activeCharacter.meleeSpd;
		// The bonus applies only when inventory's meleeWeaponSlotType equals 16 or 1 and skill 2
		// of tree 0 is above level 0. It multiplies by 1 plus that skill's stage 0 value, column
		// 0, at the character's level.
		if ((RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(inventory, "meleeWeaponSlotType"), 16) || RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(inventory, "meleeWeaponSlotType"), 1)) && activeCharacter.skills[0].y[2] > 0)
		{
			single = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", single, RuntimeServices.InvokeBinaryOperator("op_Addition", 1, UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 0 }), "skills", new object[] { 2 }), "stages", new object[] { 0 }), "GetValue", new object[] { activeCharacter.skills[0].y[2], 0 }, typeof(MonoBehaviour)))));
		}
		// This racial bonus is always read at level 1 and from races[5], not from
		// activeCharacter.race.
		if (activeCharacter.raceIndex == 5 && activeCharacter.racialSkillIndex == 0)
		{
			single = single * (1f + races[5].skills[0].stages[0].GetValue(1, 0));
		}
		return single;
	}

	/// <summary>
	/// Caches the current melee speed in activeMeleeSpeed for GetParryStamBonus to read. It then
	/// empties stamina and refreshes the stamina display.
	/// </summary>
	public virtual void DrainStamina()
	{
		activeMeleeSpeed = GetMeleeSpeed();
		activeCharacter.stam = 0f;
		UpdateStaminaGraphics();
	}

	/// <summary>
	/// For example, baseMeleeSpd 2 with a multiplier of 1.1 gives 2.2.
	/// </summary>
	public virtual float GetMeleeSpeed()
	{
		return activeCharacter.baseMeleeSpd * GetMeleeSpeedMulti();
	}

	public virtual float GetMeleeSpeedMulti()
	{
		float single = 1f;
		// The additive meleeSpd stat becomes a factor, so 0.1 scales speed by 1.1.
		single = single * (1f + activeCharacter.meleeSpd);
		if ((RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(inventory, "meleeWeaponSlotType"), 16) || RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(inventory, "meleeWeaponSlotType"), 1)) && activeCharacter.skills[0].y[2] > 0)
		{
			single = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", single, RuntimeServices.InvokeBinaryOperator("op_Addition", 1, UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 0 }), "skills", new object[] { 2 }), "stages", new object[] { 0 }), "GetValue", new object[] { activeCharacter.skills[0].y[2], 0 }, typeof(MonoBehaviour)))));
		}
		if (activeCharacter.raceIndex == 5 && activeCharacter.racialSkillIndex == 0)
		{
			single = single * (1f + races[5].skills[0].stages[0].GetValue(1, 0));
		}
		// Skill 9 takes precedence over skill 13, because only one of these penalties can apply.
		// Each multiplies by 1 minus a stage value: skill 9 reads column 2 and skill 13 reads
		// column 1. For example, a value of 0.2 scales speed by 0.8.
		if (activeCharacter.skills[5].y[9] > 0)
		{
			single = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", single, RuntimeServices.InvokeBinaryOperator("op_Subtraction", 1, UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 5 }), "skills", new object[] { 9 }), "stages", new object[] { 0 }), "GetValue", new object[] { activeCharacter.skills[5].y[9], 2 }, typeof(MonoBehaviour)))));
		}
		else if (activeCharacter.skills[5].y[13] > 0)
		{
			single = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", single, RuntimeServices.InvokeBinaryOperator("op_Subtraction", 1, UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 5 }), "skills", new object[] { 13 }), "stages", new object[] { 0 }), "GetValue", new object[] { activeCharacter.skills[5].y[13], 1 }, typeof(MonoBehaviour)))));
		}
		// Applied last, after every other factor.
		single = single * playerFreezeAttackSpeedMulti;
		return single;
	}

	public virtual float GetMeleeCritMulti()
	{
		// Crit is additive: the weapon multiplier plus the dex-derived amount from base and bonus
		// dex combined. Race 4's racial bonus is added only here and not in GetRangedCritMulti.
		float meleeCritMultiplier = activeCharacter.meleeCritMultiplier + DexToCritMulti(activeCharacter.baseDex + activeCharacter.dex);
		if (activeCharacter.raceIndex == 4 && activeCharacter.racialSkillIndex == 0)
		{
			meleeCritMultiplier += activeCharacter.race.skills[0].stages[0].GetValue(1, 0);
		}
		return meleeCritMultiplier;
	}

	public virtual float GetRangedCritMulti()
	{
		return activeCharacter.rangedCritMultiplier + DexToCritMulti(activeCharacter.baseDex + activeCharacter.dex);
	}

	public virtual void UpdateStaminaGraphics()
	{
		UnityRuntimeServices.Invoke(staminaGraphics, "SetStamina", new object[] { activeCharacter.stam }, typeof(MonoBehaviour));
	}

	/// <summary>
	/// Reduces the global penalty by stage 1 of tree 0's skill 3. For example, a base of 20 and a
	/// stage value of 0.25 gives 15. The penalty is left unchanged at level 0.
	/// </summary>
	public virtual float GetParryStamPenalty()
	{
		float baseParryStamPenalty;
		baseParryStamPenalty = globalGameControls.baseParryStamPenalty;
		if (activeCharacter.skills[0].y[3] > 0)
		{
			baseParryStamPenalty = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", baseParryStamPenalty, RuntimeServices.InvokeBinaryOperator("op_Subtraction", 1, UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 0 }), "skills", new object[] { 3 }), "stages", new object[] { 1 }), "GetValue", new object[] { activeCharacter.skills[0].y[3], 0 }, typeof(MonoBehaviour)))));
		}
		return baseParryStamPenalty;
	}

	public virtual void ParryBonus()
	{
		// Simple attack mode checks simpleStages[0] instead of stages[2]. In both modes the buff
		// starts only once skill 3's level reaches that stage's minSkillLevel.
		if (!globalGameControls.simpleAttacks)
		{
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", activeCharacter.skills[0].y[3], UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 0 }), "skills", new object[] { 3 }), "stages", new object[] { 2 }), "minSkillLevel"))))
			{
				StartCoroutine_Auto(CounterBuff());
			}
		}
		else if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", activeCharacter.skills[0].y[3], UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 0 }), "skills", new object[] { 3 }), "simpleStages", new object[] { 0 }), "minSkillLevel"))))
		{
			StartCoroutine_Auto(CounterBuff());
		}
	}

	/// <summary>
	/// Stops every entry in chargedWeaponParticles, not only the one CounterBuff started.
	/// </summary>
	public virtual void StopChargedWeaponParticles()
	{
		for (int i = 0; i < chargedWeaponParticles.Length; i++)
		{
			chargedWeaponParticles[i].Stop();
		}
	}

	public virtual System.Collections.IEnumerator CounterBuff()
	{
		float duration;
		duration = 0f;
		// The duration comes from column 1 of the same stage that ParryBonus checked against
		// minSkillLevel.
		if (!globalGameControls.simpleAttacks)
		{
			duration = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 0 }), "skills", new object[] { 3 }), "stages", new object[] { 2 }), "GetValue", new object[] { activeCharacter.skills[0].y[3], 1 }, typeof(MonoBehaviour)));
		}
		else
		{
			duration = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 0 }), "skills", new object[] { 3 }), "simpleStages", new object[] { 0 }), "GetValue", new object[] { activeCharacter.skills[0].y[3], 1 }, typeof(MonoBehaviour)));
		}
		stamSupercharged = true;
		// SetColor receives whether stamina is currently at maximum.
		UnityRuntimeServices.Invoke(staminaGraphics, "SetColor", new object[] { activeCharacter.stam == globalGameControls.maxStamina }, typeof(MonoBehaviour));
		int currWTIndex = RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(armMove, "GetWTIndex", new object[0], typeof(MonoBehaviour)));
		// Only the particles for the current weapon type index are started.
		chargedWeaponParticles[currWTIndex].Play();
		float time = 0f;
		// The timer advances only while in-game controls are active and stamina is full, so the
		// duration counts time spent at full stamina. The loop waits one frame per pass and ends
		// early once stamSupercharged is cleared. Overlapping runs share this flag, so the first
		// one to finish ends the others.
		while (time < duration && stamSupercharged)
		{
			if (GlobalGameControls.inGameControls && activeCharacter.stam == globalGameControls.maxStamina)
			{
				time = time + Time.deltaTime;
			}
			yield return new WaitForEndOfFrame();
		}
		StopChargedWeaponParticles();
		UnityRuntimeServices.Invoke(staminaGraphics, "SetColor", new object[] { activeCharacter.stam == globalGameControls.maxStamina }, typeof(MonoBehaviour));
		stamSupercharged = false;
	}

	/// <summary>
	/// The running CounterBuff notices the cleared flag on its next frame, then stops its particles
	/// and resets the stamina color.
	/// </summary>
	public virtual void StopCounterBuff()
	{
		stamSupercharged = false;
	}

	public virtual float GetParryStamBonus()
	{
		// This local shadows the field, which is why the field is reached through this.
		float activeMeleeSpeed;
		// For example, a cached speed of 2.2 gives 1.65. A skill 3 stage 0 value of 0.2 then
		// raises it to 1.98.
		activeMeleeSpeed = 0.75f * this.activeMeleeSpeed;
		if (activeCharacter.skills[0].y[3] > 0)
		{
			activeMeleeSpeed = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", activeMeleeSpeed, RuntimeServices.InvokeBinaryOperator("op_Addition", 1, UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 0 }), "skills", new object[] { 3 }), "stages", new object[] { 0 }), "GetValue", new object[] { activeCharacter.skills[0].y[3], 0 }, typeof(MonoBehaviour)))));
		}
		return activeMeleeSpeed;
	}

	public virtual void DoLifesteal(float dmg, bool critical)
	{
		float single;
		float single1;
		single = 0f;
		single1 = 0f;
		// The lifesteal fraction is race 1's racial value, read at level 1, plus the
		// meleeLifesteal stat.
		if (activeCharacter.raceIndex == 1 && activeCharacter.racialSkillIndex == 0)
		{
			single1 += activeCharacter.race.skills[0].stages[0].GetValue(1, 0);
		}
		single1 += activeCharacter.meleeLifesteal;
		single = dmg * single1;
		// Healing happens only for a positive amount, so zero damage or a non-positive fraction
		// heals nothing. For example, 50 damage with a fraction of 0.1 calls AddHP(5, critical).
		if (single > 0f)
		{
			AddHP(single, critical);
		}
	}

	public virtual float GetKnockBackSimpleSwingMulti()
	{
		float knockBackSimpleSwingMulti;
		knockBackSimpleSwingMulti = 1f;
		// In simple mode, an ssstage below 200 uses the light swing multiplier for the weapon
		// type, and 204 uses the hook multiplier. Stages 400 and 401 add skill 8 or skill 9 stage
		// 1 bonuses instead. Any other stage at or above 200 leaves the value at 1 in this block.
		if (globalGameControls.simpleAttacks)
		{
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityRuntimeServices.GetProperty(armMove, "ssstage"), 200)))
			{
				knockBackSimpleSwingMulti = knockBackSimpleSwingMulti * globalGameControls.lightSwingKnockbackMultis[RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(armMove, "GetWTIndex", new object[0], typeof(MonoBehaviour)))];
			}
			else
			{
				if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 204))
				{
					knockBackSimpleSwingMulti = knockBackSimpleSwingMulti * globalGameControls.hookKnockbackMultis[RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(armMove, "GetWTIndex", new object[0], typeof(MonoBehaviour)))];
				}
				if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 400))
				{
					knockBackSimpleSwingMulti = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", knockBackSimpleSwingMulti, RuntimeServices.InvokeBinaryOperator("op_Addition", 1, UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 0 }), "skills", new object[] { 8 }), "stages", new object[] { 1 }), "GetValue", new object[] { activeCharacter.skills[0].y[8], 0 }, typeof(MonoBehaviour)))));
				}
				else if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 401))
				{
					knockBackSimpleSwingMulti = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", knockBackSimpleSwingMulti, RuntimeServices.InvokeBinaryOperator("op_Addition", 1, UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 0 }), "skills", new object[] { 9 }), "stages", new object[] { 1 }), "GetValue", new object[] { activeCharacter.skills[0].y[9], 0 }, typeof(MonoBehaviour)))));
				}
			}
		}
		// Every stage except 400 and 401, including all stages outside simple mode, is scaled by
		// the per-type damage and knockback factors. For example, 1.2 light swing × 1.5 damage ×
		// 0.8 knockback gives 1.44.
		if (!RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 400) && !RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(armMove, "ssstage"), 401))
		{
			knockBackSimpleSwingMulti = knockBackSimpleSwingMulti * globalGameControls.basicMeleeDmgMultiByType[RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(armMove, "GetWTIndex", new object[0], typeof(MonoBehaviour)))];
			knockBackSimpleSwingMulti = knockBackSimpleSwingMulti * this.knockbackMultiByType[RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(armMove, "GetWTIndex", new object[0], typeof(MonoBehaviour)))];
		}
		return knockBackSimpleSwingMulti;
	}
}
