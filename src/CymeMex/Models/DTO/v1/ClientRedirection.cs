/*
 * Carries one string under the key "url", exposed as URL; nothing here checks that it is a
 * well-formed address.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class ClientRedirection : IDTO
    {
        [JsonProperty(PropertyName = "url")]
        private string url;

        public ClientRedirection()
        {
        }

        public string URL
        {
            get { return url; }
            set { url = value; }
        }

        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
