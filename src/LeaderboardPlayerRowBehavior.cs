/*
 * Displays one leaderboard row. Start styles the two labels, and SetUp fills the name and rank and
 * shows optional icons by raising their alpha to 1. SetUp never lowers any alpha, so each row
 * relies on being freshly created.
 */
using UnityEngine;

using CymeMex.Models.DTO.v1;

public class LeaderboardPlayerRowBehavior : MonoBehaviour 
{
	public UISprite friendSprite;
	public UISprite upArrow;
	public UISprite downArrow;
	public UILabel nameLabel;
	public UILabel rankLabel;
	public UI2DSprite highlightSprite;
	public UI2DSprite crownSprite;
	public Sprite goldCrown;
	public Sprite silverCrown;
	public Sprite bronzeCrown;
	
	public void Start()
	{
		StyleUI();
	}

	void StyleUI()
	{
		nameLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
		rankLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
	}
	
	public void SetUp(User user, int ranking, int crownRank, bool isLocal, bool isFriend, bool showUpArrow, bool showDownArrow)
	{
		nameLabel.text = user.Username;
		rankLabel.text = "" + ranking;
		
		if (isLocal)
			highlightSprite.alpha = 1f;

		// A crown replaces the friend icon. crownRank 1, 2 and 3 pick gold, silver and bronze, and
		// 0 means no crown; the friend icon appears only for friends without a crown.
		if (crownRank != 0)
		{
			crownSprite.alpha = 1f;
			if (crownRank == 1)
				crownSprite.sprite2D = goldCrown;
			else if (crownRank == 2)
				crownSprite.sprite2D = silverCrown;
			else if (crownRank == 3)
				crownSprite.sprite2D = bronzeCrown;
		}
		else if (isFriend)
		{
			friendSprite.alpha = 1f;
		}
		
		// If both arrow flags are set, only the up arrow shows.
		if (showUpArrow)
			upArrow.alpha = 1f;
		else if (showDownArrow)
			downArrow.alpha = 1f;
	}
}
