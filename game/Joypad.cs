using UnityEngine;
using System.Collections;

/// <summary>
/// Game pad and on-screen control state. Connected follows the engine's joystick list;
/// TouchControlOption is true for the digital on-screen buttons (TouchControlType 1) and false for
/// the analogue pad. GuiController.DrawJoypadArrows fills the three touch zones in GUI
/// coordinates (top-left origin) and playerScript tests touches against them.
/// </summary>
[System.Serializable]
public class Joypad {
	public static bool Connected;
	public static bool TouchControlOption;

	public static Rect JumpButton;
	public static Rect LeftButton;
	public static Rect RightButton;

	public Joypad() {
	}

	/// <summary>
	/// Runs for as long as the script that started it. Checks at once, then every second: a pad is
	/// connected while any name in the engine's joystick list is non-empty (the engine leaves an
	/// empty name where a pad was unplugged).
	/// </summary>
	public static IEnumerator DetectJoypad() {
		while (true) {
			bool found = false;
			string[] names = Input.GetJoystickNames();
			if (names != null) {
				for (int i = 0; i < names.Length; i++) {
					if (!string.IsNullOrEmpty(names[i])) {
						found = true;
						break;
					}
				}
			}
			Connected = found;
			yield return new WaitForSeconds(1);
		}
	}
}
