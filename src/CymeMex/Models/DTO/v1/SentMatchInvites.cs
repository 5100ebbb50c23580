/*
 * Groups the invites sent for one match, keyed by the match identifier under the JSON key matchId.
 */
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	 [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class SentMatchInvites : IDTO
	{
		[JsonProperty(PropertyName = "matchId")]
		private string matchServiceIdentifier;
		/// <summary>
		/// The constructor does not create this list, so it stays null until it is assigned or
		/// deserialized.
		/// </summary>
		[JsonProperty(PropertyName = "matchInvites")]
		private DTOList<MatchInvite> matchInvites;

		public SentMatchInvites()
		{ }

		public string MatchServiceIdentifier
		{
			get { return this.matchServiceIdentifier; }
			set { this.matchServiceIdentifier = value; }
		}

		public DTOList<MatchInvite> MatchInvites
		{
			get { return this.matchInvites; }
			set { this.matchInvites = value; }
		}

        public string ModelType 
		{
            get { return this.GetType().Name; }
    	 }
	}
}
