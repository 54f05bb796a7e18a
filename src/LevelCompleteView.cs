/*
 * Runs the level-complete screen. Show picks between the stage-unlock panel and the continue
 * button, asks the Android activity for an interstitial and starts DelayedShow. That coroutine
 * reveals the view after a pause, plays effects and sound, enables continue and may show cross
 * promotion. Hide stops the coroutine by name. Update rewrites two child labels with fixed Chinese
 * text until both read as expected.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DigIt;

public class LevelCompleteView : ViewScript
{
	public static LevelCompleteView instance;
	public Button continueButton;
	public GameObject stageObject;
	public Text stageTitle;
	public Text stageText;
	public Image stageImage;
	public Image topImage;
	public ParticleSystem levelParty;
	public LevelRatingRequest levelRatingRequest;
	public AudioSource audioSource;
	public AudioSource musicSource;
	public AudioSource confettiSource;
	[HideInInspector]
	public bool crossPromoEnabled = true;
	/// <summary>
	/// Once true, Update stops scanning children.
	/// </summary>
	bool isZh;
	


	/// <summary>
	/// Awake this instance.
    /// </summary>
    public override void Awake() {
        instance = this;
        base.Awake();
	}

	/// <summary>
	/// With a positive nextStageID the continue button is hidden and the stage unlock shows
	/// instead; otherwise continue appears only when another level exists in this stage.
	/// </summary>
	public void Show(int level_id, int nextStageID, int solvedLevels) {
		if (AdminSettingsView.instance.UIOn) {
			if (nextStageID > 0) {
				continueButton.gameObject.SetActive(false);
				StageView.instance.Unlock(nextStageID);
			} else {
				stageObject.SetActive(false);
				var nextLevelID = GameManager.instance.localDB.FindNextLevelIDInStage(level_id, true);
				continueButton.gameObject.SetActive(nextLevelID > 0);
			}
		}
		levelRatingRequest.gameObject.SetActive(false);

		// Started by name so that Hide's string-based StopCoroutine can stop it.
		StartCoroutine("DelayedShow");

		var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("showInters");
    }

	IEnumerator DelayedShow() {
		// Continue becomes interactable only after both waits, about one second after Show.
		yield return new WaitForSeconds(0.8f);
		
		base.Show();

		if (AdminSettingsView.instance.UIOn) {
			levelParty.transform.position = continueButton.transform.position + Vector3.forward * 20f;
			levelParty.Play();
			confettiSource.Play();
		}

		yield return new WaitForSeconds(0.2f);

		if (SettingsView.instance.soundOn) {
			audioSource.Play();
		}

		if (SettingsView.instance.musicOn) {
			// With music enabled, the music source is stopped here rather than started.
			musicSource.Stop();
		}


		continueButton.interactable = true;

		// Cross promotion needs the UI on, the flag set and a player without no-ads.
		if (AdminSettingsView.instance.UIOn && crossPromoEnabled && !GameManager.instance.playerData.no_ads) {
			VoodooSauce.ShowCrossPromo(null, null);
		}
	}

	public override void Hide() {
		StopCoroutine("DelayedShow");
		base.Hide();
	}

	public void Update() {

    if (!isZh)
    {
        // GetComponentsInChildren lists this object first, so indices 4 and 8 are fixed positions
        // in the hierarchy order.
        var children = transform.GetComponentsInChildren<Transform>();

        for (int i = 0; i < children.Length; ++i)
        {
            // Once both labels already match, the scan ends for good.
            if (children[8].GetComponent<Text>().text == "下一关" && children[4].GetComponent<Text>().text == "非常棒")
            {
                isZh = true;
                break;
            }
            if (children[i].name == "Text" && i == 8)
            {
                children[i].GetComponent<Text>().text = "下一关";
            }
            if (children[i].name == "Text" && i == 4)
            {
                children[i].GetComponent<Text>().text = "非常棒";
            }
        }
    }
	}
}
