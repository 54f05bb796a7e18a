// Stand-in for Unity UI (not the package itself): Image, a UI picture whose sprite and colour are kept.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public Sprite sprite;
	}
}
