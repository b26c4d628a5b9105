/*
 * Works out skill- and race-based modifiers for the active character, such as charge bonus, mana
 * cost, regen cap, crafting limits and corpse and food effects, and turns spikes, acid, lava,
 * flamestrike, freezing and webbing into damage or slowdowns. Food starts a StartHOT coroutine
 * that spreads HP and MP over time and adds the shown amounts to textValueHP and textValueMP; one
 * StartHOTTextStuff loop, guarded by hOTTextStuffRunning and kept alive by the hOTsRunning count,
 * turns those totals into rising text. The acid timers use -1 to mean idle, and Update advances
 * them and puts them back to -1. Update also regenerates mana, counts down cooldowns and decays
 * the combo, but only while GlobalGameControls.inGameControls is set. Initiate assigns
 * globalGameControls, itemFunctions and the other component references the rest of the code uses.
 */
using System.Collections;
using UnityEngine;

public partial class CharacterData : MonoBehaviour
{
	/// <summary>
	/// Returns a damage multiplier that starts at 1 and, for ranged damage type 2 with points in
	/// tree 1 slot 2, grows with the share of the maximum charge reached; e.g. stage value 0.5, 30
	/// of 60 frames gives 1 + 0.5 * 0.5 = 1.25. The float casts keep the ratio from becoming
	/// integer division.
	/// </summary>
	public virtual float GetArcaneCharge (int framesCharged)
	{
		var arcaneCharge = 1f;
		// bonus damage based on megacharge time
		
		if (activeCharacter.rangedDmgTyp == 2 && activeCharacter.skills[1].y[2] > 0 && activeCharacter.skills[1].y[2] > 0)
			arcaneCharge *= 1f + (((SkillArrays)skillArrays).trees[1].skills[2].stages[0].GetValue(activeCharacter.skills[1].y[2], 0) * ((float)framesCharged / (float)GetMaxChargeFrames ()));
		
		return arcaneCharge;
	}

	public virtual void DrainRangedMana ()
	{
		// The skill value is taken as a fraction off the cost: cost 10 with value 0.2 drains 8.
		float manaCost = activeCharacter.rangedManaCost;
		// spell cost reduction for mana regeneration skill
		if (activeCharacter.skills[1].y[0] > 0)
			manaCost *= 1 - ((SkillArrays)skillArrays).trees[1].skills[0].stages[0].GetValue(activeCharacter.skills[1].y[0], 1);
		
		AddMP(-manaCost, false, true);
		// The regen delay only starts when mana is now below the regen cap, so Update does not
		// start regenerating straight after a cast.
		if (!(activeCharacter.mP >= (activeCharacter.maxMP * GetManaRegMaxPercent())))
			StartManaRegDelay ();
	}
	
	/// <summary>
	/// The result is multiplied by maxMP to give the level where passive regen stops; e.g. base 0.5
	/// plus 0.1 from the skill stops regen at 60% of max mana. The skill and racial bonuses add
	/// together.
	/// </summary>
	public virtual float GetManaRegMaxPercent ()
	{
		float manaRegMaxPercent = globalGameControls.baseManaRegMaxPercent;
		// increased mana regeneration threshold skill
		if (activeCharacter.skills[1].y[7] > 0)
			manaRegMaxPercent += ((SkillArrays)skillArrays).trees[1].skills[7].stages[0].GetValue (activeCharacter.skills[1].y[7], 0);
		// color bliss passive skill
		if (activeCharacter.raceIndex == 3 && activeCharacter.racialSkillIndex == 0)
			manaRegMaxPercent += activeCharacter.race.skills[0].stages[0].GetValue (1, 0);
		
		return manaRegMaxPercent;
	}

	public virtual float GetCameraShoveResistance ()
	{
		// Resistance is the sum of current and base strength, with no cap.
		return activeCharacter.str + activeCharacter.baseStr;
	}

	public virtual float GetStealthHitMulti ()
	{
		// The global modifier plus an additive bonus for race 0 with racial skill 1.
		float stealthHitMulti = globalGameControls.stealthHitModifier;
		if (activeCharacter.raceIndex == 0 && activeCharacter.racialSkillIndex == 1)
			stealthHitMulti += activeCharacter.race.skills[1].stages[0].GetValue (1, 0);
		return stealthHitMulti;
	}

	public virtual float GetRunAttackMulti ()
	{
		// The global multiplier plus an additive bonus for race 5 with racial skill 1.
		float runAttackMulti = globalGameControls.runAttackMulti;
		if (activeCharacter.raceIndex == 5 && activeCharacter.racialSkillIndex == 1)
			runAttackMulti += activeCharacter.race.skills[1].stages[0].GetValue (1, 0);
		return runAttackMulti;
	}
	
	public virtual int GetMaxCraftingParts ()
	{
		int maxCraftingParts = globalGameControls.baseMaxCraftingParts;
		// Convert.ToInt32 rounds to nearest, with halves going to even, while the racial branch
		// below truncates with a cast; e.g. 5 + 2.6 gives 8 here but 7 through the cast.
		if (activeCharacter.skills[2].y[1] > 0) //expanded craft storage affects max crafting parts
			maxCraftingParts = System.Convert.ToInt32 (maxCraftingParts + ((SkillArrays)skillArrays).trees[2].skills[1].stages[0].GetValue (activeCharacter.skills[2].y[1], 0));
		// master crafter affects max crafting parts
		if (activeCharacter.raceIndex == 0 && activeCharacter.racialSkillIndex == 0)
			maxCraftingParts = (int)(maxCraftingParts + activeCharacter.race.skills[0].stages[0].GetValue (1, 0));
		
		return maxCraftingParts;
	}
	
	public virtual bool CanDisassemble ()
	{
		return true;
	}
	
	public virtual float GetCraftingDmgMulti ()
	{
		// Held as an int, so the Convert.ToInt32 step rounds the skill bonus to a whole number: 1
		// + 0.4 stays 1 and 1 + 1.6 becomes 3.
		int craftingDmgMulti = 1;
		// disassembler damage skill
		if (activeCharacter.skills[2].y[2] > 0) // disassembler damage skill
			craftingDmgMulti = System.Convert.ToInt32 (craftingDmgMulti + ((SkillArrays)skillArrays).trees[2].skills[2].stages[0].GetValue (activeCharacter.skills[2].y[2], 0));
		
		return craftingDmgMulti;
	}
	
	public virtual bool CanMasterDisassemble ()
	{
		// True as soon as tree 2 slot 0 has any points.
		return activeCharacter.skills[2].y[0] > 0 ? true : false;
	}

	public virtual float GetMasterDisassemblerValue ()
	{
		// Passes the current skill level to GetValue with no points check, unlike
		// CanMasterDisassemble.
		return ((SkillArrays)skillArrays).trees[2].skills[0].stages[0].GetValue (activeCharacter.skills[2].y[0], 0);
	}
	
	/// <summary>
	/// Returns -1 when no effect applies, 0 for the disposal skill or the race-2 heal, and 1 for
	/// the race-3 mana gain; later checks overwrite type, so race 3 wins over the skill. The three
	/// boolean flags are set but never read.
	/// </summary>
	public virtual int BodyDisposalEffects (Vector3 position)
	{
		var hasConsumedLoot = false;
		var hasBorrowedExp = false;
		var hasConsumedFoodFlag = false;
		var type = -1;
		//flags whether corpse disposal skill was active during disposal
		if (activeCharacter.skills[2].y[3] > 0) {
			// Random.value lies in [0,1], so a stage value of 1 or more always succeeds and 0 only
			// succeeds on an exact 0 roll.
			if (Random.value <= ((SkillArrays)skillArrays).trees[2].skills[3].stages[0].GetValue (activeCharacter.skills[2].y[3], 0)) {
				hasConsumedLoot = true;
				type = 0;
				// 40% of successful rolls spawn with argument 1, the rest with 0.
				if (Random.value < 0.4f) {
					((ItemFunctions)itemFunctions).SpawnRandomComponent (position, 1);
				} else {
					((ItemFunctions)itemFunctions).SpawnRandomComponent (position, 0);
				}
			} else {
				hasConsumedLoot = false;
				// A failed roll still reports type 0, so a caller sees the same result as on a
				// success.
				type = 0;
			}
		}
		
		if (activeCharacter.raceIndex == 2 && activeCharacter.racialSkillIndex == 0) {
			hasConsumedFoodFlag = true;
			type = 0;
			// Heals a fraction of max HP taken from the racial stage value.
			AddHP (GetMaxHP () * activeCharacter.race.skills[0].stages[0].GetValue (1, 0), false);
		}
		
		if (activeCharacter.raceIndex == 3 && activeCharacter.racialSkillIndex == 1) {
			hasBorrowedExp = true;
			type = 1;
			// Restores a fraction of max MP taken from the racial stage value.
			AddMP (GetMaxMP () * activeCharacter.race.skills[1].stages[0].GetValue (1, 0), false, true);
		}
		
		return type;
	}

	public virtual bool CanConsumeCorpse ()
	{
		// Checks the same three conditions that trigger effects in BodyDisposalEffects; any one of
		// them is enough.
		var prereqsMet = activeCharacter.skills[2].y[3] > 0;
		if (!prereqsMet)
			prereqsMet = activeCharacter.raceIndex == 2 && activeCharacter.racialSkillIndex == 0;
		if (!prereqsMet)
			prereqsMet = activeCharacter.raceIndex == 3 && activeCharacter.racialSkillIndex == 1;
		
		return prereqsMet;
	}
	
	public virtual void ConsumeFood (float baseHPAdded, float baseMPAdded, float time, bool isDrink, bool isSpider)
	{
		// Base amounts are scaled by foodYieldMulti first and then passed through the player-level
		// curve.
		var hPAdded = globalGameControls.GetCurveForPlayerLevel (baseHPAdded * foodYieldMulti);
		var mPAdded = globalGameControls.GetCurveForPlayerLevel (baseMPAdded * foodYieldMulti);
		UnityEngine.AudioClip nomClip = null;
		
		// The skill bonus applies only to positive base amounts, so harmful food is not made
		// worse.
		if (activeCharacter.skills[5].y[4] > 0) {
			if (baseHPAdded > 0)
				hPAdded *= 1 + ((SkillArrays)skillArrays).trees[5].skills[4].stages[0].GetValue (activeCharacter.skills[5].y[4], 0);
			if (baseMPAdded > 0)
				mPAdded *= 1 + ((SkillArrays)skillArrays).trees[5].skills[4].stages[0].GetValue (activeCharacter.skills[5].y[4], 0);
		}
		// With the skill, spider food sets MP to a fraction of maxMP, replacing whatever the base
		// amount gave.
		if (isSpider && activeCharacter.skills[5].y[5] > 0)
			mPAdded = ((SkillArrays)skillArrays).trees[5].skills[5].stages[0].GetValue (activeCharacter.skills[5].y[5], 0) * activeCharacter.maxMP;
		// sound
		if (isDrink)
			nomClip = globalGameControls.sounds.slurp;
		else if (hPAdded < 0) {
			nomClip = globalGameControls.sounds.nomSpit;
			// The spit particles are parented to the camera and moved 2 units down its local y
			// axis, so they follow the view.
			var g = (GameObject)Instantiate (nomSpitParticlesPrefab, Camera.main.transform.position, Camera.main.transform.rotation);
			g.transform.parent = Camera.main.transform;
			var rot = g.transform.localPosition;
			rot.y = g.transform.localPosition.y - 2;
			g.transform.localPosition = rot;
		} else
			nomClip = globalGameControls.sounds.nom[Random.Range (0, globalGameControls.sounds.nom.Length)];
		
		((KeyboardInterface)keyboardInterface).ResetHeavyBreathing ();
		// Looping vocals are stopped so the one-shot eating sound plays on a quiet source.
		globalGameControls.vocalsAudioSource.loop = false;
		globalGameControls.vocalsAudioSource.Stop ();
		globalGameControls.vocalsAudioSource.PlayOneShot (nomClip);
		
		// The effect is applied over time rather than at once.
		StartCoroutine (StartHOT (hPAdded, mPAdded, time));
	}

	public virtual IEnumerator StartHOT (float hP, float mP, float time)
	{
		// Counts running HOTs so the text loop knows when all have ended; StartHOTTextStuff exits
		// at once if one is already running, so overlapping meals share one display.
		hOTsRunning++;
		
		StartCoroutine (StartHOTTextStuff ());
		
		float hPActual;
		float mPActual;
		
		hPActual = hP;
		mPActual = mP;
		
		float hPPerFrame;
		float mPPerFrame;
		var t = 0f;
		// Each frame adds total * deltaTime / time; e.g. 30 HP over 3 s at 0.02 s frames gives 0.2
		// per frame. A time of 0 skips the loop, and the heal stops early if HP reaches 0.
		while (t < time && activeCharacter.hP > 0) {
			hPPerFrame = hPActual * (Time.deltaTime / time);
			mPPerFrame = mPActual * (Time.deltaTime / time);		
			activeCharacter.hP = Mathf.Min (activeCharacter.hP + hPPerFrame, GetMaxHP ());	
			// The floor of 1 HP means negative food can never kill.
			activeCharacter.hP = Mathf.Max (activeCharacter.hP, 1f);			
			activeCharacter.mP = Mathf.Min (activeCharacter.mP + mPPerFrame, GetMaxMP ());
			activeCharacter.mP = Mathf.Max (activeCharacter.mP, 0f);			
			
			UpdateHPGraphics ();
			UpdateMPGraphics ();
			// Running totals for the text loop, which zeroes them after each display.
			textValueHP += hPPerFrame;
			textValueMP += mPPerFrame;
			yield return new WaitForEndOfFrame ();
			t += Time.deltaTime;
		}
		
		hOTsRunning--;
	}
	
	public virtual IEnumerator StartHOTTextStuff ()
	{
		if (hOTTextStuffRunning)
			yield break;
		
		hOTTextStuffRunning = true;
		
		var textTimer = 0f;
		
		Vector3 textPos;
		Vector3 textPosMP;
		var actualText = string.Empty;
		
		textPos = GetTextScreenPosHP ();
		textPosMP = GetTextScreenPosMP ();
		var failsafeTimer = 0f;
		// Every 1.2 s it shows the HP total with its sign and any positive MP total, then clears
		// both. The 60 s failsafe ends the loop even if hOTsRunning never drops to 0. Text
		// positions are read once, at the start.
		while (hOTsRunning > 0 && failsafeTimer < 60f) {
			if (textTimer > 1.2f) {
				if (textValueHP > 0)
					actualText = "+" + textValueHP.ToString ("#0.0");
				else
					actualText = textValueHP.ToString ("#0.0");
				((MessageText)messageText).SpawnRisingText (new Vector2 (textPos.x, textPos.y), actualText, 1, false, 100);
				if (textValueMP > 0) {
					actualText = "+" + textValueMP.ToString ("#0.0");
					((MessageText)messageText).SpawnRisingText (new Vector2 (textPosMP.x, textPosMP.y), actualText, 2, false, 100);				
				}
				textTimer = 0f;
				textValueHP = 0;
				textValueMP = 0;
			}
			textTimer += Time.deltaTime;
			failsafeTimer += Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		
		// Flushes whatever built up since the last 1.2 s display; negative MP totals are never
		// shown.
		if (textValueHP > 0) {
			actualText = "+" + textValueHP.ToString ("#0.0");
			((MessageText)messageText).SpawnRisingText (new Vector2 (textPos.x, textPos.y), actualText, 1, false, 100);
		} else if (textValueHP < 0) {
			actualText = textValueHP.ToString ("#0.0");
			((MessageText)messageText).SpawnRisingText (new Vector2 (textPos.x, textPos.y), actualText, 1, false, 100);
		}

		if (textValueMP > 0) {
			actualText = "+" + textValueMP.ToString ("#0.0");
			((MessageText)messageText).SpawnRisingText (new Vector2 (textPosMP.x, textPosMP.y), actualText, 2, false, 100);				
		}

		textValueHP = 0;
		textValueMP = 0;
		hOTTextStuffRunning = false;
	}

	public virtual void StartPlayerWalkOnSpikes ()
	{
		// While this flag is set, each call to DoStepProcs deals spike damage.
		walkingOnSpikes = true;
	}

	public virtual void StopPlayerWalkOnSpikes ()
	{
		walkingOnSpikes = false;
	}

	public virtual IEnumerator TakeFloorSpikeDmg ()
	{
		PlaySpikeSound ();
		
		// The sound plays 0.15 s before the damage lands.
		yield return new WaitForSeconds (0.15f);
		
		float dmg;
		
		if (lavaHurtingInstead)
			dmg = globalGameControls.GetCurveAt (globalGameControls.basePlayerFloorSpikeDmg);
		else
			dmg = globalGameControls.GetCurveAt (globalGameControls.basePlayerFloorSpikeDmg);
		// Easy mode scales the damage by eZModeDiffSupermulti.
		if (activeCharacter.eZMode)
			dmg *= globalGameControls.eZModeDiffSupermulti;
		
		TakeDmg (dmg, false, 0);
	}

	public virtual void DoStepProcs ()
	{
		// Damage is per step, so faster walking on spikes hurts more often.
		if (walkingOnSpikes)
			StartCoroutine (TakeFloorSpikeDmg ());
		
	}

	public virtual void StartPlayerAcidHurt (bool isLava)
	{
		// Guarded so repeated contact while already hurting does not stack hits; Update counts
		// acidHurtTimer up to acidHurtInterval and then calls StopPlayerAcidHurt, which allows the
		// next hit.
		if (!acidHurting) {
			acidHurting = true;
			lavaHurtingInstead = isLava;
			StartCoroutine (DoAcidHurt ());
			acidHurtTimer = 0;
		}
	}

	public virtual void StopPlayerAcidHurt ()
	{
		acidHurting = false;
		lavaHurtingInstead = false;
		// -1 tells Update to stop counting this timer.
		acidHurtTimer = -1;
	}

	public virtual IEnumerator DoAcidHurt ()
	{
		PlayAcidSound ();
		
		yield return new WaitForSeconds (0.15f);
		
		float dmg;
		
		// Lava and acid share this path and differ only in their base damage.
		if (lavaHurtingInstead)
			dmg = globalGameControls.GetCurveAt (globalGameControls.basePlayerLavaDmg);
		else
			dmg = globalGameControls.GetCurveAt (globalGameControls.basePlayerAcidDmg);
		
		TakeDmg (dmg, false, 0);
	}

	public virtual void TakeAcidTouchHit ()
	{
		// A negative timer means idle; Update counts it up to justTouchedAcidRestraintTime and
		// then sets it back to -1, so touch hits come at most once per that time.
		if (!(justTouchedAcidTimer >= 0)) {
			justTouchedAcidTimer = 0;
			StartCoroutine (DoAcidHurt ());
		}
	}

	public virtual void StopAcidTouchMan ()
	{
		// Setting it to idle early lets the next touch hit at once.
		justTouchedAcidTimer = -1;
	}

	public virtual void FreezePlayer ()
	{
		// Returns early while already frozen, so the slow and screen effect are not restarted.
		if (globalGameControls.playerFrozen)
			return;
		
		var freezeTime = globalGameControls.playerFreezeTime;
		StartCoroutine (globalGameControls.StartPlayerFreezeSlow ());
		PlayFreezeSound ();
		playerFreezeAttackSpeedMulti = globalGameControls.playerFreezeAttackSpeedMulti;
		
		screenFreezeGO.SetActive (true);
		StartCoroutine (screenFreezeFX.FreezeUp (freezeTime));
	}

	public virtual void UnfreezePlayer ()
	{
		// Only restores attack speed; unlike UnwebPlayer it does not call StopPlayerFreezeSlow.
		playerFreezeAttackSpeedMulti = 1;
	}

	public virtual void WebPlayer ()
	{
		// Applies the same slow and attack-speed penalty as freezing, but without the frozen check
		// or screen effect.
		StartCoroutine (globalGameControls.StartPlayerFreezeSlow ());
		playerFreezeAttackSpeedMulti = globalGameControls.playerFreezeAttackSpeedMulti;
	}

	public virtual void UnwebPlayer ()
	{
		playerFreezeAttackSpeedMulti = 1;
		globalGameControls.StopPlayerFreezeSlow ();
	}

	public virtual void DoFlamestrikeHurt (float multi)
	{
		PlayAcidSound ();
		float dmg;
		
		// multi scales the curve-based damage; the acid sizzle is reused as its sound.
		dmg = globalGameControls.GetCurveAt (globalGameControls.basePlayerFlamestrikeDmg) * multi;
		
		TakeDmg (dmg, false, 0);
	}
	
	public virtual void PlayAcidSound ()
	{
		// Random.Range with int arguments excludes the upper bound, so every clip index can be
		// picked.
		var acidClip = globalGameControls.sounds.acidSizzle[Random.Range (0, globalGameControls.sounds.acidSizzle.Length)];
		
		globalGameControls.stepsAudioSource.pitch = Random.Range (0.85f, 1.15f);
		globalGameControls.stepsAudioSource.PlayOneShot (acidClip);
	}

	public virtual void PlayStartFirewalkingSound ()
	{
		var acidClip = globalGameControls.sounds.fireballBounce;
		// A lower pitch range than the acid and spike sounds, set on the shared steps source.
		globalGameControls.stepsAudioSource.pitch = Random.Range (0.7f, 0.85f);
		globalGameControls.stepsAudioSource.PlayOneShot (acidClip);
	}

	public virtual void PlaySpikeSound ()
	{
		var spikeClip = globalGameControls.sounds.stab[Random.Range (0, globalGameControls.sounds.stab.Length)];
		globalGameControls.stepsAudioSource.pitch = Random.Range (0.85f, 1.15f);
		globalGameControls.stepsAudioSource.PlayOneShot (spikeClip);
	}

	public virtual void PlayFreezeSound ()
	{
	}

	public virtual void PlayBugSquashSound ()
	{
	}

	public virtual void Initiate ()
	{
		// Caches bar sizes and starting positions, and the components other members later cast and
		// call; several components have their own Initiate called right after lookup.
		invulBarLength = invulBar.renderer.bounds.size.y;
		
		cameraSway = (CameraSway)player.GetComponent (typeof(CameraSway));
		
		globalGameControls = (GlobalGameControls)globalFunctions.GetComponent (typeof(GlobalGameControls));
		
		inventory = (Inventory)globalFunctions.GetComponent (typeof(Inventory));
		
		itemFunctions = (ItemFunctions)globalFunctions.GetComponent (typeof(ItemFunctions));
		
		xPBarOriginalY = xPBar.transform.localPosition.x;
		xPBarSizeY = xPBar.renderer.bounds.size.x;
		xPBarOriginalScale = xPBar.transform.localScale.y;
		xPBarHUDOriginalScale = xPBarHUD.transform.localScale.x;
		
		popUpScroll = (PopUpScroll)globalFunctions.GetComponent (typeof(PopUpScroll));
		
		// With the main menu skipped, the race is taken from races by raceIndex before
		// ApplyCharacterGraphics runs.
		if (globalGameControls.skipMainMenu)
			activeCharacter.race = races[activeCharacter.raceIndex];
		
		armMove = (ArmMove)armStructure.GetComponent (typeof(ArmMove));
		
		magicShooter = (MagicShooter)armStructure.GetComponent (typeof(MagicShooter));
		
		messageText = (MessageText)globalFunctions.GetComponent (typeof(MessageText));
		
		staminaGraphics = (StaminaGraphics)staminaBar.GetComponent (typeof(StaminaGraphics));
		((StaminaGraphics)staminaGraphics).Initiate ();
		
		cooldownGraphics = (CooldownGraphics)cooldowns.GetComponent (typeof(CooldownGraphics));
		((CooldownGraphics)cooldownGraphics).Initiate ();
		
		comboGraphics = (ComboGraphics)combo.GetComponent (typeof(ComboGraphics));
		((ComboGraphics)comboGraphics).Initiate ();
		
		if (globalGameControls.skipMainMenu)
			ApplyCharacterGraphics ();
		
		keyboardInterface = (KeyboardInterface)hUD.GetComponent (typeof(KeyboardInterface));
		
		hPBarOriginalY = hPBar.transform.localPosition.y;
		mPBarOriginalY = mPBar.transform.localPosition.y;
		mPBarSizeY = mPBar.renderer.bounds.size.y;
		
		hPBarSizeY = hPBar.renderer.bounds.size.y;
	}
	
	public virtual void FillArmorMaxLookUpTable ()
	{
		// Uses itemFunctions, which Initiate assigns, so that must run first.
		armorMaxPerLevel = (float[])((ItemFunctions)itemFunctions).FillArmorMaxLookUpTable ();
	}
	
	public virtual void FillAttributeMaxEstLookUpTable ()
	{
		attEstMaxPerLevel = (float[])((ItemFunctions)itemFunctions).FillAttributeMaxEstLookUpTable ();
	}
	
	public virtual void SetItemArrays (ItemArrays iA)
	{
		arrays = iA;
	}
	
	public virtual void SetSkillArrays (SkillArrays sA)
	{
		// The skill methods in this class read tree values through this reference.
		skillArrays = sA;
	}

	public virtual IEnumerator ResetAggroFSTimer ()
	{
		// A second call only restarts the count, so ResetAggroedNMEs runs 50 s after the latest
		// call.
		if (aggroFSTimerRunning) {
			aFSTimer = 0;
			yield break;
		}
		
		aggroFSTimerRunning = true;
		aFSTimer = 0f;
		while (aFSTimer < 50f) {
			yield return new WaitForEndOfFrame ();
			aFSTimer += Time.deltaTime;
		}
		aggroFSTimerRunning = false;
		ResetAggroedNMEs ();
	}

	public virtual void Update ()
	{
		if (GlobalGameControls.inGameControls) { 
			ClickPointButtons ();
			// Mana regenerates only below the cap, with no delay pending and no aggroed enemies;
			// otherwise any pending delay counts down.
			if (!(activeCharacter.mP >= (activeCharacter.maxMP * GetManaRegMaxPercent ())) && !(manaRegenDelayCounter > 0) && aggroedNMEs == 0)
				RegenMana ();
			else if (!(manaRegenDelayCounter <= 0))
				manaRegenDelayCounter -= Time.deltaTime;
			if (!(acidHurtTimer < 0)) {
				acidHurtTimer += Time.deltaTime;
				if (acidHurtTimer > acidHurtInterval) {
					acidHurtTimer = 0;
					StopPlayerAcidHurt ();
				}
			}
			if (!(justTouchedAcidTimer < 0)) {
				justTouchedAcidTimer += Time.deltaTime;
				if (justTouchedAcidTimer > justTouchedAcidRestraintTime)
					justTouchedAcidTimer = -1;
			}
			// active skill cooldowns
			if (sackSmackCooldown > 0) {
				sackSmackCooldown -= Time.deltaTime;
				// Snaps to 0 once less than a frame's time is left, so the value never goes
				// negative; e.g. 0.03 minus 0.016 leaves 0.014, which is below 0.016, so it
				// becomes 0.
				if (sackSmackCooldown < Time.deltaTime)
					sackSmackCooldown = 0;
				UpdateCooldownDisplaySM ();
			}
			if (lungeCooldown > 0) {
				lungeCooldown -= Time.deltaTime;
				if (lungeCooldown < Time.deltaTime)
					lungeCooldown = 0;
				UpdateCooldownDisplayL ();
			}
			if (whirlwindCooldown > 0) {
				whirlwindCooldown -= Time.deltaTime;
				if (whirlwindCooldown < Time.deltaTime)
					whirlwindCooldown = 0;
				UpdateCooldownDisplayWW ();
			}
			// combo influence
			if (comboTime > 0) {
				// Combo time drains at a rate scaled by GetComboTimeMulti, and running out resets
				// the combo level.
				comboTime -= (Time.deltaTime * GetComboTimeMulti ());
				if (comboTime < 0) {
					comboTime = 0;
					ResetComboLevel ();
				}
				UpdateComboDisplay ();
			}
		}
	}
}
