/*
 * A serializable container whose only member is a public GameObject array.
 */
using UnityEngine;

[System.Serializable]
public class Squares
{
	public UnityEngine.GameObject[] y;
	
}
