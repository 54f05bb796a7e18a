/*
 * Checks that drag positions and playback entries store coordinates and angles as whole
 * hundredths, and that a nested Solution comes back intact from JsonUtility.
 */
using UnityEngine;
using Xunit;

// A stored solution keeps positions and angles in hundredths, and comes back from its JSON as it was recorded.
public class SolutionTests
{
	[Fact]
	public void Positions_and_angles_are_kept_in_hundredths()
	{
		DragPos drag = new DragPos(new Vector2(1.237f, -2.5f));
		// The fraction is dropped, not rounded: 1.237 times 100 is 123.7, stored as 123.
		Assert.Equal(123, drag.x);
		Assert.Equal(-250, drag.y);
		Assert.True(drag.ToVector2() == new Vector2(1.23f, -2.5f));

		SolutionPlayback playback = new SolutionPlayback(PlaybackItem.ball, 2, new Vector2(3.456f, 7f), 45.5f, PlaybackAction.EnterBasket);
		Assert.Equal(345, playback.x);
		Assert.Equal(4550, playback.angle);
		// The z of the position comes from the argument, 2 here, not from the stored entry.
		Assert.True(playback.ToVector3(2f) == new Vector3(3.45f, 7f, 2f));
		Assert.True(playback.ToEulerAngle() == new Vector3(0f, 0f, 45.5f));
	}

	[Fact]
	public void A_solution_survives_its_json()
	{
		Solution solution = new Solution();
		SolutionSection section = new SolutionSection();
		section.dragList.Add(new DragPos(new Vector2(4f, 5f)));
		SolutionPlaybackFrame frame = new SolutionPlaybackFrame();
		frame.pList.Add(new SolutionPlayback(PlaybackItem.obstacle, 1, new Vector2(8f, 9f), 90f, PlaybackAction.Explode));
		section.playbackFrames.Add(frame);
		solution.sectionList.Add(section);

		Solution back = JsonUtility.FromJson<Solution>(JsonUtility.ToJson(solution));

		Assert.Equal(400, back.sectionList[0].dragList[0].x);
		SolutionPlayback p = back.sectionList[0].playbackFrames[0].pList[0];
		Assert.Equal(PlaybackItem.obstacle, p.item);
		Assert.Equal(PlaybackAction.Explode, p.action);
		// After the round trip, 90 degrees is still stored as 9000 and the y of 9 as 900.
		Assert.Equal(9000, p.angle);
		Assert.Equal(900, p.y);
	}
}
