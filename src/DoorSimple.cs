/*
 * Swings a door about its local Y axis between closed (0) and angleOpen when interacted with, and
 * plays a random creak from the shared sound lists. Interact flips isOpen and sets the target.
 * MoveIt eases toward the target over timeTo seconds and then snaps to it exactly.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DoorSimple : MonoBehaviour
{
	public float angleOpen = 246.27f;
	bool isOpen = false;
	public AudioSource aS;
	float timeTo = 0.75f;
	GlobalGameControls gGC;
	float currentTargetAngle = 0;
	bool moving = false;

	public virtual IEnumerator MoveIt()
	{
		// A second call while a swing runs exits at once. The running loop reads
		// currentTargetAngle every frame, so it turns toward the newest target.
		if (moving)
			yield break;
		moving = true;
		
		float t = 0;

		while (t < timeTo)
		{
			Vector3 angles = gameObject.transform.localEulerAngles;
			angles.y = Mathf.LerpAngle(gameObject.transform.localEulerAngles.y, currentTargetAngle, t / timeTo);
			gameObject.transform.localEulerAngles = angles;
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}

		Vector3 snap = gameObject.transform.localEulerAngles;
		snap.y = currentTargetAngle;
		gameObject.transform.localEulerAngles = snap;

		moving = false;
	} 

	public virtual void Start()
	{
		gGC = (GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls));
	}

	public virtual void Interact()
	{
		float targetAngle = angleOpen;
		if (isOpen)
		{
			targetAngle = 0;
			aS.PlayOneShot(gGC.sounds.openDoorCreak[Random.Range(0, gGC.sounds.openDoorCreak.Length)]);
		}
		else
			aS.PlayOneShot(gGC.sounds.closeDoorCreak[Random.Range(0, gGC.sounds.closeDoorCreak.Length)]);

		currentTargetAngle = targetAngle;
		this.StartCoroutine_Auto(MoveIt());
		isOpen = !isOpen;
	}
}
