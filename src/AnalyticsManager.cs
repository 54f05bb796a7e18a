using System;
using System.Collections.Generic;
using UnityEngine;
using DigIt;

/// <summary>
/// Reports the game's events to analytics; each event is logged through Debug.Log.
/// </summary>
public class AnalyticsManager : MonoBehaviour {
	public static AnalyticsManager instance;

	[HideInInspector]
	public int day;		// days since the first launch, 0 on the first day

	int level_id;		// the level started last: a skip reports it after the next one is set up

	void Awake() {
		instance = this;
		string firstLaunch = PlayerPrefs.GetString("first_launch", "");
		if (firstLaunch == "") {
			firstLaunch = DateTime.UtcNow.ToString("yyyy-MM-dd");
			PlayerPrefs.SetString("first_launch", firstLaunch);
		}
		day = (int)(DateTime.UtcNow.Date - DateTime.Parse(firstLaunch)).TotalDays;
	}

	/// <summary>
	/// True unless the player is in one of the cohorts that time the skip button themselves.
	/// </summary>
	public bool TestDefaultSkipButton() {
		string cohort = VoodooSauce.GetPlayerCohort();
		return cohort != "Skip1" && cohort != "Skip2" && cohort != "Solution1" && cohort != "Solution2";
	}

	/// <summary>
	/// Tags the player with the cohort of the A/B test once a new app config arrived.
	/// </summary>
	public void SetupABTesting() {
		string cohort = VoodooSauce.GetPlayerCohort();
		LogCustomEvent("ABTesting", new Dictionary<string, object> { { "cohort", cohort ?? "none" } });
	}

	public void LevelStart() {
		level_id = GameManager.instance.playerData.level_id;
		LogLevelEvent("LevelStart");
	}

	public void LevelCompleted() {
		LogLevelEvent("LevelCompleted");
	}

	public void LevelSkipped() {
		LogLevelEvent("LevelSkipped");
	}

	public void LevelSkippedToMenu() {
		LogLevelEvent("LevelSkippedToMenu");
	}

	public void LevelRestart(float timeSpent) {
		LogCustomEvent("LevelRestart", new Dictionary<string, object> { { "level_id", level_id }, { "time_spent", timeSpent } });
	}

	public void AllLevelsCompleted(int levels, int timeSpent) {
		LogCustomEvent("AllLevelsCompleted", new Dictionary<string, object> { { "levels", levels }, { "time_spent", timeSpent } });
	}

	public void didShowInterstitialAd() {
		LogCustomEvent("InterstitialShown");
	}

	public void didShowRewardedVideo(string placement) {
		LogCustomEvent("RewardedVideoShown", new Dictionary<string, object> { { "placement", placement } });
	}

	void LogLevelEvent(string eventName) {
		LogCustomEvent(eventName, new Dictionary<string, object> { { "level_id", level_id } });
	}

	public void LogCustomEvent(string eventName, Dictionary<string, object> parameters = null) {
		string text = "Analytics event: " + eventName;
		if (parameters != null) {
			foreach (KeyValuePair<string, object> p in parameters) {
				text += " " + p.Key + "=" + p.Value;
			}
		}
		Debug.Log(text);
	}
}
