/*
 * A timed effect attached to a character. Init must run first. For fire, Init plays the particles,
 * and each Update then passes fireDamage to the target, credited to creator, until expireTime.
 * After that it stops emitting and destroys itself once no particles remain.
 */
using UnityEngine;

public class PlayerEffect : MonoBehaviour {

	public PlayerEffectType type;
	bool inited = false;
	
	public float activeTime;
	[HideInInspector]
	public float expireTime;
	public float fireDamage = 10;
	
	private Character targetCharacter;
	[HideInInspector]
	public Character creator;
	
	public void Init(Character character, Character spawner)
	{
		targetCharacter = character;
		if(targetCharacter == null)
		{
			Debug.LogWarning("targetCharacter NOT set on PlayerEffect!");
			return;
		}
		
		creator = spawner;
		
		// Expiry is counted from Init, not from when the effect was spawned.
		expireTime = Time.time + activeTime;
		
		switch(type)
		{
			case PlayerEffectType.fire:
				if(gameObject.particleSystem != null)
					gameObject.particleSystem.Play(true);
				else
					Debug.LogWarning("No particleSystem found on " + gameObject.name);
				break;
		}
		
		inited = true;
	}
	
	void Update()
	{
		if(!inited)
			return;
		
		switch(type)
		{
			case PlayerEffectType.fire:
				if(Time.time > expireTime)
				{
					particleSystem.Stop();
					if(particleSystem.particleCount == 0)
						Destroying();
					
					return;
				}
				// fireDamage is passed on every frame while the effect is active.
				targetCharacter.DoDamage(fireDamage, creator, false);
				break;
		}
		
	}
	
	public void Destroying()
	{
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Lets other code move the expiry after Init.
	/// </summary>
	public void SetExpireTime(float time)
	{
		expireTime = time;
	}
}
