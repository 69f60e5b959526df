using UnityEngine;

/// <summary>
/// Easing curves for the menu slides.
/// </summary>
[System.Serializable]
public class EaseMaths {
	public enum EasingType {
		Cubic = 0,
	}

	public EaseMaths() {
	}

	/// <summary>
	/// Eases in with easeIn over the first half of t and out with easeOut over the second half.
	/// t is clamped to 0..1; the result runs from 0 at t = 0 through 0.5 at t = 0.5 to 1 at t = 1.
	/// </summary>
	public static float EaseInOut(float t, EasingType easeIn, EasingType easeOut) {
		t = Mathf.Clamp01(t);
		if (t < 0.5f)
			return EaseIn(t * 2, easeIn) / 2;
		return 1 - EaseIn((1 - t) * 2, easeOut) / 2;
	}

	// The curve from 0 to 1 that starts slowly.
	private static float EaseIn(float t, EasingType type) {
		switch (type) {
		case EasingType.Cubic:
			return t * t * t;
		default:
			return t;
		}
	}
}
