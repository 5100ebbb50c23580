/*
 * Bundles an administrator's notification request: admin id, token and app id strings, the message
 * text and the list of target user identifiers, each under its JSON key. Only the attributed
 * private fields are serialized, so the public properties and ModelType never appear in the JSON.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class AdminSendNotification : IDTO
    {
        [JsonProperty(PropertyName = "adminid")]
        private string adminid;

        [JsonProperty(PropertyName = "token")]
        private string token;

        [JsonProperty(PropertyName = "appid")]
        private string appid;

        [JsonProperty(PropertyName = "message")]
        private string message;

        /// <summary>
        /// The recipients list is null until assigned; the wire key is "userIds" while the member
        /// name says service identifiers.
        /// </summary>
        [JsonProperty(PropertyName = "userIds")]
        private DTOList<string> userServiceIdentifiers;

        public AdminSendNotification()
        {
        }

        public string AdminId
        {
            get { return adminid; }
            set { adminid = value; }
        }

        public string Token
        {
            get { return token; }
            set { token = value; }
        }

        public string AppId
        {
            get { return appid; }
            set { appid = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public DTOList<string> UserServiceIdentifiers
        {
            get { return userServiceIdentifiers; }
            set { userServiceIdentifiers = value; }
        }

        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
