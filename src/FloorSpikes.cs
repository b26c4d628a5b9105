using UnityEngine;

// One spike of a spikes tile row (WorldFunctions.ConstructSpikesTileRow numbers them 1 to 5 along the row):
// the row's spikes rise one after the other, each for stepTime seconds, in a wave that runs along the row.
[System.Serializable]
public class FloorSpikes : MonoBehaviour
{
	public int numberInSet;
	public float stepTime = 0.5f;
	public float raiseDistance = 20;
	private Vector3 loweredPosition;

	public virtual void Start()
	{
		loweredPosition = transform.localPosition;
	}

	public virtual void Update()
	{
		// With stepTime 0.5, at 3.2 s: floor(6.4) % 5 + 1 = 2, so spike 2 is up. One wave over all
		// five takes 2.5 s.
		int raisedNumber = Mathf.FloorToInt(Time.time / stepTime) % 5 + 1;
		Vector3 position = loweredPosition;
		if (raisedNumber == numberInSet)
			position.y += raiseDistance;
		transform.localPosition = position;
	}
}
