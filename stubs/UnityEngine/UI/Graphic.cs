// Stand-in for Unity UI (not the package itself): Graphic, the base of the UI elements that draw, keeping their colour.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}
}
