/*
 * Sets the static GlobalGameControls.isOnPrisonerChuteTrapdoor flag while a layer 9 collider is
 * inside this trigger, and clears it on exit.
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
		if (other.gameObject.layer == 9) //Player
			GlobalGameControls.isOnPrisonerChuteTrapdoor = true;
	}

	public virtual void OnTriggerExit(Collider other)
	{	
		// Any layer 9 exit clears the flag, even if another such collider is still inside.
		if (other.gameObject.layer == 9) //Player
			GlobalGameControls.isOnPrisonerChuteTrapdoor = false;
	}
}
