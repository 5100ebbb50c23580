/*
 * Runs the online multiplayer lobby screen: it polls the server for the match, keeps AuthMatch
 * current, and turns lobby menu taps into network requests. Update polls every three seconds, but
 * only while no poll or user request is outstanding. Each response that replaces the match goes
 * through FinishRefreshingMatch, which leaves the lobby if the local player was removed or the
 * match cancelled, loads the game once it is in progress, and otherwise redraws the menu. The
 * continueRefreshing flag stops late callbacks from acting after the lobby is left, destroyed or
 * started. Chat arrives through a webservice component added in Start and is checked against the
 * local database to choose sounds and badges.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using CymeMex.Client.Database.Managers;
using CymeMex.Models;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;
using UnityEngine;

public class OnlineGameLobbyController : MonoBehaviour, IAlertMenuBehaviorDelegate, IDeckSelectionDelegate, IGameChatDelegate, IGameLobbyMenuBehaviorDelegate, IUpgradeFlowDelegate
{
    /// <summary>
    /// Seconds between automatic match polls; Update reloads the countdown with this value after
    /// each poll it starts.
    /// </summary>
    private const float RefreshThreshold = 3f;
    /// <summary>
    /// Records which confirmation alert is open, so the shared alert-dismiss callback knows which
    /// request the OK button should send.
    /// </summary>
    enum AlertState { None, AskToCancelGame, AskToLeaveGame };

    AlertState alertState;

    public List<MatchMessage> GameChatMessages { get; set; }
    public GameChatTableBehavior GameChatTable { get; set; }
    public GameChatWebserviceBehavior GameChatWebservice { get; set; }
    public GameChatToggleBehavior GameChatToggle { get; set; }

    public FriendListSet CachedFriendListSet
    {
        get { return FriendsListBehavior.Instance.CachedFriendListSet; }
    }

    /// <summary>
    /// True while a user-triggered request (cancel, leave, start, color, deck, AI or player
    /// changes) is outstanding; Update skips polling meanwhile so a poll response cannot overwrite
    /// the match mid-change.
    /// </summary>
    private bool isWaitingForNetworkController = false;
    /// <summary>
    /// True from the moment a poll is sent until its callback runs, so at most one poll is in
    /// flight at a time.
    /// </summary>
    private bool isRefreshingState = false;

    /// <summary>
    /// Starts at zero, so the first Update after the component becomes active polls at once. While
    /// a request is pending the countdown keeps falling below zero, so a poll fires on the first
    /// frame after the request clears.
    /// </summary>
    private float secondsUntilRefresh;

    public AuthoritativeMatch AuthMatch { get; set; }
    private OnlineGameNetworkController networkController;

    /// <summary>
    /// Created on first use from the auth token and logged-in user held in settings at that moment;
    /// later changes to those settings do not reach an existing instance.
    /// </summary>
    private OnlineGameNetworkController NetworkController
    {
        get
        {
            if (networkController == null)
            {
                networkController = new OnlineGameNetworkController(CymeMexSettings.Instance.AuthToken, CymeMexSettings.Instance.LoggedInUser);
            }
            return networkController;
        }

        set { networkController = value; }
    }

    /// <summary>
    /// Finds the local player's entry by comparing service identifiers and returns null when the
    /// local user is not in the match, so callers must know the player has joined.
    /// </summary>
    private PlayerMatchEntry GetLocalPlayerMatchEntry()
    {
        foreach (PlayerMatchEntry entry in AuthMatch.PlayerMatchEntries)
        {
            if (entry.User.ServiceIdentifier == CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier)
            {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// Cleared when the lobby is destroyed, left, cancelled or started. Callbacks that check it
    /// then drop their results instead of touching the match or a panel stack that has moved on.
    /// </summary>
    private bool continueRefreshing = true;

    public GameLobbyMenuBehavior ControlledGameLobbyMenuBehavior { get; set; }

    /// <summary>
    /// GameChatTable and GameChatToggle are not assigned here, so they must be set from outside
    /// before chat messages or toggles arrive.
    /// </summary>
    public void Start()
    {
        GameChatMessages = new List<MatchMessage>();

        GameChatWebservice = this.gameObject.AddComponent<GameChatWebserviceBehavior>();
        // Registering as delegate routes received and sent chat messages back into
        // DidReceiveGameChatMessages and DidSendGameChatMessage.
        GameChatWebservice.GameChatDelegate = this;
    }

    public void Update()
    {
        // Example: at about 60 frames per second the 3-second countdown reaches below zero after
        // about 180 frames, which starts one poll and reloads the countdown.
        secondsUntilRefresh -= Time.deltaTime;
        if (!isRefreshingState && !isWaitingForNetworkController && secondsUntilRefresh < 0)
        {
            AttemptToRefreshMatch();
            secondsUntilRefresh = RefreshThreshold;
        }
    }

    public void OnDestroy()
    {
        continueRefreshing = false;
    }

    public void PanelWillAppear()
    {
        // Unity's bool conversion is false for a missing or destroyed component, so the chat
        // refresher is restarted only when the component exists.
        if (GameChatWebservice) GameChatWebservice.RestartRefresher();
    }

    private void AttemptToRefreshMatch()
    {
        isRefreshingState = true;
        // The false argument differs from the true passed by user actions. MatchNotFound is
        // handled like Success, so whatever match object comes back is stored and run through
        // FinishRefreshingMatch.
        NetworkController.RefreshMatchState(AuthMatch, false, (requestOutcome, authMatch) =>
        {
            isRefreshingState = false;
            if (requestOutcome == RequestOutcomeType.Success || requestOutcome == RequestOutcomeType.MatchNotFound)
            {
                if (continueRefreshing)
                {
                    AuthMatch = authMatch;
                    // The new state is always stored, but the screen is only updated while the
                    // lobby menu is active and enabled; a hidden lobby catches up on a later poll.
                    if (ControlledGameLobbyMenuBehavior.isActiveAndEnabled)
                    {
                        FinishRefreshingMatch();
                    }
                }
            }
        });
    }

    /// <summary>
    /// The checks run in priority order: removal first, then cancellation, then game start, and
    /// only then a plain redraw. Each exit clears continueRefreshing, or loads the scene, so
    /// polling results are ignored afterwards.
    /// </summary>
    private void FinishRefreshingMatch()
    {
        // An absent local entry means the host removed this player, so the lobby closes with a
        // notice instead of redrawing a match the player is no longer in.
        if (!AuthMatch.PlayerMatchEntries.Any(x => x.User.ServiceIdentifier.Equals(CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier)))
        {
            AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "The host has removed you from the match.", "OK", null);
            ControlledGameLobbyMenuBehavior.RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
            this.continueRefreshing = false;
            return;
        }

        if (AuthMatch.MatchStatus == MatchStatus.Cancelled)
        {
            AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "The host has cancelled the match.", "OK", null);
            ControlledGameLobbyMenuBehavior.RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
            this.continueRefreshing = false;
            return;
        }

        if (AuthMatch.MatchStatus == MatchStatus.InProgress)
        {
            FinishStartingGame();
            return;
        }

        RefreshGameLobby();
    }

    /// <summary>
    /// Reloads the chat table colors as well as the lobby rows and scene sprite, since player
    /// colors in the match may have changed.
    /// </summary>
    private void RefreshGameLobby()
    {
        GameChatTable.ReloadColors();
        ControlledGameLobbyMenuBehavior.ReloadData(CurrentViewModel());
        ControlledGameLobbyMenuBehavior.ReloadSceneSprite(AuthMatch.SceneName, false);
    }

    private void AskToCancelGame()
    {
        alertState = AlertState.AskToCancelGame;
        // Buttons are passed as CANCEL then OK; DidDismissAlertWithButtonIndex treats index 1 as
        // confirmation.
        AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "Are you sure you want to cancel this game?", "CANCEL", "OK", this);
    }

    /// <summary>
    /// Reached only from the alert-dismiss callback after the host confirms. On success the lobby
    /// panel is popped and polling stops.
    /// </summary>
    private void AttemptToCancelGame()
    {
        isWaitingForNetworkController = true;
        OrtusProgressHUD.Instance.ShowProgressHUD("Canceling game");
        NetworkController.CancelMatch(AuthMatch, true, (requestOutcome, authMatch) =>
                {
                    isWaitingForNetworkController = false;
                    OrtusProgressHUD.Instance.HideProgressHUD();
                    if (requestOutcome == RequestOutcomeType.Success)
                    {
                        if (continueRefreshing)
                        {
                            FinishCancelingGame();
                        }
                    }
                });
    }

    private void FinishCancelingGame()
    {
        ControlledGameLobbyMenuBehavior.RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
        this.continueRefreshing = false;
    }

    /// <summary>
    /// Used for non-host players, who can only leave; cancelling the whole match is reserved for
    /// the host through AskToCancelGame.
    /// </summary>
    private void AskToLeaveGame()
    {
        alertState = AlertState.AskToLeaveGame;
        AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "Are you sure you want to abandon this game?", "CANCEL", "OK", this);
    }

    private void AttemptToLeaveGame()
    {
        isWaitingForNetworkController = true;
        OrtusProgressHUD.Instance.ShowProgressHUD("Leaving game");
        NetworkController.UnjoinMatch(AuthMatch, true, (requestOutcome, authMatch) =>
                {
                    isWaitingForNetworkController = false;
                    OrtusProgressHUD.Instance.HideProgressHUD();
                    if (requestOutcome == RequestOutcomeType.Success)
                    {
                        if (continueRefreshing)
                        {
                            FinishLeavingGame();
                        }
                    }
                });
    }

    private void FinishLeavingGame()
    {
        ControlledGameLobbyMenuBehavior.RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
        this.continueRefreshing = false;
    }

    /// <summary>
    /// On success the returned match replaces AuthMatch before FinishStartingGame reads its
    /// entries, host color and scene.
    /// </summary>
    private void AttemptToStartGame()
    {
        isWaitingForNetworkController = true;
        OrtusProgressHUD.Instance.ShowProgressHUD("Starting game");
        NetworkController.StartMatch(AuthMatch, true, (requestOutcome, authMatch) =>
                {
                    isWaitingForNetworkController = false;
                    OrtusProgressHUD.Instance.HideProgressHUD();
                    if (requestOutcome == RequestOutcomeType.Success)
                    {
                        if (continueRefreshing)
                        {
                            AuthMatch = authMatch;
                            FinishStartingGame();
                        }
                    }
                });
    }

    /// <summary>
    /// Counts humans and AI by difficulty for analytics. combinedDifficulty packs the AI counts
    /// into decimal digits as high*100 + medium*10 + low. Example: 2 high, 1 medium and 3 low AI
    /// give 200 + 10 + 3 = 213.
    /// </summary>
    private void FinishStartingGame()
    {
        var numHumans = AuthMatch.PlayerMatchEntries.Count(x => x.PlayerAIType == AIType.NotAI);
        var numAI = AuthMatch.PlayerMatchEntries.Count - numHumans;
        var numLowAI = AuthMatch.PlayerMatchEntries.Count(x => x.PlayerAIType != AIType.NotAI && x.AIDifficulty == AIDifficultyMode.Low);
        var numMediumAI = AuthMatch.PlayerMatchEntries.Count(x => x.PlayerAIType != AIType.NotAI && x.AIDifficulty == AIDifficultyMode.Medium);
        var numHighAI = AuthMatch.PlayerMatchEntries.Count(x => x.PlayerAIType != AIType.NotAI && x.AIDifficulty == AIDifficultyMode.High);
        var combinedDifficulty = numHighAI * 100 + numMediumAI * 10 + numLowAI;

        // The host entry's color is stored as the last used color, and the match is handed to the
        // loader through static fields before the scene load starts.
        CymeMexSettings.Instance.LastUsedPlayerColor = AuthMatch.HostMatchEntry.PlayerColor;
        GameplayMatchLoaderBehavior.MatchToLoad = AuthMatch;
        GameplayMatchLoaderBehavior.MatchTypeToLoad = AuthoritativeMatchType.ChallengeFriends;
        LoadingScreenManager.Instance.LoadGameScene(AuthMatch.SceneName, string.Empty);

        // Stops any pending poll or request callback from redrawing or leaving the lobby while the
        // game scene loads.
        continueRefreshing = false;

        OrtusAnalytics.GameStart(AuthoritativeMatchType.ChallengeFriends, numHumans + numAI, numAI, combinedDifficulty, AuthMatch.SceneName, 0.0);
    }

    private void ShowInviteFriendsMenu()
    {
        var go = NGUIToolsExtras.AddChild(ControlledGameLobbyMenuBehavior.RootBehavior.AttachedObject, "MainMenuPrefabs/InviteFriendsMenuPanel");
        var inviteFriendsBehavior = go.GetComponent<InviteFriendsMenuBehavior>();

        // The invite panel gets this controller as OnlineLobby, which is how invited entries come
        // back through AddInvitedPlayer.
        inviteFriendsBehavior.Match = AuthMatch;
        inviteFriendsBehavior.OnlineLobby = this;

        ControlledGameLobbyMenuBehavior.RootBehavior.PushPanelController(inviteFriendsBehavior, PanelControllerTransitionType.Left);
    }

    private void AttemptToChangeColor(PlayerMatchEntry entry, PlayerColor color)
    {
        isWaitingForNetworkController = true;

        OrtusProgressHUD.Instance.ShowProgressHUD("Saving settings");
        // The false argument differs from the true passed by most other lobby actions. On success
        // the server's match replaces AuthMatch and the lobby is redrawn directly, without the
        // removal or cancel checks.
        NetworkController.ChangePlayerColor(AuthMatch, entry, color, false, (requestOutcome, updatedAuthMatch) =>
                {
                    isWaitingForNetworkController = false;
                    OrtusProgressHUD.Instance.HideProgressHUD();

                    if (requestOutcome == RequestOutcomeType.Success)
                    {
                        if (continueRefreshing)
                        {
                            AuthMatch = updatedAuthMatch;
                            RefreshGameLobby();
                        }
                    }
                });
    }

    private void ShowDeckSelectionMenu()
    {
        var go = NGUIToolsExtras.AddChild(ControlledGameLobbyMenuBehavior.RootBehavior.AttachedObject, "MainMenuPrefabs/CustomDeckSelectionPanel");
        var deckSelectionBehavior = (CustomDeckSelectionMenuBehavior)go.GetComponent<PanelControllerBehavior>();

        // Stores the local player's current deck as the last selected deck before the panel opens.
        // This only happens when the player has joined, so GetLocalPlayerMatchEntry does not
        // return null here.
        if (AuthMatch.IsLocalPlayerJoined())
        {
            var localPME = GetLocalPlayerMatchEntry();
            CymeMexSettings.Instance.LastSelectedDeck = localPME.Deck;
        }

        deckSelectionBehavior.Delegate = this;

        ControlledGameLobbyMenuBehavior.RootBehavior.PushPanelController(deckSelectionBehavior, PanelControllerTransitionType.Left);
    }

    /// <summary>
    /// Sends the new deck for the local player; the lobby panel may already be visible again when
    /// the callback redraws it.
    /// </summary>
    private void AttemptToChangeDeck(IFiniteDeck deck)
    {
        isWaitingForNetworkController = true;
        OrtusProgressHUD.Instance.ShowProgressHUD("Saving settings");

        NetworkController.ChangePlayerDeck(AuthMatch, deck, true, (requestOutcome, authMatch) =>
            {
                isWaitingForNetworkController = false;
                OrtusProgressHUD.Instance.HideProgressHUD();

                if (requestOutcome == RequestOutcomeType.Success)
                {
                    if (continueRefreshing)
                    {
                        AuthMatch = authMatch;
                        RefreshGameLobby();
                    }
                }
            });
    }

    /// <summary>
    /// A fresh view model is built from the current AuthMatch on every redraw, so the menu always
    /// reflects the latest stored match.
    /// </summary>
    public IGameLobbyMenuBehaviorViewModel CurrentViewModel()
    {
        return new OnlineGameLobbyMenuViewModel(AuthMatch);
    }

    /// <summary>
    /// Row indexes map straight into PlayerMatchEntries, so the menu rows must be in the same order
    /// as the match entries. Only the local player's own row opens deck selection.
    /// </summary>
    public void DidTapEditDeckForPlayerRow(int row)
    {
        var entry = AuthMatch.PlayerMatchEntries[row];

        if (entry.User.ServiceIdentifier.Equals(CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier))
        {
            ShowDeckSelectionMenu();
        }
    }

    public void DidTapPreviewDeckForPlayerRow(int row)
    {
        var entry = AuthMatch.PlayerMatchEntries[row];

        if (entry.User.ServiceIdentifier.Equals(CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier))
        {
            DeckPreviewPanelBehavior.ShowDeckPreviewPanel(entry.Deck);
        }
    }

    /// <summary>
    /// The local player may cycle their own color and the color of any AI entry. Colors in use by
    /// other human entries are excluded, while AI colors are not. If NextAvailablePlayerColor
    /// returns the current color, no request is sent.
    /// </summary>
    public void DidTapPlayerColorForPlayerRow(int row)
    {
        var entry = AuthMatch.PlayerMatchEntries[row];

        if (entry.User.ServiceIdentifier.Equals(CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier) ||
            entry.PlayerAIType != AIType.NotAI)
        {
            var otherPlayers = AuthMatch.PlayerMatchEntries.Where(x => !(x.Equals(entry)) && x.PlayerAIType == AIType.NotAI).ToList();
            var otherColors = otherPlayers.Select(x => x.PlayerColor).ToList();
            var nextColor = otherColors.NextAvailablePlayerColor(entry.PlayerColor);

            if (nextColor != entry.PlayerColor)
            {
                AttemptToChangeColor(entry, nextColor);
            }
        }
    }

    public void DidTapCancelButton()
    {
        // The host cancels the match for everyone; any other player is offered leaving instead.
        if (!AuthMatch.IsLocalPlayerHost())
        {
            AskToLeaveGame();
        }
        else
        {
            AskToCancelGame();
        }
    }

    public void DidTapInviteButton()
    {
        ShowInviteFriendsMenu();
    }

    /// <summary>
    /// Uses the preferred AI difficulty from settings. The full FinishRefreshingMatch path runs on
    /// success, so a match the server reports as cancelled or started is still acted on.
    /// </summary>
    public void DidTapAddAIButton()
    {
        isWaitingForNetworkController = true;

        OrtusProgressHUD.Instance.ShowProgressHUD("Adding player");
        NetworkController.AddAiPlayerMatchEntry(AuthMatch, CymeMexSettings.Instance.PreferredAIDifficulty, true, (requestOutcome, updatedAuthMatch) =>
        {
            isWaitingForNetworkController = false;
            OrtusProgressHUD.Instance.HideProgressHUD();
            if (requestOutcome == RequestOutcomeType.Success)
            {
                AuthMatch = updatedAuthMatch;
                FinishRefreshingMatch();
            }
        });
    }

    /// <summary>
    /// Moves the row's AI to the next difficulty mode. On failure, or when the server returns no
    /// match, the callback receives the starting difficulty so the caller can restore what it
    /// shows.
    /// </summary>
    public void DidTapDifficultyModeForRow(int row, Action<AIDifficultyMode> callback)
    {
        var startingDifficulty = AuthMatch.PlayerMatchEntries[row].AIDifficulty;

        // An AI entry with no difficulty chosen has no next mode to step to, so this case throws
        // before any request is made.
        if (startingDifficulty == AIDifficultyMode.Unselected)
        {
            throw new Exception("difficulty unset in online game lobby controller");
        }

        var updatedDifficulty = startingDifficulty.NextDifficultyMode();

        isWaitingForNetworkController = true;

        OrtusProgressHUD.Instance.ShowProgressHUD("Saving settings");
        NetworkController.ChangeAiPlayerMatchEntry(AuthMatch, AuthMatch.PlayerMatchEntries[row], updatedDifficulty, true, (requestOutcome, updatedAuthMatch) =>
        {
            isWaitingForNetworkController = false;
            OrtusProgressHUD.Instance.HideProgressHUD();
            if (requestOutcome == RequestOutcomeType.Success && updatedAuthMatch != null)
            {
                AuthMatch = updatedAuthMatch;
                FinishRefreshingMatch();
            }
            else if (callback != null)
            {
                callback(startingDifficulty);
            }
        });
    }

    /// <summary>
    /// The waiting flag is set before choosing the branch; both RemoveInvitedPlayer and
    /// RemovePlayer clear it in their callbacks.
    /// </summary>
    public void DidTapRemovePlayerForRow(int row)
    {
        isWaitingForNetworkController = true;

        var entry = AuthMatch.PlayerMatchEntries[row];

        // Entries still in Invited status are removed as invitations; any other status removes a
        // player from the match.
        if (entry.InviteStatus == MatchInviteStatus.Invited)
        {
            RemoveInvitedPlayer(entry);
        }
        else
        {
            RemovePlayer(entry);
        }
    }

    private void RemovePlayer(PlayerMatchEntry entry)
    {
        OrtusProgressHUD.Instance.ShowProgressHUD("Removing player");

        NetworkController.RemovePlayerMatchEntry(AuthMatch, entry, true, (requestOutcome, updatedAuthMatch) =>
        {
            isWaitingForNetworkController = false;
            OrtusProgressHUD.Instance.HideProgressHUD();

            if (requestOutcome == RequestOutcomeType.Success)
            {
                AuthMatch = updatedAuthMatch;
                FinishRefreshingMatch();
            }
        });
    }

    /// <summary>
    /// Adds the entry to the local list without a server call, then runs the full refresh checks
    /// and redraw; a later poll replaces the list with the server's copy.
    /// </summary>
    public void AddInvitedPlayer(PlayerMatchEntry tempPme)
    {
            AuthMatch.PlayerMatchEntries.Add(tempPme);
            FinishRefreshingMatch();
    }

    private void RemoveInvitedPlayer(PlayerMatchEntry entry)
    {
        OrtusProgressHUD.Instance.ShowProgressHUD("Canceling invite");

        // The callback returns a serialized entry rather than a match, so on success the entry is
        // removed from the local list by reference.
        NetworkController.RemoveInvitationPlayerMatchEntry(AuthMatch, entry, true, (requestOutcome, serializedPme) =>
        {
            isWaitingForNetworkController = false;
            OrtusProgressHUD.Instance.HideProgressHUD();

            if (requestOutcome == RequestOutcomeType.Success)
            {
                AuthMatch.PlayerMatchEntries.Remove(entry);
                FinishRefreshingMatch();
            }
        });
    }

    public void DidTapActionButton()
    {
        // Non-host taps do nothing here; readiness goes through DidTapReadyButton.
        if (AuthMatch.IsLocalPlayerHost())
        {
            AttemptToStartGame();
        }

    }

    /// <summary>
    /// Unlike the other panels, this one is attached to and pushed on MainMenuRootBehavior.Instance
    /// instead of the lobby menu's own root.
    /// </summary>
    public void DidTapOptionsButton()
    {
        var go = NGUIToolsExtras.AddChild(MainMenuRootBehavior.Instance.AttachedObject, "MainMenuPrefabs/GameLobbyOptionsMenuPanel");
        var gameLobbyOptionsMenuBehavior = (GameLobbyOptionsMenuBehavior)go.GetComponent<PanelControllerBehavior>();
        gameLobbyOptionsMenuBehavior.Delegate = this;
        MainMenuRootBehavior.Instance.PushPanelController(gameLobbyOptionsMenuBehavior, PanelControllerTransitionType.Left);
    }

    public void DidTapReadyButton()
    {
        // Only the HUD text depends on the current ready state; ToggleReady flips the state on the
        // server and the returned match shows the result.
        if (AuthMatch.IsLocalPlayerReady())
        {
            OrtusProgressHUD.Instance.ShowProgressHUD("Changing to unready");
        }
        else
        {
            OrtusProgressHUD.Instance.ShowProgressHUD("Readying up");
        }

        this.NetworkController.ToggleReady(AuthMatch, true, (requestOutcome, updatedAuthMatch) =>
        {
            isWaitingForNetworkController = false;
            OrtusProgressHUD.Instance.HideProgressHUD();
            if (requestOutcome == RequestOutcomeType.Success)
            {
                AuthMatch = updatedAuthMatch;
                FinishRefreshingMatch();
            }
        });
    }

    /// <summary>
    /// Returns early when nothing changed. Otherwise the new options are written into AuthMatch at
    /// once, and the previous values are captured in the callback closure so a failed save can put
    /// them back.
    /// </summary>
    public void DidSaveGameOptions(bool tournamentRules, bool gameTimer, bool gameSeries)
	{
		var oldTournamentRules = AuthMatch.TournamentRules;
		var oldTurnTimersEnabled = AuthMatch.TurnTimersEnabled;
		var oldGameSeries = AuthMatch.GameSeries;

		if (AuthMatch.TournamentRules == tournamentRules && AuthMatch.TurnTimersEnabled == gameTimer && AuthMatch.GameSeries == gameSeries)
		{
			return;
		}

		AuthMatch.TournamentRules = tournamentRules;
		AuthMatch.TurnTimersEnabled = gameTimer;
		AuthMatch.GameSeries = gameSeries;

		System.Action<ORHTTPRequest<LitJson.JsonData>> callback = d => SaveGameOptionsCallback(d, oldTournamentRules, oldTurnTimersEnabled, oldGameSeries);
		NetworkController.ChangeMatchSettings (AuthMatch, callback);
				// The HUD is shown after the request is issued; SaveGameOptionsCallback hides it.
				OrtusProgressHUD.Instance.ShowProgressHUD("Saving settings");
	}

	/// <summary>
	/// The parameters carry the old values, not the requested ones. A failure alert is handled by
	/// TryHandleFailureWithAlerts, and on any outcome other than Success those values are restored
	/// and the lobby redrawn. On success nothing is redrawn, since AuthMatch already holds the new
	/// options.
	/// </summary>
	private void SaveGameOptionsCallback(ORHTTPRequest<LitJson.JsonData> request, bool tournamentRules, bool gameTimer, bool gameSeries)
	{
		RequestOutcomeType outcome;
		request.TryHandleFailureWithAlerts(out outcome);
		OrtusProgressHUD.Instance.HideProgressHUD();

		if (outcome != RequestOutcomeType.Success)
		{
			AuthMatch.TournamentRules = tournamentRules;
			AuthMatch.TurnTimersEnabled = gameTimer;
			AuthMatch.GameSeries = gameSeries;
			
			RefreshGameLobby();
		}
	}

    /// <summary>
    /// Same optimistic pattern as DidSaveGameOptions: the scene is changed locally first and the
    /// old scene is kept for rollback. Unlike options, the scene change has no check for an
    /// unchanged value.
    /// </summary>
    public void DidChangeScene(MatchSceneName newScene)
	{
		var oldScene = AuthMatch.SceneName;
		AuthMatch.SceneName = newScene;

		System.Action<ORHTTPRequest<LitJson.JsonData>> callback = d => ChangeSceneCallback(d, oldScene);

		NetworkController.ChangeMatchSettings(AuthMatch, callback);
		OrtusProgressHUD.Instance.ShowProgressHUD("Saving settings");
	}

	/// <summary>
	/// On failure the old scene is restored. The scene sprite is reloaded on every outcome so it
	/// matches whatever AuthMatch now holds.
	/// </summary>
	private void ChangeSceneCallback(ORHTTPRequest<LitJson.JsonData> data, MatchSceneName oldScene)
	{
		RequestOutcomeType outcome;
		data.TryHandleFailureWithAlerts(out outcome);
		OrtusProgressHUD.Instance.HideProgressHUD();

		if (outcome != RequestOutcomeType.Success)
		{
			AuthMatch.SceneName = oldScene;
		}

		ControlledGameLobbyMenuBehavior.ReloadSceneSprite(AuthMatch.SceneName, false);
	}

    public void DidTapUpgradeButton()
    {
        throw new NotSupportedException("method no longer used");
    }

    /// <summary>
    /// AI rows and the local player's own row do nothing; only other human players open a profile.
    /// </summary>
    public void DidTapPlayerNameForPlayerRow(int row)
    {
        var entry = AuthMatch.PlayerMatchEntries[row];
        if (entry.PlayerAIType != AIType.NotAI) return;
        if (entry.User.ServiceIdentifier != CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier)
        {
            ShowProfileMenu(entry);
        }
    }

    /// <summary>
    /// Friend state is resolved in order from the cached friend lists: Approved gives FriendNormal,
    /// Pending gives FriendRequestSent, and Invited gives FriendRequestReceived. A user in several
    /// lists gets the first match, and anyone in none stays NotFriends.
    /// </summary>
    private void ShowProfileMenu(PlayerMatchEntry pme)
    {
        var root = MainMenuRootBehavior.Instance;
        var path = "MainMenuPrefabs/PlayerProfileMenuPanel";
        var go = NGUIToolsExtras.AddChild(root.AttachedObject, path);
        var profileMenuBehavior = go.GetComponent<PlayerProfileMenuBehavior>();

        var friendsListState = FriendsListState.NotFriends;

        if (CachedFriendListSet.Approved.Any(user => user.ServiceIdentifier.Equals(pme.User.ServiceIdentifier)))
        {
            friendsListState = FriendsListState.FriendNormal;
        }
        else if (CachedFriendListSet.Pending.Any(user => user.ServiceIdentifier.Equals(pme.User.ServiceIdentifier)))
        {
            friendsListState = FriendsListState.FriendRequestSent;
        }
        else if (CachedFriendListSet.Invited.Any(user => user.ServiceIdentifier.Equals(pme.User.ServiceIdentifier)))
        {
            friendsListState = FriendsListState.FriendRequestReceived;
        }

        profileMenuBehavior.SetUp(pme, false, friendsListState, false);
        root.PushPanelController(profileMenuBehavior, PanelControllerTransitionType.Left);
    }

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
    }

    /// <summary>
    /// Index 1 confirms the pending question. alertState is reset afterwards on every dismissal, so
    /// a later, unrelated alert cannot send a cancel or leave request.
    /// </summary>
    public void DidDismissAlertWithButtonIndex(AlertMenuBehavior alertBehavior, int index)
    {
        switch (alertState)
        {
            case AlertState.AskToCancelGame:
                if (index == 1) AttemptToCancelGame();
                break;
            case AlertState.AskToLeaveGame:
                if (index == 1) AttemptToLeaveGame();
                break;
        }

        alertState = AlertState.None;
    }

    /// <summary>
    /// The chosen deck is remembered in settings in any case. A request is sent only when the deck
    /// differs deeply from the current one, and the panel stack returns to the lobby without
    /// waiting for the save.
    /// </summary>
    public void DidSelectDeck(CustomDeckSelectionMenuBehavior menuBehavior, IFiniteDeck selectedDeck)
    {
        CymeMexSettings.Instance.LastSelectedDeck = selectedDeck;

        var localPME = GetLocalPlayerMatchEntry();

        if (!localPME.Deck.AreDecksDeeplyEqual(selectedDeck))
        {
            AttemptToChangeDeck(selectedDeck);
        }

        ControlledGameLobbyMenuBehavior.RootBehavior.PopToPanel(this.ControlledGameLobbyMenuBehavior, PanelControllerTransitionType.Right);
    }

    public void DidCancelDeckSelection(CustomDeckSelectionMenuBehavior menuBehavior)
    {
        ControlledGameLobbyMenuBehavior.RootBehavior.PopToPanel(this.ControlledGameLobbyMenuBehavior, PanelControllerTransitionType.Right);
    }

    public void OnUpgradeCompletion(UpgradeAccountMenuBehavior menuBehavior)
    {
    }

    public void OnUpgradeCancellation(UpgradeAccountMenuBehavior menuBehavior)
    {
        ControlledGameLobbyMenuBehavior.RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
    }

    public string GetMatchServiceIdentifier()
    {
        return AuthMatch.ServiceIdentifier;
    }

    /// <summary>
    /// Returns an NGUI BBCode string, a color tag followed by the username and closed by "[-]".
    /// Unknown identifiers give a grey "Unknown" label.
    /// </summary>
    public string GetEnclosedNameForPlayer(string serviceIdentifier)
    {
        var entry = AuthMatch.PlayerMatchEntries.FirstOrDefault(x => x.User.ServiceIdentifier.Equals(serviceIdentifier));

        return entry == null ? OrtusColors.BBCodeLabelGrey + @"Unknown[-]" : OrtusColors.BBCodeForPlayerColor(entry.PlayerColor) + entry.User.Username + "[-]";
    }

    public bool ContainsPlayerInfo(string serviceIdentifier)
    {
        return AuthMatch.PlayerMatchEntries.FirstOrDefault(x => x.User.ServiceIdentifier.Equals(serviceIdentifier)) != null;
    }

    /// <summary>
    /// Opening the chat hides the badge and saves the newest message, so DidReceiveGameChatMessages
    /// no longer treats it as new; closing the chat does nothing.
    /// </summary>
    public void DidToggleChatTable(bool isChatMode)
    {
        if (isChatMode)
        {
            GameChatToggle.HideGameChatNotification();
            if (GameChatMessages.Count > 0)
            {
                var last = GameChatMessages.GetLast();
                DatabaseManagerBehavior.Instance.SaveMatchMessageIfNew(last);
            }
        }
    }

    /// <summary>
    /// Returned to the chat delegate caller as a fixed one-second value, independent of the
    /// three-second match poll.
    /// </summary>
    public float GetRefreshDelay()
    {
        const float seconds = 1f;
        return seconds;
    }

    /// <summary>
    /// Every message is added to the list and table, but only messages from other users count as
    /// new. Only the newest of these is checked against the database.
    /// </summary>
    public void DidReceiveGameChatMessages(List<MatchMessage> newMessages, bool wasFirstPoll)
    {
        GameChatMessages.AddRange(newMessages);
        GameChatTable.AddGameChatMessages(newMessages);

		var localUser = CymeMexSettings.Instance.LoggedInUser;
		var messages = newMessages.Where(x => !(x.FromUserServiceIdentifier.Equals(localUser.ServiceIdentifier))).ToList();

		var atLeastOneMessageIsNew = false;

		if (messages.Count > 0)
		{
			atLeastOneMessageIsNew = DatabaseManagerBehavior.Instance.IsMatchMessageNew(messages.GetLast());
		}

		if (atLeastOneMessageIsNew)
		{
			// The first poll delivers existing history, so the tone plays only for messages
			// arriving on later polls.
			if (!wasFirstPoll)
			{
				MasterAudio.PlaySound("messageTone1");
			}

			// With the chat open the newest message is saved at once, marking it seen; otherwise
			// the badge is shown until the chat is opened.
			if (GameChatToggle.IsChatShowing)
			{
				var lastMatch = messages.GetLast();
				DatabaseManagerBehavior.Instance.SaveMatchMessageIfNew(lastMatch);
			}
			else
			{
				GameChatToggle.ShowGameChatNotification();
			}
		}
    }

    /// <summary>
    /// Sent messages are appended locally with the no-tone sound and are not checked against the
    /// database.
    /// </summary>
    public void DidSendGameChatMessage(MatchMessage message)
    {
        MasterAudio.PlaySound("messageNoTone");
        GameChatMessages.Add(message);
        GameChatTable.AddGameChatMessage(message);
    }
}
