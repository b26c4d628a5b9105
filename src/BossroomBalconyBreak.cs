using UnityEngine;
using System.Collections;

// The balcony the king watches the fight from: once the boss room has been shaken hard enough it breaks,
// the king falls with it and the pieces come down.
public class BossroomBalconyBreak : MonoBehaviour {
	
	public	GameObject		intactBalcony;
	public	GameObject		brokenBalcony;
	public	Rigidbody[]		fallingPieces = new Rigidbody[0];
	public	AudioSource		breakAudio;
	public	float			crackTime = 0.5f;
	private	bool			broken;
	
	public virtual	void	Awake () {
		
		GlobalGameControls.bossroomBalconyBreak = this;
	}
	public virtual	IEnumerator	Break () {
		
		// The balcony breaks once. Later calls end at once.
		if (broken) yield break;
		broken = true;
		GlobalGameControls	gGC = (GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls));
		breakAudio.Play();
		gGC.characterData.DoScreenShake();
		// The swap waits crackTime, so the sound and shake come before the pieces change.
		yield return new WaitForSeconds(crackTime);
		intactBalcony.SetActive(false);
		brokenBalcony.SetActive(true);
		gGC.ReparentKingsSpeechToFalling();
		for (int i = 0; i < fallingPieces.Length; i++) {
			// The pieces stay kinematic until now. Both flags are switched so gravity takes them.
			fallingPieces[i].isKinematic = false;
			fallingPieces[i].useGravity = true;
		}
	}
}
