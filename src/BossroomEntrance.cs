using UnityEngine;

// The king's boss room's entrance trigger: the player who steps in starts the boss room (the king's opening
// speech, the boss's hit point bar), once.
public class BossroomEntrance : MonoBehaviour {
	
	public	Collider	coll;
	private	bool		started;
	
	public virtual	void	OnTriggerEnter (Collider other) {
		
		// The flag and the destroyed collider make the room start once, even if several colliders
		// enter in one frame.
		if (started) return;
		started = true;
		Destroy(coll);
		((GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls))).StartBossroom();
	}
}
