/*
 * Criteria for a match search: a security setting, an optional player count and a minimize flag,
 * serialized opt-in under short JSON keys.
 */
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class SearchParameters : IDTO
	{
		[JsonProperty(PropertyName = "security")]
		private MatchSecurity matchSecurity;
		/// <summary>
		/// Nullable, so a search can leave the player count unset instead of sending zero.
		/// </summary>
		[JsonProperty(PropertyName = "players")]
		private int? numberOfPlayers;

		/// <summary>
		/// Protected, so subclasses can read or set the flag directly.
		/// </summary>
		[JsonProperty(PropertyName = "minimize")]
		protected bool minimize;

		public SearchParameters()
		{ /* BLANK */ }

		public MatchSecurity MatchSecurity
		{
			get { return this.matchSecurity; }
			set
			{
				this.matchSecurity = value;
			}
		}

		public int? NumberOfPlayers
		{
			get { return this.numberOfPlayers; }
			set
			{
				this.numberOfPlayers = value;
			}
		}

		public bool Minimize
		{
			get
			{
				return this.minimize;
			}
			set
			{
				this.minimize = value;
			}
		}

        public string ModelType 
		{
                get { return this.GetType().Name; }
    	 }
	}
}
