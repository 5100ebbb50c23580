// Stand-in for the game's web server: what a player's clients store with the account (stats, tutorial, cloud decks, the e-mail option, push registrations) and feedback.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
	internal static class PlayerRoutes
	{
		public static void Map(GameServer server)
		{
			server.Post("UserStats/GetUserStats", GameServer.LoggedIn((call, account) => Reply.Ok(account.ToStats())));
			server.Post("UserStats/UpdateOfflineStats", GameServer.LoggedIn(UpdateOfflineStats));

			server.Get("Accounts/GetTutorial", GameServer.LoggedIn((call, account) => Reply.Ok(new JsonObject { ["progress"] = account.TutorialProgress })));
			server.Post("Accounts/SaveTutorial", GameServer.LoggedIn(SaveTutorial));

			server.Get("Decks/Get", GameServer.Upgraded((call, account) => Reply.Ok(new JsonArray(account.Decks.Values.Select(d => d.DeepClone()).ToArray()))));
			server.Post("Decks/Create", GameServer.Upgraded(CreateDeck));
			server.Post("Decks/Delete", GameServer.Upgraded((call, account) => {
				account.Decks.Remove(call.Text("guid") ?? string.Empty);
				return Reply.Ok(null);
			}));

			server.Post("EmailNotification/SetEmailSubscription", GameServer.LoggedIn((call, account) => {
				account.EmailSubscription = call.Flag("emailsub");
				return Reply.Ok(account.ToUser());
			}));

			// Feedback may come from a player who is not logged in.
			server.Post("Feedback/SendFeedback", call => {
				var message = new JsonObject { ["userId"] = call.Account?.Id, ["topic"] = call.Text("topic"), ["message"] = call.Text("message") };
				server.AddFeedback(message);
				return Reply.Ok(message.DeepClone());
			});

			server.Put("Notifications/Register", call => {
				if (call.Account != null) {
					Unregister(call.Account, call.Text("token"));
					call.Account.Registrations.Add(new JsonObject { ["userId"] = call.Account.Id, ["token"] = call.Text("token"), ["note"] = call.Text("note") });
				}
				return Reply.Ok(null);
			});
			server.Put("Notifications/Unregister", call => {
				if (call.Account != null) {
					Unregister(call.Account, call.Text("token"));
				}
				return Reply.Ok(null);
			});
			server.Post("Notifications/IsDeviceRegistered", GameServer.LoggedIn((call, account) => Reply.Ok(new JsonObject {
				["deviceId"] = call.Text("deviceId"),
				["IsRegistered"] = account.Registrations.Any(r => (string)r["token"] == call.Text("deviceId"))
			})));
		}

		/// <summary>
		/// Offline games are played away from the server: the larger of the counts kept and sent wins.
		/// </summary>
		private static Reply UpdateOfflineStats(Call call, Account account)
		{
			foreach (string key in new[] { "offw", "offl" }) {
				account.Stats[key] = Math.Max(account.Stats.GetValueOrDefault(key), call.Number(key));
			}
			return Reply.Ok(account.ToStats());
		}

		/// <summary>
		/// Progress only grows: the larger of the levels kept and sent wins.
		/// </summary>
		private static Reply SaveTutorial(Call call, Account account)
		{
			account.TutorialProgress = Math.Max(account.TutorialProgress, call.Number("progress"));
			return Reply.Ok(new JsonObject { ["progress"] = account.TutorialProgress });
		}

		/// <summary>
		/// Stored as sent under its guid; the same guid replaces the deck.
		/// </summary>
		private static Reply CreateDeck(Call call, Account account)
		{
			string guid = call.Text("guid");
			if (string.IsNullOrEmpty(guid)) {
				return Reply.Refuse(Subcode.BadObjectType);
			}
			account.Decks[guid] = new JsonObject { ["guid"] = guid, ["content"] = call.Text("content"), ["lastupdated"] = call.Text("lastupdated") };
			return Reply.Ok(account.Decks[guid].DeepClone());
		}

		private static void Unregister(Account account, string token)
		{
			account.Registrations.RemoveAll(r => (string)r["token"] == token);
		}
	}
}
