// Stand-in for Unity UI (not the package itself): Text, a label whose string and style are kept.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public Font font;
	}
}
