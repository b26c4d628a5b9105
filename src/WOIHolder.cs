/*
 * Component that stores a WorldObjectInstance reference on a GameObject.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WOIHolder : MonoBehaviour {
	
	public WorldObjectInstance wOI;
	


}
