/*
 * Trigger webs the player through sBB, then destroys only this component, not its GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class WebshotAux : MonoBehaviour
{
	public SpiderBossBehaviour sBB;

	public virtual void Trigger()
	{
		sBB.WebPlayer();
		UnityEngine.Object.Destroy(this);
	}

	public virtual void Main()
	{
	}
}
