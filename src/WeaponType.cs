/// <summary>
/// The values a Weapon's type field takes: Default or Chainsaw.
/// </summary>
public enum WeaponType {
	Default,
	Chainsaw
}
