// Stand-in for the Unity engine (not the engine itself): the UI event system, which finds no pointer over UI.
namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		static EventSystem instance;

		// The scene's event system, made on first use.
		public static EventSystem current
		{
			get
			{
				if (instance is null)
					instance = new EventSystem();
				return instance;
			}
		}

		// No pointer is ever over a UI object: the host's touches all reach the game.
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}
}
