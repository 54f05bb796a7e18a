// Stand-in for the Unity engine (not the engine itself): frame time, advanced by the host's frames.
namespace UnityEngine
{
	public static class Time
	{
		// Seconds since the start, kept in double; no time scale (src never changes it)
		internal static double now;
		internal static double fixedNow;
		internal static float frameDelta;
		internal static bool inFixedStep;
		static float fixedStep = 0.02f;

		// Inside FixedUpdate, time and deltaTime are the fixed step's, as in Unity
		public static float time { get { return (float)(inFixedStep ? fixedNow : now); } }
		public static float deltaTime { get { return inFixedStep ? fixedStep : frameDelta; } }
		public static float unscaledTime { get { return (float)now; } }
		public static float unscaledDeltaTime { get { return frameDelta; } }

		public static float fixedDeltaTime
		{
			get { return fixedStep; }
			set { fixedStep = value; }
		}

		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			now = 0;
			fixedNow = 0;
			frameDelta = 0f;
			inFixedStep = false;
			fixedStep = 0.02f;
			frameCount = 0;
		}
	}
}
