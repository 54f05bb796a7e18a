/*
 * Opens the stage view from the main view and checks its stage cards and level cells. It covers
 * which cells show play, lock or check and how locked, outdated and coming-soon stages read. It
 * also covers how the arrows, a drag and a return from a level move the picker, and how taps with
 * and without Left Alt act on a cell. Cards are found by stage index from 0 and cells by level id,
 * and waits let the view's animations settle before anything is checked.
 */
using System;
using DigIt;
using Xunit;

// The stage view's cards and level cells, moving between stages, and a tap on a cell.
public class StageViewTests
{
	static Player OpenStages()
	{
		Player player = Game.Launch();
		player.Move("tap StageButton");
		// One second of game time lets the stage view come in before anything is checked.
		player.Wait(1f);
		return player;
	}

	static StageScript Card(int index)
	{
		return Player.Find<StageScript>("stage" + index);
	}

	static LevelCellScript Cell(int level_id)
	{
		return Player.Find<LevelCellScript>("level " + level_id);
	}

	[Fact]
	public void The_stage_view_shows_the_first_stage_and_a_tap_on_its_open_cell_plays_it()
	{
		Player player = OpenStages();
		Assert.True(Game.Showing(StageView.instance));
		Assert.Equal("1. 沙盒", Card(0).stageTitle.text);
		// Only the first level is open and marked current; the next one is still locked.
		Assert.Equal("play", Cell(1000).statusImage.sprite.name);
		Assert.True(Cell(1000).currentImage.gameObject.activeSelf);
		Assert.Equal("lock", Cell(1001).statusImage.sprite.name);

		player.Move("tap level 1000");
		player.Wait(0.5f);

		Assert.False(Game.Showing(StageView.instance));
		Assert.True(Game.Showing(GameView.instance));
		Assert.Equal(1000, GameManager.instance.levelData.level_id);
	}

	[Fact]
	public void The_cards_show_a_locked_stage_one_needing_an_update_and_one_coming_soon()
	{
		OpenStages();

		Assert.True(Card(1).lockImage.gameObject.activeSelf);
		Assert.Equal("你需要更新版本才能玩这些关卡。请在应用商店中更新应用。", Card(2).stageBody.text);
		Assert.False(Card(2).lockImage.gameObject.activeSelf);
		Assert.Equal("lock", Cell(1006).statusImage.sprite.name);
		Assert.True(Card(3).comingSoon.activeSelf);
		Assert.Equal("即将推出", Card(3).ComingSoonLabel.text);
		Assert.StartsWith("该关卡组即将发布。", Card(3).stageBody.text);
		Assert.Equal("lock", Cell(1007).statusImage.sprite.name);
	}

	[Fact]
	public void A_stage_whose_required_score_is_reached_opens_its_first_cell_for_play()
	{
		Player player = Game.Launch();
		// Lowering the required score before the view opens is enough: opening it unlocks the
		// stage's first level, 1004, in the database.
		Game.DB.ExecuteNonQuery("UPDATE Stage SET required_score_to_unlock=0 WHERE id=2");
		player.Move("tap StageButton");
		player.Wait(1f);

		Assert.Equal(1, Game.DB.GetLevelStats(1004).unlocked);
		Assert.Equal("play", Cell(1004).statusImage.sprite.name);
		player.Move("tap level 1004");
		Assert.Equal(1004, GameManager.instance.levelData.level_id);
	}

	[Fact]
	public void Back_from_a_level_of_the_last_stage_scrolls_to_its_card()
	{
		Player player = OpenStages();
		// The Alt tap unlocks 1007 so that the plain tap that follows plays it.
		player.Move("tap level 1007 alt");
		player.Move("tap level 1007");

		player.Move("tap BackButton");
		player.Wait(1f);

		// The centred card's cells are at full scale and the others shrink to nearly zero, so the
		// scale tells which stage is in view.
		Assert.Equal(1f, Cell(1007).transform.localScale.x, 3);
		Assert.True(Cell(1000).transform.localScale.x < 0.01f);
	}

	[Fact]
	public void Unlocking_the_first_stage_plays_its_unlock_on_its_own_card()
	{
		Player player = Game.Launch();

		// Stage 1 sits at picker index 0; two seconds let its unlock animation finish.
		StageView.instance.Unlock(1);
		player.Wait(2f);

		Assert.Equal(0, StageView.instance.stagePicker.index);
		Assert.False(Card(0).lockImage.gameObject.activeSelf);
		Assert.True(Card(0).nextLevelButton.activeSelf);
	}

	[Fact]
	public void A_stage_released_within_hours_counts_down()
	{
		Player player = Game.Launch();
		// The release time is two hours ahead in UTC; by the check a little time has passed, so
		// the countdown on the body's last line reads 01:59 and some seconds.
		string soon = DateTime.UtcNow.AddHours(2).ToString("yyyy-MM-dd HH:mm:ss");
		Game.DB.ExecuteNonQuery("UPDATE Stage SET stagedata='{\"release_date\":\"" + soon + "\"}' WHERE id=4");
		player.Move("tap StageButton");
		player.Wait(0.5f);

		string[] lines = Card(3).stageBody.text.Split('\n');
		Assert.Matches(@"^01:59:\d\d$", lines[lines.Length - 1]);
	}

	[Fact]
	public void The_arrows_and_a_drag_move_between_stages()
	{
		Player player = OpenStages();
		Assert.False(Player.Find<StagePicker2>("StagePicker").leftButton.gameObject.activeSelf);

		player.Move("tap RightButton");
		player.Wait(1f);
		Assert.Equal(1f, Cell(1004).transform.localScale.x, 3);
		Assert.True(Cell(1000).transform.localScale.x < 0.01f);
		Assert.True(Player.Find<StagePicker2>("StagePicker").leftButton.gameObject.activeSelf);

		player.Move("tap LeftButton");
		player.Wait(1f);
		Assert.Equal(1f, Cell(1000).transform.localScale.x, 3);

		// A drag of -300 moves the picker on by one stage, to index 1.
		player.Move("drag StagePicker -300");
		player.Wait(1f);
		Assert.Equal(1, Player.Find<StagePicker2>("StagePicker").index);
		Assert.Equal(1f, Cell(1004).transform.localScale.x, 3);
	}

	[Fact]
	public void A_tap_on_a_locked_cell_does_not_play_it()
	{
		Player player = OpenStages();

		player.Move("tap level 1001");
		player.Wait(0.5f);

		Assert.True(Game.Showing(StageView.instance));
		Assert.False(Game.Showing(GameView.instance));
		// The player's level stays 1000, so the tap on the locked cell changed nothing.
		Assert.Equal(1000, GameManager.instance.playerData.level_id);
	}

	[Fact]
	public void With_Left_Alt_held_a_tap_steps_the_cell_from_locked_to_open_to_solved_to_locked()
	{
		Player player = OpenStages();

		// Each Alt tap moves the stored level state one step, and the icon follows it.
		player.Move("tap level 1001 alt");
		Assert.Equal(1, Game.DB.GetLevelStats(1001).unlocked);
		Assert.Equal("play", Cell(1001).statusImage.sprite.name);

		player.Move("tap level 1001 alt");
		Assert.Equal(1, Game.DB.GetLevelStats(1001).solved);
		Assert.Equal("check", Cell(1001).statusImage.sprite.name);

		player.Move("tap level 1001 alt");
		Assert.Equal(0, Game.DB.GetLevelStats(1001).unlocked);
		Assert.Equal("lock", Cell(1001).statusImage.sprite.name);
		Assert.True(Game.Showing(StageView.instance));
	}
}
