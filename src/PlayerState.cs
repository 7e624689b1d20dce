/// <summary>
/// Ids of the bits in a character's state BitField.
/// </summary>
public enum PlayerState {
	running,
	firing,
	turning,
	ragDoll
}
