/*
 * Controls the menu panel that hosts the deck builder. On first appearance it finds the scene's
 * deck builder, requires exactly one DeckBuilderBehavior, and wires itself in as that builder's
 * delegate with DeckToEdit as the starting deck. Later appearances reuse the same builder.
 * Appearing slides the builder up from under the table and fades the card sprites in, while
 * disappearing reverses both and deactivates the builder. As delegate it handles exit, save and
 * play, where play saves the deck and then passes it to whichever menu or lobby should receive it.
 */
using UnityEngine;
using CymeMex.Models;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using LitJson;
using CymeMex.Webservice;
using CymeMex.Utilities.Shared;

public class DeckBuilderPanelControllerBehavior : PanelControllerBehavior, IDeckBuilderBehaviorDelegate {
	const float UnitsUnderTable = 3.0f;
	const float AnimationDuration = 0.5f;
	
	GameObject deckBuilderObject;
	DeckBuilderContainer deckBuilderContainer;
	UIPanel cardSpritePanel;
	
	public IFiniteDeck DeckToEdit {
		get;
		set;
	}
	
	public string DeckName {
		get;
		set;
	}
	
	/// <summary>
	/// Matches only the camera's yaw, so the builder faces the same way as the camera while staying
	/// level.
	/// </summary>
	void ShowDeckBuilderAndSetInitialRotation ()
	{
		var camera = MainMenuCameraBehavior.Instance;
		var cameraYRotation = camera.transform.rotation.eulerAngles.y;
		deckBuilderContainer.transform.rotation = Quaternion.Euler (0, cameraYRotation, 0);
		
		deckBuilderContainer.gameObject.SetActive (true);
		deckBuilderObject.SetActive (true);
	}
	
	public override void panelWillAppear (bool animated)
	{
		var go = new GoTweenConfig ();
		
		if (deckBuilderContainer == null) {
			deckBuilderContainer = DeckBuilderContainer.Instance;
			deckBuilderObject = deckBuilderContainer.deckBuilderObject;
			// Starts UnitsUnderTable below the origin, so the later slide to local zero brings it
			// up into view.
			deckBuilderObject.transform.position = new Vector3 (0f, -UnitsUnderTable, 0f);
			ShowDeckBuilderAndSetInitialRotation ();
			
			cardSpritePanel = deckBuilderContainer.cardSpritePanel;
			
			var deckBuilders = deckBuilderObject.GetComponentsInChildren<DeckBuilderBehavior> ();
			if (deckBuilders.Length != 1) {
				throw new System.Exception("DeckBuilderPrefab must contain exactly one GameObject with a " + typeof(DeckBuilderBehavior));
			}
			var deckBuilder = deckBuilders [0];
			deckBuilder.Delegate = this;
			deckBuilder.StartingDeck = DeckToEdit;
			deckBuilder.ShowInstructionsLabel ();
		} else {
			ShowDeckBuilderAndSetInitialRotation ();
			var deckBuilder = deckBuilderObject.GetComponentInChildren<DeckBuilderBehavior> ();
			deckBuilder.ShowInstructionsLabel ();
		}
		
		// Both appearance paths slide the builder to its local origin over AnimationDuration while
		// the sprite panel's alpha tweens to 1.
		var movable = deckBuilderObject.GetComponent<MovableBehavior> ();
		movable.SetLocalPositionAndRotation (new Vector3 (0f, 0f, 0f), movable.transform.localRotation, AnimationDuration);

		go.floatProp ("alpha", 1, false);
		go.setEaseType (GoEaseType.QuadOut);
		Go.to (cardSpritePanel, AnimationDuration, go);
		
		if (CymeMexSettings.Instance.IsLoggedIn) {
			OrtusMessengerBehavior.Instance.SetPlayerStatus (UserStatus.InDeckBuilder);
		}
	}
	
	public override void panelWillDisappear(bool animated)
	{
		var oldPrefab = deckBuilderObject;

		var movable = oldPrefab.GetComponent<MovableBehavior> ();
		// The object is deactivated only when the slide finishes, and it is reused on the next
		// appearance.
		movable.SetLocalPositionAndRotation (new Vector3 (0f, -UnitsUnderTable, 0f), movable.transform.localRotation, AnimationDuration, () => {
			// Don't actually destroy the deck builder for now
			oldPrefab.SetActive(false);
		});
		
		var go = new GoTweenConfig ();
		go.floatProp ("alpha", 0, false);
		go.setEaseType (GoEaseType.QuadOut);
		Go.to (cardSpritePanel, AnimationDuration, go);
		
		if (CymeMexSettings.Instance.IsLoggedIn) {
			OrtusMessengerBehavior.Instance.SetPlayerStatus (UserStatus.InMenus);
		}
		
	}
	public override void panelDidDisappear (bool animated)
	{

	}
	
	public override bool ShouldBlockTouchesToBackground ()
	{
		return false;
	}
	
	/// <summary>
	/// Treats Android back like the exit button, passing no builder.
	/// </summary>
	public override void DidPressAndroidBackButton ()
	{		
		DeckBuilderDidTapExit (null);
	}
	
	#region IDeckBuilderBehaviorDelegate implementation
	
	public void DeckBuilderDidTapExit (DeckBuilderBehavior deckBuilder)
	{
		PlayButtonPressSound ();
		RootBehavior.PopPanelController (PanelControllerTransitionType.Right);
	}
	
	/// <summary>
	/// DeckName, when set, becomes the deck's name; otherwise the name is emptied. The deck becomes
	/// DeckToEdit before the save menu is pushed with it.
	/// </summary>
	public void DeckBuilderDidTapSaveDeck (DeckBuilderBehavior deckBuilder, IFiniteDeck deck)
	{
		PlayButtonPressSound();
		
		if (DeckName == null) {
			deck.Name = string.Empty;
		}
		else {
			deck.Name = DeckName;
		}
		DeckToEdit = deck;
		
		var saveDeckMenuObject = RootBehavior.AttachedObject.AddChild ("MainMenuPrefabs/SaveDeckMenuPanel");
		var saveDeckMenu = saveDeckMenuObject.GetComponent<DeckBuilderSaveDeckMenuBehavior> ();
		saveDeckMenu.DeckToSave = deck;
		
		RootBehavior.PushPanelController (saveDeckMenu, PanelControllerTransitionType.Left);
	}
	
	/// <summary>
	/// A deck not yet uploaded is saved without callbacks and navigation happens at once. An
	/// uploaded deck shows a HUD and navigates only from the save's success or failure callback.
	/// </summary>
	public void DeckBuilderDidTapPlay (DeckBuilderBehavior deckBuilder, IFiniteDeck deck)
	{
		PlayButtonPressSound();
		
		if (!deck.hasBeenUploadedToServer) {
			deck.SaveDeck();
			NavigateViaPlayButton(deck);
		}
		else {
			OrtusProgressHUD.Instance.ShowProgressHUD ("Saving Deck");
			deck.SaveDeck(r => SavePlayDeckSucceed(r,deck), r => SavePlayDeckFailure(r, deck));
		}
	}
	
	void SavePlayDeckSucceed(ORHTTPRequest<JsonData> request, IFiniteDeck deck)
	{
		DeckIOHelpers.SaveDeck (deck);
		OrtusProgressHUD.Instance.HideProgressHUD ();
		NavigateViaPlayButton (deck);
	}
	
	/// <summary>
	/// On failure the deck is marked not uploaded and saved again without callbacks, and play
	/// continues anyway.
	/// </summary>
	void SavePlayDeckFailure(ORHTTPRequest<JsonData> request, IFiniteDeck deck)
	{
		deck.hasBeenUploadedToServer = false;
		deck.SaveDeck ();
		OrtusProgressHUD.Instance.HideProgressHUD ();
		NavigateViaPlayButton (deck);
	}
	
	/// <summary>
	/// Prefers an open matchmaking menu, then an open game lobby. Otherwise, logged-in users with
	/// the upgraded privilege choose opponents with this deck as LastSelectedDeck, and everyone
	/// else gets an offline lobby. The camera returns to normal mode in every case.
	/// </summary>
	void NavigateViaPlayButton(IFiniteDeck deck) {
		if (RootBehavior.PanelControllers.Any(x => x is MatchmakingMenuBehavior)) {
			var matchmakingMenu = (MatchmakingMenuBehavior) RootBehavior.PanelControllers.FirstOrDefault(x => x is MatchmakingMenuBehavior);
			matchmakingMenu.SelectDeck(deck);
		} else if (RootBehavior.PanelControllers.Any (x => x is GameLobbyMenuBehavior)) {
			var gameLobby = (GameLobbyMenuBehavior)RootBehavior.PanelControllers.FirstOrDefault (x => x is GameLobbyMenuBehavior);
			gameLobby.SelectDeck(deck);
		} else if (CymeMexSettings.Instance.IsLoggedIn && CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled) {
			CymeMexSettings.Instance.LastSelectedDeck = deck;
			PushPanel("MainMenuPrefabs/ChooseOpponentsMenuPanel");
		} else {
			var gameLobby = GameLobbyMenuBehavior.CreateOfflineGameLobbyMenu(RootBehavior);
			RootBehavior.PushPanelController(gameLobby, PanelControllerTransitionType.Left);
		}
		MainMenuCameraBehavior.Instance.ReturnToNormalMode();
	}
	#endregion
}
