/*
 * Bundles a leaderboard view: two User lists (the top ten and friends), the user's ranking and
 * leaderboard rank as integers, and a LeaderboardPlayers value.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class Leaderboard : IDTO
	{
		[JsonProperty(PropertyName="topten")] private DTOList<User> topTenUsers;
		[JsonProperty(PropertyName="friends")] private DTOList<User> friends;
		/// <summary>
		/// Both integers default to 0 when they are missing from the payload, so a real 0 cannot be
		/// told apart from an unset value.
		/// </summary>
		[JsonProperty(PropertyName="ranking")] private int userRanking;
		[JsonProperty(PropertyName="leaderboardrank")] private int leaderboardRank;
		[JsonProperty(PropertyName="numPlayers")] private LeaderboardPlayers numPlayers;

		public Leaderboard () : base()
		{
		}

		public DTOList<User> TopTenUsers {
			get { return topTenUsers; }
			set{ topTenUsers = value; }
		}

		public DTOList<User> Friends {
			get { return friends; }
			set{ friends = value; }
		}

		public int Ranking {
			get { return userRanking; }
			set{ userRanking = value; }
		}

		public int LeaderboardRank {
			get { return leaderboardRank; }
			set{ leaderboardRank = value; }
		}

		public LeaderboardPlayers NumPlayers {
			get { return numPlayers; }
			set{ numPlayers = value; }
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
