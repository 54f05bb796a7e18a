/*
 * Holds static settings read from anywhere in the game, including soil grid size, cut radius, bomb
 * and tilt strength, and skip timings.
 */
using UnityEngine;

public class GameGlobals : MonoBehaviour {
	public static string appID = "YOUR_APP_STORE_ID";
	public static string local_db = "LocalDB006.db";
	public static int first_level_id = 1000;
	public static int soilColumns = 5;
	public static int soilRows = 10;
	public static int soilMultiple = 2;
	public static float cutRadius = 3f;
	/// <summary>
	/// A ball's bomb impulse is this × scale / max(distance, 6 × scale), so the strongest push is
	/// always 300 / 6 = 50 whatever the bomb's size.
	/// </summary>
	public static float bombForce = 300f;
	/// <summary>
	/// Multiplied by the tilt vector, with y boosted 1.2 times, and applied as a continuous force
	/// on each ball.
	/// </summary>
	public static float tiltForce = 200f;
	public static int solutionsFromStart = 3;
	public static string server_url_development = "http://dashboard.gameserver.example/digit/scripts004/";
	public static string server_url_release = "http://digit.gameserver.example/scripts004/";
	public static string streaming_db_date = "2019-06-12 15:30:00";
	public static float showSkip1 = 1f;
	public static float showSkip2 = 25f;
	public static float popSkip = 15f;
	public static bool cutHoleHeight = true;
}
