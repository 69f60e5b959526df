using UnityEngine;

/// <summary>
/// Flags weak hardware; effects, tweens and particles are cut back while CrapDevice is true.
/// </summary>
[System.Serializable]
public class PerformanceLimiter {
	public static bool CrapDevice;

	public PerformanceLimiter() {
	}

	/// <summary>
	/// A device the engine cannot name (an empty model) is treated as weak; any named device is not.
	/// </summary>
	public static void AnalyseDevice() {
		CrapDevice = string.IsNullOrEmpty(SystemInfo.deviceModel);
	}
}
