/*
 * Awake publishes this component as the static Instance that callers use. Each FindPath call
 * collects the WaypointNode components under wPParent again, snaps both ends to their nearest
 * nodes with ClosestNode, runs the search, then walks cameFrom back to build the result; an empty
 * array means no nodes or no route.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Finds the shortest way over the waypoint graph under wPParent (A* on the distances between waypoints):
// from the waypoint nearest the start to the waypoint nearest the end, then the end itself.
[Serializable]
public class WaypointPathfinder : MonoBehaviour {

	[NonSerialized]
	public static WaypointPathfinder Instance;

	public Transform wPParent;

	public virtual void Awake(){
		Instance = this;
	}

	public virtual Vector3[] FindPath(Vector3 startPosition, Vector3 endPosition){
		WaypointNode[] nodes = wPParent.GetComponentsInChildren<WaypointNode>();
		if(nodes.Length == 0){
			return new Vector3[0];
		}
		// ClosestNode reads nodes[0], so the empty check above must come first.
		WaypointNode startNode = ClosestNode(nodes, startPosition);
		WaypointNode endNode = ClosestNode(nodes, endPosition);

		Dictionary<WaypointNode, float> costSoFar = new Dictionary<WaypointNode, float>();
		Dictionary<WaypointNode, WaypointNode> cameFrom = new Dictionary<WaypointNode, WaypointNode>();
		List<WaypointNode> open = new List<WaypointNode>();
		HashSet<WaypointNode> closed = new HashSet<WaypointNode>();
		costSoFar[startNode] = 0;
		open.Add(startNode);
		while(open.Count > 0){
			WaypointNode current = open[0];
			// Score is cost so far plus straight-line distance to endNode; a linear scan of open
			// picks the lowest.
			float bestScore = costSoFar[current] + Vector3.Distance(current.position, endNode.position);
			for(int i = 1; i < open.Count; i++){
				float score = costSoFar[open[i]] + Vector3.Distance(open[i].position, endNode.position);
				if(score < bestScore){
					bestScore = score;
					current = open[i];
				}
			}
			// Stopping only when endNode is picked, not when first reached, leaves its cost final.
			if(current == endNode){
				break;
			}
			open.Remove(current);
			closed.Add(current);
			foreach(WaypointNode next in current.neighbors){
				if(next == null || closed.Contains(next)){
					continue;
				}
				float cost = costSoFar[current] + Vector3.Distance(current.position, next.position);
				if(!costSoFar.ContainsKey(next) || cost < costSoFar[next]){
					costSoFar[next] = cost;
					cameFrom[next] = current;
					if(!open.Contains(next)){
						open.Add(next);
					}
				}
			}
		}
		// With start equal to end, its cost is 0, giving [node position, endPosition].
		if(!costSoFar.ContainsKey(endNode)){
			return new Vector3[0]; //no way there
		}
		List<Vector3> path = new List<Vector3>();
		path.Add(endPosition);
		// The start node has no cameFrom entry, so the walk ends there; inserting at 0 gives
		// start-first order, e.g. A, B, C, endPosition, without startPosition.
		for(WaypointNode n = endNode; n != null; n = cameFrom.ContainsKey(n) ? cameFrom[n] : null){
			path.Insert(0, n.position);
		}
		return path.ToArray();
	}

	public virtual WaypointNode ClosestNode(WaypointNode[] nodes, Vector3 position){
		WaypointNode closest = nodes[0];
		// Squared distance keeps the same order; ties keep the earlier node.
		float closestDistance = (closest.position - position).sqrMagnitude;
		for(int i = 1; i < nodes.Length; i++){
			float distance = (nodes[i].position - position).sqrMagnitude;
			if(distance < closestDistance){
				closestDistance = distance;
				closest = nodes[i];
			}
		}
		return closest;
	}
}
