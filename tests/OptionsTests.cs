/*
 * Drives the options menu with a controller. Saved preferences load into the rows. Stick moves
 * change the selected row and edit sliders and toggles, which update volume, overscan and
 * resolution. Jump closes the menu, saves the preferences and returns to the main menu.
 */
using UnityEngine;
using Xunit;

public class OptionsTests : SceneTest {
	Controller c = new Controller();

	/// <summary>
	/// Holds the stick for s seconds, then leaves it released for 0.3 s before the next input.
	/// </summary>
	void Hold(float x, float y, float s) {
		c.stick1 = new Vector2(x, y);
		EngineLoop.Run(s);
		c.stick1 = Vector2.zero;
		EngineLoop.Run(0.3f);
	}

	/// <summary>
	/// Seeds the saved values: sliders get 40 + 10 × id (40, 50, 60) and toggles get id − 3, so
	/// Force 720p starts at 0 and Ai players at 1.
	/// </summary>
	static Option Opt(int id, string text, OptionType type) {
		if(type == OptionType.slider) {
			PlayerPrefs.SetFloat(text, 40 + id * 10);
		} else {
			PlayerPrefs.SetInt(text, id - 3);
		}
		return new Option { id = id, text = text, type = type, padding = 14, sliderSpeed = 50, sliderMinMax = new Vector2(0, 100), textMesh = Make<TextMesh>() };
	}

	[Fact]
	public void EditsAppliesSavesAndCloses() {
		GameManager g = Make<GameManager>(m => m.state = GameState.game);
		GameObject menu = new GameObject();
		menu.SetActive(false);
		AudioSource music = Make<AudioSource>();
		Make<MenuManager>(m => { m.menuObj = menu; m.menuBgAudio = music; });
		Make<ControllerManager>(m => m.controllers.Add(c));
		Camera cam = Make<Camera>();
		cam.gameObject.AddComponent<CameraOverscan>();
		Option[] o = { Opt(0, "Sound volume", OptionType.slider), Opt(1, "Music volume", OptionType.slider), Opt(2, "Overscan", OptionType.slider), Opt(3, "Force 720p", OptionType.toggle), Opt(4, "Ai players", OptionType.toggle) };
		o[2].sliderMinMax = new Vector2(80, 100);
		Options opts = Make<Options>(p => { p.options = o; p.rootObj = p.gameObject; });
		EngineLoop.Run(0.3f);
		Assert.Equal("<color=#ffeb04>Sound volume  40%</color>", o[0].textMesh.text);
		Assert.Equal("Force 720p    OFF", o[3].textMesh.text);
		Assert.True(o[4].toggleValue);
		// The asserts expect right to lower a slider at sliderSpeed: 40 − 50 × 0.5 = 15%. A 2 s
		// left hold then stops at 100%.
		Hold(1, 0, 0.5f);
		Assert.Equal(0.15f, AudioListener.volume, 4);
		Hold(-1, 0, 2);
		Assert.Equal(1, AudioListener.volume);
		// A short up hold moves to the next row, Music volume, which 0.2 s of right lowers from 50
		// to 40.
		Hold(0, 1, 0.02f);
		Hold(1, 0, 0.2f);
		Assert.Equal("Sound volume  100%", o[0].textMesh.text);
		Assert.Equal(40, g.musicVolume, 3);
		Assert.Equal(0.4f, music.volume, 4);
		Hold(0, 1, 0.02f);
		Hold(1, 0, 1);
		Assert.Equal(80, g.overscan);
		Assert.Equal("(x:0.10, y:0.10, width:0.80, height:0.80)", cam.rect.ToString());
		Hold(0, 1, 0.02f);
		Hold(1, 0, 0.02f);
		Assert.Equal(1280, Screen.width);
		Assert.True(g.force720p);
		Hold(-1, 0, 0.02f);
		Assert.Equal(1920, Screen.width);
		// A second up leaves the selection on the last row. Left then switches Ai players off, and
		// down returns to Force 720p, whose highlight is checked below.
		Hold(0, 1, 0.02f);
		Hold(0, 1, 0.02f);
		Hold(-1, 0, 0.02f);
		Hold(0, -1, 0.02f);
		c.jump = true;
		EngineLoop.Frame();
		Assert.StartsWith("<c", o[3].textMesh.text);
		Assert.True(opts == null);
		Assert.False(g.aiPlayers);
		Assert.Equal(GameState.menu, g.state);
		Assert.True(menu.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("Ai players", 1));
		Assert.Equal(100, PlayerPrefs.GetFloat("Sound volume", 0));
		Assert.Equal(80, PlayerPrefs.GetFloat("Overscan", 0));
	}
}
