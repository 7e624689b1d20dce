/*
 * Tests the ball spawner and the ball itself: spawn delay, damage and push to the first living
 * Player-tagged character, explosion effects, the ball's lifetime and respawn. A second test
 * checks that a ball spawns only while both the game and the match are running.
 */
using UnityEngine;
using Xunit;

public class BallTests : SceneTest {
	/// <summary>
	/// Gravity is off, so only the ball's push moves the body.
	/// </summary>
	static Character Fighter(string tag, float health, float x) {
		return Make<Character>(c => {
			c.tag = tag;
			c.startHealth = health;
			c.transform.position = new Vector3(x, 0, 0);
			c.gameObject.AddComponent<Collider>();
			c.gameObject.AddComponent<Rigidbody>().useGravity = false;
		});
	}

	static int Count<T>() {
		return Object.FindObjectsOfType(typeof(T)).Length;
	}

	static GameObject Ball() {
		GameObject ball = EngineLoop.Prefab("Ball");
		ball.AddComponent<BallExploder>();
		ball.AddComponent<Collider>().isTrigger = true;
		return ball;
	}

	[Fact]
	public void BallHurtsPushesFirstLivingPlayerThenRespawns() {
		Make<GameManager>(g => g.state = GameState.game);
		Make<GameTypeController>(g => g.state = GameTypeState.running);
		GameObject fx = EngineLoop.Prefab("Fx");
		fx.AddComponent<ParticleSystem>();
		GameObject ball = Ball();
		BallExploder b = ball.GetComponent<BallExploder>();
		b.damage = 10;
		b.physicsMultiplier = 50;
		b.maxExistTime = 1;
		b.explodeObjs = new[] { fx };
		Make<BallExploderSpawner>(s => { s.ballPrefab = ball; s.respawnTime = 0.5f; });
		// This spawner has no ballPrefab. The counts below show it adds no balls.
		Make<BallExploderSpawner>();
		// dead has no health, other is not tagged Player, and player stands 0.5 along x from the
		// others.
		Character dead = Fighter("Player", 0, 0), other = Fighter("Untagged", 100, 0), player = Fighter("Player", 100, 0.5f);
		// No ball exists at 0.4 s. By 0.6 s one has spawned (respawnTime 0.5), hit player for 10,
		// pushed it along +x and exploded, leaving one live effect.
		EngineLoop.Run(0.4f);
		Assert.Equal(0, Count<BallExploder>());
		EngineLoop.Run(0.2f);
		Assert.Equal(90, player.health);
		Assert.Equal(100, other.health);
		Assert.Equal(0, dead.health);
		Assert.True(player.rigidbody.velocity == new Vector3(10, 0, 0));
		ParticleSystem[] effects = (ParticleSystem[])Object.FindObjectsOfType(typeof(ParticleSystem));
		Assert.True(Assert.Single(effects).IsAlive());
		Assert.Equal(0, Count<BallExploder>());
		// The next ball appears between 1.0 and 1.6 s. It is gone by 2.2 s (maxExistTime 1)
		// without hurting anyone, and two effects exist by then.
		EngineLoop.Run(0.4f);
		Assert.Equal(0, Count<BallExploder>());
		EngineLoop.Run(0.6f);
		Assert.Equal(1, Count<BallExploder>());
		EngineLoop.Run(0.6f);
		Assert.Equal(0, Count<BallExploder>());
		Assert.Equal(2, Count<ParticleSystem>());
		Assert.Equal(90, player.health);
		Assert.Equal(100, other.health);
		Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Exception"));
	}

	[Fact]
	public void OneBallOnlyWhileMatchRuns() {
		GameManager game = Make<GameManager>();
		GameTypeController match = Make<GameTypeController>(g => g.state = GameTypeState.running);
		GameObject ball = Ball();
		Make<BallExploderSpawner>(s => s.ballPrefab = ball);
		// For the first half second the game state is not game. Then the match is not running.
		// Neither gives a ball, but one appears within 0.2 s of the match running.
		EngineLoop.Run(0.5f);
		game.state = GameState.game;
		match.state = GameTypeState.none;
		EngineLoop.Run(0.5f);
		Assert.Equal(0, Count<BallExploder>());
		match.state = GameTypeState.running;
		EngineLoop.Run(0.2f);
		Assert.Equal(1, Count<BallExploder>());
	}
}
