// Stand-in for the game's web server: one request as the handlers see it.
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace Server
{
	internal sealed class Call
	{
		public Call(GameServer server, IHeaderDictionary headers, string body)
		{
			Version = headers["X-Version"];
			int platform;
			Platform = int.TryParse(headers["X-Platform"], out platform) ? platform : 0;
			string token = headers["X-Auth-Token"];
			string accountId;
			if (token != null && server.AccountIdsByToken.TryGetValue(token, out accountId)) {
				Account = server.Accounts[accountId];
			}
			try {
				Body = body.Trim().Length > 0 ? JsonNode.Parse(body) as JsonObject : null;
			} catch (JsonException) {
				Body = null;
			}
		}

		public string Version { get; private set; }

		public int Platform { get; private set; }

		/// <summary>
		/// The account of the X-Auth-Token sent; null with no token or an unknown one.
		/// </summary>
		public Account Account { get; private set; }

		/// <summary>
		/// The JSON object sent; null with no body.
		/// </summary>
		public JsonObject Body { get; private set; }

		public string Text(string key)
		{
			JsonValue value = Body?[key] as JsonValue;
			string text;
			return value != null && value.TryGetValue(out text) ? text : null;
		}

		public int Number(string key)
		{
			JsonValue value = Body?[key] as JsonValue;
			int number;
			return value != null && value.TryGetValue(out number) ? number : 0;
		}

		public bool Flag(string key)
		{
			JsonValue value = Body?[key] as JsonValue;
			bool flag;
			return value != null && value.TryGetValue(out flag) && flag;
		}
	}
}
