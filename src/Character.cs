using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fighter: health and damage, its state flags, the direction it faces and runs in, its weapons
/// and the pickups it holds. Its AI, if it has one, runs every frame.
/// </summary>
public class Character : MonoBehaviour {

	public string characterName;
	public bool levelBoss;

	public float startHealth = 100;
	public float health;

	public float moveSpeed = 5;
	public float turnSpeed = 5;
	public bool runAndFire;

	public List<Weapon> weapons;
	public int activeWeaponId;

	[HideInInspector]
	public CharacterAI ai;
	[HideInInspector]
	public Character lastDamageCreator;
	[HideInInspector]
	public Vector3 framePos;
	[HideInInspector]
	public Vector3 originalLocalScale;
	[HideInInspector]
	public float lastStartFiringTime;

	private BitField states = new BitField();
	private Vector3 direction;
	private List<Pickup> pickups = new List<Pickup>();

	void Start() {
		health = startHealth;
		originalLocalScale = transform.localScale;
		framePos = transform.position;
		direction = transform.forward;
	}

	void Update() {
		framePos = transform.position;

		if(health <= 0) {
			return;
		}

		if(ai != null) {
			ai.DoAI();
		}

		if(GetCharacterState(PlayerState.running)) {
			transform.position += direction.normalized * moveSpeed * Time.deltaTime;
		}
	}

	/// <summary>
	/// instant marks a single hit, as against damage over time; the health lost is the same. At
	/// death the AIs chasing this character drop it.
	/// </summary>
	public void DoDamage(float damage, Character creator, bool instant) {
		if(health <= 0) {
			return;
		}

		health -= damage;
		if(creator != null) {
			lastDamageCreator = creator;
		}

		if(health <= 0) {
			Managers.aiManager.ClearAttackTarget(this);
		}
	}

	/// <summary>
	/// The character turns to face the direction, kept upright, and runs along it.
	/// </summary>
	public void SetCharacterDirection(Vector3 dir) {
		direction = dir;

		Vector3 flatDir = new Vector3(dir.x, 0, dir.z);
		if(flatDir != Vector3.zero) {
			transform.rotation = Quaternion.LookRotation(flatDir);
		}
	}

	public Vector3 GetCharacterDirection() {
		return direction;
	}

	public bool GetCharacterState(PlayerState state) {
		return states.CheckBit((int)state);
	}

	public void SetCharacterState(PlayerState state, bool exclusive) {
		states.SetBit((int)state, exclusive);
	}

	public void ClearCharacterState(PlayerState state) {
		states.ClearBit((int)state);
	}

	public Weapon GetCurrentWeapon() {
		if(activeWeaponId < 0 || activeWeaponId >= weapons.Count) {
			return null;
		}
		return weapons[activeWeaponId];
	}

	/// <summary>
	/// The held pickup of this type, or null; pickups that are gone don't count.
	/// </summary>
	public Pickup HasPickup(PickupType type) {
		foreach(Pickup pickup in pickups) {
			if(pickup != null && pickup.type == type) {
				return pickup;
			}
		}
		return null;
	}

	public void AddPickup(Pickup pickup) {
		pickups.Add(pickup);
	}

	public void CleanPickups() {
		pickups.RemoveAll(pickup => pickup == null);
	}

	void OnTriggerEnter(Collider other) {
		Pickup pickup = other.GetComponent<Pickup>();
		if(pickup != null) {
			pickup.TriggerPickup(collider);
		}
	}

	void OnDestroy() {
		if(ai != null && Managers.aiManager != null) {
			Managers.aiManager.RemoveCharacterAI(ai);
		}
	}
}
