/*
 * Adds a since timestamp to the inherited matchId. The timestamp is DateTime.MinValue when unset.
 */
using System;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MatchMessageTime : IdentifiableMatch
	{

		[JsonProperty(PropertyName="since")] private DateTime since;

		public MatchMessageTime () : base()
		{
		}

		public DateTime Since {
			get { return since; }
			set { since = value; }
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
