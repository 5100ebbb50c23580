/*
 * Plays online matches for two accounts in one process. Each client's requests carry its own
 * token. Each client keeps its own copy of the match, brought up to date by fetching the server's
 * unsynced actions and replaying them. StartedMatch takes a private lobby from creation through
 * invite, join and ready to the start. Sync and CommitQueued replay actions, Commit sends one, and
 * State reduces a match to a string so two copies can be compared. Matchmaking, chat, forfeits and
 * the leaderboard go through the same helpers, and the last test answers the chat poller from its
 * own HttpListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using UnsyncedActionQueue = CymeMex.Utilities.Shared.UnsyncedActionQueue;
using CymeMex.Webservice;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Online play against the stand-in server, two players in one process: requests built by
	/// HTTPRequestBuilder (or the lobby's network controller) with each player's own token, and each
	/// player's copy of the match kept as OnlineMatchControllerBehavior keeps it.
	/// </summary>
	[Collection("Engine")]
	public class OnlineTests
	{
		/// <summary>
		/// One signed-up account with its auth token and a network controller built with that token
		/// and user.
		/// </summary>
		private sealed class Client
		{
			public User User;
			public string Token;
			public OnlineGameNetworkController Network;
		}

		/// <summary>
		/// Online play needs the upgrade privilege; only a test's call grants it.
		/// </summary>
		private static Client SignUp(WebSession web, string name)
		{
			User user = web.CreateAccountAndLogIn(name);
			web.Server.GrantUpgradePrivilege(user.ServiceIdentifier);
			// The token is read from the settings straight after creation, before the next SignUp
			// logs in as another account.
			return new Client { User = user, Token = CymeMexSettings.Instance.AuthToken, Network = new OnlineGameNetworkController(CymeMexSettings.Instance.AuthToken, user) };
		}

		private static T Payload<T>(WebSession web, ORHTTPRequest<T> request)
		{
			// Any outcome but Success fails the test; the payload is then read from the request
			// object itself.
			Assert.Equal(RequestOutcomeType.Success, web.Send(request).GetOutcomeType());
			return request.MappingResult.Payload;
		}

		/// <summary>
		/// Runs frames until the network controller's callback has run; its match.
		/// </summary>
		private static AuthoritativeMatch Await(Action<Action<RequestOutcomeType, AuthoritativeMatch>> call)
		{
			// The outcome stays null until the callback runs, which tells a missing reply apart
			// from any outcome it could carry.
			RequestOutcomeType? outcome = null;
			AuthoritativeMatch result = null;
			call((o, m) => { outcome = o; result = m; });
			// Frames run with 5 ms sleeps until the callback has fired, within the limit given to
			// RunUntil.
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(5); return outcome != null; }, 1000));
			Assert.Equal(RequestOutcomeType.Success, outcome);
			return result;
		}

		/// <summary>
		/// The host's lobby for two, the guest invited, joined and ready, the match started: the
		/// host's copy from the start reply, the guest's from its next refresh.
		/// </summary>
		private static (AuthoritativeMatch Host, AuthoritativeMatch Guest) StartedMatch(WebSession web, Client host, Client guest)
		{
			// A private two-player lobby hosted by the first client, with a default deck in blue.
			var settings = new MatchSettings { MatchSecurity = MatchSecurity.Private, NumberOfPlayers = 2 };
			settings.HostMatchEntry = new PlayerMatchEntry { User = host.User, PlayerColor = PlayerColor.Blue, Deck = PrebuiltDeckFactory.DefaultPlayerDeck() };
			AuthoritativeMatch lobby = Payload(web, HTTPRequestBuilder.CreateMatchRequest(settings, host.Token, null, null));
			var invite = new MatchInvite { MatchServiceIdentifier = lobby.ServiceIdentifier, UserServiceIdentifier = guest.User.ServiceIdentifier };
			Payload(web, HTTPRequestBuilder.InviteToMatchRequest(invite, host.Token, null, null));

			// The guest finds the match only among its invitations, not in the open lobby list.
			var invited = Payload(web, HTTPRequestBuilder.GetMatchesRequest(new GetMatchesParameters { Invited = true, InLobby = true }, guest.Token, null, null));
			AuthoritativeMatch guestLobby = Assert.Single(invited.Invited);
			Assert.Empty(invited.InLobby);
			// The guest asks for blue as well; the check below shows the entries still end up with
			// two distinct colours.
			guestLobby = Await(done => guest.Network.JoinMatch(guestLobby, PrebuiltDeckFactory.DefaultPlayerDeck(), PlayerColor.Blue, false, done));
			guestLobby = Await(done => guest.Network.ToggleReady(guestLobby, false, done));
			// After the guest's single ready toggle every entry is ready, the host's included.
			Assert.All(guestLobby.PlayerMatchEntries, x => Assert.True(x.Ready));
			Assert.Equal(2, guestLobby.PlayerMatchEntries.Select(x => x.PlayerColor).Distinct().Count());

			AuthoritativeMatch started = Await(done => host.Network.StartMatch(lobby, false, done));
			// The host's copy comes from the start reply and the guest's from a refresh, as each
			// client would get it.
			return (started, Await(done => guest.Network.RefreshMatchState(guestLobby, false, done)));
		}

		/// <summary>
		/// Commits queued server actions on the copy as OnlineMatchControllerBehavior does: linked to
		/// the copy, rebuilt with the action's (match, action) constructor.
		/// </summary>
		private static void CommitQueued(Match match, List<MatchAction> actions)
		{
			// The queue is built on the copy and fed the server's list; the order of
			// UnsyncedServerActions decides the commit order.
			var queue = new UnsyncedActionQueue(match);
			queue.AddUnsyncedActions(actions);
			while (queue.UnsyncedServerActions.Count > 0) {
				MatchAction head = queue.UnsyncedServerActions[0];
				// Removing the head by GUID is what moves the loop on; without it the same action
				// would be taken again and again.
				queue.RemoveActionWithIdentifer(head.Action.GUID);
				// The deserialized action is linked to this copy, then a fresh action of the same
				// type is built through its (match, action) constructor and committed. A type
				// without that constructor makes Activator throw.
				head.Action.LinkWithMatch(new MatchLinker(match));
				match.CommitAction((IOrtusAction)Activator.CreateInstance(head.Action.GetType(), match, head.Action));
			}
		}

		/// <summary>
		/// Fetches the actions after the copy's last one (all of them for a copy with none).
		/// </summary>
		private static void Sync(WebSession web, Client client, AuthoritativeMatch copy)
		{
			// The null-conditional leaves the GUID null for a copy without actions; the timestamp
			// is always DateTime.MinValue.
			var last = new LastActionInfo { MatchServiceIdentifier = copy.ServiceIdentifier, TimeStamp = DateTime.MinValue, ActionGUID = copy.Match.LastAction()?.GUID };
			CommitQueued(copy.Match, Payload(web, HTTPRequestBuilder.GetUnsyncedActionsRequest(last, client.Token, null, null)));
		}

		private static DTOList<MatchAction> Commit(WebSession web, Client client, AuthoritativeMatch copy, IOrtusAction action)
		{
			var request = HTTPRequestBuilder.CommitAction(new MatchAction { ServiceIdentifier = copy.ServiceIdentifier, Action = action }, client.Token, null, null);
			// The outcome is not checked here; the caller gets whatever action list the reply
			// carries.
			return web.Send(request).MappingResult.Payload;
		}

		private static IPlayer PlayerOf(AuthoritativeMatch copy, Client client)
		{
			// First throws when no player of the copy has the account's identifier.
			return copy.Match.Players.First(x => x.UserServiceIdentifier == client.User.ServiceIdentifier);
		}

		/// <summary>
		/// Each player keeps the opening hand; both copies then hold every action.
		/// </summary>
		private static void KeepHands(WebSession web, params (Client Client, AuthoritativeMatch Copy)[] players)
		{
			foreach (var (client, copy) in players) {
				// Each client keeps its hand (false) and replays what the server returns for its
				// own commit.
				CommitQueued(copy.Match, Commit(web, client, copy, new MulliganAction(copy.Match, PlayerOf(copy, client), false)));
			}
			// A second pass after every commit, so each copy also picks up the other players'
			// mulligans.
			foreach (var (client, copy) in players) {
				Sync(web, client, copy);
			}
		}

		/// <summary>
		/// What the players hold (hands and decks in order), whose turn in which state, and the
		/// actions committed.
		/// </summary>
		private static string State(Match match)
		{
			// Hands and decks are listed by card GUID in order, so equal strings mean the same
			// cards in the same places.
			IEnumerable<string> players = match.Players.Select(p => p.Name + ": " + string.Join(",", p.Hand.Select(c => c.GUID)) + " / " + string.Join(",", p.Deck.Cards.Select(c => c.GUID)));
			// The current player may be null, hence the null-conditional.
			return string.Join(" | ", players) + " | " + match.CurrentTurn().CurrentTurnState + " " + match.CurrentPlayer()?.Name
				+ " | " + string.Join(",", match.GetAllCommittedActions().Select(x => x.GUID));
		}

		[Fact]
		public void TwoPlayersJoinReadyAndStartAMatchAndHoldTheSameGame()
		{
			using (var web = new WebSession()) {
				Client ann = SignUp(web, "ann"), bob = SignUp(web, "bob");
				var (host, guest) = StartedMatch(web, ann, bob);

				Assert.Equal(MatchStatus.InProgress, guest.MatchStatus);
				Assert.Equal(2, host.Match.Players.Count);
				// Right after the start the host's copy holds no action; the first sync brings
				// both copies to the mulligan state.
				Assert.Null(host.Match.LastAction());
				Sync(web, ann, host);
				Sync(web, bob, guest);
				Assert.Equal(TurnState.PregameWaitingForMulligans, host.Match.CurrentTurn().CurrentTurnState);
				Assert.Equal(State(host.Match), State(guest.Match));
			}
		}

		[Fact]
		public void AnActionCommittedByOnePlayerIsReplayedOnTheOthersCopy()
		{
			using (var web = new WebSession()) {
				Client ann = SignUp(web, "ann"), bob = SignUp(web, "bob");
				var (host, guest) = StartedMatch(web, ann, bob);
				Sync(web, ann, host);
				Sync(web, bob, guest);

				// The flag is true here, where KeepHands passes false.
				var mulligan = new MulliganAction(host.Match, PlayerOf(host, ann), true);
				DTOList<MatchAction> committed = Commit(web, ann, host, mulligan);
				// The server's reply starts with the action just sent, under the same GUID.
				Assert.Equal(mulligan.GUID, committed[0].Action.GUID);
				CommitQueued(host.Match, committed);

				// The server already reports this mulligan as the last action, while the guest's
				// copy lacks it until it syncs.
				LastActionInfo last = Payload(web, HTTPRequestBuilder.LastActionInfoRequest(guest, bob.Token, null, null));
				Assert.Equal(mulligan.GUID, last.ActionGUID);
				Assert.Null(guest.Match.ActionWithIdentifier(last.ActionGUID));
				Sync(web, bob, guest);
				Assert.Equal(State(host.Match), State(guest.Match));
			}
		}

		[Fact]
		public void AnOutOfTurnActionIsRefusedAndAForfeitEndsTheMatch()
		{
			using (var web = new WebSession()) {
				Client ann = SignUp(web, "ann"), bob = SignUp(web, "bob");
				var (host, guest) = StartedMatch(web, ann, bob);
				Sync(web, ann, host);
				Sync(web, bob, guest);
				KeepHands(web, (ann, host), (bob, guest));

				// Whoever is current on the host's copy plays; the other client tries to end a
				// turn that is not theirs.
				bool annPlays = host.Match.CurrentPlayer().UserServiceIdentifier == ann.User.ServiceIdentifier;
				var (playing, playingCopy) = annPlays ? (ann, host) : (bob, guest);
				var (waiting, waitingCopy) = annPlays ? (bob, guest) : (ann, host);
				IPlayer early = PlayerOf(waitingCopy, waiting);
				var refused = web.Send(HTTPRequestBuilder.CommitAction(new MatchAction {
					ServiceIdentifier = waitingCopy.ServiceIdentifier,
					Action = new EndTurnAction(waitingCopy.Match, early, early.Deck)
				}, waiting.Token, null, null));
				// The refusal carries its own subcode and, as payload, the server's actions for
				// the match.
				Assert.Equal(ServiceReturnCodeMinor.MatchActionDTOOutOfTurnException, refused.MappingResult.SubCode);
				// with the server's actions (the mulligans, made at once, may stand in another order)
				Assert.Equal(waitingCopy.Match.GetAllCommittedActions().Select(x => x.GUID).OrderBy(x => x), refused.MappingResult.Payload.Select(x => x.Action.GUID).OrderBy(x => x));

				// the player whose turn it is forfeits
				Payload(web, HTTPRequestBuilder.ForfeitMatch(new IdentifiableMatch { ServiceIdentifier = playingCopy.ServiceIdentifier }, playing.Token, null, null));
				// The waiting client's refresh shows the match complete with itself as winner, and
				// its synced copy names its own player as winner.
				AuthoritativeMatch ended = Await(done => waiting.Network.RefreshMatchState(waitingCopy, false, done));
				Assert.Equal(MatchStatus.Complete, ended.MatchStatus);
				Assert.Equal(waiting.User.ServiceIdentifier, ended.WinningPlayerServiceIdentifier);
				Sync(web, waiting, waitingCopy);
				Assert.Equal(early, waitingCopy.Match.WinningPlayer());
			}
		}

		[Fact]
		public void ChatAndMatchMessagesReachTheOtherPlayer()
		{
			using (var web = new WebSession()) {
				Client ann = SignUp(web, "ann"), bob = SignUp(web, "bob");
				var (host, guest) = StartedMatch(web, ann, bob);
				string id = host.ServiceIdentifier;
				// Taken before the message is sent, so the query for later messages includes it.
				DateTime pollStart = DateTime.UtcNow;

				Payload(web, HTTPRequestBuilder.SendMessageRequest(new ChatMessage { MatchServiceIdentifier = id, Content = "good luck" }, bob.Token, null, null));
				var since = new ChatMessage { MatchServiceIdentifier = id, TimeStamp = pollStart };
				// The host reads the guest's chat message with the sender set to the guest.
				ChatMessage chat = Assert.Single(Payload(web, HTTPRequestBuilder.GetMessagesAfterMessage(since, ann.Token, null, null)));
				Assert.Equal("good luck", chat.Content);
				Assert.Equal(bob.User.ServiceIdentifier, chat.SenderServiceIdentifier);
				// Once the host squelches the guest, the same query returns nothing.
				Payload(web, HTTPRequestBuilder.SquelchUser(new Squelch { MatchServiceIdentifier = id, SquelchedUserServiceIdentifier = bob.User.ServiceIdentifier }, ann.Token, null, null));
				Assert.Empty(Payload(web, HTTPRequestBuilder.GetMessagesAfterMessage(since, ann.Token, null, null)));

				var note = new MatchMessage { MatchServiceIdentifier = id, FromUserServiceIdentifier = ann.User.ServiceIdentifier, Message = "rematch?" };
				Payload(web, HTTPRequestBuilder.SendMatchMessage(note, ann.Token, null, null));
				// Match messages are read by the other player with only the match identifier set.
				MatchMessage board = Assert.Single(Payload(web, HTTPRequestBuilder.GetMatchMessages(new MatchMessageTime { ServiceIdentifier = id }, bob.Token)));
				Assert.Equal("rematch?", board.Message);
				Assert.Equal(ann.User.ServiceIdentifier, board.FromUserServiceIdentifier);
			}
		}

		[Fact]
		public void MatchmakingPairsTwoSearchersAndTheResultReachesTheLeaderboard()
		{
			using (var web = new WebSession()) {
				Client ann = SignUp(web, "ann"), bob = SignUp(web, "bob");
				Func<Client, MatchRequest> search = c => new MatchRequest { TwoPlayerMatch = true, FourPlayerMatch = true, Deck = PrebuiltDeckFactory.DefaultPlayerDeck(), UserServiceIdentifier = c.User.ServiceIdentifier };
				// The first searcher waits unpaired; the second is paired at once and must
				// confirm.
				Assert.False(Payload(web, HTTPRequestBuilder.RequestRankedMatch(search(ann), ann.Token, null, null)).PendingConfirmation);
				MatchRequest bobRequest = Payload(web, HTTPRequestBuilder.RequestRankedMatch(search(bob), bob.Token, null, null));
				Assert.True(bobRequest.PendingConfirmation);
				MatchRequestResults bobConfirmed = Payload(web, HTTPRequestBuilder.ConfirmMatchRequest(bobRequest, bob.Token, null, null));
				// One confirmation is not enough: there is no match yet, and the request awaits
				// the other player.
				Assert.Null(bobConfirmed.Match);
				Assert.True(bobConfirmed.Request.AwaitingPlayerConfirmations);

				MatchRequestResults annStatus = Payload(web, HTTPRequestBuilder.GetRankedMatchInfo(ann.Token, null, null));
				Assert.True(annStatus.Request.PendingConfirmation);
				// The second confirmation creates the match, which the other searcher then reads
				// back under the same identifier.
				AuthoritativeMatch annMatch = Payload(web, HTTPRequestBuilder.ConfirmMatchRequest(annStatus.Request, ann.Token, null, null)).Match;
				AuthoritativeMatch bobMatch = Payload(web, HTTPRequestBuilder.GetRankedMatchInfo(bob.Token, null, null)).Match;
				Assert.Equal(annMatch.ServiceIdentifier, bobMatch.ServiceIdentifier);
				Assert.Equal(2, bobMatch.Match.Players.Count);
				Assert.False(bobMatch.Match.IsGameOver());

				// the game is played to its end by a forfeit at the forfeiter's turn
				Sync(web, ann, annMatch);
				Sync(web, bob, bobMatch);
				KeepHands(web, (ann, annMatch), (bob, bobMatch));
				// The player whose turn it is on the first copy forfeits, so the other one wins.
				Client loser = annMatch.Match.CurrentPlayer().UserServiceIdentifier == ann.User.ServiceIdentifier ? ann : bob;
				Client winner = loser == ann ? bob : ann;
				Payload(web, HTTPRequestBuilder.ForfeitMatch(new IdentifiableMatch { ServiceIdentifier = annMatch.ServiceIdentifier }, loser.Token, null, null));

				Leaderboard board = Payload(web, HTTPRequestBuilder.GetLeaderboard(new Leaderboard { NumPlayers = LeaderboardPlayers.TwoPlayer }, loser.Token, null, null));
				// Read with the loser's token: the top ten lists winner then loser, the loser's
				// rank is 2, and the friends part holds only the loser.
				Assert.Equal(new[] { winner.User.Username, loser.User.Username }, board.TopTenUsers.Select(x => x.Username));
				Assert.Equal(2, board.LeaderboardRank);
				Assert.Equal(loser.User.ServiceIdentifier, Assert.Single(board.Friends).ServiceIdentifier);
				LeaderboardPlacementSummary placement = Payload(web, HTTPRequestBuilder.GetPlacementSummary(winner.Token, null, null));
				// After one two-player result the winner has 8 two-player placement matches left,
				// against 9 four-player ones.
				Assert.Equal(8, placement.TwoPlayerPlacementMatchesRemaining);
				Assert.Equal(9, placement.FourPlayerPlacementMatchesRemaining);
			}
		}

		/// <summary>
		/// A chat message whose sender is no player of the match (an answer the stand-in never gives,
		/// served here by a listener of its own) must not stop the in-match chat polling.
		/// </summary>
		[Fact]
		public void ChatPollingGoesOnAfterAMessageFromSomeoneNotInTheMatch()
		{
			// No server runs here; the listener answers on the configured server URL instead.
			using (var web = new WebSession(serverRunning: false))
			using (var listener = new HttpListener()) {
				listener.Prefixes.Add(CymeMexSettings.Instance.CustomServerURL);
				listener.Start();
				int polls = 0;
				// Answers every request with the same reply, one chat message whose sender is no
				// player of the match. Each poll is counted with Interlocked, and GetContext
				// throwing once the listener closes ends the loop.
				Task.Run(() => {
					byte[] reply = Encoding.UTF8.GetBytes("{\"code\":0,\"subcode\":0,\"payload\":[{\"id\":\"m1\",\"matchId\":\"m\",\"senderId\":\"stranger\",\"content\":\"hi\",\"timestamp\":\"2030-01-01T00:00:00.0000000Z\"}]}");
					while (listener.IsListening) {
						try {
							HttpListenerContext context = listener.GetContext();
							Interlocked.Increment(ref polls);
							context.Response.OutputStream.Write(reply, 0, reply.Length);
							context.Response.Close();
						} catch (Exception) {
							return;
						}
					}
				});
				// A tagged match controller and a chat panel exist for the poller; the controller
				// is disabled, so Unity does not call its Update.
				var controller = new GameObject("MatchController") { tag = "MatchControllerBehavior" }.AddComponent<OnlineMatchControllerBehavior>();
				controller.enabled = false;
				new GameObject("ChatPanel").AddComponent<InGameChatNotificationPanelBehavior>();
				var poller = new GameObject("ServerPollerBehavior").AddComponent<ServerPollerBehavior>();
				// The poller gets a local two-player match whose identifier matches the reply's
				// matchId, and an empty list to collect chat models into.
				poller.authMatch = new AuthoritativeMatch { ServiceIdentifier = "m", Match = MatchPlayer.NewMatch(2) };
				poller.chatMessageModelList = new List<ChatMessageModel>();

				// A second poll shows polling went on after the first message was handled;
				// Volatile.Read sees the task thread's increments.
				Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(5); return Volatile.Read(ref polls) >= 2; }, 1000));
				Assert.NotEmpty(poller.chatMessageModelList);
				// The stranger's messages are kept with no sender instead of stopping the poller.
				Assert.All(poller.chatMessageModelList, x => Assert.Null(x.sender));
			}
		}
	}
}
