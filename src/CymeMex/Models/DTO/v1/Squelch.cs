/*
 * Names a user to squelch within one match, sending the match identifier as matchId and that
 * user's identifier as squelchedId.
 */
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	 [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class Squelch : IDTO
	{
		[JsonProperty(PropertyName = "matchId")]
		private string matchServiceIdentifier;
		/// <summary>
		/// Both identifiers are plain strings; nothing here checks that they are set.
		/// </summary>
		[JsonProperty(PropertyName = "squelchedId")]
		private string squelchedUserServiceIdentifier;

		public Squelch()
		{ }

		public string MatchServiceIdentifier
		{
			get { return this.matchServiceIdentifier; }
			set { this.matchServiceIdentifier = value; }
		}

		public string SquelchedUserServiceIdentifier
		{
			get { return this.squelchedUserServiceIdentifier; }
			set { this.squelchedUserServiceIdentifier = value; }
		}

        public string ModelType 
		{
                get { return this.GetType().Name; }
    	 }
	}
}
