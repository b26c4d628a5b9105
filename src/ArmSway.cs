using UnityEngine;

// Sits on the arm structure beside ArmMove: the arm lags behind the mouse look a little and settles back.
// ArmMove resets the sway when a swing or a parry takes the arm over.
[System.Serializable]
public class ArmSway : MonoBehaviour
{
	public Transform swayTransform;
	public float swayAmount = 2;
	public float maxSway = 6;
	public float smoothing = 6;
	private Vector3 originalPosition;
	private Quaternion originalRotation;
	private Vector2 sway;

	public virtual void Awake()
	{
		if (!swayTransform) swayTransform = transform;
		originalPosition = swayTransform.localPosition;
		originalRotation = swayTransform.localRotation;
	}

	public virtual void Update()
	{
		// With in-game controls off, the sway freezes where it is rather than easing back.
		if (!GlobalGameControls.inGameControls) return;
		// The clamp caps each axis at maxSway degrees. For example, with swayAmount 2, a Mouse X
		// of 4 gives -8, which is clamped to -6. Mouse X is negated so the arm lags against the
		// turn.
		Vector2 target = new Vector2(Mathf.Clamp(-Input.GetAxis("Mouse X") * swayAmount, -maxSway, maxSway), Mathf.Clamp(Input.GetAxis("Mouse Y") * swayAmount, -maxSway, maxSway));
		// Clamp01 stops a long frame, where smoothing times deltaTime passes 1, from overshooting
		// the target.
		sway = Vector2.Lerp(sway, target, Mathf.Clamp01(smoothing * Time.deltaTime));
		swayTransform.localRotation = originalRotation * Quaternion.Euler(sway.y, sway.x, 0);
	}

	public virtual void Reset()
	{
		sway = Vector2.zero;
		swayTransform.localRotation = originalRotation;
	}

	public virtual void ResetPosition()
	{
		swayTransform.localPosition = originalPosition;
	}
}
