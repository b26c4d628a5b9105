/*
 * Destroys its GameObject after framesToLive fixed steps; with 5, the counter reaches 5 on step 5
 * and Destroy runs on step 6.
 */
using UnityEngine;
using System;

[Serializable]
public class SelfDestruct : MonoBehaviour
{
	public int framesToLive = 5;
	
	private int counter;
	
	
	
	public virtual void FixedUpdate()
	{
		if (counter < framesToLive)
			counter++;
		else
			UnityEngine.Object.Destroy(gameObject);
	}
	
	public virtual void Main()
	{
	}
}
