using System;

using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	/// <summary>
	/// User statistic.
	/// </summary>
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class UserMatchStatistics : IDTO
	{
		/// <summary>
		/// The keys are abbreviated; keep them matched exactly to the service's names.
		/// </summary>
		[JsonProperty(PropertyName = "usk")]
        private String userPsk;
		[JsonProperty(PropertyName = "onw")]
		private int onlineWins;
		[JsonProperty(PropertyName = "onl")]
		private int onlineLosses;
		[JsonProperty(PropertyName = "offw")]
		private int offlineWins;
		[JsonProperty(PropertyName = "offl")]
		private int offlineLosses;
		/// <summary>
		/// Ranks are kept per player count in a match: 2, 3 and 4 players.
		/// </summary>
		[JsonProperty(PropertyName = "c2p")]
		private int current2PRank;
		[JsonProperty(PropertyName = "c3p")]
		private int current3PRank;
		[JsonProperty(PropertyName = "c4p")]
		private int current4PRank;
		/// <summary>
		/// Counts of earlier gold, silver and bronze finishes.
		/// </summary>
		[JsonProperty(PropertyName = "pgr")]
		private int previousGoldRanks;
		[JsonProperty(PropertyName = "psr")]
		private int previousSilverRanks;
		[JsonProperty(PropertyName = "pbr")]
		private int previousBronzeRanks;

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CymeMex.Models.DTO.v1.UserMatchStatistics"/> class.
		/// </summary>
		public UserMatchStatistics()
		{ /* BLANK */ }

		/// <summary>
		/// Gets or sets the online wins.
		/// </summary>
		/// <value>The online wins.</value>
		public int OnlineWins
		{
			get
			{
				return this.onlineWins;
			}
			set
			{
				this.onlineWins = value;
			}
		}

		/// <summary>
		/// Gets or sets the online losses.
		/// </summary>
		/// <value>The online losses.</value>
		public int OnlineLosses
		{
			get
			{
				return this.onlineLosses;
			}
			set
			{
				this.onlineLosses = value;
			}
		}


		/// <summary>
		/// Gets or sets the offline wins.
		/// </summary>
		/// <value>The offline wins.</value>
		public int OfflineWins
		{
			get
			{
				return this.offlineWins;
			}
			set
			{
				this.offlineWins = value;
			}
		}

		/// <summary>
		/// Gets or sets the offline losses.
		/// </summary>
		/// <value>The offline losses.</value>
		public int OfflineLosses
		{
			get
			{
				return this.offlineLosses;
			}
			set
			{
				this.offlineLosses = value;
			}
		}

		/// <summary>
		/// Gets or sets the current2 Platform rank.
		/// </summary>
		/// <value>The current2 Platform rank.</value>
		public int Current2PRank
		{
			get
			{
				return this.current2PRank;
			}

			set
			{
				this.current2PRank = value;
			}
		}

		/// <summary>
		/// Gets or sets the current3 Platform rank.
		/// </summary>
		/// <value>The current3 Platform rank.</value>
		public int Current3PRank
		{
			get
			{
				return this.current3PRank;
			}

			set
			{
				this.current3PRank = value;
			}
		}

		/// <summary>
		/// Gets or sets the current4 Platform rank.
		/// </summary>
		/// <value>The current4 Platform rank.</value>
		public int Current4PRank
		{
			get
			{
				return this.current4PRank;
			}

			set
			{
				this.current4PRank = value;
			}
		}

		/// <summary>
		/// Gets or sets the previous gold ranks.
		/// </summary>
		/// <value>The previous gold ranks.</value>
		public int PreviousGoldRanks
		{
			get
			{
				return this.previousGoldRanks;
			}

			set
			{
				this.previousGoldRanks = value;
			}

		}

		/// <summary>
		/// Gets or sets the previous silver ranks.
		/// </summary>
		/// <value>The previous silver ranks.</value>
		public int PreviousSilverRanks
		{
			get
			{
				return this.previousSilverRanks;
			}

			set
			{
				this.previousSilverRanks = value;
			}

		}

		/// <summary>
		/// Gets or sets the previous bronze ranks.
		/// </summary>
		/// <value>The previous bronze ranks.</value>
		public int PreviousBronzeRanks
		{
			get
			{
				return this.previousBronzeRanks;
			}

			set
			{
				this.previousBronzeRanks = value;
			}

		}
        
        /// <summary>
        /// Exposes the "usk" field.
        /// </summary>
        public String UserPSK
        {
            get
            {
                return this.userPsk;
            }
            set
            {
                this.userPsk = value;
            }
        }

        public string ModelType 
		{
                get { return this.GetType().Name; }
    	 }
	}
}
