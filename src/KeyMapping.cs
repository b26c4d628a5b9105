/*
 * Holds the interact, movement, sprint and jump keys as static KeyCode fields, so any script can
 * read the shared bindings through the class without a component instance.
 */
using UnityEngine;

[System.Serializable]
public class KeyMapping : MonoBehaviour {
	
	[System.NonSerialized]
	public static KeyCode keyInteract = KeyCode.E;
	[System.NonSerialized]
	public static KeyCode keyForward = KeyCode.W;
	[System.NonSerialized]
	public static KeyCode keyBackward = KeyCode.S;
	[System.NonSerialized]
	public static KeyCode keyLeft = KeyCode.A;
	[System.NonSerialized]
	public static KeyCode keyRight = KeyCode.D;
	[System.NonSerialized]
	public static KeyCode keySprint = KeyCode.RightShift;
	[System.NonSerialized]
	public static KeyCode keyJump = KeyCode.Space;
	
	public virtual void LoadKeys ()
	{
	}

	public virtual void RevertToDefaultKeys ()
	{
	}
}
