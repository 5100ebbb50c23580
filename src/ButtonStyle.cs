/*
 * Bundles the colors, font and size a button is drawn with, and offers named presets built from
 * the shared palette and font values. The normal, pressed and disabled colors cover the button's
 * states, and the stroke color covers its outline. Callers pick a preset and may override the font
 * size.
 */
using UnityEngine;

public class ButtonStyle
{
    public const int NavigationFontSize = 32;

    public Color normalColor;
    public Color pressedColor;
    public Color disabledColor;
    public Color strokeColor;
    public Font font;
    public int fontSize;

    public ButtonStyle(Color normal, Color pressed, Color disabled, Color stroke, Font font, int fontSize)
    {
        normalColor = normal;
        pressedColor = pressed;
        disabledColor = disabled;
        strokeColor = stroke;
        this.font = font;
        this.fontSize = fontSize;
    }

	/// <summary>
	/// Parameterless overload that fixes the primary size at 42.
	/// </summary>
	public static ButtonStyle PrimaryButtonStyle()
	{
		return PrimaryButtonStyle(42);
	}

	/// <summary>
	/// Parameterless overload that fixes the secondary size at 30.
	/// </summary>
	public static ButtonStyle SecondaryButtonStyle()
	{
		return SecondaryButtonStyle(30);
	}

    public static ButtonStyle PrimaryButtonStyle(int fontSize)
    {
        return new ButtonStyle( OrtusColors.PrimaryButtonColor,
								OrtusColors.PrimaryButtonPress,
								OrtusColors.PrimaryButtonDisabled,
								OrtusColors.PrimaryButtonStroke, 
								OrtusFonts.RievenFont, fontSize);
    }

    public static ButtonStyle SecondaryButtonStyle(int fontSize)
    {
        return new ButtonStyle( OrtusColors.SecondaryButtonColor, 
								OrtusColors.SecondaryButtonPress, 
								OrtusColors.SecondaryButtonDisabled, 
								OrtusColors.SecondaryButtonStroke, 
								OrtusFonts.RievenFont, fontSize);
    }

    /// <summary>
    /// The toggle color is the resting color and the plain secondary color is the pressed color, so
    /// the normal and pressed roles differ from the secondary preset while disabled and stroke
    /// match it.
    /// </summary>
    public static ButtonStyle SecondaryToggleButtonStyle(int fontSize)
    {
        return new ButtonStyle( OrtusColors.SecondaryButtonToggle, 
								OrtusColors.SecondaryButtonColor, 
								OrtusColors.SecondaryButtonDisabled, 
								OrtusColors.SecondaryButtonStroke, 
								OrtusFonts.RievenFont, fontSize);
    }

    /// <summary>
    /// Literal grays: resting and stroke are 0.8 at 80% alpha, pressed is opaque white, and
    /// disabled is 0.5 at half alpha.
    /// </summary>
    public static ButtonStyle WhiteButtonStyle(int fontSize)
    {
        return new ButtonStyle( new Color(0.8f, 0.8f, 0.8f, 0.8f),
								new Color(1.0f, 1.0f, 1.0f, 1.0f),
								new Color(0.5f, 0.5f, 0.5f, 0.5f),
								new Color(0.8f, 0.8f, 0.8f, 0.8f), OrtusFonts.RievenFont, fontSize);
    }
}
