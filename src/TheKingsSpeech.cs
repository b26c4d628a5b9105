using UnityEngine;
using System.Collections;

// King Bindrick, on his balcony over the boss room: his opening speech (which wakes his champion when it is
// over, unless the player strikes first), his remarks on the fight, and his flight or fall at the end.
public class TheKingsSpeech : MonoBehaviour {
	
	[System.Serializable]
	public class Line {
		public	string		text;
		public	AudioClip	clip;
		public	float		duration = 3.0f;
	}
	
	public	Line[]		openingLinesByRace = new Line[0];	// the greeting, by the player's race index
	public	Line[]		openingLines = new Line[0];
	public	Line[]		rejoiceLines = new Line[0];			// the player takes a hit
	public	Line[]		curseLines = new Line[0];			// the champion gets spiked
	public	Line[]		angryLines = new Line[0];			// the champion rages up
	public	Line[]		cantPushLines = new Line[0];		// the champion will not be pushed
	public	Line[]		leaveBalconyLines = new Line[0];
	public	Line[]		enragedLines = new Line[0];
	public	Line[]		playerDeathLines = new Line[0];
	public	Line[]		avaDisarmedLines = new Line[0];
	public	Line[]		fleeLines = new Line[0];
	public	Line[]		dieLines = new Line[0];
	public	float		maybeChance = 0.5f;
	public	AudioSource	voice;
	public	GUIText		subtitle;
	public	Animator	kingAnimat;
	public	Transform	fallingParent;
	public	int			state;
	
	private	GlobalGameControls	gGC;
	private	bool		openingInterrupted;
	private	bool		silenced;
	private	float		speakingUntil;
	private	int			lineCounter;
	
	public virtual	void	Awake () {
		
		GlobalGameControls.theKingsSpeech = this;
	}
	public virtual	void	Start () {
		
		gGC = (GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls));
	}
	
	public virtual	bool	IsSpeaking () {
		
		return Time.time < speakingUntil;
	}
	public virtual	void	Speak (Line line) {
		
		if (silenced) return;
		lineCounter++;
		voice.Stop();
		voice.PlayOneShot(line.clip);
		subtitle.text = line.text;
		subtitle.gameObject.SetActive(true);
		speakingUntil = Time.time + line.duration;
		StartCoroutine(HideSubtitleAfter(lineCounter, line.duration));
	}
	public virtual	IEnumerator	HideSubtitleAfter (int counter, float seconds) {
		
		yield return new WaitForSeconds(seconds);
		if (counter == lineCounter) subtitle.gameObject.SetActive(false);
	}
	public virtual	void	SayOneOf (Line[] lines) {
		
		if (lines.Length == 0) return;
		Speak(lines[Random.Range(0, lines.Length)]);
	}
	public virtual	void	MaybeSayOneOf (Line[] lines) {
		
		if (IsSpeaking()) return;
		if (Random.value >= maybeChance) return;
		SayOneOf(lines);
	}
	
	public virtual	IEnumerator	SayOpening (int raceIndex) {
		
		openingInterrupted = false;
		if (raceIndex < openingLinesByRace.Length) {
			Speak(openingLinesByRace[raceIndex]);
			yield return new WaitForSeconds(openingLinesByRace[raceIndex].duration);
		}
		for (int i = 0; i < openingLines.Length && !openingInterrupted; i++) {
			Speak(openingLines[i]);
			yield return new WaitForSeconds(openingLines[i].duration);
		}
		if (!openingInterrupted) gGC.WakeUpBoss(false);
	}
	public virtual	void	InterruptOpening () {
		
		openingInterrupted = true;
		voice.Stop();
		subtitle.gameObject.SetActive(false);
		speakingUntil = 0.0f;
	}
	public virtual	void	ReparentToFalling () {
		
		transform.parent = fallingParent;
	}
	public virtual	void	SwitchState (int newState) {
		
		state = newState;
		kingAnimat.SetInteger("state", newState);
	}
	public virtual	void	MaybeRejoice () {
		
		MaybeSayOneOf(rejoiceLines);
	}
	public virtual	void	MaybeCurse () {
		
		MaybeSayOneOf(curseLines);
	}
	public virtual	void	MaybeSayAngry () {
		
		MaybeSayOneOf(angryLines);
	}
	public virtual	void	MaybeSayCantPush () {
		
		MaybeSayOneOf(cantPushLines);
	}
	public virtual	void	MaybeSayLeaveBalconyAlone () {
		
		MaybeSayOneOf(leaveBalconyLines);
	}
	public virtual	void	SayNowEnraged () {
		
		SayOneOf(enragedLines);
	}
	public virtual	IEnumerator	SayPlayerDeath () {
		
		yield return new WaitForSeconds(1.0f);
		SayOneOf(playerDeathLines);
	}
	public virtual	IEnumerator	SayAvaDisarmed () {
		
		yield return new WaitForSeconds(0.5f);
		SayOneOf(avaDisarmedLines);
	}
	public virtual	IEnumerator	Flee () {
		
		SayOneOf(fleeLines);
		kingAnimat.SetTrigger("Flee");
		silenced = true;
		yield return new WaitForSeconds(3.0f);
		subtitle.gameObject.SetActive(false);
	}
	public virtual	IEnumerator	Die () {
		
		SayOneOf(dieLines);
		kingAnimat.SetTrigger("Die");
		silenced = true;
		yield return new WaitForSeconds(3.0f);
		subtitle.gameObject.SetActive(false);
	}
}
