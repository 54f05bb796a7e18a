/*
 * Runs the game with --editor, records a three-point stroke, then reads the solution stored under
 * 1000 back from the local database as JSON to check its sections, points and flags.
 */
using DigIt;
using UnityEngine;
using Xunit;

// In the editor, recording a solution with a finger and ending it stores it for the level.
public class EditorTests
{
	[Fact]
	public void A_recorded_stroke_is_stored_as_the_level_solution()
	{
		Player player = Game.Launch("--editor");
		player.Move("tap PlayButton");
		Assert.True(Game.Showing(EditorViewScript.instance));

		player.Move("tap RecordButton");
		Game.Stroke(player, new Vector2(20f, 62f), new Vector2(20f, 56f), new Vector2(20f, 50f));
		player.Wait(0.2f);
		player.Move("tap EndRecordButton");

		LocalDB.LevelSolution row = Game.DB.GetLevelSolution(1000);
		Solution stored = JsonUtility.FromJson<Solution>(row.solution);
		Assert.Equal(0, row.uploaded);
		Assert.Equal(2, stored.sectionList.Count);
		Assert.Equal(3, stored.sectionList[0].dragList.Count);
		// The stored y is about a hundred times the stroke's: 62 is expected within 6190..6210 and
		// 50 within 4990..5010.
		Assert.InRange(stored.sectionList[0].dragList[0].y, 6190, 6210);
		Assert.InRange(stored.sectionList[0].dragList[2].y, 4990, 5010);
		Assert.False(GameManager.instance.isRecordingSolution);
	}
}
