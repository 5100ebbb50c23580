/*
 * Smallest match reference: a single service identifier serialized as matchId. JoinMatch and
 * MatchMessageTime extend it with extra fields.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class IdentifiableMatch : IDTO, IServiceIdentifiable
	{
		[JsonProperty(PropertyName="matchId")] protected string serviceIdentifier;

		public IdentifiableMatch ()
		{
		}

		public string ServiceIdentifier {
			get { return serviceIdentifier; }
			set { serviceIdentifier = value; }
		}
		
		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
