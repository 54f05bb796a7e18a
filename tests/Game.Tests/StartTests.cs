using System.IO;
using System.Linq;
using DigIt;
using UnityEngine;
using Xunit;

// The game starts on the main view over the menu level, and Play builds a level from its data.
public class StartTests
{
	[Fact]
	public void Launch_copies_the_database_loads_the_themes_and_shows_the_main_view_over_the_menu_level()
	{
		Player player = Game.Launch();

		Assert.True(File.Exists(Path.Combine(player.options.Data, "data", GameGlobals.local_db)));
		Assert.Equal(4, GameManager.instance.themePack.themeList.Count);
		Assert.Equal(GameState.mainView, UIManager.state);
		Assert.True(Game.Showing(MainView.instance));
		Assert.False(Game.Showing(GameView.instance));
		Assert.Equal(1177, GameManager.instance.levelData.level_id);
		Assert.Equal(new[] { "HeavyButton", "HeavyButton", "Logo_dig", "Logo_it" }, Player.Scene<ObstacleScript>().Select(o => o.name).OrderBy(n => n).ToArray());
		Assert.NotEmpty(Game.Soil());
	}

	[Fact]
	public void The_first_play_goes_to_the_next_unsolved_level_and_builds_it()
	{
		Player player = Game.Launch();
		Game.DB.DidSolveLevel(1000);
		Game.DB.UnlockLevel(1001);

		player.Move("tap PlayButton");

		Assert.Equal(GameState.gameView, UIManager.state);
		Assert.True(Game.Showing(GameView.instance));
		Assert.Equal(1001, GameManager.instance.playerData.level_id);
		// Level 1001: a blue ball with its basket, a box, a stone box and a peg in 160 sub-tiles of soil
		BallScript ball = Player.Scene<BallScript>().Single();
		Assert.Equal(BallColor.Blue, ball.ballItem.ballColor);
		Assert.Equal(new Vector3(12f, 70f, 2f), ball.transform.position);
		Assert.Equal(new Vector3(28f, 20f, 2f), Player.Scene<BasketScript>().Single().transform.position);
		Assert.Equal(new[] { "Box", "Peg", "StoneBox" }, Player.Scene<ObstacleScript>().Select(o => o.name).OrderBy(n => n).ToArray());
		Assert.InRange(Game.Soil().Count, 140, 160);
		// The box and the basket cut their holes
		Assert.InRange(Game.SoilArea(), 2000f, 2560f - 30f);
		LevelPlateScript plate = GameView.instance.levelPlate;
		Assert.Equal("2.", plate.levelLabel.text);
		Assert.Same(plate.sprites[0], plate.difficultyImage.sprite);
	}

	[Fact]
	public void A_level_with_open_cells_gets_rounded_corners_where_soil_meets_the_open_space()
	{
		Player player = Game.Launch();
		player.Move("tap PlayButton");

		// Level 1000 leaves cells (0,7) and (4,7) open: the soil corners beside them at (8,64) and (32,64) are rounded
		Assert.InRange(PieceAt(new Vector2(9f, 63f)).area, 15f, 15.9f);
		Assert.InRange(PieceAt(new Vector2(31f, 63f)).area, 15f, 15.9f);
		Assert.Equal(16f, PieceAt(new Vector2(17f, 63f)).area, 3);
	}

	static Poly PieceAt(Vector2 point)
	{
		return Game.Soil().Single(p => {
			Bounds b = p.GetComponent<PolygonCollider2D>().bounds;
			return b.min.x < point.x && point.x < b.max.x && b.min.y < point.y && point.y < b.max.y;
		});
	}
}
