using UnityEngine;

public static class Helper {

	/// <summary>
	/// The engine's key code for button buttonId of joystick controllerId, both counted from 0;
	/// KeyCode.None outside the engine's range.
	/// </summary>
	public static KeyCode GetJoystickKeyCode(int controllerId, int buttonId) {
		int keyCode = (int)KeyCode.Joystick1Button0 + controllerId * 20 + buttonId;
		if(controllerId < 0 || buttonId < 0 || buttonId >= 20 || keyCode > (int)KeyCode.Joystick4Button19) {
			return KeyCode.None;
		}
		return (KeyCode)keyCode;
	}

	/// <summary>
	/// "#rrggbb", as a rich-text colour tag takes it.
	/// </summary>
	public static string RgbToHtml(Color color) {
		Color32 c = color;
		return "#" + c.r.ToString("x2") + c.g.ToString("x2") + c.b.ToString("x2");
	}
}
