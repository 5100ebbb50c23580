/*
 * Pairs a MatchRequest with an AuthoritativeMatch under the keys request and match. Either may be
 * null, because nothing here sets them.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MatchRequestResults : IDTO
	{
		[JsonProperty(PropertyName="request")] private MatchRequest request;
		[JsonProperty(PropertyName="match")] private AuthoritativeMatch match;


		public MatchRequestResults () : base()
		{
		}

		public MatchRequest Request{
			get { return request;}
			set { request = value;}
		}

		public AuthoritativeMatch Match{
			get { return match;}
			set { match = value;}
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
