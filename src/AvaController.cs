using UnityEngine;
using System.Collections;

// Ava, the Amazon queen, in the ending: her voice.
[System.Serializable]
public class AvaController : MonoBehaviour {
	public AudioSource voice;
	public AudioClip hello;
	
	public virtual void Awake () {
		GlobalGameControls.avaController = this;
	}
	
	/// <summary>
	/// This waits out the clip's length, so a caller yielding on it resumes when the greeting ends.
	/// </summary>
	public virtual IEnumerator SayHello () {
		voice.PlayOneShot(hello);
		yield return new WaitForSeconds(hello.length);
	}
}
