/// <summary>
/// Default replays a recorded position and angle; the others replay an event of the item.
/// </summary>
public enum PlaybackAction {
	Default,
	Explode,
	Bump,
	EnterBasket
}
