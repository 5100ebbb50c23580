/*
 * Serializable state of one player's seat in a match: colour, deck, user, AI type and difficulty,
 * invite status, and per-match progress such as strikes, readiness and series points. Opt-in
 * serialization writes only the attributed private fields, and the properties pass values through
 * with no validation.
 */
using System;

using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class PlayerMatchEntry : IDTO
	{
		[JsonProperty(PropertyName = "color")]
		private PlayerColor playerColor;
		/// <summary>
		/// The field is typed as the IFiniteDeck interface, so the named converter handles it
		/// instead of default serialization of a concrete type.
		/// </summary>
		[JsonProperty(PropertyName = "deck"), JsonConverter(typeof(ArchivableSerializationConverter))]
		private IFiniteDeck deck;
		/// <summary>
		/// Resolves to the User DTO in this namespace, which is nested as a whole object under the
		/// key user.
		/// </summary>
		[JsonProperty(PropertyName = "user")]
		private User user;
		[JsonProperty(PropertyName = "aiType")]
		private AIType playerAIType;
		[JsonProperty(PropertyName = "aiDifficulty")]
		private AIDifficultyMode aiDifficulty;
		[JsonProperty(PropertyName = "inviteStatus")]
		private MatchInviteStatus inviteStatus;
		/// <summary>
		/// The value-type fields dead, strikes, ready, seriesPoints and seriesLocked start at false
		/// or zero on a new instance.
		/// </summary>
		[JsonProperty(PropertyName = "dead")]
		private Boolean dead;
		/// <summary>
		/// Has no bounds check; any int is stored as given.
		/// </summary>
		[JsonProperty(PropertyName = "strikes")]
		private int strikes;
		[JsonProperty(PropertyName = "ready")]
		private bool ready;
		[JsonProperty(PropertyName = "seriesPoints")]
		private int seriesPoints;
        [JsonProperty(PropertyName = "seriesLocked")]
        private bool seriesLocked;

		public PlayerMatchEntry()
		{ }

        public AIType PlayerAIType
		{
			get { return this.playerAIType; }
			set
			{
				this.playerAIType = value;
			}
		}

        public AIDifficultyMode AIDifficulty
		{
            get { return this.aiDifficulty; }
			set
			{
                this.aiDifficulty = value;
			}
		}

		public PlayerColor PlayerColor
		{
			get { return this.playerColor; }
			set
			{
				this.playerColor = value;
			}
		}


		public IFiniteDeck Deck
		{
			get { return this.deck; }
			set
			{
				this.deck = value;
			}
		}

		public User User
		{
			get { return this.user; }
			set
			{
				this.user = value;
			}
		}

		public MatchInviteStatus InviteStatus
		{
			get { return this.inviteStatus; }
			set
			{
				this.inviteStatus = value;
			}
		}

		public Boolean Dead
		{
			get { return this.dead; }
			set
			{
				this.dead = value;
			}
		}

		public int Strikes
		{
			get { return this.strikes; }
			set
			{
				this.strikes = value;
			}
		}

		public bool Ready
		{
			get { return this.ready; }
			set
			{
				this.ready = value;
			}
		}

		public int SeriesPoints
		{
			get { return this.seriesPoints; }
			set
			{
				this.seriesPoints = value;
			}
		}
        public bool SeriesLocked
        {
            get { return this.seriesLocked; }
            set
            {
                this.seriesLocked = value;
            }
        }

        public string ModelType 
		{
                get { return this.GetType().Name; }
    	 }
	}
}
