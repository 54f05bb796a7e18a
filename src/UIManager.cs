/*
 * Switches the game between its screens through a static state. StateDidChange shows and hides
 * views and drives GameManager for the target state, then stores that state; a call for the
 * current state does nothing. backState records whether the main or stage view was last entered,
 * so Back returns there. LevelCompleted reads progress from the local database and shows the
 * completion view. On a first-time clear of the last level it also offers notifications and
 * reports the result to the server.
 */
using UnityEngine;
using UnityEngine.UI;
using DigIt;
using SimpleJSON;
using System.Text;
using UnityEngine.Assertions;

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// The first Awake claims the static instance, and later copies leave it in place.
	/// </summary>
	public static UIManager instance = null;
	[HideInInspector]
	public static bool firstSession = true;		//has the first session just started?

	public RectTransform canvasTransform;		//used for the overlay effects
	public Transform rewardContainer;
	public Text levelLabel;
	public Text infoLabel;
	public Text failedLabel;
	public Text solutionsLabel;
	public GameView gameView;
	public ViewScript levelCompleteView;
	public ViewScript stageView;
	public ViewScript mainMenu;
	public Button levelButton;
	/// <summary>
	/// Starts as mainView, so an early StateDidChange(mainView) returns without showing anything.
	/// </summary>
	public static GameState state = GameState.mainView;				//the current game state
	/// <summary>
	/// Only ever set to mainView or stageView.
	/// </summary>
	private GameState backState;                        //which view to return to from stage view
    
	void Awake() {
		if (instance == null) {
			instance = this;
            backState = GameState.mainView;
		}
	}
	
	void Start () {
		// This replaces the inspector value with this object's own RectTransform; the as-cast
		// gives null if it is not one.
		canvasTransform = this.transform as RectTransform;
	}

	static public void StateDidChange(GameState newState) {
		if (newState == state)
			return;
		
		switch (newState) {
		
			case GameState.mainView:
                // state is set to mainView before HomeButtonTapped, so any nested
                // StateDidChange(mainView) it triggers stops at the early-exit check.
                if (state == GameState.levelCompletedView) {
                    GameManager.instance.LevelUp(false);
                    state = GameState.mainView;
                    MainView.instance.HomeButtonTapped();
                }
			    MainView.instance.Show();
                GameManager.instance.SetupMainMenu();
			    StageView.instance.Hide();
			    GameView.instance.Hide();
			    ShopView.instance.Hide();
			    SettingsView.instance.Hide();
			    LevelCompleteView.instance.Hide();
                instance.backState = GameState.mainView;
			    break;

			case GameState.stageView:
                // The stage list pauses physics and shows the main view beneath it.
                GameManager.instance.PausePhysics();
                StageView.instance.Show();
                MainView.instance.Show();
			    GameView.instance.Hide();
			    ShopView.instance.Hide();
                instance.backState = GameState.stageView;
			    break;

			// The shop state only logs a message, though it is still recorded as the current
			// state.
			case GameState.shopView:
                Debug.Log("提示");
			    break;

			case GameState.settingsView:
                GameManager.instance.PausePhysics();
                SettingsView.instance.Show();
			    ShopView.instance.Hide();
			    break;

			// This loads and starts the player's stored level, resumes physics, refreshes the
			// solutions count and re-enables the solution button.
			case GameState.gameView:
                GameManager.instance.StartLevel(GameManager.instance.playerData.level_id);
                GameManager.instance.ResumePhysics();
			    MainView.instance.Hide();
			    StageView.instance.Hide();
			    LevelCompleteView.instance.Hide();
                GameView.instance.Show();
			    ShopView.instance.Hide();
                instance.UpdateSolutions (GameManager.instance.playerData.solutions);
				GameView.instance.solutionButton.interactable = true;
				// The level name plate is shown only when the admin UI setting is on.
				if (AdminSettingsView.instance.UIOn)
					GameView.instance.levelPlate.Show (GameManager.instance.localDB.GetNameOfLevel (GameManager.instance.playerData.level_id), GameManager.instance.levelData.difficulty);
				UpdateLevel();
				break;
				
			case GameState.levelCompletedView:
                // stuff is now in LevelCompleted() below
				GameView.instance.solutionButton.interactable = false;
				UpdateLevel();
				break;

			case GameState.nextLevel:
				UpdateLevel();
				break;
		}

			
		// Set only after the switch, so each case still sees the previous state, as the mainView
		// case needs.
		state = newState;	
	}
	
	public void LevelCompleted(int level_id, bool firstTime) {
        Debug.Log("LevelCompleted:"+level_id+" firstTime:"+firstTime);
		int numberOfStageLevels = GameManager.instance.localDB.GetNumberOfStageLevels();
		int numberSolved = GameManager.instance.localDB.GetNumberOfSolvedLevels();
		Debug.Log("solved " + numberSolved + " of " + numberOfStageLevels);
		
		UIManager.firstSession = false;

		int nextStageWillBeUnlocked = GameManager.instance.localDB.NextStageWillBeUnlocked ();
		LevelCompleteView.instance.Show (GameManager.instance.playerData.level_id, nextStageWillBeUnlocked, numberSolved);
		LevelCompleteView.instance.crossPromoEnabled = true;
		// Notifications are offered only when this solve is first-time and every stage level is
		// solved; cross-promotion is then turned off.
		if (firstTime && numberSolved == numberOfStageLevels) {
			AllLevelsSolved (numberSolved);
			LevelCompleteView.instance.crossPromoEnabled = false;		//disable earlier ads if need be
		}
		// Entering this state disables the solution button.
		StateDidChange(GameState.levelCompletedView);
	}

	public void AllLevelsSolved(int levels) {
		// The prompt is skipped once a device token is stored, and after three prompts. The
		// counter is saved before showing, so the third prompt stores 3 and the fourth call
		// returns here.
		if (PlayerPrefs.GetString ("device_token_hex", "") != "")		// already registered
			return;
		int requests = PlayerPrefs.GetInt ("notif_request", 0);			// nr of times the user has asked
		if (requests >= 3)
			return;
		requests++;
		PlayerPrefs.SetInt ("notif_request", requests);
		string title = LocalizationManager.GetLocalizedValue ("Congrats", "Congratulations");
		string message = LocalizationManager.GetLocalizedValue ("AllLevelsCompleted", "You have completed all levels! Would you like to get a notification when we have added more levels?");
		string cancelLabel = LocalizationManager.GetLocalizedValue ("Cancel", "Cancel");
		string okLabel = LocalizationManager.GetLocalizedValue ("OK", "OK");
		// OK registers for notifications, and Cancel has no handler.
		PopupView.instance.Setup (title, message, okLabel,cancelLabel, AlertOkTapped, null, "WellDone");
		AnalyticsManager.instance.AllLevelsCompleted (levels, GameManager.instance.localDB.GetTotalTimeSpent ());

		// The analytics event and this server report go out only when the prompt is actually
		// shown.
		WWWFormWithChecksum form = new WWWFormWithChecksum ();
		form.AddField ("user_id", GameManager.instance.localDB.user_id);
		form.AddField ("day", AnalyticsManager.instance.day);
		form.AddField ("time_spent", GameManager.instance.localDB.GetTotalTimeSpent ());
		form.AddField ("levels", levels);
		RSPostServer.Post (GameManager.instance.localDB.server_url + "report_levels_solved.php", form, null, null);
	}

	public void AlertOkTapped() {
		RSNotificationManager.instance.RegisterForNotifications ();
	}
	
	static public void UpdateLevel() {
	}
	
	public void UpdateSolutions (int solutions) {
		solutionsLabel.text = solutions.ToString ();
	}
	
	//this is now how a player gets to the next level after completing the current, if not it skips
	public void NextLevelTapped() {
       // The skip button is hidden before levelling up; its Hide does nothing while it is still
       // sliding.
       if (gameView.skipButton.isShowing) {
            gameView.skipButton.Hide();
        } 
		GameManager.instance.LevelUp (true);
        Debug.Log("下一关");
	}
	
	public void LevelCellTapped(LevelCellButtonScript levelButton) {
        Debug.Log("Level cell tapped:"+ levelButton.level_id);
		// This switches levels and hides the stage list without changing the stored state.
		GameManager.instance.SwitchToLevel(levelButton.level_id);
		StageView.instance.Hide();
	}
	
	public void BackButtonTapped() {
		Debug.Log ("Back button tapped");
		// This returns to backState and then clears the solution arrow. If backState is already
		// the current state, only the arrow is cleared.
		AnalyticsManager.instance.LevelSkippedToMenu ();
		StateDidChange (backState);
        GameManager.instance.solutionArrow.CleanUp();
	}
}
