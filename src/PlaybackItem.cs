/// <summary>
/// What a recorded solution entry moves: a ball or an obstacle, found by its index.
/// </summary>
public enum PlaybackItem {
	ball,
	obstacle
}
