/*
 * Marks a boss collider with its SpiderBossBehaviour and whether it is the head; it has no logic
 * of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class SpiderBossDamageCollider : MonoBehaviour
{
	public SpiderBossBehaviour sBB;

	public bool head;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
