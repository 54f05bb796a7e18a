/*
 * Tracks a smoothed frame rate and switches the quality level to match. In non-debug builds it
 * drops to quality level 1 when the rate falls below 40 and returns to level 0 above 56. Returning
 * to level 0 is allowed only while fewer than two drops have happened. It can also build small
 * on-screen text labels for an FPS readout and a five-line message log, parented under the UI
 * Manager object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class OptimizeFPS : MonoBehaviour {
	public static OptimizeFPS instance;
	public float fps = 60.0f;
	const float lowerThreshold = 40.0f;
	const float higherThreshold = 56.0f;

	bool debugFPS = false;
	bool miniLogVisible = false;
	public List<string> miniLog = new List<string>();
	Text debugText = null;
	Text miniLogText = null;
	int counter = 0;

	void Awake(){
		// Only the first instance to awaken is kept as the static instance.
		if(instance == null)
			instance = this;
	}
	void Start () {
		QualitySettings.SetQualityLevel (0);
		debugFPS = PlayerPrefs.GetInt("ShowFPS", 0) == 1;
		if(Debug.isDebugBuild && !Application.isEditor){
			debugFPS = true;
			miniLogVisible = false;
		}
		debugFPS = false;
		if(debugFPS)
			debugText = CreateText(transform, "fps", 0.003f, 0.12f, "FPS", 11, Color.blue);
		if(miniLogVisible)
			miniLogText = CreateText(transform, "banner", 0.69f, 0.18f, "Banner State", 13, Color.blue, 180, 80);
	}
	/// <summary>
	/// Keeps the five newest messages, oldest first, joined by newlines; nothing is stored while
	/// the log is hidden.
	/// </summary>
	public void AddToMiniLog(string msg){
		if(!miniLogVisible)
			return;
		miniLog.Add(msg);
		if(miniLog.Count > 5)
			miniLog.RemoveAt(0);
		string finalText = "";
		for(int i = 0; i < miniLog.Count; i++){
			if(i > 0)
				finalText += "\n";
			finalText += miniLog[i];
		}
		miniLogText.text = finalText;
	}
	public bool isHighEnd = true;
	int changeNum = 0;
    void Update () {
		// A zero delta time is skipped to avoid dividing by zero below.
		if(Time.deltaTime == 0)
			return;
		counter++;
		// Exponential moving average with weight 0.02: at 60 fps, one 0.05 s frame gives 0.98 * 60
		// + 0.02 * 20 = 59.2.
		fps = 0.98f * fps + 0.02f * 1 / Time.deltaTime;
		// The label is refreshed every 20 frames rather than every frame.
		if(counter%20 == 0 && debugText)
			debugText.text = fps.ToString("0.0");
		if(!Debug.isDebugBuild){
			if(isHighEnd && fps < lowerThreshold){
				isHighEnd = false;
				QualitySettings.SetQualityLevel (1);
				Debug.Log("LOW end fps:" + fps);
				changeNum += 1;
			}
			// The gap between 40 and 56 keeps the level from flipping back and forth; after the
			// second drop changeNum is 2, so quality stays at level 1.
			if(!isHighEnd && fps > higherThreshold && changeNum < 2){
				isHighEnd = true;
				QualitySettings.SetQualityLevel (0);
				Debug.Log("high end fps:" + fps);
			}
		}
	}
	/// <summary>
	/// Builds a Text object under "Game Manager/UI Manager", anchored at the normalized point (x,
	/// y) and sized w by h, using the built-in Arial font on the UI layer; returns null when that
	/// object is not found.
	/// </summary>
	private Text CreateText(Transform canvas_transform, string name, float x, float y,  string text_to_print, int font_size, Color text_color, float w = 120, float h = 30) {
		GameObject UItextGO = new GameObject("Text2");
		GameObject TopObj = GameObject.Find("Game Manager/UI Manager");
		if(TopObj == null){
			Debug.Log("UI Manager not found");
			return null;
		}
		UItextGO.transform.SetParent(TopObj.transform);
		RectTransform trans = UItextGO.AddComponent<RectTransform>();
		trans.sizeDelta = new Vector2(w, h);
		trans.localPosition = new Vector3(0,0,0);
		trans.localEulerAngles = Vector3.zero;
		trans.localScale = new Vector2(1,1);
		trans.anchorMin = new Vector2(x, y);
		trans.anchorMax = new Vector2(x, y);
		trans.anchoredPosition = new Vector2(1,0);
		trans.pivot = new Vector2(0.5f, 0.5f);
		Text text = UItextGO.AddComponent<Text>();
		text.text = text_to_print;
		text.fontSize = font_size;
		text.alignment = TextAnchor.UpperRight;
		text.GetComponent<Text>().font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
		text.color = text_color;
		text.name = name;
		UItextGO.layer = LayerMask.NameToLayer("UI");
		return text;
	}
}
