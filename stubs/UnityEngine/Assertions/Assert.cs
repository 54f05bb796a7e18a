// Stand-in for the Unity engine (not the engine itself): UnityEngine.Assertions, which src imports but calls nothing of.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
