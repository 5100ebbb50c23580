/*
 * Adds UIButton extensions that apply a colour style, show radio selection and set a title.
 * RefreshRadioButtonStyleWithSelection reads the pressed colour, so ApplyNewButtonStyle or
 * something else must have set that colour first.
 */
using UnityEngine;

public static class UIButtonOrtusExtension {
    public static void RefreshRadioButtonStyleWithSelection(this UIButton button, bool isSelected) {
        if (isSelected) {
            // A selected button shows its pressed colour both at rest and on hover, so it looks
            // held down.
            button.hover = button.pressed;
            button.defaultColor = button.pressed;
        } else {
            button.hover = new Color(0.92f,0.92f,0.92f,0.85f);
            button.defaultColor = Color.white;
        }
    }

	public static void ApplyNewButtonStyle (this UIButton button, NewButtonStyle style, GameObject tweenTarget = null) {
		// Without the includeInactive flag only active child labels are styled, whereas
		// SetButtonTitle also reaches inactive ones.
		var buttonLabels = button.GetComponentsInChildren<UILabel>();

        // NOTE: Only apply the tween target if it is not currently set
        // this allows us to set a tween target before calling the applyNewButtonStyle method
        if (button.tweenTarget == null && tweenTarget == null) {
            tweenTarget = button.gameObject;
        }

        // An explicit tweenTarget argument always replaces the current target. With no argument an
        // existing target is kept, and the button tweens itself only when neither exists.
        if (tweenTarget != null) {
            button.tweenTarget = tweenTarget;
        }

        button.duration = 0.1f;
		button.defaultColor = style.normalColor;
		button.hover = style.hoverColor;
		button.pressed = style.pressedColor;
		button.disabledColor = style.disabledColor;

		foreach (var label in buttonLabels) {
			label.ApplyNewLabelStyle(style.labelStyle);
		}
	}

    public static void SetButtonTitle(this UIButton button, string buttonTitle) {
        var labelComponents = button.gameObject.GetComponentsInChildren<UILabel>(true);
        foreach (var label in labelComponents) {
            label.text = buttonTitle;
            
            var boxCollider = label.GetComponent<BoxCollider>();
            if (boxCollider != null) {
                // Fits the collider to the label's width and to twice its height, giving a taller
                // touch area.
                boxCollider.size = new Vector3(label.localSize.x, label.localSize.y * 2.0f, 0.0f);
            }
        }
    }
}
