// Stand-in for Unity UI (not the package itself): the layout groups, which keep their padding and place nothing.
namespace UnityEngine
{
	// Space around the content, in canvas units
	public class RectOffset
	{
		public int top;
	}
}

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : Behaviour
	{
		public RectOffset padding = new RectOffset();
	}

	// The vertical list that a view scrolls, such as the stage view's
	public class VerticalLayoutGroup : LayoutGroup
	{
	}
}
