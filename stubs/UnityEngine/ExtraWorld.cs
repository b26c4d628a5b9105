// Stand-in for the engine (Unity): members that the world scripts use.
namespace UnityEngine
{
	public partial class Transform
	{
		// Set by the engine when the transform has been changed; it starts true, as in the engine, and stays so until a script clears it.
		public bool hasChanged = true;
	}

	public partial struct Vector4
	{
		// As in the engine: z and w are 0.
		public static implicit operator Vector4(Vector2 v) { return new Vector4(v.x, v.y, 0, 0); }
	}
}
