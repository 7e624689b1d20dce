/// <summary>
/// An AI's mode: navigating between nav points, or attacking its target.
/// </summary>
public enum AiState {
	navigating,
	attacking
}
