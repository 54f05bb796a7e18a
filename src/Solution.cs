/*
 * Serializable data for a recorded solution: a list of sections, each holding playback frames of
 * item states and a list of drag positions. Positions and angles are stored as integers in
 * hundredths, so 1.237 is kept as 123 and read back as 1.23.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Solution
{
    public List<SolutionSection> sectionList;

    public Solution()
    {
        sectionList = new List<SolutionSection>();
    }
}

[System.Serializable]
public class SolutionSection
{
    public List<SolutionPlaybackFrame> playbackFrames;

    public List<DragPos> dragList;

    public SolutionSection()
    {
        playbackFrames = new List<SolutionPlaybackFrame>();
        dragList = new List<DragPos>();
    }
}

[System.Serializable]
public class SolutionPlaybackFrame
{
    public List<SolutionPlayback> pList;

    public SolutionPlaybackFrame()
    {
        pList = new List<SolutionPlayback>();
    }
}

[System.Serializable]
public class DragPos
{
    public int x;
    public int y;

    public DragPos(Vector2 pos)
    {
        // The cast truncates toward zero, so 0.019 becomes 1 and -0.019 becomes -1.
        x = (int)(pos.x * 100);
        y = (int)(pos.y * 100);
    }

    public Vector2 ToVector2()
    {
        return new Vector2(0.01f * x, 0.01f * y);
    }
}

[System.Serializable]
public class SolutionPlayback
{
    public PlaybackItem item;
    /// <summary>
    /// Index of the item within its kind; playback matches it against the item's own index.
    /// </summary>
    public int i;
    public int x;
    public int y;
    public int angle;
    public PlaybackAction action;

    public SolutionPlayback(PlaybackItem item, int itemIndex, Vector2 pos, float angle, PlaybackAction action)
    {
        this.item = item;
        this.i = itemIndex;
        x = (int)(pos.x * 100);
        y = (int)(pos.y * 100);
        // Degrees times 100, e.g. 45.5 is stored as 4550; ToEulerAngle puts it back on the z axis.
        this.angle = (int)(angle * 100);
        this.action = action;
    }

    public Vector2 ToVector2()
    {
        return new Vector2(0.01f * x, 0.01f * y);
    }

    public Vector3 ToVector3(float z)
    {
        return new Vector3(0.01f * x, 0.01f * y, z);
    }

    public Vector3 ToEulerAngle()
    {
        return new Vector3(0, 0, 0.01f * angle);
    }
}
