/*
 * Slides a skip or free-solution button in and out of view by easing its anchored y between 70
 * (hidden) and -35 (shown) over one second. It can also shrink the inner button sideways while
 * fading its label and tip image. isShowing keeps repeated Show or Hide calls from restarting a
 * slide, and moving blocks Hide while a slide runs. ResetButton restores the full width and alpha
 * before each show and after each completed hide. Coroutines are started by name so StopCoroutine
 * with the same name can cancel them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkipButton : MonoBehaviour, IDragHandler {
    public RectTransform trn;
    public RectTransform buttonTRN;
    public Animator anim;
    public Image tipImage;

	private bool moving = false;
    /// <summary>
    /// Set once a shrink starts and cleared only by ResetButton, so Shrink runs at most once per
    /// show.
    /// </summary>
    private bool shrink = false;
    	
	public Text label;
    [HideInInspector]
	public bool isShowing = false;

	private void Awake() {
		// put out of sight from the start
		Vector2 pos = trn.anchoredPosition;
		pos.y = 70;
		trn.anchoredPosition = pos;
	}
	
	public void OnDrag(PointerEventData data) {
		
	}

	public void Bounce() {
	}

	public void Show() {
        Debug.Log("SkipButton:Show");
        if (this.isShowing) return;
        // Unity cannot start a coroutine on an inactive object, so Show returns before any state
        // changes.
        if (!this.gameObject.activeInHierarchy) return;

		label.text = LocalizationManager.GetLocalizedValue ("Skip.button", "Skip?");
		// The label text depends on the player's cohort: Solution1 and Solution2 get the
		// free-solution wording.
		if (VoodooSauce.GetPlayerCohort () == "Solution1" || VoodooSauce.GetPlayerCohort () == "Solution2") { 
			label.text = LocalizationManager.GetLocalizedValue ("Solution.button", "Free Solution");
		}
        this.ResetButton();
        // Any slide still running is stopped first, so the new one starts from the current y and
        // two slides never fight over the position.
        StopCoroutine("MoveSkipButton_CR");
		StartCoroutine ("MoveSkipButton_CR", true);
		isShowing = true;
	}
	
	public void Hide() {
		if (moving)
			return;
		if (!isShowing)
			return;
        if (!this.gameObject.activeInHierarchy) return;

        StopCoroutine ("MoveSkipButton_CR");
		StartCoroutine ("MoveSkipButton_CR", false);
		isShowing = false;
	}

	/// <summary>
	/// Jumps straight to the hidden y without animating and cancels any slide in progress.
	/// </summary>
	public void HideNow() {
		StopCoroutine ("MoveSkipButton_CR");
		Vector2 pos = trn.anchoredPosition;
		pos.y = 70;
		trn.anchoredPosition = pos;
		isShowing = false;
	}

    public void Shrink() {
        if (this.shrink) return;

        StopCoroutine("Shrink_CR");
        StartCoroutine("Shrink_CR");
    }

	IEnumerator MoveSkipButton_CR(bool show) {
		float targetY = show ? -35f : 70f;
		moving = true;

		float duration = 1f;
		float elapsedTime = 0;

		Vector2 pos = trn.anchoredPosition;
		float startY = pos.y;

		while (elapsedTime < duration) {
			pos.y = RSLerp.EaseInOutCubic (startY, targetY, elapsedTime, duration);
			trn.anchoredPosition = pos;

			yield return new WaitForEndOfFrame ();
			// elapsedTime is capped at duration, so the loop ends exactly at duration, and the
			// target is then set outright.
			elapsedTime = Mathf.Min (duration, elapsedTime + Time.deltaTime);
		}

		pos.y = targetY;
		trn.anchoredPosition = pos;
		moving = false;

        // The button is reset only after a hide, so its width and alpha are restored while it is
        // out of sight.
        if (!show) {
            this.ResetButton();
        }
	}

    private void ResetButton() {
        // A shrink still running would shrink the reset button again.
        StopCoroutine("Shrink_CR");

        // reset position
        Vector2 pos = this.buttonTRN.anchorMin;
        // Shrink_CR moves anchorMin.x from 0 toward 1 - height/width; setting it back to 0
        // restores the starting left anchor.
        pos.x = 0f;
        this.buttonTRN.anchorMin = pos;

        // reset alpha
        Color col = this.label.color;
        col.a = 1f;
        this.label.color = col;

        col = this.tipImage.color;
        col.a = 1f;
        this.tipImage.color = col;

        this.shrink = false;
    }

    IEnumerator Shrink_CR() {
        this.shrink = true;
        float duration = 1f;
        float elapsedTime = 0;

        float startWidth = this.buttonTRN.rect.width;
        float startHeight = this.buttonTRN.rect.height;

        Vector2 min = this.buttonTRN.anchorMin;

        while (elapsedTime < duration) {
            // For a 300×60 button the ratio is 0.2. The eased value runs from 1 to 0.2, so
            // anchorMin.x runs from 0 to 0.8 and keeps the right fifth of the anchor span.
            min.x = 1f - RSLerp.EaseInOutCubic(1f, (startHeight / startWidth), elapsedTime, duration);
            this.buttonTRN.anchorMin = min;

            // The fade is eased over half of the duration while the width uses the full duration.
            float alpha = RSLerp.EaseInOutCubic(1f, 0f, elapsedTime, duration * 0.5f);

            Color col = this.label.color;
            col.a = alpha;
            this.label.color = col;

            col = this.tipImage.color;
            col.a = alpha;
            this.tipImage.color = col;

            yield return new WaitForEndOfFrame();
            elapsedTime = Mathf.Min(duration, elapsedTime + Time.deltaTime);
        }

        min.x = 1f - (startHeight / startWidth);
        this.buttonTRN.anchorMin = min;

        this.moving = false;
        yield break;
    }
}
