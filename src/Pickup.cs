/*
 * Pickups apply an effect to a Character when TriggerPickup is called with that character's
 * collider. Health and ammo pickups apply once and destroy themselves. Speed and scale pickups
 * stay alive: they hide their mesh, remove their collider, register with the character through
 * AddPickup, and are timed out in Update. On expiry, Update calls Destroying, which restores the
 * character. speedExpire holds the expiry time for both timed types.
 */
using UnityEngine;

public class Pickup : MonoBehaviour {

	public PickupType type;
	public float activeTime;
	
	public float healthAmount;
	public float speedMultiplier = 2;
	public float speedTrailLength = 0.5f;
	public float scaleAmount = 2;
	public Material speedTrailMat;
	
	public Color spawnIndicatorColor;
	
	/// <summary>
	/// Set once a timed pickup attaches to a character, which blocks any further trigger.
	/// </summary>
	private bool triggered = false;
	
	private Character targetCharacter;
	public Character GetTargetCharacter()
	{
		return targetCharacter;
	}
	
	public bool IsTriggered()
	{
		return triggered;
	}
	
	/// <summary>
	/// Time.time at which a speed or scale pickup ends.
	/// </summary>
	private float speedExpire;
	
	private float originalMoveSpeed;
	private float originalTurnSpeed;
	
	private Vector3 originalLocalScale;
	
	public float GetScaledAmount()
	{
		// Ratio of current to original x scale, e.g. 1.5 over 1 returns 1.5; a non-scale or
		// untriggered pickup returns 1.
		if(type != PickupType.scale || !triggered)
			return 1;
		
		return (targetCharacter.transform.localScale.x / originalLocalScale.x); // could be y or z, doesnt matter
	}
	
	public bool TriggerPickup(Collider other)
	{
		if(triggered)
			return false;
		
		Character character =  other.gameObject.GetComponent<Character>();
		
		
		if(character == null)
			return false;
		
		// Level bosses can't take pickups, and neither can a character that already holds this
		// type.
		if(character.levelBoss)
			return false;
			
		if(character.HasPickup(type) != null)
			return false;//already in use, cant take this type again
		
		if(type == PickupType.health)
		{
			// Health can reach at most twice startHealth; e.g. startHealth 100, health 180 and
			// healthAmount 50 clamp to 200.
			float maxHealthMultiplier = 2f;
			if(character.health >= character.startHealth * maxHealthMultiplier)
				return false;//already at max health
			
			character.health = Mathf.Clamp(character.health + healthAmount, 0, character.startHealth * maxHealthMultiplier);
			
			Destroy(gameObject);
			return true;
		}
		else if(type == PickupType.speed)
		{
			speedExpire = Time.time + activeTime;
			originalMoveSpeed = character.moveSpeed;
			originalTurnSpeed = character.turnSpeed;
			character.moveSpeed *= speedMultiplier;
			character.turnSpeed *= speedMultiplier;
			
			//add trail
			TrailRenderer trail = gameObject.AddComponent<TrailRenderer>();
			// Moves the pickup to half the character's height and parents it there, so the added
			// trail follows the character.
			transform.position = character.transform.position + character.transform.up * (character.transform.localScale.y * 0.5f);
			transform.parent = character.transform;
			trail.startWidth = character.transform.localScale.y; //hack fudge
			trail.endWidth = 0;
			trail.time = speedTrailLength;
			trail.material = speedTrailMat;
		}
		else if(type == PickupType.ammo)
		{
			if(character.activeWeaponId == -1)
				return false;
			if(character.weapons.Count < 1)
				return false;//no weapon to add ammo to :)
			// If the active index is out of range, the pickup is still consumed without reloading.
			if(character.activeWeaponId >= 0 && character.activeWeaponId < character.weapons.Count)
			{
				Weapon activeWeapon = character.weapons[character.activeWeaponId];
				if(activeWeapon.AmmoPercent() >= 100)
					return false;//already full
				activeWeapon.ReloadAmmo();
			}
			
			Destroy(gameObject);
			return true;
		}
		else if(type == PickupType.scale)
		{
			speedExpire = Time.time + activeTime;
			// Targets the character's stored original scale rather than its current size, so a
			// stacked change doesn't compound.
			originalLocalScale = character.originalLocalScale;
		}
		
		
		targetCharacter = character;
			
		
	
		// Timed pickups stay alive to hold the effect, so their collider is removed and their mesh
		// hidden.
		Destroy(collider); // can't collide with other pickups
		
		MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
		if(renderer != null)
			renderer.enabled = false;
		
		triggered = true;
		
		character.AddPickup(this);
		
		return true;
	}
	
	void Update()
	{
		if(triggered == false)
			return;
		
		if(type == PickupType.speed)
		{
			if(Time.time > speedExpire)
			{
				Destroying();
			}
		}
		else if(type == PickupType.scale)
		{
			if(Time.time > speedExpire)
			{
				Destroying();
				return;
			}
			
			Vector3 newLocalScale = originalLocalScale * scaleAmount;
			
			if(targetCharacter.transform.localScale != newLocalScale)
			{
				// Lerp by deltaTime closes a fraction of the remaining gap each frame, so the
				// scale eases toward the target rather than stepping to it.
				targetCharacter.transform.localScale = Vector3.Lerp(targetCharacter.transform.localScale, newLocalScale, Time.deltaTime);
				
				//increase particles too if any (has to be better way :())
				if(targetCharacter.activeWeaponId != -1 && targetCharacter.weapons.Count > 0 && targetCharacter.weapons[targetCharacter.activeWeaponId].weaponParticles.Length > 0)
				{
					foreach(WeaponParticle particle in targetCharacter.weapons[targetCharacter.activeWeaponId].weaponParticles)
					{
						if(particle == null)
							continue;
						
						particle.particleSystem.startSize = particle.GetOriginalStartSize() * scaleAmount;
						particle.particleSystem.startLifetime = particle.GetOriginalStartLifetime() * scaleAmount;
					}
				}
			}
		}
	}
	
	public void Destroying()
	{
		if(type == PickupType.speed)
		{
			//return old speed
			targetCharacter.moveSpeed = originalMoveSpeed;
			targetCharacter.turnSpeed = originalTurnSpeed;
			
			// The trail sits on this object, so destroying it also removes the trail.
			Destroy(gameObject);//destroy time trail
			
			targetCharacter.CleanPickups();
		}
		else if(type == PickupType.scale)
		{
			// A ragdolled character keeps its size and the pickup survives; Update calls
			// Destroying again every frame after expiry.
			if(targetCharacter.GetCharacterState(PlayerState.ragDoll))
			{
				//destroyed from falling off the level when ragdolled, no changing back until respawn :/
				return;
			}
			else
			{
				// A dead character snaps straight back to its original scale.
				if(targetCharacter.health <= 0)
				{
					targetCharacter.transform.localScale = originalLocalScale;
					Destroy(gameObject);//destroy time trail
					return;
				}
				
				//if not done changing, fix
				if((targetCharacter.transform.localScale.magnitude - originalLocalScale.magnitude) > 0.01f)
				{
					targetCharacter.transform.localScale = Vector3.Lerp(targetCharacter.transform.localScale, originalLocalScale, Time.deltaTime);
					
					//restore particles too if any (has to be better way :())
					if(targetCharacter.activeWeaponId != -1 && targetCharacter.weapons.Count > 0 && targetCharacter.weapons[targetCharacter.activeWeaponId].weaponParticles.Length > 0)
					{
						foreach(WeaponParticle particle in targetCharacter.weapons[targetCharacter.activeWeaponId].weaponParticles)
						{
							if(particle == null)
								continue;
							
							particle.particleSystem.startSize = Mathf.Lerp(particle.particleSystem.startSize, particle.GetOriginalStartSize(), Time.deltaTime);
							particle.particleSystem.startLifetime = Mathf.Lerp(particle.particleSystem.startLifetime, particle.GetOriginalStartLifetime(), Time.deltaTime);
						}
					}
				}
				else//done changing :)
				{
					targetCharacter.transform.localScale = originalLocalScale;
					
					//restore particles too if any (has to be better way :())
					if(targetCharacter.activeWeaponId != -1 && targetCharacter.weapons.Count > 0 && targetCharacter.weapons[targetCharacter.activeWeaponId].weaponParticles.Length > 0)
					{
						foreach(WeaponParticle particle in targetCharacter.weapons[targetCharacter.activeWeaponId].weaponParticles)
						{
							if(particle == null)
								continue;
							
							particle.particleSystem.startSize = particle.GetOriginalStartSize();
							particle.particleSystem.startLifetime = particle.GetOriginalStartLifetime();
						}
					}
				
					Destroy(gameObject);//destroy time trail
				}
			}
		}
	}
}
