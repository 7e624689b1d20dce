using UnityEngine;

/// <summary>
/// Holds the game's state and settings, and shows the controller alert when a controller asks to be
/// mapped.
/// </summary>
public class GameManager : Manager {

	public GameState state = GameState.menu;
	public SceneControl sceneControl;

	public bool force720p;
	public bool aiPlayers = true;
	/// <summary>
	/// A percentage; 100 means no border.
	/// </summary>
	public float overscan = 100;
	public float musicVolume = 100;
	public string version = "1.0";

	public GameObject controllerAlertObj;

	void Update() {
		// The alert counts down from its OnEnable and hides itself when done.
		if(state == GameState.controllerMappingAlert && !controllerAlertObj.activeSelf) {
			controllerAlertObj.SetActive(true);
		}
	}
}
