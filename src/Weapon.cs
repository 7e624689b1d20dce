using UnityEngine;

/// <summary>
/// A fighter's weapon: its reach and its ammo.
/// </summary>
public class Weapon : MonoBehaviour {

	public WeaponType type;
	public float maxRange = 10;

	public int maxAmmo = 100;
	public int ammo = 100;

	public WeaponParticle[] weaponParticles;

	public float GetMaxRange() {
		return maxRange;
	}

	public float AmmoPercent() {
		return ammo * 100f / maxAmmo;
	}

	public void ReloadAmmo() {
		ammo = maxAmmo;
	}
}
