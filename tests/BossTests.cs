/*
 * Tests the Beholder boss. It fires no rockets while the weapon pool is empty, then hurts the
 * three nearest targets but not the one 8 away. It stays at height 0, turns its eye toward whoever
 * last hurt it, and drops under physics once killed. Beholders without a Character or without AI
 * disable themselves and log why.
 */
using UnityEngine;
using Xunit;

public class BossTests : SceneTest {
	/// <summary>
	/// Places a new child at a world-space offset from its parent.
	/// </summary>
	static Transform Child(Transform parent, float x, float y) {
		Transform t = new GameObject().transform;
		t.parent = parent;
		t.position = parent.position + new Vector3(x, y, 0);
		return t;
	}

	[Fact]
	public void BossFiresPooledRocketsAndIsHeld() {
		Transform level = AITests.Level();
		// A pool size of 0 gives no rockets, so every target is still at 100 after 3 s.
		Managers.weaponManager.poolSize = 0;
		GameObject rocket = EngineLoop.Prefab("Rocket");
		rocket.AddComponent<HomingRocket>();
		Character[] t = { AITests.Fighter(level, 4, 0), AITests.Fighter(level, 0, 5), AITests.Fighter(level, -6, 0), AITests.Fighter(level, 0, -8) };
		GameObject boss = new GameObject();
		boss.SetActive(false);
		boss.transform.parent = level;
		boss.transform.position = new Vector3(0, -1, 0);
		Character bc = boss.AddComponent<Character>();
		bc.levelBoss = true;
		Rigidbody rb = boss.AddComponent<Rigidbody>();
		Beholder b = boss.AddComponent<Beholder>();
		b.maxFireRate = 2;
		b.projectilePrefabObj = rocket;
		b.eyeballTrans = Child(boss.transform, 0, 1);
		b.rocketSpawn_1 = Child(boss.transform, -1, 1);
		b.rocketSpawn_2 = Child(boss.transform, 0, 2);
		b.rocketSpawn_3 = Child(boss.transform, 1, 1);
		boss.SetActive(true);
		Beholder noCharacter = Make<Beholder>();
		Beholder noAi = Make<Character>().gameObject.AddComponent<Beholder>();

		EngineLoop.Run(3);
		Assert.All(t, c => Assert.Equal(100, c.health));
		Assert.False(noCharacter.enabled || noAi.enabled);
		Assert.True(Logged("could NOT get character") && Logged("does NOT have AI"));
		// With a pool of 3, each 2 s costs the three near targets 20 health apiece.
		Managers.weaponManager.poolSize = 3;
		EngineLoop.Run(2);
		Assert.Equal(new float[] { 80, 80, 80, 100 }, System.Array.ConvertAll(t, c => c.health));
		EngineLoop.Run(2);
		Assert.Equal(new float[] { 60, 60, 60, 100 }, System.Array.ConvertAll(t, c => c.health));
		Assert.Same(bc, t[0].lastDamageCreator);
		Assert.Equal(0, boss.transform.position.y);

		// t[2] hurts the boss. After 3 s the eye points within 10 degrees of t[2].
		bc.DoDamage(10, t[2], true);
		EngineLoop.Run(3);
		Assert.True(Vector3.Angle(b.eyeballTrans.forward, t[2].transform.position - b.eyeballTrans.position) < 10);
		// A killing hit with no creator leaves the body non-kinematic, and it falls below its
		// starting height of -1.
		bc.DoDamage(1000, null, true);
		EngineLoop.Run(0.5f);
		Assert.True(boss.transform.position.y < -1 && !rb.isKinematic);
		Managers.gameTypeController.state = GameTypeState.none;
		Make<Beholder>();
		EngineLoop.Frame();
		Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Exception"));
	}
}
