using UnityEngine;

// The floor's main exit. GlobalGameControls finds it by name (GetComponent("MainExit")) and sets
// `activated` off while the simple exit screen is up.
[System.Serializable]
public class MainExit : MonoBehaviour {
	/// <summary>
	/// Only stored here; this class never reads or changes the flag itself.
	/// </summary>
	public bool activated;
}
