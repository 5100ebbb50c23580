/*
 * Wraps one UserStatus value under the key "status" so it can travel as an IDTO; an unset status
 * serializes as the enum's zero value.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class DTOUserStatus : IDTO
    {
        [JsonProperty(PropertyName = "status")]
        private UserStatus status;
        
        public DTOUserStatus()
        {
        }

        public UserStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
