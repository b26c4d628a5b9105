/*
 * Coroutines on the character that play out timed gameplay effects frame by frame: a challenge
 * timer, the Jellyman transformation, level-up sequences, poison, invulnerability and firewalking
 * timers, a stamina supercharge, thorns retaliation and heal-over-time. Each is meant to run under
 * StartCoroutine, and most count a timer with Time.deltaTime after yielding WaitForEndOfFrame.
 * They share fields with the rest of the class: flags such as challengeWon, poisoned, antidoted,
 * stamSupercharged and doingThornsFX, which can end or shape a running loop, and stacking counters
 * on activeCharacter. Skill values are read late-bound from skillArrays through RuntimeServices
 * and UnityRuntimeServices.
 */
using Boo.Lang.Runtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

	public partial class CharacterData : MonoBehaviour
	{
		public IEnumerator ChallengeTimeRoutine(float challengeTimeLeft)
		{
			// Cleared first so that a win left over from an earlier challenge cannot end this one.
			// Setting challengeWon to true during the wait stops the loop early.
			challengeWon = false;
			float challengePassedTime = 0;
			while (challengePassedTime < challengeTimeLeft)
			{
				if (challengeWon)
				{
					break;
				}
				yield return new WaitForEndOfFrame();
				challengePassedTime += Time.deltaTime;
			}
			// Checked again after the loop, so a win set during the final frame before time runs
			// out still completes the quest.
			if (challengeWon)
			{
				CompleteQuest();
			}
		}

		public IEnumerator JellymanTransformRoutine()
		{
			// The old race and colour are saved into the notActual fields before they are
			// overwritten below.
			activeCharacter.notActualRaceIndex = activeCharacter.raceIndex;
			activeCharacter.notActualColorIndex = activeCharacter.colorIndex;
			jellymanTransformScreenFX.SetActive(true);
			jellymanTransformAnimat.SetTrigger("DoEet");
			float thisTime = 0;
			while (thisTime < 1.5f)
			{
				yield return new WaitForEndOfFrame();
				thisTime += Time.deltaTime;
			}
			// The race swap happens 1.5 seconds into the effect, and the screen effect stays on
			// for 1.7 seconds more, about 3.2 seconds in all.
			globalGameControls.UnlockRace(RaceIndex.Jellyman);
			activeCharacter.raceIndex = 3;
			activeCharacter.colorIndex = 0;
			activeCharacter.race = races[3];
			SetRandomRacial();
			ApplyCharacterGraphics();
			thisTime = 0;
			while (thisTime < 1.7f)
			{
				yield return new WaitForEndOfFrame();
				thisTime += Time.deltaTime;
			}
			jellymanTransformScreenFX.SetActive(false);
		}

		public IEnumerator XPForLevelUpRoutine(int thisMany)
		{
			print("leveling up this many times: " + thisMany);

			// Calls LevelUp once per level with one second between calls, so 3 gives three
			// level-ups over about three seconds. Zero or a negative count does nothing.
			for (int jx = 0; jx < thisMany; jx++)
			{
				LevelUp();
				yield return new WaitForSeconds(1f);
			}
		}

		public IEnumerator LevelUpRoutine(int attPoints)
		{
			// Resetting before setting clears any trigger that is still pending, so the animation
			// starts only once.
			lvlUpGfxAnim.ResetTrigger("Do");
			lvlUpGfxAnim.SetTrigger("Do");
			yield return new WaitForSeconds(0.1f);
			lvlUpGfxParticles = (GameObject)Instantiate(lvlUpGfxParticlesPrefab, handscamTransform.position, handscamTransform.rotation);
			// The particles are parented to handscamTransform so they follow it, then moved to a
			// fixed local z.
			lvlUpGfxParticles.transform.parent = handscamTransform;
			Vector3 particlesPosition = lvlUpGfxParticles.transform.localPosition;
			particlesPosition.z = 0.2394485f;
			lvlUpGfxParticles.transform.localPosition = particlesPosition;
			yield return new WaitForSeconds(1.4f);
			UnityRuntimeServices.Invoke(keyboardInterface, "ShowPopUp", new object[]
			{
				4,
				string.Empty,
				new Vector2((float)attPoints, 0f),
				false
			}, typeof(MonoBehaviour));
			UpdateHUDPointsToSpend();
			globalGameControls.AddHint(14);
			// A random skill is awarded only on levels that are multiples of the interval. With an
			// interval of 5, that means levels 5, 10 and so on. The pushed vector stores the
			// skill's two indices with the level in z.
			if (activeCharacter.level % globalGameControls.skillRewardForLevelInterval == 0)
			{
				Vector2 awardedSkill = AwardRandomSkill(false);
				activeCharacter.skillsGainedByLevel.Push(new Vector3(awardedSkill.x, awardedSkill.y, (float)activeCharacter.level));
				globalGameControls.AddHint(15);
			}
			yield return new WaitForSeconds(1f);
			// The particles are destroyed about 2.5 seconds after the routine starts (0.1 + 1.4 +
			// 1).
			Destroy(lvlUpGfxParticles);
		}

		public IEnumerator PoisonPlayerRoutine()
		{
			antidoted = false;
			poisoned = true;
			float maxHP = GetMaxHP();
			// If AddHP applies the signed amount, HP lands at maxHP × (1 − multiplier). For
			// example, with maxHP 100, hP 80 and a multiplier of 0.5, the removed amount is 50 −
			// 20 = 30, leaving 50. If HP is already lower, the amount is negative and HP rises to
			// that level instead.
			float poisonHPRemoved = maxHP * GetPoisonedHPRemovalMulti() - (maxHP - activeCharacter.hP);
			AddHP(-poisonHPRemoved, true);
			PlayTakeDmgSound();
			DoTakeDmgProcs();
			globalGameControls.vocalsAudioSource.PlayOneShot(globalGameControls.sounds.poisonPlayer);
			poisonAudioLoop.gameObject.SetActive(true);
			poisonAudioLoop.Play();
			StartScreenFXPoison();
			float poisonedTime = GetPoisonedTime();
			float poisonHPDrainSpeed = poisonHPRemoved / poisonedTime;
			float poisonedHurt = 0f;
			float thisTime = 0f;
			// Over poisonedTime, HP moves back by the removed amount at a constant rate, capped at
			// max HP. poisonedHurt sums what has been returned so far. Clearing poisoned ends the
			// loop early.
			while (thisTime < poisonedTime)
			{
				float hpThisFrame = poisonHPDrainSpeed * Time.deltaTime;
				activeCharacter.hP += hpThisFrame;
				if (activeCharacter.hP > GetMaxHP())
				{
					activeCharacter.hP = GetMaxHP();
				}
				UpdateHPGraphics();
				// Pitch rises linearly from 0.5 to 1.3 over the poison.
				poisonAudioLoop.pitch = 0.5f + 0.8f * (thisTime / poisonedTime);
				poisonedHurt += hpThisFrame;
				if (!poisoned)
				{
					break;
				}
				yield return new WaitForEndOfFrame();
				thisTime += Time.deltaTime;
			}
			UnpoisonPlayer();
			// An antidote returns the rest at once. For example, with 30 removed over 10 seconds
			// and an antidote at 4 seconds, about 12 has come back and 18 is added.
			if (antidoted)
			{
				AddHP(poisonHPRemoved - poisonedHurt, true);
			}
		}

		public IEnumerator InvulnerableRoutine(float duration)
		{
			// Durations stack. Only the first running routine, guarded by isInvulnerable, swaps
			// the materials and counts down. Later calls only extend the total and reset the bar.
			activeCharacter.invulnerable += duration;
			float startTime = activeCharacter.invulnerable;
			invulBar.transform.localPosition = (new Vector3(invulBar.transform.localPosition.x, 0f, invulBar.transform.localPosition.z));
			SetInvulEffectsActive(true);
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
					Vector3 barPosition = invulBar.transform.localPosition;
					// Each frame the bar moves down invulBarLength × deltaTime / startTime, so it
					// covers its full length in startTime seconds. For example, with 2 seconds and
					// 0.02-second frames, it moves 1/100 of its length per frame.
					barPosition.y = barPosition.y - invulBarLength / (startTime / Time.deltaTime);
					invulBar.transform.localPosition = barPosition;
					yield return new WaitForEndOfFrame();
				}
				// The last frame can overshoot below zero, so the counter is clamped back to 0
				// before the normal graphics are restored.
				if (!(activeCharacter.invulnerable >= 0f))
				{
					activeCharacter.invulnerable = 0;
				}
				isInvulnerable = false;
				SetInvulEffectsActive(false);
				ApplyCharacterGraphics();
			}
		}

		public IEnumerator FirewalkingRoutine(float duration)
		{
			// The text and sound play on every call, including calls that only extend a running
			// firewalk.
			activeCharacter.firewalking += duration;
			float startTime = activeCharacter.firewalking;
			Vector3 screenPoint = default(Vector3);
			screenPoint.x = 0.5f;
			screenPoint.y = 0.5f;
			screenPoint = Camera.main.ViewportToScreenPoint(screenPoint);
			UnityRuntimeServices.Invoke(messageText, "SpawnRisingText", new object[]
			{
				new Vector2(screenPoint.x, screenPoint.y),
				"FLAMEWALKING",
				3,
				false,
				100
			}, typeof(MonoBehaviour));
			PlayStartFirewalkingSound();
			if (!isFirewalking)
			{
				isFirewalking = true;
				while (activeCharacter.firewalking > 0)
				{
					// The countdown pauses while in-game controls are off.
					if (GlobalGameControls.inGameControls)
					{
						activeCharacter.firewalking -= Time.deltaTime;
					}
					yield return new WaitForEndOfFrame();
				}
				if (!(activeCharacter.firewalking >= 0f))
				{
					activeCharacter.firewalking = 0;
				}
				isFirewalking = false;
			}
		}

		public IEnumerator TimeElapsedSupercharged()
		{
			float waitForElapsed;
			// The duration comes from skill 3 of tree 0, from simpleStages[0] or stages[2]
			// depending on the attack mode, looked up at the character's level in that skill.
			if (globalGameControls.simpleAttacks)
			{
				waitForElapsed = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 0 }), "skills", new object[] { 3 }), "simpleStages", new object[] { 0 }), "GetValue", new object[]
				{
					activeCharacter.skills[0].y[3],
					1
				}, typeof(MonoBehaviour)));
			}
			else
			{
				waitForElapsed = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 0 }), "skills", new object[] { 3 }), "stages", new object[] { 2 }), "GetValue", new object[]
				{
					activeCharacter.skills[0].y[3],
					1
				}, typeof(MonoBehaviour)));
			}
			stamSupercharged = true;
			UnityRuntimeServices.Invoke(staminaGraphics, "SetColor", new object[]
			{
				activeCharacter.stam == globalGameControls.maxStamina
			}, typeof(MonoBehaviour));
			// Plays the particle system at the weapon index returned by armMove.
			chargedWeaponParticles[RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(armMove, "GetWTIndex", new object[0], typeof(MonoBehaviour)))].Play();
			float thisTime = 0f;
			while (thisTime < waitForElapsed && stamSupercharged)
			{
				// Time counts only while controls are active and stamina is full. Clearing
				// stamSupercharged ends the loop early.
				if (GlobalGameControls.inGameControls && activeCharacter.stam == globalGameControls.maxStamina)
				{
					thisTime += Time.deltaTime;
				}
				yield return new WaitForEndOfFrame();
			}
			StopChargedWeaponParticles();
			UnityRuntimeServices.Invoke(staminaGraphics, "SetColor", new object[]
			{
				activeCharacter.stam == globalGameControls.maxStamina
			}, typeof(MonoBehaviour));
			stamSupercharged = false;
		}

		public IEnumerator DoThornsFX(EnemyGeneralBehaviour eGB, float dmg)
		{
			if (!(eGB == null))
			{
				// Nothing happens unless the thorns skill has a nonzero level.
				if (activeCharacter.skills[5].y[2] != 0)
				{
					bool doingFXBefore = doingThornsFX;
					doingThornsFX = true;
					// Only the call that found no effect running shows the effect and later hides
					// it. Overlapping calls still deal damage.
					if (!doingFXBefore)
					{
						thornsFXGO.SetActive(true);
						thornsAnimat.SetTrigger("DoEet");
					}
					float dMG = dmg;
					dMG = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", dMG, UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 5 }), "skills", new object[] { 2 }), "stages", new object[] { 0 }), "GetValue", new object[]
					{
						activeCharacter.skills[5].y[2],
						0
					}, typeof(MonoBehaviour))));
					// Damage is dmg × the thorns stage value. If the tree 1 skill 1 level meets
					// that stage's minimum, the damage is also multiplied by 1 + that stage's
					// value. For example, 20 × 0.5 gives 10, and × 1.2 gives 12.
					if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", activeCharacter.skills[1].y[1], UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 1 }), "skills", new object[] { 1 }), "stages", new object[] { 1 }), "minSkillLevel"))))
					{
						dMG = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", dMG, RuntimeServices.InvokeBinaryOperator("op_Addition", 1, UnityRuntimeServices.Invoke(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(skillArrays, "trees", new object[] { 1 }), "skills", new object[] { 1 }), "stages", new object[] { 1 }), "GetValue", new object[]
						{
							activeCharacter.skills[1].y[1],
							0
						}, typeof(MonoBehaviour)))));
					}
					eGB.TakeThornDmg(dMG);
					if (!doingFXBefore)
					{
						for (var i = 0f; i < 0.5f; i += Time.deltaTime)
						{
							yield return new WaitForEndOfFrame();
						}
						thornsFXGO.SetActive(false);
						doingThornsFX = false;
					}
				}
			}
		}

		public IEnumerator HealOverTimeRoutine(float hP, float mP, float time)
		{
			// hOTsRunning counts heals that are in progress. It is decremented when the loop ends.
			hOTsRunning++;
			StartCoroutine_Auto(StartHOTTextStuff());
			float hpIncBy = hP;
			float mpIncBy = mP;
			float hpPerFrame = 0.0f;
			float mpPerFrame = 0.0f;
			float elapsedTime = 0;
			// The heal stops when time is up or HP reaches 0. A time of 0 skips the loop.
			while (elapsedTime < time && activeCharacter.hP > 0f)
			{
				// Each frame adds amount × deltaTime / time. For example, 30 HP over 3 seconds
				// with 0.02-second frames adds 0.2 per frame.
				hpPerFrame = hpIncBy * (Time.deltaTime / time);
				mpPerFrame = mpIncBy * (Time.deltaTime / time);
				activeCharacter.hP = Mathf.Min(activeCharacter.hP + hpPerFrame, GetMaxHP());
				// HP is clamped to at least 1 and MP to at least 0, so a negative amount cannot
				// empty either.
				activeCharacter.hP = Mathf.Max(activeCharacter.hP, 1);
				activeCharacter.mP = Mathf.Min(activeCharacter.mP + mpPerFrame, GetMaxMP());
				activeCharacter.mP = Mathf.Max(activeCharacter.mP, 0);
				UpdateHPGraphics();
				UpdateMPGraphics();
				// These running totals feed the heal text started above.
				textValueHP += hpPerFrame;
				textValueMP += mpPerFrame;
				yield return new WaitForEndOfFrame();
				elapsedTime += Time.deltaTime;
			}
			hOTsRunning--;
		}
	}
