using UnityEngine;

/// <summary>
/// Screen measures shared by the GUI scripts. Layouts are written for a 1280x800 base screen and
/// multiplied by ScalerX and ScalerY. The defaults are the base screen's values, because some
/// scripts (newCredits) read the scalers in field initialisers, before Setup has run.
/// </summary>
[System.Serializable]
public class Globals {
	// Screen size over the base size.
	public static float ScalerX = 1;
	public static float ScalerY = 1;

	// The base screen. LogoProgression sets these too.
	public static int iPadScreenX = 1280;
	public static int iPadScreenY = 800;

	// Centre of the real screen, in pixels.
	public static float iPadScreenCX = 640;
	public static float iPadScreenCY = 400;

	/// <summary>
	/// GuiController.TestPause sets the pause button (width/4 + 15) scaled pixels in from the right
	/// edge and makes it width/PlayPauseButtonScaler wide, so 4 puts its right edge 15 scaled
	/// pixels inside the screen.
	/// </summary>
	public static float PlayPauseButtonScaler = 4;

	/// <summary>
	/// GuiController.DrawJoypadArrows draws the digital jump button (half its texture) times
	/// JoypadScale wide and high, and centres its press scaling with half-sizes scaled by ScalerX,
	/// so JoypadScale follows ScalerX. It lifts the button by half its texture height times
	/// ScalerY / JoypadScaleOffset; 2 * ScalerY / ScalerX makes that lift half the drawn height,
	/// which centres the button on the joypad centre's line, well inside the screen.
	/// </summary>
	public static float JoypadScale = 1;
	public static float JoypadScaleOffset = 2;

	public Globals() {
	}

	public static void Setup() {
		iPadScreenX = 1280;
		iPadScreenY = 800;
		ScalerX = Screen.width / (float)iPadScreenX;
		ScalerY = Screen.height / (float)iPadScreenY;
		iPadScreenCX = Screen.width / 2f;
		iPadScreenCY = Screen.height / 2f;
		JoypadScale = ScalerX;
		JoypadScaleOffset = 2 * ScalerY / ScalerX;
	}
}
