using UnityEngine;

// The quest face: the floor type's traps[8], which WorldFunctions sets in a dead end of a quest floor (its
// floor's questAndState.y is 1 until the quest given there is done: CharacterData.CompleteQuest sets 3).
// Used (an InteractionHandler calls Interact), it gives the player a quest (CharacterData.AcquireQuest), which
// refuses while he has one. The face's own script is not in the source; this is written from what it calls.
[System.Serializable]
public class QuestFace : MonoBehaviour
{
	public virtual void Interact()
	{
		// Any state other than 1 returns before the lookup, so a used face does nothing once its
		// quest is done.
		if (WorldFunctions.activeFloor.questAndState.y != 1) return;
		((CharacterData)GameObject.Find("GlobalFunctions").GetComponent(typeof(CharacterData))).AcquireQuest();
	}
}
