/*
 * Each test launches the game in its own data folder, plays level 1000 or a chosen level, and
 * checks what the hint and level completion change in GameManager, UIManager and the local
 * database. PlayHint is the shared driver for the completion tests: it taps the hint, then feeds
 * each recorded drag section back as a touch stroke, with waits that let the recorded frames and
 * physics run between strokes. A fresh data folder starts with three solutions, as the tests that
 * spend nothing show.
 */
using System.Collections.Generic;
using System.Linq;
using DigIt;
using UnityEngine;
using Xunit;

// The stored solution plays back under a finger that traces it, and a level whose balls
// reach their baskets is solved, opening the next level or stage.
public class HintTests
{
	// Taps the hint and traces each section's path, letting the recorded frames play between them
	static void PlayHint(Player player)
	{
		// The solution is read only after the tap, once the hint has started playing it.
		player.Move("tap HintButton");
		Solution solution = GameManager.instance.solution;
		// Sections with no drag points are skipped, so no empty stroke is ever sent.
		foreach (SolutionSection section in solution.sectionList.Where(s => s.dragList.Count > 0))
		{
			// The short wait lets the hint start before the finger goes down; the 2 s after each
			// stroke give the balls time to move before the next section.
			player.Wait(0.2f);
			Game.Stroke(player, section.dragList.Select(d => d.ToVector2()).ToArray());
			player.Wait(2f);
		}
	}

	/// <summary>
	/// Spending one of the three starting solutions leaves 2 in both the player data and the label,
	/// marks level 1000's solution unlocked, and pauses physics while the path shows with its start
	/// and end markers and more than 40 arrow pieces.
	/// </summary>
	[Fact]
	public void The_hint_spends_a_solution_shows_the_path_and_replays_the_recorded_frames_under_the_finger()
	{
		Player player = Game.Launch();
		player.Move("tap PlayButton");
		float area = Game.SoilArea();

		player.Move("tap HintButton");
		player.Wait(0.2f);

		Assert.Equal(2, GameManager.instance.playerData.solutions);
		Assert.Equal("2", UIManager.instance.solutionsLabel.text);
		Assert.Equal(1, Game.DB.GetLevelStats(1000).solution_unlocked);
		Assert.True(GameManager.instance.isPlayingSolution);
		Assert.True(GameManager.instance.physicsPaused);
		SolutionScript arrow = GameManager.instance.solutionArrow;
		Assert.True(arrow.startTRN.gameObject.activeSelf);
		Assert.True(arrow.endTRN.gameObject.activeSelf);
		Assert.True(arrow.objects.Count > 40);

		// Level 1000's path runs from (20,72) down to (20,26), over the ball to its basket
		Game.Stroke(player, GameManager.instance.dragList.Select(d => d.ToVector2()).ToArray());
		// The stroke must dig a channel: between 150 and 300 units of soil are removed, not
		// nothing and not most of the level.
		Assert.InRange(area - Game.SoilArea(), 150f, 300f);

		BallScript ball = Player.Scene<BallScript>().Single();
		// After 0.3 s the ball is falling between its start height and the basket; 0.5 s later it
		// sits in the basket at (20, 24.67).
		player.Wait(0.3f);
		Assert.InRange(ball.transform.position.y, 25f, 69f);
		player.Wait(0.5f);
		Assert.True(ball.inBasket);
		Assert.Equal(new Vector2(20f, 24.67f), (Vector2)ball.transform.position);
	}

	/// <summary>
	/// The path goes from (20,60) to (21,59), one step right and one down, and the end arrow is
	/// expected at 315 degrees to one decimal. It is stored before PlayButton so it is in place
	/// when the level opens.
	/// </summary>
	[Fact]
	public void The_hint_of_a_two_point_path_shows_the_end_arrow_along_it()
	{
		Player player = Game.Launch();
		Solution solution = new Solution();
		SolutionSection section = new SolutionSection();
		section.dragList.Add(new DragPos(new Vector2(20f, 60f)));
		section.dragList.Add(new DragPos(new Vector2(21f, 59f)));
		solution.sectionList.Add(section);
		Game.DB.UpdateSolution(1000, JsonUtility.ToJson(solution), "2019-06-01 12:00:00", 1);
		player.Move("tap PlayButton");

		player.Move("tap HintButton");
		player.Wait(0.2f);

		Transform end = GameManager.instance.solutionArrow.endTRN;
		Assert.True(end.gameObject.activeSelf);
		Assert.Equal(315f, end.eulerAngles.z, 1);
	}

	[Fact]
	public void The_hint_of_a_level_without_a_stored_solution_plays_nothing_and_spends_nothing()
	{
		Player player = Game.Launch();
		// With the row deleted, the tap must change nothing: no playback, still 3 solutions, and
		// solution_unlocked stays 0.
		Game.DB.ExecuteNonQuery("DELETE FROM LevelSolution WHERE level_id=1000");
		player.Move("tap PlayButton");

		player.Move("tap HintButton");

		Assert.False(GameManager.instance.isPlayingSolution);
		Assert.Equal(3, GameManager.instance.playerData.solutions);
		Assert.Equal(0, Game.DB.GetLevelStats(1000).solution_unlocked);
	}

	[Fact]
	public void The_drawn_path_puts_its_end_arrow_on_the_last_point()
	{
		Game.Launch();
		// Eleven points step down by 1 from (20,60) to (20,50), and UpdateArrow2 with index 0 must
		// put objects[0] on the last point.
		List<DragPos> path = Enumerable.Range(0, 11).Select(i => new DragPos(new Vector2(20f, 60f - i))).ToList();

		GameManager.instance.solutionArrow.UpdateArrow2(path, 0);

		Transform end = GameManager.instance.solutionArrow.objects[0];
		Assert.Equal(new Vector2(20f, 50f), (Vector2)end.position);
	}

	[Fact]
	public void Without_solutions_the_hint_asks_the_app_shell_for_a_video()
	{
		Player player = Game.Launch();
		GameManager.instance.playerData.SetSolutions(0);
		player.Move("tap PlayButton");
		// Game.Logged captures the console, where the request for a video appears. The solution is
		// still unlocked and played while the count stays at 0.
		string log = Game.Logged(() => player.Move("tap HintButton"));

		Assert.Contains("showVideo", log);
		Assert.Equal(0, GameManager.instance.playerData.solutions);
		Assert.Equal(1, Game.DB.GetLevelStats(1000).solution_unlocked);
		Assert.True(GameManager.instance.isPlayingSolution);
	}

	/// <summary>
	/// After PlayHint, solved and solved_times are both 1, the score is 1, level 1001 is unlocked,
	/// and the completion view shows Continue. Continue then opens 1001, whose plate reads "2.".
	/// </summary>
	[Fact]
	public void Balls_in_their_baskets_solve_the_level_once_and_continue_plays_the_next()
	{
		Player player = Game.Launch();
		player.Move("tap PlayButton");

		PlayHint(player);

		LevelStats stats = Game.DB.GetLevelStats(1000);
		Assert.Equal(1, stats.solved);
		Assert.Equal(1, stats.solved_times);
		Assert.Equal(1, GameManager.instance.playerData.score);
		Assert.Equal(1, Game.DB.GetLevelStats(1001).unlocked);
		Assert.Equal(GameState.levelCompletedView, UIManager.state);
		Assert.True(Game.Showing(LevelCompleteView.instance));
		Assert.True(LevelCompleteView.instance.continueButton.gameObject.activeSelf);

		player.Move("tap ContinueButton");

		Assert.Equal(GameState.gameView, UIManager.state);
		Assert.Equal(1001, GameManager.instance.levelData.level_id);
		Assert.Equal("2.", GameView.instance.levelPlate.levelLabel.text);
	}

	[Fact]
	public void Solving_the_last_level_of_a_stage_plays_the_unlock_of_the_next()
	{
		Player player = Game.Launch();
		// With 1000 to 1002 solved and 1003 unlocked, PlayButton opens 1003. Solving it brings the
		// score to 4, three earlier levels plus this one, unlocks 1004, hides Continue and shows
		// the stage picker on stage 2 at index 1. That stage's lock image is gone after 1.5 s, and
		// NextLevel opens 1004.
		foreach (int level in new[] { 1000, 1001, 1002 })
			Game.DB.DidSolveLevel(level);
		Game.DB.UnlockLevel(1003);
		player.Move("tap PlayButton");
		Assert.Equal(1003, GameManager.instance.levelData.level_id);

		PlayHint(player);

		Assert.Equal(4, GameManager.instance.playerData.score);
		Assert.Equal(1, Game.DB.GetLevelStats(1004).unlocked);
		Assert.False(LevelCompleteView.instance.continueButton.gameObject.activeSelf);
		Assert.True(Game.Showing(StageView.instance));
		StagePicker2 picker = StageView.instance.stagePicker;
		Assert.Equal(1, picker.index);
		Assert.Equal(2, picker.stageSections[1].stage_id);
		player.Wait(1.5f);
		Assert.False(picker.stageSections[1].lockImage.gameObject.activeSelf);

		player.Move("tap NextLevelButton");

		Assert.Equal(1004, GameManager.instance.levelData.level_id);
	}
}
