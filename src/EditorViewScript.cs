/*
 * Editor screen view that, when shown, hides the banner ad and turns the top and bottom safe-zone
 * objects on only for screens narrower than half their height.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DigIt;


public class EditorViewScript : ViewScript
{
	public static EditorViewScript instance;

	public GameObject safeZoneTop;
	public GameObject safeZoneBottom;
	public GameObject bannerAd;

	public override void Awake ()
	{
		instance = this;
		base.Awake ();
	}

	public override void Show ()
	{
		base.Show ();
		UpdateGUI (false);
	}

	public void UpdateGUI (bool showAd)
	{
		// A 1080 by 2340 pixel screen gives 0.46 and enables both zones; 1080 by 1920 gives 0.56
		// and disables them.
		float aspect = Camera.main.pixelWidth * 1f / Camera.main.pixelHeight;
		safeZoneTop.SetActive (aspect < 0.5f);
		safeZoneBottom.SetActive (aspect < 0.5f);
		if (showAd) {
			GameManager.instance.ShowBannerAd ();
		} else {
			GameManager.instance.HideBannerAd ();
		}
	}
}
