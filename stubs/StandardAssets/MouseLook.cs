// Stand-in for the engine vendor's sample script MouseLook: turns its object by the mouse axes,
// scaled by the sensitivities the game sets.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15;
	public float sensitivityY = 15;
	public float minimumY = -60, maximumY = 60;
	float rotationY;

	void Update()
	{
		if (axes != RotationAxes.MouseY) transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
		if (axes != RotationAxes.MouseX)
		{
			rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
		}
	}
}
