using UnityEngine;
using UnityEngine.UI;
using DigIt;

public class GDPRView : ViewScript
{
	public static GDPRView instance;
	public GameObject declineButton;
	GameState oldState;

	public override void Awake() {
		instance = this;
		base.Awake();
	}

	// Use this for initialization
	void Start()
	{
		declineButton.SetActive(false);

		var country = PreciseLocale.GetRegion();

		// Consent is asked only in these listed regions and only until either button stores an
		// answer in GDPR.
		if (System.Array.IndexOf(new string[]{"AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "GB"}, country) > -1) {
			Debug.Log("GDPR: Country " + country + " is member of EU");
			if (PlayerPrefs.GetInt("GDPR", 0) == 0) {
				Show();
			}
		} else {
			Debug.Log("GDPR: Country " + country + " is NOT member of EU");
		}
	}

	public void TOSButtonTapped() {
		Application.OpenURL(GameManager.instance.localDB.GetAppConfigString("TOS_url") + "?language=" + LocalizationManager.instance.language);
		// Decline is offered only after the terms have been opened.
		declineButton.SetActive(true);
	}

	/// <summary>
	/// Decline stores -1 and OK stores 1; either one stops the prompt from returning.
	/// </summary>
	public void DeclineButtonTapped() {
		PlayerPrefs.SetInt("GDPR", -1);
		Hide();
	}

	public void OKButtonTapped() {
		PlayerPrefs.SetInt("GDPR", 1);
		Hide();
	}
}
