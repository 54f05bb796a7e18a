/*
 * Base class for screen views. Show and Hide switch the container and an optional layout group on
 * and off, Awake hides each view at startup, and the button handlers forward to UIManager's state
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ViewScript : MonoBehaviour {
    public GameObject container;
    public LayoutGroup layout;
    public Image fade;

    // returns viewcontroller to a default state, hides rendering
    public virtual void Awake() {
        // Subclasses that override Awake keep this startup hide only if they call the base method.
        this.Hide();
    }

    public virtual void Hide() {
        this.container.SetActive(false);
        // layout may be left unassigned.
        if (this.layout != null) {
            this.layout.enabled = false;
        }
    }

    public virtual void Show() {
        this.container.SetActive(true);
        if (this.layout != null) {
            this.layout.enabled = true;
        }
    }

    /// <summary>
    /// Fades the overlay image from alpha 0 to 0.5 over one second.
    /// </summary>
    private IEnumerator ShowFade() {
        float elapsedTime = 0;
        float duration = 1f;

        float startAlpha = 0f;
        float endAlpha = 0.5f;

        // set starting alpha
        Color c = this.fade.color;
        c.a = startAlpha;
        this.fade.color = c;
        
        while (elapsedTime < duration) {
            c.a = RSLerp.EaseInOut(startAlpha, endAlpha, elapsedTime, duration);
            this.fade.color = c;

            yield return new WaitForEndOfFrame();

            // Unscaled time keeps the fade running even when Time.timeScale is zero.
            elapsedTime = Mathf.Min(duration, elapsedTime + Time.unscaledDeltaTime);
        }

        // hardset ending alpha
        c.a = endAlpha;
        this.fade.color = c;
    }

    public virtual void HomeButtonTapped() {
        UIManager.StateDidChange(GameState.mainView);
    }

    public virtual void BackButtonTapped() {
        // This goes through the UIManager instance so the stored backState decides where Back
        // leads.
        UIManager.instance.BackButtonTapped();
    }

    public virtual void StageButtonTapped() {
        UIManager.StateDidChange(GameState.stageView);
    }

    public virtual void ShopButtonTapped() {
        UIManager.StateDidChange(GameState.shopView);
    }

    public virtual void SettingsButtonTapped() {
        UIManager.StateDidChange(GameState.settingsView);
    }
}
