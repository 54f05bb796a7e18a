// Stand-in for Unity UI (not the package itself): Selectable, the base of the controls the user can use, and Button.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : Behaviour
	{
		public bool interactable = true;

		Image targetImage;

		// The graphic that shows the control's state; the control's own Image unless set.
		public Image image
		{
			get
			{
				if (targetImage is null && gameObject != null)
					targetImage = GetComponent<Image>();
				return targetImage;
			}
			set { targetImage = value; }
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		// A host clicks the button with onClick.Invoke(), after checking interactable as the
		// event system does.
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
