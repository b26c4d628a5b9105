/*
 * Handles the player character's hit points, mana, incoming damage and death. Damage entry points
 * (melee hits, spikes, traps, altars, explosions) all pass through TakeDmg, which subtracts armor,
 * applies a minimum and calls AddHP with a negative amount. AddHP clamps HP to the maximum, moves
 * the HP bar, spawns floating text, toggles the desperate-rage effect below 25% HP and calls Die
 * once HP reaches zero. Die shuts down controls, drops the camera onto a falling physics box, then
 * either restarts, deletes a permadeath save, or shows the death prompt. The push coroutines share
 * the static GlobalGameControls.playerBeingPushed flag, and Die sets that flag to true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;


using UnityScript.Lang;

public partial class CharacterData : MonoBehaviour
{

    /// <summary>
    /// Same sum as GetMeleeDmgMax, but uses StrToDmgForDisplay for the strength bonus, so the shown
    /// maximum can differ from the value used in play.
    /// </summary>
    public virtual float GetMeleeDmgMaxForDisplay() { return UnityBuiltins.parseFloat(activeCharacter.meleeDmgMax + activeCharacter.baseMeleeDmg + StrToDmgForDisplay(activeCharacter.baseStr + activeCharacter.str)); }

    /// <summary>
    /// Each damage getter adds the character's range value, its base value and an attribute bonus
    /// computed from base plus bonus points; melee uses strength and ranged uses intelligence.
    /// </summary>
    public virtual float GetMeleeDmgMin() { return UnityBuiltins.parseFloat(activeCharacter.meleeDmgMin + activeCharacter.baseMeleeDmg + StrToDmg(activeCharacter.baseStr + activeCharacter.str)); }
    public virtual float GetMeleeDmgMax() { return UnityBuiltins.parseFloat(activeCharacter.meleeDmgMax + activeCharacter.baseMeleeDmg + StrToDmg(activeCharacter.baseStr + activeCharacter.str)); }
    public virtual float GetRangedDmgMin() { return UnityBuiltins.parseFloat(activeCharacter.rangedDmgMin + activeCharacter.baseRangedDmg + IntToDmg(activeCharacter.baseInt + activeCharacter.@int) ); }
    public virtual float GetRangedDmgMax() { return UnityBuiltins.parseFloat(activeCharacter.rangedDmgMax + activeCharacter.baseRangedDmg + IntToDmg(activeCharacter.baseInt + activeCharacter.@int) ); }
    /// <summary>
    /// Knockback also includes the global base melee knockback, so it is nonzero even with no
    /// strength or gear.
    /// </summary>
    public virtual float GetKnockback() { return UnityBuiltins.parseFloat(activeCharacter.meleeKnockback + StrToKnockback(activeCharacter.baseStr + activeCharacter.str)  + globalGameControls.baseMeleeKnockback); }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so the index is always a valid slot in
    /// race.skills.
    /// </summary>
    public virtual void SetRandomRacial() {
        activeCharacter.racialSkillIndex = UnityEngine.Random.Range(0,activeCharacter.race.skills.Length);

        if(activeCharacter.raceIndex == 4 && activeCharacter.racialSkillIndex == 2)
        {
            // For race 4 with racial skill 2, the stage value is added onto the current
            // meleeKnockback, so it stacks with every call that rolls this skill.
            activeCharacter.meleeKnockback = activeCharacter.meleeKnockback + activeCharacter.race.skills[2].stages[0].GetValue(1,0);
        }
    }

    /// <summary>
    /// Coroutine, so it must be started with StartCoroutine. It saves the pre-transform race and
    /// color, plays the goop effect for about 1.5 s, swaps to race 3 with color 0, rerolls the
    /// racial skill, redraws the character, then holds the effect about 1.7 s more before hiding
    /// it.
    /// </summary>
    public virtual IEnumerator TransformIntoJellyman() {
        activeCharacter.notActualRaceIndex = activeCharacter.raceIndex;
        activeCharacter.notActualColorIndex = activeCharacter.colorIndex;

        //do goop fx and last vars
          jellymanTransformScreenFX.SetActive(true);
          jellymanTransformAnimat.SetTrigger("DoEet");
        float t;

		t = 0;
		// Time builds up from deltaTime after each end-of-frame wait, so the loop ends on the
		// first frame where the total reaches 1.5 s.
		while(t < 1.5f){
		    yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}

        //actually transform
        globalGameControls.UnlockRace(RaceIndex.Jellyman);
        // raceIndex and the race reference must agree, which is why both are set to slot 3.
        activeCharacter.raceIndex = 3;
        activeCharacter.colorIndex = 0;

        activeCharacter.race = races[3];

        // SetRandomRacial reads activeCharacter.race, so it has to run after the race object is
        // replaced.
        SetRandomRacial();
        ApplyCharacterGraphics();

		t = 0;
		while(t < 1.7f){
		    yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
        jellymanTransformScreenFX.SetActive(false);
    }

    public virtual void SetDesperateRageFXActive(bool state) {
        // Returns early when the effect is already in the requested state, so SetActive isn't
        // called again.
        if(despRageFXGO.activeInHierarchy == state)
        {
            return;
        }
        despRageFXGO.SetActive(state);
    }

    public virtual void ShowDespRageHPFXIfHas(){

        // skills[5].y[6] is the rank of the desperate-rage skill. Requiring the effect to be
        // hidden means the sound plays once per drop below the threshold, not on every hit.
        if(activeCharacter.skills[5].y[6] > 0 && !despRageFXGO.activeInHierarchy)
        {
            PlaySoundDesperateRageActivate();
            SetDesperateRageFXActive(true);
        }
    }

    /// <summary>
    /// hPAmount is a fraction of max HP. The multiplier is 1 unless the skill has a rank and HP is
    /// under 0.25. Example: hPAmount 0.1 with a stage value of 0.5 gives 1 + (1 − 0.1/0.249) × 0.5
    /// ≈ 1.30, and near 0 HP it approaches 1 + 0.5.
    /// </summary>
    public virtual float GetDespRageDmgMulti(float hPAmount)
    {
        var returnFL = 1.0f;
            if(activeCharacter.skills[5].y[6] > 0)
            {
                if(hPAmount < 0.25f)
                {
                    returnFL = returnFL + ( (1 - ( hPAmount / 0.249f) ) * skillArrays.trees[5].skills[6].stages[0].GetValue(activeCharacter.skills[5].y[6], 0)  );
                }
            }
        return returnFL;
    }

    public virtual void DoScreenShake() { cameraSway.StartShake(); }

    /// <summary>
    /// Does nothing once HP is 0 or below, so a dead character can't be healed and Die isn't
    /// reached again through this path.
    /// </summary>
    public virtual void AddHP(float hp, bool critical) {
        if(activeCharacter.hP > 0)
        {
            // Heals are shown at their requested size even when the clamp to max HP below cuts
            // them short.
            var actualHPChange = hp;

            //checks for if actual hp change will happen and subtracts
            if(hp < 0)
            {
                bool globalgbc = globalGameControls.invulCheat;
                // Damage is zeroed, but the text, screen shake and speech below still run, so an
                // invulnerable hit shows "0.0".
                if(isInvulnerable || globalgbc)
                {
                    //nothing
                    actualHPChange = 0;
                }
            }

            activeCharacter.hP = activeCharacter.hP + actualHPChange;

            if(activeCharacter.hP > GetMaxHP()) {activeCharacter.hP = GetMaxHP();}

            UpdateHPGraphics();

            // The same viewport point that GetTextScreenPosHP returns: 4% from the left and 25%
            // up, next to the HP bar.
            var uVec = Camera.main.ViewportToScreenPoint( new Vector3( 0.04f, 0.25f, 0 ) ); 
            string textString = "nothing";

            if(hp < 0) //took damage
            {
                globalGameControls.DoKingsSpeech(3);
                cameraSway.StartShake();
                textString = actualHPChange.ToString("#0.0");

                messageText.SpawnJumpingText(new Vector2(uVec.x, uVec.y), Random.Range(0.0003f, 0.0018f), textString, 1, critical, 100);
            }
            else{
                // An exact zero change gets plain "0" jumping text, with no sign.
                if (hp == 0)
                {
                    messageText.SpawnJumpingText(new Vector2(uVec.x, uVec.y), Random.Range(0.0003f, 0.0018f), "0", 1, critical, 100);
                }
                else{
                    textString = "+" + actualHPChange.ToString("#0.0");
                    messageText.SpawnRisingText(new Vector2(uVec.x, uVec.y), textString, 1, critical, 100);
                }
            }

            // Die runs at HP of zero or below. Otherwise the desperate-rage effect is shown below
            // 25% of max HP and hidden at or above it.
            if(activeCharacter.hP <= 0) { Die(); }
            else{
                if(activeCharacter.hP < GetMaxHP() * 0.25f)
                {
                ShowDespRageHPFXIfHas();
                }
                else{
                SetDesperateRageFXActive(false);
                }
            }
        }
    }

    public virtual Vector3 GetTextScreenPosHP() { 
    Vector3 uVec = Camera.main.ViewportToScreenPoint( new Vector3( 0.04f, 0.25f, 0 ) ); 
    return uVec;
    }



    public virtual Vector3 GetTextScreenPosMP() { 
    Vector3 uVec = Camera.main.ViewportToScreenPoint( new Vector3( 0.95f, 0.25f, 0 ) ); 
    return uVec;
    }

    /// <summary>
    /// The flag is set before Die, so Die skips the death sound, allows a restart even for
    /// permadeath characters, and clears the flag again.
    /// </summary>
    public virtual void GoDownPrisonerChute() {
        actuallyUsingPrisonerChute = true;

        //unlock cheevo
        globalGameControls.cheever.Unlock(Cheeve.ACH_USEPRISCHUTE_1_29);
        Die();
    }



    /// <summary>
    /// Order: clear the rage effect and combo, stop slows and freeze, play the sound unless using
    /// the chute, drop the camera, put away the weapons, block input and pushes, record stats, then
    /// choose restart, permadeath or the death prompt.
    /// </summary>
    public virtual void Die() {

        SetDesperateRageFXActive(false);

        ResetComboLevel();

        UpdateComboDisplay();
        comboGraphics.SetInvisible();

        //kingsspeech
        globalGameControls.DoKingsSpeech(9);

        //disable player slow statuses
        globalGameControls.StopPlayerFreezeSlow();

        UnfreezePlayer();

        if(!actuallyUsingPrisonerChute)
        {
            PlayDieSound();
        }

        DetachCamera();

       //dissapear hands
        armMove.StartCoroutine(armMove.StartSheathe());
        armMove.HolsterWand();
        keyboardInterface.DeactivateBoth();
        keyboardInterface.DisableMouseLook();

        //disable all movement and activity
        GlobalGameControls.inGameControls = false;
        // Leaving this true makes every push coroutine exit at once while the character is dead.
        GlobalGameControls.playerBeingPushed = true;
        popUpScroll.DisableScrolls();

        globalGameControls.RecordCharPlayTime();
        //log deaths by char
        globalGameControls.cheever.IncDeathStat(activeCharacter.level, activeCharacter.floor + 1);

        // Restart needs doDeathRestart and either a non-permadeath character or the chute. Without
        // a restart, a permadeath character goes to the permadeath branch, and any other character
        // gets the normal death prompt.
        if(globalGameControls.doDeathRestart && (!activeCharacter.permadeath || actuallyUsingPrisonerChute)){
            //restart from death after a while and only if doDeathRestart (not from exiting area...)
            globalGameControls.saveLoad.SaveThatActiveCharJustDied();
            StartCoroutine(globalGameControls.RestartAfterDeath());

            actuallyUsingPrisonerChute = false;
        }
        //if permadeath, go to title screen with blooded thing
        else if(activeCharacter.permadeath){
                StartCoroutine(globalGameControls.FadeToBlackCutoff(1.0f));
                comboGraphics.SetInvisible();

                //assure back to default reticule and disabled
                GlobalGameControls.armMove.SetBackToDotReticule();
                GlobalGameControls.armMove.DisableArm();

                    inventory.StopEnchantmentMode();

                deathPrompt.SetActive(true);
                deathPromptText.transform.parent.gameObject.SetActive(true);

                deathPromptPermadeathOverlay.SetActive(true);
                deathPromptTextPermadeath.SetActive(true);
                deathPromptText.SetActive(false);
                deathPromptText2.SetActive(false);

                globalGameControls.StopPlayerTarSlow();

                // The permadeath branch removes the save by character ID, so this character can't
                // be loaded again.
                globalGameControls.saveLoad.DeleteSavegameByCharID(activeCharacter.iD);
                actuallyUsingPrisonerChute = false;

        } else { //don't do restart

            //show DEATH:

            deathPrompt.SetActive(true);
            deathPromptText.transform.parent.gameObject.SetActive(true);

            if(activeCharacter.permadeath && !actuallyUsingPrisonerChute) {
                deathPromptPermadeathOverlay.SetActive(true);
                deathPromptTextPermadeath.SetActive(true);
                deathPromptText.SetActive(false);
                deathPromptText2.SetActive(false);
                globalGameControls.saveLoad.DeleteSavegameByCharID(activeCharacter.iD);
            } else {
                deathPromptPermadeathOverlay.SetActive(false);
                deathPromptTextPermadeath.SetActive(false);
                deathPromptText.SetActive(true);
                deathPromptText2.SetActive(true);
            }

            actuallyUsingPrisonerChute = false;
        }
    }

    /// <summary>
    /// Turns off every object Die may have enabled, including the text's parent panel, whichever
    /// branch ran.
    /// </summary>
    public virtual void HideDeathPrompt() {
        deathPrompt.SetActive(false);

        deathPromptPermadeathOverlay.SetActive(false);
        deathPromptTextPermadeath.SetActive(false);

        deathPromptText.transform.parent.gameObject.SetActive(false);

        deathPromptText.SetActive(false);
        deathPromptText2.SetActive(false);

    }

    /// <summary>
    /// Spawns a physics box at the player's pose, gives it the controller's current vertical speed,
    /// and parents the camera to it so the view falls over. The cameraDetached guard stops a second
    /// box from being made.
    /// </summary>
    public virtual void DetachCamera() {
        if(!cameraDetached)
        {
            // Unity's object truth test is false for destroyed objects, so only a live leftover
            // box is destroyed.
            if(falloverBox) { Destroy(falloverBox); }
            falloverBox = (GameObject)Instantiate(falloverBoxPrefab, player.transform.position, player.transform.rotation);
            float loverBoxY = characterController.velocity.y;
            Vector3 boxVelocity = falloverBox.GetComponent<Rigidbody>().velocity;
            boxVelocity.y = loverBoxY;
            falloverBox.GetComponent<Rigidbody>().velocity = boxVelocity;

            cameraTransform.parent = falloverBox.transform;
            cameraDetached = true;
        }
    }

    /// <summary>
    /// Puts the camera back at the player's origin with no local rotation and removes the fallover
    /// box. It does nothing unless the camera was detached.
    /// </summary>
    public virtual void ReattachCamera() {
        if(cameraDetached)
        {
            cameraTransform.parent = player.transform;
            cameraTransform.localRotation = Quaternion.identity;
            cameraTransform.localPosition = Vector3.zero;
            if(falloverBox) { Destroy(falloverBox); }
            cameraDetached = false;
        }
    }

    /// <summary>
    /// Marks the camera as detached so that a later ReattachCamera returns it to the player. An
    /// existing fallover box is left in place.
    /// </summary>
    public virtual void AttachCameraTo(Transform transform) {
        cameraTransform.parent = transform;
        cameraTransform.localRotation = Quaternion.identity;
        cameraTransform.localPosition = Vector3.zero;
        cameraDetached = true;
    }

    /// <summary>
    /// MP is clamped to the range 0 to GetMaxMP. The floating text shows the requested change, not
    /// the amount actually applied after clamping.
    /// </summary>
    public virtual void AddMP(float mp, bool critical, bool textActive) {

        activeCharacter.mP = activeCharacter.mP + mp;
        float MPMax = GetMaxMP();
        if(activeCharacter.mP > MPMax) {activeCharacter.mP = MPMax;}
        else if(activeCharacter.mP <= 0) { activeCharacter.mP = 0;}

        UpdateMPGraphics();

        if(textActive){
            var uVec = Camera.main.ViewportToScreenPoint( new Vector3( 0.95f, 0.25f, 0 ) ); 
            string textString = "nothing";
            
            if(mp < 0)
            {
                // ToString already includes the minus sign for negative values, so nothing is
                // prefixed here.
                textString = ""+ mp.ToString("#0.0");
                messageText.SpawnJumpingText(new Vector2(uVec.x, uVec.y), Random.Range(-0.0003f, -0.0018f), textString, 2, critical, 100);
            }
            else
            {	
                textString = "+" + mp.ToString("#0.0");
                messageText.SpawnRisingText(new Vector2(uVec.x, uVec.y), textString, 2, critical, 100);
            }
        }

    }

    /// <summary>
    /// Race 4 with racial skill 1 scales potions by (1 + stage value). Example: a 40 HP potion with
    /// a value of 0.25 heals 50.
    /// </summary>
    public virtual void ConsumeHPPotion(float hp) {
        var mod_hp = hp;
        if(activeCharacter.raceIndex == 4 && activeCharacter.racialSkillIndex == 1)
        {
            mod_hp = mod_hp * (1 + activeCharacter.race.skills[1].stages[0].GetValue(1,0));
        }
        AddHP(mod_hp, false);
    }

    public virtual void ConsumeMPPotion(float mp) {
        var mod_mp = mp;
        if(activeCharacter.raceIndex == 4 && activeCharacter.racialSkillIndex == 1)
        {
            mod_mp = mod_mp * (1 + activeCharacter.race.skills[1].stages[0].GetValue(1,0));
        }
        AddMP(mod_mp, false, true);
    }

    /// <summary>
    /// The bar slides down by the missing fraction times its height. Example: 30 of 120 HP gives
    /// 0.25, so it moves down 0.75 × hPBarSizeY. Clamp01 keeps it between full and empty, and
    /// GetMaxHP is never below 1, so the division can't be by zero.
    /// </summary>
    public virtual void UpdateHPGraphics() { 
        float hPPercent = UnityBuiltins.parseFloat(activeCharacter.hP) / UnityBuiltins.parseFloat(GetMaxHP());
        var newPos = hPBarOriginalY - (Mathf.Clamp01(1 - hPPercent) * hPBarSizeY);

        Vector3 fl03 = hPBar.transform.localPosition;
        fl03.y = newPos;
        hPBar.transform.localPosition = fl03;
    }
    public virtual void UpdateMPGraphics() {
        var newPos = mPBarOriginalY - (Mathf.Clamp01(1 - ((activeCharacter.mP) / GetMaxMP())) * mPBarSizeY);

        Vector3 fl03 = mPBar.transform.localPosition;
        fl03.y = newPos;
        mPBar.transform.localPosition = fl03;
    }

    /// <summary>
    /// The base minimum damage goes through the global curve. TakeDmg uses the result as a floor.
    /// </summary>
    public virtual float GetMinDmg() {
        var returnIfThisReturned = globalGameControls.baseMinDmgTaken;
        returnIfThisReturned = globalGameControls.GetCurveAt(returnIfThisReturned);
        return returnIfThisReturned;
    }



    /// <summary>
    /// hypoLevel is 1-based. Levels past the end of the table fall back to the item-function
    /// estimate, and both paths add 100.
    /// </summary>
    public virtual float GetHypotheticalMaxMana(int hypoLevel) { return hypoLevel > attEstMaxPerLevel.Length ? IntToMP((int)itemFunctions.GetAttributeMaxEstForLevel(hypoLevel-1)) + 100 : IntToMP( (int) attEstMaxPerLevel[hypoLevel-1]) + 100; }

	/// <summary>
	/// Armor points times a fixed multiplier, then scaled by an effectiveness factor from total
	/// dexterity.
	/// </summary>
	public virtual float ArmToMinusDmg(int arm) {
        float returnDmg;
        returnDmg = arm * armorToMinusDmgMultiNew;
        	returnDmg *= DexToArmEffectivenessMulti(activeCharacter.baseDex + activeCharacter.dex);
        return returnDmg;
	}

    /// <summary>
    /// specialModifiers[1].x is a chance compared against Random.value in 0..1, and y is the
    /// invulnerability duration passed to StartInvul.
    /// </summary>
    public virtual void DoTakeDmgProcs() {
        if(activeCharacter.specialModifiers[1].x > 0.0f)
        {
            if(Random.value < activeCharacter.specialModifiers[1].x)
            {
                StartCoroutine(StartInvul(activeCharacter.specialModifiers[1].y));
            }
        }
    }

    /// <summary>
    /// specialModifiers[2].x is a proc chance, and z is passed to Starburst, which fires from the
    /// parry position.
    /// </summary>
    public virtual void DoParryProcs() {
        Vector3 proj_start = parryPosition.position;

        if(activeCharacter.specialModifiers[2].x > 0.0f)
        {
            if(Random.value < activeCharacter.specialModifiers[2].x)
            {
                magicShooter.Starburst(proj_start, activeCharacter.specialModifiers[2].z);
            }
        }
    }

    /// <summary>
    /// A half parry needs an enemy, an active parry, and the player's forward within 60° of the
    /// reverse of the enemy's forward, meaning the two roughly face each other.
    /// </summary>
    public virtual bool DoHalfParry(EnemyGeneralBehaviour eGB) {
        if(eGB != null)
        {
            //and angle with + then negative hitter transform.forward, needs to be < X
            if(armMove.parrying)
            {
                var angle = Mathf.Abs(Vector3.Angle(player.transform.forward, (eGB.transform.forward * -1)));

                if(angle < 60)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public virtual float GetHalfParryDmgMulti() { return 0.5f; }

    /// <summary>
    /// A block breaker still triggers the half-parry reaction on both sides, but gets no damage
    /// reduction. Thorn damage is based on the post-parry amount, before armor.
    /// </summary>
    public virtual void TakeMeleeHit(float amount, bool critical, int type, bool isBlockBreaker, EnemyGeneralBehaviour eGB, Vector3 pos) {

        var endDmg = amount;


        var halfParry = DoHalfParry(eGB);


        if(halfParry && !isBlockBreaker){
            endDmg *= GetHalfParryDmgMulti();
        }

        TakeDmg(endDmg, critical, type);
        StartCoroutine(MaybeDoThornDamage(eGB, endDmg));

        if(halfParry){
            // eGB is non-null here because DoHalfParry returns false for a null enemy.
            eGB.TakeHalfParry(pos);
            armMove.StartPPHalfParry();
        }

    }

    public virtual void TakeDmg(float amount, bool critical, int type) {

        // Ignores all damage while a death restart is in progress.
        if(GlobalGameControls.mainMenuFunctions.restartingFromDeath) { return; }

        //do manual armor check here for invul effects and stuff
        DoTakeDmgProcs();

        // Result is raw minus armor, but at least GetMinDmg and at most raw. Example: raw 20,
        // armor 25, min 3 gives Clamp(−5, 3, 20) = 3. Mathf.Clamp lets the minimum win, so raw 2
        // with min 3 becomes 3.
        amount = Mathf.Clamp(amount - ArmToMinusDmg(activeCharacter.arm), GetMinDmg(), amount);
        if(amount < 0) {amount = 0;}
        AddHP(-amount, critical);

            // The hurt sound plays even when AddHP zeroes the damage.
            PlayTakeDmgSound();

    }

    /// <summary>
    /// tookSpikeDmg works as a cooldown. StartCoroutine runs StartSpikeDmgDelay up to its first
    /// yield right away, so the flag is set before this call returns.
    /// </summary>
    public virtual void TakeSpikeDmg() {
        if(!tookSpikeDmg)
        {
            StartCoroutine(StartSpikeDmgDelay());

            var amount = globalGameControls.GetCurveAt(globalGameControls.basePlayerSpikeDmg);

            if(activeCharacter.eZMode){ amount *= globalGameControls.eZModeDiffSupermulti; }
            TakeDmg(amount, false, 0);
        }
    }


    public virtual IEnumerator StartSpikeDmgDelay() {
        tookSpikeDmg = true;
        yield return new WaitForSeconds(spikeDmgDelay);
        tookSpikeDmg = false;
    }

    public virtual void PlayTakeDmgSound() {
            // Picks a random clip from the race's hurt sounds, and stops the vocals source so a
            // looping breath sound is cut off.
            AudioClip takeDmgClip = activeCharacter.race.sounds.takeDmg[Random.Range(0, activeCharacter.race.sounds.takeDmg.Length)];

            keyboardInterface.ResetHeavyBreathing();

            globalGameControls.vocalsAudioSource.loop = false;
            globalGameControls.vocalsAudioSource.Stop();
            globalGameControls.vocalsAudioSource.PlayOneShot(takeDmgClip);
    }

    public virtual void PlayDieSound() {
            AudioClip dieClip = activeCharacter.race.sounds.die;

            keyboardInterface.ResetHeavyBreathing();

            // Uses the main camera's audio source, stopping whatever it was playing before the
            // death clip.
            Camera.main.audio.Stop();
            Camera.main.audio.PlayOneShot(dieClip);
    }


    public virtual void PlaySoundDesperateRageActivate() {

            var sClip = globalGameControls.sounds.desperateRageActivate;

            Camera.main.audio.PlayOneShot(sClip);
    }

    public virtual void ReceiveJudgement() {
        var amount = globalGameControls.GetCurveAt(globalGameControls.baseAltarDmg);
            TakeDmg(amount, false, 0);
    }

    public virtual void TakeSpikeTrapDmg(Vector3 direction) {
        // The curve is applied to the trap base minus the plain spike base.
        var amount = globalGameControls.GetCurveAt(globalGameControls.baseSpikeTrapDmg-globalGameControls.basePlayerSpikeDmg);

        if(activeCharacter.eZMode){ amount *= globalGameControls.eZModeDiffSupermulti; }

            TakeDmg(amount, false, 0);
    }

    /// <summary>
    /// Moves by direction × speed every frame without deltaTime, unlike StartPlayerPush, so
    /// distance depends on frame rate. If another push is running, this one is dropped, not queued.
    /// </summary>
    public virtual IEnumerator TakeKnockback(float duration, float speed, Vector3 direction) {
        if(GlobalGameControls.playerBeingPushed) {yield break;}	//don't do second push
        GlobalGameControls.playerBeingPushed = true;

        var t = 0.0f;

        while(t < duration)
        {
            characterController.Move(direction * speed);
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime;
        }

        GlobalGameControls.playerBeingPushed = false;
    }

    /// <summary>
    /// A single push step: one Move, then the shared flag is released after one frame.
    /// </summary>
    public virtual IEnumerator MovePlayer(Vector3 direction)
    {
        if(GlobalGameControls.playerBeingPushed) {yield break;}	//don't do second push
        GlobalGameControls.playerBeingPushed = true;

        characterController.Move(direction);
        yield return new WaitForEndOfFrame();
        GlobalGameControls.playerBeingPushed = false;
    }

    /// <summary>
    /// Movement is scaled by deltaTime, so the distance is about speed × duration along direction.
    /// </summary>
    public virtual IEnumerator StartPlayerPush(Vector3 direction, float duration, float speed) {
        if(GlobalGameControls.playerBeingPushed) {yield break;}	//don't do second push
        GlobalGameControls.playerBeingPushed = true;

        var t = 0.0f;

        while(t < duration)
        {
            characterController.Move(direction * speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime;
        }

        GlobalGameControls.playerBeingPushed = false;
    }

    public virtual void TakeBlockBreaker(Vector3 direction, float pushSpeed) {
        FlashStarsEffect();

        invulAudioSource.PlayOneShot(globalGameControls.sounds.takeBlockBreakerSmack);

        armMove.TakeBlockBreaker();

        // Forcing y to 0.3 gives the push a small upward lift.
        direction.y = 0.3f;
        StartCoroutine(StartPlayerPush(direction, 0.15f, pushSpeed));
    }

    public virtual void TakeExplosionDamage(Vector3 position, DmgData dmgData){
        // y is overwritten after normalizing, so the push vector is not unit length.
        Vector3 direction = (player.transform.position - position).normalized;
        direction.y = 0.3f;

        // Only the first entry of dmgData.dmg is applied, with type 3.
        TakeDmg(dmgData.dmg[0], false, 3);
        StartCoroutine(StartPlayerPush(direction, 0.15f, dmgData.knockback));

    }

    public virtual void FlashStarsEffect() {
        // The flash is parented to the HUD camera so it stays on screen. flashEffectGO holds only
        // the most recent one.
        flashEffectGO = (GameObject)Instantiate(flashEffect, globalGameControls.hUDCam.transform.position, globalGameControls.hUDCam.transform.rotation);

        flashEffectGO.transform.parent = globalGameControls.hUDCam.transform;

    }


    public virtual float GetManaRegenRate() {
        float returnFL;

        // Regen per second is three times total intelligence.
        returnFL = (activeCharacter.@int + activeCharacter.baseInt) * 3;

        return returnFL;
    }

    public virtual void RegenMana() {
        // Regen is scaled by frame time and capped at GetMaxMP × GetManaRegMaxPercent. Any mana
        // above that cap is set down to it here.
        activeCharacter.mP = activeCharacter.mP + GetManaRegenRate() * Time.deltaTime;
        var realMax = GetMaxMP() * GetManaRegMaxPercent();
        if(activeCharacter.mP > realMax) {  activeCharacter.mP = realMax; }
        UpdateMPGraphics();
    }

    public virtual void StartManaRegDelay() {
        var finalDelay = GetManaRegDelay();

        // manaRegenDelayCounter is only set in this method. It restarts at the global base delay
        // each time.
        manaRegenDelayCounter = finalDelay;
    }

    public virtual float GetManaRegDelay() { return globalGameControls.baseManaRegDelay; }

    public virtual float GetMaxHP() {
        float theDRetBoohoo = activeCharacter.maxHP + StrToHP(activeCharacter.baseStr + activeCharacter.str) - activeCharacter.hPPenalty;
        // The floor of 1 keeps UpdateHPGraphics from dividing by zero when the penalty exceeds max
        // HP.
        return theDRetBoohoo >= 1 ? theDRetBoohoo : 1;
    }

    public virtual float GetMaxMP() { return activeCharacter.maxMP + IntToMP(activeCharacter.baseInt + activeCharacter.@int); }
    public virtual int GetWaypointArea() { return waypointArea; }
    public virtual void SetWaypointArea(int newRoomIndex) { waypointArea = newRoomIndex; }

    /// <summary>
    /// Easy mode returns 1, so nothing is lost, and the display value is left unchanged.
    /// </summary>
    public virtual float GetDeathRestartMultiActual(float multiplierBase){
        float theDRetFLEEtch;

        //prevent ezmode 50% reset
        if(activeCharacter.eZMode){
            theDRetFLEEtch = 1;
    
        } else {

        float actualMulti = multiplierBase;

        //prevent being better than game at dungeon level
        if(activeCharacter.accumDLevel > 0){

        int est = globalGameControls.GetEstimatedPlayerLevelFromDungeonLevel(activeCharacter.accumDLevel+1);

        // The lower bound is the estimated level divided by the current level, clamped to 0..1.
        // Example: base 0.5, estimate 8, level 10 gives 0.8. If the level is at or below the
        // estimate, the ratio is 1 and nothing is taken.
        actualMulti = Mathf.Clamp(actualMulti, Mathf.Clamp01(UnityBuiltins.parseFloat(est) / UnityBuiltins.parseFloat(activeCharacter.level)), 1);
print("taking away less because accumDLevel = " + activeCharacter.accumDLevel);
}


        //for hud thing
        crntDRMultiForDisplay = actualMulti;

        theDRetFLEEtch = actualMulti;

    }

        return theDRetFLEEtch;
    }

    /// <summary>
    /// Steps: strip item stats, scale attributes, level and money by the multiplier, zero XP, MP,
    /// points, elemental upgrades, quest, armor and HP penalty, remove skills above the new level,
    /// then refill HP.
    /// </summary>
    public virtual void TakeAwaySkillsAndStuffBecauseDeath(float multiplierBase) {

        float actualMulti = GetDeathRestartMultiActual(multiplierBase);


        //items first

        int tempItemPosZ;

        for(int q2 = 0; q2 < arrays.inventoryItems.length; q2++){

            tempItemPosZ = (int)((ItemInstance)arrays.inventoryItems[q2]).position.z;

            // Only items whose position.z is 1 through 11 have their stats removed through
            // SubtractItemData.
            if(tempItemPosZ <= 11 && tempItemPosZ >= 1){
                SubtractItemData(((ItemInstance)arrays.inventoryItems[q2]).item);
            }

        }


        //attributes
        var minStr = races[activeCharacter.raceIndex].startStr;
        var minDex = races[activeCharacter.raceIndex].startDex;
        var minInt = races[activeCharacter.raceIndex].startInt;

        // Ceil of attribute × multiplier, kept between the race's starting value and the current
        // value. Example: 17 × 0.8 = 13.6 rounds to 14, but with a race start of 15 it becomes 15.
        activeCharacter.baseStr = Mathf.Clamp( Mathf.CeilToInt(activeCharacter.baseStr * actualMulti), minStr, activeCharacter.baseStr);
        activeCharacter.baseDex = Mathf.Clamp( Mathf.CeilToInt(activeCharacter.baseDex * actualMulti), minDex, activeCharacter.baseDex);
        activeCharacter.baseInt = Mathf.Clamp( Mathf.CeilToInt(activeCharacter.baseInt * actualMulti), minInt, activeCharacter.baseInt);



        //level  (not effected by attributes)
        activeCharacter.level = Mathf.Clamp( Mathf.CeilToInt(UnityBuiltins.parseFloat(activeCharacter.level) * actualMulti), 1, activeCharacter.level);

        //xp
        activeCharacter.xP = 0;


        //max hp
        activeCharacter.maxHP = 95 + StrToHP(activeCharacter.baseStr);

        // maxHP is rebuilt from 95 plus the strength bonus of the reduced base strength only.
        activeCharacter.mP = 0;


        //money
        activeCharacter.money = Mathf.CeilToInt(UnityBuiltins.parseFloat(activeCharacter.money) * actualMulti);


        //attributePoints
        activeCharacter.attributePoints = 0;


        //flame/ice upgrades
        activeCharacter.meleeDmgFireMin = 0;
        activeCharacter.meleeDmgFireMax = 0;
        activeCharacter.meleeDmgIceMin = 0;
        activeCharacter.meleeDmgIceMax = 0;
        activeCharacter.meleeDmgFireProcChance = 0;
        activeCharacter.meleeDmgIceProcChance = 0;


        activeCharacter.permanentFirewalking = false;

        //quest
        activeCharacter.questIndexAndFloor = Vector2.zero;
        activeCharacter.questCounter = 0;


        //arm

        activeCharacter.arm = 0;


        //xp skillups

        Vector3 skillToGive;

        // Entries are collected into a new array, not removed while iterating. Clearing and
        // pushing back keeps the order of the retained skills.
        Array retainArr = new Array();

        for(var q3 = 0; q3 < activeCharacter.skillsGainedByLevel.length; q3++){

            //if level greater than adjusted level then take away skill
            if(((Vector3)activeCharacter.skillsGainedByLevel[q3]).z > activeCharacter.level){

                skillToGive = (Vector3)activeCharacter.skillsGainedByLevel[q3];

                // An entry whose z exceeds the new level goes to AddSkill with z set to 1 and
                // false.
                AddSkill(new Vector3(skillToGive.x, skillToGive.y, 1), false);

            }
            else{
                //add it back in manually
                retainArr.Push(activeCharacter.skillsGainedByLevel[q3]);
            }
        }

        activeCharacter.skillsGainedByLevel.Clear();

        for(var q4 = 0; q4 < retainArr.length; q4++){
            activeCharacter.skillsGainedByLevel.Push(retainArr[q4]);
        }


        //hp penalty
        activeCharacter.hPPenalty = 0;


        // This must come after maxHP, hPPenalty and the skill removals, since GetMaxHP reads them.
        activeCharacter.hP = GetMaxHP(); //includes may reduce + hp skills

        UpdateCharsheet();
        UpdateHUDPointsToSpend();
    }

    /// <summary>
    /// The XP needed for the next level comes from the global level curve applied to the base XP
    /// per level.
    /// </summary>
    public virtual int GetXPThreshold() { return (int)globalGameControls.GetLevelXPReq(globalGameControls.baseXPPerLevel); }




}
