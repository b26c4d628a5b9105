/*
 * Runs a queue of hint indexes. AddHint appends an index and, when no hint is flagged as showing,
 * ShowHint displays the front entry. A StartTimer coroutine then waits for the hint's lifetime, a
 * key press for AnyKey hints, or the breakHint flag. It then calls HideHint, which drops the front
 * entry and shows the next one. The hintShowingNow, breakHint and showHints flags live on the
 * GlobalGameControls component, and the current hint is kept in the static activeHint.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

/// <summary>
/// Ways a shown hint can end early. Only AnyKey and Swing are checked in this class; other values
/// end by lifetime or by breakHint.
/// </summary>
public enum HintBreak {
    ES,
    Swing,
    Bombable,
    Pickup,
    AnyKey,
    StartParry,
    Equip,
}

[System.Serializable]
public class Hint
{
    public string name;
    public TextAsset textAsset;
    public HintBreak breakType;
    public float lifetime;
    public UnityEngine.GameObject[] extraGOs;
	
}

[System.Serializable]
public class Hints : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject hintTextAll;
	public UnityEngine.GUIText hintText;
	public UnityEngine.GameObject backing;
	public UnityEngine.GameObject globalFunctions;
	private UnityEngine.Component globalGameControls;
	private UnityEngine.Component keyboardInterface;
	public UnityEngine.Transform playerTransform;
	public Hint[] hints;
	[System.NonSerialized]
	public static Hint activeHint;
	/// <summary>
	/// Pending indexes into hints. Entry 0 is the hint on screen, and it is removed only in
	/// HideHint.
	/// </summary>
	private UnityScript.Lang.Array hintList;
	private int swingsToBreak = 3;
	private int currentSwings;
	public UnityEngine.GameObject sackSmackExtraThing;
	
	public void Awake () {
		globalGameControls = globalFunctions.GetComponent(typeof(GlobalGameControls));
		keyboardInterface = GetComponent(typeof(KeyboardInterface));
		hintList = new UnityScript.Lang.Array();
	}
	
	public void  ActivateSackSmackExtraThing () {
		sackSmackExtraThing.SetActive(true);
	}
	
	public void  DeactivateSSET () {
		sackSmackExtraThing.SetActive(false);
		UnityScript.Lang.UnityRuntimeServices.Invoke(globalGameControls, "SetHintSeenSackSmackExtra", new object[0], typeof(UnityEngine.MonoBehaviour));
	}
	
	public void SetSSETInactive () {
		sackSmackExtraThing.SetActive(false);
	}

	/// <summary>
	/// With showHints off, nothing is shown and the queue is kept, so the next AddHint tries again
	/// from the oldest entry.
	/// </summary>
	public void  ShowHint () {
		object showHints = UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "showHints");
		if(Boo.Lang.Runtime.RuntimeServices.ToBool(showHints)) {
			activeHint = hints[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(hintList[0])];
			currentSwings = 0;
			Boo.Lang.Runtime.RuntimeServices.SetProperty(globalGameControls, "hintShowingNow", true);
			hintTextAll.SetActive(true);
			backing.SetActive(true);
			hintText.text = activeHint.textAsset.text;
			UnityScript.Lang.UnityRuntimeServices.Invoke(keyboardInterface, "JiggleObject", new object[] { backing }, typeof(UnityEngine.MonoBehaviour));
			for (int i=0; i < activeHint.extraGOs.Length; i++) {
				activeHint.extraGOs[i].SetActive(true);
			}
			// If lifetime is 0 or less, the timer loop never runs and HideHint is called before
			// this method returns.
			StartCoroutine_Auto(StartTimer());
		}
	}
	
	/// <summary>
	/// Must only run after ShowHint has displayed entry 0, because it reads activeHint and
	/// hintList[0].
	/// </summary>
	public void HideHint () {
		Boo.Lang.Runtime.RuntimeServices.SetProperty(globalGameControls, "hintShowingNow", false);
		hintTextAll.SetActive(false);
		backing.SetActive(false);
		
		for (int i=0; i < activeHint.extraGOs.Length; i++) {
			activeHint.extraGOs[i].SetActive(false);
		}
		
		// This check comes before Shift, so it tests the index of the hint that was just hidden.
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(hintList[0], 17))
			UnityScript.Lang.UnityRuntimeServices.Invoke(globalGameControls, "ActivateSackSmackExtraHint", new object[0], typeof(UnityEngine.MonoBehaviour));
		
		hintList.Shift();
		// Chains straight into the next queued hint, so hintShowingNow turns true again at once.
		if(hintList.length>0)
			this.ShowHint();
	}
	
	public void AddHint (int hintIndex) {
		hintList.Push(hintIndex);
		object hintShowingNow = UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "hintShowingNow");
		if(!Boo.Lang.Runtime.RuntimeServices.ToBool(hintShowingNow)) {
			this.ShowHint();
		}
	}
	
	/// <summary>
	/// With swingsToBreak at 3, the third Swing call sets breakHint and restarts the count.
	/// StartTimer picks up the flag on its next check.
	/// </summary>
	public void MaybeBreakHintSwing () {
		if(activeHint.breakType!=HintBreak.Swing)
			return;
		currentSwings++;
		if(currentSwings>=swingsToBreak) {
			Boo.Lang.Runtime.RuntimeServices.SetProperty(globalGameControls, "breakHint", true);
			currentSwings = 0;
		}
	}
	
	public System.Collections.IEnumerator StartTimer () {
		var timer = default(float);
		var breaker = false;
		// Cleared first so that a break left over from an earlier hint does not end this one at
		// once.
		Boo.Lang.Runtime.RuntimeServices.SetProperty(globalGameControls, "breakHint", false);
		timer = 0;
		while(!(timer>=activeHint.lifetime) && !breaker) {
			var breakType = activeHint.breakType;
			if(breakType==HintBreak.AnyKey) {
				if(UnityEngine.Input.anyKey) {
					breaker = true;
				}
			}
			object breakHint = UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "breakHint");
			if(Boo.Lang.Runtime.RuntimeServices.ToBool(breakHint))
				breaker = true;
			// Time is added after the wait, so a hint hides one frame after its break is detected.
			yield return new UnityEngine.WaitForEndOfFrame();
			timer += UnityEngine.Time.deltaTime;
		}
		Boo.Lang.Runtime.RuntimeServices.SetProperty(globalGameControls, "breakHint", false);
		this.HideHint();
	}
	
}
