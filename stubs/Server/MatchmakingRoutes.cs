// Stand-in for the game's web server: matchmaking (searching players grouped into a match of a size they asked for, each confirming) and the leaderboards kept from the results of those matches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.Shared;
using CymeMex.Models.v1;

namespace Server
{
	/// <summary>
	/// One player's search; grouped with others it waits for everyone's confirmation.
	/// </summary>
	internal sealed class MatchmakingRequest
	{
		public Account Account;
		public MatchRequest Request;
		public List<MatchmakingRequest> Group;
		public bool Confirmed;
		public ServerMatch Match;

		public bool Accepts(int size)
		{
			return size == 2 ? Request.TwoPlayerMatch : size == 3 ? Request.ThreePlayerMatch : Request.FourPlayerMatch;
		}

		/// <summary>
		/// Pending: this player is asked to confirm; waiting: for the others to confirm.
		/// </summary>
		public JsonNode ToJson()
		{
			Request.UserServiceIdentifier = Account.Id;
			Request.PendingConfirmation = Group != null && !Confirmed;
			Request.AwaitingPlayerConfirmations = Group != null && Confirmed;
			return GameJson.Node(Request);
		}
	}

	/// <summary>
	/// A player's standing on one season's leaderboard for one match size.
	/// </summary>
	internal sealed class Standing
	{
		public int Rating = WebServiceSharedValues.LeaderboardUserStartingRanking;
		public int Played;
	}

	internal sealed class Matchmaking
	{
		public readonly Dictionary<string, MatchmakingRequest> Requests = new Dictionary<string, MatchmakingRequest>();
		public readonly Dictionary<(int Season, int Size, string UserId), Standing> Standings = new Dictionary<(int, int, string), Standing>();

		/// <summary>
		/// Season 0 is March 2016, one season a month (as the client counts them).
		/// </summary>
		public static int CurrentSeason()
		{
			DateTime now = DateTime.UtcNow;
			return (now.Year - 2016) * 12 + now.Month - 3;
		}
	}

	/// <summary>
	/// Matchmade matches are public, timed, two-player ones under tournament rules (inferred from
	/// the menus); the first searcher hosts.
	/// </summary>
	internal static class MatchmakingRoutes
	{
		private const int EloFactor = 32;

		public static void Map(GameServer server)
		{
			Matchmaking state = server.Matchmaking;
			server.Post("Matches/RequestMatch", GameServer.Upgraded((call, account) => {
				MatchRequest request = GameJson.Read<MatchRequest>(call);
				if (request == null || !(request.TwoPlayerMatch || request.ThreePlayerMatch || request.FourPlayerMatch)) {
					return GameJson.Refuse(ServiceReturnCodeMinor.MatchRequestInvalidPlayerCount);
				}
				Withdraw(state, account.Id);
				var search = new MatchmakingRequest { Account = account, Request = request };
				state.Requests[account.Id] = search;
				Group(state);
				return Reply.Ok(search.ToJson());
			}));
			server.Post("Matches/ConfirmRequest", GameServer.Upgraded((call, account) => {
				MatchmakingRequest search = state.Requests.GetValueOrDefault(account.Id);
				if (search == null) {
					return GameJson.Refuse(ServiceReturnCodeMinor.MatchRequestNotFound);
				}
				if (search.Group != null) {
					search.Confirmed = true;
					if (search.Group.All(x => x.Confirmed)) {
						MakeMatch(server, search.Group);
					}
				}
				return Results(state, search);
			}));
			server.Get("Matches/RequestStatus", GameServer.Upgraded((call, account) => {
				MatchmakingRequest search = state.Requests.GetValueOrDefault(account.Id);
				if (search != null) {
					Group(state);
					return Results(state, search);
				}
				ServerMatch unfinished = server.Matches.Values.FirstOrDefault(m => m.Matchmade && m.Dto.MatchStatus == MatchStatus.InProgress
					&& m.IsPlayer(account.Id) && !m.EntryOf(account.Id).Dead);
				return Reply.Ok(new JsonObject { ["request"] = null, ["match"] = unfinished?.ToJson(account.Id) });
			}));
			server.Post("Matches/DenyRequest", GameServer.Upgraded((call, account) => {
				Withdraw(state, account.Id);
				return Reply.Ok(null);
			}));
			server.Post("Matches/DeleteRequest", GameServer.Upgraded((call, account) => {
				Withdraw(state, account.Id);
				return Reply.Ok(null);
			}));

			server.Post("Leaderboard/GetLeaderboardDetails", GameServer.Upgraded((call, account) => Leaderboard(server, call, account)));
			server.Post("Leaderboard/GetPlacementMatchesRemaining", GameServer.Upgraded((call, account) =>
				Reply.Ok(Placement(state, account, Matchmaking.CurrentSeason()))));
			server.Post("Leaderboard/GetPlacementSummaryForSeason", GameServer.Upgraded((call, account) =>
				Reply.Ok(Placement(state, account, call.Number("leaderboardSeason")))));
		}

		/// <summary>
		/// The match once made (the search then ends), else the search as it stands.
		/// </summary>
		private static Reply Results(Matchmaking state, MatchmakingRequest search)
		{
			var results = new JsonObject { ["request"] = search.ToJson(), ["match"] = search.Match?.ToJson(search.Account.Id) };
			if (search.Match != null) {
				state.Requests.Remove(search.Account.Id);
			}
			return Reply.Ok(results);
		}

		/// <summary>
		/// A search withdrawn or denied; the rest of its group search again.
		/// </summary>
		private static void Withdraw(Matchmaking state, string userId)
		{
			MatchmakingRequest search;
			if (!state.Requests.TryGetValue(userId, out search) || search.Match != null) {
				return;
			}
			state.Requests.Remove(userId);
			foreach (MatchmakingRequest other in search.Group ?? new List<MatchmakingRequest>()) {
				other.Group = null;
				other.Confirmed = false;
			}
		}

		/// <summary>
		/// The longest waiting searchers that fit the largest size some of them can fill now.
		/// </summary>
		private static void Group(Matchmaking state)
		{
			for (int size = 4; size >= 2; size--) {
				List<MatchmakingRequest> fitting = state.Requests.Values.Where(x => x.Group == null && x.Accepts(size)).ToList();
				if (fitting.Count >= size) {
					List<MatchmakingRequest> group = fitting.Take(size).ToList();
					group.ForEach(x => x.Group = group);
				}
			}
		}

		private static void MakeMatch(GameServer server, List<MatchmakingRequest> group)
		{
			List<PlayerColor> colors = PlayerColorExtensions.PlayerColors();
			var dto = new AuthoritativeMatch {
				ServiceIdentifier = Guid.NewGuid().ToString(),
				MatchSecurity = MatchSecurity.Public,
				NumberOfPlayers = group.Count,
				SceneName = (MatchSceneName)Random.Shared.Next(Enum.GetValues<MatchSceneName>().Length),
				TournamentRules = group.Count == 2,
				TurnTimersEnabled = true,
				LastActionDate = DateTime.UtcNow
			};
			for (int i = 0; i < group.Count; i++) {
				dto.PlayerMatchEntries.Add(new PlayerMatchEntry {
					User = GameJson.PublicUser(group[i].Account),
					Deck = group[i].Request.Deck ?? PrebuiltDeckFactory.DefaultPlayerDeck(),
					PlayerColor = colors[i],
					PlayerAIType = AIType.NotAI,
					InviteStatus = MatchInviteStatus.Approved,
					Ready = true
				});
			}
			dto.HostMatchEntry = dto.PlayerMatchEntries[0];
			var match = new ServerMatch(dto, true) { GameEnded = (m, winner) => Record(server.Matchmaking, m, winner) };
			server.Matches[match.Id] = match;
			match.Start();
			group.ForEach(x => x.Match = match);
		}

		/// <summary>
		/// Each player's count of matches for the season and size; the winner takes rating from
		/// each loser by the Elo rule.
		/// </summary>
		private static void Record(Matchmaking state, ServerMatch match, IPlayer winner)
		{
			int season = Matchmaking.CurrentSeason();
			int size = match.Dto.PlayerMatchEntries.Count;
			Func<string, Standing> standing = userId => {
				Standing found;
				if (!state.Standings.TryGetValue((season, size, userId), out found)) {
					state.Standings[(season, size, userId)] = found = new Standing();
				}
				return found;
			};
			List<Standing> players = match.Dto.PlayerMatchEntries.Select(x => standing(x.User.ServiceIdentifier)).ToList();
			players.ForEach(x => x.Played++);
			if (winner == null) {
				return;
			}
			Standing won = standing(winner.UserServiceIdentifier);
			foreach (Standing lost in players.Where(x => x != won)) {
				double expected = 1 / (1 + Math.Pow(10, (lost.Rating - won.Rating) / 400.0));
				int points = (int)Math.Round(EloFactor * (1 - expected));
				won.Rating += points;
				lost.Rating -= points;
			}
		}

		/// <summary>
		/// The players of this season and size by rating.
		/// </summary>
		private static List<(string UserId, Standing Standing)> Ranked(Matchmaking state, int season, int size)
		{
			return state.Standings.Where(x => x.Key.Season == season && x.Key.Size == size)
				.Select(x => (x.Key.UserId, x.Value)).OrderByDescending(x => x.Value.Rating).ToList();
		}

		private static Reply Leaderboard(GameServer server, Call call, Account account)
		{
			int size = call.Number("numPlayers");
			if (size < 2 || size > 4) {
				return GameJson.Refuse(ServiceReturnCodeMinor.MatchRequestInvalidPlayerCount);
			}
			var ranked = Ranked(server.Matchmaking, Matchmaking.CurrentSeason(), size);
			Func<string, JsonNode> user = id => new JsonObject { ["userId"] = id, ["username"] = server.Accounts.GetValueOrDefault(id)?.Username };
			int position = ranked.FindIndex(x => x.UserId == account.Id) + 1;
			return Reply.Ok(new JsonObject {
				["topten"] = new JsonArray(ranked.Take(10).Select(x => user(x.UserId)).ToArray()),
				["friends"] = new JsonArray(position > 0 ? new[] { user(account.Id) } : new JsonNode[0]),
				["ranking"] = position > 0 ? ranked[position - 1].Standing.Rating : 0,
				["leaderboardrank"] = position,
				["numPlayers"] = size
			});
		}

		/// <summary>
		/// Placement matches left per size (nine in a player's first season, three after) and the
		/// rank once placed.
		/// </summary>
		private static JsonObject Placement(Matchmaking state, Account account, int season)
		{
			bool veteran = state.Standings.Keys.Any(x => x.UserId == account.Id && x.Season < season);
			int placement = veteran ? WebServiceSharedValues.LeaderboardPlacementMatchesFutureSeason : WebServiceSharedValues.LeaderboardPlacementMatchesFirstSeason;
			var summary = new JsonObject { ["leaderboardSeason"] = season };
			foreach (var (size, key) in new[] { (2, "twop"), (3, "threep"), (4, "fourp") }) {
				var ranked = Ranked(state, season, size);
				int index = ranked.FindIndex(x => x.UserId == account.Id);
				int remaining = Math.Max(0, placement - (index < 0 ? 0 : ranked[index].Standing.Played));
				summary[key + "Matches"] = remaining;
				summary[key + "Ranking"] = remaining == 0 ? index + 1 : 0;
			}
			return summary;
		}
	}
}
