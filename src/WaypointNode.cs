using System;
using System.Collections.Generic;
using UnityEngine;

// One waypoint of the waypoint graph that SatanPathfinding builds for a floor: where it is and which
// waypoints can be walked to from it.
[Serializable]
public class WaypointNode : MonoBehaviour {

	public Vector3 position;
	public List<WaypointNode> neighbors = new List<WaypointNode>();

	public virtual void AddNeighbor(WaypointNode node){
		if(node != this && !neighbors.Contains(node)){
			neighbors.Add(node);
		}
	}
}
