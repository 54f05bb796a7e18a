/*
 * Holds the player's level, score, solution count and no-ads flag, loaded from PlayerPrefs with
 * defaults from GameGlobals and written back to PlayerPrefs whenever a setter changes them.
 */
using UnityEngine;

public class PlayerData {
	public int level_id;
	public int score;
	public int solutions;
	public bool no_ads;

	public PlayerData () {
		Init();
	}
	public void Init(){
		score = PlayerPrefs.GetInt("score", 0);
		level_id = PlayerPrefs.GetInt("level_id", GameGlobals.first_level_id);
		solutions = PlayerPrefs.GetInt("solutions", GameGlobals.solutionsFromStart);
		// The flag is stored as an int, where 1 means ads are removed.
		no_ads = (PlayerPrefs.GetInt("no_ads", 0) == 1 ? true : false);
	}
	public void LevelSolved () {
		++score;
		PlayerPrefs.SetInt("score", score);
	}
	public void SetScore(int score){
		this.score = score;
		PlayerPrefs.SetInt("score", score);
	}
	public void ResetScoreAndClearPrefs(){
		// Deletes every PlayerPrefs key, not only the ones used here, then reloads the defaults.
		PlayerPrefs.DeleteAll();
		Init();
	}
	public void AddSolutions(int amount){
		solutions += amount;
		PlayerPrefs.SetInt("solutions", solutions);
	}
	public void SetSolutions(int total){
		this.solutions = total;
		PlayerPrefs.SetInt("solutions", solutions);
	}
	/// <summary>
	/// The purchase is persisted and the banner hidden in every case; premium is enabled only for
	/// an in-app purchase.
	/// </summary>
	public void DidPurchaseNoAds(bool fromIAP){
		no_ads = true;
		PlayerPrefs.SetInt("no_ads", 1);
		DigIt.GameManager.instance.HideBannerAd();
		if(fromIAP)
			VoodooSauce.EnablePremium();
	}
	public void EnterNewLevel(int level_id){
		this.level_id = level_id;
		PlayerPrefs.SetInt("level_id", level_id);
	}
}
