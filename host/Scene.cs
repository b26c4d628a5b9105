// The scene, built in code as the engine would load it.
using UnityEngine;

namespace Host
{
	public static class Scene
	{
		public static void Build()
		{
			Engine.Reset();
			Engine.BeginScene();
			Engine.EndScene();
		}
	}
}
