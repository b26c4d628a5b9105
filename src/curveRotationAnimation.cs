using UnityEngine;

// Rocks its object back and forth about one local axis, the angle following a looping curve
// (the shaking skillbook and charsheet icons on the HUD, a bat's wings).
[System.Serializable]
public class curveRotationAnimation : MonoBehaviour
{
	public AnimationCurve curve;
	public float speed = 1;
	public float amplitude = 15;
	public Vector3 axis = Vector3.forward;
	private Vector3 startAngles;
	private float t;

	public virtual void Awake()
	{
		startAngles = transform.localEulerAngles;
	}

	public virtual void Update()
	{
		t = Mathf.Repeat(t + Time.deltaTime * speed, 1);
		float value = curve != null ? curve.Evaluate(t) : Mathf.Sin(t * 2 * Mathf.PI);
		transform.localEulerAngles = startAngles + axis * (value * amplitude);
	}
}
