/*
 * Each test starts a GameServer on a free loopback port, serving its own copy of the content
 * folder, and launches the game pointed at it with --server. Posts travel in real time, so Until
 * runs game frames until a condition holds, and Posted returns the latest request recorded for a
 * script. Checksum rebuilds the expected RSchksum from a urlParams string. xUnit makes a new
 * instance for every test, so every test gets its own server, and Dispose stops it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using DigIt;
using UnityEngine;
using Xunit;

// The game's posts to its server, answered by the server's stand-in on this machine.
public class ServerTests : IDisposable
{
	readonly GameServer server;
	readonly string content;

	public ServerTests()
	{
		// The content files are copied for each test, so a test that rewrites one, as the alert
		// test does with signin.json, affects no other test.
		content = Path.Combine(Path.GetTempPath(), "dig-tests", Guid.NewGuid().ToString("N"), "content");
		Directory.CreateDirectory(content);
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "content")))
			File.Copy(file, Path.Combine(content, Path.GetFileName(file)));
		// Port 0 makes the system pick a free port, and the listener is stopped at once so
		// GameServer can bind that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new GameServer(port, content);
		server.Start();
	}

	public void Dispose()
	{
		server.Stop();
	}

	Player Launch(params string[] options)
	{
		return Game.Launch(new[] { "--server", server.Url }.Concat(options).ToArray());
	}

	// Runs frames until the game has had its answers (the posts travel in real time)
	static void Until(Player player, Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		// Each pass advances the game by 0.05 s and sleeps 5 ms so the server's answers can
		// arrive. After 20 s the final assert fails the test if the condition still does not hold.
		while (!done() && clock.Elapsed < TimeSpan.FromSeconds(20))
		{
			player.Wait(0.05f);
			System.Threading.Thread.Sleep(5);
		}
		Assert.True(done());
	}

	GameServer.Request Posted(string script)
	{
		// The server adds to Requests while the game runs, so the list is read under its lock. The
		// result is null until the script has been posted.
		lock (server.Requests)
			return server.Requests.LastOrDefault(r => r.script == script);
	}

	static string Checksum(string urlParams)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(urlParams + RSPostServer.secret))).ToLowerInvariant();
	}

	[Fact]
	public void A_launch_signs_in_and_stores_what_the_syncs_bring_and_the_next_asks_only_for_what_changed_since()
	{
		Player player = Launch();
		// The first launch must sign in as user 1001 and store the server's version for
		// localization and for the five listed tables. The stored rows then show a stage 2 level
		// with its solution, the stage's required score, a pack worth 6 solutions, an app config
		// value and a localized string.
		Until(player, () => Game.DB.GetVersion("localization") == "2026-12-01 10:00:00" && Game.DB.user_id != "0"
			&& new[] { "levels", "solutions", "stages", "products", "app_config" }.All(v => Game.DB.GetVersion(v) == "2026-12-01 10:00:00"));

		Assert.Equal("1001", PlayerPrefs.GetString("user_id", "0"));
		Assert.Equal(2, Game.DB.GetLevelForID(1008).stage_id);
		Assert.NotNull(Game.DB.GetLevelSolution(1008));
		Assert.Equal(2, Game.DB.GetStageForID(2).required_score_to_unlock);
		Assert.Equal(6, Game.DB.GetProduct("pack1").solutions);
		Assert.Equal(3, Game.DB.GetAppConfigInt("restartsToSkip"));
		Assert.Equal("跳过这一关？", LocalizationManager.GetLocalizedValue("Skip.button"));

		// Clearing the requests leaves Posted with only the second launch's posts. Launching again
		// on the same data must sign in as 1001 and send the stored versions as last_sync.
		server.Requests.Clear();
		player = Launch("--data", player.options.Data);
		Until(player, () => Posted("sync_localization.php") != null && Posted("sync_levels.php") != null && Posted("signin.php") != null);
		Assert.Equal("1001", Posted("signin.php").fields["user_id"]);
		Assert.Equal("2026-12-01 10:00:00", Posted("sync_levels.php").fields["last_sync"]);
		Assert.Equal("2026-12-01 10:00:00", Posted("sync_localization.php").fields["last_sync"]);
	}

	[Fact]
	public void A_post_the_server_refuses_calls_its_fail_callback()
	{
		Player player = Launch();
		int failed = 0;

		// Both posting classes, with and without a checksum, must call their fail callback for a
		// script the server does not know, and Until waits for both.
		RSPostServer.Post(server.Url + "unknown.php", new WWWFormWithChecksum(), null, (www, form) => failed++);
		RSPostServerNoChksum.Post(server.Url + "unknown.php", new WWWForm(), null, (www, form) => failed++);

		Until(player, () => failed == 2);
	}

	[Fact]
	public void An_alert_sent_at_sign_in_shows_and_its_OK_opens_the_link()
	{
		// signin.json is written before the launch so that the sign-in answer carries an alert.
		// The alert shows without a cancel button, and OK logs the OpenURL call with its link and
		// closes the alert.
		File.WriteAllText(Path.Combine(content, "signin.json"), "{\"alert\":{\"title\":\"New levels\",\"body\":\"Update now\",\"ok_button_text\":\"Go\",\"ok_url\":\"https://www.example.com/dig/update\"}}");
		Player player = Launch();
		Until(player, () => Game.Showing(AlertView.instance));

		Assert.Equal("New levels", AlertView.instance.title.text);
		Assert.Equal("Go", AlertView.instance.okButtonLabel.text);
		Assert.False(AlertView.instance.cancelButton.gameObject.activeSelf);
		string log = Game.Logged(() => player.Move("tap OKButton"));
		Assert.Contains("Application.OpenURL: https://www.example.com/dig/update", log);
		Assert.False(Game.Showing(AlertView.instance));
	}

	[Fact]
	public void A_level_start_a_spent_solution_and_a_skip_are_reported_with_their_checksum()
	{
		Player player = Launch("--cohort", "Skip1");
		Until(player, () => Game.DB.user_id == "1001");

		player.Move("tap PlayButton");
		Until(player, () => Posted("update_user_cohort.php") != null);
		GameServer.Request cohort = Posted("update_user_cohort.php");
		Assert.Equal("Skip1", cohort.fields["cohort"]);
		// Expected checksums are built from the fields in the order they were added. The spent
		// solution, for example, is sent as amount -1 with 2 solutions left.
		Assert.Equal(Checksum("user_id=1001&cohort=Skip1"), cohort.checksum);

		player.Move("tap HintButton");
		Until(player, () => Posted("consume_solutions.php") != null);
		Assert.Equal(Checksum("user_id=1001&amount=-1&solutions=2"), Posted("consume_solutions.php").checksum);

		player.Wait(GameGlobals.showSkip1 + 0.5f);
		player.Move("tap SkipButton");
		Until(player, () => Posted("level_skipped.php") != null);
		Assert.Equal(Checksum("user_id=1001&level_id=1000&skipped=1"), Posted("level_skipped.php").checksum);
	}

	[Fact]
	public void A_completed_purchase_is_reported()
	{
		Player player = Launch();
		Until(player, () => Game.DB.user_id == "1001");

		// The purchase is completed through the SDK's test call for the pack's product id. The
		// report must carry the solutions of the pack as the shop loaded it, with an empty
		// price_tag, and the player's solutions rise from 3 by that amount.
		VoodooSauce.CompletePurchaseForTest("com.example.dig.pack1");
		Until(player, () => Posted("purchase_product.php") != null);

		// The pack as the shop loaded it at its start
		GameServer.Request purchase = Posted("purchase_product.php");
		Assert.Equal("pack1", purchase.fields["pack_name"]);
		Assert.Equal(ShopView.instance.pack1.solutions.ToString(), purchase.fields["solutions"]);
		Assert.Equal(3 + ShopView.instance.pack1.solutions, GameManager.instance.playerData.solutions);
		Assert.Equal(Checksum("user_id=1001&device_type=2&pack_name=pack1&price_tag=&solutions=" + ShopView.instance.pack1.solutions), purchase.checksum);
	}

	[Fact]
	public void Solving_the_last_level_reports_all_levels_solved()
	{
		Player player = Launch();
		// Once the levels have synced, levels 1001 to 1008 are marked solved. Resting level 1000's
		// ball in its basket solves the last one, and the report's levels field must equal
		// GetNumberOfStageLevels.
		Until(player, () => Game.DB.GetVersion("levels") == "2026-12-01 10:00:00" && Game.DB.user_id == "1001");
		int levels = Game.DB.GetNumberOfStageLevels();
		foreach (int level in new[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008 })
			Game.DB.DidSolveLevel(level);

		player.Move("tap PlayButton");
		BallScript ball = Player.Scene<BallScript>().Single();
		ball.transform.position = new Vector3(20f, 24.67f, ball.transform.position.z);
		ball.isMoving = true;
		Until(player, () => Posted("report_levels_solved.php") != null);

		Assert.Equal(levels.ToString(), Posted("report_levels_solved.php").fields["levels"]);
		Assert.Equal("1001", Posted("report_levels_solved.php").fields["user_id"]);
	}

	[Fact]
	public void The_level_rating_is_read_from_the_server_and_a_tapped_star_is_posted()
	{
		Player player = Launch();
		Until(player, () => Game.DB.user_id == "1001");
		// Ratings are keyed as user/level. A rating of 4 shows star 4 filled and star 5 empty, and
		// tapping Star2 posts 2, which the server stores, and empties star 3.
		server.Ratings["1001/1000"] = 4;
		LevelRatingRequest rating = LevelCompleteView.instance.levelRatingRequest;
		// The completion view and the rating object are switched on by hand, because Setup is
		// called here outside a finished level.
		LevelCompleteView.instance.container.SetActive(true);
		rating.gameObject.SetActive(true);

		rating.Setup(1000);
		Until(player, () => rating.rating == 4);
		Assert.Same(rating.image1, rating.star4.image.sprite);
		Assert.Same(rating.image0, rating.star5.image.sprite);

		player.Move("tap Star2");
		Until(player, () => Posted("set_level_rating.php") != null);
		Assert.Equal(2, server.Ratings["1001/1000"]);
		Assert.Same(rating.image0, rating.star3.image.sprite);
		string log = Game.Logged(() => player.Move("tap FeedbackButton"));
		Assert.Contains("user_id=1001&level_id=1000", log);
	}

	[Fact]
	public void An_uploaded_level_takes_the_id_the_server_gives()
	{
		Player player = Launch();
		player.Move("tap PlayButton");
		LevelData level = GameManager.instance.levelData;

		// UploadLevel posts the level data, its solution and a binary part. The post carries
		// level_id 1000, and the server's answer of 5000 is written into the same LevelData
		// object.
		GameManager.instance.UploadLevel(level);
		Until(player, () => !GameManager.instance.isUploading);

		Assert.Equal(5000, level.level_id);
		GameServer.Request upload = server.Uploads.Single();
		Assert.True(upload.binaryBytes > 0);
		Assert.Contains("\"ballItems\"", upload.fields["leveldata"]);
		Assert.Contains("\"sectionList\"", upload.fields["solution"]);
		Assert.Equal("1000", upload.fields["level_id"]);
	}
}
