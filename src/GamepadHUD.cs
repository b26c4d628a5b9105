using UnityEngine;

// The selection cursor of the HUD in gamepad mode: one of `selectables` is selected and the marker
// stands on it.
[System.Serializable]
public class GamepadHUD : MonoBehaviour {
	public GameObject[] selectables;
	public int defaultSelection;
	public int selection;
	public Transform selectionMarker;
	
	/// <summary>
	/// Moves the marker onto selectables[defaultSelection] at once. defaultSelection must be in
	/// range.
	/// </summary>
	public virtual void SetSelectionToDefault () {
		selection = defaultSelection;
		selectionMarker.position = selectables[selection].transform.position;
	}
}
