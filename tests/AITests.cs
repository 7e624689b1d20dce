/*
 * Builds a small level with Level, Fighter and Point, runs the engine loop and checks what the AI
 * does. The first test checks that the character chosen by a player with a controller gets no AI.
 * The others attack a fighter in weapon range or walk the nav network in order. The second test
 * covers the attack and navigate timers, dropped targets and a line of sight blocked by scenery.
 */
using UnityEngine;
using Xunit;

public class AITests : SceneTest {
	/// <summary>
	/// The managers object stays inactive while its components are added, so all of them exist
	/// before any is activated. Each list gets one default level and one default game type.
	/// </summary>
	public static Transform Level() {
		GameObject m = new GameObject();
		m.SetActive(false);
		m.AddComponent<GameManager>();
		m.AddComponent<AIManager>();
		m.AddComponent<AnalyticsManager>();
		m.AddComponent<MenuManager>().levels = new[] { new MenuManager.Level() };
		m.AddComponent<GameTypeController>().gameTypes = new[] { new GameTypeController.GameType() };
		m.AddComponent<PlayerManager>();
		m.AddComponent<WeaponManager>();
		m.SetActive(true);
		return Make<SceneControl>().transform;
	}

	/// <summary>
	/// A range of 0 leaves the character without a Weapon child.
	/// </summary>
	public static Character Fighter(Transform level, float x, float z, float range = 0) {
		Character c = Make<Character>(f => f.transform.position = new Vector3(x, 0, z), level);
		if(range > 0) {
			c.weapons.Add(Make<Weapon>(w => w.maxRange = range, c.transform));
		}
		return c;
	}

	public static NavPoint Point(float x, float z) {
		Transform t = new GameObject().transform;
		t.position = new Vector3(x, 0, z);
		return new NavPoint { trans = t, connections = new Transform[0] };
	}

	[Fact]
	public void LevelStartGivesAiThatNavigatesAndFires() {
		Transform level = Level();
		// x and y are 2 apart, inside their range of 5. z is 10 from x, so it has nobody to
		// attack. h is the character the player below picks.
		Character x = Fighter(level, 0, 0, 5), y = Fighter(level, 0, 2, 5), z = Fighter(level, 10, 0, 5), h = Fighter(level, -20, 0, 5);
		Player p = new Player { selector = Make<PlayerSelector>(s => s.characterObj = h.gameObject) };
		p.SetController(new Controller { name = "pad" });
		Managers.playerManager.players.Add(p);
		// z is 4 from near and 20 from far. near and next connect only to each other. The asserts
		// expect z to head for near first, then for next, 6 along z.
		NavPoint far = Point(30, 0), near = Point(14, 0), next = Point(14, 6);
		near.connections = new[] { next.trans };
		next.connections = new[] { near.trans };
		Make<AINavNetwork>(n => n.navPoints = new[] { far, near, next }, level);

		EngineLoop.Run(0.4f);
		Assert.Null(h.ai);
		Assert.Same(y, x.ai.attackTarget);
		Assert.True(x.GetCharacterState(PlayerState.firing));
		Assert.Same(near, z.ai.targetNavPoint);
		EngineLoop.Run(1);
		Assert.Same(next, z.ai.targetNavPoint);
		Assert.InRange(z.transform.position.x, 13, 14.1f);
		Assert.True(z.transform.position.z > 1);
		Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Exception"));
	}

	[Fact]
	public void TimersAndDroppedTargets() {
		Transform level = Level();
		Make<AINavNetwork>(null, level);
		Character a = Fighter(level, 0, 0, 4), t = Fighter(level, 0, 3);
		// a and t are 3 apart, inside range 4. After 5 s a is still firing. A tenth of a second
		// later it is navigating with no target. It attacks again between 4.0 and 4.2 s after
		// that.
		EngineLoop.Run(5);
		Assert.True(Logged("No navPoints set!"));
		CharacterAI ai = a.ai;
		Assert.Same(t, ai.attackTarget);
		Assert.True(a.GetCharacterState(PlayerState.firing));
		EngineLoop.Run(0.1f);
		Assert.Equal(AiState.navigating, ai.state);
		Assert.Null(ai.attackTarget);
		EngineLoop.Run(3.9f);
		Assert.Equal(AiState.navigating, ai.state);
		EngineLoop.Run(0.2f);
		Assert.Equal(AiState.attacking, ai.state);
		Assert.Equal(Vector3.zero, a.transform.position);
		Assert.Equal(new Vector3(0, 0, 3), t.transform.position);

		// Lifting t by 1 is enough to drop it as a target.
		t.transform.position = new Vector3(0, 1, 3);
		EngineLoop.Frame();
		Assert.Null(ai.attackTarget);
		t.transform.position = new Vector3(0, 0, 6);
		ai.Reset();
		EngineLoop.Frame();
		Assert.Null(ai.attackTarget);
		Assert.Equal(AiState.navigating, ai.state);
		// With the type set to Chainsaw, t at 6 becomes a target again even though maxRange is 4.
		a.weapons[0].type = WeaponType.Chainsaw;
		ai.Reset();
		EngineLoop.Frame();
		Assert.Same(t, ai.attackTarget);
		// Killing t clears the target and the attack state at once, without a frame.
		t.DoDamage(100, a, true);
		Assert.Null(ai.attackTarget);
		Assert.Equal(AiState.navigating, ai.state);

		t.health = 100;
		// A Scenery collider between a and t at height 0.5 blocks the shot. The loop then times
		// how long the AI keeps navigating, which is expected to be about half a second.
		Make<Collider>(c => { c.gameObject.layer = LayerMask.NameToLayer("Scenery"); c.transform.position = new Vector3(0, 0.5f, 3); });
		ai.Reset();
		EngineLoop.Frame();
		Assert.Equal(AiState.navigating, ai.state);
		Assert.False(a.GetCharacterState(PlayerState.firing));
		float blocked = Time.time;
		while(ai.state == AiState.navigating && Time.time < blocked + 10) {
			EngineLoop.Frame();
		}
		Assert.InRange(Time.time - blocked, 0.45f, 0.55f);
	}
}
