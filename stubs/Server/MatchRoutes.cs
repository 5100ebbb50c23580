// Stand-in for the game's web server: online games with friends, from the lobby (create, list, search, invite, join, ready, computer seats, settings, start) to the match (actions, turn timer, forfeit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.Shared;
using CymeMex.Models.v1;

namespace Server
{
	/// <summary>
	/// Online play needs the upgrade privilege, as the game's menus require it. A lobby's host sets it
	/// up and starts it; the other players are invited (or join a public one), pick deck and colour
	/// and ready themselves.
	/// </summary>
	internal static class MatchRoutes
	{
		private delegate Reply MatchHandler(Call call, Account account, ServerMatch match);

		public static void Map(GameServer server)
		{
			server.Post("Matches/Create", GameServer.Upgraded((call, account) => Create(server, call, account)));
			server.Post("Matches/GetMatches", GameServer.Upgraded((call, account) => GetMatches(server, call, account)));
			server.Post("Matches/Search", GameServer.Upgraded((call, account) => Search(server, call, account)));
			server.Post("Matches/GetState", WithMatch(server, ServiceReturnCodeMinor.MatchDTOMatchNotFound, (call, account, match) => Reply.Ok(match.ToJson(account.Id))));
			server.Post("Matches/Invite", WithMatch(server, ServiceReturnCodeMinor.MatchInviteDTOMatchNotFound, (call, account, match) => Invite(server, call, account, match)));
			server.Post("Matches/SentMatchInvites", WithMatch(server, ServiceReturnCodeMinor.MatchDTOMatchNotFound, SentInvites));
			server.Post("Matches/Join", WithMatch(server, ServiceReturnCodeMinor.MatchInviteDTOMatchNotFound, Join));
			server.Post("Matches/DeclineInvite", WithMatch(server, ServiceReturnCodeMinor.MatchInviteDTOMatchNotFound, (call, account, match) => RemoveInvite(match, account.Id)));
			server.Post("Matches/DeleteInvite", WithMatch(server, ServiceReturnCodeMinor.MatchInviteDTOMatchNotFound, (call, account, match) =>
				IsHost(match, account) ? RemoveInvite(match, call.Text("userId")) : GameJson.Refuse(ServiceReturnCodeMinor.MatchInviteDTOUserNotAuthorized)));
			server.Post("Matches/Unjoin", WithMatch(server, ServiceReturnCodeMinor.MatchInviteDTOMatchNotFound, Unjoin));
			server.Post("Matches/Cancel", WithMatch(server, ServiceReturnCodeMinor.MatchDTOMatchNotFound, Cancel));
			server.Post("Matches/Ready", WithMatch(server, ServiceReturnCodeMinor.MatchDTOMatchNotFound, Ready));
			server.Post("Matches/AddAiPlayer", WithMatch(server, ServiceReturnCodeMinor.AiPlayerMatchNotFound, AddComputerPlayer));
			server.Post("Matches/ChangeAiPlayer", WithMatch(server, ServiceReturnCodeMinor.AiPlayerMatchNotFound, ChangeComputerPlayer));
			server.Post("Matches/DeletePlayer", WithMatch(server, ServiceReturnCodeMinor.MatchDTOMatchNotFound, RemovePlayer));
			server.Post("Matches/ChangePlayerMatchEntry", WithMatch(server, ServiceReturnCodeMinor.MatchDTOMatchNotFound, ChangeEntry));
			server.Post("Matches/ChangeMatchSettings", WithMatch(server, ServiceReturnCodeMinor.MatchDTOMatchNotFound, ChangeSettings));
			server.Post("Matches/Start", WithMatch(server, ServiceReturnCodeMinor.MatchDTOMatchNotFound, Start));

			server.Post("Matches/CommitAction", InMatch(server, (call, account, match) => match.Commit(account, call.Body?["action"])));
			server.Post("Matches/GetActions", InMatch(server, (call, account, match) =>
				Reply.Ok(match.ActionsAfter(account.Id, call.Text("actionguid"), Time(call.Text("timestamp"))))));
			server.Post("Matches/LastAction", InMatch(server, (call, account, match) => Reply.Ok(match.LastAction())));
			server.Post("Matches/TurnTime", InMatch(server, (call, account, match) =>
				Reply.Ok(new JsonObject { ["matchId"] = match.Id, ["timeLeft"] = match.TimeLeft() })));
			server.Post("Matches/ForfeitMatch", InMatch(server, (call, account, match) => {
				match.Forfeit(account);
				return Reply.Ok(null);
			}));
		}

		/// <summary>
		/// The handler runs for an upgraded player with the match the body's "matchId" names.
		/// </summary>
		private static Func<Call, Reply> WithMatch(GameServer server, ServiceReturnCodeMinor notFound, MatchHandler handler)
		{
			return GameServer.Upgraded((call, account) => {
				ServerMatch match = server.FindMatch(call.Text("matchId"));
				return match == null ? GameJson.Refuse(notFound) : handler(call, account, match);
			});
		}

		/// <summary>
		/// As WithMatch, for one of the match's players.
		/// </summary>
		private static Func<Call, Reply> InMatch(GameServer server, MatchHandler handler)
		{
			return WithMatch(server, ServiceReturnCodeMinor.MatchActionDTOMatchNotFound, (call, account, match) =>
				match.IsPlayer(account.Id) ? handler(call, account, match) : GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOInvalidUser));
		}

		private static DateTime Time(string text)
		{
			DateTime time;
			return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out time) ? time : DateTime.MinValue;
		}

		private static bool IsHost(ServerMatch match, Account account)
		{
			return match.Dto.HostMatchEntry.User.ServiceIdentifier == account.Id;
		}

		private static JsonNode Entries(ServerMatch match)
		{
			return GameJson.Node(match.Dto.PlayerMatchEntries);
		}

		private static bool IsHumanColor(ServerMatch match, PlayerMatchEntry except, PlayerColor color)
		{
			return match.Dto.PlayerMatchEntries.Any(x => x != except && x.PlayerAIType == AIType.NotAI && x.PlayerColor == color);
		}

		private static PlayerColor FreeColor(ServerMatch match, PlayerMatchEntry entry, PlayerColor wanted)
		{
			if (PlayerColorExtensions.PlayerColors().Contains(wanted) && !match.Dto.PlayerMatchEntries.Any(x => x != entry && x.PlayerColor == wanted)) {
				return wanted;
			}
			return PlayerColorExtensions.RandomAvailablePlayerColor(match.Dto.PlayerMatchEntries.Where(x => x != entry).Select(x => x.PlayerColor).ToList());
		}

		/// <summary>
		/// A lobby with the caller as its host (ready, as a host needs no ready button), for two to
		/// four players.
		/// </summary>
		private static Reply Create(GameServer server, Call call, Account account)
		{
			MatchSettings settings = GameJson.Read<MatchSettings>(call);
			if (settings == null || settings.HostMatchEntry == null) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchSettingsDTOHostMatchEntryMissing);
			}
			if (settings.NumberOfPlayers < 2 || settings.NumberOfPlayers > 4) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchSettingsDTOInvalidPlayerNumber);
			}
			PlayerMatchEntry host = settings.HostMatchEntry;
			host.User = GameJson.PublicUser(account);
			host.PlayerAIType = AIType.NotAI;
			host.InviteStatus = MatchInviteStatus.Approved;
			host.Ready = true;
			host.Deck = host.Deck ?? PrebuiltDeckFactory.DefaultPlayerDeck();
			if (!PlayerColorExtensions.PlayerColors().Contains(host.PlayerColor)) {
				host.PlayerColor = PlayerColor.Blue;
			}
			var dto = new AuthoritativeMatch {
				ServiceIdentifier = Guid.NewGuid().ToString(),
				MatchSecurity = settings.MatchSecurity,
				NumberOfPlayers = settings.NumberOfPlayers,
				HostMatchEntry = host,
				SceneName = settings.SceneName,
				TurnTimersEnabled = settings.TurnTimersEnabled,
				TournamentRules = settings.TournamentRules,
				GameSeries = settings.GameSeries,
				MatchStatus = MatchStatus.Created,
				LastActionDate = DateTime.UtcNow
			};
			dto.PlayerMatchEntries.Add(host);
			var match = new ServerMatch(dto, false);
			server.Matches[match.Id] = match;
			return Reply.Ok(match.ToJson(account.Id));
		}

		/// <summary>
		/// The caller's games with friends by category (matchmade games are the matchmaking menu's),
		/// newest first, with each listed game's latest message.
		/// </summary>
		private static Reply GetMatches(GameServer server, Call call, Account account)
		{
			GetMatchesParameters query = GameJson.Read<GetMatchesParameters>(call) ?? new GetMatchesParameters();
			List<string> asked = query.RequestedMatches?.Select(x => x.ServiceIdentifier).ToList();
			List<ServerMatch> mine = server.Matches.Values
				.Where(m => !m.Matchmade && m.EntryOf(account.Id) != null && (asked == null || asked.Contains(m.Id)))
				.OrderByDescending(m => m.Dto.LastActionDate).ToList();
			DateTime recent = DateTime.UtcNow.AddDays(-WebServiceSharedValues.MatchArchiveKeepDays);
			var listed = new List<ServerMatch>();
			Func<bool, Func<ServerMatch, bool>, JsonArray> category = (wanted, test) => {
				if (!wanted) {
					return null;
				}
				List<ServerMatch> found = mine.Where(test).ToList();
				listed.AddRange(found);
				return new JsonArray(found.Select(m => m.ToJson(account.Id, query.Minimize)).ToArray());
			};
			var result = new JsonObject {
				["invited"] = category(query.Invited, m => m.InLobby && m.EntryOf(account.Id).InviteStatus == MatchInviteStatus.Invited),
				["inlobby"] = category(query.InLobby, m => m.InLobby && m.EntryOf(account.Id).InviteStatus == MatchInviteStatus.Approved),
				["inprogress"] = category(query.InProgress, m => m.Dto.MatchStatus == MatchStatus.InProgress),
				["completed"] = category(query.Completed, m => m.Dto.MatchStatus == MatchStatus.Complete && (!query.Recent || m.Dto.LastActionDate > recent))
			};
			result["latestmessages"] = GameJson.Node(listed.Where(m => m.Messages.Count > 0).Select(m => m.Messages.Last()).ToList());
			return Reply.Ok(result);
		}

		/// <summary>
		/// Public lobbies with room that the caller is not in.
		/// </summary>
		private static Reply Search(GameServer server, Call call, Account account)
		{
			SearchParameters query = GameJson.Read<SearchParameters>(call) ?? new SearchParameters();
			IEnumerable<ServerMatch> found = server.Matches.Values.Where(m => !m.Matchmade && m.InLobby
				&& query.MatchSecurity == MatchSecurity.Public && m.Dto.MatchSecurity == MatchSecurity.Public
				&& !m.Dto.IsMatchFull() && m.EntryOf(account.Id) == null
				&& (query.NumberOfPlayers == null || query.NumberOfPlayers == m.Dto.NumberOfPlayers));
			return Reply.Ok(new JsonArray(found.Select(m => m.ToJson(account.Id, query.Minimize)).ToArray()));
		}

		private static Reply Invite(GameServer server, Call call, Account account, ServerMatch match)
		{
			if (!IsHost(match, account)) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchInviteDTOUserNotAuthorized);
			}
			if (!match.InLobby) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchInviteDTOMatchAlreadyStarted);
			}
			Account invited;
			if (!server.Accounts.TryGetValue(call.Text("userId") ?? string.Empty, out invited)) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchInviteDTOTargetUserNotFound);
			}
			if (match.EntryOf(invited.Id) != null) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchInviteDTOUserAlreadyInvited);
			}
			if (match.Dto.IsMatchFull()) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchInviteDTOMatchIsFull);
			}
			var entry = new PlayerMatchEntry { User = GameJson.PublicUser(invited), PlayerAIType = AIType.NotAI, InviteStatus = MatchInviteStatus.Invited };
			entry.PlayerColor = FreeColor(match, entry, PlayerColor.Unselected);
			match.Dto.PlayerMatchEntries.Add(entry);
			return Reply.Ok(null);
		}

		private static Reply SentInvites(Call call, Account account, ServerMatch match)
		{
			var invites = new DTOList<MatchInvite>();
			foreach (PlayerMatchEntry entry in match.Dto.PlayerMatchEntries.Where(x => x.InviteStatus == MatchInviteStatus.Invited)) {
				invites.Add(new MatchInvite {
					MatchServiceIdentifier = match.Id,
					UserServiceIdentifier = entry.User.ServiceIdentifier,
					InvitedBy = match.Dto.HostMatchEntry.User,
					MatchEntry = entry,
					User = entry.User,
					Status = MatchInviteStatus.Invited
				});
			}
			return GameJson.Ok(new SentMatchInvites { MatchServiceIdentifier = match.Id, MatchInvites = invites });
		}

		/// <summary>
		/// Accepts the caller's invitation (or takes a seat in a public lobby) with the deck and
		/// colour sent; a colour already taken gives way to a free one.
		/// </summary>
		private static Reply Join(Call call, Account account, ServerMatch match)
		{
			if (!match.InLobby) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchInviteDTOMatchAlreadyStarted);
			}
			PlayerMatchEntry entry = match.EntryOf(account.Id);
			if (entry == null) {
				if (match.Dto.MatchSecurity != MatchSecurity.Public) {
					return GameJson.Refuse(ServiceReturnCodeMinor.MatchInviteDTOInviteNotFound);
				}
				if (match.Dto.IsMatchFull()) {
					return GameJson.Refuse(ServiceReturnCodeMinor.MatchInviteDTOMatchIsFull);
				}
				entry = new PlayerMatchEntry { User = GameJson.PublicUser(account), PlayerAIType = AIType.NotAI };
				match.Dto.PlayerMatchEntries.Add(entry);
			} else if (entry.InviteStatus == MatchInviteStatus.Approved) {
				return Reply.Ok(null);
			}
			MatchInvite invite = GameJson.Read<MatchInvite>(call);
			entry.InviteStatus = MatchInviteStatus.Approved;
			entry.Ready = false;
			entry.Deck = invite.MatchEntry?.Deck ?? PrebuiltDeckFactory.DefaultPlayerDeck();
			entry.PlayerColor = FreeColor(match, entry, invite.MatchEntry?.PlayerColor ?? PlayerColor.Unselected);
			match.Dto.MatchStatus = MatchStatus.Waiting;
			return Reply.Ok(null);
		}

		private static Reply RemoveInvite(ServerMatch match, string userId)
		{
			PlayerMatchEntry entry = match.EntryOf(userId);
			if (entry == null || entry.InviteStatus != MatchInviteStatus.Invited) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchInviteDTOInviteNotFound);
			}
			match.Dto.PlayerMatchEntries.Remove(entry);
			return Reply.Ok(null);
		}

		/// <summary>
		/// A player leaves the lobby; the host cancels it instead.
		/// </summary>
		private static Reply Unjoin(Call call, Account account, ServerMatch match)
		{
			if (IsHost(match, account)) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOInvalidUser);
			}
			if (!match.InLobby) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchInviteDTOMatchAlreadyStarted);
			}
			match.Dto.PlayerMatchEntries.RemoveAll(x => x.User.ServiceIdentifier == account.Id);
			return Reply.Ok(null);
		}

		private static Reply Cancel(Call call, Account account, ServerMatch match)
		{
			if (!IsHost(match, account)) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOInvalidUser);
			}
			if (!match.InLobby) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOMatchAlreadyStarted);
			}
			match.Dto.MatchStatus = MatchStatus.Cancelled;
			return Reply.Ok(null);
		}

		private static Reply Ready(Call call, Account account, ServerMatch match)
		{
			PlayerMatchEntry entry = match.EntryOf(account.Id);
			if (entry == null || entry.InviteStatus != MatchInviteStatus.Approved) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOInvalidUser);
			}
			if (!match.InLobby) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOMatchAlreadyStarted);
			}
			entry.Ready = !entry.Ready;
			return Reply.Ok(Entries(match));
		}

		/// <summary>
		/// The host adds a computer seat as the game's own lobby does (name, free colour, style and
		/// prebuilt deck); a computer is always ready.
		/// </summary>
		private static Reply AddComputerPlayer(Call call, Account account, ServerMatch match)
		{
			if (!IsHost(match, account)) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOInvalidUser);
			}
			if (!match.InLobby) {
				return GameJson.Refuse(ServiceReturnCodeMinor.AiPlayerMatchAlreadyStarted);
			}
			if (match.Dto.IsMatchFull()) {
				return GameJson.Refuse(ServiceReturnCodeMinor.AiPlayerMatchAlreadyFull);
			}
			AIDifficultyMode difficulty = GameJson.Read<AiPlayer>(call).AIDifficulty;
			int seats = match.Dto.NumberOfPlayers;
			match.Dto.AddCPUPlayerMatchEntry(difficulty == AIDifficultyMode.Unselected ? AIDifficultyMode.Medium : difficulty);
			match.Dto.NumberOfPlayers = seats;
			PlayerMatchEntry added = match.Dto.PlayerMatchEntries.Last();
			added.InviteStatus = MatchInviteStatus.Approved;
			added.Ready = true;
			return Reply.Ok(Entries(match));
		}

		private static Reply ChangeComputerPlayer(Call call, Account account, ServerMatch match)
		{
			if (!IsHost(match, account)) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOInvalidUser);
			}
			AiPlayer change = GameJson.Read<AiPlayer>(call);
			PlayerMatchEntry entry = match.EntryOf(change.AIServiceIdentifier);
			if (entry == null || entry.PlayerAIType == AIType.NotAI) {
				return GameJson.Refuse(ServiceReturnCodeMinor.AiPlayerNotFound);
			}
			if (change.AIDifficulty != AIDifficultyMode.Unselected) {
				entry.AIDifficulty = change.AIDifficulty;
			}
			return Reply.Ok(Entries(match));
		}

		private static Reply RemovePlayer(Call call, Account account, ServerMatch match)
		{
			if (!IsHost(match, account)) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOInvalidUser);
			}
			if (!match.InLobby) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOMatchAlreadyStarted);
			}
			PlayerMatchEntry entry = match.EntryOf(call.Text("kickedPlayerId"));
			if (entry == null || entry.User.ServiceIdentifier == account.Id) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchInviteDTOTargetUserNotFound);
			}
			match.Dto.PlayerMatchEntries.Remove(entry);
			return Reply.Ok(Entries(match));
		}

		/// <summary>
		/// A player changes their own deck and colour; the host also changes a computer seat's
		/// colour. Two humans never share a colour.
		/// </summary>
		private static Reply ChangeEntry(Call call, Account account, ServerMatch match)
		{
			PlayerMatchEntry sent = GameJson.Read<ChangePlayerMatchEntry>(call).MatchEntry;
			PlayerMatchEntry entry = sent?.User == null ? null : match.EntryOf(sent.User.ServiceIdentifier);
			bool own = entry != null && entry.User.ServiceIdentifier == account.Id;
			if (entry == null || !(own || (IsHost(match, account) && entry.PlayerAIType != AIType.NotAI))) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOInvalidUser);
			}
			if (!match.InLobby) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOMatchAlreadyStarted);
			}
			if (PlayerColorExtensions.PlayerColors().Contains(sent.PlayerColor) && sent.PlayerColor != entry.PlayerColor) {
				if (entry.PlayerAIType == AIType.NotAI && IsHumanColor(match, entry, sent.PlayerColor)) {
					return GameJson.Refuse(ServiceReturnCodeMinor.MatchColorAlreadyInUse);
				}
				entry.PlayerColor = sent.PlayerColor;
			}
			if (own && sent.Deck != null) {
				entry.Deck = sent.Deck;
			}
			return Reply.Ok(Entries(match));
		}

		private static Reply ChangeSettings(Call call, Account account, ServerMatch match)
		{
			if (!IsHost(match, account)) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOInvalidUser);
			}
			if (!match.InLobby) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOMatchAlreadyStarted);
			}
			MatchSettings settings = GameJson.Read<ChangeMatchSettings>(call).Settings;
			if (settings == null) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchSettingsDTOHostMatchEntryMissing);
			}
			if (settings.NumberOfPlayers != 0 && (settings.NumberOfPlayers < match.Dto.PlayerMatchEntries.Count || settings.NumberOfPlayers > 4)) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchSettingsDTOInvalidPlayerNumber);
			}
			AuthoritativeMatch dto = match.Dto;
			dto.NumberOfPlayers = settings.NumberOfPlayers != 0 ? settings.NumberOfPlayers : dto.NumberOfPlayers;
			dto.MatchSecurity = settings.MatchSecurity;
			dto.SceneName = settings.SceneName;
			dto.TurnTimersEnabled = settings.TurnTimersEnabled;
			dto.TournamentRules = settings.TournamentRules;
			dto.GameSeries = settings.GameSeries;
			return Reply.Ok(null);
		}

		/// <summary>
		/// The host starts once at least two have joined, no invitation is open and everyone is
		/// ready; the reply holds the game as set up, before the deal.
		/// </summary>
		private static Reply Start(Call call, Account account, ServerMatch match)
		{
			if (!IsHost(match, account)) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOInvalidUser);
			}
			if (!match.InLobby) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTOMatchAlreadyStarted);
			}
			List<PlayerMatchEntry> entries = match.Dto.PlayerMatchEntries;
			if (entries.Count < 2) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTONotFull);
			}
			if (entries.Any(x => x.InviteStatus != MatchInviteStatus.Approved || !x.Ready)) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchDTONotReady);
			}
			return Reply.Ok(match.Start());
		}
	}
}
