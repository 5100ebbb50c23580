/*
 * Drives one row of the game lobby. Awake applies shared label and button styles, and setter
 * methods fill the row with a player's flag color, AI difficulty and series medals. Each tap
 * handler passes this row to Delegate, which decides what changes. The difficulty tap is the only
 * round trip: the button is disabled, and the delegate's callback re-enables it and shows the
 * returned mode.
 */
using System;
using UnityEngine;
using CymeMex.Models.v1;

public class GameLobbyRowWidgetBehavior : MonoBehaviour
{
	public UIEventTrigger nameButton;
	public UIButton deckButton, previewButton, difficultyButton, removeButton, addAiButton, invitePlayerButton, flagButton, upgradeButton;
	public UIGrid buttonGrid;
	public AIDifficultyButtonBehavior aiDifficultyButtonBehavior;
	public UISprite flagSprite, bannerSprite, difficultySprite, checkSprite, aiSprite;
	public UILabel playerNameLabel, playerDeckLabel, difficultyLabel, invitedPlayerNameLabel;
	public UITexture backgroundTexture, playerColorOutlineTexture;
	public UIWidget upgradeWidget, seriesWidget;
	public UI2DSprite[]seriesMedals;
	public Sprite seriesMedalFilled, seriesMedalEmpty;

	/// <summary>
	/// Deck label widths in pixels. The long width is used while series medals are hidden, and the
	/// short one leaves room for the medal widget.
	/// </summary>
	private int deckLabelLongLength = 260;
	private int deckLabelShortLength = 192;

	public int PlayerIndex
	{
		get;
		set;
	}

	/// <summary>
	/// Receives every tap. It has to be assigned before the first tap arrives, because the handlers
	/// call it without a null check.
	/// </summary>
	public IGameLobbyRowWidgetBehaviorDelegate Delegate
	{
		get;
		set;
	}


	private void StyleLabels()
	{
		playerNameLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
		playerNameLabel.color = Color.white;
		invitedPlayerNameLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
		playerDeckLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
		difficultyLabel.ApplyNewLabelStyle(NewLabelStyle.SmallButtonLabelStyle());
	}

	private void StyleButtons()
	{
		addAiButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		invitePlayerButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		deckButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		previewButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		removeButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		difficultyButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		upgradeButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}

	public void Awake()
	{
		StyleLabels();		
		StyleButtons();
	}

	/// <summary>
	/// Maps a color to two atlas sprite names, one for the flag and one for the name-tag banner.
	/// Any color not listed, such as Unselected, sets only the grey flag name; the banner name is
	/// left as initialized.
	/// </summary>
	public void SetPlayerFlagColor(PlayerColor color)
	{
		string flagSpriteName = string.Empty;
		string nameTagSpriteName = string.Empty;

		switch(color)
		{
			case PlayerColor.Green:
				flagSpriteName = "lobby_flag_green";
				nameTagSpriteName = "lobby_nametag_green";
			break;
			case PlayerColor.Red:
				flagSpriteName = "lobby_flag_red";
				nameTagSpriteName = "lobby_nametag_red";
			break;			
			case PlayerColor.Yellow:
				flagSpriteName = "lobby_flag_yellow";
				nameTagSpriteName = "lobby_nametag_yellow";
			break;			
			case PlayerColor.Blue:
				flagSpriteName = "lobby_flag_blue";
				nameTagSpriteName = "lobby_nametag_blue";
			break;
			default:
				flagSpriteName = "lobby_flag_grey";
			break;
		}

		flagSprite.spriteName = flagSpriteName;
		bannerSprite.spriteName = nameTagSpriteName;
	}

	/// <summary>
	/// Keeps the AI icon sprite and the difficulty button in step by passing the same mode to both.
	/// </summary>
	public void SetDifficultyMode(AIDifficultyMode mode)
	{
		aiSprite.SetSpriteForDifficultyMode(mode, true);
		aiDifficultyButtonBehavior.SetDifficultyMode(mode);
	}

	/// <summary>
	/// Switches the row between its normal contents and the upgrade prompt. Every normal control
	/// gets the opposite of isActive, and the upgrade widget gets isActive.
	/// </summary>
	private void SetUpgradeActive(bool isActive)
	{
		addAiButton.gameObject.SetActive(!isActive);
		invitePlayerButton.gameObject.SetActive(!isActive);
		deckButton.gameObject.SetActive(!isActive);
		previewButton.gameObject.SetActive(!isActive);
		removeButton.gameObject.SetActive(!isActive);
		difficultyButton.gameObject.SetActive(!isActive);
		playerNameLabel.gameObject.SetActive(!isActive);
		invitedPlayerNameLabel.gameObject.SetActive(!isActive);
		playerDeckLabel.gameObject.SetActive(!isActive);
		difficultyLabel.gameObject.SetActive(!isActive);
		flagSprite.gameObject.SetActive(!isActive);
		bannerSprite.gameObject.SetActive(!isActive);
		playerColorOutlineTexture.gameObject.SetActive(!isActive);
		seriesWidget.gameObject.SetActive(!isActive);
		backgroundTexture.color = new Color(1, 1, 1, .44f);
		upgradeWidget.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Medal i is filled when i is less than wins. With three medals and wins = 2, the first two
	/// are filled and the last is empty. Wins of zero or less leave all empty, and wins above the
	/// count fill all. Hiding sets alpha rather than deactivating the widget, and the deck label is
	/// widened back to the long length.
	/// </summary>
	public void SetSeriesMedals(bool showMedals, int wins = 0)
	{
		if(showMedals)
		{
			playerDeckLabel.width = deckLabelShortLength;
			seriesWidget.alpha = 1;

			for (int i = 0; i < seriesMedals.Length; i++)
			{
				if(i < wins)
				{
					seriesMedals[i].sprite2D = seriesMedalFilled;
				}
				else{
					seriesMedals[i].sprite2D = seriesMedalEmpty;
				}
			}
		}
		else{
			playerDeckLabel.width = deckLabelLongLength;
			seriesWidget.alpha = 0;
		}
	}

	/// <summary>
	/// Callback target for the difficulty tap. It restores the button from the Disabled state set
	/// in DidTapDifficultyModeButton and then shows the new mode.
	/// </summary>
	void ToggleDifficultyButton(AIDifficultyMode difficultyMode)
	{
		difficultyButton.SetState(UIButtonColor.State.Normal, true);
		SetDifficultyMode(difficultyMode);
	}

	public void DidTapPlayerColorButton()
	{
		Delegate.DidTapPlayerColorButton(this);
	}

	public void DidTapPlayerNameButton()
	{
		Delegate.DidTapPlayerNameButton(this);
	}

	public void DidTapPlayerDeckButton()
	{
		Delegate.DidTapPlayerDeckButton(this);
	}

	/// <summary>
	/// Disabling first stops repeated taps until the delegate answers. If the delegate never
	/// invokes the callback, the button stays disabled.
	/// </summary>
	public void DidTapDifficultyModeButton()
	{
		difficultyButton.SetState(UIButtonColor.State.Disabled, true);

		Delegate.DidTapDifficultyModeForRow(this, (mode) => {
			ToggleDifficultyButton(mode);
		});
	}

	public void DidTapAddAIButton()
	{
		Delegate.DidTapAddAIForRow(this);
	}

	public void DidTapRemoveAIButton()
	{
		Delegate.DidTapRemovePlayerForRow(this);
	}

	public void DidTapInvitePlayerButton()
	{
		Delegate.DidTapInviteButtonForRow(this);
	}
	
	public void DidTapPreviewDeckButton()
	{
		Delegate.DidTapPreviewDeckButton(this);
	}

	/// <summary>
	/// Unlike the other handlers, this one passes no row to the delegate.
	/// </summary>
	public void DidTapUpgradeButton()
	{
		Delegate.DidTapUpgradeButton();
	}
}
