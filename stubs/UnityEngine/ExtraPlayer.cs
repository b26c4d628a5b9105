// Stand-in for the engine (Unity): members that the player scripts use.
namespace UnityEngine
{
	// What the animator reports about a state: the hashes of its name and tag, how far it has played
	// (normalizedTime, in loops) and its length in seconds.
	public partial struct AnimatorStateInfo
	{
		public int nameHash;
		public int tagHash;
		public float normalizedTime;
		public float length;
		public bool IsName(string name) { return nameHash == Animator.StringToHash(name); }
		public bool IsTag(string tag) { return tagHash == Animator.StringToHash(tag); }
	}

	public partial class Animator
	{
		// No controller graph runs here: the states are the values set on them.
		public AnimatorStateInfo currentStateInfo = new AnimatorStateInfo { length = 1 };
		public AnimatorStateInfo nextStateInfo = new AnimatorStateInfo { length = 1 };
		public bool inTransition;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return currentStateInfo; }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return nextStateInfo; }
		public bool IsInTransition(int layer) { return inTransition; }
	}

	public partial class Camera
	{
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
	}

	public partial class Rigidbody
	{
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.position, force), mode);
		}
	}

	public partial class ParticleSystem
	{
		public float startRotation;
	}
}
