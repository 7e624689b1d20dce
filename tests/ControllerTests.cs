/*
 * Tests joystick handling. A JSON mapping turns button and axis ids into Controller fields. A
 * press on an unmapped joystick raises the mapping alert, which either counts down back to the
 * menu or opens the mapper on a fresh press. Raise builds that scene and leaves the alert showing.
 */
using UnityEngine;
using Xunit;

public class ControllerTests : SceneTest {
	ControllerAlert alert;
	GameObject menu;

	/// <summary>
	/// Joystick key codes start at 350 and step 20 per pad. Key(1, 2, true) gives 372, button 2 of
	/// the second joystick, named Other.
	/// </summary>
	static void Key(int pad, int button, bool down) {
		Input.SetKey((KeyCode)(350 + pad * 20 + button), down);
	}

	ControllerManager Raise() {
		GameObject obj = new GameObject("Alert");
		obj.SetActive(false);
		alert = obj.AddComponent<ControllerAlert>();
		alert.controllerNameTextMesh = obj.AddComponent<TextMesh>();
		alert.timerTextMesh = Make<TextMesh>();
		menu = new GameObject("Menu");
		menu.SetActive(false);
		Make<GameManager>(g => g.controllerAlertObj = obj);
		Make<MenuManager>(m => m.menuObj = menu);
		Make<PlayerManager>().CreatePlayers(2);
		Input.SetJoystickNames("Pad", "Other");
		// O Button is button 0 or axis 9, and Left Stick Y is inverted. Other has no mapping.
		ControllerManager cm = Make<ControllerManager>(m => m.mappings.Add("{'name':'Pad','buttons':["
			+ "{'name':'O Button','buttonIds':[0],'axisIds':[{'id':9}]},{'name':'A Button','buttonIds':[1]},"
			+ "{'name':'Left Stick X','axisIds':[{'id':1}]},{'name':'Left Stick Y','axisIds':[{'id':2,'inverted':true}]},"
			+ "{'name':'Right Stick X','axisIds':[{'id':4}]},{'name':'DpadUp Button','buttonIds':[10]},"
			+ "{'name':'DpadLeft Button','buttonIds':[11]},"
			+ "{'name':'Menu Button','buttonIds':[7]},{'name':'U Button','buttonIds':[3]},{'name':'Y Button','buttonIds':[4]}]}"));
		EngineLoop.Frame();
		// A press on Other raises the alert within 0.04 s.
		Key(1, 2, true);
		EngineLoop.Run(0.04f);
		return cm;
	}

	[Fact]
	public void JoysticksJoinReadMappedOrRaiseAlert() {
		ControllerManager cm = Raise();
		Assert.Equal(GameState.controllerMappingAlert, Managers.gameManager.state);
		Assert.True(alert.gameObject.activeSelf);
		Assert.Equal("Other", alert.controllerNameTextMesh.text);

		Controller c = cm.controllers[0];
		// Axis input alone leaves the controller inactive, and the stick reads 0.
		Input.SetAxis("Joy1 Axis 1", 0.5f);
		EngineLoop.Frame();
		Assert.False(c.active);
		Assert.Equal(0, c.stick1.x);
		// Pressing O activates the controller and joins player 0, but does not count as fire.
		Key(0, 0, true);
		EngineLoop.Frame();
		Assert.True(c.active);
		Assert.False(c.fire);
		Assert.Same(c, Managers.playerManager.players[0].GetController());
		Assert.Equal(0.5f, c.stick1.x);
		foreach(int b in new[] { 1, 3, 4, 7, 10, 11 }) {
			Key(0, b, true);
		}
		Input.SetAxis("Joy1 Axis 4", -0.3f);
		EngineLoop.Frame();
		Assert.True(c.jump && c.menu && c.ouya_U && c.ouya_Y);
		Assert.Equal(-0.3f, c.stick2.x);
		Assert.Equal(new Vector2(-1, -1), c.dpad);
		// menu is true only on the frame its button goes down, even while the button is held.
		EngineLoop.Frame();
		Assert.False(c.menu);
		Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Exception"));

		// Init fails on an empty name and on a name without a controllerId, logging each.
		Assert.False(new Controller { name = "" }.Init());
		Assert.False(new Controller { name = "Pad" }.Init());
		Assert.True(Logged("No controller name set!") && Logged("No controllerId set!"));
	}

	[Fact]
	public void TriggerThresholdFireSwallowAndInvertedAxes() {
		Controller c = Raise().controllers[0];
		// The axis 9 trigger counts at 0.6 but not at 0.5. The press that activates the controller
		// does not fire. After a release to 0, a new 0.6 fires, and inverted axis 2 at 0.4 reads
		// -0.4.
		Input.SetAxis("Joy1 Axis 9", 0.5f);
		EngineLoop.Frame();
		Assert.False(c.active);
		Input.SetAxis("Joy1 Axis 9", 0.6f);
		EngineLoop.Run(0.04f);
		Assert.True(c.active);
		Assert.False(c.fire);
		Input.SetAxis("Joy1 Axis 9", 0);
		EngineLoop.Frame();
		Input.SetAxis("Joy1 Axis 9", 0.6f);
		Input.SetAxis("Joy1 Axis 1", 0.4f);
		Input.SetAxis("Joy1 Axis 2", 0.4f);
		EngineLoop.Frame();
		Assert.True(c.fire);
		Assert.Equal(new Vector2(0.4f, -0.4f), c.stick1);
	}

	[Fact]
	public void AlertCountsDownThenReturnsToMenu() {
		Raise();
		EngineLoop.Frame();
		Assert.Equal("5 seconds", alert.timerTextMesh.text);
		// With lastGameState set to controllerMappingCheck, the alert shows 5 seconds. At 5 s it
		// hides, the menu shows, and the state becomes menu.
		alert.lastGameState = GameState.controllerMappingCheck;
		EngineLoop.Run(4.9f);
		Assert.True(alert.gameObject.activeSelf);
		Assert.False(menu.activeSelf);
		EngineLoop.Run(0.1f);
		Assert.Equal(GameState.menu, Managers.gameManager.state);
		Assert.False(alert.gameObject.activeSelf);
		Assert.True(menu.activeSelf);
	}

	[Fact]
	public void PressAfterReleaseOpensMapper() {
		Raise();
		EngineLoop.Frame();
		Assert.Equal("", Application.loadedLevelName);
		// The button held since the alert rose does nothing. Releasing and pressing it again loads
		// the mapper.
		Key(1, 2, false);
		EngineLoop.Frame();
		Key(1, 2, true);
		EngineLoop.Frame();
		Assert.Equal("ControllerMapper 01", Application.loadedLevelName);
		Assert.Equal(GameState.controllerMapping, Managers.gameManager.state);
		Assert.False(alert.gameObject.activeSelf);
	}

	[Fact]
	public void AlertWithoutControllerManagerDisablesItself() {
		ControllerAlert a = Make<ControllerAlert>();
		EngineLoop.Frame();
		Assert.False(a.enabled);
		Assert.True(Logged("Warning: ControllerManager NOT set up yet!"));
		Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Exception"));
	}
}
