// Stand-in for the Unity engine (not the engine itself): Font, a font asset that a Text refers to.
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
