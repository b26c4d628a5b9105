/*
 * Pushes the rigidbody by movementVector, along its own local axes, on every physics step.
 */
using UnityEngine;
public class ProjectileMover : MonoBehaviour
{
	public Vector3 movementVector;

	public virtual void FixedUpdate ()
	{
		rigidbody.AddRelativeForce(movementVector);
	}
}
