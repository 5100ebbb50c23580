/*
 * Adds UIInput extensions that colour the input's active text and restyle every active child
 * label; the first overload unpacks an InputStyle into the second.
 */
using UnityEngine;

public static class UIInputOrtusExtension {
    public static void ApplyInputStyle(this UIInput input, InputStyle style) {
        // A null style leaves the input unchanged.
        if (style != null) {
            ApplyInputStyle(input, style.activeColor, style.inactiveColor, style.strokeColor, style.font, style.fontSize);
        }
    }

    public static void ApplyInputStyle(this UIInput input, Color activeColor, Color inactiveColor, Color strokeColor, Font font, int fontSize) {
        if (input != null) {
            input.activeTextColor = activeColor;
        }

        var labels = input.gameObject.GetComponentsInChildren<UILabel>();
        foreach (var label in labels) {
            // Child labels take the inactive colour with an outline in the stroke colour, through
            // the label extension.
            label.ApplyLabelStyle(inactiveColor, strokeColor, font, fontSize);
        }
    }

    /// <summary>
    /// Unlike the older path, this also sets caret and selection colours and letter spacing, and it
    /// applies no outline effect.
    /// </summary>
    public static void ApplyNewInputStyle(this UIInput input, NewInputStyle style) {
        if (input != null) {
            input.activeTextColor = style.activeColor;
            input.caretColor = style.caretColor;
            input.selectionColor = style.selectionColor;
        }
        var labels = input.gameObject.GetComponentsInChildren<UILabel>();
        foreach (var label in labels) {
            label.color = style.inactiveColor;
            label.trueTypeFont = style.font;
            label.fontSize = style.fontSize;
            label.spacingX = style.spacing;
        }
    }
}
