/*
 * Characters that run into speed, scale, health and ammo pickups get boosts, and each boost ends
 * when it expires. When a pickup is triggered directly for a character that cannot use it, it is
 * refused and stays in the world, not triggered.
 */
using UnityEngine;
using Xunit;

public class PickupTests : SceneTest {
	static Weapon Gun(int ammo, WeaponParticle particle = null) {
		return Make<Weapon>(w => {
			w.ammo = ammo;
			w.weaponParticles = new[] { particle };
		});
	}

	static Character Fighter(Weapon weapon = null, bool boss = false) {
		return Make<Character>(c => {
			c.levelBoss = boss;
			c.gameObject.AddComponent<Collider>();
			if(weapon != null) {
				c.weapons.Add(weapon);
			}
		});
	}

	/// <summary>
	/// Each pickup has activeTime 1 and healthAmount 150, and its trigger collider lets a character
	/// walk into it.
	/// </summary>
	static Pickup Put(PickupType type, float z) {
		return Make<Pickup>(p => {
			p.type = type;
			p.activeTime = 1;
			p.healthAmount = 150;
			p.transform.position = new Vector3(0, 0, z);
			p.gameObject.AddComponent<Collider>().isTrigger = true;
		});
	}

	[Fact]
	public void WalkedIntoPickupsApplyUntilExpiry() {
		WeaponParticle wp = Make<WeaponParticle>(w => w.gameObject.AddComponent<ParticleSystem>().startSize = 3);
		Weapon gun = Gun(10, wp);
		Character c = Fighter(gun);
		// Running carries the fighter from the origin into the four pickups stacked at z = 3
		// within 0.5 s.
		c.SetCharacterState(PlayerState.running, false);
		Pickup speed = Put(PickupType.speed, 3), scale = Put(PickupType.scale, 3);
		Put(PickupType.health, 3);
		Put(PickupType.ammo, 3);
		EngineLoop.Run(0.5f);
		// Health stops at 200, though 100 + 150 would be more. Ammo rises from 10 to 100, speed
		// doubles from 5 to 10, particle size goes from 3 to 6 and lifetime from 5 to 10.
		Assert.Equal(200, c.health);
		Assert.Equal(100, gun.ammo);
		Assert.Equal(10, c.moveSpeed);
		Assert.Equal(10, c.turnSpeed);
		Assert.Equal(c.transform, speed.transform.parent);
		Assert.Equal(0.5f, speed.GetComponent<TrailRenderer>().time);
		Assert.InRange(c.transform.localScale.y, 1.01f, 1.5f);
		Assert.Equal(6, wp.particleSystem.startSize);
		Assert.Equal(10, wp.particleSystem.startLifetime);
		// By 1.5 s the speed boost has ended and its pickup is destroyed. The scale effect is
		// checked again only after six more seconds.
		EngineLoop.Run(1);
		Assert.Equal(5, c.moveSpeed);
		Assert.True(speed == null);
		EngineLoop.Run(6);
		Assert.Equal(Vector3.one, c.transform.localScale);
		Assert.Equal(3, wp.particleSystem.startSize);
		Assert.Equal(5, wp.particleSystem.startLifetime);
		Assert.True(scale == null);
	}

	[Fact]
	public void RefusedPickupsStayInWorld() {
		// Every pickup here is put at z = 9, away from all four fighters, so only the direct
		// TriggerPickup calls can apply it.
		Character boss = Fighter(Gun(10), true), holder = Fighter(Gun(10)), full = Fighter(Gun(100)), unarmed = Fighter();
		EngineLoop.Frame();
		full.health = 200;
		Assert.True(Put(PickupType.speed, 9).TriggerPickup(holder.collider));
		Pickup[] refused = { Put(PickupType.health, 9), Put(PickupType.speed, 9), Put(PickupType.health, 9), Put(PickupType.ammo, 9), Put(PickupType.ammo, 9) };
		// Refusals in order: a boss takes no health, a speed holder takes no second speed, and
		// full health and full ammo refuse. An unarmed fighter has no gun to reload.
		Character[] takers = { boss, holder, full, full, unarmed };
		for(int i = 0; i < 5; i++) {
			Assert.False(refused[i].TriggerPickup(takers[i].collider));
		}
		EngineLoop.Frame();
		Assert.All(refused, p => Assert.True(p != null && !p.IsTriggered()));
		Assert.Equal(100, boss.health);
		Assert.Equal(10, holder.moveSpeed);
		Assert.Equal(200, full.health);
		Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Exception"));
	}
}
