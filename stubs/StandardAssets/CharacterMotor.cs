// Stand-in for the engine vendor's sample scripts CharacterMotor and FPSInputController: walks the
// player's CharacterController by the movement axes, at the speeds the game sets on `movement`.
using UnityEngine;

public class CharacterMotorMovement
{
	public float maxForwardSpeed = 10, maxSidewaysSpeed = 10, maxBackwardsSpeed = 10;
	public Vector3 velocity;
}

public class CharacterMotor : MonoBehaviour
{
	public bool canControl = true;
	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public Vector3 inputMoveDirection;

	void Update()
	{
		Vector3 input = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		inputMoveDirection = transform.rotation * input;
		Vector3 local = canControl ? input : Vector3.zero;
		local.x *= movement.maxSidewaysSpeed;
		local.z *= local.z >= 0 ? movement.maxForwardSpeed : movement.maxBackwardsSpeed;
		movement.velocity = transform.rotation * local;
		CharacterController controller = GetComponent<CharacterController>();
		if (controller != null) controller.Move(movement.velocity * Time.deltaTime);
		else transform.position += movement.velocity * Time.deltaTime;
	}
}
