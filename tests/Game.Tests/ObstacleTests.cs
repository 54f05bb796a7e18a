/*
 * Reads Obstacle's ballRadius and height for unset and set values. A Bomb falls back to 2.5 and an
 * IronBall to 2.1, while a Box has 0. Height falls back to 6, but a CutHole gets 0. A value that
 * is set is returned as given.
 */
using UnityEngine;
using Xunit;

// The sizes that SetupLevel builds each obstacle with when the level data leaves them unset.
public class ObstacleTests
{
	[Fact]
	public void Unset_ball_radius_depends_on_the_type()
	{
		Assert.Equal(2.5f, new Obstacle { type = LevelData.ObstacleType.Bomb }.ballRadius);
		Assert.Equal(2.1f, new Obstacle { type = LevelData.ObstacleType.IronBall }.ballRadius);
		Assert.Equal(0f, new Obstacle { type = LevelData.ObstacleType.Box }.ballRadius);
		Assert.Equal(1.5f, new Obstacle { type = LevelData.ObstacleType.Bomb, ballRadius = 1.5f }.ballRadius);
	}

	[Fact]
	public void Unset_height_is_the_length_except_for_a_cut_hole()
	{
		Assert.Equal(6f, new Obstacle { type = LevelData.ObstacleType.Box }.height);
		Assert.Equal(0f, new Obstacle { type = LevelData.ObstacleType.CutHole }.height);
		Assert.Equal(2f, new Obstacle { type = LevelData.ObstacleType.Box, height = 2f }.height);
	}
}
