/*
 * Drives the boss hit point bar: SetBoss shows one name and refills the bar, Appear and FadeOut
 * ramp alpha over fadeTime, and Update eases the fill toward the target GoTo sets, scaling
 * fillBar's x. The visible flag lets a fade in and a fade out cut each other short.
 */
using UnityEngine;
using System.Collections;

// The boss's hit point bar: the boss's name, a fade in and out, and a fill that follows the boss's hit points.
public class BossHPBarScript : MonoBehaviour {
	
	public	Transform		fillBar;
	public	GameObject[]	bossNames = new GameObject[0];	// by boss: 0 the spider, 1 the boss room's champion
	public	float			fillSpeed = 0.5f;
	public	float			fadeTime = 1.0f;
	public	float			fill = 1.0f;
	public	float			targetFill = 1.0f;
	public	float			alpha;
	public	int				bossIndex;
	public	bool			visible;
	
	public virtual	void	SetBoss (int index) {
		
		bossIndex = index;
		// Only the name at index stays active; an index outside the array hides them all.
		for (int i = 0; i < bossNames.Length; i++) bossNames[i].SetActive(i == index);
		fill = 1.0f;
		targetFill = 1.0f;
	}
	public virtual	IEnumerator	Appear () {
		
		visible = true;
		float	t = 0.0f;
		while (t < fadeTime && visible) {
			alpha = t / fadeTime;
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		if (visible) alpha = 1.0f;
	}
	public virtual	void	Disappear () {
		
		StartCoroutine(FadeOut());
	}
	public virtual	IEnumerator	FadeOut () {
		
		visible = false;
		float	startAlpha = alpha;
		float	t = 0.0f;
		// Appear setting visible again ends this fade early, leaving alpha where it stopped.
		while (t < fadeTime && !visible) {
			alpha = Mathf.Lerp(startAlpha, 0.0f, t / fadeTime);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		if (!visible) alpha = 0.0f;
	}
	public virtual	void	SetGone () {
		
		StopAllCoroutines();
		visible = false;
		alpha = 0.0f;
	}
	public virtual	void	GoTo (float amount) {
		
		targetFill = Mathf.Clamp01(amount);
	}
	public virtual	void	Update () {
		
		// At fillSpeed 0.5, falling from 1 to 0.4 takes 1.2 seconds.
		fill = Mathf.MoveTowards(fill, targetFill, fillSpeed * Time.deltaTime);
		Vector3	scale = fillBar.localScale;
		scale.x = fill;
		fillBar.localScale = scale;
	}
}
