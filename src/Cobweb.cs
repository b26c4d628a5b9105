using UnityEngine;

// A one-time-use cobweb. The player who walks into it is slowed down (GlobalGameControls.StartPlayerCobwebSlow);
// walking out of it tears it: its world object instance (in the corridor or room of index corridorIndex) is
// marked used so that it is not built again, the speed goes back to normal and the web is gone.
[System.Serializable]
public class Cobweb : MonoBehaviour
{
	public int wOIIndex;
	public int corridorIndex;
	private GlobalGameControls gGC;

	public virtual void Start()
	{
		gGC = (GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls));
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == 9) //Player
			gGC.StartPlayerCobwebSlow();
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer != 9)
			return;
		gGC.StopPlayerTarSlow();
		Floor floor = WorldFunctions.activeFloor;
		WorldObjectInstance wOI = null;
		// The corridor of this index is tried first; the bounds checks keep an index that only
		// fits the rooms from throwing.
		if (floor.corridors != null && corridorIndex < floor.corridors.Length && wOIIndex < floor.corridors[corridorIndex].worldObjectInstances.length)
			wOI = floor.corridors[corridorIndex].worldObjectInstances[wOIIndex] as WorldObjectInstance;
		// If the corridor's instance at wOIIndex is not this web, the room of the same index is
		// tried instead.
		if ((wOI == null || wOI.gameObject != gameObject) && corridorIndex < floor.rooms.Length && wOIIndex < floor.rooms[corridorIndex].worldObjectInstances.length)
			wOI = floor.rooms[corridorIndex].worldObjectInstances[wOIIndex] as WorldObjectInstance;
		if (wOI != null)
			wOI.used = true;
		// The web is destroyed even when no instance was found to mark.
		Destroy(gameObject);
	}
}
