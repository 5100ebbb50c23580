namespace CymeMex.Models.Shared
{
	/// <summary>
	/// The collection of values that need to be shared by both the Server and Local logic for consistency and to prevent author error
	/// </summary>
	public class WebServiceSharedValues
    {
        /// <summary>
        /// How much time between checking if someone is still connected before reseting their status
        /// </summary>
        public static int UserStatusTimeoutSeconds = 60;


		/// <summary>
		/// What each users starting rankings are
		/// </summary>
		public static int LeaderboardUserStartingRanking = 1200;


		/// <summary>
		/// What AI's starting rankings are
		/// </summary>
		public static int LeaderboardAIStartingRanking = 1400;


		/// <summary>
		/// The standard deviation for the ELO
		/// </summary>
		public static int LeaderboardStandardDeviation = 200;


		/// <summary>
		/// The number of placement matches that the player has
		/// </summary>
		public static int LeaderboardPlacementMatchesFirstSeason = 9;


		/// <summary>
		/// The number of placement matches that the player has at the start of other (future) seasons
		/// </summary>
		public static int LeaderboardPlacementMatchesFutureSeason = 3;


		/// <summary>
		/// The monthly bonus cap for weekly bonuses & monthly bonuses cap
		/// </summary>
		public static int LeaderboardMonthlyBonusCap = 10;


		/// <summary>
		/// The activity bonus per played match/tournament
		/// </summary>
		public static int LeaderboardActivityBonus = 1;


		/// <summary>
		/// The minimum amount of seconds that a player waits in matchmaking (can be ~ over-ridden by configurations from the server)
		/// </summary>
		public static int MatchmakingMinWaitSeconds = 90;


		/// <summary>
		/// The maximum amount of seconds that a player waits in matchmaking (can be ~ over-ridden by configurations from the server)
		/// </summary>
		public static int MatchmakingMaxWaitSeconds = 110;


		/// <summary>
		/// The maximum number of actions that can take place in an automatic match
		/// </summary>
		public static int AutomaticActionsCap = 40;


		/// <summary>
		/// The maximum series amounts allowed by the game. We needed to have a common place for this number
		/// </summary>
		public static int MaxSeriesPoints = 3;
		
		
		/// <summary>
		/// How long to keep matches before archiving them
		/// </summary>
		public static int MatchArchiveKeepDays = 7;
	}
}
