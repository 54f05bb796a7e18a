/*
 * Picks a language code from the system language, looks up localized strings in the local database
 * with fallbacks, and syncs new strings from the server. SyncLocalization posts the last sync
 * marker, and the reply stores a new marker plus each returned item.
 */
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;
using DigIt;

public class LocalizationManager : MonoBehaviour
{
	public static LocalizationManager instance;

	[HideInInspector]
	public string language;

	void Awake() {
		// Only the first instance becomes the shared one.
		if (instance == null) instance = this;
	}

	void Start() {
		// English, Chinese and any language not listed all map to zh.
		language = "zh";
		switch (Application.systemLanguage) {
		case SystemLanguage.English:
			language = "zh";
			break;

		case SystemLanguage.French:
			language = "fr";
			break;

		case SystemLanguage.German:
			language = "de";
			break;

		case SystemLanguage.Italian:
			language = "it";
			break;

		case SystemLanguage.Japanese:
			language = "ja";
			break;

		case SystemLanguage.Korean:
			language = "ko";
			break;

		case SystemLanguage.Portuguese:
			language = "pt";
			break;

		case SystemLanguage.Russian:
			language = "ru";
			break;

		case SystemLanguage.Spanish:
			language = "es";
			break;

		case SystemLanguage.Swedish:
			language = "sv";
			break;

		case SystemLanguage.Chinese:
			language = "zh";
			break;
		}
	}

	public void SyncLocalization(string last_sync) {
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("language", language);
		form.AddField("last_sync", last_sync);
		RSPostServer.Post(GameManager.instance.localDB.server_url + "sync_localization.php", form, SyncLocalizationSucceeded);
	}

	public static string GetLocalizedValue(string key, string defaultEnglish = null) {
		if (key == "") {
			Debug.Log("LocalizationManager GetLocalizedValue empty key");
			return "";
		}
		var l = instance.language;
		// With no default given, the result marks the key, so key play becomes !play!.
		if (defaultEnglish == null) {
			defaultEnglish = "!" + key + "!";
		}
		LocalDB.LocalizationLanguage al = DigIt.GameManager.instance.localDB.GetLocalizationForKey(key, l);
		if (al != null) {
			return al.val;
		}
		// Lookup order: the current language, then zh unless the language is en, then the default.
		if (l != "en") {
			al = DigIt.GameManager.instance.localDB.GetLocalizationForKey(key, "zh");
			if (al != null) return al.val;
		}
		return defaultEnglish;
	}

	void SyncLocalizationSucceeded(JSONNode json, UnityWebRequest www, WWWFormWithChecksum form) {
		// Nothing is stored unless error is 0 and status is nonzero.
		if (json["error"].AsInt == 0 && json["status"].AsInt != 0) {
			string last_sync = json["last_sync"];
			DigIt.GameManager.instance.localDB.UpdateVersion("localization", last_sync);
			for (int j = 0; j < json["items"].Count; j++) {
				var node = json["items"][j];
				GameManager.instance.localDB.UpdateLocalization((string)node["key"], (string)node["language"], (string)node["val"]);
			}
		}
	}

    public void RestartAppWithLanguage(string language) {
            // GDPRView treats 0 as unanswered, so the consent prompt returns in its listed
            // regions.
            PlayerPrefs.SetInt("GDPR", 0);
        PlayerPrefs.SetString("language_test", language);
    }

}
