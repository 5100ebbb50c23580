/*
 * Records the latest action of a match: when it happened, the action's GUID string and the match
 * identifier. On a fresh instance TimeStamp is DateTime.MinValue and both strings are null.
 */
using System;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class LastActionInfo : IDTO	
	{
		[JsonProperty(PropertyName="timestamp")] private DateTime timeStamp;
		[JsonProperty(PropertyName="actionguid")] private string actionGuid;
		[JsonProperty(PropertyName="matchId")] protected string matchServiceIdentifier;

		public LastActionInfo () : base()
		{
		}

		public DateTime TimeStamp {
			get { return timeStamp; }
			set{ timeStamp = value; }
		}

		public string ActionGUID {
			get { return actionGuid; }
			set{ actionGuid = value; }
		}

		public string MatchServiceIdentifier {
			get { return matchServiceIdentifier; }
			set { matchServiceIdentifier = value; }
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
	}
}
