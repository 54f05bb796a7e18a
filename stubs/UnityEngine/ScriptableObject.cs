// Stand-in for the Unity engine (not the engine itself): the base of data assets.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
