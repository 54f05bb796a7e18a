/*
 * Each test plays level 1000 through taps. Each restart adds to both the stored and the in-memory
 * count, the no-ads popup's skip moves on to 1001, and the cohort passed with --cohort decides
 * what SkipButton does once it appears after GameGlobals.showSkip1 seconds.
 */
using System.Linq;
using DigIt;
using UnityEngine;
using Xunit;

// Restarts are counted and paid for with interstitials, and the skip cohorts get a skip button.
public class RestartAndSkipTests
{
	[Fact]
	public void Restarts_are_counted_and_after_five_interstitials_the_no_ads_popup_is_offered()
	{
		Player player = Game.Launch();
		player.Move("tap PlayButton");

		// The popup must stay hidden through the first four restarts and show only after the fifth
		// interstitial has closed.
		for (int i = 0; i < 5; i++)
		{
			Assert.False(Game.Showing(NoAdsPopup.instance));
			player.Move("tap RestartButton");
			// The interstitial plays 3 s before its closed callback
			player.Wait(3.5f);
		}

		Assert.Equal(5, Game.DB.GetLevelStats(1000).restarts);
		Assert.Equal(5, GameManager.instance.restarts);
		Assert.True(Game.Showing(NoAdsPopup.instance));
		Assert.Equal(1000, GameManager.instance.levelData.level_id);
	}

	[Fact]
	public void Skip_level_in_the_no_ads_popup_closes_it_and_plays_the_next_level()
	{
		Player player = Game.Launch();
		player.Move("tap PlayButton");
		NoAdsPopup.instance.Show();

		player.Move("tap SkipLevelButton");

		Assert.False(Game.Showing(NoAdsPopup.instance));
		Assert.Equal(1001, GameManager.instance.levelData.level_id);
	}

	[Fact]
	public void In_a_skip_cohort_the_skip_button_appears_and_its_video_skips_the_level()
	{
		Player player = Game.Launch("--cohort", "Skip1");
		player.Move("tap PlayButton");
		Assert.False(GameView.instance.skipButton.isShowing);

		// The skip opens 1001 and unlocks it, while 1000 stays unsolved and no solution is spent.
		player.Wait(GameGlobals.showSkip1 + 0.5f);
		Assert.True(GameView.instance.skipButton.isShowing);
		player.Move("tap SkipButton");

		Assert.Equal(1001, GameManager.instance.levelData.level_id);
		Assert.Equal(1, Game.DB.GetLevelStats(1001).unlocked);
		Assert.Equal(0, Game.DB.GetLevelStats(1000).solved);
		Assert.Equal(3, GameManager.instance.playerData.solutions);
	}

	[Fact]
	public void In_a_solution_cohort_the_skip_button_gives_a_free_solution()
	{
		Player player = Game.Launch("--cohort", "Solution1");
		player.Move("tap PlayButton");
		player.Wait(GameGlobals.showSkip1 + 0.5f);

		// In this cohort the same button plays level 1000's solution without spending one and
		// without marking it unlocked, unlike the hint.
		player.Move("tap SkipButton");

		Assert.Equal(1000, GameManager.instance.levelData.level_id);
		Assert.True(GameManager.instance.isPlayingSolution);
		Assert.Equal(3, GameManager.instance.playerData.solutions);
		Assert.Equal(0, Game.DB.GetLevelStats(1000).solution_unlocked);
	}
}
