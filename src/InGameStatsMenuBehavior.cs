/*
 * Back-panel that lists one card widget per card type for a player's deck, with the number of that
 * type shown on each. SetCurrentPlayer sets the header to the deck name in upper case, creates a
 * widget for each entry of orderedCardTypes in order, loads the face sprite for that type and
 * player colour, and sets the count. When the player has no deck, nothing is added. Back and the
 * Android back button both pop the panel and hide the popup menu.
 */
using System.Collections.Generic;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class InGameStatsMenuBehavior : PanelControllerBehavior
{
	public UILabel headerLabel;
	
	public UIButton backButton;
	
	public UIGrid cardGrid;
	
	/// <summary>
	/// Sets the display order of the 15 widgets; as a public field Unity may replace these values
	/// with ones saved in the inspector.
	/// </summary>
	public List<CardType> orderedCardTypes = new List<CardType>{
		CardType.Castle, 
		CardType.Land, 
		CardType.Marketplace,
		CardType.Church, 
		CardType.Cathedral, 
		CardType.Prince, 
		CardType.Vassal,
		CardType.Champion, 
		CardType.Monk, 
		CardType.Mercenary, 
		CardType.Treachery, 
		CardType.Intrigue,
		CardType.Counter,
		CardType.Banquet, 
		CardType.Banner
	};

	public override void DidPressAndroidBackButton()
	{
		DidTapBackButton();
	}

	public void DidTapBackButton()
	{
		PlayButtonPressSound();
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
		MatchControllerBehavior.Instance.HidePopupMenu();
	}

	public void Start()
	{
		StyleContent();
	}

	private void StyleContent()
	{
		headerLabel.ApplyNewLabelStyle(NewLabelStyle.HeaderStyle());
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}

	public void SetCurrentPlayer(PlayerMatchEntry player)
	{
		if (player.Deck != null)
		{
			headerLabel.text = player.Deck.Name.ToUpper();

			foreach(CardType type in orderedCardTypes)
			{
				InGameStatsCardWidgetBehavior card = cardGrid.AddChildBehaviorWithResourceName<InGameStatsCardWidgetBehavior>("MainMenuPrefabs/InGameStatsCardWidget");
				// Resets scale after parenting so each widget keeps its prefab size.
				card.transform.localScale = Vector3.one;	
				card.cardSprite.sprite2D = Resources.Load<Sprite>(CardBehavior.GetFaceFilename(type, player.PlayerColor));
				// Counts the deck's cards whose Type equals this entry.
				card.SetCount(player.Deck.Cards.Count(x => x.Type.Equals(type)));
			}

			// Lays out the grid once after every widget has been added.
			cardGrid.Reposition();
		}
	}
}
