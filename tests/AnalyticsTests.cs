/*
 * Tests that AnalyticsManager queues reports and posts them one at a time to a local
 * ReportReceiver. It checks that the JSON carries level, game type, human characters and winner.
 * It also checks that reporting turns off on an empty input, a failed send, a missing url or the
 * editor platform. The last test covers the console pause, menu and quit hooks.
 */
using System;
using System.Threading;
using LitJson;
using UnityEngine;
using Xunit;

public class AnalyticsTests : SceneTest {
	/// <summary>
	/// Each manager gets one level, Arena, and one game type, DM. Two players are created.
	/// </summary>
	static AnalyticsManager Build(string url) {
		Make<GameManager>();
		Make<AIManager>();
		Make<MenuManager>(m => m.levels = new[] { new MenuManager.Level { levelName = "Arena" } });
		Make<GameTypeController>(g => g.gameTypes = new[] { new GameTypeController.GameType { name = "DM" } });
		Make<PlayerManager>().CreatePlayers(2);
		return Make<AnalyticsManager>(a => a.reportUrl = url);
	}

	/// <summary>
	/// Sleeps 10 ms per frame so the background POST can finish. It stops after 500 tries even if
	/// done never turns true.
	/// </summary>
	static void RunUntil(Func<bool> done) {
		for(int i = 0; i < 500 && !done(); i++) {
			EngineLoop.Frame();
			Thread.Sleep(10);
		}
	}

	/// <summary>
	/// Waits for at least n posts and takes the n-th one, counting from 1. It checks the post's
	/// type and parses the JSON string in its dataStr1 field.
	/// </summary>
	static JsonData Report(ReportReceiver r, int n, string type) {
		RunUntil(() => r.Wait(n, 0).Length >= n);
		JsonData report = JsonMapper.ToObject(r.Wait(n, 5000)[n - 1]);
		Assert.Equal(type, (string)report["type"]);
		return JsonMapper.ToObject((string)report["dataStr1"]);
	}

	[Fact]
	public void LevelAndMappingReportsSentOneAtATime() {
		using ReportReceiver r = new ReportReceiver();
		AnalyticsManager a = Build(r.url);
		// The level stays inactive until both characters and their selectors exist.
		GameObject level = new GameObject("Level");
		level.SetActive(false);
		level.AddComponent<SceneControl>();
		Player[] players = Managers.playerManager.players.ToArray();
		// Only Red's player has a controller. So humanCharacters holds just Red, and aiPlayers is
		// true.
		players[0].SetController(new Controller { name = "Pad" });
		foreach(string n in new[] { "Red", "Green" }) {
			Character c = Make<Character>(x => x.characterName = n, level.transform);
			players[n == "Red" ? 0 : 1].selector = Make<PlayerSelector>(s => s.characterObj = c.gameObject);
		}
		level.SetActive(true);
		EngineLoop.Frame();
		Managers.gameTypeController.winner = players[0];
		a.EndLevelAnalytics();
		a.ReportNewControllerMapping("{'name':'Pad'}");
		EngineLoop.Frame();
		// After a frame one send is in flight while both reports are still queued.
		Assert.True(a.sending);
		Assert.Equal(2, a.reports.Count);
		JsonData game = Report(r, 1, "GamePlayInfo");
		Assert.Equal("Arena", (string)game["levelName"]);
		Assert.Equal("DM", (string)game["gameType"]);
		Assert.Equal("Red", (string)game["humanCharacters"][0]);
		Assert.Equal(1, game["humanCharacters"].Count);
		Assert.Equal("Red", (string)game["winnerCharacter"]);
		Assert.True((bool)game["aiPlayers"]);
		Assert.Equal("100", game["overscan"].ToJson());
		Assert.Equal("Pad", (string)Report(r, 2, "ControllerMapping")["name"]);
		RunUntil(() => a.reports.Count == 0);
		Assert.False(a.sending);

		a.StartLevelAnalytics();
		// Green's player has no controller, so its win is reported as AI.
		Managers.gameTypeController.winner = players[1];
		a.EndLevelAnalytics();
		Assert.Equal("AI", (string)Report(r, 3, "GamePlayInfo")["winnerCharacter"]);
		Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Exception"));
	}

	[Fact]
	public void ReportingSwitchesOff() {
		// Disposing the receiver at once leaves a url where posting fails.
		ReportReceiver dead = new ReportReceiver();
		dead.Dispose();
		AnalyticsManager a = Build(dead.url);
		EngineLoop.Frame();
		a.ReportNewControllerMapping("");
		Assert.True(Logged("Warning: ReportNewControllerMapping jsonStr empty!"));
		Assert.Empty(a.reports);
		a.ReportNewControllerMapping("{}");
		// The failed send disables the manager, and later reports are dropped.
		RunUntil(() => !a.enabled);
		Assert.False(a.enabled);
		Assert.True(Logged("Warning: Error on report send!"));
		a.ReportNewControllerMapping("{}");
		Assert.Empty(a.reports);

		AnalyticsManager noUrl = Make<AnalyticsManager>();
		EngineLoop.Frame();
		Assert.False(noUrl.enabled);
		Assert.True(Logged("Warning: No reportUrl set!"));
		// On the editor platform the manager disables itself even with a url set.
		Application.platform = RuntimePlatform.WindowsEditor;
		AnalyticsManager editor = Make<AnalyticsManager>(m => m.reportUrl = "http://127.0.0.1:9/");
		EngineLoop.Frame();
		Assert.False(editor.enabled);
	}

	[Fact]
	public void ConsoleMenuAndQuitSendTheReport() {
		using ReportReceiver r = new ReportReceiver();
		AnalyticsManager a = Build(r.url);
		Make<OUYAManager>();
		EngineLoop.Frame();
		a.StartLevelAnalytics();
		// Pause and resume only log. The menu appearing sends the open level report.
		OuyaSDK.Pause();
		OuyaSDK.Resume();
		Assert.True(Logged("OuyaOnPause") && Logged("OuyaOnResume"));
		OuyaSDK.MenuAppearing();
		Assert.Single(r.Wait(1, 5000));
		// Quit is held back. A report with forcedQuit true goes out first, and the engine quits
		// between 1.9 and 2.1 s later.
		Application.Quit();
		Assert.False(EngineLoop.hasQuit);
		JsonData game = JsonMapper.ToObject((string)JsonMapper.ToObject(r.Wait(2, 5000)[1])["dataStr1"]);
		Assert.True((bool)game["forcedQuit"]);
		EngineLoop.Run(1.9f);
		Assert.False(EngineLoop.hasQuit);
		EngineLoop.Run(0.2f);
		Assert.True(EngineLoop.hasQuit);
	}
}
