/*
 * Fetches a level's star rating from the server when set up and whenever the app resumes, and
 * shows it on five star buttons. A tap sets the rating locally and stores it through the local
 * database.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DigIt;
using SimpleJSON;

public class LevelRatingRequest : MonoBehaviour
{
	public Button star1;
	public Button star2;
	public Button star3;
	public Button star4;
	public Button star5;

	public Sprite image0;
	public Sprite image1;

	[HideInInspector]
	public int rating = 1;

	int level_id;

	public void Setup(int level_id) {
		this.level_id = level_id;
		GetRating();
	}

	/// <summary>
	/// pauseStatus is false on resume, and the rating is fetched again then.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus) {
			GetRating();
		}
	}

	void GetRating() {
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("user_id", GameManager.instance.localDB.user_id);
		form.AddField("level_id", level_id);
		RSPostServer.Post(GameManager.instance.localDB.server_url + "get_level_rating.php", form, DidGetLevelRating);
    }

	void DidGetLevelRating(JSONNode json, UnityWebRequest www, WWWFormWithChecksum form) {
		// A nonzero error leaves the current rating and stars unchanged.
		if (json["error"].AsInt == 0) {
			rating = json["rating"].AsInt;
			UpdateStars();
		}
	}
	
	public void DidTapStarButton(int stars) {
		rating = stars;
		UpdateStars();
		GameManager.instance.localDB.SetLevelRating(level_id, rating);
	}

	public void DidTapFeedbackButton() {
		Debug.Log("did tap feedback button");
		var url = "http://levels.example/admin/feedback/?user_id=" + GameManager.instance.localDB.user_id + "&level_id=" + level_id;
		Debug.Log("open url:" + url);
		Application.OpenURL(url);
	}

	public void UpdateStars() {
		// Each star fills once the rating reaches its position: rating 3 fills the first three and
		// leaves four and five empty, and 0 leaves all of them empty.
		star1.image.sprite = rating >= 1 ? image1 : image0;
		star2.image.sprite = rating >= 2 ? image1 : image0;
		star3.image.sprite = rating >= 3 ? image1 : image0;
		star4.image.sprite = rating >= 4 ? image1 : image0;
		star5.image.sprite = rating >= 5 ? image1 : image0;
	}
}
