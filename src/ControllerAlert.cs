/*
 * Shows which controller asked to be mapped and counts down waitTime seconds (5). If time runs
 * out, it hides itself and restores the state saved in lastGameState, with a mapping check turned
 * into the menu. If a button on that controller is pressed after the earlier press was released,
 * it switches to controllerMapping and loads the controller mapper scene.
 */
using UnityEngine;

public class ControllerAlert : MonoBehaviour {
    public TextMesh controllerNameTextMesh;
    public TextMesh timerTextMesh;
    private float startTime;
    private float waitTime = 5;

    public GameState lastGameState;

    private void OnEnable() {
        startTime = Time.time;
        if (Managers.controllerManager != null) 
            controllerNameTextMesh.text = Managers.controllerManager.controllers[Managers.controllerManager.controllerToMapId].name;
        else {
            Debug.LogWarning("ControllerManager NOT set up yet!");
            enabled = false;
        }
    }

    private void Update() {

        if (timerTextMesh != null) 
            timerTextMesh.text = (waitTime - (Time.time - startTime)).ToString("f0") + " seconds";
        
        if (Time.time > startTime + waitTime) {
            if (lastGameState == GameState.controllerMappingCheck)
                lastGameState = GameState.menu;
            
            if (Managers.gameManager != null)
                Managers.gameManager.state = lastGameState;
            
            gameObject.SetActive(false);
            if (Managers.menuManager != null && lastGameState == GameState.menu)
                Managers.menuManager.Init();
            return;
        }


        if (Managers.controllerManager.PressedButtonIds(Managers.controllerManager.controllerToMapId).Count > 0) {
            // The waitForAllButtonsOff check ignores the press that raised this alert until that
            // press has been released.
            if (!Managers.controllerManager.controllers[Managers.controllerManager.controllerToMapId].waitForAllButtonsOff) {
                Managers.gameManager.state = GameState.controllerMapping;
                gameObject.SetActive(false);
                Application.LoadLevel("ControllerMapper 01");
            }
        }
    }
}
