/*
 * Sets the shared trapdoor flag while a collider is inside this trigger.
 */
using UnityEngine;

[System.Serializable]
public class PrisonerChuteStandHere : MonoBehaviour
{
	GlobalGameControls gGC;
	
	public virtual void Start()
	{
		gGC = (GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls));
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		GlobalGameControls.isOnPrisonerChuteTrapdoor = true;
	}

	public virtual void OnTriggerExit(Collider other)
	{	
		// Any exit clears the flag, even if another collider is still inside.
		GlobalGameControls.isOnPrisonerChuteTrapdoor = false;
	}
}
