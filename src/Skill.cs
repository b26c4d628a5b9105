/*
 * Serializable skill definition whose stages unlock by skill level. When hasSimpleVersion is set
 * and simple attacks are requested, simpleStages replaces stages.
 */
using UnityEngine;

[System.Serializable]
public class Skill {
	public string name;
	public TextAsset detailDescription;
	public SkillStage[] stages;
	public SkillStage[] simpleStages;
	public int minPlayerLevel;
	public int maxSkillLevel;
	public bool infinite;
	public Texture2D[] iconTextures;
	public bool active;
	public int[] requiredSkills;
	public GameObjects[] pathsToRequiredSkills;
	public GameObject icon;
	public float cooldown;
	public bool hasSimpleVersion;
	public bool isNewType;
	public int category;
	public int[] forbiddenTypes;

	/// <summary>
	/// Returns the index of every stage whose minSkillLevel is at or below the level, in array
	/// order. For example, minimums 1, 3, 6 at level 4 give [0, 1].
	/// </summary>
	public int[] GetAvailableStages (int playerSkillLevel, bool simpleAttacks) {
		UnityScript.Lang.Array stagesAvailable = new UnityScript.Lang.Array ();
		SkillStage[] stageSet = stages;
		if (hasSimpleVersion) {
			if (simpleAttacks) stageSet = simpleStages;
		}
		for (int i = 0; i < stageSet.Length; i++) {
		 if (playerSkillLevel >= stageSet [i].minSkillLevel) {
				stagesAvailable.Push (i);
			}
		}
		int[] availableStagesAsInts = new int[stagesAvailable.length];
		for (int i = 0; i < stagesAvailable.length; i++) {
			availableStagesAsInts[i] = (int)stagesAvailable[i];
		}
		return (availableStagesAsInts);
	}
	/// <summary>
	/// Returns the last qualifying index, or 0 when none qualifies or the set is empty, so a result
	/// of 0 does not prove stage 0 is unlocked. For example, minimums 1, 3, 6 at level 4 give 1.
	/// </summary>
	public int GetHighestStage (int playerSkillLevel, bool simpleAttacks) {
		int availableStage = 0;
		SkillStage[] stageSet = stages;
		if (hasSimpleVersion) {
			if (simpleAttacks) stageSet = simpleStages;
		}
		for (int i = 0; i < stageSet.Length; i++) {
			if (stageSet[i].minSkillLevel <= playerSkillLevel) {
				availableStage = i;
			}
		}
		return (availableStage);
	}
}
