/*
 * Checks how many players can be created, which colour each gets, lookup by controller, which
 * players count as human, and adding then removing boss players.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest {
	[Fact]
	public void PlayersColorsControllersAndBosses() {
		PlayerManager pm = Make<PlayerManager>();
		pm.CreatePlayers(0);
		Assert.Equal(OuyaSDK.OuyaPlayer.player1, Assert.Single(pm.players).playerId);
		// Asking for 20 players gives only 11, while asking for 0 still gave one.
		pm.CreatePlayers(20);
		List<Player> p = pm.players;
		Assert.Equal(11, p.Count);
		Assert.Equal(OuyaSDK.OuyaPlayer.player11, p[10].playerId);
		Assert.Equal(Color.blue, p[2].color);
		Assert.Equal(Color.red, p[8].color);
		Assert.Equal(Color.green, PlayerColors.GetColor(9.7f));

		Controller pad = new Controller { name = "pad" };
		p[2].SetController(pad);
		p[3].SetController(new Controller { name = "off", active = false });
		p[4].SetController(new Controller());
		Assert.Same(p[2], pm.FindPlayerByController(pad));
		// A null controller is expected to find the first player.
		Assert.Same(p[0], pm.FindPlayerByController(null));
		Assert.Equal(new[] { p[2] }, pm.GetHumanPlayers());

		p[1].character = Make<Character>();
		Character boss = Make<Character>(c => c.levelBoss = true);
		// Boss players are numbered after the 11 regular ones, so the second is 13. Deleting them
		// leaves the regular list, and p[1]'s non-boss character, as they were.
		Player b1 = pm.AddBossPlayer(), b2 = pm.AddBossPlayer();
		Assert.Equal((OuyaSDK.OuyaPlayer)13, b2.playerId);
		Assert.Equal(Color.yellow, b1.color);
		b1.character = b2.character = boss;
		pm.DeleteAllBossPlayers();
		Assert.Equal(11, p.Count);
		Assert.NotNull(p[1].character);
	}
}
