// Stand-in for the game's web server: chat during an online match (with muting) and each match's message board (the lobby's and game log's chat).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;

namespace Server
{
	/// <summary>
	/// Messages are kept per match, oldest first, each stamped later than the one before so that
	/// "after this time" never skips one. The sender is always the caller.
	/// </summary>
	internal static class ChatRoutes
	{
		public static void Map(GameServer server)
		{
			server.Post("Chat/SendMessage", Chat(server, (call, account, match) => {
				var message = new ChatMessage {
					ServiceIdentifier = Guid.NewGuid().ToString(),
					MatchServiceIdentifier = match.Id,
					SenderServiceIdentifier = account.Id,
					Content = call.Text("content"),
					TimeStamp = NextTime(match.Chat.LastOrDefault()?.TimeStamp)
				};
				match.Chat.Add(message);
				return GameJson.Ok(message);
			}));
			server.Post("Chat/GetMessages", Chat(server, (call, account, match) => {
				DateTime after = GameJson.Read<ChatMessage>(call).TimeStamp.ToUniversalTime();
				HashSet<string> muted = match.Squelches.GetValueOrDefault(account.Id) ?? new HashSet<string>();
				return GameJson.Ok(match.Chat.Where(x => x.TimeStamp > after && !muted.Contains(x.SenderServiceIdentifier)).ToList());
			}));
			server.Post("Chat/Squelch", Chat(server, (call, account, match) => Squelch(call, account, match, true)));
			server.Post("Chat/Unsquelch", Chat(server, (call, account, match) => Squelch(call, account, match, false)));
			server.Post("Chat/GetSquelches", Chat(server, (call, account, match) => {
				HashSet<string> muted = match.Squelches.GetValueOrDefault(account.Id) ?? new HashSet<string>();
				return GameJson.Ok(match.Dto.PlayerMatchEntries.Where(x => muted.Contains(x.User.ServiceIdentifier)).Select(x => x.User).ToList());
			}));

			server.Post("Messaging/GetMatchMessages", Board(server, call => call.Text("matchId"), (call, account, match) => {
				DateTime since = GameJson.Read<MatchMessageTime>(call).Since.ToUniversalTime();
				return GameJson.Ok(match.Messages.Where(x => x.Created > since).ToList());
			}));
			server.Post("Messaging/SendMatchMessage", Board(server, call => call.Text("fo"), (call, account, match) => {
				var message = new MatchMessage {
					Created = NextTime(match.Messages.LastOrDefault()?.Created),
					Message = call.Text("msg"),
					FromUserServiceIdentifier = account.Id,
					MatchServiceIdentifier = match.Id
				};
				message.ServiceIdentifier = Guid.NewGuid().ToString();
				match.Messages.Add(message);
				return GameJson.Ok(message);
			}));
		}

		private delegate Reply MatchHandler(Call call, Account account, ServerMatch match);

		private static DateTime NextTime(DateTime? last)
		{
			DateTime now = DateTime.UtcNow;
			return last.HasValue && now <= last.Value ? last.Value.AddTicks(1) : now;
		}

		/// <summary>
		/// Chat is between the match's players.
		/// </summary>
		private static Func<Call, Reply> Chat(GameServer server, MatchHandler handler)
		{
			return GameServer.Upgraded((call, account) => {
				ServerMatch match = server.FindMatch(call.Text("matchId"));
				if (match == null) {
					return GameJson.Refuse(ServiceReturnCodeMinor.ChatMessageMatchNotFound);
				}
				return match.IsPlayer(account.Id) ? handler(call, account, match) : GameJson.Refuse(ServiceReturnCodeMinor.ChatMessageSenderNotInMatch);
			});
		}

		/// <summary>
		/// The board is read and written by everyone the match lists, invited players included.
		/// </summary>
		private static Func<Call, Reply> Board(GameServer server, Func<Call, string> matchId, MatchHandler handler)
		{
			return GameServer.Upgraded((call, account) => {
				ServerMatch match = server.FindMatch(matchId(call));
				if (match == null) {
					return GameJson.Refuse(ServiceReturnCodeMinor.MessagingMatchNotFound);
				}
				PlayerMatchEntry entry = match.EntryOf(account.Id);
				return entry != null && entry.PlayerAIType == AIType.NotAI ? handler(call, account, match) : GameJson.Refuse(ServiceReturnCodeMinor.MessagingMatchInviteNotFound);
			});
		}

		private static Reply Squelch(Call call, Account account, ServerMatch match, bool mute)
		{
			string muted = call.Text("squelchedId");
			if (!match.IsPlayer(muted ?? string.Empty) || muted == account.Id) {
				return GameJson.Refuse(ServiceReturnCodeMinor.SquelchSquelchedUserNotInMatch);
			}
			HashSet<string> set;
			if (!match.Squelches.TryGetValue(account.Id, out set)) {
				match.Squelches[account.Id] = set = new HashSet<string>();
			}
			if (mute) {
				set.Add(muted);
			} else {
				set.Remove(muted);
			}
			return Reply.Ok(null);
		}
	}
}
