/*
 * Holds the character's timed status effects, melee procs and item stat bookkeeping, all reading
 * and writing activeCharacter. Poison runs as a coroutine that takes HP, then hands it back over
 * the poison time. It watches the poisoned flag, which UnpoisonPlayer and AdministerAntidote clear
 * to cut it short. Invulnerability and firewalking add seconds to a stored counter. Only the first
 * running coroutine counts that down, guarded by isInvulnerable and isFirewalking. AddItemData and
 * SubtractItemData mirror each other through AddModifier, AddSpecialModifiers, AddBaseData and
 * AddSkill. Most of the rest are lookups that describe melee speed or damage by weapon type.
 */
using System;
using UnityEngine;
using System.Collections;

public partial class CharacterData : MonoBehaviour
{
	public virtual float GetShopDiscount()
	{
		var discount = 1.0f;
		if (HasGoldenTongue()) {
			// An unused golden tongue makes the purchase free; this early return also skips the
			// 0.2 floor below.
			if (!WorldFunctions.activeFloor.goldenTongueUsed) { return 0; }
			discount -= skillArrays.trees[5].skills[3].stages[1].GetValue(activeCharacter.skills[5].y[3], 0);
		}
		
		// The division runs before the *3: total int 10 over a curve value of 100 gives 0.1*3 =
		// 0.3, so the price multiplier becomes 0.7; int at a third of the curve value or more
		// gives 0.
		discount *= Mathf.Clamp01(1 - (activeCharacter.baseInt + activeCharacter.@int)/globalGameControls.GetCurveForPlayerLevel(100)*3);
		
		discount = Mathf.Clamp(discount, 0.2f, 1.0f);
		return discount; // 1 = no discount, 0 = free, 0.5 = half price.
	}
	
	public virtual void SetInvulEffectsActive(System.Boolean state)
	{
		if (state) {	invulHUDParticles.particleSystem.Play();	}
		else {			invulHUDParticles.particleSystem.Stop();	}
		
		if (state)
			invulAudioSource.Play();
		else
			invulAudioSource.Stop();
	}
	
	/// <summary>
	/// Clearing isInvulnerable first lets StartInvul(0) enter its visual branch and resume the
	/// remaining saved invulnerable seconds without adding any.
	/// </summary>
	public virtual void StartOldInvulIfInvul()
	{
		isInvulnerable = false;
		if (activeCharacter.invulnerable > 0)
		{
			StartCoroutine(StartInvul(0));
		}
	}
	
	public virtual void DoThingsForWhenLoadOrStartGame()
	{
		StartOldInvulIfInvul();
		actuallyUsingPrisonerChute = false; // Change this for current playthrough
		
		// Below a quarter of max HP the desperate rage effects are shown; otherwise they are
		// switched off.
		if (activeCharacter.hP < GetMaxHP()*0.25f) { ShowDespRageHPFXIfHas(); }
		else { SetDesperateRageFXActive(false); }
			
		GlobalGameControls.spiderBossActive = false;
		
		UnpoisonPlayer();
		
		inventory.minimapMarker.SetActive(false);
	}
	
	public virtual void PoisonPlayer()
	{
		// A second poisoning while poisoned is ignored, so effects never stack.
		if (poisoned) {
			return;
		}
		
		StartCoroutine(PoisonPlayerActual());
	}
	
	public virtual IEnumerator PoisonPlayerActual()
	{
		antidoted = false;
		poisoned = true;
		var mHP = GetMaxHP();
		// This leaves HP at 10% of max: max 100, HP 80 gives 90 - 20 = 70 removed, ending at 10.
		// At or below 10% the value is zero or negative.
		var hPRemoved = mHP*GetPoisonedHPRemovalMulti() - (mHP - activeCharacter.hP);
		AddHP(-hPRemoved, true);
		
		PlayTakeDmgSound();
		DoTakeDmgProcs();
		
		globalGameControls.vocalsAudioSource.PlayOneShot(globalGameControls.sounds.poisonPlayer);
		poisonAudioLoop.gameObject.SetActive(true);
		poisonAudioLoop.Play();
		
		StartScreenFXPoison();
		
		var pTimeActual = GetPoisonedTime();
		// The removed HP is paid back linearly, so after the full poison time all of it has
		// returned.
		var hPPerSecond = hPRemoved/pTimeActual;
		var hPReturned = 0f;
		float hPReturnedThisFrame;
		
		var t = 0f;
		while (t < pTimeActual) {
			hPReturnedThisFrame = hPPerSecond*Time.deltaTime;
			activeCharacter.hP += hPReturnedThisFrame;
			// Healing from other sources can push HP past max while the payback continues, so it
			// is capped every frame.
			if (activeCharacter.hP > GetMaxHP()) {	activeCharacter.hP = GetMaxHP();	}
			UpdateHPGraphics();
			
			// Pitch climbs from 0.5 at the start to 1.3 at the end of the poison.
			poisonAudioLoop.pitch = 0.5f + 0.8f*(t/pTimeActual);
			hPReturned += hPReturnedThisFrame;
			
			// The check comes after this frame's payback, which is already counted in hPReturned,
			// so the antidote refund below pays back exactly what is left.
			if (!poisoned) {
				break;
			}
			
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		
		// After an antidote, poisoned is already false and this call does nothing.
		UnpoisonPlayer();
		if (antidoted) {	AddHP(hPRemoved - hPReturned, true);	}
	}
	
	public virtual void StartScreenFXPoison()
	{
		screenPoisonGO.SetActive(true);
		screenPoisonAnimat.SetTrigger("tPoison");
		hPBarGreen.SetActive(true);
	}
	
	public virtual IEnumerator StopScreenFXPoison()
	{
		screenPoisonAnimat.SetTrigger("tUnpoison");
		// The wait lets the unpoison animation play before the overlay and green HP bar are
		// hidden.
		yield return new WaitForSeconds(0.6f);
		screenPoisonGO.SetActive(false);
		hPBarGreen.SetActive(false);
	}
	
	public virtual float GetPoisonedTime()
	{
		return poisonedTimeBase;
	}
	
	public virtual float GetPoisonedHPRemovalMulti() // not reduction - decider of value when poisoned
	{
		return 0.9f;
	}

	public virtual void UnpoisonPlayer()
	{
		// Repeat calls do nothing, so the poison loop's closing call and an antidote can both
		// reach here.
		if (!poisoned) {
			return;
		}
		
		poisonAudioLoop.Stop();
		poisonAudioLoop.gameObject.SetActive(false);
		
		poisoned = false;
		StartCoroutine(StopScreenFXPoison());
		
		if (activeCharacter.hP < GetMaxHP()*0.25f) { ShowDespRageHPFXIfHas(); }
		else { SetDesperateRageFXActive(false); }
	}
	
	public virtual void AdministerAntidote()
	{
		// The flag must be set before UnpoisonPlayer so the poison coroutine sees it after
		// breaking and refunds the remaining HP.
		antidoted = true;
		UnpoisonPlayer();
	}
	
	public virtual IEnumerator StartInvul(float duration)
	{
		float startDuration;
		
		activeCharacter.invulnerable += duration;
		// Extra seconds are added to the stored total, and the bar restarts from full length at y
		// = 0.
		startDuration = activeCharacter.invulnerable;
		
		var barPos = invulBar.transform.localPosition;
		barPos.y = 0;
		invulBar.transform.localPosition = barPos;
		
		SetInvulEffectsActive(true);
		
		// When invulnerability is already running, this call only adds time and resets the bar;
		// the running coroutine counts down the new total.
		if (!isInvulnerable)
		{
			isInvulnerable = true;
			spriteHead.renderer.material = matInvulHead;
			spriteBody.renderer.material = matInvulBody;
			spriteUprArm.renderer.material = matInvulUprArm;
			spriteForearm.renderer.material = matInvulForearm;
			spriteHand.renderer.material = matInvulHand;
			
			spriteHead.renderer.material.mainTexture = texInvulHead;
			spriteBody.renderer.material.mainTexture = texInvulBody;
			spriteUprArm.renderer.material.mainTexture = texInvulUprArm;
			spriteForearm.renderer.material.mainTexture = texInvulForearm;
			spriteHand.renderer.material.mainTexture = texInvulHand;
			
			while (activeCharacter.invulnerable > 0)
			{
				activeCharacter.invulnerable -= Time.deltaTime;
				
				barPos = invulBar.transform.localPosition;
				// Each frame moves the bar by invulBarLength*deltaTime/startDuration: length 1, 5
				// seconds, dt 0.02 gives 0.004 a frame, the whole length in 250 frames.
				barPos.y = invulBar.transform.localPosition.y - invulBarLength/(startDuration/Time.deltaTime);
				invulBar.transform.localPosition = barPos;
				
				yield return new WaitForEndOfFrame();
			}
			
			// The last frame's subtraction can overshoot below zero.
			if (activeCharacter.invulnerable < 0) {	activeCharacter.invulnerable = 0;	}
			
			isInvulnerable = false;
			SetInvulEffectsActive(false);
			// Restores the normal materials that the invulnerable look replaced.
			ApplyCharacterGraphics();
		}
	}
	
	public virtual IEnumerator StartFirewalking(float duration)
	{
		activeCharacter.firewalking += duration;
		
		var textPos = new Vector3();
		textPos.x = 0.5f;
		textPos.y = 0.5f;
		textPos = Camera.main.ViewportToScreenPoint(textPos);
		messageText.SpawnRisingText(new Vector2(textPos.x, textPos.y), "FLAMEWALKING", 3, false, 100);
		
		PlayStartFirewalkingSound();
		
		if (!isFirewalking) {
			isFirewalking = true;
			
			while (activeCharacter.firewalking > 0)
			{
				// Time runs down only while in-game controls are on, so menus do not use it up.
				if (GlobalGameControls.inGameControls) {	activeCharacter.firewalking -= Time.deltaTime;	}
				
				yield return new WaitForEndOfFrame();
			}
			
			if (activeCharacter.firewalking < 0) {	activeCharacter.firewalking = 0;	}
			
			isFirewalking = false;
			
		}
	}
	
	public virtual void SpawnFirestep()
	{
		var fFX = (GameObject)Instantiate(firestepPrefab, player.transform.position, player.transform.rotation);
		if (!rightFoot) {
			var fScale = fFX.transform.localScale;
			// Every other step is mirrored on x so left and right footprints alternate.
			fScale.x = -1;
			fFX.transform.localScale = fScale;
		}
		
		rightFoot = !rightFoot;
	}
	
	public virtual void SpawnSpectralBlade(EnemyGeneralBehaviour egb, Vector3 position)
	{
		// Faces along the line from the player to the enemy, and the blade is parented to the
		// enemy so it follows it.
		var spectralRD = Quaternion.LookRotation((position - player.transform.position).normalized, Vector3.up);
		var sBladeBGO = (GameObject)Instantiate(spectralBladeFX,
				position,
				spectralRD);
		
		sBladeBGO.GetComponent<SpectralBladesScript>().eGB = egb;
		sBladeBGO.transform.parent = egb.transform;
	}
	
	public virtual void DoSpectralBladesProc(Component hitEGB)
	{
		var playerPos = player.transform.position;
		var sBRadius = globalGameControls.spectralBladesRadius;
		
		var colliderArray = Physics.OverlapSphere(playerPos, sBRadius, nmesLayerMask);
		EnemyColliderScript enemyColScript = null;
		
		for (var i = 0; i < colliderArray.Length; i++) {
			if ((EnemyColliderScript)colliderArray[i].GetComponent(typeof(EnemyColliderScript))) {
				enemyColScript = (EnemyColliderScript)colliderArray[i].GetComponent(typeof(EnemyColliderScript));
				
				// The enemy that took the hit and head colliders are skipped; every other matching
				// collider in range gets its own blade, so an enemy with several body colliders
				// gets several.
				if (enemyColScript.enemyGeneralBehaviour != hitEGB && !enemyColScript.head) {
					((EnemyGeneralBehaviour)enemyColScript.enemyGeneralBehaviour).GivePlayerLocation();
					SpawnSpectralBlade((EnemyGeneralBehaviour)enemyColScript.enemyGeneralBehaviour, enemyColScript.enemyGeneralBehaviour.gameObject.transform.position);
				}
			}
		}
	}
	
	public virtual DmgData GetSpectralBladeDmg()
	{
		var sBDmgData = GetMeleeDmg();
		// Only the first damage type is overridden; the damage values are scaled by the spectral
		// blades stage 1 value at the player's skill level.
		sBDmgData.type[0] = Element.physical;
		for (var i = 0; i < sBDmgData.dmg.Length; i++) {	
			sBDmgData.dmg[i] *= skillArrays.trees[5].skills[0].stages[1].GetValue(activeCharacter.skills[5].y[0], 0);	
		}
		
		sBDmgData.knockback = 0;
		
		return sBDmgData;
	}
	
	public virtual DmgData GetExterminatorDmg()
	{
		var exterDmgData = GetMeleeDmg();
		exterDmgData.type[0] = Element.revenant;
		for (var i = 0; i < exterDmgData.dmg.Length; i++) {	
			exterDmgData.dmg[i] *= skillArrays.trees[5].skills[13].stages[0].GetValue(activeCharacter.skills[5].y[13], 0);	
		}
		
		// The exterminator keeps a fifth of normal knockback, while spectral blades have none.
		exterDmgData.knockback = GetKnockback()*0.2f;
		
		return exterDmgData;
	}
	
	public virtual void ExterminateIfHas()
	{
		if (activeCharacter.skills[5].y[13] > 0)
		{
			Instantiate(exterminateProcPrefab, Camera.main.transform.position + Camera.main.transform.forward*20f, Camera.main.transform.rotation);
			invulAudioSource.PlayOneShot(globalGameControls.sounds.fireSwoosh);
		}
	}
	
	public virtual void DoChanceOnHitProcsMelee(Component eGB, DmgData dmgData)
	{
		// The spectral blades stage 0 value at the player's skill level is the chance of a blade
		// proc.
		if (activeCharacter.skills[5].y[0] > 0 && UnityEngine.Random.value < skillArrays.trees[5].skills[0].stages[0].GetValue(activeCharacter.skills[5].y[0], 0))
		{
			DoSpectralBladesProc(eGB);
		}
		
		if (activeCharacter.skills[5].y[10] > 0) // Soulcrusher skill
		{
			var dmgNeverHadRandom = 0.0f;
			for (var i = 0; i < dmgData.dmg.Length; i++) {	dmgNeverHadRandom += dmgData.dmg[i];	}
			
			// Soulcrusher costs the player HP equal to the hit's total damage times the stage
			// value read at level 1, whatever the skill level.
			dmgNeverHadRandom *= skillArrays.trees[5].skills[10].stages[0].GetValue(1, 0);
			
			AddHP(-dmgNeverHadRandom, dmgData.crit[0]);
		}
		
		if (activeCharacter.skills[5].y[11] > 0) // Blighter skill
		{
			Item holdItem = GlobalGameControls.inventory.GetEquippedWeaponItem();
			// A weapon with manaCost of 1 or less gets the destroying sound and false; costlier
			// weapons get the decay sound and true.
			if (holdItem.manaCost <= 1)
			{
				invulAudioSource.PlayOneShot(globalGameControls.sounds.crumblingDestroy);
				inventory.DoCrumbleParticlesAndMaybeDestroyWeapon(false);
			}
			else
			{
				invulAudioSource.PlayOneShot(globalGameControls.sounds.crumblingDecay);
				inventory.DoCrumbleParticlesAndMaybeDestroyWeapon(true);
			}
		}
	}
	
	private bool DoShootingAccuracyCheck()
	{
		var accRoll = UnityEngine.Random.value;
		// The miss threshold works out to percentage/200: a float percentage of 10 gives 1/(10*2)
		// = 0.05, a 5% chance of returning false.
		if (accRoll < 1/(100/globalGameControls.shootingForgivenessPercentage*2)) {
			return false;
		}
		else {
			return true;
		}
	}
	
	public virtual void DoShrineBonus(int shrineType)
	{
		var xPToAdd = 0;
		switch (shrineType) {
			case ShrineType.replenish:
				AddHP(GetMaxHP(), true);
				break;
			case ShrineType.cacheBracelet:
				AddMP(GetMaxMP(), true, true);
				break;
			case ShrineType.shardsEX:
				StartCoroutine(StartInvul(globalGameControls.shrineInvulDuration));
				messageText.SpawnNoticeText("INVULNERABILITY GAINED.", 20);
				break;
			case ShrineType.wishingXP:
				// The quest XP setting is parsed as a float, scaled by the player level curve and
				// rounded.
				xPToAdd = Mathf.RoundToInt(globalGameControls.GetCurveForPlayerLevel(UnityScript.Lang.UnityBuiltins.parseFloat(globalGameControls.baseQuestXP)));
				AddXP(xPToAdd);
				messageText.SpawnRisingText(new Vector2(Screen.width/2, Screen.height/2), "+"+xPToAdd+" XP", 7, false, 80);
				break;
		}
	}
	
	public virtual void AddBaseData(Item item, System.Boolean add) // add = add or remove
	{
		var addInt = 0;
		// addInt flips the melee and elemental amounts below, so removing an item subtracts
		// exactly what equipping added.
		if (add) {		addInt = 1;	}		else { addInt = -1;	}
		
		if (item.type == ItemType.sword || item.type == ItemType.axe || item.type == ItemType.spear || item.type == ItemType.staff) {
			activeCharacter.baseMeleeSpd += item.speed*addInt;
			if (add) {
				activeCharacter.meleeDmgTyp = item.damageType;
			}
			else { activeCharacter.meleeDmgTyp = Element.slash; }
			
			activeCharacter.meleeDmgMax += item.damageMax*addInt;
			activeCharacter.meleeDmgMin += item.damageMin*addInt;
		}
		else if (item.type == ItemType.bow) {
			if (add) {
				activeCharacter.baseRangedSpd += item.speed;
				activeCharacter.rangedDmgTyp = item.damageType;
				activeCharacter.rangedDmgMax += item.damageMax;
				activeCharacter.rangedDmgMin += item.damageMin;
				activeCharacter.rangedAcc += item.accuracy;
				activeCharacter.rangedRecoil += item.recoil;
				activeCharacter.rangedRecoilRecovery += item.recoilRecovery;
				activeCharacter.rangedManaCost += item.manaCost;
			}
			else {
				// A bow's stats are zeroed, not subtracted, when removed, so anything else that
				// had added to them is lost too.
				activeCharacter.baseRangedSpd = 0;
				activeCharacter.rangedDmgTyp = -1;
				activeCharacter.rangedDmgMax = 0;
				activeCharacter.rangedDmgMin = 0;
				activeCharacter.rangedAcc = 0;
				activeCharacter.rangedRecoil = 0;
				activeCharacter.rangedRecoilRecovery = 0;
				activeCharacter.rangedManaCost = 0;
			}
		}
		
		// Fire or ice damage on the item also grants or removes the matching skill in tree 4.
		if (item.fireDamageMin > 0) {
			AddSkill(new Vector3(4, 0, 1), add);	
		}
		if (item.iceDamageMin > 0) {
			AddSkill(new Vector3(4, 1, 1), add);	
		}
		
		activeCharacter.meleeDmgFireMin += item.fireDamageMin*addInt;
		activeCharacter.meleeDmgFireMax += item.fireDamageMax*addInt;
		activeCharacter.meleeDmgIceMin += item.iceDamageMin*addInt;
		activeCharacter.meleeDmgIceMax += item.iceDamageMax*addInt;
		// Clamping can make add and remove uneven: 0.8 plus 0.5 clamps to 1, and removing gives
		// 0.5, not 0.8.
		activeCharacter.meleeDmgFireProcChance = Mathf.Clamp01(activeCharacter.meleeDmgFireProcChance + item.fireDamageProcChance*addInt);
		activeCharacter.meleeDmgIceProcChance = Mathf.Clamp01(activeCharacter.meleeDmgIceProcChance + item.iceDamageProcChance*addInt);
	}
	
	public virtual void AddItemData(Item item)
	{
		var i = 0;
		
		for (i = 0; i < item.modifiers.Length; i++) {
			AddModifier(item.modifiers[i], true);
		}
		
		AddSpecialModifiers(item.specialModifiers, true);
		
		AddBaseData(item, true);
		
		// write in skills - "special abilities"
		if (item.skills != null) {
			for (i = 0; i < item.skills.length; i++) {
				AddSkill((Vector3)item.skills[i], true);
			}
		}
		
		// The ID is recorded so SubtractItemData can remove this item's entry later.
		activeCharacter.addedItemIDs.Push(item.iD);
		
		UpdateHPGraphics();
		UpdateMPGraphics();
	}
	
	public virtual void SubtractItemData(Item item)
	{
		var i = 0;					// general purpose counter
		
		// Only the first matching ID is removed, so an item added twice keeps one entry.
		for (i = 0; i < activeCharacter.addedItemIDs.length; i++) {
			if (Equals(activeCharacter.addedItemIDs[i], item.iD)) {
				activeCharacter.addedItemIDs.RemoveAt(i);
				break;
			}
		}
		
		for (i = 0; i < item.modifiers.Length; i++) {
			AddModifier(item.modifiers[i], false);
		}
		AddSpecialModifiers(item.specialModifiers, false);
		
		AddBaseData(item, false);
		
		// write in skills - "special abilities"
		if (item.skills != null) {
			for (i = 0; i < item.skills.length; i++) {
				AddSkill((Vector3)item.skills[i], false);
			}
		}
		
		var maxHP = GetMaxHP();
		// Removing HP or stat bonuses can lower max HP below the current HP, so HP is capped to
		// it.
		if (activeCharacter.hP > maxHP) {	activeCharacter.hP = maxHP;	}
		
		UpdateHPGraphics();
		UpdateMPGraphics();
	}
	
	// Graphics: Character model
	public virtual void ApplyCharacterGraphics()
	{
		var headInt = activeCharacter.head;
		// Out-of-range head or color indexes fall back to the race's last entry.
		if (headInt >= activeCharacter.race.texHeads.Length) {	headInt = activeCharacter.race.texHeads.Length-1;	}
		var colorInt = activeCharacter.colorIndex;
		if (colorInt >= activeCharacter.race.colors.Length) {	colorInt = activeCharacter.race.colors.Length-1;	}
		
		// Putting the normal materials back here is also what undoes the invulnerable look.
		spriteHead.renderer.material = matHead;
		
		spriteHead.renderer.material.SetTexture( "_Diffuse", activeCharacter.race.texHeads[headInt].tex);
		spriteHead.renderer.material.SetTexture( "_ColorAlpha", activeCharacter.race.texHeads[headInt].texColorAlpha);
		spriteHead.renderer.material.SetColor( "_Color", activeCharacter.race.colors[colorInt]);

		spriteBody.renderer.material = matBody;
		spriteBody.renderer.material.SetTexture( "_Diffuse", activeCharacter.race.texBody);
		spriteBody.renderer.material.SetTexture( "_ColorAlpha", activeCharacter.race.texBodyColorAlpha);
		spriteBody.renderer.material.SetColor( "_Color", activeCharacter.race.colors[colorInt]);

		spriteUprArm.renderer.material = matUprArm;
		spriteUprArm.renderer.material.SetTexture( "_Diffuse", activeCharacter.race.texUpperArm);
		spriteUprArm.renderer.material.SetTexture( "_ColorAlpha", activeCharacter.race.texUpperArmColorAlpha);
		spriteUprArm.renderer.material.SetColor( "_Color", activeCharacter.race.colors[colorInt]);
		
		spriteForearm.renderer.material = matForearm;
		spriteForearm.renderer.material.SetTexture( "_Diffuse", activeCharacter.race.texForearm);
		spriteForearm.renderer.material.SetTexture( "_ColorAlpha", activeCharacter.race.texForearmColorAlpha);
		spriteForearm.renderer.material.SetColor( "_Color", activeCharacter.race.colors[colorInt]);
		
		spriteHand.renderer.material = matHand;
		spriteHand.renderer.material.SetTexture( "_Diffuse", activeCharacter.race.texHand);
		spriteHand.renderer.material.SetTexture( "_ColorAlpha", activeCharacter.race.texHandColorAlpha);
		spriteHand.renderer.material.SetColor( "_Color", activeCharacter.race.colors[colorInt]);
	}
	
	// Stamina graphics and speeds
	public virtual void SetStamina(float amount)
	{
		activeCharacter.stam = amount;
		// UpdateStamina runs straight away, so the new value immediately gets this frame's
		// regeneration or is capped at max.
		UpdateStamina();
	}
	
	public virtual void UpdateStamina()
	{
		if (activeCharacter.stam < globalGameControls.maxStamina) {
			if (armMove.parrying) {
				// While parrying, regeneration is scaled by the parry penalty and the stamina bar
				// shows red.
				activeCharacter.stam += activeMeleeSpeed*GetParryStamPenalty()*Time.deltaTime;
				staminaGraphics.SetRedActive(true);
			} else {
				activeCharacter.stam += activeMeleeSpeed*Time.deltaTime;
				staminaGraphics.SetRedActive(false);
			}
		} else {
			activeCharacter.stam = globalGameControls.maxStamina;
			staminaGraphics.SetRedActive(false);
		}
		
		UpdateStaminaGraphics();
	}
	
	public virtual float GetSimpleMeleeSpeedMulti()
	{
		var spdMulti = 1.0f;
		
		switch (inventory.meleeWeaponSlotType) {
			case ItemType.sword:
				spdMulti = 1.5f;
				break;
		}
		
		// A sword starts at 1.5, so with a melee multiplier of 1.2 the result is 1.8; other types
		// use the multiplier alone.
		spdMulti *= GetMeleeSpeedMulti();
		
		return spdMulti;
	}
	
	public virtual float GetMeleeSpeedInSeconds()
	{
		if (!globalGameControls.simpleAttacks) {
			// Seconds to refill stamina from empty: max 100 at speed 50 is 2 seconds.
			return globalGameControls.maxStamina/GetMeleeSpeed();
		}
		else { return armMove.GetSSRuntimeSecondsTotal(-1); }
	}
	
	public virtual String GetMeleeSpeedInWord()
	{
		var returnString = "N/A";
		switch (inventory.meleeWeaponSlotType) {
			case ItemType.sword:
				returnString = "Very Fast";
				break;
			case ItemType.axe:
				// An axe reads Sluggish when the player has tree 5 skill 9; the per-type version
				// below does not check it.
				if (activeCharacter.skills[5].y[9] > 0) {
					returnString = "Sluggish";
				}
				else { returnString = "Medium"; }
				break;
			case ItemType.spear:
				returnString = "Slow";
				break;
			case ItemType.staff:
				returnString = "Fast";
				break;
		}
		
		return returnString;
	}
	
	public virtual String GetMeleeSpeedInWordForType(int type)
	{
		var returnString = "N/A";
		switch (type) {
			case ItemType.sword:
			case ItemType.upgradedSword:
				returnString = "Very Fast";
				break;
			case ItemType.axe:
			case ItemType.upgradedAxe:
				returnString = "Medium";
				break;
			case ItemType.spear:
			case ItemType.upgradedSpear:
				returnString = "Slow";
				break;
			case ItemType.staff:
			case ItemType.wideStaff:
				returnString = "Fast";
				break;
		}
		
		return returnString;
	}
	
	// Returns 1 if type "is faster"; -1 if "is slower"
	public virtual int GetMeleeTypeIsFaster(int type, int than)
	{
		var thanFloat = (float)than;
		var typeFloat = (float)type;
		
		// Only staff is remapped for than; other values of than are compared as their raw ItemType
		// number, while type goes through the rank table below.
		if (thanFloat == ItemType.staff) {	thanFloat = 1.5f;	}
		switch (type) {
			case ItemType.sword:
			case ItemType.upgradedSword:
				typeFloat = 1.0f;
				break;
			case ItemType.axe:
			case ItemType.upgradedAxe:
				typeFloat = 2.0f;
				break;
			case ItemType.spear:
			case ItemType.upgradedSpear:
				typeFloat = 3.0f;
				break;
			case ItemType.staff:
			case ItemType.wideStaff:
				typeFloat = 1.5f;
				break;
		}
		
		// A lower rank is faster: a spear (3.0) against a staff (1.5) returns -1.
		if (typeFloat < thanFloat) {
			return 1;
		}
		else if (typeFloat > thanFloat) {
			return -1;
		}
		
		return 0; // = 0, equal speed
	}
	
	public virtual float GetBasicMeleeDmgMulti()
	{
		// Each of these lookups indexes the per-type tables in GlobalGameControls by the equipped
		// melee type.
		return globalGameControls.basicMeleeDmgMultiByType[armMove.ItemTypeToIndex(inventory.meleeWeaponSlotType)];
	}
	
	public virtual float GetLightSwingDmgMulti()
	{
		return globalGameControls.lightSwingDmgMultis[armMove.ItemTypeToIndex(inventory.meleeWeaponSlotType)];
	}
	
	public virtual float GetLightSwingKnockbackMulti()
	{
		return globalGameControls.lightSwingKnockbackMultis[armMove.ItemTypeToIndex(inventory.meleeWeaponSlotType)];
	}
	
	// settings[0]: 1 = harder than the easiest difficulty, 0 = easy mode
	public virtual void ChangeDifficulty(int[] settings)
	{
		activeCharacter.eZMode = settings[0] == 0;
	}
	
	// walks the player straight ahead for a while (the ending's cutscene)
	public virtual IEnumerator DoWalk(float walkTime)
	{
		var t = 0.0f;
		while (t < walkTime) {
			// Moving through the character controller keeps collisions, and scaling by deltaTime
			// keeps the speed independent of frame rate.
			characterController.Move(player.transform.forward * globalGameControls.walkSpeed * Time.deltaTime);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
	}
	
	// a severed head may burst
	public virtual void MaybeMakeHeadExplode(GameObject head)
	{
		if (UnityEngine.Random.value < headExplodeChance) {
			var exploder = (GameObject)Instantiate(globalGameControls.headExploderPrefab, head.transform.position, head.transform.rotation);
			// Parenting keeps the exploder on the head as it moves.
			exploder.transform.parent = head.transform;
		}
	}
	
}
