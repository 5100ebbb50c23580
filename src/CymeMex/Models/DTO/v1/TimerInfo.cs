/*
 * Reports the time left for one match, keyed by the match identifier; both fields are written
 * opt-in as matchId and timeLeft.
 */
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class TimerInfo : IDTO
	{
		[JsonProperty(PropertyName = "matchId")]
		private string matchServiceIdentifier;
		/// <summary>
		/// A double, so fractional amounts are kept; zero on a new instance.
		/// </summary>
		[JsonProperty(PropertyName = "timeLeft")]
		private double timeLeft;

		public TimerInfo()
		{ }

		public string MatchServiceIdentifier
		{
			get { return this.matchServiceIdentifier; }
			set { this.matchServiceIdentifier = value; }
		}

		public double TimeLeft
		{
			get { return this.timeLeft; }
			set { this.timeLeft = value; }
		}

        public string ModelType 
		{
                get { return this.GetType().Name; }
    	 }
	}
}
