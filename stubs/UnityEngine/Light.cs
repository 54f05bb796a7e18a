// Stand-in for the Unity engine (not the engine itself): a light's values.
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
	}
}
