/*
 * Adds UILabel extensions for two styling schemes. The older overloads set font, size, colour and
 * a 0.25 outline-style effect with gradients off, while ApplyNewLabelStyle sets only colour, font,
 * size and letter spacing.
 */
using UnityEngine;

public static class UILabelOrtusExtension {

    public static void ApplyLabelStyle(this UILabel label, LabelStyle style, UILabel.Effect outlineEffect = UILabel.Effect.Outline) {
        // A null style leaves the label unchanged, but the colour-based overload has no such
        // guard.
        if (style != null) {
            label.trueTypeFont = style.font;
            label.fontSize = style.fontSize;
            label.color = style.normalColor;
            label.effectColor = style.strokeColor;
            label.effectStyle = outlineEffect;
            label.effectDistance = new Vector2(0.25f, 0.25f);
            label.applyGradient = false;
        }
    }

    public static void ApplyLabelStyle(this UILabel label, Color normal, Color stroke, Font font, int fontSize, UILabel.Effect outlineEffect = UILabel.Effect.Outline) {
        label.trueTypeFont = font;
        label.color = normal;
        label.effectColor = stroke;
        label.fontSize = fontSize;
        // The effect defaults to Outline, but a caller may pass another effect; the effect
        // distance stays 0.25 either way.
        label.effectStyle = outlineEffect;
        label.effectDistance = new Vector2(0.25f, 0.25f);
        label.applyGradient = false;
    }

    /// <summary>
    /// Effect and gradient settings are left as they are, so a label styled earlier by
    /// ApplyLabelStyle keeps its outline.
    /// </summary>
    public static void ApplyNewLabelStyle(this UILabel label, NewLabelStyle style) {
        label.color = style.color;
        label.trueTypeFont = style.font;
        label.fontSize = style.fontSize;
        label.spacingX = style.spacing;
    }
}
