// Stand-in for the game's web server: one player account and what the player's clients stored with it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace Server
{
	internal sealed class Account
	{
		private byte[] salt;
		private byte[] hash;

		public readonly string Id = Guid.NewGuid().ToString();
		public string Username;
		public string Email;
		public bool EmailSubscription;
		public bool Upgraded;
		public int TutorialProgress;
		public readonly Dictionary<string, int> Stats = new Dictionary<string, int>();
		public readonly Dictionary<string, JsonObject> Decks = new Dictionary<string, JsonObject>();
		public readonly List<JsonObject> Registrations = new List<JsonObject>();

		// The friend graph, by account id: friends; requests sent and not yet answered; accounts blocked.
		public readonly HashSet<string> Friends = new HashSet<string>();
		public readonly List<string> RequestsSent = new List<string>();
		public readonly HashSet<string> Blocked = new HashSet<string>();
		// Presence as the client's UserStatus number (0 Offline until a client sets one).
		public short Status;
		// The direct messages sent to or by the account, oldest first.
		public readonly List<JsonObject> DirectMessages = new List<JsonObject>();

		/// <summary>
		/// Keeps only a salted hash of the password.
		/// </summary>
		public void SetPassword(string password)
		{
			salt = RandomNumberGenerator.GetBytes(16);
			hash = Hash(password, salt);
		}

		public bool HasPassword(string password)
		{
			return password != null && CryptographicOperations.FixedTimeEquals(Hash(password, salt), hash);
		}

		private static byte[] Hash(string password, byte[] salt)
		{
			return Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32);
		}

		/// <summary>
		/// The User the client reads; the only privilege it can carry is the one a test granted.
		/// </summary>
		public JsonObject ToUser()
		{
			var permissions = new JsonArray();
			if (Upgraded) {
				permissions.Add(new JsonObject { ["privilege"] = 1, ["isenabled"] = true, ["privilegename"] = "Basic" });
			}
			return new JsonObject {
				["userId"] = Id,
				["username"] = Username,
				["email"] = Email,
				["authorization"] = new JsonObject { ["userpermissions"] = permissions },
				["registrations"] = new JsonArray(Registrations.Select(r => r.DeepClone()).ToArray()),
				["verified"] = false,
				["emailsub"] = EmailSubscription,
				["steamId"] = null
			};
		}

		/// <summary>
		/// The User other players see in friend lists: no permissions or registrations; the presence
		/// only when shown to a friend.
		/// </summary>
		public JsonObject ToPublicUser(bool withStatus)
		{
			return new JsonObject {
				["userId"] = Id,
				["username"] = Username,
				["email"] = Email,
				["status"] = withStatus ? Status : (short)0
			};
		}

		/// <summary>
		/// The UserMatchStatistics the client reads: the counts stored, 0 for the others.
		/// </summary>
		public JsonObject ToStats()
		{
			var stats = new JsonObject { ["usk"] = Id };
			foreach (string key in new[] { "onw", "onl", "offw", "offl", "c2p", "c3p", "c4p", "pgr", "psr", "pbr" }) {
				stats[key] = Stats.GetValueOrDefault(key);
			}
			return stats;
		}
	}
}
