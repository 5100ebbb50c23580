/*
 * Sends one PlayerMatchEntry for a match, the match identifier under "matchId" and the entry under
 * "matchEntry".
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class ChangePlayerMatchEntry : IServiceIdentifiable
    {
        [JsonProperty(PropertyName = "matchId")]
        private string serviceIdentifier;

        [JsonProperty(PropertyName = "matchEntry")]
        private PlayerMatchEntry matchEntry;

        public ChangePlayerMatchEntry()
        {
        }

        /// <summary>
        /// ServiceIdentifier, required by IServiceIdentifiable, stores the match identifier; the
        /// entry itself carries no identifier field here.
        /// </summary>
        public string ServiceIdentifier
        {
            get { return serviceIdentifier; }
            set { serviceIdentifier = value; }
        }

        public PlayerMatchEntry MatchEntry
        {
            get { return matchEntry; }
            set { matchEntry = value; }
        }
        
        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
