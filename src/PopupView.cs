/*
 * Shows a modal popup with a title, body text and illustration, in one of two layouts. When
 * declineText is given it shows an accept and decline pair; when it is null it shows a single OK
 * button. The tapped button runs its stored callback and then hides the popup. Opening it also
 * hides the cross-promo and the banner ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupView : ViewScript {
	public static PopupView instance;
	public Text title;
	public Text body;
	public Button okButton;
	public Button acceptButton;
	public Button declineButton;
	public Text okButtonText;
	public Text acceptButtonLabel;
	public Text declineButtonLabel;
	public Image illustrationImage;

	System.Action acceptAction;
	System.Action declineAction;
	
	public override void Awake(){
		instance = this;
		base.Awake();
	}

	public void Setup(string titleText, string bodyText, string acceptText, string declineText, System.Action acceptAction, System.Action declineAction, string illustrationName){
		this.title.text = titleText;
		this.body.text = bodyText;
		// The accept text labels both the OK button and the accept button, whichever layout ends
		// up visible.
		this.okButtonText.text = acceptText;
		this.acceptButtonLabel.text = acceptText;
		// Loads the sprite from Resources/Illustrations by name.
		this.illustrationImage.sprite = Resources.Load<Sprite>("Illustrations/" + illustrationName);
		this.acceptAction = acceptAction;

		if(declineText != null){
			this.declineButtonLabel.text = declineText;
			this.declineAction = declineAction;
			this.declineButton.gameObject.SetActive(true);
			this.acceptButton.gameObject.SetActive(true);
			this.okButton.gameObject.SetActive(false);
		}else{
			this.declineButton.gameObject.SetActive(false);
			this.acceptButton.gameObject.SetActive(false);
			this.okButton.gameObject.SetActive(true);
		}
		Show();
		VoodooSauce.HideCrossPromo();
		DigIt.GameManager.instance.HideBannerAd();

	}

	/// <summary>
	/// The callback runs before Hide, so it sees the popup still open.
	/// </summary>
	public void OKButtonTapped(){
		if(acceptAction != null)
			acceptAction();
		Hide();
	}

	public void CancelButtonTapped(){
		if(declineAction != null)
			declineAction();
		Hide();
	}
}
