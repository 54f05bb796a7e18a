// Stand-in for the Unity engine (not the engine itself): the data of a pointer event on a UI object.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		// Movement of the pointer since the last event, in pixels.
		public Vector2 delta;
	}
}
