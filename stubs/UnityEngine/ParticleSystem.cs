// Stand-in for the Unity engine (not the engine itself): a particle system, only playing or not (nothing simulated).
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
	}
}
