/*
 * Represents one chat message: its own identifier, the match it belongs to, the sender's
 * identifier, the text and a timestamp, each serialized under a short JSON key. It implements both
 * IDTO and IServiceIdentifiable, and its ServiceIdentifier is the message's own identifier under
 * "id".
 */
using System;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class ChatMessage : IDTO, IServiceIdentifiable
    {
        [JsonProperty(PropertyName = "id")]
        private string serviceIdentifier;

        /// <summary>
        /// The match and sender are referenced only by identifier strings, so resolving them to
        /// objects is left to the caller.
        /// </summary>
        [JsonProperty(PropertyName = "matchId")]
        private string matchServiceIdentifier;

        [JsonProperty(PropertyName = "senderId")]
        private string senderServiceIdentifier;

        [JsonProperty(PropertyName = "content")]
        private string content;

        /// <summary>
        /// An unassigned timestamp is DateTime.MinValue; the DateTime kind is whatever the caller
        /// sets.
        /// </summary>
        [JsonProperty(PropertyName = "timestamp")]
        private DateTime timeStamp;

        public ChatMessage()
        {
        }

        public string ServiceIdentifier
        {
            get { return serviceIdentifier; }
            set { serviceIdentifier = value; }
        }

        public string MatchServiceIdentifier
        {
            get { return matchServiceIdentifier; }
            set { matchServiceIdentifier = value; }
        }

        public string SenderServiceIdentifier
        {
            get { return senderServiceIdentifier; }
            set { senderServiceIdentifier = value; }
        }

        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        public DateTime TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }

        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
