/*
 * Easing curves that give start at t = 0 and end at t = duration. A t outside that range
 * extrapolates the curve. A zero duration yields infinity or NaN rather than throwing.
 */
using UnityEngine;

/// <summary>
/// Tweens from start to end over duration, at the elapsed time t.
/// </summary>
public static class RSLerp {

	public static float LinearTween(float start, float end, float t, float duration) {
		return start + (end - start) * t / duration;
	}

	public static Vector3 LinearTween(Vector3 start, Vector3 end, float t, float duration) {
		return start + (end - start) * (t / duration);
	}

	public static Color LinearTween(Color start, Color end, float t, float duration) {
		return start + (end - start) * (t / duration);
	}

	public static float EaseInOut(float start, float end, float t, float duration) {
		return start - (end - start) * 0.5f * (Mathf.Cos(Mathf.PI * t / duration) - 1f);
	}

	public static float EaseOutQuad(float start, float end, float t, float duration) {
		t /= duration;
		// -t(t - 2) is 2t - t², so the change is fast at first and stops at the end; for example,
		// t = 0.5 gives 0.75 of the way.
		return start - (end - start) * t * (t - 2f);
	}

	public static float EaseInCubic(float start, float end, float t, float duration) {
		t /= duration;
		return start + (end - start) * t * t * t;
	}

	public static float EaseOutCubic(float start, float end, float t, float duration) {
		t = t / duration - 1f;
		return start + (end - start) * (t * t * t + 1f);
	}

	public static float EaseInOutCubic(float start, float end, float t, float duration) {
		// t now runs from 0 to 2: the first half eases in to the midpoint, and after subtracting 2
		// the second half runs from -1 to 0, mirroring the first.
		t /= duration * 0.5f;
		if (t < 1f) {
			return start + (end - start) * 0.5f * t * t * t;
		}
		t -= 2f;
		return start + (end - start) * 0.5f * (t * t * t + 2f);
	}

	public static float EaseOutBounce(float start, float end, float t, float duration) {
		t /= duration;
		float c = end - start;
		// There are four parabolas of equal curvature (7.5625 is 2.75²), so at t = 1/2.75 the
		// first reaches exactly 1. Each later parabola dips to 0.75, 0.9375 and then 0.984375 at
		// its midpoint.
		if (t < 1f / 2.75f) {
			return start + c * 7.5625f * t * t;
		} else if (t < 2f / 2.75f) {
			t -= 1.5f / 2.75f;
			return start + c * (7.5625f * t * t + 0.75f);
		} else if (t < 2.5f / 2.75f) {
			t -= 2.25f / 2.75f;
			return start + c * (7.5625f * t * t + 0.9375f);
		}
		t -= 2.625f / 2.75f;
		return start + c * (7.5625f * t * t + 0.984375f);
	}
}
