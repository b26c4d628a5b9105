/*
 * Handles the character's level progression, point spending and attribute math, all reading and
 * writing the shared activeCharacter record. AddXP works out how many levels the new XP buys, and
 * LevelUpThisManyTimes then applies them one second apart through LevelUp, which grants points,
 * refills HP and MP and starts the ShowLvlUpGfx sequence. Points are spent by clicking the
 * level-up panel or skillbook (ClickPointButtons), and UpdateHUDPointsToSpend keeps the small HUD
 * icons in step with what is left. Item modifiers and special modifiers are applied and reversed
 * through the add flag. The rest converts attributes into damage, crit, HP, MP and price
 * multipliers, and reads skill-tree-5 tables for the crumbling and blessed weapon effects.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/* CODE GUIDE PLEASE READ */
/* Requirements attributes are determined by subtracting item modifers from the character's attributes.
*  For example, there is an unusual hat that gives +3 Int and has a requirement of 10 Int.
*  To calculate the player's Intelligence attribute, all modifiers are applied. This means that wearing
*  the hat would add 3 Int to the player's attributes, making he or she eligible to wear the hat.
*  This calculation is done dynamically and is applied every time an item you are wearing is changed.
*/

public partial class CharacterData : MonoBehaviour{

    /// <summary>
    /// Adds XP and counts how many thresholds it crosses, but does not change the level itself; the
    /// coroutine applies the level-ups afterwards. Example: xP 30, threshold 100, amount 250 gives
    /// xP 280. The loop subtracts 100 to leave 180 and loads the threshold for level+1. If that
    /// threshold is 120, the loop runs again, leaving 60 and a count of 2. Returns the amount
    /// passed in.
    /// </summary>
    public virtual int AddXP(int amount){
        var currentXP = activeCharacter.xP;
        activeCharacter.xP += amount;
        var xPThreshold = GetXPThreshold();
        var levelUpCounter = 0;
        if(activeCharacter.xP >= xPThreshold){
            //levelup!
            while(activeCharacter.xP >= xPThreshold){
                print("xp threshold = " + xPThreshold);
                levelUpCounter ++;
                activeCharacter.xP -= xPThreshold;
                // The threshold is looked up for level + levelUpCounter because
                // activeCharacter.level has not been raised yet in this loop.
                xPThreshold = (int)globalGameControls.GetLevelXPReqForCustomLevel(globalGameControls.baseXPPerLevel, activeCharacter.level + levelUpCounter);
                // Stops the loop once the count passes 50, so at most 51 level-ups are queued from
                // one call. Any XP still above the threshold stays in xP.
                if(levelUpCounter > 50)break;
            }
           

            // Levels are applied one second apart rather than here, so each level-up gets its own
            // sound, effect and popup.
            StartCoroutine(LevelUpThisManyTimes(levelUpCounter));
        }
        
        if(levelUpCounter > 1) print("Leveling up more than once. threshold = " + xPThreshold + ", amount = " + amount + ", playerLevel before = " + activeCharacter.level + ", xp before = " + currentXP);
        // Runs whether or not a level-up happened. When xP is still at or over the threshold, the
        // bar is drawn full.
        UpdateXPGraphics();
        return amount;
    }
    
    /// <summary>
    /// Calls LevelUp thisMany times, waiting one second after each. A count of zero or less does
    /// nothing.
    /// </summary>
    public virtual IEnumerator LevelUpThisManyTimes(int thisMany){
        print( "leveling up this many times: " + thisMany);
        for(var i = 0; i < thisMany; i ++){
            LevelUp();
            yield return new WaitForSeconds(1);
        }
    }
    
    
    /// <summary>
    /// Raises the level by one and adds the per-level attribute and skill points. Because of the HP
    /// and MP refill, every level-up also restores both bars.
    /// </summary>
    public virtual void LevelUp(){
        var attPoints = globalGameControls.baseAttributePointsPerLevel;
	    
        activeCharacter.level += 1;
        activeCharacter.attributePoints += attPoints;
        activeCharacter.skillPoints += globalGameControls.baseSkillPointsPerLevel;
        
        // The spend panel is opened only if the character sheet is already showing.
        if(charsheet.activeInHierarchy)SetLvlUpPanelActive(true);

        uIAudio.pitch = 1;
        uIAudio.PlayOneShot(globalGameControls.sounds.levelUp);

        UpdateHPGraphics();
        UpdateMPGraphics();
        
        AddHP(GetMaxHP(), true); // fill hp
        AddMP(GetMaxMP(), true, true); // fill mp
        
        // Passes the attribute points granted by this level so the popup can show them later.
        StartCoroutine(ShowLvlUpGfx(attPoints));
    }
    
    /// <summary>
    /// Timed level-up feedback of about 2.5 seconds: the animation trigger, then particles after
    /// 0.1s, then the popup, hints and a possible skill reward after a further 1.4s, then the
    /// particles are destroyed 1s later.
    /// </summary>
    public virtual IEnumerator ShowLvlUpGfx(int attPoints){
        // Clearing the trigger first keeps a leftover trigger from an earlier call from firing the
        // animation a second time.
        lvlUpGfxAnim.ResetTrigger("Do");
        lvlUpGfxAnim.SetTrigger("Do");
        yield return new WaitForSeconds(0.1f);
        // The particles are parented to the hands camera so they move with the view, then placed
        // at a fixed local z distance in front of it.
        lvlUpGfxParticles = (GameObject)Instantiate(lvlUpGfxParticlesPrefab, handscamTransform.position, handscamTransform.rotation);
        lvlUpGfxParticles.transform.parent = handscamTransform;
        var zOffset = 0.2394485f;
        var lgPLocalPos = lvlUpGfxParticles.transform.localPosition;
        lgPLocalPos.z = zOffset;
        lvlUpGfxParticles.transform.localPosition = lgPLocalPos;
        
        yield return new WaitForSeconds(1.4f);
        ((KeyboardInterface)keyboardInterface).ShowPopUp(PopUpType.LEVELUP, "", new Vector2(attPoints, 0), false);
        UpdateHUDPointsToSpend();
	    
	    globalGameControls.AddHint(HintLib.CharactersheetHint);
	    // A random skill is granted on every level that is a multiple of
	    // skillRewardForLevelInterval. For example, with an interval of 5, levels 5, 10 and 15
	    // each get one.
	    if(activeCharacter.level % globalGameControls.skillRewardForLevelInterval == 0){
	        Vector2 skill = AwardRandomSkill(false);
	            // push (x, y, and then when this skill was gained)
	        activeCharacter.skillsGainedByLevel.Push(new Vector3(skill.x, skill.y, activeCharacter.level));
	        
	        globalGameControls.AddHint(HintLib.SkillbookHint);
        }
        
        yield return new WaitForSeconds(1);
        
        Destroy(lvlUpGfxParticles);
    }
    
    /// <summary>
    /// Resets the three per-attribute counters to "0" whether opening or closing.
    /// SpendAttributePoint counts up from those values to show how many points went into each
    /// attribute during this visit.
    /// </summary>
    public virtual void SetLvlUpPanelActive(bool active){
        lvlUpPanelTxtStr.text = "0";
        lvlUpPanelTxtDex.text = "0";
        lvlUpPanelTxtInt.text = "0";
        lvlUpPanelTxtStr.gameObject.SetActive(active);
        lvlUpPanelTxtDex.gameObject.SetActive(active);
        lvlUpPanelTxtInt.gameObject.SetActive(active);
        lvlUpPanelTxtPoints.text = activeCharacter.attributePoints.ToString();
        lvlUpPanelTxtPoints.gameObject.SetActive(active);
        lvlUpPanel.SetActive(active); 
    }

    // The level-up panel's plus buttons (strength, dexterity, intelligence) and the skillbook's skill icons: a click
    // (Update) spends a point on that attribute or on the skill's next level; without a point left, or for a skill
    // above the character's level or at its last level, nothing is spent. The panel's and the skillbook's own
    // scripts are not in the source; this is written from what they show (the points, the attributes, the skills).
    public GameObject[] lvlUpPanelButtons;

    /// <summary>
    /// Runs on the frame the left mouse button goes down. It casts a ray from the HUD camera up to
    /// 1000 units. A hit on one of lvlUpPanelButtons uses that button's array index as the
    /// attribute. A hit that GetSkillOfButton maps to a skill with x &gt;= 0 spends a skill point.
    /// Both checks run for the same hit.
    /// </summary>
    public virtual void ClickPointButtons(){
        RaycastHit hit;
        if(!Input.GetMouseButtonDown(0) || !Physics.Raycast(globalGameControls.hUDCam.ScreenPointToRay(Input.mousePosition), out hit, 1000)) return;
        var attribute = Array.IndexOf(lvlUpPanelButtons, hit.transform.gameObject);
        if(attribute >= 0) SpendAttributePoint(attribute);
        var skill = globalGameControls.skillButtonHandler.GetSkillOfButton(hit.transform.gameObject);
        if(skill.x >= 0) SpendSkillPoint(skill);
    }

    /// <summary>
    /// Index 0 raises baseStr, 1 raises baseDex and any other value raises baseInt. With no
    /// attribute points it returns false and changes nothing.
    /// </summary>
    public virtual bool SpendAttributePoint(int attribute){
        if(activeCharacter.attributePoints <= 0) return false;
        activeCharacter.attributePoints--;
        var spentText = lvlUpPanelTxtStr;
        switch(attribute){
            case 0: activeCharacter.baseStr++; break;
            case 1: activeCharacter.baseDex++; spentText = lvlUpPanelTxtDex; break;
            default: activeCharacter.baseInt++; spentText = lvlUpPanelTxtInt; break;
        }
        // Relies on the counter text holding an integer, which SetLvlUpPanelActive sets to "0".
        spentText.text = (int.Parse(spentText.text) + 1).ToString();
        lvlUpPanelTxtPoints.text = activeCharacter.attributePoints.ToString();
        UpdateCharsheet();
        UpdateHUDPointsToSpend();
        return true;
    }

    /// <summary>
    /// skill.x selects the tree and skill.y the skill within it. Spending is refused if no skill
    /// points remain, if the character's level is below the skill's minPlayerLevel, or if a
    /// non-infinite skill is already at maxSkillLevel. On success the skill goes up by exactly one
    /// level.
    /// </summary>
    public virtual bool SpendSkillPoint(Vector2 skill){
        var skillType = skillArrays.trees[(int)skill.x].skills[(int)skill.y];
        var skillLevel = activeCharacter.skills[(int)skill.x].y[(int)skill.y];
        if(activeCharacter.skillPoints <= 0 || activeCharacter.level < skillType.minPlayerLevel || (!skillType.infinite && skillLevel >= skillType.maxSkillLevel)) return false;
        activeCharacter.skillPoints--;
        AddSkill(new Vector3(skill.x, skill.y, 1), true);
        UpdateHUDPointsToSpend();
        return true;
    }

    /// <summary>
    /// Does nothing unless showPointsToSpendInHud is set. Each count text is shown only while its
    /// points are above zero. The skillbook icon and its shake are switched only while the
    /// character sheet is closed. The charsheet icon and its shake are switched only while the
    /// skillbook is closed.
    /// </summary>
    public virtual void UpdateHUDPointsToSpend(){
        if(globalGameControls.showPointsToSpendInHud){
            if(activeCharacter.skillPoints > 0){
                if(!charsheet.activeInHierarchy){
                    tinySkillbook.SetActive(true);
                    SetTinySkillbookShake(true);
                }
                
                tinySkillbookText.gameObject.SetActive(true);
                tinySkillbookText.text = activeCharacter.skillPoints.ToString();   
            }else{
                if(!charsheet.activeInHierarchy){
                    tinySkillbook.SetActive(false);
                    SetTinySkillbookShake(false);
                }
                
                tinySkillbookText.gameObject.SetActive(false);
            }
            if(activeCharacter.attributePoints > 0){
                if(!skillbook.activeInHierarchy){
                    tinyCharsheet.SetActive(true);
                    SetTinyCharsheetShake(true);
                }
                tinyCharsheetText.gameObject.SetActive(true);
                tinyCharsheetText.text = activeCharacter.attributePoints.ToString();   
            }else{
                if(!skillbook.activeInHierarchy){
                    tinyCharsheet.SetActive(false);
                    SetTinyCharsheetShake(false);
                }
                tinyCharsheetText.gameObject.SetActive(false);
            }
        }
    }
    
    public virtual void SetTinySkillbookShake(bool state){
        tinySkillbook.GetComponent<curveRotationAnimation>().enabled = state;   
    }
    
    public virtual void SetTinyCharsheetShake(bool state){
        tinyCharsheet.GetComponent<curveRotationAnimation>().enabled = state;
    }
    
    /// <summary>
    /// Forces the icon on while unspent skill points remain, whatever state is passed in. It resets
    /// the z rotation to 0 and enables the shake only when points remain, so a stopped shake is not
    /// left at a tilted angle.
    /// </summary>
    public virtual void SetTinySkillbookActive(bool state){
        var newState = state;
        if(activeCharacter.skillPoints > 0)newState = true;
        tinySkillbook.SetActive(newState);
        var zCoord = 0;
        var angles = tinySkillbook.transform.localEulerAngles;
        angles.z = zCoord;
        tinySkillbook.transform.localEulerAngles = angles;
        SetTinySkillbookShake(activeCharacter.skillPoints > 0);
    }
    
    /// <summary>
    /// Works the same way as SetTinySkillbookActive but uses attribute points and a reset angle of
    /// 300 degrees.
    /// </summary>
    public virtual void SetTinyCharsheetActive(bool state){
        var newState = state;
        if(activeCharacter.attributePoints > 0)newState = true;
        tinyCharsheet.SetActive(newState);
        var zCoord = 300;
        var angles = tinyCharsheet.transform.localEulerAngles;
        angles.z = zCoord;
        tinyCharsheet.transform.localEulerAngles = angles;
        SetTinyCharsheetShake(activeCharacter.attributePoints > 0);
    }

    //STATS AND ATTRIBUTE STUFF
    public virtual void UpdateXPGraphics(){
        // adjust scale and position of xp bars
        var xPThreshold = GetXPThreshold();
        
        if(activeCharacter.xP >= xPThreshold){
            // to avoid irritating bugs with the visual representation of xP when xP should 'loop' and xP is say, double the xPThreshold
            //(and setting it down to '0' when leveling up makes player have 0 xp when in fact he had more and it's a bit jarring) we 
            // will check to see if player has enough XP to level up and set the graphics to full, with no respect to yP accuracy
            var barPos = xPBar.transform.localPosition;
            barPos.y = xPBarOriginalY;
            xPBar.transform.localPosition = barPos;
            var barScale = xPBar.transform.localScale;
            barScale.y = xPBarSizeY; //  1 thats the entire thing
            xPBar.transform.localScale = barScale;
            var hudPos = xPBarHUD.transform.localPosition;
            hudPos.x = 0;
            xPBarHUD.transform.localPosition = hudPos;
            var hudScale = xPBarHUD.transform.localScale;
            hudScale.x = xPBarHUDSizeX;
            xPBarHUD.transform.localScale = hudScale;
        }else{
            // Shows the fraction of the threshold already earned. Example: xP 30 of 120 gives
            // 0.25, so the bar's y scale becomes a quarter of its original.
            var scaleMulti = (float)activeCharacter.xP / (float)xPThreshold;
            var barScale = xPBar.transform.localScale;
            barScale.y = (xPBarOriginalScale * scaleMulti);
            xPBar.transform.localScale = barScale;
            var barPos = xPBar.transform.localPosition;
            // The bar scales about its centre, so shifting it down by half the lost height keeps
            // one edge fixed. At 0.25 it moves down by 0.375 of xPBarSizeY.
            barPos.y = xPBarOriginalY - ((1 - scaleMulti) * xPBarSizeY / 2f);
            xPBar.transform.localPosition = barPos;
            var hudScale = xPBarHUD.transform.localScale;
            hudScale.x = (xPBarHUDOriginalScale * scaleMulti);
            xPBarHUD.transform.localScale = hudScale;
            var hudPos = xPBarHUD.transform.localPosition;
            // The HUD bar's x position moves in proportion to the fill, reaching xPBarHUDFullX
            // when full.
            hudPos.x = (xPBarHUDFullX * scaleMulti);
            xPBarHUD.transform.localPosition = hudPos;
        }
    }
    
    /// <summary>
    /// Applies a modifier when add is true and reverses it when false by using the negated change,
    /// so equipping and unequipping call this with the same modifier. mapSecrets is recognised
    /// through attEnum. All other modifiers are matched on the attribute string, and unknown
    /// strings are ignored.
    /// </summary>
    public virtual void AddModifier(Modifier modifier, bool add){
        float amount;
        if(add)amount = modifier.change;
        else amount = -modifier.change;
        
        switch(modifier.attEnum){
            case MoAtt.mapSecrets:
                MarkSecretsOnMap();
                break;
            default:
                switch(modifier.attribute){
                    case "jm":
                        StartCoroutine(TransformIntoJellyman());
                        break;
                    case "Strength":
                        // Integer stats are truncated after adding. Example: str 10 plus 2.7
                        // becomes 12, and removing the same modifier gives (int)(12 - 2.7) = 9.
                        activeCharacter.str = (int)(activeCharacter.str + amount);
                        break;
                    case "Dexterity":
                        activeCharacter.dex = (int)(activeCharacter.dex + amount);
                        break;
                    case "Intelligence":
                        activeCharacter.@int = (int)(activeCharacter.@int + amount);
                        break;
                    case "Armor":
                        activeCharacter.arm = (int)(activeCharacter.arm + amount);
                        break;
                    case "Max HP":
                        activeCharacter.maxHP += amount;
                        UpdateHPGraphics();
                        break;
                    case "HP":
                        ConsumeHPPotion(amount);
                        UpdateHPGraphics();
                        break;
                    case "Max MP":
                        activeCharacter.maxMP += amount;
                        UpdateMPGraphics();
                        break;
                    case "MP":
                        ConsumeMPPotion(amount);
                        UpdateMPGraphics();
                        break;
                    case "Melee Speed":
                        activeCharacter.meleeSpd += amount;
                        break;
                    case "Ranged Speed":
                        activeCharacter.rangedSpd += amount;
                        break;
                    case "Melee Knockback":
                        activeCharacter.meleeKnockback += amount;
                        break;
                    case "Ranged Knockback":
                        activeCharacter.rangedKnockback += amount;
                        break;
                    case "Melee Crit Chance":
                        activeCharacter.meleeCritChance += amount;
                        break;
                    case "Ranged Crit Chance":
                        activeCharacter.rangedCritChance += amount;
                        break;
                    // "Melee Crit" and "Melee Crit Chance" both change meleeCritChance, and the
                    // same is true of the ranged pair.
                    case "Melee Crit":
                        activeCharacter.meleeCritChance += amount;
                        break;
                    case "Ranged Crit":
                        activeCharacter.rangedCritChance += amount;
                        break;
                    case "Money":
                        activeCharacter.money = (int)(activeCharacter.money + amount);
                        break;
                    case "Invulnerability":
                        StartCoroutine(StartInvul(amount));
                        break;
                    case "Melee Life Steal":
                        activeCharacter.meleeLifesteal += amount;
                        // Besides the stat, this adjusts skill 5 of tree 4 by one level in the
                        // same direction.
                        AddSkill(new Vector3(4, 5, 1), add);
                        break;
                    case "Permanent Flamewalking":
                        // Sets the flag directly to add rather than counting, and also raises or
                        // lowers skill 3 of tree 4 by one level.
                        activeCharacter.permanentFirewalking = add;
                        AddSkill(new Vector3(4, 3, 1), add);
                        break;
                    default: break;
                }
                break;
        }
    }
    
    /// <summary>
    /// Adds each incoming vector to activeCharacter.specialModifiers at the same index, component
    /// by component, or subtracts it when add is false. It then grants or removes one level of a
    /// tree-4 skill for each of the first three entries whose x is positive.
    /// </summary>
    public virtual void AddSpecialModifiers(Vector3[] sM, bool add){
        float plusMinus = 1;
        if(!add)plusMinus = -1;
        for(var i = 0; i < sM.Length; i ++){
            activeCharacter.specialModifiers[i].x += sM[i].x * plusMinus;
            activeCharacter.specialModifiers[i].y += sM[i].y * plusMinus;
            activeCharacter.specialModifiers[i].z += sM[i].z * plusMinus;    
        }   
        if(sM.Length > 0){
            if(sM[0].x > 0)AddSkill(new Vector3(4, 3, 1), add);
            if(sM[1].x > 0)AddSkill(new Vector3(4, 2, 1), add);
            if(sM[2].x > 0)AddSkill(new Vector3(4, 4, 1), add);
        }
    }
    
    /// <summary>
    /// skill.x is the tree, skill.y the skill index and skill.z the number of levels to add or
    /// remove. The result never goes below 0: removing 2 levels from a skill at level 1 leaves 0.
    /// </summary>
    public virtual void AddSkill(Vector3 skill, bool add){
        float plusMinus = 1;
        if(!add)plusMinus = -1;
        activeCharacter.skills[(int)skill.x].y[(int)skill.y] = (int)Mathf.Max(activeCharacter.skills[(int)skill.x].y[(int)skill.y] + (skill.z * plusMinus), 0);
    }
    
    public virtual void MarkSecretsOnMap(){ // called by scroll of the chart
        minimap.ActivateSecretIcons();
    }
	
	/// <summary>
	/// Checks an item's requirements as they would stand after minusOtherItem is taken off. The
	/// Str, Dex and Int changes of the other item are totalled and subtracted from base plus bonus.
	/// Example: baseInt 8 and bonus int 5, of which the other item gives 3, makes 8 + 5 - 3 = 10,
	/// which meets a requirement of 10. The level requirement is checked last. Items with no
	/// requirements array skip straight to that check.
	/// </summary>
	public virtual bool MeetsRequirements(Item item, Item minusOtherItem){
        // true if skill requirements have been met, false if skill requirments have not been met
        int thisAttribute = 0;
        int abv = 0;
        int abd = 0;
        int abi = 0;
        if(minusOtherItem != null){
            for (var i = 0; i < minusOtherItem.modifiers.Length; i++) {
                switch (minusOtherItem.modifiers[i].attEnum) {
                    case MoAtt.Str:
                    abv = (int)(abv + minusOtherItem.modifiers[i].change);
                    break;
                    case MoAtt.Dex:
                    abd = (int)(abd + minusOtherItem.modifiers[i].change);
                    break;
                    case MoAtt.Int:
                    abi = (int)(abi + minusOtherItem.modifiers[i].change);
                    break;
                    default:
                    break;
                }
            }
        }
        if(item.requirements != null) {
            for (var j = 0; j < item.requirements.Length; j++) {
                switch (item.requirements[j].attEnum) {
                    case MoAtt.Str:
                    thisAttribute = activeCharacter.baseStr + activeCharacter.str - abv;
                    break;
                    case MoAtt.Dex:
                    thisAttribute = activeCharacter.baseDex + activeCharacter.dex - abd;
                    break;
                    case MoAtt.Int:
                    thisAttribute = activeCharacter.baseInt + activeCharacter.@int - abi;
                    break;
                    default:
                    break;
                }
                if(thisAttribute < item.requirements[j].change) return false;
            }
        }
        if(activeCharacter.level < item.levelReq) return false;
        return true;
    }

    /// <summary>
    /// Levels within the table use entry lvl - 1, so lvl must be at least 1. Higher levels are
    /// computed by ItemFunctions.
    /// </summary>
    public virtual float GetAttributeMaxEstForLevelFromTableOr(int lvl){ // fuction to save us calculating this for performance's sake
        if(lvl > attEstMaxPerLevel.Length)return ((ItemFunctions)itemFunctions).GetAttributeMaxEstForLevel(lvl);
        return attEstMaxPerLevel[lvl - 1]; // since they're in order
    }

    public virtual float StrToDmg(int str){
        float dmgBoost; // amount of boost at this moment
        dmgBoost = strToDmgMulti * (float)str * GetBasicMeleeDmgMulti();
        return dmgBoost; // returns value
    }
    
    public virtual float StrToDmgForDisplay(int str){
        return strToDmgMulti * (float)str * GetBasicMeleeDmgMulti();
    }
    
    /// <summary>
    /// Knockback is 0.7 times strength divided by the level-1 curve value, so it does not grow with
    /// the player's level.
    /// </summary>
    public virtual float StrToKnockback(int str){
        float dmgBoost; // amount of boost at this moment
        dmgBoost = 0.7f * ((float)str / globalGameControls.GetCurveForPlayerLevel(1));
        return dmgBoost; // returns value    
    }
    
    public virtual float StrToHP(int str){
        float hpBoost; // amount of boost at this moment
        hpBoost = (float)str * strToHpMulti;
        return hpBoost; // returns value
    }
    
    public virtual float IntToMP(int Int){
        float mpBoost; // amount of boost at this moment
        mpBoost = (float)Int * intToMpMulti;
        return mpBoost; // returns value
    }
    
    /// <summary>
    /// Dexterity is divided by the estimated attribute maximum for the current level, and that
    /// ratio is looked up in attributeEffectivenessCurve. Example: dex 20 against an estimate of 40
    /// evaluates the curve at 0.5, then scales by critMultiWithDexInEachSlot. DexToCrit and
    /// DexToArmEffectivenessMulti follow the same pattern, and the latter adds 1 so zero dexterity
    /// gives a multiplier of 1.
    /// </summary>
    public virtual float DexToCritMulti(int dex){
        float t;
        if(activeCharacter.level > attEstMaxPerLevel.Length)t = this.attributeEffectivenessCurve.Evaluate((float)dex / ((ItemFunctions)itemFunctions).GetAttributeMaxEstForLevel(activeCharacter.level)) * critMultiWithDexInEachSlot;
        else t = this.attributeEffectivenessCurve.Evaluate((float)dex / attEstMaxPerLevel[activeCharacter.level - 1]) * critMultiWithDexInEachSlot;
        return t;
    }

    public virtual float DexToCrit(int dex){
        float t;
        if(activeCharacter.level > attEstMaxPerLevel.Length)t = this.attributeEffectivenessCurve.Evaluate((float)dex / ((ItemFunctions)itemFunctions).GetAttributeMaxEstForLevel(activeCharacter.level)) * critWithDexInEachSlot;
        else t = this.attributeEffectivenessCurve.Evaluate((float)dex / attEstMaxPerLevel[activeCharacter.level - 1]) * critWithDexInEachSlot;
        return t;
    }
    
    public virtual float DexToArmEffectivenessMulti(int dex){
        float t;
        if(activeCharacter.level > attEstMaxPerLevel.Length)t = 1 + this.attributeEffectivenessCurve.Evaluate((float)dex / ((ItemFunctions)itemFunctions).GetAttributeMaxEstForLevel(activeCharacter.level)) * armEffWithDexInEachSlot;
        else t = 1 + this.attributeEffectivenessCurve.Evaluate((float)dex / attEstMaxPerLevel[activeCharacter.level - 1]) * armEffWithDexInEachSlot;
        return t;
    }

    public virtual float IntToDmg(int Int){
        float dmgBoost; // amount of boost at this moment
        // The intelligence damage bonus is scaled by GetRangedSpeed.
        dmgBoost = intToDmgMulti * (float)Int * GetRangedSpeed();
        return dmgBoost; // returns value
    }
    
    public virtual float GetSaleMultiplier(){
        float saleMultiplier;
        saleMultiplier = globalGameControls.baseSaleMulti; // we assume offer price is manamage deal
        // int multiplier adds to inventory sale price
        saleMultiplier *= 1 + (((float)(activeCharacter.baseInt + activeCharacter.@int) / globalGameControls.GetCurveForPlayerLevel(100)) * 5);
        return saleMultiplier;
    }
    
    public virtual float GetTransmuteMultiplier(){
        float transmuteMultiplier;
        transmuteMultiplier = globalGameControls.baseTransmuteMulti; // we assume offer price is manamage deal
        // int multiplier adds to inventory sale price
        transmuteMultiplier *= 1 + ((float)(activeCharacter.baseInt + activeCharacter.@int) / globalGameControls.GetCurveForPlayerLevel(100) * 5);
        return transmuteMultiplier;
    }

    /// <summary>
    /// True once the character has at least one level in skill 3 of tree 5. The three methods below
    /// check skills 9, 11 and 12 of that tree the same way.
    /// </summary>
    public virtual bool HasGoldenTongue(){
        return ((activeCharacter.skills[5]).y[3] > 0);
    }

    public virtual bool HasChargedWeapon(){
        var hasSkill = (activeCharacter.skills[5].y[9] > 0);
        return hasSkill;
    }
    
    public virtual bool HasCrumblingWeapon(){
    var hasCrumbling = (activeCharacter.skills[5].y[11] > 0);
    return hasCrumbling;
    }
    
    public virtual bool HasBlessedWeapon(){
        var hasCrumbling = (activeCharacter.skills[5].y[12] > 0);
        return hasCrumbling;
    }

    public virtual float GetBlessedHealMultiForPlayer(){
        // Reads row 1 of the first stage table of skill 12 in tree 5. Column 0 is the player's
        // multiplier and column 1 the enemies'. Convert.ToSingle with the invariant culture parses
        // string entries the same way in any locale.
        return Convert.ToSingle(((SkillArrays)skillArrays).trees[5].skills[12].stages[0].GetValue(1, 0), CultureInfo.InvariantCulture);
    }

    public virtual float GetBlessedHealMultiForNMEs(){
        return Convert.ToSingle(((SkillArrays)skillArrays).trees[5].skills[12].stages[0].GetValue(1, 1), CultureInfo.InvariantCulture);
    }
    
    public virtual void ReceiveBlessedHeal(int blessedWeaponDimRet){
        // Heals maximum HP times the player multiplier times blessedWeaponDimRet / 3. A value of 3
        // gives the full multiplier and 1 gives a third of it.
        AddHP(GetMaxHP() * GetBlessedHealMultiForPlayer() * ((float)blessedWeaponDimRet / 3), false);
       invulAudioSource.PlayOneShot(globalGameControls.sounds.blessedWeaponProc);
        
    }
     
    public virtual void MakeCrumblingWeaponSpatter(Vector3 pos, Quaternion rot){
        // Spawns the spatter only when the character has the crumbling weapon skill.
        if(!HasCrumblingWeapon())return;
        Instantiate(crumblingWeaponDecaySpatter, pos, rot);
    }
   
    public virtual bool CrumblingWeaponDecay(Item item){ //returns true if weapon breaks
    // manaCost serves as the count of uses left. When it reaches 0 the method returns true and
    // leaves the damage unchanged.
    item.manaCost -= 1;
    if(item.manaCost <= 0)return true;
    var oldDamageMin = item.damageMin;
    var oldDamageMax = item.damageMax;
    
    var amount = GetCrumblingWeaponAmount();
    
    // The lowest damage is the item's accuracy divided by table value (1,0) and multiplied by
    // (1,1); recoil plays the same role for the maximum. The current damage is a Lerp from that
    // lowest value back to accuracy at t = 1 - amount. Example: accuracy 30, values 3 and 1,
    // amount 0.5 gives a lowest value of 10 and a damage of 20.
    var damageMin = (float)item.accuracy / Convert.ToSingle(((SkillArrays)skillArrays).trees[5].skills[11].stages[0].GetValue(1, 0), CultureInfo.InvariantCulture) * Convert.ToSingle(((SkillArrays)skillArrays).trees[5].skills[11].stages[0].GetValue(1, 1), CultureInfo.InvariantCulture);
    var damageMax = (float)item.recoil / Convert.ToSingle(((SkillArrays)skillArrays).trees[5].skills[11].stages[0].GetValue(1, 0), CultureInfo.InvariantCulture) * Convert.ToSingle(((SkillArrays)skillArrays).trees[5].skills[11].stages[0].GetValue(1, 1), CultureInfo.InvariantCulture);
    item.damageMin = (int)(Mathf.Lerp(damageMin, item.accuracy, 1 - amount));
    item.damageMax = (int)(Mathf.Lerp(damageMax, item.recoil, 1 - amount));
     
    // Takes off the character's melee totals exactly what the item just lost, so the totals match
    // the weapon without re-equipping it.
    activeCharacter.meleeDmgMin -= (oldDamageMin - item.damageMin);
    activeCharacter.meleeDmgMax -= (oldDamageMax - item.damageMax);
    return false;
    }
    
    /// <summary>
    /// Equals 1 minus uses left over table value (1,2), measured on the equipped weapon rather than
    /// on any item passed to CrumblingWeaponDecay. It returns 0.333 when no weapon is equipped.
    /// </summary>
    public virtual float GetCrumblingWeaponAmount(){
    if(((Inventory)inventory).GetEquippedWeaponItem() != null){
        return 1 - ( (float)((Inventory)inventory).GetEquippedWeaponItem().manaCost / Convert.ToSingle(((SkillArrays)skillArrays).trees[5].skills[11].stages[0].GetValue(1, 2), CultureInfo.InvariantCulture));
    }
    return 0.333f;
    }
    
    public virtual int GetCrumblingWeaponTexStage(){
        // Maps the amount to stages 0 to 2. For example, 0.5 floors to stage 1, and 1.0 would give
        // 3 but is clamped to 2.
        return Mathf.Clamp(Mathf.FloorToInt(GetCrumblingWeaponAmount() * 3), 0, 2);
    }
}
