// Stand-in for the game's web server: the reply envelope the client parses, {"code", "subcode", "payload"}.
using System.Text.Json.Nodes;

namespace Server
{
	internal sealed class Reply
	{
		private short code;
		private int subcode;
		private JsonNode payload;

		/// <summary>
		/// Sent as the X-Auth-Token header (log-in and account creation).
		/// </summary>
		public string AuthToken { get; private set; }

		public static Reply Ok(JsonNode payload, string authToken = null)
		{
			return new Reply { payload = payload, AuthToken = authToken };
		}

		/// <summary>
		/// A client error (code 1) with its subcode.
		/// </summary>
		public static Reply Refuse(int subcode)
		{
			return new Reply { code = 1, subcode = subcode };
		}

		/// <summary>
		/// A client error with a payload the client reads on failure (the match's actions after a
		/// refused commit).
		/// </summary>
		public static Reply Refuse(int subcode, JsonNode payload)
		{
			return new Reply { code = 1, subcode = subcode, payload = payload };
		}

		/// <summary>
		/// A server error (code -1): a handler failed.
		/// </summary>
		public static Reply ServerError()
		{
			return new Reply { code = -1, subcode = Subcode.UnhandledException };
		}

		public string ToJson()
		{
			return new JsonObject { ["code"] = code, ["subcode"] = subcode, ["payload"] = payload }.ToJsonString();
		}
	}

	/// <summary>
	/// The client's ServiceReturnCodeMinor values the stand-in sends.
	/// </summary>
	internal static class Subcode
	{
		public const int UserDTOEmailValidation = 0x1;
		public const int UserDTOPasswordValidation = 0x2;
		public const int UserDTOUsernameValidation = 0x3;
		public const int UserDTOUsernameExists = 0x4;
		public const int UserDTOEmailExists = 0x5;
		public const int UserDTOUserNotFound = 0x6;
		public const int UserLacksPrivilege = 0x2C;
		public const int PurchaseNotFound = 0x4E;
		public const int JSONParseError = 0x51;
		public const int BadObjectType = 0x52;
		public const int InvalidPlatformVersion = 0x55;
		public const int ReceiptDataError = 0x56;
		public const int NoPlatformPriceInfo = 0x59;
		public const int InvalidAuthorization = 0x5B;
		public const int UnhandledException = 0x5C;
		public const int UserSteamIdInvalid = 0x6A;
		public const int UserSteamNotLinked = 0x6B;
	}
}
