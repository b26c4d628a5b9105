/*
 * Derives special-move, chain-lightning, grab, inventory-load and combo values from the active
 * character's skill levels (skills[tree].y[skill]) combined with stage values in skillArrays and
 * base values in globalGameControls. Each cooldown setter stores a full cooldown and resets one
 * cooldownGraphics bar, and the matching display updater converts the remaining cooldown into a
 * 0–1 fill for that bar. The combo methods share killStreak, comboLevel, comboTime and
 * comboJuiceAmount and push changes to comboGraphics and the combo text fields. Lunge and
 * whirlwind damage start from GetMeleeDmg and scale every entry.
 */
using UnityEngine;

public partial class CharacterData : MonoBehaviour
{
    /// <summary>
    /// Returns -1 for any ranged damage type other than 1. For type 1 it starts from the kinetic
    /// base weight and, if tree 1 skill 3 has a level, multiplies by one plus that stage's value;
    /// for example, a base of 10 with a value of 0.5 gives 15.
    /// </summary>
    public virtual float GetMaxGrabWeight()
    {
        float maxGrabWeight;
        if (activeCharacter.rangedDmgTyp == 1)
        {
            maxGrabWeight = (float)globalGameControls.kineticGrabBaseMaxWeight;
            if (activeCharacter.skills[1].y[3] > 0)
                maxGrabWeight = (float)(maxGrabWeight * (1 + ((dynamic)skillArrays).trees[1].skills[3].stages[0].GetValue(activeCharacter.skills[1].y[3], 0)));
        }
        else
        {
            maxGrabWeight = -1;
        }
        return maxGrabWeight;
    }

    /// <summary>
    /// For a charged weapon the base count comes from tree 5 skill 9, and the skill bonus needs
    /// both the stage 1 minimum level and a successful chance roll. Otherwise the count starts at 1
    /// and the bonus is added with no roll; for example, a bonus value of 1.6 rounds to 2, giving 3
    /// jumps.
    /// </summary>
    public virtual int GetChainLightningJumps(bool isFromChargedWeapon)
    {
        int jumpCount = 1;
        int chainLightningJumps;
        if (isFromChargedWeapon)
        {
            jumpCount = (int) ((dynamic)skillArrays).trees[5].skills[9].stages[0].GetValue(1, 1);
            if (activeCharacter.skills[1].y[4] >= ((dynamic)skillArrays).trees[1].skills[4].stages[1].minSkillLevel &&
                Random.value < GetChainLightningChance())
            {
                jumpCount += Mathf.RoundToInt((float)((dynamic)skillArrays).trees[1].skills[4].stages[1].GetValue(
                    activeCharacter.skills[1].y[4], 0));
            }
            chainLightningJumps = jumpCount;
        }
        else
        {
            if (activeCharacter.skills[1].y[4] >= ((dynamic)skillArrays).trees[1].skills[4].stages[1].minSkillLevel)
            {
                jumpCount += Mathf.RoundToInt((float)((dynamic)skillArrays).trees[1].skills[4].stages[1].GetValue(
                    activeCharacter.skills[1].y[4], 0));
            }
            chainLightningJumps = jumpCount;
        }
        return chainLightningJumps;
    }

    public virtual float GetChainLightningChance()
    {
        float chainLightningChance = 0f;
        // At level 0 the chance stays 0, so the roll in GetChainLightningJumps never succeeds
        // because Random.value is never below 0.
        if (activeCharacter.skills[1].y[4] > 0)
        {
            chainLightningChance = (float)((dynamic)skillArrays).trees[1].skills[4].stages[0].GetValue(activeCharacter.skills[1].y[4], 0);
        }
        return chainLightningChance;
    }

    public virtual float GetChainLightningRange()
    {
        return (float)globalGameControls.chainLightningBaseRange;
    }

    public virtual float GetChainLightningDmgAmount(bool isFromChargedWeapon)
    {
        float dmgAmount;
        // Uncharged lightning reads column 1 of stage 0 directly. The charged branch makes its own
        // chance roll, independent of the one made for the jump count.
        if (!isFromChargedWeapon)
        {
            dmgAmount =
                (float)((dynamic)skillArrays).trees[1].skills[4].stages[0].GetValue(activeCharacter.skills[1].y[4], 1);
        }
        else if (Random.value < GetChainLightningChance())
        {
            // For example, a base of 20 and a skill value of 0.5 gives 30 damage.
            float skillDmgMulti = (float)(1 + ((dynamic)skillArrays).trees[1].skills[4].stages[0].GetValue(
                activeCharacter.skills[1].y[4], 1));
            dmgAmount = (float)(((dynamic)skillArrays).trees[5].skills[9].stages[0].GetValue(1, 0)*skillDmgMulti);
        }
        else
        {
            dmgAmount = (float)((dynamic)skillArrays).trees[5].skills[9].stages[0].GetValue(1, 0);
        }
        return dmgAmount;
    }

    public virtual float GetLuck()
    {
        float luck;
        luck = 1f;
        return luck;
    }

    public virtual float GetPushForce()
    {
        float pushForce;
        pushForce = (float)globalGameControls.playerPhysicsForce;
        return pushForce;
    }

    public virtual float GetSheatheSpeed()
    {
        return globalGameControls.baseSheatheSpeed;
    }

    public virtual float GetMovementSpeedMulti()
    {
        return 1f;
    }

    public virtual bool CanSprintWhileLockedOn()
    {
        return activeCharacter.skills[0].y[0] > 0;
    }

    public virtual bool CanSackSmack()
    {
        // Exact equality with 0f, so the move is available only once the cooldown is exactly zero.
        return sackSmackCooldown == 0f;
    }

    public virtual void SetSackSmackCooldown()
    {
        // Restarts at the full cooldown of tree 0 skill 7 and empties bar 0.
        sackSmackCooldown = (float)((dynamic)skillArrays).trees[0].skills[7].cooldown;
        ((dynamic)cooldownGraphics).SetBar(0, 0f);
        ((dynamic)cooldownGraphics).AppearDisappear(0);
    }

    public virtual void UpdateCooldownDisplaySM()
    {
        // Fill is the elapsed fraction: with a 5 second cooldown and 2 seconds remaining, the bar
        // shows 0.6.
        float cooldownProgress = 1f - sackSmackCooldown / (float)((dynamic)skillArrays).trees[0].skills[7].cooldown;
        ((dynamic)cooldownGraphics).SetBar(0, cooldownProgress);
    }

    public virtual void SetInventoryEncumbrance()
    {
        // Recomputed from zero on every call, so repeated calls never accumulate.
        inventorySlotsInUse = 0;
        int i = 0;
        for (; i < arrays.inventoryItems.length; i++ )
        {
            // Only items whose position.z is -1 count, each adding its width times height; a 2 by
            // 3 item adds 6 slots.
            if (((dynamic)arrays.inventoryItems[i]).position.z == -1)
            {
                inventorySlotsInUse = (int)(inventorySlotsInUse +
                    ((dynamic)arrays.inventoryItems[i]).item.inventoryDimensions.x *
                    ((dynamic)arrays.inventoryItems[i]).item.inventoryDimensions.y);
            }
        }
    }

    public virtual DmgData GetSackSmackDmg()
    {
        var dmgData = new DmgData();
        // A single damage entry of type 1 whose damage stays 0 without the skill.
        dmgData.dmg = new float[1];
        dmgData.crit = new bool[1];
        dmgData.type = new int[1];
        dmgData.type[0] = 1;
        dmgData.dmg[0] = 0f;
        if (activeCharacter.skills[0].y[7] > 0)
        {
            dmgData.dmg[0] = inventorySlotsInUse *
                (float)((dynamic)skillArrays).trees[0].skills[7].stages[0].GetValue(activeCharacter.skills[0].y[7], 0);

            // Knockback scales with the fraction of slots used: 6 of 30 slots with a stage 2 value
            // of 10 gives 2.
            dmgData.knockback = inventorySlotsInUse /
                float.Parse(globalGameControls.inventorySlotAmount.ToString()) * (float) ((dynamic)skillArrays).trees[0].skills[7]
                    .stages[2].GetValue(activeCharacter.skills[0].y[7], 0);
        }
        else
        {
            dmgData.knockback = 0f;
        }
        // Crit uses the sum of melee and base crit chance and multiplies only the damage, not the
        // knockback.
        if (Random.value <= activeCharacter.meleeCritChance + activeCharacter.baseCritChance)
        {
            dmgData.crit[0] = true;
            dmgData.dmg[0] *= activeCharacter.meleeCritMultiplier;
        }
        else
        {
            dmgData.crit[0] = false;
        }
        // The stage 1 base knockback at level 1 is added even when the skill is unlearned.
        dmgData.knockback += (float)((dynamic)skillArrays).trees[0].skills[7].stages[1].GetValue(1, 0);
        return dmgData;
    }

    public virtual bool CanLunge()
    {
        return activeCharacter.skills[0].y[9] > 0 &&
        lungeCooldown == 0f;
    }

	/// <summary>
	/// Checks the same lunge skill level and lungeCooldown as CanLunge.
	/// </summary>
	public virtual bool CanSuperlunge()
    {
		return activeCharacter.skills[0].y[9] > 0 &&
            lungeCooldown == 0f;
	}

	public virtual float GetSuperlungeChargeTime()
    {
        // The base charge time is scaled by the per-weapon-type entry picked through
        // armMove.GetWTIndex().
        return globalGameControls.baseSuperlungeChargeTime *
               globalGameControls.basicMeleeDmgMultiByType[(int) ((dynamic)armMove).GetWTIndex()];
	}

    public virtual float GetWhirlwindChargeTime()
    {
        return globalGameControls.baseWhirlwindChargeTime *
               globalGameControls.basicMeleeDmgMultiByType[(int)((dynamic)armMove).GetWTIndex()];
    }

    public virtual void SetLungeCooldown()
    {
        // Starts the shared lunge cooldown and empties bar 1.
        lungeCooldown = (float)((dynamic)skillArrays).trees[0].skills[9].cooldown;
        ((dynamic)cooldownGraphics).SetBar(1, 0f);
        ((dynamic)cooldownGraphics).AppearDisappear(1);
    }

    public virtual void UpdateCooldownDisplayL()
    {
        float cooldownProgress = 1f - lungeCooldown / (float)((dynamic)skillArrays).trees[0].skills[9].cooldown;
        ((dynamic)cooldownGraphics).SetBar(1, cooldownProgress);
    }

    public virtual void UpdateAllCooldownDisplays()
    {
        // Refreshes the lunge (bar 1), whirlwind (bar 2) and sack smack (bar 0) fills, calls
        // AppearDisappear on indices 0, 1 and 2, then hides stamina, closes the inventory and
        // lowers the pause menu.
        UpdateCooldownDisplayL();
        ((dynamic)cooldownGraphics).AppearDisappear(0);
        UpdateCooldownDisplayWW();
        ((dynamic)cooldownGraphics).AppearDisappear(1);
        UpdateCooldownDisplaySM();
        ((dynamic)cooldownGraphics).AppearDisappear(2);
        ((dynamic)staminaGraphics).StartDisappear();
        ((dynamic)keyboardInterface).DeactivateInventory();
        ((dynamic)keyboardInterface).LowerPauseMenu(true);
    }

    public virtual DmgData GetLungeDmg()
    {
        DmgData dmg = GetMeleeDmg();
        int i = 0;
        var length = dmg.dmg.Length;
        while (i < length)
        {
            // Each melee entry is multiplied by one plus the lunge stage value; 40 damage at 0.25
            // becomes 50.
            dmg.dmg[i] = (float)(dmg.dmg[i] *
                (1 +
                ((dynamic)skillArrays).trees[0].skills[9].stages[0].GetValue(activeCharacter.skills[0].y[9],
                    0)));
            i++;
        }
        return dmg;
    }

    public virtual bool CanWhirlwind()
    {
        return activeCharacter.skills[0].y[8] > 0 &&
            whirlwindCooldown == 0f;
    }

    public virtual void SetWhirlwindCooldown()
    {
        whirlwindCooldown = (float)((dynamic)skillArrays).trees[0].skills[8].cooldown;
        ((dynamic)cooldownGraphics).SetBar(2, 0f);
        ((dynamic)cooldownGraphics).AppearDisappear(2);
    }

    public virtual void UpdateCooldownDisplayWW()
    {
        float cooldownProgress = 1f - whirlwindCooldown / (float)((dynamic)skillArrays).trees[0].skills[8].cooldown;
        ((dynamic)cooldownGraphics).SetBar(2, cooldownProgress);
    }

    public virtual DmgData GetWhirlwindDmg()
    {
        DmgData dmg = GetMeleeDmg();
        int i = 0;
        var length = dmg.dmg.Length;
        while (i < length)
        {
            // Same scaling as lunge, using whirlwind skill 8.
            dmg.dmg[i] = (float)(dmg.dmg[i] *
                (1 +
                ((dynamic)skillArrays).trees[0].skills[8].stages[0].GetValue(activeCharacter.skills[0].y[8],
                    0)));
            i++;
        }
        return dmg;
    }

    public virtual float GetWhirlwindDmgMulti()
    {
        // Returns the raw stage value, without the 1 + that GetWhirlwindDmg applies.
        return (float)((dynamic)skillArrays).trees[0].skills[8].stages[0].GetValue(activeCharacter.skills[0].y[8],
                0);
    }

    public virtual float GetSuperlungedDmgMulti()
    {
        return
            (float)
                ((dynamic)skillArrays).trees[0].skills[9].stages[0].GetValue(activeCharacter.skills[0].y[9],
                    0);
    }

    public virtual float GetComboMultiXP()
    {
        // The curve is sampled at comboLevel over kSXPBonusMaxComboLevel; level 5 of 10 samples it
        // at 0.5, scaled by kSXPMaxBonus and added to 1.
        return 1f +
            kSXPMaxBonus * killstreakXPBonusCurve.Evaluate(float.Parse(comboLevel.ToString()) / kSXPBonusMaxComboLevel);
    }

    public virtual float GetComboMultiSPD()
    {
        // Grows linearly with comboLevel: a value of 0.05 at level 4 gives 1.2. GetComboMultiDMG
        // uses the same formula.
        return
            (float)
                (1 +
                ((dynamic)skillArrays).trees[0].skills[0].stages[0].GetValue(activeCharacter.skills[0].y[0], 0) *
                comboLevel);
    }

    public virtual float GetComboMultiDMG()
    {
        return
            (float)
                (1 +
                ((dynamic)skillArrays).trees[0].skills[0].stages[0].GetValue(activeCharacter.skills[0].y[0], 0) *
                comboLevel);
    }

    public virtual float GetComboTimeMulti()
    {
        float t = 1f;
        // Once the stage 1 minimum level is reached, the stage value is subtracted; 0.2 leaves
        // 0.8.
        if (activeCharacter.skills[0].y[0] >=
            ((dynamic)skillArrays).trees[0].skills[0].stages[1].minSkillLevel)
        {
            t -=
                (float)
                    ((dynamic)skillArrays).trees[0].skills[0].stages[1].GetValue(activeCharacter.skills[0].y[0],
                        0);
        }
        // Raises the speed multiplier to the combo level and clamps it between 0.01 and the
        // configured maximum before applying it; 0.8 times a clamped 1.5 gives 1.2.
        t *= Mathf.Clamp(Mathf.Pow(globalGameControls.comboTimeSpeedMulti, comboLevel), 0.01f,
            globalGameControls.maxComboTimeSpeedMulti);
        return t;
    }

    public virtual void UpdateComboDisplay()
    {
        // Remaining combo time as a 0–1 fraction.
        float amount = Mathf.Clamp01(comboTime / GetMaxComboTime());
		((dynamic)comboGraphics).SetTime(amount);
		((dynamic)comboGraphics).SetJuice(comboJuiceAmount);
    }

    public virtual void IncComboLevel()
    {
        // The streak rises and the timer refills on every call, but comboLevel only rises from the
        // second kill onward and only while the maximum time is positive, so it trails killStreak
        // by one.
        killStreak ++;
        comboTime = GetMaxComboTime();
        if (killStreak >=2 && comboTime > 0)
        {
            ((dynamic)comboGraphics).Appear();
            comboLevel++;
            UpdateComboText();
            ((dynamic)comboGraphics).SetStage(comboLevel);
        }
    }

    public virtual void ResetComboLevel()
    {
        // Clears both counters and refreshes the text and stage display so they show the reset
        // state.
        comboLevel = 0;
        killStreak = 0;
        UpdateComboText();
        ((dynamic)comboGraphics).SetStage(comboLevel);
    }

    public virtual void UpdateComboText()
    {
        comboTextKill.text = killStreak.ToString() + " KILL";
        comboTextXP.text = "x " + GetComboMultiXP().ToString("0.##");
        if (activeCharacter.skills[0].y[0] > 0)
        {
            ((dynamic)comboGraphics).SetDmgVisible(true);
            // The comboTextSPD field receives GetComboMultiDMG, and it is set only while tree 0
            // skill 0 has a level.
            comboTextSPD.text = "x " + GetComboMultiDMG().ToString("0.##");
        }
        else
        {
            ((dynamic)comboGraphics).SetDmgVisible(false);
        }
    }

    public virtual float GetMaxComboTime()
    {
        return (float)globalGameControls.baseComboTime;
    }

    public virtual void AddComboJuice(float amount)
    {
        // Juice wraps around within 0–1: 0.8 plus 0.5 becomes 0.3. Adding juice also refills the
        // combo timer.
        comboJuiceAmount = Mathf.Repeat(comboJuiceAmount + amount, 1f);
        comboTime = GetMaxComboTime();
        UpdateComboDisplay();
    }

    public virtual bool CanChargeSwing()
    {
        // Charged swings need tree 0 skill 6 to have a level.
        return activeCharacter.skills[0].y[6] > 0;
    }

    public virtual float GetSwingChargeTime()
    {
        float swingChargeTime;
        swingChargeTime = (float)globalGameControls.baseSwingChargeTime;
        return swingChargeTime;
    }
}
