using UnityEngine;
using UnityEngine.UI;

public class HideUI : MonoBehaviour
{
	public Image[] images;
	public Text[] labels;

	/// <summary>
	/// Applies the admin UI visibility each time the object is enabled, by setting alpha to full or
	/// zero.
	/// </summary>
	void OnEnable ()
	{
		if (AdminSettingsView.instance == null) {
			return;
		}

		foreach (Image i in images) {
			Color c = i.color;
			c.a = AdminSettingsView.instance.UIOn ? 1.0f : 0f;
			i.color = c;
		}
		foreach(Text i in labels) {
			Color c = i.color;
			c.a = AdminSettingsView.instance.UIOn ? 1.0f : 0f;
			i.color = c;
		}
	}
}
