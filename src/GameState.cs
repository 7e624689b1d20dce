/// <summary>
/// The game's screen; GameManager shows the controller alert in controllerMappingAlert.
/// </summary>
public enum GameState {
	menu,
	game,
	controllerMapperEditor,
	controllerMappingAlert,
	controllerMappingCheck,
	controllerMapping
}
