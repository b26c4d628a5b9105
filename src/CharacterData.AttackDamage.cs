/*
 * Computes randomized melee and ranged damage packets (DmgData) for the active character from
 * stats, skill levels, swing state and equipped gear. GetMeleeDmg fills up to four parallel slots
 * of damage, type and crit: slot 0 is the weapon hit, slot 1 a type 3 proc, slot 2 a type 5 proc
 * and slot 3 a type 4 follow-up derived from slot 0. Skill numbers come from late-bound lookups
 * into skillArrays through the private helpers. Order matters: slot 0 is fully scaled before the
 * charged bonuses and slot 3 are derived from it, and the slot-wide multipliers run before slot 3
 * is written.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class CharacterData : MonoBehaviour
{
    /// <summary>
    /// Walks skillArrays as trees[tree].skills[skill].&lt;stageList&gt;[stage], where stageList
    /// names the field to index, such as "stages" or "simpleStages".
    /// </summary>
    private object GetSkillStage(int tree, int skill, string stageList, int stage)
    {
        object trees = RuntimeServices.GetSlice(skillArrays, "trees", new object[] { tree });
        object skills = RuntimeServices.GetSlice(trees, "skills", new object[] { skill });
        return RuntimeServices.GetSlice(skills, stageList, new object[] { stage });
    }

    /// <summary>
    /// Invokes GetValue(level, mode) on the selected stage object and unboxes the result to float.
    /// </summary>
    private float GetSkillValue(int tree, int skill, string stageList, int stage, object level, int mode)
    {
        object stageData = GetSkillStage(tree, skill, stageList, stage);
        return RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(stageData, "GetValue", new object[] { level, mode }, typeof(MonoBehaviour)));
    }

    /// <summary>
    /// A stage counts as unlocked once the skill level is at least its minSkillLevel; the
    /// comparison is resolved at runtime.
    /// </summary>
    private bool HasSkillStage(int tree, int skill, int stage, object level)
    {
        object minSkillLevel = UnityRuntimeServices.GetProperty(GetSkillStage(tree, skill, "stages", stage), "minSkillLevel");
        return RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", level, minSkillLevel));
    }

    private bool IsMeleeWeaponSlotType(int slotType)
    {
        return RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(inventory, "meleeWeaponSlotType"), slotType);
    }

    public virtual DmgData GetMeleeDmg()
    {
        DmgData dmgData = new DmgData();
        // This one chance is reused for every slot's crit roll, after any scaling by the
        // weapon-type branch below.
        float critChance = activeCharacter.meleeCritChance + activeCharacter.baseCritChance + DexToCrit(activeCharacter.baseDex + activeCharacter.dex);
        bool isLightSwing = RuntimeServices.UnboxBoolean(UnityRuntimeServices.Invoke(armMove, "GetIsLightSwing", new object[0], typeof(MonoBehaviour)));
        // Later proc checks overwrite dmgCount, so the length is 4 with the skill (5,7) attack,
        // else 3 with the type 5 proc, else 2 with the type 3 proc, else 1. Example: type 3 proc
        // plus the skill (5,7) attack gives 4 slots, so indices 1 and 3 both exist.
        int dmgCount = 1;
        bool hasFireProc = false;
        bool hasWhirlwindProc = false;
        bool hasDespAttack = false;
        // A charged superlunge forces this proc, which also guarantees slot 1 exists for the
        // charged bonus further down.
        if (UnityEngine.Random.value < activeCharacter.meleeDmgFireProcChance || GlobalGameControls.superlungeCharged)
        {
            hasFireProc = true;
            dmgCount = 2;
        }
        if (UnityEngine.Random.value < activeCharacter.meleeDmgIceProcChance || GlobalGameControls.whirlwindCharged)
        {
            hasWhirlwindProc = true;
            dmgCount = 3;
        }
        // The level must be above zero, and the stage 0 value then serves as a probability
        // compared against Random.value.
        if (activeCharacter.skills[5].y[7] > 0 && UnityEngine.Random.value < GetSkillValue(5, 7, "stages", 0, activeCharacter.skills[5].y[7], 0))
        {
            hasDespAttack = true;
            dmgCount = 4;
        }
        // New arrays default to 0, 0 and false, so unused slots carry zero damage of type 0.
        dmgData.dmg = new float[dmgCount];
        dmgData.type = new int[dmgCount];
        dmgData.crit = new bool[dmgCount];
        dmgData.dmg[0] = UnityEngine.Random.Range(this.GetMeleeDmgMin(), this.GetMeleeDmgMax());
        dmgData.knockback = this.GetKnockback();
        dmgData.knockback *= this.GetKnockBackSimpleSwingMulti();
        // At most one weapon-type branch applies: type 2 scales crit chance and damage, type 3
        // adds knockback and damage, types 16 and 1 scale damage only.
        if (IsMeleeWeaponSlotType(2) && activeCharacter.skills[0].y[4] > 0)
        {
            // Example: a crit chance of 0.2 with a stage value of 0.5 becomes 0.3.
            critChance *= 1f + GetSkillValue(0, 4, "stages", 0, activeCharacter.skills[0].y[4], 0);
            dmgData.dmg[0] *= 1f + GetSkillValue(0, 4, "stages", 1, activeCharacter.skills[0].y[4], 0);
        }
        else if (IsMeleeWeaponSlotType(3) && activeCharacter.skills[0].y[1] > 0)
        {
            dmgData.knockback += GetSkillValue(0, 1, "stages", 0, activeCharacter.skills[0].y[1], 0);
            dmgData.dmg[0] *= 1f + GetSkillValue(0, 1, "stages", 1, activeCharacter.skills[0].y[1], 0);
        }
        else if (IsMeleeWeaponSlotType(16) || IsMeleeWeaponSlotType(1))
        {
            if (activeCharacter.skills[0].y[2] > 0)
            {
                dmgData.dmg[0] *= 1f + GetSkillValue(0, 2, "stages", 1, activeCharacter.skills[0].y[2], 0);
            }
        }
        if (stamSupercharged)
        {
            // With simpleAttacks on, stage 0 of "simpleStages" replaces stage 2 of "stages" for
            // skill (0,3).
            dmgData.dmg[0] = ((!globalGameControls.simpleAttacks) ? (dmgData.dmg[0] * (1f + GetSkillValue(0, 3, "stages", 2, activeCharacter.skills[0].y[3], 0))) : (dmgData.dmg[0] * (1f + GetSkillValue(0, 3, "simpleStages", 0, activeCharacter.skills[0].y[3], 0))));
        }
        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(armMove, "runAttack")))
        {
            dmgData.dmg[0] *= GetRunAttackMulti();
            dmgData.sprinting = true;
        }
        // A crit chance of 1 or more always passes this roll.
        if (UnityEngine.Random.Range(0f, 1f) <= critChance)
        {
            dmgData.crit[0] = true;
            float critMulti = GetMeleeCritMulti();
            dmgData.dmg[0] *= critMulti;
        }
        else
        {
            dmgData.crit[0] = false;
        }
        // On a heavy swing the charged bonuses add a share of the finished slot 0 value to slot 2
        // or slot 1; the whirlwind check comes first, so only one is added.
        if (!isLightSwing)
        {
            dmgData.dmg[0] = dmgData.dmg[0] * (1f + GetSkillValue(0, 6, "stages", 0, activeCharacter.skills[0].y[6], 0));
            if (GlobalGameControls.whirlwindCharged)
            {
                dmgData.type[2] = 5;
                dmgData.dmg[2] += dmgData.dmg[0] * GetWhirlwindDmgMulti();
            }
            else if (GlobalGameControls.superlungeCharged)
            {
                dmgData.type[1] = 3;
                dmgData.dmg[1] += dmgData.dmg[0] * GetSuperlungedDmgMulti();
            }
        }
        else
        {
            dmgData.dmg[0] *= GetLightSwingDmgMulti();
            dmgData.knockback *= GetLightSwingKnockbackMulti();
        }
        // Runs after the charged bonuses, so those were based on slot 0 before this lunge
        // multiplier, which is chosen by GetWTIndex.
        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.armMove, "ssstage"), 203))
        {
            dmgData.dmg[0] = dmgData.dmg[0] * globalGameControls.lungeDmgMultis[RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(armMove, "GetWTIndex", new object[0], typeof(MonoBehaviour)))];
        }
        // The proc adds to slot 1, so a charged superlunge bonus already there is kept. Its own
        // crit roll uses meleeCritMultiplier rather than GetMeleeCritMulti.
        if (hasFireProc)
        {
            dmgData.type[1] = 3;
            dmgData.dmg[1] += UnityEngine.Random.Range(UnityBuiltins.parseFloat(activeCharacter.meleeDmgFireMin), UnityBuiltins.parseFloat(activeCharacter.meleeDmgFireMax));
            if (UnityEngine.Random.Range(0f, 1f) <= critChance)
            {
                dmgData.crit[1] = true;
                dmgData.dmg[1] *= activeCharacter.meleeCritMultiplier;
            }
            else
            {
                dmgData.crit[1] = false;
            }
            // Skill (1,6) stage 2 is the same bonus GetRangedDmg gives type 3 shots.
            if (HasSkillStage(1, 6, 2, activeCharacter.skills[1].y[6]))
            {
                dmgData.dmg[1] *= 1f + GetSkillValue(1, 6, "stages", 2, activeCharacter.skills[1].y[6], 0);
            }
            if (isLightSwing)
            {
                dmgData.dmg[1] *= GetLightSwingDmgMulti();
            }
        }
        // Mirrors the type 3 proc for slot 2, using the ice range and skill (1,5) stage 1.
        if (hasWhirlwindProc)
        {
            dmgData.type[2] = 5;
            dmgData.dmg[2] += UnityEngine.Random.Range(UnityBuiltins.parseFloat(activeCharacter.meleeDmgIceMin), UnityBuiltins.parseFloat(activeCharacter.meleeDmgIceMax));
            if (UnityEngine.Random.Range(0f, 1f) <= critChance)
            {
                dmgData.crit[2] = true;
                dmgData.dmg[2] *= activeCharacter.meleeCritMultiplier;
            }
            else
            {
                dmgData.crit[2] = false;
            }
            if (HasSkillStage(1, 5, 1, activeCharacter.skills[1].y[5]))
            {
                dmgData.dmg[2] *= 1f + GetSkillValue(1, 5, "stages", 1, activeCharacter.skills[1].y[5], 0);
            }
            if (isLightSwing)
            {
                dmgData.dmg[2] *= GetLightSwingDmgMulti();
            }
        }
        // The combo multiplier applies to every slot that exists. Slot 3 is still zero here, but
        // it later inherits the boost through slot 0.
        if (activeCharacter.skills[0].y[0] > 0)
        {
            for (int i = 0; i < dmgData.dmg.Length; i++)
            {
                dmgData.dmg[i] = dmgData.dmg[i] * GetComboMultiDMG();
            }
        }
        // The equipped weapon is fetched late-bound and coerced to Item; a null result skips the
        // enchantment bonus.
        object equipped = UnityRuntimeServices.Invoke(GlobalGameControls.inventory, "GetEquippedWeaponItem", new object[0], typeof(MonoBehaviour));
        if (!(equipped is Item))
        {
            equipped = RuntimeServices.Coerce(equipped, typeof(Item));
        }
        Item item = (Item)equipped;
        // With enchLimited above zero, item type 3 gains flat knockback and every other type
        // scales all slots. Example: a bladeOilDmgBonus of 0.1 multiplies each slot by 1.1.
        if (item != null && item.enchLimited > 0)
        {
            if (item.type == 3)
            {
                dmgData.knockback += globalGameControls.clubRubKnockbackBonus;
            }
            else
            {
                for (int j = 0; j < dmgData.dmg.Length; j++)
                {
                    dmgData.dmg[j] *= 1f + globalGameControls.bladeOilDmgBonus;
                }
            }
        }
        if (activeCharacter.skills[5].y[6] > 0)
        {
            for (int k = 0; k < dmgData.dmg.Length; k++)
            {
                // The multiplier is driven by current HP over GetMaxHP and is applied to each
                // slot.
                dmgData.dmg[k] *= GetDespRageDmgMulti(activeCharacter.hP / GetMaxHP());
            }
        }
        // Slot 0's type is assigned only here, so the type 4 check below sees the melee damage
        // type.
        dmgData.type[0] = activeCharacter.meleeDmgTyp;
        if (hasDespAttack)
        {
            // Uses mode 1 of skill (5,7) against the fully scaled slot 0 and copies slot 0's crit
            // flag. Example: slot 0 at 100 and a value of 0.4 gives 40.
            dmgData.dmg[3] = dmgData.dmg[0] * GetSkillValue(5, 7, "stages", 0, activeCharacter.skills[5].y[7], 1);
            dmgData.type[3] = 4;
            dmgData.crit[3] = dmgData.crit[0];
            if (HasSkillStage(1, 4, 2, activeCharacter.skills[1].y[4]))
            {
                dmgData.dmg[3] *= 1f + GetSkillValue(1, 4, "stages", 2, activeCharacter.skills[1].y[4], 0);
                // When the melee type is itself 4, slot 0 receives the same skill (1,4) bonus as
                // slot 3.
                if (dmgData.type[0] == 4)
                {
                    dmgData.dmg[0] *= 1f + GetSkillValue(1, 4, "stages", 2, activeCharacter.skills[1].y[4], 0);
                }
            }
        }
        return dmgData;
    }

    /// <summary>
    /// Builds a single-slot packet: a random roll, one crit check, a bonus chosen by damage type,
    /// then the combo multiplier.
    /// </summary>
    public virtual DmgData GetRangedDmg()
    {
        DmgData dmgData = new DmgData();
        dmgData.dmg = new float[1];
        dmgData.type = new int[1];
        dmgData.crit = new bool[1];
        dmgData.dmg[0] = UnityEngine.Random.Range(GetRangedDmgMin(), GetRangedDmgMax());
        if (UnityEngine.Random.Range(0f, 1f) <= activeCharacter.rangedCritChance + activeCharacter.baseCritChance + DexToCrit(activeCharacter.baseDex + activeCharacter.dex))
        {
            dmgData.crit[0] = true;
            dmgData.dmg[0] *= GetRangedCritMulti();
        }
        else
        {
            dmgData.crit[0] = false;
        }
        dmgData.type[0] = activeCharacter.rangedDmgTyp;
        // Knockback scales with ranged speed; no knockback skill applies here.
        dmgData.knockback = activeCharacter.rangedKnockback * GetRangedSpeed();
        // Each damage type maps to its own tree 1 skill and stage, and types outside 0 to 5 get no
        // bonus. Types 3, 5 and 4 use the same skill stages as the melee procs and the follow-up
        // slot.
        switch (dmgData.type[0])
        {
            case 0:
                if (HasSkillStage(1, 1, 1, activeCharacter.skills[1].y[1]))
                {
                    dmgData.dmg[0] *= 1f + GetSkillValue(1, 1, "stages", 1, activeCharacter.skills[1].y[1], 0);
                }
                break;
            case 1:
                if (HasSkillStage(1, 3, 1, activeCharacter.skills[1].y[3]))
                {
                    dmgData.dmg[0] *= 1f + GetSkillValue(1, 3, "stages", 1, activeCharacter.skills[1].y[3], 0);
                }
                break;
            case 2:
                if (HasSkillStage(1, 2, 1, activeCharacter.skills[1].y[2]))
                {
                    dmgData.dmg[0] *= 1f + GetSkillValue(1, 2, "stages", 1, activeCharacter.skills[1].y[2], 0);
                }
                break;
            case 3:
                if (HasSkillStage(1, 6, 2, activeCharacter.skills[1].y[6]))
                {
                    dmgData.dmg[0] *= 1f + GetSkillValue(1, 6, "stages", 2, activeCharacter.skills[1].y[6], 0);
                }
                break;
            case 4:
                if (HasSkillStage(1, 4, 2, activeCharacter.skills[1].y[4]))
                {
                    dmgData.dmg[0] *= 1f + GetSkillValue(1, 4, "stages", 2, activeCharacter.skills[1].y[4], 0);
                }
                break;
            case 5:
                if (HasSkillStage(1, 5, 1, activeCharacter.skills[1].y[5]))
                {
                    dmgData.dmg[0] *= 1f + GetSkillValue(1, 5, "stages", 1, activeCharacter.skills[1].y[5], 0);
                }
                break;
        }
        // The same skill (0,0) gate as melee controls the combo multiplier.
        if (activeCharacter.skills[0].y[0] > 0)
        {
            for (int i = 0; i < dmgData.dmg.Length; i++)
            {
                dmgData.dmg[i] *= GetComboMultiDMG();
            }
        }
        return dmgData;
    }
}
