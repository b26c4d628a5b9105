/*
 * Batches heal-over-time numbers into periodic floating text and applies delayed spike, acid or
 * lava damage. HOTTextStuff reads textValueHP and textValueMP while hOTsRunning is above zero,
 * shows them about every 1.2 seconds, and zeroes them after each display. The hazard coroutines
 * play a sound, wait 0.15 seconds, then pass curve-scaled damage to TakeDmg.
 */
using UnityEngine;
using System.Collections;

public partial class CharacterData : MonoBehaviour {

	public IEnumerator HOTTextStuff () {
		// The running flag makes a second start return at once, so only one text loop shows the
		// accumulated totals at a time.
		if (hOTTextStuffRunning) yield break;
		hOTTextStuffRunning = true;
		float t = 0;
		// Positions are captured once, so every number in this run appears at the same screen
		// spots.
		Vector3 hpTextPos = GetTextScreenPosHP ();
		Vector3 mpTextPos = GetTextScreenPosMP ();
		string text = "";
		float totalTime = 0;
		// Stops when no heal-over-time is running or after 60 seconds, whichever comes first.
		while (hOTsRunning > 0 && totalTime < 60f) {
			// Periodic display: a positive HP total gets a plus sign, for example 4 shows as
			// "+4.0", and zero or negative totals are shown as they are. MP shows only when
			// positive.
			if (t > 1.2f) {
				if (textValueHP > 0) {
					text = "+" + textValueHP.ToString ("#0.0");
				} else {
					text = textValueHP.ToString ("#0.0");
				}
				messageText.SpawnRisingText (new Vector2 (hpTextPos.x, hpTextPos.y), text, 1, false, 100);
				if (textValueMP > 0) {
					text = "+" + textValueMP.ToString ("#0.0");
					messageText.SpawnRisingText (new Vector2 (mpTextPos.x, mpTextPos.y), text, 2, false, 100);
				}
				t = 0;
				textValueHP = 0;
				textValueMP = 0;
			}
			t += Time.deltaTime;
			totalTime += Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		// The final display after the loop skips a zero HP total, unlike the periodic one.
		if (textValueHP > 0) {
			text = "+" + textValueHP.ToString ("#0.0");
			messageText.SpawnRisingText (new Vector2 (hpTextPos.x, hpTextPos.y), text, 1, false, 100);
		} else if (textValueHP < 0) {
			text = textValueHP.ToString ("#0.0");
			messageText.SpawnRisingText (new Vector2 (hpTextPos.x, hpTextPos.y), text, 1, false, 100);
		}
		if (textValueMP > 0) {
			text = "+" + textValueMP.ToString ("#0.0");
			messageText.SpawnRisingText (new Vector2 (mpTextPos.x, mpTextPos.y), text, 2, false, 100);
		}
		textValueHP = 0;
		textValueMP = 0;
		hOTTextStuffRunning = false;
	}

	public IEnumerator SpikeDmg () {
		PlaySpikeSound ();
		yield return new WaitForSeconds (0.15f);
		// Only spike damage is scaled by eZModeDiffSupermulti in easy mode. Acid and lava damage
		// have no such scaling.
		float dmg = globalGameControls.GetCurveAt (globalGameControls.basePlayerFloorSpikeDmg);
		if (activeCharacter.eZMode) {
			dmg *= globalGameControls.eZModeDiffSupermulti;
		}
		TakeDmg (dmg, false, 0);
	}

	public IEnumerator AcidDmg () {
		PlayAcidSound ();
		yield return new WaitForSeconds (0.15f);
		float dmg;
		if (lavaHurtingInstead) {
			dmg = globalGameControls.GetCurveAt (globalGameControls.basePlayerLavaDmg);
		} else {
			dmg = globalGameControls.GetCurveAt (globalGameControls.basePlayerAcidDmg);
		}
		TakeDmg (dmg, false, 0);
	}
}
