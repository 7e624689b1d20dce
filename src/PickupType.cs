/// <summary>
/// Kinds of pickup; Program places one per value, at corners[(int)type] * 0.75.
/// </summary>
public enum PickupType {
	health,
	speed,
	ammo,
	scale
}
