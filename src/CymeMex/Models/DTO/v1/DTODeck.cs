/*
 * Carries one deck as a guid string, a content string and the time it was last updated, under the
 * keys guid, content and lastupdated.
 */
using System;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class DTODeck : IDTO
    {
        [JsonProperty(PropertyName = "guid")]
        private string guid;

        /// <summary>
        /// The deck content travels as one opaque string; this class does not parse it.
        /// </summary>
        [JsonProperty(PropertyName = "content")]
        private string content;

        /// <summary>
        /// Defaults to DateTime.MinValue when never assigned.
        /// </summary>
        [JsonProperty(PropertyName = "lastupdated")]
        private DateTime lastUpdatedDate;

        public DTODeck()
        {
        }

        public string GUID
        {
            get { return guid; }
            set { guid = value; }
        }

        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        public DateTime LastUpdatedDate
        {
            get { return lastUpdatedDate; }
            set { lastUpdatedDate = value; }
        }

        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
