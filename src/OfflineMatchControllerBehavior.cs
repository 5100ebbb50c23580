/*
 * Runs a match entirely on this device, either hotseat between humans or one human against AI
 * opponents, on top of the shared match controller. ConfigureMatch builds an AIActionManager for
 * each AI entry, keyed by the entry's user service identifier. That dictionary then decides which
 * players count as local humans, whether the AI may act now, and what the waiting state receives.
 * A committed action is applied, may change the match status, is saved, and is rendered unless
 * already rendered; it then finishes by switching perspective when a different hotseat player
 * acts. Forfeiting asks for confirmation, then records an offline loss in a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CymeMex;
using CymeMex.Models.v1;
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using Assets.Scripts.AI;
using CymeMex.Utilities.Shared;
using MATCH = CymeMex.Models.v1.IMatch;
using PLAYER = CymeMex.Models.v1.IPlayer;

public class OfflineMatchControllerBehavior : MatchControllerBehavior
{
	#region Server / Authoritative State
	#region Additional Instance Variables for Hotseat
	/// <summary>
	/// Stays empty when every entry is human; ConfigureMatch must run before any member that reads
	/// it, since it is only created there.
	/// </summary>
	protected Dictionary<string, AIActionManager> aiPlayerObjectDictionary;
	#endregion
	#endregion

	#region returns value
	public override bool GetFollowCameraEnabled()
	{
		return CymeMexSettings.Instance.OfflineFollowCameraEnabled;
	}
	#endregion

	#region no return value
	#region UI Notifications
	public override void SetFollowCameraEnabled(bool enabled)
	{
		CymeMexSettings.Instance.OfflineFollowCameraEnabled = enabled;
	}

	protected override void ConfigureMatch()
	{
		// Load the match
		int numHumanPlayers = 0;
		int numAIPlayers = 0;

		aiPlayerObjectDictionary = new Dictionary<string, AIActionManager>();

		for (int i = 0; i < AuthMatch.PlayerMatchEntries.Count; i++)
		{
			var playerMatchEntry = AuthMatch.PlayerMatchEntries[i];
			if (playerMatchEntry.PlayerAIType == AIType.NotAI)
			{
				numHumanPlayers++;
			}
			else
			{
				numAIPlayers++;

				// An unselected difficulty is stored back on the entry as Medium before the manager is
				// built, so later reads see Medium too.
				if (playerMatchEntry.AIDifficulty == AIDifficultyMode.Unselected)
				{
					playerMatchEntry.AIDifficulty = AIDifficultyMode.Medium;
				}

				// The indexer assignment means a second AI entry with the same service identifier
				// replaces the earlier manager instead of throwing.
				aiPlayerObjectDictionary[playerMatchEntry.User.ServiceIdentifier] =
					new AIActionManager(AuthMatch.Match, playerMatchEntry.PlayerAIType, playerMatchEntry.AIDifficulty);
			}
		}

		// Example: one human with two AIs passes, two humans with one AI throws, and two humans
		// with no AI (hotseat) passes.
		if (numAIPlayers > 0 && numHumanPlayers > 1)
		{
			throw new Exception("Not currently supporting AIs unless there is exactly one human player");
		}
	}

	protected override bool ShouldShowGameOverMenu()
	{
		if (AuthMatch.Match.IsGameOver())
		{
			return true;
		}

		// A cancelled or complete match only reopens the menu while the user has not chosen to
		// keep watching; game over always does.
		if (AuthMatch.GetIsMatchCancelledOrComplete() == true && !IsContinueWatchingGame)
		{
			return true;
		}

		return false;
	}

	public override void DidTapReturnToMainMenuButton(bool fromGameOver)
	{
		GestureBehavior.Instance.CleanUpLookAroundMobileGesture();
		LoadingScreenManager.Instance.LoadMainMenuScene(MainMenuState.ChooseOpponent);
	}

	protected override void FinishLaunchingMatch()
	{
		// Do nothing.
	}
	#endregion
	#endregion

	#region SHOULD BE HELPERS FROM HERE
	public override bool GetCanAnotherPlayerControlUserInteraction()
	{
		// With a pending action, control passes to another player unless that action is only
		// automatic remotely and the current player is not an AI. With no pending action, only an
		// acting AI counts.
		IOrtusAction nextAction = AuthMatch.Match.CurrentTurn().CurrentStateObject.NextAction();
		if (nextAction != null)
		{
			if (nextAction.IsOnlyAutomaticRemotely && !GetCanAICurrentlyAct())
			{
				return false;
			}

			return true;
		}
		else
		{
			return GetCanAICurrentlyAct();
		}
	}
	#endregion

	#region Overrides
	#region get value
	public override PLAYER GetPlayerWhoShouldHavePerspective()
	{
		// With several humans in hotseat this is always the first human entry listed; at least one
		// human entry is needed, since its User is read on the next line.
		PlayerMatchEntry nonAiPlayerMatchEntry = AuthMatch.PlayerMatchEntries.FirstOrDefault(x => x.PlayerAIType == AIType.NotAI);
		var result = AuthMatch.Match.Players.FirstOrDefault(x => x.UserServiceIdentifier.Equals(nonAiPlayerMatchEntry.User.ServiceIdentifier));
		return result;
	}

	public override IEnumerable<IPlayer> GetLocalHumanPlayers()
	{
		return AuthMatch.Match.Players.Where(player =>
		{
			// A player is human when its identifier is not an AI key, so in hotseat every player
			// is returned.
			return !aiPlayerObjectDictionary.Keys.Contains(player.UserServiceIdentifier);
		});
	}
	#endregion

	#region no return value
	#region User Interaction
	public override void CommitAction(IOrtusAction action, Action successCallback, Action failureCallback, bool actionAlreadyRendered)
	{
		LogHelper.Log("commit offline action " + action);

		if (action == null)
		{
			throw new Exception("should not commit null action");
		}

		// Commit, status update and save all happen before rendering starts.
		// FinishSuccessfulOfflineAction then runs once, either now or from the renderer's
		// completion callback.
		AuthMatch.Match.CommitAction(action);
		UpdateMatchStatusForPotentialPlayerEliminationWithCommittedAction(action);
		SaveMatchToDatabase();

		if (actionAlreadyRendered)
		{
			FinishSuccessfulOfflineAction(action, successCallback);
		}
		else
		{
			ActionRenderer.Instance.RenderAction(action, () =>
			{
				FinishSuccessfulOfflineAction(action, successCallback);
			});
		}
	}
	#endregion

	#region UI
	public override IUserInteractionState GetAnotherPlayerCanActUserInteractionState()
	{
		// The mulligan flag is worked out for the perspective player, not for whoever is currently
		// acting.
		bool mulliganActionActive = MulliganAction.CanPerformAction(AuthMatch.Match, GetPlayerWhoShouldHavePerspective());
		return new WaitingForNonHumanActionUserInteractionState(UserInteractionBehaviour.Instance, aiPlayerObjectDictionary, mulliganActionActive);
	}

	public override IUserInteractionState GetMulliganUserInteractionState()
	{
		return new MulliganUserInteractionState(UserInteractionBehaviour.Instance, null);
	}

	public override bool HasPlayerWithPerspectiveMulliganed()
	{
		// Scans the whole committed history, so any earlier mulligan by that player counts.
		return AuthMatch.Match.GetAllCommittedActions().Any(x => x is MulliganAction && x.Actor.Equals(GetPlayerWhoShouldHavePerspective()));
	}
	#endregion

	#region Chat
	public override void SubmitChatMessage(string content)
	{
		ChatMessageModel chatMessage = new ChatMessageModel(content, GetPlayerWhoShouldHavePerspective());
		// The message is only shown locally and is not sent anywhere.
		InGameChatNotificationPanelBehavior.Instance.ShowLocalChatMessage(chatMessage);
	}
	#endregion

	public override void ForfeitMatch(bool showAlerts)
	{
		AlertMenuEvents events = new AlertMenuEvents();
		events.WillDismissWithIndex += delegate(AlertMenuBehavior behavior, int index) {
			// Index 1 is the fourth argument below, the OK button. The forfeit is recorded as a
			// loss before the match is forfeited.
			if (index == 1) { // OK
				// Save stats
				SyncOfflinePlayerStats(false);

				ForfeitHelper.ForfeitMatch(AuthMatch, showAlerts);
			}
			// Cancel is handled automatically
		};

		AlertRootBehavior.Instance.PresentAlertPanel(
			"NOTICE",
			"Are you sure you want to forfeit this game?",
			"CANCEL",
			"OK",
			events);
	}

	public void SyncOfflinePlayerStats(bool didWin)
	{
		// Nothing is recorded when no user is logged in.
		if (CymeMexSettings.Instance.IsLoggedIn)
		{
			StartCoroutine(SyncPlayerStatsRunner(didWin));
		}
	}

	/// <summary>
	/// Fetches the server's stats, polling once per frame until the request finishes. On success
	/// they replace the cached stats; on failure the cached stats are used. One win or loss is then
	/// added and the submit is queued without waiting for it. Example: the server reports 3 offline
	/// losses and a forfeit passes false, so 4 is submitted.
	/// </summary>
	private IEnumerator SyncPlayerStatsRunner(bool didWin)
	{
		// Request stats
		var request = HTTPRequestBuilder.GetPlayerStats(
			new UserMatchStatistics() {UserPSK = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier},
			CymeMexSettings.Instance.AuthToken
			);

		InternetCheckerBehavior.Instance.QueueRequest(request);
		while (!request.HasFinished)
		{
			yield return null;
		}

		RequestOutcomeType requestOutcome;
		request.TryHandleFailureSilently(out requestOutcome);
		if (requestOutcome == RequestOutcomeType.Success)
		{
			var serverStats = request.MappingResult.Payload;
			CymeMexSettings.Instance.LoggedInPlayerStats = serverStats;
		}

		// Update with offline win or loss
		UserMatchStatistics localStats = CymeMexSettings.Instance.LoggedInPlayerStats;
		if (didWin)
		{
			localStats.OfflineWins++;
		}
		else
		{
			localStats.OfflineLosses++;
		}
		CymeMexSettings.Instance.LoggedInPlayerStats = localStats;

		var submitRequest = HTTPRequestBuilder.SaveOfflinePlayerStats(
			localStats,
			CymeMexSettings.Instance.AuthToken);

		InternetCheckerBehavior.Instance.QueueRequest(submitRequest);
	}

	#region Helpers
	/// <summary>
	/// The branch order sets priority: game over always marks Complete, a forfeit by the
	/// perspective player marks Cancelled, and otherwise the match completes once no local human
	/// holds any fief. In hotseat every player is local, so this only happens when nobody has fiefs
	/// left.
	/// </summary>
	protected override void UpdateMatchStatusForPotentialPlayerEliminationWithCommittedAction(IOrtusAction action)
	{
		// Canceled matches can still be completed (i.e. ones where the battle started and one player deleted their account)
		if(AuthMatch.Match.IsGameOver())
		{
			AuthMatch.MatchStatus = MatchStatus.Complete;
		}
		else if (action is PlayerForfeitAction && action.Actor.Equals(GetPlayerWhoShouldHavePerspective()))
		{
			AuthMatch.MatchStatus = MatchStatus.Cancelled;
		}
		else if (GetLocalHumanPlayers().Any(x => x.Fiefs.Count > 0) == false)
		{
			AuthMatch.MatchStatus = MatchStatus.Complete;
		}
	}
	#endregion
	#endregion

	#region Protected Helper Methods
	protected bool GetCanAICurrentlyAct()
	{
		IPlayer aiCurrentPlayer = AuthMatch.Match.CurrentPlayer();
		if (aiCurrentPlayer == null)
		{
			return false;
		}
		return aiPlayerObjectDictionary.ContainsKey(aiCurrentPlayer.UserServiceIdentifier);
	}

	private void FinishSuccessfulOfflineAction(IOrtusAction action, Action successCallback)
	{
		LogHelper.Log("finished hotseat action " + action);

		UserInteractionBehaviour ubi = UserInteractionBehaviour.Instance;
		// The action is only tweeted when AI chat is on and at least one AI is playing.
		if (IsAIChatEnabled && aiPlayerObjectDictionary.Count > 0)
		{
			TweetIntentBehavior.TweetAboutAction(action);
		}

		// When perspective changes, FinishCommittingAction is deferred until the player-change
		// state calls it back, while the success callback below still runs straight away.
		if (GetShouldChangePlayerPerspective())
		{
			ubi.CurrentState = new PlayerChangeUserInteractionState(ubi, delegate { FinishCommittingAction(); });
		}
		else
		{
			FinishCommittingAction();
		}

		// Steam achievement check
		if (OrtusSteamManager.Instance.ShouldSendSteamAchievement)
		{
			OrtusSteamManager.Instance.CheckMatchForAchievements(AuthMatch);
		}

		if (successCallback != null)
		{
			successCallback();
		}
	}

	private bool GetShouldChangePlayerPerspective()
	{
		// We never want to be switching to another player after the game is over.
		if (AuthMatch.Match.IsGameOver())
		{
			return false;
		}
		// Don't change camera offline AI, since human stays the same human the entire match, and we want the Battlescreen maintained over the player's server.
		if (AuthMatchType == AuthoritativeMatchType.OfflineAI)
		{
			return false;
		}
		// At start, don't change
		if (!AuthMatch.Match.HasStarted)
		{
			return false;
		}
		// We only want to change players when a different one is acting.
		IPlayer currentPlayer = AuthMatch.Match.CurrentPlayer();
		// A null current player never triggers a switch.
		return currentPlayer != null && !currentPlayer.Equals(UserInteractionBehaviour.Instance.PlayerWithPerspective);
	}
	#endregion
	#endregion
}
