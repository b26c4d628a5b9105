// What a story flag (TutorialFlag) does when the player activates it.
[System.Serializable]
public enum SFString
{
	/// <summary>
	/// Unity serializes enums by value, so add new flags rather than reorder.
	/// </summary>
	TF_StartSecretMusic,
}
