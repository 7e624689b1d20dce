/*
 * Tests that particle objects switch their collider off after disableColliderTime and are
 * destroyed once their particles die. A fire effect hurts its target on behalf of its creator
 * until activeTime passes. A rag doll part restores the local pose and constraints saved by Init.
 */
using UnityEngine;
using Xunit;

public class EffectTests : SceneTest {
	[Fact]
	public void ParticlesDoneRemoveObjectColliderOffFirst() {
		// p emits for 0.2 s, and each particle lives 0.2 s, so it is gone by 0.5 s. keep's default
		// lifetime of 5 outlasts the test. bare has no particle system and disables itself without
		// being destroyed.
		ParticleAutoDestruct p = Make<ParticleAutoDestruct>(d => {
			d.disableColliderTime = 0.1f;
			d.gameObject.AddComponent<Collider>();
			d.gameObject.AddComponent<ParticleSystem>().startLifetime = 0.2f;
		});
		ParticleAutoDestruct keep = Make<ParticleAutoDestruct>(d => {
			d.gameObject.AddComponent<Collider>();
			d.gameObject.AddComponent<ParticleSystem>();
		});
		ParticleAutoDestruct bare = Make<ParticleAutoDestruct>();
		p.particleSystem.Play();
		keep.particleSystem.Play();
		EngineLoop.Run(0.1f);
		Assert.True(p.collider.enabled && keep.collider.enabled);
		Assert.False(bare.enabled);
		EngineLoop.Run(0.2f);
		Assert.False(p.collider.enabled);
		Assert.True(p != null);
		EngineLoop.Run(0.2f);
		Assert.True(p == null);
		Assert.True(bare != null);
	}

	[Fact]
	public void FireHurtsForCreatorUntilExpiry() {
		Character target = Make<Character>(), creator = Make<Character>();
		PlayerEffect fire = Make<PlayerEffect>(e => {
			e.activeTime = 0.21f;
			e.fireDamage = 1;
			e.gameObject.AddComponent<ParticleSystem>().startLifetime = 1;
		});
		PlayerEffect idle = Make<PlayerEffect>(e => e.gameObject.AddComponent<ParticleSystem>());
		// After 1 s the target has lost 10 health, credited to creator. The effect stays while its
		// particles live and is gone 0.4 s later. idle, given no target, logs, clears creator and
		// never plays.
		fire.Init(target, creator);
		idle.Init(null, creator);
		Assert.True(Logged("targetCharacter NOT set on PlayerEffect!"));
		EngineLoop.Run(1);
		Assert.Equal(90, target.health);
		Assert.Equal(creator, target.lastDamageCreator);
		Assert.True(fire != null);
		EngineLoop.Run(0.4f);
		Assert.True(fire == null);
		Assert.True(idle != null);
		Assert.Null(idle.creator);
		Assert.False(idle.particleSystem.IsAlive());
	}

	[Fact]
	public void RagDollPartPutsBackLocalPose() {
		GameObject bone = new GameObject();
		bone.transform.parent = new GameObject().transform;
		// The parent sits at x 5, so local and world positions differ, and Reset must restore the
		// local pose.
		bone.transform.parent.position = new Vector3(5, 0, 0);
		bone.transform.localPosition = new Vector3(1, 2, 3);
		bone.transform.localRotation = Quaternion.Euler(0, 90, 0);
		bone.transform.localScale = new Vector3(2, 2, 2);
		Rigidbody body = bone.AddComponent<Rigidbody>();
		body.constraints = RigidbodyConstraints.FreezeRotation;
		RagDollParts part = new RagDollParts { obj = bone };
		// Init records the local pose and constraints. Reset puts them back after the bone is
		// moved, rotated, scaled and unfrozen.
		part.Init();
		bone.transform.position = Vector3.zero;
		bone.transform.rotation = Quaternion.identity;
		bone.transform.localScale = Vector3.one;
		body.constraints = RigidbodyConstraints.None;
		part.Reset();
		Assert.Equal(new Vector3(1, 2, 3), bone.transform.localPosition);
		Assert.Equal(Quaternion.Euler(0, 90, 0), bone.transform.localRotation);
		Assert.Equal(new Vector3(2, 2, 2), bone.transform.localScale);
		Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);
	}
}
