/*
 * Shows a level name and difficulty icon as a plate that fades in and out through a CanvasGroup.
 * Show and Hide stop both coroutines by name before starting one, so only one fade runs at a time,
 * and isShowing tracks whether a hide is still needed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelPlateScript : MonoBehaviour {
	public Text levelLabel;
	public Image difficultyImage;
	public Sprite[] sprites;
	[HideInInspector]
	public bool isShowing;
	[HideInInspector]
	public bool isMoving;
	CanvasGroup canvasGroup;
	const float defaultY = 110f;
	const float targetY = -3f;


	/// <summary>
	/// Awake this instance.
    /// </summary>
    void Awake() {
		// Starting fully transparent and non-interactable, the plate stays invisible until Show
		// runs.
		canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0f;
		canvasGroup.interactable = false;
	}

	/// <summary>
	/// Show the specified levelText and difficulty.
    /// </summary>
    /// <param name="levelText">Level text.</param>
    /// <param name="difficulty">Difficulty.</param>
    public void Show(string levelText, int difficulty) {
		levelLabel.text = levelText;
		// difficulty indexes sprites directly and must fall within the array.
		difficultyImage.sprite = sprites[difficulty];
		StopCoroutine("ShowPlate_CR");
		StopCoroutine("HidePlate_CR");
		StartCoroutine("ShowPlate_CR", targetY);
		isShowing = true;
	}

	/// <summary>
	/// Hide the specified duration.
	/// </summary>
	/// <param name="duration">Duration.</param>
	public void Hide(float duration = 0.2f) {
		if (!isShowing) return;
		// Unity won't start a coroutine on an inactive object, so Hide does nothing then.
		if (!gameObject.activeInHierarchy) return;
		StopCoroutine("ShowPlate_CR");
		StopCoroutine("HidePlate_CR");
		StartCoroutine("HidePlate_CR", duration);
		isShowing = false;
	}

	IEnumerator ShowPlate_CR(float toY) {
		// Timeline: 0.5 s wait, 0.3 s fade in, 0.7 s realtime hold, then 0.8 s fade out, about 2.3
		// s in all.
		yield return new WaitForSeconds(0.5f);
		float duration = 0.3f;
		float elapsedTime = 0f;
		canvasGroup.alpha = 0f;
		while (elapsedTime < duration) {
			canvasGroup.alpha = elapsedTime / duration;
			yield return new WaitForEndOfFrame();
			// Clamping to duration makes the last step end exactly at the limit; with 0.016 s
			// frames the 0.3 s fade takes about 19 frames.
			elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
		}
		yield return new WaitForSecondsRealtime(0.7f);
		elapsedTime = 0f;
		duration = 0.8f;
		// Cleared before the fade-out so that a later Hide returns at once.
		isShowing = false;
		while (elapsedTime < duration) {
			canvasGroup.alpha = 1f - (elapsedTime / duration);
			yield return new WaitForEndOfFrame();
			elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
		}
		isMoving = false;
		canvasGroup.alpha = 0f;
	}

	IEnumerator HidePlate_CR(float duration) {
		float elapsedTime = 0f;
		while (elapsedTime < duration) {
			canvasGroup.alpha = 1f - (elapsedTime / duration);
			yield return new WaitForEndOfFrame();
			elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
		}
		canvasGroup.alpha = 0f;
		isMoving = false;
	}
}
