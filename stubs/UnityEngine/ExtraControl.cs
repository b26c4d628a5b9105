// Stand-in for the engine (Unity): members that the control scripts use.
namespace UnityEngine
{
	// A video texture: keeps whether it is playing; shows nothing.
	public partial class MovieTexture : Texture
	{
		public bool loop;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Pause() { playing = false; }
		public void Stop() { playing = false; }
	}
}
