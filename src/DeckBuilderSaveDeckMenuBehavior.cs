/*
 * Shows every saved deck in a table and lets the player name and save the deck in DeckToSave.
 * Start makes this object the table's data source and fills the name field from DeckToSave. It
 * hooks the field's changes to the Save button's enabled state and to its Save/Overwrite label.
 * Tapping a row copies that deck's name into the field. Saving under a name already in use first
 * asks for confirmation. If the stored deck of that name was uploaded, the save goes through the
 * server with a progress HUD; otherwise it is saved directly. Each completed path pops back to
 * DeckBuilderMenuBehavior.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Webservice;
using LitJson;

public class DeckBuilderSaveDeckMenuBehavior : DeckMenuBehavior, IOrtusTableBehaviorDataSource
{
	public GameObject rowPrefab;
	
	public OrtusTableBehavior deckTable;
	
	public UIButton backButton;
	public UIButton saveButton;
	
	public UIInput deckNameInput;
	public UILabel deckNameLabel;
	
	private List<IFiniteDeck> decksToDisplay;
	
	public IFiniteDeck DeckToSave {get;set;}
	
	public void Start () 
	{	
		StyleButtons();
		SetUpTable();
		SetUpTextField();
		StyleLabels();
		AddInputDelegates();
		UpdateSaveButtonIsEnabled();
		
		// The onChange delegates are added only after SetUpTextField has written the initial name,
		// so the button's enabled state and label are set here explicitly for that starting value.
		RenameSaveButton();
	}
	
	private void AddInputDelegates ()
	{
		deckNameInput.onChange.Add (new EventDelegate(UpdateSaveButtonIsEnabled));
	}

	private void StyleButtons ()
	{	
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		saveButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}
	
	private void StyleLabels ()
	{
		deckNameLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
	}
	
	private void SetUpTable ()
	{
		deckTable.DataSource = this;
		
		decksToDisplay = DeckIOHelpers.GetAllSavedDecks();
		
		decksToDisplay.Sort(deckSort);
		
		deckTable.ReloadData(true);
	}
	
	public void RenameSaveButton()
	{
		// The trimmed text is checked, so "  Red " is looked up as "Red", the same name
		// DidTapSaveButton stores.
		if (DeckIOHelpers.DeckExists(deckNameInput.value.Trim()))
		{
			saveButton.transform.GetComponentInChildren<UILabel>().text = "Overwrite";
		}
		else
		{
			saveButton.transform.GetComponentInChildren<UILabel>().text = "Save";
		}
	}
	
	/// <summary>
	/// Used as the input's onValidate hook; returning '\0' makes the input drop the typed
	/// character.
	/// </summary>
	public char ValidateChar(string text, int charIndex, char addedChar)
	{
		// A through Z, a through z, 0 through 9 and space
		// should be the only allowable characters
		
		if (addedChar >= 'A' && addedChar <= 'Z')
			return addedChar;
		else if (addedChar >= 'a' && addedChar <= 'z')
			return addedChar;
		else if (addedChar >= '0' && addedChar <= '9')
			return addedChar;
		else if (addedChar == ' ')
			return addedChar;
		else
			return '\0';
	}
	
	private void SetUpTextField (){
		deckNameInput.value = DeckToSave.Name;
		
		deckNameInput.ApplyNewInputStyle(NewInputStyle.DefaultInputStyle());
		
		deckNameInput.onChange.Add(new EventDelegate(RenameSaveButton));
		
		deckNameInput.onValidate = ValidateChar;
		
		// Only an empty or all-space name focuses the field, so the player can start typing at
		// once.
		if (string.IsNullOrEmpty(deckNameInput.value.Trim())){
			deckNameInput.isSelected = true;
		}
	}
	
	
	private void UpdateSaveButtonIsEnabled ()
	{
		string name = deckNameInput.value.Trim();
		
		// A name of only spaces trims to "" and keeps Save disabled.
		saveButton.isEnabled = !string.IsNullOrEmpty(name);
	}
	
	public int NumberOfRowsInTable (OrtusTableBehavior tableView)
	{
		return decksToDisplay.Count;
	}
	
	public UIWidget WidgetCellForRowAtIndex (OrtusTableBehavior tableView, int index)
	{
		IFiniteDeck deck = decksToDisplay[index];
		// Each row is created as a child of this menu, with the delete and favorite controls
		// turned off.
		GameObject rowObject = NGUITools.AddChild(gameObject, rowPrefab);
		DeckListRowWidgetBehavior row = rowObject.GetComponent<DeckListRowWidgetBehavior>();
		row.SetUpWithDeck(deck, true, true);

		row.onPressDelegate = OnDeckClick;
		row.onPreviewPressDelegate = OnDeckPreview;
		
		return row.GetComponent<UIWidget>();
	}
	
	private void OnDeckClick(DeckListRowWidgetBehavior behavior)
	{
		PlayButtonPressSound();
		deckNameInput.value = behavior.Deck.Name;
	}
	
	private void OnDeckPreview(DeckListRowWidgetBehavior behavior)
	{
		PlayButtonPressSound();
		DeckPreviewPanelBehavior.ShowDeckPreviewPanel(behavior.Deck);
	}
	
	override public void DidPressAndroidBackButton ()
	{
		DidTapCancelButton();
	}
	
	public void DidTapCancelButton ()
	{
		PlayButtonPressSound();
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}
	
	public void DidTapSaveButton ()
	{
		PlayButtonPressSound();
		
		// Guards against an empty name even though the button is normally disabled then.
		if (String.IsNullOrEmpty(deckNameInput.value.Trim())) {
			return;
		}
		
		deckNameInput.isSelected = false;
		
		DeckToSave.Name = deckNameInput.value.Trim();
		// Name and date are written to DeckToSave before the overwrite prompt, so they stay
		// changed even if the player cancels.
		DeckToSave.lastSavedDate = DateTime.Now;
		
		if (DeckIOHelpers.DeckExists(DeckToSave.Name)) {
			AlertMenuEvents events = new AlertMenuEvents();
			
			events.DidDismissWithIndex += delegate(AlertMenuBehavior behavior, int index) {
				// Only index 1 saves; the buttons are passed as CANCEL then OK, so this is the OK
				// choice.
				if (index == 1) {
					// The upload flag is read from the stored deck with this name, not from
					// DeckToSave.
					if (DeckIOHelpers.GetDeckWithName(DeckToSave.Name).hasBeenUploadedToServer) {
						SaveCloudDeck();
					} else {
						SaveDeck();
					}
					
					OrtusAnalytics.DeckBuilder("Overwrite");
				}
			};
			
			AlertRootBehavior.Instance.PresentAlertPanel("NOTICE",
				"Are you sure you want to overwrite this deck?",
				"CANCEL",
				"OK", events);
		}
		
		else {
			SaveDeck();
			OrtusAnalytics.DeckBuilder("Save");
		}
	}
	
	private void SaveDeck ()
	{
		DeckToSave.SaveDeck();
	
		RootBehavior.PopToPanel(typeof(DeckBuilderMenuBehavior), PanelControllerTransitionType.Right);
	}
	
	private void SaveCloudDeck ()
	{
		OrtusProgressHUD.Instance.ShowProgressHUD("Saving Deck");
		
		// The flag is set before the request, so the saved copy carries it; CreateDeckDidFail
		// clears it again.
		DeckToSave.hasBeenUploadedToServer = true;
		
		DeckToSave.SaveDeck(CreateDeckDidSucceed, CreateDeckDidFail);
	}
	
	private void CreateDeckDidSucceed(ORHTTPRequest<JsonData> request)
	{
		// After the server accepts the deck, it is also written locally.
		DeckIOHelpers.SaveDeck(DeckToSave);
		
		OrtusProgressHUD.Instance.HideProgressHUD();
		
		RootBehavior.PopToPanel(typeof(DeckBuilderMenuBehavior), PanelControllerTransitionType.Right);
	}
	
	private void CreateDeckDidFail(ORHTTPRequest<JsonData> request)
	{
		// On failure the deck is still saved locally, now marked as not uploaded, and the menu
		// still closes.
		DeckToSave.hasBeenUploadedToServer = false;
		
		DeckIOHelpers.SaveDeck(DeckToSave);
		
		OrtusProgressHUD.Instance.HideProgressHUD();
		
		// The error is handled quietly when the player is taken to be offline, and with alerts
		// otherwise.
		if (InternetCheckerBehavior.Instance.UserAssumedOffline) {
			request.TryHandleFailureSilently();
		} else {
			request.TryHandleFailureWithAlerts();
		}
		
		RootBehavior.PopToPanel(typeof(DeckBuilderMenuBehavior), PanelControllerTransitionType.Right);
	}
}
