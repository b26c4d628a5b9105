/*
 * Drops a spider with physics until it reaches the ground, then restarts Cockroach wandering on a
 * grid-snapped 90 by 90 area.
 */
using UnityEngine;

[System.Serializable]
public class SpiderFallScript : MonoBehaviour
{
	public Rigidbody rB;
	public Cockroach cR;
	float groundY;
	WorldFunctions wF;
	
	public virtual void StartFalling()
	{
		wF = (WorldFunctions)GameObject.Find("GlobalFunctions").GetComponent(typeof(WorldFunctions));
		// Update ends the fall once the spider's Y reaches two units above the ground.
		groundY = 2 + wF.GetWorldGroundY(transform.position);
		rB.isKinematic = false;
		rB.AddTorque(new Vector3(0, 0, Random.Range(-20, 20)));
		transform.parent.parent = wF.roomArchitecture;
	}

	public virtual void StopFalling()
	{
		Vector3 pos = transform.position;
		pos.y = groundY + 1;
		transform.position = pos;
		transform.rotation = Quaternion.identity;
		Transform par = transform.parent;
		transform.parent = par.parent;
		par.position = wF.GetSnappedToGrid(transform.position);
		Vector3 parPos = par.position;
		parPos.y = groundY + 1;
		// With constraints of 90 by 90, shifting the parent by 45 centres the wander area on the
		// snapped point, so local 0 to 90 becomes -45 to 45.
		parPos.x -= 45;
		parPos.z -= 45;
		par.position = parPos;
		par.rotation = Quaternion.identity;
		
		transform.parent = par;
		cR.enabled = true;
		cR.squashable = true;
		cR.SetConstraints(new Vector2(90, 90));
		cR.StopPlease();
		
		Destroy(rB);
		Destroy(this);
	}
	
	public virtual void Update()
	{
		if (transform.position.y <= groundY)
			StopFalling();
	}
}
