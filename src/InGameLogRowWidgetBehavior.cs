/*
 * Configures one activity-log row. It sets the icon by action type and the flag by player colour,
 * with Vikings getting a grey tag plus a border. It shows or hides the subtext bar, lists the
 * subtexts one per line and grows the row's height per subtext. An unknown type or colour logs a
 * warning and sets a null sprite name.
 */
using System.Collections.Generic;
using UnityEngine;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class InGameLogRowWidgetBehavior : MonoBehaviour
{
	public UISprite iconSprite;
	public UISprite vikingBorderSprite;
	public UILabel textLabel;
	public UILabel subtextLabel;
	public UILabel flagLabel;
	public UISprite flagSprite;
	public GameObject subtextBar;

	public void SetUp(ActionLogActionType iconType, PlayerColor playerColor, bool shouldShowSubtext, List<string> subtexts)
	{
		iconSprite.spriteName = IconSpriteNameForIconType(iconType);

		// Vikings is handled first because FlagSpriteNameForPlayerColor has no case for it and
		// would warn.
		if(playerColor == PlayerColor.Vikings)
		{
			flagSprite.spriteName = "lobby_nametag_grey";
			vikingBorderSprite.enabled = true;
		}
		else
		{
			flagSprite.spriteName = FlagSpriteNameForPlayerColor(playerColor);
			vikingBorderSprite.enabled = false;
		}

		// The bar follows the flag alone, whatever the number of subtexts.
		subtextBar.SetActive(shouldShowSubtext);

		int subtextCount = subtexts == null ? 0 : subtexts.Count;
		int subtextHeight = 33;

		UIWidget widget = GetComponent<UIWidget>();
		// Height is added to, not set, so each call grows the widget again. For example, three
		// subtexts add 3 * 33 = 99.
		widget.height += (subtextHeight * subtextCount);

		// With null or no subtexts, subtextLabel keeps whatever text it already had.
		if(subtexts != null && subtexts.Count > 0)
		{
			subtextLabel.text = string.Join("\n", subtexts.ToArray());
		}
	}

	private string IconSpriteNameForIconType(ActionLogActionType type)
	{
        string result = null;

        switch (type)
        {
			case ActionLogActionType.Attack:
				result = "log_icon_battle";
				break;
			case ActionLogActionType.Card:
				result = "log_icon_card";
				break;
			case ActionLogActionType.Chat:
				result = "log_icon_chat";
				break;
			case ActionLogActionType.Tower:
				result = "log_icon_tower";
				break;
			case ActionLogActionType.Vikings:
				result = "log_icon_viking";
				break;
			case ActionLogActionType.Death:
				result = "log_icon_death";
				break;
			case ActionLogActionType.Political:
				result = "log_icon_political";
				break;
			case ActionLogActionType.Bequeath:
				result = "log_icon_bequeath";
				break;
			case ActionLogActionType.Recruit:
				result = "log_icon_recruit";
				break;
			// After the warning, result stays null and becomes the sprite name.
			default:
				LogHelper.LogWarning("did not set activity log case for icon type: " + type);
				break;
        }

		return result;
	}

	private string FlagSpriteNameForPlayerColor(PlayerColor playerColor)
	{
		string result = null;

		switch (playerColor)
		{
			case PlayerColor.Blue:
				result = "lobby_nametag_blue";
				break;
			case PlayerColor.Green:
				result = "lobby_nametag_green";
				break;
			case PlayerColor.Red:
				result = "lobby_nametag_red";
				break;
			case PlayerColor.Yellow:
				result = "lobby_nametag_yellow";
				break;
			// An unmatched colour, Vikings included, returns null after the warning.
			default:
				LogHelper.LogWarning("could not load activity log flag for player color: " + playerColor);
				break;
		}

		return result;
	}
}
