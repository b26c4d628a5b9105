using UnityEngine;

// The skillbook's skill buttons: once the skill arrays are loaded, SetDo pairs every skill's icon
// with its tree and skill index, so that a clicked icon gives back the skill it stands for.
[System.Serializable]
public class SkillButtonHandler : MonoBehaviour {
	public SkillArrays skillArrays;
	private UnityScript.Lang.Array buttons = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array buttonSkills = new UnityScript.Lang.Array();
	
	public virtual void SetSkillArrays (SkillArrays sA) {
		skillArrays = sA;
	}
	
	public virtual void SetDo () {
		// Both lists are cleared first, so calling SetDo again after new arrays leaves no stale
		// pairs.
		buttons.Clear();
		buttonSkills.Clear();
		for (int t = 0; t < skillArrays.trees.Length; t++) {
			for (int s = 0; s < skillArrays.trees[t].skills.Length; s++) {
				// Skills without an icon get no button, so a button's position says nothing about
				// its skill. The stored Vector2 keeps the real tree and skill.
				if (skillArrays.trees[t].skills[s].icon) {
					buttons.Push(skillArrays.trees[t].skills[s].icon);
					buttonSkills.Push(new Vector2(t, s));
				}
			}
		}
	}
	
	public virtual Vector2 GetSkillOfButton (GameObject button) {
		for (int i = 0; i < buttons.length; i++) {
			if ((GameObject)buttons[i] == button) return (Vector2)buttonSkills[i];
		}
		// (-1, -1) means the object is no registered button; callers must check for it before
		// indexing.
		return new Vector2(-1, -1);
	}
}
