// Stand-in for the engine (Unity): members that the enemies scripts use.
namespace UnityEngine
{
	public partial class Collider
	{
		// A ray against this collider alone: where it enters the collider's bounds (the slab test), if it
		// does within maxDistance; the normal is that of the face it enters through.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			Bounds b = bounds;
			Vector3 o = ray.origin, d = ray.direction, mn = b.min, mx = b.max;
			float tMin = 0, tMax = maxDistance;
			Vector3 normal = Vector3.zero;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
				float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float lo = axis == 0 ? mn.x : axis == 1 ? mn.y : mn.z;
				float hi = axis == 0 ? mx.x : axis == 1 ? mx.y : mx.z;
				if (Mathf.Abs(da) < 1e-8f)
				{
					if (oa < lo || oa > hi) return false;
					continue;
				}
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				float sign = -1;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; sign = 1; }
				if (t1 > tMin)
				{
					tMin = t1;
					normal = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
				}
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			hitInfo = new RaycastHit { collider = this, point = ray.GetPoint(tMin), distance = tMin, normal = normal };
			return true;
		}
	}

	public partial class CharacterController
	{
		// The capsule's box: radius across, height tall, about its center.
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(new Vector3(radius * 2, height, radius * 2), transform.lossyScale)); } }
	}

	public partial class Animator
	{
		// The engine plays the current state: its normalizedTime (in loops) advances with time at the animator's speed.
		void Update()
		{
			if (currentStateInfo.length > 0) currentStateInfo.normalizedTime += Time.deltaTime * speed / currentStateInfo.length;
		}
	}

	public static partial class Physics
	{
		// The colliders of active objects, gathered once a frame (again when the scene has been emptied).
		static int castFrame = -1;
		static Object[] castColliders = new Object[0];

		// A ray from a point: it meets the nearest enabled collider of an active object on the mask's layers whose
		// box it enters; a collider that the ray starts inside is not met, as in the engine.
		static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int mask, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Ray ray = new Ray(origin, direction);
			bool any = false;
			if (castFrame != Time.frameCount || castColliders.Length == 0 || !castColliders[0]) { castFrame = Time.frameCount; castColliders = Object.FindObjectsOfType(typeof(Collider)); }
			foreach (Object o in castColliders)
			{
				Collider c = (Collider)o;
				if (!c || !c.enabled || !c.gameObject.activeInHierarchy || (mask & (1 << c.gameObject.layer)) == 0 || c.bounds.Contains(origin)) continue;
				if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!any || h.distance < hit.distance)) { hit = h; any = true; }
			}
			return any;
		}
	}

	public static partial class Resources
	{
		// The project's Resources folder: the assets that the host's scene puts there, by path (Load gives
		// one of these, or a blank placeholder for any other path).
		public static readonly System.Collections.Generic.Dictionary<string, Object> assets = new System.Collections.Generic.Dictionary<string, Object>();
	}
}
