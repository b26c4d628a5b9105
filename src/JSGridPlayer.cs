/*
 * Click-to-move on top of JSPath. Each frame, a Fire1 press casts a ray from the mouse through the
 * main camera, and a hit requests a path from the player's position to the hit point. The player
 * then steps toward the current waypoint and advances Index once it is inside a box 0.8 wide
 * around it on x and z.
 */
using System;
using UnityEngine;

[Serializable]
public class JSGridPlayer : JSPath
{
	public virtual void Update()
	{
		FindPath();
		MoveMethod();
	}

	private void MoveMethod()
	{
		// Movement stops once Index reaches Path.Length - 1, so the final entry is never targeted.
		// An empty path or a one-point path causes no movement.
		if (Index < Path.Length - 1)
		{
			Vector3 waypoint = Path[Index];
			// The waypoint's y is zeroed, so only its x/z position steers the player.
			waypoint.y = 0f;
			Vector3 moveDirection = (waypoint - base.transform.position).normalized;
			// The target is one unit along the direction, so each frame moves Time.deltaTime*14
			// capped at 1. At 60 fps that is about 0.23 units.
			base.transform.position = Vector3.MoveTowards(base.transform.position, base.transform.position + moveDirection, Time.deltaTime * 14f);
			if (!(base.transform.position.x >= waypoint.x + 0.4f))
			{
				if (!(base.transform.position.x <= waypoint.x - 0.4f))
				{
					if (!(base.transform.position.z <= waypoint.z - 0.4f))
					{
						if (!(base.transform.position.z >= waypoint.z + 0.4f))
						{
							Index++;
						}
					}
				}
			}
		}
	}

	private void FindPath()
	{
		if (Input.GetButtonDown("Fire1"))
		{
			Ray ray = default(Ray);
			ray = Camera.mainCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
			RaycastHit raycastHit = default(RaycastHit);
			if (Physics.Raycast(ray, out raycastHit))
			{
				CallJSPath(base.transform.position, raycastHit.point);
			}
		}
	}
}
