/*
 * Runs one stage page. Setup applies the theme art and a title, translated when it is a known
 * English name, and builds LevelCellScript cells whose unlocked and solved flags come from
 * localDB, writing unlocks as it goes. Init applies lock, coming-soon or needs-update states, and
 * Update counts down to release. OnEnable re-reads every cell from localDB, and Show, Hide and
 * their Now forms pass through to each cell. requireUpdate is read while cells are built, so it
 * only blanks cells built after Init sets it.
 */
using System.Collections;
using System.Collections.Generic;
using DigIt;
using static LocalDB;
using UnityEngine;
using UnityEngine.UI;

public class StageScript : MonoBehaviour
{

	[HideInInspector]
	public int stage_id;
	public GameObject levelGrid;
    public GameObject nextLevelButton;
    public GameObject notifyButton;
    public GameObject comingSoon;
	public GameObject levelCellPrefab;
	public Text stageTitle;
    public Text stageBody;
    public Text ComingSoonLabel;
	public Image illustration;
	public Image background;

	public Stage stage;
	[HideInInspector]
	public List<LevelCellScript> cells = new List<LevelCellScript>();
	private Theme theme;
	private int counter = 0;
    private int timeLeft = 0;
    [HideInInspector]
	public bool requireUpdate;

	// Buy Stage
	public RectTransform rTRN;
	public Text titleLabel;
	public Text stageLabel;
	public Text starLabel;
	public Transform container;
	public Image lockImage;
	public StarParty party;
	public int stageIndex = 0;

	void Start() {
		// GetComponentsInChildren includes the button itself. Every object named Text among them
		// gets the Chinese label.
		Transform[] children = nextLevelButton.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; i++) {
            if (children[i].name == "Text") {
                children[i].GetComponent<Text>().text = "下一关";
            }
        }
    }


    void OnEnable() {
		UpdateStage();
	}

	public void Setup(int stage_id, int stageNumber, string title, Theme theme, Stage stage) {
		this.theme = theme;

		// Cells from an earlier Setup are destroyed first, so calling Setup again rebuilds the
		// grid instead of adding to it.
		for (int i = 0; i < cells.Count; i++) {
			Destroy(cells[i].gameObject);
		}
		cells.Clear();

		illustration.sprite = theme.illustration;
		background.sprite = theme.background;
        background.color = theme.sandColor;

        this.stage_id = stage_id;
		this.stage = stage;

		// The template must be active while it is cloned so the copies start active. It is hidden
		// again at the end of Setup.
		levelCellPrefab.SetActive(true);

		// Translation

        if (title == "Sandbox") {
            // Known English stage titles are swapped for Chinese ones; any other title is shown
            // unchanged.
            title = "沙盒";
        } else if (title == "Multi-color") {
            title = "多彩";
        } else if (title == "Boombox!") {
            title = "立体音响";
        } else if (title == "Digger's Delight") {
            title = "惊喜挖掘机";
        } else if (title == "Newton's Laws") {
            title = "牛顿定律";
        } else if (title == "Tricky Levels") {
            title = "棘手关卡";
        } else if (title == "Flower Power") {
            title = "花的力量";
        } else if (title == "Coffee Break") {
            title = "休息时间";
        } else if (title == "Keep on Rolling") {
            title = "不停向前";
        } else if (title == "Blow me Away") {
            title = "吹散";
        } else if (title == "Mission to Mars") {
            title = "火星任务";
        } else if (title == "Bump me up") {
            title = "撞飞";
        } else if (title == "Night Shift") {
            title = "夜间模式";
        }

        // For example, stage 3 titled Sandbox shows as "3. " followed by its Chinese title.
        stageTitle.text = stageNumber + ". " + title;

        // State 1 marks a test stage: it shows the localized test text and hides the illustration.
        // Init also labels it as a beta.
        if (this.stage.state == 1) {
            stageBody.text = LocalizationManager.GetLocalizedValue("Test Stage", "Here are some new levels we want you to test, please let us know what you think about them");
            illustration.gameObject.SetActive(false);
        } else {
            stageBody.text = "";
        }
        SetupCellsForStage(stage_id);

		levelCellPrefab.SetActive(false);
		nextLevelButton.SetActive(false);
	}

	public void SetupCellsForStage(int stage_id) {
        IEnumerable<Level> stage_levels = GameManager.instance.localDB.GetStageLevels(stage_id);

        // This replaces the list without destroying any objects; Setup has already destroyed the
        // old cells before calling this.
        cells = new List<LevelCellScript>();
		int i = 0;
		LevelStats previousLevelStats = null;
        foreach (Level level in stage_levels) {
			GameObject temp = Instantiate(levelCellPrefab, levelGrid.transform);
            temp.name = "level " + level.id;

            bool unlocked = false;
			bool solved = false;

			LevelStats level_stats = GameManager.instance.localDB.GetLevelStats(level.id);

			// The first level unlocks once the player's score reaches the stage's required score,
			// for example 120 against 100. The stats row is created if it is missing, and the
			// unlock is written only the first time.
			if (i == 0 && GameManager.instance.playerData.score >= stage.required_score_to_unlock) {
				// we unlock the first level in the new stage cause the current stage is unlocked
                level_stats = GameManager.instance.localDB.GetOrCreateLevelStats(level.id);
				if (level_stats.unlocked == 0) {
					// first time the stage is unlocked
					Debug.Log("Unlock first level in next stage");
                    GameManager.instance.localDB.UnlockLevel(level.id, true);
                    level_stats.unlocked = 1;
                }
				unlocked = true;
			}

			// Stored stats, with the unlock just written, then override the flags set above.
			if (level_stats != null) {
                unlocked = level_stats.unlocked > 0;
                solved = level_stats.solved > 0;
			}


			// A level opens when the previous level has a stats row with solved equal to 1. A
			// previous level with no row never opens the next one, so the chain stops there.
			if (previousLevelStats != null && previousLevelStats.solved == 1 && !unlocked) {
				GameManager.instance.localDB.UnlockLevel(level.id, true);
                unlocked = true;
            }

            // This draws every cell locked and unsolved but does not undo unlocks already written
            // to localDB above.
            if (requireUpdate) {
                unlocked = false;
                solved = false;
            }

            LevelCellScript level_script = temp.GetComponent<LevelCellScript>();
            string titleText = (i + 1).ToString() + ".";
            level_script.Setup(level.id, titleText, unlocked, solved);
            cells.Add(level_script);
            previousLevelStats = level_stats;
            i++;
		}
	}

	public void UpdateStage() {
        // Nothing is refreshed before cells exist, as on the first OnEnable. Cells without a stats
        // row keep their current look.
        if (cells == null || cells.Count == 0) return;
        Debug.Log("Update stage section:" + stage_id);
		foreach (LevelCellButtonScript cell in cells) {
			LevelStats level_stats = GameManager.instance.localDB.GetLevelStats(cell.level_id);
			if (level_stats != null) {
				cell.UpdateCell(level_stats.unlocked == 1, level_stats.solved == 1);
			}
		}
		nextLevelButton.SetActive(false);
	}
    /// <summary>
    /// timeLeft is in seconds and comes first. Above 0, the stage shows a countdown and the
    /// coming-soon panel; otherwise requireUpdate shows the update message. Both cases draw every
    /// cell locked and leave localDB alone.
    /// </summary>
    public void Init(bool locked, bool requireUpdate, int timeLeft) {
        this.requireUpdate = requireUpdate;
        lockImage.gameObject.SetActive(locked);
        // A locked stage dims its illustration to half-transparent black.
        Color color = Color.black;
        color.a = 0.5f;
        illustration.color = locked ? color : Color.white;

        comingSoon.SetActive(false);
        notifyButton.SetActive(false);
        if (timeLeft > 0) {
            this.timeLeft = timeLeft;
            notifyButton.SetActive(!RSNotificationManager.instance.NotificationsAccepted());
            notifyButton.SetActive(false);

            string body = LocalizationManager.GetLocalizedValue("SoonReleased", "This stage will be released soon.\n");
            body += "\n" + timeLeft.ToTimeLeft();
            stageBody.text = body;
            illustration.gameObject.SetActive(false);
            comingSoon.SetActive(true);
            lockImage.gameObject.SetActive(false);
            for (int i = 0; i < cells.Count; i++) {
                cells[i].UpdateCell(false, false);
            }
            ComingSoonLabel.text = LocalizationManager.GetLocalizedValue("Coming Soon", "Coming Soon");
        } else if (requireUpdate) {
            stageBody.text = LocalizationManager.GetLocalizedValue("NeedUpdate", "You need a newer version to play these levels. Please update the app in App Store.");
            illustration.gameObject.SetActive(false);
            lockImage.gameObject.SetActive(false);
            for (int i = 0; i < cells.Count; i++) {
                cells[i].UpdateCell(false, false);
            }
        }

        // This runs after both cases, so a test stage shows the beta label even during a
        // countdown.
        if (stage.state == 1) {
			comingSoon.SetActive(true);
			ComingSoonLabel.text = "Beta version";
		}
	}
    void Update() {
        // Every tenth frame during a countdown, timeLeft is re-read from the stage. At zero or
        // less the panel switches to released and only the first cell is drawn unlocked. Because
        // timeLeft is no longer above 0, this block then stops running.
        counter++;
        if (timeLeft > 0 && counter % 10 == 0) {
            timeLeft = stage.SecondsTilRelease();
            if (timeLeft > 0) {
                string body = LocalizationManager.GetLocalizedValue("SoonReleased", "This stage will be released soon.\n");
                stageBody.text = body + "\n" + timeLeft.ToTimeLeft();
            } else {
                illustration.gameObject.SetActive(true);
                illustration.color = Color.white;
                comingSoon.SetActive(false);
                notifyButton.SetActive(false);
                for (int i = 0; i < cells.Count; i++) {
                    cells[i].UpdateCell(i == 0, false);
                }
                stageBody.text = "";
            }
        }
    }

	public void HideNow() {
		for (int i = 0; i < cells.Count; i++) {
			cells[i].HideNow();
		}
		nextLevelButton.SetActive(false);
	}

	public void ShowNow() {
		for (int i = 0; i < cells.Count; i++) {
			cells[i].ShowNow();
		}
		nextLevelButton.SetActive(false);
	}

	public void Hide() {
		for (int i = 0; i < cells.Count; i++) {
			// The delay index counts down, so the last cell hides first. With 10 cells, cell 0
			// waits 0.2 s and cell 9 waits 0.02 s.
			cells[i].Hide(cells.Count - i);
		}
		nextLevelButton.SetActive(false);
	}

	public void Show() {
		for (int i = 0; i < cells.Count; i++) {
			// Cell i waits i times 0.02 s, so cells appear in order from the first.
			cells[i].Show(i);
		}
		nextLevelButton.SetActive(false);
	}

	/// <summary>
	/// This only changes the display: lock icon, star effect, full-colour illustration and
	/// next-level button. No level is unlocked in localDB here.
	/// </summary>
	public void Unlock() {
		lockImage.gameObject.SetActive(false);
		party.Show();
		illustration.color = Color.white;
		nextLevelButton.SetActive(true);
	}

    public void NotifyButtonTapped() {
        // The button is hidden straight after asking for permission.
        RSNotificationManager.instance.RegisterForNotifications();
        notifyButton.SetActive(false);
    }
}
