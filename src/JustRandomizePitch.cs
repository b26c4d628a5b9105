/*
 * On Awake, sets this object's AudioSource pitch to a random value inside range, which defaults to
 * 0.8 to 1.2.
 */
using UnityEngine;

[System.Serializable]
public class JustRandomizePitch : MonoBehaviour {

public JustRandomizePitch () {
	range = new Vector2 (0.8f,1.2f);
}

	public Vector2 range;
	public void Awake () {
		(((gameObject.GetComponent(typeof(AudioSource))) as AudioSource)).pitch = Random.Range(range.x,range.y);
	}
}
