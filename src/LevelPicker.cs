/*
 * Lets the player pick a starting level with a slider, saves it to PlayerPrefs, and loads the Main
 * scene either to play or to record video.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelPicker : MonoBehaviour
{
	public Slider slider;
	public Text label;
	public Text versionLabel;
	float successRatio;

	void Start() {
		Debug.Log("LevelPicker Start");

		int level = PlayerPrefs.GetInt("level", 1);
		PlayerPrefs.GetInt("bestLevel", level);

		slider.value = level;
		slider.minValue = 1;
		slider.maxValue = 20;
		label.text = "关卡 " + level;
		// The ratio defaults to 0.6 when nothing has been saved yet.
		successRatio = PlayerPrefs.GetFloat("successRatio", 0.6f);

		UpdateTexts();
	}

	void UpdateTexts() {
		versionLabel.text = Application.productName + " v" + Application.version;
	}

	public void SetLevel() {
		int l = (int)slider.value;
		Debug.Log("LevelPicker SetLevel: " + l);
		PlayerPrefs.SetInt("level", l);
		label.text = "关卡 " + l;

		// Choosing level 1 also resets the success ratio to 0.6, and the rank level, rank score
		// and stage index to 0.
		if (l==1) {
			successRatio = 0.6f;
			PlayerPrefs.SetFloat("successRatio", successRatio);
			PlayerPrefs.SetInt("RankLevel", 0);
			PlayerPrefs.SetInt("RankScore", 0);

			PlayerPrefs.SetInt("stageIndex", 0);

			UpdateTexts();
		}
	}

	public void PlayButtonTapped() {
		SceneManager.LoadScene ("Main", LoadSceneMode.Single);
	}

	public void VideoButtonTapped() {
		PlayerPrefs.SetInt("videoRecording", 1);
		SceneManager.LoadScene ("Main", LoadSceneMode.Single);
	}
}
