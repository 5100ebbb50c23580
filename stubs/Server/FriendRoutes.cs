// Stand-in for the game's web server: the messenger's routes (friends and friend requests, presence, direct messages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
	/// <summary>
	/// A request sent by A to B stays in A's RequestsSent until B answers: A's list shows B under
	/// "pending", B's shows A under "invited". A blocked account cannot invite or message the one
	/// that blocked it, and is told the target does not exist.
	/// </summary>
	internal static class FriendRoutes
	{
		// the client's ServiceReturnCodeMinor values for friend lists (each has alert text in the client)
		private const int TargetUsernameValidation = 0x7;
		private const int TargetEmailValidation = 0x8;
		private const int TargetIdValidation = 0x9;
		private const int TargetNotFound = 0xA;
		private const int InvitationNotFound = 0xB;
		private const int CantInviteSelf = 0xC;

		// the client's DirectMessageType.User
		private const short UserMessage = 0;

		public static void Map(GameServer server)
		{
			server.Get("Friends/Get", GameServer.LoggedIn((call, account) => Reply.Ok(FriendListSet(server, account))));
			server.Post("Friends/Invite", GameServer.LoggedIn((call, account) =>
				Invite(account, server.FindAccount(a => Same(a.Username, call.Text("targetUserUsername"))), call.Text("targetUserUsername"), TargetUsernameValidation)));
			server.Post("Friends/InviteByEmail", GameServer.LoggedIn((call, account) =>
				Invite(account, server.FindAccount(a => Same(a.Email, call.Text("targetUserEmail"))), call.Text("targetUserEmail"), TargetEmailValidation)));
			server.Post("Friends/Approve", GameServer.LoggedIn((call, account) => Answer(server, call, account, true)));
			server.Post("Friends/Reject", GameServer.LoggedIn((call, account) => Answer(server, call, account, false)));
			server.Post("Friends/Remove", GameServer.LoggedIn((call, account) => Remove(server, call, account)));
			server.Post("Friends/Block", GameServer.LoggedIn((call, account) => Block(server, call, account)));

			// Recent opponents are not kept, so every player has none (as the README says).
			server.Get("Accounts/RecentOpponents", GameServer.LoggedIn((call, account) => Reply.Ok(new JsonArray())));

			server.Post("PlayerStatus/SetPlayerStatus", GameServer.LoggedIn((call, account) => {
				account.Status = (short)call.Number("status");
				return Reply.Ok(new JsonObject { ["status"] = account.Status });
			}));

			DateTime lastMessageDate = DateTime.MinValue;
			server.Post("Messaging/SendDirectMessage", GameServer.LoggedIn((call, account) => {
				// message dates are the server's and strictly increasing, so a client can ask for
				// what came after the newest message it holds
				DateTime now = DateTime.UtcNow;
				lastMessageDate = now > lastMessageDate.AddMilliseconds(1) ? now : lastMessageDate.AddMilliseconds(1);
				return SendDirectMessage(server, call, account, lastMessageDate);
			}));
			server.Post("Messaging/GetDirectMessagesFor", GameServer.LoggedIn(GetDirectMessages));
		}

		private static JsonObject FriendListSet(GameServer server, Account account)
		{
			Func<IEnumerable<string>, bool, JsonArray> users = (ids, withStatus) =>
				new JsonArray(ids.Where(server.Accounts.ContainsKey).Select(id => (JsonNode)server.Accounts[id].ToPublicUser(withStatus)).ToArray());
			return new JsonObject {
				["approved"] = users(account.Friends, true),
				["invited"] = users(server.Accounts.Values.Where(a => a.RequestsSent.Contains(account.Id) && !account.Blocked.Contains(a.Id)).Select(a => a.Id), false),
				["blocked"] = users(account.Blocked, false),
				["pending"] = users(account.RequestsSent, false)
			};
		}

		/// <summary>
		/// Inviting someone who already invited you makes you friends at once; inviting again is no
		/// error. The reply is the invited player.
		/// </summary>
		private static Reply Invite(Account account, Account target, string sent, int validation)
		{
			if (string.IsNullOrWhiteSpace(sent)) {
				return Reply.Refuse(validation);
			}
			if (target == account) {
				return Reply.Refuse(CantInviteSelf);
			}
			if (target == null || target.Blocked.Contains(account.Id)) {
				return Reply.Refuse(TargetNotFound);
			}
			account.Blocked.Remove(target.Id);
			if (target.RequestsSent.Remove(account.Id)) {
				MakeFriends(account, target);
			} else if (!account.Friends.Contains(target.Id) && !account.RequestsSent.Contains(target.Id)) {
				account.RequestsSent.Add(target.Id);
			}
			return Reply.Ok(target.ToPublicUser(account.Friends.Contains(target.Id)));
		}

		/// <summary>
		/// Approves or rejects the request the target sent to the caller.
		/// </summary>
		private static Reply Answer(GameServer server, Call call, Account account, bool approve)
		{
			Account target = Target(server, call);
			if (target == null) {
				return Reply.Refuse(TargetIdValidation);
			}
			if (!target.RequestsSent.Remove(account.Id)) {
				return Reply.Refuse(InvitationNotFound);
			}
			if (approve) {
				MakeFriends(account, target);
			}
			return Reply.Ok(null);
		}

		/// <summary>
		/// Ends a friendship, or withdraws the caller's own request.
		/// </summary>
		private static Reply Remove(GameServer server, Call call, Account account)
		{
			Account target = Target(server, call);
			if (target == null) {
				return Reply.Refuse(TargetIdValidation);
			}
			bool wasFriend = account.Friends.Remove(target.Id) & target.Friends.Remove(account.Id);
			if (!wasFriend && !account.RequestsSent.Remove(target.Id)) {
				return Reply.Refuse(InvitationNotFound);
			}
			return Reply.Ok(null);
		}

		/// <summary>
		/// Ends any friendship and request between the two; the target can then no longer invite
		/// or message the caller.
		/// </summary>
		private static Reply Block(GameServer server, Call call, Account account)
		{
			Account target = Target(server, call);
			if (target == null || target == account) {
				return Reply.Refuse(TargetIdValidation);
			}
			account.Friends.Remove(target.Id);
			target.Friends.Remove(account.Id);
			account.RequestsSent.Remove(target.Id);
			target.RequestsSent.Remove(account.Id);
			account.Blocked.Add(target.Id);
			return Reply.Ok(null);
		}

		/// <summary>
		/// Only friends exchange messages. The stored message, with the server's id and date, is
		/// kept for both and returned.
		/// </summary>
		private static Reply SendDirectMessage(GameServer server, Call call, Account account, DateTime date)
		{
			string text = call.Text("msg");
			Account to = server.Accounts.GetValueOrDefault(call.Text("t") ?? string.Empty);
			if (string.IsNullOrWhiteSpace(text)) {
				return Reply.Refuse(Subcode.BadObjectType);
			}
			if (to == null || to.Blocked.Contains(account.Id)) {
				return Reply.Refuse(TargetNotFound);
			}
			if (!account.Friends.Contains(to.Id)) {
				return Reply.Refuse(TargetIdValidation);
			}
			var message = new JsonObject {
				["sid"] = Guid.NewGuid().ToString(),
				["date"] = date.ToString("o"),
				["msg"] = text,
				["t"] = to.Id,
				["f"] = account.Id,
				["ir"] = false,
				["mt"] = UserMessage
			};
			account.DirectMessages.Add(message);
			to.DirectMessages.Add((JsonObject)message.DeepClone());
			return Reply.Ok(message.DeepClone());
		}

		/// <summary>
		/// The caller's messages after the one named by "smpsk" (all when it is absent or unknown),
		/// with the users listed in "usrs" only (everyone when the list is empty).
		/// </summary>
		private static Reply GetDirectMessages(Call call, Account account)
		{
			var users = (call.Body?["usrs"] as JsonArray)?.Select(u => (string)u).ToList() ?? new List<string>();
			string start = call.Text("smpsk");
			int first = account.DirectMessages.FindIndex(m => (string)m["sid"] == start) + 1;
			var messages = account.DirectMessages.Skip(first)
				.Where(m => users.Count == 0 || users.Contains((string)m["t"]) || users.Contains((string)m["f"]))
				.Select(m => m.DeepClone()).ToArray();
			return Reply.Ok(new JsonObject {
				["usrs"] = new JsonArray(users.Select(u => (JsonNode)u).ToArray()),
				["msgs"] = new JsonArray(messages),
				["smpsk"] = start
			});
		}

		private static void MakeFriends(Account a, Account b)
		{
			a.Friends.Add(b.Id);
			b.Friends.Add(a.Id);
			a.RequestsSent.Remove(b.Id);
			b.RequestsSent.Remove(a.Id);
		}

		/// <summary>
		/// The player a FriendList names: by id, else by username, else by e-mail, as the client
		/// fills all three.
		/// </summary>
		private static Account Target(GameServer server, Call call)
		{
			string id = call.Text("targetUserId");
			if (!string.IsNullOrEmpty(id)) {
				return server.Accounts.GetValueOrDefault(id);
			}
			string username = call.Text("targetUserUsername");
			string email = call.Text("targetUserEmail");
			return server.FindAccount(a => Same(a.Username, username)) ?? server.FindAccount(a => Same(a.Email, email));
		}

		private static bool Same(string a, string b)
		{
			return a != null && b != null && a.Equals(b, StringComparison.OrdinalIgnoreCase);
		}
	}
}
