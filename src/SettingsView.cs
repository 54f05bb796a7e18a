using DigIt;
using UnityEngine;
using UnityEngine.UI;

public class SettingsView : ViewScript
{
	public static SettingsView instance;

	public Image musicIcon;
	public Image soundIcon;
	public Image vibrateIcon;
	public Image restoreIcon;

	public GameObject adminButton;
	public GameObject gdprButton;


	public Sprite musicOnSprite;
	public Sprite musicOffSprite;

	public Sprite soundOnSprite;
	public Sprite soundOffSprite;

	public Sprite vibrateOnSprite;
	public Sprite vibrateOffSprite;

	public Text musicLabel;
	public Text soundLabel;
	public Text vibrateLabel;
	public Text restoreLabel;
	public Text versionLabel;
	public Text IDLabel;

	public UnityEngine.Audio.AudioMixerSnapshot allOnSnapshot;
	public UnityEngine.Audio.AudioMixerSnapshot allOffSnapshot;
	public UnityEngine.Audio.AudioMixerSnapshot soundOffSnapshot;
	public UnityEngine.Audio.AudioMixerSnapshot musicOffSnapshot;
	public AudioSource musicSource;

    bool _soundOn;
    bool _musicOn;
    bool _vibrateOn;

    bool isZh;


	public override void Awake ()
	{
		instance = this;
		base.Awake ();
	}

	void Start ()
	{
		soundOn = PlayerPrefs.GetInt ("soundOn", 1) == 1;
		musicOn = PlayerPrefs.GetInt ("musicOn", 1) == 1;
		vibrateOn = PlayerPrefs.GetInt ("vibrateOn", 1) == 1;

		versionLabel.text = BuildSettings.instance.version;
	}

	public override void Show ()
	{
		adminButton.SetActive (GameManager.instance.localDB.isAdmin || GameManager.instance.localDB.isAnalyst || Debug.isDebugBuild);

		gdprButton.SetActive (false);

		IDLabel.text = "用户 ID: " + GameManager.instance.localDB.user_id;

		base.Show ();
	}

	void UpdateSound () {
		if(musicOn) {
			if(soundOn) allOnSnapshot.TransitionTo (0);
			else soundOffSnapshot.TransitionTo (0);
		} else {
			if(soundOn) musicOffSnapshot.TransitionTo (0);
			else allOffSnapshot.TransitionTo (0);
		}
	}

   	public bool soundOn {
        get { return _soundOn; }
        set {
	        _soundOn = value;

			PlayerPrefs.SetInt ("soundOn", value?1:0);
    	    soundIcon.sprite = value?soundOnSprite:soundOffSprite;
			soundLabel.text = "音效";
			UpdateSound();
		}
    }

    public bool musicOn {
        get { return _musicOn; }
        set { 
			_musicOn = value;
			PlayerPrefs.SetInt ("musicOn", value?1:0);
        	musicIcon.sprite = value?musicOnSprite:musicOffSprite;
            musicLabel.text = "音乐";

			UpdateSound();

		}
    }

    public bool vibrateOn {
        get { return _vibrateOn; }
        set { 
			_vibrateOn = value;

			PlayerPrefs.SetInt ("vibrateOn", value?1:0);
        	vibrateIcon.sprite = value?vibrateOnSprite:vibrateOffSprite;
            vibrateLabel.text = "震动";
		}
    }

	public void SoundButtonTapped ()
	{
		soundOn = !soundOn;
	}
	
	public void MusicButtonTapped ()
	{
		musicOn = !musicOn;

		if (musicOn) {
			musicSource.Play ();

			#if UNITY_ANDROID
				AndroidJavaClass unityActivity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unityActivity.GetStatic<AndroidJavaObject> ("currentActivity");
				currentActivity.Call ("start_music");
			#endif
		} else {
			musicSource.Stop ();

			#if UNITY_ANDROID
			AndroidJavaClass unityActivity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityActivity.GetStatic<AndroidJavaObject> ("currentActivity");
			currentActivity.CallStatic ("stop");
			#endif
		}
	}

	public void VibrateButtonTapped ()
	{
		vibrateOn = !vibrateOn;
	}

	public void GDPRButtonTapped () {
		VoodooSauce.ShowGDPRSettings (null);
	}

	public void AdminButtonTapped () {
		AdminSettingsView.instance.Show ();
	}


	public void Update()
	{
		if (!isZh) {
			Transform[] ts = gameObject.transform.GetComponentsInChildren<Transform>();

			foreach(Transform t in ts)
			{
				if (t.name == "Settings Title") {
					if(t.GetComponent<Text>().text != "设置")
					{
						t.GetComponent<Text>().text = "设置";
					}else{
						isZh = true;
					}
				}
			}
		}
	}
}
