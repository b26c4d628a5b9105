/*
 * Holds room data fields and caches the WorldFunctions component found on the GlobalFunctions
 * object.
 */
using UnityEngine;
[System.Serializable]
public class RoomColliderScript : MonoBehaviour 
{
public bool isCorridor;
public int arrayIndex;
public Vector2 position;
public GameObject lightObject;
private Component worldFunctions;
/// <summary>
/// An active object named GlobalFunctions must exist when Awake runs, or Find returns null.
/// </summary>
public void Awake ()
{worldFunctions = (WorldFunctions)GameObject.Find("GlobalFunctions").GetComponent(typeof(WorldFunctions));
}
public void Main ()
{
}
}
