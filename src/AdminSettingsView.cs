using UnityEngine;

/// <summary>
/// Admin settings: overrides of the theme, the ball and the UI for recording the game. Its defaults
/// leave the game as a player sees it.
/// </summary>
public class AdminSettingsView : ViewScript {
	public static AdminSettingsView instance;

	public enum TutHand {
		disabled,
		Finger
	}

	public bool overrideOn = false;
	public Texture2D[] sandTextures;
	public int sandIndex = 0;
	public Color topColor;
	public Color bottomColor;
	public Color frameColor;
	public Color sandColor;

	public bool ballOn = false;
	public int ballIndex = 0;
	public Color ballColor;

	public bool solutionsOn = false;
	public bool gravelOn = true;
	public bool UIOn = true;
	public TutHand tutHand = TutHand.disabled;

	public override void Awake() {
		instance = this;
		base.Awake();
	}

	public Texture2D GetSandTexture() {
		return sandTextures[sandIndex];
	}
}
