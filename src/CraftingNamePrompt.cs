/*
 * Each GUI pass, draws an editable text box at the screen position of a world transform and keeps
 * its text in a shared static field.
 */
using UnityEngine;

[System.Serializable]
public class CraftingNamePrompt : MonoBehaviour
{
	
	public GUISkin skin;
	public Transform textInset;
	public Camera hUDCam;
	private Vector3 position;
	[System.NonSerialized]
	public static string itemName = "Something Something of the Something";
	
	public void OnGUI () {
		GUI.skin = skin;
		position = hUDCam.WorldToScreenPoint(textInset.position);
		// Screen points count y from the bottom and GUI rects from the top, so y is flipped;
		// typing is capped at 60 characters.
		itemName = GUI.TextArea(new Rect(position.x, Screen.height - position.y, 300,100), itemName, 60);
	}
	
}
