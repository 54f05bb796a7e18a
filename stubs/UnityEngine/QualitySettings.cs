// Stand-in for the Unity engine (not the engine itself): the quality level, only kept.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static int level;

		public static void SetQualityLevel(int index) { level = index; }
	}
}
