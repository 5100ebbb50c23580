using System;
using LitJson;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;

/// Class to build and execute web service calls on an online match
public class OnlineGameNetworkController {

	/// Initializes a new instance of the <see cref="OnlineGameNetworkController"/> class.
	/// @param authToken The user's current authorization token
	/// @param localUser The local user
	public OnlineGameNetworkController(string authToken, User localUser) {
		this.AuthToken = authToken;
		this.LocalUser = localUser;
	}

	/// The current user authorization token
	public string AuthToken {
		get;
		internal set;
	}

	/// The local user
	public User LocalUser {
		get;
		internal set;
	}

	/// Refreshes the match state from the server.
	/// @param authMatch  Authoritative match model to update
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void RefreshMatchState(AuthoritativeMatch authMatch, bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback){
		// The same delegate is passed as both success and failure handler, so the outcome from the
		// TryHandleFailure call decides what happens to the model.
		Action<ORHTTPRequest<AuthoritativeMatch>> requestCallback = delegate (ORHTTPRequest<AuthoritativeMatch> requestInCallback) {
			RequestOutcomeType outcome;
			if (showAlerts) {
				requestInCallback.TryHandleFailureWithAlerts(out outcome);
			} else {
				requestInCallback.TryHandleFailureSilently(out outcome);
			}
			// On success the local variable is rebound to the server's match, so the object the
			// caller passed in is not changed; only the callback receives the new instance.
			if (outcome == RequestOutcomeType.Success) {
				authMatch = requestInCallback.MappingResult.Payload;
			} else if (outcome == RequestOutcomeType.MatchNotFound) {
				authMatch.MatchStatus = MatchStatus.Cancelled;
			}

			// The callback is optional and runs for every outcome, including failures, with
			// whatever state the match holds at that point.
			if (resultCallback != null) {
				resultCallback(outcome, authMatch);
			}
		};

		var request = HTTPRequestBuilder.GetMatchStateRequest(authMatch, AuthToken, requestCallback, requestCallback);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// Joines the match.
	/// @param authMatch  Authoritative match model to update
	/// @param deck  The user's selected deck
	/// @param playerColor  The color that the user wants to play as
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void JoinMatch(AuthoritativeMatch authMatch, IFiniteDeck deck, PlayerColor playerColor,
							bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback){
		// The invite carries both identifiers for the request body and also holds the entry that
		// is added locally once the join succeeds.
		MatchInvite invite = new MatchInvite();
		invite.UserServiceIdentifier = LocalUser.ServiceIdentifier;
		invite.MatchServiceIdentifier = authMatch.ServiceIdentifier;
		invite.MatchEntry = new PlayerMatchEntry();
		invite.MatchEntry.PlayerColor = playerColor;
		invite.MatchEntry.Deck = deck;
		invite.MatchEntry.User = LocalUser;

		Action<ORHTTPRequest<JsonData>> requestCallback = delegate (ORHTTPRequest<JsonData> requestInCallback) {
			RequestOutcomeType outcome;
			if (showAlerts) {
				requestInCallback.TryHandleFailureWithAlerts(out outcome);
			} else {
				requestInCallback.TryHandleFailureSilently(out outcome);
			}
			// The model is updated locally instead of being re-fetched, because this request
			// returns no match payload.
			if (outcome == RequestOutcomeType.Success) {
				// The check by service identifier keeps a repeated or retried join from adding a
				// second entry for the local user.
				if (!authMatch.PlayerMatchEntries.Any(pme => pme.User.ServiceIdentifier.Equals(LocalUser.ServiceIdentifier))) {
					authMatch.PlayerMatchEntries.Add(invite.MatchEntry);
				}
			}

			if (resultCallback != null) {
				resultCallback(outcome, authMatch);
			}
		};

		var joinRequest = HTTPRequestBuilder.JoinMatchRequest(invite, AuthToken, requestCallback, requestCallback);
		InternetCheckerBehavior.Instance.QueueRequest(joinRequest);
	}

	/// Unjoines the match.
	/// @param authMatch  Authoritative match to update
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void UnjoinMatch(AuthoritativeMatch authMatch, bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback){
		// Leaving needs only the user and match identifiers, so no match entry is built.
		var invite = new MatchInvite();
		invite.UserServiceIdentifier = LocalUser.ServiceIdentifier;
		invite.MatchServiceIdentifier = authMatch.ServiceIdentifier;

		Action<ORHTTPRequest<JsonData>> requestCallback = delegate (ORHTTPRequest<JsonData> requestInCallback) {
			RequestOutcomeType outcome;
			if (showAlerts) {
				requestInCallback.TryHandleFailureWithAlerts(out outcome);
			} else {
				requestInCallback.TryHandleFailureSilently(out outcome);
			}
			// RemoveAll drops every entry for the local user and does nothing when there is none,
			// so a repeat call leaves the list unchanged.
			if (outcome == RequestOutcomeType.Success) {
				authMatch.PlayerMatchEntries.RemoveAll(pme => pme.User.ServiceIdentifier.Equals(LocalUser.ServiceIdentifier));
			}

			if (resultCallback != null) {
				resultCallback(outcome, authMatch);
			}
		};

		var unjoinRequest = HTTPRequestBuilder.UnjoinMatchRequest(invite, AuthToken, requestCallback, requestCallback);
		InternetCheckerBehavior.Instance.QueueRequest(unjoinRequest);
	}

	/// Forfeits the match.
	/// @param authMatch  Authoritative match to update
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void ForfeitMatch(AuthoritativeMatch authMatch, bool showAlerts, Action<RequestOutcomeType> resultCallback){
		// Forfeiting goes through ForfeitHelper and does not use this instance's auth token, and
		// its callback gets no match.
		ForfeitHelper.ForfeitMatch(authMatch, showAlerts, resultCallback);
	}

	/// Cancels the match.
	/// @param authMatch  Authoritative match to update
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void CancelMatch(AuthoritativeMatch authMatch, bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback){
		Action<ORHTTPRequest<JsonData>> requestCallback = delegate (ORHTTPRequest<JsonData> requestInCallback) {
			RequestOutcomeType outcome;
			if (showAlerts) {
				requestInCallback.TryHandleFailureWithAlerts(out outcome);
			} else {
				requestInCallback.TryHandleFailureSilently(out outcome);
			}
			// The status is only set after the server confirms; on failure the match keeps its
			// previous status.
			if (outcome == RequestOutcomeType.Success) {
				authMatch.MatchStatus = MatchStatus.Cancelled;
			}

			if (resultCallback != null) {
				resultCallback(outcome, authMatch);
			}
		};

		var request = HTTPRequestBuilder.CancelMatchRequest(authMatch, AuthToken, requestCallback, requestCallback);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// Toggles the ready status of a user in a lobby match.
	/// @param authMatch  Authoritative match to update
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void ToggleReady(AuthoritativeMatch authMatch, bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback) {
		// The server answers with the full entry list, which UpdateMatch copies over the local
		// entries.
		Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> requestCallback = delegate(ORHTTPRequest<DTOList<PlayerMatchEntry>> x) {
			UpdateMatch(authMatch, showAlerts, resultCallback, x);
		};
		var request = HTTPRequestBuilder.ReadyUpInLobby(authMatch, AuthToken, requestCallback, requestCallback);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// Changes a player challenger color for a specified match.
	/// @param authMatch  Authoritative match to update
	/// @param entry  PlayerMatchEntry to update
	/// @param playerColor  The new player color
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void ChangePlayerColor(AuthoritativeMatch authMatch, PlayerMatchEntry entry, PlayerColor playerColor,
									bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback) {
		// The entry's current deck is sent again so that only the colour changes.
		ChangePlayerMatchEntry(authMatch, entry, entry.Deck, playerColor, showAlerts, resultCallback);
	}

	/// Changes a player deck for a specified match.
	/// @param authMatch  Authoritative match to update
	/// @param deck  Deck to update for user
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void ChangePlayerDeck(AuthoritativeMatch authMatch, IFiniteDeck deck, bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback) {
		// The local user must already have an entry in the match; FirstOrDefault returns null
		// otherwise and reading PlayerColor on the next line throws.
		PlayerMatchEntry entry = authMatch.PlayerMatchEntries.FirstOrDefault(pme => pme.User.ServiceIdentifier.Equals(LocalUser.ServiceIdentifier));
		ChangePlayerMatchEntry(authMatch, entry, deck, entry.PlayerColor, showAlerts, resultCallback);
	}

	/// Adds an AI player to the match.
	/// @param authMatch  Authoritative match to update
	/// @param difficulty  AI difficulty of the new player
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void AddAiPlayerMatchEntry(AuthoritativeMatch authMatch, AIDifficultyMode difficulty, bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback){
		// No AIServiceIdentifier is set here; the server assigns one to the new AI player, and the
		// returned list brings it into the model.
		AiPlayer player = new AiPlayer();
		player.AIDifficulty = difficulty;
		player.MatchServiceIdentifier = authMatch.ServiceIdentifier;

		Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> requestCallback = delegate (ORHTTPRequest<DTOList<PlayerMatchEntry>> requestInCallback) {
			UpdateMatch(authMatch, showAlerts, resultCallback, requestInCallback);
		};

		var request = HTTPRequestBuilder.AddAiPlayerRequest(player, AuthToken, requestCallback, requestCallback);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// Changes an AI player bot difficulty.
	/// @param authMatch  Authoritative match to update
	/// @param modifiedEntry  PlayerMatchEntry to update
	/// @param difficulty  AI difficulty to update
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void ChangeAiPlayerMatchEntry(AuthoritativeMatch authMatch, PlayerMatchEntry modifiedEntry, AIDifficultyMode difficulty, bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback){
		AiPlayer player = new AiPlayer();
		player.AIDifficulty = difficulty;
		// The AI is found by the service identifier of the user on its entry, so the entry must
		// belong to an AI player.
		player.AIServiceIdentifier = modifiedEntry.User.ServiceIdentifier;
		player.MatchServiceIdentifier = authMatch.ServiceIdentifier;

		Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> requestCallback = delegate (ORHTTPRequest<DTOList<PlayerMatchEntry>> requestInCallback) {
			UpdateMatch(authMatch, showAlerts, resultCallback, requestInCallback);
		};

		var request = HTTPRequestBuilder.EditAiPlayerRequest(player, AuthToken, requestCallback, requestCallback);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// Removes a pending invitation from the match.
	/// @param authMatch  Authoritative match to update
	/// @param deletedEntry  PlayerMatchEntry to update
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void RemoveInvitationPlayerMatchEntry(AuthoritativeMatch authMatch, PlayerMatchEntry deletedEntry, bool showAlerts, Action<RequestOutcomeType, JsonData> resultCallback){
		Action<ORHTTPRequest<JsonData>> requestCallback = delegate (ORHTTPRequest<JsonData> requestInCallback) {
			RequestOutcomeType outcome;
			if (showAlerts) {
				requestInCallback.TryHandleFailureWithAlerts(out outcome);
			} else {
				requestInCallback.TryHandleFailureSilently(out outcome);
			}

			// This stays null on every path, so the callback gets only the outcome and never a
			// response payload.
			JsonData responsePayload = null;
			if (outcome == RequestOutcomeType.Success) {
				// The entry is removed by reference, so deletedEntry must be the same object held
				// in PlayerMatchEntries; an equal copy is not removed.
				authMatch.PlayerMatchEntries.Remove(deletedEntry);
			}

			if (resultCallback != null) {
				resultCallback(outcome, responsePayload);
			}
		};

		var request = HTTPRequestBuilder.RemoveMatchInviteRequest(authMatch, deletedEntry, AuthToken, requestCallback, requestCallback);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// <summary>
	/// Shared handler for requests that return the full list of player entries. On success the
	/// local list is replaced in place rather than merged, so entries the server dropped are
	/// removed and the list object the caller holds stays the same.
	/// </summary>
	private void UpdateMatch(AuthoritativeMatch authMatch, bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback, ORHTTPRequest<DTOList<PlayerMatchEntry>> requestInCallback) {
		RequestOutcomeType outcome;
		if (showAlerts) {
			requestInCallback.TryHandleFailureWithAlerts(out outcome);
		} else {
			requestInCallback.TryHandleFailureSilently(out outcome);
		}

		DTOList<PlayerMatchEntry> responsePayload = null;
		if (outcome == RequestOutcomeType.Success) {
			responsePayload = requestInCallback.MappingResult.Payload;
			// Clearing before adding keeps the local order and content the same as the server
			// response, with no duplicates.
			authMatch.PlayerMatchEntries.Clear();
			foreach (var item in responsePayload) {
				authMatch.PlayerMatchEntries.Add(item);
			}
		}

		if (resultCallback != null) {
			resultCallback(outcome, authMatch);
		}
	}

	/// Removes a player match entry.
	/// @param authMatch  Authoritative match to update
	/// @param deletedEntry  PlayerMatchEntry to remove
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void RemovePlayerMatchEntry(AuthoritativeMatch authMatch, PlayerMatchEntry deletedEntry, bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback) {
		
		// Kicking sends only identifiers; the entry object itself is not sent.
		KickFromMatch kickRequest = new KickFromMatch();
		kickRequest.KickedPlayerServiceIdentifier = deletedEntry.User.ServiceIdentifier;
		kickRequest.MatchServiceIdentifier = authMatch.ServiceIdentifier;

		Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> requestCallback = delegate (ORHTTPRequest<DTOList<PlayerMatchEntry>> x) {
			UpdateMatch(authMatch, showAlerts, resultCallback, x);
		};
		var request = HTTPRequestBuilder.RemovePlayerRequest(kickRequest, AuthToken, requestCallback, requestCallback);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// <summary>
	/// The deck and colour are written into pme itself before the request is sent, so the local
	/// entry shows the new values even if the request fails, until the next successful list update
	/// replaces it.
	/// </summary>
	private void ChangePlayerMatchEntry(AuthoritativeMatch authMatch, PlayerMatchEntry pme, IFiniteDeck deck, PlayerColor playerColor,
										bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback) {
		ChangePlayerMatchEntry changeEntry = new ChangePlayerMatchEntry();
		changeEntry.ServiceIdentifier = authMatch.ServiceIdentifier;
		changeEntry.MatchEntry = pme;
		changeEntry.MatchEntry.Deck = deck;
		changeEntry.MatchEntry.PlayerColor = playerColor;

		Action<ORHTTPRequest<DTOList<PlayerMatchEntry>>> requestCallback = delegate (ORHTTPRequest<DTOList<PlayerMatchEntry>> x) {
			UpdateMatch(authMatch, showAlerts, resultCallback, x);
		};
		var request = HTTPRequestBuilder.ChangePlayerMatchEntryRequest(changeEntry, AuthToken, requestCallback, requestCallback);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// Changes the match settings.
	/// @param authMatch  Authoritative match to update
	/// @param resultCallback Callback to execute after completion
	public void ChangeMatchSettings(AuthoritativeMatch authMatch, Action<ORHTTPRequest<JsonData>> resultCallback){
		// Only the fields below are sent, so any other match property changed locally is not sent
		// to the server by this call.
		MatchSettings changeSettings = new MatchSettings();
		//We are only changing settings that are available to change
		changeSettings.HostMatchEntry = authMatch.HostMatchEntry;
		changeSettings.MatchSecurity = authMatch.MatchSecurity;
		changeSettings.NumberOfPlayers = authMatch.NumberOfPlayers;
		changeSettings.SceneName = authMatch.SceneName;
		changeSettings.TurnTimersEnabled = authMatch.TurnTimersEnabled;
		changeSettings.TournamentRules = authMatch.TournamentRules;
		changeSettings.GameSeries = authMatch.GameSeries;
		ChangeMatchSettings updateRequest = new ChangeMatchSettings();
		updateRequest.Settings = changeSettings;
		updateRequest.ServiceIdentifier = authMatch.ServiceIdentifier;

		// The caller's callback is passed straight through, so failure handling and updating the
		// model are left to the caller.
		ORHTTPRequest<JsonData> request = HTTPRequestBuilder.EditMatchSettings(updateRequest, AuthToken, resultCallback, resultCallback);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// Starts the match.
	/// @param authMatch  Authoritative match to update
	/// @param showAlerts Whether or not the user should be shown alerts for overcomable errors
	/// @param resultCallback Callback to execute after completion
	public void StartMatch(AuthoritativeMatch authMatch, bool showAlerts, Action<RequestOutcomeType, AuthoritativeMatch> resultCallback){
		Action<ORHTTPRequest<AuthoritativeMatch>> requestCallback = delegate (ORHTTPRequest<AuthoritativeMatch> requestInCallback) {
			RequestOutcomeType outcome;
			if (showAlerts) {
				requestInCallback.TryHandleFailureWithAlerts(out outcome);
			} else {
				requestInCallback.TryHandleFailureSilently(out outcome);
			}

			// As with a refresh, a successful start rebinds only the local variable; callers must
			// use the match passed to the callback.
			if (outcome == RequestOutcomeType.Success) {
				authMatch = requestInCallback.MappingResult.Payload;
			}

			if (resultCallback != null) {
				resultCallback(outcome, authMatch);
			}
		};

		var request = HTTPRequestBuilder.StartMatchRequest(authMatch, AuthToken, requestCallback, requestCallback);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}
}
