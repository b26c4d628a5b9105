/*
 * Serializable skill stage holding per-value base numbers and levelers. GetValue turns them into
 * level-scaled values, and GetDescription substitutes those values into the stage's description
 * text.
 */
using UnityEngine;

[System.Serializable]
public class SkillStage {
	public int minSkillLevel;
	public int maxSkillLevel;
	public float[] baseValues;
	public float[] levelers;
	public bool[] arePercentValues;
	public AnimationCurve curve;
	public IncType incType;
	public bool infinite;
	public TextAsset description;
	public bool[] valuesScaledInDesc;
	public float[] GetValues (int playerSkillLevel) {
		float[] values = null;
		values = new float[	baseValues.Length];
		for (int i = 0; i < values.Length; i++) {
			values[i] = GetValue(playerSkillLevel, i);
		}
		return (values);
	}
	public float GetValue (int playerSkillLevel, int valueNumber) {
		int maxCurveLevel = 10;
		// Level counts from this stage's minimum, starting at 1. For example, minimum 3 and player
		// level 5 give level 3. Below the minimum the result is 0, and unless infinite is set the
		// level is capped at maxSkillLevel.
		int level = playerSkillLevel - minSkillLevel + 1;
		if (playerSkillLevel < minSkillLevel) {
			return (0);
		} else {
			if (!infinite) {
			if (level > maxSkillLevel) level = maxSkillLevel;
			}
			float dmg = 0;
			float unleveledVal = baseValues[valueNumber] * level;
			// With base 2, leveler 1.5 and level 4, Exponential gives 2*4^1.5 = 16, Linear gives
			// 2*4*1.5 = 12 and BasePlusLinear gives 2+1.5*3 = 6.5. Any other type gives 0.
			switch (incType) {
			case IncType.Exponential:
				dmg = baseValues[valueNumber] * Mathf.Pow (level, levelers[valueNumber]);
				break;
			case IncType.Curve:
				// Up to level 10 the curve is sampled at level/10. Beyond that the value grows by
				// 2.5% of base per extra level, so base 20 at level 14 gives 22.
				if (level > maxCurveLevel) {
					dmg = baseValues[valueNumber] + baseValues[valueNumber] * .025f * (level - maxCurveLevel);
				} else {
					dmg = baseValues[valueNumber] * (curve.Evaluate (level/(float)maxCurveLevel));
				}			
				break;
			case IncType.Linear:
				dmg = unleveledVal * levelers[valueNumber];
				break;
			case IncType.BasePlusLinear:
				dmg = baseValues[valueNumber] + (levelers[valueNumber])*(level - 1);
				break;
			default:
				break;
			}
			return (dmg);
		}
		
	}
	/// <summary>
	/// Replaces each §VALi§ token with value i. Percent values are multiplied by 100 and get a %
	/// sign. Other values go through gGC.GetCurveAt when valuesScaledInDesc[i] is set, and an empty
	/// valuesScaledInDesc leaves them all unscaled. The "#.0" format drops a leading zero, so 0.5
	/// prints as .5.
	/// </summary>
	public string GetDescription (int playerSkillLevel, GlobalGameControls gGC) {
		string desc = description.text;
		string val = null;
		if (baseValues.Length > 0) {
		for (int i = 0; i < baseValues.Length; i++) {
				if (arePercentValues[i]) {
					val = (GetValue (playerSkillLevel, i) * 100).ToString("#.0") + "%";
				} else {
					if (valuesScaledInDesc.Length == 0) {
						val = GetValue (playerSkillLevel, i).ToString("#.0");
					} else if (valuesScaledInDesc[i]) {
						val = gGC.GetCurveAt(GetValue (playerSkillLevel, i)).ToString("#.0");
					} else {
						val = GetValue (playerSkillLevel, i).ToString("#.0");
					}
				}
			desc = desc.Replace("§VAL" + i.ToString() + "§", val);
		}
		}
		return (desc);
	}
}
