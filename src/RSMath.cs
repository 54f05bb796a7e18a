using UnityEngine;

/// <summary>
/// Small maths helpers; angles in degrees.
/// </summary>
public static class RSMath {

	/// <summary>
	/// Angle of the direction (x, y) from the x axis, from 0 to 360, or from -180 to 180 when
	/// positive is false.
	/// </summary>
	public static float GetAngle(float x, float y, bool positive = true) {
		float angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
		if (positive && angle < 0f) {
			angle += 360f;
		}
		return angle;
	}

	public static float Cos(float degrees) {
		return Mathf.Cos(degrees * Mathf.Deg2Rad);
	}

	public static float Sin(float degrees) {
		return Mathf.Sin(degrees * Mathf.Deg2Rad);
	}

	/// <summary>
	/// Where value lies between min and max, from 0 to 1; 0 when the interval is empty.
	/// </summary>
	public static float ProgressInIntervall(float value, float min, float max) {
		if (max <= min) {
			return 0f;
		}
		return Mathf.Clamp01((value - min) / (max - min));
	}
}
