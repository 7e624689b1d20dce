using UnityEngine;

/// <summary>
/// Remembers its particle system's start size and lifetime as they were first, so that changes to
/// them can be undone.
/// </summary>
public class WeaponParticle : MonoBehaviour {

	private float originalStartSize;
	private float originalStartLifetime;

	void Awake() {
		originalStartSize = particleSystem.startSize;
		originalStartLifetime = particleSystem.startLifetime;
	}

	public float GetOriginalStartSize() {
		return originalStartSize;
	}

	public float GetOriginalStartLifetime() {
		return originalStartLifetime;
	}
}
