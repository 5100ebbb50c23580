/*
 * Banner summarising the local player's season result for one player count. It shows the count as,
 * for example, "2P", then reveals one of five tier widgets together with a matching flag sprite.
 */
using UnityEngine;

using CymeMex.Models.DTO.v1;

public class LeaderboardSeasonBannerBehavior : MonoBehaviour 
{
	public UIWidget goldWidget;
	public UIWidget silverWidget;
	public UIWidget bronzeWidget;
	public UIWidget generalWidget;
	public UIWidget unrankedWidget;

	public UILabel goldLabel;
	public UILabel silverLabel;
	public UILabel bronzeLabel;
	public UILabel generalLabel;
	public UILabel unrankedLabel;

	public Sprite goldFlag;
	public Sprite silverFlag;
	public Sprite bronzeFlag;
	public Sprite generalFlag;
	public Sprite unrankedFlag;
	public UI2DSprite flagSprite;

	public UILabel playersLabel;
	
	public void SetUp(int numPlayers, int placementRemaining, int rank)
	{
		playersLabel.text = "" + numPlayers + "P";

		// Remaining placement matches override any rank, and the banner shows the count of
		// remaining matches instead.
		if (placementRemaining > 0)
		{
			unrankedWidget.alpha = 1f;
			flagSprite.sprite2D = unrankedFlag;

			unrankedLabel.text = "" + placementRemaining;
		}
		else
		{
			// The tiers are rank 1 gold, 2 to 10 silver, 11 to 100 bronze, and anything higher
			// general. For example, rank 57 shows the bronze widget with "57".
			if (rank == 1)
			{
				goldWidget.alpha = 1f;

				flagSprite.sprite2D = goldFlag;
				goldLabel.text = "" + rank;
			}
			else if (rank <= 10)
			{
				silverWidget.alpha = 1f;
				
				flagSprite.sprite2D = silverFlag;
				silverLabel.text = "" + rank;
			}
			else if (rank <= 100)
			{
				bronzeWidget.alpha = 1f;
				
				flagSprite.sprite2D = bronzeFlag;
				bronzeLabel.text = "" + rank;
			}
			else
			{
				generalWidget.alpha = 1f;
				
				flagSprite.sprite2D = generalFlag;
				generalLabel.text = "" + rank;
			}
		}
	}
}
