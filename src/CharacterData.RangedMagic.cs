/*
 * Works out the active character's ranged and magic combat figures by combining per-character
 * stats, global game settings and skill-stage values. Skill values are looked up late-bound in
 * skillArrays: LookUpSkillStage finds a stage, SkillStageValue asks it for a value at the
 * character's level, and SkillStageReached compares that level against the stage's minSkillLevel.
 * Levels come from activeCharacter.skills[tree].y[skill]. Most bonuses multiply a base by (1 +
 * stage value) once a gate passes: either the level is above zero or the stage has been reached.
 * MaybeDoThornDamage is a coroutine that shares the doingThornsFX flag across overlapping calls.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

public partial class CharacterData : MonoBehaviour
{
	private object LookUpSkillStage(int tree, int skill, int stage)
	{
		// Walks skillArrays["trees"][tree]["skills"][skill]["stages"][stage] through runtime
		// slicing, so any type mismatch only shows up when the call runs.
		return RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { tree }), "skills", new object[] { skill }), "stages", new object[] { stage });
	}

	private float SkillStageValue(int tree, int skill, int stage, object level, int index)
	{
		// Calls the stage's GetValue(level, index) by name and unboxes the result to float. The
		// index picks one of the stage's values; freeze, for example, reads 0, 1 and 2 for chance,
		// amount and duration.
		return RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(this.LookUpSkillStage(tree, skill, stage), "GetValue", new object[] { level, index }, typeof(MonoBehaviour)));
	}

	private bool SkillStageReached(int tree, int skill, int stage, object level)
	{
		// The comparison level >= minSkillLevel goes through a runtime operator, so it works with
		// whatever type y holds.
		return RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", level, UnityRuntimeServices.GetProperty(this.LookUpSkillStage(tree, skill, stage), "minSkillLevel")));
	}

	public virtual float GetMagicDmgMulti(int type)
	{
		// Starting at 1 leaves the multiplier neutral when the type is unmatched or the stage is
		// not reached. Example: a stage value of 0.25 and a combo multiplier of 1.2 give 1.25 ×
		// 1.2 = 1.5.
		float magicDmgMulti = 1f;
		// Each damage type maps to one tree-1 skill and stage. Types outside 0–5 get no skill
		// bonus.
		switch (type)
		{
		case 0:
			if (this.SkillStageReached(1, 1, 1, this.activeCharacter.skills[1].y[1]))
			{
				magicDmgMulti *= 1f + this.SkillStageValue(1, 1, 1, this.activeCharacter.skills[1].y[1], 0);
			}
			break;
		case 1:
			if (this.SkillStageReached(1, 3, 1, this.activeCharacter.skills[1].y[3]))
			{
				magicDmgMulti *= 1f + this.SkillStageValue(1, 3, 1, this.activeCharacter.skills[1].y[3], 0);
			}
			break;
		case 2:
			if (this.SkillStageReached(1, 2, 1, this.activeCharacter.skills[1].y[2]))
			{
				magicDmgMulti *= 1f + this.SkillStageValue(1, 2, 1, this.activeCharacter.skills[1].y[2], 0);
			}
			break;
		case 3:
			if (this.SkillStageReached(1, 6, 2, this.activeCharacter.skills[1].y[6]))
			{
				magicDmgMulti *= 1f + this.SkillStageValue(1, 6, 2, this.activeCharacter.skills[1].y[6], 0);
			}
			break;
		case 4:
			if (this.SkillStageReached(1, 4, 2, this.activeCharacter.skills[1].y[4]))
			{
				magicDmgMulti *= 1f + this.SkillStageValue(1, 4, 2, this.activeCharacter.skills[1].y[4], 0);
			}
			break;
		case 5:
			if (this.SkillStageReached(1, 5, 1, this.activeCharacter.skills[1].y[5]))
			{
				magicDmgMulti *= 1f + this.SkillStageValue(1, 5, 1, this.activeCharacter.skills[1].y[5], 0);
			}
			break;
		}
		// The combo multiplier applies to every damage type once tree 0, skill 0 has any level.
		if (this.activeCharacter.skills[0].y[0] > 0)
		{
			magicDmgMulti *= this.GetComboMultiDMG();
		}
		return magicDmgMulti;
	}

	public virtual bool GetShotIsChargable()
	{
		// Skill 2 of tree 1 is the same skill that boosts damage type 2 in GetMagicDmgMulti.
		return this.activeCharacter.rangedDmgTyp == 2 && this.activeCharacter.skills[1].y[2] > 0;
	}

	public virtual int GetMaxChargeFrames()
	{
		return 200;
	}

	public virtual float GetZoomFOV()
	{
		// The int cast truncates the base FOV, so 35.7 becomes 35.
		return (float)((int)this.globalGameControls.baseZoomFOV);
	}

	public virtual float GetRecoilAmount()
	{
		return this.activeCharacter.rangedRecoil;
	}

	public virtual float GetRecoilRecovery()
	{
		return this.activeCharacter.rangedRecoilRecovery;
	}

	public virtual float GetAccuracy()
	{
		float accuracy = this.activeCharacter.rangedAcc;
		// The two accuracy bonuses compound. Values of 0.1 and 0.2 give rangedAcc × 1.1 × 1.2 =
		// ×1.32.
		if (this.activeCharacter.skills[1].y[0] > 0)
		{
			accuracy *= 1f + this.SkillStageValue(1, 0, 0, this.activeCharacter.skills[1].y[0], 0);
		}
		if (this.activeCharacter.skills[1].y[1] > 0)
		{
			accuracy *= 1f + this.SkillStageValue(1, 1, 0, this.activeCharacter.skills[1].y[1], 0);
		}
		return accuracy;
	}

	public virtual float GetRangedSpeed()
	{
		// rangedSpd is a fractional bonus. A base of 2 with 0.5 gives 3.
		return this.activeCharacter.baseRangedSpd * (1f + this.activeCharacter.rangedSpd);
	}

	public virtual float GetPiercingProjectileSpeed()
	{
		return this.globalGameControls.piercingProjectileBaseSpeed;
	}

	/// <summary>
	/// Must be started as a coroutine. Only the call that finds doingThornsFX false shows the
	/// effect and later hides it. Calls made during its half-second window still deal damage but
	/// leave the effect alone.
	/// </summary>
	public virtual IEnumerator MaybeDoThornDamage(EnemyGeneralBehaviour eGB, float dmg)
	{
		if ((bool)eGB)
		{
			if (this.activeCharacter.skills[5].y[2] != 0)
			{
				// The old value is captured before the flag is set, so this call knows whether it
				// owns the effect.
				bool beenDoingThornsFX = this.doingThornsFX;
				this.doingThornsFX = true;
				if (!beenDoingThornsFX)
				{
					this.thornsFXGO.SetActive(true);
					this.thornsAnimat.SetTrigger("DoEet");
				}
				float dmgActual = dmg;
				// Thorn damage is scaled by the stage value itself, not by 1 + value. Example: dmg
				// 100, stage value 0.3 and a reached type-0 bonus of 0.25 give 100 × 0.3 × 1.25 =
				// 37.5.
				dmgActual *= this.SkillStageValue(5, 2, 0, this.activeCharacter.skills[5].y[2], 0);
				if (this.SkillStageReached(1, 1, 1, this.activeCharacter.skills[1].y[1]))
				{
					dmgActual *= 1f + this.SkillStageValue(1, 1, 1, this.activeCharacter.skills[1].y[1], 0);
				}
				eGB.TakeThornDmg(dmgActual);
				if (!beenDoingThornsFX)
				{
					float t;
					// Adds up frame deltas until about 0.5 seconds of game time have passed.
					for (t = 0f; t < 0.5f; t += Time.deltaTime)
					{
						yield return new WaitForEndOfFrame();
					}
					this.thornsFXGO.SetActive(false);
					this.doingThornsFX = false;
				}
			}
		}
	}

	public virtual float GetIcicleAmount()
	{
		return (float)this.globalGameControls.icicleBaseAmount;
	}

	public virtual float GetIcicleSpeed()
	{
		return this.globalGameControls.icicleBaseSpeed;
	}

	public virtual float GetIcicleTorque()
	{
		return this.globalGameControls.icicleBaseTorque;
	}

	public virtual float GetMaxIcicleSpread()
	{
		return this.globalGameControls.icicleBaseSpread;
	}

	public virtual float GetFreezeChance()
	{
		float freezeChance = 0f;
		if (this.activeCharacter.skills[1].y[5] > 0)
		{
			// The chance stays 0 while the skill has no level.
			freezeChance = this.SkillStageValue(1, 5, 0, this.activeCharacter.skills[1].y[5], 0);
		}
		return freezeChance;
	}

	public virtual float GetFreezeAmount()
	{
		// Amount and duration read indices 1 and 2 of the same stage the freeze chance uses.
		return this.SkillStageValue(1, 5, 0, this.activeCharacter.skills[1].y[5], 1);
	}

	public virtual float GetFreezeDuration()
	{
		return this.SkillStageValue(1, 5, 0, this.activeCharacter.skills[1].y[5], 2);
	}

	public virtual float GetArcaneProjectileSpeed()
	{
		return this.globalGameControls.arcaneProjectileBaseSpeed;
	}

	public virtual float GetFireballSpeed()
	{
		return this.globalGameControls.fireballBaseSpeed;
	}

	public virtual float GetFireballLifetime()
	{
		return this.globalGameControls.fireballBaseLifetime;
	}

	public virtual float GetFireballSplash()
	{
		float fireballSplash = this.globalGameControls.fireballBaseSplash;
		// Splash uses index 1 of the same stage whose index 0 raises damage type 3.
		if (this.SkillStageReached(1, 6, 2, this.activeCharacter.skills[1].y[6]))
		{
			fireballSplash *= 1f + this.SkillStageValue(1, 6, 2, this.activeCharacter.skills[1].y[6], 1);
		}
		return fireballSplash;
	}

	public virtual bool CanAltFireball()
	{
		// The alternate fireball needs both a level in skill 6 and ranged damage type 3.
		return this.activeCharacter.skills[1].y[6] > 0 && this.activeCharacter.rangedDmgTyp == 3;
	}

	public virtual float GetBurnChance()
	{
		float burnChance = 0f;
		if (this.activeCharacter.skills[1].y[6] > 0)
		{
			burnChance = this.SkillStageValue(1, 6, 1, this.activeCharacter.skills[1].y[6], 0);
		}
		return burnChance;
	}

	public virtual float GetBurnDmg()
	{
		// Burn damage starts from the first entry of the ranged damage array. It is then scaled by
		// index 1 of stage 1.
		float burnDmg = this.GetRangedDmg().dmg[0];
		burnDmg *= 1f + this.SkillStageValue(1, 6, 1, this.activeCharacter.skills[1].y[6], 1);
		return burnDmg;
	}

	public virtual float GetBurnDmgMelee()
	{
		// Rolls between the character's fire-damage min and max, parsed as floats.
		float burnDmgMelee = 0f + UnityEngine.Random.Range(UnityBuiltins.parseFloat(this.activeCharacter.meleeDmgFireMin), UnityBuiltins.parseFloat(this.activeCharacter.meleeDmgFireMax));
		// The stage-2 bonus and the stage-1 bonus compound. For example, 10 × 1.2 × 1.5 = 18.
		if (this.SkillStageReached(1, 6, 2, this.activeCharacter.skills[1].y[6]))
		{
			burnDmgMelee *= 1f + this.SkillStageValue(1, 6, 2, this.activeCharacter.skills[1].y[6], 0);
		}
		burnDmgMelee *= 1f + this.SkillStageValue(1, 6, 1, this.activeCharacter.skills[1].y[6], 1);
		return burnDmgMelee;
	}

	public virtual float GetBurnDmgFirewalk()
	{
		// The base is doubled before the player-level curve is applied. The same pattern is used
		// for lava.
		float burnDmgFirewalk = this.globalGameControls.GetCurveForPlayerLevel(this.globalGameControls.baseFirewalkDmg * 2);
		burnDmgFirewalk *= 1f + this.SkillStageValue(1, 6, 1, this.activeCharacter.skills[1].y[6], 1);
		return burnDmgFirewalk;
	}

	public virtual float GetBurnDmgLava()
	{
		float burnDmgLava = this.globalGameControls.GetCurveForPlayerLevel(this.globalGameControls.baseNMELavaDmg * 2);
		burnDmgLava *= 1f + this.SkillStageValue(1, 6, 1, this.activeCharacter.skills[1].y[6], 1);
		return burnDmgLava;
	}

	public virtual float GetBurnDuration()
	{
		return this.globalGameControls.fireProcDuration;
	}

	public virtual float GetBombSplashMulti()
	{
		float bombSplashMulti = 1f;
		// Bomb splash and bomb damage come from stages 0 and 1 of tree 5, skill 8.
		if (this.SkillStageReached(5, 8, 0, this.activeCharacter.skills[5].y[8]))
		{
			bombSplashMulti *= 1f + this.SkillStageValue(5, 8, 0, this.activeCharacter.skills[5].y[8], 0);
		}
		return bombSplashMulti;
	}

	public virtual float GetBombDmgMulti()
	{
		float bombDmgMulti = 1f;
		if (this.SkillStageReached(5, 8, 1, this.activeCharacter.skills[5].y[8]))
		{
			bombDmgMulti *= 1f + this.SkillStageValue(5, 8, 1, this.activeCharacter.skills[5].y[8], 0);
		}
		return bombDmgMulti;
	}

	public virtual float GetKineticBlastForce()
	{
		float kineticBlastForce = this.globalGameControls.kineticBlastBaseForce;
		if (this.activeCharacter.skills[1].y[3] > 0)
		{
			// Force uses index 1 of stage 0 of the same skill that boosts damage type 1.
			kineticBlastForce *= 1f + this.SkillStageValue(1, 3, 0, this.activeCharacter.skills[1].y[3], 1);
		}
		return kineticBlastForce;
	}

	public virtual float GetKineticBlastRange()
	{
		return this.globalGameControls.kineticBlastBaseRange;
	}
}
