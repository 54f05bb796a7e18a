using System.Linq;
using DigIt;
using UnityEngine;
using Xunit;

// A finger stroke cuts the soil along its way, bursts sand and counts the time spent on the level.
public class DigTests
{
	[Fact]
	public void A_stroke_cuts_the_soil_along_its_way_and_adds_the_time_spent_when_the_finger_lifts()
	{
		Player player = Game.Launch();
		player.Move("tap PlayButton");
		player.Wait(3f);
		int pieces = Game.Soil().Count;
		float area = Game.SoilArea();

		// Down the column x 27..33 to just under 3 above the bottom of the sub-tile x 28..32, y 36..40:
		// the round end leaves that sub-tile's two lower corners, which become two pieces
		Game.Stroke(player, new Vector2(30f, 50f), new Vector2(30f, 38.8f));

		Assert.InRange(area - Game.SoilArea(), 85f, 100f);
		Assert.Equal(2, Game.Soil().Count(p => p.transform.parent.name == "Soil" && Inside(p, 28f, 32f, 36f, 37f)));
		Assert.True(Game.Soil().Count >= pieces - 6);
		Assert.NotEmpty(Player.Scene<SplitterScript>());
		Assert.InRange(Game.DB.GetLevelStats(1000).time_spent, 3, 4);
	}

	static bool Inside(Poly p, float x0, float x1, float y0, float y1)
	{
		Bounds b = p.GetComponent<PolygonCollider2D>().bounds;
		return b.min.x >= x0 - 0.01f && b.max.x <= x1 + 0.01f && b.min.y >= y0 - 0.01f && b.max.y <= y1 + 0.01f;
	}
}
