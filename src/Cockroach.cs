/*
 * Moves a bug around a rectangle in its parent's local space and squashes it on trigger contact.
 * Start reads the rectangle, places the bug at random and starts a cycle: Stop waits up to two
 * seconds and calls MoveTo with a random target, FixedUpdate then steps toward that target until
 * the step count is reached, and Stop runs again. FallToGround passes control to the linked
 * SpiderFallScript and disables this component, which halts FixedUpdate until that script enables
 * it again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Cockroach : MonoBehaviour
{
	public GameObject squashedPrefab;
	public Animator animat;
	public bool squashable = true;
	CharacterData cD;
	public float speed = 30;

	public SpiderFallScript sFS;

	Vector2 constraints;

	bool moving;

	public virtual void Start()
	{
		cD = (CharacterData)GameObject.Find("GlobalFunctions").GetComponent(typeof(CharacterData));

		// The holder may sit on the parent or on the grandparent; if neither has one, the else
		// branch throws.
		if ((ConstraintsHolder)transform.parent.gameObject.GetComponent(typeof(ConstraintsHolder)))
			constraints = ((ConstraintsHolder)transform.parent.gameObject.GetComponent(typeof(ConstraintsHolder))).constraints;
		else
			constraints = ((ConstraintsHolder)transform.parent.parent.gameObject.GetComponent(typeof(ConstraintsHolder))).constraints;
		
		SetRandomPosition();

		this.StartCoroutine_Auto(Stop());
	}

	public virtual void OnTriggerEnter()
	{
		if (!squashable)
			return;
		
		cD.PlayBugSquashSound();
		// The spill takes the bug's parent, so it stays inside the same container after the bug is
		// destroyed.
		GameObject newSpill = (GameObject)Instantiate(squashedPrefab, transform.position, transform.rotation);
		newSpill.transform.parent = transform.parent;
		Destroy(this.gameObject);
	}

	public virtual void FallToGround()
	{
		animat.SetTrigger("Stop");
		animat.ResetTrigger("Walk");
		sFS.enabled = true;
		sFS.StartFalling();
		this.enabled = false;
	}

	public virtual void SetConstraints(Vector2 c)
	{
		constraints = c;
	}

	public virtual void SetRandomPosition()
	{
		transform.localPosition = new Vector3(Random.value * constraints.x, 0, Random.value * constraints.y);
	}

	Vector3 currentDestination;
	int moveSteps = 0;
	int stepCounter = 0;
	Vector3 currentDirection;
	
	public virtual void MoveTo(Vector2 pos)
	{
		currentDestination = new Vector3(pos.x, 0, pos.y);
		// Example: distance 30, speed 30 and fixedDeltaTime 0.02 give 30 / 0.6 = 50 steps.
		moveSteps = (int)((transform.localPosition - currentDestination).magnitude / (speed * Time.fixedDeltaTime));
		currentDirection = (currentDestination - transform.localPosition).normalized;
		stepCounter = 0;
		moving = true;
		// currentDestination is in local space, so it is converted to world space before aiming.
		transform.LookAt(transform.parent.TransformPoint(currentDestination), transform.parent.up);
		animat.SetTrigger("Walk");
		animat.ResetTrigger("Stop");
	}
	
	public virtual void Move()
	{
		transform.localPosition = transform.localPosition + (currentDirection * speed * Time.deltaTime);
		stepCounter += 1;
		if (stepCounter >= moveSteps)
		{
			// Stop clears moving before its first yield, so this runs only once per trip.
			this.StartCoroutine_Auto(Stop());	
		}
	}

	public virtual void StopPlease()
	{
		this.StartCoroutine_Auto(Stop());
	}

	public virtual IEnumerator Stop()
	{
		animat.SetTrigger("Stop");
		animat.ResetTrigger("Walk");
		moving = false;
		yield return new WaitForSeconds(Random.value * 2);
		MoveTo(new Vector2(Random.value * constraints.x, Random.value * constraints.y));
	}
	
	public virtual void FixedUpdate()
	{
		if (moving)
			Move();
	}
}
