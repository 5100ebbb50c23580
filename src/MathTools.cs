using UnityEngine;

/// <summary>
/// Small maths the board's animations share.
/// </summary>
public static class MathTools
{
	/// <summary>
	/// Eases 0..1 in and out: slow at both ends, e.g. 0.25 gives 0.156.
	/// </summary>
	public static float SmoothStep(float t)
	{
		t = Mathf.Clamp01(t);
		return t * t * (3f - 2f * t);
	}

	/// <summary>
	/// The signed angle in radians from one direction to another, both seen from above (on the
	/// XZ plane).
	/// </summary>
	public static float AngleBetweenSignedXZ(Vector3 from, Vector3 to)
	{
		return Mathf.Atan2(from.z * to.x - from.x * to.z, from.x * to.x + from.z * to.z);
	}
}
