// Stand-in for the Unity engine (not the engine itself): the social platforms namespace, which the scripts import but whose types they never use.
namespace UnityEngine.SocialPlatforms
{
	// Only makes the namespace exist for the scripts' using directive.
	internal static class NamespaceMarker
	{
	}
}
