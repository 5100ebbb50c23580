/*
 * Holds a label's color, font, size and spacing, with factory methods that each return a new
 * instance so one caller's changes never reach another. Every preset uses OrtusFonts.RievenFont.
 * Header and white styles are white, button labels use OrtusColors.NewLabelGray, and the text
 * styles use OrtusColors.NewLabelDarkGray on a size ladder from 12 to 26.
 */
using UnityEngine;

public class NewLabelStyle {	
	public Color color;
	public Font font;
	public int fontSize;
	/// <summary>
	/// Defaults to 3 when omitted, but every preset passes it: 1 for sizes up to 18, 2 for sizes 20
	/// to 38, and 3 for 43 and 60.
	/// </summary>
	public int spacing;
	
	public NewLabelStyle(Color normal, Font font, int fontSize, int spacing = 3) {
		this.color = normal;
		this.font = font;
		this.fontSize = fontSize;
		this.spacing = spacing;
	}
	
	/// <summary>
	/// Headers run from 28 (small) through 36 and 38 up to 60 in HeaderWhiteStyle.
	/// </summary>
	public static NewLabelStyle HeaderStyle() {
		return new NewLabelStyle(Color.white, 
								 OrtusFonts.RievenFont,
								 38, 2);
	}
	
	public static NewLabelStyle SmallHeaderStyle() {
		return new NewLabelStyle(Color.white, 
		                         OrtusFonts.RievenFont,
		                         28, 2);
	}
	
	public static NewLabelStyle LargeWhiteStyle() {
		return new NewLabelStyle(Color.white, 
		                         OrtusFonts.RievenFont,
		                         36, 2);
	}

	public static NewLabelStyle HeaderWhiteStyle() {
		return new NewLabelStyle(Color.white, 
		                         OrtusFonts.RievenFont,
		                         60, 3);
	}
	
	public static NewLabelStyle PlayerNameLabelStyle() {
		return new NewLabelStyle(Color.white,
								 OrtusFonts.RievenFont,
								 16, 1);
	}

	/// <summary>
	/// ButtonLabelStyle and NarrowButtonLabelStyle give identical results: gray, 16, spacing 1.
	/// </summary>
	public static NewLabelStyle ButtonLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelGray,
		                         OrtusFonts.RievenFont,
		                         16, 1);
	}
	
	public static NewLabelStyle SmallButtonLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelGray,
		                         OrtusFonts.RievenFont,
		                         14, 1);
	}

	public static NewLabelStyle BigButtonLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelGray,
		                         OrtusFonts.RievenFont,
		                         18, 1);
	}
	
	/// <summary>
	/// Much larger than the other button labels (43 against 14 to 18), and it moves to spacing 3.
	/// </summary>
	public static NewLabelStyle GiantButtonLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelGray,
		                         OrtusFonts.RievenFont,
		                         43, 3);
	}

	public static NewLabelStyle NarrowButtonLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelGray,
		                         OrtusFonts.RievenFont,
		                         16, 1);
	}

	/// <summary>
	/// White button labels are larger than the gray ones, at 20 and 24 with spacing 2.
	/// </summary>
	public static NewLabelStyle WhiteButtonLabelStyle() {
		return new NewLabelStyle(Color.white,
		                         OrtusFonts.RievenFont,
		                         20, 2);
	}

	public static NewLabelStyle LargeWhiteButtonLabelStyle() {
		return new NewLabelStyle(Color.white,
		                         OrtusFonts.RievenFont,
		                         24, 2);
	}
	
	/// <summary>
	/// Each step up the text ladder adds 2 to the size, and spacing moves from 1 to 2 at size 20.
	/// </summary>
	public static NewLabelStyle TinyTextLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelDarkGray,
		                         OrtusFonts.RievenFont,
		                         12, 1);
	}
	
	public static NewLabelStyle SmallerTextLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelDarkGray,
		                         OrtusFonts.RievenFont,
		                         14, 1);
	}
	
	public static NewLabelStyle SmallTextLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelDarkGray,
		                         OrtusFonts.RievenFont,
		                         16, 1);
	}
	
	public static NewLabelStyle RegularTextLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelDarkGray,
		                         OrtusFonts.RievenFont,
		                         18, 1);
	}

	public static NewLabelStyle SlightlyLargeTextLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelDarkGray,
		                         OrtusFonts.RievenFont,
		                         20, 2);
	}
	
	/// <summary>
	/// Also used for the label of NewButtonStyle.UpgradeButtonStyle.
	/// </summary>
	public static NewLabelStyle LargeTextLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelDarkGray,
		                         OrtusFonts.RievenFont,
		                         22, 2);
	}
		
	public static NewLabelStyle PrettyLargeTextLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelDarkGray,
		                         OrtusFonts.RievenFont,
		                         24, 2);
	}
	
	public static NewLabelStyle VeryLargeTextLabelStyle() {
		return new NewLabelStyle(OrtusColors.NewLabelDarkGray,
		                         OrtusFonts.RievenFont,
		                         26, 2);
	}
}
