// Stand-in for the Unity engine (not the engine itself): audio mixer snapshots (the one last moved to is kept).
namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		// For the host: the snapshot last transitioned to (null before any)
		public static AudioMixerSnapshot current { get; private set; }

		internal static void Reset() { current = null; }

		// Takes effect at once: nothing is heard
		public void TransitionTo(float timeToReach) { current = this; }
	}
}
