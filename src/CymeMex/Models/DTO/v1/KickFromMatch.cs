/*
 * Names a match and the player to remove from it by their service identifiers, serialized as
 * matchId and kickedPlayerId. Both fields are protected, so subclasses can set them without going
 * through the properties.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class KickFromMatch : IDTO
	{
		[JsonProperty(PropertyName="matchId")] protected string matchServiceIdentifier;
		[JsonProperty(PropertyName="kickedPlayerId")] protected string kickedPlayerServiceIdentifier;

		public KickFromMatch ()
		{
		}

		public string MatchServiceIdentifier {
			get { return matchServiceIdentifier; }
			set { matchServiceIdentifier = value; }
		}

		public string KickedPlayerServiceIdentifier {
			get { return kickedPlayerServiceIdentifier; }
			set { kickedPlayerServiceIdentifier = value; }
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
