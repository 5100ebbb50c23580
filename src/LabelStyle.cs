/*
 * Describes how a text label is drawn as a fill color, stroke color, font and size, and supplies
 * named presets drawn from the shared palette and fonts. Most presets take the size from the
 * caller; the progress HUD preset fixes its own.
 */
using UnityEngine;

public class LabelStyle
{
    /// <summary>
    /// Constant for callers to pass as a header size; no preset here reads it.
    /// </summary>
    public const int HeaderFontSize = 60;

    public Color normalColor;
    public Color strokeColor;
    public Font font;
    public int fontSize;

    public LabelStyle(Color normal, Color stroke, Font font, int fontSize)
    {
        normalColor = normal;
        strokeColor = stroke;
        this.font = font;
        this.fontSize = fontSize;
    }

    public static LabelStyle MainMenuTanLabelStyle(int fontSize)
    {
        // Tanish gold
        Color headerColor = new Color(0.77f, 0.75f, 0.6f, 1.0f);
        // Color.clear as the stroke makes the outline fully transparent.
        return new LabelStyle(headerColor, Color.clear, OrtusFonts.RievenFont, fontSize);
    }

    public static LabelStyle HeaderStyle(int fontSize)
    {
        // Fill and stroke use the same purple, so the outline blends into the text.
        return new LabelStyle(  OrtusColors.HeaderPurple, 
								OrtusColors.HeaderPurple, 
								OrtusFonts.RievenFont, fontSize);
    }

    public static LabelStyle LabelPrimaryLabelStyle(int fontSize)
    {
        return new LabelStyle(  OrtusColors.ContentPrimaryColor, 
							    OrtusColors.ContentPrimaryStroke,
							    OrtusFonts.RievenFont, fontSize);
    }

    public static LabelStyle LabelSecondaryLabelStyle(int fontSize)
    {
        return new LabelStyle(  OrtusColors.ContentPrimaryLight, 
							    OrtusColors.ContentPrimaryStroke,
							    OrtusFonts.RievenFont, fontSize);
    }

    /// <summary>
    /// Same colors as LabelPrimaryLabelStyle; only the font differs.
    /// </summary>
    public static LabelStyle ContentPrimaryLabelStyle(int fontSize)
    {
        return new LabelStyle(  OrtusColors.ContentPrimaryColor, 
							    OrtusColors.ContentPrimaryStroke, 
							    OrtusFonts.OneleighFont, fontSize);
    }

    /// <summary>
    /// Identical in every value to LabelSecondaryLabelStyle.
    /// </summary>
    public static LabelStyle ContentSecondaryLabelStyle(int fontSize)
    {
        return new LabelStyle(  OrtusColors.ContentPrimaryLight, 
							    OrtusColors.ContentPrimaryStroke, 
							    OrtusFonts.RievenFont, fontSize);
    }

    public static LabelStyle ContentHighlightLabelStyle(int fontSize)
    {
        return new LabelStyle(  OrtusColors.ContentPrimaryHighlight, 
							    OrtusColors.ContentPrimaryStroke, 
							    OrtusFonts.RievenFont, fontSize);
    }

    public static LabelStyle ContentDisabledLabelStyle(int fontSize)
    {
        return new LabelStyle(  OrtusColors.ContentPrimaryDisabled, 
							    OrtusColors.ContentPrimaryStroke, 
							    OrtusFonts.RievenFont, fontSize);
    }

    public static LabelStyle ProgressHUDStyle()
    {
        // Fixed size 38 with a transparent stroke; this preset takes no size from the caller.
        return new LabelStyle( 	OrtusColors.OffWhiteLabelColor,
						        Color.clear, 
						        OrtusFonts.DovesFont, 38);
    }
}
