/*
 * Describes an AI participant in a match: the match identifier, the AI's identifier and its
 * difficulty, under the keys matchId, aiId and aiDifficulty.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class AiPlayer : IDTO
    {
        [JsonProperty(PropertyName = "matchId")]
        private string matchServiceIdentifier;

        /// <summary>
        /// An unset difficulty holds the enum's zero value, which is what gets serialized if the
        /// caller never assigns one.
        /// </summary>
        [JsonProperty(PropertyName = "aiDifficulty")]
        private AIDifficultyMode aiDifficulty;

        [JsonProperty(PropertyName = "aiId")]
        private string aiServiceIdentifier;

        public AiPlayer()
        {
        }

        public string MatchServiceIdentifier
        {
            get { return matchServiceIdentifier; }
            set { matchServiceIdentifier = value; }
        }

        public AIDifficultyMode AIDifficulty
        {
            get { return aiDifficulty; }
            set { aiDifficulty = value; }
        }

        public string AIServiceIdentifier
        {
            get { return aiServiceIdentifier; }
            set { aiServiceIdentifier = value; }
        }
        
        /// <summary>
        /// Reports the runtime class name, here "AiPlayer".
        /// </summary>
        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
