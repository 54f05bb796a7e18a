/*
 * Shows one level's cell in the stage list. Setup stores the level id and title, then UpdateCell
 * picks the status sprite from the unlocked and solved flags and shows the current-level marker on
 * the cell matching the player's level. A normal tap on an unlocked cell is passed to UIManager.
 * Holding left Alt while tapping instead cycles the level's stored state from locked to unlocked
 * to solved and back to locked in the local database, then redraws the cell.
 */
using UnityEngine;
using UnityEngine.UI;
using DigIt;

public class LevelCellButtonScript : MonoBehaviour {
	[HideInInspector]
	public int level_id;
	public Text levelLabel;
	public Image buttonImage;
	public Image statusImage;
	public Image currentImage;
    public Sprite lockSprite;
    public Sprite playSprite;
    public Sprite checkSprite;
    public Sprite starSprite;
    [HideInInspector]
    public bool unlocked;
    [HideInInspector]
    public bool solved;
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Setup is the only place the id and title are set, and it draws the cell at once through
	/// UpdateCell.
	/// </summary>
	public virtual void Setup(int level_id, string title, bool unlocked, bool solved) {
		this.level_id = level_id;
		this.levelLabel.text = title;
		this.UpdateCell(unlocked, solved);
	}
    public virtual void UpdateCell(bool unlocked, bool solved) {
        this.unlocked   = unlocked;
        this.solved     = solved;

		// A locked cell shows the lock whatever its solved flag. Since hasTrophy is false here, a
		// solved cell shows the check sprite and an unsolved unlocked cell shows the play sprite.
		if (!unlocked) {
			statusImage.sprite = this.lockSprite;
		}
		else {
			if (solved) {
				bool hasTrophy = false;
		        statusImage.sprite = hasTrophy ? this.starSprite : this.checkSprite;
			}
			else {
				statusImage.sprite = this.playSprite;
			}
		}
		// Only the cell whose id equals the player's level_id shows the marker, and each redraw of
		// that cell asks StageView to scroll to it.
		if (GameManager.instance.playerData.level_id == this.level_id) {
			currentImage.gameObject.SetActive(true);
			StageView.instance.ScrollToCell (this);
		}
		else {
			currentImage.gameObject.SetActive(false);
		}
    }
	
	public virtual void LevelCellButtonTapped() {
		// The cycle reads the database, not the cached flags: a level stored as unlocked=1,
		// solved=0 is marked solved and redrawn as unlocked and solved.
		if (Input.GetKey(KeyCode.LeftAlt)) {
			LevelStats levelstats = GameManager.instance.localDB.GetLevelStats(level_id);
			
			if (levelstats.unlocked == 0) {
				GameManager.instance.localDB.UnlockLevel(level_id, true);
				this.UpdateCell(true, false);
			} else if (levelstats.solved == 0) {
				GameManager.instance.localDB.DidSolveLevel(level_id);
				this.UpdateCell(true, true);
			} else {
				GameManager.instance.localDB.LockLevel(level_id);
				this.UpdateCell(false, false);
			}
		}
		else {
			// An ordinary tap checks only the cached unlocked flag set by the last UpdateCell.
			if (unlocked) {
				UIManager.instance.LevelCellTapped(this);
			}
			else {
                Debug.Log ("Level was locked, hold down ALT to unlock it");
			}
		}
	}
	
	void Update () {
	
	}
}
