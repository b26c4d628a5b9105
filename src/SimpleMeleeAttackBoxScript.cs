using UnityEngine;

// An enemy's melee attack box, active for the moment of the blow: the player inside it takes the enemy's
// damage once; the player's weapon meeting it while the player parries parries the blow instead.
[System.Serializable]
public class SimpleMeleeAttackBoxScript : MonoBehaviour
{
	public GameObject enemyBaseObject;
	public bool dealtDmg;
	public bool parried;

	public virtual void OnTriggerEnter(Collider other)
	{
		// Neither flag is cleared here, so one use of the box has at most one outcome. The owner
		// must reset dealtDmg before the next blow.
		if (dealtDmg || parried)
		{
			return;
		}
		if (other.gameObject.layer == 17 && GlobalGameControls.armMove.parrying)
		{
			parried = true;
			enemyBaseObject.SendMessage("TakeHalfParry", transform.position, SendMessageOptions.DontRequireReceiver);
		}
		else if (other.gameObject.layer == 9)
		{
			dealtDmg = true;
			enemyBaseObject.SendMessage("DealSimpleDamage");
		}
	}

	// While the box is out, whatever of the player's is within it is met, as by the trigger.
	public virtual void FixedUpdate()
	{
		Bounds box = collider.bounds;
		// The sphere finds candidates on exactly the two layers OnTriggerEnter reacts to. The
		// bounds test then keeps only those that really overlap the box.
		Collider[] inBox = Physics.OverlapSphere(box.center, box.extents.magnitude, (1 << 9) | (1 << 17));
		for (int i = 0; i < inBox.Length; i++)
		{
			if (box.Intersects(inBox[i].bounds))
			{
				OnTriggerEnter(inBox[i]);
			}
		}
	}
}
