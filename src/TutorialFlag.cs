using UnityEngine;

// A story/tutorial flag placed in the world by KeyboardInterface.SpawnStoryFlag: it carries a text and
// what it does when activated; canActivateFromOutsideRange lets the player use it from any distance.
[System.Serializable]
public class TutorialFlag : MonoBehaviour {
	public string text;
	public SFString function;
	public bool canActivateFromOutsideRange;
}
