/// <summary>
/// The view the game is in; UIManager.StateDidChange switches between them.
/// </summary>
public enum GameState {
	loading,
	mainView,
	stageView,
	shopView,
	settingsView,
	gameView,
	levelCompletedView,
	nextLevel
}
