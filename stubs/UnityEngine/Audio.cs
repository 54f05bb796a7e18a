// Stand-in for the Unity engine (not the engine itself): audio sources and clips (values kept, nothing heard).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		float vol = 1f;
		public float pitch = 1f;

		// Kept within 0 to 1, as Unity
		public float volume
		{
			get { return vol; }
			set { vol = Mathf.Clamp01(value); }
		}

		// True after Play until Stop (a clip never ends on its own here)
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
