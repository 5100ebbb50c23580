/*
 * Describes a user's request for a match: which sizes (two, three or four players) the user
 * accepts, a flag for pending confirmation, a flag for waiting on other players, and a deck. The
 * deck field has the IFiniteDeck interface type and is read and written through
 * ArchivableSerializationConverter.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;
using CymeMex.Models.DTO;


namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MatchRequest : IDTO
	{
		[JsonProperty(PropertyName="userId")] private string userServiceIdentifier;
		/// <summary>
		/// The three size flags are independent, so several may be true at once.
		/// </summary>
		[JsonProperty(PropertyName="two")] private bool twoPlayerMatch;
		[JsonProperty(PropertyName="three")] private bool threePlayerMatch;
		[JsonProperty(PropertyName="four")] private bool fourPlayerMatch;
		/// <summary>
		/// Serialized as pending and waiting, but exposed as PendingConfirmation and
		/// AwaitingPlayerConfirmations.
		/// </summary>
		[JsonProperty(PropertyName="pending")] private bool pending;
		[JsonProperty(PropertyName="waiting")] private bool waiting;
		[JsonProperty(PropertyName="deck"), JsonConverter(typeof(ArchivableSerializationConverter))] private IFiniteDeck deck;

		public MatchRequest () : base()
		{
		}

		public string UserServiceIdentifier {
			get { return userServiceIdentifier; }
			set{ userServiceIdentifier = value; }
		}

		public bool TwoPlayerMatch {
			get { return twoPlayerMatch; }
			set{ twoPlayerMatch = value; }
		}

		public bool ThreePlayerMatch {
			get { return threePlayerMatch; }
			set{ threePlayerMatch = value; }
		}

		public bool FourPlayerMatch {
			get { return fourPlayerMatch; }
			set{ fourPlayerMatch = value; }
		}

		public bool PendingConfirmation {
			get { return pending; }
			set{ pending = value; }
		}

		public bool AwaitingPlayerConfirmations {
			get { return waiting; }
			set{ waiting = value; }
		}

		public IFiniteDeck Deck {
			get { return deck; }
			set{ deck = value; }
		}

		public string ModelType {
			get { return GetType().Name; }
		}
		
	}

}
