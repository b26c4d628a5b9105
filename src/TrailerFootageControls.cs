/*
 * Hides the cursor at start. Pressing F1 fires the StartEALaunchTrailer animator trigger and stops
 * then replays both audio sources so they start together.
 */
using UnityEngine;

[System.Serializable]
public class TrailerFootageControls : MonoBehaviour {

	public Animator anim;
	public AudioSource questFaceAudio;
	public AudioSource testMusiAudio;
	public void Start () {
		Screen.showCursor = false;
	}
	public void Update () {
		if (Input.GetKeyDown(KeyCode.F1))
		{
			anim.SetTrigger("StartEALaunchTrailer");
			questFaceAudio.Stop();
			questFaceAudio.Play();
			testMusiAudio.Stop();
			testMusiAudio.Play();
		}
	}
}
