/*
 * Sets this object's Text once at Start to the localized value for key.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
	public string key;
	public string defaultEnglish;

	void Start() {
		gameObject.GetComponent<Text>().text = LocalizationManager.GetLocalizedValue(key, defaultEnglish);
	}
}
