using UnityEngine;
using System.Collections;

// The HUD's messages, beside GlobalGameControls on the GlobalFunctions object:
// - the notice text: one line at the top of the screen that stays for `duration` frames (a newer
//   notice replaces it);
// - rising texts: spawned at a screen position, they float up and fade out over `duration` frames;
// - jumping texts (damage numbers): spawned at a screen position, they fly sideways by `xSpeed`
//   (viewport units a frame) in an arc and fade out over `duration` frames.
// colorType picks the text's colour from textColors; a critical text is drawn bigger.
[System.Serializable]
public class MessageText : MonoBehaviour {
	/// <summary>
	/// Bumped by every notice. A hide coroutine acts only if no newer notice has started since, so
	/// an older timer never hides a newer text.
	/// </summary>
	public GUIText noticeText;
	public GameObject textPrefab;
	public Color[] textColors;
	public int fontSize = 30;
	public float criticalSizeMulti = 1.5f;
	public float riseSpeed = 0.002f;
	public float jumpSpeed = 0.012f;
	public float jumpGravity = 0.0006f;
	
	private int noticeCounter;
	
	public virtual void SpawnNoticeText (string text, int duration) {
		noticeCounter++;
		noticeText.text = text;
		noticeText.gameObject.SetActive(true);
		StartCoroutine(HideNoticeText(noticeCounter, duration));
	}
	
	public virtual IEnumerator HideNoticeText (int counter, int duration) {
		for (int i = 0; i < duration; i++) {
			yield return null;
		}
		if (counter == noticeCounter) {
			noticeText.gameObject.SetActive(false);
		}
	}
	
	public virtual void SpawnRisingText (Vector2 screenPos, string text, int colorType, bool critical, int duration) {
		GUIText t = MakeText(screenPos, text, colorType, critical);
		StartCoroutine(MoveText(t, new Vector2(0, riseSpeed), 0, duration));
	}
	
	public virtual void SpawnJumpingText (Vector2 screenPos, float xSpeed, string text, int colorType, bool critical, int duration) {
		GUIText t = MakeText(screenPos, text, colorType, critical);
		StartCoroutine(MoveText(t, new Vector2(xSpeed, jumpSpeed), jumpGravity, duration));
	}
	
	public virtual GUIText MakeText (Vector2 screenPos, string text, int colorType, bool critical) {
		// Screen pixels become viewport units: (960, 540) on a 1920×1080 screen gives (0.5, 0.5).
		GameObject go = (GameObject)Instantiate(textPrefab, new Vector3(screenPos.x / Screen.width, screenPos.y / Screen.height, 0), Quaternion.identity);
		GUIText t = (GUIText)go.GetComponent(typeof(GUIText));
		t.text = text;
		// An out-of-range colorType keeps the prefab's own colour.
		if (colorType >= 0 && colorType < textColors.Length) t.color = textColors[colorType];
		// With the defaults a critical text gets RoundToInt(30 × 1.5) = 45.
		t.fontSize = critical ? Mathf.RoundToInt(fontSize * criticalSizeMulti) : fontSize;
		return t;
	}
	
	public virtual IEnumerator MoveText (GUIText t, Vector2 velocity, float gravity, int duration) {
		Color c = t.color;
		for (int i = 0; i < duration; i++) {
			Vector3 pos = t.transform.position;
			pos.x += velocity.x;
			pos.y += velocity.y;
			t.transform.position = pos;
			// Gravity slows only the vertical speed. With the defaults a jump starts at 0.012 and
			// loses 0.0006 a frame, so it peaks after 20 frames and then falls.
			velocity.y -= gravity;
			// Alpha runs from 1 on the first frame down to 1/duration on the last; with duration 0
			// the text is destroyed at once.
			c.a = 1 - (float)i / duration;
			t.color = c;
			yield return null;
		}
		Destroy(t.gameObject);
	}
}
