/*
 * Holds the colors, font and size for a text input field, with one default preset.
 */
using UnityEngine;

public class InputStyle
{
    public const int InputFontSize = 36;

    public Color activeColor;
    public Color inactiveColor;
    public Color strokeColor;
    public Font font;
    public int fontSize;

    public InputStyle(  Color activeColor, 
                        Color inactiveColor, 
                        Color strokeColor,
                        Font font, 
                        int fontSize)
    {
        this.activeColor = activeColor;
        this.inactiveColor = inactiveColor;
        this.strokeColor = strokeColor;
        this.font = font;
        this.fontSize = fontSize;
    }

    /// <summary>
    /// Uses the highlight color while active and the primary content color while inactive, both
    /// outlined with the primary stroke.
    /// </summary>
    public static InputStyle DefaultInputStyle(int fontSize)
    {
        return new InputStyle(  OrtusColors.ContentPrimaryHighlight, 
            					OrtusColors.ContentPrimaryColor, 
            					OrtusColors.ContentPrimaryStroke, 
            					OrtusFonts.RievenFont, fontSize);
    }
}
