/*
 * Pairs one User with a ranking number and a placement count, exposed as LeaderboardUser, Ranking
 * and PlacementRemaining.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	public class LeaderboardEntry : IDTO
	{
		[JsonProperty(PropertyName="u")] private User user;
		[JsonProperty(PropertyName="ranking")] private int ranking;
		/// <summary>
		/// Serialized as placement, but read and written through PlacementRemaining.
		/// </summary>
		[JsonProperty(PropertyName="placement")] private int placement;

		public LeaderboardEntry ()
		{
		}

		public int Ranking {
			get { return ranking;}
			set {ranking = value;}
		}

		public int PlacementRemaining {
			get { return placement;}
			set {placement = value;}
		}

		public User LeaderboardUser {
			get { return user;}
			set {user = value;}
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}

}
