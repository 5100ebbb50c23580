/*
 * Runs an online match on the client: actions made on this device are sent to the server, and
 * actions the server reports are held in a shared UnsyncedActionQueue until they are applied to
 * the local match, rendered and saved. ConfigureMatch has to run before the rest, because it finds
 * the local player and creates the queue, the chat model list and the ServerPollerBehavior that
 * later methods all use. CommitAction sends an action down one of two paths. If its GUID is
 * already queued, it is committed locally. Otherwise it is committed remotely, and a successful
 * response puts the server's actions into the queue and calls CommitAction again. Turn timers,
 * strikes, mulligan counting, game chat, squelching and profile menus all work from the same
 * AuthMatch data.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;
using System.Collections.Generic;

using CymeMex.Webservice;
using CymeMex.Models;
using CymeMex.Models.v1;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Client.Database.Managers;
using CymeMex.Client.Database;
using DarkTonic.MasterAudio;

/// <summary>
/// Besides controlling the match, this object is the delegate for the timer widget, the
/// initial-sync interaction state, the poller's time-left updates and the game chat webservice and
/// table, so callbacks from all of these come back here.
/// </summary>
public class OnlineMatchControllerBehavior : MatchControllerBehavior, ITimerDelegate, IWaitingForInitialSyncUserInteractionStateDelegate, ITimerUpdateDelegate, IGameChatDelegate {

	// constants
	const int MaxFailures = 2;

	// objects
	protected IPlayer localPlayer;
	/// <summary>
	/// Server actions that have been fetched but not yet committed to the local match. The same
	/// instance is handed to the poller and to the initial-sync state, so they all see one queue.
	/// </summary>
	private UnsyncedActionQueue unsyncedActionQueue;
	/// <summary>
	/// Created here only to be shared by reference with the poller.
	/// </summary>
	private List<ChatMessageModel> chatMessageModelList;

	// bools
	bool hasPerformedInitialSync;

	// game chat bools
	bool IsGameLogInChatMode { get; set; }
	/// <summary>
	/// Set when another user's message arrives while the chat view is not visible. Cleared when the
	/// log menu opens in chat mode or the toggle switches to chat.
	/// </summary>
	bool HasUnreadGameLogMessages { get; set; }
	/// <summary>
	/// True from RemotelyCommitAction until FinishSuccessfulOnlineAction or a turn-timer rejection
	/// clears it. While it is true, CurrentPlayerTimerElapsed leaves the interaction state alone.
	/// </summary>
	bool IsRemotelyCommittingAction { get; set; }

	// ints
	int commitFailures;

	// behaviors
	ServerPollerBehavior pollingBehavior;

	#region Controller Virtual Methods

	public OnlineMatchControllerBehavior() { }

	/// <summary>
	/// Every chat message known to the client, kept sorted by Created after each add. It is created
	/// in Start, and the chat methods assume it exists.
	/// </summary>
	public List<MatchMessage> GameChatMessages { get; set; }
	/// <summary>
	/// Stays null until ShowLogMenu builds the log panel. GetRefreshDelay and
	/// DidReceiveGameChatMessages branch on whether it is set.
	/// </summary>
	public GameChatTableBehavior GameChatTable { get; set; }
	public GameChatWebserviceBehavior GameChatWebservice { get; set; }
	public GameChatToggleBehavior GameChatToggle { get; set; }

	/// <summary>
	/// Maps each player's user service identifier to whether that user is muted. It stays null
	/// until the server request in GetSquelchedPlayers succeeds.
	/// </summary>
	Dictionary<string, bool> SquelchedPlayers { get; set; }

	public FriendListSet CachedFriendListSet { get { return FriendsListBehavior.Instance.CachedFriendListSet; } }

	/// <summary>
	/// Number of mulligans already committed when ConfigureMatch ran.
	/// </summary>
	int startingMulligans;
	/// <summary>
	/// Number of mulligan actions finished in this session, counted in
	/// FinishSuccessfulOnlineAction.
	/// </summary>
	int witnessedMulligans;

	/// <summary>
	/// Mulligans loaded with the match plus mulligans watched here must cover every living player.
	/// For example, with 3 living players, 1 mulligan loaded at start and 2 witnessed, 1 + 2 &gt;=
	/// 3 gives true.
	/// </summary>
	public override bool HasFinishedMulliganRenders() {
		bool retVal = this.witnessedMulligans + this.startingMulligans >= this.AuthMatch.Match.LivingPlayers.Count;
		return retVal;
	}

	public override bool GetFollowCameraEnabled() {
		return CymeMexSettings.Instance.OnlineFollowCameraEnabled;
	}

	public override void SetFollowCameraEnabled(bool enabled) {
		CymeMexSettings.Instance.OnlineFollowCameraEnabled = enabled;
	}

	/// <summary>
	/// For timed games, the timer widget is also hidden once the match stops updating interaction
	/// states after a forfeit.
	/// </summary>
	public override void StopUpdatingUISAfterForfeit()
	{
		base.StopUpdatingUISAfterForfeit();
		if (IsGameTimed()) {
			TimerWidget.SetTimerVisibility(false, false, true);
		}
	}

	private TimerWidgetBehavior TimerWidget {
		get {
			return InGameChatNotificationPanelBehavior.Instance.timerWidget;
		}
	}

	/// <summary>
	/// Called to start or stop the poller's time-left requests, depending on whether the timer
	/// currently runs for the local player.
	/// </summary>
	public void HandlePollingForTimeLeft() {
		if(CurrentPlayerIsTimed()) {
			StartPollingForTimeLeft();
		}
		else {
			StopPollingForTimeLeft();
		}
	}

	public void StartPollingForTimeLeft() {
		pollingBehavior.StartPollingForTimeLeft();
	}

	public void StopPollingForTimeLeft() {
		pollingBehavior.StopPollingForTimeLeft();
	}

	public void UpdateTimeLeft(double seconds) {
		TimerWidget.SetTimeLeft(seconds);
	}

	/// <summary>
	/// Acts only when the current player is the perspective player. Polling stops and the timer
	/// resets first. The state is left as it is when it is already waiting for the server or when a
	/// remote commit is in flight.
	/// </summary>
	public void CurrentPlayerTimerElapsed() {
		if(AuthMatch.Match.CurrentPlayer() != null && AuthMatch.Match.CurrentPlayer().Equals(GetPlayerWhoShouldHavePerspective())) {
			LogHelper.Log("current player's time elapsed");
			ResetTimerAndPauseTimePolls();

			if(UserInteractionBehaviour.Instance.CurrentState is WaitingForServerUserInteractionState) {
				return;
			}

			if(IsRemotelyCommittingAction) {
				return;
			}

			// If a database wait state has not yet pushed its next interaction state, it is
			// flagged so that it goes to waiting-for-server itself. Otherwise the state is
			// replaced here at once.
			if(UserInteractionBehaviour.Instance.CurrentState is WaitingForDatabaseUserInteractionState) {
				if(!(UserInteractionBehaviour.Instance.CurrentState as WaitingForDatabaseUserInteractionState).HasUpdatedTheUIS){
					UnityEngine.Debug.LogWarning("Letting the db force another Player Can Act UIS");
					(UserInteractionBehaviour.Instance.CurrentState as WaitingForDatabaseUserInteractionState).ShouldForceWaitingForServer = true;
				} else  {
					UnityEngine.Debug.LogWarning("Forcing a new Another Player Can Act UIS");
					UserInteractionBehaviour.Instance.CurrentState = GetAnotherPlayerCanActUserInteractionState();
				}
			}
			else {
				UserInteractionBehaviour.Instance.CurrentState = GetAnotherPlayerCanActUserInteractionState();
			}
		}
	}

	/// <summary>
	/// Stops the server time polls before clearing the widget, so a poll reply cannot refill a
	/// timer that was just reset.
	/// </summary>
	void ResetTimerAndPauseTimePolls() {
		StopPollingForTimeLeft();
		TimerWidget.ResetTimer();
	}

	/// <summary>
	/// For timed games, the widget is wired back to this object and shows the strike count stored
	/// on the perspective player's match entry. That entry is found by user service identifier.
	/// </summary>
	public void Start() {
		base.Start();

		if (IsGameTimed()) {
			TimerWidget.timerDelegate = this;

			IPlayer perspectivePlayer = GetPlayerWhoShouldHavePerspective();
			PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries.FirstOrDefault(x=>x.User.ServiceIdentifier.Equals(perspectivePlayer.UserServiceIdentifier));
			int strikes = playerMatchEntry.Strikes;
			this.TimerWidget.ShowNumStrikes(strikes);
		}

		// The timer widget object is active only in timed games.
		this.TimerWidget.gameObject.SetActive(IsGameTimed());

		this.GetSquelchedPlayers();

		// The message list has to exist before the chat webservice is created, because the
		// webservice delivers messages to DidReceiveGameChatMessages.
		this.GameChatMessages = new List<MatchMessage>();
		this.GameChatWebservice = this.gameObject.AddComponent<GameChatWebserviceBehavior>();
		this.GameChatWebservice.GameChatDelegate = this;
	}

	/// <summary>
	/// Pressing the C key opens the game log in chat mode, unless the main menu is showing or
	/// blocking.
	/// </summary>
	public void Update() {
		if(Input.GetKeyDown(KeyCode.C)){
			MainMenuRootBehavior mainMenu = MainMenuRootBehavior.Instance;
			if(!mainMenu.IsShowing && !mainMenu.IsBlocking){
				ShowLogMenu(true);
			}
		}
	}

	/// <summary>
	/// The timer is off once the game-over menu applies or interaction updates have stopped. In the
	/// mulligan phase it runs for the local player until they have a mulligan, synced or queued,
	/// whoever's turn it is. After that it runs only while the local player is current.
	/// </summary>
	public bool CurrentPlayerIsTimed() {
		IPlayer currentPlayer = AuthMatch.Match.CurrentPlayer();

		// no timer when Game Over menu is showing or player is done
		if(ShouldShowGameOverMenu() || StopUpdatingUIS) {
			return false;
		}
		
		if(AuthMatch.Match.CurrentTurn().CurrentTurnState == TurnState.PregameWaitingForMulligans) {
			return !HasPlayerWithPerspectiveMulliganed();
		}
		
		return currentPlayer != null && currentPlayer.Equals(GetPlayerWhoShouldHavePerspective());
	}

	public void TimerDidFinishHiding() {
		InGameChatNotificationPanelBehavior.Instance.UnpauseForTimer();
	}

	public void TimerDidStartShowing() {
		InGameChatNotificationPanelBehavior.Instance.PauseForTimer();
	}

	/// <summary>
	/// Throws if the logged-in user's service identifier matches no player. Every later method
	/// relies on localPlayer being set.
	/// </summary>
	protected override void ConfigureMatch() {
		string serviceIdentifier = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier;
		localPlayer = AuthMatch.Match.Players.FirstOrDefault(x=>x.UserServiceIdentifier.Equals(serviceIdentifier));

		if(localPlayer == null) {
			throw new Exception("local player service ID: " + serviceIdentifier + " not found in match");
		}

		unsyncedActionQueue = new UnsyncedActionQueue(AuthMatch.Match);
		chatMessageModelList = new List<ChatMessageModel>();

		// The poller lives on a child GameObject. It gets the same queue, match and chat list
		// instances that this object uses.
		GameObject pollBehaviorGO = new GameObject();
		pollBehaviorGO.transform.parent = transform;
		pollBehaviorGO.name = "ServerPollerBehavior";
		pollingBehavior = pollBehaviorGO.AddComponent<ServerPollerBehavior>();
		pollingBehavior.TimerUpdateDelegate = this;
		pollingBehavior.unsyncedActionQueue = unsyncedActionQueue;
		pollingBehavior.authMatch = AuthMatch;
		pollingBehavior.chatMessageModelList = chatMessageModelList;

		// Mulligans committed before this session are counted here, so HasFinishedMulliganRenders
		// does not wait for renders that will never happen.
		this.startingMulligans = AuthMatch.Match.GetAllCommittedActions().Count(x => x.Type == ActionType.Mulligan);
	}

	/// <summary>
	/// The checks use the first local human player. The menu shows on game over, when that player
	/// is dead and not still watching, or after that player's forfeit.
	/// </summary>
	protected override bool ShouldShowGameOverMenu() {
		IPlayer currentPlayer = GetLocalHumanPlayers().ToList()[0];
		if(AuthMatch.Match.IsGameOver()) {
			return true;
		}
		if(AuthMatch.Match.DeadPlayers.Contains(currentPlayer) && !IsContinueWatchingGame) {
			return true;
		}
		if(ShouldShowForfeitGameOverMenu()) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Applies only while not continuing to watch and after every queued server action has been
	/// applied. It then needs a committed ForfeitDeclarationAction whose actor is the first local
	/// human player.
	/// </summary>
	public bool ShouldShowForfeitGameOverMenu() {
		if(!IsContinueWatchingGame && pollingBehavior.unsyncedActionQueue.UnsyncedServerActions.Count == 0) {
			List<IOrtusAction> actionList = AuthMatch.Match.GetAllCommittedActions().Where(x=>x is ForfeitDeclarationAction).ToList();

			if (actionList.FirstOrDefault(y=>y.Actor == GetLocalHumanPlayers().ToList()[0]) != null) {
				return true;
			}
		}

		return false;
	}

	public bool ShouldShowSeriesGameOverMenu() {
		return AuthMatch.GameSeries;
	}

	/// <summary>
	/// Looks up the player's match entry by user service identifier and returns its series points.
	/// </summary>
	public int GetSeriesPointsForPlayer(IPlayer player) {
		return AuthMatch.PlayerMatchEntries.FirstOrDefault(x=>x.User.ServiceIdentifier.Equals(player.UserServiceIdentifier)).SeriesPoints;
	}

	/// <summary>
	/// The match is deleted locally when leaving from the game-over menu or while continuing to
	/// watch. This happens only if the perspective player has not forfeited and the match status is
	/// neither Complete nor Cancelled.
	/// </summary>
	public override void DidTapReturnToMainMenuButton(bool fromGameOver) {
		GestureBehavior.Instance.CleanUpLookAroundMobileGesture();
		if(fromGameOver || (!fromGameOver && this.IsContinueWatchingGame) ) {
			// remove from db if quitting early
			if(!AuthMatch.Match.ForfeitedPlayers.Contains(GetPlayerWhoShouldHavePerspective()) && AuthMatch.MatchStatus != MatchStatus.Complete && AuthMatch.MatchStatus != MatchStatus.Cancelled) {
				DeleteMatch();
			}
		}

		// load correct scene
		if(AuthMatchType == AuthoritativeMatchType.Matchmaking) {
			LoadingScreenManager.Instance.LoadMainMenuScene(MainMenuState.Matchmaking, null);
		}
		else {
			LoadingScreenManager.Instance.LoadMainMenuScene(MainMenuState.OnlineLobby, null);
		}
	}

	/// <summary>
	/// Only a finished game changes the status, to Complete. The timer is hidden at the same time.
	/// </summary>
	protected override void UpdateMatchStatusForPotentialPlayerEliminationWithCommittedAction(IOrtusAction action) {
		if(AuthMatch.Match.IsGameOver()) {
			AuthMatch.MatchStatus = MatchStatus.Complete;

			TimerWidget.SetTimerVisibility(false, false, true);
		}
	}

	protected override void FinishLaunchingMatch() {
		// nothing to do for online
	}

	#endregion

	#region UserInteractionBehaviour Virtual Methods

	/// <summary>
	/// The order of checks matters. Control stays remote before the initial sync, while server
	/// actions wait in the queue, and when a timed player has run out of time. Only after those
	/// does the next action or the current player decide.
	/// </summary>
	public override bool GetCanAnotherPlayerControlUserInteraction() {
		if(!hasPerformedInitialSync) {
			return true;
		}

		if(unsyncedActionQueue.UnsyncedServerActions.Count > 0) {
			return true;
		}

		if(IsGameTimed() && !TimerWidget.UserHasTimeLeft()) {
			return true;
		}

		// Only in the new automatic scenario will the next state for a local player be a local Action
		IOrtusAction nextAction = AuthMatch.Match.CurrentTurn().CurrentStateObject.NextAction();
		if(nextAction != null && nextAction.Actor.Equals(localPlayer)) {
			// A local next action is handled remotely when it is automatic only on the remote
			// side.
			return !nextAction.IsOnlyAutomaticRemotely;
		}

		return !AuthMatch.Match.CurrentPlayer().Equals(localPlayer);
	}

	public override IPlayer GetPlayerWhoShouldHavePerspective() {
		return localPlayer;
	}

	public override IEnumerable<IPlayer> GetLocalHumanPlayers() {
		// must be any players belonging to this user, even if NPC/spectating
		return AuthMatch.Match.Players.Where(player=>player.UserServiceIdentifier.Equals(localPlayer.UserServiceIdentifier));
	}

	/// <summary>
	/// Applies the server's copy of an action when its GUID is already queued. Otherwise it sends
	/// the action to the server, whose response calls this method again with the action now queued.
	/// </summary>
	public override void CommitAction(IOrtusAction action, Action successCallback, Action failureCallback, bool actionAlreadyRendered) {
		Debug.Log("CommitAction: " + action.Type + " with guid " + action.GUID + " & player " + (action.Actor?.Name??"(null)"));
		if(action == null) {
			throw new Exception("should not commit null action");
		}

		if(unsyncedActionQueue.ContainsActionWithIdentifier(action.GUID)) {
			// one of our unsynced actions has been found in the server database (e.g. their client committed it first)
			MatchAction ma = unsyncedActionQueue.UnsyncedServerActions[0];

			// A strike caused by the perspective player's action updates the strike count, shows
			// the timer and plays the strike sound.
			if(ma != null && ma.ActionCausedStrike && ma.Action.Actor.Equals(this.GetPlayerWhoShouldHavePerspective())) {
				this.TimerWidget.ShowNumStrikes(ma.ActorStrikes);
				TimerWidget.SetTimerVisibility(true);
				MasterAudio.PlaySound("timerStrike");
			}

			unsyncedActionQueue.RemoveActionWithIdentifer(ma.Action.GUID);

			// The queued action is linked to the local match and then rebuilt through a
			// constructor that takes the match and the source action. Every action type needs that
			// constructor, or Activator.CreateInstance throws.
			ma.Action.LinkWithMatch(new MatchLinker(AuthMatch.Match));

			var clonedAction = (IOrtusAction)Activator.CreateInstance(ma.Action.GetType(), new object[] { AuthMatch.Match, ma.Action });

			LocallyCommitAction(clonedAction, successCallback, actionAlreadyRendered);
		} else { // it's an evil local action
			RemotelyCommitAction(action, successCallback, failureCallback, actionAlreadyRendered);
		}
	}

	/// <summary>
	/// The first call builds the initial-sync state and sets hasPerformedInitialSync when that
	/// state is created, not when the sync finishes. Every later call returns a state that waits on
	/// the poller.
	/// </summary>
	public override IUserInteractionState GetAnotherPlayerCanActUserInteractionState() {
		if(hasPerformedInitialSync) {
			return new WaitingForServerUserInteractionState(
				UserInteractionBehaviour.Instance,
				pollingBehavior);
		}
		else {
			hasPerformedInitialSync = true;

			return new WaitingForInitialSyncUserInteractionState(
				UserInteractionBehaviour.Instance,
				AuthMatch,
				unsyncedActionQueue,
				this);
		}
	}

	public override IUserInteractionState GetMulliganUserInteractionState() {
		return new MulliganUserInteractionState(UserInteractionBehaviour.Instance, pollingBehavior);
	}

	/// <summary>
	/// The alert's buttons are CANCEL and OK, so index 1 is OK. The matchmaking flag is cleared,
	/// and the forfeit screen shown, only after the server reports success.
	/// </summary>
	public override void ForfeitMatch(bool showAlerts) {

		AlertMenuEvents loseAlertDelegate = new AlertMenuEvents();
		loseAlertDelegate.WillDismissWithIndex += (AlertMenuBehavior behavior, int index) =>
		{
			// if Yes was selected
			if (index == 1) {
				Action<RequestOutcomeType> forfeitCompleteCallback = new Action<RequestOutcomeType>(outcome => 
					{
						// wait for it to come back before showing off screen alert
						if (outcome == RequestOutcomeType.Success) 
						{
							if(CymeMexSettings.Instance.PlayerInMatchmakingGame && AuthMatchType == AuthoritativeMatchType.Matchmaking) {
								CymeMexSettings.Instance.PlayerInMatchmakingGame = false;
							}

							ForfeitHelper.ShowNotInTurnForfeitScreen();
						}
					});

				ForfeitHelper.ForfeitMatch(AuthMatch, showAlerts, forfeitCompleteCallback);
			}
		};

		AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "Are you sure you want to forfeit this game?", "CANCEL", "OK", loseAlertDelegate);
	}

	#endregion

	#region MatchControllerBehavior Virtual Methods

	/// <summary>
	/// Counts mulligans by the perspective player both in the queue and in committed actions, so a
	/// mulligan that has not been applied yet still counts.
	/// </summary>
	public override bool HasPlayerWithPerspectiveMulliganed() {
		bool hasUnsyncedMulliganAction = unsyncedActionQueue.UnsyncedServerActions.Any(x => 
			x.Action is MulliganAction && 
			x.Action.Actor.Equals(GetPlayerWhoShouldHavePerspective())
		);
		bool hasSyncedMulliganAction = AuthMatch.Match.GetAllCommittedActions().Any(x => 
			x is MulliganAction && 
			x.Actor.Equals(GetPlayerWhoShouldHavePerspective()));
		return hasSyncedMulliganAction || hasUnsyncedMulliganAction;
	}

	/// <summary>
	/// Does nothing while a scene loads or the main menu shows. forceChat can only turn chat mode
	/// on, so otherwise the menu opens in whichever mode was last used.
	/// </summary>
	public override void ShowLogMenu(bool forceChat = false) {
		if (LoadingScreenManager.IsLoading || MainMenuRootBehavior.Instance.IsShowing) {
			return;
		}

		if (forceChat){
			this.IsGameLogInChatMode = true;
		}

		OrtusAnalytics.GameUI("GameLog", AuthMatchType);

		// show new one
		MainMenuRootBehavior mmRoot = MainMenuRootBehavior.Instance;
		var inGameLogMenuPanelAsset = "MainMenuPrefabs/InGameLogMenuPanel";
		var inGameLogMenuPanel = mmRoot.AttachedObject.AddChild(inGameLogMenuPanelAsset);
		InGameLogMenuBehavior logMenu = inGameLogMenuPanel.GetComponent<InGameLogMenuBehavior>();
		// The data source is built from the committed actions at the moment the menu opens.
		var dataSource = new InGameLogDataSource(AuthMatch.Match.GetAllCommittedActions());
		logMenu.dataSource = dataSource;
		mmRoot.PushPanelController(logMenu, PanelControllerTransitionType.Left);

		// show relevant subviews
		this.GameChatToggle = logMenu.gameToggleWidget;
		this.GameChatTable = logMenu.gameChatTable;
		this.GameChatTable.GameChatDelegate = this;

		logMenu.SetUpGameChat(this.IsGameLogInChatMode, this);

		ShowPopupMenu();

		if(this.IsGameLogInChatMode)
		{
			// hide notifications
			this.GameChatToggle.HideGameChatNotification();
			InGameHelpButtonBehavior.Instance.HideGameChatNotification();
			this.HasUnreadGameLogMessages = false;

			// Opening in chat mode counts as reading, so the newest message is saved through the
			// coroutine, which waits for any pending database write.
			if (this.GameChatMessages.Count > 0)
			{
				MatchMessage lastMessage = this.GameChatMessages.GetLast();
				StartCoroutine(this.SaveMatchMessageRunner(lastMessage));
			}
		}
		else if(this.HasUnreadGameLogMessages)
		{
			this.GameChatToggle.ShowGameChatNotification();
		}
	}

	#endregion

	#region UserInteractionStateProgramBehavior Virtual Methods

	/// <summary>
	/// Tapping the perspective player's own profile does nothing.
	/// </summary>
	public override void DidPressPlayerProfileMenu(IPlayer player) {
		if (LoadingScreenManager.IsLoading) {
			return;
		}
		if (!player.Equals(GetPlayerWhoShouldHavePerspective())) {
			PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries.FirstOrDefault(x=>x.User.ServiceIdentifier.Equals(player.UserServiceIdentifier));
			LoadProfileMenu(playerMatchEntry);
		}
	}
    #endregion

    #region Online Profile Stuff

    /// <summary>
    /// Only human players get a profile menu, but the analytics event is sent for AI players too.
    /// </summary>
    public void LoadProfileMenu(PlayerMatchEntry pme)
	{
		if (LoadingScreenManager.IsLoading) {
			return;
		}
		if (pme.PlayerAIType == AIType.NotAI) {
			ShowProfileMenu(pme);
		}

		OrtusAnalytics.GameUI("ProfileMenu", AuthMatchType);
	}
    #endregion


    #region Profile Menu Helpers
    private void ShowProfileMenu(PlayerMatchEntry pme) {
		MainMenuRootBehavior mmRoot = MainMenuRootBehavior.Instance;
		var playerProfilePanelAsset = "MainMenuPrefabs/PlayerProfileMenuPanel";
		var playerProfilePanel = mmRoot.AttachedObject.AddChild(playerProfilePanelAsset);
		PlayerProfileMenuBehavior profileMenu = playerProfilePanel.GetComponent<PlayerProfileMenuBehavior>();

		// The cached friend lists are checked in order: approved, then pending, then invited.
		// Pending maps to FriendRequestSent and invited to FriendRequestReceived.
		FriendsListState state = FriendsListState.NotFriends;
		if (this.CachedFriendListSet.Approved.Any(user => user.ServiceIdentifier.Equals(pme.User.ServiceIdentifier))) {
			state = FriendsListState.FriendNormal;
		}
		else if (this.CachedFriendListSet.Pending.Any(user => user.ServiceIdentifier.Equals(pme.User.ServiceIdentifier))) {
			state = FriendsListState.FriendRequestSent;
		}
		else if (this.CachedFriendListSet.Invited.Any(user => user.ServiceIdentifier.Equals(pme.User.ServiceIdentifier))) {
			state = FriendsListState.FriendRequestReceived;
		}

		// Stays false when the squelch map has not loaded yet or has no entry for the user,
		// because TryGetValue leaves the out value false on a miss.
		bool isSquelched = false;
		if (this.SquelchedPlayers != null) {
			this.SquelchedPlayers.TryGetValue(pme.User.ServiceIdentifier, out isSquelched);
		}
		profileMenu.SetUp(pme, true, state, isSquelched);
		mmRoot.PushPanelController(profileMenu, PanelControllerTransitionType.Left);

		ShowPopupMenu();
	}

    #endregion


    #region Game Chat Methods

    /// <summary>
    /// The sender is AuthMatch.CurrentPlayerServiceIdentifier. The message is shown locally right
    /// away without waiting for the request.
    /// </summary>
    public override void SubmitChatMessage(string content) {
		ChatMessage message = new ChatMessage();
		message.MatchServiceIdentifier = AuthMatch.ServiceIdentifier;
		message.SenderServiceIdentifier = AuthMatch.CurrentPlayerServiceIdentifier;
		message.Content = content;

		this.AttemptToSubmitChatMessage(message);

		ChatMessageModel chat = new ChatMessageModel(content, GetPlayerWhoShouldHavePerspective());

		InGameChatNotificationPanelBehavior.Instance.ShowLocalChatMessage(chat);
	}

	/// <summary>
	/// The failure lambda captures the message so that a failed send can be resubmitted unchanged.
	/// </summary>
	void AttemptToSubmitChatMessage(ChatMessage message) {
		ORHTTPRequest<ChatMessage> request = HTTPRequestBuilder.SendMessageRequest(message, CymeMexSettings.Instance.AuthToken,
				HandleChatSendSuccess,
				data => this.HandleChatSendFailure(data, message));

		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	void HandleChatSendSuccess(ORHTTPRequest<ChatMessage> data) {
	}

	/// <summary>
	/// Resubmits the same message by building and queueing a new request.
	/// </summary>
	void HandleChatSendFailure(ORHTTPRequest<ChatMessage> error, ChatMessage message) {
		AttemptToSubmitChatMessage(message);
	}

	/// <summary>
	/// Resets the poller's chatPollStart to now before queueing the squelch request. The caller's
	/// callbacks receive the result.
	/// </summary>
	public void SquelchPlayer(PlayerMatchEntry pme, Action<ORHTTPRequest<JsonData>> success, Action<ORHTTPRequest<JsonData>> failure) {
		this.pollingBehavior.chatPollStart = DateTime.UtcNow;

		Squelch squelch = new Squelch();
		squelch.MatchServiceIdentifier = this.AuthMatch.ServiceIdentifier;
		squelch.SquelchedUserServiceIdentifier = pme.User.ServiceIdentifier;
		ORHTTPRequest<JsonData> request = HTTPRequestBuilder.SquelchUser(squelch, CymeMexSettings.Instance.AuthToken, success, failure);

		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	public void UnsquelchPlayer(PlayerMatchEntry pme, Action<ORHTTPRequest<JsonData>> success, Action<ORHTTPRequest<JsonData>> failure) {
		this.pollingBehavior.chatPollStart = DateTime.UtcNow;

		Squelch squelch = new Squelch();
		squelch.MatchServiceIdentifier = this.AuthMatch.ServiceIdentifier;
		squelch.SquelchedUserServiceIdentifier = pme.User.ServiceIdentifier;
		ORHTTPRequest<JsonData> request = HTTPRequestBuilder.UnsquelchUser(squelch, CymeMexSettings.Instance.AuthToken, success, failure);

		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// <summary>
	/// Records the result locally for the profile menu, keyed by user service identifier.
	/// </summary>
	public void SetPlayerSquelched(PlayerMatchEntry pme, bool isMuted) {
		this.SquelchedPlayers[pme.User.ServiceIdentifier] = isMuted;
	}

	void GetSquelchedPlayers() {
		var request = HTTPRequestBuilder.GetSquelchedUsersForMatch(this.AuthMatch, CymeMexSettings.Instance.AuthToken,
				this.GetSquelchedPlayersSuccess,
				this.GetSquelchedPlayersFailure);

		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// <summary>
	/// Rebuilds the map from scratch. Every match player gets an entry, true only if the server's
	/// payload lists that user.
	/// </summary>
	void GetSquelchedPlayersSuccess(ORHTTPRequest<DTOList<User>> request) {
		this.SquelchedPlayers = new Dictionary<string, bool>();
		foreach(IPlayer player in this.AuthMatch.Match.Players) {
			bool squelched = request.MappingResult.Payload.Any(x => x.ServiceIdentifier.Equals(player.UserServiceIdentifier));
			this.SquelchedPlayers[player.UserServiceIdentifier] = squelched;
		}
		LogHelper.Log(request.MappingResult.Code);
	}

	/// <summary>
	/// Retries the whole request after 3 seconds, with no retry limit.
	/// </summary>
	void GetSquelchedPlayersFailure(ORHTTPRequest<DTOList<User>> request) {
		OrtusTimedActionPerformerBehavior.PerformCallbackInSeconds(() => { 
			this.GetSquelchedPlayers();
		}, 3f);
	}

	#endregion

	#region Helpers

	void HandleCommitSuccessWithORHTTPRequest(IOrtusAction action, ORHTTPRequest<DTOList<MatchAction>> data, Action successCallback, bool actionAlreadyRendered) {
		DTOList<MatchAction> remoteDTOActions = data.MappingResult.Payload;
		HandleCommitSuccessWithRemoteActions(remoteDTOActions, action, successCallback, actionAlreadyRendered);
	}

	/// <summary>
	/// The server's post-commit list has to contain the committed GUID. If it does, the failure
	/// count resets, every returned action is queued, and CommitAction runs with the server's copy,
	/// which now takes the local path.
	/// </summary>
	void HandleCommitSuccessWithRemoteActions(DTOList<MatchAction> remoteDTOActions, IOrtusAction action, Action successCallback, bool actionAlreadyRendered) {
		LogHelper.Log("commit online action success");

		GameBehavior.Instance.CenterBraidBehavior.Stop();

		MatchAction remoteAction = remoteDTOActions.FirstOrDefault(x=>x.Action.GUID.Equals(action.GUID));
		if(remoteAction == null) {
			LogHelper.LogError("action to be committed was not in server's post-commit response");
			// Unconfirmed: ask the server for its actions as after a failed commit, which resends
			// the action or, after MaxFailures, gives up.
			HandleCommitFailure(action, null, successCallback, null, actionAlreadyRendered);
			return;
		}
		commitFailures = 0;
		if(remoteDTOActions.IndexOf(remoteAction) != 0) {
			LogHelper.LogWarning("action to be committed was not listed first in the server's post-commit response");
		}

		unsyncedActionQueue.AddUnsyncedActions(remoteDTOActions);
		CommitAction(remoteAction.Action, successCallback, null, actionAlreadyRendered);
	}

	/// <summary>
	/// A turn-timer rejection clears IsRemotelyCommittingAction before calling
	/// CurrentPlayerTimerElapsed, which would otherwise return early. The out-of-turn, commit and
	/// wrong-user codes queue the server's actions and then end the match session.
	/// </summary>
	void HandleCommitFailure(IOrtusAction action, ORHTTPRequest<DTOList<MatchAction>> data, Action commitSuccessCallback, Action commitFailureCallback, bool actionAlreadyRendered) {
		LogHelper.Log("commit online action failure");

		if(data != null && data.MappingResult != null) {
			ServiceReturnCodeMinor subCode = data.MappingResult.SubCode;
			if(subCode == ServiceReturnCodeMinor.TurnTimerElapsed) {
				GameBehavior.Instance.CenterBraidBehavior.Stop();

				if(commitFailureCallback != null)	{ 
					commitFailureCallback();
				}
				IsRemotelyCommittingAction = false;
				CurrentPlayerTimerElapsed();
				return;
			}
			else if(subCode == ServiceReturnCodeMinor.MatchActionDTOOutOfTurnException ||
			        subCode == ServiceReturnCodeMinor.MatchActionDTOCommitActionException ||
			        subCode == ServiceReturnCodeMinor.MatchActionDTOWrongUserForPlayer) {

				GameBehavior.Instance.CenterBraidBehavior.Stop();
				DTOList<MatchAction> remoteDTOActions = data.MappingResult.Payload;
				unsyncedActionQueue.AddUnsyncedActions(remoteDTOActions);

				if(commitFailureCallback != null)	{ 
					commitFailureCallback();
				}

				HandleFailureOnMatchStateAfterFailedCommit(null);
				return;
			}
		}

		// MaxFailures is 2 and the check is strictly greater. The first and second failures resend
		// the action, and the third failure ends the session unless the server turns out to have
		// the action.
		commitFailures++;

		// failed, so let's ask the server what's the deal
		Action<ORHTTPRequest<DTOList<MatchAction>>> success = req => this.HandleSuccessOnMatchStateAfterFailedCommit(req, action, commitSuccessCallback, commitFailureCallback, actionAlreadyRendered);

		// The server is asked for actions after the last local action's GUID. With no local action
		// yet, TimeStamp is DateTime.MinValue instead.
		LastActionInfo lastActionInfo = new LastActionInfo();
		lastActionInfo.MatchServiceIdentifier = AuthMatch.ServiceIdentifier;
		IOrtusAction lastAction = AuthMatch.Match.LastAction();
		if(lastAction != null) {
			lastActionInfo.ActionGUID = AuthMatch.Match.LastAction().GUID;
		} else {
			lastActionInfo.TimeStamp = DateTime.MinValue;
		}
		var req2 = HTTPRequestBuilder.GetUnsyncedActionsRequest(lastActionInfo, CymeMexSettings.Instance.AuthToken,
				success,
				this.HandleFailureOnMatchStateAfterFailedCommit);

		InternetCheckerBehavior.Instance.QueueRequest(req2);
	}

	/// <summary>
	/// If the server already holds the action, the commit is treated as a success. Past MaxFailures
	/// the session ends. Otherwise the action is sent again.
	/// </summary>
	void HandleSuccessOnMatchStateAfterFailedCommit(ORHTTPRequest<DTOList<MatchAction>> request, IOrtusAction action, Action successCallback, Action failureCallback, bool actionAlreadyRendered) {
		LogHelper.Log("HandlePollRequestSuccess");

		DTOList<MatchAction> dtoActions = request.MappingResult.Payload;
		if(dtoActions.Any(x=>x.Action.GUID.Equals(action.GUID))) {
			HandleCommitSuccessWithRemoteActions(dtoActions, action, successCallback, actionAlreadyRendered);
		}
		else if(commitFailures > MaxFailures) {
			HandleFailureOnMatchStateAfterFailedCommit(null);
		}
		else {
			RemotelyCommitAction(action, successCallback, failureCallback, actionAlreadyRendered);
		}
	}

	/// <summary>
	/// Resets the failure count, hides the progress HUD and sends the user out of the game with a
	/// connection error.
	/// </summary>
	void HandleFailureOnMatchStateAfterFailedCommit(ORHTTPRequest<DTOList<MatchAction>> request) {
		commitFailures = 0;
		OrtusProgressHUD.Instance.HideProgressHUD();
		AbortMatchAfterFailureToGetMatchState();
	}

	void AbortMatchAfterFailureToGetMatchState() {
		KickUserOutOfGameWithErrorMessage("Sorry, we are experiencing some connection issues. Please press OK to return to the menu.");
	}

	/// <summary>
	/// The failure handler also receives successCallback, so a later resend can still report
	/// success to the original caller.
	/// </summary>
	void RemotelyCommitAction(IOrtusAction action, Action successCallback, Action failureCallback, bool actionAlreadyRendered) {
		GameBehavior.Instance.CenterBraidBehavior.Animate();
		IsRemotelyCommittingAction = true;

		MatchAction matchAction = new MatchAction();
		matchAction.Action = action;
		matchAction.ServiceIdentifier = AuthMatch.ServiceIdentifier;
		var request = HTTPRequestBuilder.CommitAction(matchAction, CymeMexSettings.Instance.AuthToken,
				data => this.HandleCommitSuccessWithORHTTPRequest(action, data, successCallback, actionAlreadyRendered),
				data => this.HandleCommitFailure(action, data, successCallback, failureCallback, actionAlreadyRendered));

		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// <summary>
	/// The order is: commit to the match, update the match status, save, adjust the timer, then
	/// render or finish. The match is saved before rendering starts.
	/// </summary>
	void LocallyCommitAction(IOrtusAction action, Action successCallback, bool actionAlreadyRendered) {
		Debug.Log("LocallyCommitAction: " + action.Type + " with guid " + action.GUID + " & player " + (action.Actor?.Name??"(null)"));
		GameBehavior.Instance.CenterBraidBehavior.Stop();

		AuthMatch.Match.CommitAction(action);

		UpdateMatchStatusForPotentialPlayerEliminationWithCommittedAction(action);
		SaveMatchToDatabase();

		if(IsGameTimed()) {
			// The timer is hidden and reset when the action stops timing, or when it is the
			// perspective player's own mulligan.
			if(MatchTurnTimerExtension.TurnTimerAfterAction(AuthMatch.Match, action, GetPlayerWhoShouldHavePerspective()).timerAction != TimerAction.ContinueTiming ||
					(action is MulliganAction && action.Actor.Equals(GetPlayerWhoShouldHavePerspective()))) {
				TimerWidget.SetTimerVisibility(false, false, false);
				ResetTimerAndPauseTimePolls();
			}
		}

		// Actions that were already rendered skip ActionRenderer and finish at once.
		if(actionAlreadyRendered) {
			FinishSuccessfulOnlineAction(action, AuthMatch, successCallback, null);
		} else {
			ActionRenderer.Instance.RenderAction(action, () => FinishSuccessfulOnlineAction(action, AuthMatch, successCallback, null));
		}
	}

	/// <summary>
	/// Clears the remote-commit flag, counts mulligans and finishes the commit before it runs the
	/// caller's callback.
	/// </summary>
	void FinishSuccessfulOnlineAction(IOrtusAction action, AuthoritativeMatch match, Action successCallback, Action failureCallback) {
		LogHelper.Log("FinishSuccessfulOnlineAction " + action);
		IsRemotelyCommittingAction = false;

		if(action.Type == ActionType.Mulligan){
			this.witnessedMulligans++;
		}

		// only send Tweet if we're in an AI-controlled game
		if(IsAIChatEnabled){
			// Only runs with AI chat enabled, in non-matchmaking games that have at least one AI
			// entry.
			if(this.AuthMatch.PlayerMatchEntries.Any(x => x.PlayerAIType != AIType.NotAI) && this.AuthMatchType != AuthoritativeMatchType.Matchmaking) {
				TweetIntentBehavior.TweetAboutAction(action, AuthMatch.PlayerMatchEntries);
			}
		}

		FinishCommittingAction();

		if(OrtusSteamManager.Instance.ShouldSendSteamAchievement) {
			OrtusSteamManager.Instance.CheckMatchForAchievements(AuthMatch);
		}

		if(successCallback != null) { 
			successCallback();
		}
	}

	/// <summary>
	/// A successful initial sync finishes the commit cycle. A failed one ends the session with a
	/// connection error.
	/// </summary>
	public void InitialSyncDidSucceed(WaitingForInitialSyncUserInteractionState userInteractionState) {
		FinishCommittingAction();
	}

	public void InitialSyncDidFail(WaitingForInitialSyncUserInteractionState userInteractionState) {
		AbortMatchAfterFailureToGetMatchState();
	}

	public string GetMatchServiceIdentifier() {
		return AuthMatch.ServiceIdentifier;
	}

	/// <summary>
	/// Wraps the username in the player's colour BBCode and a closing "[-]". An unknown identifier
	/// gives a grey "Unknown".
	/// </summary>
	public string GetEnclosedNameForPlayer(string serviceIdentifier) {
		PlayerMatchEntry entry =
			this.AuthMatch.PlayerMatchEntries.FirstOrDefault(x=>x.User.ServiceIdentifier.Equals(serviceIdentifier));
		if(entry != null) {
			return OrtusColors.BBCodeForPlayerColor(entry.PlayerColor) + entry.User.Username + "[-]";
		}
		return OrtusColors.BBCodeLabelGrey + "Unknown[-]";
	}

	public bool ContainsPlayerInfo(string serviceIdentifier) {
		return this.AuthMatch.PlayerMatchEntries.FirstOrDefault(x=>x.User.ServiceIdentifier.Equals(serviceIdentifier)) != null;
	}

	/// <summary>
	/// Switching to chat mode counts as reading: the unread flag and notifications are cleared, and
	/// the newest message is saved.
	/// </summary>
	public void DidToggleChatTable(bool isChatMode) {
		this.IsGameLogInChatMode = isChatMode;

		if(this.IsGameLogInChatMode)
		{
			this.HasUnreadGameLogMessages = false;
			this.GameChatToggle.HideGameChatNotification();
			InGameHelpButtonBehavior.Instance.HideGameChatNotification();

			// save the most recent message
			if (this.GameChatMessages.Count > 0)
			{
				MatchMessage lastMessage = this.GameChatMessages.GetLast();

				// check to see if the message has duplicates
				StartCoroutine(this.SaveMatchMessageRunner(lastMessage));
			}

		}
	}

	/// <summary>
	/// The chat webservice gets 1 while a chat table exists and 5 otherwise.
	/// </summary>
	public float GetRefreshDelay() {
		if(GameChatTable != null) {
			return 1;
		}
		return 5;
	}

	/// <summary>
	/// New messages are merged and re-sorted by Created. Only the last message from another user is
	/// checked for newness against the database. The sound is skipped on the first poll.
	/// </summary>
	public void DidReceiveGameChatMessages(List<MatchMessage> newMessages, bool wasFirstPoll) {
		this.GameChatMessages.AddRange(newMessages);
		this.GameChatMessages.Sort((MatchMessage x, MatchMessage y) => x.Created.CompareTo(y.Created));

		User loggedInUser = CymeMexSettings.Instance.LoggedInUser;
		List<MatchMessage> noneUserMessages =
			newMessages.Where(x => !x.FromUserServiceIdentifier.Equals(loggedInUser.ServiceIdentifier)).ToList();
		bool hasReceivedForeignMessages = false;
		if(noneUserMessages.Count > 0) {
			hasReceivedForeignMessages = DatabaseManagerBehavior.Instance.IsMatchMessageNew(noneUserMessages.GetLast());
		}
		
		if(hasReceivedForeignMessages && !wasFirstPoll) {
			DarkTonic.MasterAudio.MasterAudio.PlaySound("messageTone1");
		}
		
		if(this.GameChatTable != null)
		{
			this.GameChatTable.AddGameChatMessages(newMessages);

			if(hasReceivedForeignMessages)
			{
				// save last message
				if (this.GameChatToggle.IsChatShowing)
				{
					DatabaseManagerBehavior.Instance.SaveMatchMessageIfNew(noneUserMessages.GetLast());
				}
				else
				{
					this.HasUnreadGameLogMessages = true;
					this.GameChatToggle.ShowGameChatNotification();
					InGameHelpButtonBehavior.Instance.ShowGameChatNotification();
				}
			}
		}
		else if(hasReceivedForeignMessages)
		{
			// mark as unread
			this.HasUnreadGameLogMessages = true;
			InGameHelpButtonBehavior.Instance.ShowGameChatNotification();
		}
	}

	/// <summary>
	/// Adds the sent message to the sorted list and to the table if one exists.
	/// </summary>
	public void DidSendGameChatMessage(MatchMessage message) { 
		MasterAudio.PlaySound ("messageNoTone"); // message sent, don't play a tone

		this.GameChatMessages.Add(message);
		this.GameChatMessages.Sort((MatchMessage x, MatchMessage y) => x.Created.CompareTo(y.Created));

		// if table view exists, update it
		if(this.GameChatTable != null)
		{
			this.GameChatTable.AddGameChatMessage(message);
		}
	}

	/// <summary>
	/// Waits for any database save already running before saving the message if it is new.
	/// </summary>
	IEnumerator SaveMatchMessageRunner(MatchMessage message){
		if (DatabaseManagerBehavior.Instance.WaitingOnDatabaseSaveIO ()) {
			yield return StartCoroutine (DatabaseManagerBehavior.Instance.WaitOnDatabaseSaveIO ());
		}
		DatabaseManagerBehavior.Instance.SaveMatchMessageIfNew(message);
	}

	#endregion

}
