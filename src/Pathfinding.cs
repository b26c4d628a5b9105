using UnityEngine;

// The pathfinding component that sits beside WorldFunctions on GlobalFunctions; WorldFunctions.Awake keeps a reference to it.
[System.Serializable]
public class Pathfinding : MonoBehaviour
{
}
