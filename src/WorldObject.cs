using UnityEngine;
using System;

[System.Serializable]
public class WorldObject : object {
	public string name;
	
	public GameObject prefab;
	public GameObject emptyPrefab;
	/// <summary>
	/// The @ lets the keyword fixed serve as the field name. The serialized name is still fixed.
	/// </summary>
	public bool @fixed; //doesnt align with grid
	public bool moveToSurface; //moves to lowest intersecting surface
	/// <summary>
	/// Holds whole cell counts in a Vector2.
	/// </summary>
	public Vector2 gridDimensions; //1,1 = 1x1; 2,5 = 2x5
	
	public Orientation orientation;
	
	public bool usable; //interactive?
	public bool oneTimeUse; //interactive?
	
	public int minHeight; //0 = immediately adjacent to ground
	public int maxHeight;
	
	public int sizeBracket;
	
	public bool carrier;
	
	public int sOMarkerAmount;
	
	public WorldObjectType wOType;
	
	public bool layOnSidePlease;
}
