/*
 * Drives the in-level screen's solution and skip buttons. Show decides whether the solution button
 * appears and schedules the skip button by player cohort through string-named Invoke calls. Hide
 * and a skip tap cancel those pending calls. RefreshSkipButton re-evaluates after restarts or a
 * finished video, and IsSkipButtonAvailable decides whether a skip is offered at all. A tap plays
 * a rewarded video whose callback either grants a solution hint or skips the level, depending on
 * cohort.
 */
using UnityEngine;
using UnityEngine.UI;
using DigIt;

public class GameView : ViewScript
{
	public static GameView instance;
	public Button solutionButton;
	public Button restartButton;
	public SkipButton skipButton;
	public LevelPlateScript levelPlate;
	public Image hintImage;

	public Color skipColor;
	public Color solutionColor;

	/// <summary>
	/// Set true when a rewarded video starts and false again when its callback arrives.
	/// </summary>
	bool isShowingRV;

	/// <summary>
	/// Awake this instance.
    /// </summary>
    public override void Awake() {
        instance = this;
        base.Awake();
	}
    /// <summary>
	/// Start this instance.
    /// </summary>
	void Start()
	{
	}

	public override void Show() {
		base.Show();

		SetupSkipButtonAtLevelStart();
		// The solution button stays hidden only when the Android activity reports no video ads and
		// the player has no stored solutions; either one alone keeps it visible.
		if (!new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("hasVideoAds") && GameManager.instance.playerData.solutions <= 0)
		{
			solutionButton.gameObject.SetActive(false);
		}
		else
		{
			solutionButton.gameObject.SetActive(true);
		}
 		// Any descendant named ShopButton is switched off on every Show; GetComponentsInChildren
 		// includes this object itself and skips inactive objects by default.
 		var children = transform.GetComponentsInChildren<Transform>();
        foreach (var child in children)
        {
            Debug.Log("游戏界面=" + child.name);
            if (child.name == "ShopButton")
            {
				child.gameObject.SetActive(false);
			}
        }
	}

    
    public override void Hide() {
	    // Pending timed calls are cancelled so the skip button can't appear or bounce after the
	    // screen is gone.
	    CancelInvoke("ShowSkipButton");
	    CancelInvoke("BounceSkipButton");
        base.Hide();
        if (!AnalyticsManager.instance.TestDefaultSkipButton())
        {
            skipButton.HideNow();
        }

	}

	void SetupSkipButtonAtLevelStart() {
		CancelInvoke("ShowSkipButton");
		CancelInvoke("BounceSkipButton");
	    // If the button is still up from the previous level, it is only bounced again rather than
	    // rescheduled.
	    if (skipButton.isShowing && !AnalyticsManager.instance.TestDefaultSkipButton())
	    {
	        Invoke("BounceSkipButton", GameGlobals.popSkip);
	        return;
	    }
	    // Skip cohorts also need IsSkipButtonAvailable, Solution cohorts get the timer whatever
	    // the level state, and any other cohort schedules nothing.
	    if (VoodooSauce.GetPlayerCohort() == "Skip1" && this.IsSkipButtonAvailable()) {
			Invoke("ShowSkipButton", GameGlobals.showSkip1);
		} else if (VoodooSauce.GetPlayerCohort() == "Solution1") {
			Invoke("ShowSkipButton", GameGlobals.showSkip1);
		} else if (VoodooSauce.GetPlayerCohort() == "Skip2" && this.IsSkipButtonAvailable()) {
			Invoke("ShowSkipButton", GameGlobals.showSkip2);
		} else if (VoodooSauce.GetPlayerCohort() == "Solution2") {
			Invoke("ShowSkipButton", GameGlobals.showSkip2);
		}
	}

	bool IsSkipButtonAvailable() {
		if (VoodooSauce.GetPlayerCohort() == "Solution1" || VoodooSauce.GetPlayerCohort() == "Solution2") return true;
		// A result of 0 means the stage has no next level, so there is nothing to skip to.
		var nextLevelID = GameManager.instance.localDB.FindNextLevelIDInStage(GameManager.instance.playerData.level_id, true);
		if (nextLevelID == 0) return false;
		Debug.Log("nextlevelID:" + nextLevelID);
		var levelStats = GameManager.instance.localDB.GetLevelStats(GameManager.instance.playerData.level_id);
		var nextLevelStats = GameManager.instance.localDB.GetLevelStats(nextLevelID);
		bool solved = levelStats.solved > 0;
		// A skip is offered only while the next level is locked or has no stats yet; an already
		// unlocked next level returns false.
		return (nextLevelStats != null && nextLevelStats.unlocked == 0) || nextLevelStats == null;
	}

	void ShowSkipButton() {
		skipButton.Show();
		Invoke("BounceSkipButton", GameGlobals.popSkip);
	}

	void BounceSkipButton() {
		skipButton.Bounce();
	}

	public void RefreshSkipButton() {
		Debug.Log("Restart: restarts:" + GameManager.instance.restarts + "/" + GameManager.instance.localDB.GetAppConfigInt("restartsToSkip", 0) + " IsRewardedVideoAvailable:" + VoodooSauce.IsRewardedVideoAvailable());
	    if (AnalyticsManager.instance.TestDefaultSkipButton()) {
            // Below the configured restart count, or with no video ready, this branch hides the
            // button, while the other branch reschedules it by cohort. Example: restartsToSkip 3
            // with 2 restarts hides or reschedules; at 3 restarts with a video ready the button
            // shows if a skip is available.
            if (GameManager.instance.restarts < GameManager.instance.localDB.GetAppConfigInt("restartsToSkip", 0) || VoodooSauce.IsRewardedVideoAvailable() == false) {
                skipButton.Hide();
                    return;
            }
            if (IsSkipButtonAvailable()) {
                skipButton.Show();
            }
	    }
	    else {
	        if (GameManager.instance.restarts < GameManager.instance.localDB.GetAppConfigInt("restartsToSkip", 0) || VoodooSauce.IsRewardedVideoAvailable() == false) {
	            SetupSkipButtonAtLevelStart();
                return;
	        }
	        if (IsSkipButtonAvailable()) {
	            skipButton.Show();
	            // Any earlier bounce timer is cleared so only one bounce stays queued.
	            this.CancelInvoke("BounceSkipButton");
	            this.Invoke("BounceSkipButton", GameGlobals.popSkip);
	        }
	    }
	}

	public void SkipButtonTapped() {
		Debug.Log("•••Skip button tapped");
		isShowingRV = true;
		VoodooSauce.ShowRewardedVideo(RewardedVideoToSkipCompleted);
		// The button and its timers are cleared at once; the video callback decides what happens
		// next.
		skipButton.Hide();
		CancelInvoke("ShowSkipButton");
		CancelInvoke("BounceSkipButton");
	}

	public void RewardedVideoToSkipCompleted(bool success) {
		isShowingRV = false;
		Debug.Log("•••RewardedVideoToSkipCompleted success:" + success);
		// A failed video grants nothing but still refreshes the button below.
		if (success) {
			// Solution cohorts receive a hint called with true; every other cohort skips the level
			// outright.
			if (VoodooSauce.GetPlayerCohort() == "Solution1" || VoodooSauce.GetPlayerCohort() == "Solution2") {
				GameManager.instance.HintButtonTapped(true);
				AnalyticsManager.instance.didShowRewardedVideo("solution");
			} else {
				GameManager.instance.SkipLevel();
				AnalyticsManager.instance.didShowRewardedVideo("skip");
			}
		}
		RefreshSkipButton();
	}
}
