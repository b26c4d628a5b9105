using UnityEngine;
using System.Collections;

// The king's shadow beam on his champion, from the beam anchor on the boss to the king: drawn while enabled,
// faded out when the curse ends (the boss dies or the king falls).
public class BossShadowBeam : MonoBehaviour {
	
	public	Transform		startAnchor;
	public	Transform		endAnchor;
	public	LineRenderer	lineRenderer;
	public	float			width = 5.0f;
	public	float			terminateTime = 1.0f;
	private	bool			terminating;
	
	public virtual	void	Awake () {
		
		GlobalGameControls.bossRoomShadowBeam = this;
	}
	public virtual	void	OnEnable () {
		
		lineRenderer.enabled = true;
		lineRenderer.SetWidth(width, width);
	}
	public virtual	void	Update () {
		
		lineRenderer.SetPosition(0, startAnchor.position);
		lineRenderer.SetPosition(1, endAnchor.position);
	}
	public virtual	IEnumerator	Terminate () {
		
		// Only the first call fades the beam. Later calls end at once.
		if (terminating) yield break;
		terminating = true;
		float	t = 0.0f;
		while (t < terminateTime) {
			// Width shrinks linearly: with width 5 and terminateTime 1, it is 2.5 at half a
			// second.
			float	w = width * (1.0f - t / terminateTime);
			lineRenderer.SetWidth(w, w);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		lineRenderer.enabled = false;
		// Disabling stops Update from moving the line's ends.
		enabled = false;
	}
}
