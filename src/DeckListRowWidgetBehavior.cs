/*
 * Displays one deck as a table row: its name, a prebuilt, custom or favorite flag, a colored
 * border, and favorite, preview and delete buttons. SetUpWithDeck must run before Start, because
 * Start throws when Deck is unset and reads Deck.Name for the label. Each button press is
 * forwarded to a delegate set by the owning menu and is ignored when that delegate is null.
 */
using UnityEngine;
using System;

using CymeMex.Models.v1;


public class DeckListRowWidgetBehavior : BaseTableRowWidgetBehavior
{
	public UILabel deckTitleLabel;
	public UIWidget favoriteWidget;
	
	public UITexture coloredBorder;
	
	public UIGrid buttonGrid;
	public UIButton favoriteButton;
	public UIButton previewButton;
	public UIButton deleteButton;
	
	public UISprite favoriteOn;
	public UISprite favoriteOff;
	
	public UISprite prebuiltFlag;
	public UISprite customFlag;
	public UISprite favoriteFlag;
	
	/// <summary>
	/// All four delegate types share one signature and receive the pressed row, so a handler can
	/// read its Deck.
	/// </summary>
	public delegate void OnPress(DeckListRowWidgetBehavior rowWidget);
	public delegate void OnEditPress(DeckListRowWidgetBehavior rowWidget);
	public delegate void OnPreviewPress(DeckListRowWidgetBehavior rowWidget);
	public delegate void OnDeletePress(DeckListRowWidgetBehavior rowWidget);
	
	public OnPress onPressDelegate;
	/// <summary>
	/// The favorite delegate uses the OnEditPress type.
	/// </summary>
	public OnEditPress onFavoritePressDelegate;
	public OnPreviewPress onPreviewPressDelegate;
	public OnDeletePress onDeletePressDelegate;
	
	public IFiniteDeck Deck {get;set;}
	
	public void Start ()
	{	
		if (Deck == null)
		{
			throw new Exception("trying to show deck information in a table row when the deck is not set");
		}
		
		StyleLabel();
		StyleButtons();
	}
	
	public void SetUpWithDeck (IFiniteDeck deck, bool disableDelete, bool disableFavorite)
	{
		Deck = deck;
		
		// Delete is removed by deactivation, while favorite is hidden only by setting its alpha to
		// 0.
		if (disableDelete){
			deleteButton.gameObject.SetActive(false);
		}
		
		if (disableFavorite){
			favoriteWidget.alpha = 0f;
		}
		
		if (deck.PrebuiltType == PrebuiltDeckType.NotPrebuilt) {
			
			// An uploaded custom deck shows the favorite flag, with the "on" sprite lit.
			if (deck.hasBeenUploadedToServer) {
			 	favoriteFlag.alpha = 1f;
				favoriteOn.alpha = 1f;
				favoriteOff.alpha = 0f;
				coloredBorder.color = OrtusColors.DeckMenuFavorite;
			}
			else {
				customFlag.alpha = 1f;
				coloredBorder.color = OrtusColors.DeckMenuCustom;
			}
		}
		else {	
			// Highlight Prebuilt Flag. Cannot show favorite button. Cannot show delete button.
			
			prebuiltFlag.alpha = 1f;
			// Prebuilt decks always hide favorite and delete, whatever the arguments asked for.
			favoriteWidget.alpha = 0f;
			deleteButton.gameObject.SetActive(false);
			
			coloredBorder.color = OrtusColors.DeckMenuPrebuilt;
		}
		
		// Repositions the grid so the remaining buttons close the gap left by any deactivated one.
		buttonGrid.Reposition();
	}
	
	private void StyleLabel ()
	{	
		// The title is set in Start, so replacing Deck after Start does not refresh it.
		deckTitleLabel.text = Deck.Name;
		
		deckTitleLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
	}
	
	private void StyleButtons() 
	{
		favoriteButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		previewButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		deleteButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}
	
	public void DeckRowPressed () {
		if (onPressDelegate != null) {
			onPressDelegate(this);
		}
	}
	
	public void FavoriteButtonPressed () {
		if (onFavoritePressDelegate != null) {
			onFavoritePressDelegate(this);
		}
	}
	
	public void PreviewButtonPressed () {
		if (onPreviewPressDelegate != null) {
			onPreviewPressDelegate(this);
		}
	}
	
	public void DeleteButtonPressed () {
		if (onDeletePressDelegate != null) {
			onDeletePressDelegate(this);
		}
	}
}
