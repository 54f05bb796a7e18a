/*
 * Builds a compact stage section with a numbered title and a grid of LevelCellButtonScript cells.
 * Each cell's unlocked and solved flags come from localDB, and levels are unlocked in localDB as
 * the grid is built. Re-enabling the object re-reads every cell from localDB.
 */
using System.Collections.Generic;
using DigIt;
using static LocalDB;
using UnityEngine;
using UnityEngine.UI;

public class StageSectionScript : MonoBehaviour
{

	[HideInInspector]
	public int stage_id;
	public GameObject levelGrid;
	public GameObject levelCellPrefab;
	public Text stageTitle;
	public Image topImage;
	public Image bgImage;

	public Stage stage;
	[HideInInspector]
	public List<LevelCellButtonScript> cells;

    void Start() {

    }

    void OnEnable() {
		UpdateStage();
	}

	public void Setup(int stage_id, int stageNumber, string title, Theme theme, Stage stage) {
		this.stage_id = stage_id;
		this.stage = stage;

		stageTitle.text = stageNumber + ". " + title;

        IEnumerable<Level> stage_levels = GameManager.instance.localDB.GetStageLevels(stage_id);

        cells = new List<LevelCellButtonScript>();
		int i = 0;
		LevelStats previousLevelStats = null;
        foreach (Level level in stage_levels) {
            GameObject temp = Instantiate(levelCellPrefab, levelGrid.transform);
            temp.name = "level " + level.id;

            bool unlocked = false;
			bool solved = false;

			LevelStats level_stats = GameManager.instance.localDB.GetLevelStats(level.id);

			// Once the score reaches the stage's required score, the first level is written as
			// unlocked on every Setup. An existing stats row is re-fetched and marked unlocked;
			// with no row, the local flag alone keeps the level unlocked on screen.
			if (i == 0 && GameManager.instance.playerData.score >= stage.required_score_to_unlock) {
				// we unlock the first level in the new stage cause the current stage is unlocked
				if (level_stats != null) {
					level_stats = GameManager.instance.localDB.GetOrCreateLevelStats(level.id);
					level_stats.unlocked = 1;
				}
				Debug.Log("Unlock first level in next stage");
				GameManager.instance.localDB.UnlockLevel(level.id, true);
				unlocked = true;
			}

			// Stored stats, with the unlock just written, override the flags. With no stats row,
			// the unlock above stands on screen.
			if (level_stats != null) {
				unlocked = level_stats.unlocked > 0;
                solved = level_stats.solved > 0;
			}

			// A level opens when the previous level has a stats row with solved equal to 1. A
			// level without a row breaks this chain for the one after it.
			if (previousLevelStats != null && previousLevelStats.solved == 1 && !unlocked) {
				GameManager.instance.localDB.UnlockLevel(level.id, true);
                unlocked = true;
            }

            LevelCellButtonScript cell_script = temp.GetComponent<LevelCellButtonScript>();
            string titleText = (i + 1).ToString() + ".";
            cell_script.Setup(level.id, titleText, unlocked, solved);
            cells.Add(cell_script);
            previousLevelStats = level_stats;
            i++;
		}

		// Hiding the template after cloning keeps it out of the grid while the copies stay active.
		levelCellPrefab.SetActive(false);
		
	}

	public void UpdateStage() {
        // cells is null before Setup, so an early OnEnable does nothing. Cells without a stats row
        // keep their current look.
        if (cells == null || cells.Count == 0) return;
        Debug.Log("Update stage section:" + stage_id);
		foreach (LevelCellButtonScript cell in cells) {
			LevelStats level_stats = GameManager.instance.localDB.GetLevelStats(cell.level_id);
			if (level_stats != null) {
				cell.UpdateCell(level_stats.unlocked == 1, level_stats.solved == 1);
			}
		}
	}
}
