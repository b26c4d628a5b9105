using System;
using UnityEngine;

// Keeps a world item's sprite turned to the camera, about the vertical axis only. It turns only while its
// sprite is seen, unless ignoreIsVisible is set (a free-crafted weapon hides its own sprite and shows its parts).
[Serializable]
public class BillboardStatic : MonoBehaviour
{
	public bool ignoreIsVisible;
	public Renderer spriteRenderer;

	public virtual void Start()
	{
		if (!spriteRenderer)
		{
			// Without a set renderer and without a child named "sprite", the visibility check is
			// skipped and the item always turns.
			Transform sprite = transform.Find("sprite");
			if (sprite) spriteRenderer = sprite.renderer;
		}
	}

	public virtual void LateUpdate()
	{
		Camera cam = Camera.main;
		if (!cam) return;
		if (!ignoreIsVisible && spriteRenderer && !spriteRenderer.isVisible) return;
		Vector3 target = cam.transform.position;
		target.y = transform.position.y;
		// LookAt is skipped when the camera stands straight above or below, where the flattened
		// direction is zero.
		if ((target - transform.position).sqrMagnitude > 0) transform.LookAt(target);
	}
}
