/*
 * Extends the match reference with the color the joining user takes. The inherited identifier is
 * still serialized as matchId.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
	public class JoinMatch : IdentifiableMatch
	{
		private PlayerColor userColor;

		public JoinMatch ()
		{
		}

		public PlayerColor UserColor {
			get { return userColor; }
			set { userColor = value; }
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
