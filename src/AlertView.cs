/*
 * Setup writes the three texts, stores both callbacks and shows the alert. A null cancelText hides
 * the cancel button and leaves its previous label. Each button runs its stored callback, when
 * there is one, before calling Hide, and the callbacks stay stored until the next Setup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Alert with an OK and, when a cancel text is given, a cancel button.
/// </summary>
public class AlertView : ViewScript {
	public static AlertView instance;
	public Text title;
	public Text body;
	public Button okButton;
	public Button cancelButton;
	public Text okButtonLabel;
	public Text cancelButtonLabel;

	System.Action okAction;
	System.Action cancelAction;

	public override void Awake() {
		instance = this;
		base.Awake();
	}

	public void Setup(string titleText, string bodyText, string okText, string cancelText, System.Action okAction, System.Action cancelAction) {
		this.title.text = titleText;
		this.body.text = bodyText;
		this.okButtonLabel.text = okText;
		this.okAction = okAction;
		this.cancelAction = cancelAction;

		if (cancelText != null) {
			this.cancelButtonLabel.text = cancelText;
		}
		this.cancelButton.gameObject.SetActive(cancelText != null);
		Show();
	}

	public void OKButtonTapped() {
		if (okAction != null)
			okAction();
		Hide();
	}

	public void CancelButtonTapped() {
		if (cancelAction != null)
			cancelAction();
		Hide();
	}
}
