/*
 * Drives one match on screen as an abstract base whose tutorial, offline and online subclasses
 * supply commit, perspective, mulligan and menu rules. SetUpWithMatch builds the single tagged
 * controller object and picks the subclass from the match. It then runs camera, gesture, gameplay
 * prefab, interaction and database setup in a fixed order, and the subclass finishes launching
 * last. After model changes, UpdateGameState and UpdateUserInteractionState turn the current turn
 * state into a turn indicator, a local-turn flag, a reminder coroutine and a user interaction
 * state. Pause status follows the menu root and the loading screen, and is broadcast through
 * static events.
 */
using DarkTonic.MasterAudio;
using CymeMex;
using CymeMex.Client.Database.Managers;
using CymeMex.Models;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// At most one controller exists at a time. It is found by its GameObject tag rather than a stored
/// reference, and SetUpWithMatch throws if one is already present.
/// </summary>
public abstract class MatchControllerBehavior : MonoBehaviour, IMatchControllerBehavior, ITouchHandler, IGameOverMenuBehaviorDelegate, IRootBehaviorDelegate
{
	/// <summary>
	/// These events are static, so listeners need no instance. SetUpWithMatch drops every
	/// subscriber of both pause events at the start of each match, so listeners must subscribe
	/// after setup.
	/// </summary>
	public static event Action didPauseGame;
	public static event Action didResumeGame;
	
	/// <summary>
	/// Raised when the intro sequence ends. IntroSequenceDidEnd then removes every subscriber, so
	/// each intro needs fresh subscriptions; SetUpWithMatch does not clear it.
	/// </summary>
	public static event Action didEndIntroAnimation;
	
	/// <summary>
	/// Set only in SetUpWithMatch and passed to the analytics calls made by the menus below.
	/// </summary>
	protected AuthoritativeMatchType authMatchType;
	
	public AuthoritativeMatchType AuthMatchType {
		get { return authMatchType; }
	}
	
	AITweetIntentBehavior tweetIntentBehavior;
	protected AITweetIntentBehavior TweetIntentBehavior {
		get { return tweetIntentBehavior; }
	}
	
	public bool IsAIChatEnabled {
		get { return CymeMexSettings.Instance.AIChatEnabled; }
	}
	
	/// <summary>
	/// Set true by DidTapContinueWatchingGameButton; nothing in this class sets it back to false.
	/// </summary>
	public bool IsContinueWatchingGame { get; set; }
    
	/// <summary>
	/// When true, UpdateUserInteractionState returns at once, freezing the current interaction
	/// state. StopUpdatingUISAfterForfeit sets it.
	/// </summary>
	protected bool StopUpdatingUIS { get; set; }
	
	/// <summary>
	/// Null until SetUpWithMatch assigns it, so IsGameTimed, UpdateGameState and the menus only
	/// work after setup.
	/// </summary>
	protected CymeMex.Models.DTO.v1.AuthoritativeMatch AuthMatch { get; set; }
	
	bool isGamePaused;
	public bool IsGamePaused {
		get {
			return isGamePaused;
		}
		// Events fire only on a real change: setting true twice in a row raises didPauseGame once.
		set {
			if (isGamePaused != value) {
				isGamePaused = value;
				
				if (value) {
					if (didPauseGame != null)
						didPauseGame();
				} else {
					if (didResumeGame != null)
						didResumeGame();
				}
			}
		}
	}
	
	/// <summary>
	/// For online subclasses, a true result makes UpdateUserInteractionState poll for remaining
	/// time on every call.
	/// </summary>
	public bool IsGameTimed () {
		return AuthMatch.TurnTimersEnabled;
	}
	
	/// <summary>
	/// UpdateGameState sets this when the current player is the camera's perspective player. The
	/// reminder coroutine keeps looping only while it stays true.
	/// </summary>
	bool isLocalTurn;
	public bool IsLocalTurn {
		get { return isLocalTurn; }
		set { isLocalTurn = value; }
	}
	
	// if the match is online, this method will return false if the player is still waiting for neighbors to submit
	// initial mulligans
	// if the match is offline, it will always return true
	public virtual bool HasFinishedMulliganRenders () {
		return true;
	}
	
	/// <summary>
	/// Searches the scene by tag on every access, so it returns null before setup or once the
	/// tagged object is gone. Setup code relies on the tag being set before components are added.
	/// </summary>
	public static MatchControllerBehavior Instance {
		get {
			GameObject go = GameObject.FindGameObjectWithTag("MatchControllerBehavior");
			if (go == null)
				return null;
			return go.GetComponent<MatchControllerBehavior>();
		}
	}
	
	/// <summary>
	/// Unity defers Destroy until the end of the current frame, so these objects still exist for
	/// the rest of the frame that calls Clear.
	/// </summary>
	public static void Clear() {
		// destroy children...
		GameObject[] gameplayObjects = GameObject.FindGameObjectsWithTag("GameplayPrefab");
		foreach (GameObject go in gameplayObjects) {
			GameObject.Destroy(go);
		}
		
		// and destroy oneself
		GameObject tmpInstance = GameObject.FindGameObjectWithTag("MatchControllerBehavior");
		if (tmpInstance != null) {
			GameObject.Destroy(tmpInstance);
		}
	}
	
	/// <summary>
	/// Order matters here. The tag is set before any component is added, so Instance resolves this
	/// object inside SetupCamera. Unity runs Awake during AddComponent, which subscribes to the
	/// loading screen events before the match is configured.
	/// </summary>
	public static void SetUpWithMatch (AuthoritativeMatch match, AuthoritativeMatchType matchType) {
		if (Instance != null) {
			throw new Exception("trying to reinstantiate the match controller game object!");
		}
		
		GameObject go = new GameObject();
		go.tag = "MatchControllerBehavior";
		
		// Clears callbacks held over from an earlier match, so they do not run for this one.
		didPauseGame = null;
		didResumeGame = null;
		
		MatchControllerBehavior mainInstance;
		
		// Local tutorial matches get the tutorial subclass, fed with the tutorial's real-time
		// actions. Other local matches run offline, and every non-local match runs online.
		if (match.IsMatchOnlyLocal) {
			if (match.Match is TutorialMatch) {
				mainInstance = go.AddComponent<TutorialMatchControllerBehavior>();
				(mainInstance as TutorialMatchControllerBehavior).SetUp((match.Match as TutorialMatch).RealTimeActions);
				go.name = "TutorialMatchController";
			} else {
				mainInstance = go.AddComponent<OfflineMatchControllerBehavior>();
				go.name = "OfflineMatchController";
			}
		} else {
			mainInstance = go.AddComponent<OnlineMatchControllerBehavior>();
			go.name = "OnlineMatchController";
		}

		// Written to the field rather than the property, so no didPauseGame event is raised. The
		// match starts paused until the pause status is next recomputed.
		mainInstance.isGamePaused = true;
		
		mainInstance.AuthMatch = match;
		mainInstance.authMatchType = matchType;
		
		// ConfigureMatch runs before camera and gesture setup, which both read AuthMatch.Match.
		mainInstance.ConfigureMatch();

        mainInstance.SetupOverlayCamera();
		mainInstance.SetupCamera();
		mainInstance.SetupGestureBehavior();

        mainInstance.SetupTweetIntents();
		
		// some common setup
		GameObject gameplayPrefab = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GameplayPrefab"), Vector3.zero, Quaternion.identity);
		gameplayPrefab.transform.parent = mainInstance.transform;
		
		// set it up...
		GameBehavior.Instance.SetupMatch(mainInstance.AuthMatch.Match);
		mainInstance.CreateUserInteractionBehavior();
		
		// save to database...
		if (!(mainInstance.AuthMatch.Match is TutorialMatch))
		    mainInstance.SaveMatchToDatabaseIfNew();
		
		// do any subclasses need to load anything?
		mainInstance.FinishLaunchingMatch();
		
		mainInstance.UpdateTurnIndicator();
	}
	
	/// <summary>
	/// Called each time the loading screen finishes hiding. The perspective player's position in
	/// the match player list, plus the number of player entries, tell the intro where the local
	/// seat is.
	/// </summary>
	public void SetUpIntroSequence () {
		IPlayer playerWithPerspective = GetPlayerWhoShouldHavePerspective();
		int localPlayerIndex = AuthMatch.Match.Players.IndexOf(playerWithPerspective);
		int numberOfPlayers = AuthMatch.PlayerMatchEntries.Count;
		
		// True only when no action has been committed yet; any tutorial level other than the
		// opening moves (level 0) forces it back to false.
		bool hasBegunGame = AuthMatch.Match.GetAllCommittedActions().Count == 0;
		if (AuthMatch.Match is TutorialMatch && (AuthMatch.Match as TutorialMatch).TutorialLevel != 0)
			hasBegunGame = false;
		
		IntroSequenceBehavior.Instance.PlaySequence(localPlayerIndex, numberOfPlayers, hasBegunGame, delegate() {
			IntroSequenceDidEnd();
		});
	}
	
	private void IntroSequenceDidEnd () {
		if (didEndIntroAnimation != null) {
			didEndIntroAnimation();
			didEndIntroAnimation = null;
		}
	}
	
	/// <summary>
	/// Subclasses decide how an action is applied; actionAlreadyRendered tells them the view
	/// already shows it. The shorter overloads below pass false for it and null for any callback
	/// left out.
	/// </summary>
	public abstract void CommitAction (IOrtusAction action, System.Action success, System.Action failure, bool actionAlreadyRendered);
	
	/// <summary>
	/// The game counts as paused while the menu root blocks touches or a loading screen is up. The
	/// property raises an event only when this result changes.
	/// </summary>
	private void UpdateGamePauseStatus () {
		IsGamePaused = MainMenuRootBehavior.Instance.IsBlocking || LoadingScreenManager.IsLoading;
	}
	
	protected void SetupOverlayCamera () {
        TutorialCameraBehavior.Instance.SetupCamera();
    }
	
	/// <summary>
	/// Reaches the controller through Instance, which only works because SetUpWithMatch tags the
	/// object before calling this.
	/// </summary>
	protected virtual void SetupCamera () {	
		CameraBehavior.Instance.MatchModel = AuthMatch.Match;
		CameraBehavior.Instance.AdjustCamera(Instance.GetPlayerWhoShouldHavePerspective(), CameraZoomMode.PlayerFiefs, 0f);
		CameraBehavior.Instance.SetGesturesAllowed(true);
	}
	
	protected void SetupTweetIntents ()
	{
		this.tweetIntentBehavior = this.gameObject.AddComponent<AITweetIntentBehavior> ();
	}
	
	/// <summary>
	/// Must run after AuthMatch is set, because the gesture behavior receives the match model right
	/// after its prefab is created.
	/// </summary>
	void SetupGestureBehavior () {
		GameObject.Instantiate(Resources.Load("Prefabs/GestureBehavior"));
		GestureBehavior.Instance.MatchModel = AuthMatch.Match;
	}
	
	/// <summary>
	/// Wires the shared interaction behavior to the match, the engine and the perspective player,
	/// then chooses the first interaction state. SetUpWithMatch calls it after
	/// GameBehavior.SetupMatch.
	/// </summary>
	void CreateUserInteractionBehavior () {
		UserInteractionBehaviour interaction = UserInteractionBehaviour.Instance;
		interaction.Match = AuthMatch.Match;
		interaction.Engine = OrtusEngine.Instance;
		interaction.PlayerWithPerspective = GetPlayerWhoShouldHavePerspective();
		
		UpdateUserInteractionState();
	}

	/// <summary>
	/// Subclasses call this after an action is committed, so the interaction state follows the new
	/// turn state.
	/// </summary>
	protected void FinishCommittingAction () {
		UpdateUserInteractionState();
	}

	/// <summary>
	/// Defaults for subclasses: no mandatory action and no follow camera. SetFollowCameraEnabled
	/// does nothing at this level.
	/// </summary>
	public virtual IOrtusAction GetNextMandatoryAction () {
		return null;
	}
	
	public virtual bool GetFollowCameraEnabled () {
		return false;
	}
	
	public virtual void SetFollowCameraEnabled (bool enabled) {
		// no-op
	}
	
    /// <summary>
    /// After a forfeit, background taps stop popping menus, UpdateUserInteractionState becomes a
    /// no-op and the reminder coroutine stops. Nothing in this class turns these back on.
    /// </summary>
    public virtual void StopUpdatingUISAfterForfeit()
    {
        shouldPopMenuWithBackgroundTap = false;
        StopUpdatingUIS = true;
        StopCoroutine("OpponentPlayerCoughs");
    }
	
	// this method should be caled by subclass PlayerBehavior every time the player selects something
	// in the game. this method will reset the cough timer
	public void UserDidInput () {
		// StopCoroutine by name only stops coroutines started with the same string, so every start
		// of the reminder in this class uses the string form.
		if (!AuthMatch.IsMatchOnlyLocal && IsLocalTurn) {
			StopCoroutine("OpponentPlayerCoughs");
			StartCoroutine("OpponentPlayerCoughs");
		}
	}
	
	// the point of this next method is to update the center of the background. things like the font scoreboard and the little gear thing
	public void UpdateGameState () {		
		UpdateCenterBraid();
		
		// No turn-indicator or turn-ownership update while another player holds control (a state of
		// the kind GetAnotherPlayerCanActUserInteractionState gives, matched by type: calling it
		// online would use up the initial sync), during game setup, or until mulligan renders finish.
		if (UserInteractionBehaviour.Instance.CurrentState is WaitingForNonHumanActionUserInteractionState or WaitingForServerUserInteractionState || AuthMatch.Match.CurrentTurn().CurrentStateObject is SetUpGameTurnState || !HasFinishedMulliganRenders())
			return;
		
		// update whose turn it is
		UpdateTurnIndicator();
		
		// The winner's id is copied and saved only while it is still unset, so repeated updates
		// after the game ends write to the database once.
		if (AuthMatch.Match.IsGameOver()) {
			if (AuthMatch.WinningPlayerServiceIdentifier == null && AuthMatch.Match.WinningPlayer() != null) {
				AuthMatch.WinningPlayerServiceIdentifier = AuthMatch.Match.WinningPlayer().UserServiceIdentifier;
                SaveMatchToDatabase();
			}
			IsLocalTurn = false;
			return;
		}
		
		// The local turn is measured against the camera's perspective player. On the switch into
		// the local turn, an idle turn with no main action yet gets the bell and a target-area
		// flash. An idle turn whose main action is already done gets only the flash, and only
		// online.
		if (AuthMatch.Match.CurrentPlayer() == CameraBehavior.Instance.PlayerWithPerspective) {
			if (!IsLocalTurn) {
				IsLocalTurn = true;
				
                if (AuthMatch.Match.CurrentTurn().CurrentTurnState == TurnState.Idle)
                {
                    if(!AuthMatch.Match.CurrentTurn().HasHadMainAction())
                    {
                        MasterAudio.PlaySound("bellToll");
                        PlayerBehavior playerBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(CameraBehavior.Instance.PlayerWithPerspective) as PlayerBehavior;
                        playerBehavior.FlashTargetAreaBehavior();
                    }
                    else if (!AuthMatch.IsMatchOnlyLocal)
                    {
                        PlayerBehavior playerBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(CameraBehavior.Instance.PlayerWithPerspective) as PlayerBehavior;
                        playerBehavior.FlashTargetAreaBehavior();
                    }
                }
				if (!AuthMatch.IsMatchOnlyLocal)
					StartCoroutine("OpponentPlayerCoughs");
			} else {
                // It was already the local turn: online games restart the reminder so its wait
                // counts from this update.
                if (!AuthMatch.IsMatchOnlyLocal)
                {
                    StopCoroutine("OpponentPlayerCoughs");
                    StartCoroutine("OpponentPlayerCoughs");
                }
			}		
		} else {
			// Another player's turn: clear the flag and stop the online reminder.
			IsLocalTurn = false;
			if (!AuthMatch.IsMatchOnlyLocal)
				StopCoroutine("OpponentPlayerCoughs");
		}
	}

	/// <summary>
	/// Values are in seconds. The first reminder waits the initial time; later ones wait a random
	/// span between the min and max.
	/// </summary>
	float kCoughInitialWaitTime = 20f;
	float kCoughMinWaitTime = 10f;
	float kCoughMaxWaitTime = 20f;
	/// <summary>
	/// Loops while it is the local turn, the game is not over and no game-over panel is on the menu
	/// stack. Each pass waits waitTime seconds of frame time. Then, if the centre braid is not
	/// animating, it plays a throat-clear at a living opponent's position and flashes the current
	/// player's target area.
	/// </summary>
	IEnumerator OpponentPlayerCoughs () {
		float time = 0f;
		float waitTime = kCoughInitialWaitTime;
		
		while (IsLocalTurn && 
				AuthMatch.Match.CurrentPlayer() == CameraBehavior.Instance.PlayerWithPerspective && 
				!AuthMatch.Match.IsGameOver() && 
				!MainMenuRootBehavior.Instance.PanelControllers.Any(x => x is GameOverMenuBehavior)) {

			// This wait also ends early when IsLocalTurn turns false; the outer condition then
			// ends the coroutine.
			while (time < waitTime && IsLocalTurn) {
				time += Time.deltaTime;
				yield return 0;
			}
			
			if (IsLocalTurn && AuthMatch.Match.CurrentPlayer() == CameraBehavior.Instance.PlayerWithPerspective && !GameBehavior.Instance.CenterBraidBehavior.IsAnimating) {
				// The opponent index starts one past the perspective player in the living-player
				// list. It then adds OrtusRandom.Value times the living count minus one, truncated
				// to an int.
				int indexOfNextOpponent = AuthMatch.Match.LivingPlayers.IndexOf(CameraBehavior.Instance.PlayerWithPerspective) + 1;
				IPlayer opponent = AuthMatch.Match.LivingPlayers.Get(indexOfNextOpponent+ (int)((AuthMatch.Match.LivingPlayers.Count-1) * OrtusRandom.Value));
				MasterAudio.PlaySound3DAtVector3("clearThroat", CameraBehavior.Instance.OrtusTransformForPlayer(opponent).Position);
				
				PlayerBehavior localPlayer = ModelBehaviorMapper.Instance.GetBehaviorForModel(AuthMatch.Match.CurrentPlayer()) as PlayerBehavior;
				localPlayer.FlashTargetAreaBehavior();
			}
			
			time = 0f;
			// Example: a random value of 0.5 gives 10 + (20 − 10) × 0.5 = 15 seconds until the
			// next reminder.
			waitTime = kCoughMinWaitTime + (kCoughMaxWaitTime - kCoughMinWaitTime) * OrtusRandom.Value;
		}
	}
	
	/// <summary>
	/// Called at the end of SetUpWithMatch and from UpdateGameState. The indicator is left
	/// untouched during pre-game setup, the mulligan wait and a finished turn.
	/// </summary>
	private void UpdateTurnIndicator () {
		TurnState currentTurnState = AuthMatch.Match.CurrentTurn().CurrentTurnState;
		
		// Make sure Game is setup and all fiefs are claimed before update
		if (currentTurnState != TurnState.PregameGameSetup &&
            currentTurnState != TurnState.PregameWaitingForMulligans &&
			currentTurnState != TurnState.Finished)
			GameBehavior.Instance.UpdateTurnIndicator(AuthMatch.Match.CurrentPlayer());
	}
	
	/// <summary>
	/// The current turn's main action decides whether the centre highlight is hidden. A politics
	/// action hides it only once it has a resign action, and an attack only while the turn is idle.
	/// Any other action, including a null one (type patterns never match null), always hides it.
	/// </summary>
	private void UpdateCenterBraid () {
		IOrtusAction mainAction = AuthMatch.Match.CurrentTurn().MainAction;
		
		switch (mainAction) {
			case IPoliticsAction _: {
				IPoliticsAction politicsAction = (IPoliticsAction)mainAction;
				if (politicsAction.ResignAction != null)
					GameBehavior.Instance.CenterBraidBehavior.HideHighlight();
				break;
			}
			case AttackAction _: {
				if (AuthMatch.Match.CurrentTurn().CurrentTurnState == TurnState.Idle)
					GameBehavior.Instance.CenterBraidBehavior.HideHighlight();
				break;
			}
			default: {
				GameBehavior.Instance.CenterBraidBehavior.HideHighlight();
				break;
			}
			
		}
		
	}
	
	/// <summary>
	/// Picks the next state in strict priority: database I/O wait, game over, offline pre-game
	/// setup, mulligans, unfinished mulligan renders, another player in control, then one state per
	/// turn state. A null result keeps the current state and skips the camera check. An unknown
	/// turn state throws.
	/// </summary>
	public virtual void UpdateUserInteractionState () {
		if (StopUpdatingUIS)
			return;

		// Online timed games ask the subclass to poll for remaining time on every call, before any
		// state is chosen.
		if (IsGameTimed() && this is OnlineMatchControllerBehavior) {
			((this as OnlineMatchControllerBehavior)).HandlePollingForTimeLeft(); 
		}
		
		IUserInteractionState newState = null;
		
		UserInteractionBehaviour interaction = UserInteractionBehaviour.Instance;
		TurnState state = AuthMatch.Match.CurrentTurn().CurrentTurnState;
		
        if (DatabaseManagerBehavior.Instance.WaitingOnDatabaseIO())
            newState = new WaitingForDatabaseUserInteractionState(interaction);
        else if (ShouldShowGameOverMenu())
        {
            // Game over is entered once: if that state is already current, nothing changes.
            // Otherwise background taps stop popping menus, and the matchmaking flag is cleared
            // for matchmaking games.
            if (interaction.CurrentState is GameOverUserInteractionState)
                newState = null;
            else
            {
                shouldPopMenuWithBackgroundTap = false;
                newState = new GameOverUserInteractionState(interaction);
                if (CymeMexSettings.Instance.PlayerInMatchmakingGame && AuthMatchType == AuthoritativeMatchType.Matchmaking)
                    CymeMexSettings.Instance.PlayerInMatchmakingGame = false;
            }
        }
        else
			if (state == TurnState.PregameGameSetup && !AuthMatch.IsGameOnline())
				newState = new WaitingForGameStartUserInteractionState(interaction);
			else
				if (state == TurnState.PregameWaitingForMulligans)
					if (HasPlayerWithPerspectiveMulliganed()) {
						// Once the perspective player has mulliganed, control goes to the
						// other-player state. If the mulligan state is already showing, it is
						// reset in place instead of replaced.
						newState = GetAnotherPlayerCanActUserInteractionState();
					} else if (interaction.CurrentState is MulliganUserInteractionState) {
						newState = null;
						(interaction.CurrentState as MulliganUserInteractionState).Reset();
					} else {
						newState = GetMulliganUserInteractionState();
					}
				else if (!HasFinishedMulliganRenders()) {
					newState = null;
				} else if (GetCanAnotherPlayerControlUserInteraction()) {
					newState = GetAnotherPlayerCanActUserInteractionState();
				} else if (state == TurnState.Idle) {
					newState = new IdleUserInteractionState(interaction);
				} else if (state == TurnState.BattleAttackDamageResolution || state == TurnState.BattleDefenseDamageResolution) {
					newState = new AttackDamageAssignmentUserInteractionState(interaction);
				} else if (state == TurnState.BattleWaitingForAttackerRansom || state == TurnState.BattleWaitingForDefenderRansom) {
					newState = new AttackRansomUserInteractionState(interaction);
				} else if (state == TurnState.BattleWaitingForAttackForceSelection) {
					// For a viking attack, this step goes to the other-player state instead of
					// local force selection.
					if ((AuthMatch.Match.CurrentTurn().MainAction as IAttackAction).IsVikingAttack) {
						newState = GetAnotherPlayerCanActUserInteractionState();
					} else {
						newState = new AttackForceSelectionUserInteractionState(interaction);
					}
				} else if (state == TurnState.BattleWaitingForBattleCard) {
					newState = GetAnotherPlayerCanActUserInteractionState();
				} else if (state == TurnState.BattleWaitingForChurchDecides) {
					newState = new AttackChurchDecidesUserInteractionState(interaction);
				} else if (state == TurnState.BattleWaitingForDefenseForceSelection) {
					newState = new AttackForceSelectionUserInteractionState(interaction);
				} else if (state == TurnState.BattleWaitingForSpoilsPlacement) {
					newState = new AttackSpoilsPlacementUserInteractionState(interaction);
				} else if (state == TurnState.Finished) {
					newState = GetAnotherPlayerCanActUserInteractionState();
				} else if (state == TurnState.JoustCleanUp) {
					newState = GetAnotherPlayerCanActUserInteractionState();
				} else if (state == TurnState.JoustPlaceSpoils) {
					newState = new JoustingResolutionUserInteractionState(interaction);
				} else if (state == TurnState.JoustPokerPhase) {
					newState = GetAnotherPlayerCanActUserInteractionState();
				} else if (state == TurnState.JoustSelectAnte) {
					newState = new JoustingChooseAnteUserInteractionState(interaction);
				} else if (state == TurnState.JoustSelectTilter) {
					newState = new JoustingChooseTilterUserInteractionState(interaction);
				} else if (state == TurnState.PoliticsWaitingForCounter || state == TurnState.PoliticsWaitingForVassal) {
					newState = new PoliticsUserInteractionState(interaction);
				} else if (state == TurnState.PoliticsWaitingForSpoilsPlacement) {
					newState = new PoliticsIntrigueFiefSpoilsPlacementUserInteractionState(interaction);
				} else if (state == TurnState.PoliticsWaitingForSpoilsSelection) {
					newState = new PoliticsIntrigueFiefSpoilsSelectionUserInteractionState(interaction);
				} else if (state == TurnState.VikingPlayerControl) {
					newState = new AttackPlayerSelectionUserInteractionState(interaction);
				} else if (state == TurnState.VikingsWaitingForBeadRemoval ||
						   state == TurnState.VikingsWaitingForCardDraw ||
						   state == TurnState.VikingsWaitingForTokenDraw ||
						   state == TurnState.VikingEndOfTurn) {
					newState = GetAnotherPlayerCanActUserInteractionState();
				} else {
						throw new Exception("got unhandled turn state!");
				}
		
		// Only an actual change of state calls UpdateCameraMode, which may pull the camera out of
		// the centre view.
		if (newState != null) {
			interaction.CurrentState = newState;
			UpdateCameraMode();
        }
	}
	
	/// <summary>
	/// Subclass hooks: SetUpWithMatch calls ConfigureMatch before camera setup and
	/// FinishLaunchingMatch near the end. The state logic and the menus in this class call the
	/// others.
	/// </summary>
	public abstract bool GetCanAnotherPlayerControlUserInteraction ();
	protected abstract void ConfigureMatch ();
	protected abstract void FinishLaunchingMatch ();
	protected abstract bool ShouldShowGameOverMenu ();
	public abstract IPlayer GetPlayerWhoShouldHavePerspective ();
	
	public abstract IEnumerable<IPlayer> GetLocalHumanPlayers ();
	
	public abstract void DidTapReturnToMainMenuButton(bool fromGameOver);
	
	protected abstract void UpdateMatchStatusForPotentialPlayerEliminationWithCommittedAction (CymeMex.Models.v1.IOrtusAction action);
	public abstract IUserInteractionState GetAnotherPlayerCanActUserInteractionState ();
	public abstract IUserInteractionState GetMulliganUserInteractionState ();
	
	public abstract bool HasPlayerWithPerspectiveMulliganed ();
	public abstract void SubmitChatMessage (string content);
	
	public abstract void ForfeitMatch (bool showAlerts);
	
	// initialization...
	public void Awake () {
		// OnDestroy removes the same handlers, so the static loading screen events do not keep a
		// destroyed controller.
		LoadingScreenManager.didStartShowingLoadingScreen += LoadingScreenManagerStartShowingLoadingScreen;
		LoadingScreenManager.didFinishHidingLoadingScreen += LoadingScreenManagerStartHidingLoadingScreen;
	}
	
	public void Start () {
		// Makes this controller the menu root's delegate, so touch blocking and background taps
		// reach the handlers below.
		MainMenuRootBehavior.Instance.Delegate = this;
	}
	
	public void OnDestroy () {
        LoadingScreenManager.didStartShowingLoadingScreen -= LoadingScreenManagerStartShowingLoadingScreen;
        LoadingScreenManager.didFinishHidingLoadingScreen -= LoadingScreenManagerStartHidingLoadingScreen;
    }
	
	public void OnEnable () {
		// Touch observation follows enable and disable, so a disabled controller receives no
		// touches.
		TouchEventManager.Instance.RegisterObserver(this);
	}
	
	public void OnDisable () {
		TouchEventManager.Instance.UnregisterObserver(this);
	}
	
	/// <summary>
	/// Any dismissal, whatever the button index, sends the user back to the main menu with
	/// fromGameOver false.
	/// </summary>
	public void KickUserOutOfGameWithErrorMessage (string errorMsg) {
		AlertMenuEvents alertEvents = new AlertMenuEvents();
		alertEvents.DidDismissWithIndex += delegate(AlertMenuBehavior behavior, int index) {
			DidTapReturnToMainMenuButton(false);
		};
		
		AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", errorMsg, "OK", alertEvents);
	}

    /// <summary>
    /// Forfeit is disabled once the perspective player is no longer among the living players.
    /// </summary>
    protected virtual bool ShouldDisableForfeitButton()
    {
        return !AuthMatch.Match.LivingPlayers.Contains(CameraBehavior.Instance.PlayerWithPerspective);
    }
	
	public void ShowInGameMenu () {
		// Opens nothing while loading or while the menu root is already showing. ShowPopupMenu
		// then lets a background tap pop the panel.
		if (LoadingScreenManager.IsLoading || MainMenuRootBehavior.Instance.IsShowing)
			return;
		
		MainMenuRootBehavior rootBehavior = MainMenuRootBehavior.Instance;
		
		GameObject go = NGUIToolsExtras.AddChild(rootBehavior.AttachedObject, "MainMenuPrefabs/InGameMenuPanel");
		InGameMenuBehavior inGameMenuBehavior = go.GetComponent<InGameMenuBehavior>();
		inGameMenuBehavior.StyleButtons();
		if (ShouldDisableForfeitButton())
		    inGameMenuBehavior.DisableForfeit();
		
		rootBehavior.PushPanelController(inGameMenuBehavior, PanelControllerTransitionType.Left);
		
		ShowPopupMenu();
	}
	
	public virtual void ShowLogMenu (bool forceChat = false) 
	{
		if (LoadingScreenManager.IsLoading || MainMenuRootBehavior.Instance.IsShowing)
			return;
		OrtusAnalytics.GameUI("GameLog", AuthMatchType);
		
		MainMenuRootBehavior rootBehavior = MainMenuRootBehavior.Instance;
		string prefabName = "MainMenuPrefabs/InGameLogMenuPanel";
		GameObject go = NGUIToolsExtras.AddChild(rootBehavior.AttachedObject, prefabName);
		InGameLogMenuBehavior inGameLogMenuBehavior = go.GetComponent<InGameLogMenuBehavior>();

		// The log panel gets every committed action of the match as its data source.
		var dataSource = new InGameLogDataSource(AuthMatch.Match.GetAllCommittedActions());

		inGameLogMenuBehavior.dataSource = dataSource;

		rootBehavior.PushPanelController(inGameLogMenuBehavior, PanelControllerTransitionType.Left);
		
		ShowPopupMenu();
	}
	
	public void ShowStatsMenu () {
		if (LoadingScreenManager.IsLoading)
			return;
		// Unlike the in-game and log menus, the stats and opponents menus check only for loading,
		// not for a menu already showing.
		OrtusAnalytics.GameUI("Stats", AuthMatchType);
		
		MainMenuRootBehavior rootBehavior = MainMenuRootBehavior.Instance;
		string prefabName = "MainMenuPrefabs/InGameStatsMenuPanel";
		GameObject go = NGUIToolsExtras.AddChild(rootBehavior.AttachedObject, prefabName);
		InGameStatsMenuBehavior inGameStatsMenuBehavior = go.GetComponent<InGameStatsMenuBehavior>();
		
		// The perspective player's entry is matched by service identifier; FirstOrDefault yields
		// null when no entry matches.
		string perspectiveSI = GetPlayerWhoShouldHavePerspective().UserServiceIdentifier;
		PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries.FirstOrDefault(x => x.User.ServiceIdentifier.Equals(perspectiveSI));
		inGameStatsMenuBehavior.SetCurrentPlayer(playerMatchEntry);
		
		rootBehavior.PushPanelController(inGameStatsMenuBehavior, PanelControllerTransitionType.Left);
		
		ShowPopupMenu();
	}
	
	public virtual void ShowOpponentsMenu () {
		if (LoadingScreenManager.IsLoading)
			return;
		OrtusAnalytics.GameUI("Opponents", AuthMatchType);
		
		MainMenuRootBehavior rootBehavior = MainMenuRootBehavior.Instance;
		string prefabName = "MainMenuPrefabs/InGameOpponentsMenuPanel";
		GameObject go = NGUIToolsExtras.AddChild(rootBehavior.AttachedObject, prefabName);
		InGameOpponentsMenuBehavior inGameOpponentsMenuBehavior = go.GetComponent<InGameOpponentsMenuBehavior>();
		
		// Opponents are every match entry whose service identifier differs from the perspective
		// player's.
		inGameOpponentsMenuBehavior.SetUp(AuthMatch.PlayerMatchEntries.Where(x => !x.User.ServiceIdentifier.Equals(GetPlayerWhoShouldHavePerspective().UserServiceIdentifier)).ToList());
		
		rootBehavior.PushPanelController(inGameOpponentsMenuBehavior, PanelControllerTransitionType.Left);
		
		ShowPopupMenu();
	}
	
	public virtual void DidPressPlayerProfileMenu (IPlayer player) {
	}
	
	/// <summary>
	/// Unlike the popup menus, the chat clears shouldPopMenuWithBackgroundTap. A background tap
	/// then closes the chat, when no panel is stacked, instead of popping a panel.
	/// </summary>
	public void ShowChatPanel () {
		if (LoadingScreenManager.IsLoading)
			return;
		OrtusAnalytics.GameUI("Chat", AuthMatchType);
		
		InGameHelpButtonBehavior.Instance.HideSubPanel();
		InGameChatPanelBehavior.Instance.Show();
		MainMenuRootBehavior.Instance.UpdateBlockingBackground(true);
		shouldPopMenuWithBackgroundTap = false;
	}
	
	/// <summary>
	/// True while a panel opened through ShowPopupMenu is on top. DidTapRootBehaviorBackground
	/// reads it, and the forfeit, game-over and chat paths clear it.
	/// </summary>
	public bool shouldPopMenuWithBackgroundTap;
	public void ShowPopupMenu () {
		shouldPopMenuWithBackgroundTap = true;
		InGameHelpButtonBehavior.Instance.HideSubPanel();
		MainMenuRootBehavior.Instance.ShowBackgroundPanel();
		CameraBehavior.Instance.HideLeanMenu();
	}
	
	public virtual void HidePopupMenu () {
		CameraBehavior.Instance.ShowLeanMenu();
		MainMenuRootBehavior.Instance.HideBackgroundPanel();
	}
	
	/// <summary>
	/// Pauses the game while the card info panel is shown; HideInformationalUIS unpauses it. Color
	/// stays blue unless the card's deck is finite, and a tower always shows tower info whatever
	/// the card's own type.
	/// </summary>
	public virtual void ShowInformationalUIS (ICard card, bool isTower) {
		PlayerColor color = PlayerColor.Blue;
		if (card.Deck is IFiniteDeck) {
			IFiniteDeck finiteDeck = (IFiniteDeck)card.Deck;
			color = finiteDeck.DeckColor;
		}
		
		InformationalPanelBehavior.Instance.SetUp(isTower ? CardType.Tower : card.Type, color);
		InformationalPanelBehavior.Instance.FadeIn();
		IsGamePaused = true;
        OrtusAnalytics.CardInfo(isTower ? CardType.Tower : card.Type, AuthMatchType.ToString());
	}
	
	/// <summary>
	/// Finite decks are checked first and show the earl back in their own color. Army, joust,
	/// battle and viking decks show their back in blue, and any other deck shows the unknown type
	/// in blue.
	/// </summary>
	public virtual void ShowInformationalUIS (IDeck deck) {
		PlayerColor color = PlayerColor.Blue;
		CardType type = CardType.Unknown;
		
		if (deck is IFiniteDeck) {
			type = CardType.DeckBackEarl;
			color = (deck as IFiniteDeck).DeckColor;
		} else if (deck is ArmyDeck) {
			type = CardType.DeckBackArmy;
		} else if (deck is JoustDeck) {
			type = CardType.DeckBackJoust;
		} else if (deck is BattleDeck) {
			type = CardType.DeckBackBattle;
		} else if (deck is VikingArmyDeck){
            type = CardType.DeckBackViking;
        }
		
		InformationalPanelBehavior.Instance.SetUp(type, color);
		InformationalPanelBehavior.Instance.FadeIn();
		IsGamePaused = true;
        OrtusAnalytics.CardInfo(type, AuthMatchType.ToString());
	}
	
	/// <summary>
	/// Sets the pause flag false directly, without consulting the menu or loading state as
	/// UpdateGamePauseStatus does.
	/// </summary>
	public virtual void HideInformationalUIS () {
		InformationalPanelBehavior.Instance.FadeOut();
		IsGamePaused = false;
	}
	
	/// <summary>
	/// Each card in the perspective player's hand must have a CardBehavior mapped, since the cast
	/// result is used without a check.
	/// </summary>
	public void UpdateCardGlowInHand () {
		IPlayer playerWithPerspective = GetPlayerWhoShouldHavePerspective();
		
		foreach (ICard card in playerWithPerspective.Hand) {
			CardBehavior cardBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior;
			cardBehavior.UpdateGlowInHand();
		}
	}
	
	public void CommitAction (IOrtusAction action, System.Action success, System.Action failure) {
		CommitAction(action, success, failure, false);
	}
	
	public void CommitAction (IOrtusAction action) {
		CommitAction(action, null, null);
	}
	
	public void CommitAction (IOrtusAction action, System.Action success) {
		CommitAction(action, success, null);
	}

    /// <summary>
    /// Writes the whole authoritative match. It is called on first launch, unless the match is a
    /// tutorial or already stored under its service identifier, and again when a winner is
    /// recorded.
    /// </summary>
    protected void SaveMatchToDatabase()
    {
        DatabaseManagerBehavior.Instance.UpdateDBWithAuthoritativeMatch(AuthMatch);
    }

    private void SaveMatchToDatabaseIfNew()
    {
        var matchExistsInDB = DatabaseManagerBehavior.Instance.MatchExistsWithPSK(AuthMatch.ServiceIdentifier);
        
        if(!matchExistsInDB)
            SaveMatchToDatabase();
    }
    
	/// <summary>
	/// Hands the match to the database manager's delayed delete rather than removing it here.
	/// </summary>
	public void DeleteMatch() {
		DatabaseManagerBehavior.Instance.DelayedDeleteSavedAuthMatch(AuthMatch);
	}
	
	public void RootBehaviorWillShowPanelController (IRootBehavior rootBehavior, PanelControllerBehavior controller, PanelControllerTransitionType transitionType) {	
	}
	
	public void RootBehaviorDidShowPanelController (IRootBehavior rootBehavior, PanelControllerBehavior controller, PanelControllerTransitionType transitionType) {
	}
	
	/// <summary>
	/// Both blocking callbacks recompute the pause state through UpdateGamePauseStatus.
	/// </summary>
	public void RootBehaviorDidStartBlockingTouches (IRootBehavior rootBehavior) {
		UpdateGamePauseStatus();
	}
	
	public void RootBehaviorDidStopBlockingTouches (IRootBehavior rootBehavior) {
		UpdateGamePauseStatus();
	}
	
	/// <summary>
	/// Panels are popped only when opened through ShowPopupMenu. The chat closes on a background
	/// tap only when no panel is left on the menu stack.
	/// </summary>
	public void DidTapRootBehaviorBackground (IRootBehavior rootBehavior) {
		if (shouldPopMenuWithBackgroundTap) {
			HidePopupMenu();
			MainMenuRootBehavior.Instance.PopPanelControllerStack(PanelControllerTransitionType.Right);
		}
		
		if (InGameChatPanelBehavior.Instance.IsShowing && MainMenuRootBehavior.Instance.PanelControllers.Count == 0) {
			InGameChatPanelBehavior.Instance.Hide();
			MainMenuRootBehavior.Instance.UpdateBlockingBackground(false);
		}
	}

	/// <summary>
	/// Showing a loading screen recomputes the pause state, which pauses the game while it is up.
	/// </summary>
	public void LoadingScreenManagerStartShowingLoadingScreen () {
		UpdateGamePauseStatus();
	}
	
	/// <summary>
	/// Every time the loading screen finishes hiding, the intro sequence plays.
	/// </summary>
	public void LoadingScreenManagerStartHidingLoadingScreen () {
		SetUpIntroSequence();
	}
	
	// IGameOverMenuBehaviorDelegate
	public bool ShouldEnableContinueWatchingGameButton () {
		if (AuthMatch.Match.IsGameOver())
			return false;
		return true;
	}
	
	/// <summary>
	/// Sets the watching flag, restores the in-game buttons, pops the game-over panel and
	/// recomputes the interaction state. It then moves the camera to a top-down view of the
	/// perspective player with follow mode off.
	/// </summary>
	public void DidTapContinueWatchingGameButton () {
		IsContinueWatchingGame = true;
		
		InGameHelpButtonBehavior.Instance.ShowButton();
		InGameMenuButtonBehavior.Instance.ShowButton();
		
		MainMenuRootBehavior.Instance.PopPanelController(PanelControllerTransitionType.Right);
		MainMenuRootBehavior.Instance.HideBackgroundPanel();
		
		UpdateUserInteractionState();
		
		CameraBehavior.Instance.DisableFollowMode = true;
		CameraBehavior.Instance.AdjustCameraFocus(CameraBehavior.Instance.PlayerWithPerspective, CameraZoomMode.TopDown, 1.2f, false);

        OrtusAnalytics.GameUI("ContinueWatching", AuthMatchType);
	}
	
	// touch handling...
	public virtual void DidLongPressCardBehavior (ICardBehavior cardBehavior) {
		// Shows card info unless the card is hidden from the perspective player. Players are
		// checked in order, and the first rule matched for a player ends the loop. A face-down
		// tower shows as a tower; a card in any player's deck, another player's hand or army hand,
		// or a face-down joust poker container stays hidden.
		IPlayer playerWithPerspective = MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective();
		ICard card = cardBehavior.CardModel;
		
		bool shouldShowButton = true;
		bool isTower = false;
		
		foreach (var otherPlayer in AuthMatch.Match.Players) {
			PlayerBehavior otherPlayerBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(otherPlayer) as PlayerBehavior;
			
			if (otherPlayer.Towers.Contains(card) && !otherPlayerBehavior.TowersBehavior.IsFaceUp) {
				shouldShowButton = true;
				isTower = true;
				break;
			}
			
			if (otherPlayer.Deck.Cards.Contains(card)) {
				shouldShowButton = false;
				break;
			}
			
			if (otherPlayer != playerWithPerspective) {
				if (otherPlayer.Hand.Contains(card) ||
					otherPlayer.ArmyHand.Contains(card)) {
					shouldShowButton = false;
					break;
				}
			}
			
			if (otherPlayerBehavior.JoustPokerContainer != null && otherPlayerBehavior.JoustPokerContainer.AllCards.Contains(card) && !otherPlayerBehavior.JoustPokerContainer.IsFaceUp) {
				shouldShowButton = false;
				break;
			}
		}
		
		
		 // No information until revealed
		if (AuthMatch.Match.VikingsPlayer.DiscardPile.Contains(card) ||
            (ModelBehaviorMapper.Instance.GetBehaviorForModel(AuthMatch.Match.SharedVikingsDeck) as DeckBehavior).AllCards.Contains(card))
		{
		    // This check runs after the loop, so a card in the viking discard pile or the shared
		    // viking deck stays hidden even when it was matched as a tower.
		    shouldShowButton = false;
		}
		
		if (shouldShowButton) {
			ShowInformationalUIS(card, isTower);
		}
	}
	
	public virtual void DidTapCardBehavior (ICardBehavior cardBehavior) {
		// no-op
	}
	
	public virtual void DidLongPressDeckBehavior (IDeckBehavior deckBehavior) {
		ShowInformationalUIS(deckBehavior.DeckModel);
	}
	
	public virtual void DidTapDeckBehavior (IDeckBehavior deckBehavior) {
		// no-op
	}
	
	public virtual void DidTapPlayableAreaBehavior (PlayableAreaBehavior behavior) {
		// no-op
	}
	
	public virtual void DidTapVikingsBagBehavior (VikingBagBehavior behavior) {
		// no-op
	}
	
	public virtual void DidTapTargetAreaBehavior (ITargetAreaBehavior behavior) {
		// no-op
	}
	
	// Left in for the sake of Compatability and settings (Always Off)
	public virtual void DidTapTrainButton () {
		// no-op
	}
	
	// Left in for the sake of Compatability and settings (Always Off)
	public virtual void DidTapTowerButton () {
		// no-op
	}
	
	public virtual void DidTapConfirmButton () {
		// no-op
	}
	
	public virtual void DidTapCancelButton () {
		// no-op
	}
	
	public virtual void DidTapSingleGUIButton() {
		// no-op
	}
	
	public virtual void DidTapAttackButton() {
		// no-op. There is a sub-class though
	}      
    
    /// <summary>
    /// Each press steps back one level: close the chat, otherwise bring the camera back to the
    /// perspective player's fiefs, otherwise open the in-game menu.
    /// </summary>
    public void DidPressAndroidBackButton()
    {
        if(InGameChatPanelBehavior.Instance.IsShowing)
        {
            InGameChatPanelBehavior.Instance.Hide();
		    MainMenuRootBehavior.Instance.UpdateBlockingBackground(false);
        }
        else if(CameraBehavior.Instance.PlayerWithFocus != GetPlayerWhoShouldHavePerspective() || 
            CameraBehavior.Instance.Mode != CameraZoomMode.PlayerFiefs)
        {
            CameraBehavior.Instance.AdjustCameraFocus(GetPlayerWhoShouldHavePerspective(), CameraZoomMode.PlayerFiefs, 1.2f, false);
        }else{
            ShowInGameMenu();
        }
    }
	
	/// <summary>
	/// Only the centre angle view is ever left here, and only when no centre-area state is active.
	/// </summary>
	public void UpdateCameraMode () {
        if(CameraBehavior.Instance.Mode == CameraZoomMode.AngleCenter)
        {
            // If you're in the center mode but the battle is no longer attacking, move back to player fiefs
		    if(!IsCenterAreaReachable())
		    {
                CameraBehavior.Instance.AdjustCameraFocus(GetPlayerWhoShouldHavePerspective(), CameraZoomMode.PlayerFiefs, 1.2f, false);
            }
        }
	}
	
	/// <summary>
	/// True only for the listed attack, joust and politics spoils states; any other state,
	/// including null, gives false.
	/// </summary>
	public bool IsCenterAreaReachable () {
        IUserInteractionState currentState = UserInteractionBehaviour.Instance.CurrentState;
        if (currentState is AttackForceSelectionUserInteractionState ||
            currentState is AttackDamageAssignmentUserInteractionState ||
            currentState is AttackRansomUserInteractionState ||
            currentState is AttackSpoilsPlacementUserInteractionState ||
            currentState is JoustingResolutionUserInteractionState ||
            currentState is PoliticsIntrigueFiefSpoilsPlacementUserInteractionState ||
            currentState is JoustingChooseAnteUserInteractionState ||
                currentState is JoustingChooseTilterUserInteractionState)
        {
            return true;
        }
        else
            return false;
	}
	
	/// <summary>
	/// The entry is matched by service identifier. Non-AI players report Unselected, and AI players
	/// report their stored difficulty.
	/// </summary>
	public CymeMex.Models.v1.AIDifficultyMode GetAIDifficultyForPlayer (IPlayer player) {
		PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries.FirstOrDefault(x => x.User.ServiceIdentifier.Equals(player.UserServiceIdentifier));
		if (playerMatchEntry.PlayerAIType == CymeMex.Models.v1.AIType.NotAI)
			return CymeMex.Models.v1.AIDifficultyMode.Unselected;
		return playerMatchEntry.AIDifficulty;
	}
}
