/// <summary>
/// Ball and basket colour; the value indexes the ball materials, white first.
/// </summary>
public enum BallColor {
	White,
	Red,
	Blue,
	Green,
	Yellow,
	Purple
}
