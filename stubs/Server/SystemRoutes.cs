// Stand-in for the game's web server: the System routes the client calls at start-up, sent without a token.
using System.Text.Json.Nodes;

namespace Server
{
	internal static class SystemRoutes
	{
		public static void Map(GameServer server)
		{
			// No upper bound: the client compares its own version against this range.
			server.Get("System/GetPlatformSupportedVersions", call => Reply.Ok(new JsonObject {
				["platformpsk"] = call.Platform,
				["minversion"] = server.MinimumVersion,
				["maxversion"] = null,
				["description"] = null
			}));

			// A null payload means no notice.
			server.Get("System/EmergencyMessage", call => Reply.Ok(server.EmergencyMessage?.DeepClone()));

			// Nothing is sold, so there is no price.
			server.Get("System/UpgradePrice", call => Reply.Refuse(Subcode.NoPlatformPriceInfo));
		}
	}
}
