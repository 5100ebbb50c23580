/*
 * Shows one lobby player as a name label plus sprites chosen by player colour. The isSmallWidget
 * flag selects the sprite name prefix and decides whether the border is tinted.
 */
using UnityEngine;

public class CampaignLobbyPlayerWidgetBehavior : MonoBehaviour
{

	public bool isSmallWidget;
	public UISprite flagSprite;
	public UISprite bannerSprite;
	public UITexture borderSprite;
	public UILabel nameLabel;
	
	public CampaignLobbyPlayerWidgetBehavior ()
	{

	}

	/// <summary>
	/// Sprite names are built as prefix plus colour. For example, Red on a large widget gives
	/// "lobby_flag_red" for the flag and "lobby_nametag_red" for the banner.
	/// </summary>
	public void SetUp (string name, CymeMex.Models.v1.PlayerColor color) {
		this.nameLabel.text = name;

		string spriteName = isSmallWidget ? "flavor_text_banner_box_" : "lobby_flag_";
		string nametagName = "lobby_nametag_";

		switch(color) {
		case CymeMex.Models.v1.PlayerColor.Green: {
			spriteName += "green";
			nametagName += "green";
		} break;
		case CymeMex.Models.v1.PlayerColor.Red: {
			spriteName += "red";
			nametagName += "red";
		} break;
		case CymeMex.Models.v1.PlayerColor.Yellow: {
			spriteName += "yellow";
			nametagName += "yellow";
		} break;
		case CymeMex.Models.v1.PlayerColor.Blue: {
			spriteName += "blue";
			nametagName += "blue";
		} break;
		case CymeMex.Models.v1.PlayerColor.Unselected:
		case CymeMex.Models.v1.PlayerColor.Grey:
		case CymeMex.Models.v1.PlayerColor.Vikings:
		// Grey, Unselected, Vikings and any colour not listed here replace the whole flag name
		// with the grey flag, whatever the widget size, and add no suffix to the nametag name.
		default: {
				spriteName = "lobby_flag_grey";
			} break;
		}

		this.flagSprite.spriteName = spriteName;
		this.bannerSprite.spriteName = nametagName;

		// Only large widgets tint the border to the player's in-game colour, so small widgets
		// leave borderSprite as it is.
		if(!this.isSmallWidget) {
		this.borderSprite.color = OrtusColors.InGameBorderColorForPlayerColor(color);
		}
	}

}
