/*
 * Pairs the four interaction tints of a button with the label style drawn on it. Each factory
 * method returns a new instance, so callers can change fields without affecting other buttons.
 * Most presets share white normal, light-gray hover, darker-gray pressed and 0.6-alpha white
 * disabled tints, and differ only in their label. The narrow, white, large-white and messenger
 * presets change the tints.
 */
using UnityEngine;

public class NewButtonStyle {	
	/// <summary>
	/// The disabled tints in these presets lower alpha rather than change the hue.
	/// </summary>
	public Color normalColor;
	public Color hoverColor;
	public Color pressedColor;
	public Color disabledColor;
	/// <summary>
	/// Each preset builds a fresh label style through NewLabelStyle, so editing it changes only
	/// this instance.
	/// </summary>
	public NewLabelStyle labelStyle;
	
	public NewButtonStyle(Color normal, Color hover, Color pressed, Color disabled, NewLabelStyle labelStyle) {
		this.normalColor = normal;
		this.hoverColor = hover;
		this.pressedColor = pressed;
		this.disabledColor = disabled;
		this.labelStyle = labelStyle;
	}
	
	public static NewButtonStyle DefaultButtonStyle() {
		return new NewButtonStyle(Color.white, 
								  new Color(0.92f, 0.92f, 0.92f, 1f),
								  new Color(0.75f, 0.75f, 0.75f, 1f), 
								  new Color(1f, 1f, 1f, 0.6f),
								  NewLabelStyle.ButtonLabelStyle());	
	}

	/// <summary>
	/// Same tints as the default preset; only the label size differs.
	/// </summary>
	public static NewButtonStyle SmallButtonStyle() {
		return new NewButtonStyle(Color.white, 
		                          new Color(0.92f, 0.92f, 0.92f, 1f),
		                          new Color(0.75f, 0.75f, 0.75f, 1f), 
		                          new Color(1f, 1f, 1f, 0.6f),
		                          NewLabelStyle.SmallButtonLabelStyle());	
	}

	public static NewButtonStyle BigButtonStyle() {
		return new NewButtonStyle(Color.white, 
		                          new Color(0.92f, 0.92f, 0.92f, 1f),
		                          new Color(0.75f, 0.75f, 0.75f, 1f), 
		                          new Color(1f, 1f, 1f, 0.6f),
		                          NewLabelStyle.BigButtonLabelStyle());	
	}
	public static NewButtonStyle GiantButtonStyle() {
		return new NewButtonStyle(Color.white, 
		                          new Color(0.92f, 0.92f, 0.92f, 1f),
		                          new Color(0.75f, 0.75f, 0.75f, 1f), 
		                          new Color(1f, 1f, 1f, 0.6f),
		                          NewLabelStyle.GiantButtonLabelStyle());	
	}
	
	public static NewButtonStyle NarrowTextButtonStyle() {
		// The normal tint here is dark, and hover and pressed move lighter (0.35, 0.45) rather
		// than darker as in the white presets.
		return new NewButtonStyle(new Color(0.15294118f, 0.17254902f, 0.21176471f, 1f), 
		                          new Color(0.35f, 0.35f, 0.35f, 1f),
		                          new Color(0.45f, 0.45f, 0.45f, 1f), 
		                          new Color(0.5f, 0.5f, 0.5f, 0.6f),
		                          NewLabelStyle.NarrowButtonLabelStyle());	
	}
	
	/// <summary>
	/// Compared with the default preset, the hover is slightly darker (0.9) and the disabled alpha
	/// is higher (0.7), with a white label.
	/// </summary>
	public static NewButtonStyle WhiteButtonStyle() {
		return new NewButtonStyle(Color.white,
		                          new Color(0.9f, 0.9f, 0.9f, 1f),
		                          new Color(0.75f, 0.75f, 0.75f, 1f), 
		                          new Color(1f, 1f, 1f, 0.7f),
		                          NewLabelStyle.WhiteButtonLabelStyle());
	}

	public static NewButtonStyle LargeWhiteButtonStyle() {
		return new NewButtonStyle(Color.white,
		                          new Color(0.85f, 0.85f, 0.85f, 1f),
		                          new Color(0.75f, 0.75f, 0.75f, 1f), 
		                          new Color(1f, 1f, 1f, 0.7f),
		                          NewLabelStyle.LargeWhiteButtonLabelStyle());
	}

	/// <summary>
	/// Same tints as the default preset, but the label is the large dark text style instead of a
	/// gray button label.
	/// </summary>
	public static NewButtonStyle UpgradeButtonStyle() {
		return new NewButtonStyle(Color.white, 
		                          new Color(0.92f, 0.92f, 0.92f, 1f),
		                          new Color(0.75f, 0.75f, 0.75f, 1f), 
		                          new Color(1f, 1f, 1f, 0.6f),
		                          NewLabelStyle.LargeTextLabelStyle());	
	}

	/// <summary>
	/// The messenger presets use lighter hover (0.96) and pressed (0.90) tints than the default's
	/// 0.92 and 0.75.
	/// </summary>
	public static NewButtonStyle DefaultMessengerButtonStyle() {
		return new NewButtonStyle(Color.white, 
		                          new Color(0.96f, 0.96f, 0.96f, 1f),
		                          new Color(0.90f, 0.90f, 0.90f, 1f), 
		                          new Color(1f, 1f, 1f, 0.6f),
		                          NewLabelStyle.ButtonLabelStyle());	
	}


	public static NewButtonStyle SmallMessengerButtonStyle() {
		return new NewButtonStyle(Color.white, 
		                          new Color(0.96f, 0.96f, 0.96f, 1f),
		                          new Color(0.90f, 0.90f, 0.90f, 1f), 
		                          new Color(1f, 1f, 1f, 0.6f),
		                          NewLabelStyle.SmallButtonLabelStyle());	
	}
}
