using UnityEngine;

public static class ColorExtensions
{
	public static Color GetOpaque(this Color color)
	{
		return new Color(color.r, color.g, color.b, 1f);
	}

	/// <summary>
	/// The same colour at the given alpha, fully transparent by default.
	/// </summary>
	public static Color GetTransparent(this Color color, float alpha = 0f)
	{
		return new Color(color.r, color.g, color.b, alpha);
	}
}
