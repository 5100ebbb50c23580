/*
 * Lists saved and prebuilt decks in a sectioned table where the user can edit, copy, create,
 * delete, favorite (upload) and unfavorite decks. ReloadData builds every row widget up front in
 * ConstructWidgetList, so the data source only indexes tableWidgetList, and every change to saved
 * decks ends in ReloadData. Favoriting and cloud deletion show a progress HUD and queue web
 * requests that identify the deck by a GUID made from its name. The saved deck's upload flag
 * changes only in the success callbacks. Deletion takes two steps: the pressed row is kept in
 * behaviorToDelete while the confirmation alert is open.
 */
using System;
using CymeMex.Models.v1;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using LitJson;

public class DeckBuilderMenuBehavior : DeckMenuBehavior, IAlertMenuBehaviorDelegate, IOrtusTableBehaviorDataSource
{
	public GameObject deckRowPrefab;
	public OrtusTableBehavior deckTable;
	public UIButton backButton;
	public UIButton createNewDeckButton;

	/// <summary>
	/// Cap on uploaded decks, enforced in CreateCloudDeck and shown in the favorites header.
	/// </summary>
	private int cloudDecksAllowed = 4;

	private List<IFiniteDeck> decksToDisplay;
	private List<UIWidget> tableWidgetList;
	private DeckListRowWidgetBehavior behaviorToDelete;

	/// <summary>
	/// ConstructWidgetList only clears these lists, so they must exist before the first ReloadData.
	/// </summary>
	public void Awake()
	{
		decksToDisplay = new List<IFiniteDeck>();
		tableWidgetList = new List<UIWidget>();
	}

	public void Start()
	{
		SetUpButtons();
	}

	private void SetUpButtons()
	{
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		createNewDeckButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}

	override protected void ReloadData()
	{
		deckTable.DataSource = this;
		ConstructWidgetList();		
		deckTable.ReloadData(true);
	}

	//+++ Rows in the tableview event callbacks +++//
	void DeleteDeck(IFiniteDeck deck)
	{
		OrtusAnalytics.DeckBuilder("Delete");
		DeckIOHelpers.DeleteDeckWithName(deck.Name);
		ReloadData();
	}

	void CreateCloudDeck(IFiniteDeck deck)
	{
		// decksToDisplay also holds prebuilt decks, and the count includes any of them flagged as
		// uploaded; with four uploaded, a fifth is refused before any request is made.
		if(decksToDisplay.Where(x => x.hasBeenUploadedToServer).Count() >= cloudDecksAllowed)
		{
			AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "You may not have more than four favorited decks.", "OK");
			return;
		}

		var dtoDeck = new DTODeck();
		// The GUID depends only on the deck name, so DeleteCloudDeck recomputes the same value,
		// and a renamed deck gets a different one.
		dtoDeck.GUID = new Guid(HashTools.MD5(deck.Name)).ToString();
		dtoDeck.Content = DeckIOHelpers.SerializedStringForDeck(deck);
		dtoDeck.LastUpdatedDate = DateTime.Now;
		
		
		OrtusProgressHUD.Instance.ShowProgressHUD("Favoriting Deck");
		var createDeckRequest = CymeMex.Webservice.HTTPRequestBuilder.CreateDeck
		(
			dtoDeck,
			CymeMexSettings.Instance.AuthToken,
			(data) => { CreateDeckDidSucceed(data, deck); },
			(data) => { CreateDeckDidFail(data); }
		); 

		InternetCheckerBehavior.Instance.QueueRequest(createDeckRequest);
	}

	private void CreateDeckDidSucceed(CymeMex.Webservice.ORHTTPRequest<JsonData> request, IFiniteDeck deck)
	{
		// The flag is set only after the server accepts the deck, and saving it makes the next
		// ConstructWidgetList list it under favorites.
		deck.hasBeenUploadedToServer = true;
		deck.lastSavedDate = DateTime.Now;
		DeckIOHelpers.SaveDeck(deck);

		ReloadData();
		OrtusProgressHUD.Instance.HideProgressHUD();
	}

	void CreateDeckDidFail(CymeMex.Webservice.ORHTTPRequest<JsonData> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		request.TryHandleFailureWithAlerts();

		//If we're asking for signup, refresh the tableview to get the append changes
		if(InternetCheckerBehavior.Instance.UserAssumedOffline)
		{
			ReloadData();
		}
	}

	void DeleteCloudDeck(IFiniteDeck deck, bool deleteLocal)
	{
		var dtoDeck = new DTODeck();
		dtoDeck.GUID = new Guid(HashTools.MD5(deck.Name)).ToString();
		dtoDeck.Content = DeckIOHelpers.SerializedStringForDeck(deck);
		// Unlike the upload, this sends the deck's stored save date rather than the current time.
		dtoDeck.LastUpdatedDate = deck.lastSavedDate;
		
		
		OrtusProgressHUD.Instance.ShowProgressHUD(deleteLocal ? "Deleting Deck" : "Unfavoriting Deck");
		var deleteDeckRequest = CymeMex.Webservice.HTTPRequestBuilder.DeleteDeck
		(
			dtoDeck,
			CymeMexSettings.Instance.AuthToken,
			(data) => { DeleteDeckDidSucceed(data, deck, deleteLocal); },
			(data) => { DeleteDeckDidFail(data); }
		); 
	
		InternetCheckerBehavior.Instance.QueueRequest(deleteDeckRequest);
	}
	
	private void DeleteDeckDidSucceed(CymeMex.Webservice.ORHTTPRequest<JsonData> request, IFiniteDeck deck, bool deleteLocal)
	{
		// For an unfavorite the local file stays and only the flag is cleared; for a full delete,
		// DeleteDeck removes the file and reloads.
		if(!deleteLocal)
		{
			deck.hasBeenUploadedToServer = false;
			DeckIOHelpers.SaveDeck(deck);
	
			ReloadData();
		}
		else
		{
			DeleteDeck(deck);
		}
		OrtusProgressHUD.Instance.HideProgressHUD();
	}
	
	void DeleteDeckDidFail(CymeMex.Webservice.ORHTTPRequest<JsonData> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();

		// When the user is assumed offline, the failure is handled without alerts.
		if(InternetCheckerBehavior.Instance.UserAssumedOffline)
		{
			request.TryHandleFailureSilently();
		}
		else
		{
			request.TryHandleFailureWithAlerts();
		}
	}

	// +++ DeckListRowWidgetBehavior delegate methods +++ //
	void OnDeckPress(DeckListRowWidgetBehavior behavior)
	{
		PlayButtonPressSound();
		OrtusAnalytics.DeckBuilder("Edit");
		SetUpDeckBuilderWithDeck(behavior.Deck);
	}

	void OnDeckFavorite(DeckListRowWidgetBehavior behavior)
	{
		PlayButtonPressSound();
		// The favorite button toggles between uploading and unfavoriting, depending on the deck's
		// current flag.
		if(!behavior.Deck.hasBeenUploadedToServer)
		{
			CreateCloudDeck(behavior.Deck);
			// The deck becomes LastSelectedDeck as soon as the upload is queued, before it
			// succeeds.
			CymeMexSettings.Instance.LastSelectedDeck = behavior.Deck;
		}
		else
		{
			DeleteCloudDeck(behavior.Deck, false);
		}
	}

	void OnDeckPreview(DeckListRowWidgetBehavior behavior)
	{
		PlayButtonPressSound();
		DeckPreviewPanelBehavior.ShowDeckPreviewPanel(behavior.Deck);
	}

	void OnDeckDelete(DeckListRowWidgetBehavior behavior)
	{
		PlayButtonPressSound();
		// Kept until the alert closes: WillDismissAlertWithButtonIndex reads it, and
		// DidDismissAlertWithButtonIndex clears it.
		this.behaviorToDelete = behavior;
		AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "Are you sure you want to delete this deck?", "CANCEL", "DELETE", this);
	}
	// --- DeckListRowWidgetBehavior delegate methods --- //

	//+++ PanelController Stuff +++//
	public override void DidPressAndroidBackButton()
	{
		DidTapBack();
	}

	public void DidTapBack()
	{
		PlayButtonPressSound();

		// The shared deck builder object is destroyed and the camera reset only if no deck builder
		// panel controller is among RootBehavior.PanelControllers.
		bool hasDeckBuilderLoaded = RootBehavior.PanelControllers.Any (x => x is DeckBuilderPanelControllerBehavior);
		
		if(!hasDeckBuilderLoaded)
		{
			DestroyDeckBuilderPrefab();
			MainMenuCameraBehavior.Instance.ReturnToNormalMode();
		}

		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}

	public void DidTapCreateDeck()
	{
		PlayButtonPressSound();
		OrtusAnalytics.DeckBuilder("Create");
		SetUpDeckBuilderWithDeck(null);
	}

	void SetUpDeckBuilderWithDeck(IFiniteDeck deck)
	{
		var deckBuilderHolder = new GameObject();
		deckBuilderHolder.name = "DeckBuilderMenuPanel";		
		var deckBuilderBehavior = deckBuilderHolder.AddComponent<DeckBuilderPanelControllerBehavior>();

		if(deck != null)
		{
			deckBuilderBehavior.DeckToEdit = deck;

			// Saved decks are edited under their own name, but prebuilt decks are copied: a name
			// like "Fire & Ice" becomes "Fire and Ice Copy" before it is passed to
			// NextAvailableDeckName.
			if(deck.PrebuiltType == PrebuiltDeckType.NotPrebuilt)
			{
				deckBuilderBehavior.DeckName = deck.Name;				
			}
			else //We're copying a deck, so we need to duplicate the name
			{
				string cleanedName = deck.Name;
				cleanedName = cleanedName.Replace("&", "and");
				cleanedName = cleanedName + " Copy";
				deckBuilderBehavior.DeckName = DeckIOHelpers.NextAvailableDeckName(cleanedName);
			}
		}
		else
		{
			//Start a new deck
			deckBuilderBehavior.DeckName = DeckIOHelpers.NextAvailableDeckName(String.Empty);
		}

		RootBehavior.PushPanelController(deckBuilderBehavior, PanelControllerTransitionType.Left);
	}
	//--- PanelController Stuff ---//

	//+++ Cell creation methods +++//
	UIWidget CreateHeaderRow(string header)
	{
		HeaderListRowWidgetBehavior headerRow = this.AddChildBehaviorWithResourceName<HeaderListRowWidgetBehavior>("MainMenuPrefabs/HeaderListRowWidget");
		headerRow.transform.localScale = Vector3.one;
		headerRow.Header = header;
		return headerRow.GetComponent<UIWidget>();
	}
	UIWidget CreateDeckRow(IFiniteDeck deck)
	{
		DeckListRowWidgetBehavior deckRow = null;

		// Both branches instantiate the same row prefab.
		if(deck.PrebuiltType == PrebuiltDeckType.NotPrebuilt)
		{
			var deckRowGameObject = this.gameObject.AddChild(deckRowPrefab);
			deckRow = deckRowGameObject.GetComponent<DeckListRowWidgetBehavior>();
		}
		else
		{
			var deckRowGameObject = this.gameObject.AddChild(deckRowPrefab);
			deckRow = deckRowGameObject.GetComponent<DeckListRowWidgetBehavior>();
		}

		// Cloud actions count as unavailable when the user is not logged in, lacks the upgraded
		// privilege, or is assumed offline.
		var isCloudUnavailable = !CymeMexSettings.Instance.IsLoggedIn || !CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled || InternetCheckerBehavior.Instance.UserAssumedOffline;
		deckRow.SetUpWithDeck(deck, false, isCloudUnavailable);
		deckRow.onPressDelegate = OnDeckPress;
		deckRow.onPreviewPressDelegate = OnDeckPreview;
		deckRow.onDeletePressDelegate = OnDeckDelete;
		deckRow.onFavoritePressDelegate = OnDeckFavorite;
		return deckRow.GetComponent<UIWidget>();
	}
	//--- Cell creation methods ---//

	void ConstructWidgetList()
	{
		// decksToDisplay holds decks, not rows, so once header rows are added its indices no
		// longer line up with table indices.
		tableWidgetList.Clear();
		decksToDisplay.Clear();

		var localDecks = new List<IFiniteDeck>();
		localDecks.AddRange(DeckIOHelpers.GetAllSavedDecks());
		localDecks.Sort(deckSort);
		decksToDisplay.AddRange(localDecks);

		//Add decks only if there exists some...
		if (localDecks.Count > 0)
		{
			//Cloud decks
			var favCount = localDecks.Where(x => x.hasBeenUploadedToServer).Count();

			if(favCount > 0)
			{
				// For example, two uploaded decks give the header "FAVORITES 2/4".
				tableWidgetList.Add(CreateHeaderRow("FAVORITES " + favCount + "/" + cloudDecksAllowed));
			}

			foreach(var deck in localDecks.Where(x => x.hasBeenUploadedToServer))
			{
				tableWidgetList.Add(CreateDeckRow(deck));
			}

			//Custom decks
			if (localDecks.Any(x => !x.hasBeenUploadedToServer))
			{
				tableWidgetList.Add(CreateHeaderRow("CUSTOM DECKS"));
			}
			foreach(var deck in localDecks.Where(x => !x.hasBeenUploadedToServer))
			{
				tableWidgetList.Add(CreateDeckRow(deck));
			}

			//Prebuilt decks 'seperator'
			tableWidgetList.Add(CreateHeaderRow("PREBUILT DECKS"));
		}

		var allPlayablePreBuiltDecks = PrebuiltDeckFactory.GetAllPlayablePrebuiltDecks();
		decksToDisplay.AddRange(allPlayablePreBuiltDecks);

		foreach(var deck in allPlayablePreBuiltDecks)
		{
			tableWidgetList.Add(CreateDeckRow(deck));
		}
	}

	//+++ OrtusTableBehaviorDataSource +++//
	public int NumberOfRowsInTable(OrtusTableBehavior tableView)
	{
		// The count includes header rows as well as deck rows.
		return tableWidgetList.Count;
	}

	public UIWidget WidgetCellForRowAtIndex(OrtusTableBehavior tableView, int index)
	{
		return tableWidgetList[index];
	}
	//--- OrtusTableBehaviorDataSource ---//

	public override void panelWillAppear(bool animated)
	{
		base.panelWillAppear(animated);

		// The base call runs first; it reloads the data or starts a cloud sync and creates the
		// deck builder object if it is missing.
		MainMenuCameraBehavior.Instance.EnterDeckBuildingMode();
	}

	//+++ AlertMenuBehaviorDelegate Methods ++//
	public void DidClickButtonAtIndex(AlertMenuBehavior alertBehavior, int index)
	{

	}
	
	public void WillPresentAlert(AlertMenuBehavior alertBehavior)
	{

	}
	
	public void DidPresentAlert(AlertMenuBehavior alertBehavior)
	{

	}
	
	public void WillDismissAlertWithButtonIndex(AlertMenuBehavior alertBehavior, int index)
	{
		// Index 1 matches the second label passed, DELETE. An uploaded deck is removed from the
		// server first, and its local file is deleted only when that request succeeds.
		if(index == 1)
		{
			if(this.behaviorToDelete.Deck.hasBeenUploadedToServer)
			{
				DeleteCloudDeck(this.behaviorToDelete.Deck, true);
			}
			else
			{
				DeleteDeck(this.behaviorToDelete.Deck);
			}
		}
	}

	public void DidDismissAlertWithButtonIndex(AlertMenuBehavior alertBehavior, int index)
	{
		// Cleared after every dismissal, whichever button was pressed.
		this.behaviorToDelete = null;
	}
	//-- AlertMenuBehaviorDelegate Methods --//
}
