/*
 * Requests new MatchSettings for one match: the match identifier goes out as "matchId" and the
 * settings as "settings".
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class ChangeMatchSettings : IServiceIdentifiable
    {
        [JsonProperty(PropertyName = "matchId")]
        private string serviceIdentifier;

        [JsonProperty(PropertyName = "settings")]
        private MatchSettings settings;

        public ChangeMatchSettings()
        {
        }

        /// <summary>
        /// The interface's ServiceIdentifier here is the match's identifier, not one belonging to
        /// this request object.
        /// </summary>
        public string ServiceIdentifier
        {
            get { return serviceIdentifier; }
            set { serviceIdentifier = value; }
        }

        public MatchSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }
        
        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
