// Stand-in for the game's web server: bodies read and replies written with the game's own DTO classes and JSON mapper, so the online routes speak the client's wire format.
using System.Text.Json.Nodes;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.JsonCompat;

namespace Server
{
	internal static class GameJson
	{
		/// <summary>
		/// The body as the DTO the client sent; null with no body.
		/// </summary>
		public static T Read<T>(Call call) where T : class
		{
			return call.Body == null ? null : JsonMapper.ToObject<T>(call.Body.ToJsonString());
		}

		public static JsonNode Node(object dto)
		{
			return dto == null ? null : JsonNode.Parse(JsonMapper.ToJson(dto));
		}

		public static Reply Ok(object dto)
		{
			return Reply.Ok(Node(dto));
		}

		public static Reply Refuse(ServiceReturnCodeMinor subcode)
		{
			return Reply.Refuse((int)subcode);
		}

		/// <summary>
		/// Another player sees only a player's id and name.
		/// </summary>
		public static User PublicUser(Account account)
		{
			return new User { ServiceIdentifier = account.Id, Username = account.Username };
		}
	}
}
