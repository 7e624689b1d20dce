/*
 * Shrinks this camera's viewport to the game manager's overscan percentage, centred on screen, and
 * clears to black so the unused border stays black.
 */
using UnityEngine;

public class CameraOverscan : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DoOverscan();
	}
	
	public void DoOverscan() {
		Camera cam = GetComponent<Camera>();

		if(cam == null) {
			Debug.LogWarning ("No camera found!");
			return;
		}

		GL.Clear(true, true, Color.black);

		if(Managers.gameManager == null) {
			return;
		}

		float val = Managers.gameManager.overscan / 100f;

		// At overscan 90, val is 0.9 and each side gets a 0.05 margin.
		float overscan = (1.0f - val) * 0.5f;

		cam.rect = new Rect(overscan, overscan, val, val);

	}

	void OnPreRender() {
		if(Managers.gameManager != null) {
			if(Managers.gameManager.overscan != 100) {
				GL.Clear(true, true, Color.black);
			}
		}
	}
}
