using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

// The door leaf of a corridor-to-room door (WorldFunctions.ConstructDoor puts it on the door prefab's PointToChild.thing).
// Interact (through its InteractionHandler) swings it open; a locked door (lockLevel from floor.lockedDoors: 1 copper,
// 2 silver, 4 gold key) first takes the key from the inventory. Once open, floor.doorOpenGrid remembers it and
// SetOpen opens it at once when the floor is built again.
[Serializable]
public class DoorInteractionStandard : MonoBehaviour
{
	public int lDIndex = -1;
	public int lockLevel;
	public int gridX;
	public int gridY;
	public float angleOpen = 90;
	public float timeTo = 0.75f;
	public bool isOpen;
	private bool moving;
	private GlobalGameControls gGC;

	public virtual void Start()
	{
		gGC = (GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls));
	}

	public virtual void SetOpen()
	{
		isOpen = true;
		// Cleared so a door opened while the floor is built needs no key.
		lockLevel = 0;
		Vector3 angles = transform.localEulerAngles;
		angles.y = angleOpen;
		transform.localEulerAngles = angles;
	}

	public virtual void Interact()
	{
		// An open or swinging door ignores further interaction.
		if (isOpen || moving)
			return;
		if (lockLevel > 0)
		{
			// Only lock levels 1, 2 and 4 have a key; a door with any other positive level stays
			// shut.
			string keyCheck = lockLevel == 1 ? "HasCopperKey" : lockLevel == 2 ? "HasSilverKey" : lockLevel == 4 ? "HasBossKey" : null;
			if (keyCheck == null)
				return;
			object inventory = UnityRuntimeServices.GetProperty(gGC, "inventory");
			int keyID = RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(inventory, keyCheck, new object[0], typeof(MonoBehaviour)));
			// -1000 means no such key: the door stays locked and nothing is used up.
			if (keyID == -1000)
				return;
			UnityRuntimeServices.Invoke(inventory, "UseKey", new object[] { keyID }, typeof(MonoBehaviour));
			lockLevel = 0;
		}
		isOpen = true;
		// Recorded at once, before the swing ends, so a floor rebuilt meanwhile still opens it.
		WorldFunctions.activeFloor.doorOpenGrid[gridX, gridY] = true;
		StartCoroutine(MoveIt());
	}

	public virtual IEnumerator MoveIt()
	{
		moving = true;
		float startAngle = transform.localEulerAngles.y;
		float t = 0;
		while (t < timeTo)
		{
			Vector3 angles = transform.localEulerAngles;
			// LerpAngle takes the short way round, e.g. from 350 to 90 it turns through 0.
			angles.y = Mathf.LerpAngle(startAngle, angleOpen, t / timeTo);
			transform.localEulerAngles = angles;
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		// The loop ends short of the full time, so the final angle is set exactly.
		Vector3 snap = transform.localEulerAngles;
		snap.y = angleOpen;
		transform.localEulerAngles = snap;
		moving = false;
	}
}
