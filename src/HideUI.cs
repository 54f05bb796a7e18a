/*
 * On enable, sets the alpha of every listed image and label to 1 or 0 according to
 * AdminSettingsView's UIOn, keeping the colour; it does nothing if that view has no instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideUI : MonoBehaviour
{
	public Image[] images;
	public Text[] labels;

	void OnEnable ()
	{
		if (AdminSettingsView.instance == null) {
			return;
		}

		foreach (Image image in images) {
			Color c = image.color;
			c.a = AdminSettingsView.instance.UIOn ? 1.0f : 0f;
			image.color = c;
		}
		foreach(Text label in labels) {
			Color c = label.color;
			c.a = AdminSettingsView.instance.UIOn ? 1.0f : 0f;
			label.color = c;
		}
	}
}
