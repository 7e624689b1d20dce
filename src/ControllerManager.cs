using UnityEngine;
using System.Collections.Generic;

using LitJson;

/// <summary>
/// Makes a Controller for each joystick that the input reports, its index the controllerId, and
/// updates them every frame; holds the saved controller mappings.
/// </summary>
public class ControllerManager : Manager {

	public List<Controller> controllers;
	public int controllerToMapId;

	/// <summary>
	/// Saved mappings, each the JSON of a ControllerMapper.JsonExportMap.
	/// </summary>
	public List<string> mappings;

	void Update() {
		string[] joystickNames = Input.GetJoystickNames();
		for(int i = controllers.Count; i < joystickNames.Length; ++i) {
			Controller controller = new Controller();
			controller.name = joystickNames[i];
			controller.controllerId = i;
			controller.Init();
			controllers.Add(controller);
		}

		foreach(Controller controller in controllers) {
			controller.Update();
		}
	}

	public List<ControllerMapper.JsonExportMap> CheckForControllerMappings(string controllerName) {
		List<ControllerMapper.JsonExportMap> maps = new List<ControllerMapper.JsonExportMap>();
		foreach(string mapping in mappings) {
			ControllerMapper.JsonExportMap map = JsonMapper.ToObject<ControllerMapper.JsonExportMap>(mapping);
			if(map.name == controllerName) {
				maps.Add(map);
			}
		}
		return maps;
	}

	public List<int> PressedButtonIds(int controllerId) {
		List<int> buttonIds = new List<int>();
		for(int i = 0; i < 20; ++i) {
			if(Input.GetKey(Helper.GetJoystickKeyCode(controllerId, i))) {
				buttonIds.Add(i);
			}
		}
		return buttonIds;
	}

	/// <summary>
	/// Gives the controller to the first player without one.
	/// </summary>
	public void ActivateController(Controller controller) {
		Player player = Managers.playerManager.FindPlayerByController(null);
		if(player != null) {
			player.SetController(controller);
		}
	}
}
