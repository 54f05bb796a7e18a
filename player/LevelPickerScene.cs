// The host's part: the LevelPicker scene, built in code as the editor had laid it out.
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the level-picker scene in code: a tagged main camera, a 1080 by 1920 canvas, and a root
/// stretched over it that carries the LevelPicker component. Build then creates the slider, the two
/// labels and the Play and Video buttons, and stores them in the picker's fields or binds them to
/// its handlers. The picker is created before any control, so the slider listener and the button
/// handlers can refer to it.
/// </summary>
public static class LevelPickerScene
{
	public static void Build()
	{
		GameObject cameraObject = Make("Main Camera", null, typeof(Camera));
		cameraObject.tag = "MainCamera";

		RectTransform canvas = UI("Canvas", null, typeof(Canvas));
		canvas.sizeDelta = new Vector2(1080f, 1920f);
		RectTransform root = UI("LevelPicker", canvas);
		root.anchorMin = Vector2.zero;
		root.anchorMax = Vector2.one;
		root.sizeDelta = Vector2.zero;
		LevelPicker picker = root.gameObject.AddComponent<LevelPicker>();

		// The level slider, 1 to 20 as set in the editor
		RectTransform sliderRect = UI("Slider", root, typeof(Slider));
		sliderRect.sizeDelta = new Vector2(800f, 80f);
		Slider slider = sliderRect.GetComponent<Slider>();
		slider.minValue = 1;
		slider.maxValue = 20;
		// The anonymous delegate with no parameter list drops the float that onValueChanged
		// passes, which lets the parameterless SetLevel be bound to the float event.
		slider.onValueChanged.AddListener(delegate { picker.SetLevel(); });
		picker.slider = slider;

		picker.label = Label("Label", root);
		((RectTransform)picker.label.transform).anchoredPosition = new Vector2(0f, 150f);
		picker.versionLabel = Label("VersionLabel", root);
		((RectTransform)picker.versionLabel.transform).anchoredPosition = new Vector2(0f, -800f);

		Button play = Button("PlayButton", root, picker.PlayButtonTapped, "Play");
		((RectTransform)play.transform).anchoredPosition = new Vector2(0f, -200f);
		Button video = Button("VideoButton", root, picker.VideoButtonTapped, "Video");
		((RectTransform)video.transform).anchoredPosition = new Vector2(0f, -350f);
	}
}
