/*
 * Fills one player row in a game list from a PlayerMatchEntry: SetUp picks sprite names for the
 * banner, icon and AI marker through three switch helpers keyed on player color or AI difficulty,
 * and writes the username into a styled label. A dead player gets the death icon in place of the
 * color icon, and a non-AI player has the AI sprite hidden by zero alpha rather than by
 * deactivating it.
 */
using UnityEngine;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;

public class GameListPlayerWidget : MonoBehaviour
{

	public UISprite bannerSprite;
	public UISprite iconSprite;
	public UISprite aiSprite;
	public UILabel nameLabel;

	public void SetUp(PlayerMatchEntry pme, bool isPlayerDead)
	{
		bannerSprite.spriteName = BannerSpriteNameForPlayerColor(pme.PlayerColor);
		iconSprite.spriteName = isPlayerDead ? "play_online_offline_icon_death" : IconSpriteNameForPlayerColor(pme.PlayerColor);

		nameLabel.ApplyNewLabelStyle(NewLabelStyle.PlayerNameLabelStyle());
		nameLabel.text = pme.User.Username;

		// Whether the player is an AI is decided by PlayerAIType, but the sprite shown is chosen
		// from AIDifficulty.
		if(pme.PlayerAIType != AIType.NotAI)
		{
			aiSprite.spriteName = AISpriteNameForAIType(pme.AIDifficulty);
		}
		else
		{
			aiSprite.alpha = 0f;	
		}
	}

	private string IconSpriteNameForPlayerColor(PlayerColor playerColor)
	{
		string returnName = null;
		switch(playerColor)
		{
			case PlayerColor.Blue:
				returnName =  "flavor_text_banner_box_blue";
				break;
			case PlayerColor.Green:
				returnName = "flavor_text_banner_box_green";
				break;
			case PlayerColor.Red:
				returnName = "flavor_text_banner_box_red";
				break;
			case PlayerColor.Yellow:
				returnName = "flavor_text_banner_box_yellow";
				break;
			// Any color outside the four listed falls back to the neutral icon.
			default:
				returnName = "play_online_offline_icon_neutral";
				break;
		}
		return returnName;
	}

	private string BannerSpriteNameForPlayerColor(PlayerColor playerColor)
	{
		string returnName = null;
		switch(playerColor)
		{
			case PlayerColor.Blue:
				returnName =  "lobby_nametag_blue";
				break;
			case PlayerColor.Green:
				returnName = "lobby_nametag_green";
				break;
			case PlayerColor.Red:
				returnName = "lobby_nametag_red";
				break;
			case PlayerColor.Yellow:
				returnName = "lobby_nametag_yellow";
				break;
			// Any color outside the four listed gets the grey nametag.
			default:
				returnName = "lobby_nametag_grey";
				break;
		}
		return returnName;
	}

	private string AISpriteNameForAIType(AIDifficultyMode mode)
	{
		string returnName = null;
		switch(mode)
		{
			case AIDifficultyMode.Low:
				returnName = "play_online_offline_difficulty_easy";
				break;
			case AIDifficultyMode.Medium:
				returnName = "play_online_offline_difficulty_medium";
				break;
			case AIDifficultyMode.High:
				returnName = "play_online_offline_difficulty_hard";
				break;
		}
		// A difficulty other than Low, Medium or High leaves the result null.
		return returnName;
	}
}
