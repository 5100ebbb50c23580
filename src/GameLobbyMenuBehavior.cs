/*
 * Game lobby panel that shows four player rows, action buttons, option icons and a map image, all
 * read from view models supplied by the Delegate. Every tap is forwarded to that Delegate after a
 * button sound. The static factories build the panel from a prefab and attach either an online or
 * an offline lobby controller as both Delegate and DeckSelectionDelegate; only the online one is
 * wired to the chat table and toggle. When the panel appears, it fills its row grid if empty,
 * reloads from Delegate.CurrentViewModel, notifies the Delegate, and sets the logged-in player's
 * status. It sets that status back to InMenus when the panel disappears. The Delegate's type also
 * decides which banner shows and which lobby status is reported.
 */
using System;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;
using System.Collections;

public class GameLobbyMenuBehavior : PanelControllerBehavior, IGameLobbyMenuBehavior, IGameLobbyRowWidgetBehaviorDelegate
{
	public UIButton actionButton;
	public UIButton secondaryButton;
	public UIButton backButton;
	public UIButton bigBackButton;
	public UIButton optionsButton;
	public UIButton readyButton;
	public UI2DSprite mapSprite;
	public UI2DSprite topBigRulesSprite;
	public UI2DSprite topSmallRulesSprite;
	public UI2DSprite topSmallTimerSprite;
	public UI2DSprite topDividerSprite;
	public GameObject cancelGameEnabledContainer;
	public GameObject cancelGameDisabledContainer;
	
	public UIWidget offlineBanner;
	public UIWidget onlineBanner;
	
	public UIWidget optionIconsWidget;
	public UIWidget offlineOptionsWidget;
	public UIWidget onlineOptionsWidget;
	
	public UISprite timerIcon;
	public UISprite rulesIcon;
	public UISprite seriesIcon;
	
	public UILabel heading;
	public UILabel primaryLabel;
	public UILabel secondaryLabel;
	
	public UIGrid rowWidgetGrid;
	
	public Sprite cathedralSprite;
	public Sprite hallSprite;
	public Sprite pubSprite;
	public Sprite towerSprite;
	public Sprite tentSprite;
	
	public Sprite offlineRulesOnSprite;
	public Sprite offlineRulesOffSprite;
	
	public Sprite onlineRulesOnSprite;
	public Sprite onlineRulesOffSprite;
	
	public Sprite onlineTimerOnSprite;
	public Sprite onlineTimerOffSprite;
	
	/// <summary>
	/// Sprite last applied to mapSprite, which ReloadSceneSprite compares against to skip a change
	/// to the same map. During an animated change it is updated only once the fade-out ends.
	/// </summary>
	private Sprite currentSprite;
	
	public GameChatToggleBehavior gameToggleWidget;
	public GameChatTableBehavior gameChatTable;
	
	public IGameLobbyMenuBehaviorDelegate Delegate { get; set; }
	
	public IDeckSelectionDelegate DeckSelectionDelegate { get; set; }
	
	public void DidTapActionButton()
	{
		PlayButtonPressSound();
		Delegate.DidTapActionButton();
	}
	
	public void DidTapCancelButton()
	{
		PlayButtonPressSound();
		Delegate.DidTapCancelButton();
	}

	public override void DidPressAndroidBackButton()
	{
		DidTapBackButton();
	}
	
	public void DidTapBackButton()
	{
		PlayButtonPressSound();
		
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
		
		// Checked after the pop, so this tests the panel now revealed; if it is the deck builder,
		// the camera is put back into deck building mode.
		if (RootBehavior.TopPanelController is DeckBuilderPanelControllerBehavior)
		{
			MainMenuCameraBehavior.Instance.EnterDeckBuildingMode();
		}
	}
	
	public void DidTapOptionsButton()
	{
		PlayButtonPressSound();
		Delegate.DidTapOptionsButton();
	}
	
	public void DidTapReadyButton()
	{
		PlayButtonPressSound();
		Delegate.DidTapReadyButton();
	}
	
	private void StyleLabels()
	{
		heading.ApplyNewLabelStyle(NewLabelStyle.HeaderStyle());
	}
	
	private void StyleButtons()
	{
		secondaryButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		backButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		actionButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		readyButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		bigBackButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		optionsButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}
	
	private void InitializeGrid()
	{
		// Rows are created only when the grid is empty, so appearing again does not add more.
		// ReloadDataForPlayerRow fetches children 0 to 3 by index and relies on these four
		// existing.
		if (rowWidgetGrid.GetChildList().Count == 0)
		{
			for (int i = 0; i < 4; ++i)
			{
				GameLobbyRowWidgetBehavior rowWidget = rowWidgetGrid.AddChildBehaviorWithResourceName<GameLobbyRowWidgetBehavior>("Prefabs/GameLobbyRowWidget");
				// Resets the scale of each new row to one.
				rowWidget.transform.localScale = Vector3.one;
			}
			
			rowWidgetGrid.Reposition();
		}
	}
	
	public void Start()
	{
		StyleLabels();
		StyleButtons();
		
		actionButton.UpdateColor(true);
		
		// Only an OfflineGameLobbyController shows the offline banner; any other Delegate,
		// including none, shows the online one.
		if (Delegate is OfflineGameLobbyController)
		{
			offlineBanner.alpha = 1.0f;
			onlineBanner.alpha = 0.0f;
		}
		else
		{
			offlineBanner.alpha = 0.0f;
			onlineBanner.alpha = 1.0f;
		}
	}
	
	public void SelectDeck(IFiniteDeck deck)
	{
		if (DeckSelectionDelegate != null)
		{
			// Forwards the deck with null as the first argument.
			DeckSelectionDelegate.DidSelectDeck(null, deck);
		}
	}
	
	public override void panelWillAppear(bool animated)
	{
		// The grid must be filled before ReloadData, which looks rows up by index.
		InitializeGrid();
		
		ReloadData(Delegate.CurrentViewModel());
		
		Delegate.PanelWillAppear();

		if (CymeMexSettings.Instance.IsLoggedIn)
		{
			// This initial value is always replaced by one of the two branches below.
			UserStatus userStatus = UserStatus.InLobby;
			if (Delegate is OfflineGameLobbyController)
			{
				userStatus = UserStatus.InBattleAILobby;
			}
			else
			{
				userStatus = UserStatus.InChallengeFriendsLobby;
			}

			//update local and default set of statuses
			OrtusMessengerBehavior.Instance.SetPlayerStatus(userStatus);
		}
	}
	
	public override void panelWillDisappear(bool animated)
	{
		if (CymeMexSettings.Instance.IsLoggedIn)
		{
			OrtusMessengerBehavior.Instance.SetPlayerStatus(UserStatus.InMenus);
		}
	}
#region GameLobby Methods (No Ui stuff)
	/*
	 * This is called everytime we need to refresh the data of the row - for example when the server
	 * tells us something missed or something else changed
	*/
	public void ReloadData(IGameLobbyMenuBehaviorViewModel viewModel)
	{
		// The loop runs over rows 0 to 3, matching the four rows InitializeGrid creates.
		for (int i = 0; i < 4; ++i)
		{
			ReloadDataForPlayerRow(viewModel, i);
		}
		
		// Buttons are reloaded from Delegate.CurrentViewModel(), not from the viewModel argument.
		ReloadButtons(Delegate.CurrentViewModel());
	}
	
	public void ReloadDataForPlayerRow(IGameLobbyMenuBehaviorViewModel viewModel, int row)
	{
		GameLobbyRowWidgetBehavior playerRow = rowWidgetGrid.GetChild(row).GetComponent<GameLobbyRowWidgetBehavior>();
		// Delegate and index are set on every reload, so row taps come back here carrying this row
		// number.
		playerRow.Delegate = this;
		playerRow.PlayerIndex = row;
		
		playerRow.playerNameLabel.text = viewModel.PlayerNameForPlayerRow(row);
		playerRow.playerDeckLabel.text = viewModel.DeckNameForPlayerRow(row);
		playerRow.invitedPlayerNameLabel.text = viewModel.InvitedPlayerNameForPlayerRow(row);
		
		playerRow.deckButton.gameObject.SetActive(viewModel.CanEditDeckForPlayerRow(row));
		// The deck button stays visible when the row may edit its deck. It is only disabled while
		// any deck builder panel is on the stack.
		bool hasDeckBuilder = RootBehavior.PanelControllers.Any(x => x is DeckBuilderPanelControllerBehavior);
		playerRow.deckButton.isEnabled = !hasDeckBuilder;
		
		playerRow.previewButton.gameObject.SetActive(viewModel.CanEditDeckForPlayerRow(row));
		
		bool canChangeAIDifficulty = viewModel.CanChangeAIDifficultyForPlayerRow(row);
		bool shouldShowDifficultyInFlag = viewModel.ShouldShowAIDifficultyInFlagForPlayerRow(row);
		
		playerRow.difficultyButton.gameObject.SetActive(canChangeAIDifficulty);
		playerRow.aiSprite.gameObject.SetActive(shouldShowDifficultyInFlag);
		
		// The difficulty is applied whenever either the button or the flag shows it.
		if (canChangeAIDifficulty || shouldShowDifficultyInFlag)
		{
			playerRow.SetDifficultyMode(viewModel.AIDifficultyForPlayerRow(row));
		}
		
		bool shouldShowInviteButton = viewModel.IsInviteButtonActiveForRow(row);
		playerRow.invitePlayerButton.gameObject.SetActive(shouldShowInviteButton);
		
		bool shouldShowAddAIButton = viewModel.IsAddAIButtonActiveForRow(row);
		playerRow.addAiButton.gameObject.SetActive(shouldShowAddAIButton);
		
		bool shouldShowRemoveButton = viewModel.CanPressRemoveForPlayerRow(row);
		playerRow.removeButton.gameObject.SetActive(shouldShowRemoveButton);
		
		bool shouldShowCheck = viewModel.ShouldShowCheckForPlayerRow(row);
		
		bool isPlayerReady = viewModel.IsPlayerReadyForRow(row);
		playerRow.checkSprite.gameObject.SetActive(shouldShowCheck);
		// A ready player's check is fully opaque, and an unready one is drawn at 0.4 alpha.
		playerRow.checkSprite.alpha = isPlayerReady ? 1.0f : 0.4f;
		
		//SERIES MEDALS
		if (viewModel.ShouldShowSeriesMedalsForPlayerRow(row))
		{
			playerRow.SetSeriesMedals(true, viewModel.SeriesMedalsForPlayerRow(row));
		}
		else
		{
			playerRow.SetSeriesMedals(false, 0);
		}
		
		PlayerColor color = viewModel.PlayerColorForPlayerRow(row);
		playerRow.SetPlayerFlagColor(color);
		// With an unselected colour, the name button's collider is off and the outline is hidden.
		// The background becomes a dark grey tint at 0.14 alpha instead of white at 0.44.
		bool isColorUnselected = (color == PlayerColor.Unselected);
		
		playerRow.flagButton.isEnabled = viewModel.CanEditPlayerColorForRow(row);
		playerRow.nameButton.GetComponent<Collider>().enabled = !isColorUnselected;
		
		playerRow.backgroundTexture.color = isColorUnselected ? OrtusColors.ColorWithHex(0x414141, 0.14f) : new Color(1f, 1f, 1f, 0.44f);
		// The outline takes the player's border colour only when the player is ready; otherwise it
		// is PencilGray.
		playerRow.playerColorOutlineTexture.color = isPlayerReady ? OrtusColors.InGameBorderColorForPlayerColor(color) : OrtusColors.PencilGray;
		playerRow.playerColorOutlineTexture.gameObject.SetActive(!isColorUnselected);
		
		// Lays out the row's button grid again after the buttons above were shown or hidden.
		playerRow.buttonGrid.Reposition();
	}
	
	public void ReloadButtons(IGameLobbyMenuBehaviorViewModel viewModel)
	{
		// The enabled container shows if either cancel or abandon applies. When both apply, the
		// label reads CANCEL GAME.
		bool hasCancelButton = viewModel.IsCancelButtonActive()  || viewModel.IsAbandonButtonActive();
		cancelGameEnabledContainer.SetActive(hasCancelButton);
		cancelGameDisabledContainer.SetActive(!hasCancelButton);
		
		secondaryButton.isEnabled = true;
		
		// If neither applies, secondaryLabel keeps whatever text it had before.
		if (viewModel.IsCancelButtonActive())
		{
			secondaryLabel.text = "CANCEL GAME";
		}
		else if (viewModel.IsAbandonButtonActive())
		{
			secondaryLabel.text = "ABANDON GAME";
		}
		
		actionButton.gameObject.SetActive(viewModel.IsActionButtonActive());
		actionButton.isEnabled = viewModel.IsActionButtonEnabled();
		
		readyButton.gameObject.SetActive(viewModel.IsReadyButtonActive());
		
		primaryLabel.text = viewModel.TextForReadyButton();
		
		optionsButton.gameObject.SetActive(viewModel.IsOptionsButtonActive());
		optionIconsWidget.gameObject.SetActive(viewModel.IsOptionIconsWidgetActive());
		
		if (viewModel.IsOptionIconsWidgetActive())
		{
			// A disabled option icon is dimmed to 0.4 alpha rather than hidden.
			timerIcon.alpha = viewModel.IsTimerIconEnabled() ? 1.0f : 0.4f;
			rulesIcon.alpha = viewModel.IsRulesIconEnabled() ? 1.0f : 0.4f;
			seriesIcon.alpha = viewModel.IsSeriesIconEnabled() ? 1.0f : 0.4f;
		}
		
		// These widgets are hidden by alpha 0 rather than by deactivation. The single widget shows
		// only the rules sprite; the double one shows rules and timer.
		if (viewModel.IsTopSingleOptionsWidgetActive())
		{
			offlineOptionsWidget.alpha = 1.0f;
			
			if (viewModel.IsRulesIconEnabled())
			{
				topBigRulesSprite.sprite2D = offlineRulesOnSprite;
			}
			else
			{
				topBigRulesSprite.sprite2D = offlineRulesOffSprite;
			}
		}
		else
		{
			offlineOptionsWidget.alpha = 0.0f;
		}
		
		if (viewModel.IsTopDoubleOptionsWidgetActive())
		{
			onlineOptionsWidget.alpha = 1.0f;
			
			if (viewModel.IsRulesIconEnabled())
			{
				topSmallRulesSprite.sprite2D = onlineRulesOnSprite;
			}
			else
			{
				topSmallRulesSprite.sprite2D = onlineRulesOffSprite;
			}
			
			if (viewModel.IsTimerIconEnabled())
			{
				topSmallTimerSprite.sprite2D = onlineTimerOnSprite;
			}
			else
			{
				topSmallTimerSprite.sprite2D = onlineTimerOffSprite;
			}
			
			// The divider drops to 0.5 alpha only when both timer and rules are off.
			if (viewModel.IsTimerIconEnabled() || viewModel.IsRulesIconEnabled())
			{
				topDividerSprite.alpha = 1.0f;
			}
			else
			{
				topDividerSprite.alpha = 0.5f;
			}
		}
		else
		{
			onlineOptionsWidget.alpha = 0.0f;
		}
		
		if (viewModel.ShouldShowGameChatToggle())
		{
			// Called with null each time the view model asks for the toggle.
			gameToggleWidget.SetUp(null);
		}
	}
	
	public void ReloadSceneSprite(MatchSceneName scene, bool isImmediate)
	{
		// Cathedral is used for any scene not matched below.
		Sprite newSprite = cathedralSprite;
		if (scene == MatchSceneName.GreatHall)
		{
			newSprite = hallSprite;
		}
		else if (scene == MatchSceneName.Pub)
		{
			newSprite = pubSprite;
		}
		else if (scene == MatchSceneName.WarRoom)
		{
			newSprite = towerSprite;
		}
		else if (scene == MatchSceneName.WarTent)
		{
			newSprite = tentSprite;
		}
		
		// Nothing happens when the chosen sprite is already the current one.
		if (currentSprite != newSprite)
		{
			// The immediate path swaps the sprite and sets full alpha in the same frame, with no
			// fade.
			if (isImmediate)
			{
				currentSprite = newSprite;
				
				mapSprite.sprite2D = newSprite;
				mapSprite.alpha = 1f;
			}
			else
			{
				StartCoroutine(mapAnimation(newSprite));
			}
		}
	}
	
	private IEnumerator mapAnimation(Sprite newSprite)
	{
		// Fades out over 0.5 seconds, swaps the sprite, then fades in over 0.5 seconds. With
		// 0.1-second frames, the fade-out alphas are roughly 1, 0.8, 0.6, 0.4 and 0.2 before the
		// swap.
		float factor = 0f;
		
		while (factor < 0.5f)
		{
			mapSprite.alpha = 1f - (factor / 0.5f);
			
			factor += Time.deltaTime;
			
			yield return null;
		}
		
		mapSprite.sprite2D = newSprite;
		
		currentSprite = newSprite;
		
		factor = 0f;
		
		while (factor < 0.5f)
		{
			mapSprite.alpha = (factor / 0.5f);
			
			factor += Time.deltaTime;
			
			yield return null;
		}
	}
#endregion
	
#region GameLobbyRowWidgetBehaviorDelegate
	/// <summary>
	/// Each row callback forwards the row's PlayerIndex to the Delegate.
	/// </summary>
	public void DidTapPlayerColorButton(GameLobbyRowWidgetBehavior rowBehavior)
	{
		PlayButtonPressSound();
		Delegate.DidTapPlayerColorForPlayerRow(rowBehavior.PlayerIndex);
	}
	
	public void DidTapPlayerNameButton(GameLobbyRowWidgetBehavior rowBehavior)
	{
		PlayButtonPressSound();
		Delegate.DidTapPlayerNameForPlayerRow(rowBehavior.PlayerIndex);
	}
	
	public void DidTapPlayerDeckButton(GameLobbyRowWidgetBehavior rowBehavior)
	{
		PlayButtonPressSound();
		Delegate.DidTapEditDeckForPlayerRow(rowBehavior.PlayerIndex);
	}
	
	public void DidTapDifficultyModeForRow(GameLobbyRowWidgetBehavior rowBehavior, Action<AIDifficultyMode> callback)
	{
		PlayButtonPressSound();
		Delegate.DidTapDifficultyModeForRow(rowBehavior.PlayerIndex, callback);
	}
	
	public void DidTapRemovePlayerForRow(GameLobbyRowWidgetBehavior rowBehavior)
	{
		PlayButtonPressSound();
		Delegate.DidTapRemovePlayerForRow(rowBehavior.PlayerIndex);
	}
	
	/// <summary>
	/// Adding an AI and inviting a player ignore which row was tapped.
	/// </summary>
	public void DidTapAddAIForRow(GameLobbyRowWidgetBehavior rowBehavior)
	{
		PlayButtonPressSound();
		Delegate.DidTapAddAIButton();
	}
	
	public void DidTapInviteButtonForRow(GameLobbyRowWidgetBehavior rowBehavior)
	{
		PlayButtonPressSound();
		Delegate.DidTapInviteButton();
	}
	
	public void DidTapPreviewDeckButton(GameLobbyRowWidgetBehavior rowBehavior)
	{
		PlayButtonPressSound();
		Delegate.DidTapPreviewDeckForPlayerRow(rowBehavior.PlayerIndex);
	}
#endregion
	
	public void DidTapUpgradeButton()
	{
		PlayButtonPressSound();
		Delegate.DidTapUpgradeButton();
	}
	
	/// <summary>
	/// The cast requires the prefab's PanelControllerBehavior to be a GameLobbyMenuBehavior. The
	/// controller gets the match, and the map is shown at once with no fade. The chat table and
	/// toggle are then pointed at the same controller.
	/// </summary>
	public static GameLobbyMenuBehavior CreateOnlineGameLobbyMenu(IRootBehavior rootBehavior, AuthoritativeMatch authoritativeMatch)
	{
		GameObject gameLobbyMenuPanel = NGUIToolsExtras.AddChild(rootBehavior.AttachedObject, "MainMenuPrefabs/GameLobbyMenuPanel");
		GameLobbyMenuBehavior controllerBehavior = (GameLobbyMenuBehavior)gameLobbyMenuPanel.GetComponent<PanelControllerBehavior>();
		
		OnlineGameLobbyController controller = controllerBehavior.gameObject.AddComponent<OnlineGameLobbyController>();
		controllerBehavior.Delegate = controller;
		controllerBehavior.DeckSelectionDelegate = controller;
		controller.ControlledGameLobbyMenuBehavior = controllerBehavior;
		
		controller.AuthMatch = authoritativeMatch;
		controllerBehavior.ReloadSceneSprite(authoritativeMatch.SceneName, true);
		
		//GameChat
		controller.GameChatTable = controllerBehavior.gameChatTable;
		controller.GameChatTable.GameChatDelegate = controller;
		
		controller.GameChatToggle = controllerBehavior.gameToggleWidget;
		controller.GameChatToggle.GameChatDelegate = controller;
		
		return controllerBehavior;
	}
	
	/// <summary>
	/// Builds the same prefab around a new AuthoritativeMatch initialized for offline play. It
	/// wires no chat, so gameChatTable and gameToggleWidget get no delegate here.
	/// </summary>
	public static GameLobbyMenuBehavior CreateOfflineGameLobbyMenu(IRootBehavior rootBehavior)
	{
		GameObject gameLobbyMenuPanel = NGUIToolsExtras.AddChild(rootBehavior.AttachedObject, "MainMenuPrefabs/GameLobbyMenuPanel");
		GameLobbyMenuBehavior controllerBehavior = (GameLobbyMenuBehavior)gameLobbyMenuPanel.GetComponent<PanelControllerBehavior>();
		
		//initialize empty offline match
		OfflineGameLobbyController controller = controllerBehavior.gameObject.AddComponent<OfflineGameLobbyController>();
		
		AuthoritativeMatch match = new AuthoritativeMatch();
		match.InitializeOfflineMatch();
		
		controllerBehavior.Delegate = controller;
		controllerBehavior.DeckSelectionDelegate = controller;
		controller.ControlledGameLobbyMenuBehavior = controllerBehavior;
		
		controller.AuthMatch = match;
		controllerBehavior.ReloadSceneSprite(match.SceneName, true);
		
		return controllerBehavior;
	}
}
