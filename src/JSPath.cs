/*
 * Keeps a waypoint path and the index of the next waypoint for the subclasses that follow it. A
 * request goes out as a "FindJSPath" message, is answered by WaypointPathfinder.Instance.FindPath,
 * and its result replaces Path.
 */
using System;
using UnityEngine;

[Serializable]
public class JSPath : MonoBehaviour
{
	public Vector3[] Path;

	protected int Index;

	public JSPath()
	{
		Path = new Vector3[0];
	}

	public virtual void Start()
	{
	}

	public virtual void GetJSPath(Vector3[] path)
	{
		if (Path.Length > 0)
		{
			Path = new Vector3[0];
		}
		// Index is reset so following restarts at the new path's first point.
		Index = 0;
		Path = path;
	}

	public virtual void CallJSPath(Vector3 start, Vector3 end)
	{
		Vector3[] array = new Vector3[2];
		array[0] = start;
		array[1] = end;
		// SendMessage reaches every script on this GameObject that defines FindJSPath, including
		// this one.
		gameObject.SendMessage("FindJSPath", array);
	}

	public virtual void FindJSPath(Vector3[] startAndEnd)
	{
		GetJSPath(WaypointPathfinder.Instance.FindPath(startAndEnd[0], startAndEnd[1]));
	}

	public virtual void Main()
	{
	}
}
