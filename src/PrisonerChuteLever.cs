/*
 * Works the chute lever only while the player stands on the trapdoor, then plays its animation and
 * sound.
 */
using UnityEngine;

[System.Serializable]
public class PrisonerChuteLever : MonoBehaviour
{
	GlobalGameControls gGC;
	public Animator animat;
	public AudioSource aS;
	public int audioIndex;
	bool inUse = false;

	public virtual void Start()
	{
		gGC = (GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls));
	}

	public virtual void Interact()
	{
		if (inUse)
			return;
		
		if (!GlobalGameControls.isOnPrisonerChuteTrapdoor)
		{
			GlobalGameControls.messageText.SpawnNoticeText("PLEASE STAND ON THE PLATFORM.", 100);
			return;
		}
		// inUse is never cleared, so each lever works once.
		inUse = true;

		gGC.UsePrisonerChuteLever();
		animat.SetTrigger("use");
		aS.PlayOneShot(gGC.sounds.prisonerChuteLever[audioIndex]);
	}
}
