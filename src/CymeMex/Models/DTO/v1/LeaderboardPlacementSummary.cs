/*
 * Summarizes leaderboard standing for each match size. For two-, three- and four-player play it
 * keeps the placement matches still remaining and a leaderboard ranking, and it adds a season
 * number. Each of the seven values is a plain int that defaults to 0, and each property stores and
 * returns its field with no range check.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class LeaderboardPlacementSummary : IDTO
	{
		/// <summary>
		/// The keys follow one pattern: a size prefix (twop, threep or fourp) followed by Matches
		/// or Ranking. A new match size would need both keys and both properties.
		/// </summary>
		[JsonProperty(PropertyName="twopMatches")] private int twoPlayerPlacementMatchesRemaining;
		[JsonProperty(PropertyName="twopRanking")] private int twoPlayerLeaderboardRanking;
		[JsonProperty(PropertyName="threepMatches")] private int threePlayerPlacementMatchesRemaining;
		[JsonProperty(PropertyName="threepRanking")] private int threePlayerLeaderboardRanking;
		[JsonProperty(PropertyName="fourpMatches")] private int fourPlayerPlacementMatchesRemaining;
		[JsonProperty(PropertyName="fourpRanking")] private int fourPlayerLeaderboardRanking;
		/// <summary>
		/// Holds, as a bare integer, the season these counts belong to.
		/// </summary>
		[JsonProperty(PropertyName="leaderboardSeason")] private int leaderboardSeason;
	
		public LeaderboardPlacementSummary () : base()
		{
		}

		public int TwoPlayerPlacementMatchesRemaining {
			get { return twoPlayerPlacementMatchesRemaining;}
			set {twoPlayerPlacementMatchesRemaining = value;}
		}

		public int TwoPlayerLeaderboardRanking {
			get { return twoPlayerLeaderboardRanking;}
			set {twoPlayerLeaderboardRanking = value;}
		}

		public int ThreePlayerPlacementMatchesRemaining {
			get { return threePlayerPlacementMatchesRemaining;}
			set {threePlayerPlacementMatchesRemaining = value;}
		}

		public int ThreePlayerLeaderboardRanking {
			get { return threePlayerLeaderboardRanking;}
			set {threePlayerLeaderboardRanking = value;}
		}


		public int FourPlayerPlacementMatchesRemaining {
			get { return fourPlayerPlacementMatchesRemaining;}
			set {fourPlayerPlacementMatchesRemaining = value;}
		}

		public int FourPlayerLeaderboardRanking {
			get { return fourPlayerLeaderboardRanking;}
			set {fourPlayerLeaderboardRanking = value;}
		}

		public int LeaderboardSeason {
			get { return leaderboardSeason;}
			set {leaderboardSeason = value;}
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
