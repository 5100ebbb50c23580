/*
 * Holds input field styling that carries caret and selection colors and a spacing value in place
 * of a stroke. It also offers four fixed presets that take no arguments.
 */
using UnityEngine;

public class NewInputStyle
{
    public Color activeColor;
    public Color inactiveColor;
    public Color caretColor;
    public Color selectionColor;
    public Font font;
    public int fontSize;
	/// <summary>
	/// Every preset here sets spacing to 1.
	/// </summary>
	public int spacing;

    public NewInputStyle(Color activeColor, 
						 Color inactiveColor, 
						 Color caretColor,
						 Color selectionColor,
                         Font font,
                         int fontSize,
					     int spacing)
    {
        this.activeColor = activeColor;
        this.inactiveColor = inactiveColor;
        this.caretColor = caretColor;
        this.selectionColor = selectionColor;
        this.font = font;
        this.fontSize = fontSize;
		this.spacing = spacing;
    }

    /// <summary>
    /// Uses the messenger outgoing text color for active, inactive and caret alike, at size 18.
    /// </summary>
    public static NewInputStyle MessengerInputStyle()
    {
        return new NewInputStyle(  OrtusColors.MessengerOutgoingText,
            					   OrtusColors.MessengerOutgoingText,
            					   OrtusColors.MessengerOutgoingText,
							  	   OrtusColors.NewInputSelection,
            					   OrtusFonts.RievenFont, 18, 1);
    }

    /// <summary>
    /// The gray presets differ only in font size: 18 here, 20 for the default and 22 for the
    /// slightly large one.
    /// </summary>
    public static NewInputStyle SmallInputStyle()
    {
        return new NewInputStyle(  OrtusColors.NewLabelGray,
            					   OrtusColors.NewLabelGray,
            					   OrtusColors.NewLabelGray, 
							  	   OrtusColors.NewInputSelection,
            					   OrtusFonts.RievenFont, 18, 1);
    }

    /// <summary>
    /// Shares its gray text, caret and selection colors with the small preset but uses size 20.
    /// </summary>
    public static NewInputStyle DefaultInputStyle()
    {
        return new NewInputStyle(  OrtusColors.NewLabelGray,
				            	   OrtusColors.NewLabelGray,
				            	   OrtusColors.NewLabelGray, 
							  	   OrtusColors.NewInputSelection,
				            	   OrtusFonts.RievenFont, 20, 1);
    }

    public static NewInputStyle SlightlyLargeInputStyle()
    {
        return new NewInputStyle(  OrtusColors.NewLabelGray,
            					   OrtusColors.NewLabelGray,
            					   OrtusColors.NewLabelGray, 
							  	   OrtusColors.NewInputSelection,
            					   OrtusFonts.RievenFont, 22, 1);
    }
}
