/*
 * Drives the main menu screen: it keeps UI buttons and two logo images glued to moving scene
 * objects by projecting their world positions onto the canvas. On start it calls into the Android
 * activity to show a banner and, if music is enabled in SettingsView, to start music. Until three
 * one-time tweaks succeed, it scans its child transforms every frame to hide the shop button and
 * relabel two text objects. Callers use the static instance, which Awake sets before the base view
 * initializes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainView : ViewScript{

	public static MainView instance;
	public List<Button> buttons;
	public GameObject logo_dig;
	public GameObject logo_it;
	private float scaleFactor;

    public override void Awake(){
		instance = this;
		base.Awake();
	}

    // Use this for initialization
    private void Start () {
        // Reaches the running Android activity through UnityPlayer.currentActivity and invokes its
        // Java methods by name.
        AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activityObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
        activityObject.Call("showBanner");
        if (SettingsView.instance.musicOn){
            activityObject.Call("start_music");
        }
    }
    /// <summary>
    /// Pins the button to the canvas's top-right corner, offset 35 units left and down, then
    /// returns its resulting world position.
    /// </summary>
    public Vector3 GetButtonPos(int index) {
		Button button = buttons[index];
		RectTransform rt = button.transform.GetComponent<RectTransform>();
		rt.anchorMin = Vector2.one;
		rt.anchorMax = Vector2.one;
		rt.anchoredPosition = Vector2.one * -35;
		return button.transform.position;
	}

	/// <summary>
	/// Anchoring at the bottom-left makes anchoredPosition equal to canvas coordinates, so a screen
	/// point divided by the canvas scale factor lands exactly over the object, e.g. screen (400,
	/// 300) at scale 2 gives (200, 150).
	/// </summary>
	public void UpdateButton(GameObject gameObj, int index){
		Button button = buttons[index];
		float scaleFactor = UIManager.instance.GetComponent<Canvas>().scaleFactor;
		RectTransform rt = button.transform.GetComponent<RectTransform>();
		Vector3 worldPos = gameObj.transform.position;
		// The z component is dropped before projection so the depth of the tracked object does not
		// affect the result.
		worldPos.z = 0;
		Vector3 pos = Camera.main.WorldToScreenPoint(worldPos);
        pos.y -= 0;
        rt.anchoredPosition = pos / scaleFactor;
 		// The button copies the object's rotation as well as its position.
 		rt.eulerAngles = gameObj.transform.eulerAngles;
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.zero;

	}

	public Color GetButtonColor(int index){
		Button button = buttons[index];
		return button.transform.GetComponent<Image>().color;
	}

	/// <summary>
	/// Same projection as UpdateButton but without touching anchors, so it lines up only if the
	/// logo is already anchored at the bottom-left.
	/// </summary>
	public void UpdateLogoDig(GameObject gameObj){
		float scaleFactor = UIManager.instance.GetComponent<Canvas>().scaleFactor;
		RectTransform rt = logo_dig.transform.GetComponent<RectTransform>();
		Vector3 worldPos = gameObj.transform.position;
		worldPos.z = 0;
		Vector3 pos = Camera.main.WorldToScreenPoint(worldPos);
		rt.anchoredPosition = pos / scaleFactor;
		rt.eulerAngles = gameObj.transform.eulerAngles;
	}
	public void UpdateLogoIt(GameObject gameObj){
		float scaleFactor = UIManager.instance.GetComponent<Canvas>().scaleFactor;
		RectTransform rt = logo_it.transform.GetComponent<RectTransform>();
		Vector3 worldPos = gameObj.transform.position;
		worldPos.z = 0;
		Vector3 pos = Camera.main.WorldToScreenPoint(worldPos);
		rt.anchoredPosition = pos / scaleFactor;
		rt.eulerAngles = gameObj.transform.eulerAngles;
	}
	/// <summary>
	/// Each flag records one finished tweak; Update keeps rescanning the hierarchy until all three
	/// are set.
	/// </summary>
	private bool shopButtonHidden = false;
	private bool playLabelSet = false;
	private bool levelsLabelSet = false;

	// Update is called once per frame
	void Update () {

		if (!shopButtonHidden || !playLabelSet || !levelsLabelSet) {
			// GetComponentsInChildren includes this object at index 0 and, by default, only active
			// children, so positions 6 and 10 depend on hierarchy order and on which children are
			// currently active.
			Transform[] components = instance.GetComponentsInChildren<Transform> ();
			for (int i = 0; i < components.Length; i++) {
				if (components [i].name == "ShopButton") {
					components [i].gameObject.SetActive (false);
					shopButtonHidden = true;
				}
				if (i == 6 && components [i].name == "Text") {
					components [i].GetComponent<Text> ().text = "开始";
					playLabelSet = true;
				}
				if (i == 10 && components [i].name == "Text") {
					components [i].GetComponent<Text> ().text = "关卡";
					levelsLabelSet = true;
				}
			}
		}
	}
}
