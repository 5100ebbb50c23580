/*
 * Holds the settings of a match: the security mode, the player count, the host's PlayerMatchEntry,
 * the scene name, and three switches for turn timers, tournament rules and game series. None of
 * these values is validated here, so a player count of 0 passes through unchanged.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;


namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public  class MatchSettings : IDTO
	{

		[JsonProperty(PropertyName="security")] private MatchSecurity matchSecurity;
		/// <summary>
		/// A plain int with no range check, and 0 until set.
		/// </summary>
		[JsonProperty(PropertyName="players")] private int numberOfPlayers;
		[JsonProperty(PropertyName="host")] private PlayerMatchEntry hostMatchEntry;
		[JsonProperty(PropertyName="sceneName")] private MatchSceneName sceneName;
		/// <summary>
		/// All three switches default to false, so a fresh instance describes a match without turn
		/// timers, tournament rules or a game series.
		/// </summary>
		[JsonProperty(PropertyName="turntimers")] private bool turnTimersEnabled;
		[JsonProperty(PropertyName="tournamentRules")] private bool tournamentRules;
		[JsonProperty(PropertyName="gameSeries")] private bool gameSeries;

		public MatchSettings () : base()
		{
		}

		public MatchSecurity MatchSecurity {
			get { return matchSecurity; }
			set { matchSecurity = value; }
		}

		public int NumberOfPlayers {
			get { return numberOfPlayers; }
			set { numberOfPlayers = value; }
		}

		public PlayerMatchEntry HostMatchEntry {
			get { return hostMatchEntry; }
			set { hostMatchEntry = value; }
		}

		public MatchSceneName SceneName {
			get { return sceneName; }
			set { sceneName = value; }
		}

		public bool TurnTimersEnabled{
			get{ return turnTimersEnabled;}
			set{ turnTimersEnabled = value;}
		}


		public bool TournamentRules{
			get{ return tournamentRules; }
			set{ tournamentRules = value; }
		}

		public bool GameSeries{
			get{ return gameSeries; }
			set{ gameSeries = value; }
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
