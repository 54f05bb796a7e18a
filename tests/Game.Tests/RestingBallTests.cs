/*
 * Each test places a ball by hand and marks it as moving, so the game's own rest check decides
 * what the stop means: a completed level, the restart button's Alert, an iron ball filling a cup,
 * or the menu reward. A ball resting 0.67 above a basket's position is in it, as the second ball
 * at (30, 40.67) filling the basket at (30,40) shows.
 */
using System.Linq;
using DigIt;
using UnityEngine;
using Xunit;

// Where a ball comes to rest, as the engine's physics would bring it there: in its basket, below it, or an
// iron ball in a cup; and the menu level's white ball in the menu basket.
public class RestingBallTests
{
	// A ball rolling into the point where it stops
	static void RestAt(BallScript ball, Vector2 point)
	{
		// The z coordinate is kept. Zero velocity with isMoving set gives the next frame a ball
		// that was rolling and has now stopped.
		ball.transform.position = new Vector3(point.x, point.y, ball.transform.position.z);
		ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		ball.isMoving = true;
	}

	[Fact]
	public void A_ball_at_rest_in_its_basket_completes_the_level()
	{
		Player player = Game.Launch();
		player.Move("tap PlayButton");

		RestAt(Player.Scene<BallScript>().Single(), new Vector2(20f, 24.67f));
		player.Wait(1f);

		Assert.Equal(1, Game.DB.GetLevelStats(1000).solved);
		Assert.Equal(1, Game.DB.GetLevelStats(1001).unlocked);
		Assert.True(Game.Showing(LevelCompleteView.instance));
	}

	[Fact]
	public void A_ball_at_rest_below_its_basket_makes_the_restart_button_call_for_attention()
	{
		Player player = Game.Launch();
		player.Move("tap PlayButton");
		Animator restart = GameManager.instance.restartButtonAnim;
		Assert.Equal("Idle", restart.currentState);

		// The point (20,12) is below level 1000's basket at 24.67, so the ball can no longer reach
		// it: the restart button goes to Alert and the level stays unsolved.
		RestAt(Player.Scene<BallScript>().Single(), new Vector2(20f, 12f));
		player.Wait(0.1f);

		Assert.Equal("Alert", restart.currentState);
		Assert.Equal(0, Game.DB.GetLevelStats(1000).solved);
	}

	[Fact]
	public void A_ball_above_its_free_basket_is_not_lost_when_a_higher_basket_of_its_colour_is_full()
	{
		Player player = Game.Launch();
		player.Move("tap PlayButton");
		// The second ball takes the first ball's colour and a basket at (30,40). Once that higher
		// basket is full, the first ball resting at (10,30), above its own free basket, must not
		// count as lost, so the button stays Idle.
		LevelData data = Game.DB.GetLevelDataForID(1003);
		data.ballItems[1].ballColor = data.ballItems[0].ballColor;
		data.ballItems[1].basketPos = new Vector2(30f, 40f);
		GameManager.instance.SwitchToLevel(1003, data);
		player.Wait(0.1f);
		// Each ball is matched to its item by reference, so balls[i] belongs to data.ballItems[i].
		BallScript[] balls = data.ballItems.Select(item => Player.Scene<BallScript>().Single(b => b.ballItem == item)).ToArray();

		RestAt(balls[1], new Vector2(30f, 40.67f));
		player.Wait(0.1f);
		Assert.True(data.ballItems[1].isFull);
		RestAt(balls[0], new Vector2(10f, 30f));
		player.Wait(0.1f);

		Assert.Equal("Idle", GameManager.instance.restartButtonAnim.currentState);
	}

	[Fact]
	public void An_iron_ball_coming_to_rest_in_a_cup_makes_the_restart_button_call_for_attention()
	{
		Player player = Game.Launch();
		Game.DB.UnlockLevel(1003);
		GameManager.instance.SwitchToLevel(1003);
		player.Wait(0.1f);
		IronBallScript iron = Player.Scene<IronBallScript>().Single();
		Rigidbody2D body = iron.GetComponent<Rigidbody2D>();

		// The downward push gets the iron ball moving. It is then stopped at (10, 20.67), in the
		// cup of item 0, and for an iron ball a full cup means failure.
		body.velocity = Vector2.down;
		player.Wait(0.05f);
		iron.transform.position = new Vector3(10f, 20.67f, iron.transform.position.z);
		body.velocity = Vector2.zero;
		player.Wait(0.05f);

		Assert.True(iron.inBasket);
		Assert.True(GameManager.instance.levelData.ballItems[0].isFull);
		Assert.Equal("Alert", GameManager.instance.restartButtonAnim.currentState);
	}

	[Fact]
	public void The_white_ball_in_the_menu_basket_gives_the_easter_egg_reward_the_first_time()
	{
		// Without PlayButton the menu level stays loaded, and its only ball is white. Resting it
		// at (35, 10.67) shows a popup mentioning 3, and OK raises the solutions from 3 to 6 and
		// saves easter_egg_collected as 1.
		Player player = Game.Launch();
		BallScript white = Player.Scene<BallScript>().Single();
		Assert.Equal(BallColor.White, white.ballItem.ballColor);

		RestAt(white, new Vector2(35f, 10.67f));
		player.Wait(1.5f);

		Assert.True(Game.Showing(PopupView.instance));
		Assert.Contains("3", PopupView.instance.body.text);
		player.Move("tap OKButton");
		Assert.Equal(6, GameManager.instance.playerData.solutions);
		Assert.Equal(1, PlayerPrefs.GetInt("easter_egg_collected", 0));

		// Found again after a restart of the game: no second reward
		player = Game.Launch("--data", player.options.Data);
		RestAt(Player.Scene<BallScript>().Single(), new Vector2(35f, 10.67f));
		player.Wait(1.5f);
		Assert.False(Game.Showing(PopupView.instance));
		Assert.Equal(6, GameManager.instance.playerData.solutions);
	}
}
