using System.Collections;
using UnityEngine;

// The gate at each entrance of a challenge room. WorldFunctions.StartChallengeRoom closes all of them
// (late-bound "Close"), OpenChallengeRoom opens them again ("Open"); SetOpen leaves a won room's gate open at once.
[System.Serializable]
public class ChallengeRoomGate : MonoBehaviour
{
	public GameObject gate;
	public Vector3 openOffset = new Vector3(0, 100, 0);
	public float moveTime = 0.5f;
	public bool isOpen = true;
	Vector3 closedPosition;
	bool closedPositionSet;

	public virtual void Awake()
	{
		if (!gate)
			gate = gameObject;
		// The gate is placed open in the scene. Closed is the placed position minus openOffset:
		// placed at y 100 with offset 100 gives closed y 0.
		closedPosition = gate.transform.localPosition - openOffset;
		closedPositionSet = true;
	}

	public virtual void SetOpen()
	{
		// SetOpen can come before Awake has run, so it works out the closed position itself.
		if (!closedPositionSet)
			Awake();
		isOpen = true;
		gate.transform.localPosition = closedPosition + openOffset;
	}

	public virtual void Open()
	{
		isOpen = true;
		StartCoroutine(MoveGate(closedPosition + openOffset));
	}

	public virtual void Close()
	{
		isOpen = false;
		StartCoroutine(MoveGate(closedPosition));
	}

	public virtual IEnumerator MoveGate(Vector3 target)
	{
		// Moving from the current position lets a gate turned around mid-move go on from where it
		// stands.
		Vector3 start = gate.transform.localPosition;
		float t = 0;
		while (t < moveTime)
		{
			gate.transform.localPosition = Vector3.Lerp(start, target, t / moveTime);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		// The loop ends before t reaches moveTime, so this snap lands the gate exactly.
		gate.transform.localPosition = target;
	}
}
