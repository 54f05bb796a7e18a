// Stand-in for Unity UI (not the package itself): Canvas and CanvasGroup, which keep their settings.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		// Screen pixels per canvas unit; the host sets it for its screen.
		public float scaleFactor = 1f;
		public float planeDistance = 100f;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}
}
