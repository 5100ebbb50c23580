/*
 * Shows the player's saved decks, followed by the playable prebuilt decks, in a table and passes
 * the chosen deck to Delegate. When the panel appears, the base class calls ReloadData, which
 * rebuilds decksToDisplay and makes deckTable ask NumberOfRowsInTable and WidgetCellForRowAtIndex
 * for rows. Each row's press selects its deck through Delegate, and its preview press opens a
 * preview panel. Going back selects the last selected deck, or the default player deck, and then
 * destroys the shared deck builder object.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using UnityEngine;


public class CustomDeckSelectionMenuBehavior : DeckMenuBehavior, IOrtusTableBehaviorDataSource
{
	public IDeckSelectionDelegate Delegate { get; set; }
	public GameObject rowPrefab;
	public OrtusTableBehavior deckTable;
	public UIButton backButton;
	public UIButton deckBuilderButton;
	public UIWidget offlineBanner;
	public UIWidget onlineBanner;
	List<IFiniteDeck> decksToDisplay;

	public void Start()
	{
		SetUpButtons();

		// Only the delegate's runtime type decides the banner: an offline lobby controller shows
		// the offline banner, and any other delegate, null included, shows the online one.
		if (Delegate is OfflineGameLobbyController)
		{
			offlineBanner.alpha = 1f;
			onlineBanner.alpha = 0f;
		}
		else
		{
			offlineBanner.alpha = 0f;
			onlineBanner.alpha = 1f;
		}
	}

	private void SetUpButtons()
	{
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		deckBuilderButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}

	override protected void ReloadData()
	{
		deckTable.DataSource = this;
		decksToDisplay = new List<IFiniteDeck>();
		decksToDisplay.AddRange(DeckIOHelpers.GetAllSavedDecks());
		// Only saved decks are sorted (uploaded first, then newest save date), so prebuilt decks
		// always follow them in factory order.
		decksToDisplay.Sort(deckSort);
		decksToDisplay.AddRange(PrebuiltDeckFactory.GetAllPlayablePrebuiltDecks());
		deckTable.ReloadData(true);
	}

	//+++ DeckListRowWidgetBehavior Event Callbacks +++//
	public int NumberOfRowsInTable(OrtusTableBehavior tableView)
	{
		return decksToDisplay.Count;
	}

	public UIWidget WidgetCellForRowAtIndex(OrtusTableBehavior tableView, int index)
	{
		var deck = decksToDisplay[index];
		// Every call instantiates a new row under this object, and index must fall within
		// decksToDisplay from the last ReloadData.
		var rowGameObject = this.gameObject.AddChild(rowPrefab);
		var rowBehavior = rowGameObject.GetComponent<DeckListRowWidgetBehavior>();
		rowBehavior.SetUpWithDeck(deck, true, true);
		rowBehavior.onPressDelegate = OnDeckPress;
		rowBehavior.onPreviewPressDelegate = OnDeckPreview;
		return rowBehavior.GetComponent<UIWidget>();
	}

	private void OnDeckPress(DeckListRowWidgetBehavior behavior)
	{
		PlayButtonPressSound();
		Delegate.DidSelectDeck(this, behavior.Deck);
	}

	private void OnDeckPreview(DeckListRowWidgetBehavior behavior)
	{
		PlayButtonPressSound();
		DeckPreviewPanelBehavior.ShowDeckPreviewPanel(behavior.Deck);
	}
	//--- DeckListRowWidgetBehavior Event Callbacks ---//

	//+++ PanelController Stuff +++//
	public override void DidPressAndroidBackButton()
	{
		DidTapBackButton();
	}

	public void DidTapBackButton()
	{
		PlayButtonPressSound();
		// Backing out still reports a selection, so the delegate always receives a deck.
		if (CymeMexSettings.Instance.LastSelectedDeck == null)
		{
			Delegate.DidSelectDeck(this, PrebuiltDeckFactory.DefaultPlayerDeck());
		}
		else
		{
			Delegate.DidSelectDeck(this, CymeMexSettings.Instance.LastSelectedDeck);
		}

		DestroyDeckBuilderPrefab();
	}

	public void DidTapDeckBuilderButton()
	{
		PlayButtonPressSound();
		PushPanel("MainMenuPrefabs/DeckBuilderMenuPanel");
	}
	//--- PanelController Stuff ---//
}
