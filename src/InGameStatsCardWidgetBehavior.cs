/*
 * Shows how many cards of one type a deck holds: a zero count shows a half-transparent grayscale
 * sprite with no label or border, while a positive count shows the coloured sprite, the number,
 * and a border unless in preview style.
 */
using UnityEngine;

public class InGameStatsCardWidgetBehavior : MonoBehaviour
{
	public UI2DSprite cardSprite;

	public UI2DSprite borderSprite;

	public UILabel cardLabel;

	public Shader coloredShader;

	public Shader grayscaleShader;

	/// <summary>
	/// Read inside SetCount, so it must be set before SetCount is called.
	/// </summary>
	public bool IsPreviewStyle { get; set; }

	public void SetCount(int count)
	{
		if (IsPreviewStyle)
		{
			cardLabel.ApplyNewLabelStyle(NewLabelStyle.SmallHeaderStyle());
		}

		if (count == 0)
		{
			cardSprite.shader = grayscaleShader;
			cardSprite.alpha = 0.5f;
			cardLabel.text = string.Empty;
			borderSprite.alpha = 0f;
		}
		else
		{
			cardSprite.shader = coloredShader;
			cardSprite.alpha = 1f;
			// Turns the count into text, e.g. 3 becomes "3".
			cardLabel.text = string.Empty + count;
			borderSprite.alpha = (IsPreviewStyle) ? 0f : 1f;
		}
	}
}
