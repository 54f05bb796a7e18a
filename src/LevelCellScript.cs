/*
 * Drives one level button in a stage grid. UpdateCell turns a level's unlocked and solved flags
 * into a status sprite, a tint and a current-level marker, and Setup stores the level id and label
 * before the first redraw. A tap opens the level through UIManager, or with Left Alt held it steps
 * the level's stored state in localDB and redraws. Show and Hide scale the cell in or out after a
 * per-cell delay, so a grid can cascade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DigIt;

public class LevelCellScript : LevelCellButtonScript
{

    public Color normalColor;
	public Color solvedColor;
	public Color skippedColor;
	public Color lockedColor;
	public Color currentColor;

	public override void Setup(int level_id, string title, bool unlocked, bool solved) {
		this.level_id = level_id;
		levelLabel.text = title;
		UpdateCell(unlocked, solved);
	}

    /// <summary>
    /// An unlocked, unsolved cell gets one of two looks: the marker and currentColor if it matches
    /// the player's current level_id, or skippedColor for any other level.
    /// </summary>
    public override void UpdateCell(bool unlocked, bool solved) {
		this.unlocked = unlocked;
		this.solved = solved;
		levelLabel.gameObject.SetActive(unlocked);
		if (!unlocked) {
			statusImage.sprite = lockSprite;
			buttonImage.color = lockedColor;
		} else {
			if (solved) {
				statusImage.sprite = false ? starSprite : checkSprite;
				buttonImage.color = solvedColor;
			} else {
				statusImage.sprite = playSprite;
				if (GameManager.instance.playerData.level_id == level_id) {
					currentImage.gameObject.SetActive(true);
					buttonImage.color = currentColor;
				} else {
					currentImage.gameObject.SetActive(false);
					buttonImage.color = skippedColor;
				}
			}
		}
	}

	public override void LevelCellButtonTapped() {
		Debug.Log("LevelCellButtonTapped level_id:"+level_id);
		// Holding Left Alt cycles the stored state and redraws the cell to match: no row or locked
		// becomes unlocked, unlocked becomes solved, and solved becomes locked again. UIManager is
		// not told.
		if (Input.GetKey(KeyCode.LeftAlt)) {
			LevelStats ls = GameManager.instance.localDB.GetLevelStats(level_id);
			if (ls == null || ls.unlocked == 0) {
				GameManager.instance.localDB.UnlockLevel(level_id, true);
				UpdateCell(true, false);
			} else if (ls.solved == 0) {
				GameManager.instance.localDB.DidSolveLevel(level_id);
				UpdateCell(true, true);
			} else {
				GameManager.instance.localDB.LockLevel(level_id);
				UpdateCell(false, false);
			}
			return;
		}
		if (unlocked) {
			UIManager.instance.LevelCellTapped(this);
		} else {
			Debug.Log("Level was locked, hold down ALT to unlock it");
		}
	}

	// - Animations

	public void Hide(int waitIndex) {
		// Both coroutines were started by name, so they can be stopped by name. Stopping both
		// keeps a show and a hide from fighting over the scale.
		StopCoroutine("Hide_CR");
		StopCoroutine("Show_CR");
		StartCoroutine("Hide_CR", waitIndex*0.02f);
		currentImage.gameObject.SetActive(false);
	}

	public void HideNow() {
		transform.localScale = Vector3.one * 0.0001f;
		currentImage.gameObject.SetActive(false);
	}
	
	public void ShowNow() {
		transform.localScale = Vector3.one;
		currentImage.gameObject.SetActive(GameManager.instance.playerData.level_id == level_id);
	}

	public void Show(int waitIndex) {
		StopCoroutine("Hide_CR");
		StopCoroutine("Show_CR");
		StartCoroutine("Show_CR", waitIndex*0.02f);
		currentImage.gameObject.SetActive(GameManager.instance.playerData.level_id == level_id);
	}

	IEnumerator Hide_CR(float wait) {
		float duration = 0.25f;
		float elapsedTime = 0.0f;
		// Starting from the current scale lets an interrupted animation reverse smoothly. Elapsed
		// time is clamped to duration, so the loop always ends, and the line after the loop sets
		// the exact end scale.
		float startSize = transform.localScale.x;
		float endSize = 0.0001f;

		yield return new WaitForSeconds(wait);

		while ( elapsedTime < duration ) {
			float size = RSLerp.EaseInOutCubic(startSize, endSize, elapsedTime, duration);
			transform.localScale = Vector3.one*size;
			yield return new WaitForEndOfFrame();
			elapsedTime = Mathf.Min(duration, elapsedTime+Time.deltaTime);
		}
		transform.localScale = Vector3.one*endSize;
	}

	IEnumerator Show_CR(float wait) {
		float duration = 0.5f;
		float elapsedTime = 0.0f;
		float startSize = transform.localScale.x;
		float endSize = 1.0f;

		yield return new WaitForSeconds(wait);

		while ( elapsedTime < duration ) {
			float size = RSLerp.EaseInOutCubic(startSize, endSize, elapsedTime, duration);
			transform.localScale = Vector3.one*size;
			yield return new WaitForEndOfFrame();
			elapsedTime = Mathf.Min(duration, elapsedTime+Time.deltaTime);
		}
		transform.localScale = Vector3.one*endSize;
	}
}
