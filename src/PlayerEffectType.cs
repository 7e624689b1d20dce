/// <summary>
/// Effects on a player; fire is the only value.
/// </summary>
public enum PlayerEffectType {
	fire
}
