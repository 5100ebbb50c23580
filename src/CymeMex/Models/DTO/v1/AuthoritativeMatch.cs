/*
 * Holds the state of one match as exchanged in JSON: locality and security, player count, the host
 * and player entries, the nested Match, whose turn it is, the winner, timing, round, status, scene
 * and rule flags. It is a partial class deriving from IdentifiableMatch. Each private field
 * carries its wire key, and the public properties read and write those fields directly with no
 * checks.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public partial class AuthoritativeMatch : IdentifiableMatch
    {
        /// <summary>
        /// The wire key "offline" is stored in this flag, exposed as IsMatchOnlyLocal.
        /// </summary>
        [JsonProperty(PropertyName = "offline")]
        private bool isMatchOnlyLocal;

        [JsonProperty(PropertyName = "security")]
        private MatchSecurity matchSecurity;

        /// <summary>
        /// Stored independently of the players list; nothing in this class keeps this count equal
        /// to PlayerMatchEntries.Count.
        /// </summary>
        [JsonProperty(PropertyName = "numPlayers")]
        private int numberOfPlayers;

        /// <summary>
        /// The host entry is a separate field; nothing here adds it to or checks it against
        /// playerMatchEntries.
        /// </summary>
        [JsonProperty(PropertyName = "host")]
        private PlayerMatchEntry hostMatchEntry;

        /// <summary>
        /// Initialized to an empty list so a new match never has a null player list, though the
        /// setter accepts null.
        /// </summary>
        [JsonProperty(PropertyName = "players")]
        private List<PlayerMatchEntry> playerMatchEntries = new List<PlayerMatchEntry>();

        /// <summary>
        /// The nested Match is read and written through ArchivableSerializationConverter instead of
        /// the default member mapping.
        /// </summary>
        [JsonProperty(PropertyName = "match")]
        [JsonConverter(typeof(ArchivableSerializationConverter))]
        private Match match;

        /// <summary>
        /// Current and winning players are referenced by identifier strings rather than by entries;
        /// both are null until set.
        /// </summary>
        [JsonProperty(PropertyName = "currentPlayerId")]
        private string currentPlayerServiceIdentifier;

        [JsonProperty(PropertyName = "winningPlayerId")]
        private string winningPlayerServiceIdentifier;

        /// <summary>
        /// An unassigned date keeps DateTime.MinValue, which is what would be serialized.
        /// </summary>
        [JsonProperty(PropertyName = "lastActionDate")]
        private DateTime lastActionDate;
        
        [JsonProperty(PropertyName = "round")]
        private int round;

        [JsonProperty(PropertyName = "status")]
        private MatchStatus matchStatus;

        [JsonProperty(PropertyName = "sceneName")]
        private MatchSceneName sceneName;

        /// <summary>
        /// Three independent rule flags, each false by default, stored under turntimers,
        /// tournamentRules and gameSeries.
        /// </summary>
        [JsonProperty(PropertyName = "turntimers")]
        private bool turnTimersEnabled;

        [JsonProperty(PropertyName = "tournamentRules")]
        private bool tournamentRules;

        [JsonProperty(PropertyName = "gameSeries")]
        private bool gameSeries;

        public AuthoritativeMatch()
        {
        }

        public bool IsMatchOnlyLocal
        {
            get { return isMatchOnlyLocal; }
            set { isMatchOnlyLocal = value; }
        }

        public MatchSecurity MatchSecurity
        {
            get { return matchSecurity; }
            set { matchSecurity = value; }
        }

        public int NumberOfPlayers
        {
            get { return numberOfPlayers; }
            set { numberOfPlayers = value; }
        }

        public PlayerMatchEntry HostMatchEntry
        {
            get { return hostMatchEntry; }
            set { hostMatchEntry = value; }
        }

        public List<PlayerMatchEntry> PlayerMatchEntries
        {
            get { return playerMatchEntries; }
            set { playerMatchEntries = value; }
        }

        public Match Match
        {
            get { return match; }
            set { match = value; }
        }

        public MatchStatus MatchStatus
        {
            get { return matchStatus; }
            set { matchStatus = value; }
        }
        
        /// <summary>
        /// Returns the runtime class name, so a subclass would report its own name.
        /// </summary>
        public string ModelType
        {
            get { return GetType().Name; }
        }
        
        public string CurrentPlayerServiceIdentifier
        {
            get { return currentPlayerServiceIdentifier; }
            set { currentPlayerServiceIdentifier = value; }
        }

        public string WinningPlayerServiceIdentifier
        {
            get { return winningPlayerServiceIdentifier; }
            set { winningPlayerServiceIdentifier = value; }
        }

        public DateTime LastActionDate
        {
            get { return lastActionDate; }
            set { lastActionDate = value; }
        }

        public int Round
        {
            get { return round; }
            set { round = value; }
        }
        
        public MatchSceneName SceneName
        {
            get { return sceneName; }
            set { sceneName = value; }
        }

        public bool TurnTimersEnabled
        {
            get { return turnTimersEnabled; }
            set { turnTimersEnabled = value; }
        }
        
        public bool TournamentRules
        {
            get { return tournamentRules; }
            set { tournamentRules = value; }
        }
        
        public bool GameSeries
        {
            get { return gameSeries; }
            set { gameSeries = value; }
        }
    }
}
