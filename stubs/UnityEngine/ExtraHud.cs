// Stand-in for the engine (Unity): contacts that last. A contact that the host reports for N physics steps
// gets its Enter message on the first step (Engine.DeliverContacts) and a Stay message (OnTriggerStay,
// OnCollisionStay) on each of the N-1 steps after, as the physics engine sends them while two colliders
// stay in contact.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class Engine
	{
		sealed class Lasting { public GameObject a, b; public int steps; }
		static readonly List<Lasting> startingToStay = new List<Lasting>(), staying = new List<Lasting>();

		/// <summary>Reports a contact between two objects that lasts the given number of physics steps.</summary>
		public static void Touch(GameObject a, GameObject b, int steps)
		{
			Touch(a, b);
			if (steps > 1) startingToStay.Add(new Lasting { a = a, b = b, steps = steps - 1 });
		}

		// Called at each physics step before the new contacts' Enter messages.
		static void DeliverStays()
		{
			foreach (Lasting s in staying.ToList())
			{
				if (--s.steps <= 0) staying.Remove(s);
				if (!s.a || !s.b) { staying.Remove(s); continue; }
				Collider ca = s.a.GetComponent<Collider>(), cb = s.b.GetComponent<Collider>();
				if (ca == null || cb == null) continue;
				if (ca.isTrigger || cb.isTrigger)
				{
					Send(s.a, "OnTriggerStay", cb, false);
					Send(s.b, "OnTriggerStay", ca, false);
				}
				else
				{
					Send(s.a, "OnCollisionStay", new Collision(cb, s.b.transform.position, ca.attachedRigidbody), false);
					Send(s.b, "OnCollisionStay", new Collision(ca, s.a.transform.position, cb.attachedRigidbody), false);
				}
			}
			staying.AddRange(startingToStay);
			startingToStay.Clear();
		}
	}
}
