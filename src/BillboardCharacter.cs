using UnityEngine;

// Turns a sprite enemy's billboard structure about its vertical axis to face the camera.
[System.Serializable]
public class BillboardCharacter : MonoBehaviour
{
	public virtual void LateUpdate()
	{
		Vector3 cameraPosition = Camera.main.transform.position;
		// Flattening the target to this height keeps the turn about the vertical axis.
		cameraPosition.y = transform.position.y;
		transform.LookAt(cameraPosition);
	}
}
