/// <summary>
/// Whether the match runs; SceneControl.Start sets running.
/// </summary>
public enum GameTypeState {
	none,
	running
}
